using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Views.Animations;
using Android;
using Android.Util;
using Java.IO;

using static Android.Graphics.PorterDuff;

using mUtils;

using static Android.Text.Layout;

namespace fenmevan {
    public class AnnihilationSet : IComparable {

        public List<string> board, set;
        public List<int> _assign, _tile, _color;

        public int diagonal, direct, shift, addon;

        public int needcount, needcolor, canremovefirst, canremovesecond;
        public int overself, triangular;
        public int rows, cols;
        public bool random;
        public static int nmm;

        public string next;

        public int t1, t2, t3, t4, t5, t6, t7;

        public string name;
        public string description;

        public AnnihilationSet() {
            rows = 0;
            cols = 0;
            triangular = 0;
            next = "";
            diagonal = 0;
            direct = 0;
            shift = 20;
            needcount = 1;
            needcolor = -1;
            canremovefirst = 1;
            canremovesecond = 1;
            random = true;
            addon = -1;
            t1 = t2 = t3 = t4 = t5 = t6 = t7 = -1;
            board = new List<string>();
            set = new List<string>();
            name = "";
            description = "";
            _assign = new List<int>();
            _tile = new List<int>();
            _color = new List<int>();
        }

        public virtual int CompareTo(object o) {
            if (o is AnnihilationSet) {
                AnnihilationSet ces = (AnnihilationSet)o;
                return name.CompareTo(ces.name);
            }
            return 0;
        }

        public virtual void SetName(string s) {
            s = mUtils.mStr.Get(s, "#name", "(", ")");
            if (s.Length > 0)
                if (s != "**")
                    name = s;
                else
                    name = string.Format("#{0}", nmm++);
        }

        public override string ToString() {
            return name;
        }

        public virtual int Rows() {
            return rows;
        }

        public virtual int Cols() {
            return cols;
        }

        public virtual int Board(int r, int c) {
            return board[r][c] - '0';
        }

        public virtual int Setup(int r, int c) {
            return set[r][c] - '0';
        }

        public virtual string GetName() {
            return name;
        }

        public virtual int ProcessString(string str) {
            if (str == null)
                return 0;
            string m;
            m = mUtils.mStr.Get(str, "#diagonal", "(", ")");
            if (m.Length > 0)
                diagonal = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#overself", "(", ")");
            if (m.Length > 0)
                overself = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#triangular", "(", ")");
            if (m.Length > 0)
                triangular = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#direct", "(", ")");
            if (m.Length > 0)
                direct = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#shift", "(", ")");
            if (m.Length > 0)
                shift = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#needcolor", "(", ")");
            if (m.Length > 0)
                needcolor = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#needcount", "(", ")");
            if (m.Length > 0)
                needcount = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#canremovefirst", "(", ")");
            if (m.Length > 0)
                canremovefirst = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#rnd", "(", ")");
            if (m.Length > 0)
                random = Convert.ToInt32(m) != 0;
            m = mUtils.mStr.Get(str, "#addon", "(", ")");
            if (m.Length > 0)
                addon = Convert.ToInt32(m);

            m = mUtils.mStr.Get(str, "#t1", "(", ")");
            if (m.Length > 0)
                t1 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t2", "(", ")");
            if (m.Length > 0)
                t2 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t3", "(", ")");
            if (m.Length > 0)
                t3 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t4", "(", ")");
            if (m.Length > 0)
                t4 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t5", "(", ")");
            if (m.Length > 0)
                t5 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t6", "(", ")");
            if (m.Length > 0)
                t6 = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#t7", "(", ")");
            if (m.Length > 0)
                t7 = Convert.ToInt32(m);

            m = mUtils.mStr.Get(str, "#canremovesecond", "(", ")");
            if (m.Length > 0)
                canremovesecond = Convert.ToInt32(m);
            m = mUtils.mStr.Get(str, "#board", "(", ")");
            if (m.Length > 0)
                board.Add(m);
            m = mUtils.mStr.Get(str, "#set", "(", ")");
            if (m.Length > 0)
                set.Add(m);
            m = mUtils.mStr.Get(str, "#description", "(", ")");
            if (m.Length > 0) {
                string e;
                e = mUtils.mStr.Get(str, "#description", ".", "(");
                if (e.Length > 0)
                    m = e + "#@!" + m;
                description = m;
            }
            int assign, tile, color;
            tile = mUtils.mStr.GetInt(str, "#tile", "(", ")", 0, 0);
            if (tile != 0) {
                assign = mUtils.mStr.GetInt(str, "#assign", "(", ")", 0, 0);
                color = mUtils.mStr.GetInt(str, "#color", "(", ")", '1', 0);
                if (assign != 0) {
                    _assign.Add(assign);
                    _tile.Add(tile);
                    _color.Add(color);
                }
            }
            return 1;
        }
        public virtual int Validate() {
            int m = -1;

            if (board.Count != 0 && set.Count == 0) {
                StringBuilder e = new StringBuilder();
                e.Append('0', board[0].Length);
                for (int n = 0; n < board.Count; n++)
                    set.Add(e.ToString());
            }
            if (board.Count != set.Count)
                return 0;

            foreach (string e in board) {
                if (m == -1)
                    m = e.Length;
                else if (m != e.Length)
                    return 0;
            }
            foreach (string e in set) {
                if (m != e.Length)
                    return 0;
            }

            if (m < 1)
                return 0;

            rows = board.Count;
            cols = m;

            return 1;
        }
    }

