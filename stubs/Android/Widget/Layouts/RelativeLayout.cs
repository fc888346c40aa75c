// Stand-in for Android.Widget.RelativeLayout (Mono.Android): children placed by rules (parent edges, centre, sibling anchors) and margins.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum LayoutRules
	{
		LeftOf = 0,
		RightOf = 1,
		Above = 2,
		Below = 3,
		AlignLeft = 5,
		AlignTop = 6,
		AlignRight = 7,
		AlignBottom = 8,
		AlignParentLeft = 9,
		AlignParentTop = 10,
		AlignParentRight = 11,
		AlignParentBottom = 12,
		CenterInParent = 13,
		CenterHorizontal = 14,
		CenterVertical = 15
	}

	public partial class RelativeLayout : ViewGroup
	{
		const int NotSet = int.MinValue;
		const int True = -1;
		GravityFlags gravity = GravityFlags.Top | GravityFlags.Left;

		public RelativeLayout(Context context) : base(context)
		{
		}

		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void SetGravity(GravityFlags gravity)
		{
			if ((gravity & GravityFlags.HorizontalGravityMask) == 0)
				gravity |= GravityFlags.Left;
			if ((gravity & GravityFlags.VerticalGravityMask) == 0)
				gravity |= GravityFlags.Top;
			if (this.gravity == gravity)
				return;
			this.gravity = gravity;
			RequestLayout();
		}

		internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
		}

		internal override bool CheckLayoutParams(ViewGroup.LayoutParams p)
		{
			return p is LayoutParams;
		}

		internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
		{
			return p == null ? GenerateDefaultLayoutParams() : new LayoutParams(p);
		}

		LayoutParams Params(View c)
		{
			if (!(c.layoutParams is LayoutParams lp))
			{
				lp = (LayoutParams)GenerateLayoutParams(c.layoutParams);
				c.layoutParams = lp;
			}
			return lp;
		}

		View Anchor(int id)
		{
			if (id == 0 || id == True)
				return null;
			foreach (var c in children)
				if (c.Id == id)
					return c.Visibility == ViewStates.Gone ? null : c;
			return null;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var wMode = MeasureSpec.GetMode(widthMeasureSpec);
			var hMode = MeasureSpec.GetMode(heightMeasureSpec);
			int myWidth = wMode == MeasureSpecMode.Unspecified ? -1 : MeasureSpec.GetSize(widthMeasureSpec);
			int myHeight = hMode == MeasureSpecMode.Unspecified ? -1 : MeasureSpec.GetSize(heightMeasureSpec);
			bool wrapW = wMode != MeasureSpecMode.Exactly, wrapH = hMode != MeasureSpecMode.Exactly;
			int width = 0, height = 0;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = Params(c);
				HorizontalRules(lp, myWidth);
				VerticalRules(lp, myHeight);
				var ws = ChildSpec(lp.mLeft, lp.mRight, lp.Width, lp.LeftMargin, lp.RightMargin, PaddingLeft, PaddingRight, myWidth);
				var hs = ChildSpec(lp.mTop, lp.mBottom, lp.Height, lp.TopMargin, lp.BottomMargin, PaddingTop, PaddingBottom, myHeight);
				c.Measure(ws, hs);
				PositionHorizontal(c, lp, myWidth, wrapW);
				PositionVertical(c, lp, myHeight, wrapH);
				if (wrapW)
					width = Math.Max(width, lp.mRight + lp.RightMargin);
				if (wrapH)
					height = Math.Max(height, lp.mBottom + lp.BottomMargin);
			}
			if (wrapW)
			{
				width = Math.Max(width + PaddingRight, SuggestedMinimumWidth);
				width = ResolveSize(width, widthMeasureSpec);
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					var lp = (LayoutParams)c.layoutParams;
					if (lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterHorizontal))
					{
						lp.mLeft = (width - c.MeasuredWidth) / 2;
						lp.mRight = lp.mLeft + c.MeasuredWidth;
					}
					else if (lp.Has(LayoutRules.AlignParentRight))
					{
						var w = lp.mRight - lp.mLeft;
						lp.mRight = width - PaddingRight - lp.RightMargin;
						lp.mLeft = lp.mRight - w;
					}
				}
			}
			else
			{
				width = myWidth;
			}
			if (wrapH)
			{
				height = Math.Max(height + PaddingBottom, SuggestedMinimumHeight);
				height = ResolveSize(height, heightMeasureSpec);
				foreach (var c in children)
				{
					if (c.Visibility == ViewStates.Gone)
						continue;
					var lp = (LayoutParams)c.layoutParams;
					if (lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterVertical))
					{
						lp.mTop = (height - c.MeasuredHeight) / 2;
						lp.mBottom = lp.mTop + c.MeasuredHeight;
					}
					else if (lp.Has(LayoutRules.AlignParentBottom))
					{
						var h = lp.mBottom - lp.mTop;
						lp.mBottom = height - PaddingBottom - lp.BottomMargin;
						lp.mTop = lp.mBottom - h;
					}
				}
			}
			else
			{
				height = myHeight;
			}
			if (gravity != (GravityFlags.Top | GravityFlags.Left))
				ApplyGravity(width, height);
			SetMeasuredDimension(width, height);
		}

		void ApplyGravity(int width, int height)
		{
			int minL = int.MaxValue, minT = int.MaxValue, maxR = int.MinValue, maxB = int.MinValue;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = (LayoutParams)c.layoutParams;
				minL = Math.Min(minL, lp.mLeft - lp.LeftMargin);
				minT = Math.Min(minT, lp.mTop - lp.TopMargin);
				maxR = Math.Max(maxR, lp.mRight + lp.RightMargin);
				maxB = Math.Max(maxB, lp.mBottom + lp.BottomMargin);
			}
			if (minL == int.MaxValue)
				return;
			int availW = width - PaddingLeft - PaddingRight, availH = height - PaddingTop - PaddingBottom;
			int dx = 0, dy = 0;
			var g = (int)gravity;
			if ((g & 7) == 1)
				dx = PaddingLeft + (availW - (maxR - minL)) / 2 - minL;
			else if ((g & 7) == 5)
				dx = width - PaddingRight - maxR;
			if ((g & 0x70) == 0x10)
				dy = PaddingTop + (availH - (maxB - minT)) / 2 - minT;
			else if ((g & 0x70) == 0x50)
				dy = height - PaddingBottom - maxB;
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = (LayoutParams)c.layoutParams;
				lp.mLeft += dx;
				lp.mRight += dx;
				lp.mTop += dy;
				lp.mBottom += dy;
			}
		}

		void HorizontalRules(LayoutParams lp, int myWidth)
		{
			lp.mLeft = NotSet;
			lp.mRight = NotSet;
			var a = Anchor(lp.rules[(int)LayoutRules.LeftOf]);
			if (a != null)
				lp.mRight = ((LayoutParams)a.layoutParams).mLeft - ((LayoutParams)a.layoutParams).LeftMargin - lp.RightMargin;
			a = Anchor(lp.rules[(int)LayoutRules.RightOf]);
			if (a != null)
				lp.mLeft = ((LayoutParams)a.layoutParams).mRight + ((LayoutParams)a.layoutParams).RightMargin + lp.LeftMargin;
			a = Anchor(lp.rules[(int)LayoutRules.AlignLeft]);
			if (a != null)
				lp.mLeft = ((LayoutParams)a.layoutParams).mLeft + lp.LeftMargin;
			a = Anchor(lp.rules[(int)LayoutRules.AlignRight]);
			if (a != null)
				lp.mRight = ((LayoutParams)a.layoutParams).mRight - lp.RightMargin;
			if (lp.Has(LayoutRules.AlignParentLeft))
				lp.mLeft = PaddingLeft + lp.LeftMargin;
			if (lp.Has(LayoutRules.AlignParentRight) && myWidth >= 0)
				lp.mRight = myWidth - PaddingRight - lp.RightMargin;
		}

		void VerticalRules(LayoutParams lp, int myHeight)
		{
			lp.mTop = NotSet;
			lp.mBottom = NotSet;
			var a = Anchor(lp.rules[(int)LayoutRules.Above]);
			if (a != null)
				lp.mBottom = ((LayoutParams)a.layoutParams).mTop - ((LayoutParams)a.layoutParams).TopMargin - lp.BottomMargin;
			a = Anchor(lp.rules[(int)LayoutRules.Below]);
			if (a != null)
				lp.mTop = ((LayoutParams)a.layoutParams).mBottom + ((LayoutParams)a.layoutParams).BottomMargin + lp.TopMargin;
			a = Anchor(lp.rules[(int)LayoutRules.AlignTop]);
			if (a != null)
				lp.mTop = ((LayoutParams)a.layoutParams).mTop + lp.TopMargin;
			a = Anchor(lp.rules[(int)LayoutRules.AlignBottom]);
			if (a != null)
				lp.mBottom = ((LayoutParams)a.layoutParams).mBottom - lp.BottomMargin;
			if (lp.Has(LayoutRules.AlignParentTop))
				lp.mTop = PaddingTop + lp.TopMargin;
			if (lp.Has(LayoutRules.AlignParentBottom) && myHeight >= 0)
				lp.mBottom = myHeight - PaddingBottom - lp.BottomMargin;
		}

		static int ChildSpec(int childStart, int childEnd, int childSize, int startMargin, int endMargin, int startPadding, int endPadding, int mySize)
		{
			if (mySize < 0)
			{
				if (childStart != NotSet && childEnd != NotSet)
					return MeasureSpec.MakeMeasureSpec(Math.Max(0, childEnd - childStart), MeasureSpecMode.Exactly);
				if (childSize >= 0)
					return MeasureSpec.MakeMeasureSpec(childSize, MeasureSpecMode.Exactly);
				return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			}
			var tempStart = childStart != NotSet ? childStart : startPadding + startMargin;
			var tempEnd = childEnd != NotSet ? childEnd : mySize - endPadding - endMargin;
			var maxAvailable = tempEnd - tempStart;
			if (childStart != NotSet && childEnd != NotSet)
				return MeasureSpec.MakeMeasureSpec(Math.Max(0, maxAvailable), MeasureSpecMode.Exactly);
			if (childSize >= 0)
				return MeasureSpec.MakeMeasureSpec(maxAvailable >= 0 ? Math.Min(maxAvailable, childSize) : childSize, MeasureSpecMode.Exactly);
			if (childSize == ViewGroup.LayoutParams.MatchParent)
				return MeasureSpec.MakeMeasureSpec(Math.Max(0, maxAvailable), MeasureSpecMode.Exactly);
			return maxAvailable >= 0
				? MeasureSpec.MakeMeasureSpec(maxAvailable, MeasureSpecMode.AtMost)
				: MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
		}

		void PositionHorizontal(View c, LayoutParams lp, int myWidth, bool wrap)
		{
			var w = c.MeasuredWidth;
			if (lp.mLeft == NotSet && lp.mRight != NotSet)
			{
				lp.mLeft = lp.mRight - w;
			}
			else if (lp.mLeft != NotSet && lp.mRight == NotSet)
			{
				lp.mRight = lp.mLeft + w;
			}
			else if (lp.mLeft == NotSet && lp.mRight == NotSet)
			{
				if ((lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterHorizontal)) && !wrap && myWidth >= 0)
				{
					lp.mLeft = (myWidth - w) / 2;
					lp.mRight = lp.mLeft + w;
				}
				else
				{
					lp.mLeft = PaddingLeft + lp.LeftMargin;
					lp.mRight = lp.mLeft + w;
				}
			}
		}

		void PositionVertical(View c, LayoutParams lp, int myHeight, bool wrap)
		{
			var h = c.MeasuredHeight;
			if (lp.mTop == NotSet && lp.mBottom != NotSet)
			{
				lp.mTop = lp.mBottom - h;
			}
			else if (lp.mTop != NotSet && lp.mBottom == NotSet)
			{
				lp.mBottom = lp.mTop + h;
			}
			else if (lp.mTop == NotSet && lp.mBottom == NotSet)
			{
				if ((lp.Has(LayoutRules.CenterInParent) || lp.Has(LayoutRules.CenterVertical)) && !wrap && myHeight >= 0)
				{
					lp.mTop = (myHeight - h) / 2;
					lp.mBottom = lp.mTop + h;
				}
				else
				{
					lp.mTop = PaddingTop + lp.TopMargin;
					lp.mBottom = lp.mTop + h;
				}
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var c in children)
			{
				if (c.Visibility == ViewStates.Gone)
					continue;
				var lp = (LayoutParams)c.layoutParams;
				c.Layout(lp.mLeft, lp.mTop, lp.mRight, lp.mBottom);
			}
		}

		public new partial class LayoutParams : ViewGroup.MarginLayoutParams
		{
			internal readonly int[] rules = new int[16];
			internal int mLeft, mTop, mRight, mBottom;

			public LayoutParams(int width, int height) : base(width, height)
			{
			}

			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				if (source is LayoutParams p)
					Array.Copy(p.rules, rules, rules.Length);
			}

			public void AddRule(LayoutRules verb)
			{
				SetRule(verb, True);
			}

			internal void AddRule(LayoutRules verb, int subject)
			{
				SetRule(verb, subject);
			}

			public void RemoveRule(LayoutRules verb)
			{
				SetRule(verb, 0);
			}

			void SetRule(LayoutRules verb, int value)
			{
				var i = (int)verb;
				if (i < 0 || i >= rules.Length || rules[i] == value)
					return;
				rules[i] = value;
				ViewTree.Touched();
			}

			internal bool Has(LayoutRules verb)
			{
				return rules[(int)verb] != 0;
			}
		}
	}
}
