// Stand-in for Android.Content.PM: the package manager (there are no other apps) and the manifest enums.
using System;

namespace Android.Content.PM
{
	public abstract partial class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new Impl();

		private sealed class Impl : PackageManager
		{
		}
	}

	[Flags]
	public enum ConfigChanges
	{
		Locale = 0x0004,
		Orientation = 0x0080,
		ScreenSize = 0x0400
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Locked = 14
	}
}
