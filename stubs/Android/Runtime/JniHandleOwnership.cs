// Stand-in for Android.Runtime.JniHandleOwnership (parameter of the Java peer constructors; nothing calls them here).
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
	}
}
