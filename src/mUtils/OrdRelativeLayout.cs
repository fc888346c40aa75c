using Android.Content;
using Android.Widget;

namespace mUtils
{
	// A RelativeLayout that draws its children in the z order given through Add (for Android before 5.0, which has no SetZ).
	public class OrdRelativeLayout : RelativeLayout
	{
		private readonly ZOrder z = new ZOrder();

		public OrdRelativeLayout(Context context) : base(context)
		{
		}

		public void clear()
		{
			z.Clear();
			ChildrenDrawingOrderEnabled = false;
		}

		public void Add(int zindex, int child)
		{
			z.Add(zindex, child);
		}

		public void sort()
		{
			z.Sort();
			ChildrenDrawingOrderEnabled = true;
			Invalidate();
		}

		protected override int GetChildDrawingOrder(int childCount, int i)
		{
			return z.Order(childCount, i);
		}
	}
}
