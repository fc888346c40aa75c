using Android.Views;
using Android.Widget;

namespace mUtils
{
	public static class ViewGroupExtensions
	{
		// Sets the layout width and height (-1 and -2 keep their MATCH_PARENT / WRAP_CONTENT meaning).
		public static void SetWH(this ViewGroup v, int width, int height)
		{
			ViewGroup.LayoutParams lp = v.LayoutParameters;
			if (lp == null)
				lp = new RelativeLayout.LayoutParams(width, height);
			lp.Width = width;
			lp.Height = height;
			v.LayoutParameters = lp;
		}

		// Places the group at x, y inside its parent through its left and top margins.
		public static void SetXY(this ViewGroup v, int x, int y)
		{
			ViewGroup.MarginLayoutParams lp = v.LayoutParameters as ViewGroup.MarginLayoutParams;
			if (lp == null)
			{
				ViewGroup.LayoutParams old = v.LayoutParameters;
				lp = old != null ? new RelativeLayout.LayoutParams(old) : new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			}
			lp.LeftMargin = x;
			lp.TopMargin = y;
			v.LayoutParameters = lp;
		}
	}
}
