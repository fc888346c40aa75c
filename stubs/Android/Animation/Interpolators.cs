// Stand-in for Android.Views.Animations interpolators and Transformation.
using System;

namespace Android.Views.Animations
{
	public partial interface IInterpolator
	{
		float GetInterpolation(float input);
	}

	public partial class LinearInterpolator : Java.Lang.Object, IInterpolator
	{
		public LinearInterpolator()
		{
		}

		public float GetInterpolation(float input) => input;
	}

	/// <summary>Android's default interpolator (slow start and end).</summary>
	internal sealed class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
	{
		internal static readonly AccelerateDecelerateInterpolator Instance = new AccelerateDecelerateInterpolator();

		public float GetInterpolation(float input)
		{
			if (input <= 0f)
			{
				return 0f;
			}
			if (input >= 1f)
			{
				return 1f;
			}
			return (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
		}
	}

	public enum RepeatMode
	{
		Restart = 1,
		Reverse = 2
	}

	public partial class Transformation : Java.Lang.Object
	{
		public Transformation()
		{
		}

		public Android.Graphics.Matrix Matrix { get; } = new Android.Graphics.Matrix();

		public float Alpha { get; set; } = 1f;

		public void Clear()
		{
			Matrix.Reset();
			Alpha = 1f;
		}
	}
}
