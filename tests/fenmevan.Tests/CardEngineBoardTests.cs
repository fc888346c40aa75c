using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	public class CardEngineBoardTests
	{
		readonly List<BoardEventArgs> events = new List<BoardEventArgs>();

		// App.StartBoard, with the states the board raises recorded
		CGameEngine Start(Games game)
		{
			var b = App.StartBoard(game);
			b.statechanged += (s, e) => events.Add(e);
			return b;
		}

		bool Won => events.Any(e => e.Type == BoardState.Win);
		bool Lost => events.Any(e => e.Type == BoardState.None && e.Msg != null && e.Msg.Contains(Res("YOULOST")));

		// a tap at a player's pace: two taps on one card within 250 ms of the clock are a double tap
		static void Tap(View v)
		{
			Looper.Advance(300);
			App.Tap(v);
		}

		static void Drag(View c, View to)
		{
			var a = Host.ScreenBounds(c);
			var b = Host.ScreenBounds(to);
			Looper.Advance(300);
			Host.Drag(a.CenterX(), a.Top + 8, b.CenterX(), b.CenterY());
		}

		static bool Fits(Card c, Card on) => on.Range == c.Range + 1 && (on.Suit > 1) != (c.Suit > 1);

		static string Res(string name) => mUtils.Res.ByName(name);

		static IEnumerable<View> Views(View v)
		{
			if (v.Visibility != ViewStates.Visible)
				yield break;
			yield return v;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					foreach (var c in Views(g.GetChildAt(i)))
						yield return c;
		}

		static List<View> Board => Views(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl)).ToList();
		static List<Card> Cards => Board.OfType<Card>().ToList();

		// what the board shows: its cards, tiles and texts in view order
		static string Position() => string.Join(" ", Board.Select(v => v switch
		{
			Card c => $"{c.Suit}.{c.Range}{(c.Back ? "b" : "")}@{Host.ScreenBounds(c).Left},{Host.ScreenBounds(c).Top}",
			Domino d => $"{d.TOP}:{d.BOTTOM}",
			TextView t => t.Text,
			_ => null
		}).Where(s => !string.IsNullOrEmpty(s)));

		// saves the position, plays a move, loads the save and finds the saved position again
		static void RoundTrip(CGameEngine b, Action move)
		{
			string before = Position();
			var ms = new MemoryStream();
			Assert.True(b.SaveStateToStream(ms, false));
			move();
			Assert.NotEqual(before, Position());
			Assert.True(b.LoadState(ms.ToArray()));
			Host.Settle();
			Assert.Equal(before, Position());
		}

		[Fact]
		public void AccordionMovesACardOntoItsLeftNeighbourOrThreeLeftOfTheSameSuitOrRank()
		{
			var b = Start(Games.ACCORDION);
			var row = Cards;
			Assert.Equal(52, row.Count);
			var screen = Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl));
			bool match(Card x, Card y) => x.Suit == y.Suit || x.Range == y.Range;
			int i = Enumerable.Range(3, 49).First(k => Host.ScreenBounds(row[k]).Bottom < screen.Bottom && (match(row[k], row[k - 1]) || match(row[k], row[k - 3])));
			int j = match(row[i], row[i - 1]) ? i - 1 : i - 3;
			int no = Enumerable.Range(2, 40).First(k => match(row[k], row[k - 2]));
			Tap(row[no]);
			Tap(row[no - 2]);
			Assert.Equal(52, Cards.Count);
			Tap(row[no - 2]);
			RoundTrip(b, () =>
			{
				int s = row[i].Suit, r = row[i].Range;
				Tap(row[i]);
				Tap(row[j]);
				Assert.Equal(51, Cards.Count);
				Assert.Equal((s, r), (Cards[j].Suit, Cards[j].Range));
			});
		}

		[Fact]
		public void AccordionDragsACardOntoItsNeighbour()
		{
			Start(Games.ACCORDION);
			var row = Cards;
			int i = Enumerable.Range(1, 51).First(k => row[k].Suit == row[k - 1].Suit || row[k].Range == row[k - 1].Range);
			var (s, r) = (row[i].Suit, row[i].Range);
			Drag(row[i], row[i - 1]);
			Assert.Equal(51, Cards.Count);
			Assert.Equal((s, r), (Cards[i - 1].Suit, Cards[i - 1].Range));
		}

		[Fact]
		public void FlipEmDealsFromTheWasteAgainAfterTheFirstEight()
		{
			Start(Games.FLIPEM);
			var waste = App.Pile<DeckFan>("coloda3");
			int n = waste.Count;
			Tap(waste[4]);
			Tap(waste[4]);
			Assert.Equal(n - 16, waste.Count);
		}

		[Fact]
		public void FlipEmLeavesAOneCardCellAsItIsWhenTapped()
		{
			Start(Games.FLIPEM);
			var cell = App.Pile<DeckUniversal[]>("work")[0];
			var c = Assert.Single(cell);
			Tap(c);
			Assert.Same(c, Assert.Single(cell));
		}

		// with animation off a deal from the waste is checked for the end, as the animated deal is
		[Fact]
		public void FlipEmIsWonByADealThatTurnsEveryCellToOneColourWithAnimationOff()
		{
			Start(Games.FLIPEM);
			Card.SAnimation = false;
			var waste = App.Pile<DeckFan>("coloda3");
			// the eight cards dealt next, one onto each cell, all black
			foreach (var c in waste.Skip(waste.Count - 8))
				c.set(c.Suit % 2);
			Tap(waste[4]);
			Assert.True(Won);
		}

		[Fact]
		public void PairRemovesTwoFreeCardsThatMakeThirteen()
		{
			var b = Start(Games.TOTALPAIR);
			List<Card> free() => Cards.Where(c => !c.Back && c.pd != null && c.pd[c.pd.Count - 1] == c).ToList();
			(Card, Card) pair = default;
			for (int t = 0; t < 24 && pair.Item1 == null; t++)
			{
				var f = free();
				pair = (from x in f from y in f where x.Range + y.Range == 13 select (x, y)).FirstOrDefault();
				if (pair.Item1 == null)
					Tap(Cards.First(c => c.Back && c.pd.Count > 0 && Host.ScreenBounds(c).Top < 100));
			}
			Assert.NotNull(pair.Item1);
			var odd = free().Where(c => c.Range < 13).ToList();
			var (a, z) = (from x in odd from y in odd where x != y && x.Range + y.Range != 13 select (x, y)).First();
			int n = Cards.Count;
			Tap(a);
			Tap(z);
			Assert.Equal(n, Cards.Count);
			Tap(z);
			RoundTrip(b, () =>
			{
				Tap(pair.Item1);
				Tap(pair.Item2);
				Assert.DoesNotContain(pair.Item1, free());
				Assert.DoesNotContain(pair.Item2, free());
			});
		}

		// with animation off the gaps of a removed pair are refilled and the board takes the next tap
		[Fact]
		public void GravityTakesTapsAfterAPairIsRemovedWithAnimationOff()
		{
			Start(Games.GRAVITY);
			Card.SAnimation = false;
			var cards = App.Pile<DeckMT[]>("deck").SelectMany(d => d).ToList();
			bool free(Card c) => c.Range > 0 && !c.Back && !Data.IsPair(c, null);
			var (a, b) = (from x in cards from y in cards where x != y && free(x) && free(y) && Math.Abs(x.row - y.row) <= 1 && Math.Abs(x.col - y.col) <= 1 && Data.IsPair(x, y) select (x, y)).First();
			Tap(a);
			Tap(b);
			var c = cards.First(free);
			Tap(c);
			Assert.True(c.IsSelected);
		}

		// a shifted card takes its new value when its move ends; the rows are checked after that
		[Fact]
		public void CubeRowsIsWonByTheSwipeThatPutsItsRowsInOrder()
		{
			Start(Games.CUBER);
			var grid = App.Pile<DeckCube>("deck");
			// each row a run of one suit, but the first column one row low
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					grid.GetYX(i, j).set(j == 0 ? (i + 3) % 4 : i, j + 1);
			var r = Host.ScreenBounds(grid.GetYX(2, 0));
			Looper.Advance(300);
			Host.Drag(r.CenterX(), r.CenterY(), r.CenterX(), r.CenterY() - r.Height());

			Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => grid.GetYX(i, 0).Suit));
			Assert.True(Won);
		}

		[Fact]
		public void DurakRefillsTheGapsOfAPairFromTheStockAndIsWonWhenOneCardOfEachSuitIsLeft()
		{
			Start(Games.DURAK);
			var grid = App.Pile<DeckFan[]>("work");
			var stock = App.Pile<Deck>("coloda");
			int n = stock.Count;
			var (a, z) = (from x in grid from y in grid where x != y && x[0].Suit == y[0].Suit select (x, y)).First();
			var (ca, cz) = (a[0], z[0]);
			Tap(ca);
			Tap(cz);
			Assert.NotSame(ca, Assert.Single(a));
			Assert.NotSame(cz, Assert.Single(z));
			Assert.Equal(n - 2, stock.Count);
			// the stock used up, a pair and one card of each suit left on the grid
			var left = new[] { (0, 2), (0, 9), (0, 5), (1, 3), (2, 4), (3, 5) };
			BoardTests.Load(left.Select((c, i) => (BoardTests.Col, i, new[] { c })).Append((BoardTests.StockPile, 1, new (int, int)[0])).ToArray());
			grid = App.Pile<DeckFan[]>("work");
			Tap(grid[0][0]);
			Tap(grid[1][0]);
			Assert.True(Won);
		}

		// a tap on the stock fills a gap from the foundation, with animation off, and with it on when the stock is used up, and the board takes the next tap
		[Fact]
		public void Cards2048FillsAGapAndTakesTheNextTapWithAnimationOffAndFromAnEmptyStock()
		{
			Start(Games.S2048S);
			foreach (var animation in new[] { false, true })
			{
				Card.SAnimation = animation;
				BoardTests.Load((BoardTests.Col, 0, new[] { (0, 0), (1, 2), (2, 3), (3, 4) }), (BoardTests.Col, 1, new[] { (0, 5), (1, 6), (2, 7), (3, 8) }),
					(BoardTests.Col, 2, new[] { (0, 9), (1, 10), (2, 11), (3, 12) }), (BoardTests.Col, 3, new[] { (0, 2), (1, 3), (2, 4), (3, 5) }),
					(BoardTests.Found, 0, new[] { (0, 6) }), (BoardTests.StockPile, 1, animation ? new (int, int)[0] : new[] { (1, 1) }));
				var grid = App.Pile<DeckMT[]>("deck");
				Tap(App.Pile<DeckUniversal>("coloda").view);
				Assert.Equal((0, 6), (grid[0][0].Suit, grid[0][0].Range));
				Tap(grid[1][1]);
				Assert.True(grid[1][1].IsSelected);
				Tap(grid[1][1]);
			}
		}

		[Fact]
		public void CardMahjongRemovesTwoFreeCardsOfOneRankAndColour()
		{
			var b = Start(Games.MAHJONG);
			Assert.Equal(104, Cards.Count);
			List<Card> free() => Cards.Where(c => c.pd is DeckCP && c.pd[0] == c && !c.Gray).ToList();
			bool same(Card x, Card y) => x != y && x.Range == y.Range && (x.Suit < 2) == (y.Suit < 2);
			var f = free();
			var (a, z) = (from x in f from y in f where same(x, y) select (x, y)).First();
			var (c1, c2) = (from x in f from y in f where x != y && x.Range != y.Range select (x, y)).First();
			var locked = Cards.First(c => c.pd is DeckCP && c.pd[0] == c && c.Gray);
			Tap(locked);
			Tap(c1);
			Tap(c2);
			Assert.Equal(104, Cards.Count);
			Tap(c2);
			RoundTrip(b, () =>
			{
				Tap(a);
				Tap(z);
				Assert.Equal(102, Cards.Count);
				Assert.DoesNotContain(a, Cards);
				Assert.DoesNotContain(z, Cards);
			});
		}

		// with animation off the gap of a played pair is refilled and the board takes the next tap
		[Fact]
		public void WifTakesTapsAfterAPairIsPlayedWithAnimationOff()
		{
			var b = Start(Games.WIF);
			Card.SAnimation = false;
			var cards = App.Pile<DeckMT[]>("deck").SelectMany(d => d).ToList();
			var (x, y) = (from p in cards from q in cards where p != q && p.row > 0 && p.Range > 0 && !p.Back && b.IsTarget(p, q) select (p, q)).First();
			Tap(x);
			Tap(y);
			var c = cards.First(p => p.row > 0 && p.Range > 0 && !p.Back && !p.IsSelected);
			Tap(c);
			Assert.True(c.IsSelected);
		}

		[Fact]
		public void UpAndDownChainsTakesTapsOnceItsStockIsUsedUpAndIsWonWhenTheGridIsCleared()
		{
			Start(Games.DLPG);
			// a grid empty but for a 2 and a 3 in the bottom row and a 9 above the 2; one face-up card left, the stock used up
			var e = (0, 0);
			BoardTests.Load(Enumerable.Range(0, 5).Select(i => (BoardTests.Col, i, i == 4 ? new[] { (0, 2), (1, 3), e, e, e } : i == 3 ? new[] { (2, 9), e, e, e, e } : new[] { e, e, e, e, e }))
				.Append((BoardTests.Found, 0, new[] { (3, 10) })).Append((BoardTests.StockPile, 1, new (int, int)[0])).ToArray());
			var grid = App.Pile<DeckMT[]>("deck");
			void take(params Card[] chain)
			{
				foreach (var c in chain)
					Tap(c);
				Tap(Host.FindByText("<"));
			}

			take(grid[4][0], grid[4][1]);
			Assert.Equal((3, 10), (grid[4][0].Suit, grid[4][0].Range));
			take(grid[3][0], grid[4][0]);
			Assert.All(grid, row => Assert.All(row, c => Assert.Equal(0, c.Range)));
			Assert.True(Won);
		}

		[Fact]
		public void DominoMahjongRemovesTwoFreeTilesOfTwelvePips()
		{
			var b = Start(Games.DOMINOP);
			List<Domino> tiles() => Board.OfType<Domino>().ToList();
			Assert.Equal(28, tiles().Count);
			// a top tile is free at the end of its row or beside a lower pile
			List<Domino> free()
			{
				var count = tiles().GroupBy(d => (d.pd as DominoDeckH).cnv).ToDictionary(p => (View)p.Key, p => p.Count());
				int n(ViewGroup row, int k) => k < 0 || k >= row.ChildCount ? -1 : count.GetValueOrDefault(row.GetChildAt(k));
				return tiles().Where(d =>
				{
					var p = d.pd as DominoDeckH;
					var row = (ViewGroup)p.cnv.Parent;
					int k = row.IndexOfChild(p.cnv);
					return p[0] == d && (k == 0 || k == row.ChildCount - 1 || n(row, k - 1) < p.Count || n(row, k + 1) < p.Count);
				}).ToList();
			}
			int pips(Domino d) => d.TOP + d.BOTTOM;
			var f = free();
			var (a, z) = (from x in f from y in f where x != y && pips(x) + pips(y) == 12 select (x, y)).First();
			var (c1, c2) = (from x in f from y in f where x != y && pips(x) + pips(y) != 12 select (x, y)).First();
			Tap(c1);
			Tap(c2);
			Assert.Equal(28, tiles().Count);
			Tap(c2);
			RoundTrip(b, () =>
			{
				Tap(a);
				Tap(z);
				Assert.Equal(26, tiles().Count);
				Assert.DoesNotContain(a, tiles());
			});
		}

		// with animation off the gaps of a removed run are refilled and the board takes the next tap
		[Fact]
		public void SwapTakesTapsAfterARunIsRemovedWithAnimationOff()
		{
			Start(Games.SWAP);
			Card.SAnimation = false;
			// sevens at the start of the first row and below its second card, the only rank side by side
			BoardTests.Load(Enumerable.Range(0, 5).Select(i => (BoardTests.Col, i, Enumerable.Range(0, 5).Select(j => i == 0 && j < 3 ? (j, 7) : ((i * 5 + j) / 13, (i * 5 + j) % 13 + 1)).ToArray()))
				.Append((BoardTests.Found, 0, new[] { (3, 1) })).Append((BoardTests.StockPile, 1, new[] { (3, 2), (3, 3), (3, 4) })).ToArray());
			var grid = App.Pile<DeckMT[]>("deck");
			Tap(grid[0][0]);
			Assert.Single(grid.SelectMany(d => d), c => c.Range == 7);
			Tap(grid[4][4]);
			Assert.True(grid[4][4].IsSelected);
		}

		[Fact]
		public void YardTakesItsThirteenYardDominoesAndNothingLiesOnADominoItTakes()
		{
			Start(Games.YARD);
			var work = App.Pile<DominoDeckH>("work");
			Assert.Equal(28, work.Count);
			// d lies on the lower side of on: beside it and starting less than a third of its height below it
			bool lies(Domino d, Domino on)
			{
				var (a, o) = (Host.ScreenBounds(d), Host.ScreenBounds(on));
				return a.Left < o.Right && o.Left < a.Right && a.Top >= o.Bottom && a.Top - o.Bottom < o.Height() / 3;
			}
			// the dominoes a tap selects are the ones the board takes
			var taken = work.Where(d =>
			{
				Tap(d);
				bool s = d.IsSelected;
				if (s)
					Tap(d);
				return s;
			}).ToList();
			Assert.Empty(work.Skip(15).Except(taken));
			Assert.All(taken, d => Assert.DoesNotContain(work, u => lies(u, d)));
		}

		static List<DominoDeck2> Columns => App.Pile<DominoDeck2[]>("deck").ToList();
		static List<Domino> Ends => Columns.Where(d => d.Count > 0).Select(d => d[d.Count - 1]).ToList();
		static int Pips(Domino d) => d.TOP + d.BOTTOM;

		[Fact]
		public void DominoGolfDealsItsFoundationEmptyAndTakesAnyTileFirst()
		{
			Start(Games.DOMINOGOLF);
			var found = Columns[Data.ggd.ct];
			Assert.Empty(found);
			var t = Columns[0][Columns[0].Count - 1];
			Tap(t);
			Assert.Equal(new[] { t }, found);
		}

		[Fact]
		public void PolkaDotPairsADroppedTileWithTheFreeTileAndTheTileItUncoversIsFree()
		{
			Start(Games.POLKADOT);
			var (a, z) = (from x in Ends from y in Ends where x.pd != y.pd && y.posY > 0 && Pips(x) + Pips(y) == 12 && Pips(x) + Pips((y.pd as DominoDeck2)[0]) != 12 select (x, y)).First();
			var under = (z.pd as DominoDeck2)[z.posY - 1];
			Drag(a, z);
			Assert.DoesNotContain(a, Ends);
			Assert.DoesNotContain(z, Ends);
			Tap(under);
			Assert.True(under.IsSelected);
		}

		[Fact]
		public void PolkaDotPairsATappedOrDraggedTileOnlyWhenItIsFree()
		{
			Start(Games.POLKADOT);
			var (a, z) = (from x in Ends from y in Columns.SelectMany(d => d) where x.pd != y.pd && y.posY < y.pd.Count - 1 && Pips(x) + Pips(y) == 12 select (x, y)).First();
			Tap(a);
			Tap(z);
			Assert.Equal(28, Columns.Sum(d => d.Count));
			Drag(z, a);
			Assert.Equal(28, Columns.Sum(d => d.Count));
		}

		[Fact]
		public void MatadorPairsOnlyFaceUpTilesAtTheEndsOfAColumn()
		{
			Start(Games.MATADOR);
			var top = Columns.Where(d => d.Count > 1).Select(d => d[0]).ToList();
			var (a, z) = (from x in top from y in Ends where x.pd != y.pd && x.TOP + y.BOTTOM == 7 select (x, y)).First();
			Assert.False(a.Back);
			Tap(a);
			Tap(z);
			Assert.Equal(26, Columns.Sum(d => d.Count));
		}

		[Fact]
		public void CrissCrossTurnsUpADoubleTappedFaceDownTileAtTheEndOfTheFifthPile()
		{
			Start(Games.CRISSCROSS);
			var t = Columns[1][0];
			Assert.True(t.Back);
			Looper.Advance(300);
			App.Tap(t);
			App.Tap(t);
			Assert.False(t.Back);
			Assert.Same(Columns[Data.ggd.ct], t.pd);
			Assert.Same(t, Columns[Data.ggd.ct].Last());
		}

		[Fact]
		public void ChordBuildsAFreeTileOntoAMatchingEnd()
		{
			Start(Games.CHORD);
			var (a, z) = (from x in Ends from y in Ends where x != y && y.BOTTOM == x.TOP select (x, y)).First();
			var to = z.pd;
			Tap(a);
			Tap(z);
			Assert.Same(to, a.pd);
		}

		[Fact]
		public void DominoClassicDragsATileOnlyWithTheChainBelowIt()
		{
			Start(Games.DOMCLASSIC2);
			bool chain(Domino d) => Enumerable.Range(d.posY, d.pd.Count - d.posY - 1).All(i => d.pd[i].BOTTOM == d.pd[i + 1].TOP);
			var (a, z) = (from x in Columns.SelectMany(d => d) from y in Ends where x.pd != y.pd && !chain(x) && y.BOTTOM == x.TOP select (x, y)).First();
			var from = a.pd;
			int n = from.Count;
			Drag(a, z);
			Assert.Same(from, a.pd);
			Assert.Equal(n, from.Count);
		}

		[Fact]
		public void NeighboursScoresANeighbouringPairSharingAValueAndItsUndoTakesThePointsBack()
		{
			var b = Start(Games.NEIGBOR);
			List<Domino> open() => App.Pile<DominoDeckMT[]>("desk").Skip(5).SelectMany(d => d).Where(d => d.BOTTOM != Domino.HiddenRange).ToList();
			bool same(Domino x, Domino y) => x.TOP == y.TOP || x.TOP == y.BOTTOM || x.BOTTOM == y.TOP || x.BOTTOM == y.BOTTOM;
			(Domino x, Domino y) pair() => (from x in open() from y in open() where x != y && Math.Abs(x.posY - y.posY) <= 1 && same(x, y) select (x, y)).FirstOrDefault();
			for (int k = 0; k < 20 && pair().x == null; k++)
			{
				b.newgame(false);
				Host.Settle();
			}
			var (a, z) = pair();
			Tap(a);
			Tap(z);
			Assert.Equal(50, Data.s4et);
			Assert.Equal(4, open().Count);

			App.Tap("@");
			Assert.Equal(6, open().Count);
			Assert.Equal(0, Data.s4et);
		}

		[Fact]
		public void NumbrixScoresFiveForACardPlacedInVegas()
		{
			Start(Games.NUMBRIX);
			Data.score = 2;
			var list = App.Pile<Cards>("list");
			int n = list.Count, s = Data.s4et;
			foreach (var cell in App.Pile<DeckMT[]>("deck").SelectMany(d => d).Where(c => c.Range == Data.ggd.draw).ToList())
			{
				Tap(cell);
				if (list.Count < n)
					break;
			}
			Assert.Equal(n - 1, list.Count);
			Assert.Equal(s + 5, Data.s4et);
		}

		[Fact]
		public void DecadeCountsADealTakenBackByItsUndoAsNeverMade()
		{
			Start(Games.DECADE);
			var stock = App.Pile<Cards>("deck1");
			int n = stock.Count;
			Data.s4et = 10;
			App.Tap("Ђ");
			int score = Data.s4et;
			App.Tap("@");
			Assert.Equal(n, stock.Count);
			App.Tap("Ђ");
			Assert.Equal(n - 1, stock.Count);
			Assert.Equal(score, Data.s4et);
		}

		[Fact]
		public void PretzelsTimerTakesItsSixtyPointsOnlyFromAScoreThatHasThem()
		{
			var b = Start(Games.PRETZELSOLITAIRE);
			var pretzel = App.Pile<NobelDeck>("work");
			var hand = App.Pile<DominoDeckW>("deck");
			var tile = hand.First(d => d.TOP != Domino.HiddenRange);
			Tap(tile);
			Tap(pretzel.First(p => p.TOP == Domino.HiddenRange && p.posY != Data.User1));
			Assert.Equal(100, Data.s4et);
			// four seconds of the game timer: it takes 60 every second second
			for (int i = 0; i < 4; i++)
				b.TimerProc();
			Assert.Equal(40, Data.s4et);
		}

		[Fact]
		public void AcesUpDiscardsALowerCardOfASuitAndIsPlayedToItsEnd()
		{
			Start(Games.ACESUP);
			List<Card> tops() => Cards.Where(c => c.pd is Deck2 && c.pd[c.pd.Count - 1] == c).ToList();
			int value(Card c) => c.Range == 1 ? 14 : c.Range;
			Card lower() => tops().FirstOrDefault(c => tops().Any(t => t.Suit == c.Suit && value(t) > value(c)));
			int tableau() => Cards.Count(x => x.pd is Deck2);
			Assert.Equal(4, tops().Count);
			bool refused = false;
			for (int step = 0; step < 200 && !Won && !Lost; step++)
			{
				var c = lower();
				int n = tableau();
				if (c != null)
				{
					Tap(c);
					Assert.Equal(n - 1, tableau());
					continue;
				}
				if (!refused && tops().Count == 4)
				{
					Tap(tops()[0]);
					Assert.Equal(n, tableau());
					refused = true;
				}
				var stock = Cards.FirstOrDefault(x => x.Back);
				Tap(stock ?? tops().First(t => t.pd.Count > 1));
			}
			Assert.True(refused);
			Assert.True(Won || Lost);
			Assert.Equal(Won, tops().All(c => c.Range == 1 && c.pd.Count == 1));
		}

		[Fact]
		public void DoubleAcesIsWonWhenOnlyItsEightAcesAreLeftOnTheSixPiles()
		{
			Start(Games.DOUBLEACES);
			var piles = App.Pile<Deck2[]>("deck");
			var stock = App.Pile<Deck>("coloda");
			var all = piles.SelectMany(d => d.Cast<Card>()).Concat(stock.Cast<Card>()).ToList();
			foreach (var c in all)
				if (c.pd is Deck2 d) d.Remove(c); else stock.Remove(c);
			var aces = all.Where(c => c.Range == 1).ToList();
			for (int i = 0; i < 8; i++)
				piles[i % 6].Add(aces[i]);
			var king = all.First(c => c.Range == 13 && c.Suit == aces[5].Suit);
			piles[0].Add(king);
			all.ForEach(c => c.Back = false);
			Host.Settle();
			Tap(king);
			Assert.True(Won);
		}

		[Fact]
		public void JokerAcesHighPutsAJokerOnAnyPileAndDiscardsItAtOnce()
		{
			Start(Games.JOKERACESHIGH);
			var piles = App.Pile<Deck2[]>("deck");
			var joker = Cards.First(c => c.Range == Card.Joker && !c.Back);
			var to = piles.First(d => d != joker.pd && d.Count > 0);
			Drag(joker, to.sw);
			Assert.Same(to, joker.pd);
			Tap(joker);
			Assert.DoesNotContain(piles.SelectMany(d => d.Cast<Card>()), c => c.Range == Card.Joker);
		}

		[Fact]
		public void KpLayoutColumnsGiveTheirUncoveredCardToTheTableauAndTakeNone()
		{
			Start(Games.IMPERIUM);
			var layout = App.Pile<DeckUniversal[]>("reserve");
			var tableau = App.Pile<Deck2[]>("deck");
			Assert.Equal(7, layout.Length);
			Assert.All(layout, r => Assert.Equal(3, r.Count));
			var (c, to) = (from r in layout from d in tableau where d.Count > 0 && Fits(r[0], d.Last()) select (r[0], d)).First();
			var from = (DeckUniversal)c.pd;
			var t = tableau.First(d => d.Count > 0 && d != to).Last();
			Drag(t, layout.First(r => r != from).view);
			Assert.All(layout, r => Assert.Equal(3, r.Count));
			Assert.IsType<Deck2>(t.pd);
			Drag(c, to.view);
			Assert.Same(to, c.pd);
			Assert.Equal(2, from.Count);
		}

		[Fact]
		public void KpLayoutColumnsShowEachCoveredCardBelowTheFreeCardInFront()
		{
			Start(Games.IMPERIUM);
			foreach (var column in App.Pile<DeckUniversal[]>("reserve"))
			{
				var r = column.Select(c => Host.ScreenBounds(c)).ToList();
				var all = Host.ScreenBounds(column.view);
				Assert.True(column[0].Z > column[1].Z && column[1].Z > column[2].Z);
				Assert.True(r[0].Top < r[1].Top && r[1].Top < r[2].Top && r[1].Top < r[0].Bottom);
				Assert.True(r[1].Bottom - r[0].Bottom >= r[0].Height() / 4, "a covered card shows a quarter of its height");
				Assert.InRange(r[2].Bottom, all.Top, all.Bottom);
				Assert.InRange(all.Bottom, all.Top, Host.ScreenBounds((View)column.view.Parent).Bottom);
			}
		}

		[Fact]
		public void KpLayoutColumnsLieInsideTheScreen()
		{
			Start(Games.IMPERIUM);
			var screen = Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl));
			Assert.All(App.Pile<DeckUniversal[]>("reserve"), r => Assert.InRange(Host.ScreenBounds(r.view).Right, screen.Left, screen.Right));
		}

		[Fact]
		public void KpBottomRowLayoutLiesFaceDownAboveItsUncoveredCardsAndTurnsUpTheNext()
		{
			Start(Games.AUTEUIL);
			var layout = App.Pile<DeckUniversal[]>("reserve");
			var tableau = App.Pile<Deck2[]>("deck");
			Assert.All(layout, r => Assert.Equal(new[] { false, true, true }, r.Select(x => x.Back)));
			var (c, to) = (from r in layout from d in tableau where d.Count > 0 && Fits(r[0], d.Last()) select (r[0], d)).First();
			var from = (DeckUniversal)c.pd;
			Drag(c, to.view);
			Assert.Same(to, c.pd);
			Assert.Equal(new[] { false, true }, from.Select(x => x.Back));
		}

		[Fact]
		public void PureDealsItsAcesAsCardsThatShowTheirRankAndSuit()
		{
			Start(Games.PURE);
			var aces = Cards.Where(c => c.Range == 1).ToList();
			Assert.Equal(4, aces.Count);
			var screen = Host.Dump().Split('\n');
			Assert.All(aces, a => Assert.Contains(screen, l => l.Contains($"#id={a.Id} [") && l.Contains('"')));
		}

		[Fact]
		public void PkrnFoundationsStartWithATwo()
		{
			var b = Start(Games.STAIRS);
			var found = App.Pile<Deck[]>("target");
			var stock = App.Pile<Deck>("coloda");
			List<Card> free() => App.Pile<Deck2[]>("deck").Where(d => d.Count > 0).Select(d => d.Last()).Concat(App.Pile<Deck3>("coloda3").TakeLast(1)).ToList();
			for (int i = 0; i < 30 && !free().Any(c => c.Range == 2); i++)
				Tap(stock.view);
			var two = free().First(c => c.Range == 2);
			var other = free().OrderBy(c => c.Range != 1).First(c => c.Range != 2);
			Drag(other, found[0].view);
			Assert.Empty(found[0]);
			RoundTrip(b, () =>
			{
				Drag(two, found[0].view);
				Assert.Same(found[0], two.pd);
			});
		}

		[Fact]
		public void PkrnFoundationBaseIsTheFirstCardPlayedThereNotTheFirstMoved()
		{
			Start(Games.TABBYCAT);
			var found = App.Pile<Deck[]>("target");
			var stock = App.Pile<Deck>("coloda");
			List<Card> free() => App.Pile<Deck2[]>("deck").Where(d => d.Count > 0).Select(d => d.Last()).Concat(App.Pile<Deck3>("coloda3").TakeLast(1)).ToList();
			var (q, k) = (from x in free() from y in free() where y.Range == x.Range + 1 && x.Range > 1 select (x, y)).First();
			Drag(q, k);
			Assert.Same(k.pd, q.pd);
			for (int i = 0; i < 30 && !free().Any(c => c.Range == 1); i++)
				Tap(stock.view);
			var ace = free().First(c => c.Range == 1);
			Drag(ace, found[1].view);
			Assert.Same(found[1], ace.pd);
		}

		[Fact]
		public void CircuitaireDealsTheWholeTableauIntoOnePile()
		{
			Start(Games.CIRCUITAIRE);
			var pile = Assert.Single(App.Pile<Deck2[]>("deck"));
			Assert.Equal(28, pile.Count);
			Assert.Equal(7, pile.Count(c => !c.Back));
			var waste = App.Pile<Deck3>("coloda3");
			for (int i = 0; i < 30 && !(waste.Count > 0 && Fits(waste.Last(), pile.Last())); i++)
			{
				if (waste.Count > 0 && waste.Last().Range != 1)
				{
					var w = waste.Last();
					Drag(w, pile.view);
					Assert.NotSame(pile, w.pd);
				}
				Tap(App.Pile<Deck>("coloda").view);
			}
			var card = waste.Last();
			Drag(card, pile.view);
			Assert.Same(pile, card.pd);
			Assert.Equal(29, pile.Count);
		}

		[Fact]
		public void LaBelleLucieRedealsFromATapOnItsStockAsOftenAsItsTextSaysThenRefuses()
		{
			Start(Games.LABELLELUCIE);
			var stock = App.Pile<Deck>("coloda");
			string dealt = Position();
			for (int redeal = 0; redeal < 2; redeal++)
			{
				Tap(stock.view);
				Assert.NotEqual(dealt, Position());
				dealt = Position();
			}
			Tap(stock.view);
			Assert.Equal(dealt, Position());
		}

		[Fact]
		public void ArrangementDragsAFansTopCardOntoATopOfItsRankAndOtherColour()
		{
			Start(Games.ARRANGEMENT);
			var fans = App.Pile<DeckFan[]>("work");
			var (c, to) = (from f in fans from t in fans where f != t && f.Last().Range == t.Last().Range && (f.Last().Suit > 1) != (t.Last().Suit > 1) select (f.Last(), t)).First();
			Assert.True(Host.ScreenBounds(c).Right <= Host.ScreenBounds(((DeckFan)c.pd).sw).Right);
			Drag(c, to.view);
			Assert.Same(to, c.pd);
		}

		[Fact]
		public void ArrangementDealsThirteenFansAndAnEmptyOneAndIsWonWhenEveryOtherFanHoldsTheFourCardsOfOneRank()
		{
			Start(Games.ARRANGEMENT);
			var fans = App.Pile<DeckFan[]>("work");
			Assert.Equal(new[] { 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 0 }, fans.Select(f => f.Count));
			// Aces to Queens gathered in fans 0-11, three Kings in fan 12 and the red King of suit 3 alone in fan 13
			(int, int)[] rank(int r, int n) => new[] { (0, r), (2, r), (1, r), (3, r) }.Take(n).ToArray();
			BoardTests.Load(Enumerable.Range(0, 14).Select(i => (BoardTests.Col, i, i < 12 ? rank(i + 1, 4) : i == 12 ? rank(13, 3) : new[] { (3, 13) })).ToArray());
			fans = App.Pile<DeckFan[]>("work");
			Assert.False(Won);
			Drag(fans[13].Last(), fans[12].view);
			Assert.Empty(fans[13]);
			Assert.True(Won);
		}

		[Fact]
		public void OonsooMovesATopCardOntoTheSameRankOfTheNextSuit()
		{
			Start(Games.OONSOO);
			var piles = App.Pile<DeckFan[]>("work");
			var (c, to) = (from f in piles from t in piles where t.Last().Range == f.Last().Range && t.Last().Suit == f.Last().Suit + 1 select (f.Last(), t)).First();
			Tap(c);
			Assert.Same(to, c.pd);
			Assert.False(Lost);
		}

		[Fact]
		public void BcRefillsAnEmptiedLastRowCellFromTheWaste()
		{
			Start(Games.BC);
			var cells = App.Pile<DeckUniversal[]>("work");
			var waste = App.Pile<DeckUniversal[]>("target")[0];
			int k = Enumerable.Range(4, 4).First(i => cells[i][0].Range == 2);
			Tap(cells[k][0]);
			Tap(cells.Take(4).First(a => a[0].Suit == cells[k][0].Suit).view);
			Tap(cells[k + 4][0]);
			Tap(cells[k].view);
			var w = waste[0];
			Tap(cells[k + 8][0]);
			Tap(cells[k + 4].view);
			Assert.Same(w, Assert.Single(cells[k + 8]));
		}

		[Fact]
		public void CarpetTakesTheWasteCardIntoAGap()
		{
			Start(Games.CARPET);
			var gap = App.Pile<DeckUniversal[]>("work").First(d => d[0].Range == 2);
			Drag(gap[0], App.Pile<DeckUniversal[]>("target").First(t => t[0].Suit == gap[0].Suit).view);
			Assert.Empty(gap);
			Tap(App.Pile<DeckUniversal>("coloda").view);
			var w = App.Pile<Deck3>("coloda3").Last();
			Drag(w, gap.view);
			var c = Assert.Single(gap);
			Assert.Equal((w.Suit, w.Range), (c.Suit, c.Range));
		}

		[Fact]
		public void HexoklondStockLiesOnTheBoardAndDeals()
		{
			Start(Games.HEXOKLOND);
			var stock = App.Pile<Deck>("coloda");
			int n = stock.Count;
			Assert.True(Host.ScreenBounds(stock.view).Bottom <= Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl)).Bottom);
			Tap(stock.view);
			Assert.Equal(n - 2, stock.Count);
		}

		// a stock card turned onto the foundation lies there once, not over a hidden copy of itself
		[Fact]
		public void SixPeaksTurnsOneStockCardOntoItsFoundation()
		{
			Start(Games.SIXPEAKS);
			var found = App.Pile<Deck[]>("target")[0];
			int n = found.Count;
			Tap(App.Pile<DeckC>("coloda").sw);
			Assert.Equal(n + 1, found.Count);
		}

		[Fact]
		public void TwentyOneTakesTheStocksTopCardIntoTwentyOne()
		{
			Start(Games.TWENTYONE);
			var stock = App.Pile<DeckC>("coloda");
			var top = stock.Last();
			var grid = App.Pile<DeckH>("work").ToList();
			int v(Card c) => Math.Min(c.Range, 10);
			var (a, b) = (from x in grid from y in grid where x != y && x.Range > 1 && y.Range > 1 && v(top) + v(x) + v(y) == 21 select (x, y)).First();
			Tap(stock.view);
			Tap(a);
			Tap(b);
			Assert.DoesNotContain(top, stock);
			Assert.True(a.Disabled && b.Disabled);
		}

		// a pair royal (three of a rank) scores its three pairs, 6, and no bonus on top of them
		[Fact]
		public void CribbageCombinationScoresAPairRoyalAsSix()
		{
			Start(Games.CRIBBAGECOMB);
			var e = (0, 0);
			BoardTests.Load(Enumerable.Range(0, 5).Select(i => (BoardTests.Col, i, i == 0 ? new[] { (0, 7), (1, 7), (2, 7), (0, 13), (1, 12) } : new[] { e, e, e, e, e })).ToArray());
			Assert.Equal("6", ((COMBBoard)Data.board).rtb[0].Text);
			Assert.Equal(6, Data.s4et);
		}

		[Fact]
		public void VingtEtUnIsWonByClearingItsGridWithCardsLeftInTheStock()
		{
			Start(Games.VINGTETUN);
			// each King with an Ace (10 + 11), and 7 6 5 3 twice: every group adds up to 21
			var groups = Enumerable.Range(0, 4).Select(s => new[] { (s, 13), (s, 1) }).Concat(Enumerable.Range(0, 2).Select(s => new[] { (s, 7), (s, 6), (s, 5), (s, 3) })).ToList();
			var grid = groups.SelectMany(g => g).ToArray();
			var rest = Enumerable.Range(0, 52).Select(i => (i / 13, i % 13 + 1)).Except(grid).ToArray();
			BoardTests.Load((BoardTests.Col, 1, grid), (BoardTests.StockPile, 1, rest));
			var work = App.Pile<DeckH>("work");
			foreach (var g in groups)
			{
				foreach (var (s, r) in g)
					Tap(work.First(c => c.Suit == s && c.Range == r));
				Host.Settle();
			}
			Assert.True(work.All(c => c.Disabled));
			Assert.Equal(36, App.Pile<DeckC>("coloda").Count);
			Assert.True(Won);
		}

		[Fact]
		public void SquareFillsItsFrameThenRemovesCardsAddingUpToTen()
		{
			Start(Games.SQUARE);
			var cells = App.Pile<DeckUniversal[,]>("deck").Cast<DeckUniversal>().ToList();
			var stock = App.Pile<DeckUniversal>("coloda");
			// courts to their places, the others to the middle, then to the places of the court ranks most already placed
			while (Data.User1 == 0)
				Tap((cells.FirstOrDefault(d => d.Count == 0 && (stock[0].Range > 10 ? d.TargetBase == stock[0].Range : d.TargetBase < 0))
					?? cells.Where(d => d.Count == 0).OrderByDescending(d => cells.Count(x => x.Count > 0 && x[0].Range == d.TargetBase)).First()).view);
			var (a, b) = (from x in cells from y in cells where x != y && x[0].Range + y[0].Range == 10 select (x, y)).First();
			Tap(a[0]);
			Tap(b[0]);
			Assert.Empty(a);
			Assert.Empty(b);
		}

		[Fact]
		public void ParallelsAndSquareHelpTellTheirOwnRules()
		{
			foreach (var g in new[] { Games.PARALLELS, Games.SQUARE })
			{
				Start(g);
				App.Tap("?");
				Assert.Contains(Res(g + "_C"), ((TextView)Host.FindByText(Res(g.ToString()))).Text);
			}
		}

		[Fact]
		public void PohtzeeHoldsAndRedrawsThenFillsEachLineOnce()
		{
			var b = Start(Games.POHTZEE);
			var hand = Cards;
			Assert.Equal(5, hand.Count(c => c.Range != 0 && !c.Back));
			TextView line(PohtzeeItems i) => Board.OfType<TextView>().First(t => t.Text.StartsWith(Res(i.ToString()) + ":"));
			RoundTrip(b, () =>
			{
				var held = (hand[0].Suit, hand[0].Range);
				Tap(hand[0]);
				App.Tap("Ђ");
				Assert.Equal(held, (hand[0].Suit, hand[0].Range));
			});
			Tap(line(PohtzeeItems.PH_CHANCE));
			Assert.Matches(":\\s\\d+$", line(PohtzeeItems.PH_CHANCE).Text);
			string pos = Position();
			Tap(line(PohtzeeItems.PH_CHANCE));
			Assert.Equal(pos, Position());
			foreach (PohtzeeItems i in Enum.GetValues(typeof(PohtzeeItems)))
				if (line(i).Text.EndsWith(")") || line(i).Text.EndsWith(": "))
					Tap(line(i));
			int total = int.Parse(line(PohtzeeItems.PH_GRANDTOTAL).Text.Split(' ').Last());
			int target = int.Parse(Board.OfType<TextView>().First(t => t.Text.Contains(Res("PHTARGET"))).Text.Split(' ').Last());
			Assert.True(Won != Lost);
			Assert.Equal(total >= target, Won);
		}

		// a row is scored with the starter: each rank's pairs once, three of a rank 6 and two such ranks 12, as the breakdown shows them
		[Fact]
		public void CribbageSquareScoresEachPairRoyalAsItsThreePairs()
		{
			Start(Games.CRIBBAGESQUARE);
			var e = (0, 0);
			var rows = new[] { new[] { (0, 7), (1, 7), (2, 7), (0, 13), (1, 12) }, new[] { (0, 9), (1, 9), (2, 9), (0, 4), (1, 4) }, new[] { e, e, e, e, e } };
			BoardTests.Load(Enumerable.Range(0, 5).Select(i => (BoardTests.Col, i, rows[Math.Min(i, 2)])).Append((BoardTests.Found, 0, new[] { (3, 4) })).ToArray());
			var b = (PC21Board)Data.board;
			Assert.Equal(new[] { "6", "12" }, b.rtb.Take(2).Select(t => t.Text));
			Assert.Equal(22, Data.s4et);
			Assert.Contains(Res("CSPR") + " 3(18)", b.TextScore.Text);
			Assert.Contains(Res("CSP") + " 2(4)", b.TextScore.Text);
		}

		[Fact]
		public void Game24CombinesTwoCardsByTheChosenOperationAndGivingUpASolvableHandLoses()
		{
			var b = Start(Games.GAME24);
			var hand = Cards;
			Assert.Equal(4, hand.Count(c => c.Range > 0));
			var labels = Board.OfType<TextView>().Skip(5).ToList();
			string pos = Position();
			App.Tap("+");
			Assert.Equal(pos, Position());
			RoundTrip(b, () =>
			{
				int sum = hand[0].Range + hand[1].Range;
				Tap(hand[0]);
				App.Tap("+");
				Tap(hand[1]);
				Assert.NotEqual(ViewStates.Visible, hand[0].Visibility);
				Assert.Equal(sum.ToString(), labels[1].Text);
			});
			hand = Cards;
			gsolver.SetNeed(new[] { Data.ggd.ca });
			bool solvable = gsolver.solve(hand.Select(c => c.Range.ToString()).ToArray()).Length > 0;
			App.Tap("Ђ");
			Assert.Equal(solvable, Lost);
		}

		// a hand scores once, when it is taken, and the undo of the take gives its points back; checking the free cards scores nothing
		[Fact]
		public void DraftScoresATakenHandOnceAndItsUndoTakesThePointsBack()
		{
			Start(Games.DRAFT);
			BoardTests.Load((BoardTests.Col, 0, new[] { (0, 3) }), (BoardTests.Col, 1, new[] { (1, 8) }), (BoardTests.Col, 3, new[] { (2, 13) }));
			var deck = App.Pile<DeckCP[]>("deck");
			var (three, eight) = (deck[0][0], deck[1][0]);
			int s = Data.s4et;
			Tap(three);
			Tap(eight);
			Assert.Equal(s, Data.s4et);
			Looper.Advance(300);
			App.Tap("<");
			Host.Settle();
			Assert.Equal(s + (3 + 8) * 2 * 2, Data.s4et);
			Looper.Advance(300);
			App.Tap("@");
			Assert.Equal(s, Data.s4et);
		}

		[Fact]
		public void MaskMarksAGuessAndIsWonWhenTheCodeIsRead()
		{
			var b = Start(Games.MASK);
			var cards = Cards;
			var code = cards.TakeWhile(c => c.Back).Select(c => c.Range).ToList();
			Assert.Equal(4, code.Count);
			var guess = code.Skip(1).Append(code[0]).ToList();
			int exact = guess.Where((r, i) => r == code[i]).Count();
			int near = guess.Distinct().Sum(r => Math.Min(guess.Count(x => x == r), code.Count(x => x == r))) - exact;
			RoundTrip(b, () => Tap(Cards.Where(c => c.Range != 0).Skip(code.Count).First(c => c.Range == guess[0])));
			cards = Cards;
			var palette = cards.Where(c => c.Range != 0).Skip(code.Count).ToList();
			Card pick(int range) => palette.First(c => c.Range == range);
			Tap(pick(guess[0]));
			Assert.Equal(guess[0], cards[code.Count].Range);
			Tap(cards[code.Count]);
			Assert.Equal(0, cards[code.Count].Range);
			foreach (int r in guess)
				Tap(pick(r));
			Assert.Contains("● " + exact + "  ○ " + near, Board.OfType<TextView>().Select(t => t.Text));
			foreach (int r in code)
				Tap(pick(r));
			Assert.True(Won);
			Assert.All(cards.Take(code.Count), c => Assert.False(c.Back));
		}

		// the undo of a redeal gives back the redeal it used and the marks it counted
		[Fact]
		public void MiniGolfUndoOfARedealRestoresItsCounts()
		{
			Start(Games.MINIGOLF);
			Tap(App.Pile<DeckUniversal[]>("deck")[0][0]);
			Tap(App.Pile<DeckUniversal>("coloda").view);
			Assert.Equal((1, 0), (Data.User1, Data.User2));
			App.Tap("@");
			Assert.Equal((0, 1), (Data.User1, Data.User2));
		}

		// a suit is linked card to card upwards: the King put after its Queen completes Ace to King and wins, while a suit in another order does not
		[Fact]
		public void MazeKingIsWonWhenEachSuitRunsFromAceToKing()
		{
			var orders = new[] { new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, new[] { 1, 3, 5, 7, 9, 2, 4, 6, 8, 10, 11, 12 } };
			for (int k = 0; k < 2; k++)
			{
				events.Clear();
				Start(Games.MAZEKING);
				var maze = App.Pile<DeckMaze>("deck");
				// three suits in order, the fourth's Ace to Queen in the order given, a gap, and its King in the last place
				for (int i = 0; i < maze.Count; i++)
					maze[i].set(i / 13, i < 39 ? i % 13 + 1 : i < 51 ? orders[k][i - 39] : Card.EmptyRange);
				maze[maze.Count - 1].set(3, 13);
				Tap(maze[maze.Count - 1]);
				Tap(maze[51]);
				Looper.Advance(400);
				Assert.Equal((3, 13), (maze[51].Suit, maze[51].Range));
				Assert.Equal(k == 0, Won);
			}
		}

		[Fact]
		public void ParadeBuildsAFoundationUpByThreesInSuit()
		{
			var b = Start(Games.PARADE);
			var cards = Cards;
			int cols = (cards.Count - 1) / 4;
			var cells = cards.Take(cols * 3).ToList();
			Assert.All(cells, c => Assert.NotEqual(0, c.Range));
			var sources = cards.Skip(cols * 3).Take(cols).Concat(cells).ToList();
			(Card from, Card to) move() => (from f in sources from t in cells where f.Range != 0 && t.Range == cells.IndexOf(t) / cols + 2 && f.Suit == t.Suit && f.Range == t.Range + 3 select (f, t)).FirstOrDefault();
			for (int i = 0; i < 12 && move().from == null; i++)
				Tap(cards.Last());
			var (f, t) = move();
			Assert.NotNull(f);
			var other = cells.First(c => c != t && c != f);
			string pos = Position();
			Tap(f);
			Tap(other);
			Assert.Equal(pos, Position());
			RoundTrip(b, () =>
			{
				int r = f.Range;
				Tap(f);
				Tap(t);
				Assert.Equal(r, t.Range);
			});
		}

		[Fact]
		public void PentagonSwapsTwoCardsAndIsWonWhenEveryLineHasTheSameSum()
		{
			var b = Start(Games.PENTAGON);
			var cell = Cards;
			Assert.Equal(10, cell.Count);
			RoundTrip(b, () =>
			{
				int r0 = cell[0].Range, r1 = cell[1].Range;
				Tap(cell[0]);
				Tap(cell[1]);
				Assert.Equal((r1, r0), (cell[0].Range, cell[1].Range));
			});
			int[][] lines = { new[] { 0, 5, 6, 2 }, new[] { 1, 6, 7, 3 }, new[] { 2, 7, 8, 4 }, new[] { 3, 8, 9, 0 }, new[] { 4, 9, 5, 1 } };
			var vals = cell.Select(c => c.Range).ToList();
			int need = vals.Sum() * 2 / 5;
			var v = new int[10];
			bool place(int k, List<int> left)
			{
				if (lines.Any(l => l.All(p => p < k) && l.Sum(p => v[p]) != need))
					return false;
				if (k == 10)
					return true;
				foreach (int x in left.ToList())
				{
					v[k] = x;
					left.Remove(x);
					if (place(k + 1, left))
						return true;
					left.Add(x);
				}
				return false;
			}
			Assert.True(place(0, vals.ToList()));
			for (int k = 0; k < 10 && !Won; k++)
				if (cell[k].Range != v[k])
				{
					Tap(cell[k]);
					Tap(cell.First(c => c.Range == v[k]));
				}
			Assert.True(Won);
		}

		// a card selected before a new deal is no longer selected: the first tap of the new deal selects, it swaps nothing
		[Fact]
		public void PureStartsANewDealWithNoCardSelected()
		{
			var b = Start(Games.PURE);
			var old = App.Pile<DeckMT[]>("desk")[1][1];
			old.set(1, 4);
			Tap(old);
			b.newgame(false);
			Host.Settle();
			var desk = App.Pile<DeckMT[]>("desk");
			// each row a run of one suit, so the new card where the old one lay could take the old one's Four of its suit
			for (int i = 0; i < desk.Length; i++)
				for (int j = 0; j < desk[i].Count; j++)
					desk[i][j].set(i, j + 1);
			var c = desk[1][1];
			Tap(c);
			Assert.Equal((1, 2), (c.Suit, c.Range));
			Assert.True(c.IsSelected);
		}

		[Fact]
		public void SlidingPuzzleSlidesTheCardsBetweenATappedCardAndTheGap()
		{
			var b = Start(Games.PU1);
			var m = App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl);
			var grid = Enumerable.Range(0, m.ChildCount).Select(m.GetChildAt).OfType<Card>().ToList();
			Assert.Equal(15, Cards.Count);
			int gap = grid.FindIndex(c => c.Visibility != ViewStates.Visible);
			int off = Enumerable.Range(0, 16).First(k => k / 4 != gap / 4 && k % 4 != gap % 4);
			string pos = Position();
			Tap(grid[off]);
			Assert.Equal(pos, Position());
			int k2 = gap / 4 * 4 + (gap % 4 == 0 ? 3 : 0);
			var moved = (grid[k2].Suit, grid[k2].Range);
			RoundTrip(b, () =>
			{
				Tap(grid[k2]);
				Assert.NotEqual(ViewStates.Visible, grid[k2].Visibility);
				int step = k2 > gap ? 1 : -1;
				Assert.Equal(moved, (grid[k2 - step].Suit, grid[k2 - step].Range));
			});
		}

		[Fact]
		public void PairRulesMatchByTheirSumsAndACardNeverPairsWithItself()
		{
			App.Start();
			Card c(int suit, int range) => new Card(suit, range);
			var k = c(0, 13);
			Data.ggd.Pairs = PairsChk.Pairs13;
			Assert.True(Data.IsPair(k));
			Assert.True(Data.IsPair(c(0, 6), c(1, 7)));
			Assert.False(Data.IsPair(c(0, 6), c(1, 6)));
			Assert.False(Data.IsPair(k, k));
			Data.ggd.Pairs = PairsChk.Pairs13SameSuit;
			Assert.False(Data.IsPair(c(0, 6), c(1, 7)));
			Assert.True(Data.IsPair(c(2, 6), c(2, 7)));
			Data.ggd.Pairs = PairsChk.Pairs10;
			Assert.True(Data.IsPair(c(0, 12), c(3, 12)));
			Assert.False(Data.IsPair(c(0, 12), c(3, 11)));
			Assert.True(Data.IsPair(c(0, 3), c(3, 7)));
			Assert.False(Data.IsPair(c(0, 10)));
			Assert.True(Data.IsPair(c(0, Card.Joker), c(1, 2)));
		}

		[Fact]
		public void AccordionSeesAMoveOnlyOntoTheNeighbourOrThreeToTheLeft()
		{
			Start(Games.ACCORDION);
			Deck2SL.RET r;
			bool moves(params (int s, int r)[] row)
			{
				var d = new Deck2SL();
				foreach (var (su, ra) in row)
					d.Add(new Card(su, ra));
				return d.chkdalee(out r);
			}
			Assert.False(moves((0, 1), (1, 5)));
			Assert.True(moves((0, 1), (1, 5), (2, 9), (3, 1)));
			Assert.True(moves((0, 1), (1, 5), (2, 9), (2, 4)));
			Assert.False(moves((0, 1), (1, 5), (3, 1)));
			Assert.False(moves((0, 1), (1, 5), (2, 9), (3, 12), (0, 7)));
		}

		[Fact]
		public void TheSolverFindsAnExactExpressionWithFractionsAndRefusesAHandWithout()
		{
			App.Start();
			gsolver.SetNeed(new[] { 24 });
			foreach (var hand in new[] { new[] { "3", "3", "8", "8" }, new[] { "1", "5", "5", "5" }, new[] { "4", "7", "8", "8" } })
			{
				string s = gsolver.solve(hand);
				Assert.Equal(24, Convert.ToDouble(new System.Data.DataTable().Compute(s, null)), 6);
				Assert.Equal(hand.OrderBy(x => x), System.Text.RegularExpressions.Regex.Matches(s, "\\d+").Select(m => m.Value).OrderBy(x => x));
				Assert.Equal(24, gsolver.Current);
			}
			Assert.Equal("", gsolver.solve(new[] { "1", "1", "1", "1" }));
		}

		[Fact]
		public void KerchiefFansShowTheirTopCardInTheirViewAndItIsDraggedWhereItGoes()
		{
			var b = Start(Games.KERCHIEF);
			var fans = App.Pile<DeckFan[]>("work").Where(f => f.Count > 0).ToList();
			foreach (var f in fans)
			{
				var (v, c) = (Host.ScreenBounds(f.sw), Host.ScreenBounds(f[f.Count - 1]));
				Assert.True(c.Left >= v.Left && c.Right <= v.Right && c.Top >= v.Top && c.Bottom <= v.Bottom);
			}
			var board = Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl));
			Assert.All(App.Pile<Deck[]>("target"), f => Assert.True(Host.ScreenBounds(f.view).Bottom <= board.Bottom));
			var piles = App.Pile<Deck[]>("target").Concat<Cards>(fans);
			var (t, to) = (from f in fans let c = f[f.Count - 1] from p in piles where b.IsTarget(c, p) select (c, p)).First();
			Drag(t, to.view);
			Assert.Same(to, t.pd);
		}

		// the last card dragged home from a free cell wins the game once (Fan and Universal boards)
		[Fact]
		public void ALastCardDraggedHomeFromAFreeCellWinsTheGameOnce()
		{
			foreach (var (game, cell, home) in new[] { (Games.FREEFAN, 4, 0), (Games.PRISONERII, 0, 3) })
			{
				events.Clear();
				Start(game);
				// the foundations full but for the King of the first suit, which lies in a cell
				BoardTests.Load(Enumerable.Range(0, 4).Select(s => (BoardTests.Found, home + s, Enumerable.Range(1, s == 0 ? 12 : 13).Reverse().Select(r => (s, r)).ToArray()))
					.Append((BoardTests.Found, cell, new[] { (0, 13) })).ToArray());
				var piles = App.Pile<Cards[]>("target");
				Drag(piles[cell][0], piles[home].view);
				Assert.Equal(13, piles[home].Count);
				Assert.Single(events, e => e.Type == BoardState.Win);
				Assert.Equal(1, mUtils.Stat.w[(int)game]);
			}
		}

		// ---- entries of the game table that their boards read

		[Fact]
		public void SultanPutsAnAceOnAKingFoundation()
		{
			Start(Games.SULTAN);
			var found = App.Pile<Deck[]>("target");
			var waste = App.Pile<Deck3>("coloda3");
			for (int i = 0; i < 40 && !(waste.Count > 0 && waste.Last().Range == 1); i++)
				Tap(App.Pile<Deck>("coloda").view);
			var ace = waste.Last();
			Tap(ace);
			App.Tap(ace);
			Assert.Contains(found, d => d.Count == 2 && d[0].Suit == ace.Suit && d[0].Range == 1 && d[1].Range == 13);
		}

		// the last card dragged home from a reserve pile or from the waste ends the game in a win
		[Fact]
		public void SultanIsWonByTheLastCardDraggedHome()
		{
			foreach (var waste in new[] { false, true })
			{
				events.Clear();
				Start(Games.SULTAN);
				var last = new[] { (0, 12) };
				BoardTests.Load((BoardTests.Found, 0, new[] { (0, 11), (0, 10) }), (BoardTests.Col, 0, waste ? new (int, int)[0] : last), (BoardTests.StockPile, 1, new (int, int)[0]), (BoardTests.WastePile, 1, waste ? last : new (int, int)[0]));
				var c = waste ? App.Pile<Deck3>("coloda3").Last() : App.Pile<Deck[]>("deck")[0][0];
				var home = App.Pile<Deck[]>("target")[0];
				Drag(c, home.view);
				Assert.Same(home, c.pd);
				Assert.True(Won);
			}
		}

		[Fact]
		public void MountOlympusBuildsByTwos()
		{
			var b = Start(Games.MOUNTOLYMPUS);
			List<Card> tops() => App.Pile<Deck2[]>("deck").Where(d => d.Count > 0).Select(d => d.Last()).ToList();
			bool by2(Card c, Card on) => c.Suit == on.Suit && on.Range == c.Range + 2;
			for (int k = 0; k < 30 && !(tops().Any(c => c.Range == 3) && tops().Any(c => tops().Any(on => by2(c, on)))); k++)
			{
				b.newgame(false);
				Host.Settle();
			}
			var three = tops().First(c => c.Range == 3);
			var ace = App.Pile<Deck[]>("target").First(f => f.Count == 1 && f[0].Range == 1 && f[0].Suit == three.Suit);
			Drag(three, ace.view);
			Assert.Equal(2, ace.Count);
			var (c, on) = (from x in tops() from y in tops() where by2(x, y) select (x, y.pd)).First();
			Drag(c, on.view);
			Assert.Same(on, c.pd);
		}

		[Fact]
		public void HogatzasFoundationHoldingItsThirteenCardsRefusesTheCardItsStepWrapsTo()
		{
			Start(Games.HOGATZA);
			BoardTests.Load((BoardTests.Found, 2, BoardTests.CalculationsFullThreePile), (BoardTests.Col, 0, new[] { (2, 3) }));
			var (tableau, found) = (App.Pile<Deck2[]>("deck"), App.Pile<Deck[]>("target"));
			var three = tableau[0].Last();

			Drag(three, found[2].view);
			Assert.Same(tableau[0], three.pd);
			Tap(three);
			App.Tap(three);
			Assert.Equal(13, found[2].Count);
		}

		[Fact]
		public void ButtsPlaysAStockCardOntoAFoundationOfAnySuit()
		{
			Start(Games.BUTTS);
			var found = App.Pile<DeckUniversal[]>("target");
			var waste = App.Pile<Deck3>("coloda3");
			bool fits(Card c) => found.Any(f => f[0].Range % 13 + 1 == c.Range && f[0].Suit != c.Suit);
			for (int i = 0; i < 44 && !(waste.Count > 0 && fits(waste.Last())); i++)
				Tap(App.Pile<DeckUniversal>("coloda").view);
			var w = waste.Last();
			Tap(w);
			Assert.Contains(found, f => f[0] == w);
		}

		// a card dealt into a column emptied during an animated move is shown when the move is over
		[Fact]
		public void BeehiveShowsTheCardDealtIntoAColumnEmptiedByAMove()
		{
			Start(Games.BEEHIVE);
			(byte, int, (int, int)[]) col(int i, params (int, int)[] cards) => (BoardTests.Col, i, cards);
			var rest = new[] { col(1, (1, 3)), col(2, (2, 4)), col(3, (3, 5)), col(4, (0, 6)), col(5, (1, 7)), (BoardTests.StockPile, 1, new[] { (2, 9), (3, 10), (0, 11) }) };
			// the first column's only card tapped into the empty cell
			BoardTests.Load(rest.Append(col(0, (0, 2))).ToArray());
			var work = App.Pile<DeckUniversal[]>("work");
			Tap(work[0][0]);
			Tap(App.Pile<DeckUniversal[]>("target")[0].view);
			Assert.False(Assert.Single(work[0]).Hidden);
			// the waste's Two dragged onto three Twos, which leave the column with it
			BoardTests.Load(rest.Append(col(0, (0, 2), (1, 2), (2, 2))).Append((BoardTests.WastePile, 1, new[] { (3, 2) })).ToArray());
			work = App.Pile<DeckUniversal[]>("work");
			Drag(App.Pile<Deck3>("coloda3").Last(), work[0].view);
			Assert.False(Assert.Single(work[0]).Hidden);
		}

		[Fact]
		public void FourMarriagesPlaysAnAceFromACellOtherThanTheFirst()
		{
			Start(Games.FOURMARRIAGES);
			var ace = App.Pile<DeckUniversal[]>("work").Skip(1).SelectMany(d => d).First(c => c.Range == 1);
			var to = App.Pile<DeckUniversal[]>("target")[1];
			Drag(ace, to.view);
			Assert.Same(to, ace.pd);
		}

		[Fact]
		public void SuitYourselfStartsAFoundationWithACardOfItsRankInTheDealtSuit()
		{
			Start(Games.SUITYOURSELF);
			var found = App.Pile<Deck[]>("target");
			var waste = App.Pile<Deck3>("coloda3");
			bool starts(Card c) => c.Suit == Data.User1 && c.Range > 1 && found[c.Range - 1].Count == 0;
			for (int i = 0; i < 24 && !(waste.Count > 0 && starts(waste.Last())); i++)
				Tap(App.Pile<Deck>("coloda").view);
			var w = waste.Last();
			Drag(w, found[w.Range - 1].view);
			Assert.Equal((w.Suit, w.Range), (found[w.Range - 1][0].Suit, found[w.Range - 1][0].Range));
		}

		[Fact]
		public void LeakyQuiltRefusesAQuiltCardDraggedOntoTheWasteAsATapRefusesIt()
		{
			Start(Games.LEAKYQUILT);
			var quilt = App.Pile<List<DeckCC[]>>("deck").SelectMany(r => r).Where(d => d.Count > 0 && !d[0].Back).Select(d => d[0]).ToList();
			var waste = App.Pile<Deck3>("coloda3");
			bool next(Card c) => waste.Count > 0 && c.Suit == waste.Last().Suit && Math.Abs(c.Range - waste.Last().Range) == 1;
			for (int i = 0; i < 40 && !quilt.Any(next); i++)
				Tap(App.Pile<Deck>("coloda").view);
			var (c, w) = (quilt.First(next), waste.Last());
			Tap(c);
			Tap(w);
			Assert.Same(w, waste.Last());
			Drag(c, w);
			Assert.Same(w, waste.Last());
		}

		[Fact]
		public void SlantsFoundationRefusesACardOfAnotherSuitAndTakesOneOfItsOwn()
		{
			Start(Games.SLANT);
			BoardTests.Load((BoardTests.Found, 0, new[] { (1, 1) }), (BoardTests.Col, 0, new[] { (2, 2) }), (BoardTests.Col, 1, new[] { (1, 2) }));
			var cells = App.Pile<Deck[]>("deck");
			var ace = App.Pile<Deck[]>("target")[0];
			var (other, own) = (cells[0][0], cells[1][0]);
			Drag(other, ace.view);
			Assert.Same(cells[0], other.pd);
			Assert.Single(ace);
			Drag(own, ace.view);
			Assert.Same(ace, own.pd);
		}

		// the end is checked after the waste card is dragged onto a foundation, as after one tapped there (Crazy Quilt's and
		// Parallels' boards): the layout played out, foundations 0-3 built up from the Ace and 4-7 down from the King in suit, the last King on the waste
		[Fact]
		public void CrazyQuiltAndParallelsAreWonByTheLastWasteCardDraggedHome()
		{
			foreach (var game in new[] { Games.CRAZYQUILT, Games.PARALLELS })
			{
				events.Clear();
				var b = Start(game);
				foreach (var c in App.Pile<List<DeckCC[]>>("deck").SelectMany(r => r).SelectMany(d => d))
					c.setMC(0, Card.EmptyRange);
				var (target, waste) = (App.Pile<Deck[]>("target"), App.Pile<Deck3>("coloda3"));
				foreach (var p in target.Append<Cards>(App.Pile<Cards>("coloda")).Append(waste))
					p.clear(false);
				for (int i = 0; i < 8; i++)
					foreach (int r in Enumerable.Range(1, 13).Select(r => i < 4 ? 14 - r : r).Where(r => i != 0 || r != 13))
						target[i].Add(new Card(i % 4, r));
				waste.Add(new Card(0, 13));
				var ms = new MemoryStream();
				Assert.True(b.SaveStateToStream(ms, false));
				Assert.True(b.LoadState(ms.ToArray()));
				Host.Settle();

				Drag(App.Pile<Deck3>("coloda3").Last(), App.Pile<Deck[]>("target")[0].view);
				Assert.Equal(13, App.Pile<Deck[]>("target")[0].Count);
				Assert.True(Won);
			}
		}

		// the Four Seasons board checks the end after a drop on a foundation, as after a tap there
		[Fact]
		public void CornersIsWonByTheLastCardDraggedHome()
		{
			var b = Start(Games.CORNERS);
			var (deck, target) = (App.Pile<DeckUniversal[]>("deck"), App.Pile<DeckUniversal[]>("target"));
			var piles = deck.Concat(target).Append(App.Pile<DeckUniversal>("coloda")).Append(App.Pile<DeckUniversal>("coloda3")).ToList();
			var pool = piles.SelectMany(d => d).ToList();
			var suits = target.Select(t => t[t.Count - 1].Suit).ToArray();
			piles.ForEach(d => d.ToList().ForEach(c => d.Remove(c, false)));
			// each suit home from its foundation's base, the first one's last card left on the first column
			for (int k = 0; k < 4; k++)
				for (int i = 0, r = target[k].TargetBase; i < 13; i++, r = Data.NextRange(r, 1, null))
				{
					var c = pool.First(x => x.Suit == suits[k] && x.Range == r);
					c.Back = false;
					(k == 0 && i == 12 ? deck[0] : target[k]).Insert(c, 0);
				}
			var ms = new MemoryStream();
			Assert.True(b.SaveStateToStream(ms, false));
			Assert.True(b.LoadState(ms.ToArray()));
			Host.Settle();

			// the load makes the piles anew
			Drag(App.Pile<DeckUniversal[]>("deck")[0][0], App.Pile<DeckUniversal[]>("target")[0].view);
			Assert.True(Won);
		}

		// a row card dropped on the empty waste stays in its row
		[Fact]
		public void ParallelsLeavesARowCardDroppedOnTheEmptyWasteInItsRow()
		{
			Start(Games.PARALLELS);
			var waste = App.Pile<Deck3>("coloda3");
			Assert.Empty(waste);
			var c = App.Pile<List<DeckCC[]>>("deck")[0][0][0];
			Tap(c);
			Assert.False(c.Back);
			var (s, r) = (c.Suit, c.Range);
			Drag(c, waste.view);
			Assert.Empty(waste);
			Assert.Equal((s, r), (c.Suit, c.Range));
		}

		// the redeals are counted in the saved game, so a reopened game takes no more than the row's two
		[Fact]
		public void CornersTakesItsTwoRedealsAndNoThirdOnceReopened()
		{
			Start(Games.CORNERS);
			DeckUniversal stock() => App.Pile<DeckUniversal>("coloda");
			void turnAll() { while (stock().Count > 0) Tap(stock().view); Host.Settle(); }
			turnAll();
			Tap(stock().view);
			turnAll();
			Assert.Contains("1", Host.Dump().Split('\n').Where(l => l.Contains("BaseStack")).Select(l => l.Split('"').ElementAtOrDefault(1)));
			Tap(stock().view);
			turnAll();
			App.Restart();
			Host.Settle();
			int waste = App.Pile<DeckUniversal>("coloda3").Count;
			Tap(stock().view);
			Assert.Empty(stock());
			Assert.Equal(waste, App.Pile<DeckUniversal>("coloda3").Count);
		}

		// Four Seasons offers the auto-finish over a column built down and plays it from the column's top card; Vegas scores each card home
		[Fact]
		public void FourSeasonsAutoFinishesAColumnBuiltDownAndScoresEachCardHomeInVegas()
		{
			var b = Start(Games.FOURSEASONS);
			var (deck, target) = (App.Pile<DeckUniversal[]>("deck"), App.Pile<DeckUniversal[]>("target"));
			var piles = deck.Concat(target).Append(App.Pile<DeckUniversal>("coloda")).Append(App.Pile<DeckUniversal>("coloda3")).ToList();
			var pool = piles.SelectMany(d => d).ToList();
			int first = target[0][0].Suit;
			var suits = Enumerable.Range(0, 4).OrderBy(s => s != first).ToArray();
			piles.ForEach(d => d.ToList().ForEach(c => d.Remove(c, false)));
			// each suit home from the base, but the first one's eleventh card on the first column and its last two on the second, built down
			for (int k = 0; k < 4; k++)
				for (int i = 0, r = target[k].TargetBase; i < 13; i++, r = Data.NextRange(r, 1, null))
				{
					var c = pool.First(x => x.Suit == suits[k] && x.Range == r);
					c.Back = false;
					if (k == 0 && i >= 10)
						deck[i == 10 ? 0 : 1].Add(c);
					else
						target[k].Insert(c, 0);
				}
			var ms = new MemoryStream();
			Assert.True(b.SaveStateToStream(ms, false));
			Assert.True(b.LoadState(ms.ToArray()));
			Host.Settle();
			Data.score = 2;
			Data.s4et = 100;

			Drag(App.Pile<DeckUniversal[]>("deck")[0][0], App.Pile<DeckUniversal[]>("target")[0].view);
			Assert.True(Won);
			Assert.Equal(115, mUtils.Stat.scorev[(int)Games.FOURSEASONS]);
		}
	}
}
