using System;
using Android.Graphics;

namespace mUtils
{
	public static class mColor
	{
		public static Color FromArgb(int a, int r, int g, int b)
		{
			return new Color(r, g, b, a);
		}

		// The opposite colour (each channel inverted), same alpha.
		public static Color ContrastColor2(Color c)
		{
			return new Color(255 - c.R, 255 - c.G, 255 - c.B, c.A);
		}

		// Brightness as the eye sees it, 0 (black) to 255 (white).
		public static int PerceivedBrightness(Color c)
		{
			return (int)Math.Sqrt(c.R * c.R * .299 + c.G * c.G * .587 + c.B * c.B * .114);
		}

		public static Color Lighter(Color c, byte amount)
		{
			return new Color(Math.Min(255, c.R + amount), Math.Min(255, c.G + amount), Math.Min(255, c.B + amount), c.A);
		}

		public static Color Darker(Color c, byte amount)
		{
			return new Color(Math.Max(0, c.R - amount), Math.Max(0, c.G - amount), Math.Max(0, c.B - amount), c.A);
		}
	}
}
