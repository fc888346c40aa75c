// Stand-in for Android.Views.View (Mono.Android): a view in the stand-in's view tree, with bounds, measure/layout, touch and drag.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public partial class View : Java.Lang.Object
	{
		public const int DragFlagOpaque = 512;

		Context context;
		int id = -1;
		ViewStates visibility = ViewStates.Visible;
		bool enabled = true;
		internal ViewGroup.LayoutParams layoutParams;
		internal IViewParent parent;
		internal int left, top, right, bottom;
		internal int measuredWidth, measuredHeight;
		internal bool measuredDimensionSet;
		internal int minWidth, minHeight;
		internal int paddingLeft, paddingTop, paddingRight, paddingBottom;
		internal bool attached;
		internal bool everLaidOut;
		internal Color? backgroundColor;
		Drawable background;
		StatusBarVisibility systemUiVisibility;
		Android.Views.Animations.Animation animation;
		float translationZ;

		public View(Context context)
		{
			this.context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
		}

		public View(IntPtr javaReference, JniHandleOwnership transfer)
		{
		}

		public Context Context => context;

		public Resources Resources => context?.Resources;

		public virtual int Id
		{
			get => id;
			set => id = value;
		}

		public virtual Java.Lang.Object Tag { get; set; }

		public IViewParent Parent => parent;

		public virtual ViewGroup.LayoutParams LayoutParameters
		{
			get => layoutParams;
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value), "Layout parameters cannot be null");
				layoutParams = value;
				RequestLayout();
			}
		}

		public virtual ViewStates Visibility
		{
			get => visibility;
			set
			{
				if (visibility == value)
					return;
				var wasGone = visibility == ViewStates.Gone || value == ViewStates.Gone;
				visibility = value;
				if (wasGone)
					RequestLayout();
				Invalidate();
			}
		}

		public virtual float Alpha { get; set; } = 1f;

		public virtual bool Enabled
		{
			get => enabled;
			set => enabled = value;
		}

		public virtual float Rotation { get; set; }

		public virtual float TranslationX { get; set; }

		public virtual float TranslationY { get; set; }

		internal float X
		{
			get => left + TranslationX;
			set => TranslationX = value - left;
		}

		internal float Y
		{
			get => top + TranslationY;
			set => TranslationY = value - top;
		}

		public virtual void SetX(float x)
		{
			X = x;
		}

		public virtual void SetY(float y)
		{
			Y = y;
		}

		public float Z => translationZ;

		public virtual void SetZ(float z)
		{
			if (Z == z)
				return;
			translationZ = z;
			ViewTree.Touched();
		}

		public int Left
		{
			get => left;
			set => SetFrame(value, top, right, bottom);
		}

		public int Top
		{
			get => top;
			set => SetFrame(left, value, right, bottom);
		}

		public int Right
		{
			get => right;
			set => SetFrame(left, top, value, bottom);
		}

		public int Bottom
		{
			get => bottom;
			set => SetFrame(left, top, right, value);
		}

		public int Width => right - left;

		public int Height => bottom - top;

		public int MeasuredWidth => measuredWidth;

		public int MeasuredHeight => measuredHeight;

		public virtual void SetMinimumWidth(int minWidth)
		{
			this.minWidth = minWidth;
			RequestLayout();
		}

		public virtual void SetMinimumHeight(int minHeight)
		{
			this.minHeight = minHeight;
			RequestLayout();
		}

		protected int SuggestedMinimumWidth => minWidth;

		protected int SuggestedMinimumHeight => minHeight;

		public int PaddingLeft => paddingLeft;

		public int PaddingTop => paddingTop;

		public int PaddingRight => paddingRight;

		public int PaddingBottom => paddingBottom;

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			paddingLeft = left;
			paddingTop = top;
			paddingRight = right;
			paddingBottom = bottom;
			RequestLayout();
		}

		public Drawable Background
		{
			get => background;
			set
			{
				background = value;
				backgroundColor = null;
				Invalidate();
			}
		}

		public virtual void SetBackgroundColor(Color color)
		{
			background = null;
			backgroundColor = color;
			Invalidate();
		}

		internal int backgroundResource;

		public virtual void SetBackgroundResource(int resid)
		{
			backgroundResource = resid;
			Background = null;
		}

		public bool VerticalScrollBarEnabled { get; set; } = true;

		public StatusBarVisibility SystemUiVisibility
		{
			get => systemUiVisibility;
			set
			{
				var old = systemUiVisibility;
				systemUiVisibility = value;
				if ((((int)old ^ (int)value) & 7) != 0)
					ViewTree.PostDelayed(() => SystemUiVisibilityChange?.Invoke(this, new SystemUiVisibilityChangeEventArgs(value)), 0);
			}
		}

		public event EventHandler<SystemUiVisibilityChangeEventArgs> SystemUiVisibilityChange;

		public Android.Views.Animations.Animation Animation
		{
			get => animation;
			set
			{
				animation = value;
				value?.AttachTo(this);
			}
		}

		public void StartAnimation(Android.Views.Animations.Animation animation)
		{
			this.animation = animation;
			animation.StartOn(this);
		}

		public ViewPropertyAnimator Animate()
		{
			return propertyAnimator ??= new ViewPropertyAnimator(this);
		}

		ViewPropertyAnimator propertyAnimator;

		public virtual void Invalidate()
		{
		}

		public virtual void RequestLayout()
		{
			layoutRequested = true;
			ViewTree.Touched();
			if (parent is View p && !p.layoutRequested)
				p.RequestLayout();
		}

		internal bool layoutRequested = true;

		public View FindViewById(int id)
		{
			if (id == -1)
				return null;
			return FindViewTraversal(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			var v = FindViewById(id);
			if (v == null)
				return null;
			if (v is T t)
				return t;
			throw new InvalidCastException("Unable to convert instance of type '" + v.GetType().FullName + "' to type '" + typeof(T).FullName + "'.");
		}

		internal virtual View FindViewTraversal(int id)
		{
			return this.id == id ? this : null;
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		public virtual void Draw(Canvas canvas)
		{
			if (background != null)
			{
				background.SetBounds(0, 0, Width, Height);
				background.Draw(canvas);
			}
			else if (backgroundColor.HasValue)
			{
				canvas.DrawColor(backgroundColor.Value);
			}
			OnDraw(canvas);
			foreach (var c in DrawChildren)
			{
				if (c.visibility != ViewStates.Visible)
					continue;
				canvas.Save();
				canvas.Translate(c.left + c.TranslationX - ScrollOffsetX, c.top + c.TranslationY - ScrollOffsetY);
				c.Draw(canvas);
				canvas.Restore();
			}
		}

		internal virtual IEnumerable<View> DrawChildren => Array.Empty<View>();

		internal int ScrollOffsetX, ScrollOffsetY;

		internal float ScreenLeft
		{
			get
			{
				float x = left + TranslationX;
				for (var p = parent as View; p != null; p = p.parent as View)
					x += p.left + p.TranslationX - p.ScrollOffsetX;
				return x;
			}
		}

		internal float ScreenTop
		{
			get
			{
				float y = top + TranslationY;
				for (var p = parent as View; p != null; p = p.parent as View)
					y += p.top + p.TranslationY - p.ScrollOffsetY;
				return y;
			}
		}

		internal void DispatchAttachedToWindow()
		{
			if (attached)
				return;
			attached = true;
			ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
			foreach (var c in ChildList)
				c.DispatchAttachedToWindow();
		}

		internal void DispatchDetachedFromWindow()
		{
			if (!attached)
				return;
			foreach (var c in ChildList)
				c.DispatchDetachedFromWindow();
			attached = false;
			pressed = false;
		}

		internal virtual IReadOnlyList<View> ChildList => Array.Empty<View>();

		public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
	}
}
