using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Graphics;
using Java.Util;
using mUtils;

namespace fenmevan
{
    public class UBoard : CGameEngine
    {
        public LinearLayout panel;
        public RelativeLayout cnv;
        public RowLayout main2;

        DeckUniversal[] work;
        DeckUniversal[] target;
        DeckUniversal coloda;
        Cards list;
        Deck3 coloda3;
        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        List<View> tomovetarget;
        bool allow;

        private bool isrect;
        private int rrrows;
        private int rrcols;
        int Width;
        int Height;
        private int dy;

        #region public_interface
        /// <summary>
        /// Release all resources
        /// </summary>
        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        void MoveFirst(Card c)
        {
            if (c.pd is DeckUniversal)
            {
                DeckUniversal d = c.pd as DeckUniversal;
                for (int i = 0; i < work.Length; i++)
                {
                    if (work[i].Count == 0 && Data.ggd.all[i] != -1)
                    {
                        d.Remove(c);
                        work[i].Add(c);
                        return;
                    }
                }
            }
        }

        void chkempty(bool generateevent = false)
        {

            if (Data.ggd.gid == Games.BEEHIVE)
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (work[i].IsSameRange && work[i].Count == 4)
                    {
                        mSound.PlayEffect("/Sound/removepair.mp3");
                        work[i].clear(false);
                        int d = Data.ggd.redeal - Data.redeal2;
                        if (d > 3)
                            d = 1;
                        else
                            d = 4 - d;
                        Score(10 * d);
                    }
            
            if (isLC())
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (work[i].Count == 0)
                        work[i].State();

            if (Data.ggd.FillEmptySpaces >= 1)
            {
                if (Card.SAnimation)
                {
                    if (tomove == null)
                    {
                        tomove = new List<Card>();
                        tomovebase = new List<View>();
                        tomovetarget = new List<View>();
                    }
                    for (int i = 0; i < Data.ggd.ca; i++)
                        if (((coloda.Count > 0) || (coloda3.Count > 0)) && (Data.ggd.all[i] > work[i].Count && work[i].Count == 0))
                        {
                            Card t;
                            if (coloda3.Count > 0)
                            {
                                t = coloda3[0];
                                coloda3Remove(t);
                            }
                            else
                            {
                                t = coloda[0];
                                coloda.Remove(t);
                            }
                            t.Back = false;
                            t.Hidden = true;
                            work[i].Add(t);
                            tomove.Add(t);
                            tomovebase.Add(coloda.sp);
                            tomovetarget.Add(work[i].sp);

                            if (Data.ggd.Endcondition != EndCondition.AllOnFundation)
                                Score2(10);
                        }
                    if ((tomove.Count > 0) & generateevent)
                        dm(BoardState.DealNext);
                }
                else
                {
                    for (int i = 0; i < Data.ggd.ca; i++)
                        if (((coloda.Count > 0) || (coloda3.Count > 0)) && (Data.ggd.all[i] > work[i].Count && work[i].Count == 0))
                        {
                            Card t;
                            if (coloda3.Count > 0)
                            {
                                t = coloda3[0];
                                coloda3Remove(t);
                            }
                            else
                            {
                                t = coloda[0];
                                coloda.Remove(t);
                            }
                            t.Back = false;
                            t.Hidden = false;
                            work[i].Add(t);

                            if (Data.ggd.Endcondition != EndCondition.AllOnFundation)
                                Score2(10);
                        }
                }
            }
        }

