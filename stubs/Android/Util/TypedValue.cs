// Stand-in for Android.Util.ComplexUnitType and TypedValue (text size units).
namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5
	}

	public partial class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip:
					return value * metrics.Density;
				case ComplexUnitType.Sp:
					return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt:
					return value * metrics.Xdpi / 72f;
				case ComplexUnitType.In:
					return value * metrics.Xdpi;
				case ComplexUnitType.Mm:
					return value * metrics.Xdpi / 25.4f;
				default:
					return value;
			}
		}
	}

	public partial interface IAttributeSet
	{
	}
}
