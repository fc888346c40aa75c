// Stand-in for Android.OS.Process (alias target only).
namespace Android.OS
{
	public partial class Process : Java.Lang.Object
	{
	}
}
