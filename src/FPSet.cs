using System.Collections.Generic;
using System;
using System.Text;
using Android.Content;
using mUtils;

namespace fenmevan
{
    public class FPSet : IComparable
    {
        public List<string> board;
        public List<string> set;

        public List<int> _assign;
        public List<int> _tile;
        public List<int> _color;

        public int diagonal = 1;
        public int direct = 1;
        public int shift = 1;
        public int addon = -1;
        public int needcount = 1;

        public int needcolor = -1;

        public int canremovefirst = 1;
        public int canremovesecond = 1;
        public int overself = 0;
        public int triangular = 0;
        public int rows = 0;
        public int cols = 0;
        public int random = 0;


        public string next = "";

        public int t1 = -1, t2 = -1, t3 = -1, t4 = -1, t5 = -1, t6 = -1;


        public string name = "";
        public string description = "";


        public static int nmm;


        public FPSet()
        {
            board = new List<string>();
            set = new List<string>();
            name = "";
            description = "";
            _assign = new List<int>();
            _tile = new List<int>();
            _color = new List<int>();
        }



        public virtual int CompareTo(Object o)
        {
            if (o is FPSet)
            {
                var fs = (FPSet)o;
                return name.CompareTo(fs.name);
            }
            return 0;
        }

        public virtual void SetName(string s)
        {
            s = mStr.Get(s, "#name", "(", ")");
            if (s.Length > 0)
            {
                if (s != "**")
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
            return board[r][c] - '0';
        }

        public virtual int Setup(int r, int c)
        {
            return set[r][c] - '0';
        }

        public virtual string GetName()
        {
            return name;
        }


        public virtual int ProcessString(string str)
        {
            if (str == null) return 0;
            string Value;
            Value = mStr.Get(str, "#diagonal", "(", ")");
            if (Value.Length > 0) diagonal = Int32.Parse(Value);

            Value = mStr.Get(str, "#overself", "(", ")");
            if (Value.Length > 0) overself = Int32.Parse(Value);


            Value = mStr.Get(str, "#triangular", "(", ")");
            if (Value.Length > 0) triangular = Int32.Parse(Value);

            Value = mStr.Get(str, "#direct", "(", ")");
            if (Value.Length > 0) direct = Int32.Parse(Value);

            Value = mStr.Get(str, "#shift", "(", ")");
            if (Value.Length > 0) shift = Int32.Parse(Value);

            Value = mStr.Get(str, "#needcolor", "(", ")");
            if (Value.Length > 0) needcolor = Int32.Parse(Value);

            Value = mStr.Get(str, "#needcount", "(", ")");
            if (Value.Length > 0) needcount = Int32.Parse(Value);

            Value = mStr.Get(str, "#canremovefirst", "(", ")");
            if (Value.Length > 0) canremovefirst = Int32.Parse(Value);

            Value = mStr.Get(str, "#rnd", "(", ")");
            if (Value.Length > 0) random = Int32.Parse(Value);

            Value = mStr.Get(str, "#addon", "(", ")");
            if (Value.Length > 0) addon = Int32.Parse(Value);

            Value = mStr.Get(str, "#t1", "(", ")");
            if (Value.Length > 0) t1 = Int32.Parse(Value);

            Value = mStr.Get(str, "#t2", "(", ")");
            if (Value.Length > 0) t2 = Int32.Parse(Value);

            Value = mStr.Get(str, "#t3", "(", ")");
            if (Value.Length > 0) t3 = Int32.Parse(Value);

            Value = mStr.Get(str, "#t4", "(", ")");
            if (Value.Length > 0) t4 = Int32.Parse(Value);

            Value = mStr.Get(str, "#t5", "(", ")");
            if (Value.Length > 0) t5 = Int32.Parse(Value);

            Value = mStr.Get(str, "#t6", "(", ")");
            if (Value.Length > 0) t6 = Int32.Parse(Value);

            Value = mStr.Get(str, "#canremovesecond", "(", ")");
            if (Value.Length > 0) canremovesecond = Int32.Parse(Value);

            Value = mStr.Get(str, "#board", "(", ")");
            if (Value.Length > 0) board.Add(Value);

            Value = mStr.Get(str, "#set", "(", ")");
            if (Value.Length > 0) set.Add(Value);


            Value = mStr.Get(str, "#description", "(", ")");
            if (Value.Length > 0)
            {
                var r = mStr.Get(str, "#description", ".", "(");
                if (r.Length > 0)
                {
                    Value = r + "#@!" + Value;
                }
                this.description = Value;
            }

            int v, c, a;

            c = mStr.GetInt(str, "#tile", "(", ")", 0, 0);
            if (c != 0)
            {
                v = mStr.GetInt(str, "#assign", "(", ")", 0, 0);
                a = mStr.GetInt(str, "#color", "(", ")", '1', 0);
                if (v != 0)
                {
                    _assign.Add(v);
                    _tile.Add(c);
                    _color.Add(a);
                }
            }

            return 1;
        }

        public virtual int Validate()
        {
            int w = -1;
            if (board.Count != 0 && set.Count == 0)
            {
                var s = new StringBuilder();
                s.Append('0', board[0].Length);
                for (int i = 0; i < board.Count; i++) set.Add(s.ToString());
            }

            if (board.Count != set.Count) return 0;
            foreach (var s in board)
            {
                if (w == -1)
                {
                    w = s.Length;
                    continue;
                }
                if (w != s.Length) return 0;
            }

            foreach (var s in set)
            {
                if (w != s.Length) return 0;
            }


            if (w < 1) return 0;


            rows = board.Count;
            cols = w;


            return 1;
        }
    }
}
