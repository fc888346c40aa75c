using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;

namespace fenmevan
{
    public class Hexoklond : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2;
        public hexmap hm;
        private Deck[] target; // Tableau targets
        private Deck coloda = null; // Stock


        private Cards work = null; // All cards

        private Boolean allow = false;

        private int _from = 0; // Where the targets begin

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

            if (Data.score == 1) // if standard scoring with initial cards in score pile
            {
                if (Data.time % 10 == 0) // Penalty for time but does not hit below zero
                {
                    if (Data.s4et - 2 >= 0)
                    {
                        Data.s4et -= 2;
                    }
                }
            }


            infoupdate();
        }

        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                Data.s4et += Data.bonus;
                Data.bonus += 5;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
                return;
            }

            if (Data.score == 2 || Data.score == 3)
            {
                if (s == 10)
                {
                    Data.s4et += 5;
                    infoupdate();
                }

                return;
            }


        }

        public override void Update()
        {
            if (work != null) work.Update();

            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
                {
                    target[i].Update();
                }
            }

            if (coloda != null && coloda != null)
            {
                coloda.Update();
            }

        }


        private List<int> numdecks;
        private List<Card> m_cards;
        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();

            if (hm != null)
            {
                hm.ClearContent();
                hm.Tap -= Hm_Tap;
            }

            if (work != null) work.Clear();

            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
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
                coloda.cHandler -= coloda_cHandler;
                coloda.clear();
            }

            work = new Cards();
            hm = new hexmap(Data.ggd.ca, Data.ggd.basecard, Color.White, Color.Transparent);
            hm.Tap += Hm_Tap;



            // First part of target array devoted to aces and kings (or preset suitable range)
            target = new Deck[Data.ggd.ct + Data.ggd.NumSuits * (Data.ggd.numdeck + 1)];
            _from = target.Length - Data.ggd.ct;
            coloda = new Deck();
            coloda.IsStack = true;

            hm.SetBackgroundColor(Color.Transparent);
            main.AddView(hm);
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                if (Data.ggd.targetorcell != null) target[i].FreeCell = Data.ggd.targetorcell[i];
                else target[i].FreeCell = 0;
                if (i < _from)
                {
                    // First {From} targets are aces/kings
                    target[i].Build = Data.ggd.TargetBuild[0];
                    target[i].TargetBase = Data.ggd.TargetBase[0];
                    target[i].SEQ = Data.ggd.targetsequence[0];
                    target[i].Type = DeckType.Foundation;
                }
                main2.AddView(target[i].bsw);

                target[i].cHandler += target_cHandler;
            }

            coloda.Back = true;
            coloda.Active = true;
            coloda.Multiselect = true;
            coloda.cHandler += coloda_cHandler;

            main2.AddView(coloda.bsw);

            // We now allow resizing based on draw callback
            allow = true;
        }

        private void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(Boolean regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1) Data.s4et = 0;
            else if (Data.score == 2) Data.s4et = -52;
            else if (Data.score == 3) Data.s4et = -52 + mUtils.Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Data.redeal2 = Data.ggd.redeal;
            undo.Clear();
            dm(BoardState.Undo);

            StopTimer();

            if (!regenerate) mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.setggd();

            makecolumns();
            setbaseimages();

            CColGen ColGen = new CColGen();
            ColGen.suits = Data.ggd.suits;
            ColGen.Decs = Data.ggd.numdeck + 1;
            ColGen.Back = !(Data.ggd.allopen == 1); // Don't generate Back cards
            if (Data.ggd.cards != null) ColGen.ranges = Data.ggd.cards;

            ColGen.Generate(regenerate);

            deal(ColGen);

            coloda.State();


            PanelState();

            resize();

            infoupdate();

            dm(BoardState.UnProgress);
        }

        private void deal(CColGen c)
        {
            Card n = null;
            int i = 0;

            for (int a = 0; a < Data.ggd.ca; a++)
            {
                for (int b = 0; b < Data.ggd.basecard; b++)
                {
                    int bx = Data.ggd.draw;
                    int nom = Data.ggd.draw;

                    n = new Card(bx, nom);
                    n.row = a;
                    n.col = b;
                    n.posY = i;
                    n.EmptySuit = false;
                    n.active = true;
                    n.stateupdated += Hexoklond_stateupdated;
                    n.IsDropZone = true;
                    if (Data.ggd.NoBuild != null && Data.ggd.NoBuild.Contains(i)) n.Disabled = true;
                    work.Add(n);
                    hm.SetContent(i, n);
                    i++;
                }
            }

            int to_inject = Data.ggd.deal.Length >= 6 ? c.r.Next(Data.ggd.deal[4], Data.ggd.deal[5] + 1) : 1;

            int to_inject_suit = Data.ggd.deal.Length >= 7 ? Data.ggd.deal[6] > 0 ? 3 : -1 : -1;
            while (to_inject > 0)
            {
                int p = c.r.Next(0, hm.GetCellsNum());
                if (hm.Get(p).content.Range == Data.ggd.draw && !hm.Get(p).content.Disabled)
                {
                    n = to_inject_suit >= 0 ? c.GetSuit(to_inject_suit--) : c.Get();
                    hm.SetCard(p, n.Suit, n.Range);
                    to_inject--;
                }
            }
            while ((n = c.Get()) != null)
            {
                n.Back = true;
                coloda.Add(n);
            }
        }

        // Get the target deck for a card (null if not part of a deck)
        private static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
            {
                Deck d = c.pd as Deck;
                if (!d.IsStack) return d;
            }
            return null;
        }





        public override void DealNext()
        {
            if (numdecks != null && numdecks.Count > 0)
            {
                int deckindex = numdecks[0];
                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_td = target[deckindex];

                Data.stop = 1;

                fakecardmove(
                    (coloda.view).getRelativeLeft(canva), (coloda.view).getRelativeTop(canva),
                    (T_td.view).getRelativeLeft(canva), (T_td.view).getRelativeTop(canva),
                    200,
                    T_sr);

                numdecks.RemoveAt(0);
                m_cards.RemoveAt(0);
                Card._Handler.PostDelayed(() => { T_sr.Hidden = false; fakecardremove(); dm(BoardState.DealNext); }, 350);
            }
            else
            {
                Data.stop = 0;
            }
        }

        Card T_sr;
        Card T_cd;
        Deck T_sd2, T_td;

        public override void DealGolf()
        {
            Data.stop = 1;
            fakecardmove(
                        (T_td.view).getRelativeLeft(canva), (T_td.view).getRelativeTop(canva),
                        (T_cd).getRelativeLeft(canva), (T_cd).getRelativeTop(canva),
                        200,
                        T_sr);

            Card._Handler.PostDelayed(() => { T_cd.Hidden = false; fakecardremove(); Data.stop = 0; chk(); }, 350);
        }

        public override void autofinishStart()
        {


        }


        private Boolean chkend()
        {
            if (coloda.Count > 0) return false;
            for (int i = _from; i < target.Length; i++)
            {
                if (target[i].Count > 0) return false;
            }
            for (int i = 0; i < work.Count; i++)
            {
                if (!work[i].Disabled && !work[i].EmptySuit && work[i].Range != Data.ggd.draw) return false;
            }

            return true;
        }


        // Return a deck that has selected elements, or if none, null
        private Deck SelectedTarget()
        {
            for (int i = _from; i < target.Length; i++)
            {
                if (target[i].FirstSelected() != null) return target[i];
            }
            return null;
        }

        // Tell us if OK to move a card to foundation
        public override Boolean ForMove(Card c)
        {
            if (c.Back) return false;

            if (Data.time == 0)
            {
                StartTimer();
            }

            if (TargetFromCard(c) != null) return true;
            return false;
        }

        private void Deselect()
        {
            int i = 0;
            for (i = 0; i < target.Length; i++)
            {
                target[i].DeselectAll();
            }

        }

        public override Boolean SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            ;
            Data.ToStream(stream);
            int i;

            Byte[] buffer2;
            buffer2 = new byte[4] { 211, 211, 211, 0 };
            work.SaveToStream(buffer2, stream);

            for (i = 0; i < target.Length; i++)
            {
                buffer2 = new byte[4] { 212, 212, 212, (Byte)i };
                target[i].SaveToStream(buffer2, stream);
            }

            buffer2 = new byte[4] { 213, 213, 213, 1 };
            coloda.SaveToStream(buffer2, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override Boolean LoadState(Byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                setbaseimages();
                int i;
                int j;
                int w;


                Byte[] buffer2 = new byte[4] { 211, 211, 211, 0 };

                work.FromBytes(buffer2, array);
                j = 0;
                if (work.Count == Data.ggd.ca * Data.ggd.basecard)
                {
                    for (w = 0; w < Data.ggd.ca; w++)
                    {
                        for (i = 0; i < Data.ggd.basecard; i++)
                        {
                            work[j].active = true;
                            work[j].row = w;
                            work[j].col = i;
                            work[j].posY = j;
                            work[j].stateupdated += Hexoklond_stateupdated;
                            work[j].IsDropZone = true;
                            hm.SetContent(j, work[j]);
                            j++;
                        }

                    }
                }

                for (i = 0; i < target.Length; i++)
                {
                    buffer2 = new byte[4] { 212, 212, 212, (Byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(buffer2, array);
                    target[i].State();
                }

                buffer2 = new byte[4] { 213, 213, 213, 1 };
                coloda.clear(false);
                coloda.FromBytes(buffer2, array);
                coloda.State();

                PanelState();

                resize();

                infoupdate();
                StartTimer();
                Data.stop = 0;
                return true;
            }

            return false;
        }

        private void hexaction(Card ce)
        {
            if (ce.Range == Data.ggd.draw || ce.EmptySuit)
            {
                if (!ce.Disabled)
                {
                    Deck t = SelectedTarget();
                    if (t == null)
                    {
                        if (target.Length == 1)
                        {
                            if (target[0].Count > 0) t = target[0];
                        }
                    }
                    if (t != null)
                    {
                        if (CanDrop(t[0], ce))
                        {
                            makeundo();
                            if (Card.SAnimation)
                            {
                                Card c = t[0];
                                T_sr = c;
                                T_cd = ce;
                                T_td = t;
                                T_cd.Hidden = true;
                                hm.SetCard(ce.posY, c.Suit, c.Range, false);
                                t.Remove(c, false);
                                c.Back = false;
                                c.Hidden = true;

                                dm(BoardState.DealGolf);
                            }
                            else
                            {
                                Card c = t[0];
                                hm.SetCard(ce.posY, c.Suit, c.Range, false);
                                t.Remove(c, false);

                                chk();
                            }
                        }
                    }

                    return;
                }
            }
            for (int i = 0; i < _from; i++)
            {
                if (CanPutToBase(ce, target[i]))
                {
                    makeundo();
                    // Make copy of card and place
                    Card x = new Card(ce);
                    hm.SetCard(ce.posY, Data.ggd.draw, Data.ggd.draw, false);
                    target[i].Insert(x, 0);
                    Score(10);
                    chk();
                    break;
                }
            }
        }




        private void Hexoklond_stateupdated(object sender, CardArgs e)
        {
            if (Data.stop == 1)
            {
                return;
            }
            if (e.Type == CardAction.Tap)
            {
                hexaction(sender as Card);
            }
        }

        private void Hm_Tap(hexmap sender, hexmap.hexcell inf)
        {
            if (Data.stop == 1)
            {
                return;
            }
            hexaction(inf.content);
        }

        private void setbaseimages(Boolean empty = false)
        {

            for (int i = 0; i < target.Length; i++)
            {
                target[i].State();
            }
        }





        public Hexoklond(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);

            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);

            Card.DisableMode = 1;

            canva.AddView(panel);

            PanelState();

            panel.Orientation = Orientation.Vertical;
            mUtils.Stat.Load();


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

        }



        private void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
            {
                return;
            }

            if (Data.time == 0)
            {
                StartTimer();
            }


            Data.bonus = 0;

            if (coloda.Count > 0)
            {
                makeundo();

                if (Data.ggd.anytoempty == 1)
                {

                    for (int i = 0; i < Data.ggd.ct; i++)
                    {
                        target[_from + i].clear();
                    }
                }

                if ((m_cards == null || numdecks == null))
                {
                    m_cards = new List<Card>();
                    numdecks = new List<int>();
                }
                else
                {
                    m_cards.Clear();
                    numdecks.Clear();
                }

                for (int i = 0; (i < Data.ggd.ct) && (coloda.Count > 0); i++)
                {
                    if (Card.SAnimation)
                    {
                        Card t = coloda[0];
                        coloda.Remove(t, false);
                        t.Back = false;
                        t.Hidden = true;
                        target[_from + i].Insert(t, 0);
                        m_cards.Add(t);
                        numdecks.Add(_from + i);
                    }
                    else
                    {
                        Card t = coloda[0];
                        coloda.Remove(t, false);
                        t.Back = false;
                        target[_from + i].Insert(t, 0);
                    }


                }
                if (Card.SAnimation)
                {
                    dm(BoardState.DealNext);
                }
                return;
            }

            if (Data.redeal2 > 0)
            {
                Data.redeal2--;
                for (int c = _from; c < target.Length; c++)
                {
                    target[c].SelectAll();
                    target[c].Extract(coloda, -1);
                }
                return;
            }
            else mUtils.mSound.PlayEffect("/Sound/Error.mp3");


        }


        // Save an undo position
        private void makeundo()
        {
            MemoryStream m = new MemoryStream();
            SaveStateToStream(m, true);
            undo.Add(new UndoItem(m));
            dm(BoardState.Undo);
        }


        // This gets all neighbors - no disabled items
        Cards GetNeighbors(Card to)
        {
            Cards c = new Cards();
            List<hexmap.hexcell> n = hm.Neighbors(to.posY);
            for (int i = 0; i < n.Count; i++)
            {
                if (!n[i].content.Disabled) c.Add(n[i].content);
            }

            return c;
        }



        // Tell us if OK to move card to this position (use board position and card number) 
        // We have card being moved as argument c and node to be moved onto as this
        private Boolean CanDrop(Card card, Card to)
        {
            int r = to.row;
            int p = to.col;
            if (to.Disabled) return false;  // No card so no dropping on
            if (to.Range != Data.ggd.draw && !to.EmptySuit) return false;   // Occupied by card
            if (to.EmptySuit)
            {
                if (card.Range != to.Range) return false; // Wrong card for position
            }
            Cards neighbors = GetNeighbors(to);
            if (neighbors.Count == 0) return false;


            if (Data.ggd.deal.Length == 7 && Data.ggd.deal[6] == 1) // Same suit parameter
            {
                Cards sb = neighbors.AllBySuiteEx(card.Suit, Data.ggd.draw);
                if (sb.Count == 0) return false;
                if (sb.FirstByRange(Data.NextRange(card.Range, 1)) == null && sb.FirstByRange(Data.NextRange(card.Range, -1)) == null) return false;
            }
            else if (neighbors.FirstByRange(Data.NextRange(card.Range, 1)) == null && neighbors.FirstByRange(Data.NextRange(card.Range, -1)) == null) return false;

            return true;
        }

        // Get target for drop of card (only adjacent to anything)


        public Card Target(Point p, Card e)
        {
            hexmap.hexcell hp = hm.FromPoint(p.X, p.Y);
            if (hp != null)
            {
                if (CanDrop(e, hp.content)) return hp.content;
            }
            return null;
        }


        // Static test to tell us if card p would fit the base in target position targ
        public bool CanPutToBase(Card p, Deck targ)
        {
            if (targ.Count > 0)
            {
                if (p.pd == null) p.pd = work;    // Default for checks
                return Data.IsNext(p, targ[0], true, false) && Data.IsTargetColor(targ[0], p, false);
            }
            else
            {
                if (targ.TargetBase == p.Range) return true;
            }
            return false;
        }




        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
            {
                return;
            }
            switch (e.Action)
            {
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    {

                        if (e.obj2 is Card to)
                        {
                            if (CanDrop(e.Card, to)) // Can we drop it?
                            {
                                Deck d = sender as Deck;
                                makeundo();
                                hm.SetCard(to.posY, e.Card.Suit, e.Card.Range, false);
                                d.Remove(e.Card, false);
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.DTap:
                    Deselect();
                    break;

                case CardAction.Tap:
                    {
                        Deck currentdeck = TargetFromCard(e.Card);
                        if (currentdeck != null)
                        {
                            int pos = target.ToList<Deck>().IndexOf(currentdeck);
                            if (pos >= _from)
                            {
                                if (e.Card.IsSelected)
                                {
                                    e.Card.Deselect();
                                    break;
                                }
                                Deselect();
                                e.Card.Select();

                            }
                        }
                    }
                    break;

            }

            chk();
        }


        // Check for end of game to resolve to win or not win
        private void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }

        }







        // w and h are sent on each layout change and set the size of elements we draw, then the layouts are redone
        int panelWidth = 0;
        int panelHeight = 0;
        int dy = 0;   // used for the top element

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (work != null) resize();
        }


        // This resets the layout of the columns based on the current sense of screen size
        private void resize()
        {

            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0) return;
            if (!allow || target == null) return;

            int n = Data.ggd.ca + 1;
            int nx = Data.ggd.basecard;
            int old = (int)(w / nx * 0.8);
            int hold = Card.shfromw(old);

            int wc = 0;
            int hc = 0;
            int oydraw = 0;
            int autodropbtncardwidth = 0;
            while (hold * (n + 1) >= h) hold--;
            old = Card.swfromh(hold);
            while ((old + 2) * (target.Length + 1) >= w) old--;
            hold = Card.shfromw(old);

            Cards._cw = old;
            Cards._ch = hold;

            int hhh = hold;

            int oll = old;
            dy = h - hhh;
            int yoff2 = dy;
            wc = w;
            hc = yoff2 - 1 >= 0 ? yoff2 - 1 : 0;
            autodropbtncardwidth = w;
            oydraw = hhh;

            // Layout the elements


            mUtils.ViewGroupExtensions.SetWH(panel, panelWidth, panelHeight);
            mUtils.ViewGroupExtensions.SetWH(main, wc, hc);
            mUtils.ViewGroupExtensions.SetWH(main2, autodropbtncardwidth, oydraw);

            mUtils.ViewGroupExtensions.SetXY(hm, 0, 0);
            mUtils.ViewGroupExtensions.SetWH(hm, w, hc);

            hm.ReDraw(w, hc);

            // Card sizes
            ChkCardSize();




            // Now do the target blocks

            for (int i = 0; i < target.Length; i++)
            {
                target[i].Size(oll, hold);
            }
            coloda.Size(oll, hold);

        }



    }
}
