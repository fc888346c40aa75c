using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Util;
using mUtils;
using Android.OS;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using static Android.Text.Layout;

using PorterDuff = Android.Graphics.PorterDuff;
using Java.IO;

namespace fenmevan
{
    public class ChessBoard : CGameEngine
    {
        int NumRows = 4;
        RowLayout main;
        DeckMT[] desk;
        List<ITEM> variants;

        Card mcurrent;
        Card mtarget;

        int scores = -2;
        int scorer = -2;

        int tmpsuit;
        int tmprange;

        int mainWidth;
        int mainHeight;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e) {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        bool CanMoveTo(int tile, int i, int j, int toi, int toj) {
            if (dalniedali(i, j))
                return false;
            if (dalniedali(toi, toj))
                return false;
            variants = new List<ITEM>();
            switch (tile) {
                case 3:
                case 5:
                case 7:
                case 9:
                    checkknight2(i, j);
                    break;
                case 13:
                    checkking2(i, j);
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                    checkeven2(i, j);
                    break;
                case 11:
                    checkbishop2(i, j);
                    break;
                case 12:
                    checktower2(i, j);
                    break;
            }
            if (variants.Count == 0)
                return false;
            if (isempty(toi, toj)) {
                foreach (ITEM i0 in variants) {
                    if (i0.r == toi && i0.c == toj)
                        return true;
                }
            }
            return false;
        }

        bool IsMovable(int tile, int i, int j) {
            if (dalniedali(i, j))
                return false;
            variants = new List<ITEM>();
            switch (tile) {
                case 3:
                case 5:
                case 7:
                case 9:
                    checkknight2(i, j);
                    break;
                case 13:
                    checkking2(i, j);
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                    checkeven2(i, j);
                    break;
                case 11:
                    checkbishop2(i, j);
                    break;
                case 12:
                    checktower2(i, j);
                    break;
            }
            return variants.Count>0;
        }

        bool isempty(int i, int j) {
            return desk[i][j].Range == Card.HiddenRange;
        }

        bool dalniedali(int i, int j) {
            if (i < 0 || i >= NumRows || j < 0 || j >= Data.ggd.ca - 1)
                return true;
            return false;
        }

        static int abs(int a) {
            if (a <= 0)
                return -a;
            return a;
        }

        void checkdir2(int r, int c, int dr, int dc, int len, bool ignorebrick = false) {
            for (int i = r + dr, j = c + dc; i >= 0 && i < NumRows && j >= 0 && j < Data.ggd.ca - 1 && len > 0; len--, i += dr, j += dc) {
                bool b = false;
                if (dalniedali(i, j))
                    break;
                b = !isempty(i, j);
                if (!ignorebrick & b)
                    break;
                if (!b)
                    variants.Add(new ITEM(i, j));
            }
        }
        void checkking2(int i, int j) {
            checkdir2(i, j, 0, 1, 1);
            checkdir2(i, j, 1, 0, 1);
            checkdir2(i, j, 0, -1, 1);
            checkdir2(i, j, -1, 0, 1);
            checkdir2(i, j, 1, 1, 1);
            checkdir2(i, j, -1, -1, 1);
            checkdir2(i, j, -1, 1, 1);
            checkdir2(i, j, 1, -1, 1);
        }
        void checkbishop2(int i, int j) {
            checkdir2(i, j, 1, 1, 100, true);
            checkdir2(i, j, -1, -1, 100, true);
            checkdir2(i, j, -1, 1, 100, true);
            checkdir2(i, j, 1, -1, 100, true);
        }
        void checktower2(int i, int j) {
            checkdir2(i, j, 0, 1, 100, true);
            checkdir2(i, j, 1, 0, 100, true);
            checkdir2(i, j, 0, -1, 100, true);
            checkdir2(i, j, -1, 0, 100, true);
        }
        void checkeven2(int i, int j) {
            checkdir2(i, j, 0, 1, 1);
            checkdir2(i, j, 1, 0, 1);
            checkdir2(i, j, 0, -1, 1);
            checkdir2(i, j, -1, 0, 1);
        }
        void checkknight2(int i, int j) {
            int a, b;
            for (a = -2; a <= 2; a++) {
                if (a == 0)
                    continue;
                int i0 = i - a;
                b = 3 - abs(a);
                int j0 = j - b;
                int j1 = j + b;
                if (!dalniedali(i0, j0) && isempty(i0, j0)) {
                    if (i0 != i || j0 != j)
                        variants.Add(new ITEM(i0, j0));
                }
                if (!dalniedali(i0, j1) && isempty(i0, j1)) {
                    if (i0 != i || j1 != j)
                        variants.Add(new ITEM(i0, j1));
                }
            }
        }

        public override void Dispose() {
        }

        void makeundo() {
            MemoryStream ss = new MemoryStream();
            SaveStateToStream(ss, true);
            undo.Add(new UndoItem(ss));
            dm(BoardState.Undo);
        }

        public override void autofinishStart() {
        }

        public override void TimerProc() {
            Data.time++;
            infoupdate();
        }

        public override void Update() {
            if (desk != null) {
                for (int i = 0; i < NumRows; i++)
                    desk[i].Update();
            }
        }

        public override bool ForMove(Card c) {
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo) {
            if (Data.state != 0)
                return false;
            Data.ToStream(stream);
            for (int i = 0; i < NumRows; i++) {
                byte[] m = { 0xD3, 0xD3, 0xD3, (byte)i };
                desk[i].SaveToStream(m, stream);
            }
            if (!isundo)
                undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false) {
            if (array == null)
                return false;
            if (Data.FromBytes(array)) {
                Card.HiddenRange = Data.ggd.draw;
                makecolumns();
                for (int i = 0; i < NumRows; i++) {
                    byte[] m = { 0xD3, 0xD3, 0xD3, (byte)i };
                    desk[i].clear(false);
                    desk[i].FromBytes(m, array);
                }
                setrowcol();
                if (!isundo)
                    undo.Load();

                dm(BoardState.Undo);
                Data.show = 0;
                dm(BoardState.SpecialButton);

                StartTimer();
                resize();
                return true;
            } else {
                return false;
            }
        }

        public int checkstate() {
            int cnt = 0;
            for (int i = 0; i < NumRows; i++) {
                if (desk[i].SuitCount() == 1)
                    cnt++;
            }
            return cnt;
        }

        void chk() {
            Data.User1++;

            int cnt = checkstate();

            if (cnt > Data.User2) {
                Data.User2 = cnt;
                Data.s4et += 10;
            }
            infoupdate();

            if (cnt == NumRows) {
                Data.stop = 0;

                int a = 4000 / NumRows;
                int i = a - Data.User1;
                if (i <= 0)
                    i = 1;

                if (Data.time < a)
                    i += a - Data.time;

                Data.s4et += i;

                infoupdate();

                dm(BoardState.Win);
            }
        }
        // Start a new game on restart button.
        public override void newgame(bool regenerate = false) {

            CColGen generator = new CColGen();
            Data.reset = 0;

            Data.bonus = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.bonus = 0; 		// Bonus score
            Data.s4et = 0;
            Data.User1 = 0;
            Data.User2 = 0;

            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.redeal2 = 4 - Data.ggd.redeal;
            Data.show = Data.redeal2 < 4 ? Data.redeal2 - 1 : 3;

            Card.HiddenRange = Data.ggd.draw;
            if (Data.ggd.cards != null)
                generator.ranges = Data.ggd.cards;
            if (Data.ggd.suits != null)
                generator.suits = Data.ggd.suits;
            if (Data.ggd.draw == 0)
                generator.From = 0;
            else
                generator.From = 1;

            generator.Decs = Data.ggd.numdeck + 1;
            generator.Generate(regenerate);

            makecolumns();

            if (Data.ggd.basecard > 0) {
                for (int i = 0; i < NumRows; i++) {
                    desk[i].Add(generator.GetRange(Data.ggd.basecard));
                }
            }

            while (generator.Count > 0) {
                for (int i = 0; i < NumRows; i++) {
                    desk[i].Add(generator.Get());
                }
            }

            setrowcol();
            resize();
            infoupdate();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
        }

        private void setrowcol() {
            for (int i = 0; i < NumRows; i++)
                for (int j = 0; j < desk[i].Count; j++) {
                    desk[i][j].row = i;
                    desk[i][j].col = j;
                }
        }

        Card Selected() {
            for (int i = 0; i < NumRows; i++)
                for (int j = 0; j < desk[i].Count; j++)
                    if (desk[i][j].IsSelected)
                        return desk[i][j];
            return null;
        }

        void Deselect() {
            for (int i = 0; i < NumRows; i++)
                for (int j = 0; j < desk[i].Count; j++) {
                    desk[i][j].Deselect();
                    desk[i][j].Marker = null;
                }
        }

        void makecolumns() {
            int i = 0;

            NumRows = (Data.ggd.numdeck + 1) * Data.ggd.NumSuits;
            main.RemoveAllViews();
            mcurrent = null;
            mtarget = null;

            if (desk != null) {
                for (i = 0; i < desk.Count<DeckMT>(); i++) {
                    if (desk[i] != null) {
                        desk[i].cHandler -= my_cHandler;
                        desk[i].clear(true);
                    }
                }
            }

            desk = new DeckMT[NumRows];

            for (i = 0; i < NumRows; i++) {
                desk[i] = new DeckMT();
                desk[i].Active = true;
                main.AddView(desk[i].sp);
                desk[i].cHandler += my_cHandler;
            }
        }

        public ChessBoard(RelativeLayout cnv) : base(cnv) {
            main = new RowLayout(Card._Activity);
            canva.AddView(main);

            Stat.Load();
        }

        bool CanMove(Card c, Card to) {
            if (c == null)
                return false;
            if (to.Range != Card.HiddenRange)
                return false;
            return CanMoveTo(c.Range, c.row, c.col, to.row, to.col);
        }

        void my_cHandler(object sender, DeckArgs e) {
            if (Data.stop > 0)
                return;
            if (Data.state != 0)
                return;
            if (Data.time == 0)
                StartTimer();
            CardAction a = e.Action;
            if (a == CardAction.Tap) {
                Card c = Selected();
                if (e.Card.Range != Card.HiddenRange) {
                    if (c != null) {
                        Deselect();
                        if (c.Equals(e.Card))
                            return;
                    }
                    if (IsMovable(e.Card.Range, e.Card.row, e.Card.col)) {
                        e.Card.Select();
                        for (int i = 0; i < variants.Count; i++)
                            desk[variants[i].r][variants[i].c].Marker = "☛"; // Select viable paths.
                        return;
                    } else
                        mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                } else if (CanMove(c, e.Card)) {
                    Deselect();
                    e.Card.active = false;
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    makeundo();
                    Data.state = 10;
                    Data.stop = 1;
                    mcurrent = c;
                    mtarget = e.Card;
                    tmpsuit = mcurrent.Suit;
                    _fakecard = new Card(mcurrent);
                    tmprange = mcurrent.Range;

                    mcurrent.set(mtarget.Suit, mtarget.Range);

                    fakecardmove(mcurrent.getRelativeLeft(canva), mcurrent.getRelativeTop(canva), mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva), 250, null);

                    Card._Handler.PostDelayed(() => {
                        fakecardremove();
                        if (scores != tmpsuit || scorer != tmprange) { scores = tmpsuit; scorer = tmprange; }
                            mtarget.set(tmpsuit, tmprange);
                            mtarget.active = true;
                        Deselect();
                        Data.state = 0;
                        Data.stop = 0;
                        chk();
                    }, 300);
                }
            }
        }

