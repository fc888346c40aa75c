using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using mUtils;

using Android.Content;
using Android.Runtime;
using Android.Content.Res;
namespace fenmevan
{
    public class PawnSet : IComparable
    {

        public List<String> board;
        public List<String> set;
        public static int nmm;
       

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
        public bool random;
        


        public String next;
        public List<int> _assign;
        public List<int> _tile;
        public List<int> _color;
        public int t1, t2, t3, t4, t5, t6;
        public String name;
        public String description;

        public PawnSet()
        {
            rows = 0;
            cols = 0;
            triangular = 0;
            next = "";
            
            diagonal = 0;
            direct = 1;
            shift = 1;
            needcount = 1;
            needcolor = -1;
            canremovefirst = 1;
            canremovesecond = 1;
            random = false;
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
            if (o is PawnSet)
            {
                PawnSet ps = (PawnSet)o;
                return name.CompareTo(ps.name);
            }
            return 0;
        }

        public virtual void SetName(String s)
        {
            String t = s.Get("#name");
            if (t.Length > 0)
                if (t == "**")
                    name = String.Format("#{0}", nmm++);
                else
                    name = t;
        }
        public override String ToString()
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
        public virtual String GetName()
        {
            return name;
        }
        public virtual int ProcessString(String str)
        {
            if (str == null)
                return 0;
            string tmp;
            tmp = str.Get("#diagonal");
            if (tmp.Length > 0)
                diagonal = Convert.ToInt32(tmp);
            tmp = str.Get("#overself");
            if (tmp.Length > 0)
                overself = Convert.ToInt32(tmp);
            tmp = str.Get("#triangular");
            if (tmp.Length > 0)
                triangular = Convert.ToInt32(tmp);
            tmp = str.Get("#direct");
            if (tmp.Length > 0)
                direct = Convert.ToInt32(tmp);
            tmp = str.Get("#shift");
            if (tmp.Length > 0)
                shift = Convert.ToInt32(tmp);
            tmp = str.Get("#needcolor");
            if (tmp.Length > 0)
                needcolor = Convert.ToInt32(tmp);
            tmp = str.Get("#needcount");
            if (tmp.Length > 0)
                needcount = Convert.ToInt32(tmp);
            tmp = str.Get("#canremovefirst");
            if (tmp.Length > 0)
                canremovefirst = Convert.ToInt32(tmp);
            tmp = str.Get("#rnd");
            if (tmp.Length > 0)
                random = !(Convert.ToInt32(tmp) == 0);

            tmp = str.Get("#addon");
            if (tmp.Length > 0)
                addon = Convert.ToInt32(tmp);

            tmp = str.Get("#t1");
            if (tmp.Length > 0)
                t1 = Convert.ToInt32(tmp);
            tmp = str.Get("#t2");
            if (tmp.Length > 0)
                t2 = Convert.ToInt32(tmp);
            tmp = str.Get("#t3");
            if (tmp.Length > 0)
                t3 = Convert.ToInt32(tmp);
            tmp = str.Get("#t4");
            if (tmp.Length > 0)
                t4 = Convert.ToInt32(tmp);
            tmp = str.Get("#t5");
            if (tmp.Length > 0)
                t5 = Convert.ToInt32(tmp);
            tmp = str.Get("#t6");
            if (tmp.Length > 0)
                t6 = Convert.ToInt32(tmp);

            tmp = str.Get("#canremovesecond");
            if (tmp.Length > 0)
                canremovesecond = Convert.ToInt32(tmp);

            tmp = str.Get("#board");
            if (tmp.Length > 0)
                board.Add(tmp);

            tmp = str.Get("#set");
            if (tmp.Length > 0)
                set.Add(tmp);

            tmp = str.Get("#description");

            if (tmp.Length > 0)
            {
                String ndc = str.Get("#description", ".", "(");
                if (ndc.Length > 0)
                    tmp = ndc + "#@!" + tmp;
                description = tmp;
            }

            int tile = str.GetInt("#tile");
            if (tile != 0)
            {
                int assign = str.GetInt("#assign");
                int color = str.GetInt("#color", "(", ")", 49);                
                if (assign != 0)
                {
                    _assign.Add(assign);
                    _tile.Add(tile);
                    _color.Add(color);
                }
            }
            return 1;
        }
        public virtual int Validate()
        {
            int tmp = -1;
            if (this.board.Count != 0 && this.set.Count == 0)
            {
                StringBuilder s = new StringBuilder();
                s.Append('0', this.board[0].Length);
                for (int i = 0; i < this.board.Count; ++i)
                    this.set.Add(s.ToString());
            }

            if (this.board.Count != this.set.Count)
                return 0;
            foreach (String s in this.board)
            {
                if (tmp == -1)
                    tmp = s.Length;
                else
                    if (tmp != s.Length)
                    return 0;
            }
            foreach (String s in this.set)
            {
                if (tmp != s.Length)
                    return 0;
            }

            if (tmp < 1) return 0;

            this.rows = this.board.Count;
            this.cols = tmp;
            return 1;
        }
    }

    public static class PawnSetList
    {
        public static List<String> names = null;
        private static String path = "Data/chessc.txt";

        public static void MakeList()
        {
            if (names == null)
            {
                names = new List<String>();
                String tmp;
                Stream mStream = Card._Activity.Assets.Open(path);
                            using (StreamReader sr = new StreamReader(mStream))
                            {
                                do
                                {
                                    tmp = sr.ReadLine();
                                    if (tmp != null)
                                    {
                                        string nc = tmp.Get("#name");
                                        if (nc.Length > 1)
                                            names.Add(nc);
                                    }
                                }
                                while (tmp != null);
                            }
                            mStream.Close();
            }
        }

        public static PawnSet Load(String defname)
        {
            PawnSet ps = null;
            String tmp = "";
            Stream mStream = Card._Activity.Assets.Open(path);

            using (StreamReader sr = new StreamReader(mStream))
            {
                do
                {
                    tmp = sr.ReadLine();
                    if (tmp != null)
                        if (tmp.Length > 0)
                        {
                            string nc = tmp.Get("#name");
                            if (nc.Length > 1)
                            {
                               if (ps != null)
                                   break;
                                if (nc == defname)
                                {
                                    ps = new PawnSet();
                                    ps.SetName(tmp);
                                    continue;
                                }
                            }
                            if (ps != null)
                                ps.ProcessString(tmp);
                        }

                } while (tmp != null);
                if (ps != null)
                if (ps.Validate() <= 0)
                    ps = null;

            }
            mStream.Close();
            return ps;

        }
    }
}
