// Stand-in for Android.Media.SoundPool: it accepts the calls mUtils.mSound makes and plays nothing.
using Android.Content.Res;

namespace Android.Media
{
	public partial class SoundPool : Java.Lang.Object
	{
		private int next;
		private int streams;

		public partial class Builder : Java.Lang.Object
		{
			private int maxStreams = 1;

			public Builder SetMaxStreams(int maxStreams)
			{
				this.maxStreams = maxStreams;
				return this;
			}

			public SoundPool Build()
			{
				return new SoundPool { MaxStreams = maxStreams };
			}
		}

		public class LoadCompleteEventArgs : System.EventArgs
		{
			public int SampleId { get; internal set; }
			public int Status { get; internal set; }
		}

		/// <summary>Raised when a sample has loaded: here at once, as loading reads nothing.</summary>
		public event System.EventHandler<LoadCompleteEventArgs> LoadComplete;

		internal int MaxStreams { get; private set; }

		internal bool Released { get; private set; }

		/// <summary>How many times Play was called: the stand-in's only trace of sound.</summary>
		internal int PlayCount { get; private set; }

		public int Load(AssetFileDescriptor afd, int priority)
		{
			if (afd != null)
			{
				afd.Close();
			}
			if (Released)
			{
				return 0;
			}
			LoadComplete?.Invoke(this, new LoadCompleteEventArgs { SampleId = ++next });
			return next;
		}

		public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
		{
			if (Released || soundID <= 0 || soundID > next)
			{
				return 0;
			}
			PlayCount++;
			return ++streams;
		}

		public void Release()
		{
			Released = true;
		}
	}
}
