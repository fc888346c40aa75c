using System.Linq;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartDealsKlondikeAsTheTrial()
		{
			App.Start();
			string screen = Host.Dump();
			Assert.Contains("activity MainActivity", screen);
			Assert.IsType<Board>(Data.board);
			Assert.Equal(Games.ONECARD, Data.mode);
			Assert.Contains("Trial", App.Toast);
		}
	}
}
