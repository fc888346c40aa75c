// Stand-in for Android.Views.Window, IWindowManager, Display and ViewConfiguration (Mono.Android): the activity's window and the screen.
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public partial class Window : Java.Lang.Object
	{
		readonly FrameLayout decor;

		internal Window(Context context)
		{
			decor = new FrameLayout(context);
			decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		public View DecorView => decor;

		internal FrameLayout Decor => decor;
	}

	public partial interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManagerImpl Instance = new WindowManagerImpl();

		public Display DefaultDisplay { get; } = new Display();
	}

	public partial class Display : Java.Lang.Object
	{
		internal Display()
		{
		}

		public void GetSize(Point outSize)
		{
			outSize.X = StandIn.Screen.Width;
			outSize.Y = StandIn.Screen.Height;
		}

		public void GetRealSize(Point outSize)
		{
			GetSize(outSize);
		}

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.LoadFromScreen();
		}

		public void GetRealMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.LoadFromScreen();
		}
	}

	public partial class ViewConfiguration : Java.Lang.Object
	{
		static readonly ViewConfiguration instance = new ViewConfiguration();

		ViewConfiguration()
		{
		}

		public static ViewConfiguration Get(Context context)
		{
			return instance;
		}

		public bool HasPermanentMenuKey => false;
	}
}
