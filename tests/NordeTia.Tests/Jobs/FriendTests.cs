using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Friends: the list, the detail with its stamina gifts and fight record, delete, requests and search, the friend battle and a replay.
	[Collection(ToolsTests.Serial)]
	public class FriendTests
	{
		const string Second = "Anchor/Panel_Second/", List = Second + "cardui_myfriend(Clone)/", Add = Second + "cardui_myfriend_add(Clone)/",
			Detail = Second + "cardui_myfriend_vs2(Clone)/", Hero = "Anchor/Panel_Thrid/cardui_hero(Clone)/";

		static JSONNode Friend(JSONNode acc, int id)
		{
			for (int i = 0; i < acc["friends"].Count; i++) if (acc["friends"][i]["id"].AsInt == id) return acc["friends"][i];
			return null;
		}

		// The friends page from the main menu, then the detail of the friend of that name.
		static void OpenDetail(GameHarness game, string name)
		{
			Social.Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_friend");
			Assert.True(game.Until(() => game.Find(List + "pageview/pagelist/1") != null, 90), "friend list");
			Social.TapRow(game, List + "pageview/pagelist/1", name, "btnDetail");
			Assert.True(game.Until(() => game.Find(Detail + "fname") != null, 90), "friend detail");
		}

		[Fact]
		public void ListDetailStaminaGiftsAndDelete()
		{
			using (var game = new GameHarness())
			{
				Social.Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_friend");
				Assert.True(game.Until(() => game.Find(List + "pageview/pagelist/1") != null, 90));
				Assert.Equal("2/20", game.Text(List + "ui_limitLabel"));
				Transform page = game.Find(List + "pageview/pagelist/1").transform;
				Assert.Equal(2, page.childCount);
				Assert.Equal("友人甲", page.GetChild(0).Find("name").GetComponent<UILabel>().text); // the higher level first
				Assert.Equal("12", page.GetChild(0).Find("LV_1").GetComponent<UILabel>().text);

				// His leader's card (hero 4 at level 12) from the list.
				Social.TapRow(game, List + "pageview/pagelist/1", "友人甲", "btnSearch");
				Assert.True(game.Until(() => game.Find(Hero + "hero_name") != null, 90), "hero");
				Assert.Equal("狙击大师", game.Text(Hero + "hero_name"));
				Assert.StartsWith("12", game.Text(Hero + "hero_level/value"));
				Social.Tap(game, Hero + "btn_statehero_back");
				Assert.True(game.Until(() => game.Find(Hero + "hero_name") == null && game.Find(List + "ui_limitLabel").activeInHierarchy, 90), "back");

				// The detail: name, the gifts left today and the three fights on record.
				Social.TapRow(game, List + "pageview/pagelist/1", "友人甲", "btnDetail");
				Assert.True(game.Until(() => game.Find(Detail + "fname") != null, 90));
				Assert.Equal("友人甲", game.Text(Detail + "fname"));
				Assert.Equal("3", game.Text(Detail + "gettlinfo/value"));
				Assert.Equal(3, game.Find(Detail + "listview/grid").transform.childCount);

				// Taking his gift: two stamina, one take less, the button then says it is taken.
				Social.Tap(game, Detail + "cardui_btn_gettl");
				Assert.True(game.Until(() => game.Text(Detail + "gettlinfo/value") == "2", 90));
				Assert.Equal("102", game.Text(GameHarness.Main + "main_head/energy/info/txt_cur"));
				Assert.Equal("已领取", game.Text(Detail + "cardui_btn_gettl/Label"));
				// Giving one: he then has it to take.
				Social.Tap(game, Detail + "cardui_btn_sendtl");
				Assert.True(game.Until(() => game.Text(Detail + "sendtlinfo/value") == "2", 90));
				Assert.Equal("已赠送", game.Text(Detail + "cardui_btn_sendtl/Label"));
				lock (game.Server.World)
				{
					Assert.Equal(102, game.Account["user"]["tl"].AsInt);
					Assert.Equal(1, Friend(game.Server.World.Account(10002), 10001)["get"].AsInt);
				}

				// Delete, confirmed in its dialog: both lose each other and the list comes back with one.
				Social.Tap(game, Detail + "cardui_btn_delfriend");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_delFriendDlg(Clone)/btn_ok") != null, 60));
				Social.Tap(game, GameHarness.Dialog + "cardui_delFriendDlg(Clone)/btn_ok");
				Assert.True(game.Until(() => game.Find(List + "ui_limitLabel") != null && game.Text(List + "ui_limitLabel") == "1/20", 120));
				lock (game.Server.World)
				{
					Assert.Null(Friend(game.Account, 10002));
					Assert.Null(Friend(game.Server.World.Account(10002), 10001));
				}
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AddScreenSearchesByIdAndAcceptsARequest()
		{
			using (var game = new GameHarness())
			{
				Social.Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_friend");
				Assert.True(game.Until(() => game.Find(List + "btn_add") != null, 90));
				Social.Tap(game, List + "btn_add");
				Assert.True(game.Until(() => game.Find(Add + "pageview/pagelist/1") != null, 90));
				Assert.Equal("10001", game.Text(Add + "ui_ID"));
				Assert.Equal("2/20", game.Text(Add + "LimitLabel"));

				// The search sends only a number that is not one's own id; the server's answer is told.
				UIInput input = game.Find(Add + "Input").GetComponent<UIInput>();
				foreach (var c in new[] { new[] { "12a", "ID只能是数字" }, new[] { "10001", "不能添加自己" }, new[] { "10005", "好友请求已发送" } })
				{
					input.value = c[0];
					Social.Tap(game, Add + "btn_search");
					Assert.True(game.Until(() => Social.Floated(game, c[1]), 60), c[1]);
				}
				Assert.Single(game.Requests.FindAll(r => r == 14));
				foreach (var c in new[] { new[] { "99999", "该玩家不存在" }, new[] { "10002", "已经是好友了" } })
				{
					input.value = c[0];
					Social.Tap(game, Add + "btn_search");
					Assert.True(game.Until(() => Social.Prompt(game) == c[1], 60), c[1]);
				}
				lock (game.Server.World) Assert.Equal("[\"10001\"]", game.Server.World.Account(10005)["invites"].ToString());

				// The asker's request, accepted: both are friends and the request list is empty again.
				Transform page = game.Find(Add + "pageview/pagelist/1").transform;
				Assert.Equal("求友者", page.GetChild(0).Find("name").GetComponent<UILabel>().text);
				Social.TapRow(game, Add + "pageview/pagelist/1", "求友者", "btnEnsure");
				Assert.True(game.Until(() => game.Requests.FindAll(r => r == 13).Count == 2 && game.Find(Add + "ui_ID") != null
					&& game.Find(Add + "pageview/pagelist/1") == null, 120), "requests again");
				lock (game.Server.World)
				{
					Assert.NotNull(Friend(game.Account, 10004));
					Assert.NotNull(Friend(game.Server.World.Account(10004), 10001));
					Assert.Equal(0, game.Account["invites"].Count);
				}
				// Back from the add page: the list fetched anew, with the new friend.
				Social.Tap(game, Add + "btn_cancel");
				Assert.True(game.Until(() => game.Find(List + "ui_limitLabel") != null && game.Text(List + "ui_limitLabel") == "3/20", 120), "list");
			}
		}

		[Fact]
		public void StaminaGiftsStopWhenNoneAreLeftOrTheBarIsFull()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World)
				{
					game.Account["user"]["tl"].AsInt = 120;
					game.Account["user"]["sendtltime"].AsInt = 0;
				}
				game.LogIn();
				OpenDetail(game, "友人甲");
				Social.Tap(game, Detail + "cardui_btn_gettl");
				Assert.True(game.Until(() => Social.Floated(game, "体力已满"), 60));
				Social.Tap(game, Detail + "cardui_btn_sendtl");
				Assert.True(game.Until(() => Social.Prompt(game) == "今日赠送次数已用完", 90));
				Assert.False(game.Requested(27));
				lock (game.Server.World)
				{
					Assert.Equal(0, Friend(game.Server.World.Account(10002), 10001)["get"].AsInt);
					Assert.Equal(1, Friend(game.Account, 10002)["get"].AsInt);
				}
			}
		}

		// The battle's end as the client shows it: "胜" or "负".
		static string Outcome(GameHarness game)
		{
			string end = null;
			Assert.True(game.Until(() => (end = GameObject.Find("battlewin(Clone)") != null ? "胜" : GameObject.Find("battlelose(Clone)") != null ? "负" : null) != null, 1500), "end");
			return end;
		}

		[Fact]
		public void FriendBattleIsFoughtOnHisTeamAndItsResultKept()
		{
			using (var game = new GameHarness())
			{
				OpenDetail(game, "友人乙");
				Social.Tap(game, Detail + "cardui_btn_batfriend");
				// His team comes, the lineup closes the page and the menu, and the battle's view comes up; the arrow starts the fight.
				Assert.True(game.Until(() => game.Find(Detail + "fname") == null, 120), "lineup");
				Assert.True(game.Requested(38));
				Assert.False(game.Find("Anchor/Panel_Main/ui_main(Clone)").activeSelf);
				BattleTests.TapArrow(game);
				string end = Outcome(game);
				// The result shown is the server's: on record, counted for the day, and no second fight with him today.
				Assert.True(game.Until(() => game.Find(List + "ui_limitLabel") != null, 300), "list");
				lock (game.Server.World)
				{
					JSONNode e = Friend(game.Account, 10003), user = game.Account["user"];
					Assert.Equal(end + " 友人乙", (string)e["record"][0]);
					Assert.Equal(end == "胜" ? 1 : 0, e["win"].AsInt);
					Assert.Equal(0, e["fight"].AsInt);
					Assert.Equal(1, user["bftimes"].AsInt);
					Assert.Equal(e["win"].AsInt, user["bfwtimes"].AsInt);
				}
			}
		}

		// His empty places stay empty when an earlier battle left its enemies in them: 友人乙 fields two heroes.
		[Fact]
		public void HisEmptyPlacesHoldNoEnemyOfAnEarlierBattle()
		{
			using (var game = new GameHarness())
			{
				OpenDetail(game, "友人乙");
				var gamec = typeof(GameViewMt).GetField("gamec_json", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
				for (int i = 0; i < 6; i++) ((JSONNode)gamec.GetValue(null))["battleup"][i]["heroid"].AsInt = 5; // a stage's six enemies
				Social.Tap(game, Detail + "cardui_btn_batfriend");
				Assert.True(game.Until(() => game.Find(Detail + "fname") == null, 120), "lineup");
				BattleTests.TapArrow(game);
				JSONNode up = ((JSONNode)gamec.GetValue(null))["battleup"];
				Assert.True(game.Until(() => up[0]["heroid"].AsInt != 5, 120), "his team");
				for (int i = 2; i < 6; i++) Assert.Equal(-1, up[i]["heroid"].AsInt);
			}
		}

		[Fact]
		public void ARecordIsReplayed()
		{
			using (var game = new GameHarness())
			{
				// The third fight with 友人甲, lost: tapped in the detail's record, then the arrow; it ends as it did, nothing new is fought.
				OpenDetail(game, "友人甲");
				EngineLoop.RunFrames(30);
				UICamera.Notify(game.Find(Detail + "listview/grid").transform.GetChild(2).gameObject, "OnClick", null);
				Assert.True(game.Until(() => game.Requested(31) && game.Find("Anchor/Panel_Second/title") != null, 120), "replay");
				BattleTests.TapArrow(game);
				Assert.Equal("负", Outcome(game));
				Assert.True(game.Until(() => game.Find(List + "ui_limitLabel") != null, 300), "list");
				lock (game.Server.World)
				{
					JSONNode e = Friend(game.Account, 10002);
					Assert.Equal(3, e["record"].Count);
					Assert.Equal(1, e["fight"].AsInt);
					Assert.Equal(0, game.Account["user"]["bftimes"].AsInt);
				}
			}
		}
	}

	/// <summary>Taps and texts the social pages' tests share.</summary>
	static class Social
	{
		// Buttons of one state rest 0.6 s after a press, so each tap waits that out first.
		public static void Tap(GameHarness game, string path)
		{
			EngineLoop.RunFrames(30);
			game.Click(path);
		}

		/// <summary>A tap on the button at that path under the row of that list whose "name" label says name.</summary>
		public static void TapRow(GameHarness game, string list, string name, string button)
		{
			EngineLoop.RunFrames(30);
			foreach (Transform t in game.Find(list).transform)
				if (t.Find("name").GetComponent<UILabel>().text == name) { UICamera.Notify(t.Find(button).gameObject, "OnClick", null); return; }
			Assert.Fail(name);
		}

		/// <summary>Whether a float text (Dlg/cardui_buttontip) with that text is up.</summary>
		public static bool Floated(GameHarness game, string text)
		{
			foreach (Transform t in game.Find("Anchor/Panel_Dialog").transform)
				if (t.name == "cardui_buttontip(Clone)" && t.Find("tip").GetComponent<UILabel>().text == text) return true;
			return false;
		}

		/// <summary>The prompt's text (Dlg/cardui_Promptdlg), or null when none is up.</summary>
		public static string Prompt(GameHarness game)
		{
			GameObject p = game.Find(GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt");
			return p == null ? null : p.GetComponent<UILabel>().text;
		}
	}
}
