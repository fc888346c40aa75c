/*
 * Draws one square of a chess-style board as an Android view whose pixel size and offset are set
 * by the caller rather than by layout measuring. Set and the x-properties store the size and
 * offset, and SetParams derives glyph sizes from the smaller side and pushes the size into the
 * parent's layout parameters. State setters such as SetTile, SetBg and Select only change fields
 * and invalidate, so all painting happens in OnDraw. OnDraw layers a background fill, a small
 * corner glyph and a large centred piece glyph from a custom font. The glyph strings, the typeface
 * and the colours are static and shared by every cell.
 */
using System;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	/// <summary>
	/// Chess move cell.
	/// </summary>
	public class ChessMoveCell : View
	{
		
		/// <summary>
		/// Loaded once by the first constructor and reused for every cell's glyph drawing.
		/// </summary>
		public static Typeface _typeface = null;
		
		/// <summary>
		/// Shared colours: white fills cells whose che is 1 and black fills the rest, while the
		/// corner glyph takes the opposite one so it contrasts with its square.
		/// </summary>
		public static Color white = Color.DarkGray;
		public static Color black = Color.Black;
		public static Color cselected = Color.SpringGreen;
		public static Color ctile = Color.White;
		
		public string Name = "";
		private string mag = "";
		private string mag2 = "";
		
		public int row;
		public int col;
		public int tile;
		/// <summary>
		/// A bg of -1 means no fill and blocks selection, and a bg of 1 also enables the corner
		/// glyph.
		/// </summary>
		public int bg;
		public int che;
		
		public int selected;
		
		/// <summary>
		/// Fixed by the constructor; a value from 1 to 5 picks the corner glyph and is compared
		/// with tile to choose colours.
		/// </summary>
		private int shift;
		public int pause;

		private int _Width;    
		private int _Height;
		private int _X;
		private int _Y;		
		
		private int iw2;
		private int ih2;
		private int iw4;
		private int ih4;
		private int iw6;
		private int ih6;
		private int iw8;
		private int ih8;
		private int iw10;
		private int ih10;
		private int iw12;
		private int ih12;
		
		/// <summary>
		/// Mirrors whichever of the width or height series comes from the smaller side, so glyphs
		/// fit both dimensions.
		/// </summary>
		private int ii;
		private int ii2;
		private int ii4;
		private int ii6;
		private int ii8;
		private int ii10;
		private int ii12;
		
		private int _tz;
		
		private CardPainter painter;
		
		private static string[] names = null;
		private static string[] tiles = null;
		private static string[] tiless = null;
		
		/// <summary>
		/// Recomputes the fractional sizes with integer division; for example, 90 by 120 gives ii
		/// 90, ii4 22 and ii8 11, so the corner glyph is 33 pixels and the piece 68.
		/// </summary>
		private void SetParams(bool cupdated = true)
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
						
			if(_Width < _Height)
			{
				ii = _Width;
				ii2 = iw2;
				ii4 = iw4;
				ii6 = iw6;
				ii8 = iw8;
				ii10 = iw10;
				ii12 = iw12;
			}else
			{
				ii = _Height;
				ii2 = ih2;
				ii4 = ih4;
				ii6 = ih6;
				ii8 = ih8;
				ii10 = ih10;
				ii12 = ih12;
			}
			
			_tz = _Width / 16;
			
			// Under a RelativeLayout the cell is placed absolutely, pinned to the top-left with _X
			// and _Y as margins; other parents only get the new size, and with no parent the
			// layout parameters are left alone.
			if (this.Parent is RelativeLayout)
			{
				var a = new RelativeLayout.LayoutParams(_Width, _Height);
				a.AddRule(LayoutRules.AlignParentLeft);
				a.AddRule(LayoutRules.AlignParentTop);
				a.TopMargin = _Y;
				a.LeftMargin = _X;
				this.LayoutParameters = a;
			}else if (this.Parent != null) {
				this.LayoutParameters.Width = _Width;
				this.LayoutParameters.Height = _Height;
			}
			
			Invalidate();
		}
		
		public void Set(float w = -1, float h = -1, float x = -1, float y = -1)
		{
			this.Set((int)w,(int)h,(int)x,(int)y);
		}
		
		/// <summary>
		/// Negative arguments mean leave unchanged, and giving only one of w or h makes the cell
		/// square on that value, so w 40 with h -1 gives 40 by 40; all four at -1 return without
		/// redrawing.
		/// </summary>
		public void Set(int w = -1, int h = -1, int x = -1, int y = -1)
		{
			if (w == -1 && h == -1 && x == -1 && y == -1)
				return;			
			
			bool c = false;
			
			if (w >= 0 && h >= 0)
			{				
				if (_Width != w || _Height != h)
				{
					_Width = w;
					_Height = h;
					c = true;
				}
			}
			
			if (w >= 0 && h == -1)
			{
				_Width = w;
				_Height = w;
				c = true;
			}
			
			if (w == -1 && h >= 0)
			{
				_Width = h;
				_Height = h;
				c = true;
			}
			
			
			if (x >= 0)
				_X = x;
			
			if (y >= 0)
				_Y = y;
			
			this.SetParams(c);
		}
		
		/// <summary>
		/// Setting the same width again skips the relayout, whereas the xX and xY setters always
		/// rerun SetParams.
		/// </summary>
		public int xWidth
		{
			get
			{
				return this._Width;
			}
			set
			{				
				if (_Width != value)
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
				return this._Height;
			}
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
			get
			{
				return this._X;
			}
			set
			{
				 _X = value;
				SetParams(false);
			}
		}
		
		public int xY
		{
			get
			{
				return this._Y;
			}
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
		
		/// <summary>
		/// Invisible keeps the cell's layout space, unlike Gone.
		/// </summary>
		public void Hide(bool hide)
		{
			if (hide)
			{
				this.Visibility = ViewStates.Invisible;
                return;
			}
			
			this.Visibility = ViewStates.Visible;
		}
		
		public void Clear()
		{			
			pause = 0; 
		}
		
		/// <summary>
		/// Returns the cell to a bare square with no fill, no piece and no selection; shift is
		/// kept.
		/// </summary>
		public void SetGround()
		{
			bg = -1;
			tile = 0;
			pause = 0;
			selected = 0;
			this.Show();
		}
		

		
		public void SetBg(int n)
		{
			 bg = n;
			 this.Show();
		}
		
		public void EmptyCell()
		{
			selected = 0;
			tile = 0;
			this.Show();
		}
		
		public void SetTile(int n)
		{
			tile = n;
			this.Show();
		}
		
		/// <summary>
		/// Cells without a background (bg -1) cannot be selected, so the flag is forced to 0.
		/// </summary>
		public void Select(bool state)
		{
			
			if(bg != -1)
			{
				selected = state ? 1 : 0;
			}else{	
				selected = 0;
			}
			this.Show();
		}
		
		/// <summary>
		/// Gives the piece glyph string chosen by the last OnDraw, or the tiles[0] entry when no
		/// piece was drawn.
		/// </summary>
		public string GetSource()
		{
			return this.mag;
		}

		/// <summary>
		/// Ignores the parent's measure specs and always reports the size stored by Set or the
		/// properties.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			this.SetMeasuredDimension(_Width,_Height);
		}

		/// <summary>
		/// Resets mag and mag2 on each pass so a glyph left from an earlier tile is neither drawn
		/// nor returned by GetSource.
		/// </summary>
		protected override void OnDraw(Canvas canvas)
		{			
			mag = tiles[0];
			mag2 = tiles[0];
			
			painter.SetCanvas(canvas);
			painter.Left = 0; painter.Right = 0; painter.Top = 0; painter.Bottom = 0;		
			painter.Save();
		
			if(bg >= 0)
				painter.Draw((che == 1) ? white : black);
			
			// The corner glyph appears only on cells with bg 1 and is three eighths of the smaller
			// side; a shift outside 1 to 5 leaves mag2 at tiles[0].
			if(shift != 0 && bg == 1)
			{			
				if(shift > 0 && shift <= 5 && bg == 1 )					
					mag2 = tiles[shift];
				
                // When the piece matches shift, the label takes the colour contrasting with the
                // fill; otherwise it is drawn in ctile.
                if(shift == tile)
					painter.Draw(mag2,
                                 ii4 + ii8,
                                 (che == 0) ? white : black,
                                 ChessMoveCell._typeface,
                                 LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.CenterHorizontal);
                else
					painter.Draw(mag2,
							     ii4 + ii8,							     
							     ctile,
							     ChessMoveCell._typeface,
							     LayoutRules.AlignLeft, LayoutRules.AlignTop,LayoutRules.CenterHorizontal);
			}
			
			// The large piece glyph is three quarters of the smaller side and centred, and a tile
			// outside 1 to 5 draws nothing.
			if(tile > 0 && tile <= 5)
			{			
                // The highlighted variant from tiless, in cselected, is used when the cell is
                // selected or when the piece matches shift on a cell with bg 0 or -1.
                if((tile == shift && bg <= 0) || selected == 1)
				{					
					mag = tiless[tile];
                    painter.Draw(mag,
                                 ii - ii4,
                                 cselected,
                                 ChessMoveCell._typeface,
                                 LayoutRules.CenterHorizontal, LayoutRules.CenterVertical, LayoutRules.CenterHorizontal);
				}                	
				else
				{
					mag = tiles[tile];
                    painter.Draw(mag,
                                 ii - ii4,
                                 ctile,
                                 ChessMoveCell._typeface,
                                 LayoutRules.CenterHorizontal, LayoutRules.CenterVertical,LayoutRules.CenterHorizontal);
				}
			}
		    // Pairs with the Save call made before any drawing.
		    painter.Restore();
		}
		
		public void Show()
		{			
			 Invalidate();
		}
       
		
		/// <summary>
		/// Return a <see cref="System.String"/> that represents the current <see cref="ChessMoveCell"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="ChessMoveCell"/>.</returns>
		public override string ToString()
		{
		
			// Formats as row.col : name (bg), so row 2, col 3, tile 1 and bg 0 give 2.3 : K (0);
			// tile must be 0 to 5 to index names.
			var sb = new StringBuilder();
			sb.AppendFormat("{0}.{1} : {2} ({3})",row,col,names[tile],bg);
			return sb.ToString();
		}


		
		/// <summary>
		/// The glyph tables are static and filled by whichever cell is constructed first, and each
		/// cell starts with no fill, piece or selection.
		/// </summary>
		public ChessMoveCell(int r, int c, int s) : base (Card._Activity)
		{
			
			if(names == null){
				names = new string[] {"0","K","W","Q","B","T",};
			}
			
			if(tiles == null){
				tiles = new string[] {"","%","+","(","#","'"};
			}
			
			if(tiless == null){
				tiless = new string[] {"","&",",",")","$","("};
			}
			
			if(_typeface == null)
				_typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/scchess.ttf");
			
		   	this.row = r;
			this.col = c;
			this.shift = s;
		
			this.bg = -1;
			this.tile = 0;			
			this.selected = 0;		
			this.painter = new CardPainter(Card._Activity, Data.metrics);
		}
	}
	
	/// <summary>
	/// Pairs two ints, which the constructor stores as r and c.
	/// </summary>
	struct ITEM
	{
		public int r,c;
		
		public ITEM(int rr, int cc)
		{
			r=rr;c=cc;
		}
	}
}
