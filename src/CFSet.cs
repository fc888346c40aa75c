/*
 * Loads named puzzle definitions from the text asset Data/chessf.txt and turns them into checked
 * FlipSet objects. CFSetList.Load reads the asset line by line. A line whose #name matches starts
 * a FlipSet, each later line goes to ProcessString, and the next #name line ends the set. Validate
 * then checks that the board and setup rows form one rectangle and fills rows and cols. MakeList
 * separately gathers the names once into a static list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.Content;

namespace fenmevan
{
	public class FlipSet : IComparable
	{
		/// <summary>
		/// Board and setup grids, one string per row, appended in file order by each #board or #set
		/// line; each character is a digit read by Board and Setup.
		/// </summary>
		public List<string> board;
		public List<string> set;
		/// <summary>
		/// Parallel lists: ProcessString adds to all three together, so index i in each describes
		/// the same #tile entry.
		/// </summary>
		public List<int> _assign;
		public List<int> _tile;
		public List<int> _color;

		public int diagonal, direct, shift, addon, needcount, needcolor, canremovefirst, canremovesecond, overself, triangular;
		public int rows, cols;
		public bool random;
		public string next;
		public int t1, t2, t3, t4, t5, t6, t7;
		public string name, description;

		/// <summary>
		/// Counter shared by all sets; SetName uses and increments it for sets named "**", giving
		/// #0, #1 and so on.
		/// </summary>
		public static int nmm;

		public FlipSet()
		{
			rows = cols = 0; triangular = 0; next = "";

			diagonal = 0; direct = 0; shift = 20; needcount = 1; needcolor = -1; canremovefirst = 1; canremovesecond = 1; random = true;
			addon = -1;
			t1 = t2 = t3 = t4 = t5 = t6 = t7 = -1;

			board = new List<string>(); set = new List<string>();
			name = ""; description = "";

			_assign = new List<int>(); _tile = new List<int>(); _color = new List<int>();
		}

		/// <summary>
		/// Orders sets by name; any object that is not a FlipSet compares as equal.
		/// </summary>
		public virtual int CompareTo(Object o)
		{
			if (o is FlipSet)
			{
				FlipSet o2 = (FlipSet)o;
				return name.CompareTo(o2.name);
			}
			return 0;
		}

		public virtual void SetName(String s)
		{
			s = mUtils.mStr.Get(s, "#name", "(", ")");
			if (s.Length > 0)
			{
				if (s != "**") { name = s; return; }
				name = String.Format("#{0}", nmm++);
			}
			return;
		}

		public override string ToString()
		{
			return name;
		}

		public virtual int Rows() { return this.rows; }
		public virtual int Cols() { return this.cols; }

		/// <summary>
		/// Digits become ints by subtracting '0', so the row "0120" gives Board(r, 2) == 2; r and c
		/// must stay below the rows and cols set by Validate.
		/// </summary>
		public virtual int Board(int r, int c) { return this.board[r][c] - '0'; }
		public virtual int Setup(int r, int c) { return this.set[r][c] - '0'; }

		public virtual String GetName()
		{
			return name;
		}

		/// <summary>
		/// Applies every tag found on one line, so one line may set several fields and a later line
		/// overrides an earlier value. Convert.ToInt32 throws FormatException on a non-numeric
		/// value. Returns 0 only for a null line.
		/// </summary>
		public virtual int ProcessString(String str)
		{
			if (str == null) return 0;

			String rs = mUtils.mStr.Get(str, "#diagonal", "(", ")");
			if (rs.Length > 0) { this.diagonal = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#overself", "(", ")");
			if (rs.Length > 0) { this.overself = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#triangular", "(", ")");
			if (rs.Length > 0) { this.triangular = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#direct", "(", ")");
			if (rs.Length > 0) { this.direct = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#shift", "(", ")");
			if (rs.Length > 0) { this.shift = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#needcolor", "(", ")");
			if (rs.Length > 0) { this.needcolor = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#needcount", "(", ")");
			if (rs.Length > 0) { this.needcount = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#canremovefirst", "(", ")");
			if (rs.Length > 0) { this.canremovefirst = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#rnd", "(", ")");
			if (rs.Length > 0) { this.random = Convert.ToInt32(rs) != 0 ? true : false; }

			rs = mUtils.mStr.Get(str, "#addon", "(", ")");
			if (rs.Length > 0) { this.addon = Convert.ToInt32(rs); }

			rs = mUtils.mStr.Get(str, "#t1", "(", ")");
			if (rs.Length > 0) { this.t1 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t2", "(", ")");
			if (rs.Length > 0) { this.t2 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t3", "(", ")");
			if (rs.Length > 0) { this.t3 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t4", "(", ")");
			if (rs.Length > 0) { this.t4 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t5", "(", ")");
			if (rs.Length > 0) { this.t5 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t6", "(", ")");
			if (rs.Length > 0) { this.t6 = Convert.ToInt32(rs); }
			rs = mUtils.mStr.Get(str, "#t7", "(", ")");
			if (rs.Length > 0) { this.t7 = Convert.ToInt32(rs); }

			rs = mUtils.mStr.Get(str, "#canremovesecond", "(", ")");
			if (rs.Length > 0) { this.canremovesecond = Convert.ToInt32(rs); }

			rs = mUtils.mStr.Get(str, "#board", "(", ")");
			if (rs.Length > 0) { this.board.Add(rs); }

			rs = mUtils.mStr.Get(str, "#set", "(", ")");
			if (rs.Length > 0) { this.set.Add(rs); }

			rs = mUtils.mStr.Get(str, "#description", "(", ")");
			if (rs.Length > 0)
			{
				// A second read of the #description tag, with "." and "(" as delimiters, is put
				// before the bracketed text when it is non-empty, joined by "#@!".
				String rd = mUtils.mStr.Get(str, "#description", ".", "(");
				if (rd.Length > 0) rs = rd + "#@!" + rs;
				this.description = rs;
			}

			// A tile entry is kept only when both #tile and #assign read as non-zero, so the three
			// parallel lists grow together or not at all.
			int ad = mUtils.mStr.GetInt(str, "#tile", "(", ")", 0, 0);
			if (ad != 0)
			{
				int assing = mUtils.mStr.GetInt(str, "#assign", "(", ")", 0, 0);
				int color = mUtils.mStr.GetInt(str, "#color", "(", ")", 49, 0);

				if (assing != 0)
				{
					_assign.Add(assing); _tile.Add(ad); _color.Add(color);
				}
			}

			return 1;
		}

		/// <summary>
		/// Returns 1 and sets rows and cols when the grids are a consistent rectangle, else 0.
		/// Example: board rows "0120" and "1000" with no #set lines get set rows "0000" and "0000",
		/// giving rows 2 and cols 4.
		/// </summary>
		public virtual int Validate()
		{
			int width = -1;

			// default
			if ((board.Count != 0) && (set.Count == 0))
			{
				StringBuilder b = new StringBuilder(); b.Append('0', board[0].Length);
				for (int i = 0; i < board.Count; i++) set.Add(b.ToString());
			}

			if (board.Count != set.Count) { return 0; }
			foreach (String r in board)
			{
				if (width == -1) { width = r.Length; }
				else if (width != r.Length) { return 0; }
			}

			foreach (String r in set)
			{
				if (width != r.Length) { return 0; }
			}

			// An empty board leaves width at -1 and empty rows give 0, and both are rejected here.
			if (width < 1) { return 0; }

			rows = board.Count;
			cols = width;
			return 1;
		}
	}

	public static class CFSetList
	{
		static String path = "Data/chessf.txt";
		public static List<String> names = null;

		/// <summary>
		/// Runs once: after the first call, names is non-null and later calls return at once.
		/// Single-character names are skipped.
		/// </summary>
		public static void MakeList()
		{
			if (names != null) { return; }
			names = new List<String>();

			Stream f = Card._Activity.Assets.Open(path);

			using (StreamReader file = new StreamReader(f))
			{
				String line = null, name;
				do
				{
					line = file.ReadLine();
					if (line == null) break;

					name = mUtils.mStr.Get(line, "#name", "(", ")");
					if (name.Length > 1)
					{
						names.Add(name);
					}
				} while (line != null);

			}
			f.Close();

		}

		/// <summary>
		/// Returns null when defname is not found or the collected set fails Validate; lines before
		/// the matching #name are ignored.
		/// </summary>
		public static FlipSet Load(String defname)
		{
			FlipSet newset = null;

			Stream f = Card._Activity.Assets.Open(path);

			using (StreamReader file = new StreamReader(f))
			{
				String name = "", line = "";
				do
				{
					line = file.ReadLine();
					if (line == null) break;
					if (line.Length <= 0) continue;

					name = mUtils.mStr.Get(line, "#name", "(", ")");
					if (name.Length > 1)
					{
						// Any #name reached after the match means the matched definition has
						// ended.
						if (newset != null) break;
						if (name == defname)
						{
							newset = new FlipSet();
							newset.SetName(line);
							continue;
						}
					}
					if (newset != null) newset.ProcessString(line);

				} while (line != null);

				if (newset != null)
				{
					if (newset.Validate() <= 0) { newset = null; }
				}
			}
			f.Close();
			return newset;
		}

	}

}
