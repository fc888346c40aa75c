// Stand-in for Android.Views.GestureDetector (Mono.Android): down, single tap, double tap, scroll, fling and long press on the stand-in's clock.
using System;

namespace Android.Views
{
	public partial class GestureDetector : Java.Lang.Object
	{
		const long DoubleTapTimeout = 300;
		const int DoubleTapSlop = 100;
		const int MinFlingVelocity = 50;

		readonly IOnGestureListener listener;
		readonly SimpleOnGestureListener doubleTapListener;
		readonly int touchSlop = View.TouchSlop;

		MotionEvent currentDown, previousUp, last;
		bool alwaysInTapRegion, alwaysInBiggerTapRegion, inLongPress, stillDown, isDoubleTapping, deferConfirmSingleTap;
		float lastX, lastY, prevX, prevY;
		long prevTime;
		object longPressToken, tapToken;
		int gestureId;

		public GestureDetector(IOnGestureListener listener)
		{
			this.listener = listener ?? throw new ArgumentNullException(nameof(listener));
			doubleTapListener = listener as SimpleOnGestureListener;
		}

		public bool IsLongpressEnabled { get; set; } = true;

		public virtual bool OnTouchEvent(MotionEvent ev)
		{
			var handled = false;
			float x = ev.GetX(), y = ev.GetY();
			switch (ev.Action)
			{
				case MotionEventActions.Down:
					if (doubleTapListener != null)
					{
						var hadTap = tapToken != null;
						CancelToken(ref tapToken);
						if (currentDown != null && previousUp != null && hadTap && IsConsideredDoubleTap(currentDown, previousUp, ev))
						{
							isDoubleTapping = true;
							handled |= doubleTapListener.OnDoubleTap(currentDown);
							handled |= doubleTapListener.OnDoubleTapEvent(ev);
						}
						else
						{
							tapToken = ViewTree.PostTimer(() =>
							{
								tapToken = null;
								if (!stillDown)
									doubleTapListener.OnSingleTapConfirmed(currentDown);
								else
									deferConfirmSingleTap = true;
							}, DoubleTapTimeout);
						}
					}
					lastX = prevX = x;
					lastY = prevY = y;
					prevTime = ev.EventTime;
					currentDown = ev;
					alwaysInTapRegion = true;
					alwaysInBiggerTapRegion = true;
					stillDown = true;
					inLongPress = false;
					deferConfirmSingleTap = false;
					gestureId++;
					CancelToken(ref longPressToken);
					if (IsLongpressEnabled)
					{
						var gid = gestureId;
						var down = ev;
						longPressToken = ViewTree.PostTimer(() =>
						{
							longPressToken = null;
							if (gid != gestureId || !stillDown)
								return;
							CancelToken(ref tapToken);
							deferConfirmSingleTap = false;
							inLongPress = true;
							listener.OnLongPress(down);
						}, View.LongPressTimeout);
					}
					handled |= listener.OnDown(ev);
					break;
				case MotionEventActions.Move:
					if (inLongPress || currentDown == null)
						break;
					var scrollX = lastX - x;
					var scrollY = lastY - y;
					if (isDoubleTapping)
					{
						handled |= doubleTapListener.OnDoubleTapEvent(ev);
					}
					else if (alwaysInTapRegion)
					{
						var dx = x - currentDown.GetX();
						var dy = y - currentDown.GetY();
						var distance = dx * dx + dy * dy;
						if (distance > touchSlop * touchSlop)
						{
							handled = listener.OnScroll(currentDown, ev, scrollX, scrollY);
							lastX = x;
							lastY = y;
							alwaysInTapRegion = false;
							CancelToken(ref tapToken);
							CancelToken(ref longPressToken);
						}
						if (distance > DoubleTapSlop * DoubleTapSlop)
							alwaysInBiggerTapRegion = false;
					}
					else if (Math.Abs(scrollX) >= 1 || Math.Abs(scrollY) >= 1)
					{
						handled = listener.OnScroll(currentDown, ev, scrollX, scrollY);
						lastX = x;
						lastY = y;
					}
					RecordVelocitySample(ev);
					break;
				case MotionEventActions.Up:
					stillDown = false;
					if (currentDown == null)
						break;
					if (isDoubleTapping)
					{
						handled |= doubleTapListener.OnDoubleTapEvent(ev);
					}
					else if (inLongPress)
					{
						CancelToken(ref tapToken);
						inLongPress = false;
					}
					else if (alwaysInTapRegion)
					{
						handled = listener.OnSingleTapUp(ev);
						if (deferConfirmSingleTap && doubleTapListener != null)
							doubleTapListener.OnSingleTapConfirmed(ev);
					}
					else
					{
						var dt = Math.Max(1, ev.EventTime - prevTime);
						var vx = (x - prevX) * 1000f / dt;
						var vy = (y - prevY) * 1000f / dt;
						if (Math.Abs(vx) > MinFlingVelocity || Math.Abs(vy) > MinFlingVelocity)
							handled = listener.OnFling(currentDown, ev, vx, vy);
					}
					previousUp = ev;
					isDoubleTapping = false;
					deferConfirmSingleTap = false;
					CancelToken(ref longPressToken);
					break;
				case MotionEventActions.Cancel:
					CancelToken(ref longPressToken);
					CancelToken(ref tapToken);
					stillDown = false;
					isDoubleTapping = false;
					alwaysInTapRegion = false;
					alwaysInBiggerTapRegion = false;
					deferConfirmSingleTap = false;
					inLongPress = false;
					gestureId++;
					break;
			}
			last = ev;
			return handled;
		}

		void RecordVelocitySample(MotionEvent ev)
		{
			prevX = last?.GetX() ?? ev.GetX();
			prevY = last?.GetY() ?? ev.GetY();
			prevTime = last?.EventTime ?? ev.EventTime;
		}

		bool IsConsideredDoubleTap(MotionEvent firstDown, MotionEvent firstUp, MotionEvent secondDown)
		{
			if (!alwaysInBiggerTapRegion)
				return false;
			var delta = secondDown.EventTime - firstUp.EventTime;
			if (delta > DoubleTapTimeout)
				return false;
			var dx = firstDown.GetX() - secondDown.GetX();
			var dy = firstDown.GetY() - secondDown.GetY();
			return dx * dx + dy * dy < DoubleTapSlop * DoubleTapSlop;
		}

		static void CancelToken(ref object token)
		{
			if (token != null)
			{
				ViewTree.Cancel(token);
				token = null;
			}
		}

		public partial interface IOnGestureListener
		{
			bool OnDown(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			bool OnSingleTapUp(MotionEvent e);
		}

		public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnDown(MotionEvent e) => false;
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual bool OnSingleTapUp(MotionEvent e) => false;
			public virtual bool OnDoubleTap(MotionEvent e) => false;
			public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
			public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
		}
	}
}
