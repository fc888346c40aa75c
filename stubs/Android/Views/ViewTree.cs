// Stand-in machinery for Android's view system (Mono.Android): layout passes, touch dispatch, drag and drop, for the host.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;

namespace Android.Views
{
	internal static partial class ViewTree
	{
		static int generation = 1;

		internal static void Touched()
		{
			generation++;
		}

		sealed class PostToken
		{
			internal bool Cancelled;
		}

		internal static object PostDelayed(Action action, long delayMillis)
		{
			var token = new PostToken();
			StandIn.Looper.Post(() =>
			{
				if (!token.Cancelled)
					action();
			}, Math.Max(0, delayMillis));
			return token;
		}

		internal static object PostTimer(Action action, long delayMillis)
		{
			var token = new PostToken();
			StandIn.Looper.Post(() =>
			{
				if (!token.Cancelled)
					action();
			}, Math.Max(0, delayMillis), true);
			return token;
		}

		internal static void Cancel(object token)
		{
			if (token is PostToken t)
				t.Cancelled = true;
		}

		internal static long Now => StandIn.Looper.Now;

		// Layout

		sealed class RootState
		{
			internal int Generation, Width = -1, Height = -1, Left, Top;
		}

		static readonly ConditionalWeakTable<View, RootState> roots = new ConditionalWeakTable<View, RootState>();
		static readonly List<(View view, View.LayoutChangeEventArgs args)> pendingLayoutChanges = new List<(View, View.LayoutChangeEventArgs)>();

		internal static void QueueLayoutChange(View v, int l, int t, int r, int b, int ol, int ot, int or, int ob)
		{
			pendingLayoutChanges.Add((v, new View.LayoutChangeEventArgs(l, t, r, b, ol, ot, or, ob)));
		}

		/// <summary>Lays out the tree under root in a window of width x height at (left, top), if anything
		/// changed since the last pass of this root; then raises the LayoutChange events. Returns true when a pass ran.</summary>
		internal static bool LayoutPass(View root, int width, int height, int left = 0, int top = 0)
		{
			if (root == null)
				return false;
			if (!root.attached)
				root.DispatchAttachedToWindow();
			var st = roots.GetOrCreateValue(root);
			var ran = false;
			for (var pass = 0; pass < 4; pass++)
			{
				if (st.Generation == generation && st.Width == width && st.Height == height && st.Left == left && st.Top == top)
					break;
				st.Generation = generation;
				st.Width = width;
				st.Height = height;
				st.Left = left;
				st.Top = top;
				var lp = root.layoutParams;
				var ws = RootSpec(lp?.Width ?? ViewGroup.LayoutParams.MatchParent, width);
				var hs = RootSpec(lp?.Height ?? ViewGroup.LayoutParams.MatchParent, height);
				root.Measure(ws, hs);
				root.Layout(left, top, left + root.MeasuredWidth, top + root.MeasuredHeight);
				ran = true;
				FlushLayoutChanges();
			}
			return ran;
		}

		static int RootSpec(int lp, int size)
		{
			if (lp >= 0)
				return View.MeasureSpec.MakeMeasureSpec(lp, MeasureSpecMode.Exactly);
			if (lp == ViewGroup.LayoutParams.WrapContent)
				return View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
			return View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
		}

		static void FlushLayoutChanges()
		{
			while (pendingLayoutChanges.Count > 0)
			{
				var list = pendingLayoutChanges.ToArray();
				pendingLayoutChanges.Clear();
				foreach (var (v, e) in list)
					v.RaiseLayoutChange(e);
			}
		}

		// Hit testing

		internal static bool CanReceivePointerEvents(View v)
		{
			return v.Visibility == ViewStates.Visible || v.Animation != null;
		}

		internal static void ToChild(ViewGroup parent, View child, float x, float y, out float cx, out float cy)
		{
			cx = x + parent.ScrollOffsetX - child.left - child.TranslationX;
			cy = y + parent.ScrollOffsetY - child.top - child.TranslationY;
		}

		// Touch

		static View gestureRoot;
		static bool pointerDown;
		static long downTime;
		static float lastX, lastY;
		static DragSession drag;

		internal static bool Dragging => drag != null;

		/// <summary>Delivers one pointer event at screen point (x, y) to root's tree, as Android does: the down goes to the deepest
		/// view under the point that consumes it, later moves and the up go to that view (or to the drag session once a drag started).
		/// Work due on the looper at the current time runs first.</summary>
		internal static bool Touch(View root, MotionEventActions action, float x, float y)
		{
			StandIn.Looper.Advance(0);
			if (action == MotionEventActions.Down)
			{
				if (pointerDown)
					Touch(gestureRoot, MotionEventActions.Cancel, lastX, lastY);
				gestureRoot = root;
				pointerDown = true;
				downTime = Now;
			}
			else if (!pointerDown || gestureRoot == null)
			{
				return false;
			}
			lastX = x;
			lastY = y;
			bool handled;
			if (drag != null)
			{
				handled = drag.Pointer(action, x, y);
			}
			else
			{
				var r = gestureRoot;
				var ev = new MotionEvent(action, x - r.ScreenLeft, y - r.ScreenTop, x, y, downTime, Now);
				handled = r.DispatchTouchEvent(ev);
			}
			if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
			{
				pointerDown = false;
				gestureRoot = null;
				if (drag != null)
					drag.End(false);
			}
			return handled;
		}

