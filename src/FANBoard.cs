using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;
using Java.Util.Jar;

namespace fenmevan
{
    public class FANBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout cnv, main2;
        private DeckFan[] work;
        private Deck[] target;
        private Deck coloda;
        Cards list;
        Deck3 coloda3;
        List<View> __items;
        DeckFan __fb;
        Card T_sr;

        List<Card> tomove;
        List<Cards> tomovebase;
        List<Cards> tomovetarget;

        public override void Dispose()
        {
        }
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        bool allow = false;
        double Width;
        double Height;

        private void chkempty(bool generateevent = false)
        {
            if (Data.ggd.FillEmptySpaces >= 1)
            {
                int cnt = Data.ggd.FillEmptySpaces > 100 ? Data.ggd.FillEmptySpaces - 100 : 1;
                if (Card.SAnimation)
                {
                    if (tomove == null)
                    {
                        tomove = new List<Card>();
                        tomovebase = new List<Cards>();
                        tomovetarget = new List<Cards>();
                    }
                    for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++)
                    {
                        int cnt1 = work[i].Count == 0 ? cnt : 0;
                        while (cnt1 > 0 && (coloda.Count > 0 || coloda3.Count > 0) && Data.ggd.deal[i] > work[i].Count)
                        {
                            Card c;
                            if (coloda3.Count > 0)
                            {
                                c = coloda3[0];
                                coloda3Remove(c);
                            }
                            else
                            {
                                c = coloda[0];
                                coloda.Remove(c, false);
                            }
                            c.Back = false;
                            c.Hidden = true;
                            work[i].Add(c);
                            cnt1--;
                            tomove.Add(c);
                            tomovebase.Add(coloda);
                            tomovetarget.Add(work[i]);
                        }
                    }
                    if (tomove.Count > 0 & generateevent)
                    {
                        dm(BoardState.DealNext);
                    }
                }
                else
                {
                    for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++)
                    {
                        int cnt1 = work[i].Count == 0 ? cnt : 0;
                        while (cnt1 > 0 && (coloda.Count > 0 || coloda3.Count > 0) && Data.ggd.deal[i] > work[i].Count)
                        {
                            Card c;
                            if (coloda3.Count > 0)
                            {
                                c = coloda3[0];
                                coloda3Remove(c);
                            }
                            else
                            {
                                c = coloda[0];
                                coloda.Remove(c, false);
                            }
                            c.Back = false;
                            c.Hidden = false;
                            work[i].Add(c);
                            cnt1--;
                        }
                    }
                }
            }
        }

        override public List<View> GetItems()
        {
            return __items;
        }
        override public int URet(int answer)
        {
            __items = null;
            if (answer >= 0)
                if (__fb != null)
                    if (__fb.Count > answer)
                    {
                        Card c = __fb[answer];
                        mSound.PlayEffect("/Sound/removepair.mp3");
                        makeundo();
                        Data.User1++;
                        __fb.Remove(c, false);
                        __fb.Add(new Card(c));
                    }
            __fb = null;
            return 0;
        }

        override public void DealNext()
        {
            if (tomove != null)
            {
                if (tomove.Count > 0)
                {
                    T_sr = tomove[0];
                    T_sr.Hidden = true;
                    fakecardmove(tomovebase[0].view.getRelativeLeft(canva),
                                tomovebase[0].view.getRelativeTop(canva),
                                tomovetarget[0].view.getRelativeLeft(canva),
                                tomovetarget[0].view.getRelativeTop(canva),
                                200,
                                T_sr);
                    tomove.RemoveAt(0);
                    tomovebase.RemoveAt(0);
                    tomovetarget.RemoveAt(0);
                    Card._Handler.PostDelayed(() =>
                    {
                        T_sr.Hidden = false;
                        fakecardremove();

                        dm(BoardState.DealNext);

                    }, 350);
                    return;
                }
            }
            Data.stop = 0;
            chk();
        }
        override public void DealGolf()
        {

        }
        override public void autofinishStart()
        {

        }
        bool CanMoveTo(Card c, object tr)
        {
            if (tr is Card)
            {
                Card cc = tr as Card;
                if (cc.pd is Deck)
                    return CanDrop(cc.pd as Deck, c);
                if (cc.pd is DeckFan)
                    return CanDrop(cc.pd as DeckFan, c);
            }
            else
            {
                if (tr is Deck)
                {
                    Deck dd = tr as Deck;
                    return CanDrop(dd, c);
                }
                if (tr is DeckFan)
                {
                    DeckFan df = tr as DeckFan;
                    return CanDrop(df, c);
                }
            }
            return false;
        }

        override public bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();
            if (coloda3.Contains(c))
            {
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }
            if (c.pd is DeckFan)
                if (!IsLastInDeck(c))
                    return false;
            {
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                coloda3.DeselectAll();
            }
            return true;
        }

        override public bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != (int)BoardState.Normal) return false;
            Data.ToStream(stream);
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                byte[] mark = new byte[] { 211, 211, 211, (byte)i };
                work[i].SaveToStream(mark, stream);
            }
            for (i = 0; i < target.Length; i++)
            {
                byte[] mark = new byte[] { 212, 212, 212, (byte)i };
                target[i].SaveToStream(mark, stream);
            }
            {
                byte[] mark = new byte[] { 213, 213, 213, 1 };
                coloda.SaveToStream(mark, stream);
            }
            {
                byte[] mark = new byte[] { 214, 214, 214, 1 };
                coloda3.SaveToStream(mark, stream);
            }
            {
                byte[] mark = new byte[] { 215, 215, 215, 1 };
                list.SaveToStream(mark, stream);
            }
            if (!isundo)
                undo.Save();
            return true;
        }
        override public bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();

                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();

                setbaseimages();
                int i = 0;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] mark = new byte[] { 211, 211, 211, (byte)i };
                    work[i].clear(false);
                    work[i].FromBytes(mark, array);
                }
                for (i = 0; i < target.Length; i++)
                {
                    byte[] mark = new byte[] { 212, 212, 212, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(mark, array);
                    target[i].State();
                }
                {
                    byte[] mark = new byte[] { 213, 213, 213, 1 };
                    coloda.clear(false);
                    coloda.FromBytes(mark, array);
                    coloda.State();
                }
                {
                    byte[] mark = new byte[] { 214, 214, 214, 1 };
                    coloda3.clear(false);
                    coloda3.FromBytes(mark, array);
                }
                {
                    byte[] mark = new byte[] { 215, 215, 215, 1 };
                    list.clear(false);
                    list.FromBytes(mark, array);
                }
                main2.Visibility = ViewStates.Visible;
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
                return;
            }
            panel.AddView(main2);
            panel.AddView(cnv);

        }
        override public void Update()
        {
            if (work != null)
                for (int i = 0; i < work.Length; i++)
                    work[i].Update();
            if (target != null)
                for (int i = 0; i < target.Length; i++)
                    target[i].Update();
            if (coloda != null)
                if (coloda != null) coloda.Update();
            if (coloda3 != null)
                if (coloda3 != null) coloda3.Update();
        }
        override public void TimerProc()
        {
            Data.time++;
            if (Data.score == 1)
            {
                if (Data.ggd.gid == Games.SPAN)
                {
                    if (Data.time % 10 == 0) Data.s4et -= 2;
                }
                else
                {
                    if (Data.time % 10 == 0)
                        if ((Data.s4et - 2) >= 0)
                            Data.s4et -= 2;
                }
            }
            infoupdate();
        }
        void Score(int s)
        {
            // Is this game SPAN?
            if (Data.ggd.gid == Games.SPAN) return;
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
            }
            else
            {
                if (Data.score == 2 | Data.score == 3)
                {
                    if (s == 10 | s == 20)
                    {
                        Data.s4et += s / 2;
                        infoupdate();
                    }
                }
            }
        }

        void ScoreSpan(int s)
        {
            Data.s4et += s;
            infoupdate();
        }
        void makecolumns()
        {
            main2.RemoveAllViews();
            cnv.RemoveAllViews();
            if (work != null)
            {
                for (int i = 0; i < work.Count(); i++)
                {
                    if (work[i] != null)
                    {
                        work[i].cHandler -= my_cHandler;
                        work[i].clear(false);
                    }
                }
            }
            if (target != null)
            {
                for (int i = 0; i < target.Count(); i++)
                {
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear();
                    }
                }
            }
            if (coloda != null)
            {
                coloda.clear();
                coloda.cHandler -= coloda_cHandler;
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear();
            }
            work = new DeckFan[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckFan();
                work[i].OneCard = true;
                work[i].FreeCell = Data.ggd.deal[i];
                work[i].Active = true;
                work[i].Multiselect = false;
                work[i].DropZone = true;
                work[i].U0 = i;
                work[i].Type = DeckType.Tableau;
                if (Data.ggd.tableausequence != null)
                    work[i].SEQ = Data.ggd.tableausequence[i];
                else
                    work[i].SEQ = Data.ggd.sequence;
                if (Data.ggd.Spec != null)
                {
                    if (i < Data.ggd.Spec.Count())
                        work[i].Spec = Data.ggd.Spec[i];
                    else
                        work[i].Spec = Data.ggd.Spec[0];
                }
                else
                    work[i].Spec = Special.None;
                work[i].cHandler += my_cHandler;
                cnv.AddView(work[i].sw);
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                target[i].DropZone = true;
                target[i].Type = DeckType.Foundation;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else
                    target[i].FreeCell = 0;

                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                if (Data.ggd.TSpec != null)
                    target[i].Spec = Data.ggd.TSpec[i];
                else
                    target[i].Spec = Special.None;

                if (i < Data.ggd.targetsequence.Count())
                    target[i].SEQ = Data.ggd.targetsequence[i];
                else
                    target[i].SEQ = Data.ggd.targetsequence[0];
                if (Data.ggd.targetadder != null)
                    target[i].Adder = Data.ggd.targetadder[i];
                else
                    target[i].Adder = 0;
                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }

            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.Type = DeckType.Stack;
                coloda.DropZone = true;
                coloda.Active = true;
                coloda.cHandler += coloda_cHandler;

                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Back = false;
                    coloda3.Multiselect = true;
                    coloda3.OneCard = false;
                    coloda3.Active = true;
                    coloda3.DropZone = true;
                    main2.AddView(coloda3.sw);
                    coloda3.cHandler += coloda3_cHandler;
                }

                main2.AddView(coloda.bsw);
            }
            allow = true;
            resize();
        }

        private void coloda_cHandler(object sender, DeckArgs e)
        {
            if (e.Action == CardAction.Tap)
                coloda_PointerPressed(sender);
            else if (e.Action == CardAction.None)
                coloda_PointerPressed(sender);
        }

        override public void newgame(bool regenerate = false)
        {
            Data.state = 0;
            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            Data.User1 = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            makecolumns();

            setbaseimages();
            if (Data.score == 2 || Data.score == 3)
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;
            int i;
            CColGen cc = new CColGen();
            cc.suits = Data.ggd.suits;
            cc.Decs = Data.ggd.numdeck + 1;
            cc.Back = Data.ggd.allopen != 1;
            if (Data.ggd.cards != null)
                cc.ranges = Data.ggd.cards;
            cc.Generate(regenerate);
            switch (Data.mode)
            {
                case Games.LAUNDRY:
                    for (i = 0; i < 4; i++)
                        target[i].Add(cc.Get(i, 12));
                    break;
                case Games.ALTERNATIVE:
                    for (i = 0; i < 4; i++)
                        target[i].Insert(cc.Get(i, i < 2 ? 1 : 13), 0);
                    break;
                case Games.BINARYSTAR:
                    target[0].Add(cc.GetRange(1));
                    target[1].Add(cc.GetRange(13));
                    break;
                case Games.BAKERSFAN:
                    for (i = 0; i < 3; i++)
                        target[i].Add(cc.Get(i, 1));
                    break;
                case Games.HEDGEGROW:
                    for (i = 0; i < 4; i++)
                        target[i].Add(cc.Get(i, 1));
                    break;
                case Games.BRISTOL:
                    for (i = 0; i < Data.ggd.ct; i++)
                    {
                        if (target[i].FreeCell == -1)
                        {
                            Card cer = cc.Get();
                            if (cer != null)
                                target[i].Add(cer);
                        }
                    }
                    break;
                case Games.RAINBOWFAN:
                    for (i = 0; i < 4; i++)
                        target[i].Add(cc.Get(i, 1));
                    for (i = 4; i < 8; i++)
                        target[i].Add(cc.Get(i - 4, 13));
                    break;
                case Games.LETDOWN:
                    for (i = 0; i < 4; i++)
                        target[i].Insert(cc.Get(i, i < 2 ? 1 : 13), 0);
                    break;
                case Games.ROYALFAMILY:
                case Games.ROYALFAMILYR:
                    for (i = 0; i < Data.ggd.ct; i++)
                    {
                        Card cer = cc.GetRange(13);
                        if (cer == null)
                            break;
                        target[i].Add(cer);
                    }
                    break;
                case Games.BOXFAN:
                case Games.QUADSPLUS:
                case Games.SCHOOL:
                case Games.TREFOIL:
                    for (i = 0; i < Data.ggd.ct; i++)
                    {
                        Card cer = cc.GetRange(1);
                        if (cer == null)
                            break;
                        target[i].Add(cer);
                    }
                    break;
                case Games.CRESCENT:
                    for (i = 0; i < 4; i++)
                        target[i].Add(cc.Get(i, 1));
                    for (i = 4; i < 8; i++)
                        target[i].Add(cc.Get(i - 4, 13));
                    break;
                case Games.HOUSEINTHESWAMP:
                    for (i = 0; i < 2; i++)
                        target[i].Add(cc.Get(i, 1));
                    for (i = 2; i < 4; i++)
                        target[i].Add(cc.Get(i, 13));
                    break;
                case Games.CLOVERLEAF:
                    Card cc1 = cc.GetRange(1);
                    Card one, two, three;
                    if (cc1.Suit < 2)
                    {
                        one = cc.Get(cc1.Suit == 0 ? 1 : 0, 1);
                        two = cc.Get(2, 13);
                        three = cc.Get(3, 13);
                    }
                    else
                    {
                        one = cc.Get(cc1.Suit == 2 ? 3 : 2, 1);
                        two = cc.Get(0, 13);
                        three = cc.Get(1, 13);
                    }
                    target[0].Insert(cc1, 0);
                    target[1].Insert(one, 0);
                    target[2].Insert(two, 0);
                    target[3].Insert(three, 0);
                    break;
            }
            if (Data.ggd.SetBase > 0)
            {
                int cnt = 0;
                Card c = cc.Get();
                int t = 0;
                int start_suit = c.Suit;
                while (t < Data.ggd.ct && target[t].FreeCell > 0) t++;
                if (t < Data.ggd.ct)
                {
                    target[t].Add(c);
                    Data.ggd.basecard = c.Range;
                    setbaseimages();
                    cnt++;
                    while (cnt < Data.ggd.SetBase)
                    {
                        t = 0;
                        while (t < Data.ggd.ct && (target[t].FreeCell > 0 || target[t].Count > 0)) t++;
                        if (t >= Data.ggd.ct)
                            break;
                        start_suit++;
                        if (start_suit >= 4) start_suit = 0;
                        c = cc.Get(start_suit, Data.ggd.basecard);
                        if (c == null)
                            break;
                        target[t].Add(c);
                        cnt++;
                    }
                }
            }
            deal(cc);
            if (Data.mode == Games.IRISH)
            {
                for (i = 0; i < work.Length; i++)
                {
                    {
                        int i_cnt = 0;
                        bool go = true;
                        while (go)
                        {
                            go = false;
                            for (int ii = i_cnt + 1; ii < work[i].Count; ii++)
                                if (work[i][ii].Range == Card.RangeK)
                                {
                                    Card ct = new Card(work[i][i_cnt]);
                                    work[i][i_cnt].set(work[i][ii].Suit, work[i][ii].Range);
                                    work[i][ii].set(ct.Suit, ct.Range);
                                    i_cnt++;
                                    go = true;
                                    break;
                                }
                        }
                    }
                }
            }
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        int FindTarget(Card c, List<int> tl)
        {
            for (int j = 0; c.Suit + j * 4 < tl.Count; j++)
                if (target[tl[c.Suit + j * 4]].NextRange() == c.Range)
                    return tl[c.Suit + j * 4];
            return -1;
        }

        void deal(CColGen c)
        {

            Card cer = null;
            int i;
            int j;
            List<int> indx = new List<int>();
            int k = 0;
            if (Data.ggd.targetorcell != null)
            {
                for (k = 0; k < Data.ggd.ct; k++)
                    if (Data.ggd.targetorcell[k] == 0)
                        indx.Add(k);
            }
            else
            {
                for (k = 0; k < Data.ggd.ct; k++)
                    indx.Add(k);
            }

            for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
            {
                if (i > 0)
                    if (Data.ggd.open[i - 1] == -3)
                        if (work[i - 1].Count > 0)
                            work[i - 1][work[i - 1].Count - 1].Back = false;


                for (j = 0; j < Data.ggd.all[i] && c.Count > 0; j++)
                {
                    int cnt = work[i].Count;
                    cer = c.Get();
                    if (Data.ggd.allopen > 0)
                    {
                        cer.Back = false;
                    }
                    else
                    {
                        if (Data.ggd.open[i] >= 0)
                        {
                            int open_index = Data.ggd.all[i] - Data.ggd.open[i];
                            cer.Back = cnt < open_index;
                        }
                        else
                        {
                            if (Data.ggd.open[i] == -1)
                            {
                                cer.Back = cnt % 2 == 0 ? false : true;
                            }
                            else
                            {
                                if (Data.ggd.open[i] == -2)
                                {
                                    cer.Back = cnt % 2 == 0 ? true : false;
                                }
                                else
                                {
                                    if (Data.ggd.open[i] == -3)
                                    {
                                        cer.Back = true;
                                    }
                                }
                            }
                        }
                    }
                    if (Data.ggd.firsttofoundation > 0)
                    {
                        int ptarget = FindTarget(cer, indx);
                        if (Data.ggd.firsttofoundation == 11)
                            if (cer.Range != Card.RangeA)
                                ptarget = -1;
                        if (ptarget != -1)
                        {
                            target[ptarget].Insert(cer, 0);
                        }
                        else
                        {

                            work[i].Add(cer);
                        }
                    }
                    else
                        work[i].Add(cer);
                }
            }
            if (i > 0)
                if (Data.ggd.open[i - 1] == -3)
                    if (work[i - 1].Count > 0)
                        work[i - 1][work[i - 1].Count - 1].Back = false;
            while ((cer = c.Get()) != null)
            {
                cer.Back = true;
                coloda.Add(cer);
            }
        }
        static DeckFan DeckFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckFan)
                    if ((c.pd as DeckFan).Type == DeckType.Tableau)
                        return (c.pd as DeckFan);
            return null;
        }
        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is Deck)
                {
                    Deck d = c.pd as Deck;
                    if (!d.IsStack && d.Type == DeckType.Foundation)
                        return (c.pd as Deck);
                }
            return null;
        }
        Card Selected()
        {
            Card c = null;
            int i;

            if ((c = coloda3.FirstSelected()) != null)
                return c;
            for (i = 0; i < work.Count(); i++)
                if ((c = work[i].FirstSelected()) != null)
                    return c;
            for (i = 0; i < Data.ggd.ct; i++)
                if ((c = target[i].FirstSelected()) != null)
                    return c;

            return null;
        }

        static bool IsBase2Range(Card c)
        {
            if (Data.ggd.anytoempty == 0)
            {
                if (Data.ggd.TargetBase != null)
                {
                    for (int i_pot = 0; i_pot < Data.ggd.TargetBase.Length; i_pot++)
                    {
                        int t_base = Data.ggd.TargetBase[i_pot];
                        Ranges t_build = Data.ggd.TargetBuild == null ? Data.ggd.Build : Data.ggd.TargetBuild[i_pot];

                        if (t_build == Ranges.Down)
                        {
                            if (c.Range == Data.NextRange(t_base, 1, null))
                                return true;
                        }
                        else if (t_build == Ranges.Up)
                        {
                            if (c.Range == Data.NextRange(t_base, -1, null))
                                return true;
                        }
                        else if (t_build == Ranges.UpDown)
                        {
                            if (c.Range == Data.NextRange(t_base, 1, null))
                                return true;
                            if (c.Range == Data.NextRange(t_base, -1, null))
                                return true;
                        }
                        else if (t_build == Ranges.Calculation)
                        {
                            if (Data.ggd.targetadder != null)
                            {
                                Card baseCard = new Card(0, t_base);
                                if (c.Range == Data.NextRangeCalc(baseCard, -1, true, Data.ggd.targetadder[i_pot]))
                                    return true;
                            }
                        }
                    }
                    return false;
                }
                else
                {
                    if (Data.ggd.Build == Ranges.Up)
                    {
                        return (c.Range == Data.NextRange(Data.ggd.basecard, 1, null));
                    }
                    else
                        return (c.Range == Data.NextRange(Data.ggd.basecard, -1, null));
                }
            }
            return true;
        }
        bool chkend()
        {
            switch (Data.ggd.Endcondition)
            {
                case EndCondition.AllOnFundation:
                    for (int i = 0; i < work.Count(); i++)
                        if (work[i].Count > 0)
                            return false;
                    if (coloda3.Count > 0) return false;
                    if (coloda.Count > 0) return false;
                    for (int i = 0; i < Data.ggd.ct; i++)
                        if (target[i].Count > 0)
                            if (target[i].FreeCell > 0) return false;
                    break;
                case EndCondition.AllOnTableau:
                    if (coloda3.Count > 0) return false;
                    if (coloda.Count > 0) return false;
                    for (int i = 0; i < Data.ggd.ct; i++)
                        if (target[i].Count > 0) return false;
                    if (Data.ggd.HasSpec(Special.ToWinOnly))
                    {
                        for (int i = 0; i < work.Count(); i++)
                            if (work[i].Count > 0)
                                if (!work[i].Spec.HasBitFlag(Special.ToWinOnly))
                                    return false;
                    }
                    break;

            }
            return true;
        }
        static bool IsLastInDeck(Card c)
        {
            DeckFan q = DeckFromCard(c);
            if (q == null)
                return false;
            if (c.posY + 1 == q.Count)
                return true;
            return false;
        }

        bool Select(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            if (coloda3.Contains(c))
            {
                coloda3.Select(c);
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }
            {
                Deck d = TargetFromCard(c);
                if (d != null)
                {
                    int i;
                    for (i = 0; i < Data.ggd.ct; i++)
                        target[i].DeselectAll();
                    d.Select(c);
                    for (i = 0; i < Data.ggd.ca; i++)
                        work[i].DeselectAll();
                    coloda3.DeselectAll();
                    return true;
                }
            }
            {
                if (DeckFromCard(c) == null) return false;
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                coloda3.DeselectAll();
                c.Select();
            }
            return true;
        }
        void Deselect()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
            coloda3.DeselectAll();
        }

        void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);
            if (coloda3.Count == 0 && list.Count > 0)
            {
                for (int i = Data.ggd.draw; list.Count > 0 && i > 0; i--)
                {
                    Card cer = list[list.Count - 1];
                    list.Remove(cer);
                    coloda3.Insert(cer, 0);
                }
            }
        }

        #region setbaseimages
        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i].State();
            }
     
        }
        #endregion

        #region constructor
        public FANBoard(RelativeLayout gcnv)
            : base(gcnv)
        {
            panel = new LinearLayout(Card._Activity);
            cnv = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            PanelState();            
            panel.Orientation = Orientation.Vertical;
            Stat.Load();
        }
        #endregion

        #region Handlers
        void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    if (e.Card != null)
                    {
                        Deck targ = PossibleTarget(e.Card);
                        if (targ != null)
                        {
                            makeundo();
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomovebase = new List<Cards>();
                                tomovetarget = new List<Cards>();
                                tomove.Add(e.Card);
                                tomovebase.Add(coloda3);
                                tomovetarget.Add(targ);

                                coloda3Remove(e.Card);
                                targ.Insert(e.Card, 0);
                                e.Card.Hidden = true;
                                Score(10);
                                Deselect();
                                DealNext();
                            }
                            else
                            {
                                coloda3Remove(e.Card);
                                targ.Insert(e.Card, 0);
                                Score(10);
                                Deselect();
                            }
                            chk();
                        }
                        else
                            return;
                    }
                    else
                    {
                        coloda3_PointerPressed(sender);
                    }
                    break;
                case CardAction.None:
                    coloda3_PointerPressed(sender);
                    break;
                case CardAction.Drop:
                    Object obj = e.obj;
                    if (obj == null)
                    {
                        Deselect();
                        break;
                    }
                    if (obj is Deck)
                    {
                        Deck dd = obj as Deck;
                        if (CanMoveTo(e.Card, dd))
                        {
                            makeundo();
                            coloda3Remove(e.Card);
                            dd.Insert(e.Card, 0);
                            Score(10);
                            Deselect();
                            chk();
                        }
                    }
                    else
                        if (obj is DeckFan)
                        {
                            DeckFan df = obj as DeckFan;
                            {
                                if (CanMoveTo(e.Card, df))
                                {
                                    makeundo();
                                    coloda3Remove(e.Card);
                                    df.Add(e.Card);
                                    Deselect();
                                    chk();
                                }
                            }
                        }
                    Deselect();
                    break;
            }
            Deselect();
        }

        void deck_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (sender is DeckFan)
            {
                DeckFan df = (DeckFan)sender;
                if (df.Type == DeckType.Tableau)
                    if (df.Count == 0)
                    {
                        Card c = Selected();
                        if (c == null) return;
                        if (CanMoveTo(c, df))
                        {

                            makeundo();
                            if (Card.SAnimation)
                            {
                                if (c.pd is DeckFan)
                                {
                                    DeckFan bas = c.pd as DeckFan;
                                    tomove = new List<Card>();
                                    tomovebase = new List<Cards>();
                                    tomovetarget = new List<Cards>();
                                    tomove.Add(c);
                                    tomovebase.Add(bas);
                                    tomovetarget.Add(df);

                                    bas.Remove(c, false);
                                    df.Insert(c, 0);
                                    c.Hidden = true;
                                    Score(10);
                                    Deselect();
                                    DealNext();
                                }
                                else
                                {
                                    if (c.pd is Deck)
                                    {
                                        Deck bas = c.pd as Deck;
                                        tomove = new List<Card>();
                                        tomovebase = new List<Cards>();
                                        tomovetarget = new List<Cards>();
                                        tomove.Add(c);
                                        tomovebase.Add(bas);
                                        tomovetarget.Add(df);

                                        bas.Remove(c, false);
                                        df.Insert(c, 0);
                                        c.Hidden = true;
                                        Deselect();
                                        DealNext();
                                    }
                                    else
                                    {
                                        if (c.pd is Deck3)
                                        {
                                            tomove = new List<Card>();
                                            tomovebase = new List<Cards>();
                                            tomovetarget = new List<Cards>();
                                            tomove.Add(c);
                                            tomovebase.Add(coloda3);
                                            tomovetarget.Add(df);

                                            coloda3Remove(c);
                                            df.Insert(c, 0);
                                            c.Hidden = true;
                                            Score(10);
                                            Deselect();
                                            DealNext();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (c.pd is DeckFan)
                                {
                                    (c.pd as DeckFan).Remove(c, false);
                                    df.Insert(c, 0);
                                    Score(10);
                                    Deselect();
                                    chk();
                                }
                                else
                                {
                                    if (c.pd is Deck)
                                    {
                                        (c.pd as Deck).Remove(c, false);
                                        df.Insert(c, 0);
                                        Deselect();
                                        chk();
                                    }
                                    else
                                    {
                                        if (c.pd is Deck3)
                                        {
                                            coloda3Remove(c);
                                            df.Insert(c, 0);
                                            Score(10);
                                            Deselect();
                                            chk();
                                        }
                                    }
                                }
                            }
                        }
                    }
            }
        }

        public void ReShuffle()
        {
            dm(BoardState.SpecialThread);
        }

        public override int SpecialThread()
        {
            if (Data.ggd.ReShuffle == 1 || Data.ggd.ReShuffle == 3)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();

                CColGen cc = new CColGen();
                cc.suits = Data.ggd.suits;
                cc.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                    cc.ranges = Data.ggd.cards;
                cc.Generate(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell == 0)
                        for (int j = 0; j < target[i].Count; j++)
                            cc.Get(target[i][j].Suit, target[i][j].Range);
                for (int i = 0; i < Data.ggd.ca; i++)
                    work[i].clear(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                        target[i].clear(false);
                deal(cc);
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (work[i].Count > 0)
                        if (work[i][work[i].Count - 1].Back)
                            work[i][work[i].Count - 1].Back = false;
                if (Data.ggd.ReShuffle == 3)
                {
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {
                        if (work[i].Count == 0)
                            if (i > 0)
                                if (work[i - 1].Count == Data.ggd.all[i - 1])
                                {
                                    Card c = work[i - 1][0];
                                    work[i - 1].Remove(c, false);
                                    work[i].Add(c);
                                }
                    }
                }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 2)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();

                CColGen cc = new CColGen();
                cc.suits = Data.ggd.suits;
                cc.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                    cc.ranges = Data.ggd.cards;
                cc.Generate(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell == 0)
                        for (int j = 0; j < target[i].Count; j++)
                            cc.Get(target[i][j].Suit, target[i][j].Range);
                for (int i = 0; i < Data.ggd.ca; i++)
                    work[i].clear(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                        target[i].clear(false);
                deal(cc);
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (work[i].Count > 0)
                        if (work[i][work[i].Count - 1].Back)
                            work[i][work[i].Count - 1].Back = false;

                Data.redeal2--;
                coloda.State();
                return 1;
            }
            //ZERO - ONE CARDDIFF
            if (Data.ggd.ReShuffle > 100 && Data.ggd.ReShuffle < 200)
            {
                int cnt = Data.ggd.ReShuffle - 100;
                int first = work.Length - 1;
                for (int i = 0; i < cnt; i++)
                {
                    if (work[first - i].Count > 0)
                    {
                        Card cer = work[first - i][work[first - i].Count - 1];
                        work[first - i].Remove(cer, false);
                        cer.Back = false;
                        work[i].Add(cer);
                    }
                }
                Data.redeal2--;
                coloda.State();
            }
            return 0;
        }

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            {
                if (Data.time == 0) StartTimer();

                if (Data.ggd.FillEmptySpaces == 2)
                    return;

                if (Data.ggd.dealtowaste < 1)
                {
                    if (Data.ggd.dealtowaste == -2)
                    {
                        if (coloda.Count > 0)
                        {
                            for (int i = 0; i < work.Length; i++)
                                if (work[i].Count < work[i].FreeCell)
                                {
                                    Card c = coloda[0];
                                    makeundo();
                                    if (Card.SAnimation)
                                    {
                                        tomove = new List<Card>();
                                        tomovebase = new List<Cards>();
                                        tomovetarget = new List<Cards>();
                                        tomove.Add(c);
                                        tomovebase.Add(coloda);
                                        tomovetarget.Add(work[i]);

                                        c.Hidden = true;
                                        coloda.Remove(c, false);
                                        c.Back = false;
                                        work[i].Add(c);
                                        chkempty();
                                        Deselect();
                                        DealNext();
                                        return;
                                    }
                                    else
                                    {
                                        coloda.Remove(c, false);
                                        c.Back = false;
                                        work[i].Add(c);
                                        chkempty();
                                        Deselect();
                                        chk();
                                        return;
                                    }
                                }
                        }
                        return;
                    }
                    if (Data.ggd.dealtowaste == -3)
                    {
                        // To all cols by one card
                        if (coloda.Count > 0)
                        {
                            makeundo();
                            for (int i = 0; i < work.Length && coloda.Count > 0; i++)
                                if (work[i].Count < work[i].FreeCell)
                                {
                                    Card c = coloda[0];
                                    coloda.Remove(c, false);
                                    c.Back = false;
                                    work[i].Add(c);
                                }
                            chkempty();
                            Deselect();
                            chk();
                        }
                        return;
                    }
                    if (Data.ggd.ReShuffle > 0)
                    {
                        if (coloda.Count == 0 || Data.ggd.dealtowaste == -1 )
                        {
                            if (Data.redeal2 > 0)
                            {
                                ReShuffle();
                                return;
                            }
                            mSound.PlayEffect("/Sound/Error.mp3");
                            return;
                        }
                    }
                    return;
                }

                if (coloda.Count > 0)
                {
                    makeundo();
                    if (Data.ggd.HasSpecF(Special.Waste))
                    {
                        for (int i = 0; i < target.Count(); i++)
                            if (target[i].Spec.HasBitFlag(Special.Waste))
                                if (coloda.Count > 0)
                                {
                                    Card c = coloda[0];
                                    coloda.Remove(c, false);
                                    target[i].Insert(c, 0);
                                }
                    }
                    else
                    {
                        Card wc = null;
                        while (coloda3.Count > 0)
                        {
                            wc = coloda3[0];
                            coloda3.Remove(wc, false);
                            list.Add(wc);
                        }

                        for (int i = coloda.Count - 1, k = Data.ggd.draw; i >= 0 && k > 0; i--, k--)
                        {
                            Card c = coloda[i];
                            coloda.Remove(c, false);
                            coloda3.Add(c);
                        }
                    }
                }
                else
                {
                    if (Data.redeal2 > 0)
                    {
                        if (list.Count > 0 || coloda3.Count > 0)
                        {

                            mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                            makeundo();
                            Card wc = null;
                            while (coloda3.Count > 0)
                            {
                                wc = coloda3[0];
                                coloda3.Remove(wc, false);
                                list.Add(wc);
                            }

                            wc = null;
                            while (list.Count > 0)
                            {
                                wc = list[list.Count - 1];
                                list.Remove(wc);
                                coloda.Add(wc);
                            }
                            Data.redeal2--;
                            if (Data.score == 1)
                            {
                                int dd = 0;
                                if (Data.ggd.draw == 3 && Data.ggd.redeal - Data.redeal2 > 3)
                                    dd = -20;
                                else if (Data.ggd.draw == 2 && Data.ggd.redeal - Data.redeal2 > 2)
                                    dd = -60;
                                else if (Data.ggd.draw == 1 && Data.ggd.redeal - Data.redeal2 > 1)
                                    dd = -100;
                                if (Data.ggd.NoTimeBonus == 0)
                                    Score(dd);
                            }
                            chkempty(true);
                        }
                        else
                            mSound.PlayEffect("/Sound/Error.mp3");
                    }
                    else
                        mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
        }

        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (coloda3.Count > 0)
            {
                if (Data.time == 0) StartTimer();

                if (coloda3[coloda3.Count - 1].IsSelected)
                {
                    coloda3[coloda3.Count - 1].Deselect();
                    return;
                }
                else
                {
                    Deselect();
                    coloda3[coloda3.Count - 1].Select();
                    if (Data.ggd.basecard == 0)
                    {
                        Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                        setbaseimages();
                    }
                }
            }
        }
        #endregion

        void makeundo()
        {
            MemoryStream memoryStream = new MemoryStream();
            SaveStateToStream(memoryStream, true);
            undo.Add(new UndoItem(memoryStream));
            dm(BoardState.Undo);
        }

        void target_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (sender is Deck)
            {
                Deck d = (Deck)sender;
                if (d.Count > 0) return;
                Card c = Selected();
                if (c != null)
                    if (CanMoveTo(c, d))
                    {
                        makeundo();
                        if (Card.SAnimation)
                        {
                            if (c.pd is DeckFan)
                            {
                                DeckFan bas = c.pd as DeckFan;
                                tomove = new List<Card>();
                                tomovebase = new List<Cards>();
                                tomovetarget = new List<Cards>();
                                tomove.Add(c);
                                tomovebase.Add(bas);
                                tomovetarget.Add(d);
                                bas.Remove(c, false);
                                d.Add(c);
                                c.Hidden = true;
                                chkempty();
                                Deselect();
                                DealNext();
                            }
                            else
                                if (c.pd is Deck)
                                {
                                    Deck bas = c.pd as Deck;
                                    tomove = new List<Card>();
                                    tomovebase = new List<Cards>();
                                    tomovetarget = new List<Cards>();
                                    tomove.Add(c);
                                    tomovebase.Add(bas);
                                    tomovetarget.Add(d);
                                    bas.Remove(c, false);
                                    d.Add(c);
                                    c.Hidden = true;
                                    if (bas.FreeCell != 0 && d.FreeCell == 0)
                                        Score(10);
                                    chkempty();
                                    Deselect();
                                    DealNext();
                                }
                                else
                                    if (c.pd is Deck3)
                                    {
                                        tomove = new List<Card>();
                                        tomovebase = new List<Cards>();
                                        tomovetarget = new List<Cards>();
                                        tomove.Add(c);
                                        tomovebase.Add(coloda3);
                                        tomovetarget.Add(d);
                                        coloda3Remove(c);
                                        d.Add(c);
                                        c.Hidden = true;
                                        chkempty();
                                        Deselect();
                                        DealNext();
                                    }
                        }
                        else
                        {
                            if (c.pd is DeckFan)
                            {
                                (c.pd as DeckFan).Remove(c, false);
                                d.Add(c);
                                chkempty();
                                Deselect();
                                chk();
                            }
                            else
                            {
                                if (c.pd is Deck)
                                {
                                    Deck bas = c.pd as Deck;
                                    bas.Remove(c, false);
                                    d.Add(c);
                                    if (bas.FreeCell != 0 && d.FreeCell == 0)
                                        Score(10);
                                    chkempty();
                                    Deselect();
                                    chk();
                                }
                                else
                                {
                                    if (c.pd is Deck3)
                                    {
                                        coloda3Remove(c);
                                        d.Add(c);
                                        chkempty();
                                        Deselect();
                                        chk();
                                    }
                                }
                            }
                        }
                    }
            }
        }
        bool SuitTargets(int suit)
        {
            bool ErrorOut = false;
            int minc = 100;
            int maxc = 0;
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count < minc)
                    minc = target[i].Count;
                if (target[i].Count > maxc)
                    maxc = target[i].Count;
            }
            if (minc == maxc)
                return true;
            for (int i = 0; i < Data.ggd.ct; i++)
                if (target[i].Count > minc)
                {
                    if (suit == target[i][0].Suit)
                        return true;
                    return false;
                }
            return ErrorOut;
        }
        bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
        {
            if (targ && Data.ggd.targetanybysuit > 0 && !SuitTargets(target.Suit))
                return false;

            if (targ && Data.ggd.TargetBuild != null)
                if (source.pd.Type == DeckType.Foundation)
                    if (source.pd.Build == Ranges.AnyButExist)
                    {
                        if (source.pd.Equals(this.target[0]))
                            return true;
                        for (int i = 0; i < Data.ggd.ct; i++)
                            if (source.pd.Equals(this.target[i]))
                            {
                                if (i == 0)
                                    return true;
                                if (this.target[i - 1].FreeCell == 0 && this.target[i - 1].FirstByRange(target.Range) != null)
                                    return true;
                            }
                        return false;
                    }
            return Data.IsNext(target, source, targ, sele);
        }
        bool CanDrop(Cards d, Card c)
        {
            if (d is Deck)
                return CanDrop(d as Deck, c);
            if (d is DeckFan)
                return CanDrop(d as DeckFan, c);
            return false;
        }
        bool CanDrop(DeckFan d, Card c)
        {
            if (d.Contains(c))
                return false;
            if (d.Type != DeckType.Tableau)
                return false;
            if (d.FreeCell <= d.Count)
                return false;
            if (d.Spec.HasBitFlag(Special.Free))
                return true;
            DeckFan bd = c.pd as DeckFan;
            if (bd != null)
                if (bd.Spec.HasBitFlag(Special.ToFoundationOnly))
                    return false;
            if (Data.ggd.gid == Games.SPAN)
            {
                if (d.Count < 4)
                {
                    Cards qw = new Cards();
                    d.CopyAll(qw);
                    qw.Add(new Card(c));
                    if (BJSolBoard.BJSum(qw) <= 21)
                    {
                        if (bd != null && bd.Count == 1)
                            ScoreSpan(5);
                        return true;
                    }
                    return false;
                }
                return false;
            }
            if (d.Count == 0)
            {
                if (Data.ggd.NoMovesToEmpty == 1) return false;
                if (Data.ggd.NoBuild != null)
                {
                    if (Data.ggd.NoBuild[d.U0] == -1) return false;
                    if (Data.ggd.NoBuild[d.U0] == 0) return true;
                    if (Data.ggd.NoBuild[d.U0] == c.Range) return true;
                    return false;
                }
                if (Data.ggd.anytoempty == 1)
                {
                    return true;
                }
                if (IsBase2Range(c))
                    return true;
                return false;
            }
            if (d.Spec.HasBitFlag(Special.AnyFromDiff))
            {
                if (bd != null)
                {
                    if (!bd.Spec.HasBitFlag(Special.AnyFromDiff))
                        return true;
                }
                else
                    return true;
            }
            return (IsNext(d[d.Count - 1], c) && !Data.IsColor(d[d.Count - 1], c));
        }
        bool CanPutToEmptyTarget(Card c, Deck target)
        {
            if (Data.ggd.AnyOnFoundation == 1)
                return true;
            if (target.TargetBase >= 0)
            {
                if (target.TargetBase == c.Range)
                    return true;
            }
            else if (c.Range == Data.ggd.basecard)
            {
                return true;
            }

            return false;
        }

        bool CanDrop(Deck d, Card c)
        {
            if (d.Contains(c))
                return false;
            if (d.Type != DeckType.Foundation)
                return false;
            {
                Deck bd = c.pd as Deck;
                if (bd != null)
                    if ((Data.ggd.TargetWork - (1000 + bd.Count)) == 0)
                        return false;
            }
            if (d.FreeCell == 0)
            {
                if (d.Count == 0)
                {
                    if (CanPutToEmptyTarget(c, d))
                        return true;
                    return false;
                }
                if (IsNext(c, d[0], true) && Data.IsTargetColor(d[0], c, coloda.Count == 0 && coloda3.Count == 0))
                    return true;
                return false;
            }
            return (d.Count < d.FreeCell);
        }

        Deck PossibleTarget(Card c)
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ct; i++)
                if (target[i].Count == 0 && target[i].FreeCell == 0 && CanDrop(target[i], c))
                    return target[i];
            for (i = 0; i < Data.ggd.ct; i++)
                if (target[i].Count > 0 && target[i].FreeCell == 0 && CanDrop(target[i], c))
                    return target[i];

            return null;
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            Deck target = null;
            switch (e.Action)
            {
                case CardAction.DTap:
                    if (Data.ggd.playtowaste > 0)
                        if (Data.redeal2 <= 0)
                            if (Data.ggd.playtowaste > Data.User1)
                                if (e.Card.pd is DeckFan)
                                {
                                    DeckFan df = e.Card.pd as DeckFan;
                                    if (df.Count > 1)
                                    {
                                        if (df.Count == 2)
                                        {
                                            mSound.PlayEffect("/Sound/removepair.mp3");
                                            makeundo();
                                            Data.User1++;
                                            df.Remove(e.Card, false);
                                            df.Insert(new Card(e.Card), 0);
                                        }
                                        else
                                        {
                                            __items = new List<View>();
                                            {
                                                for (int i = 0; i < df.Count - 1; i++)
                                                {
                                                    var p = df[i].Width;
                                                    Card cr = new Card(df[i]);
                                                    cr.Hidden = false;
                                                    cr.Size((float)Cards._cw, (float)Cards._ch);
                                                    cr.Back = false;
                                                    cr.Visibility = ViewStates.Visible;
                                                    __items.Add(cr);
                                                }
                                            }
                                            __fb = df;
                                            dm(BoardState.UMenu);
                                        }
                                    }
                                }
                    Deselect();
                    break;
                case CardAction.None:
                    if (e.Card == null)
                    {
                        deck_PointerPressed(sender);
                    }
                    break;
                case CardAction.Drop:
                    Object obj = e.obj;
                    if (obj == null)
                    {
                        Deselect();
                        break;
                    }
                    if (obj is Deck)
                    {
                        Deck dd = obj as Deck;
                        if (CanMoveTo(e.Card, dd))
                        {
                            makeundo();
                            (e.Card.pd as DeckFan).Remove(e.Card, false);
                            dd.Insert(e.Card, 0);
                            Score(10);
                            Deselect();
                            chkempty(true);
                            chk();
                        }
                    }
                    else
                        if (obj is DeckFan)
                        {
                            DeckFan dd = obj as DeckFan;
                            if (CanMoveTo(e.Card, dd))
                            {
                                makeundo();
                                (e.Card.pd as DeckFan).Remove(e.Card, false);
                                dd.Add(e.Card);
                                Deselect();
                                chkempty(true);
                                chk();
                            }
                        }
                    Deselect();
                    break;
                case CardAction.Tap:
                    if (IsLastInDeck(e.Card))
                    {
                        target = PossibleTarget(e.Card);
                        if (target != null)
                        {
                            DeckFan bas = e.Card.pd as DeckFan;
                            makeundo();
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomovebase = new List<Cards>();
                                tomovetarget = new List<Cards>();
                                tomove.Add(e.Card);
                                tomovebase.Add(bas);
                                tomovetarget.Add(target);
                                bas.Remove(e.Card, false);
                                target.Insert(e.Card, 0);
                                e.Card.Hidden = true;
                                Score(10);
                                chkempty();
                                Deselect();
                                DealNext();
                            }
                            else
                            {
                                bas.Remove(e.Card, false);
                                target.Insert(e.Card, 0);
                                Score(10);
                                chkempty();
                                Deselect();
                                chk();
                            }
                        }
                        else
                        {
                            Card c = Selected();
                            if (c != null)
                            {
                                if (c.Equals(e.Card))
                                {
                                    c.Deselect();
                                }
                                else
                                {
                                    DeckFan targ = e.Card.pd as DeckFan;
                                    if (CanMoveTo(c, targ))
                                    {
                                        makeundo();
                                        if (Card.SAnimation)
                                        {
                                            if (c.pd is DeckFan)
                                            {
                                                DeckFan bas = c.pd as DeckFan;
                                                tomove = new List<Card>();
                                                tomovebase = new List<Cards>();
                                                tomovetarget = new List<Cards>();
                                                tomove.Add(c);
                                                tomovebase.Add(bas);
                                                tomovetarget.Add(targ);
                                                bas.Remove(c, false);
                                                targ.Add(c);
                                                c.Hidden = true;
                                                chkempty();
                                                Deselect();
                                                DealNext();
                                            }
                                            else
                                                if (c.pd is Deck)
                                                {
                                                    Deck bas = c.pd as Deck;
                                                    tomove = new List<Card>();
                                                    tomovebase = new List<Cards>();
                                                    tomovetarget = new List<Cards>();
                                                    tomove.Add(c);
                                                    tomovebase.Add(bas);
                                                    tomovetarget.Add(targ);
                                                    bas.Remove(c, false);
                                                    targ.Add(c);
                                                    c.Hidden = true;
                                                    chkempty();
                                                    Deselect();
                                                    DealNext();
                                                }
                                                else
                                                    if (c.pd is Deck3)
                                                    {
                                                        tomove = new List<Card>();
                                                        tomovebase = new List<Cards>();
                                                        tomovetarget = new List<Cards>();
                                                        tomove.Add(c);
                                                        tomovebase.Add(coloda3);
                                                        tomovetarget.Add(targ);
                                                        coloda3Remove(c);
                                                        targ.Add(c);
                                                        c.Hidden = true;
                                                        chkempty();
                                                        Deselect();
                                                        DealNext();
                                                    }
                                        }
                                        else
                                        {
                                            if (c.pd is DeckFan)
                                            {
                                                (c.pd as DeckFan).Remove(c, false);
                                                targ.Add(c);
                                                chkempty();
                                                Deselect();
                                                chk();
                                            }
                                            else
                                                if (c.pd is Deck)
                                                {
                                                    (c.pd as Deck).Remove(c, false);
                                                    targ.Add(c);
                                                    chkempty();
                                                    Deselect();
                                                    chk();
                                                }
                                                else
                                                    if (c.pd is Deck3)
                                                    {
                                                        coloda3Remove(c);
                                                        targ.Add(c);
                                                        chkempty();
                                                        Deselect();
                                                        chk();
                                                    }
                                        }
                                    }
                                }
                            }
                            else
                                Select(e.Card);
                        }
                    }
                    break;
            }
        }

        void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            if (e.Card == null)
            {
                target_PointerPressed(sender);
                return;
            }
            Deck target = e.Card.pd as Deck;
            switch (e.Action)
            {
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    Object obj = e.obj;
                    if (obj == null)
                    {
                        Deselect();
                        break;
                    }
                    if (obj is Deck)
                    {
                        Deck dd = obj as Deck;
                        if (CanMoveTo(e.Card, dd))
                        {
                            makeundo();
                            target.Remove(e.Card, false);
                            dd.Insert(e.Card, 0);
                            Score(10);
                            Deselect();
                            chkempty(true);
                            chk();
                        }
                    }
                    else
                        if (obj is DeckFan)
                        {
                            DeckFan dd = obj as DeckFan;
                            if (CanMoveTo(e.Card, dd))
                            {
                                makeundo();
                                target.Remove(e.Card, false);
                                dd.Add(e.Card);
                                Deselect();
                                chkempty(true);
                                chk();
                            }
                        }
                    Deselect();
                    break;
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    {
                        Card c = Selected();
                        if (c != null)
                        {
                            if (c.Equals(e.Card))
                            {
                                c.Deselect();
                            }
                            else
                            {
                                if (CanMoveTo(c, target))
                                {
                                    makeundo();
                                    if (Card.SAnimation)
                                    {
                                        if (c.pd is DeckFan)
                                        {
                                            DeckFan bas = c.pd as DeckFan;
                                            tomove = new List<Card>();
                                            tomovebase = new List<Cards>();
                                            tomovetarget = new List<Cards>();
                                            tomove.Add(c);
                                            tomovebase.Add(bas);
                                            tomovetarget.Add(target);
                                            bas.Remove(c, false);
                                            target.Insert(c, 0);
                                            c.Hidden = true;
                                            chkempty();
                                            Deselect();
                                            DealNext();
                                        }
                                        else
                                            if (c.pd is Deck)
                                            {
                                                Deck bas = c.pd as Deck;
                                                tomove = new List<Card>();
                                                tomovebase = new List<Cards>();
                                                tomovetarget = new List<Cards>();
                                                tomove.Add(c);
                                                tomovebase.Add(bas);
                                                tomovetarget.Add(target);
                                                bas.Remove(c, false);
                                                target.Insert(c, 0);
                                                c.Hidden = true;
                                                chkempty();
                                                Deselect();
                                                DealNext();
                                            }
                                            else
                                                if (c.pd is Deck3)
                                                {
                                                    tomove = new List<Card>();
                                                    tomovebase = new List<Cards>();
                                                    tomovetarget = new List<Cards>();
                                                    tomove.Add(c);
                                                    tomovebase.Add(coloda3);
                                                    tomovetarget.Add(target);
                                                    coloda3Remove(c);
                                                    target.Insert(c, 0);
                                                    c.Hidden = true;
                                                    chkempty();
                                                    Deselect();
                                                    DealNext();
                                                }
                                    }
                                    else
                                    {
                                        if (c.pd is DeckFan)
                                        {
                                            (c.pd as DeckFan).Remove(c, false);
                                            target.Insert(c, 0);
                                            chkempty();
                                            Deselect();
                                            chk();
                                        }
                                        else
                                            if (c.pd is Deck)
                                            {
                                                (c.pd as Deck).Remove(c, false);
                                                target.Insert(c, 0);
                                                chkempty();
                                                Deselect();
                                                chk();
                                            }
                                            else
                                                if (c.pd is Deck3)
                                                {
                                                    coloda3Remove(c);
                                                    target.Insert(c, 0);
                                                    chkempty();
                                                    Deselect();
                                                    chk();
                                                }
                                    }
                                }
                            }
                            break;
                        }
                        Select(e.Card);
                        break;
                    }
            }
            if (e.Action != CardAction.Drop && e.Action != CardAction.Tap)
                chk();
        }

        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                if (Data.ggd.gid == Games.SPAN)
                {
                    int sum = 0;
                    int points = 0;
                    for (int i = 0; i < work.Length; i++)
                    {
                        sum = BJSolBoard.BJSum(work[i]);
                        switch (sum)
                        {
                            case 21:
                                points += 5;
                                break;
                            case 20:
                                points += 2;
                                break;
                            case 19:
                                points++;
                                break;
                        }
                    }
                    Data.s4et += points;
                }
                dm(BoardState.Win);
            }
        }

        void size(double w, double h)
        {
            Width = w;
            Height = h;
            if (work == null) return;
            resize();           

        }
        void resize()
        {
            int w = (int)Width;
            int h = (int)Height;
            if (w == 0 || h == 0 || !allow) return;
            main2.horizontalSpacing = 4;
            main2.verticalSpacing = 2;
            int i;
            int x;
            int dzx = Data.ggd.dzx;
            int _cw = 0;
            int _ch = 0;
            int _bw = 0;
            int _rrw = 0;
            int _rrh = 0;
            int _brw = 0;
            int mnShift = 0;
            _cw = Data.MaxCardWidthW;
            _ch = Card.shfromw(_cw);
            tCalc _tc = new tCalc();
            do
            {
                _cw--;
                _ch = Card.shfromw(_cw);
                _bw = _cw + _cw / 3 * dzx;
                _tc.Clear();
                _tc.Width = w;
                _tc.p(_bw + main2.horizontalSpacing, _ch + main2.verticalSpacing, Data.ggd.ca);
                _tc.Calc();
            }
            while (_tc.point.Y > (h - _ch) || (_cw + main2.horizontalSpacing) * main2.ChildCount > w);
            Cards._cw = _cw; Cards._ch = _ch;
            _brw = h - _ch; _rrw = w; _rrh = _ch; mnShift = w;
            {
                i = 0;

                panel.LayoutParameters.Height = h;
                panel.LayoutParameters.Width = w;
                cnv.SetWH(_rrw, _brw);
                main2.SetWH(mnShift, _rrh);

                ChkCardSize();
                for (x = 0; x < work.Length; x++)
                    work[x].Size(_cw, _ch, _bw);
                for (x = 0; x < target.Length; x++)
                    target[x].Size(_cw, _ch, i);
                if (Data.ggd.NoMainDeck == 0)
                {
                    coloda.Size(_cw, _ch, 0);
                    if (Data.ggd.dealtowaste > 0)
                    {
                        coloda3.Size(w / main2.ChildCount, _ch);
                    }
                }
                repos();
            }
        }

        #region IsTarget override
        override public bool IsTarget(Card e, Cards trgt)
        {
            return CanDrop(trgt, e);
        }
        #endregion

        void repos()
        {
        }

    }

}
