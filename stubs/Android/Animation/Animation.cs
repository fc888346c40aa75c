// Stand-in for Android.Views.Animations.Animation, AnimationSet, TranslateAnimation and AlphaAnimation.
// They run on the stand-in's looper clock: Initialize once, then ApplyTransformation at a few frames
// (always one at exactly half-time and one at 1.0), then AnimationEnd.
using System;
using System.Collections.Generic;

namespace Android.Views.Animations
{
	public abstract partial class Animation : Java.Lang.Object
	{
		/// <summary>Runs lasting longer than this (endless repeats) don't keep StandIn.Looper.RunUntilIdle busy.</summary>
		internal const long BackgroundAfterMs = 60000;

		private long duration;
		private int generation;
		private bool running;
		private int repeatsDone;
		private long cycleStart;
		private readonly Transformation transformation = new Transformation();

		protected Animation()
		{
		}

		public virtual long Duration
		{
			get => duration;
			set
			{
				duration = Math.Max(0, value);
				DurationSet = true;
			}
		}

		internal bool DurationSet { get; private set; }

		public virtual bool FillAfter { get; set; }

		public virtual bool FillEnabled { get; set; }

		public virtual IInterpolator Interpolator { get; set; }

		public virtual int RepeatCount { get; set; }

		public virtual RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;

		internal bool HasStarted { get; private set; }

		internal bool HasEnded { get; private set; }

		/// <summary>The view this animation runs on (set by View.StartAnimation, or AttachTo).</summary>
		internal View Target { get; private set; }

		public event EventHandler<AnimationStartEventArgs> AnimationStart;

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

		public partial class AnimationStartEventArgs : EventArgs
		{
			internal AnimationStartEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; }
		}

