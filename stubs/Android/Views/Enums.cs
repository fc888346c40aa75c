// Stand-in for the Android.Views enums (Mono.Android) that the app uses.
using System;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum GravityFlags
	{
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		HorizontalGravityMask = 7,
		VerticalGravityMask = 112
	}

	public enum DragAction
	{
		Started = 1,
		Location = 2,
		Drop = 3,
		Ended = 4,
		Entered = 5,
		Exited = 6
	}

	[Flags]
	public enum DragFlags
	{
		Opaque = 512
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
		Exactly = 1073741824,
		AtMost = -2147483648
	}

	[Flags]
	public enum SystemUiFlags
	{
		HideNavigation = 2,
		Fullscreen = 4,
		LayoutStable = 256,
		LayoutHideNavigation = 512,
		LayoutFullscreen = 1024,
		ImmersiveSticky = 4096
	}

	[Flags]
	public enum StatusBarVisibility
	{
	}

	public enum FocusSearchDirection
	{
		Down = 130
	}

	public enum TextAlignment
	{
		Gravity = 1,
		TextEnd = 3,
		Center = 4,
		ViewEnd = 6
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3
	}
}
