using System;
using System.IO;
using Android.Util;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Graphics;
using System.Linq;
using mUtils;
using Android.App;
using static Android.Views.View;
using System.Collections.Generic;
//==========================================================================
/// solitaire engine
////////////////////////////////////////////////////////////////////////////
namespace fenmevan
{
	public class DXBoard : CGameEngine
	{
		public LinearLayout panel;
		public RowLayout main;
		public RowLayout main2;

		DeckMT[] deck;			    //columns on board
		Deck[] target;				//cells
		Deck coloda;                //coloda       
	
		brView br;

		bool allow =false;
		Card T_sr;
		Card T_cd;
		Deck T_sd2;
		Deck T_td;
		List<int> numdecks;
		List<Card> m_cards;
		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{ 
			size(e.Right - e.Left, e.Bottom - e.Top - 0);
		}

		public override void Dispose()
		{ 
		} 

		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time % 10 == 0)
            {
				if (Data.s4et - 2 >= 0)
                {
					Data.s4et -= 2;
                }
            }
			infoupdate(); 
		}

		private void Score(int s)
        {
			if (Data.score == 1)
            {
				Data.s4et += s;
				if (Data.s4et < 0)
                {
					Data.s4et = 0;
                }
				infoupdate();
				return;
            }

			if (Data.score == 2 || Data.score == 3)
            {
				if (s > 0)
                {
					Data.s4et += 5 * (s / 10);
					infoupdate();
				}
			}
        }

	    public override void Update()
		{ 
			if (deck != null)
            {
				for (int t = 0; t < deck.Length; t++)
				{
					deck[t].Update();
				}
			}

			if (target != null)
			{
				for (int t = 0; t < target.Length; t++)
				{
					target[t].Update();
				}
			}

			if (coloda != null && coloda!=null)
            {
				coloda.Update();
            }
		}

		private void makecolumns()
        {
			
			main.RemoveAllViews();
			main2.RemoveAllViews();

			if (deck != null)
			{
			  for (int t = 0; t < deck.Count(); t++)
			  {
				if (deck[t] != null)
                {
					deck[t].cHandler -= tableau_cHandler;
					deck[t].clear(true);
				}
			  }
			}
            
			if (target != null)
			{
			  for (int t = 0; t < target.Count(); t++)
			  {
				if (target[t] != null)
                {
					target[t].cHandler -= target_cHandler;
					target[t].clear(true);
				}
			  }
			}

			if (coloda != null)
            {
					coloda.cHandler -= Coloda_cHandler;
					coloda.clear(true);
            }
			
			deck = new DeckMT[Data.ggd.ca];
			target = new Deck[Data.ggd.ct];

			coloda = new Deck();
			coloda.IsStack = true;

			main.AllowBr = true;
			main.AddView(br);

			for (int t = 0; t < Data.ggd.ca; t++)
			{
				deck[t] = new DeckMT();
                deck[t].Multiselect = true;
                //============================================
                deck[t].sort = ComparisonType.Suit;
				//============================================
                main.AddView(deck[t].sp);
				//--------------------------------------------
				deck[t].Active = true;
				deck[t].DropZone = true;
				deck[t].VisibleSelection = true;
				//--------------------------------------------
				deck[t].cHandler += tableau_cHandler;
			}

			for(int t=0;t< target.Length;t++)
			{
				target[t] = new Deck();
				target[t].Active = true;
				target[t].Back = false;

				if (Data.ggd.targetorcell != null)
				{
					target[t].FreeCell = Data.ggd.targetorcell[t];
				}
				else
				{
					target[t].FreeCell = 0;
				}

				if (Data.ggd.TargetBuild != null)
				{
					target[t].Build = Data.ggd.TargetBuild[t];
				}

				if (Data.ggd.TargetBase != null)
                {
					target[t].TargetBase = Data.ggd.TargetBase[t];
                }

				main2.AddView(target[t].bsw);
				target[t].cHandler += target_cHandler;
			}

			coloda.Back = true;
			coloda.Multiselect = true;

			coloda.Active = true;
			main2.AddView(coloda.bsw);
			coloda.cHandler += Coloda_cHandler;

				allow = true;
		}

        private void Coloda_cHandler(object sender, DeckArgs e)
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
            {
				Data.s4et = 0;
            }

			if (Data.score == 2)
            {
				Data.s4et = -52;
            }

			if (Data.score == 3)
            {
				Data.s4et = -52 + Stat.vegas;
            }

			Data.time = 0;
			Data.stop = 0;
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();

			if (!regenerate)
            {
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}
			

			Data.setggd();

			makecolumns();
			setbaseimages();


			if (Data.score == 2 || Data.score == 3)
			{
				if (Data.VegasLimit == 1)
				{
					Data.ggd.redeal = Data.ggd.draw-1;
				}
			}

			//---------------------------
			CColGen c = new CColGen();//*	create color generator
			
			c.suits = Data.ggd.suits;//number of suits
			c.Decs = Data.ggd.numdeck + 1;//numbers of decs
			if ((Data.ggd.allopen == 1))//card orientation at the beginning of the game
			{
				c.Back = false;
			}
			else
			{
				c.Back = true;
			}

			if (Data.ggd.cards != null)
            {
				c.ranges = Data.ggd.cards;
            }
				

			c.Generate(regenerate);

			//-----------------------------
			deal(c);//*  deal cards and generate coloda
			//-----------------------------
			Data.redeal2 = Data.ggd.redeal;
			coloda.State();
			PanelState();



			infoupdate();
			dm(BoardState.UnProgress);
		}

		private void deal(CColGen c)
		{
			Card card = null;

			Data.User1 = -1;
			Data.User2 = -1;
			Data.User3 = -1;
			Data.User4 = -1;

			int userst_i = 0;
			int userst_j = 0;

			int userend_i = -1;
			int userend_j = -1;

			int userst_c = 0;


			int userend_i2 = -1;
			int userend_j2 = -1;

			int userst_c2 = 0;


			int coli = 0;

			for (int i = 0; i < Data.ggd.ca; i++)
			{
				for (int j = 0; j < Data.ggd.basecard; j++)
				{
					int suit0 = Data.ggd.draw;
					int price0 = Data.ggd.draw;

					deck[i].Add(new Card(suit0, price0));
					deck[i][j].row = i;
					deck[i][j].col = j;

					deck[i][j].EmptySuit = false;
					
					if(Data.ggd.NoBuild!=null)
					if (Data.ggd.NoBuild.Contains(coli))
					{
						deck[i][j].Disabled = true;
					}

					coli++;
				}
			}

			do
			{
				userst_i = c.r.Next(0, Data.ggd.ca);
				userst_j = c.r.Next(0, Data.ggd.basecard);
			}
			while (deck[userst_i][userst_j].Disabled);

			if (Data.ggd.deal[0] > 0)
			{
				userst_c = c.r.Next(1, 14);
				do
				{
					userend_i = c.r.Next(0, Data.ggd.ca);
					userend_j = c.r.Next(0, Data.ggd.basecard);
				}
				while (deck[userend_i][userend_j].Disabled || (userst_i==userend_i && userst_j== userend_j));

				deck[userend_i][userend_j].set(Data.ggd.draw, userst_c);
				deck[userend_i][userend_j].EmptySuit = true;

				Data.User1 = userend_i;
				Data.User2 = userend_j;
			}

			if (Data.ggd.deal[0] > 1)
			{

				userst_c2 = c.r.Next(1, 14);

				do
				{
					userend_i2 = c.r.Next(0, Data.ggd.ca);
					userend_j2 = c.r.Next(0, Data.ggd.basecard);
				}
				while (deck[userend_i2][userend_j2].Disabled || ( userst_i == userend_i2 && userst_j == userend_j2 ) || (userend_i == userend_i2 &&  userend_j == userend_j2)) ;

				deck[userend_i2][userend_j2].set(Data.ggd.draw, userst_c2);
				deck[userend_i2][userend_j2].EmptySuit = true;

				Data.User3 = userend_i2;
				Data.User4 = userend_j2;
			}

			if (Data.ggd.deal[1] > 0)
			{
				card = c.Get();
				deck[userst_i][userst_j].set(card.Suit, card.Range);
			}

			for (int i = 0; i < Data.ggd.ct; i++)
			{
				card = c.Get();
				target[i].Add(card);
			}

			while ((card = c.Get()) != null)
			{
				card.Back = true;
				coloda.Add(card);
			}
		}

		private static Deck TargetFromCard(Card c)
		{
			if (c.pd != null)
			{
				if (c.pd is Deck)
				{
					Deck t = c.pd as Deck;

					if (!t.IsStack)
					{
						return t;
					}
				}
			}

			return null;

		}

	    public override void DealNext()
        {
			if (numdecks != null && numdecks.Count > 0)
            {
				int index = numdecks[0];

				T_sr = m_cards[0];
				T_sd2 = coloda;
				T_td = target[index];

				Data.stop = 1;
				this.fakecardmove(coloda.bsw.getRelativeLeft(canva), coloda.bsw.getRelativeTop(canva),
					 T_td.bsw.getRelativeLeft(canva), T_td.bsw.getRelativeTop(canva), 250, T_sr);

				numdecks.RemoveAt(0);
				m_cards.RemoveAt(0);

				Card._Handler.PostDelayed(new Action(() =>
				{
					T_sr.Hidden = false;
					this.fakecardremove();

					dm(BoardState.DealNext);

				}), 350);
			}
			else
			{
				Data.stop = 0;
			}

		}

		public override void DealGolf()
        {


			Data.stop = 1;
			this.fakecardmove(T_td.bsw.getRelativeLeft(canva), T_td.bsw.getRelativeTop(canva),
				 T_cd.getRelativeLeft(canva), T_cd.getRelativeTop(canva), 250, T_sr);

			Card._Handler.PostDelayed(new Action(() =>
			{
				this.fakecardremove();
				T_cd.Hidden = false;
				Data.stop = 0;
				chk();
			}), 350);

		}

		public override void autofinishStart()
		{ 
		}
 
		void card_moveended(object sender)
		{
		}

		bool chkend()
		{
			if (coloda.Count > 0) return false;

			for (int t = 0; t < Data.ggd.ct; t++)
			{
				if (target[t].Count > 0) return false;
			}

			return true;
		}

		private Deck SelectedTarget()
		{
			for (int t = 0; t < Data.ggd.ct; t++)
			{
				Card cc = target[t].FirstSelected();

				if (cc != null) return target[t];
			}

			return null;
		}

		public override bool ForMove(Card c)
		{
			if (c.Back) return false;
            if (Data.time == 0)
            {
                StartTimer();
            }

			Deck d = TargetFromCard(c);

			if (d != null)
			{
				d.Select05(c);


				for (int u = 0; u < Data.ggd.ca; u++)
				{
					deck[u].DeselectAll();
				}

				return true;

			}

			return false;
           
		}

        #region ---------------- back to game -----------------


        void Deselect()
		{
			int u;

			for (u = 0; u < Data.ggd.ca; u++)
			{
				deck[u].DeselectAll();
			}

			for (u = 0; u < Data.ggd.ct; u++)
			{
				target[u].DeselectAll();
			}

		}

		/// <summary>
		/// Save to stream returns state
		/// </summary>
		/// <param name="stream"> The stream to save to</param>
		public override bool SaveStateToStream(Stream stream, bool isundo)
		{


			if (Data.state != 0) return false;

			Data.ToStream(stream);

			for (int u = 0; u < Data.ggd.ca; u++)
			{
				var tosave = new byte[] { 211, 211, 211, (byte)u };
				deck[u].SaveToStream(tosave, stream);
			}

			for (int u = 0; u < target.Length; u++)
			{
				var tosave = new byte[] { 212, 212, 212, (byte)u };
				target[u].SaveToStream(tosave, stream);
			}

			var tosave1 = new byte[] { 213, 213, 213, 1 };
			coloda.SaveToStream(tosave1, stream);

			if (!isundo)
			{
				undo.Save();
			}
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo =false)
		{
			if (array == null) return false;
			
			allow = false;

			if (Data.FromBytes(array))
			{
				if (!isundo)
				{
					undo.Load();
				}

				


				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);

				makecolumns();
				setbaseimages();

				for (int t = 0; t < Data.ggd.ca; t++)
				{
					var toload = new byte[] { 211, 211, 211, (byte)t };
					deck[t].clear(false);
					deck[t].FromBytes(toload, array);

					for (int i = 0; i < Data.ggd.basecard; i++)
					{
						deck[t][i].row = t;
						deck[t][i].col = i;
					}
				}

				if (Data.User1 != -1 && Data.User2 != -1)
				{
					deck[Data.User1][Data.User2].EmptySuit = true;
				}

				if (Data.User3 != -1 && Data.User4 != -1)
				{
					deck[Data.User3][Data.User4].EmptySuit = true;
				}

				for (int t = 0; t < target.Length; t++)
				{
					var toload = new byte[] { 212, 212, 212, (byte)t };
					target[t].clear(false);
					target[t].FromBytes(toload, array);
					target[t].State();
				}

				var toload1 = new byte[] { 213, 213, 213, 1 };
				coloda.clear(false);
				coloda.FromBytes(toload1, array);
				coloda.State();
            
				infoupdate();

				StartTimer();

				PanelState();

				Data.stop = 0;

				return true;
			}
			else return false;

		}
        #endregion
        private void setbaseimages(bool empty = false)
		{
			for (int t = 0; t < target.Length; t++)
			{
				target[t].State();
			}
		}

		public DXBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
		{
			panel = new LinearLayout(Card._Activity);

			main = new RowLayout(Card._Activity);
			main2 = new RowLayout(Card._Activity);

			Card.DisableMode = 1;

			br = new brView(Card._Activity);


			canva.AddView((View)panel);

			panel.Orientation = Android.Widget.Orientation.Vertical;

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

			resize();
		}

		private void coloda_PointerPressed(object sender)
		{
			if (Data.stop == 1) return;
            if (Data.time == 0)
            {
                StartTimer();
            }

            Data.bonus = 0;
		
			if (coloda.Count > 0)
			{
				//----------------
				makeundo();
				//----------------
				if (Data.ggd.anytoempty == 1)
				{
					for (int t = 0; t < Data.ggd.ct; t++)
					{
						target[t].clear(true);
					}
				}else if(Data.ggd.anytoempty == 2)
                {
					for (int t = 0; t < Data.ggd.ct; t++)
					{
						if (target[t].Count > 0)
                        {
							//when not empty target
							mSound.PlayEffect("/Sound/Error.mp3");
							return;
						}
				    }

				}
				//----------------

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


				for (int t = 0; t < Data.ggd.ct && coloda.Count > 0; t++)
				{
					if (Card.SAnimation)
					{
						Card x = coloda[0];

						coloda.Remove(x, false);
						x.Back = false;
						x.Hidden = true;

						target[t].Insert(x, 0);

						m_cards.Add(x);
						numdecks.Add(t);
					}
					else
					{
						Card x = coloda[0];

						coloda.Remove(x, false);
						x.Back = false;
						target[t].Insert(x, 0);
					}
				}

				if (Card.SAnimation)
				{
					dm(BoardState.DealNext);
				}

			}
			else
			{
				mSound.PlayEffect("/Sound/Error.mp3");
			}
		}

		private void makeundo()
		{
			MemoryStream s = new MemoryStream();
			SaveStateToStream(s, true);
			undo.Add(new UndoItem(s));

			dm(BoardState.Undo); 
		}

		static bool ChkNeighbor(Card card, Card nb)
        {
			if(nb.Range != Data.ggd.draw && !(Data.RangeNext(card, nb, 1, true)
				|| Data.RangeNext(card, nb, -1, true) || (card.Suit==nb.Suit && !nb.EmptySuit) || card.Range == nb.Range))
            {
				return false;
            }

			return true;
        }

		bool CanDrop(Card card, Card to)
		{
		
			int i = to.row;
			int j = to.col;


			if (to.Disabled) return false;
	
			if (to.Range != Data.ggd.draw && !to.EmptySuit) return false;

			if (to.EmptySuit && card.Range != to.Range) return false;


			if (i > 0)
            {
				Card c1 = deck[i - 1][j];

				if (!ChkNeighbor(card, c1))
					return false;
            }

			if (i < Data.ggd.ca - 1)
            {
				Card c2 = deck[i + 1][j];

				if (!ChkNeighbor(card, c2))
					return false;
            }

			if (j < Data.ggd.basecard - 1)
            {
				Card c3 = deck[i][j + 1];

				if (!ChkNeighbor(card, c3))
					return false;

			}

			if (j>0)
			{
				Card c4 = deck[i][j - 1];

				if (!ChkNeighbor(card, c4))
					return false;

			}

			return true;
		}


		int  ChkScore(Card to)
        {
			int i = to.row;
			int j = to.col;

			int score = 0;

			if (i > 0 && deck[i-1][j].Range != Data.ggd.draw)
            {
				score++;
            }

			if (i < Data.ggd.ca - 1 && deck[i+1][j].Range != Data.ggd.draw)
			{
				score++;
			}

			if (j < Data.ggd.basecard -1  && deck[i][j+1].Range != Data.ggd.draw)
			{
				score++;
			}

			if (j > 0 && deck[i][j - 1].Range != Data.ggd.draw)
			{
				score++;
			}

			return score;
		}


		void tableau_cHandler(object sender, DeckArgs e)
		{
            if (Data.stop == 1) return;

            switch (e.Action)
			{
				case CardAction.None: Deselect(); break;
				case CardAction.Tap:
					{
						if (e.Card.Range == Data.ggd.draw || e.Card.EmptySuit)
						{
							var ss = SelectedTarget();
							if (ss != null && CanDrop(ss[0], e.Card))
							{
								makeundo();
								int score = ChkScore(e.Card);

								Score(10*score);

								if (Card.SAnimation)
								{
									Card x = ss[0];

									T_sr = x;
									T_cd = e.Card;
									T_td = ss;

									if (e.Card.EmptySuit)
									{
										e.Card.EmptySuit = false;

										if(Data.User1 == e.Card.row && Data.User2 == e.Card.col)
                                        {
											Data.User1 = -1;
											Data.User2 = -1;
                                        }

										if (Data.User3 == e.Card.row && Data.User4 == e.Card.col)
										{
											Data.User3 = -1;
											Data.User4 = -1;
										}

									}

									e.Card.set(x.Suit, x.Range);
									ss.Remove(x, false);

									x.Back = false;
									x.Hidden = true;
									e.Card.Hidden = true;

									dm(BoardState.DealGolf);
								}
								else
								{
									Card x = ss[0];

									if (e.Card.EmptySuit)
									{
										e.Card.EmptySuit = false;

										if (Data.User1 == e.Card.row && Data.User2 == e.Card.col)
										{
											Data.User1 = -1;
											Data.User2 = -1;
										}

										if (Data.User3 == e.Card.row && Data.User4 == e.Card.col)
										{
											Data.User3 = -1;
											Data.User4 = -1;
										}

									}

									e.Card.set(x.Suit, x.Range);
									ss.Remove(x, false);

									chk();
								}
							}
						}

					}
					break;

			}

		}

		public override bool IsTarget(Card c, Card d)
        {
			return CanDrop(c, d);
        }

		public override bool IsTarget(Card c, Cards d)
        {
			return false;
        }

		void target_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1) return;

			switch (e.Action)
			{
				case CardAction.None: Deselect(); break;
				case CardAction.Drop:
					{
						Card crt = e.obj2 as Card;

						if (crt != null)
						{
							
							Deck tmp = sender as Deck;

							makeundo();
							int score = ChkScore(crt);
							Score(10 * score);

							if (crt.EmptySuit)
							{
								crt.EmptySuit = false;

								if (Data.User1 == crt.row && Data.User2 == crt.col)
								{
									Data.User1 = -1;
									Data.User2 = -1;
								}

								if (Data.User3 == crt.row && Data.User4 == crt.col)
								{
									Data.User3 = -1;
									Data.User4 = -1;
								}

							}

							crt.set(e.Card.Suit, e.Card.Range);
							tmp.Remove(e.Card, false);

						}
					}
					Deselect(); break;

				case CardAction.DTap: Deselect(); break;

				case CardAction.Tap: if (e.Card.IsSelected) e.Card.Deselect(); else
					{
						Deselect(); e.Card.Select();
					} break;

			}
			chk();
		}

		bool chkempty()
		{
			for (int t = 0; t < Data.ggd.ct; t++)
			{
				if (target[t].Count > 0) return false;
			}

			return true;
		}

		void chk()
		{
			if (chkempty() && coloda.Count > 0)
			{
				coloda_PointerPressed(null);
			}
			else if (chkend())
			{
				Data.stop = 0;

				undo.Clear();

				dm(BoardState.Win);
			}
		}
		//--------------------------------------
		int panelWidth = 0;
		int panelHeight = 0;

		void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;

			if (deck != null)
			{
				resize();
			}
		}

		int dy = 0;

		void resize()
		{
			int panelW = panelWidth;
			int panelH = panelHeight;

			if (panelW == 0 || panelH == 0 || !allow) return;

			int maxcardinrow = Data.ggd.ca + 1; 
			int numcolumns = Data.ggd.basecard;  
			
			int w = panelW / numcolumns;

			double w1 = 0.8 * (double)w;

			int cw1 = (int)w1;

			int ch = Card.shfromw(cw1);

			for (; (ch * (maxcardinrow+1)) >= panelH; ch--)
			{
			}

			cw1 = Card.swfromh(ch);
			
			Cards._cw = cw1;
			Cards._ch = ch;

			
			ChkCardSize();

			//-------------------------------

			int minwh = ch;

			dy = panelH - minwh;

			if ((dy - (ch * maxcardinrow)) / 2 > 0)
			{
				br._Height = (dy - (ch * maxcardinrow)) / 2;
			}
			else
			{
				br._Height = 1;
			}

				panel.SetWH(panelWidth, panelHeight);
				main.SetWH(panelW, dy - 1 >= 0 ? dy - 1 : 0);
				main2.SetWH(panelW, minwh);

				for (int t = 0; t < Data.ggd.ca; t++)
				{
					deck[t].Size(w * numcolumns, ch);
				}

				for (int t = 0; t < target.Length; t++)
				{
					target[t].Size(cw1, ch, cw1 + 1);
				}

				coloda.Size(cw1, ch,0);//coloda

		}
	}




} 
