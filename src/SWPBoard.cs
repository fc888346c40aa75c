using System;
using System.Linq;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.Animations;

using mUtils;

namespace fenmevan
{
    public class SWPBoard : CGameEngine
    {
        private class it : IComparable
        {
            public int r;
            public int c;
            public it(int rr, int cc)
            {
                r = rr;
                c = cc;
            }

            public int CompareTo(object obj)
            {
                if (obj is it)
                {
                    it i = obj as it;
                    if ((i.r != r) || (i.c != c)) return 1; else return 0;
                }
                else return -1;
            }
        }
        public RowLayout main;
        brView br;
        DeckMT[] deck;
        DeckUniversal[] target;
        DeckUniversal coloda;
        Card two;
        bool allow;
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
            if ((Data.score == 1) && (0 == Data.time % 10) && (Data.s4et - 2 >= 0)) Data.s4et -= 2;
            infoupdate();
        }
        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
                return;
            }
            if ((Data.score == 2) || (Data.score == 3))
            {
                if (Data.ggd.deal[0] == 1) Data.s4et += s;
                else Data.s4et += 5;
                infoupdate();
            }
        }
        public override void Update()
        {
            if (deck != null)
            {
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
            }
            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
                    target[i].Update();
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
            if (deck != null)
            {
                for (int i = 0; i < deck.Count(); i++)
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
            }
            if (target != null)
            {
                for (int i = 0; i < target.Count(); i++)
                    if (target[i] != null) target[i].clear(true);
            }
            if (coloda != null)
                coloda.clear(true);

            deck = new DeckMT[Data.ggd.ca];
            target = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
            coloda.Type = DeckType.Stack;
            coloda.OneCard = true;
            coloda.Back = true;
            coloda.Multiselect = true;
            main.AddView(coloda.sp);

            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new DeckUniversal();
                target[i].OneCard = true;
                target[i].Active = true;
                target[i].Back = false;
                target[i].Type = DeckType.Foundation;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else
                    target[i].FreeCell = 0;
                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];

                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                main.AddView(target[i].sp);
            }
            main.AddView(br);

            for (int i = 0; i < Data.ggd.ca; i++)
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
            allow = true;

        }
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1) Data.s4et = 0;
            else if (Data.score == 2) Data.s4et = -52;
            else if (Data.score == 3) Data.s4et = -52 + Stat.vegas;
            Data.User1 = 0;
            Data.show = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Card.DisableMode = 1;
            undo.Clear();
            two = null;
            dm(BoardState.ClearMsg);
            dm(BoardState.Undo);


            StopTimer();

            if (!regenerate)
              mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Data.setggd();
            makecolumns();
            setbaseimages(false);
            if ((Data.score == 2) || (Data.score == 3))
            {
                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw - 1;
                }
            }
            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = Data.ggd.allopen == 1 ? false : true;
            if (Data.ggd.cards != null)
                c.ranges = Data.ggd.cards;
            c.Generate(regenerate);
            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            infoupdate();
            SpecialButtonState();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);

            resize();
            fromcoloda(true);
        }
        private void deal(CColGen c)
        {
            Card cd;
            for (int i = 0; i < Data.ggd.ca; i++)
                for (int j = 0; j < Data.ggd.basecard; j++)
                {
                    deck[i].Add(c.Get());
                    deck[i][j].row = i;
                    deck[i][j].col = j;
                }

            while ((cd = c.Get()) != null)
            {
                cd.Back = true;
                coloda.Add(cd);
            }
        }
        private static DeckMT DeckFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is DeckMT)) return c.pd as DeckMT;
            return null;
        }
        Card T_sr;
        DeckUniversal T_sd2;
        DeckUniversal T_td;
        List<int> numdecks;
        List<Card> m_cards;
        List<Card> m_target;
        List<View> tomovebase;

        public override void DealNext()
        {
            if ((numdecks != null) && (numdecks.Count > 0))
            {
                int num = numdecks[0];
                T_sr = m_cards[0];
                T_sd2 = coloda;
                T_td = target[num];
                Data.stop = 1;
                fakecardmove(coloda.sp.getRelativeLeft(canva), coloda.sp.getRelativeTop(canva), T_td.sp.getRelativeLeft(canva), T_td.sp.getRelativeTop(canva), 200, T_sr);
                numdecks.RemoveAt(0);
                m_cards.RemoveAt(0);
                Card._Handler.PostDelayed(delegate
                    {
                        T_sr.Hidden = false;
                        fakecardremove();
                        dm(BoardState.DealNext);
                    }, 350);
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
                    Data.stop = 1;
                    if (Card.SAnimation)
                    {
                        fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), m_target[0].getRelativeLeft(canva), m_target[0].getRelativeTop(canva), 200, T_sr);
                        m_cards.RemoveAt(0);
                        m_target.RemoveAt(0);
                        tomovebase.RemoveAt(0);

                        Card._Handler.PostDelayed(delegate
                        {
                            fakecardremove();
                            T_sr.Disabled = false;
                            dm(BoardState.DealGolf);
                        }, 350);
                    }
                    else
                    {

                        m_cards.RemoveAt(0);
                        m_target.RemoveAt(0);
                        tomovebase.RemoveAt(0);
                        T_sr.Disabled = false;
                        dm(BoardState.DealGolf);
                    }
                }
                else
                {
                    if (!fromcoloda())
                        Data.stop = 0;


                }
            }
            else
                Data.stop = 0;
        }
        public override void autofinishStart()
        {
        }
        private int chkend()
        {
            if (coloda.Count > 0) return 0;

            for (int i = 0; i < target.Count(); i++)
                if (target[i].Count > 0) return 0;

            for (int i = 0; i < deck.Count(); i++)
                for (int j = 0; j < deck[i].Count; j++)
                    if (deck[i][j].Range > 0) return 0;
            return 1;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            return false;
        }

        private static bool IsNei(Card c1, Card c2)
        {
            if ((Math.Abs(c1.row - c2.row) <= 1) && (Math.Abs(c1.col - c2.col) <= 1)) return true;
            return false;
        }

        private bool CanSelect(Card c)
        {
            if (c.Range == 0) return false;
            if (two == null) return true;
            if (IsNei(c, two))
                if ((c.Suit == two.Suit) || (c.Range == two.Range)) return true;
            return false;
        }

        private bool Select(Card c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();

            DeckMT d = DeckFromCard(c);
            if ((d != null) && (CanSelect(c)))
            {
                two = c;
                d.Select(c);
                return true;
            }
            return false;
        }
        private void Deselect()
        {
            for (int i = 0; i < deck.Count(); i++)
                deck[i].DeselectAll();
            for (int i = 0; i < target.Count(); i++)
                target[i].DeselectAll();
            two = null;
        }
        private void Deselect(Card c)
        {
            c.Deselect();
            Deselect();
        }

        private Card getcard()
        {
            Card c = null;
            for (int i = 0; i < target.Count(); i++)
                if (target[i].Count > 0)
                {
                    c = target[i][0];
                    target[i].Remove(c, false);
                    c.pd = target[i];
                    return c;
                }
            if (coloda.Count > 0)
            {
                c = coloda[0];
                coloda.Remove(c, false);
                c.pd = coloda;
            }
            return c;
        }
        private void add()
        {
            m_cards = new List<Card>();
            m_target = new List<Card>();
            tomovebase = new List<View>();
            for (int i = Data.ggd.ca - 1; i >= 0; i--)
                for (int j = 0; j < Data.ggd.basecard; j++)
                    if (deck[i][j].Range == 0)
                    {
                        Card c = getcard();
                        if (c != null)
                        {
                            m_cards.Add(c);
                            tomovebase.Add((c.pd as DeckUniversal).sp);
                            m_target.Add(deck[i][j]);
                            deck[i][j].set(c.Suit, c.Range);
                            deck[i][j].Disabled = true;
                        }
                    }

            if (m_cards.Count > 0) dm(BoardState.DealGolf);
        }

        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                byte[] id = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
                deck[i].SaveToStream(id, stream);
            }
            for (int i = 0; i < target.Length; i++)
            {
                byte[] id = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                target[i].SaveToStream(id, stream);
            }
            {
                byte[] id = new byte[] { 0xD5, 0xD5, 0xD5, (byte)1 };
                coloda.SaveToStream(id, stream);
            }
            if (!isundo) undo.Save();
            return true;
        }
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                setbaseimages(false);
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {
                        byte[] id = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
                        deck[i].clear(false);
                        deck[i].FromBytes(id, array);
                        for (int j = 0; j < Data.ggd.basecard; j++)
                        {
                            deck[i][j].row = i;
                            deck[i][j].col = j;
                        }
                    }
                for (int i = 0; i < target.Length; i++)
                {
                    byte[] id = new byte[] { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(id, array);
                    target[i].State();
                }
                {
                    byte[] idc = new byte[] { 0xD5, 0xD5, 0xD5, (byte)1 };
                    coloda.clear(false);
                    coloda.FromBytes(idc, array);
                    coloda.State();
                }
                infoupdate();
                resize();

                SpecialButtonState();
                dm(BoardState.SpecialButton);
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

        private int shift = 1;
        public SWPBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            br = new brView(Card._Activity);
            canva.AddView(main);
            Stat.Load();
        }
        private bool fromcoloda(bool first = false)
        {
            Data.bonus = 0;
            Deselect();
            bool r = false;
            if (Data.ggd.NoGroupMoves == 1)
                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].Count > 0) return r;
            if (coloda.Count > 0)
            {
                if (Data.ggd.anytoempty == 1)
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].clear(true);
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

                for (int i = 0; (i < Data.ggd.ct) && (coloda.Count > 0); i++)
                    if (target[i].Count == 0)
                    {
                        if (Card.SAnimation && (!first))
                        {
                            Card cc = coloda[0];
                            coloda.Remove(cc, false);
                            cc.Back = false;
                            cc.Hidden = true;
                            target[i].Insert(cc, 0);
                            m_cards.Add(cc);
                            numdecks.Add(i);
                        }
                        else
                        {
                            Card cc = coloda[0];
                            coloda.Remove(cc, false);
                            cc.Back = false;
                            target[i].Insert(cc, 0);

                        }
                    }
                if (Card.SAnimation && (!first))
                {
                    r = true;
                    dm(BoardState.DealNext);

                }
            }
            return r;
        }

        private void makeundo()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        #region Нажатия на колоды

        private static bool CanDrop(Card card, Card to)
        {
            return false;

        }

        private void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            switch (e.Action)
            {
                case CardAction.Drop:
                    break;
                case CardAction.DTap:
                    SpecialButton();
                    break;
                case CardAction.Tap:
                    {

                        dm(BoardState.ClearMsg);

                        if (e.Card.IsSelected)
                            Deselect(e.Card);                         
                        else
                        {
                            if (two == null)
                            {
                                List<it> plist = new List<it>();
                                Removable((e.Card.pd as DeckMT).RowPos, e.Card.posY, plist);                            
                                if (plist.Count > 2)
                                {                                    
                                    mSound.PlayEffect("/Sound/removepair.mp3");
                                    makeundo();
                                    for (int i=0; i<plist.Count; i++)
                                     Score(10 * (i+1));
                                    Remove(plist);                                    
                                    add();
                                    chk();

                                }
                                else
                                    Select(e.Card);
                            }
                            else
                            {
                                if (CanSelect(e.Card))
                                {
                                    makeundo();
                                    Card cc = new Card(e.Card);
                                    e.Card.set(two.Suit, two.Range);
                                    two.set(cc.Suit, cc.Range); 
                                    Deselect();

                                }
                                else
                                {
                                    Deselect();
                                    Select(e.Card);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        private void target_cHandler(object sender, DeckArgs e)
        {

            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();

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

        private void chk()
        {
            int res = chkend();
            if (res != 0)
            {
                Data.stop = 0;
                undo.Clear();
                if (res == 1)
                    dm(BoardState.Win);
                else
                {
                    StopTimer();
                    dm(BoardState.None, Res.ByName("YOULOST"));
                }
            }
        }

        #endregion

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null) resize();
        }
        int dy = 0;
        int panelWidth;
        int panelHeight;
        private void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0 || (!allow)) return;
            if (Data.ggd.basecard == 0) return;
            int y = Data.ggd.ca + 1;

            int bc = Data.ggd.basecard;
            int x = w / bc;

            int ch = Card.shfromw((int)(x * 0.8));
            while ((ch + main.verticalSpacing) * (y + 1) >= h) ch--;
            Cards._cw = Card.swfromh(ch);
            Cards._ch = ch;

            dy = h - Cards._ch;

            mUtils.ViewGroupExtensions.SetWH(main, w, h);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(x * bc, ch);
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i].Size(0);
            }

            coloda.Size(0);
        }
        private void Removable(int i, int j, List<it> plist)
        {
            if (deck[i][j].Range == 0) return;
            plist.Add(new it(i, j));
            for (int k = i - 1; (k >= 0) && (deck[k][j].Range == deck[i][j].Range); k--)
            {
                int t = 0;
                if (plist != null)
                {
                    it e = new it(k, j);
                    foreach (it ii in plist)
                        if (e.CompareTo(ii) == 0) t = 1;
                }
                if (t == 0)
                    Removable(k, j, plist);
            }
            for (int k = i + 1; (k < Data.ggd.ca) && (deck[k][j].Range == deck[i][j].Range); k++)
            {
                int t = 0;
                if (plist != null)
                {
                    it e = new it(k, j);
                    foreach (it ii in plist)
                        if (e.CompareTo(ii) == 0) t = 1;
                }
                if (t == 0)
                    Removable(k, j, plist);
            }
            for (int k = j + 1; (k < Data.ggd.basecard) && (deck[i][k].Range == deck[i][j].Range); k++)
            {
                int t = 0;
                if (plist != null)
                {
                    it e = new it(i, k);
                    foreach (it ii in plist)
                        if (e.CompareTo(ii) == 0) t = 1;
                }
                if (t == 0)
                    Removable(i, k, plist);
            }
            for (int k = j - 1; (k >= 0) && (deck[i][k].Range == deck[i][j].Range); k--)
            {
                int t = 0;
                if (plist != null)
                {
                    it e = new it(i, k);
                    foreach (it ii in plist)
                        if (e.CompareTo(ii) == 0) t = 1;
                }
                if (t == 0)
                    Removable(i, k, plist);
            }
        }
        private int Remove(List<it> list)
        {
            for (int i = 0; i < list.Count; i++)
                deck[list[i].r][list[i].c].set(0, 0);
            bool w = false;
            bool z = false;
            do
            {
                w = false;
                z = false;
                while (VShift())
                    z = true;
                while (GShift())
                    w = true;
            } while ((z) || (w));
            return 1;
        }
        private bool VShift()
        {
            bool z = false;
            for (int j = 0; j < Data.ggd.basecard; j++)
                for (int i = Data.ggd.ca - 1; i > 0; i--)
                    if ((deck[i][j].Range == 0) && (deck[i - 1][j].Range != 0))
                    {
                        deck[i][j].set(deck[i - 1][j].Suit, deck[i - 1][j].Range);
                        deck[i - 1][j].set(0, 0);
                        z = true;
                    }
            return z;
        }
        private bool GShift()
        {
            bool z = false;
            if (shift > 0)
                for (int i = 0; i < Data.ggd.ca; i++)
                    for (int j = 0; j < Data.ggd.basecard - 1; j++)
                        if ((deck[i][j].Range == 0) && (deck[i][j + 1].Range != 0))
                        {
                            deck[i][j].set(deck[i][j + 1].Suit, deck[i][j + 1].Range);
                            deck[i][j + 1].set(0, 0);
                            z = true;
                        }
            return z;
        }
    }
}
