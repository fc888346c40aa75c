using System;
using System.IO;
using System.Collections.Generic;
namespace fenmevan
{
	public class KTSet:IComparable
	{
		public List<string> board;
		public List<string> set; 
		public List<int>    _assign;    
		public List<int>    _tile;    
		public List<int>    _color;    
		public int    diagonal;            
		public int    direct;                
		public int   shift;   
		public int addon;
		public int    needcount;    
		public int        needcolor;    
		public int        canremovefirst;    
		public int        canremovesecond;    
		public int overself;
		public int   triangular;       
		public int   rows;                   
		public int   cols;                     
		public bool random;
		public string next;
		public int t1;
		public int t2;
		public int t3;
		public int t4;
		public int t5;
		public int t6;
		public string name;
		public string description;
		public static int nmm;

		public KTSet(){
			rows = 0;              
			cols = 0;             
			triangular  = 0;       
			next        = "";
			diagonal    = 0;            
			direct      = 1;                
			shift       =  1;                
			needcount   = 1;   
			needcolor   = -1;
			canremovefirst = 1;   
			canremovesecond =1;
			random = false;
			addon = -1;
			t1 =t2 = t3 = t4 = t5 = t6 = -1;

			board = new List<string>();
			set = new List<string>();
			name = "";
			description = "";

			_assign = new List<int> ();
			_tile = new List<int> ();
			_color = new List<int> ();
		}
		public virtual int  CompareTo(object o)
		{
			if (o is KTSet)
			{
				KTSet ro = (KTSet) o;
				return name.CompareTo(ro.name);
			}
			return 0;
		}
		public virtual void SetName(string s)
		{
			s = mUtils.mStr.Get(s, "#name", "(", ")");
			if (s.Length > 0)
			{
				if (s == "**")
					name = string.Format("#{0}", nmm++);
				else
					name = s;
			}
		}
		public override string ToString()
		{
			return name;
		}
		public virtual int Rows()
		{
			return rows;
		}
		public virtual int  Cols()
		{
			return cols;
		}
		public virtual int   Board(int r, int c)
		{
			return board[r][c]-48;
		}
		public virtual  int Setup(int r, int c)
		{
			return set[r][c]-48;
		}
		public virtual string GetName()
		{
			return name;
		}
		public virtual int ProcessString(string str)
		{
			if (str == null) return 0;
			string s;
			s = mUtils.mStr.Get(str, "#diagonal", "(", ")");
			if (s.Length > 0)
				diagonal = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#overself", "(", ")");
			if (s.Length > 0)
				overself = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#triangular", "(", ")");
			if (s.Length > 0) 
				triangular = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#direct", "(", ")");
			if (s.Length > 0)
				direct = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#shift", "(", ")");
			if (s.Length > 0)
				shift = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#needcolor", "(", ")");
			if (s.Length > 0)
				needcolor = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#needcount", "(", ")");
			if (s.Length > 0)
				needcount = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#canremovefirst", "(", ")");
			if (s.Length > 0)
				canremovefirst = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#rnd", "(", ")");
			if (s.Length > 0)
				random = (Convert.ToInt32(s)==0)?false : true;
			s = mUtils.mStr.Get(str, "#addon", "(", ")");
			if (s.Length > 0)
				addon=(Convert.ToInt32(s));
			s = mUtils.mStr.Get(str, "#t1", "(", ")");
			if (s.Length > 0)
				t1 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#t2", "(", ")");
			if (s.Length > 0)
				t2 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#t3", "(", ")");
			if (s.Length > 0)
				t3 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#t4", "(", ")");
			if (s.Length > 0)
				t4 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#t5", "(", ")");
			if (s.Length > 0)
				t5 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#t6", "(", ")");
			if (s.Length > 0)
				t6 = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#canremovesecond", "(", ")");
			if (s.Length > 0)
				canremovesecond = Convert.ToInt32(s);
			s = mUtils.mStr.Get(str, "#board", "(", ")");
			if (s.Length > 0)
				board.Add(s);
			s = mUtils.mStr.Get(str, "#set", "(", ")");
			if (s.Length > 0)
				set.Add(s);
			s = mUtils.mStr.Get(str, "#description", "(", ")");
			if (s.Length > 0)
			{
				string z = mUtils.mStr.Get(str, "#description", ".", "(");
				if (z.Length > 0) s = z + "#@!" + s;
					description = s;
			}

			int ti,ass;
			ti = mUtils.mStr.GetInt(str, "#tile", "(", ")");
			if (ti != 0)
			{
                ass = mUtils.mStr.GetInt(str, "#assign", "(", ")");
				int col = mUtils.mStr.GetInt(str, "#color", "(", ")",0x31);
				if (ass != 0)
				{
                    _assign.Add(ass);
				    this._tile.Add(ti);
				    this._color.Add(col);
				}
			}
			return  1;
		}
		public virtual int Validate()
		{
			int n = -1;   
			if (board.Count != 0 && set.Count==0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append('0', board[0].Length);
				for (int i = 0; i < board.Count; i++)
				{
					set.Add(sb.ToString());
				}
			}
			if (board.Count != set.Count) return 0;
			foreach (var item in board)
			{
				if (n == -1) n = item.Length;
				else
					if (n != item.Length) return 0;
			}
			foreach (var item in set)
			{
				if (n != item.Length) return 0;
			}
			if (n < 1) return 0;
			rows = board.Count;
			cols = n;
			return 1;

		}
	}

	public static class KTSetList
	{
		public static List<string> names = null;
		static string path = "Data/kt.txt";
		public static void MakeList()
		{
			if (names != null) return;

			names = new List<string>();

			System.IO.Stream st = Card._Activity.Assets.Open(path);
			using (System.IO.StreamReader sr = new System.IO.StreamReader(st))
			{
				string s = null;
				do
				{
					s = sr.ReadLine();
					if (s != null)
					{
						string name = mUtils.mStr.Get(s, "#name", "(", ")");
						if (name.Length > 1)
							names.Add(name);
					}
				}
				while (s != null);
			}
			st.Close();
		}
		public static KTSet Load(string defname) 
		{
			KTSet rs = null; 
			System.IO.Stream st = Card._Activity.Assets.Open(path);
			using (System.IO.StreamReader sr = new System.IO.StreamReader(st))
			{
				string s = "";
				do
				{
					s = sr.ReadLine();
					if (s != null && s.Length > 0)
					{
						string name = mUtils.mStr.Get(s, "#name", "(", ")");
						if (name.Length > 1)
						{
							if (rs != null) break;
							if (name == defname)
							{
								rs = new KTSet();
								rs.SetName(s);
								continue;
							}
						}
						if (rs != null) rs.ProcessString(s);

					}

				}
				while (s != null);
				if (rs != null)
					if (rs.Validate() <= 0) rs = null;
			}
			st.Close();
			return rs;

		}
	}
}
