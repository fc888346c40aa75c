using System;
using Stream = System.IO.Stream;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace mUtils
{
	public static class mBitmap
	{
		public static Bitmap GetBitmapFromAssets(string path, Context ctx, BitmapFactory.Options options = null)
		{
			using (Stream s = ctx.Assets.Open(path))
			{
				return BitmapFactory.DecodeStream(s, null, options);
			}
		}

		// The bitmap with its corners rounded (radius 1/12 of the shorter side).
		public static Bitmap GetRoundedBitmap(Bitmap src)
		{
			if (src == null)
				return null;
			Bitmap output = Bitmap.CreateBitmap(src.Width, src.Height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(output);
			float r = Math.Min(src.Width, src.Height) / 12f;
			Path clip = new Path();
			clip.AddRoundRect(new RectF(0, 0, src.Width, src.Height), r, r, Path.Direction.Cw);
			canvas.ClipPath(clip);
			canvas.DrawBitmap(src, 0, 0, new Paint { AntiAlias = true });
			return output;
		}

		// The view drawn into a new w x h bitmap.
		public static Bitmap getViewBitmap(View v, int w, int h)
		{
			Bitmap b = Bitmap.CreateBitmap(Math.Max(1, w), Math.Max(1, h), Bitmap.Config.Argb8888);
			Canvas c = new Canvas(b);
			v.Draw(c);
			return b;
		}
	}
}
