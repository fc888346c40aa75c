using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Flip chess: a piece captures only a piece of the other colour, until one piece is left.
	// In CHESSFLIP the capturing piece then turns to the other colour; in CHESSFLIPS it keeps its colour.
	public class FlipChess : CGameEngine
	{
		static readonly int[][] around = { new[] { -1, -1 }, new[] { -1, 0 }, new[] { -1, 1 }, new[] { 0, -1 }, new[] { 0, 1 }, new[] { 1, -1 }, new[] { 1, 0 }, new[] { 1, 1 } };
		static readonly int[][] jumps = { new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 }, new[] { 2, -1 }, new[] { 2, 1 } };
		static readonly int[][] diag = { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } };
		static readonly int[][] line = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
		static readonly byte[] pref = { 0xD3, 0xD3, 0xD3, 0x01 };

		FlipCell[,] cells;
		int rows, cols;
		FlipCell sel;
		List<ITEM> variants = new List<ITEM>();

		int mainWidth;
		int mainHeight;

		bool flip
		{
			get
			{
				return Data.mode != Games.CHESSFLIPS;
			}
		}

		public FlipChess(RelativeLayout cnv) : base(cnv)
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
				foreach (FlipCell c in cells)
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
			CFSetList.MakeList();
			FlipSet set = null;
			for (int n = 0; set == null && n < CFSetList.names.Count * 2; n++)
				set = CFSetList.Load(CFSetList.names[rnd.Next(CFSetList.names.Count)]);
			if (set == null)
				return;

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
			cells = new FlipCell[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					FlipCell m = new FlipCell(r, c, 0);
					m.che = (r + c) % 2 == 0 ? 1 : 0;
					m.SetGround();
					m.Click += cell_Click;
					canva.AddView(m);
					cells[r, c] = m;
				}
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
			if (Data.time == 0)
				StartTimer();
			Deselect();
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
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
			{
				Data.stop = 0;
				int i = 100 * Data.User2 - Data.time;
				Data.s4et += i > 0 ? i : 1;
				infoupdate();
				StopTimer();
				dm(BoardState.Win);
			}
			else if (!anymove())
			{
				StopTimer();
				dm(BoardState.None, Res.ByName("YOULOST"));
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
			foreach (FlipCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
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
