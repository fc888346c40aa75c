using System;

namespace fenmevan
{
    using System.Linq;
    using Android.Graphics;
    using mUtils;

    /// <summary>
    /// Represents a single cell on the board.
    /// </summary>
    class BoardCell
    {
        public Card card;
        public static int CELL_EMPTY = -1;
        public BoardCell()
        {
            card = null;
        }

        public void clear()
        {
            if (card != null)
                card.setMC(0,Card.EmptyRange);
        }

        public void setType(Card c)
        {
            if (card != null)
                card.setMC(c.Suit, c.Range);
        }

        public int getRange()
        {
            if (card != null&&card.Range != Card.EmptyRange)
                return card.Range;
            else
                return CELL_EMPTY;
        }

        public int getSuit()
        {
            if (card != null && card.Range != Card.EmptyRange)
                return card.Suit;
            else
                return CELL_EMPTY;
        }

        public void setHighlighted(bool h)
        {
            if (card != null)
                card.IsSelected = h;
        }
    }

    /// <summary>
    /// Represents the board of cells.
    /// </summary>
    class BoardCells
    {
        private DeckMEM[] cards;

        public Int32 numCells_h;
        public Int32 numCells_v;
        public Int32 numCells;

        public BoardCell[,] cells;

        public CColGen rand;

        public BoardCells(DeckMEM[] dc, CColGen g)
        {
            resize(dc);
            rand = g;
        }

        public void load()
        {
            for (int j = 0; j < numCells_v; j++)
            {
                for (int k = 0; k < numCells_h; k++)
                {
                    if (j == 0||j==numCells_v-1||k == 0 || k == numCells_h-1)
                    {
                        cells[j, k] = new BoardCell();
                    }
                    else
                    {
                        cells[j, k] = new BoardCell();
                        cells[j, k].card = cards[j-1][k-1];
                    }
                }
            }
        }
        public void init()
        {
            int r = 0;
            int s = 0;
            bool f = true;
            Cards c = new Cards();
            Card _c = null;
            for (int j = 0; j < numCells_v; j++)
            {
                for (int k = 0; k < numCells_h; k++)
                {

                    if (j == 0 || j == numCells_v - 1
                        || k == 0 || k == numCells_h - 1)
                    {
                        cells[j, k] = new BoardCell();
                    }
                    else
                    {
                        cells[j, k] = new BoardCell();
                        cells[j, k].card = cards[j - 1][k - 1];

                        if (f)
                        {
                            _c = rand.Get();
                            if (_c == null)
                            {
                                _c = new Card(0, Card.EmptyRange);
                            }
                            r = _c.Range;
                            s = _c.Suit;
                        }
                        else
                        {
                            _c = rand.Get(s, r);
                            if (_c == null)
                            {
                                _c = new Card(0, Card.EmptyRange);
                            }
                        }

                        if (f)
                        {
                            c.Add(_c);
                        }
                        else
                        {
                            if (Data.ggd.basecard == 2)
                                c.Add(_c);
                            else
                                c.Insert(0, _c);
                        }

                        if (Data.ggd.AnyFromWaste == 1)
                        {
                            if(Data.ggd.basecard != 0)
                                f = !f;
                        }
                        else
                        if (Data.ggd.AnyFromWaste == 0)
                        {
                            if (Data.ggd.basecard != 3
                                && Data.ggd.basecard != 4
                                && Data.ggd.basecard != 5
                                )
                                f = !f;
                        }
                    }
                }
            }

            for (int i = 0; i < (3 - Data.ggd.basecard); i++)
            {
                c.Shuffle(rand.r);
            }


            int si = 0;
            for (int j = 1; j < numCells_v-1; j++)
            {
                for (int k = 1; k < numCells_h-1; k++)
                {
                    cells[j, k].setType(c[si]);
                    si++;
                }
            }
        }

        private void resize(DeckMEM[] dsk)
        {
            int rows = dsk.Length;
            int cols = dsk[0].Count;

            if ((cols * rows) % 2 != 0)
                throw new System.ArgumentException("The grid must have an even number of tiles.");
            else if (cols < 4 || rows < 4)
                throw new System.ArgumentException("The grid must be at least 4x4.");

            numCells_h = cols + 2;
            numCells_v = rows + 2;            
            numCells = numCells_h * numCells_v;

            cells = new BoardCell[numCells_v, numCells_h];
            cards = dsk;
        }

        private Point cellToPoint(int cell){
            return new Point((cell % numCells_h), (cell / numCells_h));
        }

        public bool isCellEmpty(Point pt)
        {
            return (cells[pt.Y, pt.X].getRange() == BoardCell.CELL_EMPTY);
        }

        public bool isCellEmpty(int y,int x)
        {
            return (cells[y, x].getRange() == BoardCell.CELL_EMPTY);
        }

        public BoardCell getCell(int i)
        {
           return cells[i / numCells_h, i % numCells_h];
        }

        public void clearPair(Point pt1, Point pt2)
        {
            cells[pt1.Y, pt1.X].clear();
            cells[pt2.Y, pt2.X].clear();
        }

        public void clearCell(Point pt1)
        {
			
            cells[pt1.Y, pt1.X].clear();
            
        }

        public void setCell(Point pt1, Card card)
        {
            cells[pt1.Y, pt1.X].setType(card);
        }

