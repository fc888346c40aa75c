using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using System.IO;
using Android.Webkit;
using Android.Content.Res;
using mUtils;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace fenmevan
{
    public class ClockBoard : CGameEngine
    {
        //We need ONLY ONE animation and track completition with callback.
        public RelativeLayout cnv;              //Used for main layout in CGameEngine constructor
        DeckFan[] work;                          //Main game's cards columns
        Card T_sr;                              //Temporary variable
        Card T_sr2;
        private List<Card> tomove;
        private List<View> tomovebase;
        private List<View> tomovetarget;
        private bool allow = false;
        private int Width = 0;
        private int Height = 0;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void Dispose()
        {
        }

        static void chkempty(bool generateevent = false)
        {
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                T_sr = tomove[0];
                Data.stop = 1;
                fakecardmove(mUtils.ViewExtensions.getRelativeLeft(tomovebase[0], canva), mUtils.ViewExtensions.getRelativeTop(tomovebase[0], canva),
                  mUtils.ViewExtensions.getRelativeLeft(tomovetarget[0], canva), mUtils.ViewExtensions.getRelativeTop(tomovetarget[0], canva), 250, T_sr);

                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);
                tomovetarget.RemoveAt(0);

                Card._Handler.PostDelayed(delegate ()
                {
                    T_sr.Hidden = false;
                    if (tomove.Count == 0)
                    {
                        T_sr2.Hidden = false;
                    }
                    fakecardremove();

                    dm(BoardState.DealNext);
                }, 250 + 100);

                return;
            }
            Data.stop = 0;
        }

        public override void DealGolf()
        {
        }
        public override void autofinishStart()
        {
        }

        static bool CanMoveTo(Card c, object tr)
        {
            if (tr is Card)
            {
                Card tc = tr as Card;
                if (tc.pd is DeckFan)
                    return CanDrop(tc.pd as DeckFan, c);
            }
            else if (tr as DeckFan != null)
                return CanDrop(tr as DeckFan, c);
            return false;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();

            if (c.pd is DeckFan)
                if ((c.pd as DeckFan).FreeCell != Card.RangeK)
                {
                    if (Data.ggd.gid == Games.CLOCK)
                        return false;
                }

            //For DeckFan our card must be last in step!
            if (c.pd is DeckFan)
            {
                if (IsLastInDeck(c) == false)
                    return false;
            }

            for (int i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();

            c.Select05();
            return true;
        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                byte[] h = { 211, 211, 211, (byte)i };
                work[i].SaveToStream(h, stream);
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
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] h = { (byte)211, (byte)211, (byte)211, (byte)i };
                    work[i].clear(false);
                    work[i].FromBytes(h, array);
                }

                resize();
                infoupdate();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }
        public override void Update()
        {
            if (work != null)
                for (int i = 0; i < work.Length; i++)
                    work[i].Update();
        }
        public override void TimerProc()
        {
            Data.time += 1;

            if (Data.score == 1)
                if ((Data.time % 10) == 0)
                    if (Data.s4et - 2 >= 0)
                        Data.s4et -= 2;

            infoupdate();
        }


        void Score(int s)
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
                if (s == 10 || s == 20)
                {
                    //Score for col complete
                    Data.s4et += 20;
                    infoupdate();
                }
            }
        }

        /// Executes creation of game cells (in makecolumns)
        void makecolumns()
        {
            cnv.RemoveAllViews();

            if (work != null)
            {
                for (int i = 0; i < work.Length; i++)
                {
                    if (work[i] != null)
                    {
                        work[i].cHandler -= my_cHandler;
                        work[i].clear(false);
                    }
                }
            }
            work = new DeckFan[Data.ggd.ca];
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckFan();

                work[i].OneCard = true;
                work[i].FreeCell = i + 1;
                work[i].Active = true;
                work[i].ReBack = false;
                work[i].Multiselect = false;
                work[i].DropZone = true;
                if (Data.ggd.TableauBase != null)
                    work[i].TargetBase = Data.ggd.TableauBase[i];
                work[i].Type = DeckType.Tableau;

                work[i].cHandler += my_cHandler;
                cnv.AddView(work[i].sw);
            }
            allow = true;
            resize();
        }

        ///New game is called with false only after use selection from Menu
        public override void newgame(bool regenerate = false)
        {
            Data.state = 0;

            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = 0 - 52; //Klondike[ Vegas, Standard  deal ]
            else if (Data.score == 3)
                Data.s4et = 0 - 52 + Stat.vegas; //Klondike( Vegas, Cumulative deal )

            Data.time = 0;
            Data.stop = 0;

            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);

            StopTimer();

            if (!regenerate)
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.setggd();
            makecolumns();

            //IMHO, we can not forbid redeal in Classic Vegas!
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;
            }

            CColGen cc = new CColGen()
            {
                suits = Data.ggd.suits,
                Decs = Data.ggd.numdeck + 1,
                Back = Data.ggd.allopen == 1 ? false : true
            };
            cc.Generate(regenerate);
            deal(cc);

            Data.redeal2 = Data.ggd.redeal;

            resize();
            infoupdate();

            dm(BoardState.UnProgress);
        }

        void deal(CColGen c)
        {
            Card _c = null;

            int i;
            int j = 0;
            for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
            {
                for (j = 0; j < Data.ggd.all[i] && c.Count > 0; j++)
                {
                    _c = c.Get();
                    if (Data.ggd.gid == Games.CLOCK)
                        _c.Back = true;
                    else
                        _c.Back = false;

                    work[i].Add(_c);
                }
            }
            if (Data.ggd.gid == Games.CLOCK)
                work[12][3].Back = false;
        }

        public override bool IsTarget(Card c, Card d)
        {
            return false;
        }
        public override bool IsTarget(Card c, Cards d)
        {
            //This function is TRUE only for drag-n-drop method 
            return CanDrop(d as DeckFan, c);
        }

        static DeckFan DeckFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckFan)
                    if ((c.pd as DeckFan).Type == DeckType.Tableau)
                        return c.pd as DeckFan;
            return null;
        }
        Card Selected()
        {
            Card cn = null;

            for (int i = 0; i < work.Length; i++)
                if ((cn = work[i].FirstSelected()) != null)
                    return cn;

            return cn;
        }

        int chkend()
        {
            int i;

            switch (Data.ggd.gid)
            {
                case Games.CLOCK:
                    int j;
                    int allowend = 0;

                    if (!work[12][3].Back && work[12][3].Range == Card.RangeK)
                        allowend = 1;

                    for (i = 0; i < work.Length; i++)
                        for (j = 0; j < 4; j++)
                            if (work[i][j].Back || work[i][j].Range != work[i].FreeCell)
                                return allowend == 1 ? -1 : 0;
                    break;

                case Games.ORDERTIME:

                    for (i = 0; i < work.Length; i++)
                        for (j = 0; j < work[i].Count; j++)
                            if (work[i][j].Range != work[i].FreeCell)
                                return 0;
                    break;
            }

            //Seems we won!
            return 1;
        }
        static bool IsLastInDeck(Card c)
        {
            DeckFan d = DeckFromCard(c);

            if (d == null)
                return false;

            if ((c.posY + 1) == d.Count)
                return true;

            return false;
        }
        bool Select(Card c)
        {
            if (c.Back)
                return false;

            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.basecard == 0)
                Data.ggd.basecard = c.Range;

            if (DeckFromCard(c) == null)
                return false;

            for (int i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();

            c.Select();

            return true;
        }
        void Deselect()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
        }

        //*** CONSTRUCTOR ***
        public ClockBoard(RelativeLayout cp)
            : base(cp)
        {
            cnv = new RelativeLayout(Card._Activity);
            canva.AddView(cnv);

            mUtils.Stat.Load();
        }

        void deck_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (sender as DeckFan != null)
            {
                DeckFan th = sender as DeckFan;
                if (Data.ggd.gid == Games.ORDERTIME)
                {
                    Card sl = Selected();
                    if (sl != null)
                    {
                        if (CanMoveTo(sl, th))
                        {
                            makeundo();

                            if (Card.SAnimation)
                            {
                                if (sl.pd is DeckFan)
                                {
                                    DeckFan fr = sl.pd as DeckFan;
                                    T_sr2 = sl;

                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();
                                    tomovetarget = new List<View>();

                                    tomove.Add(sl);
                                    tomovebase.Add(fr.sw);
                                    tomovetarget.Add(th.sw);

                                    fr.Remove(sl, false);
                                    th.Add(sl);

                                    sl.Hidden = true;

                                    chkempty(false);

                                    dm(BoardState.DealNext);

                                    Deselect();

                                    //Little wrong it should remove, move, add maybe some more...
                                    chk();
                                }
                            }
                            else
                            {
                                if (sl.pd is DeckFan)
                                {
                                    (sl.pd as DeckFan).Remove(sl, false);
                                    th.Add(sl);

                                    chkempty(false);
                                    Deselect();

                                    //Little wrong it should remove, move, add maybe some more...
                                    chk();
                                }
                            }
                        }
                    }
                }
            }
        }
        void makeundo()
        {
            MemoryStream ms = new MemoryStream();

            SaveStateToStream(ms, true);

            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        static bool CanDrop(DeckFan d, Card c)
        {
            if (d == null)
                return false;

            //Yep, we dont move on same card
            if (d.Contains(c))
                return false;

            if (d.Type == DeckType.Tableau)
            {
                switch (Data.ggd.gid)
                {
                    case Games.CLOCK:
                        if (d.FreeCell == c.Range)
                            return true;
                        break;
                    case Games.ORDERTIME:

                        if (d.Count == 0)
                        {
                            if (d.FreeCell == c.Range)
                                return true;
                        }
                        else
                        {
                            Card l = d[d.Count - 1];

                            if (l.Range == c.Range)
                                return true;

                            if (Data.RangeNext(l.Range, c.Range, 1, true) ||
                                Data.RangeNext(l.Range, c.Range, -1, true))
                            {
                                if (l.Suit == c.Suit)
                                    return true;
                            }
                        }
                        break;
                }


            }
            return false;
        }

        static bool chka(DeckFan d)
        {
            for (int i = 0; i < d.Count; i++)
            {
                if (d[i].Back || d[i].Range != d.FreeCell)
                    return false;
            }
            return true;
        }

        void Clock_cHandler(object sender, DeckArgs e)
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
                case CardAction.None:
                    Deselect();
                    break;

                case CardAction.Drop:
                    if (e.obj == null)
                    {
                        Deselect();
                    }
                    else
                    {
                        if (e.obj is DeckFan)
                        {
                            DeckFan th = e.obj as DeckFan;
                            if (CanMoveTo(e.Card, th))
                            {
                                makeundo();

                                DeckFan fr = e.Card.pd as DeckFan;

                                Card th0 = th[3];

                                th.Remove(th0, false);
                                fr.Remove(e.Card, false);

                                e.Card.Back = false;
                                th0.Back = false;

                                th.Insert(e.Card, 0);

                                //THE best for Aces: insert in beggining the last card
                                if (th0.Range == Card.RangeK)
                                {
                                    fr.Insert(th0, 0);
                                    fr[3].Back = false;

                                    if (fr[3].Range == Card.RangeK)
                                    {
                                        Card _th0 = fr[3];
                                        fr.Remove(_th0, false);
                                        fr.Insert(_th0, 0);
                                        fr[3].Back = false;
                                    }
                                }
                                else //+3-1
                                    fr.Add(th0);

                                Deselect();
                                if (chka(th))
                                    Score(10);

                                chkempty(true);
                                chk();
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.Tap:

                    if (IsLastInDeck(e.Card))
                    {
                        Card sl = Selected();

                        if (sl == null)
                            Select(e.Card);
                        else if (sl.Equals(e.Card))
                            sl.Deselect();
                        else
                        {
                            DeckFan th = e.Card.pd as DeckFan;
                            if (CanMoveTo(sl, th))
                            {
                                makeundo();

                                if (Card.SAnimation)
                                {
                                    if (sl.pd is DeckFan)
                                    {
                                        DeckFan fr = sl.pd as DeckFan;

                                        Card th0 = th[3];

                                        th.Remove(th0, false);

                                        T_sr2 = th0;

                                        tomove = new List<Card>();
                                        tomovebase = new List<View>();
                                        tomovetarget = new List<View>();

                                        tomove.Add(sl);
                                        tomovebase.Add(fr.sw);
                                        tomovetarget.Add(th.sw);

                                        tomove.Add(th0);
                                        tomovebase.Add(th.sw);
                                        tomovetarget.Add(fr.sw);

                                        fr.Remove(sl, false);

                                        sl.Back = false;
                                        th0.Back = false;

                                        th.Insert(sl, 0);
                                        sl.Hidden = true;

                                        th0.Hidden = true;

                                        //THE best for Aces: insert in beggining the last card
                                        if (th0.Range == Card.RangeK)
                                        {
                                            fr.Insert(th0, 0);
                                            fr[3].Back = false;

                                            if (fr[3].Range == Card.RangeK)
                                            {
                                                Card _th0 = fr[3];
                                                fr.Remove(_th0, false);
                                                fr.Insert(_th0, 0);
                                                fr[3].Back = false;
                                            }
                                        }
                                        else //+3-1
                                            fr.Add(th0);

                                        if (chka(th))
                                            Score(10);

                                        chkempty(false);

                                        dm(BoardState.DealNext);

                                        Deselect();

                                        //Little wrong it should remove, move, add maybe some more...
                                        chk();
                                    }
                                }
                                else if (sl.pd is DeckFan)
                                {

                                    DeckFan fr = sl.pd as DeckFan;

                                    Card th0 = th[3];

                                    th.Remove(th0, false);
                                    fr.Remove(sl, false);

                                    sl.Back = false;
                                    th0.Back = false;

                                    th.Insert(sl, 0);

                                    //THE best for Aces: insert in beggining the last card
                                    if (th0.Range == Card.RangeK)
                                    {
                                        fr.Insert(th0, 0);
                                        fr[3].Back = false;

                                        if (fr[3].Range == Card.RangeK)
                                        {
                                            Card _th0 = fr[3];
                                            fr.Remove(_th0, false);
                                            fr.Insert(_th0, 0);
                                            fr[3].Back = false;
                                        }
                                    }
                                    else //+3-1
                                        fr.Add(th0);

                                    if (chka(th))
                                        Score(10);

                                    chkempty(false);

                                    Deselect();

                                    //Little wrong it should remove, move, add maybe some more...
                                    chk();
                                }
                            }
                        }
                    }

                    break;
            }
            (sender as DeckFan).UpdateLayout();
        }
        void Order_cHandler(object sender, DeckArgs e)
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
                case CardAction.None:
                    Deselect();
                    break;

                case CardAction.Drop:
                    if (e.obj == null)
                    {
                        Deselect();
                    }
                    else
                    {
                        if (e.obj is DeckFan)
                        {
                            DeckFan th = e.obj as DeckFan;
                            if (CanMoveTo(e.Card, th))
                            {
                                makeundo();

                                DeckFan fr = e.Card.pd as DeckFan;

                                fr.Remove(e.Card, false);
                                th.Add(e.Card);

                                Deselect();
                                chkempty(true);
                                chk();
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.Tap:

                    if (IsLastInDeck(e.Card))
                    {
                        Card sl = Selected();

                        if (sl == null)
                            Select(e.Card);
                        else if (sl.Equals(e.Card))
                            sl.Deselect();
                        else
                        {
                            DeckFan th = e.Card.pd as DeckFan;
                            if (CanMoveTo(sl, th))
                            {
                                makeundo();

                                if (Card.SAnimation)
                                {
                                    if (sl.pd is DeckFan)
                                    {
                                        DeckFan fr = sl.pd as DeckFan;
                                        T_sr2 = sl;

                                        tomove = new List<Card>();
                                        tomovebase = new List<View>();
                                        tomovetarget = new List<View>();

                                        tomove.Add(sl);
                                        tomovebase.Add(fr.sw);
                                        tomovetarget.Add(th.sw);

                                        fr.Remove(sl, false);
                                        th.Add(sl);

                                        sl.Hidden = true;

                                        chkempty(false);

                                        dm(BoardState.DealNext);

                                        Deselect();

                                        //Little wrong it should remove, move, add maybe some more...
                                        chk();
                                    }
                                }
                                else
                                {
                                    if (sl.pd is DeckFan)
                                    {
                                        (sl.pd as DeckFan).Remove(sl, false);
                                        th.Add(sl);

                                        chkempty(false);
                                        Deselect();

                                        //Little wrong it should remove, move, add maybe some more...
                                        chk();
                                    }
                                }
                            }
                        }
                    }

                    break;
            }
            (sender as DeckFan).UpdateLayout();
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (e.Card == null)
            {
                deck_PointerPressed(sender);
                return;
            }

            if (Data.ggd.gid == Games.CLOCK)
                Clock_cHandler(sender, e);
            else if (Data.ggd.gid == Games.ORDERTIME)
                Order_cHandler(sender, e);
        }

        void chk()
        {
            int r = chkend();
            if (r == 1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
            else if (r == -1)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }
        void size(int w, int h)
        {
            Width = w;
            Height = h;
            if (work != null)
                resize();
        }
        void resize()
        {
            int w = Width, h = Height;
            if (w == 0 || h == 0 || !allow)
                return;

            int i;
            int pad = 2;                        //Horz padding
            int _dzx = Data.ggd.dzx;
            int _w = 0, _h = 0, _x = 0;
            int _y = 0, e = 0, r = 0, _r = 0;
            int ch = 0, cw = 0;
            int hcol = 0;

            if (w > h)
            {
                cw = 5;
                ch = 5;
            }
            else
            {
                cw = 4;
                ch = 8;
            }
            _w = (3 * (w / cw - pad) / (_dzx + 3));  //card width
            _h = Card.shfromw(_w);                   //card height

            while (h <= ch * _h)
                _h -= 1;

            _w = Card.swfromh(_h);
            hcol = _w + _dzx * _w / 3;
            Cards._cw = _w - 2;

            Cards._ch = _h - 2;
            Data.cw = _w - 2;
            Data.ch = _h - 2;

            ChkCardSize();

            cnv.SetWH(w, h);

            Point[] LP = new Point[13];

            _y = (h - ch * _h) / 2;
            if (_y < 0)
                _y = 0;
            else
                _y = _y / ch;

            for (i = 0; i < Data.ggd.ca; i++)
                LP[i] = new Point(0, 0);

            _r = w / 2 - hcol / 2;

            if (w > h)
            {
                LP[11].X = _r; LP[11].Y = _y;
                LP[10].X = _r - hcol; LP[10].Y = _y + _h / 3;
                LP[9].X = _r - hcol * 2; LP[9].Y = _y + _h / 3 * 2;
                LP[8].X = _r - hcol * 2; LP[8].Y = _y + _h / 3 * 6;
                LP[7].X = _r - hcol * 2; LP[7].Y = _y + _h / 3 * 10;
                LP[6].X = _r - hcol; LP[6].Y = _y + _h / 3 * 11;
                LP[5].X = _r; LP[5].Y = _y + _h / 3 * 12;
                LP[4].X = _r + hcol; LP[4].Y = _y + _h / 3 * 11;
                LP[3].X = _r + hcol * 2; LP[3].Y = _y + _h / 3 * 10;
                LP[2].X = _r + hcol * 2; LP[2].Y = _y + _h / 3 * 6;
                LP[1].X = _r + hcol * 2; LP[1].Y = _y + _h / 3 * 2;
                LP[0].X = _r + hcol; LP[0].Y = _y + _h / 3;
                LP[12].X = _r; LP[12].Y = _y + _h / 3 * 6;
            }
            else
            {
                float hor = 1.3f;
                r = _h / 8;

                LP[11].X = _r; LP[11].Y = _y;

                LP[10].X = _r - hcol; LP[10].Y = _y + (r + _h);

                LP[9].X = _r - (int)(hcol * hor); LP[9].Y = _y + (r + _h) * 2;
                LP[8].X = _r - (int)(hcol * hor * 1.1f); LP[8].Y = _y + (r + _h) * 3;
                LP[7].X = _r - (int)(hcol * hor); LP[7].Y = _y + (r + _h) * 4;

                LP[6].X = _r - hcol; LP[6].Y = _y + (r + _h) * 5;

                LP[5].X = _r; LP[5].Y = _y + (r + _h) * 6;
                LP[4].X = _r + hcol; LP[4].Y = _y + (r + _h) * 5;

                LP[3].X = _r + (int)(hcol * hor); LP[3].Y = _y + (r + _h) * 4;
                LP[2].X = _r + (int)(hcol * hor * 1.1); LP[2].Y = _y + (r + _h) * 3;
                LP[1].X = _r + (int)(hcol * hor); LP[1].Y = _y + (r + _h) * 2;

                LP[0].X = _r + hcol; LP[0].Y = _y + (r + _h);
                LP[12].X = _r; LP[12].Y = _y + (r + _h) * 3;
            }

            e = _w + _w / 3 * _dzx;
            for (i = 0; i < work.Length; i++)
            {
                work[i].Size(Cards._cw, Cards._ch, e);
                work[i].sw.SetXY(LP[i].X, LP[i].Y);
            }
        }
    }
}
