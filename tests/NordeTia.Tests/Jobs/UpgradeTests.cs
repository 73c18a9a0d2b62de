using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Feed heroes to a hero on the upgrade screen (command 5).
	[Collection(ToolsTests.Serial)]
	public class UpgradeTests
	{
		const string Up = "Anchor/Panel_Second/cardui_upgradehero(Clone)/", Choose = "Anchor/Panel_Second/cardui_upgradechoosehero(Clone)/",
			Eaten = "Anchor/Panel_Second/cardui_upgradechooseheroeaten(Clone)/", Ask = GameHarness.Dialog + "cardui_nguieatherodlg(Clone)/";

		// The logged-in game, the seed account first given a level-10 royal guard (card 2001), that many level-1 3-star
		// paladins (cards 3001...), that much money and its paladin (card 1001, the team leader, top level 30) at that level.
		static GameHarness Start(int money, int level = 5, int paladins = 0)
		{
			var game = new GameHarness(false);
			lock (game.Server.World)
			{
				game.Account["herolist_json"]["2001"] = JSON.Parse("[0,10,0,0,1,0,0]");
				for (int i = 0; i < paladins; i++) game.Account["herolist_json"]["" + (3001 + i)] = JSON.Parse("[8,1,0,0,1,0,0]");
				game.Account["user"]["money"].AsInt = money;
				game.Account["herolist_json"]["1001"][1].AsInt = level;
			}
			game.LogIn();
			return game;
		}

		// Upgrade screen → the hero list → its first (the team leader, card 1001) → the food list → those cards → back.
		static void ChooseHeroAndFood(GameHarness game, params int[] foods)
		{
			game.Click(GameHarness.Home + "ui_main_btn_upgrade");
			Assert.True(game.Until(() => game.Find(Up + "btn_ok") != null, 60));
			game.Click(Up + "btn_ok");
			Assert.True(game.Until(() => game.Find(Choose + "pageview/pagelist/1/upgradehero_item(Clone)0") != null, 60));
			game.Click(Choose + "pageview/pagelist/1/upgradehero_item(Clone)0");
			Assert.True(game.Until(() => game.Find(Up + "btn_ok/item/upgradechoosehero_item(Clone)") != null, 60));
			Assert.Equal("圣骑士", game.Text(Up + "btn_ok/item/upgradechoosehero_item(Clone)/name"));
			game.Click(Up + "btn_upgradehero");
			Assert.True(game.Until(() => game.Find(Eaten + "pageview/pagelist/1") != null, 60));
			EngineLoop.RunFrame();
			foreach (Transform item in game.Find(Eaten + "pageview/pagelist/1").transform.Cast<Transform>().Where(t => foods.Contains((int)t.GetComponent<DataCache>().data)).ToList())
				UICamera.Notify(item.gameObject, "OnClick", null);
			game.Click(Eaten + "btn_ok");
			Assert.True(game.Until(() => game.Find(Up + "info") != null && game.Find(Up + "info").activeSelf, 60));
		}

		[Fact]
		public void FeedingAHeroSpendsTheFoodAndMoneyAndRaisesItsLevel()
		{
			using (var game = Start(5000))
			{
				ChooseHeroAndFood(game, 2001);
				// The cost: the hero's level (5) times 100 for each food; the exp promised: 10 levels × 20 (a 2-star's).
				Assert.Equal("500", game.Text(Up + "info/txt_money"));
				Assert.Equal("200", game.Text(Up + "info/txt_exp"));
				game.Click(Up + "btn_upgrade");
				// 20 exp + 200 = 220: level 5 takes 100 of them (150 × 2/3), level 6 needs more than the 120 left.
				Assert.True(game.Until(() => game.Text(Up + "probar/txt_level_tip") == "6" && game.Text(GameHarness.Main + "main_head/cash/txt_num") == "4500", 600));
				JSONNode acc = game.Account;
				Assert.True(acc["herolist_json"]["2001"] == null);
				Assert.Equal("[6,120]", "[" + acc["herolist_json"]["1001"][1].AsInt + "," + acc["herolist_json"]["1001"][2].AsInt + "]");
				Assert.Equal(4500, acc["user"]["money"].AsInt);
				// Back to the home page, with the menu again.
				game.Click(Up + "btn_cancel");
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null && game.Find(GameHarness.Main + "ui_menu_btns").activeSelf, 60));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// Fed to one exp past level 10 (its 200 and the 1 it had), the hero ends at level 11 with 1 exp: the bar still
		// comes to its end, and the level-up's glow goes.
		[Fact]
		public void AnUpgradeEndingOnOneExpStillEndsItsAnimation()
		{
			using (var game = Start(5000, 10))
			{
				lock (game.Server.World) game.Account["herolist_json"]["1001"][2].AsInt = 1;
				ChooseHeroAndFood(game, 2001);
				game.Click(Up + "btn_upgrade");
				Assert.True(game.Until(() => game.Find(Up + "probar/txt_level_tip") != null && game.Text(Up + "probar/txt_level_tip") == "11", 600));
				Assert.Equal("[11,1]", "[" + game.Account["herolist_json"]["1001"][1].AsInt + "," + game.Account["herolist_json"]["1001"][2].AsInt + "]");
				Assert.True(game.Until(() => GameObject.Find("levelup_idle(Clone)") == null, 600), "glow");
			}
		}

		// A 4-star food (card 1004) asks first, "no" keeps it; then a hero at its top level asks too, "yes" to both feeds it.
		[Fact]
		public void AFourStarFoodAndATopLevelHeroAskFirst()
		{
			using (var game = Start(5000, 30))
			{
				ChooseHeroAndFood(game, 1004);
				game.Click(Up + "btn_upgrade");
				Assert.True(game.Until(() => game.Find(Ask + "btn_no") != null, 60));
				Assert.Equal("材料中有四星英雄，确定吞噬吗？", game.Text(Ask + "txt"));
				game.Click(Ask + "btn_no");
				Assert.True(game.Until(() => game.Find(Ask) == null, 60));
				EngineLoop.RunFrames(30);
				Assert.False(game.Requested(5));
				game.Click(Up + "btn_upgrade");
				Assert.True(game.Until(() => game.Find(Ask + "btn_ok") != null, 60));
				game.Click(Ask + "btn_ok");
				const string top = GameHarness.Dialog + "cardui_nguimaxleveldlg(Clone)/";
				Assert.True(game.Until(() => game.Find(top + "btn_ok") != null, 60));
				Assert.Equal("英雄已满级，只能提升技能", game.Text(top + "txt"));
				Assert.False(game.Requested(5));
				game.Click(top + "btn_ok");
				Assert.True(game.Until(() => game.Requested(5) && game.Account["herolist_json"]["1004"] == null, 60));
			}
		}

		// Foods of the hero's own skill may raise it by the chance shown: five paladins, 20% each, surely do.
		[Fact]
		public void FoodsOfTheHerosSkillRaiseItsSkillLevelByTheChanceShown()
		{
			using (var game = Start(5000, 5, 5))
			{
				ChooseHeroAndFood(game, 3001, 3002, 3003, 3004, 3005);
				Assert.Equal("100%", game.Text(Up + "info/txt_skill"));
				Assert.Equal("1/6", game.Text(Up + "info/txt_level"));
				game.Click(Up + "btn_upgrade");
				Assert.True(game.Until(() => game.Text(Up + "info/txt_level") == "2/6", 600), "skill");
				Assert.Equal(2, game.Account["herolist_json"]["1001"][4].AsInt);
			}
		}

		// Hero 95 (card 1005, a monster) chosen to be fed: its card and pedestal are built, with the exp to its top level (30).
		[Fact]
		public void AMonsterIsChosenToBeFed()
		{
			using (var game = new GameHarness())
			{
				game.Click(GameHarness.Home + "ui_main_btn_upgrade");
				Assert.True(game.Until(() => game.Find(Up + "btn_ok") != null, 60));
				game.Click(Up + "btn_ok");
				Assert.True(game.Until(() => game.Find(Choose + "pageview/pagelist/1/upgradehero_item(Clone)4") != null, 60));
				game.Click(Choose + "pageview/pagelist/1/upgradehero_item(Clone)4");
				Assert.True(game.Until(() => game.Find(Up + "btn_ok/item/upgradechoosehero_item(Clone)/DiZuo") != null, 60));
				Assert.Equal("巨魔", game.Text(Up + "btn_ok/item/upgradechoosehero_item(Clone)/name"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// Too little money: the server refuses, the client says so and keeps the food.
		[Fact]
		public void WithoutTheMoneyNothingIsFed()
		{
			using (var game = Start(100))
			{
				ChooseHeroAndFood(game, 2001);
				game.Click(Up + "btn_upgrade");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_Promptdlg(Clone)") != null, 60));
				Assert.Equal("金币不足", game.Text(GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt"));
				Assert.Equal("[5,100]", "[" + game.Account["herolist_json"]["1001"][1].AsInt + "," + game.Account["user"]["money"].AsInt + "]");
				Assert.True(game.Account["herolist_json"]["2001"] != null);
			}
		}
	}
}
