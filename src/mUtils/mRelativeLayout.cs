using Android.Content;
using Android.Widget;

namespace mUtils
{
	public class mRelativeLayout : RelativeLayout
	{
		public mRelativeLayout(Context context) : base(context)
		{
		}
	}
}
