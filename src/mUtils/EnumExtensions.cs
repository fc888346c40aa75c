using System;

namespace mUtils
{
	public static class EnumExtensions
	{
		// True when every bit of `flag` is set in `value`.
		public static bool HasBitFlag<T>(this T value, T flag) where T : struct, Enum
		{
			return value.HasFlag(flag);
		}
	}
}
