/*
 * Draws one square of a chess board as an Android view: an optional coloured background, an
 * optional small glyph near the top and a larger centred glyph, both in a chess font. Callers
 * change the cell's state through SetBg, SetTile, SetDest, Select and the reset methods, and each
 * of these only invalidates the view. OnDraw later renders from those fields. Position and size
 * come from Set or the x properties, which recompute cached size fractions and the layout
 * parameters. The font and glyph tables are static and built by the first constructor, so every
 * cell shares them.
 */
using System;
using System.Text;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Content;

namespace fenmevan
{
	// PAINTS AND DRAWS ONE CHESS MOVE CELL TO THE BOX...
	public class CSMoveCell : View
	{
		/// <summary>
		/// Shared by all cells; loaded from the app assets by the first constructor and reused
		/// afterwards.
		/// </summary>
		public static Typeface _typeface = null;
		//
		public static Color white = Color.DarkGray;
		public static Color black = Color.Black;
		public static Color cselected = Color.BlueViolet;
		//
		public static Color ctile = Color.White;
		//
		static string[] names = null;
		/// <summary>
		/// Glyph strings for the chess font, indexed by piece code 0..5; index 0 is empty, so code
		/// 0 draws nothing.
		/// </summary>
		static string[] tiles = null;
		//
		public string Name = "";
		//
		// TILE SOURCES... need it from outside.. for initial move...
		string mag = "";
		/// <summary>
		/// mag and mag2 are rebuilt by each OnDraw, so GetSource reports the tile glyph of the most
		/// recent draw, or the empty entry when no tile was drawn.
		/// </summary>
		string mag2 = "";
		//
		// ========================
		public int row;
		public int col;
		public int tile;
		public int bg;
		public int dest;
		public int che;
		public int selected;
		//
		public int pause;			// 1 = show forced move...
		//
		CardPainter painter = null;
		//
		public CSMoveCell(int r, int c, int s):base(Card._Activity)
		{
			// The static tables are filled once, by whichever cell is built first; Card._Activity
			// must already be set because the font asset and the painter both use it.
			if (names == null)
				names = new string[] { "0", // none... 08. 06. 2010
					"K", "W", "Q", "B", "T" }; // original...
			if (tiles == null)
				tiles = new string[] { "", // none...   08. 06. 2010
					"%", "+", ")", "#", "'" }; // original...
			//
			//08. 06. 2010
			if (_typeface == null) // _chess
				_typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/scchess.ttf");
			//
			row = r;
			col = c;
			// bg -1 means no background is drawn, and Select refuses to select the cell.
			bg = -1;
			tile = 0;
			selected = 0;
			//
			painter = new CardPainter(Card._Activity, Data.metrics);
		}


		public string GetSource()
		{
			return mag;
		}

		#region View

		//THESE NEXT VARS ARE USED TO SET POSITION AND SIZE OF THIS "VIEW"...
		int _Width = 0;
		int _Height = 0;
		int _X = 0;
		int _Y = 0;
		// EVERALS..
		int iw2;
		int ih2;
		int iw4;
		int ih4;
		int iw6;
		int ih6;
		int iw8;
		int ih8;
		int iw10;
		int ih10;
		int iw12;
		int ih12;

		/// <summary>
		/// The ii values copy the fractions of the shorter side so glyphs fit a non-square cell;
		/// for a 120x80 cell ii is 80, ii4 is 20 and ii8 is 10.
		/// </summary>
		int ii;
		int ii2;
		int ii4;
		int ii6;
		int ii8;
		int ii10;
		int ii12;
		//
		int _tz;

		/// <summary>
		/// Runs after any size or position change: it sets the minimum size, recomputes the
		/// fractions by integer division and pushes the new geometry to the layout params before
		/// invalidating.
		/// </summary>
		private void SetParams(bool cupdated = true)
		{
			this.SetMinimumHeight(_Height);
			this.SetMinimumWidth(_Width);
			//
			iw2 = _Width / 2;
			ih2 = _Height / 2;
			//
			iw4 = _Width / 4;
			ih4 = _Height / 4;
			//
			iw6 = _Width / 6;
			ih6 = _Height / 6;
			//
			iw8 = _Width / 8;
			ih8 = _Height / 8;
			//
			iw10 = _Width / 10;
			ih10 = _Height / 10;
			//
			iw12 = _Width / 12;
			ih12 = _Height / 12;
			//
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
			//
			_tz = _Width / 16;
			//
			if (this.Parent is RelativeLayout)
			{
				// Inside a RelativeLayout the cell is pinned to the parent's top-left corner and
				// offset by _X and _Y as margins; any other parent only gets the width and height,
				// so _X and _Y have no effect there.
				RelativeLayout.LayoutParams l = new RelativeLayout.LayoutParams(_Width, _Height);
				l.AddRule(LayoutRules.AlignParentLeft);
				l.AddRule(LayoutRules.AlignParentTop);
				l.TopMargin = _Y;
				l.LeftMargin = _X;
				this.LayoutParameters = l;
			}
			else if (Parent != null)
			{
				LayoutParameters.Width = _Width;
				LayoutParameters.Height = _Height;
			}
			//
			this.Invalidate();
		}

