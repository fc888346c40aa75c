/*
 * Builds a random jump-puzzle board by working backwards. It grows a shape from overlapping 3x3
 * blocks, places one peg, and then applies reversed jumps that turn one peg into two until no peg
 * can take another. generatestd builds everything in matrix and records the jumps in move. The
 * constructor then flattens matrix into the public arrays all and open, stored row by row with
 * width maxx and height maxy.
 */
using System;

namespace fenmevan
{
	public class BoardMaker
	{
		public int maxx;
		public int maxy;
		/// <summary>
		/// Meaning per GetIndex cell: -1 is off the board, 1 is a peg, 0 is an empty hole.
		/// </summary>
		public int[] all;//0,1,-1;
		public int[] open;//0,1;
		public int[] deal;

		const int limsize = 20;
		const int basex = 63;
		const int basey = 48;
		int mRandom(int x){
			return r.Next (0, x);
		}

		int[,] matrix;
		int xmax;
		int ymax;
		int [,] move;
		int [,] mymove;
		int size;
		int dots;
		int astep;
		Random r;

		void clrmatrix(){
			for (int y=1; y<=ymax; y++) {
				for (int x=1; x<=xmax+1; x++) {
					matrix [x, y] = 0;
				}
			}
		}

		struct uu{
			public int x;
			public int y;
			public int dir;
		}

		/// <summary>
		/// Starts from a random direction and turns it a quarter turn up to four times. r encodes
		/// the first direction whose next two cells are both holes as dx+1+(dy+1)*4; for example,
		/// dx=1, dy=0 gives 6. r stays 0 when no direction fits, and no real direction encodes to
		/// 0.
		/// </summary>
		void checkdir (int x, int y, out int r)
		{
			int	dx = 0;
			int	dy = 0;
				r = 0;
				switch (mRandom (4)) {
				case 0:
					dx = -1;
					break;
				case 1:
					dx = 1;
					break;
				case 2:
					dy = -1;
					break;
				case 3:
					dy = 1;
					break;
				}
			for (int k = 0; k <= 3; k++) {
				if (x + dx + dx >= 1 && x + dx + dx <= maxx && y + dy + dy >= 1 &&
				    y + dy + dy <= maxy) {
					if (matrix [x + dx, y + dy] == 1 &&
					    matrix [x + dx + dx, y + dy + dy] == 1) {
						r = dx + 1 + (dy + 1) * 4;
						return;
					}
				}
				int tmp = dx;
				dx = dy;
				dy = -tmp;
			}
		}

		void backmatrix(int x1, int y1, int x2, int y2){
			matrix [x1, y1] = 2;
			matrix [x2, y2] = 1;
			// The middle cell is the integer midpoint, so the peg at x2,y2 becomes a hole while
			// pegs appear at the middle and at x1,y1, undoing one jump.
			matrix [(int)((uint)(x1 + x2) >> 1), (int)((uint)(y1 + y2) >> 1)] = 2;
		}
		void generatestd(){
			int i,j,k,m,x,y,x0,y0;
			var ur = new uu[3024];
			do{
				maxx = 1;
				maxy = 1;
				x0 = xmax;
				y0 = ymax;
				clrmatrix();
				matrix [xmax / 2, ymax / 2] = 1;
				dots = 1;
				for (i = 1; i <= size; i++) {
					do {
						x = mRandom (xmax - 2) + 1;
						y = mRandom (ymax - 2) + 1;
						// j counts cells already in the shape under the block; requiring 1 to 8
						// makes each new block touch the shape without lying wholly inside it.
						j = 0;
						for (k = 0; k <= 2; k++) {
							for (m = 0; m <= 2; m++) {
								j += matrix [x + m, y + k];
							}
						}
					} while (j < 1 || j > 8);
					dots +=  9 - j;
					if (x < x0) {
						x0 = x;
					}
					if (y < y0) {
						y0 = y;
					}
					if (x + 2 > maxx) {
						maxx = x + 2;
					}
					if (y + 2 > maxy) {
						maxy = y + 2;
					}
					for (k = 0; k <= 2; k++) {
						for (m = 0; m <= 2; m++) {
							matrix [x + m, y + k] = 1;
						}
					}
				}
				// Shifts the bounding box so its minimum corner x0,y0 lands at 1,1.
				y = y0;
				while (y <= maxy) {
					x = x0;
					while (x <= maxx) {
						matrix [x - x0 + 1, y - y0 + 1] = matrix [x, y];
						x++;
					}
					y++;
				}
				maxx = maxx - x0 + 1;
				maxy = maxy - y0 + 1;
				do {
					x = mRandom (maxx) + 1;
					y = mRandom (maxy) + 1;
				} while (matrix [x, y] != 1);
				matrix [x, y] = 2;
				astep = 0;
				// Gathers every peg that can be reversed, picks one at random and undoes a jump
				// into it, repeating until none can; x0 is reused here as a loop counter.
				do {
					i = 0;
					for (k = 1; k <= maxy; k++) {
						for (x0 = 1; x0 <= maxx; x0++) {
							if (matrix [x0 , k] == 2) {
								i = i + 1;
								checkdir (x0, k, out ur [i].dir);
								if (ur [i].dir == 0) {
									i--;
								} else {
									ur [i].x = x0;
									ur [i].y = k;
								}
							}
						}
					}
					if (i > 0) {
						j = mRandom (i) + 1;
						x0 = ur [j].x;
						y0 = ur [j].y;
						x = x0 + (ur [j].dir % 4 - 1) * 2;
						y = y0 + (ur [j].dir / 4 - 1) * 2;
						backmatrix (x, y, x0, y0);
						astep = astep + 1;
						// Packed as x*256+y; column 0 is the forward jump's start and column 1 its
						// landing cell.
						mymove [astep, 1] = x0 * 256 + y0;
						mymove [astep, 0] = x * 256 + y;
					}
				} while (i != 0);
			}while(astep<dots/3);
			// Reverses the recorded order so move[1] is the first forward jump from the finished
			// board.
			for (i = 1; i <= astep; i++) {
				move [i, 0] = mymove [astep - i + 1, 0];
				move [i, 1] = mymove [astep - i + 1, 1];
			}
		}	
		public BoardMaker (Random xr)
		{
			matrix = new int[basex+1,basey+1];//0 is not used
			xmax = basex - 4;
			ymax = basey - 1;
			move = new int[3023, 2];
			mymove = new int[3023, 2];
			r = xr;
			if (ymax > basey)
				ymax = basey;
			if (xmax > basex)
				xmax = basex;
			// Between 5 and 14 blocks, capped at a sixth of the area.
			size = r.Next (5, limsize - 5);
			if (size>xmax*ymax/6)
				size=xmax*ymax/6;

			generatestd ();
			all = new int[maxx*maxy];
			open = new int[maxx*maxy];
			// One entry per row, each set to the board width.
			deal = new int[maxy];
			for (int i = 0; i < deal.Length; i++) {
				deal [i] = maxx;
			}
			for (int y = 1; y <= maxy; y++) {
				for (int x = 1; x <= maxx; x++) {
					int index = GetIndex (y - 1, x - 1);
					if (matrix [x, y] == 0) {
						all [index] = -1;
						open [index] = 0;
					} else if (matrix [x, y] == 2) {
						all [index] = 1;
						open [index] = 1;
					} else {
						all [index] = 0;
						open [index] = 0;
					}
				}
			}
		}

		int GetIndex (int r, int c)
		{
			return r*maxx + c;
		}
	}
}
