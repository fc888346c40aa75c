using System;
using System.Collections.Generic;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Opengl;

using System.Linq;
using System.IO;

using Java.Util.Concurrent;
using mUtils;

namespace fenmevan
{
    public class NumbrixBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2;

        
        private DeckMT[] deck;
        private Card info;

        private Cards list;

		bool allow;

		List<int> ranges;

		int numcards;
		int numsuits;
		int firstsuit;
		


        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top); 
        }
        public override void Dispose()
        {
            
        }
        public override void TimerProc()
        {
            Data.time++;

            
            if (Data.time % 5 == 0)
            {
                if (Data.s4et - 10 >= 0)
                    Data.s4et -= 10;
            }

            infoupdate();
        }

        void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                Data.s4et += Data.bonus;
                Data.bonus += 5;
                if (Data.s4et < 0)
                    Data.s4et = 0;

                infoupdate();
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                if (s == 50)
                {
                    Data.s4et += 5;
                    infoupdate();
                }
            }
        }

        public NumbrixBoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);

            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);

            Card.DisableMode = 1;

            info = new Card(0, 0) {Disabled = true };


            main2.CenterHorizontal = true;


            canva.AddView(panel);

            PanelState();

            panel.Orientation = Orientation.Vertical;
            mUtils.Stat.Load();
        }

        public void PanelState()
        {
            panel.RemoveAllViews();
            panel.AddView(main);
            panel.AddView(main2);
        }


        public override void Update()
        {
            if (deck != null)
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
        }
        void makecolumns()
        {
            if (ranges != null)
            {
                ranges.Clear();
            }

            main.RemoveAllViews();
            main2.RemoveAllViews();

            if(Data.ggd.PrefCT == 3)
            {
                info.typeoverride = CardType.hanafuda;
            }
            else
            {
                info.typeoverride = Card.GetSCardType();
            }

            info.set(0, 0);
            info.Disabled = true;

            main2.AddView(info);

            ranges = Data.ggd.RangesList();


            if (deck != null)
            {
                for (int i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
                }
            }

            if (list != null)
                list.Clear();

            list = new Cards();

            deck = new DeckMT[Data.ggd.ca];

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DeckMT();
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
                main.AddView(deck[i].sp);

                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;
                deck[i].cHandler += tableau_cHandler;

            }

            numcards = Data.ggd.NumCards;
            numsuits = Data.ggd.NumSuits;
            firstsuit = Data.ggd.FirstSuit;

			allow = true;
        }

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;

          
            if (Data.score == 1)
            {
                Data.s4et = 0;
            }
            else if (Data.score == 2)
            {
                Data.s4et = -52;
            }
            else if (Data.score == 3)
            {
                Data.s4et = -52 + mUtils.Stat.vegas;
            }

            Data.time = 0;
            Data.stop = 0;
            Data.setggd();

            StopTimer();

            if(!regenerate)
                 mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            makecolumns();

            var cp = mUtils.mSettings.LoadInt("rpos", 0);

            if (!regenerate)
            {
                if (mVersion.IsTrial)
                {
                    cp++;

                    if (cp > 10 || cp < 1)
                        cp = 1;
                }
                else
                {
                    cp = (int)DateTime.Now.Ticks;
                }

                Data.curgen = cp;

                mUtils.mSettings.SaveInt("rpos", cp);
            }
            else
            {
                Data.curgen = cp;
            }

            var nmbrix = new Numbrix( Data.ggd.ca, Data.ggd.basecard, 1000, Data.curgen, Data.ggd.bonus[0]);

            if (nmbrix.State)
            {
				Card cc = null;

				Data.User1 = -1;
                Data.User2 = -1;
                Data.User3 = -1;
                Data.User4 = -1;


                for (int i = 0; i < nmbrix.R; i++)
				{
					for (int j = 0; j < nmbrix.C; j++)
					{
						var d1 = Data.ggd.draw;
						var d2 = Data.ggd.draw;
                        var h = nmbrix.GetBoard(i, j);

                        

                        if (h > 0)
                        {
                            cc = IntToCard(h);
                        }
                        else
                        {
                             cc = new Card(d1, d2);
                        }
						
                        deck[i].Add(cc);
                        deck[i][j].row = i;
                        deck[i][j].col = j;
                        deck[i][j].EmptySuit = false;

                    }
				}

                for (int i = 0; i < nmbrix.toempty.Count; i++)
                {
                    list.Add(IntToCard(nmbrix.toempty[i]));
                }

                chk();
			}


            infoupdate();

            dm(BoardState.UnProgress);
		}

        int HanafudaToInt(int range, int suit)
        {
            return (Data.ggd.RangeIndex(range) - 1) * numsuits + suit + 1;
        }

        Card IntToHanafuda(int n)
        {
            int s = (int)Math.Ceiling((double)n / numsuits);
            return new Card(n - (s-1) * numsuits - 1, s);
        }

        int FrToInt(int range, int suit)
        {
            suit -= firstsuit;
            return suit * (numcards / numsuits) + Data.ggd.RangeIndex(range);
        }

        Card IntToFr(int n)
        {
            int s = (int)Math.Ceiling((double)n / (numcards / numsuits));
            int r = n - (s - 1) * (numcards / numsuits);
            return new Card(s - 1 + firstsuit, ranges[r - 1]);
        }

        int CardToInt(int range, int suit)
        {
            if(Data.ggd.PrefCT == 3)
            {
                return HanafudaToInt(range, suit);
            }
            return FrToInt(range, suit);
        }

        Card IntToCard(int v)
        {
            if (Data.ggd.PrefCT == 3)
            {
                return IntToHanafuda(v);
            }
            return IntToFr(v);
        }

        int Get(int r, int c)
        {
            if (r >= 0 && r < deck.Length && c >= 0 && c < deck[r].Count)
            {
                if (deck[r][c].Range != Data.ggd.draw)
                    return CardToInt(deck[r][c].Range, deck[r][c].Suit);
            }

            return 0;
        }

        bool CanMoveTo(Card m, Card to)
        {
            int[][] moves = new int[][] {
                new int[] { 1, 0}, new int[] { 0, 1},
                new int[] {-1, 0}, new int[] { 0,-1}
              };

            var mint = CardToInt(m.Range, m.Suit);

            if (to.Range == Data.ggd.draw)
            {
                foreach (var move in moves)
                {
                    if(Get(to.row + move[0], to.col + move[1])+1 == mint)
                        return true;
                }
            }

            return false;
        }

        public override void DealNext()
        {

        }

        public override void DealGolf()
        {
           
        }
        public override void autofinishStart()
        {

        }

        public override bool ForMove(Card c)
        {
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            for (int i = 0; i < deck.Length; i++)
            {
                var n = new byte[] { 211, 211, 211, (byte)i };
                deck[i].SaveToStream(n, stream);
            }

            var k = new byte[] { 211, 211, 211, 35 };
            list.SaveToStream(k, stream);

            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;

			allow = false;

			if (Data.FromBytes(array))
            {
				makecolumns();
				dm(BoardState.Undo);
                dm(BoardState.SpecialButton);


                byte[] n;

                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    n = new byte[] { 211, 211, 211, (byte)i };

                    deck[i].clear(false);

                    deck[i].FromBytes(n, array);

                    for (int j = 0; j < deck[i].Count; j++)
                    {
                        deck[i][j].row = i;
                        deck[i][j].col = j;
                        deck[i][j].EmptySuit = false;
                    }
                }

                n = new byte[] { 211, 211, 211, 35 };
                list.FromBytes(n, array);

                chk();
                infoupdate();
                StartTimer();

                return true;
            }



            return false;
        }

        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            switch (e.Action)
            {

                case CardAction.Tap:

                    StartTimer();
                    

                    if (e.Card.Range == Data.ggd.draw && list.Count > 0)
                    {
                        if(CanMoveTo(list[0], e.Card))
                        {
                            mUtils.mSound.PlayEffect("/Sound/pick.mp3");
                            e.Card.set(list[0].Suit, list[0].Range);
                            list.RemoveAt(0);
                            Score(50);
                        }
                       
                        chk();
                    }

                    break;
            }
        }

        void chk()
        {
            if(list.Count == 0)
            {
                info.set(0, 0);
                info.Disabled = true;
                dm(BoardState.Win);
            }
            else
            {
                var c = list[0];

                info.set(c.Suit, c.Range);
                info.Disabled = false;
            }
        }

        int panelWidth, panelHeight;

        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
            {
                resize();
            }
        }

		int dy;

        

        void resize()
        {
			int w = panelWidth, h = panelHeight;

			if (w == 0 || h == 0 || !allow)
				return;

			var size = Data.ggd.ca + 1;

			var basecards = Data.ggd.basecard;

			var swcount = w / basecards;
			var cw = (int)(swcount * 0.8);
			var ch = Card.shfromw(cw);
			var wh = 0;
			int x = 0, y = 0, y2 = 0;


			while (ch * (size + 1) >= h)
                --ch;

            cw = Card.swfromh(ch);

            Cards._cw = cw;
			Cards._ch = ch;
			wh = ch;
			dy = h - (int)(wh * 1.5);
			x = w;
			y = (dy-1 )>= 0 ? dy-1 : 0;
			y2 = wh;

			panel.SetWH(panelWidth, panelHeight);

			main.SetWH(x, y);

            main2.SetWH(x, y2);

            ChkCardSize();



            for (int i = 0; i < Data.ggd.ca; i++)
            {
     
                deck[i].Size(swcount * basecards, ch);
            }

            
            info.Size(cw, ch);
        }
        
    }

}
