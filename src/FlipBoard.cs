using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    public class FlipBoard : CGameEngine
    {
        public LinearLayout panel;
        public RelativeLayout main;
        public RowLayout main2;
        DeckUniversal[] work;
        DeckFan coloda3;
        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        List<View> tomovetarget;
        bool allow;
        int dy;
        int panelWidth, panelHeight;


        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Dispose()
        {
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                T_sr = tomove[0];
                Data.stop = 1;
                fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 200, T_sr);
                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);
                tomovetarget.RemoveAt(0);
                Card._Handler.PostDelayed(() =>
                {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
                }, 350);
            }
            else
            {
                Deselect();
                Data.stop = 0;
                chk();
            }
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }

        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            if (!coloda3.Contains(c)) return false;
            if (coloda3[coloda3.Count - 1].Back == false) return true;

            return false;
        }

        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                var ba = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                work[i].SaveToStream(ba, stream);
            }
            var bc = new byte[] { 0xd6, 0xd6, 0xd6, 1 };
            coloda3.SaveToStream(bc, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    var ba = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                    work[i].clear(false);
                    work[i].FromBytes(ba, array);
                }
                var bc = new byte[] { 0xd6, 0xd6, 0xd6, 1 };
                coloda3.clear(false);
                coloda3.FromBytes(bc, array);
                PanelState();
                infoupdate();
                StartTimer();

                Data.stop = 0;
                return true;
            }
            return false;
        }

        public void PanelState()
        {
            panel.RemoveAllViews();
            if (Data.BaseTop == 0)
            {
                panel.AddView(main);
                panel.AddView(main2);
            }
            else
            {
                panel.AddView(main2);
                panel.AddView(main);
            }
            resize();
        }

        public override void Update()
        {
            if (work != null)
            {
                for (var i = 0; i < work.Length; i++) work[i].Update();
            }
            if (coloda3 != null && coloda3 is DeckFan)
            {
                coloda3.Update();
            }
        }

        public override void TimerProc()
        {
            Data.time++;
            infoupdate();
        }
        void Score()
        {
            var f = 0;
            if (Data.time < 60)
                f = (60 - Data.time) * 10;
            else
                if (Data.time < 3 * 30)
                f = (3 * 30 - Data.time) * 2;
            else
                    if (Data.time < 4 * 30)
                f = (4 * 30 - Data.time);

            if (Data.score == 1)
            {
                Data.s4et = f;
                infoupdate();
                return;
            }

            if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et = f / 2;
                infoupdate();
                return;
            }
        }

        void makecolumns()
        {
            main2.RemoveAllViews();
            main.RemoveAllViews();
            if (work != null)
            {
                for (var i = 0; i < work.Count(); i++)
                {
                    if (work[i] != null)
                    {
                        work[i].cHandler -= my_cHandler;
                        work[i].clear(false);
                    }
                }
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }

            work = new DeckUniversal[Data.ggd.ca];
            coloda3 = new DeckFan();
            for (var i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckUniversal();
                work[i].OneCard = true;
                work[i].FreeCell = Data.ggd.open[i];
                work[i].Active = true;
                work[i].Back = false;
                work[i].Multiselect = false;
                work[i].DropZone = true;
                if (Data.ggd.all[i] == -1) work[i].Type = DeckType.Null; else work[i].Type = DeckType.Tableau;
                work[i].U0 = i;
                if (Data.ggd.Spec != null) work[i].Spec = Data.ggd.Spec[i];
                else work[i].Spec = Special.None;
                if (Data.ggd.tableausequence != null) work[i].SEQ = Data.ggd.tableausequence[i];
                else work[i].SEQ = Data.ggd.sequence;
                work[i].cHandler += my_cHandler;
                main.AddView(work[i].sp);
            }

            coloda3.Back = false;
            coloda3.ReBack = false;
            coloda3.Multiselect = true;
            coloda3.OneCard = false;
            coloda3.Active = true;
            coloda3.ceiling = 0.45;
            coloda3.ceilingb = 0.2;
            main2.AddView(coloda3.sw);
            coloda3.cHandler += coloda3_cHandler;

            allow = true;
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1)
                Data.s4et = 0;

            if (Data.score == 2)
                Data.s4et = -52;

            if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;

            Data.User1 = 0;

            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            do
            {
                Data.setggd();
                makecolumns();


                if (Data.score == 2 || Data.score == 3)
                {
                    if (Data.VegasLimit == 1)
                        Data.ggd.redeal = Data.ggd.draw - 1;
                }
                CColGen cg = new CColGen();
                cg.suits = Data.ggd.suits;
                cg.Decs = Data.ggd.numdeck + 1;
                cg.Back = !(Data.ggd.allopen == 1);
                cg.Generate(regenerate);
                deal(cg);
            } while (chkend());
            Data.redeal2 = Data.ggd.redeal;

            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(CColGen c)
        {
            Card C;
            int i, j = 0;
            for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
            {
                if (Data.ggd.all[i] != -1)
                {
                    for (j = 0; j < Data.ggd.all[i] && c.Count > 0; j++)
                    {
                        C = c.Get();
                        C.Back = false;
                        work[i].Add(C);
                    }
                }
            }

            j = 0;
            while ((C = c.Get()) != null)
            {
                C.Back = (j < 4 ? 0 : 1) == 1;
                j++;
                coloda3.Add(C);
            }
        }
        Card Selected()
        {
            Card c = null;
            if ((c = coloda3.FirstSelected()) != null) return c;
            for (var i = 0; i < work.Count(); i++)
            {
                if ((c = work[i].FirstSelected()) != null) return c;
            }
            return c;
        }

        bool chkend()
        {
            int i, j = 0;
            for (i = 0; i < work.Count(); i++) if (work[i][0].Suit < 2) j++;
            if (j == 0 || j == work.Count()) return true;
            return false;
        }

        void Deselect()
        {
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                work[i].DeselectAll();
            }

            coloda3.DeselectAll();
        }

        void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);
        }

        public FlipBoard(RelativeLayout cnv)
            : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RelativeLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);

            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;

            Stat.Load();
        }

        void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;

            switch (e.Action)
            {
                case CardAction.Tap:
                    if (coloda3[coloda3.Count - 1].Back == true)
                    {
                        coloda3_PointerPressed(sender);
                    }
                    else
                    {
                        if (e.Card.IsSelected) e.Card.Deselect(); else { Deselect(); e.Card.Select(); }
                    }
                    break;
                case CardAction.Drop:
                    var d = e.obj;
                    if (d == null) { Deselect(); return; }
                    if (d is DeckUniversal)
                    {
                        DeckUniversal dd = d as DeckUniversal;
                        makeundo();
                        Data.User1++;
                        coloda3Remove(e.Card);
                        dd.Insert(e.Card, 0);
                        Deselect();
                        chk();
                    }
                    Deselect();
                    break;
                case CardAction.None: break;
                case CardAction.DTap: break;
            }

        }

        public override int SpecialThread()
        {
            return 0;
        }

        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (coloda3.Count > 0)
            {
                if (Data.time == 0) StartTimer();
                if (coloda3[coloda3.Count - 1].Back == true)
                {
                    if (Card.SAnimation)
                    {
                        tomove = new List<Card>();
                        tomovetarget = new List<View>();
                        tomovebase = new List<View>();
                        for (int i = 0; i < work.Count(); i++)
                        {
                            Card c = coloda3[coloda3.Count - 1];
                            coloda3Remove(c);
                            work[i].Insert(c, 0);
                            c.Hidden = true;
                            tomove.Add(c);
                            tomovetarget.Add(work[i].sp);
                            tomovebase.Add(coloda3.sp);
                        }
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        dm(BoardState.DealNext);
                    }
                    else
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        for (int i = 0; i < work.Count(); i++)
                        {
                            Card c = coloda3[coloda3.Count - 1];
                            coloda3Remove(c);
                            work[i].Insert(c, 0);
                        }
                        chk();
                    }
                }
            }
        }

        void makeundo()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;

            if (Data.time == 0) StartTimer();
            DeckUniversal d2 = sender as DeckUniversal;


            if (d2 != null && d2.Count == 0) return;

            switch (e.Action)
            {
                case CardAction.DTap: Deselect(); break;
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    Deselect();
                    break;
                case CardAction.Tap:

                    DeckUniversal c = e.Card.pd as DeckUniversal;
                    Card s = this.Selected();
                    if (s != null)
                    {
                        DeckFan d = s.pd as DeckFan;
                        if (d != null)
                        {
                            Deselect();
                            d.Remove(s, false);
                            c.Insert(s, 0);
                            chk();
                            break;
                        }
                    }
                    else if ((c.Count > 1))
                    {
                        Card c2 = c[c.Count - 1];
                        if (!(c2 == null))
                        {
                            c.Remove(c2, false);
                            c.Remove(e.Card, false);
                            c.Add(e.Card);
                            c.Insert(c2, 0);
                            chk();
                        }
                    }
                    break;
            }
        }

        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                Score();
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (work != null)
            {
                resize();
            }
        }

        static int lenh(int ch, int dz)
        {
            int i, s = 0;
            int nb = 0;

            for (i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.NoBuild != null)
                {
                    nb += ch * Data.ggd.NoBuild[i];
                }
                s = (dz == 0) ? ch * i + nb : dz * i + nb;
            }
            return s + ch;
        }

        void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0 || !allow) return;


            int i, j = 0;
            int k = 0;
            int l = 0;
            int m = 0;
            int n = 0;
            int o = 0;
            int nb = 0;
            int msir = 1;
            for (i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.deal[i] > msir) msir = Data.ggd.deal[i];
            }

            int dw = Data.ggd.ct;
            if (Data.ggd.NoMainDeck == 0) dw += 2;

            if (msir < dw) msir = dw;


            int dt = w / msir;
            if (Data.ggd.NoBuild != null)
            {
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    nb += Data.ggd.NoBuild[i];
                }
            }

            if (w > h)
            {
                k = h / (Data.ggd.deal.Length + 1 + nb);
                do
                {
                    k++;
                    l = 0;
                    j = (int)(Card.swfromh(k) * 0.95);
                    if (!(lenh(k, l) < (double)(h - k) * 0.8)) break;
                } while (j * (double)msir < w - msir * 2);
                while (w <= j * (double)msir) j--;

                k = Card.shfromw(j);
            }
            else
            {
                do
                {
                    dt--;
                    j = (int)(dt * 0.95);
                    k = Card.shfromw(j);
                    l = 0;
                } while (lenh(k, l) > h - k && dt > 1);
            }

            Data.cw = (int)(j - 2);
            Data.ch = (int)(k - 2);
            Cards._ch = (int)(Data.ch * 0.85);
            Cards._cw = Card.swfromh(Cards._ch);
            var s = k;
            dy = h - s;

            ChkCardSize();
            panel.SetWH(w, h);
            main.SetWH(w, dy);
            main2.SetWH(w, s);

            int v_y = (int)((h - k) / 2) - lenh(k, l) / 2;


            List<Point> l_temp = new List<Point>();
            m = 0; n = 0; o = ((v_y > 1) ? v_y : 0);


            for (i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.NoBuild != null)
                {
                    o += k * Data.ggd.NoBuild[i];
                }
                m = l != 0 ? l * i + o : k * i + o;
                n = (int)((w - Data.ggd.deal[i] * (2 + j)) / 2);
                for (var i2 = 0; i2 < Data.ggd.deal[i]; i2++)
                {
                    Point p = new Point();
                    p.Y = m;
                    p.X = n + i2 * j;
                    l_temp.Add(p);
                }
            }

            for (i = 0; i < work.Length; i++)
            {
                work[i].Size(0);
                work[i].sp.SetXY(l_temp[i].X, l_temp[i].Y);
            }


            coloda3.Size((int)(w * 0.9), Cards._ch, (int)(w * 0.9));
        }
    }
}
