// Stand-in for Android.Graphics.Paint: keeps the drawing settings; text is measured approximately (0.55 em a character).
using System;

namespace Android.Graphics
{
	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1
	}

	public partial class Paint : Java.Lang.Object
	{
		public enum Style
		{
			Fill = 0,
			Stroke = 1
		}

		public enum Align
		{
			Left = 0,
			Center = 1
		}

		private Color color = Color.Black;

		public Paint()
		{
		}

		public Paint(PaintFlags flags)
		{
			Flags = flags;
		}

		public PaintFlags Flags { get; set; }

		public Color Color
		{
			get => color;
			set => color = value;
		}

		public float TextSize { get; set; } = 12f;

		public Align TextAlign { get; set; } = Align.Left;

		public bool AntiAlias
		{
			get => (Flags & PaintFlags.AntiAlias) != 0;
			set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias;
		}

		public float StrokeWidth { get; set; }

		public int[] DrawableState { get; set; }

		public Typeface Typeface { get; set; }

		internal Style CurrentStyle { get; private set; } = Style.Fill;

		public void SetStyle(Style style)
		{
			CurrentStyle = style;
		}

		public Typeface SetTypeface(Typeface typeface)
		{
			Typeface = typeface;
			return typeface;
		}

		public Shader SetShader(Shader shader)
		{
			return shader;
		}

		public float MeasureText(string text)
		{
			return text == null ? 0f : 0.55f * TextSize * text.Length;
		}

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			int n = Math.Max(0, end - start);
			bounds.Set(0, (int)Math.Round(-0.75f * TextSize), (int)Math.Ceiling(0.55f * TextSize * n), (int)Math.Round(0.2f * TextSize));
		}
	}
}
