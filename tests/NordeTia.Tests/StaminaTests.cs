using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace NordeTia.Tests
{
	// The energy countdown on the main menu, and the server's answer when it runs out.
	[Collection(ToolsTests.Serial)]
	public class StaminaTests
	{
		const string Timer = GameHarness.Main + "main_head/power_time/txt", Energy = GameHarness.Main + "main_head/energy/info/txt_cur";

		[Fact]
		public void CountdownRunsOutThenTheServerGivesOnePoint()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World)
				{
					game.Account["user"]["tl"].AsInt = 50;
					game.Account["user"]["time"].AsInt = World.Now - World.EnergySeconds + 10; // 10 s left, a few of them spent logging in
				}
				game.LogIn();
				Assert.Equal("50", game.Text(Energy));
				Assert.True(game.Until(() => game.Text(Timer) != ""), "countdown");
				Assert.Matches(new Regex("^00:(0[1-9]|10)$"), game.Text(Timer));

				Assert.True(game.Until(() => game.Text(Energy) == "51"), "energy point");
				Assert.True(game.Requested(999999));
				lock (game.Server.World) Assert.Equal(51, game.Account["user"]["tl"].AsInt);
				Assert.True(game.Until(() => game.Text(Timer).StartsWith("04:5") || game.Text(Timer) == "05:00", 90), game.Text(Timer));
			}
		}
	}
}
