// Stand-in for Android.Graphics.Drawables: drawables keep their bounds; a bitmap drawable records its bitmap on the canvas.
namespace Android.Graphics.Drawables
{
	public partial class Drawable : Java.Lang.Object
	{
		private Rect bounds = new Rect();

		public Drawable()
		{
		}

		public Rect Bounds
		{
			get => bounds;
			set => bounds = value ?? new Rect();
		}

		public virtual int IntrinsicWidth => -1;

		public virtual int IntrinsicHeight => -1;

		public void SetBounds(int left, int top, int right, int bottom)
		{
			bounds = new Rect(left, top, right, bottom);
		}

		public virtual void SetDither(bool dither)
		{
		}

		public virtual void Draw(Canvas canvas)
		{
		}
	}

	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }

		public Shader.TileMode TileModeX { get; set; }

		public Shader.TileMode TileModeY { get; set; }

		public override void Draw(Canvas canvas)
		{
			canvas?.RecordBitmap(Bitmap?.Name);
		}
	}

	public partial class GradientDrawable : Drawable
	{
		public enum Orientation
		{
			BottomTop = 4
		}

		public GradientDrawable(Orientation orientation, int[] colors)
		{
			GradientOrientation = orientation;
			Colors = colors;
		}

		internal Orientation GradientOrientation { get; }

		internal int[] Colors { get; private set; }

		internal float CornerRadius { get; private set; }

		public void SetCornerRadius(float radius)
		{
			CornerRadius = radius;
		}
	}

	public partial class ShapeDrawable : Drawable
	{
		public ShapeDrawable(Shapes.Shape shape)
		{
			Shape = shape;
		}

		public Shapes.Shape Shape { get; set; }

		public Paint Paint { get; } = new Paint();
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public partial class Shape : Java.Lang.Object
	{
	}

	public partial class OvalShape : Shape
	{
		public OvalShape()
		{
		}
	}
}