		public void Set(float w=-1, float h=-1, float x=-1, float y=-1)
		{
			// Float arguments are truncated toward zero, so 49.9 becomes 49.
			Set((int)w, (int)h, (int)x, (int)y);
		}

		/// <summary>
		/// A value of -1 leaves that argument unchanged; giving only w or only h makes the cell
		/// square, so Set(50) gives 50x50 and Set(-1, 40) gives 40x40. Unless every argument is -1,
		/// SetParams runs even when nothing changed.
		/// </summary>
		public void Set(int w=-1, int h=-1, int x=-1, int y=-1)
		{
			if ( w==-1 && h==-1 && x==-1 && y==-1 ) return ;
			bool update = false;
			if ( w>=0 && h>=0 && (_Width != w || _Height != h) )
			{
				_Width = w;
				_Height = h;
				update = true;
			}
			if ( w>=0 && h==-1 )
			{
				_Width = w;
				_Height = w;
				update = true;
			}
			if ( w==-1 && h>=0 )
			{
				_Width = h;
				_Height = h;
				update = true;
			}
			if (x>=0)
				_X = x;
			if (y>=0)
				_Y = y;
			//
			SetParams(update);
		}

		public int xWidth
		{
			get
			{
				return _Width;
			}
			set
			{
				if ( _Width != value )
				{
					_Width = value;
					SetParams();
				}
			}
		}

		public int xHeight
		{
			get
			{
				return _Height;
			}
			set
			{
				if ( _Height != value )
				{
					_Height = value;
					SetParams();
				}
			}
		}

		public int xX
		{
			get
			{
				return _X;
			}
			set
			{
				_X = value;
				// Changing only the position still reruns SetParams so the margins in the layout
				// params follow.
				SetParams(false);
			}
		}

		public int xY
		{
			get
			{
				return _Y;
			}
			set
			{
				_Y = value;
				SetParams(false);
			}
		}

		// RESIZE -hw- TO BE ON ALL l SIDES SIMILAR AND MAX POSSIBLE ... (PRIM != NULL)
		public void Resize(int hw)
		{
			Set(hw, hw, -1, -1);
		}
		
		public void Hide(bool hide)
		{
			Visibility = ( hide ) ? ViewStates.Invisible : ViewStates.Visible;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// The measure specs are ignored; the view always asks for exactly the size last given
			// through Set or the properties.
			SetMeasuredDimension(_Width, _Height);
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Reset before drawing so a cell that lost its glyph no longer reports the old one.
			mag = tiles[0];
			mag2 = tiles[0];
			// DRAW ITS VIEW...
			painter.SetCanvas(canvas);
			//
			painter.Left = 0;
			painter.Right = 0;
			painter.Top = 0;
			painter.Bottom = 0;
			// After these bounds are saved, the background is painted only when bg >= 0: Firebrick
			// when selected is 1, otherwise the white field when che is 1 and the black field for
			// any other che.
			painter.Save();
			//
			// CELL BACKGROUND...
			if (bg >= 0)
				if (selected == 1)
					painter.Draw(Color.Firebrick);
				else
					painter.Draw((che==1)?white:black);
			//
			if (dest > 0 && dest <= 5)
			{
				// The dest glyph is drawn near the top at 3/8 of the shorter side (ii4 + ii8,
				// which is 30 for an 80-pixel side); codes outside 1..5 draw nothing.
				mag2 = tiles[dest];
				painter.Draw(mag2,  ii4 + ii8, ctile, _typeface, LayoutRules.AlignLeft, 
					LayoutRules.AlignTop, LayoutRules.CenterHorizontal);
			}
			if (tile > 0 && tile <= 5)
			{
				// The main piece glyph is centred at 3/4 of the shorter side (ii - ii4, which is
				// 60 for an 80-pixel side).
				mag = tiles[tile];
				painter.Draw(mag, ii - ii4, ctile, _typeface, LayoutRules.CenterHorizontal, LayoutRules.CenterVertical,
					LayoutRules.CenterHorizontal);
			}
		}
		#endregion View

		public void Clear()
		{
			pause = 0;
		}

		public void SetGround()
		{
			// dest is not reset here, so a dest glyph set earlier stays visible after this call.
			bg=-1;
			tile=0;
			pause=0;
			selected=0;
			Show();
		}

		public void SetBg(int n)
		{
			bg=n;
			Show();
		}

		public void EmptyCell()
		{
			tile=0;
			selected=0;
			Show();
		}

		public void SetTile(int n)
		{
			tile=n;
			Show();
		}

		public void SetDest(int n)
		{
			dest=n;
			Show();
		}

		public void Select(bool state)
		{
			// Only a cell with a background can be selected; a cell with bg -1 is always left
			// unselected.
			if( bg != -1 )
				selected=state?1:0;
			else
				selected=0;
			Show();
		}
		//
		public void Show()
		{
			Invalidate();
		}
		//
		public override String ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Formats as row.col : piece name (bg), for example 2.3 : K (1) when tile is 1 and bg
			// is 1.
			sb.AppendFormat("{0}.{1} : {2} ({3})", row, col, names[tile], bg);
			return sb.ToString();
		}

	}
}
