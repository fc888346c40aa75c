/*
 * Declares domino gesture, comparison and style enumerations; DominoType none is -1, so white is
 * the zero default.
 */
using System;

namespace fenmevan
{
	public enum DominoAction
	{
		None,
		Drop,
		Tap,
		DTap,
		Swip, 
		LongTap,
	}

	public enum DominoComparisonType 
	{
		None, 
		Suit,
		Range,
		Pos
	}

	public enum DominoType
	{
		none=-1,
		white,
		black,
		red,
		small,
	}
}
