using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Widget;
using Java.Lang;

namespace fenmevan
{
    public class PDBoard : CGameEngine
    {
        public RowLayout main;

        DominoDeck2[] deck;
        bool allow;
        int dy;

        private int panelWidth, panelHeight;

        public override void OnLayoutChange(global::Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Dispose()
        {

        }

        public override void TimerProc()
        {
            Data.time++;

            if (Data.time % 10 == 0)
            {
                if ((Data.s4et - 2) >= 0)
                {
                    Data.s4et -= 2;
                }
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

            int i;
            if (deck != null)
            {
                for (i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
                }
            }

            deck = new DominoDeck2[Data.ggd.ca];
            for (i = 0; i < Data.ggd.ca; i++)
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

                deck[i].Disabled = (Data.ggd.all[i] != 0) ? false : true;
                deck[i].Storage = Data.ggd.all[i];
                deck[i].cHandler += tableau_cHandler;

            }

            allow = true;

            resize();
        }

        public override void newgame(bool regenerate = false)
        {
            Data.state = 0;
            Data.s4et = 0;
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.time = 0;
            Data.stop = 0;

            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate)
            {
                mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");
            }

            Data.setggd();

            makecolumns();

            DColGen generator = new DColGen();
            generator.Decs = Data.ggd.numdeck + 1;

            if (Data.ggd.allopen == 1)
                generator.Back = false;
            else
                generator.Back = true;

            generator.Generate(regenerate);

            deal(generator);

            Data.redeal2 = Data.ggd.redeal;

            resize();
            infoupdate();

            dm(BoardState.UnProgress);
        }

        void deal(DColGen c)
        {
            Domino d = null;

            int x = 1;
            int i;
            int[] deal = Data.ggd.deal.Clone() as int[];

            while (x > 0)
            {
                x = 0;
                for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
                {
                    int cp = deck[i].Count;
                    if (deal[i] > cp)
                    {

                        d = c.Get();

                        if (Data.ggd.allopen > 0)
                        {
                            d.Back = false;
                        }
                        else if (Data.ggd.open[i] >= 0)
                        {
                            int opennum = Data.ggd.deal[i] - Data.ggd.open[i];
                            d.Back = (opennum > cp) ? true : false;
                        }
                        else if (Data.ggd.open[i] == -1)
                        {
                            d.Back = (cp % 2 == 0) ? false : true;
                        }
                        else if (Data.ggd.open[i] == -2)
                        {
                            d.Back = (cp % 2 == 0) ? true : false;
                        }

                        deck[i].Add(d); x++;

                    }
                }
            }

            if (Data.ggd.allcards == 1)
            while (c.Count > 0)
            {
                for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
                {
                    if (Data.ggd.all[i] > 0)
                    if (Data.ggd.deal[i] > 0)
                    {
                        d = c.Get();
                        d.Back = false;
                        deck[i].Add(d);
                    }
                }
            }
        }

        private static DominoDeck2 DeckFromCard(Domino c)
        {
            if (c.pd != null && c.pd is DominoDeck2)
            {
                return c.pd as DominoDeck2;
            }
            return null;
        }

