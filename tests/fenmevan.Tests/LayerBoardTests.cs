using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The card layer's hex grid, hand combinations and tile taps, through the first-commit boards that use them.
	public class LayerBoardTests
	{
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

		// a tap at a player's pace (two taps on one view within 250 ms are a double tap)
		static void Tap(View v)
		{
			Looper.Advance(300);
			App.Tap(v);
		}

		[Fact]
		public void HexLogicPutsTheDealtCardOnlyOnAnEmptyCellBesideACardOneRankAway()
		{
			App.StartBoard(Games.LOGICH);
			var cells = Views(Board.OfType<hexmap>().Single()).OfType<Card>().ToList();
			Assert.Equal(25, cells.Count);
			var placed = cells.Single(c => c.Range != 0);
			var target = App.Pile<Deck[]>("target")[0];
			bool oneAway(Card x, Card y) => (x.Range - y.Range + 13) % 13 is 1 or 12;
			for (int k = 0; k < 52 && (target.Count == 0 || !oneAway(target[0], placed)); k++)
				Tap(App.Pile<Deck>("coloda").view);
			Card t = target[0];
			int n = target.Count;

			var r = cells.ToDictionary(c => c, c => Host.ScreenBounds(c));
			int step = r[cells[1]].Left - r[cells[0]].Left;
			bool beside(Card x, Card y) => x != y && Math.Abs(r[x].CenterY() - r[y].CenterY()) <= r[x].Height() && Math.Abs(r[x].CenterX() - r[y].CenterX()) <= step;
			// a finger on the hexagon just right of the cell's card: the grid finds the cell
			void tapCell(Card c)
			{
				Looper.Advance(300);
				Host.Tap(r[c].Right + 3, r[c].CenterY());
			}
			// odd rows sit half a cell to the right: six cells around the middle one, two around a corner
			Assert.Equal(6, cells.Count(c => beside(c, cells[12])));
			Assert.Equal(2, cells.Count(c => beside(c, cells[0])));

			// the nearest empty cell not beside the dealt card, and an empty cell beside it in another row
			double dist(Card c) => Math.Pow(r[c].CenterX() - r[placed].CenterX(), 2) + Math.Pow(r[c].CenterY() - r[placed].CenterY(), 2);
			var far = cells.Where(c => c.Range == 0 && !beside(c, placed)).OrderBy(dist).First();
			var near = cells.Where(c => c.Range == 0 && beside(c, placed)).OrderBy(c => r[c].Top == r[placed].Top).First();
			tapCell(far);
			tapCell(placed);
			Assert.Equal(0, far.Range);
			Assert.Equal(n, target.Count);

			tapCell(near);
			Assert.Equal((t.Suit, t.Range), (near.Suit, near.Range));
			Assert.Equal(n - 1, target.Count);
		}

		[Fact]
		public void PokerPilesTakeTheChosenCardsOnlyWhenTheyAreExactlyAPokerHand()
		{
			var b = App.StartBoard(Games.PJCLASSIC);
			List<Card> cards() => Board.OfType<Card>().ToList();
			List<Card> free() => cards().Where(c => c.pd is DeckCP p && p[0] == c && !c.Gray).ToList();
			var pairs = free().GroupBy(c => c.Range).Where(g => g.Count() >= 2).ToList();
			for (int k = 0; k < 20 && pairs.Count < 2; k++)
			{
				b.newgame(false);
				Host.Settle();
				pairs = free().GroupBy(c => c.Range).Where(g => g.Count() >= 2).ToList();
			}
			var two = pairs[0].Take(2).Concat(pairs[1].Take(2)).ToList();
			var odd = free().First(c => c.Range != pairs[0].Key && c.Range != pairs[1].Key);
			int n = cards().Count, score = Data.s4et;

			// a pair with an odd card is no hand
			Tap(two[0]);
			Tap(two[1]);
			Tap(odd);
			App.Tap("<");
			Assert.Equal(n, cards().Count);
			Assert.DoesNotContain(cards(), c => c.IsSelected);

			foreach (var c in two)
				Tap(c);
			App.Tap("<");
			Assert.Equal(n - 4, cards().Count);
			Assert.All(two, c => Assert.DoesNotContain(c, cards()));
			Assert.Equal("toast: \"" + mUtils.Res.ByName("TWOPAIR") + " 5\"", App.Toast);
			Assert.Equal(score + 5, Data.s4et);

			// its undo brings the hand back and takes its points back
			App.Tap("@");
			Assert.Equal(n, cards().Count);
			Assert.Equal(score, Data.s4et);
		}

		[Fact]
		public void DraftTakesFreeCardsThatMakeTwentyFour()
		{
			App.StartBoard(Games.DRAFT);
			List<Card> cards() => Board.OfType<Card>().ToList();
			List<Card> free() => cards().Where(c => c.pd is DeckCP p && p[0] == c && !c.Gray).ToList();
			var (a, z) = (from x in free() from y in free() where x != y && x.Range * y.Range == 24 select (x, y)).First();
			int n = cards().Count;
			Tap(a);
			Tap(z);
			App.Tap("<");
			Assert.Equal(n - 2, cards().Count);
			Assert.DoesNotContain(a, cards());
		}

		// the tiles a player can take: nothing lies on them and one side is open
		static List<Mah> Free(List<Mah> t)
		{
			var r = t.ToDictionary(m => m, m => Host.ScreenBounds(m));
			bool over(Rect p, Rect q) => Math.Min(p.Right, q.Right) - Math.Max(p.Left, q.Left) > q.Width() / 4 && Math.Min(p.Bottom, q.Bottom) - Math.Max(p.Top, q.Top) > q.Height() / 4;
			bool side(Mah m, int dir) => t.Any(u => u != m && u.zpos == m.zpos && Math.Abs(r[u].CenterY() - r[m].CenterY()) < r[m].Height() * 3 / 4
				&& dir * (r[u].CenterX() - r[m].CenterX()) is > 0 and var d && d <= r[m].Width());
			return t.Where(m => !t.Any(u => u.zpos > m.zpos && over(r[u], r[m])) && !(side(m, -1) && side(m, 1))).ToList();
		}

		[Fact]
		public void TileMahjongRemovesTwoFreeMatchingTilesOnly()
		{
			var b = App.StartBoard(Games.TRUEMAHJONGCLASSIC);
			List<Mah> tiles() => Board.OfType<Mah>().ToList();
			Assert.Equal(144, tiles().Count);
			var f = Free(tiles());
			for (int k = 0; k < 20 && !f.Any(x => f.Any(y => x != y && x.Value == y.Value)); k++)
			{
				b.newgame(false);
				Host.Settle();
				f = Free(tiles());
			}
			var (a, z) = (from x in f from y in f where x != y && x.Value == y.Value select (x, y)).First();
			var (c1, c2) = (from x in f from y in f where x.Value < 34 && y.Value < 34 && x.Value != y.Value select (x, y)).First();
			var (free, covered) = (from x in f from y in tiles() where x.Value == y.Value && !f.Contains(y) && tiles().Any(u => u.zpos > y.zpos) select (x, y)).First();

			Tap(c1);
			Tap(c2);
			Tap(c2);
			Tap(covered);
			Tap(free);
			Tap(free);
			Assert.Equal(144, tiles().Count);

			Tap(a);
			Tap(z);
			Assert.Equal(142, tiles().Count);
			Assert.DoesNotContain(a, tiles());
			Assert.DoesNotContain(z, tiles());
		}

		[Fact]
		public void MahjongArrayKeepsABottomTileThatTilesTwoOrMoreLayersUpLieOn()
		{
			var b = App.StartBoard(Games.TRUEMAHJONGARRAY);
			List<Mah> tiles() => Board.OfType<Mah>().ToList();
			// a bottom tile with an open side, on which tiles lie from two or more layers up only, and a free tile of its kind
			(Mah, Mah) pick()
			{
				var t = tiles();
				var f = Free(t);
				return (from c in Free(t.Where(u => u.zpos <= 1).ToList()) where c.zpos == 0 && !f.Contains(c)
					from x in f where x.Value == c.Value select (c, x)).FirstOrDefault();
			}
			var (covered, free) = pick();
			for (int k = 0; k < 20 && covered == null; k++)
			{
				b.newgame(false);
				Host.Settle();
				(covered, free) = pick();
			}
			Assert.NotNull(covered);
			// a point of it that no other tile hides
			var r = Host.ScreenBounds(covered);
			var others = tiles().Where(u => u != covered).Select(u => Host.ScreenBounds(u)).ToList();
			var (x, y) = (from px in Enumerable.Range(r.Left, r.Width()) from py in Enumerable.Range(r.Top, r.Height())
				where px % 4 == 0 && py % 4 == 0 && !others.Any(o => o.Left <= px && px < o.Right && o.Top <= py && py < o.Bottom) select (px, py)).First();

			Tap(free);
			Looper.Advance(300);
			Host.Tap(x, y);
			Assert.Equal(144, tiles().Count);
			Assert.Contains(covered, tiles());
		}

		// ---- entries of the game table that their boards read, and Shisen-Sho's rows

		[Fact]
		public void ShisenShoDealsEveryCellATileWithItsPartnerAndKeepsTheThirteenthInItsRow()
		{
			App.StartBoard(Games.SHISENSHO);
			var rows = App.Pile<DeckMEM[]>("desk");
			var tiles = rows.SelectMany(d => d).ToList();
			Assert.Equal(52, tiles.Count);
			Assert.All(tiles, t => Assert.Single(tiles, u => u != t && u.Range != Card.EmptyRange && (u.Suit, u.Range) == (t.Suit, t.Range)));
			foreach (var d in rows)
			{
				Rect row = Host.ScreenBounds(d.view), last = Host.ScreenBounds(d.Last());
				Assert.True(last.Top == row.Top && last.Right <= row.Right, $"{last} outside {row}");
			}
			Tap(rows[0].Last());
			Assert.True(rows[0].Last().IsSelected);
		}

		[Fact]
		public void HoneycombTwoIsDealtScrambledAndTappingTheScrambledCellsSolvesIt()
		{
			App.StartBoard(Games.HONEYCOMB2);
			var cells = Views(Board.OfType<hexmap>().Single()).OfType<Card>().ToList();
			Assert.True(cells.Select(c => c.Range).Distinct().Count() > 1);
			foreach (int i in App.Pile<List<byte>>("help"))
			{
				Looper.Advance(500);
				App.Tap(cells.Single(c => c.posY == i));
			}
			Looper.Advance(500);
			Assert.Single(cells.Select(c => c.Range).Distinct());
		}

		[Fact]
		public void HoneycombTwoIsNotWonWhileTheFirstCellShowsAnotherRank()
		{
			var b = App.StartBoard(Games.HONEYCOMB2);
			bool won = false;
			b.statechanged += (s, e) => won |= e.Type == BoardState.Win;
			var cells = App.Pile<Cards>("work").Where(c => !c.Disabled).ToList();
			// one suit on every cell, so that a tap turns only the cell tapped
			foreach (var c in cells)
				c.set(0, 5);
			cells[0].set(0, 6);
			var last = cells.Last();
			last.set(0, 4);
			Tap(last);
			Looper.Advance(500);
			Assert.Equal(5, last.Range);
			Assert.False(won);
		}
	}
}
