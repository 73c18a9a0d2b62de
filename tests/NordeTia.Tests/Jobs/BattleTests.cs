using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// A stage's battle, three waves fought on the server's script, to the result view and the reward on the server;
	// the chapter's pass and its reward; the heroes reordered (the order kept) and relived between waves, and the battle
	// resumed at a new login.
	[Collection(ToolsTests.Serial)]
	public class BattleTests
	{
		internal const string AddFriend = "Anchor/Panel_Second/cardui_battle_addfriend_noyet(Clone)/";
		const string Title = "Anchor/Panel_Second/title/", End = "Anchor/Panel_Second/cardui_battleend(Clone)/",
			Irons = Title + "cardui_irons/cardui_iron_x";

		/// <summary>A tap on the arrow that starts a wave: the mouse released over it, as the battle camera sees it.</summary>
		internal static void TapArrow(GameHarness game)
		{
			GameObject arrow = null;
			Assert.True(game.Until(() => (arrow = GameObject.Find("arrow(Clone)")) != null, 600), "arrow");
			Vector3 at = arrow.GetComponentInChildren<BoxCollider>().transform.position;
			Drag(at, at);
		}

		/// <summary>The mouse pressed over one point of the battle's ground and released over another.</summary>
		internal static void Drag(Vector3 from, Vector3 to)
		{
			Camera camera = GameObject.Find("ui_battle(Clone)").transform.Find("bg/animation/Cube/Camera3D").GetComponent<Camera>();
			Input.mousePosition = camera.WorldToScreenPoint(from);
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			Input.mousePosition = camera.WorldToScreenPoint(to);
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
			EngineLoop.RunFrame();
			Input.Clear();
		}

		internal static Vector3 Base(int slot) { return GameObject.Find("GAnimationObj").transform.Find("battle_cardk/card_btk" + slot).position; }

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
				// Each wave's fallen enemy dropped 10, 20 and 30: the result view, the main menu and the server agree.
				Assert.Equal(money + 60, user["money"].AsInt);
				Assert.Equal("60", game.Text(End + "item/money/value"));
				Assert.Equal((string)user["money"], game.Text(GameHarness.Main + "main_head/cash/txt_num"));
				Assert.Equal(exp + 10, user["exp"].AsInt);
				Assert.Equal(user["exp"] + "/" + user["max_exp"], game.Text(End + "levelup/txt_exp"));
				Assert.Equal((string)user["level"], game.Text(GameHarness.Main + "main_head/level/txt_num"));
				Assert.Equal(55, user["friendpoint"].AsInt);
				// Stage 1-2 was the furthest: chapter 2 opens.
				Assert.Equal(1, user["taskscript"][0][0].AsInt);
				// The game logs its battle state once a wave (LogError); nothing else went wrong.
				Assert.Equal(3, EngineLoop.ErrorCount);

				// Then the helper, a stranger, may be asked to be a friend; "no" leads back to the chapter's stages.
				game.Click(End + "btn_ok");
				Assert.True(game.Until(() => game.Find(AddFriend + "btn_no") != null, 60), "add friend");
				Assert.Equal("路人甲", game.Text(AddFriend + "txt_fdname"));
				Assert.Equal("获得友情点", game.Text(AddFriend + "txt_getfd_tip"));
				game.Click(AddFriend + "btn_no");
				Assert.True(game.Until(() => game.Find(DungeonTests.Sub + "listview/grid") != null, 60), "stages");
				// 1-2 was the chapter's last stage: its pass dialog shows 50 diamonds, which the reward page's chapter row pays.
				const string Pass = GameHarness.Dialog + "cardui_battle_fuben_passDlg(Clone)/", Row = "Anchor/Panel_Second/cardui_reward(Clone)/listview/uigrid/2";
				Assert.True(game.Until(() => game.Find(Pass + "btn_ok") != null, 120), "chapter pass");
				Assert.Equal("普通副本通关奖励", game.Text(Pass + "ui_title"));
				Assert.Equal("通关奖励：50钻石", game.Text(Pass + "pass_txt"));
				game.Click(Pass + "btn_ok");
				Assert.True(game.Until(() => game.Find(Row + "/info/txt_task") != null, 90), "reward page");
				Assert.Equal("通关奖励50钻石", game.Text(Row + "/info/txt_reward"));
				Assert.Equal("通关第一章", game.Text(Row + "/info/txt_task"));
				int diamond = user["diamond"].AsInt;
				Social.Tap(game, Row);
				Assert.True(game.Until(() => user["diamond"].AsInt == diamond + 50, 90), "paid");
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_fuben");
				Assert.True(game.Until(() => game.Find(DungeonTests.Fb + "normal/content/listview/grid/ui_ptfb_item(Clone)/item_fb_1/btn") != null, 90), "chapter 2");
			}
		}

		[Fact]
		public void AWinWithAFriendsHeroShowsTheFriendPointsAndLeadsBackToTheStages()
		{
			using (var game = new GameHarness())
			{
				DungeonTests.OpenChapter(game, "normal");
				Assert.True(game.Until(() => game.Find(DungeonTests.Sub + "listview/grid/ui_item_subfb(Clone)1") != null, 90), "stages");
				game.Click(DungeonTests.Sub + "listview/grid/ui_item_subfb(Clone)1");
				Assert.True(game.Until(() => game.Find(DungeonTests.Friends + "listview/grid/2") != null, 90), "helpers");
				game.Click(DungeonTests.Friends + "listview/grid/2"); // 友人甲, a friend
				TapArrow(game);
				EngineLoop.RunFrames(10);
				game.Click(Title + "autobtn");
				Assert.True(game.Until(() => game.Find(End + "btn_ok") != null, 3000), "battle end");
				game.Click(End + "btn_ok");
				const string Ptr = "Anchor/Panel_Second/cardui_battle_friendptr(Clone)/";
				Assert.True(game.Until(() => game.Find(Ptr + "btn_ok") != null, 60), "friend points");
				Assert.Equal("友人甲", game.Text(Ptr + "txt_fdname"));
				Assert.Equal("10", game.Text(Ptr + "getfd/value"));
				Assert.Equal((string)game.Account["user"]["friendpoint"], game.Text(Ptr + "curfd/value"));
				game.Click(Ptr + "btn_ok");
				Assert.True(game.Until(() => game.Find(DungeonTests.Sub + "listview/grid") != null, 60), "stages again");
				Assert.Null(game.Find(Ptr));
			}
		}

		[Fact]
		public void HeroesChangePlacesByDragAndAFallenOneRelives()
		{
			using (var game = new GameHarness(false))
			{
				// Stage 2-1, in the snow scene, whose first wave fells the first hero; chapter 2 is open.
				JSONNode user = game.Account["user"];
				user["taskscript"][0] = JSON.Parse("[1,0]");
				game.LogIn();
				DungeonTests.EnterStage(game, 1, 0);
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") != null, 600), "arrow");
				Assert.NotNull(GameObject.Find("ui_battle(Clone)").transform.Find("bg/scene"));
				EngineLoop.RunFrames(10);
				// The first two heroes change places, dragged from one base to the other; the wave is fought so.
				Drag(Base(1), Base(2));
				TapArrow(game);
				Assert.True(game.Until(() => user["memtask"].Count > 0, 90), "wave 1");
				Assert.Equal((string)user["teamlist"][1], (string)user["memtask"][4]["lineupteam"][0]);
				Assert.Equal((string)user["teamlist"][0], (string)user["memtask"][4]["lineupteam"][1]);
				// Before the next wave a tap on the fallen hero's base offers his relive for 1000.
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") == null, 90), "wave 1 fought");
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") != null, 900), "arrow 2");
				EngineLoop.RunFrames(10);
				int money = user["money"].AsInt;
				Drag(Base(1), Base(1));
				const string Relive = GameHarness.Dialog + "cardui_buyrelivedlg(Clone)/";
				Assert.True(game.Until(() => game.Find(Relive + "btn_reliveok") != null, 30), "relive");
				Assert.Equal("1000", game.Text(Relive + "value"));
				game.Click(Relive + "btn_reliveok");
				Assert.True(game.Until(() => user["money"].AsInt == money - 1000, 60), "relived");
			}
		}

		[Fact]
		public void ABattleLeftAfterItsFirstWaveIsResumedAtTheNextLogin()
		{
			string account;
			using (var game = new GameHarness())
			{
				DungeonTests.EnterStage(game);
				// The first two heroes change places before the first wave: the order is kept for the next login.
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") != null, 600), "arrow");
				EngineLoop.RunFrames(10);
				Drag(Base(1), Base(2));
				TapArrow(game);
				Assert.True(game.Until(() => { lock (game.Server.World) return game.Account["user"]["memtask"].Count > 0; }, 90), "wave 1");
				lock (game.Server.World) account = game.Account.ToString();
			}
			using (var game = new GameHarness(false))
			{
				game.Server.World.Root["accounts"][0] = JSON.Parse(account);
				game.Click(GameHarness.Logo + "startgame");
				// The first wave is played again from memtask, then the arrow asks for the second.
				Assert.True(game.Until(() => GameObject.Find("ui_battle(Clone)") != null, 900), "battle");
				TapArrow(game);
				Assert.True(game.Until(() => { lock (game.Server.World) return game.Account["battle"]["step"].AsInt == 1; }, 90), "wave 2");
				// The login gave the order back, and the second wave sent it again.
				lock (game.Server.World) Assert.Equal("[\"1\",\"0\",\"2\",\"3\",\"4\",\"5\"]", game.Account["user"]["lineuporder"].ToString());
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
