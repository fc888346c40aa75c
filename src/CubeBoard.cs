using System;
using System.IO;
using mUtils;
using Android.Content;
using Android.Widget;

namespace fenmevan
	{
	public class CubeBoard : CGameEngine
		{
		public RowLayout stack;
		private DeckCube deck;

		private bool allow;
		private int _w, _h;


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
			infoupdate();
			}

		private void makecolumns()
			{
			stack.RemoveAllViews();
			if (deck != null)
				{
				deck.cHandler -= tableau_cHandler;
				deck.clear(true);
				}
			deck = new DeckCube();
			deck.cHandler += tableau_cHandler;
			stack.AddView(deck.sw);
			deck.rows = Data.ggd.ca;
			deck.cols = Data.ggd.basecard;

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
			Data.User1 = 0;

			Data.show = 0;
			Data.time = 1;
			Data.stop = FreeTableaus.None;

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

			CColGen c = new CColGen();
			c.suits = Data.ggd.suits;
			c.Generate(regenerate);
			deal(c);
			infoupdate();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			resize();
			}

		private void deal(CColGen c)
			{
			int r = c.r.Next(1, 13 - Data.ggd.basecard);
			int suit = c.r.Next(0, 8);

			int rr = 0;
			int ii = 0;

			noany = true;
			for (ii = 0; ii < Data.ggd.ca; ii++)
				{
				rr = r;
				for (int jj = 0; jj < Data.ggd.basecard; jj++)
					{
					deck.Add(new Card(suit, rr++));
					}
				suit++;
				if (suit > 7)
					{
					suit = 0;
					}
				}

			ii = Data.ggd.ca * Data.ggd.basecard;
			int cnt = c.r.Next(ii * Data.ggd.ct + Data.ggd.draw, ii * Data.ggd.anytoempty + Data.ggd.xaoc);

			rr = c.r.Next(0, 4);
			for (ii = 0; ii < cnt; ii++)
				{
				rr++;
				if (rr >= 4)
					rr = 0;

				var row = c.r.Next(0, Data.ggd.ca);
				var col = c.r.Next(0, Data.ggd.basecard);

				switch ((Card.Direction)rr)
					{
					case Card.Direction.Up:
						ShiftUp(deck.GetYX(row, col));
						break;

					case Card.Direction.Down:
						ShiftDown(deck.GetYX(row, col));
						break;

					case Card.Direction.Left:
						ShiftLeft(deck.GetYX(row, col));
						break;

					case Card.Direction.Right:
						ShiftRight(deck.GetYX(row, col));
						break;
					}
				}
			noany = false;
			}

		public override void DealNext()
			{
			Data.stop = 0;
			}

		public override void DealGolf()
			{
			Data.stop = 0;
			}

		public override void autofinishStart()
			{
			}

		private int chkend()
			{
			for (int i = 0; i < Data.ggd.ca; i++)
				{
				Cards deck1 = new Cards();
				for (int j = 0; j < Data.ggd.basecard; j++)
					{
					deck1.Add(deck.GetYX(i, j));
					}
				if (!deck1.IsSameSuit)
					return 0;

				if (!deck1.IsSeq)
					return 0;
				}

			return 1;
			}

		public override bool ForMove(Card c)
			{
			if (c.Back)
				{
				return false;
				}

			if (Data.time == 0)
				{
				StartTimer();
				}
			return false;
			}

		public override bool SaveStateToStream(Stream stream, bool isundo)
			{
			if (Data.state != FreeTableaus.None)
				{
				return false; //cannot save
				}
			Data.ToStream(stream);

			byte[] bytes = new byte[4] { 211, 211, 211, 0 };
			deck.SaveToStream(bytes, stream);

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
				byte[] bytes = new byte[4] { 211, 211, 211, 0 };
				deck.clear(false);
				deck.FromBytes(bytes, array);
				noany = false;
				infoupdate();
				SpecialButtonState();
				dm(BoardState.SpecialButton);
				StartTimer();
				resize();
				Data.stop = FreeTableaus.None;
				return true;
				}
			return false;
			}

		private bool noany = true;

		public CubeBoard(Android.Widget.RelativeLayout cnv)
			: base(cnv)
			{
			stack = new RowLayout(Card._Activity);
			Card.DisableMode = 1;
			Card.shift = true;
			canva.AddView(stack);
			Stat.Load();
			}

		private void makeundo()
			{
			var stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);

			}

		private void tableau_cHandler(object sender, DeckArgs e)
			{
			if (Data.stop == FreeTableaus.Level2)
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
					dm(BoardState.ClearMsg);
					break;

				case CardAction.Swip:
					makeundo();
					Data.s4et--;
					infoupdate();
					switch ((Card.Direction)e.obj)
						{
						case Card.Direction.Up:
							ShiftUp(e.Card);
							break;

						case Card.Direction.Down:
							ShiftDown(e.Card);
							break;

						case Card.Direction.Left:
							ShiftLeft(e.Card);
							break;

						case Card.Direction.Right:
							ShiftRight(e.Card);
							break;
						}
					Card._Handler.PostDelayed(chk, 350);
					break;

				case CardAction.None:
					break;

				case CardAction.Drop:
					break;

				case CardAction.DTap:
					break;
				}
			}

		private void chk()
			{
			var wincode = chkend();
			if (wincode != 0)
				{
				Data.stop = FreeTableaus.None;
				undo.Clear();
				if (wincode == 1)
					{
					int s = 100000 + Data.s4et * Data.time;
					if (s < 0)
						s = 0;
					Data.s4et = s;
					dm(BoardState.Win);
					}
				else
					{
					StopTimer();
					dm(BoardState.None, Res.ByName("YOULOST"));
					}
				}
			}

		private void size(int w, int h)
			{
			_w = w;
			_h = h;
			if (deck != null)
				{
				resize();
				}
			}

		private void resize()
			{
			int width = _w;
			int height = _h;
			if (width == 0 || height == 0 || !allow)
				{
				return;
				}
			int rows = Data.ggd.ca;
			int cols = Data.ggd.basecard;

			int new_cw = (int)((width / cols) * 0.8);
			int new_ch = Card.shfromw(new_cw);
			for (; ((new_ch * rows) >= height);)
				new_ch--;

			new_cw = Card.swfromh(new_ch);
			Cards._cw = new_cw;
			Cards._ch = new_ch;
			Data.cw = new_cw;
			Data.ch = new_ch;

			ChkCardSize();

			int x = 0;
			int y = 0;
			if ((width - (new_cw + 3) * cols) / 2 > 0)
				{
				x = (width - (new_cw + 3) * cols) / 2;
				}
			if ((height - (new_ch + 3) * rows) / 2 > 0)
				{
				y = (height - (new_ch + 3) * rows) / 2;
				}

			stack.SetWH((new_cw + 3) * cols, (new_ch + 3) * rows);
			stack.SetXY(x, y);
			deck.Size(new_cw, new_ch);
			}

		private void ShiftLeft(Card card)
			{
			int[] rows = new int[3]
				{
					((card.row > 0) ? (card.row - 1) : (Data.ggd.ca-1)),
					card.row,
					((card.row < Data.ggd.ca-1) ? (card.row + 1) : (0))
				};

			if (Data.ggd.firsttofoundation == 1)
				{
				rows = new int[1] { card.row };
				}

			for (int i = 0; i < rows.Length; i++)
				{
				var r = rows[i];

				var suit = deck.GetYX(r, 0).Suit;
				var range = deck.GetYX(r, 0).Range;

				int j = 1;
				for (; j < Data.ggd.basecard; j++)
					{
					if (!noany)
						deck.GetYX(r, j - 1).Shi(Card.Direction.Left, 300, deck.GetYX(r, j));
					else
						deck.GetYX(r, j - 1).set(deck.GetYX(r, j).Suit, deck.GetYX(r, j).Range);
					}

				if (!noany)
					deck.GetYX(r, j - 1).Shi(Card.Direction.Left, 300, new Card(suit, range));
				else
					deck.GetYX(r, j - 1).set(suit, range);
				}
			}

		private void ShiftRight(Card card)
			{
			int[] rows = new int[3]
					{
						((card.row > 0) ? (card.row - 1) : (Data.ggd.ca-1)),
						card.row,
						((card.row < Data.ggd.ca-1) ? (card.row + 1) : (0))
					};

			if (Data.ggd.firsttofoundation == 1)
				{
				rows = new int[1] { card.row };
				}

			for (int i = 0; i < rows.Length; i++)
				{
				var r = rows[i];

				var suit = deck.GetYX(r, Data.ggd.basecard - 1).Suit;
				var range = deck.GetYX(r, Data.ggd.basecard - 1).Range;

				int j = Data.ggd.basecard - 2;
				for (; j >= 0; j--)
					{
					if (!noany)
						deck.GetYX(r, j + 1).Shi(Card.Direction.Right, 300, deck.GetYX(r, j));
					else
						deck.GetYX(r, j + 1).set(deck.GetYX(r, j).Suit, deck.GetYX(r, j).Range);
					}

				if (!noany)
					deck.GetYX(r, 0).Shi(Card.Direction.Right, 300, new Card(suit, range));
				else
					deck.GetYX(r, 0).set(suit, range);

				}
			}

		private void ShiftUp(Card card)
			{
			int[] cols = new int[3]
					{
						((card.col > 0) ? (card.col - 1) : (Data.ggd.basecard-1)),
						card.col,
						((card.col < Data.ggd.basecard-1) ? (card.col + 1) : (0))
					};

			if (Data.ggd.firsttofoundation == 1)
				{
				cols = new int[1] { card.col };
				}

			for (int i = 0; i < cols.Length; i++)
				{
				var c = cols[i];

				var suit = deck.GetYX(0, c).Suit;
				var range = deck.GetYX(0, c).Range;

				int j = 1;
				for (; j < Data.ggd.ca; j++)
					{
					if (!noany)
						deck.GetYX(j - 1, c).Shi(Card.Direction.Up, 300, deck.GetYX(j, c));
					else
						deck.GetYX(j - 1, c).set(deck.GetYX(j, c).Suit, deck.GetYX(j, c).Range);
					}

				if (!noany)
					deck.GetYX(j - 1, c).Shi(Card.Direction.Up, 300, new Card(suit, range));
				else
					deck.GetYX(j - 1, c).set(suit, range);

				}
			}

		private void ShiftDown(Card card)
			{
			int[] cols = new int[3]
				{
					((card.col > 0) ? (card.col - 1) : (Data.ggd.basecard-1)),
					card.col,
					((card.col < Data.ggd.basecard-1) ? (card.col + 1) : (0))
				};

			if (Data.ggd.firsttofoundation == 1)
				{
				cols = new int[1] { card.col };
				}

			for (int i = 0; i < cols.Length; i++)
				{
				var c = cols[i];

				var suit = deck.GetYX(Data.ggd.ca - 1, c).Suit;
				var range = deck.GetYX(Data.ggd.ca - 1, c).Range;

				int j = Data.ggd.ca - 2;
				for (; j >= 0; j--)
					{
					if (!noany)
						deck.GetYX(j + 1, c).Shi(Card.Direction.Down, 300, deck.GetYX(j, c));
					else
						deck.GetYX(j + 1, c).set(deck.GetYX(j, c).Suit, deck.GetYX(j, c).Range);
					}

				if (!noany)
					deck.GetYX(0, c).Shi(Card.Direction.Down, 300, new Card(suit, range));
				else
					deck.GetYX(0, c).set(suit, range);
				}
			}

		}
	}
