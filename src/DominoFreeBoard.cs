namespace fenmevan
{
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using mUtils;
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public class DominoFreeBoard : CGameEngine
    {
        public RowLayout main;
        private DominoDeck2[] deck;
        private bool allow;
        private int dy;
        private int panelWidth;
        private int panelHeight;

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
            if (((Data.time % 10) == 0) && (Data.s4et - 2 >= 0))
            {
                Data.s4et -= 2;
            }
            infoupdate();
        }

        private void Score(int s)
        {
            Data.s4et += s;
            if (Data.s4et < 0)
            {
                Data.s4et = 0;
            }
            infoupdate();
        }

        private void makecolumns()
        {
            main.RemoveAllViews();
            int index = 0;
            if (deck != null)
            {
                while (index < deck.Count<DominoDeck2>())
                {
                    if (deck[index] != null)
                    {
                        deck[index].cHandler -= new Dominos.DominoHandler(this.tableau_cHandler);
                        deck[index].clear(true);
                    }
                    index++;
                }
            }
            this.deck = new DominoDeck2[Data.ggd.ca];
            for (index = 0; index < Data.ggd.ca; index++)
            {
                this.deck[index] = new DominoDeck2();
                this.deck[index].Multiselect = true;
                this.deck[index].sort = DominoComparisonType.Suit;
                this.deck[index].Active = true;
                this.deck[index].BackActive = true;
                this.deck[index].DropZone = true;
                if (Data.ggd.PyramidSpace != null)
                {
                    this.deck[index].NoBuild = Data.ggd.PyramidSpace[index];
                }
                else
                {
                    this.deck[index].NoBuild = 0;
                }
                this.main.AddView(this.deck[index].sw);
                this.deck[index].Disabled = Data.ggd.all[index] == 0;
                this.deck[index].Storage = Data.ggd.all[index];
                this.deck[index].cHandler += new Dominos.DominoHandler(this.tableau_cHandler);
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
            {
                mSound.PlayEffect("/DSound/Shuffle.mp3");
            }
            Data.setggd();
            makecolumns();
            DColGen c = new DColGen();
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = Data.ggd.allopen != 1;
            c.type = 1;
            c.Generate(regenerate);
            for (int i = 0; i < 7; i++)
            {
                Domino domino = c.Get(i, 0);
                domino.Back = false;
                deck[i].Add(domino);
            }
            deal(c);
            Accent();
            Data.redeal2 = Data.ggd.redeal;
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        private void deal(DColGen c)
        {
            var dealt = 1;
            var limits = Data.ggd.deal.Clone() as int[];
            while (dealt > 0)
            {
                dealt = 0;
                var column = 0;
                while (column < Data.ggd.ca)
                {
                    if (c.Count <= 0) break;
                    var have = deck[column].Count;
                    if (limits[column] > have)
                    {
                        Domino domino = c.Get();
                        if (Data.ggd.allopen > 0)
                        {
                            domino.Back = false;
                        }
                        else if (Data.ggd.open[column] >= 0)
                        {
                            int closed = Data.ggd.deal[column] - Data.ggd.open[column];
                            domino.Back = have < closed;
                        }
                        else if (Data.ggd.open[column] == -1)
                        {
                            domino.Back = have % 2 != 0;
                        }
                        else if (Data.ggd.open[column] == -2)
                        {
                            domino.Back = have % 2 == 0;
                        }
                        deck[column].Add(domino);
                        dealt++;
                    }
                    column++;
                }

            }
            if (Data.ggd.allcards == 1)
            {
                while (c.Count > 0)
                {
                    int index = 0;
                    while ((index < Data.ggd.ca) && (c.Count > 0))
                    {
                        if ((Data.ggd.all[index] > 0) && (Data.ggd.deal[index] > 0))
                        {
                            Domino domino2 = c.Get();
                            domino2.Back = false;
                            deck[index].Add(domino2);
                        }
                        index++;
                    }
                }
            }
        }

        private static DominoDeck2 DeckFromCard(Domino c)
        {
            if ((c.pd != null) && (c.pd as DominoDeck2 != null))
            {
                return (c.pd as DominoDeck2);
            }
            return null;
        }

        private void Accent()
        {
            if (this.deck != null)
            {
                for (int i = 0; i < this.deck.Length; i++)
                {
                    for (int j = 0; j < this.deck[i].Count; j++)
                    {
                        if (this.deck[i][j].BOTTOM == 0)
                        {
                            this.deck[i][j].Accented = true;
                        }
                    }
                }
            }
        }

        private Domino Selected()
        {
            for (int j = 0; j < Data.ggd.ca; j++)
            {
                Domino r = deck[j].FirstSelected();
                if (r != null)
                {
                    return r;
                }
            }
            return null;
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

        private bool chkend()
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
            for (int k = 0; k < Data.ggd.ca; k++)
            {
                if ((deck[k].Count > 0) && !IsChain(deck[k][0]))
                {
                    return false;
                }
            }
            return true;
        }

        private DominoDeck2 SelectedDeck()
        {
            for (int j = 0; j < Data.ggd.ca; j++)
            {
                if (deck[j].FirstSelected() != null)
                {
                    return deck[j];
                }
            }
            return null;
        }

        private static bool IsLastInDeck(Domino c)
        {
            DominoDeck2 r = DeckFromCard(c);
            if (r == null)
            {
                return false;
            }
            if (c.posY + 1 == r.Count)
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
            if (c.BOTTOM == 0)
            {
                return false;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (!CanSelect(c))
            {
                return false;
            }
            DominoDeck2 _deck = DeckFromCard(c);
            if (_deck == null)
            {
                return false;
            }
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
            for (int j = c.posY; j < _deck.Count; j++)
            {
                _deck[j].Select05();
            }
            return true;
        }

        private void Deselect()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            Data.ToStream(stream);
            int index = 0;
            while ((index < Data.ggd.ca) && (index < deck.Length))
            {
                var array = new byte[] { 0xd3, 0xd3, 0xd3, (byte)index };
                deck[index].SaveToStream(array, stream);
                index++;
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
            if (!Data.FromBytes(array))
            {
                return false;
            }
            if (!isundo)
            {
                undo.Load();
            }
            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);
            makecolumns();
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                var marker = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                deck[i].clear(false);
                deck[i].FromBytes(marker, array);
            }
            Accent();
            infoupdate();
            StartTimer();
            resize();
            Data.stop = 0;
            return true;
        }

        public DominoFreeBoard(RelativeLayout cnv)
            : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.verticalSpacing = 0;
            main.horizontalSpacing = 0;
            canva.AddView(main);
            Stat.Load();
        }

        private void desk_PointerPressed(object sender)
        {
            if (Data.stop == 1)
            {
                return;
            }
            if (sender is DominoDeck2)
            {
                DominoDeck2 d2 = (DominoDeck2)sender;
                if (d2.NoBuild > 0)
                {
                    return;
                }
                if (d2.Count == 0)
                {
                    DominoDeck2 d3 = SelectedDeck();
                    if (d3 != null)
                    {
                        Domino one = d3.FirstSelected();
                        if ((one != null) && (((Data.ggd.NoMovesToEmpty == 0) && (d3.NoBuild != 3)) &&
                            (CanMoveToEmpty(one, d2) && CanMoveToTableauBottom(d2, one))))
                        {
                            makeundo();
                            d3.Select(one);
                            if (d3.Extract(d2, null))
                            {
                                Score(5);
                            }
                            d2.DeselectAll();
                        }
                    }
                }
            }
            chk();
        }

        private void makeundo()
        {
            var stream = new MemoryStream();
            SaveStateToStream(stream, true);
            undo.Add(new UndoItem(stream));
            dm(BoardState.Undo);
        }

        private static bool IsNext(Domino one, Domino two)
        {
            if (Data.mode != Games.DOMINOFREE)
            {
                return false;
            }
            return (one.BOTTOM == (two.BOTTOM + 1));
        }

        private static bool IsNextTop(Domino one, Domino two)
        {
            if (Data.mode != Games.DOMINOFREE)
            {
                return false;
            }
            if (one.BOTTOM != two.BOTTOM - 1)
            {
                return false;
            }
            return one.TOP == two.TOP;
        }

        private static bool IsChain(Domino c)
        {
            DominoDeck2 d2 = c.pd as DominoDeck2;
            if (d2 != null)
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

        private static bool CanMoveToTableauTop(DominoDeck2 d2, Domino c = null)
        {
            if (d2 == null)
            {
                return false;
            }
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
                if ((c != null) && (c.pd as DominoDeck2) != null)
                {
                    DominoDeck2 _from = c.pd as DominoDeck2;
                    if (d2.Storage < ((d2.Count + _from.Count) - c.posY))
                    {
                        return false;
                    }
                    return IsNextTop(d2[0], c);
                }
            }
            return true;
        }

        private static bool CanMoveToTableauBottom(DominoDeck2 d2, Domino c = null)
        {
            if (d2 == null)
            {
                return false;
            }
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
                if ((c != null) && (c.pd as DominoDeck2) != null)
                {
                    DominoDeck2 _from = c.pd as DominoDeck2;
                    if (d2.Storage < ((d2.Count + _from.Count) - c.posY))
                    {
                        return false;
                    }
                    Domino domino = d2[d2.Count - 1];
                    if ((Data.mode == Games.DOMINOFREE) && (domino.BOTTOM == 0))
                    {
                        return true;
                    }
                    return IsNext(domino, c);
                }
            }
            return true;
        }

        private static bool CanMoveToEmpty(Domino c, DominoDeck2 deck)
        {
            if (deck == null)
            {
                return false;
            }
            if (Data.ggd.NoMovesToEmpty > 0)
            {
                return false;
            }
            if ((Data.mode == Games.BUCCANEER) && (c.BOTTOM != c.TOP))
            {
                return false;
            }
            return true;
        }

        private static bool CanSelect(Domino c)
        {
            if (c.BOTTOM == 0)
            {
                return false;
            }
            if ((Data.ggd.NoGroupMoves == 0) && IsChain(c))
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

        private static bool CanRotate(Domino c)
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

        private void tableau_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop == 1)
            {
                return;
            }
            DominoAction action = e.Action;
            switch (action)
            {
                case DominoAction.Tap:
                    {
                        Domino r = Selected();
                        if ((r != null) && !((Java.Lang.Object)e.Card).Equals(r))
                        {
                            DominoDeck2 t = e.Card.pd as DominoDeck2;
                            DominoDeck2 u = r.pd as DominoDeck2;
                            if (CanMoveToTableauTop(t, r))
                            {
                                makeundo();
                                u.Select(r);
                                u.Extract(t, null);
                                Score(10);
                            }
                            else if (!t.Equals(u) && CanMoveToTableauBottom(t, r))
                            {
                                Domino last = null;
                                if (t.Count > 0)
                                {
                                    last = t[t.Count - 1];
                                }
                                makeundo();
                                u.Select(r);
                                u.Extract(t, last);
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
                case DominoAction.DTap:
                    Deselect();
                    if (CanRotate(e.Card))
                    {
                        e.Card.TopBottom();
                    }
                    break;

                case DominoAction.Drop:
                    {
                        object target = e.obj;
                        if ((target != null) && (target is DominoDeck2))
                        {
                            DominoDeck2 d4 = target as DominoDeck2;
                            DominoDeck2 d5 = e.Card.pd as DominoDeck2;
                            if (CanMoveToTableauTop(d4, e.Card))
                            {
                                makeundo();
                                d5.Select(e.Card);
                                d5.Extract(d4, null);
                                Score(10);
                            }
                            else if (!d4.Equals(d5) && CanMoveToTableauBottom(d4, e.Card))
                            {
                                Domino last = null;
                                if (d4.Count > 0)
                                {
                                    last = d4[d4.Count - 1];
                                }
                                makeundo();
                                d5.Select(e.Card);
                                d5.Extract(d4, last);
                            }
                        }
                        Deselect();
                        break;
                    }
                case DominoAction.None:
                    desk_PointerPressed(sender);
                    break;
            }
            chk();
        }

        private void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        private void size(int w, int h)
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
            int _width = panelWidth;
            int _height = panelHeight;
            if (((_width == 0) || (_height == 0)) || !allow)
            {
                return;
            }
            if (Data.ggd.ca == 0)
            {
                return;
            }
            int cw = _width / Data.ggd.ca;
            Dominos._cw = (int)(cw * 0.9);
            while (Dominos._cw > Data.MaxCardWidthW)
            {
                Dominos._cw--;
            }
            int th = _width;
            Dominos._ch = Domino.hw(Dominos._cw);
            int offset = 0;
            this.dy = _height - offset;
            main.SetWH(th, this.dy - 1 >= 0 ? (this.dy - 1) : 0);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(cw, this.dy);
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
            else
            {
                if (CanMoveToTableauTop(d as DominoDeck2, c))
                {
                    return true;
                }
                if (!d.Contains(c) && CanMoveToTableauBottom(d as DominoDeck2, c))
                {
                    return true;
                }
            }
            return false;
        }

        public override void Update()
        {
            resize();
        }
    }
}
