// Stand-in for Android.Views.View (Mono.Android): measure and layout, MeasureSpec, LayoutChange.
using System;

namespace Android.Views
{
	public partial class View
	{
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			measuredDimensionSet = false;
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
			if (!measuredDimensionSet)
				SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			this.measuredWidth = measuredWidth;
			this.measuredHeight = measuredHeight;
			measuredDimensionSet = true;
		}

		internal static int GetDefaultSize(int size, int measureSpec)
		{
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost:
				case MeasureSpecMode.Exactly:
					return MeasureSpec.GetSize(measureSpec);
				default:
					return size;
			}
		}

		internal static int ResolveSize(int size, int measureSpec)
		{
			var specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost:
					return Math.Min(size, specSize);
				case MeasureSpecMode.Exactly:
					return specSize;
				default:
					return size;
			}
		}

		public void Layout(int l, int t, int r, int b)
		{
			int ol = left, ot = top, or = right, ob = bottom;
			var changed = SetFrame(l, t, r, b);
			OnLayout(changed, l, t, r, b);
			layoutRequested = false;
			if ((changed || !everLaidOut) && LayoutChange != null)
				ViewTree.QueueLayoutChange(this, l, t, r, b, ol, ot, or, ob);
			everLaidOut = true;
		}

		internal bool SetFrame(int l, int t, int r, int b)
		{
			if (left == l && top == t && right == r && bottom == b)
				return false;
			int ow = right - left, oh = bottom - top;
			left = l;
			top = t;
			right = r;
			bottom = b;
			int w = r - l, h = b - t;
			if (w != ow || h != oh)
				OnSizeChanged(w, h, ow, oh);
			Invalidate();
			return true;
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		internal void RaiseLayoutChange(LayoutChangeEventArgs e)
		{
			LayoutChange?.Invoke(this, e);
		}

		public partial class MeasureSpec
		{
			const int ModeShift = 30;
			const int ModeMask = 0x3 << ModeShift;

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & ModeMask);
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & ~ModeMask;
			}

			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & ~ModeMask) | ((int)mode & ModeMask);
			}
		}

		public partial class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				Left = left;
				Top = top;
				Right = right;
				Bottom = bottom;
				OldLeft = oldLeft;
				OldTop = oldTop;
				OldRight = oldRight;
				OldBottom = oldBottom;
			}

			public int Left { get; }
			public int Top { get; }
			public int Right { get; }
			public int Bottom { get; }
			public int OldLeft { get; }
			public int OldTop { get; }
			public int OldRight { get; }
			public int OldBottom { get; }
		}
	}
}
