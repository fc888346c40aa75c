using Android.Content;
using Android.Views;

namespace mUtils
{
	// A line break for fenmevan.RowLayout: no width, _Height pixels high.
	public class brView : View
	{
		public int _Height;

		public brView(Context context) : base(context)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(0, _Height);
		}
	}
}
