/*
 * Holds the shared game mode and its descriptor. Assigning a different mode first calls
 * Card.setback(-1). Every assignment then rebuilds the descriptor through setggd, which also sets
 * Card's static card-type override from PrefCT. creategd tries three builders in turn, sharing the
 * same random picks, then flags jokers and a stripped deck.
 */
using System;


namespace fenmevan
{
	public static partial class Data
	{
		public static CGameEngine board;
		public static GameDescriptor gData;

		private const long mag = 123454321L;

		public static Games mode
		{
			get
			{
				return _mode;
			}
			set
			{
				if (_mode != value)
					Card.setback(-1);
				_mode = value;
				// Runs even when the mode is unchanged, so each assignment draws a fresh
				// descriptor.
				setggd();
			}
        }

		public static void setggd() {
			ggd = creategd(mode);
			if (ggd.PrefCT != -1)
				Card.staticoverride = (CardType)(ggd.PrefCT);
			else
				Card.staticoverride = CardType.none;
		}

			public static GameDescriptor creategd(Games ID) {
			GameDescriptor result = new GameDescriptor(ID);
			Random rnd = new Random(DateTime.Now.Millisecond);

			int pairs = rnd.Next(0, 4);
			int condition = rnd.Next(0, 2);
			// Upper bounds are exclusive: pairs is 0–3, condition is 0–1, rows_or_columns is 2–3.
			int rows_or_columns = rnd.Next(2, 4);

			result = creategd1(ID, result, rnd, pairs, condition, rows_or_columns);
			if (!result.setup)
				result = creategd2(ID, result, rnd, pairs, condition, rows_or_columns);
			if (!result.setup)
				result = creategd3(ID, result, rnd, pairs, condition, rows_or_columns);
			if (result.cards != null)
				for (int i = 0; i < result.cards.Length; i++)
					if (result.cards[i] == Card.Joker)
					{
						result.Joker = true;
						break;
					}
			int NC = result.NumCards;
			// Totals of 52, 104, 208 or 54, 108, 156 count as full decks; for example, 40 cards
			// gives StrippedDeck true.
			if (result.PrefCT != -1 || result.IsDomino || result.IsChess || result.IsMahjong)
				result.StrippedDeck = false;
			else switch (NC)
					{
						case 54:
						case 108:
						case 156:
						case 208:
						case 52:
						case 104:
							result.StrippedDeck = false;
							break;
						default:
							result.StrippedDeck = true;
							break;
					}
			return result;
		}
	}
}
