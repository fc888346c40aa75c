using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	// a grid of hexagonal cells, rows x cols, the odd rows set half a cell to the right; each cell holds a card view
	public class hexmap : RelativeLayout
	{
		public class hexcell
		{
			public Card content;
			internal int index, row, col;
			internal float x, y;	// centre, in the map
		}

		public delegate void TapHandler(hexmap sender, hexcell inf);
		public event TapHandler Tap;

		readonly int rows, cols;
		readonly hexcell[] cells;
		readonly Paint line, fill;
		float stepx, stepy;
		float touchx, touchy;

		public hexmap(int rows, int cols, Color linecolor, Color fillcolor) : base(Card._Activity)
		{
			this.rows = rows > 0 ? rows : 1;
			this.cols = cols > 0 ? cols : 1;
			cells = new hexcell[this.rows * this.cols];
			for (int i = 0; i < cells.Length; i++)
				cells[i] = new hexcell { index = i, row = i / this.cols, col = i % this.cols };

			line = new Paint(PaintFlags.AntiAlias);
			line.Color = linecolor;
			line.SetStyle(Paint.Style.Stroke);
			line.StrokeWidth = 2;
			fill = new Paint(PaintFlags.AntiAlias);
			fill.Color = fillcolor;
			fill.SetStyle(Paint.Style.Fill);

			Click += Hexmap_Click;
		}

		public int GetCellsNum()
		{
			return cells.Length;
		}

		public hexcell Get(int idx)
		{
			return idx >= 0 && idx < cells.Length ? cells[idx] : null;
		}

		public void SetContent(int idx, Card c)
		{
			hexcell cell = Get(idx);
			if (cell == null)
				return;
			if (cell.content != null && cell.content != c && cell.content.Parent == this)
				RemoveView(cell.content);
			cell.content = c;
			if (c == null)
				return;
			if (c.Parent != this)
			{
				if (c.Parent is ViewGroup)
					((ViewGroup)c.Parent).RemoveView(c);
				AddView(c);
			}
			Place(cell);
		}

		public void SetCard(int idx, int suit, int range, bool anim = true)
		{
			hexcell cell = Get(idx);
			if (cell == null || cell.content == null)
				return;
			cell.content.set(suit, range);
		}

		public void ClearContent()
		{
			for (int i = 0; i < cells.Length; i++)
			{
				if (cells[i].content != null && cells[i].content.Parent == this)
					RemoveView(cells[i].content);
				cells[i].content = null;
			}
		}

		// the six cells around idx (fewer at the edges)
		public List<hexcell> Neighbors(int idx)
		{
			List<hexcell> res = new List<hexcell>();
			hexcell c = Get(idx);
			if (c == null)
				return res;
			int shift = c.row % 2 == 0 ? -1 : 0;
			int[,] d = new int[,] { { 0, -1 }, { 0, 1 }, { -1, shift }, { -1, shift + 1 }, { 1, shift }, { 1, shift + 1 } };
			for (int k = 0; k < 6; k++)
			{
				int r = c.row + d[k, 0], cl = c.col + d[k, 1];
				if (r >= 0 && r < rows && cl >= 0 && cl < cols)
					res.Add(cells[r * cols + cl]);
			}
			return res;
		}

		// the cell under the point (map coordinates), or null
		public hexcell FromPoint(int x, int y)
		{
			hexcell best = null;
			double bd = double.MaxValue;
			for (int i = 0; i < cells.Length; i++)
			{
				double dx = (x - cells[i].x) / (stepx > 0 ? stepx : 1);
				double dy = (y - cells[i].y) / (stepy > 0 ? stepy : 1);
				double dd = dx * dx + dy * dy;
				if (dd < bd)
				{
					bd = dd;
					best = cells[i];
				}
			}
			return bd <= 0.36 ? best : null;
		}

		// lays the cells out in w x h and the cards on them
		public void ReDraw(int w, int h)
		{
			stepx = w / (cols + 0.5f);
			int ch = Cards._ch > 0 ? Cards._ch : (int)stepx;
			stepy = rows > 1 ? Math.Min(ch, (float)(h - ch) / (rows - 1)) : ch;
			if (stepy <= 0) stepy = ch;
			float top = (h - (stepy * (rows - 1) + ch)) / 2;
			if (top < 0) top = 0;
			for (int i = 0; i < cells.Length; i++)
			{
				hexcell c = cells[i];
				c.x = stepx * (c.col + 0.5f) + (c.row % 2 == 1 ? stepx / 2 : 0);
				c.y = top + ch / 2f + stepy * c.row;
				Place(c);
			}
			Invalidate();
		}

		void Place(hexcell c)
		{
			if (c.content == null || stepx <= 0)
				return;
			int cw = Cards._cw, ch = Cards._ch;
			c.content.Size(cw, ch, (int)(c.x - cw / 2f), (int)(c.y - ch / 2f));
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			touchx = e.GetX();
			touchy = e.GetY();
			return base.OnTouchEvent(e);
		}

		void Hexmap_Click(object sender, EventArgs e)
		{
			hexcell c = FromPoint((int)touchx, (int)touchy);
			if (c != null && c.content != null)
				Tap?.Invoke(this, c);
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (stepx <= 0)
				return;
			float rx = stepx / 2, ry = stepy / 1.5f;
			for (int i = 0; i < cells.Length; i++)
			{
				hexcell c = cells[i];
				Path p = new Path();
				p.MoveTo(c.x, c.y - ry);
				p.LineTo(c.x + rx, c.y - ry / 2);
				p.LineTo(c.x + rx, c.y + ry / 2);
				p.LineTo(c.x, c.y + ry);
				p.LineTo(c.x - rx, c.y + ry / 2);
				p.LineTo(c.x - rx, c.y - ry / 2);
				p.Close();
				canvas.DrawPath(p, fill);
				canvas.DrawPath(p, line);
			}
		}
	}
}
