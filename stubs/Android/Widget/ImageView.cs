// Stand-in for Android.Widget.ImageView (Mono.Android): shows one bitmap, measured from it and drawn through the Canvas.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public partial class ImageView : View
	{
		Bitmap bitmap;

		public ImageView(Context context) : base(context)
		{
		}

		internal ImageView(Context context, Android.Util.IAttributeSet attrs) : this(context)
		{
		}

		public virtual void SetImageBitmap(Bitmap bm)
		{
			bitmap = bm;
			RequestLayout();
			Invalidate();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = (bitmap?.Width ?? 0) + PaddingLeft + PaddingRight;
			int h = (bitmap?.Height ?? 0) + PaddingTop + PaddingBottom;
			w = Math.Max(w, SuggestedMinimumWidth);
			h = Math.Max(h, SuggestedMinimumHeight);
			SetMeasuredDimension(WidgetUtil.Resolve(w, widthMeasureSpec), WidgetUtil.Resolve(h, heightMeasureSpec));
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (bitmap == null)
				return;
			var dst = new Rect(PaddingLeft, PaddingTop, Math.Max(PaddingLeft, Width - PaddingRight), Math.Max(PaddingTop, Height - PaddingBottom));
			canvas.DrawBitmap(bitmap, null, dst, null);
		}
	}
}
