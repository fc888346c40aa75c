// Stand-in for Android.OS.Bundle (only passed around as the saved state, always null here).
namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object
	{
	}
}
