using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The mall from the main menu: card draws, items, the monthly card and the top-up.
	[Collection(ToolsTests.Serial)]
	public class MallTests
	{
		public const string Mall = "Anchor/Panel_Second/ui_mall(Clone)/tab_root/", UseDiamond = GameHarness.Dialog + "ui_general_use_diamond(Clone)/",
			Ask = GameHarness.Dialog + "ui_general_comfirm_dlg(Clone)/", Tip = GameHarness.Dialog + "cardui_buttontip(Clone)/tip",
			Prompt = GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt";

		/// <summary>The shop button of the main menu, then a tab (its toggle) and its list filled.</summary>
		public static Transform OpenTab(GameHarness game, string page, int rows)
		{
			if (game.Find(Mall + "page_prop") == null) game.Click(GameHarness.Main + "ui_menu_btns/ui_main_btn_shop");
			Assert.True(game.Until(() => game.Find(Mall + page + "/Toggle") != null, 150), "mall");
			EngineLoop.RunFrames(2);
			game.Click(Mall + page + "/Toggle");
			Transform grid = null;
			Assert.True(game.Until(() => (grid = game.Find(Mall + page + "/content/listview/grid")?.transform) != null && grid.childCount == rows, 200), page);
			return grid;
		}

		public static void Tap(Transform button)
		{
			EngineLoop.RunFrame();
			UICamera.Notify(button.gameObject, "OnClick", null);
		}

		[Fact]
		public void DiamondDrawGivesACardAndStaminaIsBoughtWithDiamonds()
		{
			using (var game = new GameHarness())
			{
				JSONNode user = game.Account["user"];
				// Draw list: the friend-point draw (200) and the diamond draw (30), from the mall table.
				Transform grid = OpenTab(game, "page_takecard", 2);
				Assert.Equal("50", game.Text(Mall + "page_takecard/content/my_fp/txt_num"));
				Assert.Equal("30", grid.GetChild(1).Find("price/txt_price").GetComponent<UILabel>().text);
				Tap(grid.GetChild(1).Find("btn_takecard"));
				Assert.True(game.Until(() => game.Find(UseDiamond + "tip") != null, 150), "use diamonds");
				Assert.Equal("30", game.Text(UseDiamond + "tip/txt_num"));
				game.Click(UseDiamond + "btn_comfirm");
				// The draw effect runs 3 s, then the card drawn shows.
				string result = "Anchor/Panel_Second/cardui_rewardresultdlg(Clone)/";
				Assert.True(game.Until(() => game.Find(result + "grid/rewardhero_item(Clone)") != null, 400), "draw result");
				Assert.Equal(170, user["diamond"].AsInt);
				Assert.Equal(8, game.Account["herolist_json"].Count);
				Assert.Equal("170", game.Text(GameHarness.Main + "main_head/diamond/txt_num"));
				game.Click(result + "btn_ok");
				Assert.True(game.Until(() => game.Find(result + "grid") == null && game.Find(Mall + "page_prop").activeInHierarchy, 150));

				// Items: the stamina potion (20 diamonds, 3 a day) fills the energy after two confirmations.
				grid = OpenTab(game, "page_prop", 3);
				Assert.Equal("3", game.Text(Mall + "page_prop/content/listview/grid/5/times_today/txt"));
				game.Click(Mall + "page_prop/content/listview/grid/5/btn_comfirm");
				Assert.True(game.Until(() => game.Find(UseDiamond + "tip") != null, 150), "use diamonds");
				game.Click(UseDiamond + "btn_comfirm");
				Assert.True(game.Until(() => game.Find(Ask + "txt") != null, 150), "ask");
				game.Click(Ask + "btn_comfirm");
				Assert.True(game.Until(() => user["tl"].AsInt == 120 && game.Text(GameHarness.Main + "main_head/energy/info/txt_cur") == "120", 200));
				Assert.Equal(150, user["diamond"].AsInt);
				Assert.Equal(2, game.Account["mall"]["props"]["5"]["times_today"].AsInt);

				// Gift bags: the newbie bag (50, 40 off sale, once) gives a hero card and a set piece; a second buy is refused.
				string bag = Mall + "page_giftbag/content/listview/grid/21/";
				OpenTab(game, "page_giftbag", 1);
				Assert.Equal("40", game.Text(bag + "price/txt_num"));
				Assert.Equal("1", game.Text(bag + "times/txt_num"));
				// Its contents first: a hero card and a set piece.
				game.Click(bag + "btn_icon");
				string info = GameHarness.Dialog + "ui_mallgiftbag_info(Clone)/";
				Assert.True(game.Until(() => game.Find(info + "grid/ui_mallgiftbag_item(Clone)") != null, 150), "contents");
				Assert.Equal("新手礼包", game.Text(info + "title/txt"));
				Assert.Equal("圣骑士x1", game.Text(info + "grid/ui_mallgiftbag_item(Clone)/name"));
				game.Click(info + "btn_close");
				Assert.True(game.Until(() => game.Find(info + "grid") == null, 150));
				game.Click(bag + "btn_buy");
				Assert.True(game.Until(() => game.Find(UseDiamond + "tip") != null, 150), "use diamonds");
				game.Click(UseDiamond + "btn_comfirm");
				Assert.True(game.Until(() => game.Text(bag + "times/txt_num") == "0", 200));
				Assert.Equal(110, user["diamond"].AsInt);
				Assert.Equal(9, game.Account["herolist_json"].Count);
				Assert.Equal(2, user["setitems"][0][2].AsInt);
				EngineLoop.RunFrames(30);
				game.Click(bag + "btn_buy");
				Assert.True(game.Until(() => game.Find(Tip) != null && game.Text(Tip) == "已达购买上限", 150));
				Assert.Equal(1, game.Account["mall"]["giftbags"]["21"].AsInt);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void TheBagFullDialogsCancelLeavesTheMallAnswering()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World) game.Account["user"]["maxhero"].AsInt = game.Account["herolist_json"].Count;
				game.LogIn();
				Transform grid = OpenTab(game, "page_takecard", 2);
				Tap(grid.GetChild(1).Find("btn_takecard"));
				Assert.True(game.Until(() => game.Find(UseDiamond + "btn_comfirm") != null, 150), "use diamonds");
				game.Click(UseDiamond + "btn_comfirm");
				const string full = GameHarness.Dialog + "cardui_po_herodlg(Clone)/";
				Assert.True(game.Until(() => game.Find(full + "btn_bagmaxherocancel") != null, 150), "bag full");
				Assert.Equal("取消", game.Text(full + "btn_bagmaxherocancel/Label"));
				game.Click(full + "btn_bagmaxherocancel");
				Assert.True(game.Until(() => game.Find(full.TrimEnd('/')) == null, 60), "closed");
				OpenTab(game, "page_prop", 3);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void FriendPointsShortRefuseTheDrawAndRealMoneyIsNeverTakenAsPaid()
		{
			using (var game = new GameHarness())
			{
				JSONNode user = game.Account["user"];
				// 50 friend points, the draw costs 200: refused before any request.
				Transform grid = OpenTab(game, "page_takecard", 2);
				Tap(grid.GetChild(0).Find("btn_takecard"));
				Assert.True(game.Until(() => game.Find(Tip) != null, 150));
				Assert.Equal("友情点不足", game.Text(Tip));
				Assert.False(game.Requested(602));

				// The monthly card is priced in real money: the server answers it unpaid, nothing is given or taken.
				grid = OpenTab(game, "page_mooncard", 1);
				Tap(grid.Find("11/btn_buy"));
				Assert.True(game.Until(() => game.Requested(608) && game.Find(Tip) != null && game.Text(Tip) == "金币不足", 200));
				Assert.Equal(5000, user["money"].AsInt);
				Assert.Equal(0, game.Account["mall"]["mooncard"]["days"].AsInt);
				Assert.True(grid.Find("11/btn_buy").gameObject.activeSelf);

				// The top-up goes to the device's payment SDK (xinyousdkfunction.GetUid/StartPay), whose stand-in has no user and never
				// pays: nothing is asked of the server, no diamond comes and nothing goes wrong.
				Assert.Equal("充值", game.Text(Mall + "page_recharge/Toggle/Label"));
				game.Click(Mall + "page_recharge/Toggle");
				Assert.True(game.Until(() => game.Find(Mall + "page_recharge/content/ad/def_ad").activeSelf, 150));
				int requests = game.Requests.Count;
				game.Click(Mall + "page_recharge/content/ui_btn_recharge");
				EngineLoop.RunFrames(45);
				Assert.Equal(requests, game.Requests.Count);
				Assert.Equal(200, user["diamond"].AsInt);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void FriendSlotsAreBoughtInTheItemsTab()
		{
			using (var game = new GameHarness())
			{
				JSONNode user = game.Account["user"];
				int diamond = user["diamond"].AsInt, slots = user["maxfriend"].AsInt;
				// Beside the potion: the friend slots (6) and the hero bag (7), 50 diamonds for 5 slots, 3 buys a day.
				OpenTab(game, "page_prop", 3);
				game.Click(Mall + "page_prop/content/listview/grid/6/btn_comfirm");
				Assert.True(game.Until(() => game.Find(UseDiamond + "tip") != null, 150), "use diamonds");
				game.Click(UseDiamond + "btn_comfirm");
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "好友上限提升至" + (slots + 5), 200), "slots");
				Assert.Equal(slots + 5, user["maxfriend"].AsInt);
				Assert.Equal(diamond - 50, user["diamond"].AsInt);
				Assert.Equal(2, game.Account["mall"]["props"]["6"]["times_today"].AsInt);
			}
		}

		[Fact]
		public void VipBadgeOpensTheVipGiftsAndTheLevelsGiftIsBoughtOnce()
		{
			using (var game = new GameHarness(false))
			{
				JSONNode user = game.Account["user"];
				user["vip_level"].AsInt = 1;
				user["vip_exp"].AsInt = 20;
				game.LogIn();
				// The badge opens the mall on its VIP tab: 80 of the 300 to VIP2, a gift bag for each level, 11 to 15 hidden below VIP8.
				game.Click(GameHarness.Main + "main_head/vip");
				string grid = Mall + "page_vip/content/listview/grid/";
				Assert.True(game.Until(() => game.Find(grid + "45") != null, 200), "vip gifts");
				Assert.Equal("VIP1", game.Text("Anchor/Panel_Second/ui_mall(Clone)/my_vip/txt_level"));
				Assert.Equal("80/300", game.Text("Anchor/Panel_Second/ui_mall(Clone)/my_vip/pb/txt_num"));
				Assert.False(game.Find(grid + "41").activeSelf);
				Assert.False(game.Find(grid + "32/btn_buy").GetComponent<UIBtnAction>().enabled);

				game.Click(grid + "31/btn_buy");
				Assert.True(game.Until(() => game.Find(UseDiamond + "tip") != null, 150), "use diamonds");
				Assert.Equal("50", game.Text(UseDiamond + "tip/txt_num"));
				game.Click(UseDiamond + "btn_comfirm");
				Assert.True(game.Until(() => game.Text(grid + "31/btn_buy/txt_tip") == "已购买", 200));
				Assert.Equal(150, user["diamond"].AsInt);
				Assert.Equal(1, game.Account["mall"]["props"]["5"]["times"].AsInt);
				Assert.False(game.Find(grid + "31/btn_buy").GetComponent<UIBtnAction>().enabled);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void HeldMonthlyCardIsUsedAndItsDailyRewardTakenOnce()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["mall"]["props"]["11"]["times"].AsInt = 1;
				game.LogIn();
				// The items tab lists the card held beside the potion; using it starts its 30 days.
				Transform grid = OpenTab(game, "page_prop", 4);
				Tap(grid.Find("11/btn_comfirm"));
				Assert.True(game.Until(() => game.Find(Prompt) != null && game.Text(Prompt) == "成功使用白银月卡", 200));
				Assert.Equal(0, game.Account["mall"]["props"]["11"]["times"].AsInt);

				string card = Mall + "page_mooncard/content/listview/grid/11/";
				OpenTab(game, "page_mooncard", 1);
				Assert.Equal("30", game.Text(card + "time_left/txt_num"));
				Assert.False(game.Find(card + "btn_buy").activeSelf);
				game.Click(card + "time_left");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "ui_mooncard_info(Clone)/name") != null, 150), "card info");
				Assert.Equal("白银月卡", game.Text(GameHarness.Dialog + "ui_mooncard_info(Clone)/name/txt"));
				game.Click(GameHarness.Dialog + "ui_mooncard_info(Clone)/btn_comfirm");
				game.Click(card + "btn_get");
				Assert.True(game.Until(() => game.Text(card + "btn_get/txt") == "已领取", 200));
				Assert.False(game.Find(card + "btn_get").GetComponent<UIBtnAction>().enabled);
				Assert.Equal(29, game.Account["mall"]["mooncard"]["days"].AsInt);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
