// Stand-in for Android.Text.Layout and TextPaint: a text layout whose Draw records its text on the canvas.
namespace Android.Text
{
	public partial class Layout : Java.Lang.Object
	{
		internal Layout(string text, TextPaint paint)
		{
			Text = text ?? "";
			Paint = paint;
		}

		/// <summary>The text drawn by Draw (set by the TextView that owns the layout).</summary>
		internal string Text { get; set; }

		internal TextPaint Paint { get; set; }

		public void Draw(Android.Graphics.Canvas canvas)
		{
			canvas?.DrawText(Text, 0, 0, Paint);
		}
	}

	public partial class TextPaint : Android.Graphics.Paint
	{
		public TextPaint()
		{
		}
	}
}
