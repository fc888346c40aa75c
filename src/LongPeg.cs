using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;

namespace fenmevan
{
	// Peg solitaire on the boards of Data/longpg.txt.
	// #board digits: 0 no hole, 1 peg, 2 empty hole, 3 peg on a target hole, 4 empty target hole.
	// #set digits: the kind of the peg (1-5), 0 = 1. A peg jumps in a straight line over 1..shift pegs
	// into the empty hole behind them and the jumped pegs are removed.
	public class LongPeg : PegBoard<LPCell>
	{
		LPSet set;

		public LongPeg(RelativeLayout cnv) : base(cnv, "longpeglevel")
		{
		}

		protected override int levels()
		{
			LPSetList.MakeList();
			return LPSetList.names.Count;
		}

		protected override bool load(int n)
		{
			set = LPSetList.Load(LPSetList.names[n]);
			if (set == null) return false;
			rules(set.Rows(), set.Cols(), set.shift, set.triangular, set.direct, set.diagonal, set.canremovefirst);
			return true;
		}

		protected override LPCell newcell(int r, int c)
		{
			return new LPCell(r, c, set.shift);
		}

		protected override void deal()
		{
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					LPCell cell = cells[r, c];
					int b = set.Board(r, c);
					if (b < 1 || b > 4)
					{
						cell.SetGround();
						continue;
					}
					int t = set.Setup(r, c);
					if (t < 1 || t > 5) t = 1;
					cell.selected = 0;
					cell.che = (b >= 3) ? 1 : 0;
					cell.bg = cell.che;
					cell.tile = (b == 1 || b == 3) ? t : 0;
					cell.Show();
				}
			}
		}

		protected override void savecell(Stream stream, LPCell m)
		{
			stream.WriteByte((byte)(m.bg + 1));
			stream.WriteByte((byte)m.tile);
		}

		protected override void loadcell(LPCell m, int bg, int tile)
		{
			m.bg = bg;
			m.tile = tile;
			m.che = m.bg == 1 ? 1 : 0;
			m.selected = 0;
			m.Show();
		}

		protected override int row(LPCell m)
		{
			return m.row;
		}

		protected override int col(LPCell m)
		{
			return m.col;
		}

		protected override bool noboard(LPCell m)
		{
			return m.IsNoBoard();
		}

		protected override bool empty(LPCell m)
		{
			return m.IsEmpty();
		}

		protected override void select(LPCell m, bool state)
		{
			m.Select(state);
		}

		protected override void clear(LPCell m)
		{
			m.EmptyCell();
		}

		protected override void jump(LPCell from, LPCell to, List<LPCell> over)
		{
			int t = from.tile;
			from.EmptyCell();
			foreach (LPCell o in over) o.EmptyCell();
			to.SetTile(t);
			Data.s4et += over.Count * over.Count;
		}

		protected override void place(LPCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		bool Fits()
		{
			bool targets = false;
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (cells[r, c].che == 1 && !cells[r, c].IsNoBoard()) targets = true;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					if (!IsPeg(r, c)) continue;
					if (targets && cells[r, c].che != 1) return false;
					if (set.needcolor >= 0 && cells[r, c].tile != set.needcolor) return false;
				}
			}
			return true;
		}

		int Pegs()
		{
			int n = 0;
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (IsPeg(r, c)) n++;
			return n;
		}

		protected override bool won()
		{
			return Pegs() <= Math.Max(1, set.needcount) && Fits();
		}

		protected override int score()
		{
			int b = 1000 - Data.time;
			if (b < 0) b = 0;
			return Data.s4et + 100 + b;
		}
	}
}