        private struct ITEM {
            public int r;
            public int c;
            public ITEM(int rr, int cc) {
                r = rr;
                c = cc;
            }
            public override string ToString() {
                StringBuilder s = new StringBuilder();
                s.AppendFormat("{0}.{1}", r, c);
                return s.ToString();
            }
        }
        public override void DealNext() {
            Data.stop = 0;
        }
        public override void DealGolf() {
        }
        public void Size(int w, int h) {
            mainWidth = w;
            mainHeight = h;
            resize();
        }

        void resize() {
            if (mainWidth == 0 || Data.ggd.ca == 0)
                return;
            int ncols = Data.ggd.ca;
            int wi, hi;
            wi = mainWidth / (ncols) - 1;
            hi = (int)(wi * 1.2 + 2d);

            int h1;
            int mv, mh;
            for (int attempt = 0; attempt < 2; attempt++) {
                if (mainHeight < mainWidth) {
                    for (h1 = (hi + 4 + main.verticalSpacing) * NumRows; h1 >= mainHeight; h1 = (hi + 4 + main.verticalSpacing) * NumRows)
                        hi--;
                    wi = Card.swfromh(hi);
                    for (h1 = (wi + 2 + main.horizontalSpacing) * ncols; h1 >= mainWidth; h1 = (wi + 2 + main.horizontalSpacing) * ncols)
                        wi--;
                    hi = Card.shfromw(wi);
                } else {
                    for (h1 = (wi + 2 + main.horizontalSpacing) * ncols; h1 >= mainWidth; h1 = (wi + 2 + main.horizontalSpacing) * ncols)
                        wi--;
                    hi = Card.shfromw(wi);
                    for (h1 = (hi + 4 + main.verticalSpacing) * NumRows; h1 >= mainHeight; h1 = (hi + 4 + main.verticalSpacing) * NumRows)
                        hi--;
                    wi = Card.swfromh(hi);
                }
            }
            mh = (mainHeight - (hi + 4 + main.verticalSpacing * 2) * NumRows) / 2;
            mv = (mainWidth - (wi + 2 + main.horizontalSpacing * 2) * ncols) / 2;
            if (mh < 0)
                mh = 0;
            if (mv < 0)
                mv = 0;

            main.SetWH(mainWidth - mv, mainHeight - mh);
            main.SetXY(mv, mh);

            Cards._cw = wi;
            Cards._ch = hi;

            ChkCardSize();
            for (int i = 0; i < NumRows; i++)
                desk[i].Size((wi + 2) * ncols, hi - 1);
        }
    }
}
