/*
 * Declares the enumerations for card gestures, board states, end conditions and comparison kinds;
 * each member without an explicit value counts up from zero in listed order.
 */
using System;

namespace fenmevan
{
	public enum CardAction
	{
		None,
		Drop,
		Tap,
		DTap,
		Swip, 
		LongTap,
		Drag,
	}


	public enum BoardState
	{
		None,
		Undo,
		Win,
		Lost,
		Att,
		Trial,
		DeselctTarget,
		Progress,
		UnProgress,
		SpecialButton,
		InfoUpdate,
		AutoFinish,
		FinishEnd,
		DealNext,
		DealGolf,
		StartUndo,
		StartUndo2,
		ClearMsg,
		Info,
		InfoUpdateSpecial,
		UMenu,
		SpecialThread,
		TimerStart,
		TimerStop,
		UserInfo,
		/// <summary>
		/// These four names are aliases of None with value 0, so they compare equal to None, and a
		/// switch cannot have separate cases for them and None.
		/// </summary>
		Select = None, Normal = None, normal = None, Play = None,

	}

	public enum EndCondition
	{
		AllOnFundation,
		AllOnTableau, 
		EmptyDeckAndWaste,
		AllOnFundationForceGolf,
		AllOnTableauSpider,
		EmptyTableau,
		FullFundation,
		NOnFundation,
		NOnTableau,
		AllInOneOnTableau,
		EmptyFundation,
	}



	public enum ComparisonType 
	{
		None, 
		Suit,
		Range,
		RangeAce14,
	}
}
