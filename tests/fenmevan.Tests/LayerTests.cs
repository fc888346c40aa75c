using System.Linq;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The card layer and the mUtils rules the boards rest on.
	public class LayerTests
	{
		static Deck2[] Tableau => App.Pile<Deck2[]>("deck");

		static string Layout() => string.Join("|", Tableau.Select(d => string.Join(",", d.Select(c => c.Suit + ":" + c.Range + (c.Back ? "b" : "")))))
			+ "|" + string.Join(",", App.Pile<Deck>("coloda").Select(c => c.Suit + ":" + c.Range)) + "|" + string.Join(",", App.Pile<Cards>("list").Concat(App.Pile<Deck3>("coloda3")).Select(c => c.Suit + ":" + c.Range));

		static void NewGame()
		{
			App.Tap("E");
			App.Tap("New game");
		}

		[Fact]
		public void TrialCyclesFiveFixedDealsAndANewGameCountsALoss()
		{
			App.Start();
			string first = Layout();
			var toasts = new System.Collections.Generic.List<string>();
			var layouts = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 5; i++)
			{
				NewGame();
				toasts.Add(App.Toast);
				layouts.Add(Layout());
			}
			Assert.Equal(new[] { 2, 3, 4, 5, 1 }.Select(n => "toast: \"Trial version: game " + n + " of 5 free deals.\""), toasts);
			Assert.Equal(5, layouts.Distinct().Count());
			Assert.Equal(first, layouts[4]);
			Assert.Equal(5, mUtils.Stat.l[(int)Games.ONECARD]);

			App.Restart();
			Assert.Equal(5, mUtils.Stat.l[(int)Games.ONECARD]);
			Assert.Equal(0, mUtils.Stat.w[(int)Games.ONECARD]);
		}

		[Fact]
		public void DealerGivesAFullShuffledPackAndRepeatsItsSeed()
		{
			App.Start();
			var g = new CColGen();
			g.Generate();
			Assert.Equal(2, Data.curgen);
			Assert.Equal(52, g.Distinct().Count());
			Assert.Equal(Enumerable.Range(0, 4).SelectMany(s => Enumerable.Range(1, 13).Select(r => (s, r))).OrderBy(x => x),
				g.Select(b => (CColGen.SuitFromByte(b), CColGen.RangeFromByte(b))).OrderBy(x => x));
			Assert.NotEqual(g.OrderBy(b => b), g);
			var again = new CColGen();
			again.Generate(true);
			Assert.Equal(g, again);

			var two = new CColGen { Decs = 2, suits = new[] { 0, -1, 2, -1 } };
			two.Generate(true);
			Assert.Equal(52, two.Count);
			Assert.All(two, b => Assert.Contains(CColGen.SuitFromByte(b), new[] { 0, 2 }));
		}

		[Fact]
		public void AGameInPlayIsSavedAndDealtBackAfterARestart()
		{
			App.Start();
			App.Tap(App.Pile<Deck>("coloda").view);
			App.Tap(App.Pile<Deck>("coloda").view);
			string before = Layout();
			Assert.Equal(22, App.Pile<Deck>("coloda").Count);

			App.Restart();

			Assert.Equal(before, Layout());
		}

		[Fact]
		public void SettingsFavouritesAndRecentGamesSurviveARestart()
		{
			App.Start();
			Assert.True(Data.IsFav(Games.PYRAMID));
			Data.Fav.RemoveGame(Games.PYRAMID);
			mUtils.mSettings.SaveInt("fcr", 1);
			foreach (var g in new[] { Games.CLASSIC, Games.YUKON, Games.FREECELL, Games.GOLF, Games.SPIDER, Games.KOSYNKA, Games.PYRAMID, Games.LOGIC })
				App.Activity.NewAfterSelection(g);
			Host.Settle();

			// a new process: the recent list is read back from the settings
			Host.Quit();
			Data.Last = null;
			App.Restart();

			Assert.Equal(Games.LOGIC, Data.mode);
			Assert.Equal(1, Data.FreeCellRestrict);
			Assert.False(Data.IsFav(Games.PYRAMID));
			Assert.True(Data.IsFav(Games.LOGIC));
			Assert.Equal(new[] { Games.YUKON, Games.FREECELL, Games.GOLF, Games.SPIDER, Games.KOSYNKA, Games.PYRAMID, Games.LOGIC }.Select(g => (int)g), Data.Last);
		}

		[Fact]
		public void ResourceStringsByNameAndAsFormats()
		{
			App.Start();
			Assert.Equal("You won!", mUtils.Res.ByName("WINIMAGE"));
			Assert.Equal("Trial version: game 3 of 5 free deals.", string.Format(mUtils.Res.ByName("TRIAL"), 3, 5));
			Assert.Equal("NO_SUCH_KEY", mUtils.Res.ByName("NO_SUCH_KEY"));
		}
	}
}
