using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	public class MTBoard : CGameEngine
	{		
		private int NumRows = 4;
		private RowLayout main;
		private DeckMT[] desk;

		//====
		private Card mcurrent;
		private Card mtarget;
		private int tmpsuit;
		private int tmprange;

		private int Width, Height;

		private int scores = -2, scorer = -2;

		//==	DECK functions  =============================================================

		//== Target deck
		//	Card c - current card
		private Card Target(Card c)
		{
			if (c.Range != Card.HiddenRange)
				for (int i = 0; i < NumRows; i++)
					for (int j = 0; j < desk[i].Count; j++)
						if (desk[i][j].Range == Card.HiddenRange)
						{
							if (Data.ggd.anytoempty == 2)
							{
								if (j == 0)
								{
									if (c.Range == Data.NextRange(Data.ggd.draw, 1, 1))
										return desk[i][j];
								}
								else if ((c.Range == Data.NextRange(desk[i][j - 1].Range, 1, 1)) && (c.Suit == desk[i][j - 1].Suit) && (desk[i][j - 1].Range != Card.HiddenRange))
									return desk[i][j];
							}
							else if (Data.ggd.anytoempty == 1)
							{
								if (j == 0)
									return desk[i][j];
								else if ((c.Range == Data.NextRange(desk[i][j - 1].Range, 1, 3)) && (c.Suit == desk[i][j - 1].Suit) && (desk[i][j - 1].Range != Card.HiddenRange))
									return desk[i][j];
							}
							else
							{
								if (j == 0)
								{
									if (c.Range == Data.ggd.draw + 1)
										return desk[i][j];
								}
								else
								{
									if ((c.Range == desk[i][j - 1].Range + 1) && (c.Suit == desk[i][j - 1].Suit) && (desk[i][j - 1].Range != Card.HiddenRange))
										return desk[i][j];
									else if ((j < desk[i].Count - 1) && (Data.ggd.xaoc == 1) && (c.Range == desk[i][j + 1].Range - 1) && (c.Suit == desk[i][j + 1].Suit))
										return desk[i][j];
								}
							}
						}

			return null;
		}

		// Check new moves
		private bool NoMoves()
		{
			for (int j = 0; j < NumRows; j++)
				for (int i = 0; i < desk[j].Count; i++)
					if ((desk[j][i].Range != Card.HiddenRange) && (Target(desk[j][i]) != null))
						return false;
			return true;
		}

		//==
		private void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop > 0)
				return;
			if (Data.state != 0)
				return;
			if (Data.time == 0)
				StartTimer();
			switch (e.Action)
			{
				case CardAction.Tap:
					if ((Data.ggd.TdF > 0) && (e.Card.Range == Data.ggd.TdF) && NoMoves())
						e.Card.Range = Data.ggd.draw;
					else
					{
						Card target = Target(e.Card);
						if (target != null)
						{
							e.Card.active = false;
							mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
							makeundo();

							Data.state = 10;
							Data.stop = 1;
							mcurrent = e.Card;
							mtarget = target;
							tmpsuit = mcurrent.Suit;
							tmprange = mcurrent.Range;
							_fakecard = new Card(mcurrent);
							mcurrent.set(mtarget.Suit, mtarget.Range);
							Data.stop = 1;
							//==
							fakecardmove(mcurrent.getRelativeLeft(canva), mcurrent.getRelativeTop(canva), mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva), 200, null);
							Card._Handler.PostDelayed(() =>
							{
								fakecardremove();
								if ((scores != tmpsuit) || (scorer != tmprange))
								{
									scores = tmpsuit;
									scorer = tmprange;
									Score(100);
								}
								mtarget.set(tmpsuit, tmprange);
								mtarget.active = true;
								Deselect();
								Data.state = 0;
								Data.stop = 0;
							}, 350);
						}
					}
					break;
				default:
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

		public override void autofinishStart()
		{
		}

		public override void Dispose()
		{
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		// --ACTIONS----------------------------------
		// Size setting
		public void size(double w, double h)
		{
			Width = (int)w;
			Height = (int)h;
			resize();
		}

		private void resize()
		{
			if (Width != 0)
			{
				int row = Data.ggd.ca;
				int w = Width;
				int h = Height;
				int cw = (int)(w / row - 1);
				int ch = Card.shfromw(cw);
				int dx = 0, dy = 0;
				for (int n = 0; n < 2; n++)
				{
					if (h < w)
					{
						while ((ch + 4) * NumRows >= h)
							ch--;
						cw = Card.swfromh(ch);
						while ((cw + 2) * row >= w)
							cw--;
						ch = Card.shfromw(cw);
					}
					else
					{
						while ((cw + 2) * row >= w)
							cw--;
						ch = Card.shfromw(cw);
						while ((ch + 4) * NumRows >= h)
							ch--;
						cw = Card.swfromh(ch);
					}
				}
				// ==
				// ==	vertical/horizontal set + playfield alignment
				dy = (int)((h - (ch + 4) * NumRows) / 2);
				dx = (int)((w - (cw + 2) * row) / 2);
				// ==

				Cards._cw = cw;
				Cards._ch = ch;

				// ==	new playfield proportions & position
				main.verticalSpacing = 4;
				main.SetWH(w - dx, h - dy);
				main.SetXY(dx > 0 ? dx : 0, dy > 0 ? dy : 0);

				// ==
				ChkCardSize();
				// ==
				for (int i = 0; i < NumRows; i++)
					desk[i].Size((cw + 2) * Data.ggd.ca, ch - 1);
			}
		}

		public override void TimerProc()
		{
			Data.time++;
			if ((Data.score == 1) && (Data.time % 2 == 0) && (Data.s4et - 20 >= 0))
				Score(-20);
			else
				infoupdate();
		}

		//==
		public override int SpecialThread()
		{
			if (Data.redeal2 <= 4)
				Shuffle();
			Data.show = Data.redeal2 < 4 ? Data.redeal2 - 1 : 3;
			dm(BoardState.SpecialButton);
			return 1;
		}

		public override void SpecialButton()
		{
			dm(BoardState.SpecialThread);
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;
			Data.spbuttoni = new string[] { "3", "2", "1", "<" };
			Data.spbuttont = new string[] { Res.ByName("SHUFFLE"), Res.ByName("SHUFFLE"), Res.ByName("SHUFFLE"), Res.ByName("SHUFFLE") };
			return true;
		}

		private void Score(int s)
		{
			Data.s4et += s;
			if (Data.s4et < 0)
				Data.s4et = 0;
			infoupdate();
		}

		private void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		//==
		public override void Update()
		{
			if (desk != null)
				for (int counter = 0; counter < NumRows; counter++)
					desk[counter].Update();
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;

			byte[] p;
			Data.ToStream(stream);
			for (int c = 0; c < NumRows; c++)
			{
				p = new byte[] { 0xd3, 0xd3, 0xd3, (byte)(c) };
				desk[c].SaveToStream(p, stream);
			}

			if (!isundo)
				undo.Save();

			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;

			if (Data.FromBytes(array))
			{
				Card.HiddenRange = Data.ggd.draw;

				makecolumns();
				for (int c = 0; c < NumRows; c++)
				{
					byte[] p = new byte[] { 0xd3, 0xd3, 0xd3, (byte)(c) };
					desk[c].clear(false);
					desk[c].FromBytes(p, array);
				}//for

				if (!isundo)
					undo.Load();
				dm(BoardState.Undo);
				Data.show = Data.redeal2 < 4 ? Data.redeal2 - 1 : 3;
				dm(BoardState.SpecialButton);

				StartTimer();
				resize();
				return true;
			}
			return false;
		}

		public int checkstate()
		{
			int e = 0;
			for (int counter = 0; counter < NumRows; counter++)
				e += desk[counter].checkstate();
			return e;
		}

		public override void newgame(bool regenerate = false)
		{
			int counter, counter2;
			CColGen cgen = new CColGen();

			Data.reset = 0;
			Data.bonus = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.bonus = 0;
			Data.s4et = 0;
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			Data.redeal2 = 4 - Data.ggd.redeal;
			Data.show = Data.redeal2 < 4 ? Data.redeal2 - 1 : 3;
			Card.HiddenRange = Data.ggd.draw;
			if (Data.ggd.cards != null)
				cgen.ranges = Data.ggd.cards;
			if (Data.ggd.suits != null)
				cgen.suits = Data.ggd.suits;

			if (Data.ggd.draw == 0)
				cgen.From = 0;
			else
				cgen.From = 1;
			cgen.Decs = Data.ggd.numdeck + 1;

			cgen.Generate(regenerate);

			makecolumns();
			if (Data.ggd.basecard > 0)
			{
				for (counter = 0; counter < NumRows; counter++)
					desk[counter].Add(cgen.GetRange(Data.ggd.basecard));
			}

			while (cgen.Count > 0)
				for (counter2 = 0; counter2 < NumRows; counter2++)
					desk[counter2].Add(cgen.Get());
			Data.User2 = cgen.r.Next(0, Int32.MaxValue - 10);
			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		private void Deselect()
		{
			for (int c = 0; c < NumRows; c++)
				desk[c].Deselect();
		}

		private void makecolumns()
		{
			int counter = 0;
			NumRows = (Data.ggd.numdeck + 1) * Data.ggd.NumSuits;
			main.RemoveAllViews();
			if (desk != null)
				for (counter = 0; counter < desk.Count(); counter++)
					if (desk[counter] != null)
					{
						desk[counter].cHandler -= my_cHandler;
						desk[counter].clear(true);
					}//if
			//==
			desk = new DeckMT[NumRows];
			for (counter = 0; counter < NumRows; counter++)
			{
				desk[counter] = new DeckMT();
				desk[counter].Active = true;
				main.AddView(desk[counter].sp);
				desk[counter].cHandler += my_cHandler;
			}//for
		}

		// Collect misplaced cards and deal them again
		public void Shuffle()
		{
			int counter, counter2;
			Cards pool = new Cards();
			Data.bonus = 0;
			if (Data.redeal2 < 4)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			for (counter = 0; counter < NumRows; counter++)
			{
				Card d;
				bool broken = false;
				if (desk[counter].Count > 0)
				{
					int suit = desk[counter][0].Suit;
					if (Data.ggd.anytoempty == 2)
					{
						if (desk[counter][0].Range != Data.NextRange(Data.ggd.draw, 1, 1))
						{
							d = new Card(desk[counter][0].Suit, desk[counter][0].Range);
							pool.Add(d);
							broken = true;
							desk[counter][0].set(0, Card.HiddenRange);
						}
						for (counter2 = 1; counter2 < desk[counter].Count; counter2++)
						{
							if ((desk[counter][counter2].Range == Card.HiddenRange) || (desk[counter][counter2].Suit != suit) || (desk[counter][counter2].Range != Data.NextRange(desk[counter][counter2 - 1].Range, 1, 1)))
								broken = true;
							if (broken)
							{
								d = new Card(desk[counter][counter2].Suit, desk[counter][counter2].Range);
								pool.Add(d);
								desk[counter][counter2].set(0, Card.HiddenRange);
							}
						}
					}
					else if (Data.ggd.anytoempty == 1)
					{
						for (counter2 = 0; counter2 < desk[counter].Count - 1; counter2++)
						{
							if ((desk[counter][counter2 + 1].Suit != suit) || (desk[counter][counter2 + 1].Range != Data.NextRange(desk[counter][counter2].Range, 1, 3)))
								broken = true;
							if (broken)
							{
								d = new Card(desk[counter][counter2 + 1].Suit, desk[counter][counter2 + 1].Range);
								pool.Add(d);
								desk[counter][counter2 + 1].set(0, Card.HiddenRange);
							}
						}
					}
					else
					{
						if (desk[counter][0].Range != Card.HiddenRange + 1)
						{
							d = new Card(desk[counter][0].Suit, desk[counter][0].Range);
							pool.Add(d);
							broken = true;
							desk[counter][0].set(0, Card.HiddenRange);
						}
						for (counter2 = 1; counter2 < desk[counter].Count; counter2++)
						{
							if ((desk[counter][counter2].Suit != suit) || (desk[counter][counter2].Range != counter2 + Card.HiddenRange + 1))
								broken = true;
							if (broken)
							{
								d = new Card(desk[counter][counter2].Suit, desk[counter][counter2].Range);
								pool.Add(d);
								desk[counter][counter2].set(0, Card.HiddenRange);
							}
						}
					}
					for (counter2 = desk[counter].Count - 1; counter2 >= 0; counter2--)
						if (desk[counter][counter2].Range == Card.HiddenRange)
							desk[counter].Remove(desk[counter][counter2], false);
				}
			}

			if (Data.redeal2 < 4)
			{
				counter = 0;
				if (pool.Count > 0)
				{
					int range = pool[0].Range;
					int suit = pool[0].Suit;
					pool[0].set(pool[pool.Count - 1].Suit, pool[pool.Count - 1].Range);
					pool[pool.Count - 1].set(suit, range);
				}
				Random rnd = new Random(Data.User2 + Data.redeal2);
				while (pool.Count > 0)
				{
					Card next = pool[rnd.Next(0, pool.Count - 1)];
					pool.Remove(next);
					desk[counter].Add(next);
					if (desk[counter].Count >= Data.ggd.ca)
						counter++;
				}
			}
			else if (Data.redeal2 == 4)
			{
				for (counter = 0; counter < NumRows; counter++)
					while (desk[counter].Count < Data.ggd.ca)
						desk[counter].Add(new Card(0, Card.HiddenRange));
			}

			bool won = false;
			if (Data.redeal2 < 5)
			{
				int state = checkstate();
				if (state == (Data.ggd.ca - 1) * NumRows)
				{
					StopTimer();
					Data.redeal2 = 5;
					dm(BoardState.Win);
					won = true;
				}
				else if ((state < (Data.ggd.ca - 1) * NumRows) && (Data.redeal2 > 3))
				{
					StopTimer();
					dm(BoardState.None, Res.ByName("YOULOST"));
					Data.redeal2 = 5;
				}
			}
			if (!won)
			{
				Data.s4et /= 2;
				Score(0);
			}
			Data.redeal2++;
		}

		public MTBoard(RelativeLayout cnv) : base(cnv)
		{
			main = new RowLayout(Card._Activity);
			canva.AddView(main);
			Stat.Load();
		}
	}//MTBoard
}
