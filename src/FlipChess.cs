using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Flip chess: a piece captures only a piece of the other colour, until one piece is left.
	// In CHESSFLIP the capturing piece then turns to the other colour; in CHESSFLIPS it keeps its colour.
	public class FlipChess : ChessCellBoard<FlipCell>
	{
		bool flip
		{
			get
			{
				return Data.mode != Games.CHESSFLIPS;
			}
		}

		public FlipChess(RelativeLayout cnv) : base(cnv)
		{
		}

		protected override FlipCell newcell(int r, int c)
		{
			FlipCell m = new FlipCell(r, c, 0);
			m.che = (r + c) % 2 == 0 ? 1 : 0;
			m.SetGround();
			return m;
		}

		protected override void place(FlipCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		protected override bool deal(Random rnd)
		{
			CFSetList.MakeList();
			FlipSet set = pick(rnd, CFSetList.names, CFSetList.Load);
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
						cells[r, c].SetTile(!set.random && t % 10 > 0 && t % 10 <= 5 && t / 10 <= 1 ? t : 0);
					}
				}
			if (set.random)
			{
				List<int> types = new List<int>();
				foreach (int t in new[] { set.t1, set.t2, set.t3, set.t4, set.t5, set.t6, set.t7 })
					if (t > 0 && t <= 5)
						types.Add(t);
				if (types.Count == 0)
					types.AddRange(new[] { 1, 2, 3, 4, 5 });
				generate(rnd, set.shift, types);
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
			foreach (FlipCell c in cells)
				if (c.bg != -1 && c.tile > 0)
					n++;
			return n;
		}

		// capture: the squares with a piece that piece pc on r,c attacks; else the empty squares it reaches
		List<ITEM> reach(int pc, int r, int c, bool capture)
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
						if (capture)
							v.Add(new ITEM(i, j));
						break;
					}
					if (!capture)
						v.Add(new ITEM(i, j));
					if (!slide)
						break;
				}
			}
			return v;
		}

		List<ITEM> captures(int r, int c)
		{
			FlipCell m = cells[r, c];
			List<ITEM> v = reach(m.RealTile, r, c, true);
			v.RemoveAll(i => cells[i.r, i.c].Clr == m.Clr);
			return v;
		}

		// a solvable position: captures played backwards from a single piece
		void generate(Random rnd, int n, List<int> types)
		{
			List<ITEM> sq = new List<ITEM>();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (square(r, c))
						sq.Add(new ITEM(r, c));
			if (n > sq.Count)
				n = sq.Count;
			if (n < 2)
				n = 2;
			for (int attempt = 0; ; attempt++)
			{
				if (attempt > 0 && attempt % 50 == 0 && n > 2)
					n--;
				foreach (ITEM i in sq)
					cells[i.r, i.c].tile = 0;
				ITEM s = sq[rnd.Next(sq.Count)];
				cells[s.r, s.c].tile = types[rnd.Next(types.Count)] + 10 * rnd.Next(2);
				int cnt = 1;
				while (cnt < n)
				{
					List<ITEM> from = new List<ITEM>();
					List<ITEM> to = new List<ITEM>();
					foreach (ITEM i in sq)
					{
						FlipCell m = cells[i.r, i.c];
						if (m.tile == 0)
							continue;
						foreach (ITEM t in reach(m.RealTile, i.r, i.c, false))
						{
							from.Add(i);
							to.Add(t);
						}
					}
					if (from.Count == 0)
						break;
					int k = rnd.Next(from.Count);
					FlipCell x = cells[from[k].r, from[k].c];
					int clr = x.Clr;
					cells[to[k].r, to[k].c].tile = x.RealTile + 10 * (flip ? 1 - clr : clr);
					x.tile = types[rnd.Next(types.Count)] + 10 * (flip ? clr : 1 - clr);
					cnt++;
				}
				if (cnt == n || attempt > 400)
					break;
			}
			foreach (ITEM i in sq)
				cells[i.r, i.c].Show();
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
			FlipCell m = sender as FlipCell;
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

		void move(FlipCell from, FlipCell to)
		{
			Deselect();
			beginmove();
			to.SetTile(from.tile);
			if (flip)
				to.Clr = 1 - to.Clr;
			to.Show();
			from.EmptyCell();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (pieces() <= 1)
				win(100 * Data.User2 - Data.time);
			else if (!anymove())
				lost();
		}

		protected override void savecells(Stream stream)
		{
			foreach (FlipCell c in cells)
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
