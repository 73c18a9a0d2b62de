using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The mercenary campaign, from the main menu's mercenary button (level 20 and up).
	[Collection(ToolsTests.Serial)]
	public class MercenaryTests
	{
		const string Map = "Anchor/Panel_Second/cardui_mercenary(Clone)/", Area0 = Map + "content/listview/grid/ui_ybMap_item(Clone)/0/btn",
			Child = "Anchor/Panel_Second/cardui_mercenary_child(Clone)/", Task = "Anchor/Panel_Second/cardui_mercenaryTaskIF(Clone)/",
			Room = "Anchor/Panel_Second/cardui_ybReward(Clone)/", Reset = GameHarness.Dialog + "cardui_ybMapResetDlg(Clone)/";

		// Logged in at level 25 (the seed account is level 5), the campaign's map open.
		static GameHarness OpenMap(System.Action<JSONNode> seed = null)
		{
			var game = new GameHarness(false);
			game.Account["user"]["level"].AsInt = 25;
			seed?.Invoke(game.Account);
			game.LogIn();
			game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_mercenary");
			Assert.True(game.Until(() => game.Find(Area0) != null, 120), "map");
			return game;
		}

		static void OpenArea(GameHarness game)
		{
			game.Click(Area0);
			Assert.True(game.Until(() => game.Find(Child + "ui_title/name") != null, 120), "area");
		}

		static int Diamonds(GameHarness game) { lock (game.Server.World) return game.Account["user"]["diamond"].AsInt; }

		static bool Floated(GameHarness game, string text)
		{
			foreach (Transform t in game.Find("Anchor/Panel_Dialog").transform)
				if (t.name == "cardui_buttontip(Clone)" && t.Find("tip").GetComponent<UILabel>().text == text) return true;
			return false;
		}

		[Fact]
		public void MapAreaAndTaskLeadIntoTheTaskBattle()
		{
			using (var game = OpenMap())
			{
				JSONNode acc = game.Account, yb = acc["user_yb"];
				Assert.Equal("3/5", game.Text(Map + "ybtasktimes/txt_count"));
				Assert.Equal("0/100", game.Text(Map + "ybprogress/txt_progress"));
				Assert.Equal("边境", game.Text(Area0 + "/name"));
				Assert.True(game.Find(Area0 + "/bg_unlock").activeSelf);
				Assert.True(game.Find(Area0 + "/fuben_fire").activeSelf);
				Assert.Equal("荒原", game.Text(Map + "content/listview/grid/ui_ybMap_item(Clone)/1/btn/name"));

				// The area: its three dealt tasks with their kind, and the area's pass condition.
				OpenArea(game);
				JSONNode tasks = yb["tasks"]["1"];
				Assert.Equal("边境", game.Text(Child + "ui_title/name"));
				Assert.Equal("边境的佣兵任务", game.Text(Child + "ui_condition/value"));
				for (int i = 0; i < 3; i++) Assert.Equal((string)tasks[i]["type"], game.Text(Child + "content/item_" + i + "/txt_title"));
				Assert.Equal((string)tasks[0]["exp"], game.Text(Child + "content/item_0/rewardicons/icon1/txt_count"));

				// The task's page: its story, its win condition from the module table, its scene.
				game.Click(Child + "content/item_0");
				Assert.True(game.Until(() => game.Find(Task + "txt_taskInfo") != null, 60));
				Assert.Equal((string)tasks[0]["fdes"], game.Text(Task + "txt_taskInfo"));
				Assert.Equal("坚守8回合", game.Text(Task + "txt_winCondition"));
				Assert.Equal(1, game.Find(Task + "battle_pic/Scene").transform.childCount);

				// Taken up: one of today's attempts goes, the account remembers the task, and the battle begins.
				game.Click(Task + "btn_ok");
				Assert.True(game.Until(() => { lock (game.Server.World) return yb["todayavbtasknum"].AsInt == 2; }, 120), "taken");
				lock (game.Server.World)
				{
					Assert.Equal(tasks[0]["vcode"].AsInt, acc["user"]["memyb"]["vcode"].AsInt);
					Assert.Equal(1, acc["user"]["memyb"]["area"].AsInt);
				}
				Assert.True(game.Until(() => game.Find(Task + "txt_taskInfo") == null, 120), "battle");
			}
		}

		[Fact]
		public void TheTaskIsFoughtOnTheServerAndAWinCompletesIt()
		{
			using (var game = OpenMap())
			{
				JSONNode yb = game.Account["user_yb"], user = game.Account["user"];
				int money = user["money"].AsInt, emblems = yb["mercenary_emblem_count"].AsInt;
				OpenArea(game);
				game.Click(Child + "content/item_1");
				Assert.True(game.Until(() => game.Find(Task + "btn_ok") != null, 60));
				game.Click(Task + "btn_ok");
				// The battle waits for a tap on its arrow (the mouse released over it, as the battle camera sees it), then asks for the fight.
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") != null, 600), "arrow");
				EngineLoop.RunFrames(60);
				BattleTests.TapArrow(game);
				// 速攻: the lineup beats the task's two heroes (6 and 7 at level 3, their blood and attack from the client's hero table);
				// the task is done with a star and its experience.
				Assert.True(game.Until(() => { lock (game.Server.World) return yb["tasks"]["1"][1]["done"].AsInt == 1; }, 120), "fight");
				lock (game.Server.World)
				{
					Assert.Equal(2, yb["done"].AsInt);
					Assert.Equal(1, yb["area"][0]["pass_star"].AsInt);
					Assert.Equal(40, yb["mercenary_curr_exp"].AsInt);
				}
				// Its reward: the money that the two fallen enemies dropped and an emblem.
				const string End = "Anchor/Panel_Second/cardui_battleend(Clone)/";
				Assert.True(game.Until(() => game.Find(End + "btn_ok") != null, 900), "reward");
				Assert.Equal("20", game.Text(End + "item/money/value"));
				lock (game.Server.World)
				{
					Assert.Equal(money + 20, user["money"].AsInt);
					Assert.Equal(emblems + 1, yb["mercenary_emblem_count"].AsInt);
				}
			}
		}

		[Fact]
		public void BuyingAttemptsCostsDiamondsUpToTheDailyLimit()
		{
			using (var game = OpenMap())
			{
				JSONNode yb = game.Account["user_yb"];
				const string Buy = GameHarness.Dialog + "cardui_buyYbTimeDlg(Clone)/";
				game.Click(Map + "btn_add");
				Assert.True(game.Until(() => game.Find(Buy + "Num") != null, 30));
				Assert.Equal("10", game.Text(Buy + "money/value"));
				game.Click(Buy + "btn_add");
				Assert.True(game.Until(() => game.Text(Buy + "Num") == "2", 30));
				Assert.Equal("20", game.Text(Buy + "money/value"));
				// 3 of 5 in hand: no more than 2.
				EngineLoop.RunFrames(30);
				game.Click(Buy + "btn_add");
				Assert.True(game.Until(() => Floated(game, "超出可购买次数"), 30));
				game.Click(Buy + "btn_ok");
				Assert.True(game.Until(() => game.Text(Map + "ybtasktimes/txt_count") == "5/5", 120));
				Assert.Equal(180, Diamonds(game));
				lock (game.Server.World) Assert.Equal(1, yb["avbbuytasknum"].AsInt);
				// Full now: the button says so.
				EngineLoop.RunFrames(30);
				game.Click(Map + "btn_add");
				Assert.True(game.Until(() => Floated(game, "当前任务次数已满"), 30));
			}
		}

		[Fact]
		public void RefreshDealsOtherTasksAndResetRefillsAFinishedArea()
		{
			using (var game = OpenMap())
			{
				JSONNode yb = game.Account["user_yb"];
				OpenArea(game);
				// Dealt from the world's task list at an offset that each refresh moves on: 坚守 first, then 速攻.
				Assert.Equal("坚守", game.Text(Child + "content/item_0/txt_title"));
				game.Click(Child + "btn_refresh");
				Assert.True(game.Until(() => game.Find(Reset + "content/value") != null, 30));
				Assert.Equal("10", game.Text(Reset + "content/value"));
				game.Click(Reset + "btn_ok");
				Assert.True(game.Until(() => Diamonds(game) == 190, 120));
				lock (game.Server.World) Assert.Equal(1, yb["refreshtasknum"].AsInt);
				Assert.True(game.Until(() => game.Find(Child + "content/item_0/txt_title") != null && game.Text(Child + "content/item_0/txt_title") == "速攻", 120));
				Assert.True(Floated(game, "刷新成功"));
			}
			// Every task of the area done: the page offers the reset, which deals the area anew for diamonds.
			using (var game = OpenMap(acc => acc["user_yb"]["tasks"]["1"] = JSON.Parse("[{\"vcode\":1,\"type\":\"拦截\",\"done\":1}]")))
			{
				JSONNode yb = game.Account["user_yb"];
				OpenArea(game);
				Assert.True(game.Find(Child + "finished").activeSelf);
				Assert.False(game.Find(Child + "content").activeSelf);
				game.Click(Child + "finished/btn_reset");
				Assert.True(game.Until(() => game.Find(Reset + "content/value") != null, 30));
				Assert.Equal("20", game.Text(Reset + "content/value"));
				game.Click(Reset + "btn_ok");
				Assert.True(game.Until(() => Diamonds(game) == 180, 120));
				Assert.True(game.Until(() => game.Find(Child + "content") != null && game.Find(Child + "content").activeSelf, 120));
				lock (game.Server.World) Assert.Equal(3, yb["tasks"]["1"].Count);
			}
		}

		[Fact]
		public void NoTaskWithoutAttemptsAndNoResetWithoutDiamonds()
		{
			using (var game = OpenMap(acc => acc["user_yb"]["todayavbtasknum"].AsInt = 0))
			{
				OpenArea(game);
				game.Click(Child + "content/item_0");
				Assert.True(game.Until(() => Floated(game, "今日次数已用完"), 30));
				Assert.Null(game.Find(Task + "txt_taskInfo"));
			}
			using (var game = OpenMap(acc =>
			{
				acc["user"]["diamond"].AsInt = 5;
				acc["user_yb"]["tasks"]["1"] = JSON.Parse("[{\"vcode\":1,\"type\":\"拦截\",\"done\":1}]");
			}))
			{
				OpenArea(game);
				game.Click(Child + "finished/btn_reset");
				Assert.True(game.Until(() => game.Find(Reset + "btn_ok") != null, 30));
				game.Click(Reset + "btn_ok");
				Assert.True(game.Until(() => Floated(game, "钻石不足"), 30));
				Assert.False(game.Requested(12503));
			}
		}

		[Fact]
		public void ALockedAreaTellsItsConditions()
		{
			using (var game = OpenMap())
			{
				game.Click(Map + "content/listview/grid/ui_ybMap_item(Clone)/1/btn");
				const string Lock = GameHarness.Dialog + "cardui_ybMapDlg(Clone)/";
				Assert.True(game.Until(() => game.Find(Lock + "txt_name") != null, 30));
				Assert.Equal("荒原介绍：", game.Text(Lock + "txt_name"));
				Assert.Equal("10", game.Text(Lock + "Info/condition_1/level"));
				Assert.Equal("2", game.Text(Lock + "Info/condition_2/level"));
				Assert.False(game.Requested(12402));
			}
		}

		[Fact]
		public void UnionRewardsAreGivenOnceReached()
		{
			using (var game = OpenMap())
			{
				JSONNode yb = game.Account["user_yb"];
				game.Click(Map + "btn_ybroom");
				const string Grid = Room + "tab_root/btn_reward/content/listview/grid";
				Assert.True(game.Until(() => game.Find(Grid) != null && game.Find(Grid).transform.childCount == 2, 120), "room");
				Transform rows = game.Find(Grid).transform;
				Assert.Equal("初入佣兵团", rows.GetChild(0).Find("txt_tiltle").GetComponent<UILabel>().text);
				Assert.Equal("1/1", rows.GetChild(0).Find("pro/txt_progress").GetComponent<UILabel>().text);
				// Not reached (1 of 10): grey, no claim.
				Assert.Equal("ui_btn_bg_gray", rows.GetChild(1).Find("btn_getReward/Background").GetComponent<UISprite>().spriteName);
				game.Click(Grid + "/ybReward_item(Clone)/btn_getReward");
				Assert.True(game.Until(() => Diamonds(game) == 220, 120));
				lock (game.Server.World) Assert.Equal(1, yb["rewards"][0]["got"].AsInt);
				// The room comes again, the reward taken now grey.
				Assert.True(game.Until(() =>
				{
					GameObject g = game.Find(Grid);
					return g != null && g.transform.childCount == 2
						&& g.transform.GetChild(0).Find("btn_getReward/Background").GetComponent<UISprite>().spriteName == "ui_btn_bg_gray";
				}, 200), "taken");
			}
		}
	}
}
