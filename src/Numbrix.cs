using System;
using System.Collections.Generic;
using System.Linq;



namespace fenmevan
{
    public class Numbrix
    {
        internal int[][] board;

        internal int[][] grid;
        internal int[] clues;
        internal int totalToFill;


        internal Random rnd;

        private bool state;

        public List<int> toempty;

        public int R;
        public int C;

        public bool State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        internal readonly int[][] moves = new int[][] {
                new int[] { 1, 0}, new int[] { 0, 1},
                new int[] {-1, 0}, new int[] { 0,-1}
        };

        public Numbrix(int nRows, int nCols, int counts,  int seed, int percent)
        {
            state = Generate(nRows, nCols, counts, seed);

            if(state)
            {
                var total = nRows * nCols;
                var c = total * percent / 100;

                toempty = new List<int>();

                R = nRows; C = nCols;

                while (toempty.Count < c)
                {
                    int e = rnd.Next(2, total);

                    if (!toempty.Contains(e))
                    {
                        toempty.Add(e);
                    }
                }

                toempty.Sort();

                for (int i = 0; i < nRows; i++)
                {
                    for (int j = 0; j < nCols; j++)
                    {
                        board[i][j] = grid[i + 1][j + 1];

                        if(toempty.IndexOf(board[i][j])!=-1)
                            board[i][j] = 0;

                    }
                }
            }
        }

        internal bool Generate(int nRows, int nCols, int counts, int seed)
        {
            rnd = new Random(seed);

            board = RectangularArrays.ReturnRectangularIntArray(nRows, nCols);

            bool s = false;

            int h = board.GetLength(0);
            int w = board[0].GetLength(0);

            int iter = counts;

            for (int j = 1; j <= iter  && !s; j++)
            {
                s = false;
                int r1 = rnd.Next(0, h);
                int r2 = 0;
                int c1 = rnd.Next(0, w);
                int c2 = 0;
                int end = h * w + 1;

                do
                {
                    r2 = rnd.Next(0, h);
                    c2 = rnd.Next(0, w);

                }
                while (r1 == r2 && c1 == c2);

                while (!s && end > 2)
                {
                    end--;

                    for (int i = 0; i < h; i++)
                    {
                        for (int k = 0; k < board[i].Length; k++)
                            board[i][k] = 0;
                    }

                    board[r1][c1] = 1;
                    board[r2][c2] = end;

                    if (Generate())
                    {
                        s = true;
                    }

                }
            }

            return s;
        }

        internal bool Generate()
        {
            // Solves the puzzle.

            int rows = board.Length + 2;
            int cols = board[0].Length + 2;
            int startR = 0;
            int startC = 0;



            grid = RectangularArrays.ReturnRectangularIntArray(rows, cols);

            totalToFill = (rows - 2) * (cols - 2);

            IList<int> numClues = new List<int>();

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < grid[r].Length; c++)
                {
                    grid[r][c] = -1;
                }

                if (r >= 1 && r < rows - 1)
                {
                    int[] currRow = board[r - 1];

                    for (int c = 1; c < cols - 1; c++)
                    {
                        int val = currRow[c - 1];

                        if (val > 0)
                        {
                            numClues.Add(val);
                        }

                        if (val == 1)
                        {
                            startR = r;
                            startC = c;
                        }

                        grid[r][c] = val;
                    }
                }
            }

            clues = numClues.OrderBy(c => c).Select(i => i).ToArray();

            return solve(startR, startC, 1, 0);
        }

        internal bool solve(int r, int c, int count, int nextClue)
        {
            if (count > totalToFill)
            {
                return true;
            }

            if (grid[r][c] != 0 && grid[r][c] != count)
                return false;

            if (grid[r][c] == 0 && nextClue < clues.Length && clues[nextClue] == count)
                return false;


            int val = grid[r][c];


            if (val == count)
                nextClue++;

            grid[r][c] = count;

            foreach (int[] move in moves)
            {
                if (solve(r + move[1], c + move[0], count + 1, nextClue))
                    return true;
            }

            grid[r][c] = val;

            return false;
        }


        public int Get(int r, int c)
        {
            if (r >= board.GetLength(0) || c >= board[0].GetLength(0) || r < 0 || c < 0)
                return -1;

            return grid[r + 1][c + 1];
        }
        public int GetBoard(int r, int c)
        {
            if (r >= board.GetLength(0) || c >= board[0].GetLength(0) || r < 0 || c < 0)
                return -1;

            return board[r][c];
        }

    }

    internal static class RectangularArrays
    {
        internal static int[][] ReturnRectangularIntArray(int size1, int size2)
        {
            var newArray = new int[size1][];
            for (int array1 = 0; array1 < size1; array1++)
            {
                newArray[array1] = new int[size2];
            }

            return newArray;
        }
    }
}