		public partial class AnimationEndEventArgs : EventArgs
		{
			internal AnimationEndEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; }
		}

		public partial class AnimationRepeatEventArgs : EventArgs
		{
			internal AnimationRepeatEventArgs(Animation animation)
			{
				Animation = animation;
			}

			public Animation Animation { get; }
		}

		public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
		{
		}

		protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
		{
		}

		/// <summary>Lets an AnimationSet drive its children.</summary>
		internal void ApplyAt(float interpolatedTime, Transformation t)
		{
			ApplyTransformation(interpolatedTime, t);
		}

		/// <summary>Binds the animation to a view without starting it (View.Animation's setter).</summary>
		internal void AttachTo(View target)
		{
			Target = target;
		}

		/// <summary>Starts the animation on a view (View.StartAnimation).</summary>
		internal void StartOn(View target)
		{
			Target = target;
			Start();
		}

		public virtual void Start()
		{
			int gen = ++generation;
			running = true;
			HasStarted = false;
			HasEnded = false;
			repeatsDone = 0;
			StandIn.Looper.Post(() => Frame(gen, 0), 0, IsBackground);
		}

		public virtual void Cancel()
		{
			generation++;
			if (running)
			{
				running = false;
				HasEnded = true;
				AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
			}
		}

		/// <summary>How long one pass lasts.</summary>
		internal virtual long PassDuration => Duration;

		private bool IsBackground
		{
			get
			{
				long d = Math.Max(1, PassDuration);
				return RepeatCount < 0 || (RepeatCount + 1L) * d > BackgroundAfterMs;
			}
		}

		internal static int FrameCount(long duration)
		{
			int n = (int)Math.Min(1000, Math.Max(4, (duration + 15) / 16));
			return n % 2 == 0 ? n : n + 1;
		}

		/// <summary>Applies the pass at the given fraction of its duration (0..1) and elapsed ms.</summary>
		internal virtual void Step(float fraction, long elapsed)
		{
			IInterpolator ip = Interpolator ?? AccelerateDecelerateInterpolator.Instance;
			float t = fraction >= 1f ? 1f : ip.GetInterpolation(fraction);
			transformation.Clear();
			ApplyTransformation(t, transformation);
		}

		private void Frame(int gen, int k)
		{
			if (gen != generation || !running)
			{
				return;
			}
			if (!HasStarted)
			{
				HasStarted = true;
				View v = Target;
				View p = v?.Parent as View;
				Initialize(v?.Width ?? 0, v?.Height ?? 0, p?.Width ?? 0, p?.Height ?? 0);
				cycleStart = StandIn.Looper.Now;
				AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
				if (gen != generation || !running)
				{
					return;
				}
			}
			long total = PassDuration;
			int n = total <= 0 ? 1 : FrameCount(total);
			if (total <= 0)
			{
				k = n;
			}
			float fraction = (float)k / n;
			if (RepeatMode == RepeatMode.Reverse && repeatsDone % 2 == 1)
			{
				fraction = 1f - fraction;
			}
			Step(fraction, total * k / n);
			if (gen != generation || !running)
			{
				return;
			}
			if (k < n)
			{
				long due = cycleStart + total * (k + 1) / n;
				StandIn.Looper.Post(() => Frame(gen, k + 1), due - StandIn.Looper.Now, IsBackground);
				return;
			}
			if (RepeatCount < 0 || repeatsDone < RepeatCount)
			{
				repeatsDone++;
				cycleStart = StandIn.Looper.Now;
				AnimationRepeat?.Invoke(this, new AnimationRepeatEventArgs(this));
				if (gen == generation && running)
				{
					StandIn.Looper.Post(() => Frame(gen, 1), Math.Max(1, total / n), IsBackground);
				}
				return;
			}
			running = false;
			HasEnded = true;
			AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
		}
	}

	public partial class AnimationSet : Animation
	{
		private readonly bool shareInterpolator;
		private readonly List<Animation> animations = new List<Animation>();
		private readonly Transformation childTransformation = new Transformation();

		public AnimationSet(bool shareInterpolator)
		{
			this.shareInterpolator = shareInterpolator;
		}

		public void AddAnimation(Animation a)
		{
			animations.Add(a);
		}

		public override void Initialize(int width, int height, int parentWidth, int parentHeight)
		{
			base.Initialize(width, height, parentWidth, parentHeight);
			foreach (Animation a in animations)
			{
				a.Initialize(width, height, parentWidth, parentHeight);
			}
		}

		private long ChildDuration(Animation a) => DurationSet ? Duration : a.PassDuration;

		internal override long PassDuration
		{
			get
			{
				if (DurationSet)
				{
					return Duration;
				}
				long d = 0;
				foreach (Animation a in animations)
				{
					d = Math.Max(d, a.PassDuration);
				}
				return d;
			}
		}

		internal override void Step(float fraction, long elapsed)
		{
			foreach (Animation a in animations)
			{
				long d = ChildDuration(a);
				float f = d <= 0 ? 1f : Math.Min(1f, (float)elapsed / d);
				IInterpolator ip = (shareInterpolator ? Interpolator : a.Interpolator) ?? AccelerateDecelerateInterpolator.Instance;
				childTransformation.Clear();
				a.ApplyAt(f >= 1f ? 1f : ip.GetInterpolation(f), childTransformation);
			}
		}
	}

	public partial class TranslateAnimation : Animation
	{
		private readonly float fromX, toX, fromY, toY;

		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
		{
			fromX = fromXDelta;
			toX = toXDelta;
			fromY = fromYDelta;
			toY = toYDelta;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			t.Matrix.PostTranslate(fromX + (toX - fromX) * interpolatedTime, fromY + (toY - fromY) * interpolatedTime);
		}
	}

	public partial class AlphaAnimation : Animation
	{
		private readonly float fromAlpha, toAlpha;

		public AlphaAnimation(float fromAlpha, float toAlpha)
		{
			this.fromAlpha = fromAlpha;
			this.toAlpha = toAlpha;
		}

		protected override void ApplyTransformation(float interpolatedTime, Transformation t)
		{
			t.Alpha = fromAlpha + (toAlpha - fromAlpha) * interpolatedTime;
		}
	}
}
