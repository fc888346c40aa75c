using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	// the place of an empty pile: a card-sized frame with a sign ("=" free cell, "<" redeal, a rank, ...) in the card font
	public class BaseStack : View
	{
		int _Width, _Height;
		string text = "";
		readonly CardPainter painter;

		static Color frame = Color.Argb(60, 255, 255, 255);
		static Color sign = Color.Argb(150, 255, 255, 255);

		public BaseStack(Context context) : base(context)
		{
			painter = new CardPainter(context, context.Resources.DisplayMetrics);
			if (TextControl._typeface == null)
				TextControl._typeface = Typeface.CreateFromAsset(context.Assets, "font/skcnormal.ttf");
		}

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				Invalidate();
			}
		}

		public void Set(int w, int h)
		{
			if (w < 0 || h < 0)
				return;
			_Width = w;
			_Height = h;
			SetMinimumWidth(w);
			SetMinimumHeight(h);
			if (LayoutParameters != null)
			{
				LayoutParameters.Width = w;
				LayoutParameters.Height = h;
				LayoutParameters = LayoutParameters;
			}
			Invalidate();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(_Width, _Height);
		}

		protected override void OnDraw(Canvas canvas)
		{
			int ii = _Width < _Height ? _Width : _Height;
			painter.SetCanvas(canvas);
			painter.Left = painter.Right = painter.Top = painter.Bottom = 0;
			painter.Save();
			painter.Draw(new CardPainter.CPMargin(1, 1, _Width - 1, _Height - 1), _Width / 10, frame, null);
			painter.Draw(text, ii / 2, sign, TextControl._typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
			painter.Restore();
		}
	}
}
