// Stand-in for Android.Views.DragEvent (Mono.Android): one step of a drag and drop session.
using Android.Content;

namespace Android.Views
{
	public partial class DragEvent : Java.Lang.Object
	{
		readonly float x, y;

		internal DragEvent(DragAction action, float x, float y, ClipData clipData, Java.Lang.Object localState, bool result)
		{
			Action = action;
			this.x = x;
			this.y = y;
			ClipData = clipData;
			LocalState = localState;
			Result = result;
		}

		public DragAction Action { get; }

		public ClipData ClipData { get; }

		public Java.Lang.Object LocalState { get; }

		public bool Result { get; }

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}
	}
}
