using System;
using System.Linq;
using System.IO;
using mUtils;

namespace fenmevan
{
	public class MazeKingBoard : CGameEngine
	{
		DeckMaze deck;
		char separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator[0];

		#region +Layout

		
		public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Update()
		{
			this.deck.Update();
		}
		#endregion
		Card mcurrent;
		Card mtarget;
		int mainHeight = 0;
		int mainWidth = 0;

		#region +Score
		public override bool ForMove(Card c)
		{
			if (Data.time == 0)
				StartTimer();
			return false;
		}

		public override void TimerProc()
		{
			Data.time++;

			dm(BoardState.InfoUpdateSpecial, Data.User1.ToString());
		}

		private void Score(int s)
		{
			Data.s4et = s;
			infoupdate();
		}

		private void Score1(int s)
		{
			dm(BoardState.InfoUpdateSpecial, s.ToString());
		}
		#endregion

		public override void newgame(bool regenerate = false)
		{
			int chk = 0;

			Data.state = 0;
			Data.time = 0;
			undo.Clear();


            StopTimer();

			Data.User1 = 0;
			Data.s4et = 0;

			mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

			Cards list = new Cards();

			while (true)
			{
				deck.clear();
				list.Clear();

				CColGen pc = new CColGen();
				pc.Decs = Data.ggd.numdeck + 1;
				pc.suits = Data.ggd.suits;
				pc.Generate(regenerate);

				while (pc.Count > 0)
				{
					list.Add(pc.Get());
				}

				for (int i = 0; i < 11; i++)
				{
					list.Add(new Card(0, Card.EmptyRange));

				}
				list.Shuffle(pc.r);

				while (list.Count > 0)
				{
					var c = list[0];
					list.RemoveAt(0);
					deck.Add(c);
				}

				chk++;
				if (chkend(true) != -1 || chk >= 3)
				{
					break;
				}
				regenerate = false;
			}

			infoupdate();
			resize();

			dm(BoardState.UnProgress);
		}

        
		#region +Bin

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state == 0)
			{
				Data.ToStream(stream);
				
				deck.SaveToStream(new byte[] { 0xD3, 0xD3, 0xD3, 1 }, stream);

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


			if (Data.FromBytes(array))
			{
				
				if (!isundo)
					undo.Load();

				dm(BoardState.Undo);
				
				
				this.deck.clear();

				this.deck.FromBytes(new byte[] { 0xD3, 0xD3, 0xD3, 1 }, array);

				infoupdate();
				resize();
				

				this.StartTimer();

				Data.stop = 0;

				return true;
			}

			return false;
		}

        #endregion
        

		public MazeKingBoard(Android.Widget.RelativeLayout cnv)
			: base(cnv)
		{
			
			
            this.deck = new DeckMaze();
			this.deck.Multiselect = false;
			this.deck.sort = ComparisonType.Suit;
            
            this.canva.AddView(deck.sw);
			
			this.deck.Active = true;
			this.deck.cHandler += my_cHandler;

			Stat.Load();
		}
		

        public override void Dispose()
		{
			
		}

		#region +Check restion
        private bool CanPutTo(Card target, Card card)
		{
			if (target.Range == Card.EmptyRange)
			{
				
				Card prev = null;
                Card next = null;
				if (target.posY > 0)
				{
					
					prev = deck[target.posY - 1];
				}
				else 
				{
					prev = new Card(0, Card.EmptyRange);
				}

				if (target.posY < deck.Count - 1)
				{

					next = deck[target.posY + 1];
				}
				else
				{
					next = new Card(0, Card.EmptyRange);
				}

                if ((card.Range == Card.RangeK) && (next.Range == Card.RangeA))
                {
                    return true;
                }  
				else if ((card.Range == Card.RangeA) && (prev.Range == Card.RangeK))
                {
                    return true;
                }
				else if ((card.Suit == prev.Suit) && (Data.RangeNext(prev, card, -1, true)))
                {
                    return true;
                }
				else if ((card.Suit == next.Suit) && (Data.RangeNext(card, next, -1, true)))
				{
					return true;
				}
				else if ((prev.Range == Card.EmptyRange) && (next.Range == Card.EmptyRange))
				{
					return true;
				}
			}

            
			return false;
		}
		static bool chkcards(Card c1, Card c2)
        {
            if (c1.Range == Card.EmptyRange)
                return false;

            if (c2.Range == Card.EmptyRange)
                return false;

            if (c1.Suit != c2.Suit)
                return false;
            
            if (!Data.RangeNext(c1, c2, -1, false))
            {
				return false;
            }

            return true;
        }

