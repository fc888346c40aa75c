using System.IO;
using System.Linq;

namespace fenmevan
{
    using mUtils;

    public class DominoBoard : CGameEngine
    {
        public RowLayout main;
        DominoDeck2[] deck;
        bool allow;
        int panelWidth, panelHeight;
        int dy;
        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void Dispose()
        {
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.time % 10 == 0 && Data.s4et - 2 >= 0)
            {
                Data.s4et -= 2;
            }
            infoupdate();
        }
        void Score(int s)
        {
            Data.s4et += s;
            if(Data.s4et<0)
            {
                Data.s4et = 0;
            }
            infoupdate();
        }
        void makecolumns()
        {
            main.RemoveAllViews();
            if (deck != null)
            {
                for (int i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
                }
            }
            deck = new DominoDeck2[Data.ggd.ca];

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DominoDeck2();

                deck[i].Multiselect = true;
                deck[i].sort = DominoComparisonType.Suit;
                deck[i].Active = true;
                deck[i].BackActive = true;
                deck[i].DropZone = true;
                if (Data.ggd.PyramidSpace != null)
                {
                    deck[i].NoBuild = Data.ggd.PyramidSpace[i];
                }
                else
                {
                    deck[i].NoBuild = 0;
                }

                main.AddView(deck[i].sw);
                deck[i].Disabled = (!(Data.ggd.all[i] > 0));
                deck[i].Storage = Data.ggd.all[i];

                deck[i].cHandler += tableau_cHandler;
            }
            allow = true;
            resize();
        }
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0; 
            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");

            Data.setggd();
            makecolumns();

            var c = new DColGen();
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = !(Data.ggd.allopen == 1);
            c.Generate(regenerate);
            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(DColGen c)
        {
            Domino domino = null;
            int cards = 1;
            int j;

            int[] d2 = (int[])Data.ggd.deal.Clone();
            while (cards > 0)
            {
                cards = 0;

                for (j = 0; j < Data.ggd.ca; j++)
                {
                    if (c.Count <= 0)
                        break;

                    int dcount = deck[j].Count;
                    if (d2[j] <= dcount)
                        continue;
                    var card = c.Get();

                    if (Data.ggd.allopen > 0)
                    {
                        card.Back = false;
                    }
                    else if (Data.ggd.open[j] >= 0)
                    {
                        int op = Data.ggd.deal[j] - Data.ggd.open[j];
                        card.Back = (dcount < op);
                    }
                    else if (Data.ggd.open[j] == -1)
                    {
                        card.Back = (dcount % 2 == 0) ? false : true;
                    }
                    else if (Data.ggd.open[j] == -2)
                    {
                        card.Back = (dcount % 2 == 0);
                    }

                    deck[j].Add(card);

                    cards++;
                }
            }
            if (Data.ggd.allcards == 1)
            {
                while (c.Count > 0)
                {

                    for (j = 0; j < Data.ggd.ca; j++)
                    {
                        if (c.Count <= 0)
                            break;
                        if (Data.ggd.all[j] <= 0)
                            continue;
                        if (Data.ggd.deal[j] <= 0)
                            continue;
                        domino = c.Get();
                        domino.Back = false;
                        deck[j].Add(domino);
                    }

                }
            }
        }
        static DominoDeck2 DeckFromCard(Domino c)
        {
            if (c.pd != null && c.pd is DominoDeck2)
            {
                return c.pd as DominoDeck2;
            }
            return null;
        }
        Domino Selected()
        {
            Domino res = null;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if ((res = deck[i].FirstSelected()) != null)
                {
                    return res;
                }
            }
            return res;
        }

        public override void DealNext()
        {
        }

        public override void DealGolf()
        {
        }
        public override void autofinishStart()
        {
        }
        bool chkend()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < deck[i].Count; j++)
                {
                    if (deck[i][j].Back)
                    {
                        return false;
                    }
                }
            }
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if ((deck[i].Count > 0) && (!IsChain(deck[i][0])))
                {
                    return false;
                }
            }
            if (Data.mode == Games.BUCCANEER)
            {
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    if (deck[i].Count != 4)
                    {
                        return false;
                    }
                    if (deck[i][0].BOTTOM != deck[i][0].TOP)
                    {
                        return false;
                    }
                    int n = deck[i][0].BOTTOM;
                    for (int j = 0; j < deck[i].Count; j++)
                    {
                        if (deck[i][j].BOTTOM != n && deck[i][j].TOP != n)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        DominoDeck2 SelectedDeck()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if (deck[i].FirstSelected() != null)
                {
                    return deck[i];
                }
            }
            return null;
        }
        static bool IsLastInDeck(Domino c)
        {
            var d2 = DeckFromCard(c);
            if (d2 == null)
            {
                return false;
            }
            if (c.posY + 1 == d2.Count)
            {
                return true;
            }

            return false;
        }
        public override bool ForMove(Domino c)
        {
            if (c.Back)
            {
                return false;
            }
            if (Data.ggd.NoGroupMoves > 0 && (!IsLastInDeck(c)))
            {
                return false;
            }
            if (!IsLastInDeck(c) && !IsChain(c))
            {
                return false;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }

            int i;
            var c2 = DeckFromCard(c);
            if (c2 == null)
                return false;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
            for (i = c.posY; i < c2.Count; i++)
            {
                c2[i].Select05();
            }
            return true;
        }
        void Deselect()
        {
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != BoardStates.idle)
            {
                return false;
            }
            Data.ToStream(stream);

            int i;
            byte[] b;
            for (i = 0; i < Data.ggd.ca && i < deck.Length; i++)
            {
                b = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                deck[i].SaveToStream(b, stream);
            }

            if (!isundo)
            {
                undo.Save();
            }

            return true;
        }
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
            {
                return false;
            }
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo)
                {
                    undo.Load();
                }
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] b = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                    deck[i].clear(false);
                    deck[i].FromBytes(b, array);
                }
                infoupdate();
                StartTimer();
                resize();
                Data.stop = 0;                
                return true;
            }
            return false;
        }

        public DominoBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.verticalSpacing = 0;
            main.horizontalSpacing = 0;
            canva.AddView(main);
            mUtils.Stat.Load();
        }
        private void desk_PointerPressed(object sender)
        {
            if (Data.stop == 1)
            {
                return;
            }

            if (sender is DominoDeck2)
            {
                DominoDeck2 e2;
                if ((e2 = sender as DominoDeck2) != null)
                {
                    if (e2.NoBuild > 0)
                    {
                        return;
                    }
                    if (e2.Count == 0)
                    {
                        DominoDeck2 d2;
                        if ((d2 = SelectedDeck()) != null)
                        {
                            Domino sel;
                            if ((sel = d2.FirstSelected()) != null)
                            {
                                if (Data.ggd.NoMovesToEmpty == 0)
                                {
                                    if (d2.NoBuild != 3)
                                    {
                                        if (CanMoveToEmpty(sel, e2))
                                        {
                                            if (CanMoveToTableau(e2, sel))
                                            {
                                                makeundo();
                                                d2.Select(sel);
                                                if (d2.Extract(e2))
                                                {
                                                    Score(5);
                                                }

                                                e2.DeselectAll();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            chk();
        }
        void makeundo()
        {
            MemoryStream m = new MemoryStream();
            SaveStateToStream(m, true);
            undo.Add(new UndoItem(m));
            dm(BoardState.Undo);
        }
        static bool IsNext(Domino one, Domino two)
        {
            if (Data.mode == Games.BUCCANEER)
            {
                if (one.BOTTOM == two.TOP)
                {
                    return true;
                }
                if (one.BOTTOM == two.BOTTOM)
                {
                    return true;
                }
                if (one.TOP == two.TOP)
                {
                    return true;
                }
                if (one.TOP == two.BOTTOM)
                {
                    return true;
                }
                return false;
            }
            if (one.BOTTOM == two.TOP)
            {
                return true;
            }
            return false;
        }
        static bool IsChain(Domino c)
        {
            DominoDeck2 d2;
            if ((d2 = c.pd as DominoDeck2) != null)
            {
                for (int i = c.posY; i < d2.Count; i++)
                {
                    if (d2[i].Back)
                    {
                        return false;
                    }
                    if (i + 1 < d2.Count && !IsNext(d2[i], d2[i + 1]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        static bool CanMoveToTableau(DominoDeck2 d2, Domino c = null)
        {
            if (d2.Storage > 0)
            {
                if (d2.Storage <= d2.Count)
                {
                    return false;
                }
                if (d2.Count == 0)
                {
                    return Data.ggd.NoMovesToEmpty == 0;
                }
                if (c != null)
                {
                    if (c.pd is DominoDeck2)
                    {
                        DominoDeck2 c2 = c.pd as DominoDeck2;
                        if (d2.Storage < d2.Count + c2.Count - c.posY)
                        {
                            return false;
                        }
                        return IsNext(d2[d2.Count - 1], c);
                    }
                }
            }
            return true;
        }
        static bool CanMoveToEmpty(Domino c, DominoDeck2 deck)
        {
            if (Data.ggd.NoMovesToEmpty > 0)
            {
                return false;
            }
            if (Data.mode == Games.BUCCANEER && c.BOTTOM != c.TOP)
            {
                return false;
            }
            return true;
        }
        static bool CanSelect(Domino c)
        {
            if (Data.ggd.NoGroupMoves == 0 && IsChain(c))
            {
                return true;
            }
            if (!IsLastInDeck(c))
            {
                return false;
            }
            if (c.Back)
            {
                return false;
            }
            return true;
        }
        static bool CanRotate(Domino c)
        {
            if (Data.ggd.rotate == 0)
            {
                return false;
            }
            if (!IsLastInDeck(c))
            {
                return false;
            }
            return true;
        }
        void tableau_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop == 1)
            {
                return;
            }
            DominosArgs dominosArgs = e;
            switch (dominosArgs.Action)
            {
                case DominoAction.DTap:
                    Deselect();
                    if (CanRotate(e.Card))
                    {
                        e.Card.TopBottom();
                    }
                    break;
                case DominoAction.None:
                    desk_PointerPressed(sender);
                    break;
                case DominoAction.Drop:
                    if (e.obj != null && e.obj is DominoDeck2)
                    {
                        DominoDeck2 to = e.obj as DominoDeck2;
                        DominoDeck2 from = e.Card.pd as DominoDeck2;
                        if (!to.Equals(from))
                        {
                            if (CanMoveToTableau(to, e.Card))
                            {
                                Domino beforecard = null;
                                if (to.Count > 0)
                                {
                                    beforecard = to[to.Count - 1];
                                }
                                makeundo();
                                from.Select(e.Card);
                                if (from.Extract(to, beforecard))
                                {
                                    Score(5);
                                }
                            }
                        }
                    }
                    Deselect();
                    break;
                case DominoAction.Tap:
                    Domino selected;
                    if ((selected = Selected()) != null && !e.Card.Equals(selected))
                    {
                        DominoDeck2 to2 = e.Card.pd as DominoDeck2;
                        DominoDeck2 from2 = selected.pd as DominoDeck2;
                        if (!to2.Equals(from2))
                        {
                            if (CanMoveToTableau(to2, selected))
                            {
                                Domino beforecard2 = null;
                                if (to2.Count > 0)
                                {
                                    beforecard2 = to2[to2.Count - 1];
                                }
                                makeundo();
                                from2.Select(selected);
                                if (from2.Extract(to2, beforecard2))
                                {
                                    Score(5);
                                }
                            }
                        }
                    }
                    else if (e.Card.IsSelected)
                    {
                        Deselect();
                    }
                    else if (CanSelect(e.Card))
                    {
                        e.Card.Select();
                    }
                    break;
            }
            chk();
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
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
            {
                resize();
            }
        }
        public void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0 || !allow)
            {
                return;
            }
            if (Data.ggd.ca == 0)
            {
                return;
            }
            int deckx = w / Data.ggd.ca;
            Dominos._cw = (int)(deckx * 0.9);
            while (Dominos._cw > Data.MaxCardWidthW)
            {
                Dominos._cw--;
            }

            Dominos._ch = Domino.hw(Dominos._cw);

            dy = h - 0;
            main.SetWH(w, dy - 1 >= 0 ? dy - 1 : 0);
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(deckx, dy);
            }
        }
        public override bool IsTarget(Domino c, Domino d)
        {
            return false;
        }
        public override bool IsTarget(Domino c, Dominos d)
        {
            if (d.Disabled)
            {
                return false;
            }
            if (d.NoBuild > 0)
            {
                return false;
            }
            if (d.Count == 0)
            {
                if (CanMoveToEmpty(c, d as DominoDeck2))
                {
                    return true;
                }
            }
            else if (CanMoveToTableau(d as DominoDeck2, c))
            {
                return true;
            }
            return false;
        }
        public override void Update()
        {
            resize();
        }
    }
}
