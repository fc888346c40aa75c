/*
 * Starts a new deal for the current game: resets the score, timer and undo history, builds a
 * CColGen dealer from the game definition in Data.ggd, then moves cards from it into the target
 * and deck piles. The order is fixed: optional base cards for SetBase games, then cards picked out
 * for the game chosen by Data.mode, then the general deal(dealer), then moves of leftover coloda
 * cards for the game chosen by Data.ggd.gid. Every card taken from the dealer before deal(dealer)
 * leaves it, so those cards cannot turn up again in the general deal. dealtbases and the panel and
 * info refreshes run last, when every pile holds its final cards.
 */
using System.Collections.Generic;
using System;
using Android.Content;
using System.Linq;

namespace fenmevan
{
	public partial class Board : CGameEngine
	{
		/// <summary>
		/// Passes regenerate on to dealer.Generate and uses it to skip the shuffle sound, so a
		/// regenerated deal is silent.
		/// </summary>
		public override void newgame (bool regenerate = false)
		{
			int i, j;
			int k;
			Card c;
			// Per-game counters go back to zero before anything is dealt.
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			// Score mode 1 starts at 0 and mode 2 at -50 for Canfield or -52 otherwise. Mode 3
			// starts at -52 plus Stat.vegas, so a vegas value of 30 gives -22. Any other score
			// value leaves s4et as it was.
			if (Data.score == 1) {
				Data.s4et = 0;
			} else {
				if (Data.score == 2) {
					Data.s4et = Data.ggd.gid == Games.CANFIELD ? -50 : -52;
				} else {
					if (Data.score == 3) {
						Data.s4et = -52 + mUtils.Stat.vegas;
					}
				}
			}
			Data.time = 0;
			Data.stop = 0;
			T_cont = false;
			// The undo history is cleared before dealing, so no undo step can reach back into the
			// previous game.
			undo.Clear ();
			dm (BoardState.Undo);
			StopTimer ();
			if (!regenerate) {
				mUtils.mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");
			}
			// The piles are rebuilt and their base images reset before dealing. SetBase may change
			// the base rank later and then refresh the images again.
			makecolumns ();
			setbaseimages (false);
			// With score modes 2 or 3 and VegasLimit 1, the redeal count is tied to the draw
			// count, so a draw of 3 allows 2 redeals. This writes into Data.ggd itself, and
			// Data.redeal2 copies the result at the end.
			if (Data.score == 2 || Data.score == 3) {
				if (Data.VegasLimit == 1) {
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}
			// One deck is added to numdeck, so numdeck 0 asks for one deck. Cards are face down
			// unless allopen is 1. A game definition with its own card list overrides the dealer's
			// default ranges.
			CColGen dealer = new CColGen ();
			dealer.suits = Data.ggd.suits;
			dealer.Decs = Data.ggd.numdeck + 1;
			dealer.Back = Data.ggd.allopen != 1;
			if (Data.ggd.cards != null) {
				dealer.ranges = Data.ggd.cards;
			}
			dealer.Generate (regenerate);
			// For SetBase games the first card drawn sets the base rank of the deal. It goes to
			// the first target that is not a free cell. Its Range is stored in Data.ggd.basecard
			// before the base images are redrawn.
			if (Data.ggd.SetBase > 0) {
				i = 0;
				Card basecard = dealer.Get ();
				j = 0;
				int suit = basecard.Suit;
				// This scan has no bound of its own. It relies on at least one target having
				// FreeCell 0.
				while (target[j].FreeCell != 0) {
					j++;
				}
				if (j < Data.ggd.ct) {
					target[j].Add (basecard);
					Data.ggd.basecard = basecard.Range;
					setbaseimages (false);
					i++;
					// Each further base card goes to the next empty target that is not a free
					// cell, with the suit stepping round 0 to 3. A first card of suit 2, rank 7
					// with SetBase 4 leads to the rank-7 cards of suits 3, 0 and 1. The loop stops
					// early when no such target is left or the dealer has no matching card.
					while (i < Data.ggd.SetBase) {
						j = 0;
						while (j < Data.ggd.ct
							&& (target[j].FreeCell != 0 || target[j].Count > 0)) {
							j++;
						}
						if (j >= Data.ggd.ct) {
							break;
						}
						suit++;
						if (suit >= 4) {
							suit = 0;
						}
						Card card = dealer.Get (suit, Data.ggd.basecard);
						if (card == null) {
							break;
						}
						target[j].Add (card);
						i++;
					}
				}
			}
			// k is a running target index that only the Bad Seven and Busy Fives/Fours cases
			// advance.
			k = 0;
			// The cases use Get() for the next card, GetRange(r) for a card of rank r, Get(suit,
			// rank) for a particular card and GetSuit(s) for a card of suit s. Insert(card, 0)
			// puts the card at index 0 of a pile, while Add appends it.
			switch (Data.mode) {
			case Games.ROCKFOIL:
				target[0].Insert (dealer.GetRange (1), 0);
				target[1].Insert (dealer.GetRange (1), 0);
				target[2].Insert (dealer.GetRange (1), 0);
				target[3].Insert (dealer.GetRange (1), 0);
				break;
			case Games.CRAYFISH: // Crayfish
				// Twenty face-down cards each go into targets 0 and 1, placed in turn at index 0.
				for (i = 0; i < 20; i++) {
					Card a = dealer.Get ();
					Card b = dealer.Get ();
					a.Back = true;
					b.Back = true;
					target[0].Insert (a, 0);
					target[1].Insert (b, 0);
				}
				break;
			case Games.CRAWDAD: // CRAWDAD
				for (i = 0; i < 20; i++) {
					Card a = dealer.Get ();
					Card b = dealer.Get ();
					a.Back = true;
					b.Back = true;
					target[8].Insert (a, 0);
					target[9].Insert (b, 0);
				}
				break;
			case Games.MAGICFREECELL: // Magic Free Cell
				for (i = 0; i < 3; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.HAMSTER:
				for (i = 0; i < 4; i++) {
					for (j = 0; j < 6; j++) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.WAREHOUSEMAN:
				for (i = 0; i < 8; i++) {
					for (j = 0; j < 8; j++) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.ORDENREAL:
				for (i = 0; i < 4; i++) {
					// Targets 0 to 3 each get a rank-12 card, then target 4 gets the next card.
					target[i].Insert (dealer.GetRange (12), 0);
				}
				target[4].Insert (dealer.Get (), 0);
				break;
			case Games.LOSCUATROPATRIARCAS: // Four Patriarcs
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (12), 0);
				}
				break;
			case Games.TWOWAYS3: // Two Ways 3
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.HOUSEBODY: // The Housebody
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.VAULT: // The Vault
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.SEVENBYSEVEN:
				for (i = 0; i < Data.ggd.ct; i++) {
					// Only targets flagged as free cell 1 get a card here.
					if (target[i].FreeCell == 1) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.BADSEVEN: // Bad Seven
				// Every second target (0, 2, 4, …) gets a rank-1 card, with the suit counting up
				// through k. Target 0 gets suit 0 and target 2 gets suit 1.
				for (i = 0; i < Data.ggd.ct; i += 2) {
					target[i].Insert (dealer.Get (k++, 1), 0);
				}
				break;
			case Games.BUSYFIVES: // Busy Fives
				// Targets go in pairs to the two rank-5 cards of one suit: suit 0 to targets 0 and
				// 1, suit 1 to targets 2 and 3, and so on.
				for (i = 0; i < 4; i++) {
					target[k++].Insert (dealer.Get (i, 5), 0);
					target[k++].Insert (dealer.Get (i, 5), 0);
				}
				break;
			case Games.CANCAN2: // CanCan 2
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.FREESPACE: // Freespace
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.ENGINEER: // Engineer
				// A rank-13 card is inserted at index 0 of deck 0, and that card is turned face
				// up.
				deck[0].Insert (dealer.GetRange (13), 0);
				deck[0][0].Back = false;
				break;
			case Games.WELSH: // Welsh
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.FOURCOLORS: // Four Colors
				// Deck pile s gets thirteen cards of suit s, for suits 0 to 3.
				for (i = 0; i < 13; i++) {
					deck[0].Insert (dealer.GetSuit (0), 0);
				}
				for (i = 0; i < 13; i++) {
					deck[1].Insert (dealer.GetSuit (1), 0);
				}
				for (i = 0; i < 13; i++) {
					deck[2].Insert (dealer.GetSuit (2), 0);
				}
				for (i = 0; i < 13; i++) {
					deck[3].Insert (dealer.GetSuit (3), 0);
				}
				break;
			case Games.FOURSUP: // Four Sup
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (4), 0);
				}
				break;
			case Games.PERSEVERANCE: // Perseverance
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.FORECELL: // ForeCell
			case Games.TRAFFIC:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.JOKERCELL:
			case Games.WUPSIDEDOWN:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.GetRange (1), 0);
					}
				}
				break;
			case Games.SIGN: // Sign
				// Each reserve pile opens with one card, and its rank sets how many cards go into
				// deck pile j + 1. A rank of 5 gives five cards there, the first four face down
				// and the last face up. Both loops stop once the dealer is empty.
				for (j = 0; j < reserve.Length && dealer.Count > 0; j++) {
					reserve[j].Add (dealer.Get ());
					int range = reserve[j][0].Range;
					for (i = 0; i < range && dealer.Count > 0; i++) {
						Card card = dealer.Get ();
						card.Back = i < range - 1;
						deck[j + 1].Add (card);
					}
				}
				break;
			case Games.WASATCH: // Wasatch
				target[0].Add (dealer.GetRange (Card.RangeA));
				break;
			case Games.WINTERSUNSET2: // Winter's Sunset 2
				// Seven rows go across the first ca deck piles. Rows 0 to 5 are face down and row
				// 6 is face up.
				for (j = 0; j < 7; j++) {
					for (i = 0; i < Data.ggd.ca; i++) {
						Card card = dealer.Get ();
						card.Back = j < 6;
						deck[i].Add (card);
					}
				}
				break;
			case Games.BASTILLEDAY: // Bastille Day
				// Eight kings are held aside while four ordinary cards go into deck 9. The kings
				// are then appended after them, face up.
				Cards reg = new Cards ();
				for (i = 0; i < 8; i++) {
					reg.Add (dealer.GetRange (Card.RangeK));
				}
				for (i = 0; i < 4; i++) {
					deck[9].Add (dealer.Get ());
				}
				while (reg.Count > 0) {
					reg[0].Back = false;
					deck[9].Add (reg[0]);
					reg.RemoveAt (0);
				}
				break;
			case Games.PENTAD: // Pentad
				target[2].Add (dealer.Get ());
				target[2].Add (dealer.Get ());
				break;
			case Games.HANK:
				Card first = dealer.GetRange (1);
				// Pairs the first ace with a second ace: suit 0 gives suit 2, 1 gives 3, 2 gives 1
				// and 3 gives 0.
				int suit = (first.Suit > 1) ? 3 - first.Suit : first.Suit + 2;
				target[0].Add (first);
				target[1].Add (dealer.Get (suit, 1));
				break;
			case Games.INSEVENSX3: // inSEVENS x 3
				for (i = 0; i < 7; i++) {
					// Deck pile i gets a card of rank i + 1, so piles 0 to 6 hold ranks 1 to 7.
					deck[i].Add (dealer.GetRange (i + 1));
				}
				break;
			case Games.INSEVENS: // inSEVENS
				for (i = 0; i < 7; i++) {
					deck[i].Add (dealer.GetRange (i + 1));
				}
				break;
			case Games.AUTUMNMAPLE: // Autumn Maple
				// Targets 0 and 2 get the aces of suits 0 and 1, then target 1 gets any other ace.
				target[0].Add (dealer.Get (0, Card.RangeA));
				target[2].Add (dealer.Get (1, Card.RangeA));
				target[1].Add (dealer.GetRange (Card.RangeA));
				break;
			case Games.ZEBRA: // Zebra
				for (i = 0; i < 8; i++) {
					target[i].Add (dealer.GetRange (Card.RangeA));
				}
				break;
			case Games.GNAT: // Gnat
				for (i = 0; i < 4; i++) {
					target[i].Add (dealer.GetRange (Card.RangeA));
				}
				// After four aces go to targets 0 to 3, all but the last six dealer cards go to
				// target 4.
				while (dealer.Count > 6) {
					target[4].Insert (dealer.Get (), 0);
				}
				break;
			case Games.RETINUE: // Retinue
				// Aces go to the targets, then the rest of the pack is split at kings. One king
				// opens deck 0, and every later king moves i to the next pile, which that king
				// then opens. The split stops when i reaches ca or the dealer is empty.
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.GetRange (Card.RangeA));
				}
				i = 0;
				Card c1 = dealer.GetRange (Card.RangeK);
				deck[i].Add (c1);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeK) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			case Games.RETINUEOFKING: // Retinue Of King
				i = 0;
				Card c2 = dealer.GetRange (Card.RangeK);
				deck[i].Add (c2);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeK) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			case Games.METTERNICH2:
				for (i = 0; i < 4; i++) {
					// Four kings are drawn and dropped, so they take no part in this deal.
					dealer.GetRange (Card.RangeK);
				}
				break;
			case Games.YUKONP:
				for (i = 0; i < 13; i++) {
					target[4].Add (dealer.Get ());
				}
				break;
			case Games.TWOWAYS1: // Two Ways 1
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.Get ());
				}
				break;
			case Games.TWOWAYS: // Two Ways
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.Get ());
				}
				break;
			case Games.LIGHTANDSHADE:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.GetRange (1));
				}
				break;
			case Games.CHIAROSCURO: // Chiaroscuro
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.GetRange (1));
				}
				break;
			case Games.NATIONALE:
				for (i = 0; i < 4; i++) {
					// Targets 0 to 3 get the aces of suits 0 to 3, and the targets from 4 up get
					// kings of suit i - 4.
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (i = 4; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.PRISONER:
				// Deck 0 gets the face-up ace of suit 3, and targets 0 to 2 get the aces of suits
				// 0 to 2.
				deck[0].Add (dealer.Get (3, 1));
				deck[0][0].Back = false;
				for (i = 0; i < 3; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				break;
			case Games.JUSTRIGHT:
				target[0].Insert (dealer.Get (), 0);
				target[1].Insert (dealer.Get (), 0);
				break;
			case Games.DIMINISHINGRESERVES:
				// The last deck pile gets a face-up rank-12 card. Targets 0 to 3 get the aces and
				// targets 4 to 7 the kings of suits 0 to 3.
				deck[deck.Count () - 1].Add (dealer.GetRange (12));
				deck[deck.Count () - 1][0].Back = false;
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
					target[i + 4].Insert (dealer.Get (i, 13), 0);
				}
				break;
			case Games.IMAGINARYTHIRTEEN:
				for (i = 0; i < Data.ggd.ct; i++) {
					// Target i gets suit i, or i - 4 once i passes 3, with rank i + 1. Target 5,
					// for example, gets suit 1, rank 6.
					target[i].Add (dealer.Get (i > 3 ? i - 4 : i, i + 1));
				}
				break;
			case Games.THEBOLD:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.GetRange (1));
				}
				break;
			case Games.ONE234:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.Get ());
				}
				break;
			case Games.CALCULATION: // Calculation
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Add (dealer.GetRange (i + 1));
				}
				break;
			case Games.JUNGLE: // Jungle
				for (i = 0; i < Data.ggd.ca; i++) {
					// Each of the first ca deck piles gets size + 1 cards, with the size drawn
					// from the dealer's r. Only the last card of each pile is face up.
					int size = dealer.r.Next (1, 8);
					for (j = 0; j <= size; j++) {
						Card r = dealer.Get ();
						r.Back = (j != size);
						deck[i].Add (r);
					}
				}
				break;
			case Games.FARMERSWIFE:
				target[0].Insert (dealer.Get (), 0);
				target[1].Insert (dealer.Get (), 0);
				break;
			case Games.SUITSINLINE:
				target[4].Insert (dealer.Get (), 0);
				target[5].Insert (dealer.Get (), 0);
				target[6].Insert (dealer.Get (), 0);
				break;
			case Games.JACKSINTHEBOX: // Jacks In The Box
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (11), 0);
				}
				break;
			case Games.ALGERIAN: // Algerian
				target[4].Insert (dealer.Get (2, 13), 0);
				target[5].Insert (dealer.Get (3, 13), 0);
				target[6].Insert (dealer.Get (0, 13), 0);
				target[7].Insert (dealer.Get (1, 13), 0);
				break;
			case Games.COMRADERY:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.EIGHTOFF:
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.MASTERP:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.DDMM:
				target[0].Insert (dealer.Get (2, 2), 0);
				target[1].Insert (dealer.Get (3, 10), 0);
				target[2].Insert (dealer.Get (0, 2), 0);
				target[3].Insert (dealer.Get (1, 8), 0);
				break;
			case Games.ACEYANDKINGSLEY:
				target[0].Insert (dealer.Get (2, 1), 0);
				target[1].Insert (dealer.Get (3, 1), 0);
				target[2].Insert (dealer.Get (0, 1), 0);
				target[3].Insert (dealer.Get (1, 1), 0);
				target[4].Insert (dealer.Get (2, 13), 0);
				target[5].Insert (dealer.Get (3, 13), 0);
				target[6].Insert (dealer.Get (0, 13), 0);
				target[7].Insert (dealer.Get (1, 13), 0);
				break;
			case Games.BUSYFOURS: // Busy Fours
				for (i = 0; i < 4; i++) {
					target[k++].Insert (dealer.Get (i, 4), 0);
					target[k++].Insert (dealer.Get (i, 4), 0);
				}
				break;
			case Games.METTERNICH: // Metternich
				target[0].Insert (dealer.GetRange (1), 0);
				break;
			case Games.NAPOLEONTHEGREAT:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.GRANDFATHERSCLOCK: // Grandfather's Clock
				j = 0;
				int max = 2;
				for (i = 0; i < Data.ggd.ct; i++) {
					// Suits cycle 0 to 3 across the targets while the rank climbs from 2. Target 0
					// gets suit 0 rank 2, target 3 gets suit 3 rank 5, and target 4 gets suit 0
					// rank 6.
					target[i].Insert (dealer.Get (j, max), 0);
					j++;
					if (j > 3) {
						j = 0;
					}
					max++;
				}
				break;
			case Games.PONYTAILGOLF: // Pony Tail Golf
				// b1 and b2 are the ranks one above and one below the base rank, wrapping 13 to 1
				// and 1 to 13. A base of 7 gives 8 and 6. A card of b1 opens deck 0, and every
				// later card of either rank starts the next pile.
				int b1 = (Data.ggd.basecard == 13) ? 1 : Data.ggd.basecard + 1;
				int b2 = (Data.ggd.basecard == 1) ? 13 : Data.ggd.basecard - 1;
				i = 0;
				Card c5 = dealer.GetRange (b1);
				deck[i].Add (c5);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == b1 || c.Range == b2) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			case Games.CLINK:
				Card clinkAce = dealer.GetRange (1);
				Card clinkMate;
				// Pairs the first ace with a second ace: suit 0 gives 3, 1 gives 2, 2 gives 0 and
				// 3 gives 1. Two more cards go to targets 0 and 1.
				if (clinkAce.Suit < 2) {
					clinkMate = dealer.Get (clinkAce.Suit == 0 ? 3 : 2, 1);
				} else {
					clinkMate = dealer.Get (clinkAce.Suit == 2 ? 0 : 1, 1);
				}
				Card clinkLeft = dealer.Get ();
				Card clinkRight = dealer.Get ();
				target[2].Insert (clinkAce, 0);
				target[3].Insert (clinkMate, 0);
				target[0].Insert (clinkLeft, 0);
				target[1].Insert (clinkRight, 0);
				break;
			case Games.PONYTAIL: // Pony Tail
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (i = 4; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				i = 0;
				// A queen opens deck 0, and each further queen jumps i by 2, so only the even deck
				// piles get cards. The Relaxed case below starts from 1 and fills the odd piles.
				c = dealer.GetRange (Card.RangeQ);
				deck[i].Add (c);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeQ) {
						i += 2;
					}
					deck[i].Add (c);
				}
				break;
			case Games.PONYTAILRELAXED: // Pony Tail Relaxed
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (i = 4; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				i = 1;
				c = dealer.GetRange (Card.RangeQ);
				deck[i].Add (c);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeQ) {
						i += 2;
					}
					deck[i].Add (c);
				}
				break;
			case Games.TRILOGY: // Trilogy
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (3), 0);
				}
				break;
			case Games.CANNONBALL: // Cannonball Run
				// Six cards each go into targets 0 and 1, one to each in turn.
				for (i = 0; i < 6; i++) {
					target[0].Insert (dealer.Get (), 0);
					target[1].Insert (dealer.Get (), 0);
				}
				break;
			case Games.MONTREAL: // Montreal
				for (i = 0; i < 7; i++) {
					target[0].Insert (dealer.Get (), 0);
					target[1].Insert (dealer.Get (), 0);
				}
				break;
			case Games.STEWART:
				target[3].Insert (dealer.GetRange (1), 0);
				break;
			case Games.GALLOWAY:
				for (i = 0; i < 45; i++) {
					target[4].Insert (dealer.Get (), 0);
				}
				break;
			case Games.DUMFRIES:
				for (i = 0; i < 44; i++) {
					target[4].Insert (dealer.Get (), 0);
				}
				break;
			case Games.ONLY8:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (i + 1), 0);
				}
				break;
			case Games.LANES:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.UPSIDEDOWN:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.FLY:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.SENATE:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.SENATEPLUS:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.SCUFFLE:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.WINERY: // Winery
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.FIVECARDS: // Five Cards
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.THIRTY: // Thirty
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.THIRTYCELL:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.THIRTYR: // Thirty R
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.CARRENAPOLEON: // Carre Napoleon
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.STRATEGY: // Strategy
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.MINERVA: // Minerva
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.STRATEGYM: // Strategy M
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.FREECELLCHINESE: // Chinese Free Cell
				// All suit-3 cards are drawn until GetSuit returns null, so this deal uses no card
				// of suit 3.
				do {
				} while (dealer.GetSuit (3) != null);
				break;
			case Games.CFREECELL: // Free Cell
				for (i = 0; i < Data.ggd.ca; i++) {
					// Deck piles 0 to 3 get a rank-2 card and the rest a rank-1 card.
					deck[i].Insert (dealer.GetRange (i < 4 ? 2 : 1), 0);
				}
				break;
			case Games.CFREECELL1: // Free Cell
				for (i = 0; i < Data.ggd.ca; i++) {
					deck[i].Insert (dealer.GetRange (i < 4 ? 2 : 1), 0);
				}
				break;
			case Games.STALACTITES: // Stalactites
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.STALAGMITES: // Stalagmites
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.MISSTOMMY:
				target[0].Insert (dealer.Get (2, 1), 0);
				target[1].Insert (dealer.Get (3, 1), 0);
				target[2].Insert (dealer.Get (0, 13), 0);
				target[3].Insert (dealer.Get (1, 13), 0);
				break;
			case Games.HALFCELL:
				Card r2 = dealer.GetRange (1);
				Card r3;
				// The second ace is of suit 2 when the first is of suit 0 or 1, and of suit 0 when
				// it is of suit 2 or 3. The two aces go to targets 4 and 5, and two ordinary cards
				// go to targets 1 and 2.
				if (r2.Suit < 2) {
					r3 = dealer.Get (r2.Suit == 2 ? 3 : 2, 1);
				} else {
					r3 = dealer.Get ((r2.Suit != 0) ? 0 : 1, 1);
				}
				target[4].Insert (r2, 0);
				target[5].Insert (r3, 0);
				target[1].Insert (dealer.Get (), 0);
				target[2].Insert (dealer.Get (), 0);
				break;
			case Games.JAPANESEII:
				Card c3 = dealer.GetRange (1);
				// The first ace sets the suit, and the next three suits in order follow it. Target
				// 1 gets an ace and targets 2 and 3 get kings. An ace of suit 3 gives the ace of
				// suit 0, then the kings of suits 1 and 2.
				int suitt = c3.Suit;
				target[0].Insert (c3, 0);
				for (i = 1; i < 4; i++) {
					suitt = suitt == 3 ? 0 : suitt + 1;
					if (i == 1) {
						c3 = dealer.Get (suitt, 1);
					} else {
						c3 = dealer.Get (suitt, 13);
					}
					target[i].Insert (c3, 0);
				}
				break;
			case Games.DEUCES: // Deuces
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (2), 0);
				}
				break;
			case Games.THREESCOMPANY: // Threes Company
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (3), 0);
				}
				break;
			case Games.ACEOFHEARTS: // Ace Of Hearts
				target[0].Insert (dealer.Get (1, 1), 0);
				break;
			case Games.KENTISH: // Kentish
				i = 0;
				// One ace is held back. Cards go to the current deck pile, and each ace drawn
				// closes that pile. The held ace is appended to whichever pile i reached.
				Card c7 = dealer.GetRange (Card.RangeA);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					deck[i].Add (c);
					if (c.Range == Card.RangeA) {
						i++;
					}
				}
				deck[i].Add (c7);
				break;
			case Games.CATSTAIL: // Cat's Tail
				i = 0;
				Card c8 = dealer.GetRange (Card.RangeK);
				deck[i].Add (c8);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeK) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			case Games.LPGALLERY: // LP Gallery
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				i = 0;
				for (; i < 4; i++) {
					deck[i].Insert (dealer.GetRange (Card.RangeQ), 0);
				}
				i = 4;
				Card c9 = dealer.GetRange (Card.RangeK);
				deck[i].Add (c9);
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == Card.RangeK) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			case Games.STORM: // Storm
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.ALEXANDERTHEGREAT: // Alexander The Great
				Card ace1 = dealer.GetRange (1);
				Card ace2;
				Card king1;
				Card king2;
				// A first ace of suit 0 or 1 is paired with the other of those two and the kings
				// of suits 2 and 3. A first ace of suit 2 or 3 is paired with the other of those
				// two and the kings of suits 0 and 1.
				if (ace1.Suit < 2) {
					ace2 = dealer.Get ((ace1.Suit != 0) ? 0 : 1, 1);
					king1 = dealer.Get (2, 13);
					king2 = dealer.Get (3, 13);
				} else {
					ace2 = dealer.Get ((ace1.Suit == 2) ? 3 : 2, 1);
					king1 = dealer.Get (0, 13);
					king2 = dealer.Get (1, 13);
				}
				target[0].Insert (ace1, 0);
				target[1].Insert (ace2, 0);
				target[2].Insert (king1, 0);
				target[3].Insert (king2, 0);
				break;
			case Games.BRIGADE: // Brigade
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.RUSSIANP: // Russian Patience
				target[0].Insert (dealer.GetRange (1), 0);
				break;
			case Games.CLASSICACQUAINTANCE:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.GREENHOUSE: // Greenhouse
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.BOBSSCORPION: // Bob's Scorpion
				// Seven rows of seven deck piles. In rows 2 to 4 only piles 2, 3 and 4 are face
				// down, and every other card is face up.
				for (i = 0; i < 2; i++) {
					for (j = 0; j < 7; j++) {
						Card card = dealer.Get ();
						card.Back = false;
						deck[j].Add (card);
					}
				}
				for (i = 0; i < 3; i++) {
					for (j = 0; j < 7; j++) {
						Card card = dealer.Get (); 
						if (j >= 2 && j <= 4) {
							card.Back = true;
						} else {
							card.Back = false;
						}
						deck[j].Add (card);
					}
				}
				for (i = 0; i < 2; i++) {
					for (j = 0; j < 7; j++) {
						Card card = dealer.Get ();
						card.Back = false;
						deck[j].Add (card);
					}
				}
				break;
			case Games.ALHAMBRA: // Alhambra
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.GRANADA: // Granada
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.PARISIENNE: // Parisienne
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.PATRIARCHS: // Patriarch
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.FLAMENCO: // Flamenco
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.ALHAMBRAII: // Alhambra II
				for (i = 0; i < 4; i++) {
					target[i].Insert (dealer.Get (i, 1), 0);
				}
				for (; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (i - 4, 13), 0);
				}
				break;
			case Games.STRANGEACQUAINTANCE: // Strange Acquaintance
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.CASTLEMOUNT: // Castle Mount
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.WOLFPACK:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.FORMIC:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetSuit (i), 0);
				}
				break;
			case Games.RELAXEDFORMIC:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetSuit (i), 0);
				}
				break;
			case Games.REDANDBLACK:
				target[1].Insert (dealer.Get (1, 1), 0);
				target[0].Insert (dealer.Get (3, 1), 0);
				// The red-suit and black-suit aces go to targets 1 and 0. Their kings go to deck
				// piles 0 and 3.
				deck[0].Insert (dealer.Get (1, 13), 0);
				deck[3].Insert (dealer.Get (3, 13), 0);
				break;
			case Games.WHITESPIDER:
				target[5].Insert (dealer.Get (), 0);
				target[0].Insert (dealer.Get (), 0);
				break;
			case Games.PRINCEDEGALLES:
				target[1].Insert (dealer.Get (), 0);
				target[0].Insert (dealer.Get (), 0);
				break;
			case Games.AVANTI: // Avanti
				target[7].Insert (dealer.Get (), 0);
				target[0].Insert (dealer.Get (), 0);
				break;
			case Games.REDANDBLACKII:
				target[1].Insert (dealer.Get (1, 1), 0);
				target[0].Insert (dealer.Get (3, 1), 0);
				deck[0].Insert (dealer.Get (1, 13), 0);
				deck[3].Insert (dealer.Get (3, 13), 0);
				break;
			case Games.BELEAGUEREDCASTLE:
			case Games.THEOLDCASTLE:
			case Games.FORT:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.MARTHA: // Martha
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.STOREHOUSE: // Storehouse
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (2), 0);
				}
				break;
			case Games.ACME: // Acme
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.AULDLANDSYNE: // Aulde Lange Syne
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.STRIPTEASE: // Striptease
				for (i = 0; i < Data.ggd.ca; i++) {
					// Every deck pile gets a face-up rank-12 card and then one face-down card.
					// Each target then gets one ordinary card.
					Card c4 = dealer.GetRange (12);
					c4.Back = false;
					deck[i].Add (c4);
				}
				for (i = 0; i < Data.ggd.ca; i++) {
					Card c4 = dealer.Get ();
					c4.Back = true;
					deck[i].Add (c4);
				}
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.AULDLANDSYNEII: // Aulde Lange Syne II
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.AULDLANDSYNEC: // Aulde Lange Syne C
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.BAKERSDOZEN: // Baker's Dozen
				for (i = 0; i < 4; i++) {
					// A face-up king is inserted at index 0 of deck piles 0 to 3.
					Card c6 = dealer.GetRange (13);
					c6.Back = false;
					deck[i].Insert (c6, 0);
				}
				break;
			case Games.GOODMEASURE:
				for (i = 0; i < 4; i++) {
					Card c6 = dealer.GetRange (13);
					c6.Back = false;
					deck[i].Insert (c6, 0);
				}
				for (i = 0; i < 2; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.CITADEL: // Citadel
			case Games.FULLMOON:
				for (i = 0; i < Data.ggd.ct; i++) {
					// Target i gets the ace of suit i % 4, so targets 4 to 7 repeat suits 0 to 3.
					target[i].Insert (dealer.Get (i % 4, 1), 0);
				}
				break;
			case Games.UPORDOWN: // Up Or Down
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.Get (), 0);
				}
				break;
			case Games.KINGSCITADEL:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.ALIBABA:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.CASSIM:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.MATRIARCHY: // Matriarchy
				for (i = 0; i < Data.ggd.ca; i++) {
					// Only the deck piles whose deal entry is above zero get a rank-12 card.
					if (Data.ggd.deal[i] > 0) {
						deck[i].Insert (dealer.GetRange (12), 0);
					}
				}
				break;
			case Games.NEEDLE:
			case Games.NEEDLEII:
				for (i = 0; i < 8; i++) {
					target[0].Insert (dealer.Get (), 0);
				}
				break;
			case Games.PANOPTYCON:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.TREVIGARDEN:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.CANCAN:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.APPLEGATE:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.AGLET:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.GetRange (1), 0);
					}
				}
				break;
			case Games.HOWTHEYRUN:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.SHORTTAIL:
				for (i = 0; i < Data.ggd.ct; i++) {
					// Only the first free-cell target gets two cards. The inner break leaves the
					// loop, not the switch.
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
						target[i].Insert (dealer.Get (), 0);
						break;
					}
				}
				break;
			case Games.LONGTAIL:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
						target[i].Insert (dealer.Get (), 0);
						break;
					}
				}
				break;
			case Games.RAGLAN:
				for (i = 0; i < Data.ggd.ct; i++) {
					// Free-cell targets get an ordinary card and all other targets get an ace.
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					} else {
						target[i].Insert (dealer.GetRange (1), 0);
					}
				}
				break;
			case Games.MASTER:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.GetRange (1), 0);
					}
				}
				break;
			case Games.WFREECELL:
				// Non-free-cell targets get aces with suits counted up from 0 in target order.
				int suits = 0;
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell == 0) {
						target[i].Insert (dealer.Get (suits++, 1), 0);
					}
				}
				break;
			case Games.SEAHAVENTOWERS:
				int e = 0;
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						// e counts free-cell targets, so only the second and third get a card. The
						// Bastion case below fills the first two instead.
						if (e == 1 || e == 2) {
							target[i].Insert (dealer.Get (), 0);
						}
						e++;
					}
				}
				break;
			case Games.TENACROSS:
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						target[i].Insert (dealer.Get (), 0);
					}
				}
				break;
			case Games.INDEFATIGABLE:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (1), 0);
				}
				break;
			case Games.EMPRESS:
				for (i = 0; i < Data.ggd.ct; i++) {
					target[i].Insert (dealer.GetRange (13), 0);
				}
				break;
			case Games.BASTION:
				int f = 0;
				for (i = 0; i < Data.ggd.ct; i++) {
					if (target[i].FreeCell != 0) {
						if (f == 0 || f == 1) {
							target[i].Insert (dealer.Get (), 0);
						}
						f++;
					}
				}
				break;
			case Games.DOBLA:
				i = 0;
				// The pack is split at twos with no opening card: each 2 drawn moves i to the next
				// pile and goes into it.
				while (i < Data.ggd.ca && dealer.Count > 0) {
					c = dealer.Get ();
					if (c.Range == 2) {
						i++;
					}
					deck[i].Add (c);
				}
				break;
			}
			// A golf-style game with a base rank and a single target starts that target with one
			// card from the dealer.
			if (Data.ggd.Golf > 0 && Data.ggd.basecard > 0 && Data.ggd.ct == 1) {
				if (dealer.Count > 0) {
					target[0].Add (dealer.Get ());
				}
			}
			// The remaining dealer cards go through the common deal. The next switch then works on
			// coloda and is keyed on Data.ggd.gid, not Data.mode.
			deal (dealer);
			switch (Data.ggd.gid) {
			case Games.FACEWALK: // Facewalk
				while (coloda.Count > 0) {
					Card z = coloda[0];
					coloda.Remove (z, false);
					target[8].Insert (z, 0);
				}
				break;
			case Games.GOLDENORBSPIDER: // Golden Orb Spider
				while (coloda.Count > 0) {
					// The remaining coloda cards go face up, round-robin, to every target until
					// coloda is empty.
					for (i = 0; i < Data.ggd.ct && coloda.Count > 0; i++) {
						Card z = coloda[0];
						coloda.Remove (z, false);
						z.Back = false;
						target[i].Add (z);
					}
				}
				break;
			case Games.IMPERIUM: // Imperium
				coloda.clear (true);
				break;
			case Games.BARRIERLAYER:
				// One face-down card goes to each deck pile, then three face-up rounds. The fifth
				// card in piles 2 to 4 is then turned down and each of those piles gets one more
				// face-up card. Indexing [4] needs at least five cards in those piles.
				for (i = 0; i < deck.Length && coloda.Count > 0; i++) {
					Card z = coloda[0];
					coloda.Remove (z, false);
					z.Back = true;
					deck[i].Add (z);
				}
				for (j = 0; j < 3; j++) {
					for (i = 0; i < deck.Length && coloda.Count > 0; i++) {
						Card z = coloda[0];
						coloda.Remove (z, false);
						z.Back = false;
						deck[i].Add (z);
					}
				}
				for (i = 2; i < 5; i++) {
					deck[i][4].Back = true;
				}
				for (i = 2; i < 5 && coloda.Count > 0; i++) {
					Card z = coloda[0];
					coloda.Remove (z, false);
					z.Back = false;
					deck[i].Add (z);
				}
				break;
			case Games.FORECAST: // Forecast
				// Each deck pile from 1 on takes one face-up coloda card. There is no Count check,
				// so coloda must hold at least deck.Length - 1 cards.
				for (i = 1; i < deck.Length; i++) {
					Card z = coloda[0];
					coloda.Remove (z, false);
					z.Back = false;
					deck[i].Add (z);
				}
				break;
			}
			// These run only after every pile is final: bases read the dealt top cards, and
			// redeal2 takes the redeal count after any Vegas limit change.
			dealtbases ();
			Data.redeal2 = Data.ggd.redeal;
			coloda.State ();
			infoupdate ();
			PanelState ();
		}

		// foundations dealt a card each in a game with no base rank of its own start from the ranks dealt to them
		void dealtbases ()
		{
			// This runs only when the game has no base rank, no TargetBase and no AnyOnFoundation,
			// at least one target is not a free cell, and every such target holds a card. Once
			// TargetBase is set, later deals skip this block.
			if (Data.ggd.basecard == 0 && Data.ggd.TargetBase == null && Data.ggd.AnyOnFoundation == 0 && target.Any (t => t.FreeCell == 0) && target.All (t => t.FreeCell != 0 || t.Count > 0)) {
				// Each target's base is the Range of its last card, and free cells get 0. Targets
				// holding an ace of suit 0 and a 5 get bases 1 and 5.
				Data.ggd.TargetBase = target.Select (t => t.FreeCell != 0 ? 0 : t[t.Count - 1].Range).ToArray ();
				for (int i = 0; i < target.Length; i++)
					target[i].TargetBase = Data.ggd.TargetBase[i];
			}
		}
	}
}
