using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;

using Android.Widget;
using Android.Views;

namespace fenmevan
{
    // engine mahjong: mahjong solitaire with cards. The cards lie in piles (DeckCP) on the layout ggd.ca (CPGames);
    // the top card of a pile is free when the pile ends its row or a neighbour pile in the row is lower. Two free
    // cards that match (ggd.Pairs by Data.IsPair; with Pairs None: same rank and colour, same rank for other decks)
    // are removed together. Won when every pile is empty, lost when no free pair is left.
    public class CPBoard : CGameEngine
    {
        public LinearLayout main;

        private RowLayout[] five;
        private DeckCP[] deck;
        private int[] prow;
        private int[] pcol;
        private Card T_sr;
        private List<Card> tomove;
        private List<DeckCP> tomove2;
        private List<int[]> list;

        private int cardh;
        private int cardw;
        private int _h;
        private int _w;

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public CPBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new LinearLayout(Card._Activity);
            main.Orientation = Android.Widget.Orientation.Vertical;

            canva.AddView(main);

            Stat.Load();
        }

        // the piles of each CPGames layout, row by row (also used by CDPBoard)
        internal static List<int[]> Layouts(CPGames g)
        {
            List<int[]> list = new List<int[]>();

            switch (g)
            {
                case CPGames.CASTLE:
                    list.Add(new int[] { 1, 1, 1, 2, 2, 1, 1, 1 });
                    list.Add(new int[] { 1, 0, 0, 2, 2, 0, 0, 1 });
                    list.Add(new int[] { 1, 0, 3, 3, 3, 3, 0, 1 });
                    list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                    list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                    list.Add(new int[] { 1, 0, 3, 3, 3, 3, 0, 1 });
                    list.Add(new int[] { 1, 0, 0, 2, 2, 0, 0, 1 });
                    list.Add(new int[] { 1, 1, 1, 2, 2, 1, 1, 1 });
                    break;
                case CPGames.PYRAMID:
                    list.Add(new int[] { 0, 0, 2, 2, 2, 2, 2, 2, 0, 0 });
                    list.Add(new int[] { 0, 2, 3, 4, 4, 4, 4, 3, 2, 0 });
                    list.Add(new int[] { 1, 2, 3, 4, 4, 4, 4, 3, 2, 1 });
                    list.Add(new int[] { 0, 2, 3, 4, 4, 4, 4, 3, 2, 0 });
                    list.Add(new int[] { 0, 0, 2, 2, 2, 2, 2, 2, 0, 0 });
                    break;
                case CPGames.TOWER:
                    list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    list.Add(new int[] { 2, 3, 4, 3, 3, 4, 3, 2 });
                    list.Add(new int[] { 2, 3, 3, 0, 0, 3, 3, 2 });
                    list.Add(new int[] { 2, 3, 3, 0, 0, 3, 3, 2 });
                    list.Add(new int[] { 2, 3, 4, 3, 3, 4, 3, 2 });
                    list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    break;
                case CPGames.SPHERE:
                    list.Add(new int[] { 1, 2, 2, 2, 1 });
                    list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                    list.Add(new int[] { 2, 3, 4, 4, 4, 3, 2 });
                    list.Add(new int[] { 1, 3, 4, 4, 4, 3, 1 });
                    list.Add(new int[] { 2, 3, 4, 4, 4, 3, 2 });
                    list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                    list.Add(new int[] { 1, 2, 2, 2, 1 });
                    break;
                case CPGames.CORNER:
                    list.Add(new int[] { 2, 2, 3, 3, 4, 4, 4, 5 });
                    list.Add(new int[] { 0, 2, 2, 3, 3, 4, 4, 4 });
                    list.Add(new int[] { 0, 0, 2, 2, 3, 3, 4, 4 });
                    list.Add(new int[] { 0, 0, 0, 2, 2, 3, 3, 4 });
                    list.Add(new int[] { 0, 0, 0, 0, 2, 2, 3, 3 });
                    list.Add(new int[] { 0, 0, 0, 0, 0, 2, 2, 3 });
                    list.Add(new int[] { 0, 0, 0, 0, 0, 0, 2, 2 });
                    list.Add(new int[] { 0, 0, 0, 0, 0, 0, 0, 2 });
                    break;
                case CPGames.FORTRESS:
                    list.Add(new int[] { 3, 2, 3, 0, 0, 3, 2, 3 });
                    list.Add(new int[] { 2, 0, 2, 2, 2, 2, 0, 2 });
                    list.Add(new int[] { 3, 2, 2, 0, 0, 2, 2, 3 });
                    list.Add(new int[] { 2, 0, 3, 3, 0, 2 });
                    list.Add(new int[] { 2, 0, 3, 3, 0, 2 });
                    list.Add(new int[] { 3, 2, 2, 0, 0, 2, 2, 3 });
                    list.Add(new int[] { 2, 0, 2, 2, 2, 2, 0, 2 });
                    list.Add(new int[] { 3, 2, 3, 0, 0, 3, 2, 3 });
                    break;
                case CPGames.SQUARE:
                    list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                    list.Add(new int[] { 3, 2, 3, 0, 3, 2, 3 });
                    list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                    list.Add(new int[] { 0, 0, 0, 0, 0, 0, 0 });
                    list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                    list.Add(new int[] { 3, 2, 3, 0, 3, 2, 3 });
                    list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                    break;
                case CPGames.S:
                    list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    list.Add(new int[] { 2, 2, 3, 3, 3, 3, 2, 2 });
                    list.Add(new int[] { 2, 2, 2, 0, 0, 0, 0, 0 });
                    list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 0 });
                    list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 2 });
                    list.Add(new int[] { 0, 0, 0, 0, 0, 2, 2, 2 });
                    list.Add(new int[] { 2, 2, 3, 3, 3, 3, 2, 2 });
                    list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    break;
                case CPGames.STAR:
                    list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                    list.Add(new int[] { 4, 0, 4, 0, 4, 0, 4 });
                    list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                    list.Add(new int[] { 5, 0, 5, 0, 5, 0, 5 });
                    list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                    list.Add(new int[] { 4, 0, 4, 0, 4, 0, 4 });
                    list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                    break;
                case CPGames.HANAFUDA:
                    list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                    list.Add(new int[] { 1, 1, 2, 3, 3, 2, 1, 1 });
                    list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                    list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                    list.Add(new int[] { 1, 1, 2, 3, 3, 2, 1, 1 });
                    list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                    break;
                case CPGames.SOLITARIO:
                    list.Add(new int[] { 2, 2, 2, 2 });
                    list.Add(new int[] { 2, 3, 3, 2 });
                    list.Add(new int[] { 2, 3, 4, 4, 3, 2 });
                    list.Add(new int[] { 2, 3, 3, 4, 4, 3, 3, 2 });
                    list.Add(new int[] { 2, 3, 4, 4, 3, 2 });
                    list.Add(new int[] { 2, 3, 3, 2 });
                    list.Add(new int[] { 2, 2, 2, 2 });
                    break;
                default:
                    list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
                    list.Add(new int[] { 2, 4, 4, 4, 4, 2 });
                    list.Add(new int[] { 2, 2, 4, 4, 4, 4, 2, 2 });
                    list.Add(new int[] { 2, 4, 4, 4, 4, 2 });
                    list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
                    break;
            }

            return list;
        }

        private void Setup()
        {
            main.RemoveAllViews();

            list = Layouts((CPGames)Data.User1);

            Data.User2 = list.Count;
            Data.User3 = 0;
            Data.User4 = 0;
            for (int i = 0; i < list.Count; i++)
            {
                Data.User4 += list[i].Length;
                if (Data.User3 < list[i].Length) Data.User3 = list[i].Length;
            }

            five = new RowLayout[Data.User2];
            deck = new DeckCP[Data.User4];
            prow = new int[Data.User4];
            pcol = new int[Data.User4];

            for (int i = 0; i < Data.User4; i++)
            {
                deck[i] = new DeckCP();
                deck[i].Type = DeckType.Tableau;
                deck[i].Active = true;
                deck[i].Back = false;
                deck[i].Num = i;
                deck[i].cHandler += my_cHandler;
            }

            int n = 0;
            for (int j = 0; j < Data.User2; j++)
            {
                five[j] = new RowLayout(Card._Activity);
                main.AddView(five[j]);

                for (int k = 0; k < list[j].Length; k++)
                {
                    prow[n] = j;
                    pcol[n] = k;
                    five[j].AddView(deck[n].sp);
                    n++;
                }
            }

            resize();
        }

        public override void newgame(bool regenerate = false)
        {
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.User1 = Data.ggd.ca;
            if (Data.User1 < 0 || Data.User1 > (int)CPGames.SOLITARIO) Data.User1 = 0;

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Setup();

            CColGen cg = new CColGen();
            if (Data.ggd.cards != null)
                cg.ranges = Data.ggd.cards;
            cg.Decs = Data.ggd.numdeck + 1;
            cg.Back = false;
            cg.suits = Data.ggd.suits;
            cg.Generate(regenerate);

            Cards all = new Cards();
            Card t;
            while ((t = cg.Get()) != null)
                all.Add(t);

            int[] h = Heights(list, all.Count - all.Count % 2);

            if (!DealSolvable(all, h, cg.r, Match, FreeAt, (p, c) => deck[p].Add(c)))
            {
                int k = 0;
                for (int i = 0; i < deck.Length; i++)
                    for (int j = 0; j < h[i] && k < all.Count; j++)
                        deck[i].Add(all[k++]);
            }

            infoupdate();

            dm(BoardState.UnProgress);

            freecards();
        }

        // the pile heights of the layout, lowered (highest piles first) or cut to the number of cards
        internal static int[] Heights(List<int[]> list, int n)
        {
            int[] h = new int[list.Sum(x => x.Length)];
            int k = 0, total = 0;
            for (int i = 0; i < list.Count; i++)
                foreach (int j in list[i])
                {
                    h[k++] = j;
                    total += j;
                }

            bool fromend = false;
            while (total > n)
            {
                int max = h.Max();
                int p = fromend ? Array.LastIndexOf(h, max) : Array.IndexOf(h, max);
                h[p]--;
                total--;
                fromend = !fromend;
            }

            return h;
        }

        private bool FreeAt(int[] c, int p)
        {
            if (c[p] <= 0) return false;
            if (pcol[p] == 0 || pcol[p] == list[prow[p]].Length - 1) return true;
            return c[p - 1] < c[p] || c[p + 1] < c[p];
        }

        // plays the layout empty at random pair by pair (freeAt: is the top of pile p free at the heights c), then lays
        // matching pieces on each pair of places, so that the deal can be cleared (also used by CDPBoard)
        internal static bool DealSolvable<T>(IEnumerable<T> all, int[] h, Random r, Func<T, T, bool> match, Func<int[], int, bool> freeAt, Action<int, T> lay)
        {
            if (r == null) r = new Random();

            List<T> pool = new List<T>(all);
            List<T> pairs = new List<T>();
            while (pool.Count > 1)
            {
                T a = pool[0];
                pool.RemoveAt(0);
                int m = pool.FindIndex(b => match(a, b));
                if (m < 0) return false;
                pairs.Add(a);
                pairs.Add(pool[m]);
                pool.RemoveAt(m);
            }

            int total = h.Sum();
            if (total > pairs.Count) return false;

            for (int attempt = 0; attempt < 50; attempt++)
            {
                int[] c = (int[])h.Clone();
                List<int> order = new List<int>();
                bool ok = true;
                for (int s = 0; s < total / 2; s++)
                {
                    List<int> free = new List<int>();
                    for (int i = 0; i < c.Length; i++)
                        if (freeAt(c, i)) free.Add(i);
                    if (free.Count < 2)
                    {
                        ok = false;
                        break;
                    }
                    int a = free[r.Next(free.Count)];
                    free.Remove(a);
                    int b = free[r.Next(free.Count)];
                    order.Add(a);
                    order.Add(b);
                    c[a]--;
                    c[b]--;
                }

                if (!ok) continue;

                for (int i = 0; i < order.Count; i++)
                    lay(order[i], pairs[i]);

                return true;
            }

            return false;
        }

        private static bool Match(Card a, Card b)
        {
            if (a == null || b == null || a == b) return false;
            if (Data.ggd.Pairs != PairsChk.None) return Data.IsPair(a, b);
            if (a.Range != b.Range) return false;
            if (Data.ggd.PrefCT > 0 || a.Range == Card.Joker) return true;
            return (a.Suit < 2) == (b.Suit < 2);
        }

        public override void Dispose()
        {
        }

        protected override void StartTimer()
        {
            if (Data.state == 0 && Data.timer != 0)
            {
                dm(BoardState.TimerStart);
            }
        }

        public override void TimerProc()
        {
            Data.time++;

            if (Data.score == 1 && Data.time % 30 == 0 && Data.s4et > 0)
            {
                Data.s4et--;
            }

            infoupdate();
        }

        private void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                infoupdate();
            }
        }

        public override void autofinishStart()
        {
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                T_sr = tomove[0];
                Data.stop = 1;
                fakecardmove(tomove2[0].sp.getRelativeLeft(canva), tomove2[0].sp.getRelativeTop(canva), -Data.cw, -Data.ch, 250, T_sr);
                tomove.RemoveAt(0);
                tomove2.RemoveAt(0);

                Card._Handler.PostDelayed(() =>
                {
                    fakecardremove();
                    Data.stop = 0;
                    dm(BoardState.DealNext);
                }, 350);

                return;
            }

            Data.stop = 0;
            chk();
        }

        public override void DealGolf()
        {
        }

        private Cards gethand()
        {
            Cards a = new Cards();
            for (int k = 0; k < deck.Length; k++)
            {
                if (deck[k].Count > 0)
                {
                    Card c = deck[k].FirstSelected();
                    if (c != null)
                        a.Add(c);
                }
            }

            return a;
        }

        private int[] Counts()
        {
            int[] c = new int[deck.Length];
            for (int i = 0; i < deck.Length; i++)
                c[i] = deck[i].Count;
            return c;
        }

        private bool IsFree(Card c)
        {
            DeckCP h = c.pd as DeckCP;
            if (h == null || h.Count == 0 || h[0] != c) return false;
            return FreeAt(Counts(), h.Num);
        }

        private Cards freecards()
        {
            Cards a = new Cards();
            int[] cnt = Counts();
            for (int i = 0; i < deck.Length; i++)
            {
                if (deck[i].Count > 0)
                {
                    Card c = deck[i][0];
                    if (FreeAt(cnt, i))
                    {
                        a.Add(c);
                        c.Gray = false;
                    }
                    else
                    {
                        c.Gray = true;
                    }
                    for (int j = 1; j < deck[i].Count; j++)
                        deck[i][j].Gray = true;
                }
            }

            return a;
        }

        private int chkend()
        {
            bool empty = true;
            for (int k = 0; k < deck.Length; k++)
            {
                if (deck[k].Count > 0)
                {
                    empty = false;
                    break;
                }
            }

            if (empty) return 1;

            Cards fc = freecards();
            for (int i = 0; i < fc.Count; i++)
                for (int j = i + 1; j < fc.Count; j++)
                    if (Match(fc[i], fc[j])) return 0;

            return -1;
        }

        private void Deselect()
        {
            for (int i = 0; i < deck.Length; i++) deck[i].DeselectAll();
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);

            for (int i = 0; i < Data.User4; i++)
            {
                byte[] id = new byte[] { 211, 211, (byte)(i / 256), (byte)(i % 256) };
                deck[i].SaveToStream(id, stream);
            }

            if (!isundo)
                undo.Save();

            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;

            if (Data.FromBytes(array))
            {
                Setup();

                for (int i = 0; i < Data.User4; i++)
                {
                    byte[] id = new byte[] { 211, 211, (byte)(i / 256), (byte)(i % 256) };
                    deck[i].clear();
                    deck[i].FromBytes(id, array);
                }

                if (!isundo)
                    undo.Load();

                dm(BoardState.Undo);

                infoupdate();
                resize();

                StartTimer();
                Data.stop = 0;

                return true;
            }

            return false;
        }

        public override void Update()
        {
            if (deck != null)
            {
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
            }
        }

        private void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1 || Data.state != 0) return;

            switch (e.Action)
            {
                case CardAction.Tap:
                    DeckCP tp = e.Card == null ? null : e.Card.pd as DeckCP;
                    if (tp == null || tp.Count == 0) break;
                    Card top = tp[0];
                    if (top.IsSelected)
                    {
                        top.Deselect();
                        break;
                    }
                    if (!IsFree(top))
                    {
                        mSound.PlayEffect("/Sound/Error.mp3");
                        break;
                    }
                    if (Data.time == 0) StartTimer();

                    Cards hand = gethand();
                    if (hand.Count == 1 && Match(hand[0], top))
                    {
                        Take(hand[0], top);
                        break;
                    }

                    Deselect();
                    top.Select();
                    break;
                case CardAction.LongTap:
                    dm(BoardState.ClearMsg);
                    sw_PointerPressed(sender);
                    break;
                case CardAction.Drop:
                case CardAction.DTap:
                case CardAction.None:
                    Deselect();
                    break;
            }
        }

        private void Take(Card a, Card b)
        {
            makeundo();
            Deselect();
            Score(10);
            mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

            if (Card.SAnimation)
            {
                tomove = new List<Card>() { a, b };
                tomove2 = new List<DeckCP>() { (DeckCP)a.pd, (DeckCP)b.pd };
                Remove(a);
                Remove(b);
                freecards();
                dm(BoardState.DealNext);
            }
            else
            {
                Remove(a);
                Remove(b);
                chk();
            }
        }

        private void chk()
        {
            int k = chkend();

            if (k == 1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
            else if (k == -1)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }

        public override bool ForMove(Card c)
        {
            return false;
        }

        public void Size(int w, int h)
        {
            if (w == 0) return;

            _h = h;
            _w = w;

            resize();
        }

        private void resize()
        {
            if (_w == 0 || deck == null || Data.User2 <= 0 || Data.User3 <= 0) return;

            cardh = _h / Data.User2;
            while (cardh * Data.User2 >= _h) cardh--;

            cardw = Card.swfromh(cardh);
            while ((cardw + 2) * Data.User3 >= _w) cardw--;

            cardh = Card.shfromw(cardw);

            ViewGroupExtensions.SetWH(main, _w, _h);
            ViewGroupExtensions.SetXY(main, 0, _h / 2 - cardh * Data.User2 / 2);

            for (int i = 0; i < Data.User2; i++)
                ViewGroupExtensions.SetWH(five[i], _w, cardh);

            cardh -= 2;
            cardw = Card.swfromh(cardh);

            Cards._ch = cardh;
            Cards._cw = Card.swfromh(Cards._ch);
            Data.cw = Cards._cw;
            Data.ch = Cards._ch;

            ChkCardSize();

            for (int i = 0; i < deck.Length; i++)
                deck[i].Size(cardw, cardh, 0);

            freecards();
        }

        private void sw_PointerPressed(object sender)
        {
            DeckCP s = sender as DeckCP;
            if (s == null || s.Count <= 0) return;

            if (FreeAt(Counts(), s.Num)) dm(BoardState.None, "{0}", s.Count); else dm(BoardState.None, "{0} {1}", s.Count, Res.ByName("LOCKED"));
        }

        private void makeundo()
        {
            MemoryStream stream = new MemoryStream();

            SaveStateToStream(stream, true);

            undo.Add(new UndoItem(stream));

            dm(BoardState.Undo);
        }

        private static void Remove(Card c)
        {
            ((DeckCP)c.pd).Remove(c);
        }
    }
}