        private Domino Selected()
        {
            Domino l = null;

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                l = deck[i].FirstSelected();
                if (l != null)
                    return l;
                

            }
            return l;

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
                if (deck[i].Count > 0)
                    return false;
            }
            return true;
        }

        private static bool IsLastInDeck(Domino c)
        {
            DominoDeck2 dk = DeckFromCard(c);
            if (dk == null)
                return false;

            if (c.posY + 1 == dk.Count)
                return true;

            return false;
        }

        public override bool ForMove(Domino c)
        {
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (DeckFromCard(c) == null)
                return false;

            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();

            c.Select05();

            return true;
        }

        private void Deselect()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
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

            byte[] idv;
            int i;

            for (i = 0; i < Data.ggd.ca && i < deck.Length; i++)
            {
                idv = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                deck[i].SaveToStream(idv, stream);
            }

            idv = new byte[] { 0xdc, 0xd3, 0xd3, 0xdc };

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

                int i;
                byte[] idv;

                for (i = 0; i < Data.ggd.ca; i++)
                {
                    idv = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                    deck[i].clear(false);
                    deck[i].FromBytes(idv, array);
                }

                idv = new byte[] { 0xdc, 0xd3, 0xd3, 0xdc };

                infoupdate();
                StartTimer();
                resize();

                Data.stop = 0;
                return true;
            }
            return false;
        }
        public PDBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.verticalSpacing = 0;
            main.horizontalSpacing = 0;

            canva.AddView(main);
            mUtils.Stat.Load();

        }

        void desk_PointerPressed(object sender)
        {
            if (Data.stop == 1)
            {
                return;
            }
            chk();
        }

        private static bool IsPair(Domino one, Domino two = null)
        {
            if (two != null && one.Equals(two))
            {
                return false;
            }

            if (two == null)
            {
                return false;
            }

            if (((one.BOTTOM + one.TOP) + (two.BOTTOM + two.TOP)) == 12)
            {
                return true;
            }

            return false;
        }

        private static bool CanSelect(Domino c)
        {
            if (IsBoneyard(c))
            {
                return false;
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

        private static bool IsBoneyard(Domino c)
        {
            return (c.pd as DominoDeck2).NoBuild > 0 ? true : false;
        }

        private bool MoveToEmpty(Domino c)
        {
            DominoDeck2 dk = c.pd as DominoDeck2;

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if (deck[i].NoBuild == 0)
                {
                    if (deck[i].Count == 0)
                    {
                        mUtils.mSound.PlayEffect("/DSound/Move.mp3");
                        dk.Remove(c, false);
                        deck[i].Insert(new Domino(c.TOP, c.BOTTOM), 0);
                        return true;
                    }
                }
            }
            return false;
        }

        void tableau_cHandler(object sender, DominosArgs e)
        {

            if (Data.stop == 1)
            {
                return;
            }

            switch (e.Action)
            {
                case DominoAction.DTap:
                    {
                        Deselect();
                        if (IsBoneyard(e.Card))
                            MoveToEmpty(e.Card);
                    }
                    break;

                case DominoAction.None:
                    {
                        desk_PointerPressed(sender);
                    }
                    break;

                case DominoAction.Drop:
                    {
                        object obj = e.obj;
                        if (obj != null && obj is DominoDeck2)
                        {
                            DominoDeck2 dd = obj as DominoDeck2;
                            DominoDeck2 dk = e.Card.pd as DominoDeck2;

                            if (IsBoneyard(e.Card))
                            {
                                if (!dd.Equals(dk))
                                    if (dd.Count == 0 && dd.NoBuild == 0)
                                    {
                                        mUtils.mSound.PlayEffect("/DSound/Move.mp3");
                                        dk.Remove(e.Card, false);
                                        dd.Insert(new Domino(e.Card.TOP, e.Card.BOTTOM), 0);
                                    }
                            }
                            else if (dd.Count > 0 && !dd.Equals(dk) && CanSelect(e.Card))
                            {
                                if (IsPair(e.Card, dd[dd.Count - 1]))
                                {
                                    mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                                    dk.Remove(e.Card, false);
                                    dd.Remove(dd[dd.Count - 1], false);
                                    Score(20);
                                }
                            }
                        }
                        Deselect();
                    }
                    break;

                case DominoAction.Tap:
                {

                    Domino s = Selected();

                    if ((s != null) && !e.Card.Equals(s) && CanSelect(e.Card))
                    {
                        DominoDeck2 dk1 = e.Card.pd as DominoDeck2;
                        DominoDeck2 dk2 = s.pd as DominoDeck2;
                        if (!dk1.Equals(dk2))
                            if (IsPair(e.Card, s))
                            {
                                mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                                dk2.Remove(s, false);
                                dk1.Remove(e.Card, false);
                                Score(20);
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
                dm(BoardState.Win); return;
            }
        }

        void size(int w, int h)
        {

            panelWidth = w;
            panelHeight = h;
            if (deck == null) return;

            resize();

        }



        public void resize()
        {
            int W = panelWidth;
            int H = panelHeight;

            if (W == 0 || H == 0 || !allow)
                return;

            if (Data.ggd.ca == 0)
                return;

            int cw = W / Data.ggd.ca;
            Dominos._cw = (int)(cw * 0.9);

            while (Dominos._cw > Data.MaxCardWidthW)
            {
                Dominos._cw--;
            }

            int y, i;

            int dx = W;
            Dominos._ch = Domino.hw(Dominos._cw);

            y = 0;

            dy = H - y;

            mUtils.ViewGroupExtensions.SetWH(main, dx, dy - 1 >= 0 ? dy - 1 : 0);

            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(W / Data.ggd.ca, dy);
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

            if (d.Contains(c))
            {
                return false;
            }

            if (d.Count == 0)
            {
                if (Data.ggd.NoMovesToEmpty != 0)
                {
                    return false;
                }
            }

            return true;

        }

        public override void Update()
        {
            resize();
        }

    }
}
