using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// What the peg boards share: their levels in turn, a grid of T cells, the timer, undo, the saved state, the
	// straight jumps over 1..shift pegs in the level's directions and the layout of the grid. A board loads its
	// level, deals its pegs and says what a jump does and when the game is won.
	public abstract class PegBoard<T> : CGameEngine where T : View
	{
		protected T[,] cells;
		protected int rows;
		protected int cols;
		int _w;
		int _h;
		T selected;
		static readonly byte[] pref = new byte[] { 0xD3, 0xD3, 0xD3, 0 };
		readonly string levelkey;
		// the rules of the level loaded
		int lrows;
		int lcols;
		int shift;
		int triangular;
		int direct;
		int diagonal;
		int canremovefirst;

		protected PegBoard(RelativeLayout cnv, string levelkey) : base(cnv)
		{
			this.levelkey = levelkey;
			Stat.Load();
		}

		// how many levels the board's list has
		protected abstract int levels();

		// loads level n of the list and passes its rules on; false when it does not load
		protected abstract bool load(int n);

		protected abstract T newcell(int r, int c);

		// puts the level's pegs on the cells
		protected abstract void deal();

		// the cell's two bytes of the saved state, bg + 1 and tile
		protected abstract void savecell(Stream stream, T m);

		protected abstract void loadcell(T m, int bg, int tile);

		protected abstract int row(T m);

		protected abstract int col(T m);

		protected abstract bool noboard(T m);

		protected abstract bool empty(T m);

		protected abstract void select(T m, bool state);

		// takes the peg off
		protected abstract void clear(T m);

		// the peg at from lands on to over the pegs over
		protected abstract void jump(T from, T to, List<T> over);

		// the pegs left win the game
		protected abstract bool won();

		// Data.s4et once the game is won
		protected abstract int score();

		protected abstract void place(T m, int sz, int x, int y);

		protected void rules(int rows, int cols, int shift, int triangular, int direct, int diagonal, int canremovefirst)
		{
			lrows = rows;
			lcols = cols;
			this.shift = shift;
			this.triangular = triangular;
			this.direct = direct;
			this.diagonal = diagonal;
			this.canremovefirst = canremovefirst;
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose()
		{
		}

		public override void autofinishStart()
		{
		}

		public override void DealNext()
		{
			Data.stop = 0;
		}

		public override void DealGolf()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		bool LoadSet(int n)
		{
			int count = levels();
			if (count == 0) return false;
			if (n < 0 || n >= count) n = 0;
			return load(n);
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			Data.state = 0;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.show = 0;
			Data.User1 = 0;
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();

			int count = levels();
			int n = mSettings.LoadInt(levelkey, -1);
			if (!regenerate || n < 0) n++;
			if (n < 0 || n >= count) n = 0;
			mSettings.SaveInt(levelkey, n);
			Data.curgen = n;

			if (!regenerate)
			{
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}
			if (!LoadSet(n)) return;
			makecells();
			deal();
			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		void makecells()
		{
			canva.RemoveAllViews();
			selected = null;
			rows = lrows;
			cols = lcols;
			cells = new T[rows, cols];
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					T cell = newcell(r, c);
					cell.Click += Cell_Click;
					canva.AddView(cell);
					cells[r, c] = cell;
				}
			}
		}

		void makeundo()
		{
			MemoryStream ss = new MemoryStream();
			SaveStateToStream(ss, true);
			undo.Add(new UndoItem(ss));
			dm(BoardState.Undo);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || cells == null) return false;
			Data.ToStream(stream);
			stream.Write(pref, 0, pref.Length);
			stream.WriteByte((byte)rows);
			stream.WriteByte((byte)cols);
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					savecell(stream, cells[r, c]);
				}
			}
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			if (!Data.FromBytes(array)) return false;
			int p = mBA.BOff(array, pref);
			if (p < 0) return false;
			p += pref.Length;
			if (!LoadSet(Data.curgen)) return false;
			int r0 = array[p++];
			int c0 = array[p++];
			if (r0 != lrows || c0 != lcols || p + r0 * c0 * 2 > array.Length) return false;
			if (cells == null || rows != r0 || cols != c0) makecells();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					loadcell(cells[r, c], array[p] - 1, array[p + 1]);
					p += 2;
				}
			}
			selected = null;
			if (!isundo) undo.Load();
			dm(BoardState.Undo);
			Data.show = 0;
			dm(BoardState.SpecialButton);
			Data.stop = 0;
			StartTimer();
			infoupdate();
			resize();
			return true;
		}

		List<int[]> Dirs()
		{
			List<int[]> d = new List<int[]>();
			if (triangular != 0)
			{
				d.Add(new int[] { 0, 1 }); d.Add(new int[] { 0, -1 });
				d.Add(new int[] { 1, 0 }); d.Add(new int[] { -1, 0 });
				d.Add(new int[] { 1, 1 }); d.Add(new int[] { -1, -1 });
				return d;
			}
			if (direct != 0)
			{
				d.Add(new int[] { 0, 1 }); d.Add(new int[] { 0, -1 });
				d.Add(new int[] { 1, 0 }); d.Add(new int[] { -1, 0 });
			}
			if (diagonal != 0)
			{
				d.Add(new int[] { 1, 1 }); d.Add(new int[] { -1, -1 });
				d.Add(new int[] { 1, -1 }); d.Add(new int[] { -1, 1 });
			}
			return d;
		}

		int MaxOver
		{
			get { return shift > 1 ? shift : 1; }
		}

		protected bool IsPeg(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && !noboard(cells[r, c]) && !empty(cells[r, c]);
		}

		bool IsHole(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && empty(cells[r, c]);
		}

		// the pegs jumped over when the peg at from lands on to, null when that is no move
		List<T> JumpOver(T from, T to)
		{
			if (!IsHole(row(to), col(to))) return null;
			int dr = row(to) - row(from);
			int dc = col(to) - col(from);
			foreach (int[] d in Dirs())
			{
				int k = d[0] != 0 ? dr / d[0] : dc / d[1];
				if (k < 2 || k - 1 > MaxOver || dr != d[0] * k || dc != d[1] * k) continue;
				List<T> over = new List<T>();
				for (int i = 1; i < k; i++)
				{
					int r = row(from) + d[0] * i, c = col(from) + d[1] * i;
					if (!IsPeg(r, c)) { over = null; break; }
					over.Add(cells[r, c]);
				}
				if (over != null) return over;
			}
			return null;
		}

		bool CanMove(T from)
		{
			if (!IsPeg(row(from), col(from))) return false;
			foreach (int[] d in Dirs())
			{
				for (int i = 1; i <= MaxOver; i++)
				{
					int r = row(from) + d[0] * i, c = col(from) + d[1] * i;
					if (!IsPeg(r, c)) break;
					if (IsHole(r + d[0], c + d[1])) return true;
				}
			}
			return false;
		}

		bool HasMove()
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (CanMove(cells[r, c])) return true;
			return false;
		}

		bool NoHole()
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (empty(cells[r, c])) return false;
			return true;
		}

		void Deselect()
		{
			if (selected != null) select(selected, false);
			selected = null;
		}

		void Cell_Click(object sender, EventArgs e)
		{
			T cell = sender as T;
			if (cell == null || cells == null || noboard(cell)) return;
			if (Data.stop != 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			dm(BoardState.ClearMsg);
			if (!empty(cell))
			{
				if (canremovefirst != 0 && NoHole())
				{
					makeundo();
					Deselect();
					clear(cell);
					mSound.PlayEffect("/Sound/pick.mp3");
					infoupdate();
					chk();
					return;
				}
				if (selected == cell)
				{
					Deselect();
					return;
				}
				Deselect();
				if (CanMove(cell))
				{
					selected = cell;
					select(cell, true);
				}
				else
				{
					mSound.PlayEffect("/Sound/Error.mp3");
				}
				return;
			}
			if (selected == null) return;
			List<T> over = JumpOver(selected, cell);
			if (over == null)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			makeundo();
			T from = selected;
			Deselect();
			jump(from, cell, over);
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			infoupdate();
			chk();
		}

		void chk()
		{
			if (NoHole()) return;
			if (won())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				Data.s4et = score();
				infoupdate();
				dm(BoardState.Win);
				return;
			}
			if (!HasMove())
			{
				StopTimer();
				dm(BoardState.None, Res.ByName("YOULOST"));
			}
		}

		void size(int w, int h)
		{
			_w = w;
			_h = h;
			resize();
		}

		void resize()
		{
			if (_w <= 0 || _h <= 0 || cells == null || rows == 0 || cols == 0) return;
			int sz = Math.Min(_w / cols, _h / rows);
			if (sz < 2) return;
			int ox = (_w - sz * cols) / 2;
			int oy = (_h - sz * rows) / 2;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					int x = ox + c * sz + (triangular != 0 ? (rows - 1 - r) * sz / 2 : 0);
					place(cells[r, c], sz - 2, x + 1, oy + r * sz + 1);
				}
			}
		}
	}
}
