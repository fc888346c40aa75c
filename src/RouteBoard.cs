using System;
using System.Linq;

using Android.Widget;

using System.Timers;

using Android.Runtime;
using Android.App;
using System.Drawing;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Xml.Schema;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using mUtils;

namespace fenmevan
{
    public class RouteBoard : CGameEngine
    {
        private cmButton tbr;

        private string marker;
        private string marker2;

        public RowLayout main;

        private DeckMT[] deck;

        private bool allow;

        private Card T_sr;

        private Card frommovebase;

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        mUtils.brView br;
        public override void Dispose()
        {
            T_sr = null;
            
        }
        public override void TimerProc()
        {
           
            Data.time++;
            if (Data.score == 1 && Data.time%10 == 0)
            {
                Data.s4et-=2;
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
            else if (Data.score ==2 || Data.score ==3)
            {
                if (s > 0)
                    Data.s4et += 5;
                else
                    Data.s4et -= 5;

                infoupdate();
            }
        }

        public override void Update()
        {
            if (deck != null)
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
        }

        private void makecolumns()
        {
            main.RemoveAllViews();


            if (deck != null)
                for (int i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
                }

            deck = new DeckMT[Data.ggd.ca];

            for (int i = 0; i <Data.ggd.ca; i++)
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
            main.AddView(br);
            main.AddView(tbr);
            allow = true;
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
            else if (Data.score ==3)
                Data.s4et = -52 + mUtils.Stat.vegas;

            Data.User1 = 0;
            Data.User2 = 0;
            Data.User3 = 1;
            Data.show = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Card.DisableMode = 1;
            

            undo.Clear();
            dm(BoardState.ClearMsg);
            dm(BoardState.Undo);
            StopTimer();
            
            if (!regenerate)
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");


            CColGen c;
            do
            {
                Data.setggd();
                makecolumns();
                if (Data.score == 2 || Data.score == 3)
                {
                    if (Data.VegasLimit == 1)
                    {
                        Data.ggd.redeal = Data.ggd.draw - 1;
                     }
                }

                c = new CColGen();
                c.suits = Data.ggd.suits;

                c.Decs = Data.ggd.numdeck+1;
                c.Back = Data.ggd.allopen != 1;
                if (Data.ggd.cards != null)
                    c.ranges = Data.ggd.cards;
                c.Generate(regenerate);

            } while (deal(c) == false);

            Data.redeal2 = Data.ggd.redeal;

            infoupdate();
            SpecialButtonState();
            resize();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
        }

        private bool deal(CColGen c)
        {

            Card cd;


            for (int r = 0; r < Data.ggd.ca; r++)
            {
                for (int i = 0; i < Data.ggd.basecard; ++i)
                {
                    deck[r].Add(new Card(0, 0));
                    deck[r][i].row = r;
                    deck[r][i].col = i;
                }
            }

            cd = c.Get();

            int flag = 0;
            deck[0][0].set(cd.Suit, cd.Range);
            Card currentCard = deck[0][0];

            int c_length = 10;
            int c_reduce = 6 - c.r.Next(3, 10);
            c_length = c_length - c_reduce;

            Data.User4 = 1000 * c_length;


            for (int ii = 0; ii <= c_length; ii++)
            {

                int rrow = currentCard.row;
                int rcol = currentCard.col;


                int type = c.r.Next(0, 2);

                int chkcnt = 0;

                while (true)
                {
                    chkcnt++;

                    if (chkcnt > 100)
                        return false;


                    if (ii == c_length)
                    {
                        rrow = Data.ggd.ca - 1;
                        rcol = Data.ggd.basecard - 1;
                    }
                    else
                    {

                        if (type == 0)
                        {
                            if (ii < (c_length - 1))
                            {

                                int __x;
                                do
                                {
                                    __x = c.r.Next(0, Data.ggd.ca - 1);
                                    rrow = __x;
                                } while (__x == currentCard.row);
                            }
                            else
                                rrow = Data.ggd.ca - 1;
                        }
                        else
                        {
                            if (ii < (c_length - 1))
                            {
                                int __x;
                                do
                                {
                                    __x = c.r.Next(0, Data.ggd.basecard - 1);
                                    rcol = __x;
                                } while (__x == currentCard.col);
                            }
                            else
                                rcol = Data.ggd.basecard - 1;

                        }
                    }

                    if (Data.ggd.ca - 1 == rrow)
                    {
                        if (rcol == Data.ggd.basecard - 1)
                        {
                            if (ii < c_length)
                            {
                                continue;
                            }
                        }
                    }
                    if (deck[rrow][rcol].Range == 0)
                        break;
                }

                if (flag == 0)
                    cd = c.GetSuit(cd.Suit);
                else
                    cd = c.GetRange(cd.Range);


                if (cd == null)
                    return false;


                flag = flag == 0 ? 1 : 0;

                deck[rrow][rcol].set(cd.Suit, cd.Range);
                currentCard = deck[rrow][rcol];
            }

            for (int r = 0; r < Data.ggd.ca; r++)
            {
                for (int col = 0; col < Data.ggd.basecard; col++)
                {
                    if (deck[r][col].Range == 0)
                    {
                        cd = c.Get();
                        deck[r][col].set(cd.Suit, cd.Range);
                    }
                }
            }

            deck[Data.User1][Data.User2].Marker = marker;
            deck[Data.ggd.ca - 1][Data.ggd.basecard - 1].Marker = marker2;
            tbr.Text = Card.getSuit(deck[Data.User1][Data.User2].Suit);
            return true;
        }

        public override void DealNext()
        {
            if (T_sr != null)
            {
                Data.stop = 1;
                fakecardmove(frommovebase.getRelativeLeft(canva), frommovebase.getRelativeTop(canva), -1, -1, 250, T_sr);

                Card._Handler.PostDelayed(() =>
                {
                    frommovebase = null;
                    T_sr = null;
                    fakecardremove();
                    chk();
                    Data.stop = 0;
                }, 350);

            }

        }

        public override void DealGolf()
        {
        }
        public override void autofinishStart()
        {

        }

        private bool chkend()
        {

            if (deck[deck.Count() - 1][deck[deck.Count() - 1].Count - 1].Marker == marker)
                return true;

            return false;
        }

        public override bool ForMove(Card c)
        {

            if (c.Back == true)
                return false;


            if (Data.time == 0)
                StartTimer();

            return false;

        }

        private static bool IsSameRowOrCol(Card c1, Card c2)
        {
            if (c1.row == c2.row || c1.col == c2.col)
                return true;

            return false;

        }

        private bool CanSelect(Card c)
        {

            if (c.Range == 0)
                return false;


            Card b = deck[Data.User1][Data.User2];

            if (!b.Equals(c) && IsSameRowOrCol(c, b))
            {
                switch (Data.User3)
                {
                    case 0:
                        return (c.Range == b.Range);
                    case 1:
                        return (c.Suit == b.Suit);
                }
            }
            return false;

        }


        public override bool SaveStateToStream(Stream stream, bool isundo)
        {

            if (Data.state != 0)
                return false;


            Data.ToStream(stream);

            for (int rw = 0; rw < Data.ggd.ca; rw++)
            {
                byte[] t = new byte[4] { 211, 211, 211, (byte)rw };
                deck[rw].SaveToStream(t, stream);
            }



            if (isundo == false)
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
                if (isundo == false)
                    undo.Load();

                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                for (int rw = 0; rw < Data.ggd.ca; rw++)
                {
                    byte[] t = new byte[4] { 211, 211, 211, (byte)rw };

                    deck[rw].clear(false);
                    deck[rw].FromBytes(t, array);

                    for (int col = 0; col < Data.ggd.basecard; col++)
                    {
                        deck[rw][col].row = rw;
                        deck[rw][col].col = col;
                    }
                }



                if (Data.User3 == 0)
                    tbr.Text = Card.getRange(deck[Data.User1][Data.User2].Range);
                else
                    tbr.Text = Card.getSuit(deck[Data.User1][Data.User2].Suit);

                deck[Data.User1][Data.User2].Marker = marker;
                deck[Data.ggd.ca - 1][Data.ggd.basecard - 1].Marker = marker2;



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

        public RouteBoard(RelativeLayout cnv)
            : base(cnv)
        {

            tbr = new cmButton(Card._Activity);
            tbr.circle = false;
            br = new mUtils.brView(Card._Activity);


            tbr.typeface = Card._typeface;
            marker = "☚";
            marker2 = "☛";
            main = new RowLayout(Card._Activity);
            main.AllowBr = true;
            canva.AddView(main);
            Card.DisableMode = 1;
            mUtils.Stat.Load();

        }

        private static bool CanDrop(Card card, Card to)
        {
            return false;
        }


        private void tableau_cHandler(object sender, DeckArgs e)
        {

            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();

            switch (e.Action)
            {
                default:
                    break;
                case CardAction.DTap:
                    SpecialButton();
                    break;
                case CardAction.Tap:
                case CardAction.None:
                case CardAction.Drop:

                    dm(BoardState.ClearMsg);

                    if (e.Card.Marker != marker && CanSelect(e.Card))
                    {

                        mUtils.mSound.PlayEffect("/Sound/removepair.mp3");
                        T_sr = new Card(deck[Data.User1][Data.User2]);

                        frommovebase = deck[Data.User1][Data.User2];

                        deck[Data.User1][Data.User2].set(0, 0);
                        deck[Data.User1][Data.User2].Marker = null;

                        Data.User1 = e.Card.row;
                        Data.User2 = e.Card.col;


                        Data.User3 = Data.User3 == 0 ? 1 : 0;


                        if (Data.User3 == 0)
                            tbr.Text = Card.getRange(e.Card.Range);
                        else
                            tbr.Text = Card.getSuit(e.Card.Suit);

                        Data.User4++;
                        deck[Data.User1][Data.User2].Marker = marker;

                        if (Card.SAnimation)
                        {
                            dm(BoardState.DealNext);
                        }
                        else
                        {
                            chk();
                        }




                    }
                    break;
            }
        }


        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;

                int ucc = Data.User4 % 1000;
                int lecnt = ((Data.User4 / 1000) + 3);


                Score((lecnt / ucc) * 10);
                undo.Clear();
                dm(BoardState.Win);
                return;
            }

        }


        int panelWidth;
        int panelHeight;

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;

            if (deck != null)
                resize();
        }

        int dy;
        private void resize()
        {
            int w = panelWidth;
            int h = panelHeight;

            if (w == 0 || h == 0 || allow == false)
                return;


            if (Data.ggd.basecard == 0)
                return;

            int height = Data.ggd.ca + 1;


            int width = (Data.ggd.basecard);

            int cw = w / width;

            int ch = (int)((cw) * 0.8);

            int sh = Card.shfromw(ch);


            while ((sh + main.verticalSpacing) * (height + 1) >= h)
                sh--;

            ch = Card.swfromh(sh);

            Cards._cw = ch;
            Cards._ch = sh;



            dy = h - sh;


            main.SetWH(w, h);


            ChkCardSize();

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(cw * width, sh);
            }


            tbr.Set(sh > ch ? sh : ch);

        }



    }
}
