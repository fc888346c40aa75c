#pragma warning disable 1591

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;
using Vector = Android.Graphics.Point;
using Android.Animation;

namespace fenmevan
{
    public class PadedeuxBoard : CGameEngine
    {
        public LinearLayout panel;
        public RelativeLayout cnv;
        public RowLayout main2;
        DeckUniversal[] work; DeckUniversal[] targets; DeckUniversal coloda;
        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        List<View> tomovetarget;
        bool allow = false;
        int dy;
        int Width, Height;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void Dispose()
        {

        }
        public override void DealNext()
        {
            if (tomove != null)
                if (tomove.Count > 0)
                {
                    T_sr = tomove[0];
                    Data.stop = 1;
                    fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 250L, T_sr);
                    tomove.RemoveAt(0); tomovebase.RemoveAt(0); tomovetarget.RemoveAt(0);
                    Card._Handler.PostDelayed(() =>
                    {
                        T_sr.Hidden = false;
                        fakecardremove();

                        dm(BoardState.DealNext);
                    }, 350);
                    return;
                }
            Data.stop = 0;
            chk();
        }
        public override void DealGolf()
        {
        }
        public override void autofinishStart()
        {

        }

        bool CanSelect(Card c)
        {
            if (targets[0].Count > 0)
                if (c.Range == targets[0][0].Range && c.Suit == targets[0][0].Suit)
                    return true;
            return false;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();

            if (!CanSelect(c))
                return false;

            int i;

            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                targets[i].DeselectAll();
            c.Select05();
            return true;
        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;
            Data.ToStream(stream);
            for (var i = 0; i < Data.ggd.ca; i++)
            {
                byte[] id = { 211, 211, 211, (byte)i };
                work[i].SaveToStream(id, stream);
            }
            for (var i = 0; i < targets.Length; i++)
            {
                byte[] id = { 212, 212, 212, (byte)i };
                targets[i].SaveToStream(id, stream);
            }
            {
                byte[] id = { 213, 213, 213, 1 };
                coloda.SaveToStream(id, stream);
            }
            if (!isundo)
                undo.Save();
            return true;
        }
        
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                setbaseimages();
                for (var i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] id = { 211, 211, 211, (byte)i };
                    work[i].clear();
                    work[i].FromBytes(id, array);
                }
                for (var i = 0; i < targets.Length; i++)
                {
                    byte[] id = { 212, 212, 212, (byte)i };
                    targets[i].clear();
                    targets[i].FromBytes(id, array);
                    targets[i].State();

                }
                {
                    byte[] id = { 213, 213, 213, 1 };
                    coloda.clear();
                    coloda.FromBytes(id, array);
                    coloda.State();
                }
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
                panel.AddView(cnv);
                panel.AddView(main2);
            }
            else
            {
                panel.AddView(main2);
                panel.AddView(cnv);
            }
            resize();
        }
        public override void Update()
        {
            int i;
            if (work != null)
                for (i = 0; i < work.Length; i++)
                {
                    work[i].Update();
                }
            if (targets != null)
                for (i = 0; i < targets.Length; i++)
                {
                    if (targets[i] != null)
                        targets[i].Update();
                }
            if (coloda != null)
                coloda.Update();
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
            {
                if (Data.s4et - 2 >= 0)
                    Data.s4et -= 2;
            }
            infoupdate();
        }
        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0)
                    Data.s4et = 0;
                infoupdate();
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et += 10;
                infoupdate();
            }

        }

        void makecolumns()
        {
            main2.RemoveAllViews();
            cnv.RemoveAllViews();
            int i;

            if (work != null)
                for (i = 0; i < work.Count(); i++)
                {
                    if (work[i] != null)
                    {
                        work[i].cHandler -= my_cHandler;
                        work[i].clear();
                    }
                }
            if (targets != null)
                for (i = 0; i < targets.Count(); i++)
                {
                    if (targets[i] != null)
                    {
                        targets[i].cHandler -= my_cHandler;
                        targets[i].clear(true);
                    }
                }
            if (coloda != null)
            {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            work = new DeckUniversal[Data.ggd.ca];
            targets = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
            coloda.Type = DeckType.Stack;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckUniversal();

                work[i].OneCard = true;
                work[i].DropZone = true;
                work[i].FreeCell = Data.ggd.open[i];
                work[i].Active = true;
                work[i].Back = false;
                work[i].Multiselect = false;
                work[i].Type = DeckType.Tableau;
                work[i].U0 = i;
                if (Data.ggd.TdF < 1)
                {
                    work[i].AllSTt = 4;
                    work[i].AllSTl = 0;
                    work[i].AllCA = 1;
                }
                if (Data.ggd.Spec != null)
                    work[i].Spec = Data.ggd.Spec[i];
                else
                    work[i].Spec = Special.None;
                if (Data.ggd.TdF >= 1)
                    work[i].TargetBase = 2 + i / 8;
                work[i].cHandler += my_cHandler;
                cnv.AddView(work[i].sp);
            }


            for (i = 0; i < targets.Length; i++)
            {
                targets[i] = new DeckUniversal();
                targets[i].OneCard = true;
                targets[i].Active = true;
                targets[i].Back = false;
                targets[i].DropZone = true;
                targets[i].Type = DeckType.Foundation;
                if (Data.ggd.targetorcell != null)
                    targets[i].FreeCell = Data.ggd.targetorcell[i];
                else targets[i].FreeCell = 0;
                if (Data.ggd.TargetBuild != null)
                    targets[i].Build = Data.ggd.TargetBuild[i];

                if (Data.ggd.TargetBase != null)
                    targets[i].TargetBase = Data.ggd.TargetBase[i];
                main2.AddView(targets[i].sp);
                targets[i].cHandler += my_cHandler;
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.OneCard = true;
                coloda.Back = true;
                coloda.Active = true;
                coloda.Multiselect = true;
                coloda.Type = DeckType.Stack;
                main2.AddView(coloda.sp);
                coloda.cHandler += Coloda_cHandler;
            }
            allow = true;
        }

        private void Coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(bool regenerate = false)
        {
            Data.state = 0;
            if (Data.score == 1)
            {
                Data.s4et = 0;
            }
            else if (Data.score == 2)
            {
                Data.s4et = -52;
            }
            else if (Data.score == 3)
            {
                Data.s4et = -52 + mUtils.Stat.vegas;
            }
            Data.User1 = 0;
            Data.time = 0;
            Data.stop = 0;

            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            makecolumns();
            setbaseimages();
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw - 1;
                }
            }
            int i, j;
            CColGen pack = new CColGen();
            pack.suits = Data.ggd.suits;
            pack.ranges = Data.ggd.cards;
            pack.Decs = 1;
            pack.Back = !(Data.ggd.allopen == 1);
            pack.Generate(regenerate);
            Card c = pack.Get();
            targets[0].Add(c);
            while ((c = pack.Get()) != null)
            {
                coloda.Add(c);
            }
            pack.NextDeck();
            for (i = 0; i < Data.ggd.ca && pack.Count > 0; i++)
            {
                for (j = 0; j < Data.ggd.all[i] && pack.Count > 0 && work[i].Count < Data.ggd.all[i]; j++)
                {
                    c = pack.Get();
                    c.Back = false;
                    work[i].Add(c);
                }
            }
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        static DeckUniversal DeckFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckUniversal)
                    if ((c.pd as DeckUniversal).Type == DeckType.Tableau)
                        return c.pd as DeckUniversal;
            return null;
        }
        static DeckUniversal TargetFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckUniversal)
                {
                    DeckUniversal d = c.pd as DeckUniversal;
                    if (d.Type == DeckType.Foundation)
                        return d;
                }
            return null;
        }
        Card Selected()
        {
            Card c = null;
            for (int i = 0; i < work.Count(); i++)
                if ((c = work[i].FirstSelected()) != null)
                    return c;
            for (int i = 0; i < targets.Count(); i++)
                if ((c = targets[i].FirstSelected()) != null)
                    return c;
            return c;
        }
        bool chkend()
        {
            for (int i = 0; i < work.Count(); i++)
            {
                if (!RightPlace(work[i][0], work[i]))
                    return false;
            }
            return true;
        }
        bool Select(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages(true);
            }
            DeckUniversal d = TargetFromCard(c);
            int i;
            if (d != null)
            {
                for (i = 0; i < Data.ggd.ct; i++)
                    targets[i].DeselectAll();
                d.Select(c);
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                return true;
            }
            if (DeckFromCard(c) == null)
                return false;

            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                targets[i].DeselectAll();
            c.Select();
            return true;
        }
        void Deselect()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                targets[i].DeselectAll();
        }
        void setbaseimages(bool empty = false)
        {
            for (var i = 0; i < targets.Length; i++)
                targets[i].State();
        }
        public PadedeuxBoard(RelativeLayout rc) : base(rc)
        {
            panel = new LinearLayout(Card._Activity);
            cnv = new RelativeLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;
            mUtils.Stat.Load();
        }
        public void ReShuffle()
        {
            dm(BoardState.SpecialThread);
        }
        public override int SpecialThread()
        {
            return 0;
        }
        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();
            if (coloda.Count > 0)
            {
                if (sender != null)
                    makeundo();
                int i;
                if (Card.SAnimation)
                {
                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomovetarget = new List<View>();
                    for (i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        tomove.Add(c);
                        tomovebase.Add(coloda.sp);
                        tomovetarget.Add(targets[i].sp);
                        c.Back = false;
                        c.Hidden = true;
                        targets[i].Insert(c, 0);
                    }
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    dm(BoardState.DealNext);
                    return;
                }
                else
                {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    for (i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        c.Back = false;
                        targets[i].Insert(c, 0);
                    }
                }
            }
            else
            {
                if (Data.redeal2 > 0 && targets[0].Count > 0)
                {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    if (sender != null)
                        makeundo();
                    while (targets[0].Count > 0)
                    {
                        Card c = null;
                        c = targets[0][targets[0].Count - 1];
                        targets[0].Remove(c, false);
                        coloda.Add(c);
                    }

                    Data.redeal2--;
                }
                else
                    mSound.PlayEffect("/Sound/Error.mp3");
            }
        }

        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        static bool CanInterchange(DeckUniversal d1, DeckUniversal d2)
        {
            if (d2 == null || d2.Count == 0)
                return false;
            return CanDrop(d1, d2[0]);
        }
        static bool CanInterchange(Card c1, Card c2)
        {
            return CanDrop(c2.pd as DeckUniversal, c1);
        }
        static bool RightPlace(Card c, DeckUniversal d)
        {
            int workplace = d.U0/13;
            int rang = d.U0 %13;
            if (c.Suit != 3 - workplace)
                return false;
            if (c.Range != rang + 1)
                return false;

            return true;
        }
        static bool CanDrop(DeckUniversal d, Card c)
        {
            DeckUniversal d2 = c.pd as  DeckUniversal;
            if (d2 != null && d.Type==DeckType.Tableau && d2.Type == DeckType.Tableau)
            {
                int row1 = d.U0/13;//для этой игры ид колоды показываает розяь карты
                int rang1 = d.U0 % 13;
                int row2 = d2.U0/13;
                int rang2 = d2.U0 % 13;

                if (!c.Equals(d[0]))
                    if (row1 == row2 || rang1 == rang2)
                        return true;
            }
            return false;
        }
        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();

            switch (e.Action)
            {
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Drop:
                    object o = e.obj;
                    if (o == null)
                    {
                        Deselect();
                    }
                    else if (o is DeckUniversal)
                    {
                        DeckUniversal d2 = o as DeckUniversal;
                        if (CanInterchange(e.Card.pd as DeckUniversal, d2))
                        {
                            Card cs = e.Card;
                            Card cd = d2[0];
                            DeckUniversal d1 = e.Card.pd as DeckUniversal;
                            makeundo();
                            d1.Remove(cs, false);
                            d2.Remove(cd, false);
                            d1.Add(new Card(cd));
                            d2.Add(new Card(cs));
                            Deselect();
                            if (RightPlace(cs, d2)) Score(100);
                            if (RightPlace(cd, d1)) Score(100);

                            chk();
                            coloda_PointerPressed(null);
                        }
                        Deselect();
                    }
                    break;
                case CardAction.Tap:

                    Card cc = Selected();

                    if (cc == null)
                    {
                        if (CanSelect(e.Card))
                            Select(e.Card);
                    }
                    else
                    {
                        if (cc.Equals((Java.Lang.Object)e.Card))
                        {
                            cc.Deselect();
                        }
                        else
                        {
                            DeckUniversal d2 = e.Card.pd as DeckUniversal;
                            if (CanInterchange(e.Card, cc))
                            {
                                DeckUniversal d1 = cc.pd as DeckUniversal;
                                makeundo();
                                d1.Remove(cc, false);
                                d2.Remove(e.Card, false);
                                d1.Add(new Card(e.Card));
                                d2.Add(new Card(cc));
                                Deselect();
                                if (RightPlace(cc, d2)) Score(100);
                                if (RightPlace(e.Card, d1)) Score(100);
                                chk();
                                coloda_PointerPressed(null);
                            }
                        }
                    }
                    break;
            }
            return;
        }

        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        void size(int w, int h)
        {
            Width = w;
            Height = h;
            if (work != null)
            {
                resize();
            }
        }
        static int lenh(int ch, int dz)
        {
            int i, e = 0;
            int nobuild = 0;
            for (i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.NoBuild != null)
                    nobuild += ch * Data.ggd.NoBuild[i];
                e = (int)((dz == 0 ? ch : dz) * i + nobuild + ch * 0.4);
            }

            return e + ch;
        }
        void resize()
        {
            int w = Width, h = Height;
            if(w == 0 || h == 0) return;
            if (!allow)
                return;
            int k, i, j, dx;
            int maxcol = 1;
            for (j = 0; j < Data.ggd.deal.Count(); j++)
            {
                if (Data.ggd.deal[j] > maxcol)
                    maxcol = Data.ggd.deal[j];
            }
            int maxr = Data.ggd.ct + (Data.ggd.NoMainDeck == 0 ? 2 : 0);
            if (maxcol < maxr)
                maxcol = maxr;
            int nobuild;
            int k1 = 0;
            int ch, cw;

            cw = w / maxcol; //ширина карты
            int a;
            nobuild = 0;
            if (Data.ggd.NoBuild != null)
                for (k1 = 0; k1 < Data.ggd.ca; k1++)
                {
                    nobuild += Data.ggd.NoBuild[k1];
                }

            ch = 0;
            if (w > h)
            {
                ch = h / (Data.ggd.deal.Count() + 1 + nobuild);
                do
                {
                    ch++;
                    a = 0;
                    cw = (int)(Card.swfromh(ch) * 0.95);
                    if (lenh(ch, a) >= (h - ch) * 0.8)
                        break;
                }
                while (cw * maxcol < w - maxcol * 2);
                while (w <= cw * maxcol)
                {
                    cw--;
                }
                ch = Card.shfromw(cw);
            }
            else
            {
                int wc = cw;
                do
                {
                    wc--;
                    cw = (int)(wc * 0.95);
                    ch = Card.shfromw(cw);
                    a = 0;
                } while (lenh(ch, a) > h - ch && wc > 1);
            }
            Data.cw = cw - 2;
            Data.ch = ch - 2;
            Cards._ch = (int)(Data.ch * coloda.SRC);
            Cards._cw = Card.swfromh(Cards._ch);

            dx = ch;
            dy = h - dx;

            panel.SetWH(w, h);
            cnv.SetWH(w, dy);
            main2.SetWH(w, dx);
            ChkCardSize();

            int fth = (h - dx - lenh(dx, a)) / 2;
            int rw = 0, rh = 0, pe = 0;
            pe = fth > 1 ? fth : 0;
            List<Vector> pa = new List<Vector>();
            for (k = 0; k < Data.ggd.deal.Count(); k++)
            {
                if (Data.ggd.NoBuild != null)
                    pe += dx * Data.ggd.NoBuild[k];
                rh = (a == 0 ? dx : a) * k + pe;
                rw = ((w - Data.ggd.deal[k] * (2 + cw)) >> 1);
                if (rw < 0) rw = 0;
                for (i = 0; i < Data.ggd.deal[k]; i++)
                {
                    Vector bp = new Vector();
                    bp.Y = rh;
                    bp.X = rw + i * cw;
                    pa.Add(bp);
                }
            }

            for (i = 0; i < work.Length; i++)
            {
                work[i].Size(0);
                work[i].sp.SetXY(pa[i].X, pa[i].Y);
            }

            for (i = 0; i < targets.Length; i++)
            {
                targets[i].Size(0);
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Size(0);
            }
        }

        public override bool IsTarget(Card c, Card d)
        {
            return false;
        }

        public override bool IsTarget(Card c, Cards d)
        {
            if (CanInterchange(c.pd as DeckUniversal, d as DeckUniversal))
                return true;
            else return false;
        }
    }
}
