/*
 * Holds one game setup read from an asset text file and parses it from lines carrying tags of the
 * form #key(value). CSSetList.Load scans Data/chesss.txt for the line whose #name matches. It
 * feeds each following line to ProcessString until the next named line, then calls Validate and
 * drops the setup if the board and set grids do not agree. Board and set rows are strings of
 * digits that Board and Setup turn into ints. MakeList collects the names once, for screens that
 * only list games.
 */
using System;
using System.Collections.Generic;

using mUtils;
using Android.Content;

namespace fenmevan
{
	// DEFINES AND A WRAPPER OF SETUP OF A CONCRETE CHESS GAME
	// (SEE FILE "Data/csset.txt")
	///////////////////////////////////////////////////////////////////////////
	// WHAT DATA ARE THESE?
	///////////////////////////////////////////////////////////////////////////
	// SEE EXPLANATION/EXAMPLE IN FILE "Data/csset.txt"...
	//
	public class CSSet : IComparable
	{
		/// <summary>
		/// Each string is one board row, in the order its #board line appeared; set holds one
		/// matching row of start pieces for each.
		/// </summary>
		public List<string> board = null;
		public List<string> set = null;
		//
		// SOME OPTIONS = INTERNAL...
		public List<int> _assign = null;
		/// <summary>
		/// The three lists run in parallel: entry i of _assign, _tile and _color comes from the
		/// same line.
		/// </summary>
		public List<int> _tile = null;
		public List<int> _color = null;
		//
		public int diagonal;
		public int direct;
		public int shift;
		public int addon;
		//
		public int needcount;
		public int needcolor;
		public int canremovefirst;
		public int canremovesecond;
		//
		public int overself;
		//
		public int triangular;
		//
		public int rows;
		public int cols;
		//
		public bool random;
		public string next = "";
		//
		// NONE OR MIN 2, MAX 6 DIFFERENT CHESS FIGURES...
		public int t1 = -1;
		public int t2 = -1;
		public int t3 = -1;
		public int t4 = -1;
		public int t5 = -1;
		public int t6 = -1;
		//
		public string name = "";
		public string description = "";
		//
		public static int nmm = 0;
		//
		public CSSet()
		{
			// DEFINES BOARD::
			//
			rows = 0;
			cols = 0;
			//
			triangular = 0;
			// default is empty next __game__ (black game)...
			next = "";
			//
			diagonal = 0;
			//
			direct = 1;
			shift = 1;
			needcount = 1;
			needcolor = -1;
			canremovefirst = 1;
			canremovesecond = 1;
			//
			random = false;
			//
			addon = -1;
			//
			// NONE OR MIN 2, MAX 6 DIFFERENT CHESS FIGURES...
			t1 = t2 = t3 = t4 = t5 = t6 = -1;
			//
			board = new List<string>();
			//
			set = new List<string>();
			//
			// SOME INITIALIZATION...
			name = "";
			description = "";
			//
			_assign = new List<int>();
			_tile = new List<int>();
			_color = new List<int>();
		}

		public virtual int CompareTo(Object o)
		{
			// Setups are ordered by name with string.CompareTo; any object that is not a CSSet
			// compares as equal (0).
			if (o is CSSet)
			{
				CSSet b = (CSSet)o;
				return this.name.CompareTo(b.name);
			}
			else
				return 0;
		}

		public virtual void SetName(string s)
		{
			string p = mStr.Get(s, "#name", "(", ")");
			if(p.Length>0)
			{
				// A name of ** gets a generated one such as #0 or #1 from the shared counter; an
				// empty #name leaves the current name unchanged.
				if(p!="**")
				{
					name=p;
				}
				else
				{
					name=string.Format("#{0}", nmm++);
				}
			}
		}

		public override string ToString()
		{
			return name;
		}

		public virtual int Rows()
		{
			return this.rows;
		}

		public virtual int Cols()
		{
			return this.cols;
		}

		public virtual int Board(int r, int c)
		{
			// Each cell is one digit character, so '3' gives 3; a non-digit character yields a
			// value outside 0..9 without any error.
			return this.board[r][c] - '0';
		}

		public virtual int Setup(int r, int c)
		{
			return this.set[r][c] - '0';
		}

		public virtual string GetName()
		{
			return this.name;
		}

