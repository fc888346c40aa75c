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

		public Point(Point src) : this(src.X, src.Y)
		{
		}

		public int X { get; set; }

		public int Y { get; set; }

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}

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

		public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Right { get; set; }

		public int Bottom { get; set; }

		public int Width() => Right - Left;

		public int Height() => Bottom - Top;

		public int CenterX() => (Left + Right) >> 1;

		public int CenterY() => (Top + Bottom) >> 1;

		public bool IsEmpty => Left >= Right || Top >= Bottom;

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void Offset(int dx, int dy)
		{
			Left += dx;
			Right += dx;
			Top += dy;
			Bottom += dy;
		}

		public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;

		public static bool Intersects(Rect a, Rect b) => a.Left < b.Right && b.Left < a.Right && a.Top < b.Bottom && b.Top < a.Bottom;

		public override bool Equals(object obj) => obj is Rect r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;

		public override int GetHashCode() => ((Left * 31 + Top) * 31 + Right) * 31 + Bottom;

		public override string ToString() => "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
	}

	public partial class RectF : Java.Lang.Object
	{
		public RectF()
		{
		}

		public RectF(float left, float top, float right, float bottom)
		{
			Set(left, top, right, bottom);
		}

		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public float Left { get; set; }

		public float Top { get; set; }

		public float Right { get; set; }

		public float Bottom { get; set; }

		public float Width() => Right - Left;

		public float Height() => Bottom - Top;

		public float CenterX() => (Left + Right) * 0.5f;

		public float CenterY() => (Top + Bottom) * 0.5f;

		public void Set(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void Offset(float dx, float dy)
		{
			Left += dx;
			Right += dx;
			Top += dy;
			Bottom += dy;
		}

		public void Inset(float dx, float dy)
		{
			Left += dx;
			Right -= dx;
			Top += dy;
			Bottom -= dy;
		}

		public bool Contains(float x, float y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;

		public override string ToString() => "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")";
	}
}
