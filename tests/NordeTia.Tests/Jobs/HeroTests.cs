using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The list of my heroes, a hero's details and its protect (lock) switch.
	[Collection(ToolsTests.Serial)]
	public class HeroTests
	{
		const string List = "Anchor/Panel_Second/cardui_myhero(Clone)/", Page = List + "pageview/pagelist/1/",
			Hero = "Anchor/Panel_Thrid/cardui_hero(Clone)/";

		[Fact]
		public void HeroListShowsTheTeamFirstAndTheDetailsProtectAndUnprotect()
		{
			using (var game = new GameHarness())
			{
				game.Click(GameHarness.Home + "ui_main_btn_hero");
				Assert.True(game.Until(() => game.Find(Page + "3") != null, 60));
				// Every card counts against the bag; the team's cards come first, in team order, then the others.
				Assert.Equal("7/50", game.Text(List + "hero_count/txt_num"));
				Assert.Equal(new[] { "圣骑士", "游侠", "刺客", "狙击大师" }, new[] { 0, 1, 2, 3 }.Select(i => game.Text(Page + i + "/name/txt")));
				Assert.Equal("5", game.Text(Page + "0/lv/txt"));
				// Card 1003 is protected: its row shows the lock.
				Assert.True(game.Find(Page + "2/lock").activeSelf);
				Assert.False(game.Find(Page + "3/lock").activeSelf);

				game.Click(Page + "2/icon_see");
				Assert.True(game.Until(() => game.Find(Hero + "hero_name") != null, 60));
				Assert.Equal("刺客", game.Text(Hero + "hero_name"));
				Assert.StartsWith("1/", game.Text(Hero + "hero_level/value"));
				Assert.Equal("剧情副本掉落", game.Text(Hero + "getway/value"));
				Assert.Equal("刺客", game.Text(Hero + "hero_job/value"));
				Assert.False(game.Find(Hero + "btn_hero_drop").activeSelf); // only artifact heroes drop in stages
				Assert.Equal("取消保护", game.Text(Hero + "btn_hero_protected/Label"));
				Assert.True(game.Find(Hero + "hero_3ditem/heroitem/locking").activeSelf);
				Assert.False(game.Find(List.TrimEnd('/')).activeSelf);

				// Unprotect: the server clears the flag, the button offers protection again and the lock goes.
				game.Click(Hero + "btn_hero_protected");
				Assert.True(game.Until(() => game.Text(Hero + "btn_hero_protected/Label") == "保护", 60));
				Assert.Equal(0, game.Account["herolist_json"]["1003"][6].AsInt);
				Assert.False(game.Find(Hero + "hero_3ditem/heroitem/locking").activeSelf);
				// Protect again, once the unlock effect is over (1.5 s): the lock comes back after its effect.
				Assert.True(game.Until(() => game.Find(Hero + "hero_3ditem/heroitem/unlock(Clone)") == null, 120));
				game.Click(Hero + "btn_hero_protected");
				Assert.True(game.Until(() => game.Find(Hero + "hero_3ditem/heroitem/locking").activeSelf, 150));
				Assert.Equal("取消保护", game.Text(Hero + "btn_hero_protected/Label"));
				Assert.Equal(1, game.Account["herolist_json"]["1003"][6].AsInt);

				// Back to the list, which was kept under the details.
				game.Click(Hero + "btn_statehero_back");
				Assert.True(game.Until(() => game.Find(Hero.TrimEnd('/')) == null && game.Find(List.TrimEnd('/')).activeSelf, 60));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AnArtifactHeroListsTheStagesThatDropItAndAStageNotReachedStaysShut()
		{
			using (var game = new GameHarness())
			{
				// The seed's card 1005 of hero 95 (an artifact hero), dropped as a special in stages 1-2 (reached) and 2-1 (not yet).
				game.Click(GameHarness.Home + "ui_main_btn_hero");
				Assert.True(game.Until(() => game.Find(Page + "4") != null, 60));
				Assert.Equal("巨魔", game.Text(Page + "4/name/txt"));
				game.Click(Page + "4/icon_see");
				Assert.True(game.Until(() => game.Find(Hero + "btn_hero_drop") != null, 60));
				Assert.True(game.Find(Hero + "btn_hero_drop").activeSelf);
				// Every hero has its introduction, where it is got and its skill's rounds.
				Assert.Equal("凶猛的巨魔", game.Text(Hero + "hero_introduce/value"));
				Assert.Equal("剧情副本掉落", game.Text(Hero + "getway/value"));
				Assert.Equal("2/3", game.Text(Hero + "skill_step/value"));

				game.Click(Hero + "btn_hero_drop");
				const string Drops = GameHarness.Dialog + "cardui_herohelp(Clone)/listview/uigrid";
				Assert.True(game.Until(() => game.Find(Drops) != null, 60));
				Transform grid = game.Find(Drops).transform;
				Assert.Equal(2, grid.childCount);
				Assert.Equal("剧情副本  [第一章-1-2]\n", grid.GetChild(0).GetComponentInChildren<UILabel>().text);
				Assert.Equal("剧情副本  [第二章-2-1]\n", grid.GetChild(1).GetComponentInChildren<UILabel>().text);
				// Stage 2-1 is past the account's progress (1-2): it is not opened.
				EngineLoop.RunFrame();
				UICamera.Notify(grid.GetChild(1).gameObject, "OnClick", null);
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_fnotdlg(Clone)") != null, 60));
				Assert.Equal("副本尚未开启", game.Text(GameHarness.Dialog + "cardui_fnotdlg(Clone)/Label"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
