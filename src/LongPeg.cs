using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Peg solitaire on the boards of Data/longpg.txt.
	// #board digits: 0 no hole, 1 peg, 2 empty hole, 3 peg on a target hole, 4 empty target hole.
	// #set digits: the kind of the peg (1-5), 0 = 1. A peg jumps in a straight line over 1..shift pegs
	// into the empty hole behind them and the jumped pegs are removed.
	public class LongPeg : CGameEngine
	{
		LPSet set;
		LPCell[,] cells;
		int rows;
		int cols;
		int _w;
		int _h;
		LPCell selected;
		static readonly byte[] pref = new byte[] { 0xD3, 0xD3, 0xD3, 0 };
		const string levelkey = "longpeglevel";

		public LongPeg(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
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

		static LPSet LoadSet(int n)
		{
			LPSetList.MakeList();
			if (LPSetList.names.Count == 0) return null;
			if (n < 0 || n >= LPSetList.names.Count) n = 0;
			return LPSetList.Load(LPSetList.names[n]);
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

			LPSetList.MakeList();
			int n = mSettings.LoadInt(levelkey, -1);
			if (!regenerate || n < 0) n++;
			if (n < 0 || n >= LPSetList.names.Count) n = 0;
			mSettings.SaveInt(levelkey, n);
			Data.curgen = n;

			if (!regenerate)
			{
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}
			set = LoadSet(n);
			if (set == null) return;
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
			rows = set.Rows();
			cols = set.Cols();
			cells = new LPCell[rows, cols];
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					LPCell cell = new LPCell(r, c, set.shift);
					cell.Click += Cell_Click;
					canva.AddView(cell);
					cells[r, c] = cell;
				}
			}
		}

		void deal()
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
					stream.WriteByte((byte)(cells[r, c].bg + 1));
					stream.WriteByte((byte)cells[r, c].tile);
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
			set = LoadSet(Data.curgen);
			if (set == null) return false;
			int r0 = array[p++];
			int c0 = array[p++];
			if (r0 != set.Rows() || c0 != set.Cols() || p + r0 * c0 * 2 > array.Length) return false;
			if (cells == null || rows != r0 || cols != c0) makecells();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					LPCell cell = cells[r, c];
					cell.bg = array[p++] - 1;
					cell.tile = array[p++];
					cell.che = cell.bg == 1 ? 1 : 0;
					cell.selected = 0;
					cell.Show();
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
			if (set.triangular != 0)
			{
				d.Add(new int[] { 0, 1 }); d.Add(new int[] { 0, -1 });
				d.Add(new int[] { 1, 0 }); d.Add(new int[] { -1, 0 });
				d.Add(new int[] { 1, 1 }); d.Add(new int[] { -1, -1 });
				return d;
			}
			if (set.direct != 0)
			{
				d.Add(new int[] { 0, 1 }); d.Add(new int[] { 0, -1 });
				d.Add(new int[] { 1, 0 }); d.Add(new int[] { -1, 0 });
			}
			if (set.diagonal != 0)
			{
				d.Add(new int[] { 1, 1 }); d.Add(new int[] { -1, -1 });
				d.Add(new int[] { 1, -1 }); d.Add(new int[] { -1, 1 });
			}
			return d;
		}

		int MaxOver
		{
			get { return set.shift > 1 ? set.shift : 1; }
		}

		bool IsPeg(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && !cells[r, c].IsNoBoard() && !cells[r, c].IsEmpty();
		}

		bool IsHole(int r, int c)
		{
			return r >= 0 && r < rows && c >= 0 && c < cols && cells[r, c].IsEmpty();
		}

		// the pegs jumped over when the peg at from lands on to, null when that is no move
		List<LPCell> JumpOver(LPCell from, LPCell to)
		{
			if (!IsHole(to.row, to.col)) return null;
			int dr = to.row - from.row;
			int dc = to.col - from.col;
			foreach (int[] d in Dirs())
			{
				int k = d[0] != 0 ? dr / d[0] : dc / d[1];
				if (k < 2 || k - 1 > MaxOver || dr != d[0] * k || dc != d[1] * k) continue;
				List<LPCell> over = new List<LPCell>();
				for (int i = 1; i < k; i++)
				{
					int r = from.row + d[0] * i, c = from.col + d[1] * i;
					if (!IsPeg(r, c)) { over = null; break; }
					over.Add(cells[r, c]);
				}
				if (over != null) return over;
			}
			return null;
		}

		bool CanMove(LPCell from)
		{
			if (!IsPeg(from.row, from.col)) return false;
			foreach (int[] d in Dirs())
			{
				for (int i = 1; i <= MaxOver; i++)
				{
					int r = from.row + d[0] * i, c = from.col + d[1] * i;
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
					if (cells[r, c].IsEmpty()) return false;
			return true;
		}

		void Deselect()
		{
			if (selected != null) selected.Select(false);
			selected = null;
		}

		void Cell_Click(object sender, EventArgs e)
		{
			LPCell cell = sender as LPCell;
			if (cell == null || cells == null || cell.IsNoBoard()) return;
			if (Data.stop != 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			dm(BoardState.ClearMsg);
			if (!cell.IsEmpty())
			{
				if (set.canremovefirst != 0 && NoHole())
				{
					makeundo();
					Deselect();
					cell.EmptyCell();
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
					cell.Select(true);
				}
				else
				{
					mSound.PlayEffect("/Sound/Error.mp3");
				}
				return;
			}
			if (selected == null) return;
			List<LPCell> over = JumpOver(selected, cell);
			if (over == null)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			makeundo();
			LPCell from = selected;
			int t = from.tile;
			Deselect();
			from.EmptyCell();
			foreach (LPCell o in over) o.EmptyCell();
			cell.SetTile(t);
			Data.s4et += over.Count * over.Count;
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			infoupdate();
			chk();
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

		void chk()
		{
			if (NoHole()) return;
			int n = Pegs();
			if (n <= Math.Max(1, set.needcount) && Fits())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				int b = 1000 - Data.time;
				if (b < 0) b = 0;
				Data.s4et += 100 + b;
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
					int x = ox + c * sz + (set.triangular != 0 ? (rows - 1 - r) * sz / 2 : 0);
					cells[r, c].Set(sz - 2, sz - 2, x + 1, oy + r * sz + 1);
				}
			}
		}
	}
}
