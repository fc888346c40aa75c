using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Bitmap = Android.Graphics.Bitmap;

using mUtils;
using Color = Android.Graphics.Color;


namespace fenmevan
{
    public class LGBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2; 
        private DeckMT[] deck = null;
        Deck[] target = null;
        Deck coloda = null;
        bool allow;

        Card T_sr;//special
        Card T_cd;//special
        Deck T_sd2;//special
        Deck T_td;//special

        List<int> numdecks;
        List<Card> m_cards;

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
            if (Data.score == 1)
                if (Data.time % 10 == 0)
                    if (Data.s4et - 2 >= 0)
                        Data.s4et -= 2;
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
            }
            else
                if (Data.score == 2 || Data.score == 3)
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
            int i;
            if (deck != null)
            {
                for (i = 0; i < deck.Length; i++)
                {
                    deck[i].Update();
                }
            }
            if (target != null)
            {
                for (i = 0; i < target.Length; i++)
                {
                    target[i].Update();
                }
            }
            if (coloda != null && coloda != null) coloda.Update();
        }
        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();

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
            if (target != null)
            {
                for (int i = 0; i < target.Count(); i++)
                {
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }
                }
            }
            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear(true);
            }
            deck = new DeckMT[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DeckMT();
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
                main.AddView(deck[i].sp);
                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;
                deck[i].cHandler += tableau_cHandler;
            }

            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else target[i].FreeCell = 0;
                if (Data.ggd.TargetBuild != null) target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null) target[i].TargetBase = Data.ggd.TargetBase[i];
                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }

            coloda.Back = true;
            coloda.Active = true;
            coloda.Multiselect = true;
            coloda.cHandler += coloda_cHandler;
            main2.AddView(coloda.bsw);

            allow = true;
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
            Data.state = 0;
            if (Data.score == 1) Data.s4et = 0;
            else
            if (Data.score == 2) Data.s4et = -1 * 52;
            else
            if (Data.score == 3) Data.s4et = -1 * 52 + mUtils.Stat.vegas;

            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);

            StopTimer();
            if(!regenerate) mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            makecolumns();
            setbaseimages();

            if (Data.score == 2 || Data.score == 3)
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;

            CColGen random_generator = new CColGen();
            random_generator.suits = Data.ggd.suits;
            random_generator.Decs = Data.ggd.numdeck + 1; 
            random_generator.Back = !(Data.ggd.allopen == 1); 
            if(Data.ggd.cards != null) random_generator.ranges = Data.ggd.cards;
            random_generator.Generate(regenerate);
            deal(random_generator);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();

            PanelState();

            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(CColGen c)
        {
            Card ca = null;

            Data.User1 = -1;
            Data.User2 = -1;
            Data.User3 = -1;
            Data.User4 = -1;

            int dec = 0;
            int dec2 = 0;

            int ndec = -1;
            int ndec2 = -1;

            int d = 0;

            int endec = -1;
            int endec2 = -1;

            int ed = 0;

            int i = 0;
            int j = 0;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                for (j = 0; j < Data.ggd.basecard; j++)
                {
                    int ran = Data.ggd.draw;
                    int suit = Data.ggd.draw;
                    deck[i].Add(new Card(ran, suit));
                    deck[i][j].row = i;
                    deck[i][j].col = j;
                    // обычная карта
                    deck[i][j].EmptySuit = false;
                    if (Data.ggd.NoBuild != null)
                        if (Data.ggd.NoBuild.Contains(i*Data.ggd.basecard+j))
                            deck[i][j].Disabled = true;
                }
            }

            do
            {
                // Выбор случайной стартовой позиции из разрешенных
                dec = c.r.Next(0, Data.ggd.ca);
                dec2 = c.r.Next(0, Data.ggd.basecard);
            } while (deck[dec][dec2].Disabled == true);

            // Если есть первая карта-пустышка, генерируем ее позицию:
            if (Data.ggd.deal[0] > 0)
            {
                // Генерация случайного номера пустышки (от 1 до 13)
                d = c.r.Next(1, 14);

                do
                {
                    // Позиция игрового поля для первой карты-пустышки
                    ndec = c.r.Next(0, Data.ggd.ca);
                    ndec2 = c.r.Next(0, Data.ggd.basecard);
                } while (deck[ndec][ndec2].Disabled == true || (dec == ndec && dec2 == ndec2));

                deck[ndec][ndec2].@set(Data.ggd.draw, d);
                // Помечаем эту карту как пустышку
                deck[ndec][ndec2].EmptySuit = true;

                // Сохраняем позиции карты-пустышки. Флаг -1 означает, что пустышек нет
                Data.User1 = ndec;
                Data.User2 = ndec2;
            }

            // Если есть вторая карта-пустышка, генерируем ее позицию:
            if (Data.ggd.deal[0] > 1)
            {
                ed = c.r.Next(1, 14);
                do
                {
                    endec = c.r.Next(0, Data.ggd.ca);
                    endec2 = c.r.Next(0, Data.ggd.basecard);
                } while (deck[endec][endec2].Disabled == true || (dec == endec && dec2 == endec2) || (ndec == endec && ndec2 == endec2));
                deck[endec][endec2].@set(Data.ggd.draw, ed);
                deck[endec][endec2].EmptySuit = true;
                Data.User3 = endec;
                Data.User4 = endec2;
            }

            ca = c.Get();
            deck[dec][dec2].@set(ca.Suit, ca.Range);

            while ((ca = c.Get()) != null)
            {
                ca.Back = true;
                coloda.Add(ca);
            }
        }

        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
            {
                Deck target = c.pd as Deck;
                if (!target.IsStack)
                    return target;
            }
            return null;
        }

        public override void DealNext()
        {
            if (numdecks != null && numdecks.Count > 0)
            {
                int _td = numdecks[0];

                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_td = target[_td];

                Data.stop = 1;
                fakecardmove(
                    coloda.view.getRelativeLeft(canva),
                    coloda.view.getRelativeTop(canva),
                    T_td.view.getRelativeLeft(canva),
                    T_td.view.getRelativeTop(canva),
                    200,
                    T_sr
                );
                numdecks.RemoveAt(0);
                m_cards.RemoveAt(0);

                Card._Handler.PostDelayed(() => {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
                }, 350L);
            }
            else Data.stop = 0; // Animation done 
        }

        public override void DealGolf()
        {
            Data.stop = 1;
            fakecardmove(
                T_td.view.getRelativeLeft(canva),
                T_td.view.getRelativeTop(canva),
                T_cd.getRelativeLeft(canva),
                T_cd.getRelativeTop(canva),
                200,
                T_sr
            );
            Card._Handler.PostDelayed(() =>
            {
                T_cd.Hidden = false; fakecardremove(); Data.stop = 0; chk();
            }, 350L);
        }

        public override void autofinishStart()
        {

        }

        private bool chkend()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    if (deck[i][j].Disabled == false)
                        if (deck[i][j].Range == Data.ggd.draw || deck[i][j].EmptySuit == true)
                            return false;
                }
            }
            return true;
        }

        private Deck SelectedTarget()
        {
            for (int i = 0; i < Data.ggd.ct; i++)
                if (target[i].FirstSelected() != null)
                    return target[i];

            return null;
        }

        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            if (TargetFromCard(c) != null)
            {
                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();
                return true;
            }
            return false;
        }
        void Deselect()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].DeselectAll();
            }
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                target[i].DeselectAll();
            }
        }

        static byte[] deckbytes = new byte[] { 0xD3, 0xD3, 0xD3, 0 };
        static byte[] targetbytes = new byte[] { 0xD4, 0xD4, 0xD4, 0 };
        static byte[] cbytes = new byte[] { 0xD5, 0xD5, 0xD5, 0x1 };

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deckbytes[3] = (byte)i;
                deck[i].SaveToStream(deckbytes, stream);
            }
            for (int i = 0; i < target.Length; i++)
            {
                targetbytes[3] = (byte)i;
                target[i].SaveToStream(targetbytes, stream);
            }

            coloda.SaveToStream(cbytes, stream);

            if (!isundo)
                undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;

            allow = false;
            if (Data.FromBytes(array))
            {
                if(!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();
                setbaseimages();

                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    deckbytes[3] = (byte)i;
                    deck[i].clear(false);
                    deck[i].FromBytes(deckbytes, array);

                    for (int t = 0; t < Data.ggd.basecard; t++)
                    {
                        deck[i][t].row = i;
                        deck[i][t].col = t;
                    }
                }
                if (Data.User1 != -1 && Data.User2 != -1)
                    deck[Data.User1][Data.User2].EmptySuit = true;
                if (Data.User3 != -1 && Data.User4 != -1)
                    deck[Data.User3][Data.User4].EmptySuit = true;
                for (int i = 0; i < target.Length; i++)
                {
                    targetbytes[3] = (byte)i;
                    target[i].clear(false);
                    target[i].FromBytes(targetbytes, array);
                    target[i].State();
                }

                coloda.clear(false);
                coloda.FromBytes(cbytes, array);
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
        private void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++) 
                target[i].State();
        }

        public LGBoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);

            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity); 

            Card.DisableMode = 1;

            canva.AddView(panel);
            PanelState();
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

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            Data.bonus = 0;

            if (coloda.Count > 0)
            {
                makeundo();

                if (Data.ggd.anytoempty == 1)
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].clear(true);
                
                if (m_cards == null || numdecks == null)
                { m_cards = new List<Card>(); numdecks = new List<int>(); }
                else
                { m_cards.Clear(); numdecks.Clear(); }

                for (int i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                {
                    if (Card.SAnimation)
                    {
                        Card _c = coloda[0];
                        coloda.Remove(_c, false);
                        _c.Back = false;

                        _c.Hidden = true;
                        target[i].Insert(_c, 0);
                        m_cards.Add(_c);
                        numdecks.Add(i);
                    }
                    else
                    {
                        Card _c = coloda[0];
                        coloda.Remove(_c, false);
                        _c.Back = false;

                        target[i].Insert(_c, 0);
                    }
                }

                if (Card.SAnimation) dm(BoardState.DealNext);
            }
            else
            {
                mSound.PlayEffect("/Sound/Error.mp3");
            }
        }
        private void makeundo()
        {
            //Save current state
            MemoryStream mem = new MemoryStream();
            SaveStateToStream(mem, true);
            undo.Add(new UndoItem(mem));

            dm(BoardState.Undo);
        }

        private Cards GetNeighbors(Card to)
        {
            Cards rt = new Cards();

            int row = to.row;
            int col = to.col;

            if (col > 0) rt.Add(deck[row][col - 1]);
            if (col < Data.ggd.basecard - 1) rt.Add(deck[row][col + 1]);
            if (row > 0) rt.Add(deck[row - 1][col]);
            if (row < Data.ggd.ca - 1) rt.Add(deck[row + 1][col]);

            for (int a = rt.Count - 1; a >= 0; a--)
            {
                if (rt[a].Range == Data.ggd.draw)
                    rt.Remove(rt[a]);
            }

            return rt;
        }
        private bool CanDrop(Card card, Card to)
        {
            int row = to.row;
            int col = to.col;

            Card c;

            if (to.Disabled == true) return false;

            if (to.Range != Data.ggd.draw && !to.EmptySuit) return false; //Только в карты-пустышки или свободное место
            if (to.EmptySuit && card.Range != to.Range) return false; //Проверка на равенство 

            if (Data.ggd.deal.Length > 2 && Data.ggd.deal[2] == 1)
            { //Gauntlet
                // Если хотябы одна карта с той же мастью или достоинством
                Cards ns = GetNeighbors(to);
                if (ns.Count == 0) return false;
                if (ns.FirstBySuite(card.Suit) != null) return true;
                if (ns.FirstByRange(card.Range) != null) return true;
                return false;
            }
            else
            if (Data.ggd.deal.Length > 1 && Data.ggd.deal[1] == 1)
            { //Except    
                // Проверяем отсутствие такой же карты в строках и столбцах.
                for(int cu = 0; cu < deck[row].Count; cu++)
                    if (deck[row][cu].Range == card.Range) return false;
                for(int ri = 0; ri < deck.Length; ri++)
                    if (deck[ri][col].Range == card.Range) return false;
				
                Cards ns = GetNeighbors(to);
                if (ns.Count == 0) return false;
                if (ns.FirstBySuite(card.Suit) != null) return false; // Есть в сетке карта той же масти
				// Номер следующей карты в любом порядке (возрастания или убывания)
                if (ns.FirstByRange(Data.NextRange(card.Range, 1)) != null) return false; // Есть в сетке карта следующей в порядке возрастания
                if (ns.FirstByRange(Data.NextRange(card.Range, -1)) != null) return false; // Есть в сетке карта следующей в порядке убывания
                return true;
            }
            else
            { //Normal
                if (row > 0)// Карта выше
                {
                    c = deck[row - 1][col];
                    if (c.Range != Data.ggd.draw && !c.EmptySuit)
                    {//не пустая
                        if (Data.NextRange(card.Range, 1) == c.Range || Data.NextRange(card.Range, -1) == c.Range)
                            return true;
                    }
                }
                if (row < Data.ggd.ca - 1)// Карта ниже
                {
                    c = deck[row + 1][col];
                    if (c.Range != Data.ggd.draw && !c.EmptySuit)
                    {//не пустая
                        if (Data.NextRange(card.Range, 1) == c.Range || Data.NextRange(card.Range, -1) == c.Range)
                            return true;
                    }
                }
                if (col < Data.ggd.basecard - 1)// Карта справа
                {
                    c = deck[row][col + 1];
                    if (c.Range != Data.ggd.draw && !c.EmptySuit)
                    {//не пустая
                        if (Data.NextRange(card.Range, 1) == c.Range || Data.NextRange(card.Range, -1) == c.Range)
                            return true;
                    }
                }
                if (col > 0)// Карта слева
                {
                    c = deck[row][col - 1];
                    if (c.Range != Data.ggd.draw && !c.EmptySuit)
                    {//не пустая
                        if (Data.NextRange(card.Range, 1) == c.Range || Data.NextRange(card.Range, -1) == c.Range)
                            return true;
                    }
                }
            }

            return false;
        }

        #region DecK Handlers
        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:

                    Deselect();
                    break;

                case CardAction.Tap:


                    if (e.Card.Range == Data.ggd.draw || e.Card.EmptySuit)
                    {//Only empty
                        Deck _tdm = SelectedTarget();
                        if (_tdm == null)
                        { //Auto select
                            if (target.Length == 1)
                                if (target[0].Count > 0)
                                    _tdm = target[0];
                        }

                        if (_tdm != null && CanDrop(_tdm[0], e.Card))
                        {
                            makeundo();
                            Score(10);
                            if (Card.SAnimation)
                            {
                                Card _sr = _tdm[0];
                                T_sr = _sr; T_cd = e.Card; T_td = _tdm;
                                if (e.Card.EmptySuit)
                                {
                                    e.Card.EmptySuit = false;
                                    if (Data.User1 == e.Card.row && Data.User2 == e.Card.col)
                                    {
                                        Data.User1 = -1;
                                        Data.User2 = -1;
                                    }
                                    if (Data.User3 == e.Card.row && Data.User4 == e.Card.col)
                                    {
                                        Data.User3 = -1;
                                        Data.User4 = -1;
                                    }
                                }
                                e.Card.@set(_sr.Suit, _sr.Range);
                                _tdm.Remove(_sr, false);
                                _sr.Back = false;
                                _sr.Hidden = true;
                                e.Card.Hidden = true;
                                dm(BoardState.DealGolf);
                            }
                            else
                            {
                                Card _sr = _tdm[0];
                                if (e.Card.EmptySuit)
                                {
                                    e.Card.EmptySuit = false;
                                    if (Data.User1 == e.Card.row && Data.User2 == e.Card.col)
                                    {
                                        Data.User1 = -1;
                                        Data.User2 = -1;
                                    }
                                    if (Data.User3 == e.Card.row && Data.User4 == e.Card.col)
                                    {
                                        Data.User3 = -1;
                                        Data.User4 = -1;
                                    }
                                }
                                e.Card.@set(_sr.Suit, _sr.Range);
                                _tdm.Remove(_sr, false);

                                chk();
                            }
                        }
                    }
                    break;

            }
        }
        public override bool IsTarget(Card c, Cards d)
        {
            // нельзя выполнять ход
            return false;
        }
        public override bool IsTarget(Card c, Card d)
        {
            //можно выполнять ход, если возвращает true
            return CanDrop(c, d);
        }

        void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    Card c = e.obj2 as Card;
                    if (c != null)
                    {
                        Deck target = sender as Deck;

                        makeundo();
                        Score(10);
                        if (c.EmptySuit)
                        {
                            c.EmptySuit = false;
                            if (Data.User1 == c.row && Data.User2 == c.col)
                            {
                                Data.User1 = -1;
                                Data.User2 = -1;
                            }
                            if (Data.User3 == c.row && Data.User4 == c.col)
                            {
                                Data.User3 = -1;
                                Data.User4 = -1;
                            }
                        }
                        c.@set(e.Card.Suit, e.Card.Range);
                        target.Remove(e.Card, false);
                    }
                    Deselect();
                    break;
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    if (e.Card.IsSelected) e.Card.Deselect();
                    else
                    {
                        Deselect();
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
        #endregion

        int panelWidth;
        int panelHeight;
        int dy;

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

            if (w == 0 || h == 0 || !allow) return;

            int rows = Data.ggd.ca + 1; // количество строк
            int dcol = Data.ggd.basecard; //Количество колонок в колоде

            int col = w / dcol;
            int cw = (int)(col * 0.8);
            int ch = Card.shfromw(cw);

            // уменьшаем карту, пока все строки не поместятся по высоте
            while (ch * (rows + 1) >= h)
                ch--;

            cw = Card.swfromh(ch);
            Cards._cw = cw;
            Cards._ch = ch;
            dy = h - ch;

            panel.SetWH(panelWidth, panelHeight);

            main.SetWH(w, dy-1 >= 0 ? dy-1 : 0);
            main2.SetWH(w, ch);

            ChkCardSize();

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(col * dcol, ch);
            }

            for (int i = 0; i < target.Length; i++)
            {
                target[i].Size(cw, ch, cw + 1);
            }
            coloda.Size(cw, ch, 0);
        }
    }
}
