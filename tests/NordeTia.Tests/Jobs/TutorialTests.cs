using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// J22: the newbie tutorial of a new account ("newbie" in the seed): the guide's talk, the first hero and a nickname, the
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
				Assert.Equal("20/20", game.Text(GameHarness.Main + "main_head/leadership/txt_num")); // the level-1 leadership holds the hero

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
		public void NewAccountIsLedThroughTheFirstBattleAndTheGuideRewardToTheEnd()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World)
				{
					JSONNode a = game.Server.World.Account("newbie"), user = a["user"];
					user["nickname"] = "回来的人";
					a["herolist_json"]["1"] = JSON.Parse("[6,1,0,0,1,0,0]");
					user["teamlist"][0].AsInt = 1;
					user["gameguide"]["1"]["step"].AsInt = 13;
				}
				JSONNode acc = LogInNewbie(game);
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
				// Home: a swipe over the team's heroes, then the reward page.
				WaitTalk(game, "左右滑动，查看队伍中的英雄。");
				HomeTests.Swipe(-400f);
				WaitTalk(game, "点击奖励，领取新手奖励。");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 84, 90));
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_reward");
				WaitTalk(game, "点击领取。");
				// The guide shows the first reward row alone; its claim goes to the server for the first slot.
				Assert.Equal(1, game.Find("Anchor/Panel_Second/cardui_reward(Clone)/listview/uigrid").transform.childCount);
				game.Click("Anchor/Panel_Second/cardui_reward(Clone)/listview/uigrid/reward_item(Clone)");
				Assert.True(game.Until(() => acc["user"]["gameguide"]["1"]["step"].AsInt == 999999, 90));
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null && game.Find(Guide) == null, 300), "home");
				Assert.True(game.Requested(17));
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/diamond/txt_num") == (string)acc["user"]["diamond"], 90), "diamonds");
			}
		}

		[Fact]
		public void HeroListLeadsANewAccountThroughItsSectionToTheEnd()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World)
				{
					JSONNode user = game.Server.World.Account("newbie")["user"];
					user["nickname"] = "回来的人";
					user["gameguide"]["1"]["step"].AsInt = 999999;
				}
				JSONNode acc = LogInNewbie(game);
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
				lock (game.Server.World)
				{
					JSONNode user = game.Server.World.Account("newbie")["user"];
					user["nickname"] = "回来的人";
					user["gameguide"]["1"]["step"].AsInt = 10;
				}
				JSONNode acc = LogInNewbie(game);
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
