using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// A roll-text push from the server shows on the home page.
	[Collection(ToolsTests.Serial)]
	public class AnnouncementTests
	{
		[Fact]
		public void RollTextPushShowsItsTextOnTheHomePage()
		{
			using (var game = new GameHarness())
			{
				var push = new JSONClass();
				push["content"] = "今晚维护";
				push["times"].AsInt = 1;
				Assert.Equal(1, game.Server.Push(12310, push));

				const string txt = GameHarness.Dialog + "cardui_rolltxt/txt";
				Assert.True(game.Until(() => game.Find(txt) != null, 200), "roll text");
				Assert.EndsWith(" 今晚维护", game.Text(txt));
				EngineLoop.RunFrames(2); // its Start places the text at the right end
				float x = game.Find(txt).transform.localPosition.x;
				EngineLoop.RunFrames(5);
				Assert.True(game.Find(txt).transform.localPosition.x < x, "rolls left");
			}
		}
	}
}
