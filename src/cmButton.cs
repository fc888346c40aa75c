/*
 * A square custom view that paints a background drawable and centered text, with the font size
 * shrinking as the text gets longer. On click it cycles through a short run of glyphs before
 * raising cHandler. Set stores one side length and calls SetParams. SetParams derives fractional
 * sizes, minimum dimensions and layout parameters, and OnMeasure reports the stored size. The
 * first instance built loads the font, the default background and the display metrics into static
 * fields, and later instances share them.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Animation;
using Action = System.Action;
using Math = Java.Lang.Math;

using mUtils;

using Byte = System.Byte;

namespace fenmevan
{
	public class cmButton : View
	{
		private Android.Graphics.Color _clr = Android.Graphics.Color.White;

		private static Typeface _typeface;

		private Typeface mtypeface;

		public Color color
		{
			get
			{
				return _clr;
			}
			set
			{
				_clr = value;

				Invalidate();
			}
		}

		public Typeface typeface
		{
			get
			{
				return mtypeface;
			}
			set
			{
				mtypeface = value;

				Invalidate();
			}
		}

		/// <summary>
		/// Both stay -1 until Set gives them a value; the constructor always calls Set.
		/// </summary>
		private int _Width = -1;

		private int _Height = -1;

		/// <summary>
		/// Integer division truncates, so an 84-pixel side gives iw2 = 42 and iw8 = 10. Layout
		/// parameters change only when the view has a parent. Any parent other than RowLayout must
		/// supply MarginLayoutParams, or the cast throws.
		/// </summary>
		public void SetParams()
		{
			SetMinimumHeight(_Height);
			SetMinimumWidth(_Width);

			iw2 = _Width / 2;
			ih2 = _Height / 2;
			iw4 = _Width / 4;
			ih4 = _Height / 4;
			iw6 = _Width / 6;
			ih6 = _Height / 6;
			iw8 = _Width / 8;
			ih8 = _Height / 8;
			iw10 = _Width / 10;
			ih10 = _Height / 10;
			iw12 = _Width / 12;
			ih12 = _Height / 12;

			// On a tie the height branch runs, which gives the same values.
			if (_Width < _Height)
			{
				ii = _Width;
				ii2 = iw2;
				ii4 = iw4;
				ii6 = iw6;
				ii8 = iw8;
				ii10 = iw10;
				ii12 = iw12;
			}
			else
			{
				ii = _Height;
				ii2 = ih2;
				ii4 = ih4;
				ii6 = ih6;
				ii8 = ih8;
				ii10 = ih10;
				ii12 = ih12;
			}

			if (Parent != null)
			{
				if (Parent is RowLayout)
				{
					LayoutParameters.Width = _Width;
					LayoutParameters.Height = _Height;
				}
				else
				{
					LayoutParameters.Width = _Width;
					LayoutParameters.Height = _Height;
					((ViewGroup.MarginLayoutParams)LayoutParameters).SetMargins(lm, tm, rm, bm);
				}
			}

			Invalidate();
		}

		/// <summary>
		/// -1 returns at once without SetParams. Other negatives leave the size unchanged but still
		/// rerun SetParams.
		/// </summary>
		public void Set(int w = -1)
		{
			if (w == -1)
			{
				return;
			}
			else
			if (w >= 0)
			{
				_Width = w;
				_Height = w;
			}

			SetParams();
		}

		/// <summary>
		/// The parent's measure specs are ignored, so the view is always exactly the stored size.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(_Width, _Height);
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		public delegate void ClickHandler(object sender);
		/// <summary>
		/// It starts with an empty handler, so invoking it works even before anyone subscribes.
		/// </summary>
		public event ClickHandler cHandler = (a) => { };

		private static Drawable tbk;
		private Drawable user;
		public Drawable userBackground
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
				Invalidate();
			}
		}

		public string Text
		{
			get
			{
				return text;
			}

			set
			{
				text = value;

				Invalidate();
			}
		}

		private string text = "";
		public bool circle = true;

		private int animCount = 0;
		private string animText;
		private Typeface animTypeface;

		CardPainter painter;

		public int lm = 0;
		public int rm = 0;
		public int tm = 0;
		public int bm = 0;

		public uint uTag = 0;
		public double dTag = 0;
		public string sTag = "";
		public int iTag = -1;
		public int iTag2 = -1;
		public object mTag = null;

		private static DisplayMetrics metrics;

		public cmButton(Context cnt) : base(cnt)
		{
			if (tbk == null)
			{
				tbk = cnt.GetDrawable(Resource.Drawable.cmbtn, null);
			}

			if (_typeface == null)
			{
				_typeface = Typeface.CreateFromAsset(Context.Assets, "font/sccontrol.ttf");
			}

			mtypeface = _typeface;

			if (metrics == null)
			{
				metrics = Resources.DisplayMetrics;
			}
			painter = new CardPainter(Card._Activity, metrics);

			// A density of 2 gives a 64-pixel square.
			Set((int)(32 * metrics.Density));

			Click += CmButton_Click;
			ViewAttachedToWindow += CmButton_ViewAttachedToWindow;
		}

		protected override void Dispose(bool disposing)
		{
			Click -= CmButton_Click;
			ViewAttachedToWindow -= CmButton_ViewAttachedToWindow;
			painter = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// The animator counts from 0 to atext.Length over 200 ms, showing one glyph per value. If
		/// a click arrives mid-animation, Text already holds a glyph. In that case the text and
		/// typeface saved by the earlier click are reused. animCount tracks how many animations
		/// overlap.
		/// </summary>
		private void CmButton_Click(object sender, EventArgs e)
		{
			if (!Enabled) return;

			string[] atext;

			atext = new[] { "i", "j", "Ж", "З", "И", "Й", "К", "Л", "М", " "};

			ValueAnimator va = ValueAnimator.OfInt(new int[] { 0, atext.Length });
			va.SetDuration(200);

			string txt = animCount > 0 ? animText : Text;

			var oldt = animCount > 0 ? animTypeface : mtypeface;
			animText = txt;
			animTypeface = oldt;
			animCount++;
			// Glyphs are drawn in the shared static font while the animation runs.
			mtypeface = _typeface;

			va.Update += (snd, ee) =>
			{
				int a = (int)ee.Animation.AnimatedValue;
				// The final value restores the saved text and typeface, then fires cHandler once
				// for this click.
				if (a == atext.Length)
				{
					animCount--;
					mtypeface = oldt;
					Text = txt;
					cHandler?.Invoke(sender);
					return;
				}

				Text = atext[a];
			};
			va.Start();
		}

		/// <summary>
		/// Layout parameters exist only after attachment, so SetParams runs again here.
		/// </summary>
		private void CmButton_ViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
		{
			SetParams();
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (painter != null && canvas != null && text != null && mtypeface != null)
			{
				painter.SetCanvas(canvas);
				painter.Left = 0;
				painter.Right = 0;
				painter.Top = 0;
				painter.Bottom = 0;
				painter.Save();

				if (user != null)
				{
					painter.Draw(user);
				}
				else
				if (circle && tbk != null)
				{
					painter.Draw(tbk);
				}
				// With a 64-pixel side, ii2 + ii8 = 40. One character draws at 40 and three
				// characters at 20. Lengths 0, 1 and above 5 keep factor 1.
				float a = 1;
				switch (text.Length)
				{
					case 2:
						a = 0.8f;
						break;
					case 3:
						a = 0.5f;
						break;
					case 4:
						a = 0.3f;
						break;
					case 5:
						a = 0.2f;
						break;
				}
				try
				{
					painter.Draw(text, (int)((ii2 + ii8) * a), _clr, mtypeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
				}
				catch (ObjectDisposedException)
				{
					// A disposed painter is replaced, and a new draw is requested with the fresh
					// one.
					painter = new CardPainter(Card._Activity, metrics);
					Invalidate();
					return;
				}
				catch (Exception)
				{
					return;
				}

				painter.Restore();
			}
		}

		private int iw2, ih2;
		private int iw4, ih4;
		private int iw6, ih6;
		private int iw8, ih8;
		private int iw10, ih10;
		private int iw12, ih12;

		/// <summary>
		/// These hold the fractions of the smaller side, which OnDraw uses for text size.
		/// </summary>
		private int ii, ii2, ii4, ii6, ii8, ii10, ii12;
	}
}
