using NordeTia;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Recruiting in the pub: a free recruit offers three heroes, one is taken for free, the others are for sale.
	// The home page hides the pub's button (LineupAndHome.cs:477): the tests queue BTN_Pub as the pub itself does.
	[Collection(ToolsTests.Serial)]
	public class PubTests
	{
		const string Pub = "Anchor/Panel_Second/cardui_pub(Clone)/pageview/pagelist/", Choose = "Anchor/Panel_Second/cardui_pub_choosehero(Clone)/pageview/pagelist/",
			Buy = "Anchor/Panel_Second/cardui_pub_buyhero(Clone)/";

		static void OpenPub(GameHarness game)
		{
			GameObject.Find("GameView").GetComponent<GameViewMt>().AddGameState(GameViewState.BTN_Pub);
			Assert.True(game.Until(() => game.Find(Pub + "item3/button_recruit") != null, 150), "pub");
		}

		[Fact]
		public void FreeRecruitGivesTheHeroPickedAndSellsTheOthers()
		{
			using (var game = new GameHarness())
			{
				OpenPub(game);
				Assert.Equal("[ffffff]今日免费次数[-]0/3", game.Text(Pub + "item1/info_up/txt_num"));
				Assert.True(game.Find(Pub + "item2/info_up/info").activeSelf);
				game.Click(Pub + "item1/button_recruit");
				Assert.True(game.Until(() => game.Find(Choose + "item3/pubhero_item(Clone)/btn_confirm") != null, 200), "three heroes");
				int hero = game.Account["pub"]["offer"]["cards"][1][1].AsInt;
				game.Click(Choose + "item2/pubhero_item(Clone)/btn_confirm");
				// The pick is free; the two others are offered at 10 diamonds, or a new recruit at 20.
				Assert.True(game.Until(() => game.Find(Buy + "pageview/pagelist/item2/pubbuyhero_item(Clone)") != null, 200), "for sale");
				Assert.Null(game.Find(Buy + "pageview/pagelist/item3/pubbuyhero_item(Clone)"));
				Assert.Equal("10", game.Text(Buy + "pageview/pagelist/item1/pubbuyhero_item(Clone)/btn_confirm/diamond/txt"));
				Assert.Equal("20", game.Text(Buy + "btn_again/diamond/txt"));
				Assert.Equal(hero, game.Account["herolist_json"]["2004"][0].AsInt);
				Assert.Equal(200, game.Account["user"]["diamond"].AsInt);

				EngineLoop.RunFrames(30); // the confirm button's rest
				game.Click(Buy + "pageview/pagelist/item1/pubbuyhero_item(Clone)/btn_confirm");
				Assert.True(game.Until(() => game.Account["herolist_json"].Count == 9 && game.Find(Buy + "pageview/pagelist/item2/pubbuyhero_item(Clone)") == null, 200));
				Assert.Equal(190, game.Account["user"]["diamond"].AsInt);
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/diamond/txt_num") == "190", 200));
				// Leaving drops the last card on offer and shows the halls again, one free recruit used.
				game.Click(Buy + "btn_cancel");
				Assert.True(game.Until(() => game.Find(Pub + "item1/info_up/txt_num") != null && game.Text(Pub + "item1/info_up/txt_num") == "[ffffff]今日免费次数[-]1/3", 200));
				Assert.Equal(0, game.Account["pub"]["offer"]["cards"].Count);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void DiamondsShortOrAFullBagRefuseTheRecruit()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["user"]["maxhero"].AsInt = 7;
				game.LogIn();
				OpenPub(game);
				// Hall 3 costs 300 of the 200 diamonds: refused before any request.
				game.Click(Pub + "item3/button_recruit");
				string tip = GameHarness.Dialog + "cardui_buttontip(Clone)/tip";
				Assert.True(game.Until(() => game.Find(tip) != null, 150));
				Assert.Equal("钻石不足", game.Text(tip));
				Assert.False(game.Requested(12610));

				// With 7 cards of 7 the pick opens the bag-full dialog instead (after the button's 0.6 s rest).
				EngineLoop.RunFrames(30);
				game.Click(Pub + "item1/button_recruit");
				Assert.True(game.Until(() => game.Find(Choose + "item1/pubhero_item(Clone)/btn_confirm") != null, 200), "three heroes");
				game.Click(Choose + "item1/pubhero_item(Clone)/btn_confirm");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_po_herodlg(Clone)/btn_bagmaxherobag") != null, 150), "bag full");
				Assert.False(game.Requested(12620));
				Assert.Equal(7, game.Account["herolist_json"].Count);
			}
		}
	}
}
