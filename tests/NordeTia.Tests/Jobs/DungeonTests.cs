using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The dungeon page (normal / hard / activity), a chapter's stages and the helper hero before the fight.
	[Collection(ToolsTests.Serial)]
	public class DungeonTests
	{
		public const string Fb = "Anchor/Panel_Second/ui_fb(Clone)/tab_root/", Sub = "Anchor/Panel_Second/ui_subfb(Clone)/",
			Friends = "Anchor/Panel_Second/ui_fb_friend(Clone)/";

		/// <summary>From the home page: the dungeon button, a chapter of a tab (the first unless given), and its stages listed.</summary>
		internal static void OpenChapter(GameHarness game, string tab, int n = 0)
		{
			game.Click(GameHarness.Dialog + "cardui_content(Clone)/btn_contentok"); // the login bulletin
			Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_content(Clone)") == null, 30));
			game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_fuben");
			Assert.True(game.Until(() => game.Find(Fb + "hard/tab") != null, 90), "dungeon page");
			if (tab == "hard") game.Click(Fb + "hard/tab");
			string chapter = Fb + tab + "/content/listview/grid/ui_" + (tab == "hard" ? "jy" : "pt") + "fb_item(Clone)/item_fb_" + n + "/btn";
			Assert.True(game.Until(() => game.Find(chapter) != null, 90), chapter);
			game.Click(chapter);
		}

		/// <summary>Opens a normal chapter (1 unless given), picks a stage (its second unless given) and the first helper: the battle begins.</summary>
		internal static void EnterStage(GameHarness game, int chapter = 0, int stage = 1)
		{
			OpenChapter(game, "normal", chapter);
			Assert.True(game.Until(() => game.Find(Sub + "listview/grid/ui_item_subfb(Clone)" + stage) != null, 90), "stages");
			game.Click(Sub + "listview/grid/ui_item_subfb(Clone)" + stage);
			Assert.True(game.Until(() => game.Find(Friends + "listview/grid/0") != null, 90), "helpers");
			game.Click(Friends + "listview/grid/0");
		}

		[Fact]
		public void ChapterListsItsStagesAndAStageLeadsThroughTheHelperToTheBattle()
		{
			using (var game = new GameHarness())
			{
				OpenChapter(game, "normal");
				Assert.True(game.Until(() => game.Find(Sub + "listview/grid/ui_item_subfb(Clone)1") != null, 90));
				Assert.Equal("第一章", game.Text(Sub + "title/txt_name"));
				Assert.Equal("森林", game.Text(Sub + "desc/txt"));
				// Chapter 1 hides its first stage (the tutorial's); the second is open and costs 6 energy.
				Assert.Null(game.Find(Sub + "listview/grid/ui_item_subfb(Clone)0"));
				string stage = Sub + "listview/grid/ui_item_subfb(Clone)1/";
				Assert.Equal("1-2", game.Text(stage + "txt_name"));
				Assert.Equal("6", game.Text(stage + "tl/txt_num"));
				Assert.True(game.Find(stage + "icon_boss").activeSelf);
				// The recommended power is the strongest wave's: the boss, 200 blood and 40 attack.
				Assert.Equal("43", game.Text(stage + "zdl/txt_zdl"));

				game.Click(Sub + "listview/grid/ui_item_subfb(Clone)1");
				Assert.True(game.Until(() => game.Find(Friends + "listview/grid/1") != null, 90), "helpers");
				Assert.True(game.Requested(3));
				Assert.Equal("路人甲", game.Text(Friends + "listview/grid/0/name/txt"));
				Assert.Equal("6", game.Text(Friends + "listview/grid/0/level_hero/txt_num"));
				Assert.Equal("陌生人", game.Text(Friends + "listview/grid/0/txt_type"));
				// The account's friends are offered after the strangers.
				Assert.Equal("友人甲", game.Text(Friends + "listview/grid/2/name/txt"));
				Assert.Equal("好友", game.Text(Friends + "listview/grid/2/txt_type"));

				game.Click(Friends + "listview/grid/0");
				Assert.True(game.Until(() => GameObject.Find("ui_battle(Clone)") != null, 90), "battle");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
			[Fact]
		public void LockedStagesSayWhy()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["user"]["level"].AsInt = 5; // below the activities' levels
				game.Account["user"]["tl"].AsInt = 3; // less than a normal stage's 6
				game.LogIn();
				// Hard chapter 1 opens only once normal chapter 1 is cleared.
				OpenChapter(game, "hard");
				const string prompt = GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt";
				Assert.True(game.Until(() => game.Find(prompt) != null, 60), "prompt");
				Assert.Equal("必须先通过普通副本:第一章", game.Text(prompt));
				Assert.Null(game.Find(Sub));

				// The activity tab asks the server's clock (40); its rows open by level: the first at 15, the last at 10.
				EngineLoop.RunFrames(30);
				game.Click(Fb + "activity/tab");
				Transform grid = null;
				Assert.True(game.Until(() => (grid = game.Find(Fb + "activity/content/listview/grid").transform).childCount == 3
					&& !string.IsNullOrEmpty(grid.GetChild(2).Find("time/txt_time").GetComponent<UILabel>().text), 90), "activities");
				Assert.True(game.Requested(40));
				Assert.Equal("英雄副本", grid.GetChild(0).Find("txt_name").GetComponent<UILabel>().text);
				Assert.Equal("15级开放", grid.GetChild(0).Find("time/txt_time").GetComponent<UILabel>().text);
				Assert.Equal("10级开放", grid.GetChild(2).Find("time/txt_time").GetComponent<UILabel>().text);
				EngineLoop.RunFrame();
				UICamera.Notify(grid.GetChild(0).gameObject, "OnClick", null);
				const string tip = GameHarness.Dialog + "cardui_buttontip(Clone)/tip";
				Assert.True(game.Until(() => game.Find(tip) != null, 30), "level tip");
				Assert.Equal("15级开放", game.Text(tip));

				// A normal stage with too little energy offers to buy some instead of the helpers.
				EngineLoop.RunFrames(30);
				game.Click(Fb + "normal/tab");
				string chapter = Fb + "normal/content/listview/grid/ui_ptfb_item(Clone)/item_fb_0/btn";
				Assert.True(game.Until(() => game.Find(chapter) != null, 60), chapter);
				game.Click(chapter);
				Assert.True(game.Until(() => game.Find(Sub + "listview/grid/ui_item_subfb(Clone)1") != null, 90), "stages");
				game.Click(Sub + "listview/grid/ui_item_subfb(Clone)1");
				const string notl = GameHarness.Dialog + "cardui_notldlg(Clone)/";
				Assert.True(game.Until(() => game.Find(notl + "btn_notlok") != null, 60), "no energy");
				Assert.Equal("体力不足", game.Text(notl + "title"));
				Assert.False(game.Requested(3));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AFullBagStopsAStageAndItsDialogOffersMoreRoom()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World) game.Account["user"]["maxhero"].AsInt = game.Account["herolist_json"].Count;
				game.LogIn();
				OpenChapter(game, "normal");
				Assert.True(game.Until(() => game.Find(Sub + "listview/grid/ui_item_subfb(Clone)1") != null, 90), "stages");
				game.Click(Sub + "listview/grid/ui_item_subfb(Clone)1");
				const string full = GameHarness.Dialog + "cardui_po_herodlg(Clone)/";
				Assert.True(game.Until(() => game.Find(full + "btn_bagmaxherobag") != null, 60), "bag full");
				Assert.Equal("英雄已达上限", game.Text(full + "txt_title"));
				Assert.Equal("扩充背包", game.Text(full + "btn_bagmaxherobag/Label"));
				Assert.False(game.Requested(3));
				game.Click(full + "btn_bagmaxherobag");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_buybackbag(Clone)/btn_ok") != null, 60), "buy bag");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void ActivityRowsKeepCountingTheirOwnHoursOnThePageOpenedAgain()
		{
			using (var game = new GameHarness())
			{
				game.Click(GameHarness.Dialog + "cardui_content(Clone)/btn_contentok"); // the login bulletin
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_content(Clone)") == null, 30));
				Transform grid = null;
				void OpenActivities()
				{
					EngineLoop.RunFrames(20);
					game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_fuben");
					Assert.True(game.Until(() => game.Find(Fb + "activity/tab") != null, 90), "dungeon page");
					EngineLoop.RunFrames(30);
					game.Click(Fb + "activity/tab");
					Assert.True(game.Until(() => (grid = game.Find(Fb + "activity/content/listview/grid").transform).childCount == 3
						&& !string.IsNullOrEmpty(grid.GetChild(0).Find("time/txt_time").GetComponent<UILabel>().text), 90), "activities");
				}
				// The page's activity rows, the home page, then the page opened again: a new copy with its own rows.
				OpenActivities();
				EngineLoop.RunFrames(20);
				game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_home");
				Assert.True(game.Until(() => game.Find(Fb) == null, 60));
				OpenActivities();
				// The first row, the all-day 英雄副本, reads open and its time left goes down.
				UILabel time = grid.GetChild(0).Find("time/txt_time").GetComponent<UILabel>();
				Assert.Equal("英雄副本", grid.GetChild(0).Find("txt_name").GetComponent<UILabel>().text);
				string before = time.text;
				Assert.StartsWith("剩余", before);
				Assert.True(game.Until(() => time.text != before, 90), "the clock counts");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
