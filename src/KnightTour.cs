using System;
using System.Collections.Generic;
using System.IO;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// The knight's tour: the knight visits every square of the board once.
	// sel is the knight's square, null before the first move.
	public class KnightTour : ChessCellBoard<CSMoveCell>
	{
		const int knight = 2;

		public KnightTour(RelativeLayout cnv) : base(cnv)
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
			KTSetList.MakeList();
			KTSet set = pick(rnd, KTSetList.names, KTSetList.Load);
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
						if (set.Setup(r, c) == knight && sel == null)
						{
							sel = cells[r, c];
							sel.SetTile(knight);
						}
					}
				}
			Data.User2 = squares();
			mark();
			return true;
		}

		bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && cells[r, c].bg != -1;
		}

		int squares()
		{
			int n = 0;
			foreach (CSMoveCell c in cells)
				if (c.bg != -1)
					n++;
			return n;
		}

		int visited()
		{
			int n = 0;
			foreach (CSMoveCell c in cells)
				if (c.bg != -1 && (c.tile == knight || c.dest == knight))
					n++;
			return n;
		}

		// the squares the knight can go to; before the first move, every square
		List<ITEM> jumpsfrom()
		{
			List<ITEM> v = new List<ITEM>();
			if (sel == null)
			{
				for (int r = 0; r < rows; r++)
					for (int c = 0; c < cols; c++)
						if (square(r, c))
							v.Add(new ITEM(r, c));
				return v;
			}
			foreach (int[] s in jumps)
			{
				int i = sel.row + s[0], j = sel.col + s[1];
				if (square(i, j) && cells[i, j].dest != knight && cells[i, j].tile != knight)
					v.Add(new ITEM(i, j));
			}
			return v;
		}

		void mark()
		{
			foreach (ITEM i in variants)
				cells[i.r, i.c].Select(false);
			variants = jumpsfrom();
			if (sel != null)
				foreach (ITEM i in variants)
					cells[i.r, i.c].Select(true);
		}

		protected override void cell_Click(object sender, EventArgs e)
		{
			if (Data.stop > 0 || Data.state != 0)
				return;
			CSMoveCell m = sender as CSMoveCell;
			if (m == null || m.bg == -1)
				return;
			foreach (ITEM i in variants)
				if (i.r == m.row && i.c == m.col)
				{
					move(m);
					return;
				}
			mSound.PlayEffect("/Sound/Error.mp3");
		}

		void move(CSMoveCell to)
		{
			beginmove();
			if (sel != null)
			{
				sel.EmptyCell();
				sel.SetDest(knight);
			}
			sel = to;
			sel.SetTile(knight);
			mark();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (visited() == Data.User2)
				win(20 * Data.User2 - Data.time);
			else if (variants.Count == 0)
				lost();
		}

		protected override void savecells(Stream stream)
		{
			foreach (CSMoveCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
				stream.WriteByte((byte)c.tile);
				stream.WriteByte((byte)c.dest);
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
					int d = array[off++];
					if (bg >= 0)
					{
						cells[r, c].SetBg(bg);
						cells[r, c].SetTile(t);
						cells[r, c].SetDest(d);
						if (t == knight)
							sel = cells[r, c];
					}
				}
			mark();
		}
	}
}