    public static class CESetList {
        private static string path = "Data/chesse.txt";
        public static List<string> names = null;

        public static void MakeList() {
            if (names == null) {
                names = new List<string>();
                Stream st = Card._Activity.Assets.Open(path);
                using (StreamReader sr = new StreamReader(st)) {
                    string s = null;
                    do {
                        s = sr.ReadLine();
                        if (s != null) {
                            string n = mUtils.mStr.Get(s, "#name", "(", ")");
                            if (n.Length > 1)
                                names.Add(n);
                        }
                    } while (s != null);
                }
                st.Close();
            }
        }

        public static AnnihilationSet Load(string defname) {
            AnnihilationSet cur = null;
            Stream st = Card._Activity.Assets.Open(path);
            using (StreamReader sr = new StreamReader(st)) {
                string s = "";
                do {
                    s = sr.ReadLine();
                    if (s != null && s.Length > 0) {
                        string n = mUtils.mStr.Get(s, "#name", "(", ")");
                        if (n.Length > 1) {
                            if (cur != null)
                                break;
                            if (n == defname) {
                                cur = new AnnihilationSet();
                                cur.SetName(s);
                                continue;
                            }
                        }
                        if (cur != null)
                            cur.ProcessString(s);
                    }
                } while (s != null);
                if (cur != null) {
                    if (cur.Validate() <= 0) {
                        cur = null;
                    }
                }
            }
            st.Close();
            return cur;
        }
    }

    public class AnnihilationCell : View {
        public static Typeface _typeface = null;

        public static Color white = Color.DarkGray;
        public static Color black = Color.Black;
        public static Color cselected = Color.BlueViolet;
        public static Color ctile = Color.White;
        public string Name = "";
        public int row, col;
        public int tile, bg, che, selected, marker, pause;

        public int Steps {
            get => tile / 10; set { if (tile % 10 + value * 10 >= 0) tile = tile % 10 + value * 10; }
        }

        public int RealTile {
            get => tile < 10 ? tile : tile % 10; set { tile = tile / 10 * 10 + value; }
        }

        private CardPainter painter;
        private static string[] names = null;
        private static string[] tiles = null;
        private static string[] stepss = null;

        private int _Width;
        private int _Height;
        private int _X, _Y;

        private int iw2, ih2, iw4, ih4, iw6, ih6, iw8, ih8, iw10, ih10, iw12, ih12;
        private int ii, ii2, ii4, ii6, ii8, ii10, ii12;

        private string mag = "", mag2 = "";
        int _tz;

