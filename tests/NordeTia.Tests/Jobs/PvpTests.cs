using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The PvP arena, from the main menu's arena button (level 25 and up).
	[Collection(ToolsTests.Serial)]
	public class PvpTests
	{
		const string Pvp = "Anchor/Panel_Second/cardui_pvp(Clone)/", List = Pvp + "challengepanel/pageview/pagelist",
			BuyNum = GameHarness.Dialog + "cardui_pvpbuynum(Clone)/";

		// Logged in (the seed account is level 25), the arena page open on its ladder.
		static GameHarness OpenArena(System.Action<JSONNode> seed = null)
		{
			var game = new GameHarness(false);
			seed?.Invoke(game.Account);
			game.LogIn();
			game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_pvp");
			Assert.True(game.Until(() => game.Find(List) != null && game.Find(List).transform.childCount == 4, 120), "arena");
			return game;
		}

		static JSONNode Player(GameHarness game, int id)
		{
			JSONNode ps = game.Server.World.Root["pvp"]["players"];
			for (int i = 0; i < ps.Count; i++)
				if (ps[i]["id"].AsInt == id) return ps[i];
			return null;
		}

		// A touch on a list row's button, after a frame so that a row just added has started.
		static void Tap(GameObject go)
		{
			EngineLoop.RunFrame();
			UICamera.Notify(go, "OnClick", null);
		}

		// A float text (Dlg/cardui_buttontip) with that text came up.
		static bool Floated(GameHarness game, string text)
		{
			foreach (Transform t in game.Find("Anchor/Panel_Dialog").transform)
				if (t.name == "cardui_buttontip(Clone)" && t.Find("tip").GetComponent<UILabel>().text == text) return true;
			return false;
		}

		[Fact]
		public void ArenaShowsTheLadderAndAWonChallengeTakesTheBetterRank()
		{
			using (var game = OpenArena())
			{
				JSONNode acc = game.Account;
				Assert.Equal("2/5", game.Text(Pvp + "txt_num"));
				Assert.Equal("0", game.Text(Pvp + "txt_win"));
				// The own row on top, then the ladder best first: 剑圣 1, 游侠 2, the account 3, 新兵 4.
				Assert.Equal("3", game.Text(Pvp + "challengepanel/challenge_item/info/txt_rank"));
				Assert.Equal((string)acc["user"]["nickname"], game.Text(Pvp + "challengepanel/challenge_item/info/txt_name"));
				Assert.True(game.Find(Pvp + "challengepanel/bg/bg2_frame").activeSelf);
				Transform rows = game.Find(List).transform;
				Assert.Equal("剑圣", rows.GetChild(0).Find("info/txt_name").GetComponent<UILabel>().text);
				Assert.True(rows.GetChild(0).Find("icon/icon_huangguan").gameObject.activeSelf);
				Assert.Equal("LV:22", rows.GetChild(3).Find("info/txt_lv").GetComponent<UILabel>().text);

				// 游侠 (rank 2) is beaten in the fight the server reports: the ranks change places, one attempt is gone.
				Tap(rows.GetChild(1).Find("cardui_challenge").gameObject);
				Assert.True(game.Until(() => { lock (game.Server.World) return acc["pvp"]["rank"].AsInt == 2; }, 120), "rank");
				lock (game.Server.World)
				{
					Assert.Equal(1, acc["pvp"]["cur_coupon"].AsInt);
					Assert.Equal(1, acc["pvp"]["win_num"].AsInt);
					Assert.Equal(3, Player(game, 30002)["rank"].AsInt);
				}
				// The fight begins: the arena page gives way to the battle.
				Assert.True(game.Until(() => game.Find(Pvp + "txt_num") == null, 120), "battle");
			}
		}

		[Fact]
		public void BuyingAttemptsCostsDiamondsUpToTheCap()
		{
			using (var game = OpenArena())
			{
				JSONNode acc = game.Account;
				game.Click(Pvp + "cardui_buynum");
				Assert.True(game.Until(() => game.Find(BuyNum + "Num") != null, 30));
				Assert.Equal("20", game.Text(BuyNum + "money/value"));
				// The same button rests 0.6 s (27 frames) after a press.
				game.Click(BuyNum + "btn_add");
				EngineLoop.RunFrames(30);
				game.Click(BuyNum + "btn_add");
				Assert.True(game.Until(() => game.Text(BuyNum + "Num") == "3", 60));
				Assert.Equal("60", game.Text(BuyNum + "money/value"));
				// With 2 of 5 in hand, 3 at most can be bought.
				EngineLoop.RunFrames(30);
				game.Click(BuyNum + "btn_add");
				Assert.True(game.Until(() => Floated(game, "超出可购买次数"), 30));
				Assert.Equal("3", game.Text(BuyNum + "Num"));
				game.Click(BuyNum + "btn_ok");
				Assert.True(game.Until(() => game.Text(Pvp + "txt_num") == "5/5", 120));
				lock (game.Server.World)
				{
					Assert.Equal(5, acc["pvp"]["cur_coupon"].AsInt);
					Assert.Equal(140, acc["user"]["diamond"].AsInt);
				}
				// Full now: the button says so instead of opening the dialog.
				EngineLoop.RunFrames(30);
				game.Click(Pvp + "cardui_buynum");
				Assert.True(game.Until(() => Floated(game, "挑战次数已满"), 30));
				Assert.Null(game.Find(BuyNum + "Num"));
			}
		}

		[Fact]
		public void TheDailyGiftOfTheRankIsGivenOnce()
		{
			using (var game = OpenArena())
			{
				JSONNode acc = game.Account;
				int cards = acc["herolist_json"].Count;
				game.Click(Pvp + "challengepanel/cardui_getgift");
				Assert.True(game.Until(() => { lock (game.Server.World) return acc["pvp"]["gift_state"].AsInt == 2; }, 120));
				// Rank 3 is in the bracket 2-10 (row 2 of table 14006): 50 diamonds and a card of hero 2.
				lock (game.Server.World)
				{
					Assert.Equal(250, acc["user"]["diamond"].AsInt);
					Assert.Equal(cards + 1, acc["herolist_json"].Count);
				}
				Assert.True(game.Until(() => game.Find(Pvp + "challengepanel/cardui_getgift/Background").GetComponent<UISprite>().spriteName == "ui_btn_bg_gray", 60));
				Assert.False(game.Find(Pvp + "challengepanel/cardui_getgift").GetComponent<BoxCollider>().enabled);
			}
		}

		[Fact]
		public void RefusedWithoutAttemptsOrDiamondsAndRetoldWhenTheRankMoved()
		{
			using (var game = OpenArena(acc => acc["pvp"]["cur_coupon"].AsInt = 0))
			{
				Transform rows = game.Find(List).transform;
				Tap(rows.GetChild(3).Find("cardui_challenge").gameObject);
				Assert.True(game.Until(() => Floated(game, "挑战次数已用完"), 30));
				Assert.False(game.Requested(14002));
			}
			using (var game = OpenArena())
			{
				// 新兵's rank changed meanwhile: the server says so and the list comes again.
				lock (game.Server.World) Player(game, 30003)["rank"].AsInt = 5;
				System.Func<int> lists = () => { lock (game.Requests) return game.Requests.FindAll(c => c == 14000).Count; };
				int before = lists();
				Tap(game.Find(List).transform.GetChild(3).Find("cardui_challenge").gameObject);
				Assert.True(game.Until(() => Floated(game, "排名已变化"), 120));
				Assert.True(game.Until(() => lists() == before + 1, 120));
				Assert.Equal(2, game.Account["pvp"]["cur_coupon"].AsInt);
			}
			// Attempts cost more diamonds than the account has: refused before asking.
			using (var game = OpenArena(acc => acc["user"]["diamond"].AsInt = 10))
			{
				game.Click(Pvp + "cardui_buynum");
				Assert.True(game.Until(() => game.Find(BuyNum + "btn_ok") != null, 30));
				game.Click(BuyNum + "btn_ok");
				Assert.True(game.Until(() => Floated(game, "钻石不足"), 30));
				Assert.False(game.Requested(14003));
			}
		}
	}
}
