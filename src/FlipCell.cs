/*
 * A custom Android view that draws one board cell: a coloured square chosen by che and selection,
 * with a piece glyph on top in a font loaded from assets. Changes to geometry go through Set,
 * Resize or the x-properties, and each of these calls SetParams to recompute cached sizes, update
 * layout parameters and request a redraw. OnDraw then uses those cached sizes. The glyph tables
 * and typeface are static and are filled by the first constructor call.
 */
using System;
using System.Text;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	public class FlipCell : View
	{
		public int row, col, tile, bg;
		public int che, selected, pause;

		public String Name = "";
		String mag = "";

		/// <summary>
		/// tile holds the colour in the tens and the piece in the units: tile 13 has Clr 1 and
		/// RealTile 3. Setting Clr keeps the units digit, and a result below zero is ignored, so
		/// Clr = -1 on tile 13 leaves it unchanged.
		/// </summary>
		public int Clr
		{
			get => tile / 10;
			set { if ((tile % 10) + value * 10 >= 0) tile = (tile % 10) + value * 10; }
		}
		public int RealTile
		{
			get
			{
				if (tile < 10) return tile;
				return tile % 10;
			}
			// Keeps the tens digit: tile 13 with RealTile = 5 becomes 15.
			set { tile = (tile / 10) * 10 + value; }
		}

		static String[]	names = null;
		static String[]	tiles = null;
		static String[]	tiless = null;


		private void SetParams(bool cupdated = true)
		{
			SetMinimumHeight(_Height); SetMinimumWidth(_Width);

			// Cached fractions of the size; ii and its fractions follow the smaller side, so an 80
			// by 60 cell gets ii 60 and ii4 15.
			iw2 = _Width / 2; ih2 = _Height / 2; iw4 = _Width / 4; ih4 = _Height / 4; iw6 = _Width / 6; ih6 = _Height / 6;
			iw8 = _Width / 8; ih8 = _Height / 8; iw10 = _Width / 10; ih10 = _Height / 10; iw12 = _Width / 12; ih12 = _Height / 12;
			if (_Width < _Height)
			{
				ii = _Width; ii2 = iw2; ii4 = iw4; ii6 = iw6; ii8 = iw8; ii10 = iw10; ii12 = iw12;
			}
			else
			{
				ii = _Height; ii2 = ih2; ii4 = ih4; ii6 = ih6; ii8 = ih8; ii10 = ih10; ii12 = ih12;
			}

			_tz = _Width / 16;


			// Inside a RelativeLayout the cell is placed at fixed top and left margins taken from
			// _X and _Y; under any other parent only its size is updated.
			if (Parent is RelativeLayout)
			{
				RelativeLayout.LayoutParams _lp = new RelativeLayout.LayoutParams(_Width, _Height);
				_lp.AddRule(LayoutRules.AlignParentLeft);
				_lp.AddRule(LayoutRules.AlignParentTop);
				_lp.TopMargin = _Y; _lp.LeftMargin = _X;
				LayoutParameters = _lp;
			}
			else if (Parent != null)
			{
				LayoutParameters.Width = _Width;
				LayoutParameters.Height = _Height;
			}
			Invalidate();

		}

		public void Set(float w = -1, float h = -1, float x = -1, float y = -1) { this.Set((int)w, (int)h, (int)x, (int)y); }
		public void Set(int w = -1, int h = -1, int x = -1, int y = -1)
		{
			// -1 means leave unchanged, and a call with all four at -1 returns without a relayout.
			// Giving only one side makes a square: Set(40) gives 40 by 40, and Set(-1, 30) gives
			// 30 by 30.
			if ((w == -1) && (h == -1) && (x == -1) && (y == -1)) return;

			bool changed = false;
			if ((w >= 0) && (h >= 0))
			{
				if ((_Width != w) || (_Height != h))
				{
					_Width = w; _Height = h;
					changed = true;
				}
			}
			if ((w >= 0) && (h == -1)) { _Width = w; _Height = w; changed = true; }
			if ((w == -1) && (h >= 0)) { _Width = h; _Height = h; changed = true; }
			if (x >= 0) { _X = x; }
			if (y >= 0) { _Y = y; }

			SetParams(changed);
		}

		public int xWidth
		{
			get => _Width;

			set
			{
				if (this._Width != value)
				{
					_Width = value;
					SetParams();
				}
			}
		}
		public int xHeight
		{
			get => _Height;

			set
			{
				if (_Height != value)
				{
					_Height = value;
					SetParams();
				}
			}
		}
		public int xX
		{
			get => _X;
			set
			{
				_X = value;
				SetParams(false);
			}
		}
		public int xY
		{
			get => _Y;
			set
			{
				_Y = value;
				SetParams(false);
			}
		}

		public void Resize(int hw)
		{
			this.Set(hw,hw,-1,-1);
		}

		public void Hide(bool hide) { if (hide) Visibility = ViewStates.Invisible; else Visibility = ViewStates.Visible; }

		#region Drawing

		private CardPainter painter;

		private int _Width, _Height, _X, _Y;
		private int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12, ii, ii2, ii4, ii6, ii8, ii10, ii12;
		private int _tz;


		public static Typeface _typeface = null;

		public void Clear() { pause = 0; }
		public void SetGround() { bg = -1; tile = 0; pause = 0; selected = 0; Show(); }
		public void SetBg(int n) { bg = n; Show(); }
		public void EmptyCell() { tile = 0; selected = 0; Show(); }

		public bool IsEmpty { get => tile == 0; }

		public void SetTile(int n) { tile = n;  Show(); }

		public static Color white = Color.BurlyWood;
		public static Color black = Color.DarkViolet;
		public static Color cselected = Color.BlueViolet;
		public static Color ctile = Color.White;
		public static Color ctileb = Color.Black;


		/// <summary>
		/// A cell whose bg is -1, as after the constructor or SetGround, cannot be selected, so
		/// selection is forced off.
		/// </summary>
		public void Select(bool state) { if (bg != -1) { this.selected = state ? 1 : 0; } else { this.selected = 0; } Show(); }

		public FlipCell(int r, int c, int s) : base(Card._Activity)
		{
			if (names == null) { names = new String[] { "0", "K", "W", "Q", "B", "T", "p", "P" }; }
			if (tiles == null) { tiles = new String[] { "", "%", "+", ")", "#", "'", "!", "\"" }; }
			if (tiless == null) { tiless = new String[] { "", "&", ",", "*", "$", "(", "!", "\"" }; }
			if (_typeface == null) _typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/scchess.ttf");
			row = r; col = c;
			bg = -1; tile = 0; selected = 0;
			painter = new CardPainter(Card._Activity, Data.metrics);
		}

		#endregion

		public String GetSource()
		{
			return mag;
		}
		/// <summary>
		/// Reports the size stored by Set, whatever the parent offers.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			this.SetMeasuredDimension(this._Width, this._Height);
		}


		protected override void OnDraw(Canvas canvas)
		{
			mag = tiles[0];             // set tile #0
			painter.SetCanvas(canvas);

			painter.Left = 0; painter.Right = 0; painter.Top = 0; painter.Bottom = 0;
			painter.Save();
			// The background is painted only for bg >= 0: Firebrick when selected, otherwise the
			// white field when che is 1 and black for any other value.
			if (bg >= 0)
			{
				if (selected == 1) painter.Draw(Color.Firebrick);
				else painter.Draw(che == 1 ? white : black);
			}
			if (tile > 0)
			{
				// Only piece codes 1 to 5 pick a glyph, from tiles for Clr 0 and from tiless for
				// any other colour; otherwise mag keeps tiles[0]. The glyph size is ii - ii4, so
				// 45 for a 60-pixel short side.
				if ((RealTile > 0) && (RealTile <= 5))
				{
					mag = (Clr == 0 ? tiles[RealTile] : tiless[RealTile]);
				}

				painter.Draw(mag, ii - ii4, Clr == 0 ? ctile : ctileb, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, null, false);
			}
		}

		public void Show() { Invalidate(); }

		public override string ToString()
		{

			StringBuilder s = new StringBuilder();
			s.AppendFormat("{0}.{1}.{2}", row, col, tile);
			return s.ToString();
		}

	}
}
