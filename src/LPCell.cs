using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
    public class LPCell : View
    {
        public int row;
        public int col;
        public int tile; // 0-5
        public int bg;
        public int che; // 0 or 1 - chess
        public int selected;
        private int shift;
        public int pause;
        public static Typeface _typeface = null;
        public static Color white = Color.DarkGray;
        public static Color black = Color.Black;
        public static Color cselected = Color.SpringGreen;
        public static Color ctile = Color.White;
        private static string[] names = null;
        private static string[] tiles = null;
        private static string[] tiless = null;
        public string Name = "";
        private string mag = "";
        private CardPainter painter;
        private int _Width = 0;
        private int _Height = 0;
        private int _X = 0;
        private int _Y = 0;
        private int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12, ii, ii2, ii4, ii6, ii8, ii10, ii12;
        private int _tz;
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
            _tz = _Width / 16;

            if (Parent is RelativeLayout)
            {
                RelativeLayout.LayoutParams p = new RelativeLayout.LayoutParams(_Width, _Height);
                p.AddRule(LayoutRules.AlignParentLeft);
                p.AddRule(LayoutRules.AlignParentTop);
                p.TopMargin = _Y;
                p.LeftMargin = _X;
                LayoutParameters = p;
            }
            else if (Parent != null)
            {
                LayoutParameters.Width = _Width;
                LayoutParameters.Height = _Height;
            }
            Invalidate();
        }
        public void Set(float w = -1, float h = -1, float x = -1, float y = -1)
        {
            Set((int)w, (int)h, (int)x, (int)y);
        }
        public void Set(int w = -1, int h = -1, int x = -1, int y = -1)
        {
            if (w == -1 && h == -1 && x == -1 && y == -1) return;
            bool up = false;
            if (w >= 0 && h >= 0)
            {
                if (_Width != w || _Height != h)
                {
                    _Width = w;
                    _Height = h;
                    up = true;
                }
            }
            if (w >= 0 && h == -1)
            {
                _Width = w;
                _Height = w;
                up = true;
            }
            if (w == -1 && h >= 0)
            {
                _Width = h;
                _Height = h;
                up = true;
            }
            if (x >= 0) _X = x;
            if (y >= 0) _Y = y;
            SetParams(up);
        }

        public int xWidth { get { return _Width; } set { if (_Width != value) { _Width = value; SetParams(true); } } }
        public int xHeight { get { return _Height; } set { if (_Height != value) { _Height = value; SetParams(true); } } }
        public int xX { get { return _X; } set { _X = value; SetParams(false); } }
        public int xY { get { return _Y; } set { _Y = value; SetParams(false); } }

        public void Resize(int hw)
        {
            Set(hw, hw);
        }
        public void Hide(bool hide)
        {
            if (hide)
            {
                Visibility = ViewStates.Invisible;
            }
            else
            {
                Visibility = ViewStates.Visible;
            }
        }
        public void Clear()
        {
            pause = 0;
        }
        public void SetGround()
        {
            bg = -1;
            tile = 0;
            pause = 0;
            selected = 0;
            Show();
        }
        public void SetBg(int n)
        {
            bg = n;
            Show();
        }
        public void EmptyCell()
        {
            tile = 0;
            selected = 0;
            Show();
        }
        public void SetTile(int n)
        {
            tile = n;
            Show();
        }
        public void Select(bool state)
        {
            if (bg != -1)
            {
                selected = (state) ? 1 : 0;
            }
            else
            {
                selected = 0;
            }
            Show();
        }
        public bool IsEmpty()
        {
            return tile == 0 && bg != -1;
        }
        public bool IsNoBoard()
        {
            return bg == -1;
        }
        public LPCell(int r, int c, int s) : base(Card._Activity)
        {
            if (tiles == null)
                tiles = new string[] { "", "%", "+", ")", "#", "'" };
            if (tiless == null)
                tiless = new string[] { "", "&", ",", "*", "$", "(" };
            if (_typeface == null)
                _typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/scchess.ttf");
            row = r;
            col = c;
            shift = s;
            bg = -1;
            tile = 0;
            selected = 0;
            painter = new CardPainter(Card._Activity, Data.metrics);
        }
        public string GetSource()
        {
            return mag;
        }
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(_Width, _Height);
        }
        protected override void OnDraw(Canvas canvas)
        {
            mag = tiles[0];
            painter.SetCanvas(canvas);
            painter.Left = 0;
            painter.Right = 0;
            painter.Top = 0;
            painter.Bottom = 0;
            painter.Save();
            if (bg >= 0)
            {
                painter.Draw(che == 1 ? white : black);
            }
            if (tile > 0 && tile <= 5)
            {
                if (selected > 0)
                {
                    mag = tiless[tile];
                    painter.Draw(mag, ii - ii4, cselected, _typeface);
                }
                else
                {
                    mag = tiles[tile];
                    painter.Draw(mag, ii - ii4, ctile, _typeface);
                }
            }
            painter.Restore();
        }

        public void Show()
        {
            Invalidate();
        }
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat("{0}.{1} : {2} ({3})", row, col, names != null ? names[tile] : tile.ToString(), bg);
            return s.ToString();
        }
    }
}
