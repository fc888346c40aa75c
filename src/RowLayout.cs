/*
 * Lays out visible children left to right, starting a new row when the next child would not fit in
 * the available width or, with AllowBr set, at each brView child. OnMeasure measures each child
 * and groups the children into RowMeasurement rows, then keeps those rows in currentRows. OnLayout
 * repeats the same wrap decisions and steps through the stored rows to get each row's height and
 * its centering offset. OnLayout therefore depends on OnMeasure having run for the current
 * children. Children whose visibility is Gone are skipped in both passes.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using mUtils;
using Math = System.Math;
using System;
using System.Collections.Generic;

namespace fenmevan
{
	public class RowLayout : ViewGroup {

		public const int DEFAULT_HORIZONTAL_SPACING = 2;
		public const int DEFAULT_VERTICAL_SPACING = 2;

		public int horizontalSpacing;
		public int verticalSpacing;
		
		
		public object mTag;
		public bool AllowBr;
		
		public bool CenterHorizontal=true;
		
		/// <summary>
		/// After OnMeasure this always holds at least one row, because an initial row is added even
		/// when there are no children.
		/// </summary>
		private IList<RowMeasurement> currentRows = new List<RowMeasurement>();

		public RowLayout(Context context, IAttributeSet attrs) : base(context, attrs) {
			horizontalSpacing = DEFAULT_HORIZONTAL_SPACING;
			verticalSpacing = DEFAULT_VERTICAL_SPACING;
		}

		public RowLayout(Context context) : base(context) {
			horizontalSpacing = DEFAULT_HORIZONTAL_SPACING;
			verticalSpacing = DEFAULT_VERTICAL_SPACING;
		}

		protected override void  OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var widthMode = (MeasureSpecMode) MeasureSpec.GetMode(widthMeasureSpec);
			var heightMode = (MeasureSpecMode) MeasureSpec.GetMode(heightMeasureSpec);

			// Sizes exclude padding, so rows wrap within the content area.
			var widthSize = MeasureSpec.GetSize(widthMeasureSpec) - HorizontalPadding;
			var heightSize = MeasureSpec.GetSize(heightMeasureSpec) - VerticalPadding;

			var rows = new List<RowMeasurement>();
			var current = new RowMeasurement(this, widthSize, widthMode);
			rows.Add(current);

			foreach (var child in LayoutChildren)
			{
				var lp = child.LayoutParameters;
				var childWidthSpec = createChildMeasureSpec(lp.Width, widthSize, widthMode);
				var childHeightSpec = createChildMeasureSpec(lp.Height, heightSize, heightMode);
				child.Measure(childWidthSpec, childHeightSpec);

				var childWidth = child.MeasuredWidth;
				var childHeight = child.MeasuredHeight;
				
				bool NewRow=false;
					if (AllowBr) NewRow=child is brView;

				if (current.wouldExceedMax(childWidth) || NewRow)
				{
					current = new RowMeasurement(this, widthSize, widthMode);
					rows.Add(current);
				}

				current.addChildDimensions(childWidth, childHeight);
			}

			var width = 0;
			var height = 0;
			var rowIndex = 0;
			foreach (var row in rows)
			{
				height += row.Height;
				// Spacing goes only between rows. For example, row heights 20, 30 and 20 with
				// spacing 2 give a height of 74.
				if (rowIndex < rows.Count - 1)
				{
					height += verticalSpacing;
				}
				width = Math.Max(width, row.Width);
				
				
				
				rowIndex++;
			}

			// In Exactly mode the parent's size is used as given. Otherwise the content size plus
			// padding is used.
			SetMeasuredDimension(
				widthMode == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(widthMeasureSpec) : width + HorizontalPadding,
				heightMode == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(heightMeasureSpec) : height + VerticalPadding);

			currentRows = rows;
		}

		/// <summary>
		/// MatchParent gets exactly max. WrapContent gets at most max, or Unspecified when the
		/// parent is Unspecified. A fixed size gets exactly that size.
		/// </summary>
		private int createChildMeasureSpec(int childLayoutParam, int max, MeasureSpecMode parentMode)
		{
			int spec;
			if (childLayoutParam == LayoutParams.MatchParent)
			{
				spec = MeasureSpec.MakeMeasureSpec(max, MeasureSpecMode.Exactly);
			}
			else if (childLayoutParam == LayoutParams.WrapContent)
			{
				spec = MeasureSpec.MakeMeasureSpec(max, parentMode == MeasureSpecMode.Unspecified ? MeasureSpecMode.Unspecified : MeasureSpecMode.AtMost);
			}
			else
			{
				spec = MeasureSpec.MakeMeasureSpec(childLayoutParam, MeasureSpecMode.Exactly);
			}
			return spec;
		}

		protected override void  OnLayout(bool changed, int leftPosition, int topPosition, int rightPosition, int bottomPosition)
		{
			var measuredWidth = MeasuredWidth;

			// This is the x coordinate of the right content edge, not a width measured from zero.
			var availableWidth = measuredWidth - PaddingRight;


			int currentX = PaddingLeft, currentY = PaddingTop;

			var rowIterator = currentRows.GetEnumerator();
			rowIterator.MoveNext();
			var current = rowIterator.Current;


			// Example: with 100 of content width and a row 60 wide, the row shifts right by 20.
			if (current.Width < availableWidth - PaddingLeft && CenterHorizontal)
			{
				   currentX += (availableWidth - PaddingLeft - current.Width) / 2;
			}

			foreach (var child in LayoutChildren)
			{
				var width = child.MeasuredWidth;
				var height = child.MeasuredHeight;
				
				
				bool NewRow=false;
					if (AllowBr) NewRow=child is brView;
				
				// This repeats OnMeasure's wrap decision so that children land in the rows that
				// were measured.
				if (currentX + width > availableWidth || NewRow)
				{
					currentX = PaddingLeft;
					currentY += current.height + verticalSpacing;

					// When the stored rows run out, current keeps the last row.
					if (rowIterator.MoveNext())
					{
						current = rowIterator.Current;
						if (current.Width < availableWidth - PaddingLeft && CenterHorizontal)
						{
							currentX += (availableWidth - PaddingLeft - current.Width) / 2;
						}
					}
				}
				child.Layout(currentX, currentY, currentX + width, currentY + height);
				// A brView starts its new row and adds no spacing after itself.
				currentX += width + (NewRow ? 0 : horizontalSpacing);
			}
		}

		private sealed class RowMeasurement 
		{
			private readonly RowLayout outerInstance;

			internal readonly int maxWidth;
			internal readonly MeasureSpecMode widthMode;

			internal int width;
			internal int height;

			public RowMeasurement(RowLayout outerInstance, int maxWidth, MeasureSpecMode widthMode)
			{
				this.outerInstance = outerInstance;
				this.maxWidth = maxWidth;
				this.widthMode = widthMode;
			}

			public int Height => height;

		    public int Width => width;

		    public bool wouldExceedMax(int childWidth)
			{
				// An Unspecified width never wraps by width, so only brView children can break
				// rows.
				return widthMode != MeasureSpecMode.Unspecified && getNewWidth(childWidth) > maxWidth;
			}

			public void addChildDimensions(int childWidth, int childHeight)
			{
				width = getNewWidth(childWidth);
				height = Math.Max(height, childHeight);
			}

			internal int getNewWidth(int childWidth)
			{
				// The first child adds no spacing. Example: width 50, spacing 2 and a child 30
				// wide give 82.
				return width == 0 ? childWidth : width + outerInstance.horizontalSpacing + childWidth;
			}
		}

		/// <summary>
		/// Invisible children are still included and take up space. Only Gone children are left
		/// out.
		/// </summary>
		private IList<View> LayoutChildren
		{
			get
			{
				IList<View> children = new List<View>();
				for (var i = 0; i < ChildCount; i++)
				{
					var child = GetChildAt(i);
					if (child.Visibility != ViewStates.Gone)
					{
						children.Add(child);
					}
				}
				return children;
			}
		}

		protected internal virtual int VerticalPadding => PaddingTop + PaddingBottom;
	    
	    protected internal virtual int HorizontalPadding => PaddingLeft + PaddingRight;
	}
}
