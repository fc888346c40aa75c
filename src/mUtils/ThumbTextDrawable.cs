using Android.Graphics;
using Android.Graphics.Drawables;

namespace mUtils
{
	// A SeekBar thumb that shows a text (a glyph of the app's icon font) in a colour.
	public class ThumbTextDrawable : Drawable
	{
		private readonly string text;
		private readonly Paint paint;

		public ThumbTextDrawable(string text, Color color, Typeface typeface)
		{
			this.text = text;
			paint = new Paint { AntiAlias = true, Color = color, TextSize = 24 * Android.App.Application.Context.Resources.DisplayMetrics.Density, TextAlign = Paint.Align.Center };
			paint.SetTypeface(typeface);
		}

		public override int IntrinsicWidth => (int)(paint.TextSize * 1.5f);

		public override int IntrinsicHeight => (int)(paint.TextSize * 1.5f);

		public override void Draw(Canvas canvas)
		{
			Rect b = Bounds;
			canvas.DrawText(text, b.CenterX(), b.CenterY() + paint.TextSize / 3, paint);
		}
	}
}
