using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;
using mUtils;

namespace fenmevan
{
    public class S2048Board : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main, main2;
        private DeckMT[] deck;

        private DeckUniversal[] target;
        DeckUniversal coloda;

        private Card two;

        // variables to merge animation
        private bool allow;

        Card T_sr;
        DeckUniversal T_sd2, T_td;
        private List<int> numdecks;
        private List<Card> m_cards;
        private List<Card> m_target;
        private List<Android.Views.View> tomovebase;

        public S2048Board(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            Card.DisableMode = 1;
            Card.shift = true;
            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;
            mUtils.Stat.Load();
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
            else
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.ggd.deal[0] == 1)
                    Data.s4et += s;
                else
                    Data.s4et += 5;
                infoupdate();
            }
        }

        public override void Update()
        {
            int i;

            if (deck != null)
            {
                i = 0;
                while (i < deck.Length)
                {
                    deck[i].Update();
                    i++;
                }
            }

            if (target != null)
            {
                i = 0;
                while (i < target.Length)
                {
                    target[i].Update();
                    i++;
                }
            }

            if (coloda != null)
            {
                if (coloda != null)
                    coloda.Update();
            }
        }


        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();

            int i;

            if (deck != null)
                for (i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
                }


            if (target != null)
                for (i = 0; i < target.Count(); i++)
                {
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }
                }

            if (coloda != null)
            {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            deck = new DeckMT[Data.ggd.ca];
            target = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
            coloda.Type = DeckType.Stack;

            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DeckMT();
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
                deck[i].RowPos = i;
				
                main.AddView(deck[i].sp);
				
                deck[i].Active = true;

                deck[i].VisibleSelection = true;
                deck[i].cHandler += tableau_cHandler;
            }

            for (i = 0; i < target.Length; i++)
            {
                target[i] = new DeckUniversal();
                target[i].OneCard = true;
                target[i].Active = true;
                target[i].Back = false;
                target[i].Type = DeckType.Foundation;

                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i]; // 0 target, 1 free cell
                else
                    target[i].FreeCell = 0; // target
                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                main2.AddView(target[i].sp);
                target[i].cHandler += target_cHandler;
            }
            
            coloda.OneCard = true;
            coloda.Back = true;
            coloda.Multiselect = true;
            coloda.Active = true;

            main2.AddView(coloda.sp);
            coloda.cHandler += Coloda_cHandler;


            allow = true;
        }

        void Coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }



        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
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
            Data.show = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Card.DisableMode = 1;
            undo.Clear();
            two = null;
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate) mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.setggd();

            makecolumns();
            setbaseimages();

            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw-1;
                }
            }
            
            var gen = new CColGen();
            gen.suits = Data.ggd.suits;
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Back = !(Data.ggd.allopen == 1);
            if (Data.ggd.cards != null)
                gen.ranges = Data.ggd.cards;
            gen.Generate(regenerate);
            deal(gen);


            if (Data.ggd.deal[1] == 0) // swap base cards
            {
                // find a random card
                int ri = gen.r.Next(1, Data.ggd.ca - 1);
                int rj = gen.r.Next(1, Data.ggd.basecard - 1);
                var ridxt = gen.r.Next(0,4); // top,bottom,left,right

                // move a card from base to random
                Card card = coloda[0];
                coloda.Remove(card,false);
                (deck[ri][rj]).set(card.Suit, card.Range);

                // same card
                card = coloda.FirstByRange(card.Range); 
                coloda.Remove(card,false);
                switch (ridxt)
                {
                    case 0:
                        ri--;
                        break;
                    case 1:
                        ri++;
                        break;
                    case 2:
                        rj--;
                        break;
                    case 3:
                        rj++;
                        break;
                }

                (deck[ri][rj]).set(card.Suit, card.Range);
            }

            add(false); // first

            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            infoupdate();

            SpecialButtonState();
            dm(BoardState.SpecialButton);

            dm(BoardState.UnProgress);
            PanelState();
            fromcoloda(true); // first
        }


        void deal(CColGen c)
        {
            if (Data.ggd.tocoloda != null)
            {
                for (int i = 0; i < Data.ggd.tocoloda.Count(); i++)
                    while ((c.GetRange(Data.ggd.tocoloda[i]))!=null) { }
            }

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    deck[i].Add(new Card(0, 0));
                    deck[i][j].row = i;
                    deck[i][j].col = j;
                }
            }

            // regular
            Card card;
            while ((card = c.Get()) != null)
            {
                card.Back = true;
                coloda.Add(card);
            }
        }

        static DeckMT DeckFromCard(Card c)
        {
            if (c.pd != null && c.pd is DeckMT)
                return (DeckMT)c.pd;
            return null;
        }


        public override void DealNext()
        {
            if (numdecks != null && numdecks.Count > 0)
            {
                int i = numdecks[0];
                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_td = target[i];
                if (Card.SAnimation)
                {
                    Data.stop = 1;
                    fakecardmove(T_sd2.sp.getRelativeLeft(canva), T_sd2.sp.getRelativeTop(canva),
                        T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, T_sr);
                    numdecks.RemoveAt(0);
                    m_cards.RemoveAt(0);
                    Card._Handler.PostDelayed(() =>
                    {
                        T_sr.Hidden = false;
                        fakecardremove();
                        dm(BoardState.DealNext);
                    }, 350);
                }
                else
                {
                    T_sr.Hidden = false;
                    dm(BoardState.DealNext);
                }
            }
            else
                Data.stop = 0;
        }

        public override void DealGolf()
        {
            if (m_cards != null)
            {
                if (m_cards.Count > 0)
                {
                    T_sr = m_target[0];
                    if (Card.SAnimation)
                    {
                        Data.stop = 1;
                        fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva),
                            m_target[0].getRelativeLeft(canva), m_target[0].getRelativeTop(canva), 200, T_sr);
                        m_cards.RemoveAt(0);
                        m_target.RemoveAt(0);
                        tomovebase.RemoveAt(0);
                        Card._Handler.PostDelayed(() =>
                        {
                            T_sr.Disabled = false;
                            fakecardremove();
                            dm(BoardState.DealGolf);
                        }, 350);
                    }
                    else
                    {
                        T_sr.Disabled = false;
                        m_cards.RemoveAt(0);
                        m_target.RemoveAt(0);
                        tomovebase.RemoveAt(0);
                        dm(BoardState.DealGolf);
                    }
                }
                else if (!fromcoloda())
                    Data.stop = 0;
            }
            else
                Data.stop = 0;
        }


        public override void autofinishStart()
        {
            // none
        }

        int chkend()
        {
            int i, j;

            if (Data.ggd.deal[2] == 0) // 2048 to end
            {
                for (i = 0; i < deck.Count(); i++)
                    for (j = 0; j < deck[i].Count; j++)
                        if (deck[i][j].Range > 0)
                        {
                            return 0;
                        }

                return 1;
            }

            if (Data.ggd.deal[2] == 1) // JQKA to end
            {
                for (i = 0; i < deck.Count(); i++)
                    for (j = 0; j < deck[i].Count; j++)
                        if (deck[i][j].Range == Card.RangeA)
                        {
                            return 1;
                        }

                return 0;
            }

            return 1; // continue
        }


        int shift = 1;

        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;

            if (Data.time == 0)
                StartTimer();

            return false;
        }


        static bool IsNei(Card c1, Card c2)
        {
            if ((Math.Abs(c1.row - c2.row) <= 1) && (Math.Abs(c1.col - c2.col) <= 1))
                return true;

            return false;
        }


        bool CanSelect(Card c)
        {
            if (c.Range == 0)
                return false;

            if (two == null)
            {
                return true; // первый выбор
            }

            if (IsNei(c, two) && (c.Range == two.Range))
                return true;

            return false;
        }


        bool Select(Card c)
        {
            if (c.Back) // обратная сторона карты
                return false;

            if (Data.time == 0)
                StartTimer();

            var d = DeckFromCard(c);
            if (d != null && CanSelect(c))
            {
                two = c;
                d.Select(c);
                return true;
            }

            return false;
        }


        void Deselect()
        {
            int i = 0;

            for (i = 0; i < deck.Count(); i++)
                deck[i].DeselectAll();

            for (i = 0; i < target.Count(); i++)
                target[i].DeselectAll();

            two = null;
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

            resize();
        }


        void Deselect(Card c)
        {
            c.Deselect();
            Deselect();
        }


        private bool fromcoloda(bool first = false)
        {
            Data.bonus = 0;
            Deselect();

            bool hasToDelay = false;

            // GroupMoves
            if (Data.ggd.NoGroupMoves == 1)
            {
                for (int i2 = 0; i2 < target.Length; i2++)
                {
                    if (target[i2].Count > 0)
                    {
                        return hasToDelay;
                    }
                }
            }

            if (coloda.Count > 0)
            {
                if (Data.ggd.anytoempty == 1) // спуск на пустые места
                {
                    for (int i2 = 0; i2 < target.Length; i2++)
                    {
                        target[i2].clear(true);
                    }
                }

                // prepare lists
                if (m_cards == null || numdecks == null)
                {
                    m_cards = new List<Card>();
                    numdecks = new List<int>();
                }
                else
                {
                    m_cards.Clear();
                    numdecks.Clear();
                }

                // generate
                for (int i2 = 0; i2 < target.Length && coloda.Count > 0; i2++)
                {
                    // try to move to empty
                    if (target[i2].Count == 0)
                    {
                        // need to animate ?
                        if (Card.SAnimation && !first)
                        {
                            // get the card
                            Card card = coloda[0];
                            coloda.Remove(card, false);
                            // rotate 
                            card.Back = false;
                            card.Hidden = true; // hide card

                            target[i2].Insert(card, 0);
                            m_cards.Add(card); // remember
                            numdecks.Add(i2);
                        }
                        else
                        {
                            // get the card
                            Card card = coloda[0];
                            coloda.Remove(card, false);
                            // rotate 
                            card.Back = false;

                            target[i2].Insert(card, 0);
                        }
                    }
                }

                // move
                if (Card.SAnimation && !first)
                {
                    hasToDelay = true;
                    dm(BoardState.DealNext);
                }
            }

            return (hasToDelay);
        }


        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();


            Data.bonus = 0;
            dm(BoardState.ClearMsg);

            add();
        }


        void makeundo()
        {
            MemoryStream s = new MemoryStream();
            SaveStateToStream(s, true);

            undo.Add(new UndoItem(s));

            dm(BoardState.Undo);
        }


        static bool CanDrop(Card card, Card to)
        {
            return false;
        }


        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            switch (e.Action)
            {
                case CardAction.DTap:
                    SpecialButton();
                    break;

                case CardAction.Swip:

                    makeundo();

                    int undoSv = 0;

                    if (Data.ggd.deal[0] == 0)
                    {
                        switch ((Card.Direction) e.obj)
                        {
                            case Card.Direction.Left:
                                while (GShift())
                                    undoSv++;
                                break;

                            case Card.Direction.Right:
                                while (GShiftR())
                                    undoSv++;
                                break;

                            case Card.Direction.Up:
                                while (VShiftU())
                                    undoSv++;
                                break;
                            case Card.Direction.Down:
                                while (VShift())
                                    undoSv++;
                                break;
                        }

                        Deselect();
                    }
                    else
                    {
                        Score(-1);

                        switch ((Card.Direction) e.obj)
                        {
                            case Card.Direction.Left:
                                while (GShift1())
                                    undoSv++;
                                break;

                            case Card.Direction.Right:
                                while (GShiftR1())
                                    undoSv++;
                                break;
                            case Card.Direction.Up:
                                while (VShiftU1())
                                    undoSv++;
                                break;
                            case Card.Direction.Down:
                                while (VShift1())
                                    undoSv++;
                                break;
                        }
                    }


                    if (undoSv == 0)
                    {
                        undo.RemoveAt(undo.Count - 1);
                        if (undo.Count == 0)
                            dm(BoardState.Undo);
                    }

                    chk();

                    break;


                case CardAction.Tap:
                    dm(BoardState.ClearMsg); // clear hints please
                    if (Data.ggd.deal[0] == 0)
                    {
                        if (e.Card.IsSelected)
                        {
                            Deselect(e.Card);
                            break;
                        }


                        if (two == null)
                        {
                            two = e.Card;
                            Select(two);
                            chk();
                            break;
                        }


                        if (CanSelect(e.Card))
                        {
                            makeundo();


                            if (e.Card.Suit == two.Suit)
                            {
                                mUtils.mSound.PlayEffect("/Sound/pick.mp3");
                                e.Card.set(0, 0);
                                Score(100);
                            }
                            else
                                e.Card.set(two.Suit, Data.NextRange(two.Range, 1));
                            two.set(0, 0);
                            two = null;

                            Deselect();

                            chk();
                            break;
                        }


                        Deselect();
                        Select(e.Card);
                    }

                    break;
            }
        }


        void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            switch (e.Action)
            {
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    Deselect();
                    break;

                case CardAction.DTap:
                    Deselect();
                    break;


                case CardAction.Tap:
                    Deselect();
                    break;
            }

            chk();
        }


        void chk()
        {
            int chk = chkend();
            if (chk != 0)
            {
                Data.stop = 0;
                undo.Clear();

                if (chk == 1)
                    dm(BoardState.Win);
                else
                {
                    StopTimer();
                    dm(BoardState.None,mUtils.Res.ByName("YOULOST"));
                }
            }
        }


        int panelWidth;
        int panelHeight;
        int dy;

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
                resize();
        }


        private void resize()
        {
            int s = panelWidth;
            int h = panelHeight + 0;
            if (s == 0 || h == 0 || !allow)
                return;

            if (Data.ggd.basecard == 0)
                return;

            int n = Data.ggd.ca + 1;
            int m = Data.ggd.basecard;
            int w = s / m;

            // fit high
            int hc = Card.shfromw((int) ((w) * 0.8));
            int c = 0;
            while (hc * (n + 1) >= h) hc--;

            Cards._cw = Card.swfromh(hc);
            Cards._ch = hc;
            ChkCardSize();

            int hBase = hc;
            dy = h - hBase;

            panel.SetWH(panelWidth, panelHeight);
            main.SetWH(s, dy - 1 >= 0 ? dy - 1 : 0);
            main2.SetWH(s, hBase);

            for (c = 0; c < Data.ggd.ca; c++)
            {
                deck[c].Size(w * m, hc);
            }

            for (c = 0; c < target.Length; c++)
                target[c].Size(w);

            coloda.Size(0);
        }

        bool VShift()
        {
            int i, j;
            bool result = false;

            for (j = 0; j < Data.ggd.basecard; j++)
            {
                for (i = Data.ggd.ca - 1; i > 0; i--)
                {
                    if (deck[i][j].Range == 0 && deck[i - 1][j].Range != 0)
                    {
                        (deck[i][j]).set((deck[i - 1][j]).Suit, (deck[i - 1][j]).Range);
                        (deck[i - 1][j]).set(0, 0);
                        result = true;
                    }
                }
            }

            return result;
        }


        bool GShift()
        {
            int i, j;
            bool result = false;

            if (shift > 0)
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    for (j = 0; j < Data.ggd.basecard - 1; j++)
                    {
                        if (deck[i][j].Range == 0 && deck[i][j + 1].Range != 0)
                        {
                            (deck[i][j]).set(deck[i][j + 1].Suit, deck[i][j + 1].Range);
                            (deck[i][j + 1]).set(0, 0);
                            result = true;
                        }
                    }
                }

            return result;
        }

        bool VShiftU()
        {
            int i, j;
            bool result = false;

            for (j = 0; j < Data.ggd.basecard; j++)
            {
                for (i = 0; i < Data.ggd.ca - 1; i++)
                {
                    if (deck[i][j].Range == 0 && deck[i + 1][j].Range != 0)
                    {
                        (deck[i][j]).set((deck[i + 1][j]).Suit, deck[i + 1][j].Range);
                        (deck[i + 1][j]).set(0, 0);
                        result = true;
                    }
                }
            }

            return result;
        }

        bool GShiftR()
        {
            int i, j;
            bool result = false;

            if (shift > 0)
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    for (j = Data.ggd.basecard - 1; j > 0; j--)
                    {
                        if (deck[i][j].Range == 0 && deck[i][j - 1].Range != 0)
                        {
                            (deck[i][j]).set(deck[i][j - 1].Suit, deck[i][j - 1].Range);
                            (deck[i][j - 1]).set(0, 0);
                            result = true;
                        }
                    }
                }

            return result;
        }

        bool VShift1()
        {
            int i, j;
            bool result = false;

            for (j = 0; j < Data.ggd.basecard; j++)
            {
                for (i = Data.ggd.ca - 1; i > 0; i--)
                {
                    if ((deck[i][j].Range == 0))
                    {
                        if (deck[i - 1][j].Range != 0)
                        {
                            (deck[i][j]).set((deck[i - 1][j]).Suit, (deck[i - 1][j]).Range);
                            (deck[i - 1][j]).set(0, 0);
                            result = true;
                        }
                    }
                    else
                    {
                        if (deck[i - 1][j].Range == deck[i][j].Range)
                        {
                            if (Data.ggd.deal[2] == 0)
                            {
                                (deck[i][j]).set(0, 0);
                                (deck[i - 1][j]).set(0, 0);
                                result = true;
                                Score(100 + 1);
                            }
                            else
                            {
                                (deck[i][j]).set((deck[i][j]).Suit, Data.NextRange(deck[i][j].Range, 1));
                                (deck[i - 1][j]).set(0, 0);
                                result = true;
                                Score(100 + 1);
                            }
                        }
                    }
                }
            }

            return result;
        }


        bool GShift1()
        {
            int i, j;
            bool result = false;

            if (shift > 0)
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    for (j = 0; j < Data.ggd.basecard - 1; j++)
                    {
                        if (deck[i][j].Range == 0)
                        {
                            if (deck[i][j + 1].Range != 0)
                            {
                                deck[i][j].set(deck[i][j + 1].Suit, deck[i][j + 1].Range);
                                deck[i][j + 1].set(0, 0);
                                result = true;
                            }
                        }
                        else
                        {
                            if (deck[i][j + 1].Range == deck[i][j].Range)
                            {
                                if (Data.ggd.deal[2] == 0)
                                {
                                    (deck[i][j]).set(0, 0);
                                    (deck[i][j + 1]).set(0, 0);
                                    result = true;
                                    Score(100 + 1);
                                }
                                else
                                {
                                    (deck[i][j]).set((deck[i][j]).Suit, Data.NextRange(deck[i][j].Range, 1));
                                    (deck[i][j + 1]).set(0, 0);
                                    result = true;
                                    Score(100 + 1);
                                }
                            }
                        }
                    }
                }

            return result;
        }

        bool VShiftU1()
        {
            int i, j;
            bool result = false;

            for (j = 0; j < Data.ggd.basecard; j++)
            {
                for (i = 0; i < Data.ggd.ca - 1; i++)
                {
                    if ((deck[i][j].Range == 0))
                    {
                        if (deck[i + 1][j].Range != 0)
                        {
                            (deck[i][j]).set((deck[i + 1][j]).Suit, deck[i + 1][j].Range);
                            (deck[i + 1][j]).set(0, 0);
                            result = true;
                        }
                    }
                    else
                    {
                        if (deck[i + 1][j].Range == deck[i][j].Range)
                        {
                            if (Data.ggd.deal[2] == 0)
                            {
                                (deck[i][j]).set(0, 0);
                                (deck[i + 1][j]).set(0, 0);
                                result = true;
                                Score(100 + 1);
                            }
                            else
                            {
                                (deck[i][j]).set((deck[i][j]).Suit, Data.NextRange(deck[i][j].Range, 1));
                                (deck[i + 1][j]).set(0, 0);
                                result = true;
                                Score(100 + 1);
                            }
                        }
                    }
                }
            }

            return result;
        }


        bool GShiftR1()
        {
            int i, j;
            bool result = false;

            if (shift > 0)
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    for (j = Data.ggd.basecard - 1; j > 0; j--)
                    {
                        if (deck[i][j].Range == 0)
                        {
                            if (deck[i][j - 1].Range != 0)
                            {
                                (deck[i][j]).set((deck[i][j - 1]).Suit, (deck[i][j - 1]).Range);
                                (deck[i][j - 1]).set(0, 0);
                                result = true;
                            }
                        }
                        else
                        {
                            if (deck[i][j - 1].Range == deck[i][j].Range)
                            {
                                if (Data.ggd.deal[2] == 0)
                                {
                                    (deck[i][j]).set(0, 0);
                                    (deck[i][j - 1]).set(0, 0);
                                    result = true;
                                    Score(100 + 1);
                                }
                                else
                                {
                                    (deck[i][j]).set((deck[i][j]).Suit, Data.NextRange(deck[i][j].Range, 1));
                                    (deck[i][j - 1]).set(0, 0);
                                    result = true;
                                    Score(100 + 1);
                                }
                            }
                        }
                    }
                }

            return result;
        }


        public override void SpecialButton()
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            Data.bonus = 0;
            dm(BoardState.ClearMsg);

            add();
        }


        void add(bool animation = true)
        {
            int pos0 = Data.ggd.deal[1] == 1 ? 0 : 1;
            m_cards = new List<Card>();
            m_target = new List<Card>();
            tomovebase = new List<Android.Views.View>();
            for (int i = Data.ggd.ca - 1; i >= 0; i--)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    if (deck[i][j].Range == 0)
                    {
                        if (pos0 > 0)
                        {
                            Card c = getcard();
                            if (c != null)
                            {
                                if (animation)
                                {
                                    m_cards.Add(c);
                                    tomovebase.Add((((DeckUniversal) (c.pd)).view));
                                    m_target.Add(deck[i][j]);
                                }
                                deck[i][j].set(c.Suit, c.Range);
                                deck[i][j].Disabled = animation;
                            }
                        }

                        pos0++;
                    }
                }
            }

            if (m_cards.Count > 0)
                dm(BoardState.DealGolf);
        }

        Card getcard()
        {
            Card r = null;
            for (int i = 0; i < target.Count(); i++)
                if (target[i].Count > 0)
                {
                    r = target[i][0];
                    target[i].Remove(r, false);
                    r.pd = target[i]; // hack
                    return r;
                }

            if (coloda.Count > 0)
            {
                r = coloda[0];
                coloda.Remove(r, false);
                r.pd = coloda; // hack
            }

            return r;
        }


        public override bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = new [] {"Ђ"};
            Data.spbuttont = new[] {mUtils.Res.ByName("DEAL")};
            return true;
        }

        /// /////////////////////////////////////////////////////////////////////////////////////////
        //
        // save/load
        // 
        /// /////////////////////////////////////////////////////////////////////////////////////////

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            int i = 0;
            byte[] ids;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                ids = new byte[] {211, 211, 211, (byte) i};
                deck[i].SaveToStream(ids, stream);
            }

            for (i = 0; i < target.Length; i++)
            {
                ids = new byte[] {212, 212, 212, (byte) i};
                target[i].SaveToStream(ids, stream);
            }

            ids = new byte[] {213, 213, 213, (byte) 1};
            coloda.SaveToStream(ids, stream);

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

                int i = 0;
                byte[] ids;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    ids = new byte[] {211, 211, 211, (byte) i};
                    deck[i].clear(false);
                    deck[i].FromBytes(ids, array);
                    for (int j = 0; j < Data.ggd.basecard; j++)
                    {
                        deck[i][j].row = i;
                        deck[i][j].col = j;
                    }
                }


                for (i = 0; i < target.Length; i++)
                {
                    ids = new byte[] {212, 212, 212, (byte) i};
                    target[i].clear(false);
                    target[i].FromBytes(ids, array);
                    target[i].State();
                }

                ids = new byte[] {213, 213, 213, (byte) 1};
                coloda.clear(false);
                coloda.FromBytes(ids, array);
                coloda.State();

                infoupdate();

                SpecialButtonState();
                PanelState();
                dm(BoardState.SpecialButton);


                StartTimer();
                Data.stop = 0;
                return true;
            }

            return false;
        }

        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++)
                target[i].State();
        }

        /// /////////////////////////////////////////////////////////////////////////////////////////
    }
}
