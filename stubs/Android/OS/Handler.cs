// Stand-in for Android.OS.Handler: posts work on the stand-in's one UI looper (StandIn.Looper, virtual clock).
using System;

namespace Android.OS
{
	public partial class Handler : Java.Lang.Object
	{
		public Handler()
		{
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			StandIn.Looper.Post(action, delayMillis);
			return true;
		}
	}
}
