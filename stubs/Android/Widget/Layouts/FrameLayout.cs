// Stand-in for Android.Widget.FrameLayout (Mono.Android): children stacked at their gravity.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		internal override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p == null ? GenerateDefaultLayoutParams() : new LayoutParams(p);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var measureMatch = MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Exactly || MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Exactly;
			var matchChildren = new List<View>();
			int maxW = 0, maxH = 0;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				MeasureChildWithMargins(c, widthMeasureSpec, 0, heightMeasureSpec, 0);
				maxW = Math.Max(maxW, c.MeasuredWidth + MarginLeft(c) + MarginRight(c));
				maxH = Math.Max(maxH, c.MeasuredHeight + MarginTop(c) + MarginBottom(c));
				var lp = c.layoutParams;
				if (measureMatch && lp != null && (lp.Width == ViewGroup.LayoutParams.MatchParent || lp.Height == ViewGroup.LayoutParams.MatchParent))
					matchChildren.Add(c);
			}
			maxW = Math.Max(maxW + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
			maxH = Math.Max(maxH + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
			SetMeasuredDimension(ResolveSize(maxW, widthMeasureSpec), ResolveSize(maxH, heightMeasureSpec));
			if (matchChildren.Count > 1)
			{
				foreach (var c in matchChildren)
				{
					var lp = c.layoutParams;
					int mh = MarginLeft(c) + MarginRight(c), mv = MarginTop(c) + MarginBottom(c);
					var ws = lp.Width == ViewGroup.LayoutParams.MatchParent
						? MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight - mh), MeasureSpecMode.Exactly)
						: GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight + mh, lp.Width);
					var hs = lp.Height == ViewGroup.LayoutParams.MatchParent
						? MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom - mv), MeasureSpecMode.Exactly)
						: GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom + mv, lp.Height);
					c.Measure(ws, hs);
				}
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int parentLeft = PaddingLeft, parentRight = r - l - PaddingRight;
			int parentTop = PaddingTop, parentBottom = b - t - PaddingBottom;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				int w = c.MeasuredWidth, h = c.MeasuredHeight;
				var g = (c.layoutParams as LayoutParams)?.gravity ?? -1;
				if (g == -1)
					g = (int)(GravityFlags.Top | GravityFlags.Left);
				int x, y;
				switch (g & 7)
				{
					case 1:
						x = parentLeft + (parentRight - parentLeft - w) / 2 + MarginLeft(c) - MarginRight(c);
						break;
					case 5:
						x = parentRight - w - MarginRight(c);
						break;
					default:
						x = parentLeft + MarginLeft(c);
						break;
				}
				switch (g & 0x70)
				{
					case 0x10:
						y = parentTop + (parentBottom - parentTop - h) / 2 + MarginTop(c) - MarginBottom(c);
						break;
					case 0x50:
						y = parentBottom - h - MarginBottom(c);
						break;
					default:
						y = parentTop + MarginTop(c);
						break;
				}
				c.Layout(x, y, x + w, y + h);
			}
		}

		static FrameLayout scroller;
		float downAt;
		int downScroll;

		// ScrollView, HorizontalScrollView: a drag along the axis that no child takes for itself (no drag started, no inner
		// scroll view scrolling) scrolls the content within its range, as Android's do; the child under the finger gets a cancel.
		internal bool ScrollTouch(MotionEvent e, bool vertical)
		{
			var at = vertical ? e.RawY : e.RawX;
			if (e.Action == MotionEventActions.Down)
			{
				scroller = null;
				downAt = at;
				downScroll = vertical ? ScrollOffsetY : ScrollOffsetX;
			}
			if (scroller != this)
			{
				var handled = base.DispatchTouchEvent(e);
				if (e.Action != MotionEventActions.Move || scroller != null || ViewTree.Dragging || Math.Abs(at - downAt) <= TouchSlop || ScrollRange(vertical) == 0)
					return handled || (e.Action == MotionEventActions.Down && ScrollRange(vertical) > 0);
				scroller = this;
				touchTarget?.DispatchTouchEvent(e.WithAction(MotionEventActions.Cancel));
				touchTarget = null;
			}
			ScrollTo(downScroll - (int)(at - downAt), vertical);
			if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
				scroller = null;
			return true;
		}

		// how far the content (the first child) reaches past the scroll view along the axis
		internal int ScrollRange(bool vertical)
		{
			if (children.Count == 0)
				return 0;
			var c = children[0];
			return vertical
				? Math.Max(0, c.Height + MarginTop(c) + MarginBottom(c) - (Height - PaddingTop - PaddingBottom))
				: Math.Max(0, c.Width + MarginLeft(c) + MarginRight(c) - (Width - PaddingLeft - PaddingRight));
		}

		// scrolls the content to the position along the axis, kept within its range
		internal void ScrollTo(int position, bool vertical)
		{
			position = Math.Max(0, Math.Min(position, ScrollRange(vertical)));
			if (vertical)
				ScrollOffsetY = position;
			else
				ScrollOffsetX = position;
		}

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			internal int gravity = -1;

			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				if (source is LayoutParams f)
					gravity = f.gravity;
			}
		}
	}

	public partial class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}

		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
		{
			var lp = child.layoutParams ?? GenerateDefaultLayoutParams();
			int mh = MarginLeft(child) + MarginRight(child), mv = MarginTop(child) + MarginBottom(child);
			var ws = GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + mh + widthUsed, lp.Width);
			var hs = lp.Height >= 0
				? MeasureSpec.MakeMeasureSpec(lp.Height, MeasureSpecMode.Exactly)
				: MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(parentHeightMeasureSpec) - PaddingTop - PaddingBottom - mv - heightUsed), MeasureSpecMode.Unspecified);
			child.Measure(ws, hs);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			ScrollTo(ScrollOffsetY, true);
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			return ScrollTouch(e, true);
		}

		public bool FullScroll(FocusSearchDirection direction)
		{
			ScrollTo(direction == FocusSearchDirection.Down ? int.MaxValue : 0, true);
			return true;
		}
	}

	public partial class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context)
		{
		}

		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		internal override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
		{
			var lp = child.layoutParams ?? GenerateDefaultLayoutParams();
			int mh = MarginLeft(child) + MarginRight(child), mv = MarginTop(child) + MarginBottom(child);
			var hs = GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + mv + heightUsed, lp.Height);
			var ws = lp.Width >= 0
				? MeasureSpec.MakeMeasureSpec(lp.Width, MeasureSpecMode.Exactly)
				: MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(parentWidthMeasureSpec) - PaddingLeft - PaddingRight - mh - widthUsed), MeasureSpecMode.Unspecified);
			child.Measure(ws, hs);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			ScrollTo(ScrollOffsetX, false);
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			return ScrollTouch(e, false);
		}
	}
}
