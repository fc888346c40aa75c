// Stand-in for Android.Widget.Toast (Mono.Android): nothing pops up; the last toast shown is kept for the host's screen dump.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public partial class Toast : Java.Lang.Object
	{
		static readonly object gate = new object();
		static Toast last;
		string text;
		readonly Context context;

		internal Toast(Context context)
		{
			this.context = context;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(context) { text = text ?? "", Duration = duration };
		}

		internal ToastLength Duration { get; set; }

		internal GravityFlags Gravity { get; private set; }

		public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
		{
			Gravity = gravity;
		}

		public virtual void SetText(string s)
		{
			text = s ?? "";
		}

		public virtual void Show()
		{
			lock (gate)
			{
				last = this;
				ShownAt = StandIn.Looper.Now;
			}
		}

		internal string Text => text;

		internal long ShownAt { get; private set; }

		internal static Toast Last
		{
			get
			{
				lock (gate)
				{
					return last;
				}
			}
		}

		internal static void Forget()
		{
			lock (gate)
			{
				last = null;
			}
		}
	}
}
