using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Annihilation: every move captures a piece (pawns too) until one piece is left; a level may limit the captures of each piece.
	public class ChessEater : CaptureBoard
	{
		static readonly int[][] up = { new[] { -1, -1 }, new[] { -1, 1 } };
		static readonly int[][] down = { new[] { 1, -1 }, new[] { 1, 1 } };

		int limit = -1;

		public ChessEater(RelativeLayout cnv) : base(cnv)
		{
		}

		protected override bool deal(Random rnd)
		{
			CESetList.MakeList();
			AnnihilationSet set = pick(rnd, CESetList.names, CESetList.Load);
			if (set == null)
				return false;

			rows = set.Rows();
			cols = set.Cols();
			limit = set.addon;
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					if (set.Board(r, c) > 0)
					{
						cells[r, c].SetBg(0);
						int t = set.Setup(r, c);
						cells[r, c].SetTile(!set.random && t > 0 && t <= 7 ? t : 0);
					}
				}
			if (set.random)
			{
				List<int> types = new List<int>();
				foreach (int t in new[] { set.t1, set.t2, set.t3, set.t4, set.t5, set.t6, set.t7 })
					if (t > 0 && t <= 7)
						types.Add(t);
				if (types.Count == 0)
					types.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7 });
				generate(rnd, set.shift, types);
			}
			Data.User2 = pieces();
			return true;
		}

		int pieces()
		{
			int n = 0;
			foreach (AnnihilationCell c in cells)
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
				case 6: d = up; break;
				case 7: d = down; break;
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

		protected override bool cleared()
		{
			return pieces() <= 1;
		}

		internal override List<ITEM> captures(int r, int c)
		{
			AnnihilationCell m = cells[r, c];
			if (m.tile == 0 || (limit > 0 && m.Steps >= limit))
				return new List<ITEM>();
			return reach(m.RealTile, r, c, true);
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
				cells[s.r, s.c].tile = types[rnd.Next(types.Count)];
				int cnt = 1;
				while (cnt < n)
				{
					List<ITEM> from = new List<ITEM>();
					List<ITEM> to = new List<ITEM>();
					foreach (ITEM i in sq)
					{
						AnnihilationCell m = cells[i.r, i.c];
						if (m.tile == 0 || (limit > 0 && m.Steps >= limit))
							continue;
						int back = m.RealTile == 6 ? 7 : m.RealTile == 7 ? 6 : m.RealTile;
						foreach (ITEM t in reach(back, i.r, i.c, false))
						{
							from.Add(i);
							to.Add(t);
						}
					}
					if (from.Count == 0)
						break;
					int k = rnd.Next(from.Count);
					cells[to[k].r, to[k].c].tile = cells[from[k].r, from[k].c].tile + 10;
					cells[from[k].r, from[k].c].tile = types[rnd.Next(types.Count)];
					cnt++;
				}
				if (cnt == n || attempt > 400)
					break;
			}
			foreach (ITEM i in sq)
				cells[i.r, i.c].SetTile(cells[i.r, i.c].RealTile);
		}

		protected override void savecells(Stream stream)
		{
			stream.WriteByte((byte)(limit + 1));
			foreach (AnnihilationCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
				stream.WriteByte((byte)c.tile);
			}
		}

		protected override void loadcells(byte[] array, int off)
		{
			limit = array[off++] - 1;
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
