using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Webkit;

using mUtils;

namespace fenmevan
{
	public class OverBoard : CGameEngine
	{
		int NumRows = 5;
		RowLayout main;
		DominoDeckMT[] desk;
		Dominos coloda;

		int tmpr, tmps;
		Domino mtarget;

		public OverBoard(RelativeLayout cnv) : base(cnv)
		{
			main = new RowLayout(Card._Activity);
			main.CenterHorizontal = false;
			canva.AddView(main);
			mUtils.Stat.Load();
		}

		public override void Dispose()
		{
		}
		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left, e.Bottom - e.Top);
		}

		void makeundo()
		{
			MemoryStream s = new MemoryStream();
			SaveStateToStream(s, true);
			undo.Add(new UndoItem(s));
			dm(BoardState.Undo);
		}

		public override void autofinishStart()
		{

		}
		private void Score(int s)
		{
				Data.s4et += s;
				infoupdate();
		}

		public override void TimerProc()
		{
			Data.time++;
			if ((Data.score == 1) && (Data.time % 2 == 0) && (Data.s4et - 20 >= 0))
			{
				Data.s4et -= 1;
			}
			infoupdate();
		}

		public override bool ForMove(Domino c)
		{
			return false;
		}
		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;

			Data.ToStream(stream);
			for (int i = 0; i < NumRows; i++)
			{
				byte[] b = new byte[] {211, 211, 211, (byte)i};
				desk[i].SaveToStream(b, stream);
			}
			byte[] c = new byte[] { 211, 211, 211, (byte)100 };
			coloda.SaveToStream(c, stream);
			
			if (!isundo)
				undo.Save();
			return true;
		}
		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
			{
				return false;
			}
			if (Data.FromBytes(array))
			{
				makecolumns();
				for (int i = 0; i < NumRows; i++)
				{
					byte[] b = new byte[] {211, 211, 211, (byte)i};
					desk[i].clear(false);
					desk[i].FromBytes(b, array);
				}
				byte[] c = new byte[] { 211, 211, 211, (byte)100 };
				coloda.FromBytes(c, array);
				if (Data.ggd.gid != Games.OVERANDOVER)
					desk[Data.ggd.ca][Data.ggd.ct].Accented = true;
				if (!isundo)
					undo.Load();
				dm(BoardState.Undo);
				StartTimer();
				resize();
				return true;
			}
			return false;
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

		private bool chkend()
		{
			if (Data.ggd.gid != Games.OVERANDOVER)
            {
				if (desk[Data.ggd.ca][Data.ggd.ct].TOP == Domino.HiddenRange)
				{
					return true;
				}
			}
			else
            {
				bool bIdte = false;
				if (	(desk[0][Data.ggd.ct-1].TOP == Domino.HiddenRange)
					&& (desk[1][Data.ggd.ct-1].TOP == Domino.HiddenRange))
					bIdte = true ;
				if (	(desk[0][Data.ggd.ct-1].TOP == Domino.HiddenRange)
					&& (desk[2][Data.ggd.ct-1].TOP == Domino.HiddenRange))
					bIdte = true ;
				if (	(desk[1][Data.ggd.ct-1].TOP == Domino.HiddenRange)
					&& (desk[2][Data.ggd.ct-1].TOP == Domino.HiddenRange))
					bIdte = true ;
				if (bIdte)
				{
					for (int j = 0; j < Data.ggd.ct-1; j++)
					{
						for (int i = 0; i < Data.ggd.ca-1; i++)
						{
							if (!(desk[i][j].BOTTOM == desk[i+1][j].TOP))
							{
								return false;
							}
						}
					}
					return true;
				}
			}
			return false;
		}

		public override void newgame(bool restart = false)
		{
			DColGen dg = new DColGen();
			Data.reset = 0;
			Data.bonus = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.bonus = 0;
			Data.User1 = 0;
			Data.s4et = 0;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");

			dg.Decs = Data.ggd.numdeck + 1;
			dg.Generate(restart);
			makecolumns();

			for (int i = 0; i < Data.ggd.deal.Length; i++)
			{
				for (int j = 0; j < Data.ggd.deal[i]; j++)
				{
					desk[i].Add(new Domino(Domino.HiddenRange, Domino.HiddenRange));
				}
			}
			if (Data.ggd.gid != Games.OVERANDOVER)
			{
				{
					if (Data.ggd.all != null)
					{
						for (int i = 0; i < Data.ggd.all.Length; i += 2)
						{
							Domino p = dg.Get();
							desk[Data.ggd.all[i + 1]][Data.ggd.all[i]].set(p.TOP, p.BOTTOM);
						}
					}
					while (dg.Count > 0)
					{
						Domino p = dg.Get();
						coloda.Add(p);
					}
				}
				Coloda();
				desk[Data.ggd.ca][Data.ggd.ct].Accented = true;
			}
			else
			{
				while (dg.Count > 0)
				{
					Domino p = dg.Get();
					coloda.Add(p);
				}
				coloda.Add(new Domino(Domino.HiddenRange, Domino.HiddenRange));
				coloda.Add(new Domino(Domino.HiddenRange, Domino.HiddenRange));
				coloda.Shuffle(dg.r);
				for (int i = 0; i < Data.ggd.deal.Length; i++)
				{
					for (int j = 0; j < Data.ggd.deal[i]; j++)
					{
						if (coloda.Count > 0)
						{
							desk[i][j].set(coloda[0].TOP, coloda[0].BOTTOM);
							coloda.Remove(coloda[0]);
						}
					}
				}
			}
            
			resize();
			infoupdate();
			dm(BoardState.UnProgress);
		}
		private void Coloda()
		{
			if (Data.ggd.gid != Games.OVERANDOVER)
			{
				int Ttop = Domino.HiddenRange;
				int Tbottom = Domino.HiddenRange;

				if (coloda.Count > 0)
				{
					Domino d = coloda[0];
					Ttop = d.TOP;
					Tbottom = d.BOTTOM;
					coloda.Remove(d);
				}
				desk[Data.ggd.ca][Data.ggd.ct].set(Ttop, Tbottom);
			}
		}

		private void makecolumns()
		{
			int i = 0;
			NumRows = Data.ggd.deal.Length;

			if (coloda != null)
			{
				coloda.clear(true);
			}
			main.RemoveAllViews();
			if (desk != null)
			{
				for (i = 0; i < desk.Length; i++)
				{
					if (desk[i] != null)
					{
						desk[i].cHandler -= my_cHandler;
						desk[i].clear(true);
					}
				}
			}
			desk = new DominoDeckMT[NumRows];
			coloda = new Dominos();
			for (i = 0; i < NumRows; i++)
			{
				desk[i] = new DominoDeckMT();
				desk[i].Active = true;
				main.AddView(desk[i].sp);
				desk[i].cHandler += my_cHandler;
				desk[i].RowPos = (NumRows - i - 1);
				desk[i].U0 = i;
			}
		}
		private bool IsColodaEmpty()
		{
			return desk[Data.ggd.ca][Data.ggd.ct].TOP == Domino.HiddenRange;
		}

		private bool CanMoveTo(Domino to, Domino current)
		{
			int l = Domino.HiddenRange, r = Domino.HiddenRange;
			if (to.pd.U0 > 0)
			{
				if (desk[to.pd.U0 - 1].Count > to.posY)
					l = desk[to.pd.U0 - 1][to.posY].BOTTOM;
			}

			if (to.pd.U0 < desk.Length - 1)
			{
				if (desk[to.pd.U0 + 1].Count > to.posY)
					r = desk[to.pd.U0 + 1][to.posY].TOP;
			}

			if (l != current.TOP && l != Domino.HiddenRange) return false;
			if (r != current.BOTTOM && r != Domino.HiddenRange) return false;
			return true;
		}

		private bool CanMoveTo2(Domino to, Domino current)
		{
			int l = Domino.HiddenRange, r = Domino.HiddenRange;
			if (to.pd.U0 > 0)
			{
				if (desk[to.pd.U0 - 1].Count > to.posY)
					if (desk[to.pd.U0 - 1][to.posY] != current)
						l = desk[to.pd.U0 - 1][to.posY].BOTTOM;
			}

			if (to.pd.U0 < desk.Length - 1)
			{
				if (desk[to.pd.U0 + 1].Count > to.posY)
					if (desk[to.pd.U0 + 1][to.posY] != current)
						r = desk[to.pd.U0 + 1][to.posY].TOP;
			}

			if (l != current.TOP && l != Domino.HiddenRange) return false;
			if (r != current.BOTTOM && r != Domino.HiddenRange) return false;
			return true;
		}

		private void my_cHandler(object sender, DominosArgs e)
		{
			if (Data.stop > 0)
				return;
			if (Data.state != 0)
				return;
			if (Data.time == 0)
				StartTimer();
			dm(BoardState.ClearMsg);

			if (Data.ggd.gid != Games.OVERANDOVER)
				my_cHandler0(sender, e);
			else
				my_cHandler1(sender, e);
		}

		private void my_cHandler0(object sender, DominosArgs e)
		{
			int row = e.Card.pd.U0;
			int pos = e.Card.posY;
			DominoAction action = e.Action;

			if (action == DominoAction.Tap)
			{
				if ((row == Data.ggd.ca) && (pos == Data.ggd.ct))
				{
					int hide = (Domino.HiddenRange == e.Card.TOP) ? 0 : 1;
					dm(BoardState.None, (coloda.Count + hide).ToString());
				}
				else
				{
					if (e.Card.TOP == Domino.HiddenRange)
					{
						if (IsColodaEmpty())
						{

						}
						else
						{
							bool flag;
							do
							{
								flag = CanMoveTo(e.Card, desk[Data.ggd.ca][Data.ggd.ct]);
								if (flag)
								{
                                    e.Card.active = false;
									mUtils.mSound.PlayEffect("/DSound/Move.mp3");
									makeundo();
									Data.state = 10;
									Data.stop = 1;
									Domino d1 = desk[Data.ggd.ca][Data.ggd.ct];
									mtarget = e.Card;
									tmps = d1.TOP;
									tmpr = d1.BOTTOM;
									d1.set(mtarget.TOP, mtarget.BOTTOM);
									fakedominomove(d1.getRelativeLeft(canva), d1.getRelativeTop(canva), mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva), 250, new Domino(tmps, tmpr));
									Card._Handler.PostDelayed(() =>
									{
										fakedominoremove();
										mtarget.set(tmps, tmpr);
										Coloda();
										int cntfreedominoAfter = 0;
										int posAfter = mtarget.posY;
										for (int i = 0; i < desk.Length; i++)
										{
											if (desk[i].Count > posAfter)
											{
												if (desk[i][posAfter].TOP != Domino.HiddenRange)
													cntfreedominoAfter++;
											}
										}
										if (cntfreedominoAfter == desk.Length)
										{
											Score(100);
										}
										Score(1);
										Data.state = 0;
										Data.stop = 0;
										chk();
									}, 350);
								}
								else if (Data.ggd.rotate > 0)
								{
									Domino q = new Domino(desk[Data.ggd.ca][Data.ggd.ct].BOTTOM, desk[Data.ggd.ca][Data.ggd.ct].TOP);
									if (CanMoveTo(e.Card, q))
									{
										desk[Data.ggd.ca][Data.ggd.ct].set(q.TOP, q.BOTTOM);
										continue;
									}
								}
								break;
							} while (true);

							if (!flag)
							{
								mUtils.mSound.PlayEffect("/DSound/Error.mp3");
							}
						}
					}
				}
			}
			else if (action == DominoAction.DTap)
			{
				if ((row == Data.ggd.ca) && (pos == Data.ggd.ct))
				{
					desk[Data.ggd.ca][Data.ggd.ct].set(desk[Data.ggd.ca][Data.ggd.ct].BOTTOM, desk[Data.ggd.ca][Data.ggd.ct].TOP);
				}
			}
		}

		private Domino Selected()
		{
			for (int i=0;i < Data.ggd.deal.Length;i++)
			{
				for (int j=0;j<Data.ggd.deal[i];j++)
                {
					if (desk[i][j].IsSelected)
						return desk[i][j];
				}
			}
			return null;
		}

		private void my_cHandler1(object sender, DominosArgs e)
		{
			int row = e.Card.pd.U0;
			int pos = e.Card.posY;
			var s = Selected();
			DominoAction action = e.Action;

			if (action == DominoAction.Tap)
			{
				{
					if (e.Card.TOP == Domino.HiddenRange)
					{
						if ((s==null) || (!CanMoveTo2(e.Card, s)))
						{
							mUtils.mSound.PlayEffect("/DSound/Error.mp3");
						}
						else
						{
							e.Card.active = false;
							mUtils.mSound.PlayEffect("/DSound/Move.mp3");
							makeundo();
							Data.state = 10;
							Data.stop = 1;
							Domino d1 = s;
							mtarget = e.Card;
							tmps = d1.TOP;
							tmpr = d1.BOTTOM;
							d1.set(mtarget.TOP, mtarget.BOTTOM);
							fakedominomove(d1.getRelativeLeft(canva), d1.getRelativeTop(canva), mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva), 250, new Domino(tmps, tmpr));
							Card._Handler.PostDelayed(() =>
							{
								fakedominoremove();
								if (Data.ggd.gid == Games.OVERANDOVER)
									mtarget.active = true;
								mtarget.set(tmps, tmpr);
								Coloda();
								int cntfreedominoAfter = 0;
								int posAfter = mtarget.posY;
								for (int i = 0; i < desk.Length; i++)
								{
									if (desk[i].Count > posAfter)
									{
										if (desk[i][posAfter].TOP != Domino.HiddenRange)
											cntfreedominoAfter++;
									}
								}
								if (cntfreedominoAfter == desk.Length)
								{
									Score(100);
								}
								Score(1);
								Data.state = 0;
								Data.stop = 0;
								chk();
							}, 350);
						}
					}
					else
                    {
						if (e.Card == s)
                        {
							e.Card.Deselect();
						}
						else
                        {
							if (s!=null) s.Deselect();
							e.Card.Select();
                        }
					}
				}
			}
		}

		public override void DealNext()
		{

		}
		public override void DealGolf()
		{

		}
		int mainWidth = 0, mainHeight = 0;
		public void Size(int w, int h)
		{
			mainWidth = w;
			mainHeight = h;
			resize();
		}
		public override void Update()
		{
			if (desk != null)
			{
				for (int i = 0; i < desk.Length; i++)
				{
					desk[i].Update();
				}
			}
			resize();
		}

		public void resize()
		{
			if (mainWidth != 0)
			{
				int mc = Data.ggd.deal.Max();
				// Setup Dominoes Width and Height
				int _w = mainWidth / mc - 1;
				int _h = (int)(_w * 1.2 + 2);
				int x1 = 0, y1 = 0;

				for (int cc = 0; cc < 2; cc++)
				{
					if (mainHeight >= mainWidth)
					{
						while ((_w + 2) * mc >= mainWidth)
						{
							_w--;
							_h = Domino.hw(_w);
						}
						while ((_h + 4) * NumRows >= mainHeight)
						{
							_h--;
							_w = Domino.wh(_h);
						}
					}
					else
					{
						while (((_h + 4) * NumRows) >= (mainHeight))
						{
							_h--;
							_w = Domino.wh(_h);
						}
						while ((_w + 2) * mc >= mainWidth)
						{
							_w--;
							_h = Domino.hw(_w);
						}
					}
				}
				y1 = (int)((mainHeight - ((_h + 4) * NumRows)) / 2);
				x1 = (int)((mainWidth - ((_w + 2) * mc)) / 2);
				Dominos._cw = _w;
				Dominos._ch = _h;

				main.SetWH(mainWidth-x1, mainHeight-y1);
				main.SetXY(x1, y1);

				for (int i = 0; i < NumRows; i++)
				{
					desk[i].Size((_w + 2) * mc, _h-1);
					desk[i].sp.CenterHorizontal = false;
				}
			}
		}
	}
}
