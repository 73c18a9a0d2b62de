using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The newbie tutorial of a new account ("newbie" in the seed): the guide's talk, the first hero and a nickname, the
	// guided steps after it, and the progress the server keeps.
	[Collection(ToolsTests.Serial)]
	public class TutorialTests
	{
		const string Guide = "Anchor/Panel_Guide/cardui_guide_talk(Clone)", Select = "Anchor/Panel_Second/cardui_selecthero(Clone)",
			Prompt = "Anchor/Panel_Dialog/cardui_Promptdlg(Clone)/txt";

		// The game's own login with the new account, as the SDK's callback would call it.
		static JSONNode LogInNewbie(GameHarness game)
		{
			GameObject.Find("GameView").GetComponent<GameViewMt>().CheckLoginUser("newbie", "newbie");
			lock (game.Server.World) return game.Server.World.Account("newbie");
		}

		// The new account back after its hero and name, with section 1 saved at that step.
		static JSONNode LogInReturning(GameHarness game, int step)
		{
			lock (game.Server.World)
			{
				JSONNode a = game.Server.World.Account("newbie"), user = a["user"];
				user["nickname"] = "回来的人";
				a["herolist_json"]["1"] = JSON.Parse("[6,1,0,0,1,0,0]");
				user["teamlist"][0].AsInt = 1;
				user["gameguide"]["1"]["step"].AsInt = step;
			}
			return LogInNewbie(game);
		}

		// Frames until the guide shows this text typed out in full.
		static void WaitTalk(GameHarness game, string text, int frames = 400)
		{
			Assert.True(game.Until(() =>
			{
				GameObject label = game.Find(Guide + "/Child/ui_content/Label");
				GuideLabelWrite typing = label == null ? null : label.GetComponent<GuideLabelWrite>();
				return typing != null && label.activeInHierarchy && typing.isEnd && label.GetComponent<UILabel>().text == text;
			}, frames), text);
		}

		static void Name(GameHarness game, string nickname)
		{
			game.Find(Select + "/Bottom/ui_nickname").GetComponent<UIInput>().value = nickname;
			EngineLoop.RunFrames(30);
			game.Click(Select + "/Bottom/cardui_btnstartguide");
		}

		[Fact]
		public void NewAccountChoosesItsHeroAndNameThenIsGuidedToTheGuidesPage()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = LogInNewbie(game);
				// Section 1 at step 1: the summoning talk, then the call to choose a hero, whose button leads to the choice.
				WaitTalk(game, "沉睡的勇士，诺德提亚需要你！");
				Assert.Equal("大天使", game.Text(Guide + "/Child/ui_txt"));
				Assert.Null(game.Find(GameHarness.Home.TrimEnd('/')));
				game.Click(Guide + "/ui_btn_guide");
				WaitTalk(game, "召唤你的第一位英雄吧！");
				game.Click(Guide + "/kengdie");
				Assert.True(game.Until(() => game.Find(Select) != null && game.Find(Guide) == null, 60), "hero choice");
				Assert.True(game.Until(() => game.Text(Select + "/Bottom/hero_name") == "[99ffff]皇家卫士[-]", 60));

				// A swipe of the mouse to the right turns to the next of the three heroes.
				EngineLoop.RunFrames(5);
				HomeTests.Swipe(400f);
				Assert.True(game.Until(() => game.Text(Select + "/Bottom/hero_name") == "[99ffff]嗜血萨满[-]", 90));

				// Names: other than letters, digits and Chinese, or too short, is refused at once; one another player has is
				// refused by the server.
				Name(game, "新手 勇士");
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "昵称含非法字符", 30));
				Name(game, "ab");
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "昵称长度须为4到10", 30));
				Assert.False(game.Requested(25));
				Name(game, "测试勇者");
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "昵称已存在", 200));
				Assert.Equal("", (string)acc["user"]["nickname"]);

				Name(game, "新手勇士");
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null, 200), "home page");
				lock (game.Server.World)
				{
					JSONNode user = acc["user"];
					Assert.Equal("新手勇士", (string)user["nickname"]);
					Assert.Equal(6, user["init_heroid"].AsInt);
					Assert.Equal(6, acc["herolist_json"][user["teamlist"][0]][0].AsInt);
				}
				Assert.Equal("新手勇士", game.Text(GameHarness.Main + "main_head/txt_name"));
				Assert.Equal("20/40", game.Text(GameHarness.Main + "main_head/leadership/txt_num")); // the level-1 leadership holds the hero and one more

				// The chosen step was marked: its progress goes to the server; the next talk points at the guides button.
				WaitTalk(game, "新手勇士，点击攻略可查看帮助与设置。");
				Assert.Equal(10, acc["user"]["gameguide"]["1"]["step"].AsInt);
				// The finger, its hint and the mask over the main menu mark the one button to press.
				Assert.NotNull(game.Find(Guide + "/cardui_icon_finger(Clone)"));
				Assert.True(game.Until(() => game.Find(Guide + "/cardui_guide_hint(Clone)") != null, 30));
				Assert.NotNull(game.Find(GameHarness.Main + "cardui_guide_black(Clone)"));
				Assert.False(game.Find(Guide + "/ui_btn_guide").activeSelf);
				EngineLoop.RunFrames(30);
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_guides");

				// The guides page opens (this account has no gift code entry) and the next step, saved, points at the dungeons.
				WaitTalk(game, "去冒险吧！点击副本。");
				Assert.NotNull(game.Find("Anchor/Panel_Second/cardui_guides(Clone)/listview/grid"));
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 13, 90));
				Assert.Null(game.Find(GameHarness.Main + "cardui_guide_black(Clone)"));
				Assert.Equal(5, game.Find("Anchor/Panel_Second/cardui_guides(Clone)/listview/grid").transform.childCount);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void NewAccountIsLedThroughTheFirstBattleToTheShop()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = LogInReturning(game, 13);
				// The dungeons, chapter 1, its stage 1-1 (shown only in the guide) and a helper, each step on its button.
				WaitTalk(game, "去冒险吧！点击副本。");
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_fuben");
				WaitTalk(game, "点击第一章。");
				game.Click(DungeonTests.Fb + "normal/content/listview/grid/ui_ptfb_item(Clone)/item_fb_0/btn");
				WaitTalk(game, "点击关卡1-1。");
				game.Click(DungeonTests.Sub + "listview/grid/ui_item_subfb(Clone)0");
				WaitTalk(game, "选择一位助战英雄。");
				game.Click(DungeonTests.Friends + "listview/grid/0");
				// The battle: the helper dragged back, the first wave fells the leader, who is relived and dragged to the rear.
				WaitTalk(game, "拖动英雄，交换站位。");
				BattleTests.Drag(BattleTests.Base(2), BattleTests.Base(5));
				WaitTalk(game, "点击箭头，开始战斗！");
				BattleTests.TapArrow(game);
				WaitTalk(game, "英雄倒下了，点击他，将他复活。", 1500);
				BattleTests.Drag(BattleTests.Base(1), BattleTests.Base(1));
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_buyrelivedlg(Clone)/btn_reliveok") != null, 30), "relive");
				game.Click(GameHarness.Dialog + "cardui_buyrelivedlg(Clone)/btn_reliveok");
				WaitTalk(game, "把他拖到后排，避开敌人。");
				BattleTests.Drag(BattleTests.Base(1), BattleTests.Base(6));
				WaitTalk(game, "点击箭头，继续战斗！");
				BattleTests.TapArrow(game);
				Assert.True(game.Until(() => GameObject.Find("arrow(Clone)") == null, 300), "wave 2");
				BattleTests.TapArrow(game);
				WaitTalk(game, "最后一波，全力进攻！", 1500);
				game.Click(Guide + "/ui_btn_guide");
				// The last wave won: the result, then the helper asked to be a friend leads home.
				WaitTalk(game, "胜利后，加助战的英雄为好友吧！");
				Assert.True(game.Until(() => game.Find("Anchor/Panel_Second/cardui_battleend(Clone)/btn_ok") != null, 900), "battle end");
				game.Click("Anchor/Panel_Second/cardui_battleend(Clone)/btn_ok");
				Assert.True(game.Until(() => game.Find(BattleTests.AddFriend + "btn_ok") != null, 300), "add friend");
				game.Click(BattleTests.AddFriend + "btn_ok");
				// Home: the shop is next, and the step is saved.
				WaitTalk(game, "点击商城，免费抽取新英雄。");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 66, 90));
				// The helper, a stranger, is a player: the request reached him.
				lock (game.Server.World) Assert.Equal("[\"2001\"]", game.Server.World.Account(20001)["invites"].ToString());
			}
		}

		// Each step in turn: its talk typed out, then a tap on the button that it points at.
		static void Step(GameHarness game, string text, string button)
		{
			WaitTalk(game, text);
			Assert.True(game.Until(() => game.Find(button) != null && game.Find(button).activeInHierarchy, 600), button);
			EngineLoop.RunFrames(2);
			game.Click(button);
		}

		[Fact]
		public void NewAccountIsLedThroughItsDrawsTheUpgradeAndItsTeamToTheGuideReward()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = LogInReturning(game, 66);
				const string draw = MallTests.Mall + "page_takecard/content/listview/grid/", result = "Anchor/Panel_Second/cardui_rewardresultdlg(Clone)/",
					up = "Anchor/Panel_Second/cardui_upgradehero(Clone)/", eaten = "Anchor/Panel_Second/cardui_upgradechooseheroeaten(Clone)/";
				// Two free draws in the shop, a diamond one and a friend point one.
				Step(game, "点击商城，免费抽取新英雄。", GameHarness.Main + "ui_menu_btns/ui_main_btn_shop");
				Step(game, "点击钻石抽卡。", draw + "1/btn_takecard");
				Step(game, "获得新英雄！点击确定。", result + "btn_ok");
				Step(game, "再去商城，友情点抽卡也免费。", GameHarness.Main + "ui_menu_btns/ui_main_btn_shop");
				Step(game, "点击友情抽卡。", draw + "0/btn_takecard");
				Step(game, "点击确定。", result + "btn_ok");
				lock (game.Server.World) Assert.Equal(3, acc["herolist_json"].Count);
				Assert.Equal(50, acc["user"]["diamond"].AsInt);
				// The upgrade: the hero, a drawn one fed to it.
				WaitTalk(game, "英雄可以吞噬其他英雄来升级。");
				game.Click(Guide + "/ui_btn_guide");
				Step(game, "点击升级。", GameHarness.Home + "ui_main_btn_upgrade");
				Step(game, "选择要升级的英雄。", up + "btn_ok");
				Step(game, "点击你的英雄。", "Anchor/Panel_Second/cardui_upgradechoosehero(Clone)/pageview/pagelist/1/upgradehero_item(Clone)0");
				Step(game, "选择被吞噬的英雄。", up + "btn_upgradehero");
				Step(game, "点击这位英雄。", eaten + "pageview/pagelist/1/0");
				Step(game, "点击确定。", eaten + "btn_ok");
				Step(game, "点击升级！", up + "btn_upgrade");
				Step(game, "升级成功！点击返回。", up + "btn_cancel");
				lock (game.Server.World) Assert.Equal(2, acc["herolist_json"].Count);
				// The team: a new leader, a swipe to an empty place, the old leader made a member.
				Step(game, "点击英雄，更换队长。", GameHarness.Home + "info");
				Step(game, "选择新的队长。", "Anchor/Panel_Second/cardui_chooseteamleader(Clone)/pageview/pagelist/1/member_itemnew(Clone)1");
				WaitTalk(game, "左右滑动，查看队伍中的英雄。");
				HomeTests.Swipe(-400f);
				Step(game, "点击空位，加入队员。", GameHarness.Home + "info");
				Step(game, "选择一位队员。", "Anchor/Panel_Second/ui_select_member(Clone)/pageview/pagelist/1/member_itemnew(Clone)1");
				Step(game, "点击确定。", "Anchor/Panel_Second/ui_select_member(Clone)/btn_confirm");
				WaitTalk(game, "队伍组好了，去领取新手奖励吧！");
				lock (game.Server.World) Assert.Equal(1, acc["user"]["teamlist"][1].AsInt);
				game.Click(Guide + "/ui_btn_guide");
				// The reward page: the guide shows its first row alone, the freshman's 188 diamonds.
				Step(game, "点击奖励，领取新手奖励。", GameHarness.Main + "ui_menu_btns/ui_main_btn_reward");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 84, 90));
				Step(game, "点击领取。", "Anchor/Panel_Second/cardui_reward(Clone)/listview/uigrid/reward_item(Clone)");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 999999, 90));
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null && game.Find(Guide) == null, 300), "home");
				Assert.Equal(238, acc["user"]["diamond"].AsInt);
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/diamond/txt_num") == "238", 90), "diamonds");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void HeroListLeadsANewAccountThroughItsSectionToTheEnd()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = LogInReturning(game, 999999);
				game.WaitHome();
				game.Click(GameHarness.Home + "ui_main_btn_hero");
				// Section 2 starts on the hero list: two talks, then the finger on the sell button, whose page ends it.
				WaitTalk(game, "这里是你的英雄列表。");
				game.Click(Guide + "/ui_btn_guide");
				WaitTalk(game, "英雄太多时，可以出售多余的英雄。");
				game.Click(Guide + "/ui_btn_guide");
				WaitTalk(game, "点击出售。");
				Assert.NotNull(game.Find(Guide + "/cardui_icon_finger(Clone)"));
				game.Click("Anchor/Panel_Second/cardui_myhero(Clone)/cardui_text_sell");
				WaitTalk(game, "选择英雄出售，可获得金币。");
				Assert.NotNull(game.Find("Anchor/Panel_Second/ui_sellmyhero(Clone)"));
				Assert.Equal(8, acc["user"]["gameguide"]["2"]["step"].AsInt);
				game.Click(Guide + "/ui_btn_guide");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["2"]["step"].AsInt == 999999 && game.Find(Guide) == null, 90));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void TutorialLeftUnfinishedResumesAtItsStepOnTheHomePage()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode acc = LogInReturning(game, 10);
				// Past the hero choice: the home page, and the guide goes on from the step after the saved one.
				WaitTalk(game, "回来的人，点击攻略可查看帮助与设置。");
				Assert.NotNull(game.Find(GameHarness.Home + "info"));
				Assert.Null(game.Find(Select));
				Assert.False(game.Requested(25));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
