using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The "Guides" menu: help, settings and music, set compendium, bulletin, hero atlas, gift code.
	[Collection(ToolsTests.Serial)]
	public class GuidesMenuTests
	{
		const string Second = "Anchor/Panel_Second/", Guides = Second + "cardui_guides(Clone)";

		// Buttons of one state rest 0.6 s after a press (the back buttons all share one), so each tap waits that out first.
		static void Tap(GameHarness game, string path)
		{
			EngineLoop.RunFrames(30);
			game.Click(path);
		}

		// The home page's guides button, then entry i of the guides page once it is up.
		static void OpenEntry(GameHarness game, int i, string view)
		{
			if (game.Find(Guides) == null) Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_guides");
			Assert.True(game.Until(() => game.Find(Guides + "/listview/grid") != null, 60), "guides");
			EngineLoop.RunFrames(30);
			UICamera.Notify(game.Find(Guides + "/listview/grid").transform.GetChild(i).gameObject, "OnClick", null);
			Assert.True(game.Until(() => game.Find(Second + view) != null, 90), view);
		}

		static bool Floated(GameHarness game, string text)
		{
			foreach (Transform t in game.Find("Anchor/Panel_Dialog").transform)
				if (t.name == "cardui_buttontip(Clone)" && t.Find("tip").GetComponent<UILabel>().text == text) return true;
			return false;
		}

		[Fact]
		public void GuidesPageLeadsToHelpBulletinSetsAndAtlas()
		{
			using (var game = new GameHarness())
			{
				// The seed account's login has auth_code 1: six entries, the last the gift code.
				Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_guides");
				Assert.True(game.Until(() => game.Find(Guides + "/listview/grid") != null, 60));
				Transform grid = game.Find(Guides + "/listview/grid").transform;
				var names = new string[grid.childCount];
				for (int i = 0; i < names.Length; i++) names[i] = grid.GetChild(i).GetComponentInChildren<UILabel>().text;
				Assert.Equal(new[] { "帮助", "设置", "套装图鉴", "公告", "英雄图鉴", "礼包兑换" }, names);
				OpenEntry(game, 0, "cardui_guides_help(Clone)");
				Assert.Equal("点击开始游戏，挑战副本，收集英雄。", game.Text(Second + "cardui_guides_help(Clone)/info/txt"));
				Tap(game, Second + "cardui_guides_help(Clone)/btn_cancel");

				// The bulletin is asked of the server each time.
				OpenEntry(game, 3, "cardui_guides_bulletin(Clone)");
				Assert.True(game.Requested(16));
				Assert.Equal((string)game.Server.World.Root["bulletin"], game.Text(Second + "cardui_guides_bulletin(Clone)/info/txt"));
				Tap(game, Second + "cardui_guides_bulletin(Clone)/btn_cancel");

				// The set compendium: one row per set, with the pieces held and the complete sets (the fewest of any piece).
				OpenEntry(game, 2, "cardui_guides_StrategyAsset(Clone)");
				Transform sets = game.Find(Second + "cardui_guides_StrategyAsset(Clone)/listview/uigrid").transform;
				Assert.Equal(2, sets.childCount);
				Assert.Equal("守护套装", sets.GetChild(1).Find("txt_title").GetComponent<UILabel>().text);
				Assert.Equal("已集齐1套", sets.GetChild(0).Find("txt_num").GetComponent<UILabel>().text);
				Tap(game, Second + "cardui_guides_StrategyAsset(Clone)/btn_cancel");

				// The hero atlas: six heroes a page from the hero table; a hero's details open over it and close back to it.
				OpenEntry(game, 4, "cardui_atlas(Clone)");
				string atlas = Second + "cardui_atlas(Clone)/pageview/";
				Transform page = game.Find(atlas + "pagelist/1").transform;
				Assert.Equal(6, page.childCount);
				Assert.Equal("1/37", game.Text(atlas + "txt_page"));
				Assert.Equal("圣骑士", page.GetChild(1).Find("name").GetComponent<UILabel>().text);
				EngineLoop.RunFrames(30);
				UICamera.Notify(page.GetChild(1).Find("btnDetial").gameObject, "OnClick", null);
				string hero = "Anchor/Panel_Thrid/cardui_hero(Clone)";
				Assert.True(game.Until(() => game.Find(hero) != null, 60), "hero");
				Assert.Equal("圣骑士", game.Text(hero + "/hero_name"));
				Assert.Equal("骑士", game.Text(hero + "/hero_job/value"));
				Assert.Equal("不可进化", game.Text(hero + "/evolution/value"));
				Assert.False(game.Find(Second + "cardui_atlas(Clone)").activeSelf);
				Tap(game, hero + "/btn_statehero_back");
				Assert.True(game.Until(() => game.Find(hero) == null, 60), "hero closed");
				// The next page is filled when first turned to.
				Tap(game, atlas + "btn_down");
				Transform next = game.Find(atlas + "pagelist/2").transform;
				Assert.Equal(6, next.childCount);
				Assert.Equal("嗜血萨满", next.GetChild(0).Find("name").GetComponent<UILabel>().text);
				Assert.Equal("2/37", game.Text(atlas + "txt_page"));
				Assert.False(page.gameObject.activeSelf);
				Tap(game, Second + "cardui_atlas(Clone)/cardui_text_fanhui");
				Assert.True(game.Until(() => game.Find(Guides) != null, 60), "guides again");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// The atlas' last pages, past hero 202, show their own heroes, and a row's details open its hero (a 2-star: top level 25).
		[Fact]
		public void TheAtlasLastPagesShowTheirOwnHeroes()
		{
			using (var game = new GameHarness())
			{
				OpenEntry(game, 4, "cardui_atlas(Clone)");
				string atlas = Second + "cardui_atlas(Clone)/pageview/", hero = "Anchor/Panel_Thrid/cardui_hero(Clone)";
				for (int i = 1; i < 35; i++) game.Click(atlas + "btn_down");
				Assert.Equal("35/37", game.Text(atlas + "txt_page"));
				Transform row = game.Find(atlas + "pagelist/35").transform.GetChild(1); // hero 205
				Assert.Equal("骷髅", row.Find("name").GetComponent<UILabel>().text);
				EngineLoop.RunFrames(30);
				UICamera.Notify(row.Find("btnDetial").gameObject, "OnClick", null);
				Assert.True(game.Until(() => game.Find(hero) != null, 60), "hero");
				Assert.Equal("骷髅", game.Text(hero + "/hero_name"));
				Assert.Equal("1/25", game.Text(hero + "/hero_level/value"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void SettingsSwitchMusicAndEffectsAndKeepThemInTheRecord()
		{
			using (var game = new GameHarness())
			{
				string setting = Second + "cardui_guides_setting(Clone)/";
				OpenEntry(game, 1, "cardui_guides_setting(Clone)");
				// The bundled record has music and sound on, the other two off.
				Assert.True(game.Find(setting + "choose_yinye/on").GetComponent<UIToggle>().value);
				Assert.True(game.Find(setting + "choose_noeffect/off").GetComponent<UIToggle>().value);
				var audio = (AudioManager)Object.FindObjectOfType(typeof(AudioManager));
				Assert.True(audio.isBgOn);

				Tap(game, setting + "choose_yinye/off");
				Tap(game, setting + "choose_yinxiao/off");
				Tap(game, setting + "choose_speedup/on");
				Assert.False(audio.isBgOn);
				Assert.False(audio.isYxOn);
				Assert.False(game.Find(setting + "choose_yinye/on").GetComponent<UIToggle>().value);
				JSONNode record = JSON.Parse(File.ReadAllText(Path.Combine(game.DataPath, "record1.0")));
				Assert.Equal("[0,0,0,1]", record["Music"].ToString().Replace("\"", ""));

				// Opened again, the page shows what the record holds.
				Tap(game, setting + "btn_cancel");
				OpenEntry(game, 1, "cardui_guides_setting(Clone)");
				Assert.True(game.Find(setting + "choose_yinye/off").GetComponent<UIToggle>().value);
				Assert.True(game.Find(setting + "choose_speedup/on").GetComponent<UIToggle>().value);
			}
		}

		[Fact]
		public void GiftCodeGivesItsGiftOnceAndRefusesBadCodes()
		{
			using (var game = new GameHarness())
			{
				string code = Second + "cardui_jihuoma(Clone)/";
				OpenEntry(game, 5, "cardui_jihuoma(Clone)");
				Assert.Equal("兑换码：", game.Text(code + "txt_tip"));

				// An empty code is refused before anything is sent.
				Tap(game, code + "cardui_get");
				Assert.True(game.Until(() => Floated(game, "兑换码不能为空"), 30));
				Assert.False(game.Requested(13000));

				int diamond = game.Account["user"]["diamond"].AsInt, money = game.Account["user"]["money"].AsInt;
				game.Find(code + "input").GetComponent<UIInput>().value = "NORDE2026";
				Tap(game, code + "cardui_get");
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/diamond/txt_num") == (diamond + 50).ToString(), 200));
				Assert.Equal(money + 1000, game.Account["user"]["money"].AsInt);
				Assert.Equal(diamond + 50, game.Account["user"]["diamond"].AsInt);

				// The same code again (4), an expired one (3), an unknown one (2): each says so and gives nothing.
				string[,] refused = { { "NORDE2026", "已领取过该礼包" }, { "OLD2020", "兑换码已过期" }, { "NOSUCH", "兑换码无效" } };
				for (int i = 0; i < refused.GetLength(0); i++)
				{
					game.Find(code + "input").GetComponent<UIInput>().value = refused[i, 0];
					Tap(game, code + "cardui_get");
					string text = refused[i, 1];
					Assert.True(game.Until(() => Floated(game, text), 60), text);
				}
				Assert.Equal(diamond + 50, game.Account["user"]["diamond"].AsInt);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
