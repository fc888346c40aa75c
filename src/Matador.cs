using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using mUtils;

namespace fenmevan
{
	public class Matador : CGameEngine
	{
		public RowLayout main;

		DominoDeck2[] deck;
		bool allow = false;
		int dy = 64;

		int panelWidth = 0;
		int panelHeight = 0;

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
			if ((Data.time % 10 == 0) && ((Data.s4et - 2) >= 0))
			{
				Data.s4et -= 2;
			}
			infoupdate();
		}

		private void Score(int s)
		{
			Data.s4et += s;
			if (Data.s4et < 0)
				Data.s4et = 0;
			infoupdate();
		}

		#region +cards

		private void makecolumns()
		{
			this.main.RemoveAllViews();

			if (deck != null)
			{
				for (int i = 0; i < deck.Count(); i++)
				{
					if (deck[i] != null)
					{
						deck[i].cHandler -= tableau_cHandler;
						deck[i].clear();
					}
				}
			}

			this.deck = new DominoDeck2[Data.ggd.ca];

			for (int i = 0; i < Data.ggd.ca; i++)
			{
				deck[i] = new DominoDeck2();
				deck[i].Multiselect = true;
				deck[i].sort = DominoComparisonType.Suit;
				deck[i].Active = true;
				deck[i].BackActive = true;
				deck[i].DropZone = true;
				if (Data.ggd.PyramidSpace != null)
				{
					deck[i].NoBuild = Data.ggd.PyramidSpace[i];
				}
				else
				{
					deck[i].NoBuild = 0;
				}

				this.main.AddView(deck[i].sw);
				deck[i].Disabled = (Data.ggd.all[i] == 0 ? true : false);
				deck[i].Storage = Data.ggd.all[i];
				deck[i].cHandler += tableau_cHandler;
			}
			this.allow = true;
			this.resize();
		}

		public override void newgame(bool regenerate = false)
		{
            Data.state = 0;

			Data.s4et = 0;
			Data.reset = 0;
			Data.bonus = 0;

			this.allow = false;

			Data.time = 0;
			Data.stop = 0;
			
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);

			StopTimer();

            if (!regenerate)
				mSound.PlayEffect("/DSound/Shuffle.mp3");
			
			Data.setggd();
			
			makecolumns();

			DColGen dx = new DColGen();
			dx.Decs = Data.ggd.numdeck + 1;

			dx.Back = (Data.ggd.allopen == 1 ? false : true);

            dx.Generate(regenerate);

			deal(dx);

			Data.redeal2 = Data.ggd.redeal;

			resize();

			infoupdate();

