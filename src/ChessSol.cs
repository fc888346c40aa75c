using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Chess order: move the pieces (chess moves, no captures) until each stands on a square marked with its kind.
	// The board has ggd.ca x ggd.ca squares and ggd.ct pieces.
	public class ChessSol : ChessCellBoard<ChessMoveCell>
	{
		int[,] goal;

		public ChessSol(RelativeLayout cnv) : base(cnv)
		{
		}

		protected override ChessMoveCell newcell(int r, int c)
		{
			ChessMoveCell m = new ChessMoveCell(r, c, goal[r, c]);
			m.che = (r + c) % 2 == 0 ? 1 : 0;
			m.SetBg(0);
			return m;
		}

		protected override void place(ChessMoveCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		protected override bool deal(Random rnd)
		{
			rows = cols = Math.Max(3, Math.Min(8, Data.ggd.ca));
			int count = Math.Max(2, Math.Min(rows * cols / 2, Data.ggd.ct));
			int[,] tiles = new int[rows, cols];
			goal = new int[rows, cols];
			for (int n = 0; n < count; )
			{
				int r = rnd.Next(rows), c = rnd.Next(cols);
				if (goal[r, c] != 0)
					continue;
				goal[r, c] = tiles[r, c] = 1 + rnd.Next(5);
				n++;
			}
			for (int n = 0; n < 12 * count || solved(tiles); n++)
			{
				List<ITEM> from = new List<ITEM>();
				List<ITEM> to = new List<ITEM>();
				for (int r = 0; r < rows; r++)
					for (int c = 0; c < cols; c++)
						if (tiles[r, c] > 0)
							foreach (ITEM t in reach(tiles, r, c))
							{
								from.Add(new ITEM(r, c));
								to.Add(t);
							}
				if (from.Count == 0)
					break;
				int k = rnd.Next(from.Count);
				tiles[to[k].r, to[k].c] = tiles[from[k].r, from[k].c];
				tiles[from[k].r, from[k].c] = 0;
			}
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetTile(tiles[r, c]);
			Data.User2 = count;
			showgoal();
			return true;
		}

		bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols;
		}

		bool solved(int[,] tiles)
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (goal[r, c] != 0 && tiles[r, c] != goal[r, c])
						return false;
			return true;
		}

		int[,] position()
		{
			int[,] t = new int[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					t[r, c] = cells[r, c].tile;
			return t;
		}

		// the empty squares the piece on r,c reaches
		List<ITEM> reach(int[,] tiles, int r, int c)
		{
			List<ITEM> v = new List<ITEM>();
			int[][] d;
			bool slide = true;
			switch (tiles[r, c])
			{
				case 1: d = around; slide = false; break;
				case 2: d = jumps; slide = false; break;
				case 3: d = around; break;
				case 4: d = diag; break;
				case 5: d = line; break;
				default: return v;
			}
			foreach (int[] s in d)
			{
				for (int i = r + s[0], j = c + s[1]; square(i, j) && tiles[i, j] == 0; i += s[0], j += s[1])
				{
					v.Add(new ITEM(i, j));
					if (!slide)
						break;
				}
			}
			return v;
		}

		// a square waiting for its piece shows the piece small (bg 1); a placed piece is drawn in the selection colour
		void showgoal()
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetBg(goal[r, c] != 0 && cells[r, c].tile != goal[r, c] ? 1 : 0);
		}

		void Deselect()
		{
			if (sel != null)
			{
				sel.che = 1 - sel.che;
				sel.Show();
			}
			variants.Clear();
			sel = null;
		}

		protected override void cell_Click(object sender, EventArgs e)
		{
			if (Data.stop > 0 || Data.state != 0)
				return;
			ChessMoveCell m = sender as ChessMoveCell;
			if (m == null)
				return;
			if (sel != null)
			{
				foreach (ITEM i in variants)
					if (i.r == m.row && i.c == m.col)
					{
						move(sel, m);
						return;
					}
				bool same = sel == m;
				Deselect();
				if (same)
					return;
			}
			if (m.tile == 0)
				return;
			variants = reach(position(), m.row, m.col);
			if (variants.Count == 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			sel = m;
			m.che = 1 - m.che;
			m.Show();
		}

		void move(ChessMoveCell from, ChessMoveCell to)
		{
			Deselect();
			beginmove();
			to.SetTile(from.tile);
			from.EmptyCell();
			showgoal();
			Data.User1++;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (solved(position()))
				win(100 * Data.User2 - 5 * Data.User1 - Data.time);
		}

		protected override void savecells(Stream stream)
		{
			foreach (ChessMoveCell c in cells)
			{
				stream.WriteByte((byte)goal[c.row, c.col]);
				stream.WriteByte((byte)c.tile);
			}
		}

		protected override void loadcells(byte[] array, int off)
		{
			goal = new int[rows, cols];
			int[,] tiles = new int[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					goal[r, c] = array[off++];
					tiles[r, c] = array[off++];
				}
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetTile(tiles[r, c]);
			showgoal();
		}
	}
}
