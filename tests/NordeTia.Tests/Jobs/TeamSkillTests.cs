using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Draw a new team skill (command 33) and teach it to a hero (command 34).
	[Collection(ToolsTests.Serial)]
	public class TeamSkillTests
	{
		const string Skill = "Anchor/Panel_Second/cardui_jineng(Clone)/", Prompt = GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt";

		// The logged-in game, the seed account (level 25) first with these diamonds and free resets (and a lower level
		// where given), on the team skill button.
		static GameHarness Start(int diamond, int resets, int level = 0)
		{
			var game = new GameHarness(false);
			lock (game.Server.World)
			{
				JSONNode user = game.Account["user"];
				if (level > 0) user["level"].AsInt = level;
				user["diamond"].AsInt = diamond;
				user["srtimes"].AsInt = resets;
				user["gameguide"]["7"]["step"].AsInt = 99; // the page's guide section done
			}
			game.LogIn();
			game.Click(GameHarness.Home + "ui_main_btn_skill");
			return game;
		}

		static string Name(int skill) { return (string)GameViewMt.mSkills[skill][0]; }

		[Fact]
		public void AResetDrawsASkillForDiamondsAndAHeroLearnsIt()
		{
			using (var game = Start(200, 0))
			{
				Assert.True(game.Until(() => game.Find(Skill + "ui_teamskill_reset_btn") != null, 60));
				Assert.Equal("[00ffff]25[-]钻石", game.Text(Skill + "ui_teamskill_reset_btn/reset_txt"));
				game.Click(Skill + "ui_teamskill_reset_btn");
				Assert.True(game.Until(() => game.Requested(33), 60));
				int skill = game.Account["user"]["ntskill"].AsInt;
				Assert.True(skill > 0);
				Assert.Equal(175, game.Account["user"]["diamond"].AsInt);
				Assert.True(game.Until(() => game.Text(Skill + "teamskill_new/content").Contains(Name(skill)) && game.Find(Skill + "teamskill_hero").activeSelf, 120));
				Assert.Equal("175", game.Text(GameHarness.Main + "main_head/diamond/txt_num"));

				// The hero: the list's first, the team leader (card 1001).
				game.Click(Skill + "teamskill_hero");
				const string list = "Anchor/Panel_Second/cardui_upgradeskillhero(Clone)/pageview/pagelist/1";
				Assert.True(game.Until(() => game.Find(list) != null && game.Find(list).transform.childCount > 0, 60));
				game.Click(list + "/upgradeskillhero_item(Clone)");
				Assert.True(game.Until(() => game.Find(Skill + "ui_teamskill_study_btn") != null && game.Find(Skill + "ui_teamskill_study_btn").activeSelf, 60));
				game.Click(Skill + "ui_teamskill_study_btn");
				Assert.True(game.Until(() => game.Requested(34), 60));
				Assert.Equal(skill, game.Account["herolist_json"]["1001"][5].AsInt);
				Assert.Equal(-1, game.Account["user"]["ntskill"].AsInt);
				// Back on the page, the hero's skill is the new one and nothing is left to learn.
				Assert.True(game.Until(() => game.Text(Skill + "teamskill_old/content").Contains(Name(skill)) && !game.Find(Skill + "ui_teamskill_study_btn").activeSelf, 400));
				game.Click(Skill + "btn_cancel");
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null && game.Find(GameHarness.Main + "ui_menu_btns").activeSelf, 60));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// A free reset goes first; then, short of diamonds, the reset is refused and nothing changes.
		[Fact]
		public void AFreeResetGoesFirstAndWithoutDiamondsNoneIsMade()
		{
			using (var game = Start(10, 1))
			{
				Assert.True(game.Until(() => game.Find(Skill + "ui_teamskill_reset_btn") != null, 60));
				Assert.Equal("免费[00ffff](1)[-]", game.Text(Skill + "ui_teamskill_reset_btn/reset_txt"));
				game.Click(Skill + "ui_teamskill_reset_btn");
				Assert.True(game.Until(() => game.Account["user"]["srtimes"].AsInt == 0 && game.Find(Skill + "ui_teamskill_reset_btn/reset_txt") != null
					&& game.Text(Skill + "ui_teamskill_reset_btn/reset_txt") == "[00ffff]25[-]钻石", 60));
				int skill = game.Account["user"]["ntskill"].AsInt;
				EngineLoop.RunFrames(30);
				game.Click(Skill + "ui_teamskill_reset_btn");
				Assert.True(game.Until(() => game.Find(Prompt) != null, 60));
				Assert.Equal("钻石不足，无法重置", game.Text(Prompt));
				Assert.Equal(skill, game.Account["user"]["ntskill"].AsInt);
				Assert.Equal(10, game.Account["user"]["diamond"].AsInt);
			}
		}

		// Below level 25 the button only says when it opens.
		[Fact]
		public void TheTeamSkillOpensAtLevel25()
		{
			using (var game = Start(200, 0, 24))
			{
				Assert.True(game.Until(() => game.Find(Prompt) != null, 60));
				Assert.Equal("25级开放", game.Text(Prompt));
				Assert.Null(game.Find(Skill));
			}
		}
	}
}
