// Stand-in for Android.Graphics.Canvas: draws no pixels; it records the texts and bitmaps drawn, for the screen dump.
using System.Collections.Generic;

namespace Android.Graphics
{
	public partial class Canvas : Java.Lang.Object
	{
		private int saveCount;

		public Canvas(Bitmap bitmap)
		{
			Target = bitmap;
			if (bitmap != null)
			{
				Width = bitmap.Width;
				Height = bitmap.Height;
			}
		}

		/// <summary>A canvas of the given size for drawing a view (used by the host's dump).</summary>
		internal Canvas(int width, int height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>Texts drawn, in order.</summary>
		internal readonly List<string> Texts = new List<string>();

		/// <summary>Names (asset path or resource name) of the bitmaps drawn, in order.</summary>
		internal readonly List<string> Bitmaps = new List<string>();

		/// <summary>Everything drawn, in order: "text:..." or "bitmap:...".</summary>
		internal readonly List<string> Drawn = new List<string>();

		internal Bitmap Target { get; }

		public int Width { get; internal set; }

		public int Height { get; internal set; }

		internal void RecordText(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				Texts.Add(text);
				Drawn.Add("text:" + text);
				NameTarget("text:" + text);
			}
		}

		internal void RecordBitmap(string name)
		{
			name = string.IsNullOrEmpty(name) ? "?" : name;
			Bitmaps.Add(name);
			Drawn.Add("bitmap:" + name);
			NameTarget(name);
		}

		/// <summary>A bitmap made by drawing into it takes the name of the first thing drawn.</summary>
		private void NameTarget(string name)
		{
			if (Target != null && Target.Name == Bitmap.BlankName)
			{
				Target.Name = name;
			}
		}

		public int Save()
		{
			return ++saveCount;
		}

		public void Restore()
		{
			if (saveCount > 0)
			{
				saveCount--;
			}
		}

		public void Translate(float dx, float dy)
		{
		}

		public void Rotate(float degrees)
		{
		}

		public bool ClipPath(Path path)
		{
			return true;
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			RecordText(text);
		}

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			RecordBitmap(bitmap?.Name);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
		{
			RecordBitmap(bitmap?.Name);
		}

		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
		{
		}

		public void DrawRect(float left, float top, float right, float bottom, Paint paint)
		{
		}

		public void DrawColor(Color color)
		{
		}

		public void DrawPath(Path path, Paint paint)
		{
		}
	}

	public partial class Path : Java.Lang.Object
	{
		public enum Direction
		{
			Cw = 0
		}

		public Path()
		{
		}

		public void MoveTo(float x, float y)
		{
		}

		public void LineTo(float x, float y)
		{
		}

		public void Close()
		{
		}

		public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
		{
		}
	}
}
