using System;
using System.Collections.Generic;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// What the capture puzzles (Annihilation, Pawn solitaire) share: a tap picks a piece that can capture, a second tap
	// on one of its captures moves it there; the game is won when the board is cleared as its rules say, lost when no
	// capture is left.
	public abstract class CaptureBoard : ChessCellBoard<AnnihilationCell>
	{
		protected CaptureBoard(RelativeLayout cnv) : base(cnv)
		{
		}

		// the squares the piece on r,c can capture on
		internal abstract List<ITEM> captures(int r, int c);

		// the board holds what a won game leaves
		protected abstract bool cleared();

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

		protected bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && cells[r, c].bg != -1;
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
			if (cleared())
				win(100 * Data.User2 - Data.time);
			else if (!anymove())
				lost();
		}
	}
}
