using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace mUtils
{
	public static class mExtensions
	{
		// 0xAARRGGBB as an Android colour int.
		public static int ToColor(this uint argb)
		{
			return unchecked((int)argb);
		}

		public static Drawable GetDrawable(this Context ctx, int id, Resources.Theme theme = null)
		{
			if ((int)Build.VERSION.SdkInt >= 21)
				return ctx.Resources.GetDrawable(id, theme);
			return ctx.Resources.GetDrawable(id);
		}

		// Fisher-Yates shuffle in place (a new Random when none is given).
		public static void ShuffleCards<T>(this IList<T> list, Random rnd)
		{
			Shuffle(list, rnd);
		}

		public static void Shuffle<T>(this IList<T> list, Random rnd)
		{
			if (rnd == null)
				rnd = new Random();
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = rnd.Next(i + 1);
				T t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
		}

		// Pixels to millimetres on the screen the metrics describe.
		public static float PixToMm(this int px, DisplayMetrics dm)
		{
			float dpi = dm != null && dm.Xdpi > 0 ? dm.Xdpi : 160f * (dm != null && dm.Density > 0 ? dm.Density : 1f);
			return px * 25.4f / dpi;
		}
	}
}
