using Android.Views;

namespace mUtils
{
	public static class ViewExtensions
	{
		// The view's left edge in the coordinates of `ancestor` (Left summed up the parent chain).
		public static int getRelativeLeft(this View v, View ancestor)
		{
			int x = 0;
			View p = v;
			while (p != null && p != ancestor)
			{
				x += p.Left;
				p = p.Parent as View;
			}
			return x;
		}

		public static int getRelativeTop(this View v, View ancestor)
		{
			int y = 0;
			View p = v;
			while (p != null && p != ancestor)
			{
				y += p.Top;
				p = p.Parent as View;
			}
			return y;
		}
	}
}
