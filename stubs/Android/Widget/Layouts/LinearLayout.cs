// Stand-in for Android.Widget.LinearLayout (Mono.Android): children stacked in one row or column, with margins, weights and gravity.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	public partial class LinearLayout : ViewGroup
	{
		Orientation orientation = Orientation.Horizontal;
		internal int gravity = (int)(GravityFlags.Top | GravityFlags.Left);
		int totalLength;

		public LinearLayout(Context context) : base(context)
		{
		}

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public virtual Orientation Orientation
		{
			get => orientation;
			set
			{
				if (orientation == value)
					return;
				orientation = value;
				RequestLayout();
			}
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return orientation == Orientation.Vertical
				? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				: new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		}

		internal override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p == null ? GenerateDefaultLayoutParams() : new LayoutParams(p);
		}

		int Major(View c, bool v) => v ? c.MeasuredHeight : c.MeasuredWidth;

		int Minor(View c, bool v) => v ? c.MeasuredWidth : c.MeasuredHeight;

		int MajorMargins(View c, bool v) => v ? MarginTop(c) + MarginBottom(c) : MarginLeft(c) + MarginRight(c);

		int MinorMargins(View c, bool v) => v ? MarginLeft(c) + MarginRight(c) : MarginTop(c) + MarginBottom(c);

		void MeasureAxes(View c, bool v, int majorSpec, int minorSpec)
		{
			if (v)
				c.Measure(minorSpec, majorSpec);
			else
				c.Measure(majorSpec, minorSpec);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var v = orientation == Orientation.Vertical;
			int majorSpec = v ? heightMeasureSpec : widthMeasureSpec;
			int minorSpec = v ? widthMeasureSpec : heightMeasureSpec;
			var majorMode = MeasureSpec.GetMode(majorSpec);
			var minorMode = MeasureSpec.GetMode(minorSpec);
			int majorPad = v ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
			int minorPad = v ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
			int total = 0, maxMinor = 0;
			float totalWeight = 0;
			bool skipped = false, matchMinor = false;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = c.layoutParams ?? GenerateDefaultLayoutParams();
				int lpMajor = v ? lp.Height : lp.Width;
				int lpMinor = v ? lp.Width : lp.Height;
				var weight = (lp as LayoutParams)?.Weight ?? 0f;
				totalWeight += weight;
				if (majorMode == MeasureSpecMode.Exactly && lpMajor == 0 && weight > 0)
				{
					total += MajorMargins(c, v);
					skipped = true;
				}
				else
				{
					var used = totalWeight == 0 ? total : 0;
					var dim = lpMajor == 0 && weight > 0 ? ViewGroup.LayoutParams.WrapContent : lpMajor;
					var ms = GetChildMeasureSpec(majorSpec, majorPad + MajorMargins(c, v) + used, dim);
					var ns = GetChildMeasureSpec(minorSpec, minorPad + MinorMargins(c, v), lpMinor);
					MeasureAxes(c, v, ms, ns);
					total += Major(c, v) + MajorMargins(c, v);
				}
				if (minorMode != MeasureSpecMode.Exactly && lpMinor == ViewGroup.LayoutParams.MatchParent)
					matchMinor = true;
				maxMinor = Math.Max(maxMinor, Minor(c, v) + MinorMargins(c, v));
			}
			total += majorPad;
			total = Math.Max(total, v ? SuggestedMinimumHeight : SuggestedMinimumWidth);
			var majorSize = ResolveSize(total, majorSpec);
			var delta = majorSize - total;
			if (skipped || (totalWeight > 0 && delta != 0))
			{
				var weightSum = totalWeight;
				total = 0;
				maxMinor = 0;
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					var lp = c.layoutParams ?? GenerateDefaultLayoutParams();
					int lpMajor = v ? lp.Height : lp.Width;
					int lpMinor = v ? lp.Width : lp.Height;
					var weight = (lp as LayoutParams)?.Weight ?? 0f;
					if (weight > 0)
					{
						var share = (int)(weight * delta / weightSum);
						weightSum -= weight;
						delta -= share;
						var size = lpMajor == 0 && majorMode == MeasureSpecMode.Exactly ? share : Major(c, v) + share;
						var ms = MeasureSpec.MakeMeasureSpec(Math.Max(0, size), MeasureSpecMode.Exactly);
						var ns = GetChildMeasureSpec(minorSpec, minorPad + MinorMargins(c, v), lpMinor);
						MeasureAxes(c, v, ms, ns);
					}
					total += Major(c, v) + MajorMargins(c, v);
					maxMinor = Math.Max(maxMinor, Minor(c, v) + MinorMargins(c, v));
				}
				total += majorPad;
			}
			totalLength = total;
			maxMinor = Math.Max(maxMinor + minorPad, v ? SuggestedMinimumWidth : SuggestedMinimumHeight);
			var minorSize = ResolveSize(maxMinor, minorSpec);
			if (v)
				SetMeasuredDimension(minorSize, majorSize);
			else
				SetMeasuredDimension(majorSize, minorSize);
			if (matchMinor)
			{
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					var lp = c.layoutParams;
					if (lp == null || (v ? lp.Width : lp.Height) != ViewGroup.LayoutParams.MatchParent)
						continue;
					var ns = MeasureSpec.MakeMeasureSpec(Math.Max(0, minorSize - minorPad - MinorMargins(c, v)), MeasureSpecMode.Exactly);
					var ms = MeasureSpec.MakeMeasureSpec(Major(c, v), MeasureSpecMode.Exactly);
					MeasureAxes(c, v, ms, ns);
				}
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			var v = orientation == Orientation.Vertical;
			int width = r - l, height = b - t;
			if (v)
			{
				var childTop = PaddingTop;
				switch (gravity & 0x70)
				{
					case 0x10:
						childTop += (height - totalLength) / 2;
						break;
					case 0x50:
						childTop += height - totalLength;
						break;
				}
				int space = width - PaddingLeft - PaddingRight;
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					int w = c.MeasuredWidth, h = c.MeasuredHeight;
					var g = (c.layoutParams as LayoutParams)?.gravity ?? -1;
					if (g < 0)
						g = gravity;
					int childLeft;
					switch (g & 7)
					{
						case 1:
							childLeft = PaddingLeft + (space - w) / 2 + MarginLeft(c) - MarginRight(c);
							break;
						case 5:
							childLeft = width - PaddingRight - w - MarginRight(c);
							break;
						default:
							childLeft = PaddingLeft + MarginLeft(c);
							break;
					}
					childTop += MarginTop(c);
					c.Layout(childLeft, childTop, childLeft + w, childTop + h);
					childTop += h + MarginBottom(c);
				}
			}
			else
			{
				var childLeft = PaddingLeft;
				switch (gravity & 7)
				{
					case 1:
						childLeft += (width - totalLength) / 2;
						break;
					case 5:
						childLeft += width - totalLength;
						break;
				}
				int space = height - PaddingTop - PaddingBottom;
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					int w = c.MeasuredWidth, h = c.MeasuredHeight;
					var g = (c.layoutParams as LayoutParams)?.gravity ?? -1;
					if (g < 0)
						g = gravity;
					int childTop;
					switch (g & 0x70)
					{
						case 0x10:
							childTop = PaddingTop + (space - h) / 2 + MarginTop(c) - MarginBottom(c);
							break;
						case 0x50:
							childTop = height - PaddingBottom - h - MarginBottom(c);
							break;
						default:
							childTop = PaddingTop + MarginTop(c);
							break;
					}
					childLeft += MarginLeft(c);
					c.Layout(childLeft, childTop, childLeft + w, childTop + h);
					childLeft += w + MarginRight(c);
				}
			}
		}

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			float weight;
			internal int gravity = -1;

			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				if (source is LayoutParams p)
				{
					weight = p.weight;
					gravity = p.gravity;
				}
			}

			public float Weight
			{
				get => weight;
				set
				{
					weight = value;
					ViewTree.Touched();
				}
			}
		}
	}
}
