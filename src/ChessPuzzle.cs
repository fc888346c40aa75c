using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Chess solitaire: every move captures a piece, until only needcount pieces are left.
	public class ChessPuzzle : ChessCellBoard<CSMoveCell>
	{
		int need = 1;

		public ChessPuzzle(RelativeLayout cnv) : base(cnv)
		{
		}

		protected override CSMoveCell newcell(int r, int c)
		{
			CSMoveCell m = new CSMoveCell(r, c, 0);
			m.che = (r + c) % 2 == 0 ? 1 : 0;
			m.SetGround();
			return m;
		}

		protected override void place(CSMoveCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		protected override bool deal(Random rnd)
		{
			CSSetList.MakeList();
			CSSet set = pick(rnd, CSSetList.names, CSSetList.Load);
			if (set == null)
				return false;

			rows = set.Rows();
			cols = set.Cols();
			need = set.needcount > 0 ? set.needcount : 1;
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					if (set.Board(r, c) > 0)
					{
						cells[r, c].SetBg(0);
						int t = set.Setup(r, c);
						cells[r, c].SetTile(t > 0 && t <= 5 ? t : 0);
					}
				}
			Data.User2 = pieces();
			return true;
		}

		bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && cells[r, c].bg != -1;
		}

		int pieces()
		{
			int n = 0;
			foreach (CSMoveCell c in cells)
				if (c.bg != -1 && c.tile > 0)
					n++;
			return n;
		}

		// squares with a piece that the piece on r,c attacks
		List<ITEM> captures(int r, int c)
		{
			List<ITEM> v = new List<ITEM>();
			int[][] d;
			bool slide = true;
			switch (cells[r, c].tile)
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
				for (int i = r + s[0], j = c + s[1]; square(i, j); i += s[0], j += s[1])
				{
					if (cells[i, j].tile > 0)
					{
						v.Add(new ITEM(i, j));
						break;
					}
					if (!slide)
						break;
				}
			}
			return v;
		}

		bool anymove()
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (square(r, c) && cells[r, c].tile > 0 && captures(r, c).Count > 0)
						return true;
			return false;
		}

		void Deselect()
		{
			if (sel != null)
				sel.Select(false);
			foreach (ITEM i in variants)
				cells[i.r, i.c].SetDest(0);
			variants.Clear();
			sel = null;
		}

		protected override void cell_Click(object sender, EventArgs e)
		{
			if (Data.stop > 0 || Data.state != 0)
				return;
			CSMoveCell m = sender as CSMoveCell;
			if (m == null || m.bg == -1 || m.tile == 0)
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
			variants = captures(m.row, m.col);
			if (variants.Count == 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			sel = m;
			m.Select(true);
			foreach (ITEM i in variants)
				cells[i.r, i.c].SetDest(m.tile);
		}

		void move(CSMoveCell from, CSMoveCell to)
		{
			Deselect();
			beginmove();
			to.SetTile(from.tile);
			from.EmptyCell();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (pieces() <= need)
				win(100 * Data.User2 - Data.time);
			else if (!anymove())
				lost();
		}

		protected override void savecells(Stream stream)
		{
			stream.WriteByte((byte)need);
			foreach (CSMoveCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
				stream.WriteByte((byte)c.tile);
			}
		}

		protected override void loadcells(byte[] array, int off)
		{
			need = array[off++];
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					int bg = array[off++] - 1;
					int t = array[off++];
					if (bg >= 0)
					{
						cells[r, c].SetBg(bg);
						cells[r, c].SetTile(t);
					}
				}
		}
	}
}
