using System;
using System.Collections.Generic;
using System.Linq;

using Android.Media;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using mUtils;


namespace fenmevan
{
    public class LinesBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2;
        DeckMT[] deck;
        Deck coloda;
        bool allow; // for resize
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public bool IsEmpty(int row, int col)
        {
            if (row < 0 || row >= Data.ggd.ca || col < 0 || col >= Data.ggd.basecard)
            {
               return false;
            }
            return deck[row][col].Range == Data.ggd.draw;
        }

        public override void Dispose()
        {

        }
        public override void TimerProc()
        {

            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
            {
                if (Data.s4et - 2 >= 0)
                    Data.s4et -= 2;
            }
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
                if (s == 10)
                {
                    Data.s4et += 5;
                    infoupdate();
                }
            }
        }
        public override void Update()
        {
            if (deck != null)
            {
                for (int i = 0; i < deck.Length; i++)
                {
                    deck[i].Update();
                }
            }
            if (coloda != null)
            {
                coloda.Update();
            }
        }
        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();

            if (deck != null)
            {
                for (int i = 0; i < deck.Length; i++)
                {
                    if (deck[i] != null) {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear();
                    }
                }
            }
            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear();
            }

            deck = new DeckMT[Data.ggd.ca];
            coloda = new Deck() { IsStack = true };

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DeckMT();
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;

                main.AddView(deck[i].sp);
                deck[i].Back = false;
                deck[i].Active = true;
                deck[i].VisibleSelection = true;
                deck[i].cHandler += tableau_cHandler;
                deck[i].RowPos = i;
            }
            coloda.Back = true;
            coloda.Multiselect = true;
            coloda.cHandler += coloda_cHandler;
            coloda.Active = true;
            main2.AddView(coloda.bsw);

            allow = true;
            resize();
        }
        void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        // new game
        public override void newgame(bool regenerate=false)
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
                Data.s4et = 0 - 52;
            }
            else if (Data.score == 3)
            {
                Data.s4et = 0 - 52 + Stat.vegas;
            }
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            base.undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();

            makecolumns(); // creating

            if (Data.score == 2 || Data.score == 3)
            {

                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw - 1;
                }
            }
            // заполнить колоды
            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = !(Data.ggd.allopen == 1);
            if (Data.ggd.cards != null)
            {
                c.ranges = Data.ggd.cards;
            }

            c.Generate(regenerate);
            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            resize();
            infoupdate();
          
            dm(BoardState.UnProgress);
        }

        void deal(CColGen c)
        {

            Card V = null;
            Data.User1 = -1;
            Data.User2 = -1;
            Data.User3 = -1;
            Data.User4 = -1;
            int count = 0;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    int k = Data.ggd.draw;
                    int l = Data.ggd.draw;
                    bool m = false;
                    deck[i].Add(new Card(k, l));
                    deck[i][j].row = i;
                    deck[i][j].col = j;
                    deck[i][j].EmptySuit = m;
                    count++;
                }
            }
            while ((V = c.Get()) != null)
            {
                V.Back = true;
                coloda.Add(V);
            }
        }

        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
            {
                Deck D = c.pd as Deck;
                if (!D.IsStack)
                {
                    return D;
                }
            }
            return null;
        }
#region t computer
        Card T_sr = null;
        Card T_cd = null;
        Deck T_sd2 = null;
        List<Card> m_target;
        List<Card> m_cards;
        public int TRow;
        public int TCol;
        public override void DealNext()
        {
            if (m_target != null && m_target.Count > 0)
            {
                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_cd = m_target[0];
                Data.stop = 1;
                fakecardmove(coloda.view.getRelativeLeft(canva),
                    coloda.view.getRelativeTop(canva),
                    T_cd.getRelativeLeft(canva),
                    T_cd.getRelativeTop(canva), 200, T_sr);
                m_target.RemoveAt(0);
                m_cards.RemoveAt(0);
                Card._Handler.PostDelayed(() =>
                {
                    T_cd.set(T_sr.Suit, T_sr.Range);
                    T_sr = null;
                    T_cd = null;
                    fakecardremove();
                    dm(BoardState.DealNext);
                }, 350);
            }
            else
                Data.stop = 0;
        }
