using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using System.IO;
using Android;
using Android.Graphics;
using Android.Media;
using mUtils;

namespace fenmevan
{
    public partial class WindMill : CGameEngine
    {
        public GridLayout main;
        Deck[] deck;
        Deck[] target;
        Deck coloda;
        Cards list;
        Deck3 coloda3;

        bool allow = false;
        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        List<View> tomovetarget;
        int panelWidth;
        int panelHeight;
        
        void SetRowCol(View view, int row, int col)
        {
            if (view.Parent == main)
                main.RemoveView(view);

            main.AddView(view, new GridLayout.LayoutParams(GridLayout.InvokeSpec(row), GridLayout.InvokeSpec(col)));
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Dispose()
        {
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
                if (Data.s4et - 2 >= 0)
                    Data.s4et -= 2;

            infoupdate();
        }

        void Score(int s)
        {
            if (Data.score == 1)
            {
                if (Data.ggd.Golf > 0)
                {
                    if (s == 10)
                    {
                        Data.s4et += 1 + Data.bonus;
                        Data.bonus++;
                    }
                    else if (s == -5)
                    {
                        Data.bonus = 0;
                        Data.s4et += s;
                    }
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }
                else
                {
                    Data.s4et += s;
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }

            }
            else
            {
                if (Data.score == 2 || Data.score == 3)
                {
                    if (s == 10)
                    {
                        Data.s4et += 5;
                        infoupdate();
                    }
                }
            }
        }

        public override void Update()
        {
            if (deck != null)
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
            
            if (target != null)
                for (int i = 0; i < target.Length; i++)
                    target[i].Update();
            
            if (coloda != null && coloda != null)
                coloda.Update();
            
            if (coloda3 != null && coloda3 != null)
                coloda3.Update();
            
        }

        void makecolumns()
        {
            main.RemoveAllViews();

            int i;
            if (deck != null)
                for (i = 0; i < deck.Count(); i++)
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);


                    }
            if (target != null)
                for (i = 0; i < target.Count(); i++)
                    if (target[i] != null)
                    {
                        target[i].cHandler -= tableau_cHandler;
                        target[i].clear(true);

                    }

            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);

            }

            deck = new Deck[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.Type = DeckType.Stack;
            coloda3 = new Deck3();

            list = new Cards();
            list.Multiselect = true;

            int j = 0;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new Deck();
                deck[i].Active = true;
                deck[i].Back = false;
                deck[i].DropZone = true;
                deck[i].U0 = i;

                if (Data.ggd.TableauBase != null)
                    deck[i].TargetBase = Data.ggd.TableauBase[i];

                if (Data.ggd.tableausequence != null)
                    deck[i].SEQ = Data.ggd.tableausequence[i];
                else
                    deck[i].SEQ = Data.ggd.sequence;
                if (Data.ggd.Spec != null)
                    deck[i].Spec = Data.ggd.Spec[i];
                else
                    deck[i].Spec = Special.None;
                deck[i].Type = DeckType.Tableau;


                deck[i].cHandler += tableau_cHandler;

                SetRowCol(deck[i].bsw, Data.ggd.all[i], Data.ggd.opened[i]);

                j++;
            }

            for (i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                target[i].DropZone = true;
                target[i].U0 = i;

                target[i].Type = DeckType.Foundation;

                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];

                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];

                if (i >= Data.ggd.targetsequence.Count())
                    target[i].SEQ = Data.ggd.targetsequence[0];
                else
                    target[i].SEQ = Data.ggd.targetsequence[i];
                target[i].cHandler += tableau_cHandler;

                SetRowCol(target[i].bsw, Data.ggd.deal[i], Data.ggd.open[i]);

            }

            coloda.Back = true;
            coloda.Multiselect = true;
            coloda.Active = true;
            SetRowCol(coloda.bsw, 5, 1);
            coloda.cHandler += coloda_cHandler;

            coloda3.Back = false;
            coloda3.Multiselect = true;
            coloda3.OneCard = false;
            coloda3.Active = true;
            SetRowCol(coloda3.sw, 5, 3);
            coloda3.cHandler += coloda3_cHandler;

            allow = true;

            resize();

        }

        void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = (int)BoardState.Play;
            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;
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
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;

            CColGen cg = new CColGen();
            cg.suits = Data.ggd.suits;
            cg.Decs = Data.ggd.numdeck + 1;
            cg.Back = (Data.ggd.allopen == 1 ? false : true);

            if (Data.ggd.cards != null)
                cg.ranges = Data.ggd.cards;

            cg.Generate(regenerate);

            /* Strip Base Card */
            if (Data.mode == Games.WINDMILLN)
                target[2].Insert(cg.GetRange(Card.RangeA));
            else if (Data.mode == Games.WINDMILLREV)
                target[2].Insert(cg.GetRange(Card.RangeK));
            else if (Data.mode == Games.PROPELLER)
                for (int i = 0; i < 4; i++)
                    deck[4].Insert(cg.GetRange(Card.RangeA));

            for (int i = 0; i < Data.ggd.ca; i++)
                if (Data.mode != Games.PROPELLER || i != 4)
                    deck[i].Insert(cg.Get());

            Card c;
            while ((c = cg.Get()) != null)
            {
                c.Back = true;
                coloda.Add(c);
            }

            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }



        static Deck DeckFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
            {
                Deck d = c.pd as Deck;
                if (d.Type == DeckType.Tableau)
                    return d;
            }
            return null;
        }

        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
            {
                Deck d = c.pd as Deck;
                if (d.Type == DeckType.Foundation)
                    return d;
            }

            return null;
        }

        Card Selected()
        {
            Card c = null;


            if ((c = coloda3.FirstSelected()) != null)
                return c;

            for (int i = 0; i < Data.ggd.ca; i++)
                if ((c = deck[i].FirstSelected()) != null)
                    return c;

            for (int i = 0; i < Data.ggd.ct; i++)
                if ((c = target[i].FirstSelected()) != null)
                    return c;
            
            return c;
        }


        void chkempty()
        {
            if (Data.ggd.FillEmptySpaces >= 1)
            {


                tomove = new List<Card>();
                tomovebase = new List<View>();
                tomovetarget = new List<View>();

                bool mo = false;

                if (Data.ggd.dealtowaste == 0)
                {
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {

                        if (coloda.Count == 0)
                            break;

                        if (Data.ggd.tocoloda[i] > deck[i].Count && deck[i].Count == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                        {
                            Card c = coloda[0];
                            coloda.Remove(c, false);
                            c.Back = false;
                            c.Hidden = false;
                            if (Card.SAnimation)
                            {
                                c.Hidden = true;
                                tomove.Add(c);
                                tomovebase.Add(coloda.bsw);
                                tomovetarget.Add(deck[i].bsw);
                                mo = true;
                            }

                            deck[i].Add(c);
                        }
                    }

                    if (Card.SAnimation & mo)
                    {
                        dm(BoardState.DealNext);
                    }
                }
                else
                {
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {

                        if (coloda.Count == 0 && coloda3.Count == 0)
                            break;

                        if (Data.ggd.tocoloda[i] > deck[i].Count && deck[i].Count == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                        {
                            Card c;
                            View v;
                            if (coloda3.Count > 0)
                            {
                                c = coloda3[0];
                                v = coloda3.sw;
                                coloda3Remove(c);
                            }
                            else
                            {
                                c = coloda[0];
                                v = coloda.bsw;
                                coloda.Remove(c, false);
                            }

                            c.Back = false;
                            c.Hidden = false;
                            if (Card.SAnimation)
                            {
                                c.Hidden = true;
                                tomove.Add(c);
                                tomovebase.Add(v);
                                tomovetarget.Add(deck[i].bsw);
                                mo = true;
                            }

                            deck[i].Add(c);
                        }
                    }

                    if (Card.SAnimation & mo)
                        dm(BoardState.DealNext);
                }
            }

        }

        public override void DealNext()
        {
            if (tomove != null)
                if (tomove.Count > 0)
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
                    return;
                }
                else
                    chk();

            Data.stop = 0;
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }


        bool chkend()
        {
            if (coloda3.Count > 0)
                return false;
            if (coloda.Count > 0)
                return false;

            for (int i = 0; i < Data.ggd.ca; i++)
                if (deck[i].Count > 0)
                    return false;

            return true;

        }


        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;

            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }

            int i;
            if (coloda3.Contains(c))
            {
                coloda3.Select05(c);

                for (i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();

                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();

                return true;
            }
            else if (TargetFromCard(c) != null)
            {

                for (i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();

                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();

                coloda3.DeselectAll();

                return false;

            }
            else if (DeckFromCard(c) != null)
            {
                for (i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();

                for (i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();

                coloda3.DeselectAll();

                c.Select05();
                return true;

            }
            else
                return false;
        }

        void Deselect()
        {
            int i = 0;

            for (i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();

            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();

            coloda3.DeselectAll();
        }

        void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);

            if (coloda3.Count == 0 && list.Count > 0)
            {
                for (int i = Data.ggd.draw; (list.Count > 0 && i > 0); i--)
                {
                    Card x = list[list.Count - 1];
                    list.Remove(x);
                    coloda3.Insert(x, 0);
                }
            }

        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != (int)BoardState.Play)
                return false;

            Data.ToStream(stream);
            int i;
            for (i = 0; i < Data.ggd.ca && i < deck.Count(); i++)
                deck[i].SaveToStream(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, stream);

            for (i = 0; i < Data.ggd.ct && i < target.Count(); i++)
                target[i].SaveToStream(new byte[] { 0xD4, 0xD4, 0xD4, (byte)i }, stream);

            coloda.SaveToStream(new byte[] { 0xD5, 0xD5, 0xD5, 1 }, stream);
            coloda3.SaveToStream(new byte[] { 0xD6, 0xD6, 0xD6, 1 }, stream);
            list.SaveToStream(new byte[] { 0xD7, 0xD7, 0xD7, 1 }, stream);
            if (!isundo)
                undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;

            allow = false;

            if (!Data.FromBytes(array))
                return false;

            if (!isundo)
                undo.Load();
            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);

            makecolumns();

            setbaseimages();

            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].clear(false);
                deck[i].FromBytes(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, array);
                deck[i].State();
            }

            for (i = 0; i < target.Length; i++)
            {
                target[i].clear(false);
                target[i].FromBytes(new byte[] { 0xD4, 0xD4, 0xD4, (byte)i }, array);
                target[i].State();
            }

            coloda.clear(false);
            coloda.FromBytes(new byte[] { 0xD5, 0xD5, 0xD5, 1 }, array);
            coloda.State();

            coloda3.clear(false);
            coloda3.FromBytes(new byte[] { 0xD6, 0xD6, 0xD6, 1 }, array);

            list.clear(false);
            list.FromBytes(new byte[] { 0xD7, 0xD7, 0xD7, 1 }, array);

            infoupdate();
            resize();

            StartTimer();

            Data.stop = 0;


            return true;
        }

        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].State();

            for (int i = 0; i < target.Length; i++)
                target[i].State();


        }



        public WindMill(RelativeLayout cnv):base(cnv)
        {
            main = new GridLayout(Card._Activity);
            canva.AddView(main);
        }

    }
}
