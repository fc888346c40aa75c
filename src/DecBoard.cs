using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Java.Util;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Graphics;
using Android.Content;
using Android.OS;
using Android.Provider;
using System.IO;
using Android.Views.InputMethods;
using static Android.Graphics.Paint;

namespace fenmevan
{
    public class DecBoard : CGameEngine
    {
        Deck2SL deck;
        Cards deck1;
        bool sda4a;
        Card T_sr;
        List <Card> tomove;
        List <Card> tomove2;
        int mainWidth, mainHeight;
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Update() {
            deck.Update();
            deck1.Update();
        }

        public override bool ForMove(Card c)
        {
            if (Data.time == 0) StartTimer();
            return false;
        }

        public override void SpecialButton()
        {
            if (Data.time == 0) StartTimer();
            Deal();
        }

        public override bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = new string[1] { "Ђ" };
            Data.spbuttont = new string[1] { Res.ByName("DEAL") };
            return true;
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1)
            {
                if (Data.time % 10 == 0) if (Data.s4et - 2 >= 0) Data.s4et -= 2;
            }
            infoupdate();
        }

        void Score(int s)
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
                Data.s4et += (s / 2);
                infoupdate();
            }
        }

        public override void newgame(bool regenerate = false)
        {
            int sist = 0;
            Data.state = 0;
            Data.s4et = 0;
            undo.Clear();
            StopTimer();
            mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            for (; ; )
            {
                deck.clear(false);
                deck1.clear(false);

                CColGen pk = new CColGen();
                pk.Decs = Data.ggd.numdeck + 1;
                pk.suits = Data.ggd.suits;
                if (Data.ggd.cards != null) pk.ranges = Data.ggd.cards;
                pk.Generate(regenerate);

                while (pk.Count > 0) deck1.Add(pk.Get());

                if (Data.ggd.allcards > deck1.Count)
                {
                    while (deck1.Count > 0) addcardf();
                }
                else
                {
                    if (Data.ggd.allcards > 0) for (int i = Data.ggd.allcards; deck1.Count > 0 && i > 0; i--) addcardf();
                    else addcardf();
                }
                sist++;
                if (chkend(true) == -1 && sist < 3) regenerate = false;
                else break;
            }
            infoupdate();
            resize();
            dm(BoardState.UnProgress);
        }

        void addcardf()
        {
            if (deck1.Count > 0)
            {
                deck.Deselect();
                Card c = deck1[0];
                deck1.Remove(c);
                c.Back = false;
                c.Deselect();
                deck.Add(c);
            }
        }

        void addcard()
        {
            if (Data.ggd.allopen > 0)
                if (deck.Count >= Data.ggd.allopen)
                    return;

            if (deck1.Count > 0)
            {
                makeundo();
                if (Data.User4 > 0) Score(-1);
                Data.User4++;

                deck.Deselect();

                Card c = deck1[0];
                deck1.Remove(c);
                c.Back = false;
                c.Deselect();

                if (Card.SAnimation) c.Hidden = true;
                deck.Add(c);
                if (Card.SAnimation)
                {
                    c.Hidden = true;
                    T_sr = c;
                    sda4a = true;
                    dm(BoardState.DealNext);
                }
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            deck.SaveToStream(new byte[] { 211, 211, 211, 1 }, stream);
            deck1.SaveToStream(new byte[] { 211, 211, 211, 2 }, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(Byte[] array, bool isundo = false)
        {
            if (array == null) return false;

            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                deck.clear(false);
                deck.FromBytes(new byte[] { 211, 211, 211, 1 }, array);
                deck1.clear(false);
                deck1.FromBytes(new byte[] { 211, 211, 211, 2 }, array);
                infoupdate();
                resize();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }

        public override void infoupdate()
        {
            string si = "";

            si = string.Format("u {0}", deck.RCount());
            if (deck1.Count > 0) si += string.Format(" / W {0}", deck1.Count);

            dm(BoardState.UserInfo, si);
            dm(BoardState.InfoUpdate);
        }

        public DecBoard(RelativeLayout cnv) : base(cnv)
        {

            deck = new Deck2SL();
            deck1 = new Cards();
            deck1.OneCard = true;

            deck.sp.CenterHorizontal = false;
            deck.Multiselect = false;
            deck.sort = ComparisonType.Suit;

            deck1.Back = true;

            deck.Active = true;
            deck.cHandler += new Cards.CardHandler(my_cHandler);

            canva.AddView(deck.sw);

            Stat.Load();
        }

        public override void Dispose()
        {
        }

        public void Deal(bool auto = false)
        {
            if (Data.state != 0) return;
            if (Data.stop > 0) return;
            if (deck1.Count > 0) addcard();
        }

        int chkend(bool first = false)
        {
            if (Data.ggd.ct == -1 && deck1.Count == 0) return 1;
            if (deck1.Count > 0) return 0;
            if (exsistemptyslot()) return 0;
            if (deck.Count == Data.ggd.ct) return 1;
            return 0;
        }

        bool exsistemptyslot()
        {
            for (int i = deck.Count - 1; i >= 0; i--)
            {
                if (deck[i].Range == Card.EmptyRange) return true;
            }
            return false;
        }

        void consolidation()
        {
            for (int i = deck.Count - 1; i >= 0; i--)
            {
                if (deck[i].Range == Card.EmptyRange) deck.Remove(deck[i], false);
            }
        }

        void lost()
        {
            dm(BoardState.None, Res.ByName("YOULOST"));
        }

        void win()
        {
            Data.stop = 0;
            undo.Clear();
            dm(BoardState.Win);
        }

        public override void DealNext()
        {
            if (sda4a)
            {
                sda4a = false;
                Data.stop = 1;
                int k = deck.Count > 1 ? deck.Count - 2 : 0;
                fakecardmove((mainWidth / 2) - (Cards._cw / 2), mainHeight - Cards._ch, deck[k].getRelativeLeft(canva) + Cards._cw, deck[k].getRelativeTop(canva), 250, T_sr);
                Card._Handler.PostDelayed(new Action(() =>
                {
                    fakecardremove();
                    T_sr.Hidden = false;
                    dm(BoardState.DealNext);
                }), 350);
                return;
            }
            if (tomove != null)
            {
                if (tomove.Count > 0)
                {
                    T_sr = tomove2[0];
                    Data.stop = 1;
                    fakecardmove(tomove[0].getRelativeLeft(canva), tomove[0].getRelativeTop(canva), -Cards._cw, -Cards._ch, 250, T_sr);
                    tomove.RemoveAt(0);
                    tomove2.RemoveAt(0);
                    Card._Handler.PostDelayed(new Action(() =>
                    {
                        fakecardremove();
                        dm(BoardState.DealNext);
                    }), 350);
                    return;
                }
                consolidation();
            }
            chk();
            infoupdate();
            Data.stop = 0;
        }

        void chk()
        {
            switch (chkend(false))
            {
                case 1:
                    win();
                    break;

                case -1:
                    lost();
                    break;
            }
        }

        public override void DealGolf()
        {
            if (tomove != null)
            {
                if (tomove.Count == 2)
                {
                    T_sr = tomove[0];
                    _fakecard = new Card(tomove2[1]);
                    Data.stop = 1;
                    fakecardmove(tomove[1].getRelativeLeft(canva), tomove[1].getRelativeTop(canva), tomove[0].getRelativeLeft(canva), tomove[0].getRelativeTop(canva), 250, null);
                    tomove.Clear();
                    tomove2.Clear();
                    Card._Handler.PostDelayed(new Action(() =>
                    {
                        fakecardremove();
                        T_sr.Hidden = false;
                        dm(BoardState.DealGolf);
                    }), 350);
                    return;
                }
                consolidation();
                chk();
            }
            Data.stop = 0;
        }

        public override void autofinishStart()
        {
        }

        void makeundo()
        {
            MemoryStream s = new MemoryStream();
            SaveStateToStream(s, true);
            undo.Add(new UndoItem(s));
            dm(BoardState.Undo);
        }

        Cards SelectedCards()
        {
            Cards s = new Cards();
            for (int i = 0; i < deck.Count; i++) if (deck[i].IsSelected) s.Add(deck[i]);
            return s;
        }

        static int MinLen()
        {
            if (Data.ggd.basecard == BaseCard.Spider) return 1; else return 2;
        }

        bool IsRight(Cards s, Card c = null)
        {
            if (c != null) s.Add(c);
            s.Sort(new OrderComparer());

            if (Data.ggd.ca == 0)
            {
                for (int i = 1; i < s.Count; i++)
                {
                    if (s[i].posY - s[i - 1].posY != 1) return false;
                }
            }
            else
                if (Data.ggd.ca == 1)
            {
                if (s[0].posY == 0 && s[s.Count-1].posY == (deck.Count - 1))
                {
                    int j = 0;
                    for (int i = 1; i < s.Count; i++)
                    {
                        if (s[i].posY - s[i - 1].posY != 1)
                        {
                            if (++j > 1) return false;
                        }
                    }
                }
                else
                for (int i = 1; i < s.Count; i++)
                {
                    if (s[i].posY - s[i - 1].posY != 1) return false;
                }
            }
            else
            if (Data.ggd.ca == 2)
                {
                    return true;
                }
            else
            if (Data.ggd.ca == 3)
            {
                if (s.Count == 4 && c == null && !s.IsContainRange(Card.RangeJ, Card.RangeQ, Card.RangeK)) return false;
                return true;
            }
            return true;
        }

        static int Sum(Cards s)
        {
            int sum = 0;
            if (Data.ggd.basecard == BaseCard.Spider)
                if (s.Count != 4 && s.Count != 1) return (0);
            if (Data.ggd.basecard == BaseCard.BlackJack)
                sum = BJSolBoard.BJSum(s);
            else
                for (int i = 0; i < s.Count; i++)
                {
                    if (s[i].Range >= Card.RangeJ && s[i].Range <= Card.RangeK) sum += 10;
                    else sum += s[i].Range;
                }
            return sum;
        }

        static bool IsSum(int sum)
        {
            switch (Data.ggd.basecard)
            {
                case BaseCard.Not:
                    if (sum == 10 || sum == 20 || sum == 30) return true;
                    break;
                case BaseCard.Five:
                    if (sum == 10 || sum == 20 || sum == 5 || sum == 15 || sum == 25 || sum == 30 || sum == 35) return true;
                    break;
                case BaseCard.Spider:
                    if (sum == 1 || sum == 28) return true;
                    break;
                case BaseCard.BlackJack:
                    if (sum == 21) return true;
                    break;
            }
            return false;
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop > 0) return;
            if (Data.state != 0) return;

            Boolean needsave = false;

            if (Data.time == 0) StartTimer();

            if (e.Card.Range == Card.EmptyRange) return;

            if (e.Action == CardAction.Tap)
            {
                if (e.Card.IsSelected)
                {
                    (sender as Deck2SL).Deselect(e.Card);
                    needsave = true;
                }
                else
                {
                    Cards s = SelectedCards();
                    if (s.Count > 0)
                    {
                        if (IsRight(s, e.Card)) { e.Card.Select(); needsave = true; }
                        else { deck.Deselect(); e.Card.Select(); needsave = true; }
                    }
                    else { e.Card.Select(); needsave = true; }
                }
                if (needsave)
                {
                    Cards s = SelectedCards();
                    if (s.Count >= MinLen())
                    {
                        if (IsRight(s))
                        {
                            int sum = Sum(s);
                            if (IsSum(sum))
                            {
                                makeundo();
                                Score(sum);
                                if (Card.SAnimation)
                                {
                                    tomove = new List<Card>();
                                    tomove2 = new List<Card>();
                                    for (int i = 0; i < s.Count; i++)
                                    {
                                        tomove.Add(s[i]);
                                        tomove2.Add(new Card(s[i]));
                                        s[i].setMC(0, Card.EmptyRange);
                                    }
                                    deck.Deselect();
                                    dm(BoardState.DealNext);
                                }
                                else
                                {
                                    for (int i = 0; i < s.Count; i++)
                                    {
                                        s[i].setMC(0, Card.EmptyRange);
                                    }
                                    deck.Deselect();
                                    consolidation();
                                    chk();
                                }
                            }
                        }
                    }
                }
            }
            infoupdate();

            switch (chkend(false))
            {
                case 1:
                    win();
                    break;

                case -1:
                    lost();
                    break;
            }
        }

        public void Size(int w, int h)
        {
            mainHeight = h;
            mainWidth = w;
            resize();
        }

        void resize()
        {
            if (mainWidth != 0)
            {
                Cards._cw = Data.MaxCardWidthW;
                Cards._ch = Card.shfromw(Cards._cw);
                deck.Size(mainWidth, mainHeight);
            }
        }

        public class OrderComparer : IComparer<Card>
        {
            private ComparisonType _comparisonType;
            private int dir;

            public ComparisonType ComparisonMethod
            {
                get { return _comparisonType; }
                set { _comparisonType = value; }
            }

            public int Direction
            {
                get { return dir; }
                set { dir = value; }
            }
            public int Compare(Card c1, Card c2)
            {
                return (c1.posY - c2.posY);
            }
        }
    }
}
