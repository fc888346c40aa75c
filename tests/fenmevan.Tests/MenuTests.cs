using System;
using System.Linq;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using mUtils;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The hamburger menu "H" and each of its items, as a person opens them.
	public class MenuTests
	{
		static string Layout() => MainScreenTests.Layout();
		static Deck Stock => MainScreenTests.Stock;
		static View Work => App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl);

		static void Menu(string item)
		{
			App.Tap("H");
			Assert.IsType<MainMenu>(Host.TopDialog);
			App.Tap(item);
		}

		// scrolls the game list down, then up, until a row inside it shows the name
		static View Row(string name)
		{
			bool Shown() => Host.FindByText(name) is View r && Host.ScreenBounds(r).Top >= Host.ScreenBounds(((GameSelect)Host.TopDialog).FindViewById<ListView>(Resource.Id.bootList)).Top;
			for (int i = 0; i < 60 && !Shown(); i++)
				Host.Drag(540, i < 20 ? 900 : 1700, 540, i < 20 ? 1700 : 900);
			var v = Host.FindByText(name);
			Assert.True(v != null, name + " not in the list\n" + Host.Dump());
			return v;
		}

		[Fact]
		public void TheMenuHidesTheBoardAndClosingItUnchosenShowsItAgain()
		{
			App.Start();
			App.Tap("H");
			Assert.IsType<MainMenu>(Host.TopDialog);
			foreach (var icon in new[] { "C", "Q", "V", "I", "~", "Ѐ", "A", "Е", "N", "P", "Н" })
				Assert.True(Host.FindByText(icon) != null, icon);
			Assert.NotEqual(ViewStates.Visible, Work.Visibility);
			Host.Back();
			Assert.Null(Host.TopDialog);
			Assert.Equal(ViewStates.Visible, Work.Visibility);
		}

		[Fact]
		public void RestartDealsTheSameDealAgainOrGoesBackToAChosenMove()
		{
			App.Start();
			string dealt = Layout();
			App.Tap(Stock.view);
			string one = Layout();
			App.Tap(Stock.view);
			App.Tap(Stock.view);

			Menu("C");
			App.Tap("U");
			Assert.Null(Host.TopDialog);
			Assert.Equal(3, Data.board.UndoCount());

			Menu("C");
			var bar = Host.FindByText("x");
			Assert.IsType<SeekBar>(bar);
			Assert.Equal(2, ((SeekBar)bar).Max);
			var r = Host.ScreenBounds(bar);
			Host.Tap(r.CenterX(), r.CenterY());
			Assert.NotNull(Host.FindByText("1"));
			App.Tap("<");
			Assert.Equal(one, Layout());
			Assert.Equal(1, Data.board.UndoCount());

			Menu("C");
			Assert.Null(Host.FindByText("x"));
			App.Tap("<");
			Assert.Equal(dealt, Layout());
			Assert.Equal(0, Data.board.UndoCount());
			Assert.Equal(0, Stat.l[(int)Games.ONECARD]);
		}

		[Fact]
		public void SelectHighlightsAGameOnTheFirstTapAndDealsItOnTheSecond()
		{
			App.Start();
			Menu("Q");
			App.Tap("R");
			App.Tap("F");
			App.Tap(Row("FreeCell"));
			Assert.IsType<GameSelect>(Host.TopDialog);
			Assert.Equal(Games.FREECELL, GameSelect.current);
			App.Tap(Row("FreeCell"));

			Assert.Null(Host.TopDialog);
			Assert.Equal(Games.FREECELL, Data.mode);
			Assert.Equal(new[] { 7, 7, 7, 7, 6, 6, 6, 6 }, MainScreenTests.Tableau.Select(d => d.Count));
			Assert.Equal(0, Stat.l[(int)Games.ONECARD]);
		}

		[Fact]
		public void SimilarListsOnlyLikeGamesAndSelectShowsAllAgain()
		{
			App.Start();
			Menu("V");
			Assert.Equal(new byte[] { 30 }, mSettings.LoadBytes("filtr"));
			Assert.Null(Host.FindByText("R"));
			Assert.NotEqual("1567/1567", CounterText());
			Host.Back();

			Menu("Q");
			Assert.NotNull(Host.FindByText("R"));
			Assert.Equal("1567/1567", CounterText());
		}

		[Fact]
		public void ACategoryBelowTheScreenIsDraggedIntoViewAndChosen()
		{
			App.Start();
			Menu("Q");
			App.Tap("S");
			var newest = Host.FindByText("Newest");
			Assert.True(Host.ScreenBounds(newest).Bottom > 1920);
			Host.Drag(540, 1700, 540, 500);
			Assert.True(Host.ScreenBounds(newest).Bottom <= 1920);
			App.Tap(((ViewGroup)newest.Parent).GetChildAt(0));
			Assert.NotEqual("1567/1567", CounterText());
		}

		static string CounterText() => ((GameSelect)Host.TopDialog).FindViewById<TextView>(Resource.Id.counter).Text;

		[Fact]
		public void RandomModeIsOfferedAndDeclinedKeepsTheGame()
		{
			// starting the series in the trial needs games free in the trial (No1 != 0), which the game table doesn't mark yet
			App.Start();
			var board = Data.board;
			Menu("I");
			Assert.NotNull(Host.FindByText("Random mode"));
			App.Tap("Continue");
			Assert.Equal(0, mSettings.LoadInt("RandomMode", 0));
			Assert.Same(board, Data.board);
		}

		[Fact]
		public void FavouriteIsRemovedAndAddedAgainAndKept()
		{
			App.Start();
			Assert.True(Data.IsFav());
			Menu("~");
			Assert.False(Data.IsFav());
			App.Restart();
			Assert.False(Data.IsFav());
			Menu("}");
			Assert.True(Data.IsFav());
		}

		[Fact]
		public void ZoomDoublesTheBoardWidthAndBack()
		{
			App.Start();
			int w = Work.Width;
			Menu("Ѐ");
			Assert.Equal(2 * w, Work.Width);
			Menu("Ё");
			Assert.Equal(w, Work.Width);
		}

		[Fact]
		public void SoundMutesAndUnmutesToTheFormerVolume()
		{
			App.Start();
			float v = mSound.GetVolume();
			Assert.True(v > 0);
			Menu("A");
			Assert.Equal(0f, mSound.GetVolume());
			Assert.Equal(0d, mSettings.LoadDouble("SoundVol", 1));
			Menu("B");
			Assert.Equal(v, mSound.GetVolume());
			Assert.Equal(v, mSettings.LoadDouble("SoundVol", 0));
		}

		[Fact]
		public void LockHoldsTheOrientationAndUnlockFreesIt()
		{
			App.Start();
			Menu("Е");
			Assert.Equal(ScreenOrientation.Locked, App.Activity.RequestedOrientation);
			Menu("Д");
			Assert.Equal(ScreenOrientation.Unspecified, App.Activity.RequestedOrientation);
		}

		// the toggle drawn next to a settings caption
		static void Toggle(string caption)
		{
			var row = (ViewGroup)Host.FindByText(caption).Parent;
			App.Tap(row.GetChildAt(0));
		}

		[Fact]
		public void SettingsAreSavedAndReadBackAndARulesChangeDealsAgain()
		{
			App.Start();
			string dealt = Layout();
			Assert.True(Card.SAnimation);
			Menu("N");
			Toggle("Animation");
			Host.Back();
			Assert.Equal(0, mSettings.LoadInt("sanimation", 1));
			Assert.False(Card.SAnimation);
			Assert.Equal(dealt, Layout());

			Menu("N");
			App.Tap("А");
			Toggle("Timed game");
			Host.Back();
			Assert.NotEqual(dealt, Layout());
			Assert.Equal(0, Stat.l[(int)Games.ONECARD]);
			App.Restart();
			Assert.Equal(0, mSettings.LoadInt("sanimation", 1));
		}

		static string Glyph(string caption) => ((cmButton)((ViewGroup)Host.FindByText(caption).Parent).GetChildAt(0)).Text;

		[Fact]
		public void TheRulesTabShowsTheRulesInForceAndVegasTakesAwayMovesFromTheFoundations()
		{
			App.Start();
			Assert.Contains(" X ", MainScreenTests.Status);
			Menu("N");
			App.Tap("А");
			// on, as the game plays them (Data.timer, Data.fromfund, Data.VegasLimit are 1 on a first start)
			Assert.Equal("Ѕ", Glyph("Timed game"));
			Assert.Equal("Ѕ", Glyph("Allow moves"));
			Assert.Equal("Ѕ", Glyph("Limit redeals"));

			Toggle("Timed game");
			App.Tap("Standard");
			App.Tap("Vegas");
			Assert.Null(Host.FindByText("Allow moves"));
			Assert.Equal(0, mSettings.LoadInt("fromfund", 1));
			Host.Back();
			Assert.Equal(2, Data.score);
			Assert.Equal(0, Data.fromfund);
			Assert.DoesNotContain(" X ", MainScreenTests.Status);
		}

		[Fact]
		public void SelectKeepsTheRunningGameWhenItIsChosenAgainOrNothingIs()
		{
			App.Start();
			string dealt = Layout();
			Menu("Q");
			Host.Back();
			Assert.Null(Host.TopDialog);
			Assert.Equal(dealt, Layout());
			Assert.Equal(ViewStates.Visible, Work.Visibility);

			Menu("Q");
			Assert.Equal(Games.ONECARD, GameSelect.current);
			App.Tap(Row("Klondike"));
			Assert.Null(Host.TopDialog);
			Assert.Equal(Games.ONECARD, Data.mode);
			Assert.Equal(dealt, Layout());
			Assert.Equal(ViewStates.Visible, Work.Visibility);
		}

		[Fact]
		public void AboutShowsTheTrialAndItsButtonsFindNoMailOrBrowser()
		{
			App.Start();
			Menu("P");
			Assert.IsType<GameAbout>(Host.TopDialog);
			Assert.Contains("v.5.37.3.Trial", Host.Dump());
			App.Tap("[");
			Assert.Contains("No e-mail application found.", App.Toast);
			App.Tap("\\");
			Assert.Contains("No web browser found.", App.Toast);
		}

		[Fact]
		public void QuitClosesTheAppAndKeepsTheGame()
		{
			App.Start();
			App.Tap(Stock.view);
			string played = Layout();
			Menu("Н");
			Assert.True(Host.Finished);
			Host.Start<MainActivity>();
			Assert.Equal(played, Layout());
		}
	}
}
