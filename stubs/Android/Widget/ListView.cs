// Stand-in for Android.Widget.AbsListView and ListView (Mono.Android): rows built through the adapter's GetView, stacked vertically; only the rows in view exist; tap, long tap and drag-scroll.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context)
		{
		}
	}

	public partial class ListView : AbsListView
	{
		IListAdapter adapter;
		int firstPosition;
		int scrollOffset;
		bool rowsDirty = true;
		int rowHeight = -1;
		int builtWidth = -1, builtHeight = -1;
		readonly List<View> scrap = new List<View>();
		float downX, downY, lastY;
		long downTime;
		bool touching, scrolling;

		public ListView(Context context) : base(context)
		{
		}

		internal ListView(Context context, Android.Util.IAttributeSet attrs) : this(context)
		{
		}

		public override IListAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter is BaseAdapter old)
					old.DataSetChanged -= OnDataSetChanged;
				adapter = value;
				if (adapter is BaseAdapter nw)
					nw.DataSetChanged += OnDataSetChanged;
				firstPosition = 0;
				scrollOffset = 0;
				RemoveAllViews();
				scrap.Clear();
				rowHeight = -1;
				MarkDirty();
			}
		}

		void OnDataSetChanged()
		{
			rowHeight = -1;
			MarkDirty();
		}

		void MarkDirty()
		{
			rowsDirty = true;
			RequestLayout();
			Invalidate();
		}

		public void SetSelection(int position)
		{
			if (adapter == null || position < 0)
				return;
			if (position >= adapter.Count)
				position = adapter.Count - 1;
			firstPosition = Math.Max(0, position);
			scrollOffset = 0;
			MarkDirty();
		}

		internal int FirstVisiblePosition => firstPosition;

		internal int LastVisiblePosition => firstPosition + ChildCount - 1;

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = WidgetUtil.Resolve(Math.Max(SuggestedMinimumWidth, PaddingLeft + PaddingRight), widthMeasureSpec);
			var hm = MeasureSpec.GetMode(heightMeasureSpec);
			int content = 0;
			int count = adapter?.Count ?? 0;
			if (hm != MeasureSpecMode.Exactly && count > 0)
			{
				if (rowHeight < 0)
				{
					var row = adapter.GetView(0, null, this);
					row.Measure(WidgetUtil.Exactly(w - PaddingLeft - PaddingRight), RowHeightSpec(row));
					rowHeight = row.MeasuredHeight;
				}
				content = hm == MeasureSpecMode.AtMost ? (int)Math.Min((long)rowHeight * count, int.MaxValue / 4) : rowHeight;
			}
			int h = WidgetUtil.Resolve(Math.Max(SuggestedMinimumHeight, content + PaddingTop + PaddingBottom), heightMeasureSpec);
			SetMeasuredDimension(w, h);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int w = r - l, h = b - t;
			if (rowsDirty || w != builtWidth || h != builtHeight)
				BuildRows(w, h);
			else
				PlaceRows(w);
		}

		void BuildRows(int w, int h)
		{
			rowsDirty = false;
			builtWidth = w;
			builtHeight = h;
			for (int i = ChildCount - 1; i >= 0; i--)
				scrap.Add(GetChildAt(i));
			RemoveAllViews();
			int count = adapter?.Count ?? 0;
			if (count == 0)
			{
				firstPosition = 0;
				scrollOffset = 0;
				return;
			}
			if (firstPosition >= count)
			{
				firstPosition = count - 1;
				scrollOffset = 0;
			}
			int inner = h - PaddingTop - PaddingBottom;
			var rows = new List<View>();
			int used = -scrollOffset;
			for (int pos = firstPosition; pos < count && used < inner; pos++)
			{
				var v = MakeRow(pos, w);
				rows.Add(v);
				used += v.MeasuredHeight;
			}
			while (used < inner && firstPosition > 0)
			{
				if (scrollOffset > 0)
				{
					used += scrollOffset;
					scrollOffset = 0;
					continue;
				}
				firstPosition--;
				var v = MakeRow(firstPosition, w);
				rows.Insert(0, v);
				used += v.MeasuredHeight;
				if (used > inner)
				{
					scrollOffset = used - inner;
					used = inner;
				}
			}
			if (firstPosition == 0 && used < inner)
				scrollOffset = 0;
			foreach (var v in rows)
				AddView(v);
			scrap.Clear();
			PlaceRows(w);
		}

		View MakeRow(int pos, int w)
		{
			View convert = null;
			if (scrap.Count > 0)
			{
				convert = scrap[scrap.Count - 1];
				scrap.RemoveAt(scrap.Count - 1);
			}
			var v = adapter.GetView(pos, convert, this);
			if (v.Parent is ViewGroup vp)
				vp.RemoveView(v);
			v.Measure(WidgetUtil.Exactly(w - PaddingLeft - PaddingRight), RowHeightSpec(v));
			return v;
		}

		int RowHeightSpec(View v)
		{
			var lp = v.LayoutParameters;
			if (lp != null && lp.Height >= 0)
				return WidgetUtil.Exactly(lp.Height);
			return WidgetUtil.Unspecified;
		}

		void PlaceRows(int w)
		{
			int y = PaddingTop - scrollOffset;
			for (int i = 0; i < ChildCount; i++)
			{
				var v = GetChildAt(i);
				if (v.MeasuredWidth != w - PaddingLeft - PaddingRight || v.layoutRequested)
					v.Measure(WidgetUtil.Exactly(w - PaddingLeft - PaddingRight), RowHeightSpec(v));
				v.Layout(PaddingLeft, y, PaddingLeft + v.MeasuredWidth, y + v.MeasuredHeight);
				y += v.MeasuredHeight;
			}
		}

		int ChildIndexAtY(float y)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var v = GetChildAt(i);
				if (v.Visibility == ViewStates.Visible && y >= v.Top && y < v.Bottom)
					return i;
			}
			return -1;
		}

		internal void ScrollRowsBy(int dy)
		{
			int count = adapter?.Count ?? 0;
			if (count == 0 || dy == 0)
				return;
			scrollOffset += dy;
			int idx = 0;
			while (scrollOffset > 0 && firstPosition < count - 1)
			{
				int rh = idx < ChildCount ? GetChildAt(idx).Height : 0;
				if (rh <= 0 || scrollOffset < rh)
					break;
				scrollOffset -= rh;
				firstPosition++;
				idx++;
			}
			while (scrollOffset < 0 && firstPosition > 0)
			{
				firstPosition--;
				var v = adapter.GetView(firstPosition, null, this);
				v.Measure(WidgetUtil.Exactly(Width - PaddingLeft - PaddingRight), RowHeightSpec(v));
				scrollOffset += Math.Max(1, v.MeasuredHeight);
			}
			if (scrollOffset < 0)
				scrollOffset = 0;
			MarkDirty();
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return true;
			float x = e.GetX(), y = e.GetY();
			switch (e.Action)
			{
				case MotionEventActions.Down:
					touching = true;
					scrolling = false;
					downX = x;
					downY = y;
					lastY = y;
					downTime = WidgetUtil.Now;
					return true;
				case MotionEventActions.Move:
					if (!touching)
						return true;
					if (!scrolling && Math.Abs(y - downY) > WidgetUtil.Dp(8))
						scrolling = true;
					if (scrolling)
					{
						ScrollRowsBy((int)Math.Round(lastY - y));
						lastY = y;
					}
					return true;
				case MotionEventActions.Up:
					if (!touching)
						return true;
					touching = false;
					if (scrolling)
					{
						ScrollRowsBy((int)Math.Round(lastY - y));
						return true;
					}
					int i = ChildIndexAtY(y);
					if (i < 0)
						return true;
					var row = GetChildAt(i);
					int pos = firstPosition + i;
					long id = adapter.GetItemId(pos);
					if (WidgetUtil.Now - downTime >= WidgetUtil.LongPressMs && HasItemLongClick)
					{
						if (PerformItemLongClick(row, pos, id))
							return true;
					}
					PerformItemClick(row, pos, id);
					return true;
				case MotionEventActions.Cancel:
					touching = false;
					scrolling = false;
					return true;
			}
			return true;
		}
	}
}
