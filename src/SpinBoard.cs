using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Spin: a grid of spinners (DeckSpin) with four cards each (left, top, right, bottom).
	// Tap the centre of a spinner to turn it clockwise; tap a card of one spinner and then a card of
	// another to swap the two spinners (not in SPINR, where the spinners only turn).
	// Won when every two touching cards of neighbouring spinners have the same rank.
	public class SpinBoard : CGameEngine
	{
		DeckSpin[] deck;
		int rows;
		int cols;
		int _w;
		int _h;
		int sx;
		int sy;
		int ssize;
		DeckSpin selected;

		public SpinBoard(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
		}

		bool CanSwap
		{
			get { return Data.ggd.gid != Games.SPINR; }
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose()
		{
		}

		public override void autofinishStart()
		{
		}

		public override void DealNext()
		{
			Data.stop = 0;
		}

		public override void DealGolf()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		public override void Update()
		{
			if (deck != null)
			{
				for (int i = 0; i < deck.Length; i++) deck[i].Update();
			}
		}

		void dims()
		{
			int decks = Data.ggd.numdeck + 1;
			rows = Data.ggd.ca;
			cols = Data.ggd.ct;
			if (rows < 2 || rows > 6) rows = 3;
			if (cols < 2 || cols > 6) cols = 3;
			while (4 * rows * cols > 52 * decks)
			{
				if (rows >= cols) rows--; else cols--;
			}
		}

		void makecolumns()
		{
			canva.RemoveAllViews();
			selected = null;
			if (deck != null)
			{
				for (int i = 0; i < deck.Length; i++)
				{
					deck[i].cHandler -= spin_cHandler;
					deck[i].rt.Click -= Rt_Click;
				}
			}
			dims();
			deck = new DeckSpin[rows * cols];
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i] = new DeckSpin();
				deck[i].row = i / cols;
				deck[i].col = i % cols;
				deck[i].num = i;
				deck[i].cHandler += spin_cHandler;
				deck[i].rt.Click += Rt_Click;
				canva.AddView(deck[i].sp);
			}
		}

		DeckSpin At(int r, int c)
		{
			return deck[r * cols + c];
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			Data.state = 0;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.show = 0;
			Data.User1 = 0;
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();

			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			CColGen gen = new CColGen();
			gen.rr(regenerate);

			makecolumns();
			deal(gen.r);
			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		// deals a solved grid, then turns the spinners and (when swaps are allowed) shuffles them
		void deal(Random rnd)
		{
			List<int[]> pairs = new List<int[]>();
			for (int d = 0; d <= Data.ggd.numdeck; d++)
			{
				for (int r = 1; r <= 13; r++)
				{
					pairs.Add(new int[] { 0, r, 1, r });
					pairs.Add(new int[] { 2, r, 3, r });
				}
			}
			Shuffle(pairs, rnd);
			int edges = rows * (cols - 1) + cols * (rows - 1);
			List<int[]> single = new List<int[]>();
			for (int i = edges; i < pairs.Count; i++)
			{
				single.Add(new int[] { pairs[i][0], pairs[i][1] });
				single.Add(new int[] { pairs[i][2], pairs[i][3] });
			}
			Shuffle(single, rnd);
			int[,] grid = new int[rows * cols * 4, 2];
			int e = 0;
			int s = 0;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					int n = (r * cols + c) * 4;
					for (int k = 0; k < 4; k++)
					{
						int[] p = null;
						if (k == 0 && c > 0) continue;
						if (k == 1 && r > 0) continue;
						if (k == 2 && c < cols - 1)
						{
							p = pairs[e++];
							grid[n + 2, 0] = p[0]; grid[n + 2, 1] = p[1];
							grid[n + 4, 0] = p[2]; grid[n + 4, 1] = p[3];
							continue;
						}
						if (k == 3 && r < rows - 1)
						{
							p = pairs[e++];
							grid[n + 3, 0] = p[0]; grid[n + 3, 1] = p[1];
							grid[n + cols * 4 + 1, 0] = p[2]; grid[n + cols * 4 + 1, 1] = p[3];
							continue;
						}
						grid[n + k, 0] = single[s][0];
						grid[n + k, 1] = single[s][1];
						s++;
					}
				}
			}
			int[] order = new int[deck.Length];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			if (CanSwap)
			{
				for (int i = order.Length - 1; i > 0; i--)
				{
					int j = rnd.Next(i + 1);
					int t = order[i]; order[i] = order[j]; order[j] = t;
				}
			}
			for (int i = 0; i < deck.Length; i++)
			{
				for (int k = 0; k < 4; k++)
				{
					deck[i][k].set(grid[order[i] * 4 + k, 0], grid[order[i] * 4 + k, 1]);
				}
				int turns = rnd.Next(4);
				for (int k = 0; k < turns; k++) deck[i].rotate();
			}
			for (int i = 0; IsSolved() && i < 100; i++) deck[rnd.Next(deck.Length)].rotate();
		}

		static void Shuffle<T>(List<T> list, Random rnd)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = rnd.Next(i + 1);
				T t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
		}

		bool IsSolved()
		{
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					if (c < cols - 1 && At(r, c)[2].Range != At(r, c + 1)[0].Range) return false;
					if (r < rows - 1 && At(r, c)[3].Range != At(r + 1, c)[1].Range) return false;
				}
			}
			return true;
		}

		// how many touching pairs already match, shown as the score
		int Matched()
		{
			int n = 0;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					if (c < cols - 1 && At(r, c)[2].Range == At(r, c + 1)[0].Range) n++;
					if (r < rows - 1 && At(r, c)[3].Range == At(r + 1, c)[1].Range) n++;
				}
			}
			return n;
		}

		void makeundo()
		{
			MemoryStream ss = new MemoryStream();
			SaveStateToStream(ss, true);
			undo.Add(new UndoItem(ss));
			dm(BoardState.Undo);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || deck == null) return false;
			Data.ToStream(stream);
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i].SaveToStream(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, stream);
			}
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			if (!Data.FromBytes(array)) return false;
			makecolumns();
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i].FromBytes(new byte[] { 0xD3, 0xD3, 0xD3, (byte)i }, array);
			}
			if (!isundo) undo.Load();
			dm(BoardState.Undo);
			Data.show = 0;
			dm(BoardState.SpecialButton);
			Data.stop = 0;
			Data.state = 0;
			StartTimer();
			infoupdate();
			resize();
			return true;
		}

		void Deselect()
		{
			if (selected != null)
			{
				for (int k = 0; k < selected.Count; k++) selected[k].Deselect();
			}
			selected = null;
		}

		void Turn(DeckSpin d)
		{
			Deselect();
			makeundo();
			d.rotate();
			Data.User1++;
			mSound.PlayEffect("/Sound/pick.mp3");
			chk();
		}

		void Rt_Click(object sender, EventArgs e)
		{
			TextControl t = sender as TextControl;
			DeckSpin d = (t != null) ? t._tag as DeckSpin : null;
			if (d == null || Data.stop != 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			Turn(d);
		}

		void spin_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop != 0 || Data.state != 0) return;
			DeckSpin d = sender as DeckSpin;
			if (d == null || e.Action != CardAction.Tap) return;
			if (Data.time == 0) StartTimer();
			if (!CanSwap)
			{
				Turn(d);
				return;
			}
			if (selected == null)
			{
				selected = d;
				for (int k = 0; k < d.Count; k++) d[k].Select();
				return;
			}
			if (selected == d)
			{
				Deselect();
				return;
			}
			DeckSpin a = selected;
			Deselect();
			makeundo();
			Data.state = 10;
			Data.stop = 1;
			int ax = sx + a.col * ssize, ay = sy + a.row * ssize;
			int bx = sx + d.col * ssize, by = sy + d.row * ssize;
			a.Move(ax, ay, bx, by, 250);
			d.Move(bx, by, ax, ay, 250);
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			Card._Handler.PostDelayed(() =>
			{
				a.Swap(d);
				Data.User1++;
				Data.state = 0;
				Data.stop = 0;
				chk();
			}, 300);
		}

		void chk()
		{
			Data.s4et = Matched();
			infoupdate();
			if (IsSolved())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				int b = 1000 - Data.time - Data.User1;
				if (b < 0) b = 0;
				Data.s4et += b;
				infoupdate();
				dm(BoardState.Win);
			}
		}

		void size(int w, int h)
		{
			_w = w;
			_h = h;
			resize();
		}

		void resize()
		{
			if (_w <= 0 || _h <= 0 || deck == null) return;
			ssize = Math.Min(_w / cols, _h / rows);
			if (ssize < 8) return;
			sx = (_w - ssize * cols) / 2;
			sy = (_h - ssize * rows) / 2;
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i].Size(ssize);
				deck[i].sp.SetXY(sx + deck[i].col * ssize + 1, sy + deck[i].row * ssize + 1);
			}
			ChkCardSize();
			Update();
		}
	}
}
