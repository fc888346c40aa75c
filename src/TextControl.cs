/*
 * A text view that loads one shared typeface from the app's assets and sizes itself to the tight
 * pixel bounds of its text. OnMeasure caches that size in a struct and recomputes it only when the
 * text size or width spec changes; setting different text clears the cached text size to force
 * this. OnDraw reads the cached line count to shift the layout vertically. ChangeParameters swaps
 * the view's RelativeLayout position rules.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace fenmevan
{
	public class TextControl:TextView
	{
		public Cards _tag;
		static public Typeface _typeface;

		public struct _cdata
		{
			public int width;
			public int height;
			public int linescount;

			public _cdata (int a, int b, int c) { width = a; height = b; linescount = c; }
		}
		_cdata size = new TextControl._cdata (0, 0, 1);

		float textsize = -1;
		int widthspec = 0;
		static public int nMeasure, nDraw;

		public TextControl (Context context) : base (context)
		{
			this.SetIncludeFontPadding (false);
			this.SetPadding (0, 0, 0, 0);
			// Static, so the font file is read once and reused by every instance.
			if (_typeface == null) {
				_typeface = Typeface.CreateFromAsset (this.Context.Assets, "font/skcnormal.ttf");
			}
			this.Typeface = _typeface;
			Paint.SetTypeface (this.Typeface);

		}

		public new string Text
		{
			get{
				return base.Text;
			}
			set
			{
				if (value != base.Text) {
					base.Text = value;
					// TextSize is never -1, so the next OnMeasure recomputes the size.
					textsize = -1;
				}
			}
		}

		public  void ChangeParameters( LayoutRules[] rules, int[]margins = null)
		{
			// Throws InvalidCastException unless the parameters are RelativeLayout ones.
			RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams) LayoutParameters;
			lp.RemoveRule (LayoutRules.AlignParentTop);
			lp.RemoveRule (LayoutRules.AlignParentRight);
			lp.RemoveRule (LayoutRules.AlignParentLeft);
			lp.RemoveRule (LayoutRules.AlignParentBottom);
			lp.RemoveRule (LayoutRules.CenterHorizontal);
			lp.RemoveRule (LayoutRules.CenterInParent);
			lp.RemoveRule (LayoutRules.CenterVertical);
			// Earlier position rules were cleared above, so only the given ones remain.
			for (int i = 0; i < rules.Length; i++)
				lp.AddRule (rules [i]);
			if (margins != null) {
				// One value sets all four margins; four set left, top, right, bottom; any other
				// length changes nothing.
				if (margins.Length == 1)
					lp.SetMargins (margins [0], margins [0], margins [0], margins [0]);
				else if (margins.Length == 4)
					lp.SetMargins (margins [0], margins [1], margins [2], margins [3]);
			}
			LayoutParameters = lp;
		}

		protected override void OnDraw (Canvas canvas)
		{
			if (Layout == null)
				return;
			Paint.Color = new Color(CurrentTextColor);
			Paint.DrawableState = this.GetDrawableState ();
			canvas.Save ();

			float dy = 0;
			// One line: the baseline goes to the bottom edge; several lines: the first baseline
			// sits one line height down.
			if (size.linescount == 1)
				dy = Height - Baseline;
			else
				dy = LineHeight - Baseline;
			nDraw++;
			canvas.Translate (0, dy);
			Layout.Draw (canvas);
			canvas.Restore ();
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			// Otherwise the cached size is reused.
			if (TextSize != textsize || widthMeasureSpec != widthspec) {
				Rect bound = new Rect ();
				textsize = TextSize;
				widthspec = widthMeasureSpec;
				Paint.TextSize = TextSize;
				Paint.GetTextBounds (Text, 0, Text.Length, bound);
				int t = LineCount;
				int mw = 0;
				Rect r = new Rect ();
				for (int i = 0; i < t; i++) {
					this.GetLineBounds (i, r);
					if (r.Width () > mw)
						mw = r.Width ();
				}
				// Empty text gives zero width, so the measured width is 1.
				if (Text.Length == 0)
					bound.Right = bound.Left;
				else
					bound.Right = bound.Left + mw;
				size.width = (int)(bound.Width () + 1);
				// The whole text's glyph height times the line count, e.g. 20 px and 3 lines gives
				// 61.
				size.height = (int)(bound.Height () * t + 1);
				size.linescount =t;
				nMeasure++;
			}

			SetMeasuredDimension (size.width, size.height);	
		}
	}
}
