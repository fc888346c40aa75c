using System.Collections.Generic;
using Android.Graphics;
namespace fenmevan
{
    public class tCalc
    {
        List<Point> pt;
        public int Width;
        public int Lines;
        public Point point;
        public bool Error;
        public tCalc()
        {
            pt = new List<Point>();
        }
        public void Clear()
        {
            Error = false;
            pt = new List<Point>();
        }
        public void p(int w, int h, int n = 1)
        {
            for (int i = 0; i < n; i++)
            {
                pt.Add(new Point(w, h));
                if (w > Width) Error = true;
            }
        }
        public void Calc()
        {
            int a = 0;
            point = new Point(0, 0);
            Lines = 1;
            for (int i = 0; i < pt.Count; i++)
            {
                if (pt[i].Y > a) a = pt[i].Y;
                point.X = point.X + pt[i].X;
                if ((i + 1 < pt.Count) && ((point.X + pt[i + 1].X) > Width))
                {
                    point.X = 0;
                    point.Y = point.Y + a;
                    a = 0;
                    Lines++;
                }
            }
            point.Y += a;
        }
    }
}
