using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Flip-side pegs on the boards of Data/flippg.txt.
	// #board digits: 0 no hole, 1 peg, 2 empty hole. #set digits: the side the peg shows (0 or 1).
	// A peg jumps in a straight line over 1..shift pegs into the empty hole behind them; the jumped
	// pegs stay and turn over. The pegs must all show side needcolor (-1: all the same side).
	public class FlipPeg : CGameEngine
	{
		FPSet set;
		FlipPegCell[,] cells;
		int rows;
		int cols;
		int _w;
		int _h;
		FlipPegCell selected;
		static readonly byte[] pref = new byte[] { 0xD3, 0xD3, 0xD3, 0 };
		const string levelkey = "flippeglevel";

		public FlipPeg(RelativeLayout cnv) : base(cnv)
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

		static FPSet LoadSet(int n)
		{
			FPSetList.MakeList();
			if (FPSetList.names.Count == 0) return null;
			if (n < 0 || n >= FPSetList.names.Count) n = 0;
			return FPSetList.Load(FPSetList.names[n]);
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

			FPSetList.MakeList();
			int n = mSettings.LoadInt(levelkey, -1);
			if (!regenerate || n < 0) n++;
			if (n < 0 || n >= FPSetList.names.Count) n = 0;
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
			cells = new FlipPegCell[rows, cols];
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					FlipPegCell cell = new FlipPegCell(r, c, set.shift);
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
					FlipPegCell cell = cells[r, c];
					cell.bg = array[p++] - 1;
					cell.tile = array[p++];
					cell.che = (r + c) % 2;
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
		List<FlipPegCell> JumpOver(FlipPegCell from, FlipPegCell to)
		{
			if (!IsHole(to.row, to.col)) return null;
			int dr = to.row - from.row;
			int dc = to.col - from.col;
			foreach (int[] d in Dirs())
			{
				int k = d[0] != 0 ? dr / d[0] : dc / d[1];
				if (k < 2 || k - 1 > MaxOver || dr != d[0] * k || dc != d[1] * k) continue;
				List<FlipPegCell> over = new List<FlipPegCell>();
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

		bool CanMove(FlipPegCell from)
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
			FlipPegCell cell = sender as FlipPegCell;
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
			List<FlipPegCell> over = JumpOver(selected, cell);
			if (over == null)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			makeundo();
			FlipPegCell from = selected;
			int t = from.tile;
			Deselect();
			from.EmptyCell();
			foreach (FlipPegCell o in over) o.ClrFlip();
			cell.SetTile(t);
			Data.s4et += over.Count;
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			infoupdate();
			chk();
		}

		bool Fits()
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

		void chk()
		{
			if (NoHole()) return;
			if (Fits())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				int b = 1000 - Data.time - 10 * Data.s4et;
				Data.s4et = b < 10 ? 10 : b;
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
