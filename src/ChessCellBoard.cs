using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// What the chess-piece puzzle boards share: a grid of T cells, the deal preamble, the timer, undo, the frame of the
	// saved state and the layout of the grid. A board deals its level, makes its cells and plays its rules.
	public abstract class ChessCellBoard<T> : CGameEngine where T : View
	{
		protected static readonly int[][] around = { new[] { -1, -1 }, new[] { -1, 0 }, new[] { -1, 1 }, new[] { 0, -1 }, new[] { 0, 1 }, new[] { 1, -1 }, new[] { 1, 0 }, new[] { 1, 1 } };
		protected static readonly int[][] jumps = { new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 }, new[] { 2, -1 }, new[] { 2, 1 } };
		protected static readonly int[][] diag = { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } };
		protected static readonly int[][] line = { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } };
		static readonly byte[] pref = { 0xD3, 0xD3, 0xD3, 0x01 };

		protected T[,] cells;
		protected int rows, cols;
		protected T sel;
		internal List<ITEM> variants = new List<ITEM>();

		int mainWidth;
		int mainHeight;

		protected ChessCellBoard(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
		}

		// the cell of square r,c, before it joins the board
		protected abstract T newcell(int r, int c);

		protected abstract void place(T m, int sz, int x, int y);

		protected abstract void cell_Click(object sender, EventArgs e);

		// sets up the game rnd picks; false when no level loads
		protected abstract bool deal(Random rnd);

		// the board's part of the saved state, after rows and cols
		protected abstract void savecells(Stream stream);

		protected abstract void loadcells(byte[] array, int off);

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

		// each cell's Show() is its Invalidate()
		public override void Update()
		{
			if (cells != null)
				foreach (T c in cells)
					c.Invalidate();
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

		// a level of the list, drawn by rnd; null when none loads
		protected static S pick<S>(Random rnd, List<string> names, Func<string, S> load) where S : class
		{
			S set = null;
			for (int n = 0; set == null && n < names.Count * 2; n++)
				set = load(names[rnd.Next(names.Count)]);
			return set;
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

			if (!deal(seeded(regenerate)))
				return;

			resize();
			infoupdate();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		protected void makecells()
		{
			canva.RemoveAllViews();
			sel = null;
			variants.Clear();
			cells = new T[rows, cols];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++)
				{
					T m = newcell(r, c);
					m.Click += cell_Click;
					canva.AddView(m);
					cells[r, c] = m;
				}
		}

		void makeundo()
		{
			MemoryStream ss = new MemoryStream();
			SaveStateToStream(ss, true);
			undo.Add(new UndoItem(ss));
			dm(BoardState.Undo);
		}

		// a move starts: the clock, the undo step, the sound
		protected void beginmove()
		{
			if (Data.time == 0)
				StartTimer();
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
		}

		protected void win(int score)
		{
			Data.stop = 0;
			Data.s4et += score > 0 ? score : 1;
			infoupdate();
			StopTimer();
			dm(BoardState.Win);
		}

		protected void lost()
		{
			StopTimer();
			dm(BoardState.None, Res.ByName("YOULOST"));
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || cells == null)
				return false;
			Data.ToStream(stream);
			stream.Write(pref, 0, pref.Length);
			stream.WriteByte((byte)rows);
			stream.WriteByte((byte)cols);
			savecells(stream);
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
			loadcells(array, off);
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
					place(cells[r, c], sz, x0 + c * sz, y0 + r * sz);
		}
	}
}
