using Android.Content;
using Android.Widget;

namespace mUtils
{
	public class mTextView : TextView
	{
		public object mTag;

		public mTextView(Context context) : base(context)
		{
		}
	}
}
