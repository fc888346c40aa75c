using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Chess solitaire: every move captures a piece, until only needcount pieces are left.
	public class ChessPuzzle : CGameEngine
	{
		static readonly int[][] around = { new[] { -1, -1 }, new[] { -1, 0 }, new[] { -1, 1 }, new[] { 0, -1 }, new[] { 0, 1 }, new[] { 1, -1 }, new[] { 1, 0 }, new[] { 1, 1 } };
		static readonly int[][] jumps = { new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 }, new[] { 2, -1 }, new[] { 2, 1 } };
		static readonly int[][] diag = { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } };
		static readonly int[][] line = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
		static readonly byte[] pref = { 0xD3, 0xD3, 0xD3, 0x01 };

		CSMoveCell[,] cells;
		int rows, cols;
		int need = 1;
		CSMoveCell sel;
		List<ITEM> variants = new List<ITEM>();

		int mainWidth;
		int mainHeight;

		public ChessPuzzle(RelativeLayout cnv) : base(cnv)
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
				foreach (CSMoveCell c in cells)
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
			CSSetList.MakeList();
			CSSet set = null;
			for (int n = 0; set == null && n < CSSetList.names.Count * 2; n++)
				set = CSSetList.Load(CSSetList.names[rnd.Next(CSSetList.names.Count)]);
			if (set == null)
				return;

			rows = set.Rows();
			cols = set.Cols();
			need = set.needcount > 0 ? set.needcount : 1;
			makecells();
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					if (set.Board(r, c) > 0)
					{
						cells[r, c].SetBg(0);
						int t = set.Setup(r, c);
						cells[r, c].SetTile(t > 0 && t <= 5 ? t : 0);
					}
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
			cells = new CSMoveCell[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					CSMoveCell m = new CSMoveCell(r, c, 0);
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
			foreach (CSMoveCell c in cells)
				if (c.bg != -1 && c.tile > 0)
					n++;
			return n;
		}

		// squares with a piece that the piece on r,c attacks
		List<ITEM> captures(int r, int c)
		{
			List<ITEM> v = new List<ITEM>();
			int[][] d;
			bool slide = true;
			switch (cells[r, c].tile)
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
			foreach (ITEM i in variants)
				cells[i.r, i.c].SetDest(0);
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
			CSMoveCell m = sender as CSMoveCell;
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
			foreach (ITEM i in variants)
				cells[i.r, i.c].SetDest(m.tile);
		}

		void move(CSMoveCell from, CSMoveCell to)
		{
			if (Data.time == 0)
				StartTimer();
			Deselect();
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			to.SetTile(from.tile);
			from.EmptyCell();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (pieces() <= need)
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
			stream.WriteByte((byte)need);
			foreach (CSMoveCell c in cells)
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
			need = array[off++];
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
