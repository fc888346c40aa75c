// Stand-in for Android.Widget.TextView (Mono.Android): text with size, colour, gravity; measured from its text, drawn through the Canvas.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class TextView : View
	{
		public enum BufferType
		{
			Normal = 0,
		}

		string text = "";
		Java.Lang.ICharSequence textFormatted;
		float textSize;
		Color textColor = Color.White;
		Typeface typeface;
		GravityFlags gravity = GravityFlags.Top | GravityFlags.Left;
		TextAlignment textAlignment = TextAlignment.Gravity;
		int fixedWidth = -1, fixedHeight = -1;
		bool includeFontPadding = true;
		TextPaint paint;
		internal List<string> lines = new List<string> { "" };
		internal int layoutWidth;
		bool laidOut;
		Layout layout;

		public TextView(Context context) : base(context)
		{
			textSize = 14f * StandIn.Screen.Density;
			paint = new TextPaint();
			paint.TextSize = textSize;
			paint.Color = textColor;
		}

		internal TextView(Context context, Android.Util.IAttributeSet attrs) : this(context)
		{
		}

		public virtual string Text
		{
			get => text;
			set
			{
				text = value ?? "";
				textFormatted = null;
				TextChangedInternal();
			}
		}

		public Java.Lang.ICharSequence TextFormatted
		{
			get => textFormatted ?? new Java.Lang.JavaString(text);
			set
			{
				textFormatted = value;
				text = value?.ToString() ?? "";
				TextChangedInternal();
			}
		}

		public void SetText(string text, BufferType type)
		{
			Text = text;
		}

		void TextChangedInternal()
		{
			laidOut = false;
			layout = null;
			RequestLayout();
			Invalidate();
		}

		public virtual void SetTextColor(Color color)
		{
			textColor = color;
			paint.Color = color;
			Invalidate();
		}

		public int CurrentTextColor => textColor.ToArgb();

		public virtual void SetTextSize(ComplexUnitType unit, float size)
		{
			float px = size;
			switch (unit)
			{
				case ComplexUnitType.Dip:
				case ComplexUnitType.Sp:
					px = size * StandIn.Screen.Density;
					break;
				case ComplexUnitType.Pt:
					px = size * StandIn.Screen.Density * 160f / 72f;
					break;
				case ComplexUnitType.In:
					px = size * StandIn.Screen.Density * 160f;
					break;
				case ComplexUnitType.Mm:
					px = size * StandIn.Screen.Density * 160f / 25.4f;
					break;
			}
			TextSize = px;
		}

		public virtual float TextSize
		{
			get => textSize;
			set
			{
				textSize = value;
				paint.TextSize = value;
				TextChangedInternal();
			}
		}

		public virtual Typeface Typeface
		{
			get => typeface;
			set
			{
				typeface = value;
				paint.SetTypeface(value);
				Invalidate();
			}
		}

		public virtual GravityFlags Gravity
		{
			get => gravity;
			set
			{
				gravity = value;
				Invalidate();
			}
		}

		public virtual TextAlignment TextAlignment
		{
			get => textAlignment;
			set
			{
				textAlignment = value;
				Invalidate();
			}
		}

		public virtual void SetWidth(int pixels)
		{
			fixedWidth = pixels;
			RequestLayout();
		}

		public virtual void SetHeight(int pixels)
		{
			fixedHeight = pixels;
			RequestLayout();
		}

		public virtual void SetIncludeFontPadding(bool includepad)
		{
			includeFontPadding = includepad;
			RequestLayout();
		}

		public TextPaint Paint => paint;

		public int[] GetDrawableState()
		{
			var state = new List<int>();
			if (Enabled)
				state.Add(16842910);
			return state.ToArray();
		}

		internal int Ascent => (int)Math.Ceiling(textSize * 0.93f);

		internal int FontPadTop => includeFontPadding ? (int)Math.Ceiling(textSize * 0.13f) : 0;

		internal int FontPadBottom => includeFontPadding ? (int)Math.Ceiling(textSize * 0.03f) : 0;

		public int LineHeight => (int)Math.Round(textSize * 1.17f);

		public int LineCount => laidOut ? lines.Count : 0;

		internal int TextHeight => lines.Count * LineHeight + FontPadTop + FontPadBottom;

		internal float MeasureString(string s)
		{
			return TextMetrics.Width(s, textSize);
		}

		public Layout Layout
		{
			get
			{
				if (!laidOut)
					return null;
				return layout ??= new Layout(string.Join("\n", lines), paint);
			}
		}

		int VerticalOffset
		{
			get
			{
				int inner = Height - PaddingTop - PaddingBottom;
				var v = gravity & GravityFlags.VerticalGravityMask;
				if (v == GravityFlags.Bottom)
					return Math.Max(0, inner - TextHeight);
				if (v == GravityFlags.CenterVertical)
					return Math.Max(0, (inner - TextHeight) / 2);
				return 0;
			}
		}

		public int Baseline => PaddingTop + VerticalOffset + FontPadTop + Ascent;

		internal int LineBaseline(int line)
		{
			return FontPadTop + Ascent + line * LineHeight;
		}

		internal float LineLeft(int line)
		{
			float w = MeasureString(lines[line]);
			int inner = Math.Max(layoutWidth, Width - PaddingLeft - PaddingRight);
			if (TextAlignment == TextAlignment.Center)
				return (inner - w) / 2;
			if (TextAlignment == TextAlignment.TextEnd || TextAlignment == TextAlignment.ViewEnd)
				return inner - w;
			var h = gravity & GravityFlags.HorizontalGravityMask;
			if (h == GravityFlags.CenterHorizontal)
				return (inner - w) / 2;
			if (h == GravityFlags.Right)
				return inner - w;
			return 0;
		}

		public int GetLineBounds(int line, Rect bounds)
		{
			int top = PaddingTop + VerticalOffset + (line == 0 ? 0 : FontPadTop + line * LineHeight);
			int bottom = PaddingTop + VerticalOffset + FontPadTop + (line + 1) * LineHeight + (line == lines.Count - 1 ? FontPadBottom : 0);
			if (bounds != null)
			{
				bounds.Left = PaddingLeft;
				bounds.Top = top;
				bounds.Right = PaddingLeft + layoutWidth;
				bounds.Bottom = bottom;
			}
			return PaddingTop + VerticalOffset + LineBaseline(line);
		}

		internal void MakeLines(int avail)
		{
			lines = new List<string>();
			foreach (var para in text.Replace("\r\n", "\n").Split('\n'))
			{
				if (avail <= 0 || MeasureString(para) <= avail)
				{
					lines.Add(para);
					continue;
				}
				string cur = "";
				foreach (var word in para.Split(' '))
				{
					string next = cur.Length == 0 ? word : cur + " " + word;
					if (cur.Length > 0 && MeasureString(next) > avail)
					{
						lines.Add(cur);
						cur = word;
					}
					else
						cur = next;
					while (cur.Length > 1 && MeasureString(cur) > avail)
					{
						int n = Math.Max(1, (int)(avail / Math.Max(1f, MeasureString("m"))));
						n = Math.Min(n, cur.Length - 1);
						lines.Add(cur.Substring(0, n));
						cur = cur.Substring(n);
					}
				}
				lines.Add(cur);
			}
			if (lines.Count == 0)
				lines.Add("");
			laidOut = true;
			layout = null;
		}

		float MaxLineWidth(IEnumerable<string> ls)
		{
			float m = 0;
			foreach (var l in ls)
				m = Math.Max(m, MeasureString(l));
			return m;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var wm = MeasureSpec.GetMode(widthMeasureSpec);
			int ws = MeasureSpec.GetSize(widthMeasureSpec);
			var hm = MeasureSpec.GetMode(heightMeasureSpec);
			int hs = MeasureSpec.GetSize(heightMeasureSpec);
			int padH = PaddingLeft + PaddingRight;
			int padV = PaddingTop + PaddingBottom;
			int desired = (int)Math.Ceiling(MaxLineWidth(text.Replace("\r\n", "\n").Split('\n'))) + padH;
			int width;
			if (wm == MeasureSpecMode.Exactly)
				width = ws;
			else
			{
				int w = fixedWidth >= 0 ? fixedWidth : Math.Max(desired, SuggestedMinimumWidth);
				width = wm == MeasureSpecMode.AtMost ? Math.Min(w, ws) : w;
			}
			int avail = Math.Max(0, width - padH);
			MakeLines(avail);
			if (wm == MeasureSpecMode.Exactly || fixedWidth >= 0)
				layoutWidth = avail;
			else
				layoutWidth = Math.Min(avail, (int)Math.Ceiling(MaxLineWidth(lines)));
			int height;
			if (hm == MeasureSpecMode.Exactly)
				height = hs;
			else
			{
				int h = fixedHeight >= 0 ? fixedHeight : Math.Max(TextHeight + padV, SuggestedMinimumHeight);
				height = hm == MeasureSpecMode.AtMost ? Math.Min(h, hs) : h;
			}
			SetMeasuredDimension(width, height);
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (!laidOut)
				MakeLines(Math.Max(0, Width - PaddingLeft - PaddingRight));
			paint.Color = textColor;
			canvas.Save();
			canvas.Translate(PaddingLeft, PaddingTop + VerticalOffset);
			for (int i = 0; i < lines.Count; i++)
				if (lines[i].Length > 0)
					canvas.DrawText(lines[i], LineLeft(i), LineBaseline(i), paint);
			canvas.Restore();
		}
	}

	internal static class TextMetrics
	{
		internal static float Width(string s, float size)
		{
			return string.IsNullOrEmpty(s) ? 0 : s.Length * size * 0.55f;
		}
	}
}
