using mUtils;
using Google.Android.Vending.Licensing;

using System;

using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Animation;

namespace fenmevan
{
    public class PBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main2;
        //набор карт рабочего стола
        DeckH work;
        // стеки, в которых собираем карты
        Deck[] target;
        // колода
        DeckC coloda;
        // вторые колоды
        Cards[] list;
        Deck3[] coloda3;
        //тащим карту для перемещения
        Card T_sr;
        // стек куда тащим
        Deck T_td;
        List<Card> tomove;
        List<View> tomovebase;

        bool allow;

        int dy;
        public override void Dispose()
        {
            
        }
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {

                T_sr = tomove[0];
                _fakecard= new Card(T_sr);

                if (!Card.SAnimation)
                {
                    tomove.RemoveAt(0);
                    tomovebase.RemoveAt(0);
                    dm(BoardState.DealGolf);
                }
                else
                {
                    Data.stop = 1;
                    fakecardmove(ViewExtensions.getRelativeLeft(tomovebase[0], canva), ViewExtensions.getRelativeTop(tomovebase[0], canva), ViewExtensions.getRelativeLeft(T_td.view, canva), ViewExtensions.getRelativeTop(T_td.view, canva), 200, null);
                    
                    tomove.RemoveAt(0);
                    tomovebase.RemoveAt(0);
                    Card._Handler.PostDelayed(delegate () { dm(BoardState.DealGolf); }, 350);
                }
            }
            else
            {
                Data.stop = 0;
                chk();
            }

        }
        public override void DealGolf()
        {
            Card c = new Card(_fakecard);
            fakecardremove();
            T_td.Insert(c, 0);
            dm(BoardState.DealNext);
        }
        public override void autofinishStart() {
            
        }

        bool IsCardFree(Card c, bool chkback = true)
        {
            if (c.pd is Deck) return (c.pd as Deck).FreeCell > 0;
            if (c.pd is DeckH)
            {
                int i = 0;
                if (chkback && c.Back) return false;
                DeckH p = c.pd as DeckH;
 
                Rect b = mRect.RectFromElement(c,work.cnv);
                if (Data.ggd.ZIndex == null)
                    i = c.posY;
                for (; i < p.Count; i++)
                {
                    Card c2 = p[i];
                    if (c2.Disabled) continue;
                    if (c2.Equals( c)) continue;
                    Rect a = mRect.RectFromElement(c2,work.cnv);
                    if (mRect.IsIntersectRect( b, a))
                    {
                        if (c2.zpos > c.zpos) return false;
                        if (Data.ggd.ZIndex == null)
                        {
                            if (c2.posY > c.posY) return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
        void coloda3DeselectAll()
        {
            if (coloda3 != null)
                for (int i = 0; i < coloda3.Length; i++)
                {

                    coloda3[i].DeselectAll();
                }
        }
        public override bool ForMove(Card c)
        {
            if(c.Back) return false;  
            if (Data.time == 0) StartTimer();
            int i, a;
            if (coloda3 != null)
            {
                a = 0;
                for (; a < coloda3.Length; a++)
                {
                    if (coloda3[a].Contains(c))
                    {
                        coloda3DeselectAll();
                        work.DeselectAll();
                        for (i = 0; i < target.Length; i++)
                        {
                            target[i].DeselectAll();
                        }
                        return true;
                    }
                }
            }
            if(!IsCardFree(c)) return false;
            {
                work.DeselectAll();
                
                for (a = 0; a < target.Length; a++)
                {
                    target[a].DeselectAll();
                }
                coloda3DeselectAll();
                return true;
            }
        }
        public override bool SaveStateToStream(System.IO.Stream stream,bool isundo) {
            int i;
            if (Data.state != 0) return false; // идет анимация
            Data.ToStream(stream);
            byte[] _a = new byte[] { 211, 211, 211, 1 };
            work.SaveToStream(_a, stream);
            for (i = 0; i < target.Length; i++)
            {
                _a = new byte[] { 212, 212, 212, (byte)i };
                target[i].SaveToStream(_a, stream);
            }
            _a = new byte[] { 213, 213, 213, 1 };
            coloda.SaveToStream(_a, stream);
            if (coloda3 != null)
            {
                for (i = 0; i < coloda3.Length; i++)
                {
                    _a = new byte[] { 214, 214, 214, (byte)(i + 1) };
                    coloda3[i].SaveToStream(_a, stream);
                    
                    _a = new byte[] { 215, 215, 215, (byte)(i+1) };
                    list[i].SaveToStream(_a, stream);
                }
               
            }
            if(!isundo) undo.Save();
            return true;
        }
        public override bool LoadState(byte[] array,bool isundo=false)
        {
            byte[] _a = null;
            int i;
            if (array == null) return false;
            allow = false;
            if (!Data.FromBytes(array)) return false;
            if(!isundo) undo.Load();
            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);

            makecolumns();
            setbaseimages();
            _a = new byte[] { 211, 211, 211, 1 };
            work.clear(false);
            work.FromBytes(_a, array);
            for (i = 0; i < target.Length; i++)
            {
                _a = new byte[] { 212, 212, 212, (byte)i };
                target[i].clear(false);
                target[i].FromBytes(_a, array);
                target[i].State();
            }
            _a = new byte[] { 213, 213, 213, 1 };
            coloda.clear(false);
            coloda.FromBytes(_a, array);
            coloda.State();

            if(coloda3 != null){
                for(i = 0; i < coloda3.Length; i++)
                {
                    _a = new byte[] { 214, 214, 214, (byte)(i + 1) };
                    coloda3[i].clear(false);
                    coloda3[i].FromBytes(_a, array);

                    _a = new byte[] { 215, 215, 215, (byte)(i + 1) };
                    list[i].clear(false);
                    list[i].FromBytes(_a, array);
                }
            }
                        
            resize();
            infoupdate();
            StartTimer();
            Data.stop = 0;


            return true;
        }
        public void PanelState() {
            panel.RemoveAllViews(); 
            
            if (Data.BaseTop==0)
            {
                panel.AddView(work.cnv);
                panel.AddView(main2);
            }
            else
            {
                panel.AddView(work.cnv);
                panel.AddView(main2);
            }
        }
        
        public override void Update() {
            if(work!=null) work.Update();
            if (target != null)
                for (int i = 0; i < target.Length; i++)
                    target[i].Update();
            if (coloda != null) if (coloda != null) coloda.Update();
            if (coloda3 != null)
                for (int i = 0; i < coloda3.Length; i++)
                    if (coloda3[i] != null) coloda3[i].Update();
        }
        public override void TimerProc() {
            Data.time = Data.time + 1;
            if (Data.score == 1)
                if (Data.time % 10 == 0)
                                     if (Data.s4et - 2 >= 0) Data.s4et = Data.s4et - 2; // чтоб не было отрицательных
            infoupdate();
        }

        void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et = Data.s4et + s;
                if (Data.s4et < 0)
                    Data.s4et = 0;
                infoupdate();
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                if (s == 10 || s == 20)
                {
                    Data.s4et = Data.s4et + s / 2;
                    infoupdate();
                }
            }

        }

        void makecolumns()
        {
            int i;
            main2.RemoveAllViews();
            work.clear(false);
            if (target != null)
                for (i = 0; i < target.Count(); i++)
                    if (target[i] != null)
                    {target[i].cHandler-=( target_cHandler);
                        target[i].clear();
                    }


            if (coloda != null) { coloda.cHandler -= (coloda_cHandler);  coloda.clear(); }
            
            if (coloda3 != null)
                for (i = 0; i < coloda3.Count(); i++)
                {
                    coloda3[i].cHandler -= (coloda3_cHandler);
                    coloda3[i].clear();
                }

            target = new Deck[Data.ggd.ct];
            coloda = new DeckC();
            coloda.IsStack = true;

            for (i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active= true;
                target[i].Back= true;
                target[i].DropZone= true;
                if (Data.ggd.targetorcell != null) target[i].FreeCell = Data.ggd.targetorcell[i];
                else target[i].FreeCell = 0;
                if (target[i].FreeCell > 0) target[i].Back = false;
                main2.AddView(target[i].bsw);
                target[i].cHandler += (target_cHandler);
            }

            if (Data.ggd.NoMainDeck == 0)
            {
                coloda3 = new Deck3[Data.ggd.Wastes];
                list = new Cards[Data.ggd.Wastes];
                coloda.OneCard = true;
                coloda.Back = Data.ggd.ActiveTalon > 0 ? false : true;
                coloda.Multiselect = true;
                coloda.DropZone = true;
                coloda.Active = true;
                coloda.cHandler += (coloda_cHandler);
                for (int i2 = 0; i2 < Data.ggd.Wastes; i2++)
                {
                    list[i2] = new Cards();
                    list[i2].Multiselect = true;

                    coloda3[i2] = new Deck3();
                    coloda3[i2].Back = false;
                    coloda3[i2].Multiselect = true;
                    coloda3[i2].OneCard = false;
                    coloda3[i2].U0 = i2;
                    coloda3[i2].Active = true;
                    coloda3[i2].DropZone = true;
                    
                    main2.AddView(coloda3[i2].sw);
                    coloda3[i2].cHandler += (coloda3_cHandler);
                }
                main2.AddView(coloda.sw);
            }
            allow= true;
            resize();

        }

        private void coloda_cHandler(object sender, DeckArgs e)
        {
            if (e.Action == CardAction.Tap) { coloda_PointerPressed(sender); return; }
            if (e.Action == CardAction.Drop) { coloda_PointerPressed(sender); }
            if (e.Action == CardAction.None) { coloda_PointerPressed(sender); }
        }
        public override void newgame(bool regenerate=false)
        {
            Data.state = 0;
            if (Data.score == 1) Data.s4et = 0;
            else if (Data.score == 2) Data.s4et = -52;
            else if (Data.score == 3) Data.s4et = -52 + Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            makecolumns();
            setbaseimages();
            if (Data.score == 2 || Data.score == 3)
                if (Data.VegasLimit == 1) Data.ggd.redeal = Data.ggd.draw - 1;
            CColGen cc = new CColGen();

            cc.suits = Data.ggd.suits;
            cc.Decs = Data.ggd.numdeck + 1;
            cc.Back = !(Data.ggd.allopen == 1);

            if (Data.ggd.cards != null) cc.ranges = Data.ggd.cards;


            cc.Generate(regenerate);
            if (Data.ggd.SetBase > 0)
            {
                int i4 = 0;
                Card v = cc.Get();
                int j5 = 0;
                int j4 = v.Suit;
                for (; target[j5].FreeCell > 0; j5++) ;
                if (j5 < Data.ggd.ct)
                {
                    target[j5].Add(v);
                    Data.ggd.basecard = v.Range;
                    setbaseimages();
                    i4 = i4 + 1;
                    for (; i4 < Data.ggd.SetBase; i4++)
                    {
                        j5 = 0;
                        for (; j5 < Data.ggd.ct && (target[j5].FreeCell > 0 || target[j5].Count > 0); j5++) ;
                        if (j5 >= Data.ggd.ct) break;
                        j4++;
                        if (j4 >= 4) j4 = 0;
                        v = cc.Get(j4, Data.ggd.basecard);
                        if (v == null) break;
                        target[j5].Add(v);

                    }
                }
                
            }
            deal(cc);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(CColGen c)
        {
            int i, j;
            Card v = null;
            int zp = 0;
            // грузим карты в стопку
            while ((v = c.Get()) != null)
            {
                v.Back = true;
                coloda.Add(v);

            }

            int z = 0;

            for (i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                for (zp = 0; zp < Data.ggd.deal[i]; zp++)
                {

                    if (Data.ggd.tocoloda != null && Data.ggd.tocoloda.Contains(z))
                    {
                        v = new Card(0, 0);
                        v.Disabled = true;
                        work.Add(v);
                        z++;
                        continue;
                    }

                    v = coloda[0];
                    if (Data.ggd.allopen > 0) v.Back = false;
                    else if (Data.ggd.open[i] > 0) v.Back = false;
                    else v.Back = true;
                    coloda.Remove(v,false);
                    work.Add(v);
                    z++;
                }
            //открываем карты
            if (Data.ggd.opened != null)
                for (i = 0; i < Data.ggd.opened.Count(); i++)
                    work[Data.ggd.opened[i]].Back = false;

        }
        #region Расчет касания на рабочей поверхности

        // работаем с картой ее координатами плюс колоду на которой лежит карта(защита от null)
        static DeckH DeckFromCard(Card c)
        {
            if (c.pd != null && c.pd is DeckH) return c.pd as DeckH;
            return null;
        }

        // работаем с картой ее координатами плюс колоду на которой лежит карта(защита от null)
        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && c.pd is Deck)
                if (!(c.pd as Deck).IsStack) return c.pd as Deck;
            return null;
        }
        Card Selected()
        {
            Card ca = null;
            for (int i = 0; i < target.Length; i++)
            {
                ca = target[i].FirstSelected();
                if (ca != null) return ca;
            }
            if (coloda3 != null)
                for (int i = 0; i < coloda3.Length; i++)
                {
                    ca = coloda3[i].FirstSelected();
                    if (ca != null) return ca;
                }
            ca = work.FirstSelected();
            return ca;
        }
        bool chkend()
        {
            int i;
            for (i = 0; i < work.Count; i++)
            {
                if (work[i].Back)
                    if (IsCardFree(work[i], false))
                    {
                        work[i].Back = false;
                    }
            }
            for (i = 0; i < work.Count; i++)
            {
                if (!work[i].Disabled)
                    return false;
            }
            for (i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count > 0)
                    if (target[i].FreeCell > 0) return false;
            }
            if (Data.ggd.allcards == 1) return true;
            if (coloda3 != null)
                for (i = 0; i < coloda3.Length; i++)
                    if (coloda3[i].Count > 0) return false;
            if (coloda.Count > 0) return false;
            return true;
        }


        bool Select(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            int i;
            if (coloda3 != null)
                for (i = 0; i < coloda3.Length; i++)
                {
                    if (coloda3[i].Contains(c))
                    {
                        coloda3DeselectAll();
                        coloda3[i].Select(c);
                        work.DeselectAll();

                        for (int j = 0; j < target.Length; j++)
                        {
                            target[j].DeselectAll();
                        }

                        return true;
                    }
                }
            Deck Stc = TargetFromCard(c);
            if (Stc!=null)
            {
                for (i = 0; i < target.Length; i++)
                {
                    target[i].DeselectAll();
                }

                Stc.Select(c);
                work.DeselectAll();
                coloda3DeselectAll();
                return true;
            }
            if (DeckFromCard(c) != null)
            {
                work.DeselectAll();

                for (i = 0; i < target.Length; i++)
                {
                    target[i].DeselectAll();
                }
               
                coloda3DeselectAll();
                c.Select();
                return true;
            }
            return false;
        }

        void Deselect()
        {
            int i2 = 0;
            work.DeselectAll();
            
            i2 = 0;
            for (; i2 < target.Length; i2++)
            {
                target[i2].DeselectAll();
            }

            if (coloda3 != null)
            {
                i2 = 0;
                for (; i2 < coloda3.Length; i2++)
                {
                    coloda3[i2].DeselectAll();
                }
            }
        }

        #endregion
        #region Дополнительные колоды не связанные с основными
         
        static Deck3 coloda3fromcard(Card c)
        {
            return c.pd as Deck3;
        }

        int coloda3count()
        {
            int i2 = 0;
            int i = 0;
            if (coloda3 != null)
            {
                i2 = 0;
                for (; i2 < coloda3.Length; i2++)
                {
                    i = i + coloda3[i2].Count;
                    i = i + list[i2].Count;
                }
            }
            return i;
        }

        void coloda3Remove(Card c)
        {
            int s = 0;
            Deck3 c2 = c.pd as Deck3;
            if (c2 == null || coloda3==null) return;
            s = c2.U0;
                coloda3[s].Remove(c, false);
                if (coloda3[s].Count == 0)
                {
                    if (list[s].Count > 0)
                    {


                        for (int draw = Data.ggd.draw; (list[s].Count > 0 && draw > 0); draw--)
                        {
                            Card c3 = list[s][list[s].Count - 1];
                            list[s].Remove(c3);
                            coloda3[s].Insert(c3, 0);

                        }
                    }
                }
        }
        // свободная карта в пустую ячейку резерва
        bool ToCell(Card c, Deck d)
        {
            if (c == null || !IsTarget(c, d)) return false;
            makeundo();
            c.Deselect();
            if (c.pd is DeckH)
            {
                c.Disabled = true;
                c = new Card(c.Suit, c.Range);
            }
            else coloda3Remove(c);
            d.Add(c);
            Deselect();
            return true;
        }

        // карта из ячейки резерва: король один или пара со свободной картой
        void CellPair(Card c, Card c2)
        {
            makeundo();
            tomove = new List<Card>();
            tomovebase = new List<View>();
            foreach (Card a in c2 == null ? new[] { c } : new[] { c, c2 })
            {
                tomove.Add(a);
                if (a.pd is DeckH)
                {
                    tomovebase.Add(a);
                    a.Disabled = true;
                }
                else if (a.pd is Deck3)
                {
                    tomovebase.Add((a.pd as Deck3).sw);
                    coloda3Remove(a);
                }
                else if (a.pd is DeckC)
                {
                    tomovebase.Add(coloda.sw);
                    coloda.Remove(a, false);
                }
                else
                {
                    tomovebase.Add((a.pd as Deck).bsw);
                    (a.pd as Deck).Remove(a, false);
                }
            }
            T_td = target[0];
            Score(c2 == null ? 10 : 20);
            Deselect();
            DealNext();
        }
        #endregion
        #region Изображения столбцов основная колода число колодунами со стеками
        void setbaseimages(bool empty=false)
        {
            for (int i = 0; i < target.Length; i++)
                target[i].State();
        }
        #endregion
        #region Создание колоды
        public PBoard(RelativeLayout cnv) : base(cnv) {
            
            panel = new LinearLayout( Card._Activity);
            main2 = new RowLayout(Card._Activity);
            panel.Orientation = Android.Widget.Orientation.Vertical;
            work = new DeckH();
            work.Active= true;
            work.DropZone= true;
            work.cHandler += (my_cHandler);
            canva.AddView(panel);
            PanelState();
            Stat.Load();
        }
        private void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.Tap:
                    coloda3_PointerPressed(sender);
                    return;
                case CardAction.Drop:
                    {
                        Card c2 = e.obj2 != null ? e.obj2 as Card : null;
                        
                        if (c2 != null && IsPair(e.Card, c2))
                        {
                            if (c2.pd is DeckH)
                            {
                                makeundo();
                                //убрать карту из колоды
                                coloda3Remove(e.Card);
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(c2);
                                tomove.Add(c2);
                                tomovebase.Add(c2);
                                T_td = target[0];

                                c2.Disabled = true;
                                Score(20);
                                DealNext();
                            }
                            else if (c2.pd is Deck3)
                            {
                                if (!c2.Equals(e.Card))
                                {
                                    makeundo();
                                    Deck3 c3 = c2.pd as Deck3;
                                    //убрать карту из колоды
                                    coloda3Remove(e.Card);
                                    coloda3Remove(c2);
                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();

                                    tomove.Add(e.Card);
                                    tomovebase.Add(c3.sw);
                                    tomove.Add(c2);
                                    tomovebase.Add(c3.sw);
                                    T_td = target[0];

                                    c2.Disabled = true;
                                    Score(20);
                                    DealNext();
                                }
                            }
                            else if (c2.pd is DeckC)
                            {
                                    makeundo();
                                    //убрать карту из колоды
                                    coloda3Remove(e.Card);
                                    coloda.Remove(c2,false);
                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();
                                    tomove.Add(e.Card);
                                    tomovebase.Add(coloda.sw);
                                    tomove.Add(c2);
                                    tomovebase.Add(coloda.sw);
                                    T_td = target[0];

                                    c2.Disabled = true;
                                    Score(20);
                                    DealNext();
                            }
                            else if (c2.pd is Deck) CellPair(c2, e.Card);
                        }
                        else if (c2 == null) ToCell(e.Card, e.obj as Deck);
                        break;
                    }
            }
            Deselect();
        }

        Card coloda3get()
        {
            int i2 = 0;
            Card c = null;
            if (coloda3 != null)
            {
                i2 = 0;
                for (; i2 < Data.ggd.Wastes; i2++)
                {
                    if (coloda3[i2].Count > 0)
                    {
                        c = coloda3[i2][coloda3[i2].Count - 1];
                        coloda3Remove(c);
                        break;
                    }
                }
            }
            return c;
        }

        Card getcard()
        {
            Card c= coloda3get();
            if (c == null)
            {
                c = coloda[coloda.Count - 1];
                coloda.Remove(c,false);
            }
            return c;
        }
        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            if (Data.ggd.draw == 0) return;
            
            if (coloda.Count > 0)
            {
                
                if (IsPair(coloda[coloda.Count - 1],null) && Data.ggd.ActiveTalon > 0)
                {
                    Card c = coloda[coloda.Count - 1];
                    
                    makeundo();
                    tomove = new List<Card>();
                    tomovebase = new List<View>();
                    tomove.Add(c);
                    tomovebase.Add(coloda.sw);
                    T_td = target[0];

                    coloda.Remove(c,false);
                    Score(10);
                    Deselect();
                    DealNext();
                    return;
                }
                Card c1 = Selected();

                if (c1 != null)
                {
                    Card c2 = coloda[coloda.Count - 1];

                    if (Data.ggd.ActiveTalon > 0 && IsPair(c1, c2))
                    {

                        //убрать карты из колод
                        if (c1.pd is DeckH)
                        {
                            makeundo();
                            coloda.Remove(c2,false);
                            tomove = new List<Card>();
                            tomovebase = new List<View>();
                            tomove.Add(c2);
                            tomovebase.Add(coloda.sw);
                            tomove.Add(c1);
                            tomovebase.Add(c1);
                            T_td = target[0];

                            c1.Disabled = true;
                            Score(20);
                            Deselect();
                            DealNext();
                            return;
                        }else if (c1.pd is Deck3)
                        {
                            makeundo();
                            Deck3 d=coloda3fromcard(c1);
                            coloda3Remove(c1);
                            coloda.Remove(c2,false);


                            tomove = new List<Card>();
                            tomovebase = new List<View>();
                            tomove.Add(c2);
                            tomovebase.Add(coloda.sw);
                            tomove.Add(c1);
                            tomovebase.Add(d.sw);
                            T_td = target[0];

                            Score(20);
                            Deselect();
                            DealNext();
                            return;
                        }
                        else if (c1.pd is Deck)
                        {
                            CellPair(c1, c2);
                            return;
                        }
                    }else
                    {
                        Deselect();
                        return;
                    }

                }
                //вынимаем карту
                makeundo();
                if (Data.ggd.firsttofoundation > 0)
                {
                    if (Data.ggd.firsttofoundation > 10 && Data.ggd.firsttofoundation < 20)
                    {
                        for (int chc = Data.ggd.firsttofoundation - 10, j = work.Count - 1; j >= 0 && chc > 0 && coloda.Count > 0; j--)
                        {
                            if (work[j].Disabled)
                            {
                                Card ac = getcard();
                                work[j].Disabled = false;

                                work[j].@set(ac.Suit, ac.Range);
                                work[j].Size();
                                chc--;
                                Deselect();

                            }
                        }
                        return;
                    }
                    else if (Data.ggd.firsttofoundation > 20 && Data.ggd.firsttofoundation < 30)
                    {
                        int chc = Data.ggd.firsttofoundation - 20;
                        bool bl = false;
                        for (int j = work.Count - 1; j >= 0 && chc > 0 && coloda.Count > 0; j--)
                        {
                            if (work[j].Disabled && !Data.ggd.tocoloda.Contains(j))
                            {
                                Card ac = getcard();
                                work[j].Disabled = false;

                                work[j].@set(ac.Suit, ac.Range);

                                work[j].Size();
                                chc--;
                                Deselect();
                                bl = true;
                            }
                        }
                        if (bl) return;
                    }
                    switch (Data.ggd.firsttofoundation)
                    {
                        case 1:
                            for (int j = 0; j < work.Count; j++)
                            {
                                if (work[j].Disabled)
                                {
                                    Card ac = getcard();
                                    work[j].Disabled = false;
                                    work[j].@set(ac.Suit, ac.Range);
                                    Deselect();
                                    return;
                                }
                            }
                            break;
                        case 2:
                            {
                                for (int j = work.Count - 1; j >= 0; j--)
                                {
                                    if (work[j].Disabled)
                                    {
                                        Card ac = getcard();
                                        work[j].Disabled = false;
                                        work[j].@set(ac.Suit, ac.Range);
                                        Deselect();
                                        return;
                                    }
                                }
                                break;
                            }
                        case 3:
                            for (int j = 0; j < work.Count && coloda.Count > 0; j++)
                            {
                                if (work[j].Disabled && Data.ggd.bonus.Contains(j))
                                {
                                    Card ac = getcard();
                                    work[j].Disabled = false;
                                    work[j].@set(ac.Suit, ac.Range);
                                    Deselect();
                                }
                            }
                            return;
                        case 4:
                            for (int j = 0; j < work.Count && coloda.Count > 0; j++)
                            {
                                if (work[j].Disabled && !Data.ggd.tocoloda.Contains(j))
                                {
                                    Card ac = getcard();
                                    work[j].Disabled = false;
                                    work[j].@set(ac.Suit, ac.Range);
                                    Deselect();

                                }
                            }
                            return;
                        case 8:
                            for (int j = work.Count - 1; j >= work.Count - Data.ggd.deal[Data.ggd.deal.Count() - 1] && coloda.Count > 0; j--)
                            {
                                if (work[j].Disabled)
                                {
                                    Card ac = getcard();
                                    work[j].Disabled = false;
                                    work[j].@set(ac.Suit, ac.Range);
                                    work[j].Size();
                                    Deselect();
                                    return;
                                }
                            }
                            return;
                        case 9:
                            for (int j = work.Count - 1; j >= work.Count - Data.ggd.deal[Data.ggd.deal.Count() - 1]; j--)
                            {
                                if (work[j].Disabled)
                                {
                                    Card ac = getcard();
                                    work[j].Disabled = false;
                                    work[j].@set(ac.Suit, ac.Range);
                                    work[j].Size();
                                    Deselect();
                                    return;
                                }
                            }
                            break;
                    }
                }

                Card c3 = null;
                if (coloda3 != null)
                    for (int i = 0; i < Data.ggd.Wastes; i++)
                    {
                        while (coloda3[i].Count > 0)
                        {
                            c3 = coloda3[i][0];

                            coloda3[i].Remove(c3,false);
                            if (Data.ggd.xaoc == 0) list[i].Add(c3);
                        }

                        for (int draw = Data.ggd.draw; (coloda.Count > 0 && draw > 0); draw--)
                        {
                            Card c = coloda[coloda.Count - 1];
                            coloda.Remove(c,false);
                            coloda3[i].Add(c);
                        }
                        
                        if (coloda.Count <= 0) break;
                    }
            }
            else if (Data.redeal2 > 0 && coloda3count() > 0)
            {
                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                makeundo();

                if (coloda3 != null)
                {
                    for (int i = 0; i < Data.ggd.Wastes; i++)
                    {
                        if (list[i].Count > 0 || coloda3[i].Count > 0)
                        {
                            Card c = null;
                            while (coloda3[i].Count > 0)
                            {

                                c = coloda3[i][0];
                                coloda3[i].Remove(c,false);
                                list[i].Add(c);
                            }

                            while (list[i].Count > 0)
                            {

                                c = list[i][list[i].Count - 1];
                                list[i].Remove(c);
                                coloda.Add(c);
                            }
                        }
                    }
                }

                Data.redeal2 = Data.redeal2 - 1;
                if (Data.score == 1)
                {
                    // бонус за колоды
                    int sc = 0;
                    if (Data.ggd.draw == 3 && Data.ggd.redeal - Data.redeal2 > 3) sc = -20;
                    else if (Data.ggd.draw == 2 && Data.ggd.redeal - Data.redeal2 > 2) sc = -60;
                    else if (Data.ggd.draw == 1 && Data.ggd.redeal - Data.redeal2 > 1) sc = -100;
                    if (Data.ggd.NoTimeBonus == 0) Score(sc);
                }
            }
            else
            {
                mSound.PlayEffect("/Sound/Error.mp3");
            }
        }

        private void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            Deck3 s = null;
            int i;
            if (sender is Deck3) s = sender as Deck3;
            if (s == null) return;
                if (s.Count > 0)
                {
                    if (Data.time == 0) StartTimer();
                    if (s[s.Count - 1].IsSelected)
                    {
                        s[s.Count - 1].Deselect();
                    }
                    else
                    {
                        if (IsPair(s[s.Count - 1],null))
                        {
                            Card _c2 = s[s.Count - 1];
                            makeundo();
                            tomove = new List<Card>();
                            tomovebase = new List<View>();
                            tomove.Add(_c2);
                            tomovebase.Add(s.sw);
                            T_td = target[0];
                            _c2.Disabled = true;
                            coloda3Remove(_c2);
                            Score(10);
                            Deselect();
                            DealNext();
                        }
                        else
                        {
                            if ((Selected() != null))
                            {
                                Card c = Selected();
                                if (c.pd is DeckH)
                                {
                                    Card sc = s[s.Count - 1];
                                    if (IsPair(c, sc))
                                    {
                                        makeundo();
                                        //убрать карты из колод
                                        tomove = new List<Card>();
                                        tomovebase = new List<View>();
                                        tomove.Add(sc);
                                        tomovebase.Add(s.sw);
                                        tomove.Add(c);
                                        tomovebase.Add(c);
                                        T_td = target[0];
                                        sc.Disabled = true;
                                        c.Disabled = true;
                                        coloda3Remove(sc);
                                        Score(20);
                                        Deselect();
                                        DealNext();
                                        return;
                                    }
                                }
                                else if (c.pd is Deck3)
                                {
                                    Card c1 = s[s.Count - 1];
                                    if (IsPair(c, c1) && !c.Equals(c1))
                                    {
                                        makeundo();
                                        //убрать карты из колод
                                        

                                        tomove = new List<Card>();
                                        tomovebase = new List<View>();
                                        tomove.Add(c1);
                                        tomovebase.Add(s.sw);
                                        tomove.Add(c);
                                        tomovebase.Add((c.pd as Deck3).sw);
                                        T_td = target[0];
                                        c1.Disabled = true;
                                        c.Disabled = true;
                                        coloda3Remove(c1);
                                        coloda3Remove(c);

                                        Score(20);
                                        Deselect();
                                        DealNext();
                                        return;
                                    }
                                }
                                else if (c.pd is Deck)
                                {
                                    if (IsPair(c, s[s.Count - 1]))
                                    {
                                        CellPair(c, s[s.Count - 1]);
                                        return;
                                    }
                                }
                            }
                            
                            Deselect();
                            s[s.Count - 1].Select();
                            if (Data.ggd.basecard == 0)
                            {
                                Data.ggd.basecard = s[s.Count - 1].Range;
                                setbaseimages();
                            }

                        }
                        
                    }
                };
            
        }
        #endregion
        #region // запоминание состояние для UNDO
         
        void makeundo()
        {
            var s = new System.IO.MemoryStream();
            
            SaveStateToStream(s,true);
            undo.Add(new UndoItem(s));
            dm(BoardState.Undo);
        }
        #endregion
        #region Обработка событий с рабочей поверхности
        static bool IsPair(Card one,Card two=null)
        {
            return Data.IsPair(one,two);
        }
        private void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            switch (e.Action)
            {
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    {
                        
                        Card c2=e.obj2!=null ? e.obj2 as Card : null;
                        if(c2==null)
                        {
                            if (!ToCell(e.Card, e.obj as Deck)) Deselect();
                            break;
                        }
                        if (IsPair(e.Card, c2))
                        {
                            if (c2.pd is DeckH)
                            {
                                makeundo();
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(c2);
                                tomove.Add(c2);
                                tomovebase.Add(c2);
                                T_td = target[0];
                                
                                e.Card.Disabled = true;
                                c2.Disabled = true;

                                Score(20);
                                Deselect();
                                DealNext();
                            }
                            else if (c2.pd is Deck3)
                            {
                                makeundo();
                                Deck3 c3 = c2.pd as Deck3;
                                //убрать карту из колоды
                                coloda3Remove(c2);
                                
                                tomove = new List<Card>();
                                tomovebase = new List<View>();

                                tomove.Add(e.Card);
                                tomovebase.Add(c3.sw);
                                tomove.Add(c2);
                                tomovebase.Add(c3.sw);
                                T_td = target[0];
                                
                                e.Card.Disabled = true;

                                Score(20);
                                Deselect();
                                DealNext();
                            }
                            else if (c2.pd is DeckC)
                            {
                                makeundo();
                                //убрать карту из колоды
                                coloda.Remove(c2,false);
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(coloda.sw);
                                tomove.Add(c2);
                                tomovebase.Add(coloda.sw);
                                T_td = target[0];
                                
                                e.Card.Disabled = true;

                                Score(20);
                                Deselect();
                                DealNext();
                            }
                            else if (c2.pd is Deck) CellPair(c2, e.Card);
                            else Deselect();
                        }
                        else Deselect();
                        break;
                    }
                case CardAction.Tap:
                    {
                        if (IsCardFree(e.Card))
                        {
                            if (IsPair(e.Card, null))
                            {
                                makeundo();
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomove.Add(e.Card);
                                tomovebase.Add(e.Card);
                                T_td = target[0];

                                e.Card.Disabled = true;
        
                                Score(10);
                                Deselect();
                                DealNext();
                                break;
                            }

                            Card c1 = Selected();
                            if (c1 == null)
                            {
                                Select(e.Card);
                            }
                            else if (c1.Equals(e.Card))
                            {
                                c1.Deselect();
                            }
                            else if (IsPair(e.Card, c1))
                            {
                                if (c1.pd is DeckH)
                                {
                                    makeundo();
                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();
                                    tomove.Add(e.Card);
                                    tomovebase.Add( e.Card);
                                    tomove.Add(c1);
                                    tomovebase.Add(c1);
                                    T_td = target[0];

                                    e.Card.Disabled = true;
                                    c1.Disabled = true;
                                    // убрать карты из колод
                                    Score(20);
                                    Deselect();
                                    DealNext();
                                }
                                else if (c1.pd is Deck3)
                                {
                                    makeundo();
                                    Deck3 c3 = c1.pd as Deck3;
                                    //убрать карту из колоды
                                    coloda3Remove(c1);

                                    tomove = new List<Card>();
                                    tomovebase = new List<View>();

                                    tomove.Add(e.Card);
                                    tomovebase.Add(e.Card);
                                    tomove.Add(c1);
                                    tomovebase.Add(c3.sw);
                                    T_td = target[0];

                                    e.Card.Disabled = true;

                                    Score(20);
                                    Deselect();
                                    DealNext();
                                }
                                else if (c1.pd is Deck) CellPair(c1, e.Card);
                                
                            }
                            else
                            {
                                Select(e.Card);

                            }

                        }
                        break;
                    }
            }
        }
        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {
                case CardAction.None:
                    if (!ToCell(Selected(), sender as Deck)) Deselect();
                    break;
                case CardAction.Drop:
                    {
                        Card c2 = e.obj2 != null ? e.obj2 as Card : null;
                        if (c2 != null && IsCardFree(e.Card) && IsPair(e.Card, c2))
                        {
                            CellPair(e.Card, c2);
                            return;
                        }
                        Deselect();
                        break;
                    }
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    if (IsCardFree(e.Card))
                    {
                        Card c1 = Selected();
                        if (IsPair(e.Card, null))
                        {
                            CellPair(e.Card, null);
                            return;
                        }
                        if (c1 != null && !c1.Equals(e.Card) && IsPair(e.Card, c1))
                        {
                            CellPair(e.Card, c1);
                            return;
                        }
                        if (c1 != null && c1.Equals(e.Card)) c1.Deselect();
                        else Select(e.Card);
                        break;
                    }
                    Deselect();

                    break;
            }
            chk();
        }
        #endregion
        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }
        
        #region Расчет размеров
        int Width, Height;
        void size(double w, double h)
        {
            Width = (int)w; Height = (int)h;
            if (work != null) resize();
        }

        static int lenh(int ch, int dz)
        {
            int one, onz = 0;
            int _blank =0;
            int _tdblank = (int)(2 * Data.metrics.Density);
            int _nbw = 0;

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if(Data.ggd.NoBuild!=null) _blank += ch * Data.ggd.NoBuild[i];
                one = (dz == 0 ? ch + 1 : dz + 1) * (i + 1) + _blank + _nbw;
                    _nbw += _tdblank;
                
                    

                    onz = one;
            }
            return onz+ch;
        }

        void resize()
        {
            int w = Width, h = Height;
            if (w == 0 || h == 0 || !allow)
                return;
            int i, j, k2, one;
            int maxdeal = 0;
            for (j = 0; j < Data.ggd.deal.Count(); j++)
            {
                if (Data.ggd.deal[j] > maxdeal) maxdeal = Data.ggd.deal[j];
            }
            if (maxdeal==0) return;
            
            int basew = w / maxdeal;
            int cw = 0;
            int ch = 0;
            int b = 0, c = 0, d = 0,lenil=0, _2ll=0, _nbwc=0;
            
            if (Data.ggd.NoBuild != null)
                for (int i3 = 0; i3 < Data.ggd.ca; i3++)
                {
                    _nbwc += Data.ggd.NoBuild[i3];
                }
            if (w > h && !Data.ggd.open.Contains(1000))
            {
                c = h / ( Data.ggd.deal.Count()+ 1 + _nbwc);
                if (Data.ggd.Spider == 1)
                {
                    c = (int)(c * 1.3);
                    d = c / Data.ggd.dzl;
                }
                else d = 0;
                while (true)
                {
                    cw = Card.swfromh(c);
                    if (lenh(c, d) < (h - c) * 0.8 && cw * maxdeal < (w - maxdeal * 2))
                    {
                        c++;
                    }
                    else break;
                }
                while (true)
                {
                    if (Data.ggd.Spider == 1)
                    {
                        cw = (int)(basew * 0.95);
                        c = Card.shfromw(cw);
                        d = c / Data.ggd.dzp;
                    }
                    else
                    {
                        cw = (int)(basew * 0.95);
                        c = Card.shfromw(cw);
                        d = 0;
                    }

                    if (lenh(c, d) > h - c) basew--;
                    else break;
                }
            }
            else
            {
                while (true)
                {
                    if (Data.ggd.Spider == 1)
                    {
                        cw = (int)(basew * 0.95);
                        c = Card.shfromw(cw);
                        d = c / Data.ggd.dzp;
                    }
                    else
                    {
                        cw = (int)(basew * 0.95);
                        c = Card.shfromw(cw);
                        d = 0;
                    }

                    if (lenh(c, d) > h - c) basew--;
                    else break;
                }
                while (true)
                {
                    cw = Card.swfromh(c);
                    if (lenh(c, d) < (h - c) * 0.8 && cw * maxdeal < (w - maxdeal * 2))
                    {
                        c++;
                    }
                    else break;
                }
            }
            Cards._cw = cw - 2;
            Cards._ch = c - 2;
            Data.cw = cw - 2;
            Data.ch = c - 2;
            ChkCardSize();
            ch = c;
            dy = h - ch;

            panel.SetWH( w, h);
            
            work.Size(w, dy - 1);
            //центруем
            int center = (h - c - 1 - lenh(c, d))/2;
            int _tdblank = (int)(2 * Data.metrics.Density);
            int _lln = 0;
            one = 0;
            b = 0;
            _2ll = center > 1 ? center : 0;
            _2ll -= _tdblank * Data.ggd.ca;
            if (_2ll < 0) _2ll = 0;
            List<Point> _arr = new List<Point>();
            for (k2 = 0; k2 < Data.ggd.ca; k2++)
            {
                if(Data.ggd.NoBuild != null) _2ll += c * Data.ggd.NoBuild[k2];
                one = (d == 0 ? c + 1 : d + 1) * k2 + _2ll;
                    _lln += _tdblank;
                
                
                b = 0;
                b = (w - Data.ggd.deal[k2] * (1 + cw)) / 2;
                for (i = 0; i < Data.ggd.deal[k2]; i++)
                {
                    Point _pt = new Point();
                    _pt.Y = one+_lln;
                    _pt.X= b+ i * cw;
                    _arr.Add(_pt);
                }
            }

            int _ziul = 0;
            if(Data.ggd.ZIndex!=null) _ziul = Data.ggd.ZIndex.Max();
            if(Build.VERSION.SdkInt < BuildVersionCodes.Lollipop) work.cnv.clear();
            for (i = 0; i < work.Count; i++)
            {

                work[i].Set(Cards._cw,Cards._ch, _arr[i].X, _arr[i].Y);
                if (Data.ggd.ZIndex != null)
                {
                    if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                    {
                        work.cnv.Add(Data.ggd.ZIndex[i], i);
                    }
                    work[i].SetZ(Data.ggd.ZIndex[i]);
                    work[i].zpos = Data.ggd.ZIndex[i];
                    if (work[i].zpos == _ziul)
                    {
                        work[i].Back = false;
                    }

                }
            }

            if ( Build.VERSION.SdkInt < BuildVersionCodes.Lollipop) work.cnv.sort();

            main2.SetWH(w, ch);
            for (i = 0; i < target.Length; i++)
            {
                target[i].Size( cw,c);
                    }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Size();

                if (coloda3 != null)
                    for (i = 0; i < coloda3.Length; i++){
                        
                        coloda3[i].Size((int)(Cards._cw *(Data.ggd.draw>1 ? 1.6 : 1.1)) , Cards._ch);

                        
                    }
            }
            
        }
        public override bool IsTarget(Card c, Cards d)
        {
            if (d is Deck && d.FreeCell > 0 && d.Count == 0 && (c.pd is DeckH || c.pd is Deck3)) return true;
            return false;
        }
        public override bool IsTarget(Card c, Card z)
        {
            int i;
            if (z.Disabled) return false;
            if (c.Disabled) return false;
            if (z.pd is DeckH || z.pd is Deck)
            {
                if (IsCardFree(z) && IsPair(c, z)) return true;
            }else if (z.pd is Deck3)
            {
                if (z.posY == z.pd.Count - 1 && IsPair(c, z)) return true;
            }else if (z.pd is DeckC && coloda.Count > 0 && Data.ggd.ActiveTalon > 0 && z.posY == coloda.Count - 1 && IsPair(c, z)) return true;
            return false;
        }


        #endregion
    }
}
