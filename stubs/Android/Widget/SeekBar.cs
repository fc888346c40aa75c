// Stand-in for Android.Widget.ProgressBar, AbsSeekBar and SeekBar (Mono.Android): a progress value in [0, Max]; a tap or drag on the bar sets it proportionally.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
	public partial class ProgressBar : View
	{
		int progress;
		int max = 100;

		public ProgressBar(Context context) : base(context)
		{
		}

		public virtual int Max
		{
			get => max;
			set
			{
				max = Math.Max(0, value);
				if (progress > max)
					SetProgressInternal(max, false);
				Invalidate();
			}
		}

		public virtual int Progress
		{
			get => progress;
			set => SetProgressInternal(value, false);
		}

		internal void SetProgressInternal(int value, bool fromUser)
		{
			value = Math.Max(0, Math.Min(max, value));
			if (value == progress)
				return;
			progress = value;
			Invalidate();
			OnProgressChangedInternal(fromUser);
		}

		internal virtual void OnProgressChangedInternal(bool fromUser)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = Math.Max(WidgetUtil.Dp(48) + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
			int h = Math.Max(WidgetUtil.Dp(32) + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
			SetMeasuredDimension(WidgetUtil.Resolve(w, widthMeasureSpec), WidgetUtil.Resolve(h, heightMeasureSpec));
		}
	}

	public abstract partial class AbsSeekBar : ProgressBar
	{
		Drawable thumb;

		protected AbsSeekBar(Context context) : base(context)
		{
		}

		public virtual void SetThumb(Drawable thumb)
		{
			this.thumb = thumb;
			Invalidate();
		}

		internal int TrackLeft => PaddingLeft + WidgetUtil.Dp(16);

		internal int TrackRight => Math.Max(TrackLeft, Width - PaddingRight - WidgetUtil.Dp(16));

		internal int ProgressAt(float x)
		{
			int span = TrackRight - TrackLeft;
			if (span <= 0 || Max <= 0)
				return 0;
			double f = Math.Max(0, Math.Min(1, (x - TrackLeft) / span));
			return (int)Math.Round(f * Max);
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (thumb == null)
				return;
			int cx = TrackLeft + (Max > 0 ? (int)((long)(TrackRight - TrackLeft) * Progress / Max) : 0);
			int half = WidgetUtil.Dp(16);
			int cy = Height / 2;
			thumb.SetBounds(cx - half, cy - half, cx + half, cy + half);
			thumb.Draw(canvas);
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return false;
			switch (e.Action)
			{
				case MotionEventActions.Down:
				case MotionEventActions.Move:
				case MotionEventActions.Up:
					SetProgressInternal(ProgressAt(e.GetX()), true);
					return true;
			}
			return true;
		}
	}

	public partial class SeekBar : AbsSeekBar
	{
		public SeekBar(Context context) : base(context)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressChangedInternal(bool fromUser)
		{
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
		}

		public partial class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; }

			public int Progress { get; }

			public bool FromUser { get; }
		}
	}
}