        //      Set internal varirables for image drawing
        private void SetParams(bool cupdated = true) {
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
            if (!(Parent is RelativeLayout)) {
                if (Parent != null) {
                    LayoutParameters.Width = _Width;
                    LayoutParameters.Height = _Height;
                }
            } else {
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(_Width, _Height);
                lp.AddRule(LayoutRules.AlignParentLeft);
                lp.AddRule(LayoutRules.AlignParentTop);
                lp.TopMargin = _Y;
                lp.LeftMargin = _X;
                LayoutParameters = lp;
            }
            Invalidate();
        }
        public void Set(float w = -1, float h = -1, float x = -1, float y = -1) {
            Set((int)w, (int)h, (int)x, (int)y);
        }
        //      Sets size and location
        public void Set(int w = -1, int h = -1, int x = -1, int y = -1) {
            if (w == -1 && h == -1 && x == -1 && y == -1)
                return;

            bool cw = false;
            if (w >= 0 && h >= 0) {
                if (_Width != w || _Height != h) {
                    _Width = w;
                    _Height = h;
                    cw = true;
                }
            }
            if (w >= 0 && h == -1) {
                _Width = w;
                _Height = w;
                cw = true;
            }
            if (w == -1 && h >= 0) {
                _Width = h;
                _Height = h;
                cw = true;
            }
            if (x >= 0)
                _X = x;
            if (y >= 0)
                _Y = y;
            SetParams(cw);
        }
        public int xWidth { get => _Width; set { if (_Width != value) { _Width = value; SetParams(true); } } }
        public int xHeight { get => _Height; set { if (_Height != value) { _Height = value; SetParams(true); } } }
        public int xX { get => _X; set { _X = value; SetParams(false); } }
        public int xY { get => _Y; set { _Y = value; SetParams(false); } }
        public void Resize(int hw) {
            Set(hw, hw, -1, -1);
        }
        public void Hide(bool hide) {
            if (hide)
                Visibility = ViewStates.Invisible;
            else
                Visibility = ViewStates.Visible;
        }
        public void Clear() {
            pause = 0;
        }
        public void SetGround() {
            bg = -1;
            tile = 0;
            pause = 0;
            selected = 0;
            Show();
        }
        //      Set background image
        public void SetBg(int n) {
            bg = n;
            Show();
        }
        //      Draw empty cells
        public void EmptyCell() {
            tile = 0;
            selected = 0;
            Show();
        }
        public bool IsEmpty { get => tile == 0; }
        //      Draw a tile in the cell
        public void SetTile(int n) {
            tile = n;
            Show();
        }
        //      Highlight the tile on the selection
        public void Select(bool state) {
            if (bg != -1)
                selected = state ? 1 : 0;
            else
                selected = 0;
            Show();
        }

        public AnnihilationCell(int r, int c, int s) : base(Card._Activity) {

            if (names == null) {
                names = new[] { "0", "K", "W", "Q", "B", "T", "p", "P" };
            }
            if (tiles == null) {
                tiles = new[] { "", "%", "+", ")", "#", "'", "!", "\"" };
            }
            if (stepss == null) {
                stepss = new[] { "-", ".", "/", "0", "" };
            }
            if (_typeface == null)
                _typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/scchess.ttf");

            row = r;
            col = c;

            bg = -1;
            tile = 0;
            selected = 0;
            painter = new CardPainter(Card._Activity, Data.metrics);
        }
        public string GetSource() {
            return mag;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
            base.SetMeasuredDimension(_Width, _Height);
        }

        protected override void OnDraw(Canvas canvas) {
            mag = tiles[0];
            painter.SetCanvas(canvas);
            painter.Left = 0;
            painter.Right = 0;
            painter.Top = 0;
            painter.Bottom = 0;
            painter.Save();

        if(bg >= 0){
                if (selected == 1)
                    painter.Draw(Color.Firebrick);
                else
                    painter.Draw(che == 1 ? white : black);
            }

            if (tile > 10) {
                mag2 = stepss[Steps < 4 ? Steps : 4];
                painter.Draw(
                    mag2, ii4 + ii8, ctile, _typeface,
                    LayoutRules.AlignLeft, 
                    LayoutRules.AlignTop, 
                    LayoutRules.CenterHorizontal, 0, 
                    null, 
                    false);
            }
            if (tile > 0) {
                if (RealTile > 0 && RealTile <= 7)
                    mag = tiles[RealTile];
                painter.Draw(
                    mag, ii - ii4, ctile, _typeface,
                    LayoutRules.CenterHorizontal, 
                    LayoutRules.CenterVertical,
                    LayoutRules.CenterHorizontal, 0, 
                    null, 
                    false);
            }
        }
        //      Redraw images
        public void Show() {
            Invalidate();
        }
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}.{1}.{2}", row, col, tile);
            return sb.ToString();
        }
    }
}