			dm(BoardState.UnProgress);
		}
		
		private void deal(DColGen c)
		{
			Domino card = null;

			int cards = 1;
			int n = 0;
			int i = 0;
			int[] deal = Data.ggd.deal.Clone() as int[];
			while (cards > 0)
			{
				cards = 0;

				for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
				{
					int cols_count = deck[i].Count;
					if (deal[i] > cols_count)
					{
						
						card = c.Get();
						if (Data.ggd.allopen > 0)
                        {
                            card.Back = false;
                        }
                        else 
						{
							if (Data.ggd.open[i] >= 0)
							{
								int nopen = Data.ggd.deal[i] - Data.ggd.open[i];
								card.Back = (cols_count < nopen ? true : false);
							}
							else if (Data.ggd.open[i] == -1)
							{
								card.Back = (((cols_count % 2) == 0) ? false : true);
							}
							else if (Data.ggd.open[i] == -2)
							{
								card.Back = (((cols_count % 2) == 0) ? true : false);
							}
						}

						deck[i].Add(card);

						cards++;
					}
				}
			}

			if (Data.ggd.allcards == 1)
			{
				while (c.Count > 0)
				{
					for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
					{
						if (Data.ggd.all[i] > 0 && Data.ggd.deal[i] > 0)
						{
							
							card = c.Get();
							card.Back = false;
							deck[i].Add(card);
						}
					}
				}
			}

			for (i = 0; i < Data.ggd.ca; i++)
			{

				for (n = 1; n < deck[i].Count; n++)
				{
					if ((deck[i][n-1].TOP == 0) && (deck[i][n].BOTTOM == 0))
					{
						var temp = deck[i][n].TOP;
						deck[i][n].TOP = deck[i][n].BOTTOM;
						deck[i][n].BOTTOM = temp;
					}
				}
			}

		}

		private static DominoDeck2 DeckFromCard(Domino c)
		{
			if (c.pd != null && c.pd is DominoDeck2)
				return c.pd as DominoDeck2;
			else
				return null;
		}

		private Domino Selected()
		{
			Domino c = null;

			for (var i = 0; i < Data.ggd.ca; i++)
			{
				if ((c = deck[i].FirstSelected()) != null)
				{
					return c;
				}
			}
			return c;
		}

        #endregion


        #region +Chk Region

        private bool IsDecksEmpty()
		{

			for (int i = 0; i < Data.ggd.ca; i++)
			{
				if (deck[i].Count > 0)
				{
					return false;
				}
			}

			return true;
		}

        #endregion

        public override void DealNext()
		{
           
        }

        public override void DealGolf()
		{
          
        }

        public override void autofinishStart()
        {
			
		}

		private bool chkend()
		{
			return IsDecksEmpty();
		}
        
		private static int CardState(Domino c)
		{
			DominoDeck2 pd = DeckFromCard(c);

			if (pd == null)
				return 0;
			else
			{
				if ((c.posY + 1 == pd.Count) && (c.posY == 0))
				{
					return 3;
				}
				else if (c.posY == 0)
				{
					return 1;
				}
				else if (c.posY + 1 == pd.Count)
				{
					return 2;
				}
			}

			return 0;
		}

		public override bool ForMove(Domino c)
		{
			return false;
		}
       
        private void Deselect()
		{
			for (var i = 0; i < Data.ggd.ca; i++)
			{
				deck[i].DeselectAll();
			}
		}
        #region +BIN

        public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state == 0)
			{
				Data.ToStream(stream);

				int i = 0;
				byte[] b = null;

				for (i = 0; i < Data.ggd.ca && i < deck.Length; i++)
				{
					b = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
					deck[i].SaveToStream(b, stream);
				}
				b = new byte[] { 0xDC, 0xD3, 0xD3, 0xDC };
		
				if (!isundo)
				{
					undo.Save();
				}

				return true;
			}

			return false;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
			{
				return false;
			}

			this.allow = false;

		
			if (Data.FromBytes(array))
			{

				if (!isundo)
	            {
	                undo.Load();
	            }

				dm(BoardState.Undo);

				

				dm(BoardState.SpecialButton);

				this.makecolumns();

				int i = 0;
				byte[] b = null;
				for (i = 0; i < Data.ggd.ca; i++)
				{
					b = new byte[] { 0xD3, 0xD3, 0xD3, (byte)i };
					deck[i].clear(false);
					deck[i].FromBytes(b, array);
				}
				b = new byte[] { 0xDC, 0xD3, 0xD3, 0xDC };
				
				infoupdate();
				StartTimer();



				this.resize();


				Data.stop = 0;

				return true;
			}

			return false;
		}

		#endregion
		public Matador(Android.Widget.RelativeLayout cnv)
			: base(cnv)
		{
			main = new RowLayout(Card._Activity);
			main.verticalSpacing = 0;
			main.horizontalSpacing = 0;
			this.canva.AddView(main);

			Stat.Load();
		}
		private void desk_PointerPressed(object sender)
		{


			if (Data.stop == 1)
			{
				return;
			}

			chk();
		}


		private void makeundo()
		{
			MemoryStream undostream = new MemoryStream();
			SaveStateToStream(undostream, true);
			undo.Add(new UndoItem(undostream));
			dm(BoardState.Undo);

		}

		private static List<int> CSum(Domino one, Domino two)
		{
			var cstate1 = CardState(one);
			var cstate2 = CardState(two);

			List<int> a = new List<int>();

			if ((cstate1 > 0) && (cstate2 > 0))
			{
				
                if ((cstate1 == 1) && (cstate2 == 1))
				{
					a.Add(one.TOP + two.TOP);
				}
				else if ((cstate1 == 2) && (cstate2 == 2))
				{
					a.Add(one.BOTTOM + two.BOTTOM);
				}
				else if ((cstate1 == 1) && (cstate2 == 2))
                {
                    a.Add(one.TOP + two.BOTTOM);
				}
				else if ((cstate1 == 2) && (cstate2 == 1))
				{
					a.Add(one.BOTTOM + two.TOP);
				}
				else if ((cstate1 == 1) && (cstate2 == 3))
				{
					a.Add(one.TOP + two.TOP);
					a.Add(one.TOP + two.BOTTOM);
				}
				else if ((cstate1 == 2) && (cstate2 == 3))
				{
					a.Add(one.BOTTOM + two.TOP);
					a.Add(one.BOTTOM + two.BOTTOM);
				}
				else if ((cstate1 == 3) && (cstate2 == 1))
				{
					a.Add(one.TOP + two.TOP);
					a.Add(one.BOTTOM + two.TOP);
				}
				else if ((cstate1 == 3) && (cstate2 == 2))
				{
					a.Add(one.TOP + two.BOTTOM);
					a.Add(one.BOTTOM + two.BOTTOM);
				}
				else if ((cstate1 == 3) && (cstate2 == 3))
				{
					a.Add(one.TOP + two.TOP);
					a.Add(one.BOTTOM + two.BOTTOM);
					a.Add(one.TOP + two.BOTTOM);
					a.Add(one.BOTTOM + two.TOP);
				}

			}

			return a;
		}

		private void tableau_cHandler(object sender, DominosArgs e) {



            if (Data.stop == 1)
			{
				return;
			}

			switch (e.Action)
			{
				case DominoAction.DTap:
					Deselect();
					break;
				case DominoAction.None:
					desk_PointerPressed(sender);
					break;
				case DominoAction.Tap:
					var c2 = Selected();
					if ((c2 != null) && !e.Card.Equals(c2))
					{
						DominoDeck2 d1 = e.Card.pd as DominoDeck2;
						DominoDeck2 d2 = c2.pd as DominoDeck2;

						var dominosum = CSum(e.Card, c2);
						if ((dominosum.Count > 0) && dominosum.Contains(7))
						{
							mSound.PlayEffect("/DSound/removepair.mp3");
							makeundo();
							d2.Remove(c2);
							d1.Remove(e.Card);
							Score(20);
						}
					}
					else 
					{
						if (e.Card.IsSelected)
						{
							Deselect();
						}
						else
						{
							var cst = CardState(e.Card);
							if (cst == 0)
							{
								Deselect();
							}
							else
							{
								if (e.Card.TOP == e.Card.BOTTOM)
								{
									mSound.PlayEffect("/DSound/removepair.mp3");
									var pd = e.Card.pd as DominoDeck2;
									Deselect();
									makeundo();
									pd.Remove(e.Card);

									Score(10);
								}
								else if ((e.Card.TOP + e.Card.BOTTOM == 7) && (cst == 3))
								{
									mSound.PlayEffect("/DSound/removepair.mp3");
									var pd = e.Card.pd as DominoDeck2;
									Deselect();
									makeundo();
									pd.Remove(e.Card);

									Score(10);
								}
								else
								{
									e.Card.Select();
                                }
							}
						}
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

        private void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;

			if (deck != null)
			{
				resize();
			}
		}
		public void resize()
		{
			int w = panelWidth;
			int h = panelHeight;

			if (w == 0 || h == 0 || !allow)
			{

				return;
			}

			if (Data.ggd.ca == 0)
			{
				return;
			}
			
			

			int wx = w / Data.ggd.ca;	//Column width

			Dominos._cw = (int)(wx * 0.9);


			while (Dominos._cw > Data.MaxCardWidthW)
			{
				Dominos._cw--;
			}

			Dominos._ch =  Domino.hw(Dominos._cw);

			while (Dominos._ch* 1.05 * 7 > h)
			{
				Dominos._ch--;

			}

			Dominos._cw = Domino.wh(Dominos._ch);

			int fullw = w;

			int top = 0;
			dy = (h - top);

			main.SetWH(fullw, (dy - 1 >= 0 ? dy - 1 : 0));

			int i = 0;
			for (i = 0; i < Data.ggd.ca; i++)
			{
				deck[i].Size(wx, dy);
			}

		}
		public override bool IsTarget(Domino c, Domino d)
		{
			return false;
		}
		public override bool IsTarget(Domino c, Dominos d)
		{
			return false;
		}
		public override void Update()
		{
			this.resize();
		}
	}

}
