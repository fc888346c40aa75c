using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Chess order: move the pieces (chess moves, no captures) until each stands on a square marked with its kind.
	// The board has ggd.ca x ggd.ca squares and ggd.ct pieces.
	public class ChessSol : CGameEngine
	{
		static readonly int[][] around = { new[] { -1, -1 }, new[] { -1, 0 }, new[] { -1, 1 }, new[] { 0, -1 }, new[] { 0, 1 }, new[] { 1, -1 }, new[] { 1, 0 }, new[] { 1, 1 } };
		static readonly int[][] jumps = { new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 }, new[] { 2, -1 }, new[] { 2, 1 } };
		static readonly int[][] diag = { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } };
		static readonly int[][] line = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
		static readonly byte[] pref = { 0xD3, 0xD3, 0xD3, 0x01 };

		ChessMoveCell[,] cells;
		int rows, cols;
		int[,] goal;
		ChessMoveCell sel;
		List<ITEM> variants = new List<ITEM>();

		int mainWidth;
		int mainHeight;

		public ChessSol(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left, e.Bottom - e.Top);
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

		public override void Update()
		{
			if (cells != null)
				foreach (ChessMoveCell c in cells)
					c.Show();
		}

		static Random seeded(bool regenerate)
		{
			int rp = mSettings.LoadInt("rpos", 0);
			if (!regenerate)
			{
				if (mVersion.IsTrial)
				{
					rp++;
					if (rp > 10 || rp < 1)
						rp = 1;
				}
				else
					rp = (int)DateTime.Now.Ticks;
				mSettings.SaveInt("rpos", rp);
			}
			Data.curgen = rp;
			return new Random(rp);
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			Data.state = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.s4et = 0;
			Data.User1 = 0;
			Data.User2 = 0;
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

			Random rnd = seeded(regenerate);
			rows = cols = Math.Max(3, Math.Min(8, Data.ggd.ca));
			int count = Math.Max(2, Math.Min(rows * cols / 2, Data.ggd.ct));
			int[,] tiles = new int[rows, cols];
			goal = new int[rows, cols];
			for (int n = 0; n < count; )
			{
				int r = rnd.Next(rows), c = rnd.Next(cols);
				if (goal[r, c] != 0)
					continue;
				goal[r, c] = tiles[r, c] = 1 + rnd.Next(5);
				n++;
			}
			for (int n = 0; n < 12 * count || solved(tiles); n++)
			{
				List<ITEM> from = new List<ITEM>();
				List<ITEM> to = new List<ITEM>();
				for (int r = 0; r < rows; r++)
					for (int c = 0; c < cols; c++)
						if (tiles[r, c] > 0)
							foreach (ITEM t in reach(tiles, r, c))
							{
								from.Add(new ITEM(r, c));
								to.Add(t);
							}
				if (from.Count == 0)
					break;
				int k = rnd.Next(from.Count);
				tiles[to[k].r, to[k].c] = tiles[from[k].r, from[k].c];
				tiles[from[k].r, from[k].c] = 0;
			}
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetTile(tiles[r, c]);
			Data.User2 = count;
			showgoal();

			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		void makecells()
		{
			canva.RemoveAllViews();
			sel = null;
			variants.Clear();
			cells = new ChessMoveCell[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					ChessMoveCell m = new ChessMoveCell(r, c, goal[r, c]);
					m.che = (r + c) % 2 == 0 ? 1 : 0;
					m.SetBg(0);
					m.Click += cell_Click;
					canva.AddView(m);
					cells[r, c] = m;
				}
		}

		bool square(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols;
		}

		bool solved(int[,] tiles)
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					if (goal[r, c] != 0 && tiles[r, c] != goal[r, c])
						return false;
			return true;
		}

		int[,] position()
		{
			int[,] t = new int[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					t[r, c] = cells[r, c].tile;
			return t;
		}

		// the empty squares the piece on r,c reaches
		List<ITEM> reach(int[,] tiles, int r, int c)
		{
			List<ITEM> v = new List<ITEM>();
			int[][] d;
			bool slide = true;
			switch (tiles[r, c])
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
				for (int i = r + s[0], j = c + s[1]; square(i, j) && tiles[i, j] == 0; i += s[0], j += s[1])
				{
					v.Add(new ITEM(i, j));
					if (!slide)
						break;
				}
			}
			return v;
		}

		// a square waiting for its piece shows the piece small (bg 1); a placed piece is drawn in the selection colour
		void showgoal()
		{
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetBg(goal[r, c] != 0 && cells[r, c].tile != goal[r, c] ? 1 : 0);
		}

		void Deselect()
		{
			if (sel != null)
			{
				sel.che = 1 - sel.che;
				sel.Show();
			}
			variants.Clear();
			sel = null;
		}

		void makeundo()
		{
			MemoryStream ss = new MemoryStream();
			SaveStateToStream(ss, true);
			undo.Add(new UndoItem(ss));
			dm(BoardState.Undo);
		}

		void cell_Click(object sender, EventArgs e)
		{
			if (Data.stop > 0 || Data.state != 0)
				return;
			ChessMoveCell m = sender as ChessMoveCell;
			if (m == null)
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
			if (m.tile == 0)
				return;
			variants = reach(position(), m.row, m.col);
			if (variants.Count == 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			sel = m;
			m.che = 1 - m.che;
			m.Show();
		}

		void move(ChessMoveCell from, ChessMoveCell to)
		{
			if (Data.time == 0)
				StartTimer();
			Deselect();
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			to.SetTile(from.tile);
			from.EmptyCell();
			showgoal();
			Data.User1++;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (solved(position()))
			{
				Data.stop = 0;
				int i = 100 * Data.User2 - 5 * Data.User1 - Data.time;
				Data.s4et += i > 0 ? i : 1;
				infoupdate();
				StopTimer();
				dm(BoardState.Win);
			}
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || cells == null)
				return false;
			Data.ToStream(stream);
			stream.Write(pref, 0, pref.Length);
			stream.WriteByte((byte)rows);
			stream.WriteByte((byte)cols);
			foreach (ChessMoveCell c in cells)
			{
				stream.WriteByte((byte)goal[c.row, c.col]);
				stream.WriteByte((byte)c.tile);
			}
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			if (!Data.FromBytes(array))
				return false;
			int off = mBA.BOff(array, pref);
			if (off < 0)
				return false;
			off += pref.Length;
			rows = array[off++];
			cols = array[off++];
			goal = new int[rows, cols];
			int[,] tiles = new int[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					goal[r, c] = array[off++];
					tiles[r, c] = array[off++];
				}
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].SetTile(tiles[r, c]);
			showgoal();
			if (!isundo)
				undo.Load();
			Data.stop = 0;
			dm(BoardState.Undo);
			dm(BoardState.SpecialButton);
			StartTimer();
			resize();
			infoupdate();
			return true;
		}

		public void Size(int w, int h)
		{
			mainWidth = w;
			mainHeight = h;
			resize();
		}

		void resize()
		{
			if (mainWidth <= 0 || mainHeight <= 0 || cells == null)
				return;
			int sz = Math.Min(mainWidth / cols, mainHeight / rows);
			int x0 = (mainWidth - sz * cols) / 2;
			int y0 = (mainHeight - sz * rows) / 2;
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
					cells[r, c].Set(sz, sz, x0 + c * sz, y0 + r * sz);
		}
	}
}
