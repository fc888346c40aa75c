using System.Collections.Generic;

using Android.Graphics;

namespace fenmevan
{
	internal class PathFinder
    {
        private int[,] dist;

        public PathFinder()
        {
            this.dist = new int[SK.MAX_Y + 1, SK.MAX_X + 1];
        }
        private void BFS(int _x, int _y)
        {
            Queue<int> queue_x = new Queue<int>(600);
            Queue<int> queue_y = new Queue<int>(600);
            Queue<int> queue_dist = new Queue<int>(600);
            queue_x.Enqueue(_x); 
            queue_y.Enqueue(_y); 
            queue_dist.Enqueue(1);
            while (queue_x.Count > 0)
            {
                int num1 = queue_x.Dequeue(); 
                int num2 = queue_y.Dequeue();
                int num3 = queue_dist.Dequeue();
                if (num1 >= 0 && num1 <= SK.MAX_X && (num2 >= 0 && num2 <= SK.MAX_Y) && this.dist[num2, num1] == 0)
                {
                    this.dist[num2, num1] = num3;
                    queue_x.Enqueue(num1);
                    queue_x.Enqueue(num1);
                    queue_x.Enqueue(num1 - 1);
                    queue_x.Enqueue(num1 + 1);
                    queue_y.Enqueue(num2 - 1);
                    queue_y.Enqueue(num2 + 1);
                    queue_y.Enqueue(num2);
                    queue_y.Enqueue(num2);
                    queue_dist.Enqueue(num3 + 1);
                    queue_dist.Enqueue(num3 + 1);
                    queue_dist.Enqueue(num3 + 1);
                    queue_dist.Enqueue(num3 + 1);
                }
            }
        }
        public bool search(LinesBoard _map, int _x, int _y)
        {
            int t_col = _map.TCol;
            int t_row = _map.TRow;
            if (t_col == _x && t_row == _y)
                return false;
            for (int index = 0; index <= SK.MAX_Y; ++index)
            {
                for (int c = 0; c <= SK.MAX_X; ++c)
                {
                    if (_map.IsEmpty(index, c) || t_col == c && t_row == index)
                        this.dist[index, c] = 0;
                    else
                        this.dist[index, c] = SK.PATH_WALL;
                }
            }
            this.BFS(_x, _y);
            while (true)
            {
                int col = t_col;
                int row = t_row;
                if (t_col == _x && t_row == _y)
                    return true;
                int num = this.dist[t_row, t_col];
                while (t_row - 1 >= 0 && this.dist[t_row - 1, t_col] < num)
                {
                    --t_row;
                    num = this.dist[t_row, t_col];
                }
                if (row != t_row)
                    continue;
                while (t_row + 1 <= SK.MAX_Y && this.dist[t_row + 1, t_col] < num)
                {
                    ++t_row;
                    num = this.dist[t_row, t_col];
                }
                if (row != t_row)
                    continue;
                while (t_col - 1 >= 0 && this.dist[t_row, t_col - 1] < num)
                {
                    --t_col;
                    num = this.dist[t_row, t_col];
                }
                if (col != t_col)
                    continue;
                while (t_col + 1 <= SK.MAX_X && this.dist[t_row, t_col + 1] < num)
                {
                    ++t_col;
                    num = this.dist[t_row, t_col];
                }
                if (col == t_col)
                    break;
            }
            return false;
        }
        public List<Point> searchl(LinesBoard _map, int _x, int _y)
        {
            int t_col = _map.TCol;
            int t_row = _map.TRow;
            List<Point> pointList = new List<Point>();
            if (t_col == _x && t_row == _y)
                return pointList;
            for (int index = 0; index <= SK.MAX_Y; ++index)
            {
                for (int c = 0; c <= SK.MAX_X; ++c)
                {
                    if (_map.IsEmpty(index, c) || t_col == c && t_row == index)
                        this.dist[index, c] = 0;
                    else
                        this.dist[index, c] = SK.PATH_WALL;
                }
            }
            this.BFS(_x, _y);
            pointList.Add(new Point(t_col, t_row));
            while (true)
            {
                int col = t_col;
                int row = t_row;
                if (t_col == _x && t_row == _y)
                    return pointList;
                int num = this.dist[t_row, t_col];
                while (t_row - 1 >= 0 && this.dist[t_row - 1, t_col] < num)
                {
                    --t_row;
                    num = this.dist[t_row, t_col];
                }
                if (row != t_row)
                {
                    pointList.Add(new Point(t_col, t_row));
                    continue;
                }
                while (t_row + 1 <= SK.MAX_Y && this.dist[t_row + 1, t_col] < num)
                {
                    ++t_row;
                    num = this.dist[t_row, t_col];
                }
                if (row != t_row)
                {
                    pointList.Add(new Point(t_col, t_row));
                    continue;
                }
                while (t_col - 1 >= 0 && this.dist[t_row, t_col - 1] < num)
                {
                    --t_col;
                    num = this.dist[t_row, t_col];
                }
                if (col != t_col)
                {
                    pointList.Add(new Point(t_col, t_row));
                    continue;
                }
                while (t_col + 1 <= SK.MAX_X && this.dist[t_row, t_col + 1] < num)
                {
                    ++t_col;
                    num = this.dist[t_row, t_col];
                }
                if (col == t_col)
                    break;
                pointList.Add(new Point(t_col, t_row));
            }
            pointList.Clear();
            return pointList;
        }
    }
}