		/// <returns>0 - notend,1- win,-1- lost</returns>
		private int chkend(bool first = false)
		{
			int i = 0;
            int sum = 0;
            int seq = 0;

            for (i = 0; i < this.deck.Count; i++)
            {
                if (seq == 0 && this.deck[i].Range == Card.EmptyRange)
                {
                    continue;
                }
                if (seq == 0)
                {
                    seq = 1 ;
                }
                else 
                {
                    if (i > 0)
                    {
						if (chkcards(this.deck[i - 1], this.deck[i]))
                        {
							if (seq >= 12)
							{
								seq = 0;
								sum++;
							}
							else 
							{
								seq += 1;
							}
                        }
                        else 
                        {
                            seq = 0;
                        }
                    }
                }
            }

			if (sum != 4)
			{
				return 0;
			}
			return 1;
		}
		private void lost()
		{
			dm(BoardState.None, mUtils.Res.ByName("YOULOST"));
		}
		private int score()
		{
			int score = 0;
			int numberOfDigits = 5;

			if (Data.User1 > 0)
			{
				var percent = ((double)1 / Data.User1).ToString();
				string scoreString = "";
				int index = percent.IndexOf(separator);

				if (index > 0)
				{
					scoreString = percent.Substring(index + 1);

					if (scoreString.Length < numberOfDigits)
					{
						scoreString = scoreString.PadRight(numberOfDigits, '0');
					}
					else if (scoreString.Length > numberOfDigits)
					{
						scoreString = scoreString.Substring(0, numberOfDigits);
				
					}
                    score = System.Convert.ToInt32(scoreString);
				}
			}
			

			return score;
		}
		private void win()
		{
			Score(score());
			
			Data.stop = 0;
			undo.Clear();
			
			dm(BoardState.Win);
		}
		#endregion

		#region +Other
		public override void DealNext()
		{
			
		}

		private void chk()
		{
			switch (chkend())
			{
				case 1:
					win();
					break;
				case -1:
					lost();
					break;
				case 0:
					Score1(Data.User1);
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
			MemoryStream undostream = new MemoryStream();
			SaveStateToStream(undostream, true);
			undo.Add(new UndoItem(undostream));
			dm(BoardState.Undo);

		}

		#endregion
		private void my_cHandler(object sender, DeckArgs e)
		{
			
			
			if (Data.state != 0)
			{
				return;
			}
			if (Data.time == 0)
            {
                StartTimer();
            }
            
			switch (e.Action)
			{
				case CardAction.Tap:

					Card fc = deck.FirstSelected();

                    if (fc == null)
					{
                        if (e.Card.Range != Card.EmptyRange)
                            deck.Select(e.Card);
					}
                    else
                    {
						if (fc.Equals(e.Card))
						{
							deck.DeselectAll();
						}
                        else 
						{
							if (CanPutTo(e.Card, fc))
							{
								deck.DeselectAll();
								fc.active = false;

								mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
								makeundo();
								mcurrent = fc;
								mtarget = e.Card;

								
								_fakecard = new Card(mcurrent);
								mcurrent.set(mtarget.Suit, mtarget.Range);
								fakecardmove(mcurrent.getRelativeLeft(canva), mcurrent.getRelativeTop(canva),
											 mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva),
											 250L,
											 null);



								Data.state = 10;
								Data.stop = 1;
								Data.User1++;
								Card._Handler.PostDelayed(delegate
								{
									mtarget.set(_fakecard.Suit, _fakecard.Range);
									mtarget.active = true;
									mcurrent.active = true;
									fakecardremove();

									Data.state = 0;
									Data.stop = 0;

									chk();
								},
								350L);
								return;
							}
                            else 
                            {
								if (e.Card.Range != Card.EmptyRange)
									deck.Select(e.Card);
                            }
                        }
                    }

					break;
				
			}
			switch (chkend())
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
			this.mainHeight = h;
			this.mainWidth = w;

			this.resize();
		}
        private void resize()
		{
			
			if (mainWidth > 0)
			{
				int mh = mainHeight - 4;
				if (mainWidth >= mainHeight)
				{
					this.deck.Rows = 7;
					this.deck.Cols = 9;
				}
				else 
				{
					this.deck.Rows = 9;
					this.deck.Cols = 7;
				}
				this.deck.Size(mainWidth, mh);

				if (ChkCardSize())
                {
	                Update();
				}
			}
        }
	}
}
