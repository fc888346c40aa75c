using Android.Runtime;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using System;
using System.Collections.Generic;
using System.Linq;
using mUtils;
using System.IO;

namespace fenmevan
{
	public class MCBoard : CGameEngine
	{
		Deck2MC deck;
        Cards deck1;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        Card T_sr;





        List<Card> tomove;
        List<Card> tomove2;

        public override void Update()
        {
            deck.Update();
        }

        public override bool ForMove(Card c)
        {
            if (Data.time == 0) StartTimer();
            return false;
        }

		int mainWidth;
		int mainHeight;

		public override void SpecialButton()
		{
            if (Data.time == 0) StartTimer();
            Deal(false); 
        }

        public override bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = new string[] { "Ђ" };
            Data.spbuttont = new string[] { mUtils.Res.ByName("DEAL") };
            return true; 
        }

        public override void TimerProc()
		{
			Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
            {
                if (Data.s4et - 2 >= 0) Data.s4et -= 2;
            }
            infoupdate();
		}

		private void Score(int s)
		{
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                if (s == 10)
                {
                    Data.s4et += 5;
                    infoupdate();
                }
            }
		}

		public override void newgame(bool regenerate = false)
		{
            int fail_count = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
			undo.Clear ();
            StopTimer();
            mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            while (true)
            {
                deck.clear();
                deck1.clear(false);

                CColGen cgg1 = new CColGen();
                cgg1.suits = Data.ggd.suits;
                cgg1.Decs = Data.ggd.numdeck + 1;
                cgg1.Generate(regenerate);
                while (cgg1.Count > 0) deck1.Add(cgg1.Get());

                addcards();
                fail_count++;
                var a = chkend(true);
                if (a != -1 || fail_count >= 3)
                    break;
                regenerate = false;
            }
            infoupdate();
			resize ();
            dm(BoardState.UnProgress);
        }

        void addcards()
        {
            while (deck1.Count > 0 && deck.Count < Data.ggd.ct)
            {
                Card c = deck1[0]; deck1.Remove(c);
                deck.Add(c);
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;
			Data.ToStream (stream);
			deck.SaveToStream (new byte[] { 211, 211, 211, 1 }, stream);
            deck1.SaveToStream(new byte[] { 211, 211, 211, 2 }, stream);
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			if (Data.FromBytes (array)) {
				if (!isundo) undo.Load();
				dm (BoardState.Undo);
				deck.clear ();
				deck.FromBytes (new byte[] { 211, 211, 211, 1 }, array);
                deck1.clear(false);
                deck1.FromBytes(new byte[] { 211, 211, 211, 2 }, array);
                StartTimer ();
				infoupdate ();
				resize ();
				Data.stop = 0;
				return true;
			}
			return false;
		}

		public override void infoupdate()
		{
			var s = "";
                s = string.Format("u {0}", deck.RCount());
                if(deck1.Count>0) s+= string.Format(" / W {0}", deck1.Count);
			dm (BoardState.UserInfo, s);
			dm (BoardState.InfoUpdate);
		}

		public MCBoard(RelativeLayout cnv) : base(cnv)
		{
			deck = new Deck2MC();
            deck1 = new Cards();
            deck.Multiselect = false;
            deck.sp.CenterHorizontal = false;
            deck.sort = ComparisonType.Suit;
            deck1.Back = true;
            canva.AddView(deck.sw);
            deck.Active = true;
			deck.cHandler += my_cHandler;
            Stat.Load();
		}

		public override void Dispose()
		{

		}

		public void Deal(bool auto = false)
		{
			if (Data.state != 0)
				return;
			bool dv = false;
			if(exsistemptyslot())
			{
                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                consolidation();
                addcards();
                if (!auto) Score(-2);
                infoupdate();
			}
			else if(deck1.Count > 0)
			{
				if (deck.Count < Data.ggd.ct) {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    addcards();
                    if (!auto) Score(-2);
                    infoupdate();
                }
				else
				{
					dv = true;
				}
			}
			else
			{
				dv = true;
			}
			switch (chkend ()) {
			case 1:
				win ();
				return;
			case -1:
				lost ();
				return;
			default:
				if(dv==true)
					mSound.PlayEffect("/Sound/Error.mp3");
				break;
			}
		}

		private void sp_PointerPressed(object sender){
			if (Data.time == 0)
				StartTimer ();
            Deal(false);
		}

		private static int[] cardoff(Card c)
		{
			int[] offcards = {
				-6, -5, -4,
				-1,      1,
				 4,  5,  6
			};
			int[] offcardstop = {
				    -5, -4,
				         1,
				     5,  6
			};
			int[] offcardsbot = {
				-6, -5,
				-1,
				 4,  5
			};
			if (c.posY == 0 || c.posY == 5 || c.posY == 10 || c.posY == 15 || c.posY == 20)
				return offcardstop;
			if (c.posY == 4 || c.posY == 9 || c.posY == 14 || c.posY == 19 || c.posY == 24)
				return offcardsbot;
			return offcards;

		}

		private static bool IsPair(Card one, Card two = null)
		{
			return Data.IsPair (one, two);
		}

        private static bool chkcards(Card c1,Card c2)
        {
			int[] offcards = cardoff(c1);
			if (c1.Range == Card.EmptyRange || c2.Range == Card.EmptyRange)
				return false;
			if (Data.ggd.Pairs == PairsChk.SuitRowCol)
			{
			int c1row, c1col;
			int c2row, c2col;
			c1row = c1.posY / 5;
			c1col = c1.posY % 5;
			c2row = c2.posY / 5;
			c2col = c2.posY % 5;
			if (c1.Range == Card.RangeA || c2.Range == Card.RangeA)
				return false;
			if ((c1col == c2col || c1row == c2row) && IsPair (c1, c2))
				return true;
			}
			else
			for (int j = 0; j < offcards.Length; j++)
				if (c1.posY + offcards [j] == c2.posY && IsPair (c1, c2))
					return true;
			return false;
		}

		private int chkend(bool first = false)
		{
			//-1 - проигрыш возможно
			//0 - Бессмысленно проверять , еще есть ходы
			//1 - Выигрыш

			if (Data.ggd.Pairs == PairsChk.SuitRowCol)
			{
				if (deck.Count == 4)
					return 1;
			}
			else if (deck.Count == 0)
				return 1;

			if (deck1.Count == 0 && deck.Count == deck.ECount())
				return 1;

			//Пустые слоты - однозначно бессмысленно
			if (exsistemptyslot())
				return 0;

			if (Data.ggd.Pairs == PairsChk.SuitRowCol)
			{
				for (int i = 0; i < deck.Count; i++)
					for (int j = 0; j < deck.Count; j++)
						if (!deck[j].Equals(deck[i]) && chkcards(deck[j], deck[i]))
							return 0;
			}
			else
			for (int i = 0; i < deck.Count; i++)
			{
				int[] offcards = cardoff(deck[i]);

				for (int j = 0; j < offcards.Length; j++)
				{
					int t = deck[i].posY + offcards[j];
					if (t >= 0 && t < deck.Count && IsPair(deck[t], deck[i]))
					{
						return 0;
					}
				}
			}


			//Проигрыш
			return -1;
		}
		private bool exsistemptyslot()
		{
			for(int i = deck.Count-1; i >= 0; i--)
				if (deck[i].Range == Card.EmptyRange)
					return true;
			return false;
		}
		private void consolidation ()
		{
			for(int i = deck.Count-1; i >= 0; i--)
				if (deck[i].Range == Card.EmptyRange)
					deck.Remove(deck[i]);
		}

		private void lost()
		{
			dm(BoardState.None, mUtils.Res.ByName("YOULOST"));
		}

		private void win()
		{
			Data.stop = 0;
			undo.Clear();
			dm(BoardState.Win);
		}

        public override void DealNext()
        {
            if (tomove != null)
            {
                if (tomove.Count > 0)
                {
                    T_sr = tomove2[0];
                    Data.stop = 1;
                    fakecardmove(tomove[0].getRelativeLeft(canva), tomove[0].getRelativeTop(canva), -Cards._cw, -Cards._ch, 200, T_sr);
                    tomove.RemoveAt(0);
                    tomove2.RemoveAt(0);
                    Card._Handler.PostDelayed(() =>
                    {
                        T_sr.Hidden = false;
                        fakecardremove();
                        dm(BoardState.DealNext);
                    }, 350);
                    return;
                }
                else
                    chk();
            }
            Data.stop = 0;
        }

        void chk()
        {
            if (Data.ggd.FillEmptySpaces > 0)
            {
                Deal(true);
                return;
            }
            switch (chkend())
            {
                case 1:
                    win();
                    break;
                case -1:
                    lost();
                    break;
                default:
                    break;
            }
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }

        private void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        void my_cHandler(object sender, DeckArgs e)
        {
			if (Data.state != 0)
				return;
			if (Data.time == 0)
				StartTimer ();
				
			if (e.Card.Range == Card.EmptyRange)
				return;
			var a = e.Action;
			if (a == CardAction.Tap)
            {
                if (e.Card.IsSelected) (sender as Deck2MC).Deselect(e.Card);
                else
                {

                    if (Data.ggd.Pairs == PairsChk.SuitRowCol && e.Card.Range == Card.RangeA)
                        return;


                    if (IsPair(e.Card))
                    {
                        makeundo();
                        Score(10);
                        if (Card.SAnimation)
                        {
                            tomove = new List<Card>();
                            tomove2 = new List<Card>();
                            tomove.Add(e.Card);
                            tomove2.Add(new Card(e.Card));
                            e.Card.setMC(0, Card.EmptyRange);
                            deck.Deselect();
                            dm(BoardState.DealNext);
                            return;
                        }
                        else
                        {
                            e.Card.setMC(0, Card.EmptyRange);
                            deck.Deselect();
                            chk();
                            return;
                        }
                    }
                    else
                    {
                        var c1 = deck.FirstSelected();
                        if (c1 == null)
                            (sender as Deck2MC).Select(e.Card);
                        else
                            if (chkcards(c1, e.Card))
                        {
                            makeundo();
                            Score(10);
                            Score(10);
                            if (Card.SAnimation)
                            {
                                tomove = new List<Card>();
                                tomove2 = new List<Card>();
                                tomove.Add(c1);
                                tomove.Add(e.Card);
                                tomove2.Add(new Card(c1));
                                tomove2.Add(new Card(e.Card));
                                c1.setMC(0, Card.EmptyRange);
                                e.Card.setMC(0, Card.EmptyRange);
                                deck.Deselect();
                                dm(BoardState.DealNext);
                                return;
                            }
                            else
                            {
                                c1.setMC(0, Card.EmptyRange);
                                e.Card.setMC(0, Card.EmptyRange);
                                deck.Deselect();
                                chk();
                                return;
                            }
                        }
                        else
                            (sender as Deck2MC).Select(e.Card);
                    }

                }
            }
			infoupdate ();
			switch (chkend ()) {
			case 1:
				win ();
				return;
			case -1:
				lost ();
				return;
			default:
				break;
			}
		}

		public void Size(int w, int h)
		{
			mainHeight = h;
			mainWidth = w;
			resize ();
		}
		private void resize()
		{
			if (mainWidth == 0)
				return;
			deck.Size (mainWidth, mainHeight);
		}
	}
}
