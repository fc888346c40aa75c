/*
 * Holds every group of two or more cards taken from a hand, as separate Cards lists. Set clears
 * the old groups, then collects each group that Combinatorial.Combinations yields for sizes 2 up
 * to the hand's count. Clear empties each stored group before emptying the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan
{
    public class HandCombinations : List<Cards>
    {
        public HandCombinations() : base()
        {
        }

        public new void Clear()
        {
            for (int i = 0; i < this.Count; i++)
                this[i].Clear();
            base.Clear();
        }

        public void Set(Cards hand)
        {
            // The count is read before Clear runs. A hand of 0 or 1 card runs no sizes and leaves
            // the list empty.
            int num = hand.Count();
            Clear();
            for (int i = 2; i <= num; i++)
            {
                Combinatorial.Combinations combinations = new Combinatorial.Combinations(hand, i);
                while (combinations.MoveNext())
                {
                    System.Array hh = (System.Array)combinations.Current;
                    Cards cards = new Cards();
                    for (int j = 0; j < hh.Length; j++)
                    {
                        Card o = ((Card)hh.GetValue(j));
                        cards.Add(o);
                    }
                    // Empty groups are never stored.
                    if (cards.Count > 0) this.Add(cards);
                }
            }
        }
    }
}
