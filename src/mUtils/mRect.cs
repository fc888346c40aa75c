using Android.Graphics;
using Android.Views;

namespace mUtils
{
	public static class mRect
	{
		// The view's bounds in the coordinates of `container`.
		public static Rect RectFromElement(View v, View container)
		{
			int x = v.getRelativeLeft(container), y = v.getRelativeTop(container);
			return new Rect(x, y, x + v.Width, y + v.Height);
		}

		// True when the two rectangles overlap (touching edges don't count).
		public static bool IsIntersectRect(Rect a, Rect b)
		{
			return a.Left < b.Right && b.Left < a.Right && a.Top < b.Bottom && b.Top < a.Bottom;
		}
	}
}
