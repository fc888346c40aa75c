/*
 * Draws one square of a board game as an Android view: a background colour when the cell is on the
 * board, and a font glyph for any piece on it. Callers size and place it with Set, Resize or the x
 * properties, which recompute cached size fractions and layout parameters. They then change its
 * state with SetGround, SetBg, SetTile, Select or ClrFlip, each of which redraws through Show. The
 * tile value holds the piece kind in its last digit and the colour in its tens. The first instance
 * builds the static glyph tables and typeface, which every cell then shares.
 */
using System.Text;
using System.Timers;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace fenmevan {
	public class FlipPegCell : View {
		CardPainter painter;

		int _Width;
		int _Height;
		int _X;
		int _Y;

		int iw2;int ih2;int iw4;int ih4;int iw6;int ih6;int iw8;int ih8;int iw10;int ih10;int iw12;int ih12;
		int ii;int ii2;int ii4;int ii6;int ii8;int ii10;int ii12;
		int _tz;

		public int row = 0;
		public int col = 0;
		public int tile = 0;
		public int bg = 0;
		public int che = 0;
		public int selected = 0;
		public int pause = 0;
		public static Typeface _typeface = null;

		public static Color white = Color.BurlyWood;
		public static Color black = Color.DarkViolet;
		public static Color cselected = Color.BlueViolet;
		public static Color ctile = Color.White;
		public static Color ctileb = Color.Black;

		private static string[] names = null;
		private static string[] tiles = null;
		private static string[] tiless = null;

		/// <summary>
		/// The colour is the tens part of tile. The setter keeps the piece digit and replaces the
		/// tens, ignoring values that would make tile negative: tile 13 with Clr set to 0 becomes
		/// 3.
		/// </summary>
		public int Clr {
			get {
				return tile / 10;
			}
			set {
				if ((tile % 10) + (value * 10) >= 0) {
					tile = (tile % 10) + (value * 10);
				}
			}
		}
		public void ClrFlip () {
			Clr = (Clr == 0) ? 1 : 0;
			Show ();
		}
		/// <summary>
		/// The piece kind is the last digit of tile. The setter keeps the tens and adds the value,
		/// so tile 13 set to 5 gives 15.
		/// </summary>
		public int RealTile {
			get {
				if (tile < 10) return tile;
				return tile % 10;
			}
			set {
				tile = ((int)(tile / 10)) * 10 + value;
			}
		}
		/// <summary>
		/// Caches halves through twelfths of each side; the ii fields follow the smaller side, so
		/// 120x90 gives ii 90 and ii4 22. Under a RelativeLayout the cell is placed by top and left
		/// margins from the parent's corner; otherwise only the existing parameters' size changes.
		/// </summary>
		private void SetParams (bool cupdated = true) {
			SetMinimumHeight (_Height);
			SetMinimumWidth (_Width);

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

			if (_Width < _Height) {
				ii = _Width;
				ii2 = iw2;
				ii4 = iw4;
				ii6 = iw6;
				ii8 = iw8;
				ii10 = iw10;
				ii12 = iw12;
			} else {
				ii = _Height;
				ii2 = ih2;
				ii4 = ih4;
				ii6 = ih6;
				ii8 = ih8;
				ii10 = ih10;
				ii12 = ih12;
			}

			_tz = _Width / 16;

			if (Parent is RelativeLayout) {
				RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams (_Width, _Height);
				lp.AddRule (LayoutRules.AlignParentLeft);
				lp.AddRule (LayoutRules.AlignParentTop);
				lp.TopMargin = _Y;
				lp.LeftMargin = _X;
				LayoutParameters = lp;
			} else if (Parent != null) {
				LayoutParameters.Width = _Width;
				LayoutParameters.Height = _Height;
			}

			Invalidate ();
		}
		public void Set (float w = -1f, float h = -1f, float x = -1f, float y = -1f) {
			Set ((int)w, (int)h, (int)x, (int)y);
		}
		/// <summary>
		/// A value of -1 means unchanged. Width alone makes a w-by-w square, height alone an h-by-h
		/// square, and all four at -1 does nothing. Negative x or y keeps the old position.
		/// </summary>
		public void Set (int w = -1, int h = -1, int x = -1, int y = -1) {
			if (w == -1 && h == -1 && x == -1 && y == -1) return;
			bool cupdated = false;
			if (w >= 0 && h >= 0) {
				if (_Width != w || _Height != h) {
					_Width = w;
					_Height = h;
					cupdated = true;
				}
			}
			if (w >= 0 && h == -1) {
				_Width = w;
				_Height = w;
				cupdated = true;
			}
			if (w == -1 && h >= 0) {
                _Width = h;
                _Height = h;
                cupdated = true;
			}
			if (x >= 0) _X = x;
			if (y >= 0) _Y = y;
			SetParams (cupdated);
		}

		public int xWidth {
			get {
				return _Width;
			}
			set {
				if (_Width != value) {
					_Width = value;
					SetParams ();
				}
			}
		}
		public int xHeight {
			get {
				return _Height;
			}
			set {
				if (_Height != value) {
					_Height = value;
					SetParams ();
				}
			}
		}
		public int xX {
			get {
				return _X;
			}
			set {
				_X = value;
				SetParams (false);
			}
		}
		public int xY {
			get {
				return _Y;
			}
			set {
				_Y = value;
				SetParams (false);
			}
		}
		public void Resize (int hw) {
			Set (hw, hw, -1, -1);
		}
		public void Hide (bool hide) {
			if (hide) {
				Visibility = ViewStates.Invisible;
			} else {
				Visibility = ViewStates.Visible;
			}
		}

		// Game header -------------
		public string Name = "";
        string mag = "";

		public void Clear () {
			pause = 0;
		}
		// Game board ------------
		public void SetGround () {
			bg = -1;
			tile = 0;
			pause = 0;
			selected = 0;
			Show ();
		}
		public void SetBg (int n) {
			bg = n;
			Show ();
		}
		// Game methods ------------
		public void EmptyCell () {
			tile = 0;
			selected = 0;
			Show ();
		}
		public bool IsEmpty () {
			// A cell off the board (bg -1) never counts as empty.
			return tile == 0 && bg != -1;
		}
		public bool IsNoBoard () {
			return bg == -1;
		}
		public void SetTile (int n)
		{
			tile = n;
			Show ();
		}
		public void Select (bool state)
		{
			// Only cells on the board can be selected.
			selected = (bg != -1) ? ((state) ? 1 : 0) : 0;
			Show ();
		}

		// Overrides ------------
		public FlipPegCell (int r, int c, int s) : base (Card._Activity) {
			// These tables are shared across all cells and filled only when still null.
			if (names == null) {
				names = new string[] {
					"0", "K", "W", "Q", "B", "T", "p", "P"
				};
			}
			if (tiles == null) {
				tiles = new string[] {
					"",
					"%", "+", ")", "#", "'", "!", "\""
				};
			}
			if (tiless == null) {
				tiless = new string[] {
					"",
					"&", ",", "*", "$", "(", "!", "\""
				};
			}
			if (_typeface == null) {
				_typeface = Typeface.CreateFromAsset (Card._Activity.Assets, "font/scchess.ttf");
			}
			row = r;
			col = c;
			bg = -1;
			tile = 0;
			selected = 0;
			painter = new CardPainter (Card._Activity, Data.metrics);
		}
		public string GetSource () {
			return mag;
		}
		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) {
			SetMeasuredDimension (_Width, _Height);
		}
		protected override void OnDraw (Canvas canvas) {
			// Resets the glyph each draw, so GetSource reports whatever was drawn last.
			mag = tiles [0];
			painter.SetCanvas (canvas);
			painter.Left = 0;
			painter.Right = 0;
			painter.Top = 0;
			painter.Bottom = 0;
			painter.Save ();
			// The background is drawn only for board cells, and the selection colour overrides the
			// che-based light or dark colour.
			if (bg >= 0) {
				if (selected == 1) {
					painter.Draw (Color.Firebrick);
				} else {
					painter.Draw ((che == 1) ? white : black);
				}
			}
			if (tile > 0) {
                // Only piece kinds 1 to 5 look up a glyph, with colour 0 using tiles and any other
                // colour using tiless; other kinds keep the first entry.
                if (RealTile > 0 && RealTile <= 5) {
                    if (Clr == 0) {
                        mag = tiles [RealTile];
                    } else {
                        mag = tiless [RealTile];
                    }
                }
				// The glyph size is three quarters of the smaller side, so ii 90 gives 68, drawn
				// centred.
				painter.Draw (mag, ii - ii4, (Clr == 0) ? ctile : ctileb, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal, 0, (CardPainter.CPMargin)null, false);
			}
		}
		public void Show () {
			Invalidate ();
		}
		public override string ToString () {
			System.Text.StringBuilder s = new System.Text.StringBuilder ();
			// Produces row.col.tile, for example 2.3.14.
			s.AppendFormat ("{0}.{1}.{2}", row, col, tile);
            return s.ToString ();
		}
	}
}
