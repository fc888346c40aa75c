/*
 * Sorts cards through Card.CompareTo using the chosen ComparisonType, reversing the order when
 * Direction is nonzero; CardCompare is a separate static rule that ranks two cards by the Data.koz
 * suit, then by Range.
 */
using System;
using System.Collections.Generic;

namespace fenmevan
{
   public class CardComparer : IComparer<Card>
   {
      ComparisonType _comparisonType;
      int dir;

      public ComparisonType ComparisonMethod
      {
         get
         {
            return _comparisonType;
         }
         set
         {
            _comparisonType = value;
         }
      }

      public int Direction
      {
         get
         {
            return dir;
         }

         set
         {
            dir = value;
         }
      }

		public static int CardCompare(Card c1, Card c2)
		{
			if (c1.Suit == Data.koz && c2.Suit != Data.koz) return 1;
			// Any other suit mismatch returns -1, even when c2 is in the Data.koz suit; a
			// same-suit card with equal or lower Range returns 0, never -1.
			if (c1.Suit != c2.Suit) return -1;
			if (c1.Range > c2.Range) return 1;
			return 0;
		}

      public int Compare(Card c1, Card c2)
      {
        int temp = c1.CompareTo(c2, _comparisonType);
        if(dir!=0) return -temp; else return temp;
      }
   }
}
