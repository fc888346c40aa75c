using System;
using System.Collections.Generic;
using System.Linq;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;
using System.IO;
using Android.Graphics;
using Android.Util;

namespace fenmevan
{
    public class BCBoard : CGameEngine
    {
        // INIT, INITIAL ----------------------------------------------------

        public LinearLayout panel;
        public RelativeLayout cnv;

        public RowLayout main2;

        private DeckUniversal[] work;
        private DeckUniversal[] target;
        private DeckUniversal coloda;

        private Card T_sr = null;
        private List<Card> tomove = null;
        private List<View> tomovebase = null;
        private List<View> tomovetarget = null;

        private bool allow = false; // Можно ли делать рестайл при повороте

        private int dy;

        public BCBoard(RelativeLayout ccc)
            : base(ccc)
        {
            panel = new LinearLayout(Card._Activity);
            cnv = new RelativeLayout(Card._Activity);

            main2 = new RowLayout(Card._Activity);

            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;

            mUtils.Stat.Load();
        }

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            // Подгоняем размер игрового стола под размер панели IgPan
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Dispose()
        {
        }

        public override void DealNext()
        {
            if (tomove != null)
            {
                if (tomove.Count > 0)
                {
                    T_sr = tomove[0];

                    // Запрещено двигать карты
                    Data.stop = 1;
                    fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0]
                        .getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 250, T_sr);
                    tomove.RemoveAt(0);
                    tomovebase.RemoveAt(0);
                    tomovetarget.RemoveAt(0);

                    Card._Handler.PostDelayed(delegate
                    {
                        T_sr.Hidden = false;
                        fakecardremove();

                        dm(BoardState.DealNext);
                    }, 350);
                }
                else
                {
                    Data.stop = 0;
                    chk();
                }
            }
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }


        private static bool CanSelect(Card c)
        {
            if (c.pd.Type == DeckType.Tableau)
            {
                if (c.pd.U0 < Data.ggd.TdF) return false;
            }
            return true;
        }

        public override bool ForMove(Card c)

        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            if (!CanSelect(c)) return false;

            int i;
            for (i = 0; i < Data.ggd.ca; i++)// Снимаем выделение со всего, что только есть
                work[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)// Снимаем выделение со всего, что только есть
                target[i].DeselectAll();
            c.Select05();
            return true;
        }

        // Вот что нужно сохранять!!! 
        // Сохраняет состояние игры в поток stream 	
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            int j;
            byte[] n;

            for (j = 0; j < Data.ggd.ca; j++)
            {
                n = new byte[4] { 211, 211, 211, (byte)j };
                work[j].SaveToStream(n, stream);
            }
            for (j = 0; j < target.Length; j++)
            {
                n = new byte[4] { 212, 212, 212, (byte)j };
                target[j].SaveToStream(n, stream);
            }

            n = new byte[4] { 213, 213, 213, (byte)1 };
            coloda.SaveToStream(n, stream);

            if (!isundo)
            {
                // Вызов Save() именно тут обеспечивает соответствие между Undo и
                undo.Save();// так как был вызван этой функцией для записи 
            }

            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load(); // Для LoadState из потока false
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();
                setbaseimages();

                int j;
                byte[] n;

                for (j = 0; j < Data.ggd.ca; j++)
                {
                    n = new byte[4] { 211, 211, 211, (byte)j };
                    work[j].clear(false);
                    work[j].FromBytes(n, array);
                }
                for (j = 0; j < target.Length; j++)
                {
                    n = new byte[4] { 212, 212, 212, (byte)j };
                    target[j].clear(false);
                    target[j].FromBytes(n, array);
                    target[j].State();
                }

                n = new byte[4] { 213, 213, 213, (byte)1 };
                coloda.clear(false);
                coloda.FromBytes(n, array);
                coloda.State();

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


        // NEXT ----------------------------------------------------
        public override void Update()// Должен время от времени вызываться!
        {
            // Обновление позиций всех карт
            if (work != null)
                for (int j = 0; j < work.Length; j++)
                    work[j].Update();

            // Обновление позиций всех карт
            if (target != null)
                for (int j = 0; j < target.Length; j++)
                    target[j].Update();

            if (coloda != null)
                if (coloda != null)
                    coloda.Update();
        }
        public override void TimerProc()
        {
            Data.time++;//секунды

            if (Data.score == 1 && Data.time % 10 == 0)
                if (Data.s4et - 2 >= 0)
                    Data.s4et -= 2;
            infoupdate();
        }

        // Score ======================================================
        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
                return;
            }
            if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et += 10;
                infoupdate();
            }
        }


        // Make columns ================================================
        private void makecolumns()
        {
            main2.RemoveAllViews();
            cnv.RemoveAllViews();

            int j;

            // Чистка при повторном создании
            if (work != null)
            {
                for (j = 0; j < work.Count(); j++)
                {
                    if (work[j] != null)
                    {
                        work[j].cHandler -= my_cHandler;
                        work[j].clear(false);
                    }
                }
            }

            // Чистка при повторном создании
            if (target != null)
            {
                for (j = 0; j < target.Count(); j++)
                {
                    if (target[j] != null)
                    {
                        target[j].cHandler -= my_cHandler;
                        target[j].clear(true);
                    }
                }
            }



            if (coloda != null)
            {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }


            work = new DeckUniversal[Data.ggd.ca];
            target = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
            coloda.Type = DeckType.Stack;


            for (j = 0; j < Data.ggd.ca; j++)
            {
                work[j] = new DeckUniversal();
                work[j].OneCard = true;
                work[j].Active = true;
                work[j].Back = false;//открытые колоды
                work[j].Multiselect = false;
                work[j].DropZone = true;
                work[j].Type = DeckType.Tableau;
                work[j].U0 = j;
                work[j].U1 = j / Data.ggd.TdF;
                if (Data.ggd.Spec != null)
                {
                    work[j].Spec = Data.ggd.Spec[j];
                }
                else
                {
                    work[j].Spec = Special.None;
                }
                work[j].cHandler += my_cHandler;
                cnv.AddView(work[j].sp);
            }
            for (j = 0; j < target.Length; j++)
            {
                target[j] = new DeckUniversal();
                target[j].OneCard = true;
                target[j].Active = true;
                target[j].Back = false;//открытые колоды
                target[j].Type = DeckType.Foundation;

                if (Data.ggd.targetorcell != null)
                    target[j].FreeCell = Data.ggd.targetorcell[j];
                else
                    target[j].FreeCell = 0;

                if (Data.ggd.TargetBuild != null)
                    target[j].Build = Data.ggd.TargetBuild[j];

                if (Data.ggd.TargetBase != null)
                    target[j].TargetBase = Data.ggd.TargetBase[j];

                main2.AddView(target[j].sp);

                target[j].cHandler += my_cHandler;
            }


            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.OneCard = true;
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.Type = DeckType.Stack;
                coloda.Active = true;

                main2.AddView(coloda.sp);

                coloda.cHandler += Coloda_cHandler;
            }

            allow = true;
            resize();
        }

        private void Coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(bool regenerate = false)//Запускается при нажатии кнопки "New Deal"
        {
            Data.state = 0;


            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;
            Data.User1 = 0;

            Data.time = 0;
            Data.stop = 0;
            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.setggd();

            // Чистка при повторном создании
            makecolumns();
            setbaseimages();

            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;
            }


            int j;

            // Создаем колоду
            CColGen deck = new CColGen();
            deck.suits = Data.ggd.suits;
            deck.ranges = Data.ggd.cards;
            deck.Decs = Data.ggd.numdeck + 1;
            deck.Back = !(Data.ggd.allopen == 1);
            deck.Generate(regenerate);

            Card c = null;
            for (j = 0; j < Data.ggd.ca && deck.Count > 0; j++)
            {
                if (deck.Count > 0)
                {
                    if (j < Data.ggd.TdF)
                        c = deck.GetRange(Card.RangeA);
                    else
                        c = deck.Get();
                    c.Back = false;
                    work[j].Add(c);//Открытая колода
                }
            }
            c = deck.Get();
            // Первая карта начинает target
            target[0].Add(c);

            // Остаётся колода
            while ((c = deck.Get()) != null)
                coloda.Add(c);

            // Запоминаем для отмены
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        // Роутер ===================================================
        private static DeckUniversal DeckFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckUniversal && (c.pd as DeckUniversal).Type == DeckType.Tableau)
                    return c.pd as DeckUniversal;
            return null;
        }
        private static DeckUniversal TargetFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is DeckUniversal)
                {
                    DeckUniversal o = c.pd as DeckUniversal;
                    if (o.Type == DeckType.Foundation)
                        return o;
                }
            return null;
        }
        private Card Selected()
        {
            Card c = null;
            for (int j = 0; j < work.Count(); j++)
                if ((c = work[j].FirstSelected()) != null)
                    return c;
            for (int j = 0; j < target.Count(); j++)
                if ((c = target[j].FirstSelected()) != null)
                    return c;
            return c;
        }
        private bool chkend()
        {
            if (coloda.Count > 0)
                return false;
            for (int j = 0; j < target.Length; j++)
                if (target[j].Count > 0)
                    return false;
            for (int j = 0; j < Data.ggd.ca; j++)
                if (work[j].Count > 0 && work[j].U1 != 0)
                    return false;
            // Если дошли до сюда, значит игра выиграна
            return true;
        }


        // Функции игры ====================================================

        private bool Select(Card c)
        {

            // Перевернутые карты трогать нельзя
            if (c.Back) return false;

            if (Data.time == 0) StartTimer();


            if (Data.ggd.basecard == 0)
            {// Фоновая карта на дне определяется картой target0
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            int j;
            // ВЫЯСНЯЕМ КТО ЭТО, target или work или какая там колода?
            DeckUniversal t = TargetFromCard(c);
            if (t != null)
            {
                for (j = 0; j < Data.ggd.ct; j++)// Снимаем выделение
                    target[j].DeselectAll();
                // Выделяем
                t.Select(c);
                // Нужно убрать выделение со всего остального
                for (j = 0; j < Data.ggd.ca; j++)
                    work[j].DeselectAll();
                return true;
            }

            // Может это колода? перемещение из колоды вообще запрещено!
            t = DeckFromCard(c);
            if (t == null)// Перемещение только из флудов! 
                return false;

            // Есть выделенный флюд? Снимаем выделение со всего
            for (j = 0; j < Data.ggd.ca; j++)
                work[j].DeselectAll();

            for (j = 0; j < Data.ggd.ct; j++)// Снимаем выделение
                target[j].DeselectAll();

            // Выделяем весь флюд
            c.Select();

            return true;

        }

        private void Deselect()
        {
            // Снимаем выделение
            int j = 0;
            for (j = 0; j < Data.ggd.ca; j++)
                work[j].DeselectAll();
            for (j = 0; j < Data.ggd.ct; j++)// Снимаем выделение
                target[j].DeselectAll();

        }

        private void setbaseimages(bool empty = false)
        {
            for (int j = 0; j < target.Length; j++)
            {
                target[j].State();
            }
        }

        private void deck_PointerPressed(DeckUniversal d)
        {
            if (Data.stop == 1) return;

            if (d != null)
            {
                if (d.Count == 0) //Пустая наша колонка
                {

                    // ЕСЛИ есть выделенная карта - выполняем перемещение!
                    Card c = Selected();
                    if (c == null)
                    { // Иначе - снимаем все выделение и выходим
                        Deselect();
                        return;
                    }

                    // Сделать ход, если это допустимо
                    if (CanDrop(d, c))
                    {
                        DeckUniversal from = c.pd as DeckUniversal;
                        makeundo();
                        from.Remove(c, false);
                        d.Insert(new Card(c), 0);

                        Deselect();
                        chk();
                    }


                }
            }
        }
        private void chkempty()
        {
            for (int j = 0; j < Data.ggd.ca; j++)
                if (work[j].U1 == Data.ggd.deal.Length - 1)
                    if (work[j].Count == 0)
                    {
                        if (Card.SAnimation)
                        {
                            tomove = new List<Card>();
                            tomovebase = new List<View>();
                            tomovetarget = new List<View>();

                            if (target[0].Count > 0)
                            {
                                Card c = target[0][0];
                                target[0].Remove(c, false);
                                tomove.Add(c);
                                tomovebase.Add(target[0].sp);
                                tomovetarget.Add(work[j].sp);
                                c.Back = false;
                                c.Hidden = true;
                                work[j].Insert(c, 0);
                            }
                            else if (coloda.Count > 0)
                            {
                                Card c = coloda[0];
                                coloda.Remove(c, false);
                                tomove.Add(c);
                                tomovebase.Add(coloda.sp);
                                tomovetarget.Add(work[j].sp);
                                c.Back = false;
                                c.Hidden = true;
                                work[j].Insert(c, 0);
                            }
                        }
                        else
                        {
                            mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                            if (target[0].Count > 0)
                            {
                                Card c = target[0][0];
                                target[0].Remove(c, false);
                                c.Back = false;
                                work[j].Insert(c, 0);
                            }
                            else if (coloda.Count > 0)
                            {
                                Card c = coloda[0];
                                coloda.Remove(c, false);
                                c.Back = false;
                                work[j].Insert(c, 0);
                            }
                        }
                    }
            if (Card.SAnimation)
                if (tomove != null)
                    if (tomove.Count > 0)
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        dm(BoardState.DealNext);
                    }
        }

        private void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            if (coloda.Count > 0)
            {

                if (sender != null)
                    makeundo();

                if (Card.SAnimation)
                {
                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomovetarget = new List<View>();

                    for (int i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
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
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        c.Back = false;
                        target[i].Insert(c, 0);
                    }
                }

            }
            else
            {
                if (Data.redeal2 > 0 && target[0].Count > 0)
                {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    if (sender != null)
                        makeundo();

                    while (target[0].Count > 0)
                    {
                        Card c = null;
                        c = target[0][target[0].Count - 1];
                        target[0].Remove(c, false);
                        coloda.Add(c);
                    }


                    Data.redeal2--;
                }
                else
                {
                    mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
        }

        private void makeundo()
        {
            // Запоминаем состояние для Undo
            MemoryStream ms = new MemoryStream();
            this.SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        private static bool CanDrop(DeckUniversal d, Card c)
        {
            // Может быть нет места или t == null бывает 
            if (d == null)
                return false;

            DeckUniversal from = c.pd as DeckUniversal;

            if (d.Type != DeckType.Tableau) return false;

            if (from != null)
            {
                if (from.Type == DeckType.Foundation)
                {
                    if (d.U1 != Data.ggd.deal.Length - 1)
                        return false;
                    if (d.Count > 0)
                    {
                        // должно быть следующим по масти;
                        if (Data.IsNext(d[0], c, false, false) && !Data.IsColor(d[0], c, false, false))
                            return true;
                    }
                    else
                    {
                        // Можно на пустой target
                        return true;
                    }
                }
                else
                if (from.Type == DeckType.Tableau)
                {
                    // Движение возможно только на следующий target
                    if ((from.U1 - d.U1) != 1)
                        return false;

                    if (d.Count > 0)
                    {
                        // должно быть следующим по масти;

                        if (d.U1 > 0)
                        {
                            if (Data.IsNext(d[0], c, false, false) && !Data.IsColor(d[0], c, false, false))
                                return true;
                        }
                        else
                        { // Первый target - совпадает по масти
                            d.SEQ = SequenceChk.SameSuit;
                            if (Data.IsNext(c, d[0], false, false) && Data.IsTargetColor(d[0], c, false))
                                return true;
                        }
                    }
                    else
                    {
                        // Можно на пустой target
                        return true;
                    }

                }
            }

            return false;
        }

        public override bool IsTarget(Card c, Card d) { return false; }
        public override bool IsTarget(Card c, Cards d)
        {
            return CanDrop(d as DeckUniversal, c);
        }

        // OBRABOTKA EVENTS  ========================================
        private void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();

            DeckUniversal d = sender as DeckUniversal;

            // Пустая колонка - ход на пустое место
            if (d.Count == 0)
                if (d.Type == DeckType.Tableau)
                {
                    deck_PointerPressed(d);
                    return;
                }

            CardAction action = e.Action;
            switch (action)
            {
                case CardAction.DTap:// Снимаем выделение
                    Deselect();
                    break;
                case CardAction.Drop:// карта брошена (или tap на карте)

                    // Простое "бросание", не разновидность тапа

                    object c = e.obj;
                    if (c == null)
                    {
                        Deselect();
                        break;
                    }
                    else
                    if (c is DeckUniversal)
                    {
                        DeckUniversal dd = c as DeckUniversal;//
                        if (CanDrop(dd, e.Card))
                        {
                            Card f = e.Card;
                            DeckUniversal from = (e.Card.pd as DeckUniversal);
                            makeundo();
                            from.Remove(f, false);
                            dd.Insert(new Card(f), 0);

                            Deselect();
                            if (dd.U1 == 0) Score(1);
                            chk();
                        }
                    }
                    Deselect();
                    break;
                case CardAction.Tap:// сделать ход из любого места

                    // Интерпретация тапа как кучи действий (бросок, двойной тап, ...)

                    Card S = Selected();
                    if (S == null)
                    {
                        if (CanSelect(e.Card))// Если еще ничего не выбрано до нажатия
                            Select(e.Card);
                    }
                    else // иначе - если что-то выбрано ранее
                    if (S.Equals(e.Card))//тоже самое место
                        S.Deselect();//снимаем выделение
                    else //пробуем перебросить выделенное в это место
                    {
                        DeckUniversal dd = e.Card.pd as DeckUniversal;//
                        if (CanDrop(dd, S))
                        {
                            DeckUniversal from = (S.pd as DeckUniversal);
                            makeundo();
                            from.Remove(S, false);
                            dd.Insert(new Card(S), 0);

                            Deselect();
                            if (dd.U1 == 0) Score(1);
                            chk();
                        }
                    }

                    break;
            }
        }

        private void chk()
        {
            chkempty();

            // Проверка на конец игры
            if (chkend())
            {
                Data.stop = 0;

                undo.Clear();
                dm(BoardState.Win);
            }
        }



        int panelWidth = 0;
        int panelHeight = 0;
        // Инициализация размера карты
        void size(int w, int h)
        {

            panelWidth = w;
            panelHeight = h;
            if (work != null)
                resize();
        }
        static int lenh(int ch, int dz)
        {
            int s = 0;
            int sb = 0;
            for (int i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.NoBuild != null)
                    sb += ch * Data.ggd.NoBuild[i];
                s = (int)((dz == 0 ? ch : dz) * i + sb + ch * 0.4);
            }
            return s + ch;
        }
        void resize()
        {
            int w = panelWidth;
            int h = panelHeight;

            int divisor = 0;

            // --- Наибольшая строка - определяем кол-во колонок
            for (int j = 0; j < Data.ggd.deal.Count(); j++)
            {
                if (Data.ggd.deal[j] > divisor) divisor = Data.ggd.deal[j];
            }
            int T_DIVISOR = Data.ggd.ct + (Data.ggd.NoMainDeck == 0 ? 2 : 0);
            if (divisor < T_DIVISOR) divisor = T_DIVISOR;//может три колоды сверху слева, а справа одна колода
            // --- 

            if (w == 0 || h == 0 || !allow) return;


            //--- рассчитаем высоту карты
            int cw;
            int colw = w / divisor;
            int ch = 0, ch2 = 0;
            int padding = 0, extra = 0;
            int scolw = 0;
            if (Data.ggd.NoBuild != null)
                for (int j = 0; j < Data.ggd.ca; j++)
                    scolw += Data.ggd.NoBuild[j];
            if (w > h)
            {
                float ws, whr;
                ch2 = h / (Data.ggd.deal.Count() + 1 + scolw);
                ch = ch2;
                do
                {
                    ch2++;
                    extra = 0;
                    whr = Card.swfromh(ch2);
                    cw = (int)(whr * 0.95);
                    if (lenh(ch2, extra) >= (h - ch2) * 0.8) break;
                    ws = cw * divisor;
                } while (ws < w - divisor * 2);

                while (w <= cw * divisor)
                    cw--;
                ch = Card.shfromw(cw);
            }
            else
            {
                do
                {
                    colw--;
                    cw = (int)(colw * 0.95);
                    ch = Card.shfromw(cw);
                    extra = 0;
                }
                while (lenh(ch, extra) > h - ch && colw > 1);
            }
            Data.cw = cw - 2;
            Data.ch = ch - 2;

            Cards._ch = (int)(Data.ch * coloda.SRC);
            Cards._cw = Card.swfromh(Cards._ch);

            int Ch1 = ch;// Высота одной карты на работе
            dy = h - Ch1;

            //--- Размеры изменены

            // panel меняет размеры при ротации
            panel.SetWH(this.panelWidth, this.panelHeight);
            // Изменяем размер панели и столов
            cnv.SetWH(w, dy);
            main2.SetWH(w, Ch1);
            ChkCardSize();

            // Раскладываем по строкам и колонкам - в новом цикле
            int dyofmiddle = (h - ch - lenh(ch, extra)) / 2;

            // Column ...
            int i1, i2, ssb = 0;
            if (dyofmiddle > 1)
                ssb = dyofmiddle;
            else
                ssb = 0; // На случай очень большого отступа Y, в 4-колоды
            List<Android.Graphics.Point> pp = new List<Android.Graphics.Point>();
            for (int I = 0; I < Data.ggd.deal.Count(); I++)
            {
                if (Data.ggd.NoBuild != null)
                    ssb += ch * Data.ggd.NoBuild[I];
                i2 = ((padding == 0 ? ch : padding)) * I + ssb; //Y   
                i1 = (w - Data.ggd.deal[I] * (2 + cw)) / 2;
                if (i1 < 0) i1 = 0;
                for (int j = 0; j < Data.ggd.deal[I]; j++)
                {
                    Android.Graphics.Point p = new Android.Graphics.Point();
                    p.Y = i2;
                    p.X = i1 + j * cw;//X
                    pp.Add(p);
                }
            }
            // Собственно наложение в колонки
            for (int j = 0; j < work.Length; j++)
            {
                work[j].Size(0);
                work[j].sp.SetXY(pp[j].X, pp[j].Y);

            }


            // Меняем размер target-колонок 			
            for (int j = 0; j < target.Length; j++)
            {
                target[j].Size(colw);
            }

            // Меняем размер колоды
            if (Data.ggd.NoMainDeck == 0)
                coloda.Size(0);


        }

    }
}
