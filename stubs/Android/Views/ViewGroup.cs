// Stand-in for Android.Views.ViewGroup (Mono.Android): children bookkeeping, default LayoutParams per container, drawing order.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public partial class ViewGroup : View, IViewParent
	{
		internal readonly List<View> children = new List<View>();
		internal View touchTarget;

		public ViewGroup(Context context) : base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ChildCount => children.Count;

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public int IndexOfChild(View child)
		{
			return children.IndexOf(child);
		}

		public virtual void AddView(View child)
		{
			AddView(child, -1);
		}

		public virtual void AddView(View child, int index)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child), "Cannot add a null child view to a ViewGroup");
			var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
			AddView(child, index, lp);
		}

		public virtual void AddView(View child, LayoutParams @params)
		{
			AddView(child, -1, @params);
		}

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child), "Cannot add a null child view to a ViewGroup");
			if (child.parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (!CheckLayoutParams(@params))
				@params = GenerateLayoutParams(@params);
			child.layoutParams = @params;
			if (index < 0 || index > children.Count)
				index = children.Count;
			children.Insert(index, child);
			child.parent = this;
			child.RequestLayout();
			RequestLayout();
			Invalidate();
			if (attached)
				child.DispatchAttachedToWindow();
		}

		public virtual void RemoveView(View view)
		{
			var i = children.IndexOf(view);
			if (i >= 0)
				RemoveViewAt(i);
		}

		public virtual void RemoveViewAt(int index)
		{
			if (index < 0 || index >= children.Count)
				return;
			var child = children[index];
			children.RemoveAt(index);
			Detach(child);
			RequestLayout();
			Invalidate();
		}

		public virtual void RemoveAllViews()
		{
			if (children.Count == 0)
				return;
			var old = children.ToArray();
			children.Clear();
			foreach (var c in old)
				Detach(c);
			RequestLayout();
			Invalidate();
		}

		void Detach(View child)
		{
			if (touchTarget == child)
				touchTarget = null;
			child.parent = null;
			child.DispatchDetachedFromWindow();
		}

		internal override IReadOnlyList<View> ChildList => children;

		internal virtual LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		internal virtual bool CheckLayoutParams(LayoutParams p)
		{
			return p != null;
		}

		internal virtual LayoutParams GenerateLayoutParams(LayoutParams p)
		{
			return p ?? GenerateDefaultLayoutParams();
		}

		protected virtual bool ChildrenDrawingOrderEnabled { get; set; }

		protected virtual int GetChildDrawingOrder(int childCount, int i)
		{
			return i;
		}

		internal List<View> DrawingOrder()
		{
			var n = children.Count;
			var list = new List<View>(n);
			var custom = ChildrenDrawingOrderEnabled;
			for (var i = 0; i < n; i++)
			{
				var idx = i;
				if (custom)
				{
					idx = GetChildDrawingOrder(n, i);
					if (idx < 0 || idx >= n)
						idx = i;
				}
				list.Add(children[idx]);
			}
			var anyZ = false;
			foreach (var c in list)
				if (c.Z != 0)
					anyZ = true;
			if (anyZ)
			{
				var sorted = new List<View>(n);
				foreach (var c in list)
				{
					var at = sorted.Count;
					while (at > 0 && sorted[at - 1].Z > c.Z)
						at--;
					sorted.Insert(at, c);
				}
				list = sorted;
			}
			return list;
		}

		internal override IEnumerable<View> DrawChildren => DrawingOrder();

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var c in children)
			{
				var v = c.FindViewTraversal(id);
				if (v != null)
					return v;
			}
			return null;
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
		}

		internal virtual bool InterceptTouchEvent(MotionEvent e)
		{
			return false;
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			var action = e.Action;
			var handled = false;
			var newTarget = false;
			if (action == MotionEventActions.Down)
				touchTarget = null;
			var intercepted = (action == MotionEventActions.Down || touchTarget != null) && InterceptTouchEvent(e);
			if (action == MotionEventActions.Down && !intercepted)
			{
				var order = DrawingOrder();
				for (var i = order.Count - 1; i >= 0; i--)
				{
					var c = order[i];
					if (!ViewTree.CanReceivePointerEvents(c))
						continue;
					ViewTree.ToChild(this, c, e.GetX(), e.GetY(), out var cx, out var cy);
					if (!c.PointInView(cx, cy, 0))
						continue;
					if (c.DispatchTouchEvent(e.Offset(cx - e.GetX(), cy - e.GetY())))
					{
						touchTarget = c;
						newTarget = true;
						break;
					}
				}
			}
			if (touchTarget == null)
			{
				handled = base.DispatchTouchEvent(e);
			}
			else if (newTarget)
			{
				handled = true;
			}
			else
			{
				var c = touchTarget;
				ViewTree.ToChild(this, c, e.GetX(), e.GetY(), out var cx, out var cy);
				var ce = e.Offset(cx - e.GetX(), cy - e.GetY());
				if (intercepted)
				{
					c.DispatchTouchEvent(ce.WithAction(MotionEventActions.Cancel));
					touchTarget = null;
					handled = true;
				}
				else
				{
					handled = c.DispatchTouchEvent(ce);
				}
			}
			if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
				touchTarget = null;
			return handled;
		}

		internal static int GetChildMeasureSpec(int spec, int padding, int childDimension)
		{
			var specMode = MeasureSpec.GetMode(spec);
			var specSize = MeasureSpec.GetSize(spec);
			var size = Math.Max(0, specSize - padding);
			if (childDimension >= 0)
				return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
			switch (specMode)
			{
				case MeasureSpecMode.Exactly:
					return childDimension == LayoutParams.MatchParent
						? MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly)
						: MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
				case MeasureSpecMode.AtMost:
					return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
				default:
					return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Unspecified);
			}
		}

		internal virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
		{
			var lp = child.layoutParams ?? GenerateDefaultLayoutParams();
			var m = lp as MarginLayoutParams;
			var mh = m == null ? 0 : m.LeftMargin + m.RightMargin;
			var mv = m == null ? 0 : m.TopMargin + m.BottomMargin;
			var ws = GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + mh + widthUsed, lp.Width);
			var hs = GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + mv + heightUsed, lp.Height);
			child.Measure(ws, hs);
		}

		internal static int MarginLeft(View v) => (v.layoutParams as MarginLayoutParams)?.LeftMargin ?? 0;

		internal static int MarginTop(View v) => (v.layoutParams as MarginLayoutParams)?.TopMargin ?? 0;

		internal static int MarginRight(View v) => (v.layoutParams as MarginLayoutParams)?.RightMargin ?? 0;

		internal static int MarginBottom(View v) => (v.layoutParams as MarginLayoutParams)?.BottomMargin ?? 0;

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			int width, height;

			public LayoutParams(int width, int height)
			{
				this.width = width;
				this.height = height;
			}

			public LayoutParams(LayoutParams source)
			{
				width = source.width;
				height = source.height;
			}

			public int Width
			{
				get => width;
				set
				{
					if (width == value)
						return;
					width = value;
					ViewTree.Touched();
				}
			}

			public int Height
			{
				get => height;
				set
				{
					if (height == value)
						return;
					height = value;
					ViewTree.Touched();
				}
			}
		}

		public partial class MarginLayoutParams : LayoutParams
		{
			int leftMargin, topMargin, rightMargin, bottomMargin;

			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public MarginLayoutParams(LayoutParams source) : base(source)
			{
				if (source is MarginLayoutParams m)
				{
					leftMargin = m.leftMargin;
					topMargin = m.topMargin;
					rightMargin = m.rightMargin;
					bottomMargin = m.bottomMargin;
				}
			}

			public int LeftMargin
			{
				get => leftMargin;
				set
				{
					if (leftMargin == value)
						return;
					leftMargin = value;
					ViewTree.Touched();
				}
			}

			public int TopMargin
			{
				get => topMargin;
				set
				{
					if (topMargin == value)
						return;
					topMargin = value;
					ViewTree.Touched();
				}
			}

			public int RightMargin
			{
				get => rightMargin;
				set
				{
					if (rightMargin == value)
						return;
					rightMargin = value;
					ViewTree.Touched();
				}
			}

			public int BottomMargin
			{
				get => bottomMargin;
				set
				{
					if (bottomMargin == value)
						return;
					bottomMargin = value;
					ViewTree.Touched();
				}
			}

			public void SetMargins(int left, int top, int right, int bottom)
			{
				leftMargin = left;
				topMargin = top;
				rightMargin = right;
				bottomMargin = bottom;
				ViewTree.Touched();
			}
		}
	}
}
