// Stand-in for Android.Views.MotionEvent (Mono.Android): one pointer, coordinates local to the receiving view.
namespace Android.Views
{
	public partial class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;

		internal MotionEvent(MotionEventActions action, float x, float y, float rawX, float rawY, long downTime, long eventTime)
		{
			Action = action;
			this.x = x;
			this.y = y;
			RawX = rawX;
			RawY = rawY;
			DownTime = downTime;
			EventTime = eventTime;
		}

		public MotionEventActions Action { get; }

		public float RawX { get; }

		public float RawY { get; }

		public long DownTime { get; }

		public long EventTime { get; }

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}

		internal MotionEvent Offset(float dx, float dy)
		{
			return new MotionEvent(Action, x + dx, y + dy, RawX, RawY, DownTime, EventTime);
		}

		internal MotionEvent WithAction(MotionEventActions action)
		{
			return new MotionEvent(action, x, y, RawX, RawY, DownTime, EventTime);
		}
	}
}
