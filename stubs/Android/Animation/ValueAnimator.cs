// Stand-in for Android.Animation.Animator and ValueAnimator: Update events on the stand-in's looper clock,
// the last one with exactly the end value.
using System;

namespace Android.Animation
{
	public abstract partial class Animator : Java.Lang.Object
	{
	}

	public partial class ValueAnimator : Animator
	{
		private int[] values = new int[0];
		private long duration = 300;
		private int generation;
		private bool running;
		private long startTime;

		public ValueAnimator()
		{
		}

		public static ValueAnimator OfInt(params int[] values)
		{
			return new ValueAnimator { values = (int[])(values ?? new int[0]).Clone() };
		}

		public ValueAnimator SetDuration(long duration)
		{
			this.duration = Math.Max(0, duration);
			return this;
		}

		internal Android.Views.Animations.IInterpolator Interpolator { get; set; }

		public Java.Lang.Object AnimatedValue { get; private set; }

		internal float AnimatedFraction { get; private set; }

		public event EventHandler<AnimatorUpdateEventArgs> Update;

		public partial class AnimatorUpdateEventArgs : EventArgs
		{
			internal AnimatorUpdateEventArgs(ValueAnimator animation)
			{
				Animation = animation;
			}

			public ValueAnimator Animation { get; }
		}

		public void Start()
		{
			int gen = ++generation;
			running = true;
			startTime = StandIn.Looper.Now;
			StandIn.Looper.Post(() => Frame(gen, 0), 0);
		}

		private int ValueAt(float f)
		{
			if (values.Length == 0)
			{
				return 0;
			}
			if (values.Length == 1 || f <= 0f)
			{
				return values[0];
			}
			if (f >= 1f)
			{
				return values[values.Length - 1];
			}
			float pos = f * (values.Length - 1);
			int i = (int)pos;
			float local = pos - i;
			return (int)(values[i] + local * (values[i + 1] - values[i]));
		}

		private void Frame(int gen, int k)
		{
			if (gen != generation || !running)
			{
				return;
			}
			int n = duration <= 0 ? 1 : Android.Views.Animations.Animation.FrameCount(duration);
			if (duration <= 0)
			{
				k = n;
			}
			float fraction = (float)k / n;
			var ip = Interpolator ?? Android.Views.Animations.AccelerateDecelerateInterpolator.Instance;
			AnimatedFraction = k >= n ? 1f : ip.GetInterpolation(fraction);
			AnimatedValue = ValueAt(AnimatedFraction);
			Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
			if (gen != generation || !running)
			{
				return;
			}
			if (k < n)
			{
				long due = startTime + duration * (k + 1) / n;
				StandIn.Looper.Post(() => Frame(gen, k + 1), due - StandIn.Looper.Now);
				return;
			}
			running = false;
		}
	}
}
