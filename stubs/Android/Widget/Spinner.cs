// Stand-in for Android.Widget.AbsSpinner and Spinner (Mono.Android): shows the selected item; a tap opens the choice list on top, whose rows select an item.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		ISpinnerAdapter adapter;
		int selected = InvalidPosition;
		int notified = InvalidPosition;
		bool notifyPosted;
		View shown;

		protected AbsSpinner(Context context) : base(context)
		{
		}

		public override ISpinnerAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter is BaseAdapter old)
					old.DataSetChanged -= OnDataSetChanged;
				adapter = value;
				if (adapter is BaseAdapter nw)
					nw.DataSetChanged += OnDataSetChanged;
				notified = InvalidPosition;
				selected = adapter != null && adapter.Count > 0 ? 0 : InvalidPosition;
				Rebuild();
			}
		}

		void OnDataSetChanged()
		{
			int count = adapter?.Count ?? 0;
			if (selected >= count)
				selected = count - 1;
			if (selected < 0 && count > 0)
				selected = 0;
			Rebuild();
		}

		public int SelectedItemPosition => selected;

		public void SetSelection(int position)
		{
			if (adapter == null || position < 0 || position >= adapter.Count)
				return;
			selected = position;
			Rebuild();
		}

		void Rebuild()
		{
			var old = shown;
			RemoveAllViews();
			shown = null;
			if (adapter != null && selected >= 0 && selected < adapter.Count)
			{
				shown = adapter.GetView(selected, old, this);
				if (shown.Parent is ViewGroup vp)
					vp.RemoveView(shown);
				AddView(shown);
			}
			RequestLayout();
			Invalidate();
		}

		void NotifySelection()
		{
			notifyPosted = false;
			if (selected == notified)
				return;
			notified = selected;
			RaiseItemSelected(shown, selected, adapter != null && selected >= 0 ? adapter.GetItemId(selected) : -1);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int padH = PaddingLeft + PaddingRight, padV = PaddingTop + PaddingBottom;
			int cw = 0, ch = 0;
			if (shown != null)
			{
				var lp = shown.LayoutParameters;
				int ws = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? WidgetUtil.Unspecified : WidgetUtil.AtMost(MeasureSpec.GetSize(widthMeasureSpec) - padH);
				if (lp != null && lp.Width >= 0)
					ws = WidgetUtil.Exactly(lp.Width);
				int hs = lp != null && lp.Height >= 0 ? WidgetUtil.Exactly(lp.Height) : WidgetUtil.Unspecified;
				shown.Measure(ws, hs);
				cw = shown.MeasuredWidth;
				ch = shown.MeasuredHeight;
			}
			int w = WidgetUtil.Resolve(Math.Max(cw + padH, SuggestedMinimumWidth), widthMeasureSpec);
			int h = WidgetUtil.Resolve(Math.Max(ch + padV, Math.Max(SuggestedMinimumHeight, WidgetUtil.Dp(48))), heightMeasureSpec);
			SetMeasuredDimension(w, h);
		}

		// as on Android, a new selection is reported once the spinner is laid out (not while it is gone)
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			if (selected != notified && !notifyPosted)
			{
				notifyPosted = true;
				StandIn.Looper.Post(NotifySelection);
			}
			if (shown == null)
				return;
			int inner = b - t - PaddingTop - PaddingBottom;
			int y = PaddingTop + Math.Max(0, (inner - shown.MeasuredHeight) / 2);
			shown.Layout(PaddingLeft, y, PaddingLeft + shown.MeasuredWidth, y + shown.MeasuredHeight);
		}
	}

	public partial class Spinner : AbsSpinner
	{
		bool pressed;

		public Spinner(Context context) : base(context)
		{
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return true;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					pressed = true;
					return true;
				case MotionEventActions.Up:
					if (pressed && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height)
						OpenChoices();
					pressed = false;
					return true;
				case MotionEventActions.Cancel:
					pressed = false;
					return true;
			}
			return true;
		}

		internal void OpenChoices()
		{
			if (Adapter == null || Adapter.Count == 0)
				return;
			new Android.App.ChoiceDialog(Context, this).Show();
		}
	}
}
