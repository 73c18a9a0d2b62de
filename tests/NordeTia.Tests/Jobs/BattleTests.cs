using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// J11: a stage's battle, three waves fought on the server's script, to the result view and the reward on the server.
	[Collection(ToolsTests.Serial)]
	public class BattleTests
	{
		const string Title = "Anchor/Panel_Second/title/", End = "Anchor/Panel_Second/cardui_battleend(Clone)/",
			Irons = Title + "cardui_irons/cardui_iron_x", AddFriend = "Anchor/Panel_Second/cardui_battle_addfriend_noyet(Clone)/";

		/// <summary>A tap on the arrow that starts a wave: the mouse released over it, as the battle camera sees it.</summary>
		internal static void TapArrow(GameHarness game)
		{
			GameObject arrow = null;
			Assert.True(game.Until(() => (arrow = GameObject.Find("arrow(Clone)")) != null, 600), "arrow");
			Camera camera = GameObject.Find("ui_battle(Clone)").transform.Find("bg/animation/Cube/Camera3D").GetComponent<Camera>();
			Input.mousePosition = camera.WorldToScreenPoint(arrow.GetComponentInChildren<BoxCollider>().transform.position);
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
			EngineLoop.RunFrame();
			Input.Clear();
		}

		[Fact]
		public void AStageIsFoughtWaveByWaveAndItsRewardIsTaken()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode user = game.Account["user"];
				user["level"].AsInt = 10; // double speed opens at level 10, triple with a VIP level
				game.LogIn();
				int money = user["money"].AsInt, tl = user["tl"].AsInt, exp = user["exp"].AsInt;
				DungeonTests.EnterStage(game);
				// The first wave waits for the arrow; the wave's script comes from the server.
				TapArrow(game);
				Assert.True(game.Until(() => game.Requested(6), 90), "wave 1");
				Assert.Equal(tl - 6, user["tl"].AsInt);
				// Three heroes and the helper: the team's sixth place (past its five) stays empty.
				Assert.Equal(0, GameObject.Find("ui_battle(Clone)").transform.Find("down/lineup_member6").childCount);
				// The heroes walk on; from then on the auto button answers, and the next waves start by themselves.
				EngineLoop.RunFrames(10);
				game.Click(Title + "autobtn");
				Assert.True(game.Until(() => game.Text(Title + "autobtn") == "手动", 30), "auto");
				// x1 gives double speed; x2 (triple) is refused without VIP and falls back to x1.
				game.Click(Irons + "1");
				Assert.True(game.Until(() => game.Find(Irons + "2").activeSelf, 30), "x2");
				Assert.Equal(2.2f, Time.timeScale);
				EngineLoop.RunFrames(30); // a button's state rests 0.6 s after each press
				game.Click(Irons + "2");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_buttontip(Clone)") != null, 30), "refused");
				Assert.Equal("VIP开启3倍速", game.Text(GameHarness.Dialog + "cardui_buttontip(Clone)/tip"));
				Assert.True(game.Find(Irons + "1").activeSelf);
				EngineLoop.RunFrames(30);
				game.Click(Irons + "1");
				Assert.True(game.Until(() => game.Find(Irons + "2").activeSelf, 30), "x2 again");

				Assert.True(game.Until(() => game.Find(End + "btn_ok") != null, 2000), "battle end");
				// Each wave's fallen enemy dropped 10, 20 and 30: the result view and the server agree.
				Assert.Equal(money + 60, user["money"].AsInt);
				Assert.Equal("60", game.Text(End + "item/money/value"));
				Assert.Equal(exp + 10, user["exp"].AsInt);
				Assert.Equal(55, user["friendpoint"].AsInt);
				// Stage 1-2 was the furthest: chapter 2 opens.
				Assert.Equal(1, user["taskscript"][0][0].AsInt);
				// The game logs its battle state once a wave (LogError); nothing else went wrong.
				Assert.Equal(3, EngineLoop.ErrorCount);

				// Then the helper, a stranger, may be asked to be a friend; "no" leads back to the chapter's stages.
				game.Click(End + "btn_ok");
				Assert.True(game.Until(() => game.Find(AddFriend + "btn_no") != null, 60), "add friend");
				Assert.Equal("路人甲", game.Text(AddFriend + "txt_fdname"));
				game.Click(AddFriend + "btn_no");
				Assert.True(game.Until(() => game.Find(DungeonTests.Sub + "listview/grid") != null, 60), "stages");
			}
		}
			[Fact]
		public void ALostWaveEndsTheBattleWithoutReward()
		{
			using (var game = new GameHarness(false))
			{
				// Six enemies, each felling a hero at a blow, stand in the stage's first wave.
				JSONNode stage = game.Server.World.Root["task"]["table"]["tasks"][0]["subtask"][1], user = game.Account["user"];
				stage["lineup"][0] = "111111";
				stage["hero"][0] = JSON.Parse("[0,9999,9999]");
				user["level"].AsInt = 10;
				game.LogIn();
				int money = user["money"].AsInt, tl = user["tl"].AsInt;
				DungeonTests.EnterStage(game);
				TapArrow(game);
				Assert.True(game.Until(() => game.Requested(6), 90), "wave 1");
				EngineLoop.RunFrames(10);
				game.Click(Irons + "1");
				// The lost battle goes back to the chapter's stages; the energy is spent, nothing is won.
				Assert.True(game.Until(() => game.Find(DungeonTests.Sub + "listview/grid") != null, 1500), "lost");
				Assert.Equal(tl - 6, user["tl"].AsInt);
				Assert.Equal(money, user["money"].AsInt);
				Assert.False(game.Requested(9));
				Assert.Null(GameObject.Find("ui_battle(Clone)"));
			}
		}
	}
}
