using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// the sliding puzzle with cards ("15 puzzle"): one cell is empty, a tap on a card in the empty cell's row or
	// column slides the cards between them one place; won when each row holds one suit in order, the gap last
	public class PUBoard : CGameEngine
	{
		Card[] cell;
		int[] grid;
		int rows = 4, cols = 4;
		bool allow;

		int Width, Height;

		public PUBoard(RelativeLayout cnv) : base(cnv)
		{
			Card.DisableMode = 1;
			Card.shift = false;
			Stat.Load();
		}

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
			if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et > 0)
				Data.s4et--;
			infoupdate();
		}

		public override void DealGolf()
		{
		}

		public override void DealNext()
		{
		}

		public override void autofinishStart()
		{
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		int N
		{
			get { return rows * cols; }
		}

		// the card that belongs in cell k when solved; the last cell is the gap
		static void Home(int k, int cols, out int suit, out int range)
		{
			suit = k / cols;
			range = k % cols + 1;
		}

		void makecolumns()
		{
			if (cell != null)
				for (int i = 0; i < cell.Length; i++)
				{
					cell[i].Click -= CellClick;
					canva.RemoveView(cell[i]);
				}
			rows = Data.ggd.ca >= 2 && Data.ggd.ca <= 4 ? Data.ggd.ca : 4;
			cols = Data.ggd.ct >= 2 && Data.ggd.ct <= 13 ? Data.ggd.ct : 4;
			cell = new Card[N];
			grid = new int[N];
			for (int i = 0; i < N; i++)
			{
				cell[i] = new Card(0, 0);
				cell[i].active = true;
				cell[i].Tag = i;
				cell[i].Click += CellClick;
				canva.AddView(cell[i]);
			}
			allow = true;
		}

		void Show()
		{
			for (int i = 0; i < N; i++)
			{
				if (grid[i] < 0)
				{
					cell[i].Visibility = ViewStates.Invisible;
					continue;
				}
				int s, r;
				Home(grid[i], cols, out s, out r);
				cell[i].set(s, r);
				cell[i].Back = false;
				cell[i].Visibility = ViewStates.Visible;
				cell[i].Gray = grid[i] == i;
			}
			infoupdate();
		}

		int Gap()
		{
			return Array.IndexOf(grid, -1);
		}

		// slides the cards between cell k and the gap; false when k is not in the gap's row or column
		bool Slide(int k)
		{
			int g = Gap();
			if (g < 0 || k == g)
				return false;
			int step;
			if (g / cols == k / cols)
				step = k > g ? 1 : -1;
			else if (g % cols == k % cols)
				step = k > g ? cols : -cols;
			else
				return false;
			while (g != k)
			{
				grid[g] = grid[g + step];
				g += step;
			}
			grid[k] = -1;
			return true;
		}

		bool Solved()
		{
			for (int i = 0; i < N - 1; i++)
				if (grid[i] != i)
					return false;
			return true;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			Data.s4et = Data.score == 1 ? 500 : 0;
			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			makecolumns();

			CColGen gen = new CColGen();
			gen.Generate(regenerate);
			for (int i = 0; i < N - 1; i++)
				grid[i] = i;
			grid[N - 1] = -1;
			// random slides from the solved position, so the deal can always be solved
			int moves = N * 20 + gen.r.Next(0, N);
			int last = -1;
			for (int m = 0; m < moves || Solved(); m++)
			{
				int g = Gap();
				List<int> nb = new List<int>();
				if (g % cols > 0) nb.Add(g - 1);
				if (g % cols < cols - 1) nb.Add(g + 1);
				if (g >= cols) nb.Add(g - cols);
				if (g < N - cols) nb.Add(g + cols);
				nb.Remove(last);
				int k = nb[gen.r.Next(0, nb.Count)];
				Slide(k);
				last = g;
			}
			Show();
			resize();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			dm(BoardState.ClearMsg);
		}

		void CellClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int k = (int)(sender as View).Tag;
			if (grid[k] < 0)
				return;
			if (Data.time == 0)
				StartTimer();
			int g = Gap();
			if (g / cols != k / cols && g % cols != k % cols)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			makeundo();
			Slide(k);
			Data.User1++;
			mSound.PlayEffect("/Sound/pick.mp3");
			Show();
			chk();
		}

		void chk()
		{
			if (!Solved())
				return;
			Data.stop = 0;
			undo.Clear();
			dm(BoardState.Undo);
			dm(BoardState.Win);
		}

		void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || grid == null)
				return false;
			Data.ToStream(stream);
			stream.Write(new byte[] { 217, 217, 217, 0 }, 0, 4);
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(rows);
			bw.Write(cols);
			for (int i = 0; i < N; i++)
				bw.Write(grid[i]);
			bw.Flush();
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			int pos = mBA.BOff(array, new byte[] { 217, 217, 217, 0 });
			if (pos < 0)
				return false;
			makecolumns();
			BinaryReader br = new BinaryReader(new MemoryStream(array, pos + 4, array.Length - pos - 4));
			br.ReadInt32();
			br.ReadInt32();
			for (int i = 0; i < N; i++)
				grid[i] = br.ReadInt32();
			if (!isundo)
				undo.Load();
			dm(BoardState.Undo);
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			Show();
			resize();
			StartTimer();
			Data.stop = 0;
			return true;
		}

		public override void Update()
		{
			if (cell != null)
				for (int i = 0; i < cell.Length; i++)
					cell[i].Invalidate();
		}

		void size(int w, int h)
		{
			Width = w;
			Height = h;
			resize();
		}

		void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || cell == null || !allow)
				return;
			int gap = (int)(3 * Data.metrics.Density);
			int ch = h / rows - gap;
			int cw = Card.swfromh(ch);
			while ((cw + gap) * cols > w)
				cw--;
			ch = Card.shfromw(cw);
			Cards._cw = cw;
			Cards._ch = ch;
			int x0 = (w - (cw + gap) * cols) / 2;
			int y0 = (h - (ch + gap) * rows) / 2;
			for (int i = 0; i < N; i++)
				cell[i].Size(cw, ch, x0 + (i % cols) * (cw + gap), y0 + (i / cols) * (ch + gap));
		}
	}
}
