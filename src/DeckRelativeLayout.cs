/*
 * Draws the children of a RelativeLayout in a custom order below API 21, putting the first two
 * children on top.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace fenmevan
{
    public class DeckRelativeLayout : RelativeLayout
    {
        public object mTag;

        public DeckRelativeLayout(Context x) : base(x)
        {
            this.mTag = null;

            if ((int)Build.VERSION.SdkInt < 21)
                this.ChildrenDrawingOrderEnabled = true;
        }

        protected override int GetChildDrawingOrder(int childCount, int i)
        {
            if ((int)Build.VERSION.SdkInt < 21)
            {
                // Slot i names the child drawn i-th, so the last two slots go to child 1, then
                // child 0; four children draw as 2, 3, 1, 0. From API 21 the natural order is
                // kept.
                if (childCount == 1)
                    return 0;
                else if (i == childCount - 1)
                    return 0;
                else if (i == childCount - 2)
                    return 1;
                else
                    return i + 2;
            }
            else
            {
                return i;
            }
        }
    }
}