#endregion
        public override void DealGolf()
        {

        }
        public override void autofinishStart()
        {
        }
        private int chkend()
        {
            int n = 0;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    if (deck[i][j].Range != Data.ggd.draw) n++;
                }
            }
            if (n == Data.ggd.ca * Data.ggd.basecard) return -1; // заняты все ячейки
            if (n == 0 && coloda.Count == 0) return 1;  // все ячейки пусты и карт больше нет
            else
                return 0; // игра продолжается
        }
     
        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            Deck T = TargetFromCard(c);
            if (T != null)
            {
                T.Select05(c);
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    deck[i].DeselectAll();
                }
                return true;
            }
            return false;
        }
        void Deselect()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
        }
        Card Selected()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                Card c = deck[i].FirstSelected();
                if (c != null) return c;
            }
            return null;
        }
        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            int i;
            byte[] b;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                b = new byte[4] { 211, 211, 211, (byte)i }; // {211, 211, 211,0}; {211, 211, 211,1}; ...
                deck[i].SaveToStream(b, stream);
            }
            b = new byte[4] { 213, 213, 213, 1 };
            coloda.SaveToStream(b, stream);
            if (!isundo)
            {
                undo.Save(); // save undo vector
            }
            return true;
        }
        // Загрузить состояние
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;

            if (Data.FromBytes(array))
            {
                if (!isundo)
                {
                    undo.Load(); // load undo vector
                }
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();
                int i;
                byte[] b;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    b = new byte[4] { 211, 211, 211, (byte)i }; // {211, 211, 211,0}; {211, 211, 211,1}; ...
                    deck[i].clear(false);
                    deck[i].FromBytes(b, array);
                    for (int j = 0; j < Data.ggd.basecard; j++)
                    {
                        deck[i][j].row = i;
                        deck[i][j].col = j;
                    }
                }
                b = new byte[4] { 213, 213, 213, 1 };
                coloda.clear(false);
                coloda.FromBytes(b, array);
                coloda.State(); // обновляет состояние колоды

               
                infoupdate();
                StartTimer();
                PanelState();
                resize();
                Data.stop = 0;
                return true;
            }
            return false;
        }
        public LinesBoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            this.PanelState();
            panel.Orientation = Android.Widget.Orientation.Vertical;
            Stat.Load();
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
        Card next()
        {
            Cards C = new Cards();
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    if (deck[i][j].Range == Data.ggd.draw)
                    {
                        C.Add(deck[i][j]);
                    }
                }
            }
            if (C.Count > 0)
            {
                Random r = new Random(DateTime.Now.Millisecond);
                return C[r.Next(0, C.Count)];
            }
            return null;
        }
        void addcards()
        {

            if (coloda.Count > 0)
            {
                Data.User1++;
                Card C = next();
                for (int i = 0; i < Data.ggd.ct && coloda.Count > 0 && C != null; i++, C = next())
                {
                    Card V = coloda[0];
                    coloda.Remove(V, false);
                    C.set(V.Suit, V.Range);
                    C.Back = true;
                    C.Flip(150);

                }
            }
        }
        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            Data.bonus = 0;
            if (coloda.Count > 0)
            {
                makeundo();
                Data.User1++;
                Card C = next();
                for (int i = 0; i < Data.ggd.ct && coloda.Count > 0 && C != null; i++, C = next())
                {
                    Card V = coloda[0];

                    coloda.Remove(V, false);
                    C.set(V.Suit, V.Range);
                    C.Back = true;
                    C.Flip(150);

                }
            }
            else
            {
                mSound.PlayEffect("/Sound/Error.mp3");
            }
            chk();
        }
        private void makeundo()
        {
            System.IO.MemoryStream p = new System.IO.MemoryStream();
            SaveStateToStream(p, true);
            undo.Add(new UndoItem(p));
            dm(BoardState.Undo);
        }
        bool CanDrop(Card card, Card to)
        {
            Card c;
            Int32 nrow = to.row;
            Int32 ncol = to.col;
            if (to.Range != Data.ggd.draw && !to.EmptySuit) return false;
            if (to.EmptySuit && card.Range != to.Range) return false;
            if (nrow > 0)
            {
                c = deck[nrow - 1][ncol];
                if (c.Range != Data.ggd.draw && !c.EmptySuit)
                {
                    if ((card.Range == c.Range + 1) || (card.Range == c.Range - 1)) return true;
                    if ((card.Range == 13 && c.Range == 1) || (card.Range == 1 && c.Range == 13)) return true;
                }
            }
            if (nrow < Data.ggd.ca - 1)
            {
                c = deck[nrow + 1][ncol];
                if (c.Range != Data.ggd.draw && !c.EmptySuit)
                {
                    if ((card.Range == c.Range + 1) || (card.Range == c.Range - 1)) return true;
                    if ((card.Range == 13 && c.Range == 1) || (card.Range == 1 && c.Range == 13)) return true;
                }
            }
            if (ncol < Data.ggd.basecard - 1)
            {
                c = deck[nrow][ncol + 1];
                if (c.Range != Data.ggd.draw && !c.EmptySuit)
                {
                    if ((card.Range == c.Range + 1) || (card.Range == c.Range - 1)) return true;
                    if ((card.Range == 13 && c.Range == 1) || (card.Range == 1 && c.Range == 13)) return true;
                }
            }
            if (ncol > 0)
            {
                c = deck[nrow][ncol - 1];
                if (c.Range != Data.ggd.draw && !c.EmptySuit)
                {
                    if ((card.Range == c.Range + 1) || (card.Range == c.Range - 1)) return true;
                    if ((card.Range == 13 && c.Range == 1) || (card.Range == 1 && c.Range == 13)) return true;
                }
            }
            return false;
        }
        Cards chkd()
        {
            int i = 0, j = 0;
            Cards Cr = new Cards();
            //проверка по строкам 
            for (i = 0; i < Enumerable.Count(deck); i++)
            {
                Cr.Add(deck[i][0]);
                for (j = 1; j < deck[i].Count; j++)
                {
                    if (deck[i][j].Range == Cr[Cr.Count - 1].Range && deck[i][j].Range != Data.ggd.draw)
                    {
                        Cr.Add(deck[i][j]);
                    }
                    else
                    {
                        if (Cr.Count >= 4) return Cr;
                        Cr.Clear();
                        Cr.Add(deck[i][j]);
                    }
                }
                if (Cr.Count >= 4) return Cr;
                Cr.Clear();
            }
            //проерка по колонкам
            for (i = 0; i < Data.ggd.basecard; i++)
            {
                Cr.Add(deck[0][i]);
                for (j = 1; j < Enumerable.Count(deck); j++)
                {
                    if (deck[j][i].Range == Cr[Cr.Count - 1].Range && deck[j][i].Range != Data.ggd.draw)
                    {
                        Cr.Add(deck[j][i]);
                    }
                    else
                    {
                        if (Cr.Count >= 4) return Cr;
                        Cr.Clear();
                        Cr.Add(deck[j][i]);
                    }
                }
                if (Cr.Count >= 4) return Cr;
                Cr.Clear();
            }
            return null;
        }
        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    {
                        Deselect();
                    }
                    break;
                case CardAction.Tap:
                    {
                        Card s = Selected();
                        if (e.Card.Range == Data.ggd.draw || e.Card.EmptySuit)
                        {
                            if (s != null)
                            {
                                PathFinder pf = new PathFinder();
                                TRow = ((DeckMT)s.pd).RowPos;
                                TCol = s.posY;
                                if (pf.search(this, e.Card.posY, ((DeckMT)e.Card.pd).RowPos))
                                {
                                    makeundo();
                                    _fakecard = new Card(s);
                                    s.set(Data.ggd.draw, Data.ggd.draw);
                                    s.Deselect();
                                    fakecardmove(s.getRelativeLeft(canva),
                                        s.getRelativeTop(canva),
                                        e.Card.getRelativeLeft(canva),
                                        e.Card.getRelativeTop(canva), 250);

                                    Card._Handler.PostDelayed(() =>
                                    {
                                        e.Card.set(_fakecard.Suit, _fakecard.Range);
                                        fakecardremove();
                                        Cards q = null;
                                        bool kk = true;
                                        while ((q = chkd()) != null)
                                        {
                                            for (int i = 0; i < q.Count; i++)
                                            {
                                                q[i].Back = true;
                                                q[i].Flip(150);
                                                q[i].set(Data.ggd.draw, Data.ggd.draw);
                                                q[i].Deselect();
                                                Score(10);
                                            }
                                            kk = false;
                                        }
                                        if (kk) addcards();
                                        chk();
                                    }, 350);

                                    return;
                                }
                            }
                        }
                        else
                        {
                            Deselect();
                            if (s != null)
                            {
                                if (!s.Equals(e.Card)) e.Card.Select();
                            }
                            else
                                e.Card.Select();
                        }
                        chk();
                    }
                    break;
            }
        }
        void chk()
        {
            int n = chkend();
            if (n == 1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
            else if (n == -1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.None, mUtils.Res.ByName("YOULOST"));
            }



        }
        int dy;
        int panelWidth = 0;
        int panelHeight = 0;
        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
            resize();
        }

        void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            int dimW = 0;
            int dimH = 0;
            if (w == 0 || h == 0 || !allow) return;
            int cnt = Data.ggd.ca + 1;
            int basecard = Data.ggd.basecard;
            int ws = (int)(w / basecard); // card width
            int wss = (int)(ws * 0.8);
            int ss = Card.shfromw(wss);
            while (ss * (cnt + 1) >= h)
            {
                ss--;
                wss = Card.swfromh(ss);
            }

            Cards._cw = wss;
            Cards._ch = ss;
            int sy = ss;
            dy = h - sy;

            dimW = Data.ggd.ca * (ss + main.verticalSpacing * 3);
            dimH = sy + main.verticalSpacing;

            panel.SetWH(panelWidth, dimW + dimH);
            this.panel.SetXY(0, h - dimW - dimH);
                   
            main.SetWH(w, dimW);
            main2.SetWH(w, dimH);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(ws * basecard, ss);
            }
            coloda.Size(wss, ss, 0);
        }
    }
}
