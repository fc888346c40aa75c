using System.Linq;
using Android.Views;
using Android.Widget;
using mUtils;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The main screen as a person uses it: the default Klondike, the "E", "@" and "?" buttons, the saved game and the trial.
	public class MainScreenTests
	{
		internal static Deck2[] Tableau => App.Pile<Deck2[]>("deck");
		internal static Deck Stock => App.Pile<Deck>("coloda");
		static bool Red(Card c) => c.Suit > 1;
		internal static string Layout() => string.Join("|", Tableau.Select(d => string.Join(",", d.Select(c => c.Suit + ":" + c.Range + (c.Back ? "b" : ""))))) + "|" + string.Join(",", Stock.Select(c => c.Suit + ":" + c.Range));
		internal static string Status => App.Activity.FindViewById<TextView>(Resource.Id.statusTextView).Text;
		static View UndoButton => Host.FindByText("@");

		static void Drag(Card c, View to)
		{
			var a = Host.ScreenBounds(c);
			var b = Host.ScreenBounds(to);
			Host.Drag(a.CenterX(), a.Top + 8, b.CenterX(), b.CenterY());
		}

		[Fact]
		public void TheGameClockCountsOnTheStatusLine()
		{
			App.Start();
			Assert.Contains(" X 00:00 ", Status);
			Host.Wait(2.5);
			Host.Pause();
			Assert.InRange(Data.time, 1, 3);
			Assert.Contains(" X 00:0" + Data.time + " ", Status);
		}

		[Fact]
		public void KlondikeTakesALegalMoveByDoubleTapAndRefusesAnIllegalDrag()
		{
			App.Start();
			var c = Tableau.Select(d => d.Last()).First(t => Tableau.Any(d => d.Last().Range == t.Range + 1 && Red(d.Last()) != Red(t)));
			var from = (Deck2)c.pd;
			(int s, int r) card = (c.Suit, c.Range);

			App.Tap(c);
			App.Tap(c);
			var to = Tableau.Single(d => d.Count > 1 && d.Last().Suit == card.s && d.Last().Range == card.r);
			Assert.True(to[to.Count - 2].Range == card.r + 1 && Red(to[to.Count - 2]) != Red(to.Last()));
			Assert.True(from.Count == 0 || !from.Last().Back);
			Assert.Contains("x    1", Status);

			string before = Layout();
			var bad = Tableau.Where(d => d.Count > 0).SelectMany(s => Tableau.Where(t => t != s && t.Count > 0 && (t.Last().Range != s.Last().Range + 1 || Red(t.Last()) == Red(s.Last()))).Select(t => (c: s.Last(), t))).First();
			Drag(bad.c, bad.t.Last());
			Assert.Equal(before, Layout());
			Assert.Contains("x    1", Status);
		}

		[Fact]
		public void NewGameAsksFirstThenCountsALossAndDealsAgain()
		{
			App.Start();
			string first = Layout();
			App.Tap("E");
			Assert.IsType<Android.App.AlertDialog>(Host.TopDialog);
			App.Tap("Continue");
			Assert.Null(Host.TopDialog);
			Assert.Equal(first, Layout());
			Assert.Equal(0, Stat.l[(int)Games.ONECARD]);

			App.Tap("E");
			App.Tap("New game");
			Assert.NotEqual(first, Layout());
			Assert.Equal(24, Stock.Count);
			Assert.Equal(1, Stat.l[(int)Games.ONECARD]);
			App.Restart();
			Assert.Equal(1, Stat.l[(int)Games.ONECARD]);
		}

		[Fact]
		public void UndoIsRefusedWithNothingToUndoAndOtherwiseStepsBack()
		{
			App.Start();
			string dealt = Layout();
			Assert.False(UndoButton.Enabled);
			App.Tap("@");
			Assert.Equal(dealt, Layout());

			App.Tap(Stock.view);
			string one = Layout();
			App.Tap(Stock.view);
			Assert.True(UndoButton.Enabled);
			App.Tap("@");
			Assert.Equal(one, Layout());
			App.Tap("@");
			Assert.Equal(dealt, Layout());
			Assert.False(UndoButton.Enabled);
		}

		[Fact]
		public void QuestionShowsTheRulesAndTheStatistics()
		{
			App.Start();
			App.Tap("E");
			App.Tap("New game");
			App.Tap("?");
			string text = ((TextView)Host.FindByText("Klondike")).Text;
			Assert.Contains("One deck of 52 cards", text);
			Assert.Contains("Statistics", text);
			Assert.Contains("Wins : 0. Losses : 1.", text);
			Assert.Contains("Random mode : Wins: 0, losses: 0.\n", text);
			Host.Back();
			Assert.Null(Host.TopDialog);
		}

		[Fact]
		public void TheRulesTemplatesJoinTheirPartsIntoSentences()
		{
			foreach (var g in new[] { Games.FOURTEEN, Games.INDIGO, Games.MONTECARLO, Games.HEXOKLOND, Games.BROKENCHAIN, Games.ARRANGEMENT })
			{
				Assert.DoesNotMatch(@"\.\.|\.[A-Z]|\. [a-z]|\d [A-Z]", Help(g));
			}
		}

		static string Help(Games g)
		{
			App.Start(g);
			App.Tap("?");
			return ((TextView)Host.FindByText(mUtils.Res.ByName(g.ToString()))).Text;
		}

		[Fact]
		public void AHelpThatMovesOneCardAtATimeDoesNotSayGroupsMove()
		{
			// the fan template and the standard one
			foreach (var g in new[] { Games.DEMONFAN, Games.TICK })
			{
				string text = Help(g);
				Assert.Contains("Only one card can be moved at a time.", text);
				Assert.DoesNotContain("Groups of any size can be moved.", text);
			}
		}

		[Fact]
		public void TheSpiderTemplateSaysHowTheTableauIsBuilt()
		{
			Assert.Contains("Cards on the tableau are built down in suit.", Help(Games.SCORPION));
		}

		[Fact]
		public void TheOneRankUpOrDownRuleSaysKingAndAcePair()
		{
			Assert.Contains("Remove cards one rank up or down; King and Ace are one rank apart.", Help(Games.UPANDDOWN));
		}

		[Fact]
		public void StandardScoringSaysACardPlayedOutOfAFreeCellCosts15()
		{
			Assert.Contains("minus 15 points for each card moved back from a foundation or a free cell.", Help(Games.FREECELL));
		}

		[Fact]
		public void NumbrixTwoShowsFewerCardsAtTheStartThanNumbrixAsItsHelpSays()
		{
			double shown(Games g)
			{
				App.Start(g);
				var rows = App.Pile<DeckMT[]>("deck");
				return rows.Sum(r => r.Count(c => c.Range != 0)) / (double)rows.Sum(r => r.Count);
			}
			Assert.Contains("Fewer cards are shown at the start.", Help(Games.NUMBRIX2));
			double two = shown(Games.NUMBRIX2), one = shown(Games.NUMBRIX);
			Assert.True(two < one, two + " of Numbrix II's cards shown, " + one + " of Numbrix's");
		}

		[Fact]
		public void TheRunningGameAndItsUndoHistoryComeBackAfterARestart()
		{
			App.Start();
			App.Tap(Stock.view);
			string one = Layout();
			App.Tap(Stock.view);
			string two = Layout();

			App.Restart();
			Assert.Equal(two, Layout());
			Assert.Contains("x    2", Status);
			App.Tap("@");
			Assert.Equal(one, Layout());
		}

		[Fact]
		public void AGameOfAnotherEngineComesBackOnItsOwnBoard()
		{
			App.Start(Games.PYRAMID);
			Assert.IsType<PBoard>(Data.board);
			App.Restart();
			Assert.Equal(Games.PYRAMID, Data.mode);
			Assert.IsType<PBoard>(Data.board);
		}

		[Fact]
		public void TheRefusedLicenceLeavesTheTrialWithFiveDealsThatComeRound()
		{
			App.Start();
			Assert.True(mVersion.IsTrial);
			Assert.Equal(8, mSettings.LoadInt("goodie", 0));
			Assert.Contains("game 1 of 5", App.Toast);
			string first = Layout();

			App.Restart();
			Assert.Equal(8, mSettings.LoadInt("goodie", 0));
			for (int i = 2; i <= 6; i++)
			{
				App.Tap("E");
				App.Tap("New game");
				Assert.Contains("game " + (i > 5 ? 1 : i) + " of 5", App.Toast);
			}
			Assert.Equal(first, Layout());
			Assert.True(mVersion.IsTrial);
		}
	}
}
