using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;

using mTimer = System.Timers.Timer;
using System.Timers;
using mUtils;

namespace fenmevan
{
    public class PureBoard : CGameEngine
    {
        RowLayout main;
        DeckMT[] desk;

        Card two;

        override public void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            this.Size(e.Right - e.Left, e.Bottom - e.Top);
        }


        int NumRows = 4;

        override public void Dispose()
        {
            two = null;
        }

        void makeundo()
        {
            MemoryStream stream = new System.IO.MemoryStream();
            SaveStateToStream(stream, true);
            undo.Add(new UndoItem(stream));

            dm(BoardState.Undo);
        }
        override public void autofinishStart()
        {
        }

        void Score(int s)
        {
            switch (Data.ggd.gid)
            {
                case Games.PURE:
                    if (s == 100) s = 500;
                    break;
                case Games.PUREC:
                    if (s == 100) s = 750;
                    break;
                case Games.PURER:
                    if (s == 100) s = 100;
                    break;

            }
            Data.s4et += s;
            infoupdate();
        }
        protected override void StartTimer()
        {
            dm(BoardState.TimerStart);
        }
        override public void TimerProc()
        {
            Data.time++;
            if (Data.time % 60 == 0)
            {
                Score(-1);
            }
            else
                infoupdate();
        }

        void UnMark()
        {
            for (int i = 0; i < desk.Length; i++)
                for (int j = 0; j < desk[i].Count; j++)
                    desk[i][j].UnMark();
        }
        bool GetHint()
        {
            bool ok = false;
            UnMark();

            if (tcr == null)
            {
                dm(BoardState.None, Res.ByName("SELECT"));
                return false;
            }

            for (int i = 0; i < desk.Length; i++)
            {
                for (int j = 0; j < desk[i].Count; j++)
                {
                    if (tcr != desk[i][j] && CanSwap(tcr, desk[i][j]))
                    {
                        desk[i][j].Mark();
                        ok = true;
                    }
                }
            }





            return ok;
        }

        override public void SpecialButton()
        {

            Data.User2 = Data.User2 == 0 ? 1 : 0;
            if (Data.User2 == 1) Score(-100);



            Data.show = Data.User2;
            dm(BoardState.SpecialButton);



        }
        override public bool SpecialButtonState()
        {
            Data.show = Data.User2 > 1 ? 0 : Data.User2;
            Data.spbuttoni = new string[] { ":", ";" };
            Data.spbuttont = new string[] { Res.ByName("HINT"), Res.ByName("HINT") };
            return true;
        }

        override public void Update()
        {
            if (desk != null)
                for (int i = 0; i < NumRows; i++)
                {
                    desk[i].Update();
                }
        }

        override public bool ForMove(Card c)
        {
            return false;
        }

        override public bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;


            Data.ToStream(stream);
            for (int i = 0; i < NumRows; i++)
            {
                byte[] key = { 211, 211, 211, (byte)i };
                desk[i].SaveToStream(key, stream);
            }


