using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

namespace fenmevan
{
	// draws cards, tiles and buttons on the canvas of the view being drawn, inside the margins Left/Top/Right/Bottom
	public class CardPainter
	{
		public class CPMargin
		{
			public int l, t, r, b;

			public CPMargin(int l, int t, int r, int b)
			{
				this.l = l;
				this.t = t;
				this.r = r;
				this.b = b;
			}
		}

		public int Left, Right, Top, Bottom;

		Canvas canvas;
		readonly Paint paint = new Paint(PaintFlags.AntiAlias);

		public CardPainter(Context context, DisplayMetrics metrics)
		{
		}

		public void SetCanvas(Canvas c)
		{
			canvas = c;
		}

		public void Save()
		{
			canvas?.Save();
		}

		public void Restore()
		{
			canvas?.Restore();
		}

		int W { get { return canvas.Width; } }

		int H { get { return canvas.Height; } }

		// a drawable over the whole area
		public void Draw(Drawable d)
		{
			if (canvas == null || d == null)
				return;
			d.SetBounds(Left, Top, W - Right, H - Bottom);
			d.Draw(canvas);
		}

		// fills the whole area
		public void Draw(Color color)
		{
			if (canvas == null)
				return;
			paint.SetShader(null);
			paint.SetStyle(Paint.Style.Fill);
			paint.Color = color;
			canvas.DrawRect(Left, Top, W - Right, H - Bottom, paint);
		}

		// a rounded rectangle at rect (left, top, right, bottom), filled with the shader when given, else with the colour
		public void Draw(CPMargin rect, float radius, Color color, Shader fill)
		{
			if (canvas == null || rect == null)
				return;
			paint.SetStyle(Paint.Style.Fill);
			paint.Color = color;
			paint.SetShader(fill);
			canvas.DrawRoundRect(new RectF(rect.l, rect.t, rect.r, rect.b), radius, radius, paint);
			paint.SetShader(null);
		}

		// text of the given pixel size, one line or several (split at '\n'): the block is placed by hAlign/vAlign
		// inside the area less the margin, each line aligned in the block by textAlign; mode 1 sets the lines closer;
		// rotated turns the block upside down (the lower corner index of a card)
		public void Draw(string text, float size, Color color, Typeface tf,
			LayoutRules hAlign = LayoutRules.CenterHorizontal, LayoutRules vAlign = LayoutRules.CenterVertical,
			LayoutRules textAlign = LayoutRules.CenterHorizontal, int mode = 0, CPMargin margin = null, bool rotated = false)
		{
			if (canvas == null || string.IsNullOrEmpty(text) || size <= 0)
				return;

			paint.SetShader(null);
			paint.SetStyle(Paint.Style.Fill);
			paint.Color = color;
			paint.TextSize = size;
			paint.SetTypeface(tf ?? Typeface.Default);
			paint.TextAlign = Paint.Align.Left;

			string[] lines = text.Split('\n');
			float lh = mode == 1 ? size * 0.85f : size;
			float[] lw = new float[lines.Length];
			float bw = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				lw[i] = paint.MeasureText(lines[i]);
				if (lw[i] > bw) bw = lw[i];
			}
			float bh = lh * lines.Length;

			int ml = margin?.l ?? 0, mt = margin?.t ?? 0, mr = margin?.r ?? 0, mb = margin?.b ?? 0;
			float x0 = Left + ml, x1 = W - Right - mr;
			float y0 = Top + mt, y1 = H - Bottom - mb;

			float bx;
			if (hAlign == LayoutRules.AlignLeft || hAlign == LayoutRules.AlignParentLeft)
				bx = x0;
			else if (hAlign == LayoutRules.AlignRight || hAlign == LayoutRules.AlignParentRight)
				bx = x1 - bw;
			else
				bx = (x0 + x1 - bw) / 2;

			float by;
			if (vAlign == LayoutRules.AlignTop || vAlign == LayoutRules.AlignParentTop)
				by = y0;
			else if (vAlign == LayoutRules.AlignBottom || vAlign == LayoutRules.AlignParentBottom)
				by = y1 - bh;
			else
				by = (y0 + y1 - bh) / 2;

			if (rotated)
			{
				canvas.Save();
				canvas.Translate(bx + bw / 2, by + bh / 2);
				canvas.Rotate(180);
				canvas.Translate(-(bx + bw / 2), -(by + bh / 2));
			}

			for (int i = 0; i < lines.Length; i++)
			{
				float x;
				if (textAlign == LayoutRules.AlignLeft || textAlign == LayoutRules.AlignParentLeft)
					x = bx;
				else if (textAlign == LayoutRules.AlignRight || textAlign == LayoutRules.AlignParentRight)
					x = bx + bw - lw[i];
				else
					x = bx + (bw - lw[i]) / 2;
				float baseline = by + lh * i + lh * 0.8f;
				canvas.DrawText(lines[i], x, baseline, paint);
			}

			if (rotated)
				canvas.Restore();
		}
	}
}
