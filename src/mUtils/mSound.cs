using System;
using System.Collections.Generic;
using Android.Content;
using Android.Media;

namespace mUtils
{
	// Sound effects from the assets (paths like "/Sound/Error.mp3"), played through a SoundPool.
	public static class mSound
	{
		private static Context ctx;
		private static SoundPool pool;
		private static readonly Dictionary<string, int> sounds = new Dictionary<string, int>();
		private static float volume = 1f;

		public static void Init(Context context)
		{
			Done();
			ctx = context;
			pool = new SoundPool.Builder().SetMaxStreams(8).Build();
			pool.LoadComplete += (sender, e) =>
			{
				if (e.Status == 0 && volume > 0)
					((SoundPool)sender).Play(e.SampleId, volume, volume, 1, 0, 1f);
			};
		}

		public static void PlayEffect(string path)
		{
			if (pool == null || volume <= 0 || string.IsNullOrEmpty(path))
				return;
			int id;
			if (!sounds.TryGetValue(path, out id))
			{
				try
				{
					id = pool.Load(ctx.Assets.OpenFd(path.TrimStart('/')), 1);
				}
				catch (Exception)
				{
					id = 0;
				}
				sounds[path] = id;
				return;
			}
			if (id != 0)
				pool.Play(id, volume, volume, 1, 0, 1f);
		}

		public static void SetVolume(float v)
		{
			volume = Math.Max(0f, Math.Min(1f, v));
		}

		public static float GetVolume()
		{
			return volume;
		}

		public static void Done()
		{
			if (pool != null)
			{
				pool.Release();
				pool = null;
			}
			sounds.Clear();
		}
	}
}
