// Stand-in for Android.App.ActivityAttribute (Mono.Android): the manifest attributes of an activity; kept, not acted on.
using System;
using Android.Content.PM;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public ActivityAttribute()
		{
		}

		public string Label { get; set; }

		public string Icon { get; set; }

		public string Theme { get; set; }

		public bool ResizeableActivity { get; set; }

		public bool SupportsPictureInPicture { get; set; }

		public bool Immersive { get; set; }

		public ConfigChanges ConfigurationChanges { get; set; }
	}
}
