using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Renderscripts;
using Android.Util;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
	{
	public class CrissCrossBoard : CGameEngine
		{
		public RowLayout main;

		private DominoDeck2[] deck;
		private bool allow;
		private int dy;
		private int panelWidth, panelHeight;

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
			if (Data.time % 10 == 0 && Data.s4et - 2 >= 0)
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

		private void makecolumns()
			{
			main.RemoveAllViews();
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
			deck = new DominoDeck2[Data.ggd.ca];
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

				deck[i].U0 = i;
				main.AddView(deck[i].sw);
				deck[i].Disabled = Data.ggd.all[i] == 0 ? true : false;
				deck[i].Storage = Data.ggd.all[i];
				deck[i].cHandler += tableau_cHandler;
				}
			allow = true;
			resize();
			}

		public override void newgame(bool regenerate = false)
			{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = FreeTableaus.None;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = FreeTableaus.None;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				{
				mSound.PlayEffect("/DSound/Shuffle.mp3");
				}
			Data.setggd();
			makecolumns();
			DColGen c = new DColGen();
			c.Decs = Data.ggd.numdeck + 1;
			c.Back = (Data.ggd.allopen == 1) ? false : true;
			c.type = 1;
			c.Generate(regenerate);
			deal(c);
			Data.redeal2 = Data.ggd.redeal;
			resize();
			infoupdate();
			dm(BoardState.UnProgress);
			}

		private void deal(DColGen c)
			{
			Domino d = null;
			int i = 1;
			int j;
			int[] numCardToDeal = Data.ggd.deal.Clone() as int[];

			while (i > 0)
				{
				i = 0;
				for (j = 0; j < Data.ggd.ca && c.Count > 0; j++)
					{
					int cnt = deck[j].Count;
					if (numCardToDeal[j] > cnt)
						{
						d = c.Get();
						if (Data.ggd.allopen > 0)
							{
							d.Back = false;
							}
						else if (Data.ggd.open[j] >= 0)        // Open Last N Cards
							{
							int nowait = Data.ggd.deal[j] - Data.ggd.open[j];
							d.Back = (cnt < nowait) ? true : false;
							}
						else if (Data.ggd.open[j] == -1)
							{
							d.Back = ((cnt & 1) == 0) ? false : true;  // Open odd cards
							}
						else if (Data.ggd.open[j] == -2)
							{
							d.Back = ((cnt & 1) == 0) ? true : false; // Open even cards
							}
						deck[j].Add(d);
						i++;
						}
					}
				}
			if (Data.ggd.allcards == 1)
				{
				while (c.Count > 0)
					{
					for (j = 0; j < Data.ggd.ca && c.Count > 0; j++)
						{
						if (Data.ggd.all[j] > 0 && Data.ggd.deal[j] > 0)
							{
							d = c.Get();
							d.Back = false;
							deck[j].Add(d);
							}
						}
					}
				}
			}

		private static DominoDeck2 DeckFromCard(Domino c)
			{
			if (c.pd != null && c.pd is DominoDeck2)
				{
				return c.pd as DominoDeck2;
				}
			return null;
			}

		private Domino Selected()
			{
			Domino c = null;
			for (int j = 0; j < Data.ggd.ca; j++)
				{
				if ((c = deck[j].FirstSelected()) != null)
					{
					return c;
					}
				}
			return c;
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

		private bool chkend()
			{
			if (Data.ggd.gid == Games.SYMPATHY || Data.ggd.gid == Games.SYMPATHYR)
				{
				int cnt = 0;
				for (int j = 0; j < Data.ggd.ca; j++)
					{
					cnt += deck[j].Count;
					}
				return cnt == 1;
				}

			for (int j = 0; j < Data.ggd.ca; j++)
				{
				for (int i = 0; i < deck[j].Count; i++)
					{
					if (deck[j][i].Back)
						{
						return false;
						}
					}
				}
			if (deck[Data.ggd.ct].Count > 0)
				{
				return false;
				}


			for (int j = 0; j < Data.ggd.ca; j++)
				{
				if (deck[j].Count > 0 && !IsChain(deck[j][0]))
					{
					return false;
					}
				}

			return true;
			}

		private DominoDeck2 SelectedDeck()
			{
			for (int j = 0; j < Data.ggd.ca; j++)
				{
				if (deck[j].FirstSelected() != null)
					{
					return deck[j];
					}
				}
			return null;
			}

		private static bool IsLastInDeck(Domino c)
			{
			var deck = DeckFromCard(c);
			if (deck == null)
				{
				return false;
				}
			if (c.posY + 1 == deck.Count)
				{
				return true;
				}
			return false;
			}

		public override bool ForMove(Domino c)
			{
			if (Data.time == 0)
				{
				StartTimer();
				}

			if (Data.ggd.gid == Games.SYMPATHY || Data.ggd.gid == Games.SYMPATHYR)
				{
				return false;
				}

			if (!CanSelect(c))
				{
				return false;
				}
			int j;

			var cdeck = DeckFromCard(c);
			if (cdeck == null)
				{
				return false;
				}

			for (j = 0; j < Data.ggd.ca; j++)
				{
				deck[j].DeselectAll();
				}

			for (j = c.posY; j < cdeck.Count; j++)
				{
				cdeck[j].Select05();
				}

			return true;
			}

		private void Deselect()
			{
			int j = 0;

			for (j = 0; j < Data.ggd.ca; j++)
				{
				deck[j].DeselectAll();
				}
			}

		public override bool SaveStateToStream(Stream stream, bool isundo)
			{
			if (Data.state != FreeTableaus.None)
				{
				return false; //cannot save
				}
			Data.ToStream(stream);
			int j;
			byte[] bytes;
			for (j = 0; j < Data.ggd.ca && j < deck.Length; j++)
				{
				bytes = new byte[4] { 211, 211, 211, (byte)j };
				deck[j].SaveToStream(bytes, stream);
				}

			bytes = new byte[] { 220, 211, 211, 220 };
			if (!isundo)
				{
				undo.Save();
				}
			return true;
			}

		public override bool LoadState(byte[] array, bool isundo = false)
			{
			if (array == null)
				{
				return false;
				}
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
				byte[] bytes;
				for (int j = 0; j < Data.ggd.ca; j++)
					{
					bytes = new byte[4] { 211, 211, 211, (byte)j };
					deck[j].clear(false);
					deck[j].FromBytes(bytes, array);
					}
				bytes = new byte[] { 220, 211, 211, 220 };
				infoupdate();
				StartTimer();
				resize();
				Data.stop = FreeTableaus.None;
				return true;
				}
			return false;
			}


		public CrissCrossBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
			{
			main = new RowLayout(Card._Activity);
			main.verticalSpacing = 0;
			main.horizontalSpacing = 0;
			canva.AddView(main);
			Stat.Load();
			}

		private void desk_PointerPressed(Object sender)
			{
			if (Data.stop == FreeTableaus.Level2)
				{
				return;
				}
			if (Data.ggd.gid == Games.SYMPATHY || Data.ggd.gid == Games.SYMPATHYR)
				{
				return;
				}
			if (sender is DominoDeck2)
				{
				DominoDeck2 desk = sender as DominoDeck2;
				if (desk != null)
					{
					if (desk.NoBuild > 0)
						return;

					if (desk.Count == 0)
						{
						var pd = SelectedDeck();
						if (pd != null)
							{
							var md = pd.FirstSelected();
							if (md != null && Data.ggd.NoMovesToEmpty == 0)
								if (pd.NoBuild != 3)
									if (CanMoveToEmpty(md, desk))
										if (CanMoveToTableauBottom(desk, md))
											{
											makeundo();
											pd.Select(md);
											pd.Extract(desk, null);
											desk.DeselectAll();
											Score(10);
											}
							}
						}
					}
				}
			chk();
			}

		private void makeundo()
			{
			var stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);

			}

		private static bool IsNext(Domino one, Domino two)
			{
			if (Data.ggd.Pairs == PairsChk.Golf)
				{
				return (Math.Abs(one.BOTTOM - two.TOP) == 1) ? true : false;
				}

			if (one.BOTTOM == two.TOP)
				{
				return true;
				}
			return false;
			}

		private static bool IsChain(Domino c)
			{
			DominoDeck2 dd = c.pd as DominoDeck2;
			if (dd != null)
				{
				for (int j = c.posY; j < dd.Count; j++)
					{
					if (dd[j].Back == true)
						{
						return false;
						}
					if (j + 1 < dd.Count && !IsNext(dd[j], dd[j + 1]))
						{
						return false;
						}
					}
				return true;
				}
			return false;
			}

		private static bool CanMoveToTableauBottom(DominoDeck2 d2, Domino c = null)
			{
			if (d2.Storage > 0)
				{
				if (d2.Storage <= d2.Count)
					{
					return false;
					}
				if (d2.Count == 0 && d2.Storage > 0)
					{
					return (Data.ggd.NoMovesToEmpty == 0) ? true : false;
					}

				if (c != null && c.pd is DominoDeck2)
					{
					DominoDeck2 d1 = c.pd as DominoDeck2;
					if (c.pd.U0 < Data.ggd.ct)
						{
						return false;
						}
					if (d2.Storage < (d2.Count + d1.Count - c.posY))
						{
						return false;
						}
					return IsNext(d2[d2.Count - 1], c);
					}
				}
			return true;
			}

		static private bool CanMoveToEmpty(Domino c, DominoDeck2 deck)
			{
			if (Data.ggd.NoMovesToEmpty > 0)
				{
				return false;
				}
			return true;
			}

		private static bool CanSelect(Domino c)
			{
			if (Data.ggd.NoGroupMoves == 0 && IsChain(c))
				{
				return true;
				}

			if (!IsLastInDeck(c))
				{
				return false;
				}

			if (c.Back)
				{
				return false;
				}
			return true;
			}

		private static bool CanRotate(Domino c)
			{
			if (Data.ggd.rotate == 0)
				{
				return false;
				}
			if (c.Back)
				{
				return false;
				}
			if (c.pd.U0 == Data.ggd.ct)
				{
				return true;
				}
			if (Data.ggd.rotate == 2 && c.pd.Count != 1)
				{
				return false;
				}

			if (!IsLastInDeck(c))
				{
				return false;
				}
			return true;
			}

		private bool CanRemoved(Domino c)
			{
			for (int j = 0; j < Data.ggd.ct; j++)
				{
				if (deck[j].Count > 0 && !deck[j].Contains(c))
					{
					Domino mc = deck[j][deck[j].Count - 1];
					if ((mc.TOP + mc.BOTTOM) == (c.TOP + c.BOTTOM + 1))
						{
						return true;
						}
					}
				}
			return false;
			}

		private DominoDeck2 FindEmpty()
			{
			for (int j = 0; j < Data.ggd.ct; j++)
				{
				if (deck[j].Count == 0)
					{
					return deck[j];
					}
				}

			return null;
			}

		private void tableau_cHandler(object sender, DominosArgs e)
			{
			if (Data.stop == FreeTableaus.Level2)
				{
				return;
				}

			if (Data.ggd.gid == Games.SYMPATHY || Data.ggd.gid == Games.SYMPATHYR)
				{
				if (e.Action == DominoAction.Tap)
					{
					var desk = e.Card.pd as DominoDeck2;
					if (e.Card.Back)
						{
						int i = 0;
						for (int j = Data.ggd.ct; j < Data.ggd.ca; j++)
							{
							while (deck[j].Count > 0 && i < Data.ggd.ct)
								{
								var c = deck[j][0];
								deck[j].Remove(c);
								c.Back = false;
								deck[i].Add(c);
								i++;
								}
							}
						}
					else
						{
						if (IsLastInDeck(e.Card))
							{
							if (CanRemoved(e.Card))
								{
								desk.Remove(e.Card);
								Score(10);
								}
							else
								{
								var empty = FindEmpty();
								if (empty != null)
									{
									desk.Remove(e.Card);
									empty.Add(e.Card);
									}
								}
							}
						}
					}

				chk();
				return;
				}
			switch (e.Action)
				{
				case DominoAction.DTap:
					Deselect();
					if (e.Card.Back)
						{
						if (deck[Data.ggd.ct].Count < Data.ggd.WasteCapasity)
							{
							DominoDeck2 from = deck[Data.ggd.ct];
							DominoDeck2 to = e.Card.pd as DominoDeck2;
							makeundo();
							to.Remove(e.Card);
							e.Card.Back = false;
							from.Add(e.Card);
							}
						}
					else if (CanRotate(e.Card))
						{
						e.Card.TopBottom();
						}
					break;

				case DominoAction.None:
					desk_PointerPressed(sender);
					break;

				case DominoAction.Drop:
					Object des = e.obj;
					if (des != null)
						{
						if (des is DominoDeck2)
							{
							DominoDeck2 dest = des as DominoDeck2;
							DominoDeck2 strt = e.Card.pd as DominoDeck2;
							if (!dest.Equals(strt))
								{
								if (CanMoveToTableauBottom(dest, e.Card))
									{
									Domino d = null;
									if (dest.Count > 0)
										{
										d = dest[dest.Count - 1];
										}
									makeundo();
									strt.Select(e.Card);
									strt.Extract(dest, d);
									Score(10);
									}
								}
							}
						}
					Deselect();
					break;

				case DominoAction.Tap:
					Domino dm = Selected();
					if (dm != null && !e.Card.Equals(dm))
						{
						DominoDeck2 dest = e.Card.pd as DominoDeck2;
						DominoDeck2 strt = dm.pd as DominoDeck2;
						if (!dest.Equals(strt))
							{
							if (CanMoveToTableauBottom(dest, dm))
								{
								Domino d = null;
								if (dest.Count > 0)
									{
									d = dest[dest.Count - 1];
									}
								makeundo();
								strt.Select(dm);
								strt.Extract(dest, d);
								Score(10);
								}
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
							if (CanSelect(e.Card))
								{
								e.Card.Select();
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
				Data.stop = FreeTableaus.None;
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
			int width = panelWidth;
			int height = panelHeight;

			if (width == 0 || height == 0 || !allow)
				{
				return;
				}
			if (Data.ggd.ca == 0)
				{
				return;
				}
			int ww = width / Data.ggd.ca;
			Dominos._cw = (int)(ww * 0.9);

			while (Dominos._cw > Data.MaxCardWidthW)
				Dominos._cw--;

			int dw = width;
			Dominos._ch = Domino.hw(Dominos._cw);
			int delta = 0;
			dy = height - delta;
			main.SetWH(dw, (dy - 1 >= 0) ? dy - 1 : 0);

			for (int i = 0; i < Data.ggd.ca; i++)
				{
				deck[i].Size(ww, dy);
				}
			}

		public override bool IsTarget(Domino c, Domino d)
			{
			return false;
			}

		public override bool IsTarget(Domino c, Dominos d)
			{
			if (d.Disabled)
				{
				return false;
				}
			if (d.NoBuild > 0)
				{
				return false;
				}
			if (d.Count == 0)
				{
				if (CanMoveToEmpty(c, d as DominoDeck2))
					{
					return true;
					}
				}
			else
				{
				return true;
				}
			return false;
			}

		public override void Update()
			{
			resize();
			}
		}
	}