		/// <summary>
		/// Every tag is looked up independently, so one line may set several options, and absent
		/// tags keep their value. Numeric tags go through Convert.ToInt32, which throws on
		/// non-numeric text. Returns 0 only for a null line and 1 otherwise.
		/// </summary>
		public virtual int ProcessString(string str)
		{
			if(str==null)
				return 0;
			string s = "";
			//
			s = mStr.Get(str, "#diagonal", "(", ")");
			if (s.Length>0)
				diagonal = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#overself", "(", ")");
			if (s.Length>0)
				overself = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#triangular", "(", ")");
			if (s.Length>0)
				triangular = System.Convert.ToInt32(s);
			//
			//
			s = mStr.Get(str, "#direct", "(", ")");
			if(s.Length>0)
				direct = System.Convert.ToInt32(s);
			//
			s= mStr.Get(str, "#shift", "(", ")");
			if(s.Length>0)
				shift = System.Convert.ToInt32(s);
			//
			s=mStr.Get(str, "#needcolor", "(", ")");
			if(s.Length>0)
				needcolor=System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#needcount", "(", ")");
			if (s.Length>0)
				needcount = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#canremovefirst", "(", ")");
			if (s.Length>0)
				canremovefirst = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#rnd", "(", ")");
			if(s.Length>0)
				random=System.Convert.ToInt32(s)==0?false:true;
			//
			s = mStr.Get(str, "#addon", "(", ")");
			if (s.Length>0)
				addon = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t1", "(", ")");
			if(s.Length>0)
				t1 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t2", "(", ")");
			if(s.Length>0)
				t2 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t3", "(", ")");
			if (s.Length>0)
				t3 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t4", "(", ")");
			if(s.Length>0)
				t4 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t5", "(", ")");
			if(s.Length>0)
				t5 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#t6", "(", ")");
			if(s.Length>0)
				t6 = System.Convert.ToInt32(s);
			//
			s = mStr.Get(str, "#canremovesecond", "(", ")");
			if (s.Length>0)
				canremovesecond = System.Convert.ToInt32(s);
			//
			// BOARD AND SET ITSELF...
			s = mStr.Get(str, "#board", "(", ")");
			// Each #board or #set line adds one row, so rows accumulate over the lines of the
			// setup.
			if (s.Length>0)
				board.Add(s);
			s = mStr.Get(str, "#set", "(", ")");
			if (s.Length>0)
				set.Add(s);
			// DESCRIPTION...
			s = mStr.Get(str, "#description", "(", ")");
			if (s.Length>0)
			{
				// A second lookup uses '.' and '(' as delimiters; if it finds text, that text is
				// joined in front of the value with the #@! marker between them.
				string d = mStr.Get(str, "#description", ".", "(");
				if (d.Length>0)
					s = d + "#@!" + s;
				description = s;
			}
			// INTERNAL VALUES...
			int t = mStr.GetInt(str, "#tile", "(", ")", 0, 0);
			// A tile entry is recorded only when both #tile and #assign are non-zero; otherwise
			// the line's #color is ignored.
			if (t != 0)
			{
				int a = mStr.GetInt(str, "#assign", "(", ")", 0, 0);
				int c = mStr.GetInt(str, "#color", "(", ")", '1', 0);
				if (a != 0)
				{
					_assign.Add(a);
					_tile.Add(t);
					_color.Add(c);
				}
			}
		
			return 1;
		}

		/// <summary>
		/// Returns 1 and sets rows and cols only when board and set have the same number of rows
		/// and every row of both has the same non-zero length. For example, board rows "0101" and
		/// "1010" with no set lines get two "0000" set rows, giving rows 2 and cols 4. A setup with
		/// no rows returns 0.
		/// </summary>
		public virtual int Validate()
		{
			// ===========================================
			// TEST ROWS...
			// ===========================================
			int l=-1;
			if ((board.Count!=0) && (set.Count==0))
			{
				// Generate empty set from empty board...		07. 01. 2010
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// The generated rows take their length from the first board row; a board with
				// uneven rows is then rejected by the column test below.
				sb.Append( '0', board[0].Length );
				for (int i=0; i < board.Count; i++ )
					set.Add( sb.ToString() );
			}
			if (board.Count != set.Count)
				return 0;
			// ===========================================
			// TEST COLUMNS...
			// ===========================================
			foreach(string s in board)
			{
				if (l == -1)
					l = s.Length;
				else if(l != s.Length)
					return 0;
			}
			foreach(string s in set)
			{
				if (l != s.Length)
					return 0;
			}
			if (l < 1)
				return 0;
			// OK...		
			rows = board.Count;
			cols = l;
			return 1;
		}
	}

	// USED BY NOT INGAME SCREENS TO LIST AND SHOW ALL_CHESS_ SETTINGS...		08. 06. 2010
	public static class CSSetList
	{
		/// <summary>
		/// Filled by MakeList; null until it first runs.
		/// </summary>
		public static List<string> names = null;
		//
		// =======================================================================
		// == DATA FILE =>
		// =======================================================================
		static string path = "Data/chesss.txt";

		// STORE ALL _NAMES_ OF _GAMES_ INTO EXTERNAL MEMORY...
		public static void MakeList()
		{
			// A second call returns at once, so names reflect the file as first read.
			if (names == null)
				names = new List<string>();
			else
				return ;
			System.IO.Stream f = Card._Activity.Assets.Open(path);
			using (System.IO.StreamReader sr = new System.IO.StreamReader(f))
			{
				string s = null;
				do
				{
					s = sr.ReadLine();
					if ( s == null ) break;
					//
					string n = mStr.Get(s, "#name", "(", ")");
					// Only names longer than one character count, matching the rule Load uses to
					// recognise a setup's first line.
					if ( n.Length > 1 ) names.Add(n);
				}
				while(s!=null);
			}
			f.Close();
		}


		/// <summary>
		/// Returns the first setup whose name equals defname, or null when none matches or the
		/// match fails Validate. Lines after the match go to ProcessString until the next line with
		/// a name longer than one character, which ends the scan. Lines with shorter names fall
		/// through to ProcessString, and empty lines are skipped.
		/// </summary>
		public static CSSet Load(string defname)
		{
			CSSet c = null;
			//
			System.IO.Stream f = Card._Activity.Assets.Open(path);
			using (System.IO.StreamReader sr = new System.IO.StreamReader(f))
			{
				string s = "";
				do
				{
					s = sr.ReadLine();
					if (s != null && s.Length > 0)
					{
						string n = mStr.Get(s, "#name", "(", ")");
						if (n.Length > 1 )
						{
							// Reaching the next named section after a match ends the read, so a
							// later duplicate name is never loaded.
							if (c!=null) break;
							if (n == defname)
							{
								c = new CSSet();
								c.SetName(s);
							}
						}
						else if(c!=null)
							c.ProcessString(s);
					}
				} while(s!=null);
				// CHECK VALIDITY
				if ( c!=null && c.Validate()<=0 )
				{
					// not valid...
					c=null;
				}
			}
			f.Close();
			return c;
		}
	}
}
