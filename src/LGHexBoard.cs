using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;
using System.IO;

namespace fenmevan
{
    public class LGHexBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2;
        public hexmap hm;
        Deck[] target;
        Deck coloda;
        Cards work;
        bool allow;
        int dy;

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
            if (Data.score == 1 && ((Data.time % 10)==0) && (Data.s4et-2>=0))
            {                                
                Data.s4et -= 2;
            }
            infoupdate();
        }
        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                Data.s4et += Data.bonus;
                Data.bonus += 5;
                if (Data.s4et < 0)
                {
                    Data.s4et = 0;
                }
                infoupdate();
            } else if ((Data.score == 2) || (Data.score == 3))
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
            if (work != null)
                work.Update();
            if (target != null)
            {
                for (int k = 0; k < target.Length; k++)
                    target[k].Update();
            }
            if (coloda != null && coloda!=null)
                coloda.Update();
        }
        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();
            // чистка
            if (hm!=null)
            {
                hm.ClearContent();
                hm.Tap -= Hm_Tap;
            }
            if (work != null)
                work.Clear();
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
            //создание новых объектов
            work = new Cards();
            hm = new hexmap(Data.ggd.ca, Data.ggd.basecard, Color.White, Color.Transparent);
            hm.Tap += Hm_Tap;
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            hm.SetBackgroundColor(Color.Transparent);
            main.AddView(hm);
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                if (Data.ggd.targetorcell!=null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];// по умолчанию клеточки без ограничений
                else
                    target[i].FreeCell = 0;
                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];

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

        private void coloda_cHandler(object sender, DeckArgs e)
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
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + mUtils.Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            makecolumns();
            setbaseimages(false);
            CColGen gen = new CColGen();
            gen.suits = Data.ggd.suits;
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Back = !(Data.ggd.allopen == 1);
            if (Data.ggd.cards != null)
                gen.ranges = Data.ggd.cards;

            gen.Generate(regenerate);
            deal(gen);
            coloda.State();
            PanelState();
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }
        // первоначальная раздача
        private void deal(CColGen c)
        {
            Card ce = null;
            int ci = 0;
            // раздача заполнение
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < Data.ggd.basecard; j++)
                {   
                    int _s = Data.ggd.draw;
                    int _r = Data.ggd.draw;
                    Card ca = new Card(_s, _r);
                    ca.row = i;
                    ca.col = j;
                    ca.posY = ci;
                    ca.EmptySuit = false;
                    ca.active = true;
                    ca.stateupdated += LGHexBoard_stateupdated;
                    ca.IsDropZone = true;
                    if (Data.ggd.NoBuild != null)
                    {
                        if (Data.ggd.NoBuild.Contains<int>(ci))
                            ca.Disabled = true;
                    }
                    work.Add(ca);
                    hm.SetContent(ci, ca);
                    ci++;
                }
            }
            int num = Data.ggd.deal.Length >= 6 ? c.r.Next(Data.ggd.deal[4], Data.ggd.deal[5] + 1) : 1;// количество пустых строк
            int opt = Data.ggd.deal.Length >= 7 ? (Data.ggd.deal[6] > 0 ? 3 : -1) : -1;// колифкация по мастям
            // 2. эмпти
            while (num > 0)
            {
                int i = c.r.Next(0, hm.GetCellsNum());
                if (hm.Get(i).content.Range == Data.ggd.draw)
                {
                    ce = (opt >= 0) ? c.GetSuit(opt--) : c.Get();
                    hm.SetCard(i, ce.Suit, ce.Range, false);
                    num--;
                    
                }
            }
            // 3. колода
            while ((ce = c.Get()) != null)
            {
                ce.Back = true;
                coloda.Add(ce);
            }
        }
        static Deck TargetFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is Deck))
            {
                Deck _c = (c.pd as Deck);
                if (!_c.IsStack)
                {
                    return _c;
                }
            }
            return null;
        }
        public override void DealNext()
        {
            if ((numdecks != null) && (numdecks.Count > 0))
            {
                // сдача следующей
                int i = numdecks[0];
                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_td = target[i];
                Data.stop = 1;
                fakecardmove(T_sd2.view.getRelativeLeft(canva),
                            T_sd2.view.getRelativeTop(canva),
                            T_td.view.getRelativeLeft(canva),
                            T_td.view.getRelativeTop(canva),
                            200, T_sr);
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
                Data.stop = 0;
            }
        }
        Card T_sr;
        Card T_cd;
        Deck T_sd2;
        Deck T_td;
        List<int> numdecks;
        List<Card> m_cards;
        public override void DealGolf()
        {
            // показать        
            Data.stop = 1;
            fakecardmove(T_td.view.getRelativeLeft(canva),
                     T_td.view.getRelativeTop(canva),
                    T_cd.getRelativeLeft(canva),T_cd.getRelativeTop(canva),
                200, T_sr);
            Card._Handler.PostDelayed(() =>
            {
                T_cd.Hidden = false;
                fakecardremove();
                Data.stop = 0;
                chk();
            }, 350);
        }
        public override void autofinishStart()
        {
        }
        bool chkend()
        {
            for (int i = 0; i < work.Count; i++)
            {
                if (!work[i].Disabled)
                {
                    if (work[i].Range == Data.ggd.draw || work[i].EmptySuit)
                        return false;
                }
            }
            return true;
        }
        Deck SelectedTarget()
        {
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].FirstSelected() != null)
                    return target[i];
            }
            return null;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            if (TargetFromCard(c) != null)
            {
                return true;
            }
            return false;
        }
        void Deselect()
        {
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                target[i].DeselectAll();
            }

        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;
            Data.ToStream(stream);
            byte[] b = { 0xD3, 0xD3, 0xD3, 0x00 };
            work.SaveToStream(b, stream);
            for (int i = 0; i < target.Length; i++)
            {
                b = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                target[i].SaveToStream(b, stream);
            }
            b = new byte[] { 0xD5, 0xD5, 0xD5, 0x01 };
            coloda.SaveToStream(b, stream);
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
                setbaseimages(false);

                byte[] b = { 0xD3, 0xD3, 0xD3, 0x00 };
                work.FromBytes(b, array);
                int _c = 0;
                if (work.Count == Data.ggd.ca * Data.ggd.basecard)
                {
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {
                        for (int j = 0; j < Data.ggd.basecard; j++)
                        {
                            work[_c].active = true;
                            work[_c].row = i;
                            work[_c].col = j;
                            work[_c].posY = _c;
                            work[_c].stateupdated += LGHexBoard_stateupdated;
                            work[_c].IsDropZone = true;
                            hm.SetContent(_c, work[_c]);
                            _c++;
                        }
                    }
                }
                for (int i = 0; i < target.Length; i++)
                {
                    b = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(b, array);
                    target[i].State();
                }
                b = new byte[] { 0xD5, 0xD5, 0xD5, 0x01 };
                coloda.clear(false);
                coloda.FromBytes(b, array);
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
        
        void hexaction(Card ce)
        {
            Card _ce=ce;
            if ((_ce.Range == Data.ggd.draw) || (_ce.EmptySuit))
            {
                if (!_ce.Disabled)
                {
                    Deck _c1 = SelectedTarget();
                    if ((_c1 == null)&& (target.Length==1) && (target[0].Count>0))
                        _c1 = target[0];
                    if ((_c1 != null) && CanDrop(_c1[0],_ce))
                    {
                        makeundo();
                        Score(10);
                        if (Card.SAnimation)
                        {
                            Card _c = _c1[0];
                            T_sr = _c;
                            T_cd = _ce;
                            T_td = _c1;

                            T_cd.Hidden = true;
                            hm.SetCard(_ce.posY, _c.Suit, _c.Range, false);                         
                            _c1.Remove(_c,false);                           
                            _c.Back = false;
                            _c.Hidden = true;
                            dm(BoardState.DealGolf);
                        }
                        else
                        {                            
                            Card _c = _c1[0];
                            hm.SetCard(_ce.posY, _c.Suit, _c.Range, false);
                            _c1.Remove(_c,false);
                            chk();
                        }
                    }
                }
            }
        }

        private void LGHexBoard_stateupdated(object sender, CardArgs e)
        {
            if (Data.stop == 1) return;
            if (e.Type == CardAction.Tap)
            {
                hexaction(sender as Card);
            }
        }

        private void Hm_Tap(hexmap sender, hexmap.hexcell inf)
        {
            if (Data.stop == 1) return;
            hexaction(inf.content);
        }

        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++)
                target[i].State();
        }
        #region painting

        public LGHexBoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            Card.DisableMode = 1;
            canva.AddView(panel);
            PanelState();
            panel.Orientation = Orientation.Vertical;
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

        #endregion
        private void coloda_PointerPressed(System.Object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0)
                StartTimer();
            Data.bonus = 0;
            if (coloda.Count > 0)
            {
                makeundo();
                if (Data.ggd.anytoempty == 1)
                {
                    for (int i = 0; i < Data.ggd.ct; i++)
                    {
                        target[i].clear(true);
                    }
                }
                if ((m_cards == null) || (numdecks == null))
                {
                    m_cards = new List<Card>();
                    numdecks = new List<int>();
                }
                else
                {
                    m_cards.Clear();
                    numdecks.Clear();
                }
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (coloda.Count > 0)
                    {
                        if (Card.SAnimation)
                        {
                            Card ce = coloda[0];
                            coloda.Remove(ce,false);
                            ce.Back = false;
                            ce.Hidden = true;
                            target[i].Insert(ce, 0);
                            m_cards.Add(ce);
                            numdecks.Add(i);
                        }
                        else
                        {
                            Card ce = coloda[0];
                            coloda.Remove(ce,false);
                            ce.Back = false;
                            target[i].Insert(ce, 0);
                        }
                    }
                }
                if (Card.SAnimation)
                {
                    dm(BoardState.DealNext);
                }
            }
            else
                mSound.PlayEffect("/Sound/Error.mp3");
        }
        private void makeundo()
        {
            MemoryStream _ms = new MemoryStream();
            SaveStateToStream(_ms, true);
            undo.Add(new UndoItem(_ms));
            dm(BoardState.Undo);
        }
        Cards GetNeighbors(Card to)
        {
            Cards ret = new Cards();
            var nb = hm.Neighbors(to.posY);
            for (int i=0;i<nb.Count;i++)
            {
                if (!nb[i].content.Disabled)
                    ret.Add(nb[i].content);
            }
            return ret;
        }
        bool CanDrop(Card card, Card to)
        {
            if (to.Disabled)
                return false;
            if (to.Range != Data.ggd.draw && !to.EmptySuit)
                return false;
            if ((to.EmptySuit) && (card.Range != to.Range))
                return false;
            Cards arr = GetNeighbors(to);
            if (arr.Count == 0)
                return false;
            if ((Data.ggd.deal.Length == 7) && (Data.ggd.deal[6]==1))
            {
                if ((arr.FirstByRange(Data.NextRange(card.Range,1)) == null) &&
                    (arr.FirstByRange(Data.NextRange(card.Range, -1)) == null))
                    return false;
                if (arr.FirstBySuiteEx(card.Suit, Data.ggd.draw) == null)
                    return false;
                return true;
            }
            if ((arr.FirstByRange(Data.NextRange(card.Range, 1)) == null)&&
                (arr.FirstByRange(Data.NextRange(card.Range, -1)) == null))
                return false;
            return true;
        }

        public Card Target(Android.Graphics.Point p, Card e)
        {
            var hc = hm.FromPoint(p.X, p.Y);
            if ((hc != null) && (CanDrop(e, hc.content)))
            {
                return hc.content;
            }
            return null;
        }

        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            {                
                case CardAction.None:
                    Deselect();
                    break;
                case CardAction.Drop:
                    Card mto = e.obj2 as Card;
                    if ((mto != null) && CanDrop(e.Card, mto))
                    {
                        Deck _deck = sender as Deck;
                        makeundo();
                        Score(10);
                        hm.SetCard(mto.posY, e.Card.Suit, e.Card.Range, false);
                        _deck.Remove(e.Card,false);
                    }
                    Deselect();
                    break;
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    if (e.Card.IsSelected)
                    {
                        e.Card.Deselect();
                    }
                    else
                    {
                        Deselect();
                        e.Card.Select();
                    }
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
        int panelWidth;
        int panelHeight;
        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (work != null)
                resize();
        }
        void resize()
        {
            int _w = panelWidth;
            int _h = panelHeight; ;
            if (_w == 0 || _h == 0 || !allow) return;

            int len = Data.ggd.ca + 1;
            int len2 = Data.ggd.basecard;
            int ew = (int)((_w / len2) * 0.8);
            int eh = Card.shfromw(ew);
            int sh;
            int w = 0;
            int h = 0;
            int w2 = 0;
            int h2 = 0;
            {
                while (eh * (len + 1) >= _h)
                {
                    eh -= 1;
                }
                ew = Card.swfromh(eh);
                Cards._cw = ew;
                Cards._ch = eh;
                sh = eh;
                dy = _h - sh;
                w = _w;
                h = dy - 1 >= 0 ? dy - 1 : 0;
                w2 = _w;
                h2 = sh;
            }

            panel.SetWH(panelWidth, panelHeight);
            main.SetWH(w, h);
            main2.SetWH(w2, h2);

            hm.SetXY(0, 0);
            hm.SetWH(_w,h);

            hm.ReDraw(_w, h);

            ChkCardSize();
            for (int i = 0; i < target.Length; i++)
                target[i].Size(ew, eh, ew + 1);
            coloda.Size(ew, eh, 0);
        }
    }
}
