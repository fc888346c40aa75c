// Stand-in for Android.Graphics.Point, Rect and RectF (a reference type with mutable fields, as in Xamarin).
namespace Android.Graphics
{
	public partial class Point : Java.Lang.Object
	{
		public Point()
		{
		}

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }

		public int Y { get; set; }

		public override bool Equals(object obj) => obj is Point p && p.X == X && p.Y == Y;

		public override int GetHashCode() => X * 32713 + Y;

		public override string ToString() => "Point(" + X + ", " + Y + ")";
	}

	public partial class Rect : Java.Lang.Object
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Set(left, top, right, bottom);
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Right { get; set; }

		public int Bottom { get; set; }

		public int Width() => Right - Left;

		public int Height() => Bottom - Top;

		public int CenterX() => (Left + Right) >> 1;

		public int CenterY() => (Top + Bottom) >> 1;

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public override bool Equals(object obj) => obj is Rect r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;

		public override int GetHashCode() => ((Left * 31 + Top) * 31 + Right) * 31 + Bottom;

		public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
	}

	public partial class RectF : Java.Lang.Object
	{
		public RectF(float left, float top, float right, float bottom)
		{
			Set(left, top, right, bottom);
		}

		public float Left { get; set; }

		public float Top { get; set; }

		public float Right { get; set; }

		public float Bottom { get; set; }

		public void Set(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public override string ToString() => "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")";
	}
}
