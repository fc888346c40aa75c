using Android.Content;
using Android.Widget;

namespace mUtils
{
	public class mSpinner : Spinner
	{
		public object mTag;

		public mSpinner(Context context) : base(context)
		{
		}
	}
}
