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
	public class PUBoard : CardPuzzleBoard
	{
		Card[] cell;
		int[] grid;
		int rows = 4, cols = 4;

		public PUBoard(RelativeLayout cnv) : base(cnv)
		{
			startscore = 500;
			timecost = 1;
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
				cell[i] = tapcard(i, CellClick);
			allow = true;
		}

		protected override void Show()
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

		protected override void newdeal(bool regenerate)
		{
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
			if (Solved())
				win();
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || grid == null)
				return false;
			Data.ToStream(stream);
			BinaryWriter bw = block(stream, 0);
			bw.Write(rows);
			bw.Write(cols);
			for (int i = 0; i < N; i++)
				bw.Write(grid[i]);
			bw.Flush();
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			BinaryReader br = block(array, 0);
			if (br == null)
				return false;
			makecolumns();
			br.ReadInt32();
			br.ReadInt32();
			for (int i = 0; i < N; i++)
				grid[i] = br.ReadInt32();
			return loaded(isundo);
		}

		public override void Update()
		{
			if (cell != null)
				for (int i = 0; i < cell.Length; i++)
					cell[i].Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || cell == null || !allow)
				return;
			int gap = (int)(3 * Data.metrics.Density);
			int ch = h / rows - gap;
			int cw = fit(ref ch, cols, gap, w);
			int x0 = (w - (cw + gap) * cols) / 2;
			int y0 = (h - (ch + gap) * rows) / 2;
			for (int i = 0; i < N; i++)
				cell[i].Size(cw, ch, x0 + (i % cols) * (cw + gap), y0 + (i / cols) * (ch + gap));
		}
	}
}
