using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    // engine cdomino: the card mahjong of CPBoard played with dominoes. The tiles of numdeck+1 double-six sets lie in
    // piles on the CPGames layout ggd.ca; the top tile of a pile is free when the pile ends its row or a neighbour pile
    // in the row is lower. Two free tiles whose pips make 12 together (as in DominoPBoard) are removed. Won when every
    // pile is empty, lost when no free pair is left.
    public class CDPBoard : CGameEngine
    {
        LinearLayout main;
        RowLayout[] rows;
        DominoDeckH[] pile;
        int[] prow;
        int[] pcol;
        List<int[]> list;
        List<Domino> tomove;
        List<View> tomovebase;
        Domino T_sr;

        int panelWidth, panelHeight;
        int tw, th, off, maxh;

        public CDPBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new LinearLayout(Card._Activity);
            main.Orientation = Orientation.Vertical;
            canva.AddView(main);

            Stat.Load();
        }

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        void makecolumns()
        {
            main.RemoveAllViews();
            if (pile != null)
                for (int i = 0; i < pile.Length; i++)
                {
                    pile[i].cHandler -= my_cHandler;
                    pile[i].clear(false);
                }

            list = CPBoard.Layouts((CPGames)Data.User1);
            int n = list.Sum(x => x.Length);

            rows = new RowLayout[list.Count];
            pile = new DominoDeckH[n];
            prow = new int[n];
            pcol = new int[n];

            int k = 0;
            for (int j = 0; j < list.Count; j++)
            {
                rows[j] = new RowLayout(Card._Activity);
                main.AddView(rows[j]);
                for (int i = 0; i < list[j].Length; i++)
                {
                    pile[k] = new DominoDeckH();
                    pile[k].index = k;
                    pile[k].Active = true;
                    pile[k].cHandler += my_cHandler;
                    prow[k] = j;
                    pcol[k] = i;
                    rows[j].AddView(pile[k].cnv);
                    k++;
                }
            }
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Data.User1 = Data.ggd.ca;
            if (Data.User1 < 0 || Data.User1 > (int)CPGames.SOLITARIO) Data.User1 = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mSound.PlayEffect("/DSound/Shuffle.mp3");

            makecolumns();

            DColGen gen = new DColGen();
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Back = false;
            gen.Generate(regenerate);

            List<Domino> all = new List<Domino>();
            Domino t;
            while ((t = gen.Get()) != null)
            {
                t.Back = false;
                all.Add(t);
            }

            int[] h = CPBoard.Heights(list, all.Count - all.Count % 2);
            if (!CPBoard.DealSolvable(all, h, gen.r, IsPair, FreeAt, (p, d) => pile[p].Add(d)))
            {
                int k = 0;
                for (int i = 0; i < pile.Length; i++)
                    for (int j = 0; j < h[i] && k < all.Count; j++)
                        pile[i].Add(all[k++]);
            }

            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        bool FreeAt(int[] c, int p)
        {
            if (c[p] <= 0) return false;
            if (pcol[p] == 0 || pcol[p] == list[prow[p]].Length - 1) return true;
            return c[p - 1] < c[p] || c[p + 1] < c[p];
        }

        int[] Counts()
        {
            int[] c = new int[pile.Length];
            for (int i = 0; i < pile.Length; i++)
                c[i] = pile[i].Count;
            return c;
        }

        static bool IsPair(Domino one, Domino two)
        {
            if (one == null || two == null || one.Equals(two)) return false;
            return one.BOTTOM + one.TOP + two.BOTTOM + two.TOP == 12;
        }

        bool IsFree(Domino c)
        {
            DominoDeckH p = c.pd as DominoDeckH;
            if (p == null || p.Count == 0 || p[0] != c) return false;
            return FreeAt(Counts(), p.index);
        }

        Domino Selected()
        {
            for (int i = 0; i < pile.Length; i++)
            {
                Domino d = pile[i].FirstSelected();
                if (d != null) return d;
            }
            return null;
        }

        void Deselect()
        {
            for (int i = 0; i < pile.Length; i++)
                pile[i].DeselectAll();
        }

        public override bool ForMove(Domino c)
        {
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            for (int i = 0; i < pile.Length; i++)
            {
                byte[] cmp = { 211, 211, (byte)(i / 256), (byte)(i % 256) };
                pile[i].SaveToStream(cmp, stream);
            }
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);

                makecolumns();
                for (int i = 0; i < pile.Length; i++)
                {
                    byte[] cmp = { 211, 211, (byte)(i / 256), (byte)(i % 256) };
                    pile[i].FromBytes(cmp, array);
                }

                resize();
                infoupdate();
                StartTimer();
                Data.stop = 0;

                return true;
            }
            return false;
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et - 2 >= 0)
            {
                Data.s4et -= 2;
            }
            infoupdate();
        }

        void Score(int s)
        {
            Data.s4et += s;
            if (Data.s4et < 0) Data.s4et = 0;
            infoupdate();
        }

        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        void my_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop == 1 || Data.state != 0) return;
            if (Data.time == 0) StartTimer();

            switch (e.Action)
            {
                case DominoAction.Tap:
                    DominoDeckH tp = e.Card == null ? null : e.Card.pd as DominoDeckH;
                    if (tp == null || tp.Count == 0) break;
                    Domino top = tp[0];
                    if (top.IsSelected)
                    {
                        top.Deselect();
                        break;
                    }
                    if (!IsFree(top))
                    {
                        mSound.PlayEffect("/Sound/Error.mp3");
                        break;
                    }
                    Domino selected = Selected();
                    if (selected != null && IsPair(selected, top))
                    {
                        Take(selected, top);
                        break;
                    }
                    Deselect();
                    top.Select();
                    break;
                case DominoAction.LongTap:
                    DominoDeckH s = sender as DominoDeckH;
                    if (s != null && s.Count > 0)
                    {
                        if (FreeAt(Counts(), s.index)) dm(BoardState.None, "{0}", s.Count); else dm(BoardState.None, "{0} {1}", s.Count, Res.ByName("LOCKED"));
                    }
                    break;
                default:
                    Deselect();
                    break;
            }
        }

        void Take(Domino a, Domino b)
        {
            makeundo();
            Deselect();
            Score(20);

            tomove = new List<Domino>();
            tomovebase = new List<View>();
            foreach (Domino d in new Domino[] { a, b })
            {
                DominoDeckH p = d.pd as DominoDeckH;
                tomove.Add(new Domino(d));
                tomovebase.Add(p.cnv);
                p.Remove(d, true);
            }

            place();
            DealNext();
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                mSound.PlayEffect("/DSound/removepair.mp3");

                T_sr = tomove[0];
                Data.stop = 1;

                if (Card.SAnimation)
                    fakedominomove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), -Dominos._cw / 2, -Dominos._ch / 2, 250, T_sr);

                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);

                if (Card.SAnimation)
                    Card._Handler.PostDelayed(() =>
                    {
                        fakedominoremove();
                        dm(BoardState.DealNext);
                    }, 350);
                else
                    dm(BoardState.DealNext);
            }
            else
            {
                Data.stop = 0;
                chk();
            }
        }

        int chkend()
        {
            bool empty = true;
            for (int i = 0; i < pile.Length; i++)
                if (pile[i].Count > 0)
                {
                    empty = false;
                    break;
                }
            if (empty) return 1;

            int[] c = Counts();
            List<Domino> free = new List<Domino>();
            for (int i = 0; i < pile.Length; i++)
                if (FreeAt(c, i)) free.Add(pile[i][0]);
            for (int i = 0; i < free.Count; i++)
                for (int j = i + 1; j < free.Count; j++)
                    if (IsPair(free[i], free[j])) return 0;
            return -1;
        }

        void chk()
        {
            int k = chkend();
            if (k == 1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
            else if (k == -1)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }

        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            resize();
        }

        public void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0 || pile == null || list == null) return;

            int nr = list.Count;
            int nc = list.Max(x => x.Length);
            maxh = 1;
            for (int i = 0; i < pile.Length; i++)
                if (pile[i].Count > maxh) maxh = pile[i].Count;

            th = h / nr - 2;
            while (th > 4)
            {
                off = Math.Max(1, th / 16);
                tw = Domino.wh(th);
                if ((tw + 2 + off * (maxh - 1)) * nc < w && (th + 2 + off * (maxh - 1)) * nr < h) break;
                th--;
            }
            tw = Domino.wh(th);

            Dominos._cw = tw;
            Dominos._ch = th;
            Data.cw = tw;
            Data.ch = th;

            int pw = tw + 2 + off * (maxh - 1);
            int ph = th + 2 + off * (maxh - 1);

            main.SetWH(w, ph * nr);
            main.SetXY(0, (h - ph * nr) / 2);
            for (int i = 0; i < nr; i++)
                rows[i].SetWH(w, ph);
            for (int i = 0; i < pile.Length; i++)
                pile[i].Size(pw, ph);

            place();
        }

        // the tiles of a pile are shifted up and right by their layer, the top tile (index 0) last
        void place()
        {
            if (pile == null) return;
            for (int i = 0; i < pile.Length; i++)
            {
                int n = pile[i].Count;
                for (int j = 0; j < n; j++)
                {
                    int layer = n - 1 - j;
                    Domino d = pile[i][j];
                    d.Set(tw, th, layer * off, (maxh - 1 - layer) * off);
                    d.zpos = layer;
                    d.SetZ(layer);
                }
            }
        }

        public override bool IsTarget(Domino c, Domino d)
        {
            return false;
        }

        public override bool IsTarget(Domino c, Dominos d)
        {
            return false;
        }

        public override void Update()
        {
            if (pile != null)
                for (int i = 0; i < pile.Length; i++)
                    pile[i].Update();
        }

        public override void autofinishStart()
        {
        }

        public override void DealGolf()
        {
        }
    }
}
