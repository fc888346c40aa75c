using Android.Graphics;
using System;
using System.Linq;

namespace fenmevan
{
    class SHBoardCells
    {
        Mahs cards;
        public int numCells_h;
        public int numCells_v;
        public int numCells;
        public SHBoardCells(Mahs dsk, int c, int r)
        {
            int rows = r;
            int cols = c;
            if ((cols * rows) % 2 != 0)
            {
                throw new ArgumentException("The grid must have an even number of tiles.");
            }
            if (cols < 4 || rows < 4)
            {
                throw new ArgumentException("The grid must be at least 4x4.");
            }
            numCells_h = cols + 2; //Количество колонок (плюс фиктивные)
            numCells_v = rows + 2; //Количество строк (плюс фиктивные)
            numCells = numCells_h * numCells_v; //Количество всех ячеек
            cards = dsk;
        }

        bool cellempty(int row, int col)
        {
            if (row >= 1 && row < numCells_v - 1 && col >= 1 && col < numCells_h - 1)
            {
                row--;
                col--;
                return cards[row * (numCells_h - 2) + col].Disabled;
            }
            return true;
        }

        /// <summary>
        /// Возвращает координату ячейки в сетке с учетом фиктивных строк
        /// </summary>
        Point cellToPoint(int cell)
        {
            return new Point(cell % numCells_h, cell / numCells_h);
        }

        bool isCellEmpty(Point pt)
        {
            return cellempty(pt.Y, pt.X);
        }

        bool isCellEmpty(int y, int x)
        {
            return cellempty(y, x);
        }

        /// <summary>
        /// Вертикальные или горизонтальные линии
        /// </summary>
        bool existsPath1(Point p1, Point p2)
        {
            int i;

            if (p1.X == p2.X) //Вертикальная линия
            {
                int minY = Math.Min(p1.Y, p2.Y);
                int maxY = Math.Max(p1.Y, p2.Y);
                for (i = (minY + 1); i < maxY && isCellEmpty(i, p1.X); i++) ;
                return (i == maxY);
            }
            else if (p1.Y == p2.Y) //Горизонтальная линия
            {
                int minX = Math.Min(p1.X, p2.X);
                int maxX = Math.Max(p1.X, p2.X);
                for (i = (minX + 1); i < maxX && isCellEmpty(p1.Y, i); i++) ;
                return (i == maxX);
            }
            return false;
        }

        //Путь с 1 перегибом
        bool existsPath2(Point p1, Point p2)
        {
            if (p1.X != p2.X && p1.Y != p2.Y)
            {
                Point p3 = new Point();
                Point p4 = new Point();
                p3.X = p2.X;
                p3.Y = p1.Y;

                p4.X = p1.X;
                p4.Y = p2.Y;

                return (isCellEmpty(p3) && existsPath1(p1, p3) && existsPath1(p3, p2))
                        || (isCellEmpty(p4) && existsPath1(p1, p4) && existsPath1(p4, p2));
            }
            return false;
        }

        bool existsPath3(Point p1, Point p2)
        {
            Point newP;
            //right
            newP = new Point(p1.X + 1, p1.Y);
            while (newP.X < numCells_h && isCellEmpty(newP))
            {
                if (existsPath2(newP, p2))
                {
                    return true;
                }
                newP.X++;
            }
            //left
            newP = new Point(p1.X - 1, p1.Y);
            while (newP.X >= 0 && isCellEmpty(newP))
            {
                if (existsPath2(newP, p2))
                {
                    return true;
                }
                newP.X--;
            }
            //down
            newP = new Point(p1.X, p1.Y + 1);
            while (newP.Y < numCells_v && isCellEmpty(newP))
            {
                if (existsPath2(newP, p2))
                {
                    return true;
                }
                newP.Y++;
            }
            //up
            newP = new Point(p1.X, p1.Y - 1);
            while (newP.Y >= 0 && isCellEmpty(newP))
            {
                if (existsPath2(newP, p2))
                {
                    return true;
                }
                newP.Y--;
            }
            return false;
        }

        /// <summary>
        /// Общая проверка на наличие пути между парой ячеек
        /// </summary>
        public bool existsPath(Point p1, Point p2)
        {
            if (p1 == p2) return false;
            return (existsPath1(p1, p2)
                    || existsPath2(p1, p2)
                    || existsPath3(p1, p2));
        }

        /// <summary>
        /// Общая проверка на наличие пути между парой ячеек
        /// </summary>
        public bool existsPath(Point p1, Point p2, int n)
        {
            if (p1 == p2) return false;
            if (n == 1) return (existsPath1(p1, p2));
            if (n == 2) return (existsPath1(p1, p2) || existsPath2(p1, p2));
            if (n == 3) return (existsPath1(p1, p2) || existsPath2(p1, p2) || existsPath3(p1, p2));
            return false;
        }

        bool existsPath(int cell1, int cell2)
        {
            return existsPath(cellToPoint(cell1), cellToPoint(cell2));
        }
    }
}
