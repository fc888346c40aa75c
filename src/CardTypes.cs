/*
 * Keeps lists of card designs: a design in suits8 counts as eight suits and every other design as
 * four, while get4 and get8 pick a random design from their list using one shared Random.
 */
using System;
using System.Linq;
namespace fenmevan
{
	public static class CardTypes
	{
		public static CardType[] suits4 = new CardType[]
		{
			CardType.standard, CardType.vsharl, CardType.stephanie, CardType.standard2,
			CardType.cats, CardType.estet,  CardType.standard3, CardType.standard4
		},
		suits8 = new CardType[]
		{
         CardType.standard, CardType.standard2,
         CardType.cats, CardType.standard3, CardType.standard4
      };

		private static Random r = null;

		//Card Type Count
		public static int Type(CardType t)
		{
			if (suits8.Contains(t))
				return 8;
			return 4;
		}

		//Random Types
		public static CardType get4()
		{
			// The Random is created on the first call to either getter and then shared by both.
			if (r == null)
				r = new Random(DateTime.Now.Millisecond);
			return suits4[(r.Next(0, suits4.Length))];
		}

		public static CardType get8()
		{
			if (r == null)
				r = new Random(DateTime.Now.Millisecond);
			return suits8[(r.Next(0, suits8.Length))];
		}

		public static float sizeK(CardType t)
		{
			switch (t)
			{
            case CardType.square3: return 1f;
            case CardType.ganjifa: return 1f; 
			}
			// Only square3 and ganjifa use full scale; every other type is scaled to 0.7.
			return 0.7f;
		}
	}
}
