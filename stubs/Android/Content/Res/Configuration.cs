// Stand-in for Android.Content.Res.Configuration (only the locale is kept).
namespace Android.Content.Res
{
	public partial class Configuration : Java.Lang.Object
	{
		public Configuration()
		{
		}

		public Java.Util.Locale Locale { get; set; }
	}
}
