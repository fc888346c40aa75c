// Stand-in for the device screen: its size and density, set by the host before the activity starts.
namespace StandIn
{
	public static class Screen
	{
		public static int Width { get; set; } = 1080;

		public static int Height { get; set; } = 1920;

		public static float Density { get; set; } = 3f;

		public static float Dpi => 160f * Density;
	}
}