		// Drag and drop

		internal static bool StartDrag(View source, ClipData data, View.DragShadowBuilder shadow, Java.Lang.Object localState, int flags)
		{
			if (drag != null || !pointerDown || gestureRoot == null)
				return false;
			var root = gestureRoot;
			var cancel = new MotionEvent(MotionEventActions.Cancel, lastX - root.ScreenLeft, lastY - root.ScreenTop, lastX, lastY, downTime, Now);
			root.DispatchTouchEvent(cancel);
			drag = new DragSession(root, source, data, localState);
			drag.Start(lastX, lastY);
			return true;
		}

		sealed class DragSession
		{
			readonly View root;
			readonly View source;
			readonly ClipData data;
			readonly Java.Lang.Object localState;
			readonly List<View> interested = new List<View>();
			readonly HashSet<View> interestedSet = new HashSet<View>();
			readonly HashSet<View> subtree = new HashSet<View>();
			View current;
			bool ended;

			internal DragSession(View root, View source, ClipData data, Java.Lang.Object localState)
			{
				this.root = root;
				this.source = source;
				this.data = data;
				this.localState = localState;
			}

			DragEvent Event(DragAction action, View v, float x, float y, bool result = false)
			{
				return new DragEvent(action, x - v.ScreenLeft, y - v.ScreenTop, action == DragAction.Drop ? data : null, localState, result);
			}

			internal void Start(float x, float y)
			{
				var all = new List<View>();
				Collect(root, all);
				foreach (var v in all)
				{
					if (!v.HasDragListener)
						continue;
					if (v.DispatchDragEvent(Event(DragAction.Started, v, x, y)))
					{
						interested.Add(v);
						interestedSet.Add(v);
						for (var p = v; p != null; p = p.parent as View)
							subtree.Add(p);
					}
				}
				Move(x, y);
			}

			static void Collect(View v, List<View> into)
			{
				if (v.Visibility != ViewStates.Visible)
					return;
				into.Add(v);
				if (v is ViewGroup g)
					foreach (var c in g.DrawingOrder())
						Collect(c, into);
			}

			View FindTarget(View v, float x, float y)
			{
				if (v is ViewGroup g)
				{
					var order = g.DrawingOrder();
					for (var i = order.Count - 1; i >= 0; i--)
					{
						var c = order[i];
						if (!subtree.Contains(c) || !CanReceivePointerEvents(c))
							continue;
						ToChild(g, c, x, y, out var cx, out var cy);
						if (c.PointInView(cx, cy, 0))
							return FindTarget(c, cx, cy);
					}
				}
				return interestedSet.Contains(v) ? v : null;
			}

			View TargetAt(float x, float y)
			{
				if (!subtree.Contains(root))
					return null;
				float lx = x - root.ScreenLeft, ly = y - root.ScreenTop;
				return root.PointInView(lx, ly, 0) ? FindTarget(root, lx, ly) : null;
			}

			void Move(float x, float y)
			{
				var target = TargetAt(x, y);
				if (target != current)
				{
					if (current != null)
						current.DispatchDragEvent(Event(DragAction.Exited, current, x, y));
					current = target;
					if (current != null)
						current.DispatchDragEvent(Event(DragAction.Entered, current, x, y));
				}
				if (current != null)
					current.DispatchDragEvent(Event(DragAction.Location, current, x, y));
			}

			internal bool Pointer(MotionEventActions action, float x, float y)
			{
				if (ended)
					return false;
				switch (action)
				{
					case MotionEventActions.Move:
						Move(x, y);
						return true;
					case MotionEventActions.Up:
						Move(x, y);
						var result = false;
						if (current != null)
						{
							var target = current;
							current = null;
							result = target.DispatchDragEvent(Event(DragAction.Drop, target, x, y));
						}
						End(result);
						return true;
					case MotionEventActions.Cancel:
						if (current != null)
						{
							var target = current;
							current = null;
							target.DispatchDragEvent(Event(DragAction.Exited, target, x, y));
						}
						End(false);
						return true;
				}
				return true;
			}

			internal void End(bool result)
			{
				if (ended)
					return;
				ended = true;
				drag = null;
				foreach (var v in interested)
					v.DispatchDragEvent(Event(DragAction.Ended, v, lastX, lastY, result));
			}
		}
	}
}
