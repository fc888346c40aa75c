using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace fenmevan
{
    public class LPSet : IComparable
    {
        public List<string> board;
        public List<string> set;
        public List<int> _assign;
        public List<int> _tile;
        public List<int> _color;

        public int diagonal;
        public int direct;
        public int shift;
        public int addon;
        public int needcount;
        public int needcolor;
        public int canremovefirst;
        public int canremovesecond;
        public int overself;
        public int triangular;

        public int rows;
        public int cols;

        public int random;
        public string next;

        public int t1;
        public int t2;
        public int t3;
        public int t4;
        public int t5;
        public int t6;

        public string name;
        public string description;

        public static int nmm = 0;
        public LPSet()
        {
            rows = 0;
            cols = 0;
            triangular = 0;
            next = "";
            diagonal = 1;
            direct = 1;
            shift = 1;
            needcount = 1;
            needcolor = -1;
            canremovefirst = 1;
            canremovesecond = 1;
            random = 0;
            addon = -1;
            t1 = t2 = t3 = t4 = t5 = t6 = -1;
            board = new List<string>();
            set = new List<string>();
            name = "";
            description = "";
            _assign = new List<int>();
            _tile = new List<int>();
            _color = new List<int>();
        }
        public virtual int CompareTo(object o)
        {
            if(o is LPSet)
            {
                LPSet c = (LPSet)o;
                return this.name.CompareTo(c.name);
            }
            return 0;
        }
        public virtual void SetName(string s)
        {
            s = mUtils.mStr.Get(s, "#name", "(", ")");
            if (s.Length > 0)
            {
                if(s != "**")
                {
                    name = s;
                }
                else
                {
                    name = string.Format("#{0}", nmm++);
                }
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
        public virtual int Cols()
        {
            return cols;
        }
        public virtual int Board(int r, int c)
        {
            return (int)board[r][c] - 48;
        }
        public virtual int Setup(int r, int c)
        {
            return (int)set[r][c] - 48;
        }
        public virtual string GetName()
        {
            return name;
        }
        public virtual int ProcessString(string str)
        {
            if (str == null) return 0;
            string s = mUtils.mStr.Get(str, "#diagonal", "(", ")");
            if (s.Length > 0)
            {
                diagonal = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#overself", "(", ")");
            if (s.Length > 0)
            {
                overself = Convert.ToInt32(s);
            }

            s = mUtils.mStr.Get(str, "#triangular", "(", ")");
            if (s.Length > 0)
            {
                triangular = Convert.ToInt32(s);
            }

            s = mUtils.mStr.Get(str, "#direct", "(", ")");
            if (s.Length > 0)
            {
                direct = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#shift", "(", ")");
            if (s.Length > 0)
            {
                shift = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#needcolor", "(", ")");
            if (s.Length > 0)
            {
                needcolor = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#needcount", "(", ")");
            if (s.Length > 0)
            {
                needcount = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#canremovefirst", "(", ")");
            if (s.Length > 0)
            {
                canremovefirst = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#rnd", "(", ")");
            if (s.Length > 0)
            {
                random = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#addon", "(", ")");
            if (s.Length > 0)
            {
                addon = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t1", "(", ")");
            if (s.Length > 0)
            {
                t1 = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t2", "(", ")");
            if (s.Length > 0)
            {
                t2 = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t3", "(", ")");
            if (s.Length > 0)
            {
                t3 = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t4", "(", ")");
            if (s.Length > 0)
            {
                t4 = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t5", "(", ")");
            if (s.Length > 0)
            {
                t5 = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#t6", "(", ")");
            if (s.Length > 0)
            {
                t6 = Convert.ToInt32(s);
            }

            s = mUtils.mStr.Get(str, "#canremovesecond", "(", ")");
            if (s.Length > 0)
            {
                canremovesecond = Convert.ToInt32(s);
            }
            s = mUtils.mStr.Get(str, "#board", "(", ")");
            if (s.Length > 0)
            {
                board.Add(s);
            }
            s = mUtils.mStr.Get(str, "#set", "(", ")");
            if (s.Length > 0)
            {
                set.Add(s);
            }
            s = mUtils.mStr.Get(str, "#description", "(", ")");
            if(s.Length > 0)
            {
                string d = mUtils.mStr.Get(str, "#description", ".", "(");
                if(d.Length > 0)
                {
                    s = d + "#@!" + s;
                }
                description = s;
            }

            int t = mUtils.mStr.GetInt(str, "#tile", "(", ")");
            if (t != 0)
            {
                int a = mUtils.mStr.GetInt(str, "#assign", "(", ")");
                int c = mUtils.mStr.GetInt(str, "#color", "(", ")", '1', 0);
                if(a != 0)
                {
                    _assign.Add(a);
                    _tile.Add(t);
                    _color.Add(c);
                }
            }
            return 1;
        }
        public virtual int Validate()
        {
            int len = -1;
            if(board.Count != 0 && set.Count == 0)
            {
                StringBuilder zero = new StringBuilder();
                zero.Append('0', board[0].Length);
                for(int i = 0; i < board.Count; i++)
                {
                    set.Add(zero.ToString());
                }
            }
            if (board.Count != set.Count) return 0;
            foreach(string s in board)
            {
                if (len == -1)
                {
                    len = s.Length;
                }
                else if (len != s.Length)
                {
                    return 0;
                }
            }
            foreach(string s in set)
            {
                if (len != s.Length)
                {
                    return 0;
                }
            }
            if (len < 1) return 0;
            rows = board.Count;
            cols = len;
            return 1; 
        }
    }
    public static class LPSetList
    {
        public static List<string> names = null;
        
        private static string path = "Data/longpg.txt";
        public static void MakeList()
        {
            if (names == null)
            {
                names = new List<string>();
                Stream s = Card._Activity.Assets.Open(path);
                using (StreamReader read = new StreamReader(s))
                {
                    string l = null;
                    do
                    {
                        l = read.ReadLine();
                        if (l != null)
                        {
                            string name = mUtils.mStr.Get(l, "#name", "(", ")");
                            if (name.Length > 1)
                            {
                                names.Add(name);
                            }
                        }
                    }
                    while (l != null);
                }
                s.Close();
            }
        }
        public static LPSet Load(string defname)
        {
            LPSet def = null;
            Stream s = Card._Activity.Assets.Open(path);
            using (StreamReader read = new StreamReader(s))
            {
                string l = "";
                do
                {
                    l = read.ReadLine();
                    if (l != null && l.Length > 0)
                    {
                        string name = mUtils.mStr.Get(l, "#name", "(", ")");
                        if (name.Length > 1)
                        {
                            if (def != null) break;
                            if (name == defname)
                            {
                                def = new LPSet();
                                def.SetName(l);
                                continue;
                            }
                        }
                        if(def != null)
                        {
                            def.ProcessString(l);
                        }
                    }
                }
                while (l != null);
                if(def != null)
                {
                    if(def.Validate() <= 0)
                    {
                        def = null;
                    }
                }
            }
            s.Close();
            return def;
        }
    }    
}
