using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;

using AAA = System.Threading.Tasks.Task;

using mUtils;
using Android.Telecom;

namespace fenmevan
{
	public class KCBoard:CGameEngine
	{
		  public LinearLayout panel  = null; 
	 public GridLayout main  = null; 
	 public RowLayout main2  = null; 
	 double dy;
	 int Width;
	 int Height;

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Dispose()
		{

		}


		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1)
			{
				if (Data.time % 10 == 0 && Data.s4et - 2 >= 0)
					Data.s4et -= 2;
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
				if (s > 10) Data.s4et += 10;
				infoupdate();
				return;
			}
		}
		  DeckUniversal[,] deck = null; 
	 DeckUniversal coloda = null; 
	   List<DeckUniversal> _ld = new List<DeckUniversal>(); 
	   List<Card> _lc = new List<Card>(); 
	 bool allow = false; 
			
		public override void Update()
		{
			if (deck != null)
			{
				for (int r = 0; r < deck.GetLength(0); r++)
					for (int c = 0; c < deck.GetLength(1); c++)
					{
						deck[r, c].Update();
					}
			}
			if (coloda != null) coloda.Update();
		}
		public KCBoard(RelativeLayout cnv) : base(cnv)
		{	panel = new LinearLayout(Card._Activity); 
	 main = new GridLayout(Card._Activity); 
	 main2 = new RowLayout(Card._Activity); 
			Card.DisableMode = 1;
			canva.AddView(panel);
			panel.Orientation = Android.Widget.Orientation.Vertical;
			Stat.Load();
		}

		void SetRowCol(GridLayout grid, View view, int row, int col)
		{
			if (view.Parent == grid) grid.RemoveView(view);
			grid.AddView(view, new GridLayout.LayoutParams(GridLayout.InvokeSpec(row), GridLayout.InvokeSpec(col)));
		}

		void makecolumns()
		{
			main.RemoveAllViews();
			main2.RemoveAllViews();
			main.RowCount = Data.ggd.ca;
			main.ColumnCount = Data.ggd.basecard;

			if (deck != null)
			{
				for (int r = 0; r < deck.GetLength(0); r++)
					for (int c = 0; c < deck.GetLength(1); c++)
					{
						deck[r, c].cHandler -= tableau_cHandler;
						deck[r, c].clear(true);
					}
			}
			if (coloda != null) coloda.clear(true);
			deck = new DeckUniversal[Data.ggd.ca, Data.ggd.basecard];
			coloda = new DeckUniversal();
			{

				bool isrowborder = false, iscolborder = false, isbase = false, isbuild = false, isoppcol = false;
				int bench = 0;
				for (int r = 0; r < Data.ggd.ca; r++)
				{
					isrowborder = (r == 0 || r == Data.ggd.ca - 1);

					iscolborder = (r == 0 || r == Data.ggd.ca - 1);
					isoppcol = (r > 0 && r < Data.ggd.ca - 1);
					for (int c = 0; c < Data.ggd.basecard; c++)
					{
						bool b1 = (c == 0 || c == Data.ggd.basecard - 1);
						isbuild = (c > 0 && c < Data.ggd.basecard - 1);
						isbase = (c == 0 || c == Data.ggd.basecard - 1);

						deck[r, c] = new DeckUniversal();

						if (b1 && isrowborder) deck[r, c].TargetBase = Card.RangeK;
						if (isbuild && iscolborder) deck[r, c].TargetBase = Card.RangeQ;
						if (isbase && isoppcol) deck[r, c].TargetBase = Card.RangeJ;

						deck[r, c].Multiselect = false;
						deck[r, c].sort = ComparisonType.Suit;
						deck[r, c].U0 = 1;
						deck[r, c].Type = DeckType.Foundation;
						if (Data.ggd.NoBuild != null && Data.ggd.NoBuild.Contains(bench))
						{
							deck[r, c].sp.Visibility = ViewStates.Invisible;
							deck[r, c].U0 = 0;
						}
						bench++;
						SetRowCol(main, deck[r, c].sp, r, c);
						deck[r, c].Active = true;
						deck[r, c].VisibleSelection = true;

						deck[r, c].cHandler += tableau_cHandler;
					}
				}

				coloda.OneCard = true;
				coloda.Back = true;
				coloda.Multiselect = true;

				main2.AddView(coloda.sp);
			}
			allow = true;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = (int)BoardState.normal;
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
				Data.s4et = -52 + Stat.vegas;
            }
			Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);

			StopTimer();
			if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

			Data.setggd();
			makecolumns();

			if (Data.score == 2 || Data.score == 3)
				if (Data.VegasLimit == 1)
				{
					Data.ggd.redeal = Data.ggd.draw - 1;
				}


			CColGen gen = new CColGen();
			gen.suits = Data.ggd.suits;
			gen.Decs = Data.ggd.numdeck + 1;
			gen.Back = Data.ggd.allopen != 1;
			if (Data.ggd.cards != null) { gen.ranges = Data.ggd.cards; }

			gen.Generate(regenerate);
			deal(gen);
			Data.redeal2 = Data.ggd.redeal;
            coloda.State();
			PanelState();
			infoupdate();
			dm(BoardState.UnProgress);
		}


		Card Selected()
		{
			for (int r = 0; r < Data.ggd.ca; r++)
				for (int c = 0; c < Data.ggd.basecard; c++)
				{
					if (deck[r, c].Count > 0 && deck[r, c][0].IsSelected) return deck[r, c][0];
				}
			return null;
		}

		bool chkend()
		{
			int tile = 0;
			for (int x = 0; x < Data.ggd.ca; x++)
				for (int y = 0; y < Data.ggd.basecard; y++)
				{
					if (deck[x, y].Count > 0 && deck[x, y].TargetBase > 0 && deck[x, y][0].Range == deck[x, y].TargetBase) tile++;
				}
			if (tile == 12 && (Data.ggd.draw == 1 || coloda.Count == 0)) return true;
			return false;
		}

		bool IsPairExist(Card c)
		{
			for (int x = 0; x < Data.ggd.ca; x++)
				for (int y = 0; y < Data.ggd.basecard; y++)
				{
					if (deck[x, y].Count > 0)
					{
						Card c1 = deck[x, y][0];
						if (c1.Equals(c))
						{
							if (Data.IsPair(c, null)) return true;
							continue;
						}
						if (Data.IsPair(c, c1)) return true;
					}
				}
			return false;
		}


		void chkstate()
		{
			int freebase = 0;
			bool ispair = false;
			for (int x = 0; x < Data.ggd.ca; x++)
				for (int y = 0; y < Data.ggd.basecard; y++)
				{
					if (deck[x, y].U0 == 1)
						if (deck[x, y].Count > 0)
						{
							Card c = deck[x, y][0];
							if (IsPairExist(c))
							{
								ispair = true;
							}
							continue;
						}
						else
						{
							freebase++;
							continue;
						}
				}
			if (Data.User1 == 1)
			{
				if (!ispair && freebase > 0)
				{
					coloda.Back = false;
					Data.User1 = 0;
					return;
				}
			}
			else
				if (freebase == 0)
			{
				coloda.Back = true;
				Data.User1 = 1;
				return;
			}
		}
		void deal(CColGen c)
		{
			Card t = null;
			Data.User1 = -1;
			Data.User2 = -1;
			Data.User3 = -1;
			Data.User4 = -1;
			while ((t = c.Get()) != null)
			{
				t.Back = true;
				coloda.Add(t);
			}


			coloda.Back = false;
			Data.User1 = 0;
		}


		Card             T_move = null;
		DeckUniversal    T_to = null;

		public override void DealNext()
		{
			if (T_move != null)
			{
				Data.stop = 1;
				fakecardmove(coloda.sp.getRelativeLeft(canva), coloda.sp.getRelativeTop(canva),
					T_to.sp.getRelativeLeft(canva), T_to.sp.getRelativeTop(canva), 250, T_move);
				Card._Handler.PostDelayed(
					()=>{fakecardremove();
					T_to[0].Hidden = false;
					T_move = null;
					dm(BoardState.DealNext);
					},350);
				return;
			}
			chk();
			Data.stop = 0;
		}

		public override void DealGolf()
		{
			if (_lc.Count > 0)
			{
				Data.stop = 1;
				fakecardmove(_ld[0].sp.getRelativeLeft(canva), _ld[0].sp.getRelativeTop(canva),
					-Cards._cw / 2, -Cards._ch / 2, 250, _lc[0]);
				_lc.RemoveAt(0);
				_ld.RemoveAt(0);
				Card._Handler.PostDelayed(
					() => {
						fakecardremove();
						T_move = null;
						dm(BoardState.DealGolf);
					}, 350);
				return;
			}
			chk();
			Data.stop = 0;
		}


		public override void autofinishStart()
		{
		}

		public override bool ForMove(Card c)
		{
			if (Data.time == 0) StartTimer();
			return false;
		}
		void Deselect()
		{
			for (int r = 0; r < Data.ggd.ca; r++)
				for (int c = 0; c < Data.ggd.basecard; c++)
				{
					deck[r, c].Deselect();
				}

		}
		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != (int)BoardState.normal) return false;
			Data.ToStream(stream);

			for (int x = 0; x < Data.ggd.ca; x++)
				for (int y = 0; y < Data.ggd.basecard; y++)
				{
					byte[] header = new byte[]{211, 211 , (byte)(111 + x), (byte)y };
					deck[x, y].SaveToStream(header, stream);
				}

			byte[] header1 = new byte[]{213, 213, 213, 1};
			coloda.SaveToStream(header1, stream);
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			allow = false;
            if (Data.FromBytes(array))
			{
				if (!isundo) undo.Load();

				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);
				makecolumns();
			
				for (int x = 0; x < Data.ggd.ca; x++)
					for (int y = 0; y < Data.ggd.basecard; y++)
					{
						
						byte[] header = new byte[]{211, 211 , (byte)(111 + x), (byte)y };
						deck[x, y].clear(false);
						deck[x, y].FromBytes(header, array);
					}

				byte[] header1 = new byte[]{213, 213, 213, 1};
				coloda.clear(false);
				coloda.FromBytes(header1, array);
				coloda.State();
				if (Data.User1 == 1)
				{ coloda.Back = true; }
				else coloda.Back = false;

				infoupdate();
				PanelState();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;

		}

		public void PanelState()
		{
			panel.RemoveAllViews();
			panel.AddView(main2);
			panel.AddView(main);
			resize();
		}

		void tableau_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1) return;
			DeckUniversal sp = sender as DeckUniversal;
			switch (e.Action)
			{
				default:
					return;
				case CardAction.None:
					{
						if (coloda.Count > 0)
                        {
							Card c = coloda[0];
							if (Data.User1 == 0)
                            {
								if (c.Range >= Card.RangeJ && c.Range <= Card.RangeK)
                                {
									if (c.Range != sp.TargetBase)
                                    {
										chk();
										Deselect();
										return;
                                    }
									else Score(c.Range);
                                }
								if (Card.SAnimation)
								{
									coloda.Remove(c, false);
									c.Hidden = true;
									sp.Add(c);
									T_move = c;
									T_to = sp;
									dm(BoardState.DealNext);
									return;
								}
								coloda.Remove(c, false);
								sp.Add(c);

							}

                        }

						chk();
						Deselect();
						return;
					}
				case CardAction.Tap:
					if (Data.User1 == 1)
					{

						Card sel = Selected();
						if (sel != null)
						{
							if (sel.Equals(e.Card))
							{
								Deselect();

								chk();
								return;
							}
							if (Data.IsPair(sel, e.Card))
							{
								mSound.PlayEffect("/Sound/removepair.mp3");
								if (!Card.SAnimation)
								{
									(sel.pd as DeckUniversal).Remove(sel, false);
									sp.Remove(e.Card, false);
									Score(2);
									Deselect();
									
									chk();
									return;
								}
								DeckUniversal t = sel.pd as DeckUniversal;
								t.Remove(sel, false);
								sp.Remove(e.Card, false);
								Score(2);
								Deselect();

								_ld.Clear(); _lc.Clear();
								_lc.Add(sel);
								_lc.Add(e.Card);
								_ld.Add(t);
								_ld.Add(sp);

								dm(BoardState.DealGolf);
								return;
							}
							Deselect();
							if (e.Card.Range < Card.RangeJ) e.Card.Select();
							chk();
							return;
						}
						if (Data.IsPair(e.Card, null))
						{
							mSound.PlayEffect("/Sound/removepair.mp3");
							if (!Card.SAnimation)
							{
								sp.Remove(e.Card, false);
								Score(1);
								Deselect();
								
								chk();
								return;
							}
							sp.Remove(e.Card, false);
							Score(1);
							Deselect();
							
							_ld.Clear(); _lc.Clear();
							_lc.Add(e.Card);
							_ld.Add(sp);

							dm(BoardState.DealGolf);
							return;
						}
						Deselect();
						if (e.Card.Range < Card.RangeJ) e.Card.Select();
						chk();
						return;

					}
					break;
			}

		}


		void chk()
		{
			if (chkend())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
				return;
			}
			chkstate();
		}


		void size(int w, int h)
		{
			Width = w; Height = h;
			if (deck != null) resize();
		}
		void resize()
		{
			int urw = Width;
			int urh = Height;
			if (urw == 0 || urh == 0 || !allow || Data.ggd.basecard == 0) return;
			int rw = Data.ggd.ca + 1;
			int col = Data.ggd.basecard;

			int cardw = Card.shfromw((int)(urw / col));
			for (;(int)(cardw * 1.15 * rw) >= urh; cardw-- ) ;
			int carh = Card.swfromh((cardw));

			Data.cw = carh - 2; 
			Data.ch = cardw - 2;

			Cards._ch = (int)(Data.ch);
			Cards._cw = (int)(Data.cw);
			int cardhpx = cardw;
			int tw = (int)(carh * 1.15 * col);

			ChkCardSize();
			dy = Height - cardhpx;
			panel.SetWH(urw, urh);
			main.SetWH(tw+2, urh - cardhpx);
			main.SetXY(urw / 2 - tw / 2, 0);
			main2.SetWH(urw, cardhpx);
			for (int r = 0; r < Data.ggd.ca; r++)
				for (int c = 0; c < Data.ggd.basecard; c++)
				{
					deck[r, c].Size(0);
				}
			coloda.Size(0);
		}
 	}
 
}
