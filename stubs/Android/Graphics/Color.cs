// Stand-in for Android.Graphics.Color: an ARGB colour value with the named colours the app uses.
namespace Android.Graphics
{
	public partial struct Color : System.IEquatable<Color>
	{
		private readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public byte A => (byte)((argb >> 24) & 0xff);

		public byte R => (byte)((argb >> 16) & 0xff);

		public byte G => (byte)((argb >> 8) & 0xff);

		public byte B => (byte)(argb & 0xff);

		public int ToArgb() => argb;

		public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

		public static implicit operator int(Color color) => color.argb;

		public bool Equals(Color other) => argb == other.argb;

		public override bool Equals(object obj) => obj is Color c && c.argb == argb;

		public override int GetHashCode() => argb;

		public override string ToString() => "#" + ((uint)argb).ToString("X8");

		private static Color Named(uint argb) => new Color(unchecked((int)argb));

		public static Color Transparent => Named(0x00FFFFFF);
		public static Color Aqua => Named(0xFF00FFFF);
		public static Color Aquamarine => Named(0xFF7FFFD4);
		public static Color Black => Named(0xFF000000);
		public static Color Blue => Named(0xFF0000FF);
		public static Color BlueViolet => Named(0xFF8A2BE2);
		public static Color Brown => Named(0xFFA52A2A);
		public static Color BurlyWood => Named(0xFFDEB887);
		public static Color DarkGray => Named(0xFFA9A9A9);
		public static Color DarkGreen => Named(0xFF006400);
		public static Color DarkViolet => Named(0xFF9400D3);
		public static Color Firebrick => Named(0xFFB22222);
		public static Color Gray => Named(0xFF808080);
		public static Color Green => Named(0xFF008000);
		public static Color LightCoral => Named(0xFFF08080);
		public static Color LightGray => Named(0xFFD3D3D3);
		public static Color Magenta => Named(0xFFFF00FF);
		public static Color MediumSlateBlue => Named(0xFF7B68EE);
		public static Color MediumVioletRed => Named(0xFFC71585);
		public static Color Olive => Named(0xFF808000);
		public static Color Orange => Named(0xFFFFA500);
		public static Color Purple => Named(0xFF800080);
		public static Color Red => Named(0xFFFF0000);
		public static Color SaddleBrown => Named(0xFF8B4513);
		public static Color SpringGreen => Named(0xFF00FF7F);
		public static Color Teal => Named(0xFF008080);
		public static Color Violet => Named(0xFFEE82EE);
		public static Color White => Named(0xFFFFFFFF);
		public static Color WhiteSmoke => Named(0xFFF5F5F5);
		public static Color Yellow => Named(0xFFFFFF00);
	}
}
