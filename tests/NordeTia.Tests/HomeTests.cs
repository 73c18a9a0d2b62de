using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The main menu and the home page after the login.
	[Collection(ToolsTests.Serial)]
	public class HomeTests
	{
		const string Content = GameHarness.Dialog + "cardui_content(Clone)/";

		/// <summary>The mouse pressed, moved dx across the middle of the screen in a frame, and released: a swipe.</summary>
		internal static void Swipe(float dx)
		{
			Input.mousePosition = new Vector3(Screen.width / 2 - dx / 2, Screen.height / 2, 0f);
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			Input.mousePosition = new Vector3(Screen.width / 2 + dx / 2, Screen.height / 2, 0f);
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
		}

		[Fact]
		public void HomePageShowsTheUserTurnsTheHeroesAndLeadsToEachPage()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = game.Account, user = acc["user"];
				user["level"].AsInt = 24; // one short of the arena
				game.LogIn();
				Assert.Equal((string)user["tl"], game.Text(GameHarness.Main + "main_head/energy/info/txt_cur"));
				Assert.Equal((string)user["exp"], game.Text(GameHarness.Main + "main_head/exp/info/txt_cur"));
				Assert.Equal("VIP" + (string)user["vip_level"], game.Text(GameHarness.Main + "main_head/vip/txt"));

				// The login bulletin, closed by its button.
				Assert.Equal((string)game.Server.World.Root["bulletin"], game.Text(Content + "info/txt"));
				game.Click(Content + "btn_contentok");
				Assert.True(game.Until(() => game.Find(Content) == null, 30));

				// A swipe of the mouse to the left turns the carousel a fifth back, to the last slot (empty); the left arrow turns it forward again.
				string first = game.Text(GameHarness.Home + "info/txt_name");
				Transform heroes = game.Find(GameHarness.Home + "my_heros").transform;
				Swipe(-400f);
				Assert.True(game.Until(() => Mathf.Abs(heroes.eulerAngles.y - 72f) < 0.1f, 60));
				Assert.True(game.Until(() => game.Text(GameHarness.Home + "info/txt_name") == "", 60));
				Assert.Equal(-1, user["teamlist"][4].AsInt);
				game.Click(GameHarness.Home + "ui_arrow_left");
				Assert.True(game.Until(() => game.Text(GameHarness.Home + "info/txt_name") == first, 60));
				Assert.True(Mathf.Abs(heroes.eulerAngles.y) < 0.1f || Mathf.Abs(heroes.eulerAngles.y - 360f) < 0.1f);

				// Menu buttons rest 0.4 s (18 frames) after each press. The arena opens at level 25: below it its handler says so.
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_pvp");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_Promptdlg(Clone)") != null, 60));
				Assert.Equal("25级开放", game.Text(GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt"));
				EngineLoop.RunFrames(20);
				// The guides page takes the home page's place; the home button brings it back.
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_guides");
				Assert.True(game.Until(() => game.Find(GameHarness.Home) == null, 60));
				EngineLoop.RunFrames(20);
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_home");
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null, 60));
				EngineLoop.RunFrames(20);
				// The friends page: its handler asks the server for the list.
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_friend");
				Assert.True(game.Until(() => game.Requested(12), 60));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
