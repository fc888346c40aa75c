// Stand-in machinery for Android.Widget.Spinner's choice list (Mono.Android): a floating dialog whose rows, made by the adapter's GetDropDownView, select an item.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	internal partial class ChoiceDialog : Dialog
	{
		readonly Spinner spinner;

		internal ChoiceDialog(Context context, Spinner spinner) : base(context, 0)
		{
			this.spinner = spinner;
			canceledOnTouchOutside = true;
		}

		internal override bool Floating => true;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			var scroll = new ScrollView(Context);
			var list = new ChoiceList(Context, this);
			var adapter = spinner.Adapter;
			for (int i = 0; i < adapter.Count; i++)
			{
				var row = adapter.GetDropDownView(i, null, list);
				if (row.Parent is ViewGroup p)
					p.RemoveView(row);
				list.AddView(row);
			}
			scroll.AddView(list, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			scroll.SetBackgroundColor(Color.Black);
			SetContentView(scroll);
		}

		internal void Choose(int position)
		{
			spinner.SetSelection(position);
			Dismiss();
		}
	}

	internal partial class ChoiceList : ViewGroup
	{
		readonly ChoiceDialog dialog;
		bool pressed;

		internal ChoiceList(Context context, ChoiceDialog dialog) : base(context)
		{
			this.dialog = dialog;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = MeasureSpec.GetSize(widthMeasureSpec);
			int h = PaddingTop + PaddingBottom;
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = c.LayoutParameters;
				int hs = lp != null && lp.Height >= 0 ? WidgetUtil.Exactly(lp.Height) : WidgetUtil.Unspecified;
				c.Measure(WidgetUtil.Exactly(w - PaddingLeft - PaddingRight), hs);
				h += c.MeasuredHeight;
			}
			SetMeasuredDimension(w, WidgetUtil.Resolve(h, heightMeasureSpec));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int y = PaddingTop;
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				if (c.Visibility == ViewStates.Gone)
					continue;
				c.Layout(PaddingLeft, y, PaddingLeft + c.MeasuredWidth, y + c.MeasuredHeight);
				y += c.MeasuredHeight;
			}
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
					pressed = true;
					return true;
				case MotionEventActions.Up:
					if (!pressed)
						return true;
					pressed = false;
					float y = e.GetY();
					for (int i = 0; i < ChildCount; i++)
					{
						var c = GetChildAt(i);
						if (c.Visibility != ViewStates.Gone && y >= c.Top && y < c.Bottom)
						{
							dialog.Choose(i);
							break;
						}
					}
					return true;
				case MotionEventActions.Cancel:
					pressed = false;
					return true;
			}
			return true;
		}
	}
}
