// Stand-in for Android.Views.ViewPropertyAnimator: moves the view's TranslationX/Y over a few frames on the looper clock.
using System;
using System.Collections.Generic;

namespace Android.Views
{
	public partial class ViewPropertyAnimator : Java.Lang.Object
	{
		private struct Holder
		{
			internal bool IsX;
			internal float From;
			internal float By;
		}

		private readonly View view;
		private readonly List<Holder> pending = new List<Holder>();
		private long duration = 300;
		private bool startPosted;
		private int generation;

		internal ViewPropertyAnimator(View view)
		{
			this.view = view;
		}

		public ViewPropertyAnimator TranslationX(float value) => Add(true, value - view.TranslationX);

		public ViewPropertyAnimator TranslationXBy(float value) => Add(true, value);

		public ViewPropertyAnimator TranslationY(float value) => Add(false, value - view.TranslationY);

		public ViewPropertyAnimator TranslationYBy(float value) => Add(false, value);

		public ViewPropertyAnimator SetDuration(long duration)
		{
			this.duration = Math.Max(0, duration);
			return this;
		}

		private ViewPropertyAnimator Add(bool isX, float by)
		{
			pending.Add(new Holder { IsX = isX, From = isX ? view.TranslationX : view.TranslationY, By = by });
			if (!startPosted)
			{
				startPosted = true;
				StandIn.Looper.Post(() =>
				{
					if (pending.Count > 0)
					{
						Start();
					}
				}, 0);
			}
			return this;
		}

		public void Start()
		{
			startPosted = false;
			Holder[] holders = pending.ToArray();
			pending.Clear();
			if (holders.Length == 0)
			{
				return;
			}
			int gen = ++generation;
			long d = duration;
			long start = StandIn.Looper.Now;
			int n = d <= 0 ? 1 : Android.Views.Animations.Animation.FrameCount(d);
			void Frame(int k)
			{
				if (gen != generation)
				{
					return;
				}
				float f = k >= n ? 1f : Android.Views.Animations.AccelerateDecelerateInterpolator.Instance.GetInterpolation((float)k / n);
				foreach (Holder h in holders)
				{
					if (h.IsX)
					{
						view.TranslationX = h.From + h.By * f;
					}
					else
					{
						view.TranslationY = h.From + h.By * f;
					}
				}
				if (k < n)
				{
					StandIn.Looper.Post(() => Frame(k + 1), start + d * (k + 1) / n - StandIn.Looper.Now);
				}
			}
			StandIn.Looper.Post(() => Frame(d <= 0 ? n : 0), 0);
		}
	}
}
