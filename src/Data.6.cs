using System;

namespace fenmevan
{
	public static partial class Data
	{
		static GameDescriptor creategd1(Games ID, GameDescriptor result, Random rnd, int pairs, int condition, int rows_or_columns)
		{
			switch (ID)
			{
				case Games.ONECARD:
				case Games.KOSYNKA:
					result.basecard = 1;
					result.dif = 2;
					result.skillluck = 3;
					break;
				case Games.CLASSIC:
					result.basecard = 1;
					result.draw = 3;
					result.dif = 3;
					result.skillluck = 3;
					break;
				case Games.YUKON:
					result.basecard = 1;
					result.deal = new int[] { 1, 6, 7, 8, 9, 10, 11 };
					result.open = new int[] { 1, 5, 5, 5, 5, 5, 5 };
					result.xaoc = 1;
					result.NoMainDeck = 1;
					result.dealtowaste = 0;
					result.redeal = 0;
					result.dif = 3;
					result.skillluck = 4;
					break;
				case Games.FREECELL:
					result.basecard = 1;
					result.ca = 8;
					result.all = new int[] { 200, 200, 200, 200, 200, 200, 200, 200 };
					result.deal = new int[] { 7, 7, 7, 7, 6, 6, 6, 6 };
					result.open = new int[] { 1, 1, 1, 1, 1, 1, 1, 1 };
					result.allopen = 1;
					result.ct = 8;
					result.targetorcell = new int[] { 1, 1, 1, 1, 0, 0, 0, 0 };
					result.anytoempty = 1;
					result.NoMainDeck = 1;
					result.dealtowaste = 0;
					result.redeal = 0;
					result.dif = 2;
					result.skillluck = 5;
					break;
				case Games.GOLF:
					result.basecard = 1;
					result.deal = new int[] { 5, 5, 5, 5, 5, 5, 5 };
					result.allopen = 1;
					result.ct = 1;
					result.Golf = 3;
					result.Build = Ranges.None;
					result.NoMovesToEmpty = 1;
					result.dealtowaste = 0;
					result.redeal = 0;
					result.Endcondition = EndCondition.AllOnFundationForceGolf;
					result.dif = 4;
					result.skillluck = 2;
					break;
				case Games.SPIDER:
					result.basecard = 1;
					result.numdeck = 1;
					result.ca = 10;
					result.all = new int[] { 200, 200, 200, 200, 200, 200, 200, 200, 200, 200 };
					result.deal = new int[] { 6, 6, 6, 6, 5, 5, 5, 5, 5, 5 };
					result.open = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
					result.ct = 8;
					result.Spider = 1;
					result.sequence = SequenceChk.AnyButMoveSuit;
					result.anytoempty = 1;
					result.NoDrawIfEmpty = 1;
					result.dealtowaste = 0;
					result.redeal = 0;
					result.dif = 5;
					result.skillluck = 4;
					break;
				case Games.PYRAMID:
					result.engine = GameEngine.pyramid;
					result.Pairs = PairsChk.Pairs13;
					result.ct = 1;
					result.Spider = 1;
					result.allcards = 1;
					result.redeal = 2;
					result.dif = 4;
					result.skillluck = 2;
					break;
				case Games.LOGIC:
					result.engine = GameEngine.logic;
					result.ca = 5;
					result.basecard = 5;
					result.draw = 0;
					result.deal = new int[] { 0 };
					result.ct = 1;
					result.AnyOnFoundation = 1;
					result.redeal = 0;
					result.dif = 3;
					result.skillluck = 3;
					break;
				default:
					return result;
			}
			result.setup = true;
			return result;
		}

		static GameDescriptor creategd2(Games ID, GameDescriptor result, Random rnd, int pairs, int condition, int rows_or_columns)
		{
			switch (ID)
			{
				default:
					return result;
			}
			result.setup = true;
			return result;
		}

		static GameDescriptor creategd3(Games ID, GameDescriptor result, Random rnd, int pairs, int condition, int rows_or_columns)
		{
			switch (ID)
			{
				default:
					return result;
			}
			result.setup = true;
			return result;
		}
	}
}
