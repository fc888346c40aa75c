// Starts the app in the Android stand-in the way the example does, each test with its own data folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Views;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace fenmevan.Tests
{
	static class App
	{
		public static MainActivity Activity => (MainActivity)Host.Activity;

		/// <summary>A first start on a fresh data folder; then, unless it is the default game, the game chosen as GameSelect chooses it.</summary>
		// what a new process starts with, for the settings whose defaults are the statics' current values
		static readonly int af = Data.af, fromfund = Data.fromfund, vegaslimit = Data.VegasLimit, baktype = Card.baktype;
		static readonly CardType cardtype = Card.type;

		public static MainActivity Start(Games game = Games.ONECARD)
		{
			if (Host.Activity != null && !Host.Finished)
				Host.Quit();
			Data.af = af;
			Data.fromfund = fromfund;
			Data.VegasLimit = vegaslimit;
			Card.baktype = baktype;
			Card.type = cardtype;
			Data.Last = null;
			Data.RandomMode = Data.RandomModeCurrent = Data.RandomModeWin = Data.RandomModeLost = 0;
			Storage.DataFolder = Path.Combine(Path.GetTempPath(), "fenmevan-tests", Guid.NewGuid().ToString("N"));
			Data._mode = Games.ONECARD;
			Data.ggd = Data.creategd(Games.ONECARD);
			Host.Start<MainActivity>();
			if (game != Games.ONECARD)
			{
				Activity.NewAfterSelection(game);
				Host.Settle();
			}
			return Activity;
		}

		/// <summary>Quits and starts the app again on the same data folder.</summary>
		public static MainActivity Restart()
		{
			Host.Quit();
			Host.Start<MainActivity>();
			return Activity;
		}

		public static void Tap(View v)
		{
			var r = Host.ScreenBounds(v);
			Host.Tap(r.CenterX(), r.CenterY());
		}

		public static void Drag(View from, View to)
		{
			var a = Host.ScreenBounds(from);
			var b = Host.ScreenBounds(to);
			Host.Drag(a.CenterX(), a.CenterY(), b.CenterX(), b.CenterY());
		}

		/// <summary>Taps the topmost visible view that drew the text.</summary>
		public static void Tap(string text)
		{
			var v = Host.FindByText(text);
			Assert.True(v != null, "nothing on screen drew \"" + text + "\"\n" + Host.Dump());
			Tap(v);
		}

		/// <summary>Starts the app with the game chosen as GameSelect chooses it, and gives its board as the table makes it.</summary>
		public static CGameEngine StartBoard(Games game)
		{
			Start(game);
			return Data.board;
		}

		/// <summary>A pile (or other private field) of the running board, looked up through its engine's classes.</summary>
		public static T Pile<T>(string name)
		{
			for (var t = Data.board.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (f != null)
					return (T)f.GetValue(Data.board);
			}
			throw new System.MissingFieldException(Data.board.GetType().Name, name);
		}

		public static string Toast => Host.Dump().Split('\n').Last(l => l.StartsWith("toast: "));
	}
}
