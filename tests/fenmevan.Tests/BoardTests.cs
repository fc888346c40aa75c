using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Views;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The standard engine (Board) as the app joins it, played on screen.
	public class BoardTests
	{
		static Deck2[] Tableau => App.Pile<Deck2[]>("deck");
		static Deck[] Foundations => App.Pile<Deck[]>("target");
		static Deck Stock => App.Pile<Deck>("coloda");
		static Deck3 Waste => App.Pile<Deck3>("coloda3");
		static bool Red(Card c) => c.Suit > 1;

		// a card half covered by the next one is grabbed by its visible top strip
		static void Drag(Card c, View to)
		{
			var a = Host.ScreenBounds(c);
			var b = Host.ScreenBounds(to);
			Host.Drag(a.CenterX(), a.Top + 8, b.CenterX(), b.CenterY());
		}

		static void Tap(Card c)
		{
			var r = Host.ScreenBounds(c);
			Host.Tap(r.CenterX(), r.Top + 8);
		}

		static void DoubleTap(Card c)
		{
			Tap(c);
			Tap(c);
		}

		static void TapUndo() => App.Tap("@");

		static string Layout() => string.Join("|", Tableau.Select(d => string.Join(",", d.Select(c => c.Suit + ":" + c.Range + (c.Back ? "b" : ""))))) + "|" + Stock.Count + "|" + Waste.Count + "|" + Foundations.Sum(f => f.Count);

		[Fact]
		public void KlondikeDealsAndTheStockTurnsToTheWasteAndIsRedealt()
		{
			App.Start();
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Tableau.Select(d => d.Count));
			Assert.All(Tableau, d => Assert.True(!d.Last().Back && d.Take(d.Count - 1).All(c => c.Back)));
			Assert.Equal(24, Stock.Count);
			Assert.Equal(52, Tableau.SelectMany(d => d).Concat(Stock).Select(c => c.Suit * 16 + c.Range).Distinct().Count());

			App.Tap(Stock.view);
			Assert.Equal(23, Stock.Count);
			Assert.Single(Waste);
			Assert.False(Waste[0].Back);
			for (int i = 0; i < 23; i++)
				App.Tap(Stock.view);
			Assert.Empty(Stock);

			App.Tap(Stock.view);
			Assert.Equal(24, Stock.Count);
			Assert.Empty(Waste);
		}

		[Fact]
		public void KlondikeCardMovesOnScreenTurnsTheCardBelowAndUndoPutsItBack()
		{
			App.Start();
			string before = Layout();
			var move = Tableau.SelectMany(s => Tableau.Where(t => t.Count > 0 && t != s).Select(t => (c: s.Last(), t)))
				.First(m => m.t.Last().Range == m.c.Range + 1 && Red(m.t.Last()) != Red(m.c) && m.c.pd.Count > 1);
			var from = (Deck2)move.c.pd;
			int n = from.Count;

			Drag(move.c, move.t.view);
			Assert.Same(move.t, move.c.pd);
			Assert.Equal(n - 1, from.Count);
			Assert.False(from.Last().Back);

			TapUndo();
			Assert.Equal(before, Layout());
		}

		// loads a position written in the board's own save format (Data.ToStream, then the piles the test names)
		internal static void Load(params (byte tag, int i, (int s, int r)[] cards)[] piles)
		{
			var ms = new MemoryStream();
			Data.ToStream(ms);
			foreach (var pile in piles)
			{
				var p = new Cards();
				foreach (var c in pile.cards)
					p.Add(new Card(c.s, c.r));
				p.SaveToStream(new byte[] { pile.tag, pile.tag, pile.tag, (byte)pile.i }, ms);
			}
			Assert.True(Data.board.LoadState(ms.ToArray()));
			Host.Settle();
		}

		internal const byte Col = 211, Found = 212, StockPile = 213, WastePile = 214, ReservePile = 217;
		// Calculation's Three foundation holding its thirteen cards, King on top (index 0 is the top card)
		internal static readonly (int, int)[] CalculationsFullThreePile = new[] { 13, 10, 7, 4, 1, 11, 8, 5, 2, 12, 9, 6, 3 }.Select((r, i) => (i % 4, r)).ToArray();
		static (int, int)[] Run(int suit, int from, int to) => Enumerable.Range(to, from - to + 1).Reverse().Select(r => (suit, r)).ToArray();

		[Fact]
		public void KlondikeCardDraggedOffItsColumnToAFoundationLiesOnThePile()
		{
			App.Start();
			var ace = Tableau.Select(d => d.Last()).First(c => c.Range == 1 && c.posY > 0);
			Drag(ace, Foundations[0].view);
			Assert.Same(Foundations[0], ace.pd);
			Assert.Equal(Host.ScreenBounds(Foundations[0].view).ToString(), Host.ScreenBounds(ace).ToString());
		}

		[Fact]
		public void KlondikeAutoFinishesWhenAllIsOpenAndEndsInAWin()
		{
			App.Start();
			var states = new System.Collections.Generic.List<BoardState>();
			Data.board.statechanged += (s, e) => states.Add(e.Type);
			// foundations A..J, the kings and queens left, the stock empty
			Load((Col, 0, new[] { (2, 13), (1, 12) }), (Col, 1, new[] { (0, 13), (3, 12) }), (Col, 2, new[] { (1, 13), (2, 12) }), (Col, 3, new[] { (3, 13) }),
				(Found, 0, Run(0, 11, 1)), (Found, 1, Run(1, 11, 1)), (Found, 2, Run(2, 11, 1)), (Found, 3, Run(3, 11, 1)), (WastePile, 1, new[] { (0, 12) }));
			Assert.Equal(1, Waste.Count);

			Drag(Waste.Last(), Foundations[0].view);

			Assert.Contains(BoardState.AutoFinish, states);
			Assert.Equal(BoardState.Win, states.Last());
			Assert.All(Foundations, f => Assert.Equal(13, f.Count));
			Assert.Empty(Tableau.SelectMany(d => d));
			Assert.NotNull(Host.FindByText("You won!"));
			Assert.Equal(1, mUtils.Stat.w[(int)Games.ONECARD]);
		}

		[Fact]
		public void ParisienneGathersItsPilesInOrderIntoTheEmptyStockForEachOfItsThreeRedealsThenRefuses()
		{
			App.Start(Games.PARISIENNE);
			for (int redeal = 0; redeal < 3; redeal++)
			{
				while (Stock.Count > 0)
					App.Tap(Stock.view);
				var piles = Tableau.SelectMany(d => d).ToList();
				App.Tap(Stock.view);
				Assert.Equal(piles, Stock.ToList());
				Assert.Empty(Tableau.SelectMany(d => d));
			}
			while (Stock.Count > 0)
				App.Tap(Stock.view);
			string end = Layout();
			App.Tap(Stock.view);
			Assert.Equal(end, Layout());
		}

		[Fact]
		public void TwoWays3FillsAnEmptyPileWithAnyCardBeforeAndAfterAFirstMove()
		{
			App.Start(Games.TWOWAYS3);
			Load((Found, 0, new[] { (3, 13) }), (Found, 1, new[] { (1, 1) }), (Found, 2, new[] { (3, 9) }), (Found, 3, new[] { (1, 9) }),
				(Col, 1, new[] { (0, 10) }), (Col, 2, new[] { (2, 12) }));
			var (ten, queen) = (Tableau[1].Last(), Tableau[2].Last());

			Drag(ten, Tableau[0].view);
			Assert.Same(Tableau[0], ten.pd);
			Drag(queen, Tableau[1].view);
			Assert.Same(Tableau[1], queen.pd);
		}

		[Fact]
		public void BusyFivesUpFoundationTurnsFromKingToAceSoAllHundredAndFourCardsGoHome()
		{
			App.Start(Games.BUSYFIVES);
			Load((Found, 0, Run(0, 13, 5)), (Col, 0, new[] { (0, 1) }));
			var ace = Tableau[0].Last();

			Drag(ace, Foundations[0].view);

			Assert.Same(Foundations[0], ace.pd);
		}

		[Fact]
		public void FormicFillsAGapWithACardOneRankBelowADealtFoundationWhicheverCardIsTouchedFirst()
		{
			App.Start(Games.FORMIC);
			Load((Found, 0, new[] { (0, 9) }), (Found, 1, new[] { (1, 8) }), (Found, 2, new[] { (2, 3) }), (Found, 3, new[] { (3, 2) }),
				(Col, 1, new[] { (0, 6) }), (Col, 2, new[] { (1, 5) }), (Col, 3, new[] { (2, 7) }));
			var (six, five, seven) = (Tableau[1].Last(), Tableau[2].Last(), Tableau[3].Last());

			Drag(six, Tableau[0].view);
			Assert.Same(Tableau[1], six.pd);
			Drag(five, Tableau[0].view);
			Assert.Same(Tableau[2], five.pd);
			Drag(seven, Tableau[0].view);
			Assert.Same(Tableau[0], seven.pd);
		}

		[Fact]
		public void PonyTailDealsItsEightFoundationsAnAceAndAKingOfEachSuitInEveryDeal()
		{
			foreach (var g in new[] { Games.PONYTAIL, Games.PONYTAILRELAXED })
			{
				App.Start(g);
				for (int deal = 0; deal < 5; deal++)
				{
					Assert.Equal(new[] { (0, 1), (1, 1), (2, 1), (3, 1), (0, 13), (1, 13), (2, 13), (3, 13) }, Foundations.Select(f => (f.Single().Suit, f.Single().Range)));
					App.Tap("E");
					App.Tap("New game");
				}
			}
		}

		[Fact]
		public void CitadelDealsEachCardHomeOnlyOntoTheAceOfItsSuit()
		{
			App.Start(Games.CITADEL);
			for (int deal = 0; deal < 5; deal++)
			{
				foreach (var f in Foundations)
				{
					Assert.All(f, c => Assert.Equal(f.Single(a => a.Range == 1).Suit, c.Suit));
					Assert.Equal(Enumerable.Range(1, f.Count), f.Select(c => c.Range).OrderBy(r => r));
				}
				App.Tap("E");
				App.Tap("New game");
			}
		}

		[Fact]
		public void CalculationsFoundationHoldingItsThirteenCardsRefusesTheCardItsStepWrapsTo()
		{
			App.Start(Games.CALCULATION);
			Load((Found, 2, CalculationsFullThreePile), (Col, 0, new[] { (2, 3) }));
			var three = Tableau[0].Last();

			Drag(three, Foundations[2].view);
			Assert.Same(Tableau[0], three.pd);
			DoubleTap(three);
			Assert.Equal(13, Foundations[2].Count);
		}

		[Fact]
		public void YukonMovesAnOpenCardWithAllCardsOnItOffTheClosedOnes()
		{
			App.Start(Games.YUKON);
			Assert.Equal(new[] { 1, 6, 7, 8, 9, 10, 11 }, Tableau.Select(d => d.Count));
			Assert.Empty(Stock);
			var move = Tableau.SelectMany(s => s.Where(c => !c.Back && c.posY > 0 && s[c.posY - 1].Back && c.posY < s.Count - 1))
				.SelectMany(c => Tableau.Where(t => t != c.pd && t.Last().Range == c.Range + 1 && Red(t.Last()) != Red(c)).Select(t => (c, t)))
				.First();
			var from = (Deck2)move.c.pd;
			var group = from.Skip(move.c.posY).ToList();

			Tap(move.c);
			Tap(move.t.Last());

			Assert.Equal(group, move.t.Skip(move.t.Count - group.Count));
			Assert.False(from.Last().Back);
		}

		[Fact]
		public void NoumeaDragsAGroupRegardlessOfSequenceAsATapMovesIt()
		{
			App.Start(Games.NOUMEA);
			bool mixed(Card c) => Enumerable.Range(c.posY + 1, ((Deck2)c.pd).Count - c.posY - 1).Any(i => Red(((Deck2)c.pd)[i]) == Red(((Deck2)c.pd)[i - 1]));
			var (c, to) = (from d in Tableau from x in d where !x.Back && mixed(x)
				from t in Tableau where t != d && t.Count > 0 && t.Last().Range == x.Range + 1 && Red(t.Last()) != Red(x) select (x, t)).First();
			int n = ((Deck2)c.pd).Count - c.posY;

			Drag(c, to.view);

			Assert.Same(to, c.pd);
			Assert.Same(to, to.Last().pd);
			Assert.Equal(c, to[to.Count - n]);
		}

		[Fact]
		public void ARegardlessOfSuitGameBuildsOnTheCardsOwnSuitAndSwedishPatienceBuildsOnlyInOtherSuits()
		{
			foreach (var (g, takes) in new[] { (Games.BELEAGUEREDCASTLE, true), (Games.SWEDISH, false) })
			{
				(Card c, Deck2 to) move = default;
				for (int i = 0; i < 20 && move.c == null; i++)
				{
					App.Start(g);
					move = (from d in Tableau where d.Count > 0 from t in Tableau where t.Count > 0 && t.Last().Suit == d.Last().Suit && t.Last().Range == d.Last().Range + 1 select (d.Last(), t)).FirstOrDefault();
				}
				string before = Layout();

				Drag(move.c, move.to.view);

				Assert.True(takes == (move.c.pd == move.to), g.ToString());
				if (!takes)
					Assert.Equal(before, Layout());
			}
		}

		[Fact]
		public void GamesWithoutAStockDealEveryCardOntoTheBoard()
		{
			foreach (var g in new[] { Games.NOUMEA, Games.SCARAB, Games.TWINFLOWER, Games.FORT, Games.THEOLDCASTLE, Games.FULLMOON,
				Games.NEEDLEII, Games.TRAFFIC, Games.WUPSIDEDOWN, Games.NARPATI })
			{
				App.Start(g);
				Assert.True(App.Pile<Cards>("coloda").Count == 0, g + " keeps cards in a stock it doesn't show");
			}
		}

		[Fact]
		public void CamomilePlaysAnyCardOfItsBouquet()
		{
			App.Start(Games.CAMOMILE);
			var bouquet = Tableau.Last();
			Assert.Equal(16, bouquet.Count);
			var (b, to) = (from x in bouquet.Take(15) from t in Tableau.Take(6) where t.Last().Range == x.Range + 1 select (x, t)).First();

			Tap(b);
			Assert.Same(b, bouquet.Last());
			Looper.Advance(300);
			Drag(b, to.view);

			Assert.Same(to, b.pd);
			Assert.Equal(15, bouquet.Count);
		}

		[Fact]
		public void FreeCellTakesOneCardAndLimitsGroupMovesToTheFreeCells()
		{
			App.Start(Games.FREECELL);
			Assert.Equal(new[] { 7, 7, 7, 7, 6, 6, 6, 6 }, Tableau.Select(d => d.Count));
			var top = Tableau[0].Last();
			Drag(top, Foundations[0].view);
			Assert.Same(Foundations[0], top.pd);
			Drag(Tableau[1].Last(), Foundations[0].view);
			Assert.Single(Foundations[0]);

			// with the rule on in the settings, three cells taken: two cards may move together, not three
			mUtils.mSettings.SaveInt("fcr", 1);
			App.Restart();
			Assert.Equal(Games.FREECELL, Data.mode);
			Load((Found, 0, new[] { (0, 1) }), (Found, 1, new[] { (1, 1) }), (Found, 2, new[] { (2, 1) }),
				(Col, 0, new[] { (0, 9), (2, 8), (1, 7) }), (Col, 1, new[] { (3, 10) }), (Col, 2, new[] { (0, 13) }), (Col, 3, new[] { (1, 13) }),
				(Col, 4, new[] { (2, 13) }), (Col, 5, new[] { (3, 13) }), (Col, 6, new[] { (0, 12) }), (Col, 7, new[] { (1, 12) }));
			Drag(Tableau[0][0], Tableau[1].view);
			Assert.Equal(3, Tableau[0].Count);
			Drag(Foundations[0][0], Foundations[4].view);
			Assert.Single(Foundations[4]);
			Drag(Tableau[0][0], Tableau[1].view);
			Assert.Empty(Tableau[0]);
			Assert.Equal(4, Tableau[1].Count);
		}

		// the drop is checked once, so one auto-finish carries the other cards home
		[Fact]
		public void FreeCellCardDraggedOntoItsFoundationStartsTheAutoFinishThatEndsInAWin()
		{
			App.Start(Games.FREECELL);
			var states = new List<BoardState>();
			Data.board.statechanged += (s, e) => states.Add(e.Type);
			Load((Found, 0, new[] { (2, 3) }), (Found, 4, Run(0, 13, 1)), (Found, 5, Run(1, 13, 1)), (Found, 6, Run(2, 2, 1)), (Found, 7, Run(3, 13, 1)),
				(Col, 0, Run(2, 13, 4)));

			Drag(Foundations[0][0], Foundations[6].view);
			Host.Settle();

			Assert.Contains(BoardState.AutoFinish, states);
			Assert.Equal(BoardState.Win, states.Last());
			Assert.Equal(13, Foundations[6].Count);
			Assert.NotNull(Host.FindByText("You won!"));
		}

		// JOKERH: the card a foundation joker stands for may still be played there, taking the joker's place
		[Fact]
		public void JokerCellAutoFinishPlaysTheCardThatAFoundationJokerStandsForIntoItsPlaceAndWins()
		{
			App.Start(Games.JOKERCELL);
			var states = new List<BoardState>();
			Data.board.statechanged += (s, e) => states.Add(e.Type);
			Load((Found, 0, new[] { (0, Card.Joker) }), (Found, 4, Run(0, 2, 1)), (Found, 5, Run(1, 13, 1)), (Found, 6, Run(2, 13, 1)), (Found, 7, Run(3, 13, 1)),
				(Col, 0, Run(0, 13, 4)), (Col, 1, new[] { (0, 3) }));

			Drag(Foundations[0][0], Foundations[4].view);
			Host.Settle();

			Assert.Equal(BoardState.Win, states.Last());
			Assert.Equal(14, Foundations[4].Count);
		}

		// a joker goes on a foundation of its own colour (suits 0 and 1 red, 2 and 3 black), so one of the dealt pair is black
		[Fact]
		public void JokerCellDealsOneJokerOfEachColourSoABlackFoundationTakesAJoker()
		{
			App.Start(Games.JOKERCELL);
			var jokers = Tableau.SelectMany(d => d).Where(c => c.Range == Card.Joker).Select(c => c.Suit).ToArray();
			Assert.Equal(2, jokers.Length);
			// a King in a free cell keeps the board from finishing itself
			Load((Found, 0, new[] { (0, 13) }), (Found, 4, new[] { (0, 1) }), (Found, 5, new[] { (1, 1) }), (Found, 6, new[] { (2, 1) }), (Found, 7, new[] { (3, 1) }),
				(Col, 0, new[] { (jokers[0], Card.Joker) }), (Col, 1, new[] { (jokers[1], Card.Joker) }));
			Drag(Tableau[0][0], Foundations[6].view);
			Drag(Tableau[1][0], Foundations[6].view);
			Assert.Equal(2, Foundations[6].Count);
			Assert.Equal(Card.Joker, Foundations[6][0].Range);
		}

		// standard scoring: minus 15 points for each card moved back from a foundation or a free cell
		[Fact]
		public void AlbatrossTakesACardDraggedFromAFoundationOntoAnEmptyWingForFifteenPoints()
		{
			App.Start(Games.ALBATROS);
			Load((Found, 0, new[] { (1, 9) }), (Col, 1, new (int, int)[0]));
			var nine = Foundations[0][0];
			Data.s4et = 100;
			Drag(nine, Tableau[1].view);
			Assert.Same(Tableau[1], nine.pd);
			Assert.Equal(85, Data.s4et);
		}

		// King Albert's reserves take a card back, as free cells, so a card parked in one and taken back scores nothing
		[Fact]
		public void KingAlbertChargesFifteenPointsForACardMovedFromAReserveCellToTheTableau()
		{
			App.Start(Games.KINGALBERT);
			Load((Col, 0, new[] { (0, 13) }), (Col, 1, new[] { (3, 12) }), (ReservePile, 0, new (int, int)[0]));
			var reserve = App.Pile<DeckUniversal[]>("reserve");
			Data.s4et = 100;
			Drag(Tableau[1][0], reserve[0].view);
			Assert.Single(reserve[0]);
			Drag(reserve[0][0], Tableau[0].view);
			Assert.Equal(2, Tableau[0].Count);
			Assert.Equal(85, Data.s4et);
		}

		// the end is checked after a card dragged from a reserve cell onto a foundation, as after one dragged from the waste
		[Fact]
		public void KingAlbertIsWonByTheLastCardDraggedFromAReserveCellOntoItsFoundation()
		{
			App.Start(Games.KINGALBERT);
			var states = new List<BoardState>();
			Data.board.statechanged += (s, e) => states.Add(e.Type);
			Load((Found, 0, Run(0, 12, 1)), (Found, 1, Run(1, 13, 1)), (Found, 2, Run(2, 13, 1)), (Found, 3, Run(3, 13, 1)), (ReservePile, 0, new[] { (0, 13) }));
			var reserve = App.Pile<DeckUniversal[]>("reserve");
			Drag(reserve[0][0], Foundations[0].view);
			Assert.Equal(13, Foundations[0].Count);
			Assert.Contains(BoardState.Win, states);
		}

		// the Ganjifa board (t8) checks the end after the waste card is dragged onto a foundation, as the standard board does
		[Fact]
		public void KlondikeSixIsWonByTheLastWasteCardDraggedOntoItsFoundation()
		{
			App.Start(Games.KLONDIKE6);
			var states = new List<BoardState>();
			Data.board.statechanged += (s, e) => states.Add(e.Type);
			Load(Enumerable.Range(0, 6).Select(i => (Found, i, Run(i, i == 0 ? 11 : 12, 1))).Append((WastePile, 1, new[] { (0, 12) })).ToArray());
			var found = App.Pile<Deck[]>("target");
			Drag(App.Pile<Deck3>("coloda3").Last(), found[0].view);
			Assert.Equal(12, found[0].Count);
			Assert.Contains(BoardState.Win, states);
		}

		[Fact]
		public void EngineerSendsADoubleTappedFreeCellCardOntoTheTableauForFifteenPoints()
		{
			App.Start(Games.ENGINEER);
			Load(Enumerable.Range(0, 8).Select(i => (Col, i, new[] { i == 1 ? (0, 9) : (1, 13) })).Append((Found, 0, new[] { (0, 8) })).ToArray());
			Data.s4et = 100;
			DoubleTap(Foundations[0][0]);
			Assert.Empty(Foundations[0]);
			Assert.Equal(8, Tableau[1].Last().Range);
			Assert.Equal(85, Data.s4et);
		}

		// a selected card tapped into a column goes onto its last card only: a covered Nine it would fit does not take it
		[Fact]
		public void KingAlbertKeepsAReserveCardWhenACoveredCardItFitsIsTapped()
		{
			App.Start(Games.KINGALBERT);
			Load((Col, 0, new[] { (1, 9), (1, 5) }), (Col, 1, new[] { (0, 9) }), (ReservePile, 0, new[] { (2, 8) }));
			var reserve = App.Pile<DeckUniversal[]>("reserve");
			var eight = reserve[0][0];
			Tap(eight);
			Tap(Tableau[0][0]);
			Assert.Same(reserve[0], eight.pd);
			Assert.Equal(2, Tableau[0].Count);
			Tap(eight);
			Tap(Tableau[1][0]);
			Assert.Empty(reserve[0]);
			Assert.Equal((2, 8), (Tableau[1].Last().Suit, Tableau[1].Last().Range));
		}

		[Fact]
		public void GolfPlaysARankNextToTheFoundationAndTurnsTheStock()
		{
			App.Start(Games.GOLF);
			Assert.All(Tableau, d => Assert.Equal(5, d.Count));
			Assert.All(Tableau.SelectMany(d => d), c => Assert.False(c.Back));
			int stock = Stock.Count;
			if (Foundations[0].Count == 0)
				App.Tap(Stock.view);
			Card play;
			while ((play = Tableau.Where(d => d.Count > 0).Select(d => d.Last()).FirstOrDefault(c => System.Math.Abs(c.Range - Foundations[0][0].Range) == 1)) == null && Stock.Count > 0)
				App.Tap(Stock.view);
			Assert.True(Stock.Count < stock);
			Assert.NotNull(play);
			int n = Foundations[0].Count;

			Drag(play, Foundations[0].view);

			Assert.Same(Foundations[0][0], play);
			Assert.Equal(n + 1, Foundations[0].Count);
		}

		[Fact]
		public void SpiderRemovesAFullSuitRunToAFoundation()
		{
			App.Start(Games.SPIDER);
			Assert.Equal(104, Tableau.Sum(d => d.Count) + Stock.Count);
			Load((Col, 0, Run(0, 13, 2)), (Col, 1, new[] { (1, 5), (0, 1) }), (Col, 2, new[] { (2, 4) }));
			Drag(Tableau[1].Last(), Tableau[0].view);
			Assert.Equal(13, Tableau[0].Count);

			DoubleTap(Tableau[0][0]);

			Assert.Empty(Tableau[0]);
			Assert.Equal(13, Foundations.Single(f => f.Count > 0).Count);
		}

		[Fact]
		public void EightLegionsRemovesAFullSuitRunOfItsTwelveRanksAndIsWon()
		{
			App.Start(Games.EIGHTLEGIONS);
			// seven suits removed, the eighth on the tableau
			Load(Enumerable.Range(0, 7).Select(s => (Found, s, Run(s, 12, 1))).Append((Col, 0, Run(7, 12, 1))).ToArray());

			DoubleTap(Tableau[0][0]);

			Assert.Empty(Tableau[0]);
			Assert.All(Foundations, f => Assert.Equal(12, f.Count));
			Assert.NotNull(Host.FindByText("You won!"));
		}

		[Fact]
		public void PyramidRemovesFreeCardsThatMakeThirteen()
		{
			App.Start(Games.PYRAMID);
			var work = App.Pile<DeckH>("work");
			var found = App.Pile<Deck[]>("target")[0];
			var isFree = Data.board.GetType().GetMethod("IsCardFree", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.Equal(28, work.Count);
			(Card a, Card b) pair = default;
			for (int i = 0; i < 30 && found.Count == 0; i++)
			{
				var open = work.Where(c => !c.Disabled && (bool)isFree.Invoke(Data.board, new object[] { c, true })).ToList();
				var waste = App.Pile<Deck3[]>("coloda3").Where(w => w.Count > 0).Select(w => w.Last());
				pair = open.SelectMany(a => open.Concat(waste).Where(b => b != a && a.Range + b.Range == 13 || b == a && a.Range == 13).Select(b => (a, b))).FirstOrDefault();
				if (pair.a == null)
				{
					App.Tap(App.Pile<DeckC>("coloda").view);
					continue;
				}
				var wrong = pair.a.Range == 13 ? null : open.FirstOrDefault(c => c != pair.a && c.Range != 13 && c.Range + pair.a.Range != 13);
				if (wrong != null)
				{
					App.Tap(wrong);
					App.Tap(pair.a);
					Assert.Empty(found);
					App.Tap(pair.a);
					Looper.Advance(1000);
				}
				if (pair.b != pair.a)
					App.Tap(pair.b);
				App.Tap(pair.a);
			}
			Assert.NotNull(pair.a);
			Assert.True(pair.a.Disabled);
			Assert.Equal(13, found.Sum(c => c.Range));
		}

		[Fact]
		public void PyramidTurnsItsWasteBackIntoTheEmptyStockOnATapForEachOfItsTwoRedealsThenRefuses()
		{
			App.Start(Games.PYRAMID);
			var stock = App.Pile<DeckC>("coloda");
			var waste = App.Pile<Deck3[]>("coloda3")[0];
			var passed = App.Pile<Cards[]>("list")[0];
			// a tap at a player's pace: two quick taps on one card are a double tap
			void tapStock()
			{
				Looper.Advance(300);
				App.Tap(stock.view);
			}
			string shown() => ((ViewGroup)stock.view).GetChildAt(0) is BaseStack b ? b.Text : null;
			foreach (var left in new[] { "2", "1", "<" })
			{
				while (stock.Count > 0)
					tapStock();
				Assert.Equal(left, shown());
				var cards = passed.Concat(waste).ToList();
				tapStock();
				if (left == "<")
				{
					Assert.Empty(stock);
					Assert.Equal(cards, passed.Concat(waste));
				}
				else
				{
					Assert.Equal(cards.Count, stock.Count);
					Assert.Empty(waste);
				}
			}
		}

		[Fact]
		public void PyramidWithReserveTakesAFreeCardIntoItsCellAndPairsItFromThereAndUndoPutsItBack()
		{
			App.Start(Games.RESERVEDPYRAMID);
			// a pyramid whose bottom row starts with an Eight and a Five
			var rest = Enumerable.Range(0, 4).SelectMany(s => Enumerable.Range(1, 13).Select(r => (s, r))).Where(c => c != (0, 8) && c != (1, 5)).ToList();
			Load((Col, 1, rest.Take(21).Append((0, 8)).Append((1, 5)).Concat(rest.Skip(21).Take(5)).ToArray()));
			var work = App.Pile<DeckH>("work");
			var (discard, cell) = (Foundations[0], Foundations[1]);
			var (eight, five) = (work[21], work[22]);

			Tap(eight);
			App.Tap(cell.view);
			Assert.True(eight.Disabled);
			Assert.Equal((0, 8, false), (cell.Single().Suit, cell.Single().Range, cell.Single().Back));

			Drag(five, cell[0]);
			Assert.Empty(cell);
			Assert.True(five.Disabled);
			Assert.Equal(13, discard.Sum(c => c.Range));

			// undo loads the piles anew
			TapUndo();
			Assert.Equal((0, 8), (Foundations[1].Single().Suit, Foundations[1].Single().Range));
			Assert.False(App.Pile<DeckH>("work")[22].Disabled);
		}

		[Fact]
		public void LogicPlacesTheDrawnCardOnlyBesideARankOneApart()
		{
			App.Start(Games.LOGIC);
			var grid = App.Pile<DeckMT[]>("deck");
			var hand = Foundations[0];
			Assert.Single(grid.SelectMany(r => r), c => c.Range != 0);
			Assert.Equal(51, Stock.Count);
			bool next(Card a, Card b) => b.Range != 0 && (Data.NextRange(a.Range, 1) == b.Range || Data.NextRange(a.Range, -1) == b.Range);
			bool fits(Card slot, Card c) => slot.Range == 0 && new[] { (slot.row - 1, slot.col), (slot.row + 1, slot.col), (slot.row, slot.col - 1), (slot.row, slot.col + 1) }
				.Any(p => p.Item1 >= 0 && p.Item1 < grid.Length && p.Item2 >= 0 && p.Item2 < grid[p.Item1].Count && next(c, grid[p.Item1][p.Item2]));
			Card good = null;
			while (good == null && Stock.Count > 0)
			{
				App.Tap(Stock.view);
				good = grid.SelectMany(r => r).FirstOrDefault(s => fits(s, hand[0]));
			}
			var card = hand[0];
			var bad = grid.SelectMany(r => r).First(s => s.Range == 0 && !fits(s, card));

			App.Tap(bad);
			Assert.Equal(0, bad.Range);
			Assert.Same(card, hand[0]);

			App.Tap(good);
			Assert.Equal((card.Suit, card.Range), (good.Suit, good.Range));
			Assert.DoesNotContain(card, hand);
		}

		[Fact]
		public void LogicHitTakesACardBesideAMarkOnlyIfItFitsTheMarksRank()
		{
			App.Start(Games.LOGICHIT);
			var cells = App.Pile<DeckMT[]>("deck").SelectMany(r => r).ToList();
			var hand = Foundations[0];
			IEnumerable<Card> around(Card s) => cells.Where(c => System.Math.Abs(c.row - s.row) + System.Math.Abs(c.col - s.col) == 1);
			var mark = cells.First(c => c.EmptySuit);
			var slot = around(mark).First(s => s.Range == 0 && !s.Disabled && around(s).All(n => n == mark || n.Range == 0));
			bool fits(Card c) => c.Range == mark.Range || Data.NextRange(c.Range, 1) == mark.Range || Data.NextRange(c.Range, -1) == mark.Range;
			// a heart: the mark's place holds suit 0 as no suit
			while (Stock.Count > 0 && (hand[0].Suit != 0 || fits(hand[0])))
				App.Tap(Stock.view);
			var card = hand[0];
			Tap(card);
			Tap(slot);
			Assert.Equal(0, slot.Range);
			Assert.Same(card, hand[0]);
		}
	}
}
