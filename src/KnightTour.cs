using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// The knight's tour: the knight visits every square of the board once.
	public class KnightTour : CGameEngine
	{
		static readonly int[][] jumps = { new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 }, new[] { 2, -1 }, new[] { 2, 1 } };
		static readonly byte[] pref = { 0xD3, 0xD3, 0xD3, 0x01 };

		CSMoveCell[,] cells;
		int rows, cols;
		const int knight = 2;
		CSMoveCell cur;
		List<ITEM> variants = new List<ITEM>();

		int mainWidth;
		int mainHeight;

		public KnightTour(RelativeLayout cnv) : base(cnv)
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
			KTSetList.MakeList();
			KTSet set = null;
			for (int n = 0; set == null && n < KTSetList.names.Count * 2; n++)
				set = KTSetList.Load(KTSetList.names[rnd.Next(KTSetList.names.Count)]);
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
						if (set.Setup(r, c) == knight && cur == null)
						{
							cur = cells[r, c];
							cur.SetTile(knight);
						}
					}
				}
			Data.User2 = squares();
			mark();

			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		void makecells()
		{
			canva.RemoveAllViews();
			cur = null;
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
			if (cur == null)
			{
				for (int r = 0; r < rows; r++)
					for (int c = 0; c < cols; c++)
						if (square(r, c))
							v.Add(new ITEM(r, c));
				return v;
			}
			foreach (int[] s in jumps)
			{
				int i = cur.row + s[0], j = cur.col + s[1];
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
			if (cur != null)
				foreach (ITEM i in variants)
					cells[i.r, i.c].Select(true);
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
			if (Data.time == 0)
				StartTimer();
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			if (cur != null)
			{
				cur.EmptyCell();
				cur.SetDest(knight);
			}
			cur = to;
			cur.SetTile(knight);
			mark();
			Data.User1++;
			Data.s4et += 10;
			infoupdate();
			chk();
		}

		void chk()
		{
			if (visited() == Data.User2)
			{
				Data.stop = 0;
				int i = 20 * Data.User2 - Data.time;
				Data.s4et += i > 0 ? i : 1;
				infoupdate();
				StopTimer();
				dm(BoardState.Win);
			}
			else if (variants.Count == 0)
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
			foreach (CSMoveCell c in cells)
			{
				stream.WriteByte((byte)(c.bg + 1));
				stream.WriteByte((byte)c.tile);
				stream.WriteByte((byte)c.dest);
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
					int d = array[off++];
					if (bg >= 0)
					{
						cells[r, c].SetBg(bg);
						cells[r, c].SetTile(t);
						cells[r, c].SetDest(d);
						if (t == knight)
							cur = cells[r, c];
					}
				}
			mark();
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
