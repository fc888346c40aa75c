using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using static fenmevan.Data;

namespace fenmevan
{
    /// <summary>
    /// Частный класс подсистемы рендеринга для игры FSBoard
    /// </summary>
    public class FSBoard : CGameEngine
    {
        /// <summary>
        /// Колоды столбцов
        /// </summary>
        private DeckUniversal[] deck;
        /// <summary>
        /// Колоды целей
        /// </summary>
        private DeckUniversal[] target;
        /// <summary>
        /// Колода stock
        /// </summary>
        private DeckUniversal coloda;
        /// <summary>
        /// Колода waste
        /// </summary>
        private DeckUniversal coloda3;
        /// <summary>
        /// Промежуточная карта для анимации
        /// </summary>
        private Card T_sr;
        /// <summary>
        /// Очередь карт для анимации
        /// </summary>
        private List<Card> tomove;
        /// <summary>
        /// Очередь откуда карты для анимации
        /// </summary>
        private List<View> tomovebase;
        /// <summary>
        /// Очередь куда карты для анимации
        /// </summary>
        private List<View> tomovetarget;
        /// <summary>
        /// Блокировка создания интерфейса мини-игры
        /// </summary>
        private bool allow;
        /// <summary>
        /// Ширина канвы для прорисовки интерфейса мини-игры
        /// </summary>
        private int panelWidth;
        /// <summary>
        /// Высота канвы для прорисовки интерфейса мини-игры
        /// </summary>
        private int panelHeight;
        /// <summary>
        /// Таблица GridLayout для размещения объектов
        /// </summary>
        public GridLayout main;
        /// <summary>
        /// Таблица расположения объектов
        /// </summary>
        DeckUniversal[,] positions;
        /// <summary>
        /// Обработка изменения размеров канвы
        /// </summary>
        /// <param name="e"></param>
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public override void Dispose()
        {
        }
        /// <summary>
        /// Обработчик таймера
        /// </summary>
        public override void TimerProc()
        {
            Data.time++;
            infoupdate();
        }
        /// <summary>
        /// Начисление очков за ход
        /// </summary>
        /// <param name="s"></param>
        private void Score(int s)
        {
            if(Data.score >= 1) 
            {
                Data.s4et += s;
                infoupdate();
            }
        }
        /// <summary>
        /// Определить колоду столбца по карте
        /// </summary>
        /// <param name="c">Карта</param>
        /// <returns>Колода столбца</returns>
        private DeckUniversal DeckFromCard(Card c)
        {
            for (int i = 0; i < 5; i++) if (deck[i].Contains(c)) return deck[i];
            return null;
        }
        /// <summary>
        /// Определить колоду цели по карте
        /// </summary>
        /// <param name="c">Карта</param>
        /// <returns>Колода цели</returns>
        private DeckUniversal TargetFromCard(Card c)
        {
            for (int i = 0; i < 4; i++) if (target[i].Contains(c)) return target[i];
            return null;
        }
        /// <summary>
        /// Выбранная в данный момент карта
        /// </summary>
        /// <returns></returns>
        private Card Selected()
        {
            Card R = null;
            if ((R = coloda3.FirstSelected()) != null) return R;
            for (int i = 0; i < 5; i++)
                if ((R = deck[i].FirstSelected()) != null)
                    return R;
            return R;
        }
        /// <summary>
        /// На пустую позицию ставим новую карту
        /// </summary>
        /// <param name="d"></param>
        private void ToSpace(DeckUniversal d)
        {
            if(d.Type == DeckType.Tableau)
                if(d.Count == 0)
                    if(Data.mode == Games.CORNERS || Data.mode == Games.CZARINA)
                        if (coloda.Count > 0)
                        {
                            mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                            Card c;
                            if (Card.SAnimation) 
                            {
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                c = coloda[0];
                                tomove.Add(c);
                                tomovebase.Add(coloda.sp);
                                tomovetarget.Add(d.sp);
                                coloda.Remove(c, false);
                                c.Hidden = true;
                                c.Back = false;
                                d.Add(c);
                                dm(BoardState.DealNext);
                                return;
                            }
                            else
                            {
                                c = coloda[0];
                                coloda.Remove(c, false);
                                c.Back = false;
                                d.Add(c);
                            }
                        }
        }
        /// <summary>
        /// Проверка готовности автофиниша
        /// </summary>
        /// <returns></returns>
        private int chkauto()
        {
            int manipulations = 0;
            if(coloda3.Count > 0) return 0;
            if (coloda.Count > 0) return 0;
            int d;
            for (d = 0; d < 4; d++) if (target[d].Count == 0) return 0;
            for (d = 0; d < 5; d++)
            {
                for (int j = 0; j < deck[d].Count; j++)
                {
                    if (deck[d][j].Back) return 0;
                    if(j < deck[d].Count - 1)
                        if (!IsNext(deck[d][j + 1], deck[d][j])) return 0;
                }
                manipulations = manipulations + deck[d].Count;
            }
            return manipulations;
        }
        /// <summary>
        /// Проверка, пусты ли все колоды столбцов
        /// </summary>
        private bool IsDecksEmpty()
        {
            for (int b = 0; b < 5; b++)
            {
                if (deck[b].Count > 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Запуск автофиниша
        /// </summary>
        private void autofinish()
        {
            bool noNext = true;
            tomove = new List<Card>();
            tomovebase = new List<View>();
            tomovetarget = new List<View>();
            while (!IsDecksEmpty() & noNext)
            {
                noNext = false;
                for (int i = 0; i < 5; i++)
                {
                    if (deck[i].Count > 0)
                    {
                        Card source = deck[i][0];
                        for (int j = 0; j < 4; j++)
                        {
                            Card target2 = target[j][0];
                            if (IsNext(source, target2) && target2.Suit == source.Suit)
                            {
                                DeckUniversal sourceDeck = deck[i];
                                DeckUniversal targetDeck = target[j];
                                source.Hidden = true;
                                sourceDeck.Remove(source, false);
                                targetDeck.Insert(source, 0);
                                tomove.Add(source);
                                tomovebase.Add(sourceDeck.sp);
                                tomovetarget.Add(targetDeck.sp);
                                Score(5);
                                noNext = true; // Если удалось перенести карту, считаем что есть следующая карта, которую можно поставить в цель
                                break;
                            }
                        }
                    }
                }
            }
            dm(BoardState.DealNext);
        }
        /// <summary>
        /// Проверка на выигрыш (достигнута последняя карта в целях)
        /// </summary>
        /// <returns></returns>
        private bool chkend()
        {
            if (coloda3.Count > 0) return false;
            if (coloda.Count > 0) return false;
            for (int i = 0; i < 5; i++)
            {
                if (deck[i].Count > 0) return false;
            }
            return true;
        }
        /// <summary>
        /// Выбранная колода с карты столбца
        /// </summary>
        /// <returns></returns>
        private DeckUniversal SelectedDeck()
        {
            for (int i = 0; i < 5; i++)
                if (deck[i].FirstSelected() != null)
                    return deck[i];
            return null;
        }
        /// <summary>
        /// Выбранная карта в stack
        /// </summary>
        /// <returns></returns>
        private Card SelectedFromColoda()
        {
            Card R = null;
            if ((R = coloda3.FirstSelected()) != null)
                return R;
            return null;
        }
        /// <summary>
        /// Проверка совпадения масти карт
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool IsColor(Card c1, Card c2)
        {
            bool R = false;
            if (c1.Suit == c2.Suit) // Если масти совпадают, то карты одного цвета
                R = true;
            return R;
        }
        /// <summary>
        /// Выбор карты
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool Select(Card c)
        {
            if (c.Back) return false; // Если карта, которую пытаются выбрать, лежит рубашкой вверх, то выбор не состоялся, вернуть false
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
            if (Data.time == 0) StartTimer(); // Это отсчет времени

            if (coloda3.Contains(c))
            {
                coloda3.Select(c); // взяли карту из stack
                for (int i = 0; i < 5; i++) deck[i].DeselectAll();
                for (int i = 0; i < 4; i++) target[i].DeselectAll(); // для выбранных колод (с карт колод и целей) делаем сброс выбранности
                return true; // Возвращаем положительный результат выбора
            }
            DeckUniversal d = TargetFromCard(c);
            if (d != null)
            {
                d.Select(c); // Выбрали карту из цели
                for (int i = 0; i < 5; i++) deck[i].DeselectAll();
                coloda3.DeselectAll(); // для всех выбранных колод (с карт колод и целей) делаем сброс выбранности
                return true;
            }
            if (DeckFromCard(c) == null) return false; // Если выбранная карта не принадлежит ни одной колоде столбца, то выбор провалился
            for (int i = 0; i < 5; i++) deck[i].DeselectAll();
            for (int i = 0; i < 4; i++) target[i].DeselectAll();
            coloda3.DeselectAll(); // для всех выбранных колод (с карт колод и целей) делаем сброс выбранности
            c.Select(); // Помечаем выбранную карту как выбранную
            return true; // Возвращаем результат, выбор удался
        }
        /// <summary>
        /// Сброс выделения карты
        /// </summary>
        private void Deselect()
        {
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО, ЕСЛИ ТОЛЬКО КОНКРЕТНАЯ МИНИ-ИГРА НЕ ТРЕБУЕТ ЭТО СДЕЛАТЬ
            int i = 0;
            for (i = 0; i < 5; i++) deck[i].DeselectAll();
            for (i = 0; i < 4; i++) target[i].DeselectAll();
            coloda3.DeselectAll();
        }
        /// <summary>
        /// Перемещение карты в цель
        /// </summary>
        public override void DealNext()
        {
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
            if (tomove != null)
                if (tomove.Count > 0)
                {
                    T_sr = tomove[0];
                    Data.stop = 1;
                    fakecardmove(mUtils.ViewExtensions.getRelativeLeft(tomovebase[0], canva), mUtils.ViewExtensions.getRelativeTop(tomovebase[0], canva),
                    mUtils.ViewExtensions.getRelativeLeft(tomovetarget[0], canva), mUtils.ViewExtensions.getRelativeTop(tomovetarget[0], canva),
                                                    200, T_sr);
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
                {
                    if (chkend()) dm(BoardState.Win);
                }
            Data.stop = 0;
        }
        /// <summary>
        /// Перемещение колод юзера для раздачи карт
        /// </summary>
        /// <returns></returns>
        public override void DealGolf()
        {
            // Для данной игры анимация не требуется
        }
        /// <summary>
        /// Запуск автофиниша
        /// </summary>
        public override void autofinishStart()
        {
            autofinish();
        }
        /// <summary>
        /// Замена картинки спец. кнопки
        /// </summary>
        public override void SpecialButton()
        {
            Data.show = Data.show == 1 ? 0 : 1;
            dm(BoardState.SpecialButton);
        }
        /// <summary>
        /// Обновление положения карты
        /// </summary>
        public override void Update()
        {
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
            if (deck != null)
            {
                for (int i = 0; i < deck.Count(); i++)
                {
                    deck[i].Update();
                }
            }
            if (target != null)
            {
                for (int i = 0; i < target.Count(); i++)
                {
                    target[i].Update();
                }
            }
            if (coloda != null)
                if (coloda != null)
                    coloda.Update();
            if (coloda3 != null)
                if (coloda3 != null)
                    coloda3.Update();
        }
        /// <summary>
        /// Проверка возможности перемещения карты
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();
            if (coloda3.Contains(c))
            {
                for (int i = 0; i < 5; i++) deck[i].DeselectAll();
                for (int i = 0; i < 4; i++) target[i].DeselectAll();
                return true;
            }
            DeckUniversal d = TargetFromCard(c);
            if (d != null)
            {
                for (int i = 0; i < 5; i++) deck[i].DeselectAll();
                coloda3.DeselectAll();
                return true;
            }
            if (DeckFromCard(c) == null) return false;
            for (int i = 0; i < 5; i++) deck[i].DeselectAll();
            for (int i = 0; i < 4; i++) target[i].DeselectAll();
            coloda3.DeselectAll();
            return true;
        }
        /// <summary>
        /// Запись массива байт в поток
        /// </summary>
        /// <param name="pref"></param>
        /// <param name="data"></param>
        /// <param name="stream"></param>
        public static void BytesToStream(byte[] pref, List<byte> data, Stream stream)
        {
            int i = 0;
            if (pref != null)
                for (i = 0; i < pref.Length; i++) stream.WriteByte(pref[i]);
            new BinaryWriter(stream).Write(data.Count);
            for (i = 0; i < data.Count; i++) stream.WriteByte(data[i]);
        }
        /// <summary>
        /// Отображение потока на массив
        /// </summary>
        /// <param name="pref"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<byte> BytesFromStream(byte[] pref, byte[] source) // Метод загрузки массива байт из массива
        {
            List<byte> R = new List<byte>();
            int ix = mUtils.mBA.BOff(source, pref);
            if (ix >= 0)
            {
                ix = ix + pref.Length;
                int size = System.BitConverter.ToInt32(source, ix);
                ix = ix + 4;
                for (int i = 0; i < size; i++) R.Add(source[ix + i]);
                return R;
            }
            return R;
        }
        /// <summary>
        /// Сохраняем состояние игры в поток
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="isundo"></param>
        /// <returns></returns>
        public override bool SaveStateToStream(Stream stream, bool isundo)
        { // Метод сохранения состояния игры в массив песочницы
            if (Data.state == 0) // Если игра в состоянии игры
            {
                Data.ToStream(stream); // Сохраняем данные из синглтона в массив песочницы
                // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
                int i = 0;
                byte[] pref;
                for (i = 0; i < deck.Count(); i++)
                {
                    pref = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
                    deck[i].SaveToStream(pref, stream);
                }
                List<byte> basecol = new List<byte>();
                for (i = 0; i < target.Count(); i++)
                {
                    pref = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].SaveToStream(pref, stream);
                    basecol.Add((byte)target[i].TargetBase);
                }
                pref = new byte[] { 0x7A, 0x7A, 0x7A, 0x7A };
                BytesToStream(pref, basecol, stream);
                for (i = 0; i < target.Count(); i++)
                {
                    pref = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].SaveToStream(pref, stream);
                }
                pref = new byte[] { 0xD5, 0xD5, 0xD5, 0x01 };
                coloda.SaveToStream(pref, stream);
                pref = new byte[] { 0xD6, 0xD6, 0xD6, 0x01 };
                coloda3.SaveToStream(pref, stream);

                if (!isundo) undo.Save();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Загружаем состояние игры из массива песочницы
        /// </summary>
        /// <param name="array"></param>
        /// <param name="isundo"></param>
        /// <returns></returns>
        public override bool LoadState(byte[] array, bool isundo = false)
        { // Метод загрузки состояния игры из массива песочницы
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array)) // Удачная загрузка из массива в синглтон
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
                byte[] pref = new byte[] { 0x7A, 0x7A, 0x7A, 0x7A };
                List<byte> basecol = BytesFromStream(pref, array);
                if (basecol.Count != target.Count()) return false;
                int i = 0;
                for (i = 0; i < deck.Count(); i++)
                {
                    pref = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
                    deck[i].clear(false);
                    deck[i].FromBytes(pref, array);
                    deck[i].State();
                }
                for (i = 0; i < target.Count(); i++)
                {
                    pref = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].clear(false);
                    target[i].TargetBase = basecol[i];
                    target[i].FromBytes(pref, array);
                    target[i].State();
                }
                pref = new byte[] { 0xD5, 0xD5, 0xD5, 0x01 };
                coloda.clear(false);
                coloda.FromBytes(pref, array);
                coloda.State();
                pref = new byte[] { 0xD6, 0xD6, 0xD6, 0x01 };
                coloda3.clear(false);
                coloda3.FromBytes(pref, array);
                setbaseimages(false);
                infoupdate();
                StartTimer();
                resize();
                Data.stop = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Перемешиваем и сдаем карты
        /// </summary>
        /// <param name="regenerate"></param>
        public override void newgame(bool regenerate = false)
        { // Перемешиваем и сдаем карты, регенерируем новый набор карт
            Data.state = 0;
            if (Data.score > 1) Data.s4et = -52;
            else if (Data.score == 1) Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО
            Data.setggd();
            makecolumns();
            setbaseimages(false);
            int i;
            CColGen cg = new CColGen();
            cg.suits = Data.ggd.suits; // Количество используемых масти определяется здесь же
            if (Data.ggd.cards != null)
                cg.ranges = Data.ggd.cards; // Диапазоны карт определяются здесь же
            cg.Generate(regenerate); // Запускаем генератор набора карт
            cg.Back = true;
            Card c = null;
            for (i = 0; i < 5; i++)
            { // Разложили карты, которые надо раскладывать по колодам столбцов
                if (Data.mode != Games.FLOWERSINMAY || i != 2)
                {
                    c = cg.Get();
                    c.Back = false;
                    deck[i].Add(c);
                }
            }
            switch (Data.mode)
            {// распределяем карты по колодам целей в зависимости от режима игры
                case Games.WINDMILL:
                    c = cg.GetRange(1);
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
                case Games.FOURSEASONS:
                    c = cg.Get();
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
                case Games.CROCUS:
                    c = cg.Get();
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
                case Games.FLOWERSINMAY:
                    c = cg.GetRange(1);
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
                case Games.CZARINA:
                    c = cg.Get();
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
                case Games.CORNERS:
                    Random rnd = new Random(DateTime.Now.Second);
                    int cix = rnd.Next(0, 3);
                    for (int k = 0; k < 4; k++)
                    {
                        c = cg.GetSuit(cix);
                        cix++; if (cix > 3) cix = 0;
                        c.Back = false;
                        target[k].Add(c);
                        target[k].TargetBase = c.Range;
                        Score(5);
                    }
                    break;
                case Games.FLORENTINE:
                    c = cg.Get();
                    c.Back = false;
                    target[0].Add(c);
                    Score(5);
                    for (int k = 0; k < 4; k++) target[k].TargetBase = c.Range;
                    break;
            }
            setbaseimages(true);
            while ((c = cg.Get()) != null) coloda.Add(c); // оставшиеся карты идут в колоду
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }
        /// <summary>
        /// Устанавливаем базовые картинки, если пустые колоды
        /// </summary>
        private void setbaseimages(bool empty = false)
        {
            int i = 0;
            for (i = 0; i < 5; i++) deck[i].State();
            for (i = 0; i < 4; i++) target[i].State();
        }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="cnv"></param>
        public FSBoard(RelativeLayout cnv) : base(cnv)
        {
            // созданный главный GridLayout для FSBoard
            main = new GridLayout(Card._Activity);
            canva.AddView(main);
            mUtils.Stat.Load(); // Загружаем статистику
        }
        /// <summary>
        /// заполняем колоды начальными значениями
        /// </summary>
        private void makecolumns()
        {
            main.RemoveAllViews();
            int i;
            if (deck != null)
                for (i = 0; i < deck.Length; i++)
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= my_cHandler;
                        deck[i].clear(true);
                    }
            if (target != null)
                for (i = 0; i < target.Length; i++)
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }
            if (coloda != null)
            {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }
            deck = new DeckUniversal[5];
            target = new DeckUniversal[4];
            coloda = new DeckUniversal();
            coloda3 = new DeckUniversal();
            for (i = 0; i < 5; i++)
            {
                deck[i] = new DeckUniversal();
                if (Data.ggd.NoBuild != null)
                {
                    if (Data.ggd.NoBuild[i] > 0)
                    {
                        deck[i].Type = DeckType.Waste;
                        deck[i].FreeCell = Data.ggd.NoBuild[i];
                    }
                    else
                        deck[i].Type = DeckType.Tableau;
                }
                else
                    deck[i].Type = DeckType.Tableau;

                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].Back = false;
                deck[i].Multiselect = false;
                main.AddView(deck[i].sp);
                deck[i].cHandler += my_cHandler;
            }
            for (i = 0; i < 4; i++)
            {
                target[i] = new DeckUniversal();
                target[i].OneCard = true;
                target[i].Active = true;
                target[i].DropZone = true;
                target[i].Type = DeckType.Foundation;
                target[i].Back = false;
                deck[i].Multiselect = false;
                main.AddView(target[i].sp);
                target[i].cHandler += target_cHandler;
            }
            coloda.OneCard = true;
            coloda.Active = true;
            coloda.Back = true;
            coloda.Multiselect = true;
            coloda.DropZone = true;
            coloda.Type = DeckType.Stack;
            coloda.cHandler += Coloda_cHandler;
            main.AddView(coloda.sp);
            coloda3.Back = false;
            coloda3.Multiselect = true;
            coloda3.OneCard = true;
            coloda3.Active = true;
            coloda3.DropZone = true;
            coloda3.Type = DeckType.Waste;
            main.AddView(coloda3.sp);
            coloda3.cHandler += coloda3_cHandler;
            allow = true;
        }

        private void Coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        private void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    if (e.Card == null)
                        coloda3_MouseLeftButtonDown(sender as DeckUniversal);
                    else
                        Deselect();
                    break;
                case CardAction.Drop:
                    DeckUniversal targetDeck = e.obj as DeckUniversal;
                    if (targetDeck != null)
                    {
                        if (targetDeck.Count > 0)
                        {
                            Card bottomCard = targetDeck[0];
                            if (targetDeck.Type == DeckType.Tableau && IsNext(bottomCard, e.Card) && Data.mode != Games.CORNERS && CrocusChk(bottomCard, e.Card))
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                            }
                            else if (targetDeck.Type == DeckType.Foundation && IsNext(e.Card, bottomCard) && IsColor(e.Card, bottomCard))
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                                Score(5);
                            }
                            else if (targetDeck.Type == DeckType.Waste && targetDeck.Count < targetDeck.FreeCell)
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                            }
                        }
                        else
                        {
                            if (targetDeck.Type == DeckType.Tableau)
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                            }
                            else if (targetDeck.Type == DeckType.Foundation && e.Card.Range == targetDeck.TargetBase)
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                                Score(5);
                            }
                            else if (targetDeck.Type == DeckType.Waste && targetDeck.Count < targetDeck.FreeCell)
                            {
                                makeundo();
                                coloda3.Remove(e.Card, false);
                                targetDeck.Insert(e.Card, 0);
                            }
                        }
                    }
                    Deselect();
                    if (targetDeck != null && targetDeck.Type == DeckType.Foundation) chk();
                    break;
                case CardAction.Tap:
                    if (e.Card.IsSelected)
                        Deselect();
                    else
                        Select(e.Card);
                    break;
            }
        }
        /// <summary>
        /// Обработчик пустой колоды
        /// </summary>
        /// <param name="d"></param>
        private void desk_MouseLeftButtonDown(DeckUniversal d)
        {
            if (Data.stop == 1) return;
            if (d == null) return;
            if (d.Count == 0) // Реакция только на пустую колоду
            { // Если мышью кликнули на колоде в которую можно положить выбранную карту
                DeckUniversal RSD = SelectedDeck(); // Колода с выбранной картой
                if (RSD != null) // Если такая колода есть
                {
                    if (RSD.FirstSelected() != null) // Если в нем есть выбранная карта
                    {
                        makeundo();
                        RSD.Extract(d, -1); // Перебрасываем карту в выбранную колоду
                        d.DeselectAll(); // Делаем сброс выбранности
                        return;
                    }
                }
                else // Если нет выбранной карты то берем ее из stack
                {
                    Card RSFC = SelectedFromColoda(); // здесь мы получили выбранную карту из stack
                    if (RSFC != null) // Если такая карта есть, то переносим ее в пустую колоду
                    {
                        makeundo();
                        coloda3.Remove(RSFC, false);
                        RSFC.Deselect();
                        d.Add(RSFC);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Обработчик кнопки раздачи карт
        /// </summary>
        /// <param name="sender"></param>
        private void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            if (coloda.Count > 0)
            {
                makeundo();
                if (Card.SAnimation) // Если включена анимация
                {
                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomovetarget = new List<View>();
                    Card move = coloda[0];
                    tomove.Add(move);
                    tomovebase.Add(coloda.sp);
                    tomovetarget.Add(coloda3.sp);
                    coloda.Remove(move, false);
                    move.Back = false;
                    move.Hidden = true;
                    coloda3.Insert(move, 0);
                    dm(BoardState.DealNext);
                }
                else
                {
                    Card move = coloda[0];
                    coloda.Remove(move, false);
                    move.Back = false;
                    coloda3.Insert(move, 0);
                }
            }
            else if (Data.redeal2 == 0) // Не осталось ходов
            {
                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
            }
            else // Делаем редил карт
            {
                Data.redeal2--;
                if (coloda3.Count > 0)
                {
                    mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                    coloda3.SelectAll();
                    coloda3.Extract(coloda, -1); // Выбранные карты перемещаем обратно в колоду stock
                    coloda.Deselect();
                }
            }
        }
        /// <summary>
        ///  Создаем необходимую информацию для UNDO
        /// </summary>
        private void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        /// <summary>
        /// Обработчик нажатия мишью колоды stack
        /// </summary>
        /// <param name="d"></param>
        private void coloda3_MouseLeftButtonDown(DeckUniversal d)
        {
            if (Data.stop == 1) return;
            if(d.Equals(coloda3))
                if (coloda3.Count == 0)
                    if(Data.time == 0) StartTimer();
        }

        /// <summary>
        /// Обработчик нажатия мишью колоды цели
        /// </summary>
        /// <param name="d"></param>
        private void target_MouseLeftButtonDown(DeckUniversal d)
        {
            if (Data.stop == 1) return;
            if (d == null) return;
            if (d.Count == 0) // Реакция только на пустую колоду
            { // Если мышью кликнули на колоде в которую можно положить выбранную карту
                DeckUniversal RSD = SelectedDeck(); // Колода с выбранной картой
                if (RSD != null) // Если такая колода есть и в ней есть выбранная карта
                {
                    Card c = RSD.FirstSelected();
                    if (c != null)
                    {
                        if (c.Range == d.TargetBase)
                        {
                            makeundo();
                            RSD.Extract(d, -1); // Перебрасываем карту в выбранную колоду
                            d.DeselectAll(); // Делаем сброс выбранности
                            Score(5);
                            ToSpace(RSD);
                        }
                    }
                }
                else // Если нет выбранной карты то берем ее из stack
                {
                    Card RSFC = SelectedFromColoda(); // здесь мы получили выбранную карту из stack
                    if (RSFC != null) // Если такая карта есть, то переносим ее в пустую колоду
                        if (RSFC.Range == d.TargetBase)
                        {
                            makeundo();
                            coloda3.Remove(RSFC, false);
                            RSFC.Deselect();
                            d.Add(RSFC);
                            Score(5);
                        }
                }
            }
        }
        /// <summary>
        /// Проверка: target является следующей за sorce
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        private static bool IsNext(Card target, Card source)
        {
            return source.Range == Data.NextRange(target.Range, -1, null);
        }
        /// <summary>
        /// Проверка для режима CROCUS: карта перемещается только на карту другой масти
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private bool CrocusChk(Card c1, Card c2)
        {
            if (Data.mode != Games.CROCUS) return true;
            return c1.Suit != c2.Suit;
        }

        /// <summary>
        /// Переключение обработчика нажатия мыши колоды столбца
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    if (e.Card == null)
                        desk_MouseLeftButtonDown(sender as DeckUniversal);
                    else
                        Deselect();
                    break;
                case CardAction.Drop:
                    {
                        DeckUniversal targetDeck = e.obj as DeckUniversal;
                        DeckUniversal fromDeck = sender as DeckUniversal;
                        if (targetDeck != null)
                        {
                            if (targetDeck.Count > 0)
                            {
                                Card targetCard = targetDeck[0];
                                Card sourceCard = e.Card;
                                if (targetDeck.Type == DeckType.Tableau && IsNext(targetCard, sourceCard) && Data.mode != Games.CORNERS && CrocusChk(targetCard, sourceCard))
                                {
                                    makeundo();
                                    fromDeck.Remove(sourceCard, false);
                                    targetDeck.Insert(sourceCard, 0);
                                }
                                else if (targetDeck.Type == DeckType.Foundation && IsNext(sourceCard, targetCard) && IsColor(sourceCard, targetCard))
                                {
                                    makeundo();
                                    fromDeck.Remove(sourceCard, false);
                                    targetDeck.Insert(sourceCard, 0);
                                    Score(5);
                                }
                                else if (targetDeck.Type == DeckType.Waste && targetDeck.Count < targetDeck.FreeCell)
                                {
                                    makeundo();
                                    fromDeck.Remove(sourceCard, false);
                                    targetDeck.Insert(sourceCard, 0);
                                }
                                ToSpace(fromDeck);
                            }
                            else
                            {
                                if (targetDeck.Type == DeckType.Tableau)
                                {
                                    makeundo();
                                    fromDeck.Remove(e.Card, false);
                                    targetDeck.Insert(e.Card, 0);
                                }
                                else if (targetDeck.Type == DeckType.Foundation && e.Card.Range == targetDeck.TargetBase)
                                {
                                    makeundo();
                                    fromDeck.Remove(e.Card, false);
                                    targetDeck.Insert(e.Card, 0);
                                    Score(5);
                                }
                                else if (targetDeck.Type == DeckType.Waste && targetDeck.Count < targetDeck.FreeCell)
                                {
                                    makeundo();
                                    fromDeck.Remove(e.Card, false);
                                    targetDeck.Insert(e.Card, 0);
                                }
                                ToSpace(fromDeck);
                            }
                        }
                        Deselect();
                        if (targetDeck != null && targetDeck.Type == DeckType.Foundation) chk();
                    }
                    break;
                case CardAction.Tap:
                    {
                        DeckUniversal targetDeck = sender as DeckUniversal;
                        DeckUniversal fromDeck = null;
                        Card selected = Selected();
                        if (selected != null && !targetDeck.Contains(selected))
                        {
                            fromDeck = selected.pd as DeckUniversal;
                            Card sourceCard = e.Card;
                            if (fromDeck != null)
                            {
                                if (targetDeck.Type == DeckType.Tableau && IsNext(sourceCard, selected) && Data.mode != Games.CORNERS && CrocusChk(sourceCard, selected))
                                {
                                    makeundo();
                                    fromDeck.Remove(selected, false);
                                    targetDeck.Insert(selected, 0);
                                    Deselect();
                                }
                                else if (targetDeck.Type == DeckType.Waste && targetDeck.Count < targetDeck.FreeCell)
                                {
                                    makeundo();
                                    fromDeck.Remove(selected, false);
                                    targetDeck.Insert(selected, 0);
                                    Deselect();
                                }
                                ToSpace(fromDeck);
                                break;
                            }
                        }
                        if (e.Card.IsSelected)
                            targetDeck.Deselect();
                        else
                            Select(e.Card);
                        break;
                    }
            }
        }

        /// <summary>
        /// Переключение обработчика нажатия мыши колоды цели
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    if (e.Card == null)
                        target_MouseLeftButtonDown(sender as DeckUniversal);
                    else
                        Deselect();
                    break;
                case CardAction.Drop:
                    Deselect();
                    break;
                case CardAction.Tap:
                    DeckUniversal targetDeck = sender as DeckUniversal;
                    Card selected = Selected();
                    DeckUniversal fromDeck = null;
                    if (selected != null && !targetDeck.Contains(selected))
                    {
                        fromDeck = selected.pd as DeckUniversal;
                        if (fromDeck != null)
                            if (selected != null)
                                if (IsNext(selected, e.Card))
                                    if (IsColor(selected, e.Card))
                                    {
                                        makeundo();
                                        fromDeck.Remove(selected, false);
                                        targetDeck.Insert(selected, 0);
                                        Deselect();
                                        ToSpace(fromDeck);
                                        Score(5);
                                    }
                    }
                    break;
            }
            chk();
        }

        /// <summary>
        /// Проверка автофиниша и выигрыша после хода в цель
        /// </summary>
        private void chk()
        {
            if (Data.af == 1 && chkauto() > 0) {
                dm(BoardState.AutoFinish);
            }
            else if (chkend()) { 
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        /// <summary>
        /// Инициализация запуска минииграы
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        private void size(int w, int h)
        {
            panelWidth = w;  // Сохранили ширину канвы
            panelHeight = h; // Сохранили высоту канвы
            if (deck != null) resize();
        }

        /// <summary>
        /// Вычисляем размеры панелей специально для нашей игры
        /// </summary>
        private void resize()
        {
            int w = panelWidth; // восстановили сохраненную ширину канвы
            int h = panelHeight; // восстановили сохраненную высоту канвы
            if (w == 0 || h == 0 || !allow) return;
            // ЗДЕСЬ НИЧЕГО МЕНЯТЬ НЕ НАДО, ТО ЧТО НИЖЕ - УЖЕ ПОД КОНКРЕТНУЮ ИГРУ
            int row, col;
            int ccw = 0;
            int tch = h / (w > h ? 3 : 4); // Высота строки: высота канвы делится на число строк
            tch = (int)(tch / 1.15) - 8; // Поправка на промежутки между картами
            col = Card.swfromh(tch); // Теперь можно вычислить ширину карты
            row = (int)(col * 1.15 * (w > h ? 4 : 3)); // Определили ширину игрового поля
            int lx = (w - row) / 2; // Если ширина panel больше, чем ширина канвы, то размещаем ее в нуле. В противном случае размещаем по середине
            if (lx < 0) lx = 0;
            Data.cw = col; Data.ch = tch; // При вычислении ширины и высоты игрового поля, сохраняется статическая информация о ширине и высоте карты в режиме панели
            Cards._cw = col;
            Cards._ch = tch;
            ChkCardSize();
            mUtils.ViewGroupExtensions.SetWH(main, row, h);
            mUtils.ViewGroupExtensions.SetXY(main, lx, 0);
            repos();
            for (ccw = 0; ccw < 5; ccw++) deck[ccw].Size(0); // Расшитрили размер panel_vert и позицию
            for (ccw = 0; ccw < 4; ccw++) target[ccw].Size(0); // Расшитрили размер panel_target для нашей игры
            coloda.Size(0);
            coloda3.Size(0);
        }

        /// <summary>
        /// Запихиваем вьюху в грид
        /// </summary>
        /// <param name="grid">Грид для запихивания</param>
        /// <param name="view">Добавляемая вьюха</param>
        /// <param name="row">Строка</param>
        /// <param name="col">Колонка</param>
        private void SetRowCol(GridLayout grid, View view, int row, int col)
        {
            if (view.Parent == grid)
            {
                grid.RemoveView(view);
            }
            grid.AddView(view, new GridLayout.LayoutParams(GridLayout.InvokeSpec(row), GridLayout.InvokeSpec(col)));
        }
        /// <summary>
        /// Позиционирование колод
        /// </summary>
        private void repos()
        {

            int BO = 0; // Сдвиг колонок, когда stock расположен слева
            if (panelWidth < panelHeight)
            {
                // ПОРТРЕТНЫЙ РЕЖИМ
                positions = new DeckUniversal[4, 3];

                positions[0, 0] = target[0];
                positions[0, 1] = deck[0];
                positions[0, 2] = target[1];

                positions[1, 0] = deck[1];
                positions[1, 1] = deck[2];
                positions[1, 2] = deck[3];

                positions[2, 0] = target[2];
                positions[2, 1] = deck[4];
                positions[2, 2] = target[3];

                positions[3, 0] = null;
                positions[3, 1] = null;
                positions[3, 2] = null;

                SetRowCol(main, deck[0].sp, 0, 1);

                SetRowCol(main, deck[1].sp, 1, 0);
                SetRowCol(main, deck[2].sp, 1, 1);
                SetRowCol(main, deck[3].sp, 1, 2);

                SetRowCol(main, deck[4].sp, 2, 1);

                SetRowCol(main, target[0].sp, 0, 0);

                SetRowCol(main, target[1].sp, 0, 2);

                SetRowCol(main, target[2].sp, 2, 0);

                SetRowCol(main, target[3].sp, 2, 2);

                if (Data.lr == 0)
                {
                    SetRowCol(main, coloda3.sp, 3, 1);
                    SetRowCol(main, coloda.sp, 3, 2);
                }
                else
                {
                    SetRowCol(main, coloda3.sp, 3, 1);
                    SetRowCol(main, coloda.sp, 3, 0);
                }
            }
            else
            {
                // ЛАНДШАФТНЫЙ РЕЖИМ
                positions = new DeckUniversal[3, 4];

                if (Data.lr == 0)
                {
                    BO = 0;

                    positions[0, 0] = target[0];
                    positions[0, 1] = deck[0];
                    positions[0, 2] = target[1];
                    positions[0, 3] = null;

                    positions[1, 0] = deck[1];
                    positions[1, 1] = deck[2];
                    positions[1, 2] = deck[3];
                    positions[1, 3] = null;

                    positions[2, 0] = target[2];
                    positions[2, 1] = deck[4];
                    positions[2, 2] = target[3];
                    positions[2, 3] = null;
                }
                else
                {
                    BO = 1;

                    positions[0, 1] = target[0];
                    positions[0, 2] = deck[0];
                    positions[0, 3] = target[1];
                    positions[0, 0] = null;

                    positions[1, 1] = deck[1];
                    positions[1, 2] = deck[2];
                    positions[1, 3] = deck[3];
                    positions[1, 0] = null;

                    positions[2, 1] = target[2];
                    positions[2, 2] = deck[4];
                    positions[2, 3] = target[3];
                    positions[2, 0] = null;
                }

                SetRowCol(main, deck[0].sp, 0, 1 + BO);

                SetRowCol(main, deck[1].sp, 1, 0 + BO);
                SetRowCol(main, deck[2].sp, 1, 1 + BO);
                SetRowCol(main, deck[3].sp, 1, 2 + BO);

                SetRowCol(main, deck[4].sp, 2, 1 + BO);

                SetRowCol(main, target[0].sp, 0, 0 + BO);

                SetRowCol(main, target[1].sp, 0, 2 + BO);

                SetRowCol(main, target[2].sp, 2, 0 + BO);

                SetRowCol(main, target[3].sp, 2, 2 + BO);

                if (Data.lr == 0)
                {
                    SetRowCol(main, coloda3.sp, 1, 3);
                    SetRowCol(main, coloda.sp, 2, 3);
                }
                else
                {
                    SetRowCol(main, coloda3.sp, 1, 0);
                    SetRowCol(main, coloda.sp, 2, 0);
                }
            }

        }
    }
}