            if (!isundo)
                undo.Save();
            return true;
        }

        override public bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            if (Data.FromBytes(array))
            {
                tcr = null;
                Card.HiddenRange = Data.ggd.draw;
                makecolumns();
                for (int i = 0; i < NumRows; i++)
                {
                    byte[] key = { 211, 211, 211, (byte)i };
                    desk[i].clear(false);
                    desk[i].FromBytes(key, array);
                }


                if (!isundo)
                    undo.Load();
                dm(BoardState.Undo);
                Data.show = Data.User2;
                dm(BoardState.SpecialButton);



                StartTimer();


                resize();
                return true;
            }
            return false;
        }

        void chk()
        {
            if (checkstate())
            {
                Data.stop = 0;

                Score(50);

                undo.Clear();

                dm(BoardState.Win);
            }


        }

        static void RightCircularShift(ref int[] a, int pos)
        {
            if (pos < 0)
                return;

            for (int idx = 0; idx < pos; idx++)
            {
                int temp = a[a.Length - 1];
                for (int i = (a.Length - 1); i > 0; i--)
                    a[i] = a[i - 1];
                a[0] = temp;
            }
        }

        bool checkstatec()
        {
            int[] suitorder = { 2, 1, 3, 0 };
            int su;
            int subord = 1;

            for (int i = 0; i < desk.Length; i++)
            {
                su = desk[i][0].Suit;
                for (int j = 0; j < desk[i].Count - 1; j++)
                {

                    if (desk[i][j + 1].Range != Data.NextRange(desk[i][j].Range, subord) || desk[i][j + 1].Suit != su)
                        return false;
                }
                if (Data.User1 == i)
                {
                    Score(100);
                    Data.User1++;
                }
                if (subord == 1)
                    subord = -1;
                else
                    subord = 1;
            }

            if (desk[0][desk[0].Count - 1].Range != desk[1][0].Range)
                return false;
            if (desk[1][desk[1].Count - 1].Range != desk[2][0].Range)
                return false;
            if (desk[2][desk[2].Count - 1].Range != desk[3][0].Range)
                return false;

            su = desk[0][0].Suit;
            while (suitorder[0] != su)
                RightCircularShift(ref suitorder, 1);
            for (int i = 0; i < desk.Length; i++)
            {
                if (desk[i][0].Suit != suitorder[i])
                    return false;
            }

            return true;
        }

        bool checkstate0()
        {
            for (int i = 0; i < desk.Length; i++)
            {
                int ord = 0;
                int su = desk[i][0].Suit;

                if (desk[i][1].Suit == su)
                {
                    if (desk[i][1].Range == Data.NextRange(desk[i][0].Range, 1))
                        ord = 1;
                    else
                        if (desk[i][1].Range == Data.NextRange(desk[i][0].Range, -1))
                        ord = -1;
                }
                if (ord == 0)
                    return false;

                for (int j = 1; j < desk[i].Count - 1; j++)
                {

                    if (desk[i][j + 1].Range != Data.NextRange(desk[i][j].Range, ord) || desk[i][j + 1].Suit != su)
                        return false;
                }
                if (Data.User1 == i)
                {
                    Score(100);
                    Data.User1++;
                }
            }
            return true;
        }

        bool checkstate()
        {
            if (Data.ggd.xaoc == 1)
                return checkstatec();
            return checkstate0();
        }

        override public void newgame(bool regenerate = false)
        {
            CColGen gen = new CColGen();
            Data.reset = 0;
            Data.bonus = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.bonus = 0;
            Data.s4et = 0;
            Data.show = 0;
            Data.User1 = 0;
            Data.User2 = 0;

            Data.setggd();
            tcr = null;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();

            mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            Card.HiddenRange = Data.ggd.draw;

            if (Data.ggd.cards != null) gen.ranges = Data.ggd.cards;
            if (Data.ggd.suits != null) gen.suits = Data.ggd.suits;
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Generate(regenerate);

            makecolumns();

            while (gen.Count > 0)
                for (int i = 0; i < NumRows; i++)
                    desk[i].Add(gen.Get());

            resize();
            infoupdate();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);


        }

        void Deselect()
        {
            for (int i = 0; i < NumRows; i++)
            {
                desk[i].Deselect();
            }
        }

        void makecolumns()
        {
            NumRows = (Data.ggd.numdeck + 1) * Data.ggd.NumSuits;
            main.RemoveAllViews();
            if (desk != null)
                for (int i = 0; i < desk.Count(); i++)
                {
                    if (desk[i] != null)
                    {
                        desk[i].cHandler -= my_cHandler;
                        desk[i].clear();
                    }
                }
            desk = new DeckMT[NumRows];

            for (int i = 0; i < NumRows; i++)
            {
                desk[i] = new DeckMT();
                
                desk[i].Active = true;
                main.AddView(desk[i].sp);
                desk[i].cHandler += new Cards.CardHandler(my_cHandler);
                desk[i].RowPos = i;
            }
        }




        public PureBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            canva.AddView(main);

            Card.DisableMode = 1;


            two = new Card(0, 0);
            two.Visibility = ViewStates.Gone;
            Stat.Load();

        }


        bool CanSwap0(Card c1, Card c2)
        {
            if (c1 == null || c2 == null) return false;
            int i;
            int row = (c2.pd as DeckMT).RowPos;
            int col = c2.posY;
            List<Card> l = new List<Card>();
            if (col > 0)
                l.Add(desk[row][col - 1]);
            if (col < Data.ggd.ca - 1)
                l.Add(desk[row][col + 1]);
            if (row > 0)
                l.Add(desk[row - 1][col]);
            if (row < (NumRows - 1))
                l.Add(desk[row + 1][col]);
            for (i = 0; i < l.Count; i++)
            {
                if (c1.Suit == c2.Suit || Data.ggd.sequence != SequenceChk.SameSuit)
                    if (c1 == l[i])
                        if (Data.IsNext(c2, c1, false) || Data.IsNext(c1, c2, false))
                            return true;

                if (l[i].Suit == c1.Suit || Data.ggd.sequence != SequenceChk.SameSuit)
                    if (Data.IsNext(l[i], c1, false) || Data.IsNext(c1, l[i], false))
                        return true;
            }

            return false;
        }

        bool CanSwap(Card c1, Card c2)
        {
            return CanSwap0(c1, c2) && CanSwap0(c2, c1);
        }

        public void MoveCard(ViewGroup group, Card set, float x, float x1, float y, float y1, int duration)
        {
            set.Visibility = ViewStates.Invisible;
            group.AddView(set);
            set.Set(Cards._cw, Cards._ch, x, y);
            set.Visibility = ViewStates.Visible;
            Android.Views.Animations.Animation anim = new Android.Views.Animations.TranslateAnimation(0, x1 - x, 0, y1 - y);
            anim.Duration = duration;
            anim.FillAfter = true;
            Android.Views.Animations.AnimationSet set1 = new Android.Views.Animations.AnimationSet(true);
            set1.AddAnimation(anim);
            set.StartAnimation(set1);
        }

        Card tcr;
        Card tmp1, tmp2;

        void my_cHandler(object sender, DeckArgs e)
        {

            if (Data.stop > 0)
                return;


            if (Data.state != 0)
            {

                return;
            }

            if (Data.time == 0)
                StartTimer();

            dm(BoardState.ClearMsg);

            UnMark();
            switch (e.Action)
            {
                case CardAction.Tap:
                    {
                        if (e.Card.posY == 0 && (e.Card.pd as DeckMT).RowPos == 0)
                        {
                            mSound.PlayEffect("/Sound/Error.mp3");
                            return;
                        }

                        if (tcr == null)
                        {
                            two.set(e.Card.Suit, e.Card.Range);
                            e.Card.IsSelected = true;
                            tcr = e.Card;
                            if (Data.User2 == 1)
                                GetHint();
                        }
                        else
                        {
                            if (tcr == e.Card)
                            {
                                two.set(0, 0);
                                e.Card.IsSelected = false;

                                tcr = null;
                                break;
                            }

                            if (CanSwap(e.Card, tcr))
                            {
                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                                makeundo();
                                Data.state = 10;
                                Data.stop = 1;
                                if (Card.SAnimation)
                                {
                                    Point t1 = new Point(e.Card.getRelativeLeft(canva), e.Card.getRelativeTop(canva));
                                    Point t2 = new Point(tcr.getRelativeLeft(canva), tcr.getRelativeTop(canva));
                                    e.Card.Hidden = true;
                                    tcr.Hidden = true;
                                    tmp1 = new Card(e.Card);
                                    tmp2 = new Card(tcr);
                                    tcr.set(e.Card.Suit, e.Card.Range);
                                    e.Card.set(two.Suit, two.Range);
                                    MoveCard(canva, tmp1, t1.X, t2.X, t1.Y, t2.Y, 200);
                                    MoveCard(canva, tmp2, t2.X, t1.X, t2.Y, t1.Y, 200);
                                    Card._Handler.PostDelayed(() =>
                                    {

                                        if (tmp1 != null)
                                        {
                                            if (tmp1.Parent == canva)
                                                canva.RemoveView(tmp1);
                                            tmp1.Clear();
                                            tmp1 = null;
                                        }
                                        if (tmp2 != null)
                                        {
                                            if (tmp2.Parent == canva)
                                                canva.RemoveView(tmp2);
                                            tmp2.Clear();
                                            tmp2 = null;
                                        }
                                        e.Card.Hidden = false;
                                        tcr.Hidden = false;
                                        tcr.IsSelected = false;
                                        tcr = null;
                                        chk();
                                        Data.state = 0;
                                        Data.stop = 0;

                                    }, 250);



                                }
                                else
                                {
                                    tcr.set(e.Card.Suit, e.Card.Range);
                                    e.Card.set(two.Suit, two.Range);
                                    Data.state = 0;
                                    Data.stop = 0;
                                    tcr.IsSelected = false;
                                    tcr = null;
                                    e.Card.active = true;
                                    chk();
                                }
                            }
                            else
                            {
                                two.set(e.Card.Suit, e.Card.Range);
                                tcr.IsSelected = false;
                                tcr = e.Card;
                                e.Card.IsSelected = true;
                                if (Data.User2 == 1)
                                    GetHint();
                            }
                        }
                    }
                    break;

            }
        }

        public override void DealNext()
        {
            Data.stop = 0;
        }

        public override void DealGolf()
        {
        }



        int mainWidth,
            mainHeight;

        public void Size(int w, int h)
        {
            mainWidth = w;
            mainHeight = h;


            resize();
        }
        void resize()
        {
            if (mainWidth != 0 && Data.ggd.ca != 0)
            {
                int cc = Data.ggd.ca;
                int CW = mainWidth / cc - 1;
                int CH = (int)(CW * 1.2 + 2);
                int fit, w2;
                fit = 0;
                for (int i = 0; i < 2; i++)
                {
                    if (mainHeight < mainWidth)
                    {
                        while ((CH + main.verticalSpacing) * NumRows >= mainHeight)
                            CH--;
                        CW = Card.swfromh(CH);
                        while ((CW + main.horizontalSpacing) * cc >= mainWidth)
                            CW--;

                        CH = Card.shfromw(CW);
                        continue;
                    }


                    while ((CW + main.horizontalSpacing) * cc >= mainWidth)
                        CW--;

                    CH = Card.shfromw(CW);


                    while ((CH + main.verticalSpacing) * NumRows >= mainHeight)
                        CH--;

                    CW = Card.swfromh(CH);
                }

                Cards._ch = CH;
                Cards._cw = CW;
                ChkCardSize();


                fit = (mainHeight - (CH + main.verticalSpacing) * NumRows) / 2;

                w2 = (mainWidth - ((CW + main.horizontalSpacing) * cc)) / 2;
                main.SetWH(mainWidth, mainHeight - fit);
                main.SetXY(0, fit);
                for (int i = 0; i < NumRows; i++)
                {
                    desk[i].Size((CW + 2) * cc, CH - 1);
                }


            }
        }


    }
}
