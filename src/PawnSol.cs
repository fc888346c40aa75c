using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Pawn solitaire: the pieces capture all the pawns; every move captures a pawn, pawns never move.
	public class PawnSol : ChessCellBoard<AnnihilationCell>
	{
		const int pawn = 6;

		public PawnSol(RelativeLayout cnv) : base(cnv)
		{
		}

		protected override AnnihilationCell newcell(int r, int c)
		{
			AnnihilationCell m = new AnnihilationCell(r, c, 0);
			m.che = (r + c) % 2 == 0 ? 1 : 0;
			m.SetGround();
			return m;
		}

		protected override void place(AnnihilationCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		protected override bool deal(Random rnd)
		{
			PawnSetList.MakeList();
			PawnSet set = pick(rnd, PawnSetList.names, PawnSetList.Load);
			if (set == null)
				return false;

			rows = set.Rows();
			cols = set.Cols();
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					if (set.Board(r, c) > 0)
					{
						cells[r, c].SetBg(0);
						int t = set.Setup(r, c);
						cells[r, c].SetTile(t > 0 && t <= 5 ? t : t == 6 || t == 7 ? pawn : 0);
					}
				}
			Data.User2 = pawns();
			return true;
		}

		bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && cells[r, c].bg != -1;
		}

		int pawns()
		{
			int n = 0;
			foreach (AnnihilationCell c in cells)
				if (c.bg != -1 && c.tile == pawn)
					n++;
			return n;
		}

		// the squares with a piece that piece pc on r,c attacks
		List<ITEM> reach(int pc, int r, int c)
		{
			List<ITEM> v = new List<ITEM>();
			int[][] d;
			bool slide = false;
			switch (pc)
			{
				case 1: d = around; break;
				case 2: d = jumps; break;
				case 3: d = around; slide = true; break;
				case 4: d = diag; slide = true; break;
				case 5: d = line; slide = true; break;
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

		List<ITEM> captures(int r, int c)
		{
			AnnihilationCell m = cells[r, c];
			if (m.tile == 0 || m.tile == pawn)
				return new List<ITEM>();
			List<ITEM> v = reach(m.RealTile, r, c);
			v.RemoveAll(i => cells[i.r, i.c].tile != pawn);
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
			variants.Clear();
			sel = null;
		}

		protected override void cell_Click(object sender, EventArgs e)
		{
			if (Data.stop > 0 || Data.state != 0)
				return;
			AnnihilationCell m = sender as AnnihilationCell;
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
		}

		void move(AnnihilationCell from, AnnihilationCell to)
		{
			Deselect();
			beginmove();
			to.SetTile(from.tile);
			to.Steps = to.Steps + 1;
			to.Show();
			from.EmptyCell();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (pawns() == 0)
				win(100 * Data.User2 - Data.time);
			else if (!anymove())
				lost();
		}

		protected override void savecells(Stream stream)
		{
			foreach (AnnihilationCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
				stream.WriteByte((byte)c.tile);
			}
		}

		protected override void loadcells(byte[] array, int off)
		{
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
