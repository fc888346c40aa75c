using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Pawn solitaire: the pieces capture all the pawns; every move captures a pawn, pawns never move.
	public class PawnSol : CaptureBoard
	{
		const int pawn = 6;

		public PawnSol(RelativeLayout cnv) : base(cnv)
		{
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

		protected override bool cleared()
		{
			return pawns() == 0;
		}

		internal override List<ITEM> captures(int r, int c)
		{
			AnnihilationCell m = cells[r, c];
			if (m.tile == 0 || m.tile == pawn)
				return new List<ITEM>();
			List<ITEM> v = reach(m.RealTile, r, c);
			v.RemoveAll(i => cells[i.r, i.c].tile != pawn);
			return v;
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
