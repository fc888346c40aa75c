// Stand-in machinery for the widgets of Android.Widget (Mono.Android): measuring helpers shared by the widgets.
using System;
using Android.Views;

namespace Android.Widget
{
	internal static class WidgetUtil
	{
		internal static int Resolve(int size, int spec)
		{
			var mode = View.MeasureSpec.GetMode(spec);
			int s = View.MeasureSpec.GetSize(spec);
			if (mode == MeasureSpecMode.Exactly)
				return s;
			if (mode == MeasureSpecMode.AtMost)
				return Math.Min(size, s);
			return size;
		}

		internal static int Exactly(int size)
		{
			return View.MeasureSpec.MakeMeasureSpec(Math.Max(0, size), MeasureSpecMode.Exactly);
		}

		internal static int AtMost(int size)
		{
			return View.MeasureSpec.MakeMeasureSpec(Math.Max(0, size), MeasureSpecMode.AtMost);
		}

		internal static int Unspecified => View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

		internal static int Dp(float dp)
		{
			return (int)Math.Round(dp * StandIn.Screen.Density);
		}

		internal const int LongPressMs = 500;

		internal static long Now => Java.Lang.JavaSystem.CurrentTimeMillis();
	}
}
