using System;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Evolve a hero with set items or material heroes (command 21).
	[Collection(ToolsTests.Serial)]
	public class EvolveTests
	{
		const string Ev = "Anchor/Panel_Second/cardui_evolve2(Clone)/", List = "Anchor/Panel_Second/cardui_choosefriend3(Clone)/pageview/pagelist/1/";

		// The logged-in game, the seed account after any change, on the evolution hero list: the seed's level-25 royal
		// guard (card 2002, hero 7) evolves into the paladin (hero 8) with one of each set item; its level-25 ranger
		// (card 2003, hero 9) needs another ranger out of the team, which it lacks.
		static GameHarness Start(Action<JSONNode> more = null)
		{
			var game = new GameHarness(false);
			if (more != null) lock (game.Server.World) more(game.Account);
			game.LogIn();
			game.Click(GameHarness.Home + "ui_main_btn_evolution");
			Assert.True(game.Until(() => game.Find(Ev + "herolinfoframe") != null, 60));
			game.Click(Ev + "herolinfoframe");
			Assert.True(game.Until(() => game.Find(List + "cardui_select_hero_rovolute(Clone)0") != null, 60));
			return game;
		}

		// That hero of the list (those ready first), back on the evolution page with its evolved form.
		static void Pick(GameHarness game, int row)
		{
			game.Click(List + "cardui_select_hero_rovolute(Clone)" + row);
			Assert.True(game.Until(() => game.Find(Ev + "herorinfoframe/heroitem/name") != null && game.Find(Ev + "herorinfoframe/heroitem/name").activeSelf, 60));
		}

		[Fact]
		public void EvolvingAHeroSpendsTheItemsAndMoneyAndChangesIt()
		{
			using (var game = Start())
			{
				Assert.Equal("可进化", game.Text(List + "cardui_select_hero_rovolute(Clone)0/condition"));
				Pick(game, 0);
				Assert.Equal("圣骑士", game.Text(Ev + "herorinfoframe/heroitem/name"));
				Assert.Equal("1/1", game.Text(Ev + "item_member/item_member5/number"));
				Assert.Equal("[00ff00]1000", game.Text(Ev + "money/value"));
				game.Click(Ev + "ui_rovolutehero_btn");
				Assert.True(game.Until(() => game.Requested(21), 60));
				JSONNode acc = game.Account;
				Assert.Equal(8, acc["herolist_json"]["2002"][0].AsInt);
				Assert.Equal("[[0,0,0,0,0]]", acc["user"]["setitems"].ToString().Replace("\"", ""));
				Assert.Equal(4000, acc["user"]["money"].AsInt);
				// After the effect the evolved hero's page opens.
				Assert.True(game.Until(() => game.Find("Anchor/Panel_Thrid/cardui_hero(Clone)") != null, 600));
				Assert.Equal("4000", game.Text(GameHarness.Main + "main_head/cash/txt_num"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// The ranger without its material: the list says so and the evolve button stays off.
		[Fact]
		public void WithAMaterialMissingTheHeroCannotEvolve()
		{
			using (var game = Start())
			{
				Assert.Equal("材料不足", game.Text(List + "cardui_select_hero_rovolute(Clone)1/condition"));
				Pick(game, 1);
				game.Click(Ev + "ui_rovolutehero_btn");
				EngineLoop.RunFrames(30);
				Assert.False(game.Requested(21));
				Assert.Equal("[9,0]", "[" + game.Account["herolist_json"]["2003"][0].AsInt + "," + game.Account["herolist_json"]["2003"][3].AsInt + "]");
			}
		}

		// Given another ranger (card 2004, hero 2), the ranger goes one step up by eating it, which the materials page
		// picks by itself (the team's ranger, card 1002, is not offered).
		[Fact]
		public void EvolvingWithAMaterialHeroUsesItUp()
		{
			using (var game = Start(acc => acc["herolist_json"]["2004"] = JSON.Parse("[2,1,0,0,1,0,0]")))
			{
				Pick(game, 0); // ready now, it comes first
				Assert.Equal("游侠1", game.Text(Ev + "herorinfoframe/heroitem/name"));
				game.Click(Ev + "btn_cailiao");
				const string page = "Anchor/Panel_Second/cardui_evolvecailiao(Clone)/";
				Assert.True(game.Until(() => game.Find(page + "pageview/pagelist/1") != null, 60));
				EngineLoop.RunFrames(2);
				Transform items = game.Find(page + "pageview/pagelist/1").transform;
				Assert.Equal(2, items.childCount);
				Assert.True(items.GetChild(0).GetComponent<UIToggle>().value);
				Assert.True(items.GetChild(1).Find("cailaio_bg/full_zaiduiwuzhong").gameObject.activeSelf);
				game.Click(page + "btn_confirm");
				Assert.True(game.Until(() => game.Find(Ev + "ui_rovolutehero_btn") != null, 60));
				game.Click(Ev + "ui_rovolutehero_btn");
				Assert.True(game.Until(() => game.Requested(21), 60));
				JSONNode list = game.Account["herolist_json"];
				Assert.Equal("[9,1]", "[" + list["2003"][0].AsInt + "," + list["2003"][3].AsInt + "]");
				Assert.True(list["2004"] == null && list["1002"] != null);
				Assert.Equal(4000, game.Account["user"]["money"].AsInt);
				Assert.True(game.Until(() => game.Find("Anchor/Panel_Thrid/cardui_hero(Clone)") != null, 600));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// Evolving a team member past the team's leadership (40 at level 1, a 5-star card 2003 in the team) asks first: "no"
		// keeps it, "yes" evolves it.
		[Fact]
		public void EvolvingPastTheLeadershipAsksFirst()
		{
			using (var game = Start(acc => { acc["user"]["teamlist"][3].AsInt = 2002; acc["user"]["level"].AsInt = 1;
				acc["herolist_json"]["2003"] = JSON.Parse("[6,1,0,0,1,0,0]"); acc["user"]["teamlist"][4].AsInt = 2003; }))
			{
				Pick(game, 0);
				const string ask = GameHarness.Dialog + "cardui_rherodlg(Clone)/";
				game.Click(Ev + "ui_rovolutehero_btn");
				Assert.True(game.Until(() => game.Find(ask + "btn_rherono") != null, 60));
				Assert.Equal("进化后统御力将超出上限", game.Text(ask + "des"));
				game.Click(ask + "btn_rherono");
				Assert.True(game.Until(() => game.Find(ask) == null, 60));
				EngineLoop.RunFrames(30);
				Assert.False(game.Requested(21));
				game.Click(Ev + "ui_rovolutehero_btn");
				Assert.True(game.Until(() => game.Find(ask + "btn_rherook") != null, 60));
				game.Click(ask + "btn_rherook");
				Assert.True(game.Until(() => game.Requested(21) && game.Account["herolist_json"]["2002"][0].AsInt == 8, 60));
			}
		}
	}
}
