using System.Collections.Generic;
using System.IO;
using Android.Widget;

namespace fenmevan
{
	// Flip-side pegs on the boards of Data/flippg.txt.
	// #board digits: 0 no hole, 1 peg, 2 empty hole. #set digits: the side the peg shows (0 or 1).
	// A peg jumps in a straight line over 1..shift pegs into the empty hole behind them; the jumped
	// pegs stay and turn over. The pegs must all show side needcolor (-1: all the same side).
	public class FlipPeg : PegBoard<FlipPegCell>
	{
		FPSet set;

		public FlipPeg(RelativeLayout cnv) : base(cnv, "flippeglevel")
		{
		}

		protected override int levels()
		{
			FPSetList.MakeList();
			return FPSetList.names.Count;
		}

		protected override bool load(int n)
		{
			set = FPSetList.Load(FPSetList.names[n]);
			if (set == null) return false;
			rules(set.Rows(), set.Cols(), set.shift, set.triangular, set.direct, set.diagonal, set.canremovefirst);
			return true;
		}

		protected override FlipPegCell newcell(int r, int c)
		{
			return new FlipPegCell(r, c, set.shift);
		}

		protected override void deal()
		{
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					FlipPegCell cell = cells[r, c];
					int b = set.Board(r, c);
					if (b < 1 || b > 4)
					{
						cell.SetGround();
						continue;
					}
					cell.selected = 0;
					cell.che = (r + c) % 2;
					cell.bg = 0;
					cell.tile = (b == 1 || b == 3) ? 1 + (set.Setup(r, c) == 1 ? 10 : 0) : 0;
					cell.Show();
				}
			}
		}

		protected override void savecell(Stream stream, FlipPegCell m)
		{
			stream.WriteByte((byte)(m.bg + 1));
			stream.WriteByte((byte)m.tile);
		}

		protected override void loadcell(FlipPegCell m, int bg, int tile)
		{
			m.bg = bg;
			m.tile = tile;
			m.che = (m.row + m.col) % 2;
			m.selected = 0;
			m.Show();
		}

		protected override int row(FlipPegCell m)
		{
			return m.row;
		}

		protected override int col(FlipPegCell m)
		{
			return m.col;
		}

		protected override bool noboard(FlipPegCell m)
		{
			return m.IsNoBoard();
		}

		protected override bool empty(FlipPegCell m)
		{
			return m.IsEmpty();
		}

		protected override void select(FlipPegCell m, bool state)
		{
			m.Select(state);
		}

		protected override void clear(FlipPegCell m)
		{
			m.EmptyCell();
		}

		protected override void jump(FlipPegCell from, FlipPegCell to, List<FlipPegCell> over)
		{
			int t = from.tile;
			from.EmptyCell();
			foreach (FlipPegCell o in over) o.ClrFlip();
			to.SetTile(t);
			Data.s4et += over.Count;
		}

		protected override void place(FlipPegCell m, int sz, int x, int y)
		{
			m.Set(sz, sz, x, y);
		}

		protected override bool won()
		{
			int side = set.needcolor;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					if (!IsPeg(r, c)) continue;
					if (side < 0) side = cells[r, c].Clr;
					if (cells[r, c].Clr != side) return false;
				}
			}
			return true;
		}

		protected override int score()
		{
			int b = 1000 - Data.time - 10 * Data.s4et;
			return b < 10 ? 10 : b;
		}
	}
}