        public override void DealNext()
        {
            if ((tomove != null) && (tomove.Count > 0))
            {
                T_sr = tomove[0];

                Data.stop = 1;
                Card._Handler.PostDelayed(() =>
                {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
                }, 350);

                fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 200, T_sr);
                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);
                tomovetarget.RemoveAt(0);
            }
            else
            {
                Data.stop = 0;
                chkempty(true);
                chk();
            }
        }
        
        
        public override void DealGolf()
        {
        }
        
        public override void autofinishStart()
        {
        }


        /// <summary>
        /// Check if dragged to the right place
        /// </summary>
        /// <param name="c">Dragged card</param>
        /// <param name="tr">Target card or deck</param>
        /// <returns>Return true to allow card be dropped to deck</returns>
        bool CanMoveTo(Card c, object tr)
        {
            if (tr is Card)
            {
                Card d = tr as Card;
                if (d.pd is DeckUniversal)
                    return this.CanDrop((d.pd as DeckUniversal), c);
                else
                    return false;
            }
            else
                if (tr is DeckUniversal)
                {
                    DeckUniversal d = tr as DeckUniversal;
                    return this.CanDrop(d, c);
                }
            return false;
        }

        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            int i;

            DeckUniversal d = c.pd as DeckUniversal;

            if (d != null)
            {
                if (!IsFree(d))
                    return false;
                if ((d.Spec & Special.Lock) == Special.Lock)
                    return false;
            }
            if (coloda3.Contains(c))
            {
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }
            else
            {
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                coloda3.DeselectAll();
                return true;
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;
            
            Data.ToStream(stream);
            for (int i = 0; i < Data.ggd.ca; i++)
                work[i].SaveToStream(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, stream);
            for (int i = 0; i < target.Length; i++)
                target[i].SaveToStream(new byte[] { 0xD4, 0xD4, 0xD4, (byte)i }, stream);
            coloda.SaveToStream(new byte[] { 0xD5, 0xD5, 0xD5, 0x1 }, stream);
            coloda3.SaveToStream(new byte[] { 0xD6, 0xD6, 0xD6, 0x1 }, stream);
            list.SaveToStream(new byte[] { 0xD7, 0xD7, 0xD7, 0x1 }, stream);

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
                if (Data.ggd.IgnoreFreeCellRestriction == 7)
                {
                    CColGen c = new CColGen();
                    c.rr(true);
                    BoardMaker bm = new BoardMaker(c.r);
                    Data.ggd.all = (int[])bm.all.Clone();
                    Data.ggd.deal = (int[])bm.deal.Clone();
                    Data.ggd.open = (int[])bm.open.Clone();
                    Data.ggd.ca = bm.maxx * bm.maxy;
                    Data.ggd.numdeck = (bm.maxx * bm.maxy) / 52;
                }
                makecolumns();
                setbaseimages(false);
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    work[i].clear(false);
                    work[i].FromBytes(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, array);
                }
                for (int i = 0; i < target.Length; i++)
                {
                    target[i].clear(false);
                    target[i].FromBytes(new byte[] { 0xD4, 0xD4, 0xD4, (byte)i }, array);
                    target[i].State();
                }
                coloda.clear(false);
                coloda.FromBytes(new byte[] { 0xD5, 0xD5, 0xD5, 0x1 }, array);
                coloda.State();
                coloda3.clear(false);
                coloda3.FromBytes(new byte[] { 0xD6, 0xD6, 0xD6, 0x1 }, array);
                list.clear(false);
                list.FromBytes(new byte[] { 0xD7, 0xD7, 0xD7, 0x1 }, array);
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
            {
                for (i = 0; i < work.Length; i++)
                    work[i].Update();
            }
            if (target != null)
            {
                for (i = 0; i < target.Length; i++)
                    target[i].Update();
            }
            if (coloda != null)
                if (coloda != null)
                    coloda.Update();
            if (coloda3 != null)
                if (coloda3 != null)
                    coloda3.Update();
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.ggd.Endcondition == EndCondition.AllOnFundation)
            {
                if ((Data.score == 1) && (Data.time % 10 == 0))
                    if (Data.s4et - 2 >= 0)
                        Data.s4et -= 2;
            }
            infoupdate();
        }
        #endregion

        #region Score
        private void Score(int s)
        {
            if (Data.ggd.Endcondition != EndCondition.AllOnFundation)
                return;
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0)
                    Data.s4et = 0;
                infoupdate();
                return;
            }
            if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et += s / 2;
                infoupdate();
            }
        }
        private void Score2(int s)
        {
            Data.s4et += s;
            if (Data.s4et < 0)
                Data.s4et = 0;
            infoupdate();
        }

        private void Score11(int s)
        {
            if (Data.ggd.IgnoreFreeCellRestriction != 11)
                return;
            Data.s4et += s;
            if (Data.s4et < 0)
                Data.s4et = 0;
            infoupdate();
        }
        #endregion

        #region initial
        private void makecolumns()
        {
            main2.RemoveAllViews();
            cnv.RemoveAllViews();
            if (work != null)
            {
                for (int i = 0; i < work.Count(); i++)
                {
                    if (work[i] != null)
                    {
                        work[i].cHandler -= new Cards.CardHandler(my_cHandler);
                        work[i].cStack -= new DeckUniversal.StackChar(UBoard_cStack);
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
                        target[i].cHandler -= new Cards.CardHandler(this.target_cHandler);
                        target[i].clear(true);
                    }
                }
            }
            if (coloda != null)
            {
                coloda.cHandler -= new Cards.CardHandler(this.coloda_cHandler);
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= new Cards.CardHandler(this.coloda3_cHandler);
                coloda3.clear(true);
            }

            work = new DeckUniversal[Data.ggd.ca];
            target = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
            coloda.Type = DeckType.Stack;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            isrect = true;
            rrcols = Data.ggd.deal[0];
            rrrows = Data.ggd.deal.Count();
            for (int i = 0; i < rrrows; i++)
                if (rrcols != Data.ggd.deal[i])
                    isrect = false;
            
            int ix = 0;
            int inx = Data.ggd.deal != null ? Data.ggd.deal[0] : 0;
            int inx0 = 0;

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckUniversal();

                work[i].OneCard = true;
                work[i].FreeCell = Data.ggd.open[i];
                work[i].Active = true;
                work[i].Back = false;
                work[i].Multiselect = false;
                work[i].DropZone = true;
                if (Data.ggd.IgnoreFreeCellRestriction == 14)

                    work[i].IgnoreBack = true;


                if (Data.ggd.all[i] == -1)
                    work[i].Type = DeckType.Null;
                else
                    work[i].Type = DeckType.Tableau;

                work[i].U0 = i;
                if (Data.ggd.deal != null)
                {
                    if (inx < i + 1)
                    {
                        ix++;
                        inx0 = 0;
                        inx += Data.ggd.deal[(ix < Data.ggd.deal.Length) ? ix : Data.ggd.deal.Length - 1];
                    }
                    work[i].U1 = ix;
                    work[i].U2 = inx0;
                    inx0++;
                }
                
                
                
                if (Data.ggd.Spec != null)
                    work[i].Spec = Data.ggd.Spec[i];
                else
                    work[i].Spec = Special.None;
                if (Data.ggd.tableausequence != null)
                    work[i].SEQ = Data.ggd.tableausequence[i];
                else
                    work[i].SEQ = Data.ggd.sequence;
                if (Data.ggd.TableauBuild != null)
                    work[i].Build = Data.ggd.TableauBuild[i];
                else
                    work[i].Build = Data.ggd.Build;
                if (Data.ggd.TableauBase != null)
                    work[i].TargetBase = Data.ggd.TableauBase[i];
                work[i].cHandler += new Cards.CardHandler(my_cHandler);
                if (isLC())
                    work[i].cStack += new DeckUniversal.StackChar(UBoard_cStack);
                if (Data.ggd.tableauadder != null)
                {
                    if (i >= Data.ggd.tableauadder.Length)

                        work[i].Adder = Data.ggd.tableauadder[0];
                    else
                        
                        work[i].Adder = Data.ggd.tableauadder[i];
                }
                else
                
                    work[i].Adder = 0;

                cnv.AddView(work[i].sp);
                

                
            }


            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new DeckUniversal();
                
                target[i].OneCard = true;
                target[i].Active = true;
                target[i].Back = false;
                target[i].DropZone = true;
                target[i].Type = DeckType.Foundation;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else
                    target[i].FreeCell = 0;
                if (Data.ggd.TSpec!=null)
                    target[i].Spec = Data.ggd.TSpec[i];
                else
                    target[i].Spec = Special.None;
                if (Data.ggd.TargetBuild!=null)
                    target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];

                if (i >= Data.ggd.targetsequence.Count())
                    target[i].SEQ = Data.ggd.targetsequence[0];
                else
                    target[i].SEQ = Data.ggd.targetsequence[i];
                if (Data.ggd.targetadder != null)
                {
                    if (i>=Data.ggd.targetadder.Length)

                        target[i].Adder = Data.ggd.targetadder[0];
                    else
                        
                        target[i].Adder = Data.ggd.targetadder[i];
                }
                else
                {
                    target[i].Adder = 0;
                }
                main2.AddView(target[i].sp);
                
                target[i].cHandler += new Cards.CardHandler(this.target_cHandler);
                

            }
            

            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.OneCard = true;
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.Type = DeckType.Stack;
                coloda.Active = true;
                coloda.cHandler += new Cards.CardHandler(this.coloda_cHandler);

                coloda3.Back = false;
                coloda3.Multiselect = true;
                coloda3.OneCard = false;
                coloda3.Active = true;
                main2.AddView(coloda3.sw);
                main2.AddView(coloda.sp);
                coloda3.cHandler += new Cards.CardHandler(this.coloda3_cHandler);

            }

            allow = true;
            resize();
            
        }

        

        private void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        private string UBoard_cStack(DeckUniversal t)
        {
            if (t.Type == DeckType.Tableau)
            {
                if (!IsFree(t))
                    return "<";
            }
            return null;
        }

        #endregion

        #region NewGame
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            allow = false;

            Data.state = 0;

            if (Data.score == 1)
            {
                Data.s4et = 0;
            }
            else
                if (Data.score == 2)
                {
                    Data.s4et = -52;
                }
                else
                    if (Data.score == 3)
                    {
                        Data.s4et = -52 + Stat.vegas;
                    }
            Data.User1 = 0;
            Data.User2 = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            int i;
            CColGen c = new CColGen();

            if (Data.ggd.IgnoreFreeCellRestriction == 7)
            {
                c.rr(regenerate);
                BoardMaker bm = new BoardMaker(c.r);
                Data.ggd.all = (int[])bm.all.Clone();
                Data.ggd.deal = (int[])bm.deal.Clone();
                Data.ggd.open = (int[])bm.open.Clone();
                Data.ggd.ca = bm.maxx*bm.maxy;
                Data.ggd.numdeck = (bm.maxx*bm.maxy)/52;
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Back = !(Data.ggd.allopen == 1);
                
                if (Data.ggd.cards != null)
                {
                    c.ranges = Data.ggd.cards;
                }
                c.Generate(true);
            }

            makecolumns();
            setbaseimages(false);
            
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;

            }

            if (Data.ggd.IgnoreFreeCellRestriction != 7)
            {
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Back = !(Data.ggd.allopen == 1);
                if (Data.ggd.gid == Games.BUTTS)
                    c.Decs = 1;
                if (Data.ggd.cards != null)
                {
                    c.ranges = Data.ggd.cards;
                }
                c.Generate(regenerate);
            }

            switch (Data.mode)
            {
                case Games.FOURMARRIAGES:
                    for (i = 0; i < 13; i++)
                        (target[0]).Add(c.Get());
                    break;
                case Games.BOUDOIR:
                    for (i = 0; i < 4; i++)
                        work[i].Add(c.Get(i, 1));
                    for (i = 0; i < 4; i++)
                        work[i + 12].Add(c.Get(i, 10));
                    for (i = 0; i < 4; i++)
                        work[i + 4].Add(c.Get(i, 12));
                    break;
                case Games.LEBOUDOIR:
                    for (i = 0; i < 4; i++)
                        work[i + 4].Add(c.Get(i, 12));
                    break;
                case Games.BUTTS:
                    for (int j = 0; j < 13; j++)
                        for (i = 0; i < Data.ggd.ct; i++)
                            (target[i]).Add(c.Get());
                    c.NextDeck();
                    break;
                case Games.PEACOCKTAIL:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(1));
                    break;
                case Games.VASSAL:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(1));
                    break;
                case Games.TRANSFORMATION:
                    for (i = 0; i < work.Length; i++)
                        work[i].Add(c.GetRange(13 - i));
                    break;
                case Games.DESERTISLAND:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(1));
                    break;
                case Games.PRISONERII:
                    for (i = 0; i < 3; i++)
                        (target[i]).Add(c.Get());
                    break;
                case Games.BEEHIVE:
                    for (i = 0; i < 10; i++)
                        (target[0]).Add(c.Get());
                    break;
                case Games.INVERSIONOFSEQUENCE:
                    for (i = 0; i < 13; i++)
                        (work[i]).Add(c.GetRange(i + 1));
                    break;
                case Games.PASSOUT:
                    for (; c.Count > 20; )
                    {
                        coloda3.Add(c.Get());
                    }
                    break;
                case Games.MEANDEAL:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(1));
                    break;
                case Games.BOOMERANG:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(7));
                    break;
                case Games.DEMILUNE:
                    for (i = 0; i < 4; i++)
                    {
                        (target[i]).Add(c.Get(i, 1));
                        (target[i + 4]).Add(c.Get(i, 13));
                    }
                    break;
                case Games.CARPET:
                    for (i = 0; i < Data.ggd.ct; i++)
                        (target[i]).Add(c.GetRange(1));
                    break;
                case Games.TONI:
                    for (i = 0; i < 4; i++)
                    {
                        (target[i]).Add(c.Get(i, 1));
                        (target[i + 4]).Add(c.Get(i, 13));
                    }
                    break;
                
            }
            

            if (Data.ggd.SetBase > 0)
            {
                i = 0;
                Card c0 = c.Get();
                int t = 0;
                int s = c0.Suit;
                for (; t < Data.ggd.ct && target[t].FreeCell > 0; t++)
                {
                }
                if (t < Data.ggd.ct)
                {
                    target[t].Add(c0);
                    Data.ggd.basecard = c0.Range;
                    setbaseimages(false);
                    i++;
                    for (; i < Data.ggd.SetBase; i++)
                    {
                        t = 0;
                        for (; t < Data.ggd.ct && (target[t].FreeCell > 0 || target[t].Count > 0); t++)
                        {
                        }
                        if (t >= Data.ggd.ct)
                            break;
                        s++;
                        if (s >= 4)
                            s = 0;
                        c0 = c.Get(s, Data.ggd.basecard);
                        if (c0 == null)
                            break;
                        target[t].Add(c0);
                    }
                }
            }


            deal(c);
            switch (Data.ggd.gid)
            {
                case Games.CIRCLENINE:
                    for (; ; )
                    {
                        Card c1;
                        c1 = coloda[0];
                        coloda.Remove(c1);
                        c1.Back = false;
                        target[0].Add(c1);
                        c1 = coloda[0];
                        coloda.Remove(c1);
                        c1.Back = false;
                        coloda3.Add(c1);
                        for (; coloda.Count > 0; )
                        {
                            c1 = coloda[0];
                            coloda.Remove(c1);
                            c1.Back = false;
                            list.Add(c1);
                        }
                        break;
                    }
                    break;
                case Games.PEACOCKTAIL:
                    for (; coloda.Count > 0; )
                    {
                        Card p;
                        p = coloda[0];
                        coloda.Remove(p);
                        p.Back = false;
                        work[p.Range + 3].Add(p);
                    }
                    break;
                case Games.VASSAL:
                    for (; coloda.Count > 0; )
                    {
                        Card p;
                        p = coloda[0];
                        coloda.Remove(p);
                        p.Back = false;
                        work[p.Range + 2].Add(p);
                    }
                    break;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 7)
                coloda.clear(true);
            
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        private void deal(CColGen c)
        {
            Card g = null;
            int i;
            int j;
            for (i = 0; (i < Data.ggd.ca) && (c.Count > 0); i++)
            {
                if (Data.ggd.all[i] != -1)
                {
                    for (j = 0; ((j < Data.ggd.all[i]) && (c.Count > 0)); j++)
                    {
                        g = c.Get();
                        g.Back = false;
                        work[i].Add(g);
                    }
                }
            }

            for (; (g = c.Get()) != null; )
            {
                g.Back = true;
                coloda.Add(g);
            }


        }

        #endregion

        #region helpers

        static DeckUniversal DeckFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is DeckUniversal) && ((c.pd as DeckUniversal).Type == DeckType.Tableau))
                return (c.pd as DeckUniversal);
            return null;

        }

        static DeckUniversal TargetFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is DeckUniversal))
            {
                DeckUniversal f = (c.pd as DeckUniversal);
                if (f.Type == DeckType.Foundation)
                    return f;
            }
            return null;
        }

        Card Selected()
        {
            Card c = null;
            if ((c = coloda3.FirstSelected()) != null)
                return c;
            for (int j = 0; j < (work.Count()); j++)
                if ((c = work[j].FirstSelected()) != null)
                    return c;
            for (int j = 0; j < (target.Count()); j++)
                if (target[j].FreeCell != 0)
                    if ((c = target[j].FirstSelected()) != null)
                        return c;
            return c;

        }

        bool chkend()
        {
            switch (Data.ggd.Endcondition)
            {
                case EndCondition.AllOnFundation:
                    {
                        for (int j = 0; j < (work.Count()); j++)
                            if (work[j].Count > 0)
                                return false;

                        if (coloda3.Count > 0)
                            return false;

                        if (coloda.Count > 0)
                            return false;

                        for (int j = 0; j < Data.ggd.ct; j++)
                            if ((target[j].Count > 0)&&(target[j].FreeCell>0))
                                return false;
                        break;
                    }
                case EndCondition.NOnTableau:
                    {
                        int k = 0;
                        if (coloda3.Count > 0)
                            return false;

                        if (coloda.Count > 0)
                            return false;

                        for (int j = 0; j < Data.ggd.ct; j++)
                            if (target[j].Count > 0)
                                return false;

                        for (int j = 0; j < (work.Count()); j++)
                        {
                            if (work[j].Count > 0)
                                for (int i = 0; i < (work.Count()); i++)
                                    if (CanMoveTo(work[j][0], work[i]))
                                        return false;
                            k += work[j].Count;
                        }
                        if (k <= Data.ggd.nOnTab)
                            break;
                        return false;


                    }
                case EndCondition.EmptyTableau:
                    {
                        for (int j = 0; j < (work.Count()); j++)
                            if (work[j].Count > 0)
                                return false;
                        break;
                    }
                case EndCondition.EmptyFundation:
                    {
                        for (int j = 0; j < (target.Count()); j++)
                            if (target[j].Count > 0)
                                return false;
                        break;
                    }

                case EndCondition.NOnFundation:
                    {
                        int k = 0;
                        for (int j = 0; j < (target.Count()); j++)
                            if (target[j].FreeCell == 0)
                                k += target[j].Count;

                        if (k != Data.ggd.nOnFun)
                            return false;
                        break;
                    }

                case EndCondition.AllOnTableau:
                    {
                        for (int j = 0; j < (target.Count()); j++)
                            if (target[j].Count > 0)
                                return false;
                        if (coloda3.Count > 0)
                            return false;
                        if (coloda.Count != 0)
                            return false;
                        break;
                    }
                case EndCondition.AllInOneOnTableau:
                    {
                        for (int j = 0; j < (target.Count()); j++)
                            if (target[j].Count > 0)
                                return false;
                        if (coloda3.Count > 0)
                            return false;
                        if (coloda.Count != 0)
                            return false;
                        int k = 0;
                        for (int j = 0; j < (work.Count()); j++)
                        {
                            if (work[j].Count > 0)
                            {
                                k++;
                                if (k > 1)
                                    return false;
                            }
                        }
                        break;
                    }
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
                setbaseimages(false);
            }

            int i;
            if (coloda3.Contains(c))
            {
                coloda3.Select(c);
                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }

            DeckUniversal td = TargetFromCard(c);
            if (td != null)
            {
                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                td.Select(c);

                for (i = 0; i < Data.ggd.ca; i++)
                    work[i].DeselectAll();
                coloda3.DeselectAll();
                return true;
            }

            DeckUniversal d = DeckFromCard(c);
            if (d == null)
                return false;

            if ((d.Spec & Special.Lock) == Special.Lock)
                return false;

            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
            coloda3.DeselectAll();
            c.Select();
            return true;
        }
        void Deselect()
        {
            int i=0;
            for (i = 0; i < Data.ggd.ca; i++)
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
            coloda3.DeselectAll();
        }
        void coloda3Remove(Card c)
        {
            coloda3.Remove(c);
            if (coloda3.Count == 0 && list.Count > 0)
            {
                for (int k = Data.ggd.draw; list.Count > 0 && k > 0; k--)
                {
                    Card j = list[list.Count - 1];
                    list.Remove(j);
                    coloda3.Insert(j, 0);
                }
            }
        }
        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i].State();
            }
        }
        #endregion
        #region UBoard
        /// <summary>
        /// Init class but don't generate a game
        /// </summary>
        public UBoard(RelativeLayout cn)
            : base(cn)
        {
            panel = new LinearLayout(Card._Activity);
            panel.Orientation = Android.Widget.Orientation.Vertical;
            cnv = new RelativeLayout(Card._Activity);

            main2 = new RowLayout(Card._Activity);

            canva.AddView(panel);
            PanelState();
            Stat.Load();
        }
        void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            switch (e.Action)
            {
                case CardAction.Tap:
                    {
                        DeckUniversal tr;
                        tr = PossibleTarget(e.Card);
                        if (tr != null)
                        {
                            makeundo();
                            Data.User1++;
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(coloda3.sw);
                                tomovetarget.Add(tr.sp);

                                coloda3Remove(e.Card);
                                tr.Insert(e.Card, 0);
                                e.Card.Hidden = true;
                                Score(10);
                                Deselect();
                                DealNext();
                            }
                            else
                            {
                                coloda3Remove(e.Card);
                                tr.Insert(e.Card, 0);
                                Score(10);
                                Deselect();

                                chkempty();
                            }
                            chk();
                        }
                        else
                        {
                            coloda3_PointerPressed(sender);
                            return;
                        }
                    }
                    break;
                case CardAction.Drop:
                    {
                        object tr = e.obj;
                        if (tr == null)
                            Deselect();
                        else
                        {
                            if (tr is DeckUniversal)
                            {
                                DeckUniversal d = tr as DeckUniversal;

                                if (CanMoveTo(e.Card, d))
                                {
                                    makeundo();
                                    Data.User1++;

                                    coloda3Remove(e.Card);
                                    d.Insert(e.Card, 0);
                                    if (d.Type == DeckType.Foundation)
                                        Score(10);
                                    if (d.Type == DeckType.Tableau)
                                        Score11(10);
                                    Deselect();
                                    chkempty(true);
                                    chk();
                                }
                            }
                            Deselect();
                        }
                    }
                    break;
                case CardAction.None:
                    break;
                case CardAction.DTap://Nothing to do here
                    break;
            }

            Deselect();

        }



        void deck_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (sender is DeckUniversal)
                if ((sender as DeckUniversal).Type == DeckType.Tableau)
                {

                    DeckUniversal Column = sender as DeckUniversal;
                    if (Column.Count == 0)
                    {
                        if (Data.User2 == 0)
                            Data.User2 = 2;
                        Card c = Selected();
                        if (c == null)
                            return;
                        if (CanMoveTo(c, Column))
                        {
                            makeundo();
                            Data.User1++;
                            if (Card.SAnimation)
                            {
                                if (c.pd is DeckUniversal)
                                {
                                    DeckUniversal cl = c.pd as DeckUniversal;
                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();
                                    tomovetarget = new List<View>();
                                    tomove.Add(c);
                                    tomovebase.Add(cl.sp);
                                    tomovetarget.Add(Column.sp);
                                    List<DeckUniversal> L = null;
                                    if ((Data.ggd.IgnoreFreeCellRestriction == 6) || (Data.ggd.IgnoreFreeCellRestriction == 7))
                                    {
                                        L = Decksb(cl, Column, 2);
                                    }
                                    cl.Remove(c);
                                    Column.Insert(c, 0);
                                    c.Hidden = true;

                                    Score(10);
                                    if (L != null)
                                        for (int l = 0; l < L.Count; l++)
                                            L[l].clear(true);
                                    Deselect();

                                    DealNext();
                                }
                                else
                                    if (c.pd is Deck3)
                                    {
                                        tomove = new List<Card>();
                                        tomovebase = new List<View>();
                                        tomovetarget = new List<View>();
                                        tomove.Add(c);
                                        tomovebase.Add(coloda3.sw);
                                        tomovetarget.Add(Column.sp);
                                        coloda3Remove(c);
                                        Column.Insert(c, 0);
                                        c.Hidden = true;

                                        Score(10);
                                        Deselect();
                                        DealNext();
                                    }
                            }
                            else
                            {
                                if (c.pd is DeckUniversal)
                                {
                                    DeckUniversal cl = c.pd as DeckUniversal;

                                    List<DeckUniversal> L = null;
                                    if ((Data.ggd.IgnoreFreeCellRestriction == 6) || (Data.ggd.IgnoreFreeCellRestriction == 7))
                                    {
                                        L = Decksb(cl, Column, 2);
                                    }
                                    cl.Remove(c);

                                    Column.Insert(c, 0);
                                    Score(10);
                                    if (L != null)
                                        for (int l = 0; l < L.Count; l++)
                                            L[l].clear(true);
                                    Deselect();

                                    chkempty();
                                    chk();
                                }
                                else
                                    if (c.pd is Deck3)
                                    {
                                        coloda3Remove(c);
                                        Column.Insert(c, 0);
                                        Score(10);
                                        Deselect();

                                        chkempty();
                                        chk();
                                    }
                            }
                        }
                    }
                    else
                        if (Data.ggd.bonus != null && Data.ggd.bonus[0] != 0) if (Data.User2 == 0)
                            {
                                {
                                    makeundo();
                                    Data.User2 = 1;
                                    Card c = Column[0];
                                    MoveFirst(c);
                                    Deselect();
                                }


                            }
                }
        }

        public override int SpecialThread()
        {
            if (Data.ggd.ReShuffle == 1)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                Data.User1 = 0;
                makeundo();
                if (coloda.Count > 0)
                    coloda.clear(true);
                CColGen c = new CColGen();
                
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                {
                    c.ranges = Data.ggd.cards;
                }

                c.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell == 0)
                        for (int j = 0; j < target[i].Count; j++)
                        {
                            c.Get(target[i][j].Suit, target[i][j].Range);
                        }
                for (int i = 0; i < Data.ggd.ca; i++)
                    work[i].clear(false);
                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                    {
                        target[i].clear(false);
                    }
                deal(c);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            else
                if (Data.ggd.ReShuffle == 2)
                {
                    mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                    Data.User1 = 0;
                    makeundo();
                    CColGen c = new CColGen();
                    c.suits = Data.ggd.suits;
                    c.Decs = Data.ggd.numdeck + 1;
                    c.Generate(false);
                    for (int i = 0; i < Data.ggd.ct; i++)
                        if (target[i].FreeCell == 0)
                            for (int j = 0; j < target[i].Count; j++)
                                c.Get(target[i][j].Suit, target[i][j].Range);
                    for (int i = 0; i < Data.ggd.ca; i++)
                        work[i].clear(false);
                    for (int i = 0; i < Data.ggd.ct; i++)
                        if (target[i].FreeCell != 0)
                        {
                            target[i].clear(false);
                        }
                    deal(c);

                    Data.redeal2--;
                    coloda.State();
                    return 1;
                }
                else
                    if (Data.ggd.ReShuffle == 77)
                    {
                        if (Data.User1 == 0)
                        {
                            mSound.PlayEffect("/Sound/Error.mp3");
                            return 0;
                        }
                        mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

                        makeundo();
                        CColGen c = new CColGen();
                        c.suits = Data.ggd.suits;
                        c.Decs = Data.ggd.numdeck + 1;
                        c.Generate(false);
                        for (int i = 0; i < Data.ggd.ct; i++)
                            if (target[i].FreeCell == 0)
                                for (int j = 0; j < target[i].Count; j++)
                                    c.Get(target[i][j].Suit, target[i][j].Range);
                        for (int i = 0; i < Data.ggd.ca; i++)
                            work[i].clear(false);
                        for (int i = 0; i < Data.ggd.ct; i++)
                            if (target[i].FreeCell != 0)
                                target[i].clear(false);
                        deal(c);
                        Data.User1 = 0;
                        Data.redeal2--;
                        coloda.State();
                        return 1;
                    }
            else
                if (Data.ggd.ReShuffle == 3)
                {
                    mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                    Data.User1 = 0;
                    makeundo();
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {
                        if (!work[i].Spec.HasBitFlag(Special.WorkAndWaste) && !work[i].Spec.HasBitFlag(Special.Waste))
                            continue;
                        for (; work[i].Count > 0; )
                        {
                            Card c = work[i][0];
                            work[i].Remove(c);
                            coloda.Add(c);
                        }
                    }
                    Data.redeal2--;
                    coloda.State();
                    return 1;
                }

            return 0;
        }

        void ReShuffle()
        {
            dm(BoardState.SpecialThread);
        }

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();
            if (Data.ggd.FillEmptySpaces == 2)
                return;
            if (Data.ggd.dealtowaste == 0)
            {
                if (Data.ggd.ReShuffle == 1000)
                    return;
                if (Data.ggd.ReShuffle == 2000)
                {
                    if (Card.SAnimation)
                    {
                        tomove = new List<Card>();
                        tomovebase = new List<View>();
                        tomovetarget = new List<View>();

                        for (int i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                            if (target[i].FreeCell > target[i].Count)
                            {
                                Card c = coloda[0];
                                coloda.Remove(c);
                                tomove.Add(c);
                                tomovebase.Add(coloda.sp);
                                tomovetarget.Add(target[i].sp);
                                c.Back = false;
                                c.Hidden = true;
                                target[i].Insert(c, 0);
                        }
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                        dm(BoardState.DealNext);
                    }
                    else
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        for (int i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                            if (target[i].FreeCell > target[i].Count)
                            {
                                Card c = coloda[0];
                                coloda.Remove(c);
                                c.Back = false;
                                target[i].Insert(c, 0);
                            }
                    }
                    return;
                }
                if (Data.ggd.ReShuffle > 0)
                    if ((coloda.Count == 0) || (Data.ggd.IgnoreColodaCount > 0))
                    {
                        if (Data.redeal2 > 0)
                        {
                            ReShuffle();
                            return;
                        }
                        mSound.PlayEffect("/Sound/Error.mp3");
                        return;
                    }
                if (coloda.Count > 0)
                {
                    if (Data.ggd.NoDrawIfEmpty > 0)
                    {
                        for (int i = 0; i < Data.ggd.ca; i++)
                            if (work[i].Count == 0)
                            {
                                mSound.PlayEffect("/Sound/Error.mp3");
                                return;
                            }
                    }
                    makeundo();
                    if (Card.SAnimation)
                    {
                        tomove = new List<Card>();
                        tomovebase = new List<View>();
                        tomovetarget = new List<View>();

                        for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                            if (Data.ggd.open[i] > work[i].Count)
                            {
                                if (work[i].Count != 0 || Data.ggd.NoDrawToEmpty == 0)
                                {
                                    Card c = coloda[0];
                                    coloda.Remove(c);
                                    tomove.Add(c);
                                    tomovebase.Add(coloda.sp);
                                    tomovetarget.Add(work[i].sp);
                                    c.Back = false;
                                    c.Hidden = true;
                                    work[i].Insert(c, 0);
                                }
                            }
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                        dm(BoardState.DealNext);
                    }
                    else
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                            if (Data.ggd.open[i] > work[i].Count)
                                if (work[i].Count != 0 || Data.ggd.NoDrawToEmpty == 0)
                                {
                                    Card c = coloda[0];
                                    coloda.Remove(c);
                                    c.Back = false;
                                    work[i].Insert(c, 0);
                                }
                    }
                }
                else
                {
                    mSound.PlayEffect("/Sound/Error.mp3");
                }

            }
            else
                if (coloda.Count > 0)
                {
                    makeundo();
                    Card c = null;
                    for (; coloda3.Count > 0; )
                    {
                        c = coloda3[0];
                        coloda3.Remove(c);
                        list.Add(c);
                    }
                    for (int k = Data.ggd.draw, i = coloda.Count - 1; (i >= 0) && (k > 0); i--, k--)
                    {
                        c = coloda[i];
                        coloda.Remove(c);
                        coloda3.Add(c);
                    }
                }
                else
                {
                    if ((Data.redeal2 > 0) && ((list.Count > 0) || (coloda3.Count > 0)))
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        makeundo();
                        Card c = null;
                        for (; coloda3.Count > 0; )
                        {
                            c = coloda3[0];
                            coloda3.Remove(c);
                            list.Add(c);
                        }
                        c = null;
                        for (; list.Count > 0; )
                        {
                            c = list[list.Count - 1];
                            list.Remove(c);
                            coloda.Add(c);
                        }
                        Data.redeal2--;
                        if (Data.score == 1)
                        {
                            int m = 0;
                            if ((Data.ggd.draw == 3) && (Data.ggd.redeal - Data.redeal2 > 3))
                                m = -20;
                            if ((Data.ggd.draw == 2) && (Data.ggd.redeal - Data.redeal2 > 2))
                                m = -60;
                            if ((Data.ggd.draw == 1) && (Data.ggd.redeal - Data.redeal2 > 1))
                                m = -100;
                            if (Data.ggd.NoTimeBonus==0)
                                Score(m);
                            Score11(m);
                        }
                    }
                    else
                    {
                        mSound.PlayEffect("/Sound/Error.mp3");
                    }
                }
        }

        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (coloda3.Count > 0)
            {
                if (Data.time == 0)
                    StartTimer();
                if (coloda3[coloda3.Count - 1].IsSelected)
                {
                    coloda3[coloda3.Count - 1].Deselect();
                    return;
                }
                Deselect();
                coloda3[coloda3.Count - 1].Select();
                if (Data.ggd.basecard == 0)
                {
                    Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                    setbaseimages(false);
                }
            }
        }

        void makeundo()
        {
            MemoryStream stream = new MemoryStream();
            SaveStateToStream(stream, true);
            undo.Add(new UndoItem(stream));
            dm(BoardState.Undo);
        }

        void target_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (sender is DeckUniversal)
                if (((sender as DeckUniversal).Type == DeckType.Foundation) && ((sender as DeckUniversal).Count == 0) && ((sender as DeckUniversal).FreeCell != 0))
                {
                    Card c = Selected();
                    if (c == null)
                        return;
                    if (CanMoveTo(c, sender as DeckUniversal))
                    {
                        makeundo();
                        Data.User1++;
                        if (Card.SAnimation)
                        {
                            if (c.pd is DeckUniversal)
                            {
                                DeckUniversal cl = c.pd as DeckUniversal;
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                tomove.Add(c);
                                tomovebase.Add(cl.sp);
                                tomovetarget.Add((sender as DeckUniversal).sp);

                                cl.Remove(c);
                                (sender as DeckUniversal).Insert(c, 0);
                                c.Hidden = true;

                                Score(10);
                                Deselect();

                                DealNext();
                            }
                            else
                                if (c.pd is Deck3)
                                {
                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();
                                    tomovetarget = new List<View>();
                                    tomove.Add(c);
                                    tomovebase.Add(coloda3.sw);
                                    tomovetarget.Add((sender as DeckUniversal).sp);
                                    coloda3Remove(c);
                                    (sender as DeckUniversal).Insert(c, 0);
                                    c.Hidden = true;
                                    Score(10);
                                    Deselect();
                                    DealNext();
                                }
                        }
                        else
                        {
                            if (c.pd is DeckUniversal)
                            {
                                (c.pd as DeckUniversal).Remove(c);
                                (sender as DeckUniversal).Insert(c, 0);
                                Score(10);
                                Deselect();

                                chkempty();
                                chk();
                            }
                            else
                                if (c.pd is Deck3)
                                {
                                    coloda3Remove(c);
                                    (sender as DeckUniversal).Insert(c, 0);
                                    Score(10);
                                    Deselect();

                                    chkempty();
                                    chk();
                                }
                        }
                    }
                }
        }

        static bool IsPair(Card one, Card two = null)
        {
            return Data.IsPair(one, two);
        }

        bool SuitTargets(int suit)
        {
            bool r = false;
            int t = 100;
            int m = 0;
            int k;
            for (k = 0; k < Data.ggd.ct; k++)
            {
                if (target[k].Count < t)
                    t = target[k].Count;
                if (target[k].Count > m)
                    m = target[k].Count;
            }
            if (t == m)
                return true;
            for (k = 0; k < Data.ggd.ct; k++)
                if (target[k].Count > t)
                {
                    if (suit == target[k][0].Suit)
                        return true;
                    return false;
                }
            return r;
        }


        bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
        {
            if ((targ) && (Data.ggd.targetanybysuit > 0))
            {
                if (!SuitTargets(target.Suit))
                    return false;
            }
            DeckUniversal td = target.pd as DeckUniversal;
            if (td != null)
                if (!targ && (td.Type == DeckType.Tableau) && td.Spec.HasBitFlag(Special.DealNoBuild) && !(source.pd is Deck3))
                    return false;
            if ((targ) && (Data.ggd.TargetBuild != null))
            {
                if (source.pd.Type == DeckType.Foundation)
                {
                    switch (source.pd.Build)
                    {
                        case Ranges.AnyButExist:
                            if (((source.pd as DeckUniversal).Equals(this.target[0])))
                                return true;
                            for (int i = 0; i < Data.ggd.ct; i++)
                                if ((source.pd as DeckUniversal).Equals(this.target[i]))
                                {
                                    if (i == 0)
                                        return true;
                                    if (this.target[i - 1].FreeCell == 0 && this.target[i - 1].FirstByRange(target.Range) != null)
                                        return true;
                                }
                            return false;
                    }
                }
            }

            return Data.IsNext(target, source, targ, sele);
        }

        private Point pointbyindex(int index)
        {
            if (!isrect || rrrows == 0 || rrcols == 0)
                return new Point(-1, -1);
            return new Point(index % rrcols, index / rrcols);
        }

        private int ChkDir(DeckUniversal d1, DeckUniversal d2)
        {
            Point pd1 = pointbyindex(d1.U0);
            Point pd2 = pointbyindex(d2.U0);
            if ((pd1.X == -1) || (pd2.X == -1))
                return 0;
            if ((pd1.X == pd2.X) || (pd1.Y == pd2.Y))
                return 1;
            if ((isrect) && Math.Abs(pd1.X - pd2.X) == Math.Abs(pd1.Y - pd2.Y))
                return 2;
            return 0;
        }

        private int GetIndex(int r, int c)
        {
            return r * rrcols + c;
        }

        private List<DeckUniversal> Decksb(DeckUniversal d1, DeckUniversal d2, int d)
        {
            List<DeckUniversal> r = new List<DeckUniversal>();
            Point pd1 = pointbyindex(d1.U0);
            Point pd2 = pointbyindex(d2.U0);
            if ((pd1.X == -1) || (pd2.X == -1))
                return r;
            if ((Math.Abs(pd1.X - pd2.X) != d) && (Math.Abs(pd1.Y - pd2.Y) != d))
                return r;
            if (pd1.X == pd2.X)
            {
                double mn = (pd1.Y < pd2.Y) ? pd1.Y : pd2.Y;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex((int)mn + w, pd1.X);
                    r.Add(work[ind]);
                }
                return r;
            }
            if (pd1.Y == pd2.Y)
            {
                double mn = (pd1.X < pd2.X) ? pd1.X : pd2.X;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex(pd1.Y, (int)mn + w);
                    r.Add(work[ind]);
                }
                return r;
            }
            return r;
        }

        private bool ChkPathClassic(Card c1, DeckUniversal d2, int d)
        {
            DeckUniversal d1 = c1.pd as DeckUniversal;

            Point pd1 = pointbyindex(d1.U0);
            Point pd2 = pointbyindex(d2.U0);
            if ((pd1.X == -1) || (pd2.X == -1))
                return false;
            if ((Math.Abs(pd1.X - pd2.X) != d) && (Math.Abs(pd1.Y - pd2.Y) != d))
                return false;
            if (pd1.X == pd2.X)
            {
                double mn = (pd1.Y < pd2.Y) ? pd1.Y : pd2.Y;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex((int)mn + w, pd1.X);
                    if ((int)work[ind].Type != (int)DeckType.Tableau)
                        return false;
                    if (work[ind].Count == 0)
                        return false;
                }
                return true;
            }
            if (pd1.Y == pd2.Y)
            {
                double mn = (pd1.X < pd2.X) ? pd1.X : pd2.X;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex(pd1.Y, (int)mn + w);
                    if ((int)work[ind].Type != (int)DeckType.Tableau)
                        return false;
                    if (work[ind].Count == 0)
                        return false;

                }
                return true;
            }
            return false;
        }

        private bool ChkPath(Card c1, DeckUniversal d2, int d)
        {
            DeckUniversal d1 = c1.pd as DeckUniversal;

            Point pd1 = pointbyindex(d1.U0);
            Point pd2 = pointbyindex(d2.U0);
            if ((pd1.X == -1) || (pd2.X == -1))
                return false;
            if ((Math.Abs(pd1.X - pd2.X) != d) && (Math.Abs(pd1.Y - pd2.Y) != d))
                return false;
            if (pd1.X == pd2.X)
            {
                double mn = (pd1.Y < pd2.Y) ? pd1.Y : pd2.Y;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex((int)mn + w, pd1.X);
                    if ((int)work[ind].Type != (int)DeckType.Tableau)
                        return false;
                    if (work[ind].Count == 0)
                        return false;
                    if (((c1.Range<Card.RangeJ) || (c1.Range>Card.RangeK))&&(c1.Range!=Card.RangeA))
                        if (((work[ind][0].Range>=Card.RangeJ) && (work[ind][0].Range<=Card.RangeK)) || (work[ind][0].Range==Card.RangeA))
                        {
                            return false;
                        }
                }
                return true;
            }
            if (pd1.Y == pd2.Y)
            {
                double mn = (pd1.X < pd2.X) ? pd1.X : pd2.X;
                for (int w = 1; w < d; w++)
                {
                    int ind = GetIndex(pd1.Y, (int)mn + w);
                    if ((int)work[ind].Type != (int)DeckType.Tableau)
                        return false;
                    if (work[ind].Count == 0)
                        return false;
                    if (((c1.Range < Card.RangeJ) || (c1.Range > Card.RangeK)) && (c1.Range != Card.RangeA))
                        if (((work[ind][0].Range >= Card.RangeJ) && (work[ind][0].Range <= Card.RangeK)) || (work[ind][0].Range == Card.RangeA))
                            return false;
                }
                return true;
            }
            return false;
        }

        private bool ChkPath(DeckUniversal d1, DeckUniversal d2, int d)
        {
            Point pd1 = pointbyindex(d1.U0);
            Point pd2 = pointbyindex(d2.U0);
            if ((pd1.X == -1) || (pd2.X == -1))
                return false;
            if ((Math.Abs(pd1.X - pd2.X) != d) && (Math.Abs(pd1.Y - pd2.Y) != d))
                return false;
            if (pd1.X == pd2.X)
            {
                double mn = (pd1.Y < pd2.Y) ? pd1.Y : pd2.Y;
                for (int w = 1; w < d; w++)
                {
                    if ((int)work[GetIndex((int)mn + w, pd1.X)].Type != (int)DeckType.Tableau)
                        return false;
                }
                return true;
            }
            if (pd1.Y == pd2.Y)
            {
                double mn = (pd1.X < pd2.X) ? pd1.X : pd2.X;
                for (int w = 1; w < d; w++)
                {
                    if ((int)work[GetIndex(pd1.Y, (int)mn + w)].Type != (int)DeckType.Tableau)
                        return false;
                }
                return true;
            }
            return false;
        }

        bool IsFree(DeckUniversal d)
        {
            if (d == null)
                return true;
            if (this.isLC())
                if (d.Type == DeckType.Tableau)
                {
                    int p1 = d.U1;
                    int p2 = d.U2;
                    int ind0 = GetIndex(p1 - 1, p2);
                    int ind1 = GetIndex(p1 + 1, p2);
                    bool left = false;
                    bool right = false;
                    if (ind1 >= work.Length)
                        right=true;
                    else
                        if (work[ind1].Count == 0)
                            right = true;
                        else
                            right = false;
                    if (ind0 < 0)
                        left = true;
                    else
                        if (work[ind0].Count > 0)
                            left=true;
                        else
                            left = false;
                    return (left & right);
                }
            return true;
        }

        bool isLC()
        {
            return (Data.ggd.gid == Games.COLONEL) || (Data.ggd.gid == Games.LIEUTENANT) || (Data.ggd.gid == Games.PRINCESSII);
        }

        /// <summary>
        /// Check target for possible drop singe card
        /// </summary>
        /// <param name="d">Target deck</param>
        /// <param name="c">Dropped card</param>
        /// <returns>Return false if d can't accept specified card</returns>
        bool CanDrop(DeckUniversal d, Card c)
        {
            if (this.isLC())
            {
                DeckUniversal c2 = c.pd as DeckUniversal;
                if (c2 != null)
                {
                    if (d.Type == DeckType.Foundation)
                    {
                        if ((c2.Type == DeckType.Tableau) && IsFree(c2))
                        {
                            if (d.Count == 0)
                            {
                                if (Data.ggd.targetanybysuit > 0)
                                {
                                    if (!SuitTargets(c.Suit))
                                        return false;
                                }
                                if (Data.ggd.AnyOnFoundation == 1)
                                    return true;
                                if (d.TargetBase >= 0)
                                    if (d.TargetBase == c.Range)
                                        return true;
                                if (c.Range == Data.ggd.basecard)
                                    return true;
                                else
                                    return false;
                            }
                            if (IsNext(c, d[0], true))
                                return Data.IsTargetColor(d[0], c, ((coloda.Count == 0) && (coloda3.Count == 0)));
                            else
                                return false;

                        }
                    }
                    else
                    {
                        if ((d.Type == DeckType.Tableau) && (c2.Type == DeckType.Tableau))
                        {
                            if (c2.U1 < d.U1)
                                return false;
                            if (IsFree(d) && IsFree(c2))
                            {
                                if ((d.U1 == c2.U1) && (Data.ggd.gid == Games.COLONEL))
                                    return false;
                                if (d.Count == 0)
                                    return true;
                                else
                                    return IsNext(d[0], c) && !Data.IsColor(d[0], c);
                            }
                            if (!IsFree(d) && IsFree(c2))
                            {
                                if ((Data.ggd.gid == Games.PRINCESSII) && (d.Count != 0))
                                    return IsNext(d[0], c) && !Data.IsColor(d[0], c);
                                if (d.Count != 0)
                                    if ((c2.U1 - d.U1 == 1) && (c2.U2 == d.U2))
                                        return IsNext(d[0], c) && !Data.IsColor(d[0], c);
                            }
                        }

                    }
                }
                else
                    if (c.pd is Deck3)
                    {
                        if (d.Type == DeckType.Foundation)
                        {
                            if (d.Count == 0)
                            {
                                if (Data.ggd.targetanybysuit > 0)
                                {
                                    if (!SuitTargets(c.Suit))
                                        return false;
                                }
                                if (Data.ggd.AnyOnFoundation == 1)
                                    return true;
                                if (d.TargetBase >= 0)
                                    if (d.TargetBase == c.Range)
                                        return true;
                                if (c.Range == Data.ggd.basecard)
                                    return true;
                                else
                                    return false;
                            }
                            if (IsNext(c, d[0], true))
                                return Data.IsTargetColor(d[0], c, ((coloda.Count == 0) && (coloda3.Count == 0)));
                            else
                                return false;

                        }
                        else
                            if ((d.Type == DeckType.Tableau) && IsFree(d))
                            {
                                if (d.Count == 0)
                                    return true;
                                else
                                    return IsNext(d[0], c) && !Data.IsColor(d[0], c);
                            }
                    }
                return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 11)
            {
                DeckUniversal k = c.pd as DeckUniversal;
                if ((k != null) && (k.Type == DeckType.Tableau) && (!d.Equals(k)) && (k.Count == 1))
                    return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 2)
            {
                // dir restriction 2
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type == DeckType.Tableau) && (!d.Equals(dd)) && (this.ChkDir(d, dd) == 0))
                    return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 16)
            {
                DeckUniversal dd = c.pd as DeckUniversal;
                if (dd != null)
                {
                    if (dd.Type == DeckType.Foundation)
                        return false;
                    if (dd.Type == DeckType.Tableau)
                    {
                        if (dd.U1 == 2)
                        {
                            if (work[9].Count != 0)
                                return false;

                        }
                        else
                            if (dd.U1 == 1)
                            {
                                if (dd.U2 == 0)
                                    if (work[7].Count != 0)
                                        return false;
                                if (dd.U2 == 1)
                                    if ((work[7].Count != 0) || (work[8].Count != 0))
                                        return false;
                                if (dd.U2 == 2)
                                    if (work[8].Count != 0)
                                        return false;
                            }
                            else
                                if (dd.U1 == 0)
                                {
                                    if (dd.U2 == 0)
                                        if (work[4].Count != 0)
                                            return false;
                                    if (dd.U2 == 1)
                                        if ((work[4].Count != 0) || (work[5].Count != 0))
                                            return false;
                                    if (dd.U2 == 2)
                                        if ((work[5].Count != 0) || (work[6].Count != 0))
                                            return false;
                                    if (dd.U2 == 3)
                                        if (work[6].Count != 0)
                                            return false;

                                }
                    }
                    if (d.Type == DeckType.Tableau)
                    {
                        if (d.U1 < 4)
                            return false;
                        if (d.Count > 0)
                            return false;
                    }
                }

            }
            if (Data.ggd.IgnoreFreeCellRestriction == 15)
            {
                // dir restriction 15
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type == DeckType.Tableau) && (d.Type == DeckType.Tableau)
                    && (!d.Equals(dd)) && (this.ChkDir(d, dd) != 1))
                    return false;
            }
            if ((Data.ggd.IgnoreFreeCellRestriction == 3) || (Data.ggd.IgnoreFreeCellRestriction == 4))
            {
                // path restriction 3-4 
                DeckUniversal dd = c.pd as DeckUniversal;
                if (dd != null)
                {
                    if ((dd.Type != DeckType.Tableau))
                        return false;
                    if ((!d.Equals(dd)) && (d.Type == DeckType.Tableau))
                    {
                        if (!this.ChkPath(d, dd, 2))
                            return false;
                        if (IsPair(d[0], c))
                            return true;
                    }
                }
                return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 5)
            {
                // none restriction 5
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type == DeckType.Tableau))
                    return false;
                if ((!d.Equals(dd)) && (d.Type == DeckType.Tableau) && (IsPair(d[0], c)))
                    return true;
                return false;
            }

            if (Data.ggd.IgnoreFreeCellRestriction == 6)
            {
                // path restriction classic clock
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type != DeckType.Tableau))
                    return false;
                if (d.Type == DeckType.Tableau)
                {
                    if (d.Count > 0)
                        return false;
                    if ((!d.Equals(dd)))
                    {
                        if (!this.ChkPath(c, d, 2))
                            return false;
                        else
                            return true;
                    }
                }
                return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 7)
            {
                // path restriction classic
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type != DeckType.Tableau))
                    return false;
                if (d.Type == DeckType.Tableau)
                {
                    if (d.Count > 0)
                        return false;
                    if ((!d.Equals(dd)))
                    {
                        if (!this.ChkPathClassic(c, d, 2))
                            return false;
                        else
                            return true;
                    }
                }
                return false;
            }
            if (Data.ggd.IgnoreFreeCellRestriction == 14)
            {
                DeckUniversal dd = c.pd as DeckUniversal;
                if ((dd != null) && (dd.Type != d.Type))
                {
                    if (d.Count == 0)
                        return false;
                    if ( !d.Equals(dd))
                    {
                        if (d[0].Back || c.Back)
                            return false;
                        if (IsPair(d[0], c))
                            return true;
                    }
                }
                return false;
            }
            if (d.Type == DeckType.Tableau)
            {
                DeckUniversal cc = c.pd as DeckUniversal;
                if (cc != null)
                {
                    if (ToFundationOnly(cc))
                        return false;

                    if (d.Spec.HasBitFlag(Special.AnyFromDiff) && cc.Spec.HasBitFlag(Special.AnyFromDiff))
                        return false;
                }
                if (d.FreeCell > d.Count)
                {

                    if (d.Count == 0)
                    {
                        if (Data.ggd.NoMovesToEmpty == 1)
                            return false;
                        if (Data.ggd.anytoempty == 1)
                            return true;
                        if(d.TargetBase>=0)
                        {
                            if (d.TargetBase == c.Range)
                                return true;
                            return false;
                        }
                        if (c.Range == Data.Base2Range(null))
                            return true;
                        else
                            return false;
                    }
                    {
                        return IsNext(d[0], c) && !Data.IsColor(d[0], c);
                    }
                }
                else
                    return false;
            }
            else
                if (d.Type == DeckType.Foundation)
                {
                    if (d.FreeCell != 0)
                        return (d.Count < d.FreeCell);
                    if (d.Spec.HasBitFlag(Special.DealNoBuild))
                        return false;
                    if (d.Spec.HasBitFlag(Special.NoBuildUntilColodaAndWaste))
                        if (coloda.Count > 0 || coloda3.Count > 0)
                            return false;
                    if (d.Spec.HasBitFlag(Special.NoBuildUntilWaste))
                        if (coloda3.Count > 0)
                            return false;
                    if (d.Count == 0)
                    {
                        if (Data.ggd.targetanybysuit > 0)
                        {
                            if (!SuitTargets(c.Suit))
                                return false;
                        }

                        if (Data.ggd.AnyOnFoundation == 1)
                            return true;
                        if (d.TargetBase >= 0)
                            if (d.TargetBase == c.Range)
                                return true;
                        if (c.Range == Data.ggd.basecard)
                            return true;
                        else
                            return false;
                    }
                    if (IsNext(c, d[0], true))
                        return Data.IsTargetColor(d[0], c, ((coloda.Count == 0) && (coloda3.Count == 0)));
                    else
                        return false;

                }
            return false;
        }

        DeckUniversal PossibleTarget(Card c)
        {
            for (int i = 0; i < Data.ggd.ct; i++)
                if ((target[i].Count == 0) && (target[i].FreeCell == 0))
                    if (CanDrop(target[i], c))
                        return target[i];
            for (int i = 0; i < Data.ggd.ct; i++)
                if ((target[i].Count != 0) && (target[i].FreeCell == 0))
                    if (CanDrop(target[i], c))
                        return target[i];
            return null;
        }



        static bool ToFundationOnly(DeckUniversal d)
        {
            return d.Spec.HasBitFlag(Special.ToFoundationOnly);
        }

        void my_cHandler14(object sender, DeckArgs e)
        {
            switch (e.Action)
            {

                case CardAction.DTap:
                case CardAction.None:
                case CardAction.Drop:
                    Deselect(); break;
                case CardAction.Tap:
                    {
                        Card w = Selected();
                        if (w != null)
                        {
                            DeckUniversal d = e.Card.pd as DeckUniversal;
                            if (CanMoveTo(w, d))
                            {
                                makeundo();
                                Data.User1++;
                                if (w.pd is DeckUniversal)
                                {
                                    (w.pd as DeckUniversal).Remove(w);
                                    int s = 20;
                                    if (d[0].Suit == w.Suit)
                                    {
                                        d[0].Back = true;
                                        s += 10 * Data.User1;
                                    }
                                    else
                                        d.Remove(d[0]);

                                    Score2(s);

                                    Deselect();

                                    chkempty(true);
                                    chk();
                                }
                            }
                        }
                    }
                    break;
            }
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();
            DeckUniversal column = sender as DeckUniversal;
            if (e.Card == null)
            {
                deck_PointerPressed(sender);
                return;
            }
            Card c;
            if (Data.ggd.bonus != null && Data.ggd.bonus[0] != 0)
            {
                if (Data.User2 == 0)
                {
                    if (column != null)
                    {
                        makeundo();
                        Data.User2 = 1;
                        c = column[0];
                        MoveFirst(c);
                        Deselect();
                    }


                }
                else
                    if (Data.User2 == 1)
                    {
                        Data.User2 = 2;
                        return;
                    }
            }
            if (column != null && column.Count == 0)
                return;
            if (Data.ggd.IgnoreFreeCellRestriction == 14)
            {
                my_cHandler14(sender, e);
                return;
            }
            switch (e.Action)
            {
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    {
                        object tr = e.obj;
                        if (tr == null)
                        {
                            Deselect();
                            break;
                        }
                        if (tr is DeckUniversal)
                        {
                            DeckUniversal d = tr as DeckUniversal;
                            if (CanMoveTo(e.Card, d))
                            {
                                makeundo();
                                Data.User1++;
                                DeckUniversal cl = e.Card.pd as DeckUniversal;
                                List<DeckUniversal> L = null;
                                if ((Data.ggd.IgnoreFreeCellRestriction == 6) || (Data.ggd.IgnoreFreeCellRestriction == 7))
                                {
                                    L = Decksb(cl, d, 2);
                                }
                                cl.Remove(e.Card);
                                d.Insert(e.Card, 0);
                                if (d.Type == DeckType.Foundation)
                                    Score(10);
                                if (L != null)
                                    for (int l = 0; l < L.Count; l++)
                                        L[l].clear(true);
                                Deselect();

                                chkempty(true);
                                chk();
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.Tap:
                    {
                        DeckUniversal tr;
                        tr = PossibleTarget(e.Card);
                        if (tr != null)
                        {
                            DeckUniversal cl = e.Card.pd as DeckUniversal;
                            makeundo();
                            Data.User1++;
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(cl.sp);
                                tomovetarget.Add(tr.sp);

                                cl.Remove(e.Card);
                                tr.Insert(e.Card, 0);
                                e.Card.Hidden = true;
                                Score(10);
                                chkempty();
                                Deselect();
                                DealNext();
                            }
                            else
                            {
                                cl.Remove(e.Card);
                                tr.Insert(e.Card, 0);
                                Score(10);
                                chkempty();
                                Deselect();

                                chk();
                            }
                            return;
                        }
                        Card sel;
                        sel = Selected();
                        if (sel == null)
                        {
                            column = e.Card.pd as DeckUniversal;
                            if (IsFree(column))
                                this.Select(e.Card);
                        }
                        else
                        {
                            if (sel.Equals(e.Card))
                                sel.Deselect();
                            else
                            {
                                DeckUniversal d = e.Card.pd as DeckUniversal;
                                if (CanMoveTo(sel, d))
                                {
                                    makeundo();
                                    Data.User1++;
                                    if (Card.SAnimation)
                                    {

                                        if (sel.pd is DeckUniversal)
                                        {
                                            DeckUniversal cl = sel.pd as DeckUniversal;
                                            tomove = new List<Card>();
                                            tomovebase = new List<View>();
                                            tomovetarget = new List<View>();
                                            tomove.Add(sel);
                                            tomovebase.Add(cl.sp);
                                            tomovetarget.Add(d.sp);

                                            cl.Remove(sel);
                                            d.Insert(sel, 0);
                                            sel.Hidden = true;

                                            chkempty();
                                            Deselect();
                                            DealNext();
                                        }
                                        else
                                            if (sel.pd is Deck3)
                                            {
                                                tomove = new List<Card>();
                                                tomovebase = new List<View>();
                                                tomovetarget = new List<View>();
                                                tomove.Add(sel);
                                                tomovebase.Add(coloda3.sw);
                                                tomovetarget.Add(d.sp);
                                                coloda3Remove(sel);
                                                d.Insert(sel, 0);
                                                sel.Hidden = true;

                                                Score11(10);

                                                chkempty();
                                                Deselect();
                                                DealNext();
                                            }
                                    }
                                    else
                                    {
                                        if (sel.pd is DeckUniversal)
                                        {
                                            (sel.pd as DeckUniversal).Remove(sel);
                                            d.Insert(sel, 0);

                                            chkempty();
                                            Deselect();

                                            chk();
                                        }
                                        else
                                            if (sel.pd is Deck3)
                                            {
                                                coloda3Remove(sel);
                                                d.Insert(sel, 0);

                                                chkempty();
                                                Deselect();

                                                chk();
                                            }

                                    }
                                }
                            }
                        }
                    }
                    break;

            }

        }

        void target_cHandler14(object sender, DeckArgs e)
        {
            switch (e.Action)
            {
                case CardAction.None:
                    {
                        Deselect();
                    }
                    break;
                case CardAction.Drop:
                    {
                        object tr = e.obj;
                        if (tr == null)
                            Deselect();
                        else
                        {
                            if (tr is DeckUniversal)
                            {
                                DeckUniversal d = tr as DeckUniversal;

                                if (CanMoveTo(e.Card, d))
                                {
                                    makeundo();
                                    Data.User1++;
                                    (e.Card.pd as DeckUniversal).Remove(e.Card);
                                    int s = 20;
                                    if (d[0].Suit == e.Card.Suit)
                                    {
                                        d[0].Back = true;
                                        s += 10 * Data.User1;
                                    }
                                    else
                                        d.Remove(d[0]);

                                    Score2(s);

                                    Deselect();

                                    chkempty(true);
                                    chk();
                                }
                            }
                            Deselect();
                        }
                    }
                    break;
                case CardAction.DTap:
                    {
                        Deselect();
                    }
                    break;
                case CardAction.Tap:
                    {
                        Card c3 = Selected();
                        if (c3 == null)
                        {
                            Select(e.Card);
                        }
                        else
                            if (c3.Equals(e.Card))
                            {
                                c3.Deselect();
                            }
                            else
                            {
                                c3.Deselect();
                                Select(e.Card);
                            }
                    }
                    break;
            }
            chk();
        }

        void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            DeckUniversal t = sender as DeckUniversal;
            if (t == null)
                return;
            if (e.Card == null)
            {
                target_PointerPressed(sender);
                return;
            }

            if (t.FreeCell == 0 || t.Count == 0)
                return;
            if (Data.ggd.IgnoreFreeCellRestriction == 14)
            {
                target_cHandler14(sender, e);
                return;
            }
            switch (e.Action)
            {
                case CardAction.None:
                    {
                        Deselect();
                    }
                    break;
                case CardAction.Drop:
                    {
                        object tr = e.obj;
                        if (tr == null)
                            Deselect();
                        else
                        {
                            if (tr is DeckUniversal)
                            {
                                DeckUniversal d = tr as DeckUniversal;

                                if (CanMoveTo(e.Card, d))
                                {
                                    makeundo();
                                    Data.User1++;
                                    (e.Card.pd as DeckUniversal).Remove(e.Card);
                                    d.Insert(e.Card, 0);
                                    if (d.Type == DeckType.Foundation)
                                        Score(10);
                                    Deselect();

                                    chkempty(true);
                                    chk();
                                }
                            }
                            Deselect();
                        }
                    }
                    break;
                case CardAction.DTap:
                    {
                        Deselect();
                    }
                    break;
                case CardAction.Tap:
                    {
                        Card c2 = Selected();
                        if (c2 == null)
                        {
                            Select(e.Card);
                        }
                        else
                            if (c2.Equals(e.Card))
                            {
                                c2.Deselect();
                            }
                            else
                            {
                                DeckUniversal d = e.Card.pd as DeckUniversal;
                                if (CanMoveTo(c2, d))
                                {
                                    makeundo();
                                    Data.User1++;
                                    if (Card.SAnimation)
                                    {
                                        if (c2.pd is DeckUniversal)
                                        {
                                            DeckUniversal cl = c2.pd as DeckUniversal;
                                            tomove = new List<Card>();
                                            tomovebase = new List<View>();
                                            tomovetarget = new List<View>();
                                            tomove.Add(c2);

                                            tomovebase.Add(cl.sp);
                                            tomovetarget.Add(d.sp);
                                            cl.Remove(c2);
                                            d.Insert(c2, 0);
                                            c2.Hidden = true;
                                            chkempty();
                                            Deselect();
                                            DealNext();
                                        }
                                        else
                                            if (c2.pd is Deck3)
                                            {
                                                tomove = new List<Card>();
                                                tomovebase = new List<View>();
                                                tomovetarget = new List<View>();
                                                tomove.Add(c2);
                                                tomovebase.Add(coloda3.sw);
                                                tomovetarget.Add(d.sp);
                                                coloda3Remove(c2);
                                                d.Insert(c2, 0);
                                                c2.Hidden = true;
                                                chkempty();
                                                Deselect();
                                                DealNext();
                                            }
                                    }
                                    else
                                    {
                                        if (c2.pd is DeckUniversal)
                                        {
                                            (c2.pd as DeckUniversal).Remove(c2);
                                            d.Insert(c2, 0);

                                            chkempty();
                                            Deselect();
                                            chk();
                                        }
                                        else
                                            if (c2.pd is Deck3)
                                            {
                                                coloda3Remove(c2);
                                                d.Insert(c2, 0);

                                                chkempty();
                                                Deselect();
                                                chk();

                                            }
                                    }
                                }
                            }
                    }
                    break;
            }
            if (e.Action != CardAction.Drop && e.Action != CardAction.Tap)
                chk();
        }

        public override bool IsTarget(Card c, Cards d)
        {
            return CanMoveTo(c, d);
        }

        public override bool IsTarget(Card c, Card d)
        {
            return false;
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
                resize();
        }
        static int lenh(int ch, int dz)
        {
            int r = 0; 
            int clen = 0;
            for (int i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.NoBuild != null)
                    clen += ch * Data.ggd.NoBuild[i];
                r = ((dz == 0) ? ch : dz) * i + clen;
            }

            return r + ch;
        }
        
        void resize()
        {
            int w = Width;
            int h = Height;

            if (w <= 0 || h <= 0 || !allow)
                return;

            int k;
            int cw;
            int mdeal = 0;
            for (k = 0; k < Data.ggd.deal.Length; k++)
                if (Data.ggd.deal[k] > mdeal)
                    mdeal = Data.ggd.deal[k];
            int minw = ((Data.ggd.ct + ((Data.ggd.NoMainDeck == 0) ? 2 : 0)));

            if (mdeal < minw)
                mdeal = minw;
            if (mdeal == 0)
                return;
            int ch;
            
            int NoBuild = 0;
            int w2 = w / mdeal;
            int ch2;

            if (Data.ggd.NoBuild != null)
            {
                for (k = 0; k < Data.ggd.ca; k++)
                    NoBuild += Data.ggd.NoBuild[k];
            }
            ch2 = h / (Data.ggd.deal.Count() + 1 + NoBuild);

            int len;

            int w5;
            int dz = 0;
            int NoBuild2 = 0;
            do
            {
                ch2++;
                len = 0;
                w5 = (int)(Card.swfromh(ch2)*0.95);
                if (lenh(ch2,len) >= (h - ch2) * 0.8)
                    break;
            } while (w5 * mdeal < w - mdeal * 2);
            while (w <= w5 * mdeal)
            {
                w5--;
            }


            ch2 = Card.shfromw(w5);

            cw = w5 - 2;
            ch = ch2 - 2;

            Data.cw = cw;
            Data.ch = ch;

            Cards._ch = (int)(Data.ch * coloda.SRC);
            Cards._cw = Card.swfromh(Cards._ch);

            int h2 = (Data.ggd.NoMainDeck > 0 && Data.ggd.ct == 0) ? 0 : ch2;
            dy = h - h2;
            panel.SetWH(w, h);
            cnv.SetWH(w, dy);
            main2.SetWH(w, h2);
            ChkCardSize();


            h = (h - ch2 - lenh(ch2, dz)) / 2;
            int r, w3;
            NoBuild2 = (h > 1) ? h : 0;
            List<Point> cards = new List<Point>();
            
            for (k = 0; k < Data.ggd.deal.Count(); k++)
            {
                if (Data.ggd.NoBuild != null)
                    NoBuild2 += ch2 * Data.ggd.NoBuild[k];
                r = ((dz == 0) ? ch2 : dz) * k + NoBuild2;

                w3 = (w - Data.ggd.deal[k] * (2 + w5)) / 2;
                if (w3 < 0)
                    w3 = 0;
                for (int i = 0; i < Data.ggd.deal[k]; i++)
                {
                    cards.Add(new Point(w3 + i * w5, r));
                }
            }

            for (k = 0; k < work.Length; k++)
            {
                work[k].Size(w2);
                work[k].sp.SetXY(cards[k].X, cards[k].Y);
            }

            for (k = 0; k < target.Length; k++)
            {
                target[k].Size(0);
            }

            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Size(0);
                coloda3.Size(Cards._cw, Cards._ch);
            }
            

        }
        #endregion

    }
}