        private bool existsPath1(Point p1,Point p2)
        {            
            if (p1.X == p2.X)
            {
                int min = Math.Min(p1.Y, p2.Y);                
                int max = Math.Max(p1.Y, p2.Y);
                int k;
                for (k = min + 1; k < max && isCellEmpty(k,p1.X); k++)
                {
                }

                return k == max;
            } 
            if (p1.Y == p2.Y)
            {
                int min = Math.Min(p1.X, p2.X);
                int max = Math.Max(p1.X, p2.X);
                int k;
                for (k = min + 1; k < max && isCellEmpty(p1.Y, k); k++)
                {
                }

                return k == max;
            }

            return false;
        }

        private bool existsPath2(Point p1, Point p2)
        {
            if (p1.X != p2.X && p1.Y != p2.Y)
            {
                Point p3 = new Point(p2.X, p1.Y);
                Point p4 = new Point(p1.X, p2.Y);
                return (isCellEmpty(p3) && existsPath1(p1, p3) && existsPath1(p3, p2))
                || (isCellEmpty(p4) && existsPath1(p1, p4) && existsPath1(p4, p2));
            }
            return false;
        }

        private bool existsPath3(Point p1, Point p2)
        {
            Point p = new Point(p1.X + 1, p1.Y);
            while (p.X < numCells_h && (isCellEmpty(p)))
            {                
                if (existsPath2(p, p2))
                {
                    return true;
                }
                p.X++;
            }

            p = new Point(p1.X - 1, p1.Y);

            while (p.X >= 0 && (isCellEmpty(p)))
            {                
                if (existsPath2(p, p2))
                {
                    return true;
                }
                p.X--;
            }

            p = new Point(p1.X, p1.Y + 1);
            while (p.Y < numCells_v && (isCellEmpty(p)))
            {                
                if (existsPath2(p, p2))
                {
                    return true;
                }
                p.Y++;
            }

            p = new Point(p1.X, p1.Y - 1);
            while (p.Y >= 0 && (isCellEmpty(p)))
            {                
                if (existsPath2(p, p2))
                {
                    return true;
                }
                p.Y--;
            }

            return false;
        }

        public bool existsPath(Point p1, Point p2)
        {
            if (p1 == p2)
            {
                return false;
            }

            return existsPath1(p1, p2)
                || existsPath2(p1, p2)
                || existsPath3(p1, p2);
        }

        public bool existsPath(Point p1, Point p2, int n)
        {
            if (p1 == p2)
            {
                return false;
            }
            		if(n == 1){
            			return existsPath1(p1, p2);
            		}
            		else
            		if(n == 2){
                        return existsPath1(p1, p2)
                        || existsPath2(p1, p2);
            		}
            		else
            		if(n == 3){
						return existsPath1(p1, p2)
						|| existsPath2(p1, p2)
						|| existsPath3(p1, p2);
            		}
            
            return false;
        }

        private bool existsPath(int cell1, int cell2)
        {
            return existsPath(cellToPoint(cell1), cellToPoint(cell2));
        }

        public void Select(Point[] p, bool h)
        {            
            if ((p != null))
            {
                for (int i = 0; i < p.Count(); i++)
                {
                    cells[p[i].Y, p[i].X].setHighlighted(h);
                }
            }
        }

        private bool isSame(Point c, int j)
        {

			int _suit = getCell(j).getSuit();
			int _rang = getCell(j).getRange();
			
			int res = Data.ggd.basecard;        		
			switch(res){
			case 0:
				if (c.X == _rang) {
					return true;
				}
				break;
			case 1:
				if (c.X == _rang) {
					if(_rang == Card.RangeJ ||
					_rang == Card.RangeQ ||
					_rang == Card.RangeK)
					{
						return true;
					}
					else if (c.Y == _suit) {
						return true;
					}
				}
    			break;
			case 2:
				if (c.X == _rang
    				    && c.Y == _suit) {
    				return true;
    			}
    			break;
			case 3:
				if (c.Y < 2 && _suit > 1)
				{
				    return false;
				}
				if (c.Y > 1 && _suit < 2)
				{
				    return false;
				}
				if (c.X + _rang == 13) {
					return true;
				}
				break;
			case 4:
				if (c.X + _rang == 14 && c.Y == _suit) {
					return true;
				}
				break;
			case 5:
				Card _c1 = new Card(c.Y, c.X);
				Card _c2 = new Card(_suit,_rang);
				if (Data.RangeNext(_c1, _c2, 1, true)
					|| Data.RangeNext(_c1, _c2, -1, true)) {
					return true;
				}
				break;
			case 6:				
				if (c.X + _rang == 10
					|| c.X + _rang == 20) {
					return true;
				}
				break;
			}
			return false;
        }

        public Point[] getHint()
        {
            Point point = new Point();
            for (int i = 0; i < numCells; i++)
            {

                
                point.X = getCell(i).getRange();
                point.Y = getCell(i).getSuit();
                if (point.X != BoardCell.CELL_EMPTY)
                {
                    for (int j = i + 1; j < numCells; j++)
                    {
                        if (getCell(j).getRange() != BoardCell.CELL_EMPTY
                            && isSame(point,j)
                            && existsPath(i, j))
                        {
                            return new Point[]{cellToPoint(i),cellToPoint(j)};
                        }
                    }
                }                
            }
            return null;
        }
    }
}
