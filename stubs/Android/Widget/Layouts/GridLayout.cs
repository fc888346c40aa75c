// Stand-in for Android.Widget.GridLayout (Mono.Android): children in rows and columns (cells from specs or placed in order).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class GridLayout : ViewGroup
	{
		internal const int Undefined = int.MinValue;
		int columnCount = Undefined, rowCount = Undefined;
		int[] colX = new int[1], rowY = new int[1];
		readonly Dictionary<View, (int row, int col, int rowSpan, int colSpan)> cells = new Dictionary<View, (int, int, int, int)>();

		public GridLayout(Context context) : base(context)
		{
		}

		public virtual int ColumnCount
		{
			get => columnCount;
			set
			{
				columnCount = value;
				RequestLayout();
			}
		}

		public virtual int RowCount
		{
			get => rowCount;
			set
			{
				rowCount = value;
				RequestLayout();
			}
		}

		public static Spec InvokeSpec(int start)
		{
			return new Spec(start, 1);
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams();
		}

		internal override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p == null ? GenerateDefaultLayoutParams() : new LayoutParams(p);
		}

		void AssignCells()
		{
			cells.Clear();
			var occupied = new HashSet<(int, int)>();
			var cols = columnCount > 0 ? columnCount : int.MaxValue;
			int curRow = 0, curCol = 0;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = c.layoutParams as LayoutParams;
				var rs = lp?.rowSpec ?? Spec.UndefinedSpec;
				var cs = lp?.columnSpec ?? Spec.UndefinedSpec;
				int row, col;
				if (rs.start != Undefined && cs.start != Undefined)
				{
					row = rs.start;
					col = cs.start;
				}
				else
				{
					if (cs.start != Undefined)
						curCol = cs.start;
					if (rs.start != Undefined)
					{
						curRow = rs.start;
						if (cs.start == Undefined)
							curCol = 0;
					}
					while (occupied.Contains((curRow, curCol)) || curCol + Math.Max(1, cs.size) > cols && curCol > 0)
					{
						curCol++;
						if (curCol + Math.Max(1, cs.size) > cols)
						{
							curCol = cs.start != Undefined ? cs.start : 0;
							curRow++;
						}
					}
					row = curRow;
					col = curCol;
					curCol += Math.Max(1, cs.size);
				}
				int rspan = Math.Max(1, rs.size), cspan = Math.Max(1, cs.size);
				for (var i = 0; i < rspan; i++)
					for (var j = 0; j < cspan; j++)
						occupied.Add((row + i, col + j));
				cells[c] = (row, col, rspan, cspan);
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			AssignCells();
			int rows = Math.Max(0, rowCount), cols = Math.Max(0, columnCount);
			foreach (var cell in cells.Values)
			{
				rows = Math.Max(rows, cell.row + cell.rowSpan);
				cols = Math.Max(cols, cell.col + cell.colSpan);
			}
			var colW = new int[cols];
			var rowH = new int[rows];
			foreach (var kv in cells)
			{
				var c = kv.Key;
				var lp = c.layoutParams ?? GenerateDefaultLayoutParams();
				var ws = GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), MarginLeft(c) + MarginRight(c), lp.Width);
				var hs = GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), MarginTop(c) + MarginBottom(c), lp.Height);
				c.Measure(ws, hs);
				var (row, col, rs, cs) = kv.Value;
				var w = (c.MeasuredWidth + MarginLeft(c) + MarginRight(c) + cs - 1) / cs;
				var h = (c.MeasuredHeight + MarginTop(c) + MarginBottom(c) + rs - 1) / rs;
				for (var j = 0; j < cs; j++)
					colW[col + j] = Math.Max(colW[col + j], w);
				for (var i = 0; i < rs; i++)
					rowH[row + i] = Math.Max(rowH[row + i], h);
			}
			colX = new int[cols + 1];
			for (var j = 0; j < cols; j++)
				colX[j + 1] = colX[j] + colW[j];
			rowY = new int[rows + 1];
			for (var i = 0; i < rows; i++)
				rowY[i + 1] = rowY[i] + rowH[i];
			var width = Math.Max(colX[cols] + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
			var height = Math.Max(rowY[rows] + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
			SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var kv in cells)
			{
				var c = kv.Key;
				if (c.parent != this || c.Visibility == ViewStates.Gone)
					continue;
				var (row, col, _, _) = kv.Value;
				var x = PaddingLeft + colX[Math.Min(col, colX.Length - 1)] + MarginLeft(c);
				var y = PaddingTop + rowY[Math.Min(row, rowY.Length - 1)] + MarginTop(c);
				c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
			}
		}

		public partial class Spec : Java.Lang.Object
		{
			internal static readonly Spec UndefinedSpec = new Spec(Undefined, 1);
			internal readonly int start, size;

			internal Spec(int start, int size)
			{
				this.start = start;
				this.size = size;
			}
		}

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			internal Spec rowSpec = Spec.UndefinedSpec, columnSpec = Spec.UndefinedSpec;

			public LayoutParams() : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
			{
			}

			public LayoutParams(Spec rowSpec, Spec columnSpec) : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
			{
				this.rowSpec = rowSpec ?? Spec.UndefinedSpec;
				this.columnSpec = columnSpec ?? Spec.UndefinedSpec;
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				if (source is LayoutParams p)
				{
					rowSpec = p.rowSpec;
					columnSpec = p.columnSpec;
				}
			}
		}
	}
}
