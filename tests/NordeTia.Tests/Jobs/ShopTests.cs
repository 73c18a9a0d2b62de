using NordeTia;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The legacy shop's lucky draws (friend points, diamonds) and its buys (hero capacity from the bag-full dialog, stamina, friend slots).
	// Its pages have no button left in the first commit: the tests queue their states as those buttons did.
	[Collection(ToolsTests.Serial)]
	public class ShopTests
	{
		const string Result = "Anchor/Panel_Second/cardui_rewardresultdlg(Clone)/", Prompt = GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt";

		/// <summary>The login with the seed account's figures changed (key, value, ...).</summary>
		static GameHarness LogIn(params object[] figures)
		{
			var game = new GameHarness(false);
			for (int i = 0; i < figures.Length; i += 2) game.Account["user"][(string)figures[i]].AsInt = (int)figures[i + 1];
			game.LogIn();
			return game;
		}

		static void Queue(GameViewState state)
		{
			GameObject.Find("GameView").GetComponent<GameViewMt>().AddGameState(state);
		}

		[Fact]
		public void FriendPointDrawGivesACardAndDrawsAgain()
		{
			using (var game = LogIn("friendpoint", 350))
			{
				Queue(GameViewState.EGameViewStateFriendAwardInfo);
				string page = "Anchor/Panel_Second/cardui_shopcash(Clone)/";
				Assert.True(game.Until(() => game.Find(page + "info") != null, 150), "shop");
				Assert.Equal("350", game.Text(page + "info/txt_cashcur"));
				Assert.Equal("3", game.Text(page + "info/txt_cashnum"));
				game.Click(page + "btn_one");
				// 100 friend points a draw; the result shows after the draw effect's 3 s.
				Assert.True(game.Until(() => game.Find(Result + "grid/rewardhero_item(Clone)") != null, 400), "result");
				Assert.Equal(250, game.Account["user"]["friendpoint"].AsInt);
				Assert.Equal(8, game.Account["herolist_json"].Count);
				game.Click(Result + "btn_again");
				Assert.True(game.Until(() => game.Account["user"]["friendpoint"].AsInt == 150 && game.Find(Result + "grid/rewardhero_item(Clone)") != null, 400));
				Assert.Equal(9, game.Account["herolist_json"].Count);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AFullBagLeadsToBuyingCapacity()
		{
			using (var game = LogIn("maxhero", 7, "diamond", 600))
			{
				// The server finds the bag full (4 of 4): the bag-full dialog leads to the capacity buy (50 diamonds for 5).
				Queue(GameViewState.EGameViewStateDiamondAwardInfo);
				string page = "Anchor/Panel_Second/cardui_shopdiamond(Clone)/";
				Assert.True(game.Until(() => game.Find(page + "info") != null, 150), "shop");
				Assert.Equal("2", game.Text(page + "info/txt_diamondnum"));
				game.Click(page + "btn_one");
				string full = GameHarness.Dialog + "cardui_po_herodlg(Clone)/", buy = GameHarness.Dialog + "cardui_buybackbag(Clone)/";
				Assert.True(game.Until(() => game.Find(full + "btn_bagmaxherobag") != null, 200), "bag full");
				Assert.Equal(7, game.Account["herolist_json"].Count);
				game.Click(full + "btn_bagmaxherobag");
				Assert.True(game.Until(() => game.Find(buy + "txt") != null, 150), "buy dialog");
				Assert.Equal("花费50钻石扩充5个英雄位", game.Text(buy + "txt"));
				game.Click(buy + "btn_ok");
				Assert.True(game.Until(() => game.Account["user"]["maxhero"].AsInt == 12 && game.Find(Prompt) != null && game.Text(Prompt) == "英雄上限提升至12", 200));
				Assert.Equal(550, game.Account["user"]["diamond"].AsInt);
			}
		}

		[Fact]
		public void DiamondsShortRefuseTheDrawAndStaminaIsBoughtForItsPrice()
		{
			using (var game = LogIn("relive", 2))
			{
				// 200 diamonds, 260 a draw: refused on the page.
				Queue(GameViewState.EGameViewStateDiamondAwardInfo);
				string page = "Anchor/Panel_Second/cardui_shopdiamond(Clone)/";
				Assert.True(game.Until(() => game.Find(page + "info") != null, 150), "shop");
				Assert.Equal("0", game.Text(page + "info/txt_diamondnum"));
				game.Click(page + "btn_one");
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "钻石不足，无法抽卡", 150));
				Assert.False(game.Requested(18));

				// Stamina costs relive x 50 diamonds and fills the energy; the next one costs more.
				Queue(GameViewState.BTN_BuyTl);
				string dlg = GameHarness.Dialog + "cardui_buytl(Clone)/";
				Assert.True(game.Until(() => game.Find(dlg + "txt") != null, 150), "buy dialog");
				Assert.Equal("花费100钻石回满体力", game.Text(dlg + "txt"));
				game.Click(dlg + "btn_ok");
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/energy/info/txt_cur") == "120", 200));
				JSONNode user = game.Account["user"];
				Assert.Equal(100, user["diamond"].AsInt);
				Assert.Equal(3, user["relive"].AsInt);

				// Friend slots: 5 for 50 diamonds in their dialog.
				Queue(GameViewState.BTN_BuyFriend);
				dlg = GameHarness.Dialog + "cardui_buyfriend(Clone)/";
				Assert.True(game.Until(() => game.Find(dlg + "txt") != null, 150), "friend slots");
				Assert.Equal("花费50钻石扩充5个好友位", game.Text(dlg + "txt"));
				game.Click(dlg + "btn_ok");
				Assert.True(game.Until(() => user["maxfriend"].AsInt == 25 && game.Find(Prompt) != null && game.Text(Prompt).EndsWith("25"), 200));
				Assert.Equal(50, user["diamond"].AsInt);
			}
		}
	}
}
