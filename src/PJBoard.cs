using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;

using Android.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace fenmevan
{
    public class PJBoard : CGameEngine
    {
        public LinearLayout main;

        private int[] PScore1 = new int[9];
        private int[] PScore2 = new int[9];
        private int[] PScoreC = new int[] { 2, 4, 3, 5, 5, 5, 4, 5, 5 };
        private string[] PScoreT = new string[] { Res.ByName("PAIR"), Res.ByName("TWOPAIR"), Res.ByName("THREEOFAKIND"), Res.ByName("STRAIGHT"), Res.ByName("FLUSH"), Res.ByName("FULLHOUSE"), Res.ByName("FOUROFAKIND"), Res.ByName("STRAIGHTFLUSH"), Res.ByName("ROYALFLUSH") };

        private RowLayout[] five;
        private DeckCP[] deck;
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

        public PJBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new LinearLayout(Card._Activity);
            main.Orientation = Android.Widget.Orientation.Vertical;


            canva.AddView(main);

            Stat.Load();            
        }

        private void Setup()
        {
            list = new List<int[]>();

            main.RemoveAllViews();

            switch (Data.User1)
            {
                case 0:
                    {
                        list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
                        list.Add(new int[] { 2, 4, 4, 4, 4, 2 });
                        list.Add(new int[] { 2, 2, 4, 4, 4, 4, 2, 2 });
                        list.Add(new int[] { 2, 4, 4, 4, 4, 2 });
                        list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 });
                    }
                    break;
                case 1:
                    {
                        list.Add(new int[] { 1, 1, 1, 2, 2, 1, 1, 1 });
                        list.Add(new int[] { 1, 0, 0, 2, 2, 0, 0, 1 });
                        list.Add(new int[] { 1, 0, 3, 3, 3, 3, 0, 1 });
                        list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                        list.Add(new int[] { 2, 2, 3, 4, 4, 3, 2, 2 });
                        list.Add(new int[] { 1, 0, 3, 3, 3, 3, 0, 1 });
                        list.Add(new int[] { 1, 0, 0, 2, 2, 0, 0, 1 });
                        list.Add(new int[] { 1, 1, 1, 2, 2, 1, 1, 1 });
                    }
                    break;
                case 2:
                    {
                        list.Add(new int[] { 0, 0, 2, 2, 2, 2, 2, 2, 0, 0 });
                        list.Add(new int[] { 0, 2, 3, 4, 4, 4, 4, 3, 2, 0 });
                        list.Add(new int[] { 1, 2, 3, 4, 4, 4, 4, 3, 2, 1 });
                        list.Add(new int[] { 0, 2, 3, 4, 4, 4, 4, 3, 2, 0 });
                        list.Add(new int[] { 0, 0, 2, 2, 2, 2, 2, 2, 0, 0 });
                    }
                    break;
                case 3:
                    {
                        list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                        list.Add(new int[] { 2, 3, 4, 3, 3, 4, 3, 2 });
                        list.Add(new int[] { 2, 3, 3, 0, 0, 3, 3, 2 });
                        list.Add(new int[] { 2, 3, 3, 0, 0, 3, 3, 2 });
                        list.Add(new int[] { 2, 3, 4, 3, 3, 4, 3, 2 });
                        list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    }
                    break;
                case 4:
                    {
                        list.Add(new int[] { 1, 2, 2, 2, 1 });
                        list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                        list.Add(new int[] { 2, 3, 4, 4, 4, 3, 2 });
                        list.Add(new int[] { 1, 3, 4, 4, 4, 3, 1 });
                        list.Add(new int[] { 2, 3, 4, 4, 4, 3, 2 });
                        list.Add(new int[] { 1, 2, 3, 3, 2, 1 });
                        list.Add(new int[] { 1, 2, 2, 2, 1 });
                    }
                    break;
                case 5:
                    {
                        list.Add(new int[] { 2, 2, 3, 3, 4, 4, 4, 5 });
                        list.Add(new int[] { 0, 2, 2, 3, 3, 4, 4, 4 });
                        list.Add(new int[] { 0, 0, 2, 2, 3, 3, 4, 4 });
                        list.Add(new int[] { 0, 0, 0, 2, 2, 3, 3, 4 });
                        list.Add(new int[] { 0, 0, 0, 0, 2, 2, 3, 3 });
                        list.Add(new int[] { 0, 0, 0, 0, 0, 2, 2, 3 });
                        list.Add(new int[] { 0, 0, 0, 0, 0, 0, 2, 2 });
                        list.Add(new int[] { 0, 0, 0, 0, 0, 0, 0, 2 });
                    }
                    break;
                case 6:
                    {
                        list.Add(new int[] { 3, 2, 3, 0, 0, 3, 2, 3 });
                        list.Add(new int[] { 2, 0, 2, 2, 2, 2, 0, 2 });
                        list.Add(new int[] { 3, 2, 2, 0, 0, 2, 2, 3 });
                        list.Add(new int[] { 2, 0, 3, 3, 0, 2 });
                        list.Add(new int[] { 2, 0, 3, 3, 0, 2 });
                        list.Add(new int[] { 3, 2, 2, 0, 0, 2, 2, 3 });
                        list.Add(new int[] { 2, 0, 2, 2, 2, 2, 0, 2 });
                        list.Add(new int[] { 3, 2, 3, 0, 0, 3, 2, 3 });
                    }
                    break;
                case 7:
                    {
                        list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                        list.Add(new int[] { 3, 2, 3, 0, 3, 2, 3 });
                        list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                        list.Add(new int[] { 0, 0, 0, 0, 0, 0, 0 });
                        list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                        list.Add(new int[] { 3, 2, 3, 0, 3, 2, 3 });
                        list.Add(new int[] { 3, 3, 3, 0, 3, 3, 3 });
                    }
                    break;
                case 8:
                    {
                        list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                        list.Add(new int[] { 2, 2, 3, 3, 3, 3, 2, 2 });
                        list.Add(new int[] { 2, 2, 2, 0, 0, 0, 0, 0 });
                        list.Add(new int[] { 2, 2, 2, 2, 2, 2, 2, 0 });
                        list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 2 });
                        list.Add(new int[] { 0, 0, 0, 0, 0, 2, 2, 2 });
                        list.Add(new int[] { 2, 2, 3, 3, 3, 3, 2, 2 });
                        list.Add(new int[] { 0, 2, 2, 2, 2, 2, 2, 0 });
                    }
                    break;
                case 9:
                    {
                        list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                        list.Add(new int[] { 4, 0, 4, 0, 4, 0, 4 });
                        list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                        list.Add(new int[] { 5, 0, 5, 0, 5, 0, 5 });
                        list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                        list.Add(new int[] { 4, 0, 4, 0, 4, 0, 4 });
                        list.Add(new int[] { 0, 4, 0, 5, 0, 4, 0 });
                    }
                    break;
            }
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

            int n = 0;


            for (int i = 0; i < Data.User4; i++)
            {
                deck[i] = new DeckCP();
                deck[i].Type = DeckType.Tableau;
                deck[i].Active = true;
                deck[i].Back = false;
                deck[i].Num = i;
                deck[i].cHandler += my_cHandler;
            }
            
            for (int j = 0; j < Data.User2; j++)
            {
                five[j] = new RowLayout(Card._Activity);
                main.AddView(five[j]);

                int[] ch = list[j];

                for (int k = 0; k < ch.Length; k++)
                {
                    five[j].AddView(deck[n].sp);
                    n++;
                }
               
            }

            resize();
        }

        public override void newgame(bool regenerate = false)
        {
            Data.state = 0;

            if (Data.score == 1)
                Data.s4et = -52;

            Data.time = 0;
            Data.stop = 0;
            Data.User1 = Data.ggd.ca;

            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Setup();

            CColGen cg = new CColGen();
            if (Data.ggd.cards != null)
                cg.ranges = Data.ggd.cards;
            cg.Decs = 2;
            cg.Back = false;
            cg.suits = Data.ggd.suits;

            cg.Generate(regenerate);

            int n = 0;
            for (int i = 0; i < Data.User2; i++)
            {
                foreach (int j in list[i])
                {
                    for (int k = 0; k < j; k++)
                        deck[n].Add(cg.Get());
                    n++;
                }
            }

            setbaseimages(true);
            infoupdate();

            dm(BoardState.UnProgress);

            freecards();
        }

        public override bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = new string[] { "<" };
            Data.spbuttont = new string[] { Res.ByName("TAKE") };
            return true;
        }

        public override void SpecialButton()
        {
            var z = gethand();

            if (z.Count > 1 && z.Count <= 5)
            {
                int n = scorePoker(z);
                if (n > 0)
                {
                    for (int i = 0; i < PScore1.Count(); i++)
                    {
                        if (PScore1[i] > 0 && z.Count != PScoreC[i])
                        {
                            mSound.PlayEffect("/Sound/Error.mp3");
                            Deselect();
                            return;
                        }
                    }

                    makeundo();

                    Score(n);
                    dm(BoardState.Info, SetTextScore());
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                    if (Card.SAnimation)
                    {
                        tomove = new List<Card>();
                        tomove2 = new List<DeckCP>();
                        for (int i = 0; i < z.Count; i++)
                        {
                            tomove.Add(z[i]);
                            tomove2.Add((DeckCP)z[i].pd);
                            Remove(z[i]);
                        }

                        dm(BoardState.DealNext);
                    }
                    else
                    {
                        for (int i = 0; i < z.Count; i++)
                        {
                            Remove(z[i]);
                        }
                        chk();
                    }

                    return;
                }
            }

            Deselect();
            mSound.PlayEffect("/Sound/Error.mp3");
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

            if (Data.score > 0 && Data.time % 30 == 0)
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
            if (tomove != null)
            {
                if (tomove.Count > 0)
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
                else
                {
                    chk();
                }
            }

            Data.stop = 0;
        }

        public override void DealGolf()
        {

        }

        private DeckCP DeckFromCard(Card c)
        {
            for (int i = 0; i < deck.Length; i++)
                if (deck[i].Contains(c)) return deck[i];
            return (null);
        }

        private Cards gethand()
        {
            int k;

            Cards a = new Cards();
            for (k = 0; k < deck.Length; k++)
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

        private Cards freecards()
        {
            Cards a = new Cards();
            for (int i = 0; i < deck.Length; i++)
            {
                if (deck[i].Count > 0)
                {
                    Card c = deck[i][0];
                    if (IsFree(c))
                    {
                        a.Add(c);
                        c.Gray = false;
                    }
                    else
                    {
                        c.Gray = true;
                    }
                }
            }

            return a;
        }

        private int chkend()
        {
            int r = 1;
            int k;
            int max = 52 - 41;

            for (k = 0; k < deck.Length; k++)
            {
                if (deck[k].Count > 0)
                {
                    r = 0;
                    break;
                }
            }

            if (r == 1)
            {
                return (1);
            }

            Cards fc = freecards();

            if (fc.Count < max)
            {
                if (scorePoker(fc) > 0) return (0);
                return (-1);
            }

            return (0);
        }

        private bool Select(Card c)
        {
            if (c.Back) return (false);
            if (Data.time == 0) StartTimer();
            if (DeckFromCard(c) == null) return (false);

            c.Select();

            return (true);
        }

        private void Deselect()
        {
            int i = 0;
            for (i = 0; i < deck.Length; i++) deck[i].DeselectAll();
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return (false);
            Data.ToStream(stream);

            for (int i = 0; i < Data.User4; i++)
            {
                byte[] id = new byte[] { 211, 211, 211, (byte)i };
                deck[i].SaveToStream(id, stream);
            }

            if (!isundo)
                undo.Save();

            return (true);
        }
        
        public override bool LoadState(byte[] array,bool isundo=false)
        {
            if (Data.FromBytes(array) == true)
            {
                Setup();
                setbaseimages(false);

                for (int i = 0; i < Data.User4; i++)
                {
                    byte[] id = new byte[] { 211, 211, 211, (byte)i };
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

                return (true);
            }

            return (false);
        }

        private void setbaseimages(bool empty = false)
        {
            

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
                case CardAction.Drop:
                    Deselect();
                    break;
                case CardAction.DTap:
                    break;
                case CardAction.Tap:
                    if (e.Card.IsSelected)
                    {
                        e.Card.Deselect();
                    } else if (IsFree(e.Card) && gethand().Count < 5)
                    {
                        Select(e.Card);
                    }
                    chk();
                    break;
                case CardAction.LongTap:
                    dm(BoardState.ClearMsg);
                    sw_PointerPressed(sender);
                    break;
                case CardAction.Swip:
                    break;
                case CardAction.None:
                    if (e.Card != null) Deselect();
                    break;
            }
        }

        private void chk()
        {
            int k = chkend();

            if (k == 1)
            {
                dm(BoardState.Win);
            }
            else if (k == -1)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }

        public override bool ForMove(Card c)
        {
            return (false);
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
            if (_w == 0 || Data.User2 <= 0 || Data.User3 <= 0) return;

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
            if (sender is DeckCP)
            {
                var s = (DeckCP)sender;

                if (s.Count <= 0) return;

                bool b = false;

                RowLayout awcp = s.sp.Parent as RowLayout;

                int cc = awcp.ChildCount;

                int cci = awcp.IndexOfChild(s.sp);
               
                if (cci == 0 || cci == cc-1)
                {
                    b = true;
                }
                else
                {
                    var p2 = awcp.GetChildAt(cci - 1) as DeckURelativeLayout;
                    var tp2 = p2.mTag as DeckCP;

                    var p2n = awcp.GetChildAt(cci + 1) as DeckURelativeLayout;
                    var tp2n = p2n.mTag as DeckCP;

                    if (tp2n.Count < s.Count || tp2.Count < s.Count) b = true;

                }

                if (b) dm(BoardState.None, "{0}", s.Count); else dm(BoardState.None, "{0} {1}", s.Count, Res.ByName("LOCKED"));
            }
        }

        private void makeundo()
        {
            MemoryStream stream = new MemoryStream();

            SaveStateToStream(stream, true);

            undo.Add(new UndoItem(stream));

            dm(BoardState.Undo);
        }

        private static bool IsFree(Card c)
        {
            DeckCP h = (DeckCP)c.pd;

            RowLayout awcp = h.sp.Parent as RowLayout;

            int cc = awcp.ChildCount;

            int cci = awcp.IndexOfChild(h.sp);

            if (cci == 0 || cci == cc - 1 )
            {
                return (true);
            }
            else
            {
                var p2 = awcp.GetChildAt(cci - 1) as DeckURelativeLayout;
                var tp2 = p2.mTag as DeckCP;

                var p2n = awcp.GetChildAt(cci + 1) as DeckURelativeLayout;
                var tp2n = p2n.mTag as DeckCP;

                if (tp2n.Count < h.Count || tp2.Count < h.Count) return (true);
            }

            return (false);
        }

        private static void Remove(Card c)
        {
            ((DeckCP)c.pd).Remove(c);
        }

        public int scorePoker(Cards hand)
        {
            int j = 0, s1;
            HandCombinations a = new HandCombinations();
            PScoreClear();

            a.Set(hand);

            s1 = FourOfAKind(a);
            if (s1 == 0) s1 = FlushAndStraight(a);
            if (s1 == 0) s1 = ThreeOfAKind(a);
            if (s1 == 0) s1 = Pair(a);

            int ts = j + s1;
            a.Clear();
            return (ts);
        }

        private void PScoreClear()
        {
            for (int i = 0; i < PScore1.Count(); i++)
            {
                PScore1[i] = 0;
                PScore2[i] = 0;
            }
        }

        private int FlushAndStraight(HandCombinations hand)
        {
            int result = 0;
            foreach (Cards c in hand)
            {
                if (c.Count == 5)
                {

                    if (c.IsSameSuit)
                    {
                        if (Royal(c))
                        {
                            result += 100;
                            PScore1[8]++;
                            PScore2[8] += 100;
                        }
                        else if (c.IsRuns)
                        {
                            result += 75;
                            PScore1[7]++;
                            PScore2[7] += 75;
                        }
                        else
                        {
                            result += 20;
                            PScore1[4]++;
                            PScore2[4] += 20;
                        }
                    }
                    else
                    {
                        if (c.IsRuns || Royal(c))
                        {
                            result += 15;
                            PScore1[3]++;
                            PScore2[3] += 15;
                        }
                        else
                        {
                            c.sort = ComparisonType.Range;
                            c.Sort();
                            var y = new List<int>();

                            int count = 1;

                            int r = c[0].Range;
                            for (int i = 1; i < 5; i++)
                            {
                                if (c[i].Range == r)
                                {
                                    count++;
                                }
                                else
                                {
                                    r = c[i].Range;
                                    if (count > 1)
                                    {
                                        y.Add(count);
                                        count = 1;
                                    }
                                }
                            }

                            if (count > 1)
                                y.Add(count);

                            if (y.Count == 2 && y.Contains(2) && y.Contains(3))
                            {
                                result += 25;
                                PScore1[5]++;
                                PScore2[5] += 25;
                            }
                        }
                    }
                }
            }
            return (result);
        }

        private static bool Royal(Cards c)
        {
            return (
                c.FirstByRange(Card.RangeA) != null &&
                c.FirstByRange(Card.Range10) != null &&
                c.FirstByRange(Card.RangeK) != null &&
                c.FirstByRange(Card.RangeQ) != null &&
                c.FirstByRange(Card.RangeJ) != null);
        }

        private int FourOfAKind(HandCombinations hand)
        {
            int result = 0;
            foreach (Cards c in hand)
            {
                if (c.Count == 4 && c.IsSameRange)
                {
                    result += 50;
                    PScore1[6]++;
                    PScore2[6] += 50;
                }
            }
            return (result);
        }

        private int Pair(HandCombinations hand)
        {
            int result = 0;
            int count = 0;
            foreach (Cards c in hand)
            {
                if (c.Count == 2 && c.IsSameRange)
                {
                    count++;
                }
            }

            if (count >= 2)
            {
                result += 5;
                PScore1[1]++;
                PScore2[1] += 5;
            }
            else
            {
                if (count == 1)
                {
                    result += 2;
                    PScore1[0]++;
                    PScore2[0] += 2;
                }
            }

            return (result);
        }

        private int ThreeOfAKind(HandCombinations hand)
        {
            int result = 0;
            foreach (Cards c in hand)
            {
                if (c.Count == 3 && c.IsSameRange)
                {
                    result += 10;
                    PScore1[2]++;
                    PScore2[2] += 10;
                }
            }
            return (result);
        }

        private string SetTextScore()
        {
            string ts = "";

            for (int i = 0; i < PScore1.Count(); i++)
            {
                if (PScore1[i] > 0)
                {
                    ts = ts + PScoreT[i] + " " + PScore2[i];
                }
            }

            return (ts);
        }
    }
}
