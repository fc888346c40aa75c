// Stand-in for Android.OS.Build: the stand-in reports Android 9 (API 28).
namespace Android.OS
{
	public partial class Build : Java.Lang.Object
	{
		public partial class VERSION : Java.Lang.Object
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
		}
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		P = 28
	}
}
