// Stand-in for Android.Graphics.Bitmap and BitmapFactory: no pixels, only a name (asset path or resource name) and a size.
using System;
using System.IO;

namespace Android.Graphics
{
	public sealed partial class Bitmap : Java.Lang.Object
	{
		public sealed partial class Config : Java.Lang.Object
		{
			private readonly string name;

			private Config(string name)
			{
				this.name = name;
			}

			public static Config Argb8888 { get; } = new Config("ARGB_8888");

			public static Config Rgb565 { get; } = new Config("RGB_565");

			public override string ToString() => name;
		}

		/// <summary>Makes a bitmap that stands for the given asset path or resource name.</summary>
		internal Bitmap(string name, int width, int height)
		{
			Name = name;
			Width = width;
			Height = height;
		}

		/// <summary>The asset path or resource name this bitmap was made from.</summary>
		internal string Name { get; set; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		/// <summary>Name of a bitmap made by CreateBitmap before anything is drawn into it.</summary>
		internal const string BlankName = "bitmap";

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(BlankName, width, height);
		}

		/// <summary>Reads the pixel size from a PNG, JPEG or GIF header; 64 x 64 when it can't be read.</summary>
		internal static Bitmap FromFile(string name, string path, BitmapFactory.Options options)
		{
			int w = 64, h = 64;
			try
			{
				if (path != null && File.Exists(path))
				{
					using (FileStream fs = File.OpenRead(path))
					{
						ReadSize(fs, ref w, ref h);
					}
				}
			}
			catch (IOException)
			{
			}
			return Scaled(name, w, h, options);
		}

		internal static Bitmap FromStream(string name, Stream stream, BitmapFactory.Options options)
		{
			int w = 64, h = 64;
			try
			{
				ReadSize(stream, ref w, ref h);
			}
			catch (IOException)
			{
			}
			return Scaled(name, w, h, options);
		}

		private static Bitmap Scaled(string name, int w, int h, BitmapFactory.Options options)
		{
			int s = options != null && options.InSampleSize > 1 ? options.InSampleSize : 1;
			return new Bitmap(name, Math.Max(1, w / s), Math.Max(1, h / s));
		}

		private static void ReadSize(Stream s, ref int w, ref int h)
		{
			byte[] head = new byte[26];
			int n = s.Read(head, 0, head.Length);
			if (n >= 24 && head[0] == 0x89 && head[1] == (byte)'P' && head[2] == (byte)'N' && head[3] == (byte)'G')
			{
				w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
				h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
				return;
			}
			if (n >= 10 && head[0] == (byte)'G' && head[1] == (byte)'I' && head[2] == (byte)'F')
			{
				w = head[6] | (head[7] << 8);
				h = head[8] | (head[9] << 8);
				return;
			}
			if (n >= 4 && head[0] == 0xFF && head[1] == 0xD8)
			{
				byte[] all = new byte[n];
				Array.Copy(head, all, n);
				using (MemoryStream ms = new MemoryStream())
				{
					ms.Write(all, 0, n);
					s.CopyTo(ms);
					all = ms.ToArray();
				}
				int i = 2;
				while (i + 9 < all.Length)
				{
					if (all[i] != 0xFF)
					{
						i++;
						continue;
					}
					byte m = all[i + 1];
					int len = (all[i + 2] << 8) | all[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (all[i + 5] << 8) | all[i + 6];
						w = (all[i + 7] << 8) | all[i + 8];
						return;
					}
					i += 2 + len;
				}
			}
		}
	}

	public partial class BitmapFactory : Java.Lang.Object
	{
		public partial class Options : Java.Lang.Object
		{
			public bool InDither { get; set; }

			public Bitmap.Config InPreferredConfig { get; set; }

			public bool InPurgeable { get; set; }

			public int InSampleSize { get; set; }
		}

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
		{
			return DecodeResource(res, id, null);
		}

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
		{
			string name = res?.GetName(id) != null ? "@" + res.GetTypeName(id) + "/" + res.GetName(id) : "0x" + id.ToString("x8");
			return Bitmap.FromFile(name, res?.GetDrawableFile(id), opts);
		}

		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			if (stream == null)
			{
				return null;
			}
			string name = stream is Android.Content.Res.AssetManager.AssetStream a ? a.AssetPath : "stream";
			return Bitmap.FromStream(name, stream, opts);
		}
	}
}
