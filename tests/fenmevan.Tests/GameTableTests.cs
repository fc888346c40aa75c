using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The game table (Data.creategd1/2/3) as the game list offers it.
	public class GameTableTests
	{
		[Fact]
		public void EveryGameHasItsEntryAndNameAndDealsOnItsEngineAndEveryEngineIsPlayed()
		{
			App.Start();
			var engines = new HashSet<GameEngine>();
			var faults = new List<string>();
			foreach (var g in Enum.GetValues<Games>().Where(g => g != Games.last))
			{
				if (!Data.creategd(g).setup)
					faults.Add(g + ": no table entry");
				if (typeof(Resource.String).GetField(g.ToString()) == null)
					faults.Add(g + ": no name in Strings.xml");
				try
				{
					// as GameSelect hands the chosen game to the activity
					App.Activity.NewAfterSelection(g);
					Host.Settle();
					engines.Add(Data.ggd.engine);
				}
				catch (Exception e)
				{
					faults.Add(g + ": " + e.GetType().Name + " " + e.Message);
				}
			}
			faults.AddRange(Enum.GetValues<GameEngine>().Where(e => e != GameEngine.last).Except(engines).Select(e => e + ": no game"));
			Assert.True(faults.Count == 0, string.Join("\n", faults));
		}
	}
}
