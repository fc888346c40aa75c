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

    public class DominoGolf : CGameEngine
    {
        public RowLayout main;
        private DominoDeck2[] deck;
        private bool allow;
        private int dy;
        private int panelWidth;
        private int panelHeight;

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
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

        public override void Update()
        {
            if (deck != null)
            {
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    deck[i].Update();
                }
            }
            resize();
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
                if (Data.ggd.PyramidSpace != null)
                {
                    this.deck[index].NoBuild = Data.ggd.PyramidSpace[index];
                }
                else
                {
                    this.deck[index].NoBuild = 0;
                }
                this.main.AddView(this.deck[index].sw);
                this.deck[index].Active = true;
                this.deck[index].Disabled = Data.ggd.all[index] == 0;
                this.deck[index].Storage = Data.ggd.all[index];
                this.deck[index].cHandler += new Dominos.DominoHandler(this.tableau_cHandler);
            }
            allow = true;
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
            c.Generate(regenerate);
            deal(c);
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
                if ((i != Data.ggd.ct) && (deck[i].Count > 0))
                {
                    return false;
                }
            }
            return true;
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
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            Data.ToStream(stream);
            int index = 0;
            while (((index < Data.ggd.ca) && (index < deck.Count<DominoDeck2>())))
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
            for (int j = 0; j < deck[Data.ggd.ct].Count; j++)
            {
                deck[Data.ggd.ct][j].Accented = true;
            }
            infoupdate();
            StartTimer();
            resize();
            Data.stop = 0;
            return true;
        }

        public DominoGolf(RelativeLayout cnv)
            : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.horizontalSpacing = 0;

            canva.AddView(main);
            Stat.Load();

        }

        private static bool IsNext(Domino one, Domino two)
        {
            return (one.BOTTOM == two.TOP);
        }

        private static bool CanRotate(Domino c)
        {
            if (Data.ggd.rotate == 0)
            {
                return false;
            }
            return true;
        }

        private void Deselect()
        {
            for (int i = 0; i < deck.Length; i++)
            {
                deck[i].DeselectAll();
            }
        }

        private void tableau_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop == 1)
            {
                return;
            }
            DominoAction action = e.Action;
            if (action != DominoAction.Tap)
            {
                if ((action != DominoAction.DTap) || !CanRotate(e.Card))
                {
                    return;
                }
                e.Card.TopBottom();
            }
            else if (IsLastInDeck(e.Card))
            {
                var upperHalf = e.point.Y < (e.Card.xHeight / 2);
                if (!(deck[Data.ggd.ct].Contains(e.Card)))
                {
                    DominoDeck2 d3 = DeckFromCard(e.Card);
                    if (deck[Data.ggd.ct].Count == 0)
                    {
                        mSound.PlayEffect("/DSound/Move.mp3");
                        e.Card.Select();
                        if (upperHalf)
                        {
                            e.Card.TopBottom();
                        }
                        Data.stop = 1;
                        e.Card.Accented = true;
                        e.Card.Hidden = true;
                        _fakedomino = new Domino(e.Card);
                        d3.Remove(e.Card, false);
                        if (d3.Count > 0)
                        {
                            d3[d3.Count - 1].Back = false;
                        }
                        e.Card.Hidden = true;
                        deck[Data.ggd.ct].Add(e.Card);
                        Score(10);
                        fakedominomove(e.Card.getRelativeLeft(canva), e.Card.getRelativeTop(canva),
                            deck[Data.ggd.ct].sp.getRelativeLeft(canva), deck[Data.ggd.ct].sp.getRelativeTop(canva), 250L, null);
                        Card._Handler.PostDelayed(() =>
                        {
                            fakedominoremove();
                            deck[Data.ggd.ct][deck[Data.ggd.ct].Count - 1].Hidden = false;
                            this.Deselect();
                            Data.stop = 0;
                            this.chk();
                        }, 350);

                    }
                    else
                    {
                        if (!upperHalf)
                        {
                            e.Card.TopBottom();
                        }
                        if (IsNext(deck[Data.ggd.ct][deck[Data.ggd.ct].Count - 1], e.Card))
                        {
                            mSound.PlayEffect("/DSound/Move.mp3");
                            Data.stop = 1;
                            e.Card.Select();
                            e.Card.Accented = true;
                            e.Card.Hidden = true;
                            if (deck[Data.ggd.ct].Count > 1)
                            {
                                deck[Data.ggd.ct].Remove(deck[Data.ggd.ct][0], false);
                            }
                            _fakedomino = new Domino(e.Card);
                            Score(10);
                            d3.Remove(e.Card, false);
                            if (d3.Count > 0)
                            {
                                d3[d3.Count - 1].Back = false;
                            }
                            e.Card.Hidden = true;
                            deck[Data.ggd.ct].Add(e.Card);
                            fakedominomove(e.Card.getRelativeLeft(canva), e.Card.getRelativeTop(canva),
                            deck[Data.ggd.ct][0].getRelativeLeft(canva), deck[Data.ggd.ct][0].getRelativeTop(canva), 250L, null);
                            Card._Handler.PostDelayed(() =>
                            {
                                fakedominoremove();
                                deck[Data.ggd.ct][
                                deck[Data.ggd.ct].Count - 1].Hidden = false;
                                this.Deselect();
                                Data.stop = 0;
                                this.chk();
                            }, 350);
                        }
                        else
                        {
                            mSound.PlayEffect("/DSound/Error.mp3");
                        }
                    }
                }
            }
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
            if (((_width == 0) || (_height == 0)) || (!allow || (Data.ggd.ca == 0)))
            {
                return;
            }
            int cw = _width / Data.ggd.ca;
            bool widthLimited = false;
            Dominos._cw = (int)(cw * 0.9);
            while (Dominos._cw > Data.MaxCardWidthW)
            {
                widthLimited = true;
                Dominos._cw--;
            }
            var heightLimited = false;
            int fitWidth = (int)(Dominos._cw * (Data.ggd.ca + 1.2));
            if (widthLimited && (fitWidth < _width))
            {
                cw = fitWidth / Data.ggd.ca;
            }
            Dominos._ch = Domino.hw(Dominos._cw);
            while ((Dominos._ch * 1.05 * 7d) > _height)
            {
                Dominos._ch--;
                heightLimited = true;
            }
            if (heightLimited)
            {
                Dominos._cw = Domino.wh(Dominos._ch);
            }
            int i;
            int count = 0;
            dy = _height - count;
            main.SetWH(panelWidth, panelHeight);
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(cw, dy);
            }
        }
    }
}
