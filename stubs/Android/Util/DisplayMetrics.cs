// Stand-in for Android.Util.DisplayMetrics, filled from StandIn.Screen.
namespace Android.Util
{
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public DisplayMetrics()
		{
		}

		public float Density { get; set; }

		public int WidthPixels { get; set; }

		public int HeightPixels { get; set; }

		public float Xdpi { get; set; }

		/// <summary>Sets every field from StandIn.Screen (used by Resources and Display).</summary>
		internal DisplayMetrics LoadFromScreen()
		{
			Density = StandIn.Screen.Density;
			WidthPixels = StandIn.Screen.Width;
			HeightPixels = StandIn.Screen.Height;
			Xdpi = StandIn.Screen.Dpi;
			return this;
		}
	}
}
