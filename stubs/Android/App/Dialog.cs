// Stand-in for Android.App.Dialog (Mono.Android): a window of views shown on top of the activity; Show calls OnCreate once, Dismiss/Cancel raise DismissEvent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public partial class Dialog : Java.Lang.Object
	{
		static readonly List<Dialog> showing = new List<Dialog>();

		readonly Context context;
		internal readonly DialogFrame frame;
		bool created;
		bool isShowing;
		internal bool cancelable = true;
		internal bool canceledOnTouchOutside;

		public Dialog(Context context, int themeResId)
		{
			this.context = context;
			ThemeResId = themeResId;
			frame = new DialogFrame(context, this);
		}

		internal int ThemeResId { get; }

		internal virtual bool Floating => false;

		public Context Context => context;

		internal static IReadOnlyList<Dialog> Showing
		{
			get
			{
				lock (showing)
				{
					return showing.ToArray();
				}
			}
		}

		internal static Dialog Top
		{
			get
			{
				lock (showing)
				{
					return showing.Count > 0 ? showing[showing.Count - 1] : null;
				}
			}
		}

		internal static void ForgetAll()
		{
			lock (showing)
			{
				showing.Clear();
			}
		}

		internal View Content => frame.ChildCount > 0 ? frame.GetChildAt(0) : null;

		internal View DecorView => frame;

		public event EventHandler DismissEvent;

		internal event EventHandler CancelEvent;

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		internal void EnsureCreated()
		{
			if (created)
				return;
			created = true;
			OnCreate(null);
		}

		public virtual void SetContentView(int layoutResID)
		{
			frame.RemoveAllViews();
			LayoutInflater.From(context).Inflate(layoutResID, frame, true);
		}

		public virtual void SetContentView(View view)
		{
			frame.RemoveAllViews();
			if (view.Parent is ViewGroup p)
				p.RemoveView(view);
			frame.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public T FindViewById<T>(int id) where T : View
		{
			return frame.FindViewById<T>(id);
		}

		public virtual void Show()
		{
			EnsureCreated();
			if (isShowing)
				return;
			isShowing = true;
			lock (showing)
			{
				showing.Remove(this);
				showing.Add(this);
			}
			frame.DispatchAttachedToWindow();
			frame.RequestLayout();
		}

		public virtual void Dismiss()
		{
			if (!isShowing)
				return;
			isShowing = false;
			lock (showing)
			{
				showing.Remove(this);
			}
			frame.DispatchDetachedFromWindow();
			StandIn.Looper.Post(() => DismissEvent?.Invoke(this, EventArgs.Empty));
		}

		public virtual void Cancel()
		{
			if (isShowing)
				CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}

		internal bool IsInsideContent(float x, float y)
		{
			var c = Content;
			if (c == null || c.Visibility != ViewStates.Visible)
				return false;
			return x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom;
		}
	}

	internal partial class DialogFrame : ViewGroup
	{
		readonly Dialog dialog;

		internal DialogFrame(Context context, Dialog dialog) : base(context)
		{
			this.dialog = dialog;
		}

		static int ChildSpec(int lpSize, int avail)
		{
			if (lpSize == ViewGroup.LayoutParams.MatchParent)
				return Widget.WidgetUtil.Exactly(avail);
			if (lpSize == ViewGroup.LayoutParams.WrapContent)
				return Widget.WidgetUtil.AtMost(avail);
			return Widget.WidgetUtil.Exactly(lpSize);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = MeasureSpec.GetSize(widthMeasureSpec);
			int h = MeasureSpec.GetSize(heightMeasureSpec);
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				if (c.Visibility == ViewStates.Gone)
					continue;
				if (dialog.Floating)
					c.Measure(Widget.WidgetUtil.Exactly(w * 9 / 10), Widget.WidgetUtil.AtMost(h * 9 / 10));
				else
				{
					var lp = c.LayoutParameters;
					c.Measure(ChildSpec(lp?.Width ?? ViewGroup.LayoutParams.MatchParent, w), ChildSpec(lp?.Height ?? ViewGroup.LayoutParams.MatchParent, h));
				}
			}
			SetMeasuredDimension(w, h);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int w = r - l, h = b - t;
			for (int i = 0; i < ChildCount; i++)
			{
				var c = GetChildAt(i);
				if (c.Visibility == ViewStates.Gone)
					continue;
				int x = 0, y = 0;
				if (dialog.Floating)
				{
					x = (w - c.MeasuredWidth) / 2;
					y = (h - c.MeasuredHeight) / 2;
				}
				c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
			}
		}
	}
}
