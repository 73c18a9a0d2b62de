using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The team's leader and members, chosen from the home page's hero panel.
	[Collection(ToolsTests.Serial)]
	public class TeamTests
	{
		const string Leader = "Anchor/Panel_Second/cardui_chooseteamleader(Clone)", Members = "Anchor/Panel_Second/ui_select_member(Clone)",
			Info = GameHarness.Home + "info";

		static string Item(string view, int i) { return view + "/pageview/pagelist/1/member_itemnew(Clone)" + i; }

		static string Team(GameHarness game)
		{
			var t = game.Account["user"]["teamlist"];
			string s = "";
			for (int i = 0; i < t.Count; i++) s += (i > 0 ? "," : "") + t[i].AsInt;
			return s;
		}

		// The home page's panel shows the carousel's front hero; a tap on it chooses the leader (slot 0) or the members.
		static void Open(GameHarness game, string view)
		{
			game.Click(Info);
			Assert.True(game.Until(() => game.Find(Item(view, 0)) != null, 60));
			EngineLoop.RunFrame();
		}

		[Fact]
		public void ANewLeaderThenNewMembersMakeTheTeam()
		{
			using (var game = new GameHarness())
			{
				Open(game, Leader);
				// Every hero, the team's first: the leader is marked and cannot be picked.
				Assert.Equal("圣骑士", game.Text(Item(Leader, 0) + "/name/txt"));
				Assert.True(game.Find(Item(Leader, 0) + "/lock_qizi/isleader").activeSelf);
				Assert.Equal("16/160", game.Text(Leader + "/leader/txt_num"));
				Assert.Equal("狙击大师", game.Text(Item(Leader, 3) + "/name/txt"));
				game.Click(Item(Leader, 3));
				Assert.True(game.Until(() => game.Find(Info) != null && game.Text(Info + "/txt_name") == "狙击大师", 90));
				Assert.Equal("1004,1002,1003,-1,-1", Team(game));
				Assert.Equal("20/160", game.Text(GameHarness.Main + "main_head/leadership/txt_num"));

				// Turned to slot 1, the panel leads to the members: 1002 and 1003 are picked; drop 1002, add 1001.
				game.Click(GameHarness.Home + "ui_arrow_left");
				Assert.True(game.Until(() => game.Text(Info + "/txt_name") == "游侠", 60));
				Open(game, Members);
				Assert.True(game.Find(Item(Members, 0) + "/lock_qizi/isleader").activeSelf);
				game.Click(Item(Members, 1));
				EngineLoop.RunFrames(45);
				game.Click(Item(Members, 3));
				Assert.Equal("22/160", game.Text(Members + "/info/txt_num"));
				game.Click(Members + "/btn_confirm");
				Assert.True(game.Until(() => game.Find(Info) != null && game.Requested(11), 90));
				Assert.Equal("1004,1003,1001,-1,-1", Team(game));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AHeroPastTheLeadershipLimitIsLockedAndAMemberMadeLeaderSwapsPlaces()
		{
			using (var game = new GameHarness(false))
			{
				// Leadership 40 at level 1: the team with a 5-star (card 2001) takes 36, hero 1004 needs 10.
				game.Account["user"]["level"].AsInt = 1;
				game.Account["herolist_json"]["2001"] = SimpleJSON.JSON.Parse("[6,1,0,0,1,0,0]");
				game.Account["user"]["teamlist"][3].AsInt = 2001;
				game.LogIn();
				game.Click(GameHarness.Home + "ui_arrow_left");
				Assert.True(game.Until(() => game.Text(Info + "/txt_name") == "游侠", 60));
				Open(game, Members);
				Assert.True(game.Find(Item(Members, 4) + "/lock_qizi/power").activeSelf);
				game.Click(Item(Members, 4));
				Assert.Equal("36/40", game.Text(Members + "/info/txt_num"));
				Assert.False(game.Find(Item(Members, 4)).GetComponent<UIToggle>().value);

				game.Click(Members + "/btn_cancel");
				Assert.True(game.Until(() => game.Find(Info) != null, 60));
				Open(game, Leader);
				game.Click(Item(Leader, 2));
				Assert.True(game.Until(() => game.Find(Info) != null && game.Text(Info + "/txt_name") == "刺客", 90));
				Assert.Equal("1003,1002,1001,2001,-1", Team(game));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
