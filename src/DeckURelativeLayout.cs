/*
 * A RelativeLayout that, below API level 21, enables custom drawing order and draws its children
 * in reverse, so the child added first is drawn last. On API 21 and later it keeps the normal
 * order.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace fenmevan
{
    public class DeckURelativeLayout : RelativeLayout
    {
        public object mTag;

        public DeckURelativeLayout(Context x) : base(x)
        {
            this.mTag = null;

            if ((int)Build.VERSION.SdkInt < 21)
                this.ChildrenDrawingOrderEnabled = true;
        }

        protected override int GetChildDrawingOrder(int childCount, int i)
        {
            if ((int)Build.VERSION.SdkInt < 21)
                return childCount - i - 1;
            else
                return i;
        }
    }
}
