// Stand-in for Android.Views.View (Mono.Android): touch handling (click, long click), drag and drop entry points.
using System;
using Android.Content;

namespace Android.Views
{
	public partial class View
	{
		internal const long LongPressTimeout = 500;
		internal const int TouchSlop = 8;

		EventHandler click;
		EventHandler<LongClickEventArgs> longClick;
		EventHandler<DragEventArgs> drag;
		internal bool pressed;
		bool hasPerformedLongPress;
		object longPressToken;
		int gestureId;

		public event EventHandler Click
		{
			add
			{
				click += value;
				Clickable = true;
			}
			remove => click -= value;
		}

		public event EventHandler<LongClickEventArgs> LongClick
		{
			add
			{
				longClick += value;
				LongClickable = true;
			}
			remove => longClick -= value;
		}

		public event EventHandler<DragEventArgs> Drag
		{
			add => drag += value;
			remove => drag -= value;
		}

		internal bool Clickable { get; set; }

		internal bool LongClickable { get; set; }

		internal bool HasDragListener => drag != null;

		internal bool PerformClick()
		{
			if (click == null)
				return false;
			click(this, EventArgs.Empty);
			return true;
		}

		internal bool PerformLongClick()
		{
			if (longClick == null)
				return false;
			var e = new LongClickEventArgs(true);
			longClick(this, e);
			return e.Handled;
		}

		internal bool DispatchDragEvent(DragEvent e)
		{
			if (drag != null && Enabled)
			{
				var args = new DragEventArgs(true, e);
				drag(this, args);
				return args.Handled;
			}
			return false;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			var clickable = Clickable || LongClickable;
			if (!Enabled)
			{
				if (e.Action == MotionEventActions.Up)
					pressed = false;
				return clickable;
			}
			if (!clickable)
				return false;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					pressed = true;
					hasPerformedLongPress = false;
					CancelLongPress();
					if (LongClickable)
					{
						var gid = ++gestureId;
						longPressToken = ViewTree.PostTimer(() =>
						{
							longPressToken = null;
							if (pressed && gid == gestureId && attached)
								hasPerformedLongPress = PerformLongClick();
						}, LongPressTimeout);
					}
					break;
				case MotionEventActions.Move:
					if (pressed && !PointInView(e.GetX(), e.GetY(), TouchSlop))
					{
						pressed = false;
						CancelLongPress();
					}
					break;
				case MotionEventActions.Up:
					if (pressed)
					{
						pressed = false;
						CancelLongPress();
						if (!hasPerformedLongPress)
							PerformClick();
					}
					break;
				case MotionEventActions.Cancel:
					pressed = false;
					CancelLongPress();
					break;
			}
			return true;
		}

		void CancelLongPress()
		{
			gestureId++;
			if (longPressToken != null)
			{
				ViewTree.Cancel(longPressToken);
				longPressToken = null;
			}
		}

		internal bool PointInView(float x, float y, float slop)
		{
			return x >= -slop && y >= -slop && x < Width + slop && y < Height + slop;
		}

		public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
		{
			return ViewTree.StartDrag(this, data, shadowBuilder, myLocalState, flags);
		}

		public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
		{
			return ViewTree.StartDrag(this, data, shadowBuilder, myLocalState, flags);
		}

		public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, DragFlags flags)
		{
			return ViewTree.StartDrag(this, data, shadowBuilder, myLocalState, (int)flags);
		}

		public partial class DragShadowBuilder : Java.Lang.Object
		{
			public DragShadowBuilder(View view)
			{
				View = view;
			}

			public View View { get; }
		}

		public partial class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public partial class DragEventArgs : EventArgs
		{
			public DragEventArgs(bool handled, DragEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }

			public DragEvent Event { get; }
		}

		public partial class ViewAttachedToWindowEventArgs : EventArgs
		{
			public ViewAttachedToWindowEventArgs(View attachedView)
			{
				AttachedView = attachedView;
			}

			public View AttachedView { get; }
		}

		public partial class SystemUiVisibilityChangeEventArgs : EventArgs
		{
			public SystemUiVisibilityChangeEventArgs(StatusBarVisibility visibility)
			{
				Visibility = visibility;
			}

			public StatusBarVisibility Visibility { get; }
		}
	}
}
