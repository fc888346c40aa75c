// Stand-in for Android.Util.ComplexUnitType (text size units).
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

	public partial interface IAttributeSet
	{
	}
}
