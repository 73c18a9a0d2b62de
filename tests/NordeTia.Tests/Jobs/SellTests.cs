using System.Linq;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Selling heroes from the hero list.
	[Collection(ToolsTests.Serial)]
	public class SellTests
	{
		const string Sell = "Anchor/Panel_Second/ui_sellmyhero(Clone)", Item = Sell + "/pageview/pagelist/1/hero_sellitem(Clone)",
			Confirm = GameHarness.Dialog + "ui_sellmyhero_comfirm(Clone)/",
			Confirm4Star = GameHarness.Dialog + "ui_sellhero_4star_comfirm(Clone)/", Hero = "Anchor/Panel_Thrid/cardui_hero(Clone)";

		static void OpenSell(GameHarness game)
		{
			game.Click(GameHarness.Home + "ui_main_btn_hero");
			Assert.True(game.Until(() => game.Find("Anchor/Panel_Second/cardui_myhero(Clone)/cardui_text_sell") != null, 60));
			game.Click("Anchor/Panel_Second/cardui_myhero(Clone)/cardui_text_sell");
			Assert.True(game.Until(() => game.Find(Sell) != null, 60));
		}

		[Fact]
		public void SellingAHeroRemovesItAndPaysItsPrice()
		{
			using (var game = new GameHarness())
			{
				OpenSell(game);
				// The team's cards (1001-1003) and the protected ones are not for sale: only 1004, a 4-star at level 1.
				Assert.Equal(1, game.Find(Sell + "/pageview/pagelist/1").transform.childCount);
				Assert.Equal("狙击大师", game.Text(Item + "/name/txt"));
				Assert.Equal("800", game.Text(Item + "/price/txt"));

				// Picking adds to the totals, dropping takes off again.
				game.Click(Item);
				Assert.Equal("1", game.Text(Sell + "/ifo/heronum/txt_num"));
				Assert.Equal("800", game.Text(Sell + "/ifo/money/txt_num"));
				EngineLoop.RunFrames(45); // the pick's card effect
				game.Click(Item);
				Assert.Equal("0", game.Text(Sell + "/ifo/money/txt_num"));
				Assert.False(game.Find(Sell + "/sellcardconfirm").GetComponent<UIBtnAction>().enabled);
				EngineLoop.RunFrames(45);
				game.Click(Item);

				game.Click(Sell + "/sellcardconfirm");
				Assert.True(game.Until(() => game.Find(Confirm + "btn_comfirm") != null, 60));
				Assert.Contains("狙击大师 X 1", game.Text(Confirm + "heros_tosell/txt"));
				Assert.Contains("[00ff00]800[-]", game.Text(Confirm + "txt_priceinfo"));
				game.Click(Confirm + "btn_comfirm");
				// A 4-star or better is asked for once more before the sale is sent.
				Assert.True(game.Until(() => game.Find(Confirm4Star + "btn_comfirm") != null, 60));
				Assert.False(game.Requested(24));
				game.Click(Confirm4Star + "btn_comfirm");

				// Sold: the card leaves the account, its price is paid, and the rebuilt list has nothing left to sell.
				Assert.True(game.Until(() => game.Requested(24) && game.Find(GameHarness.Dialog + "cardui_Promptdlg(Clone)") != null, 90));
				Assert.Equal("没有可出售的英雄", game.Text(GameHarness.Dialog + "cardui_Promptdlg(Clone)/txt"));
				Assert.True(game.Account["herolist_json"]["1004"] == null);
				Assert.Equal(5800, game.Account["user"]["money"].AsInt);
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/cash/txt_num") == "5800", 90));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		// A 5-star (hero 6, as mail and draws give) is paid the price the list shows.
		[Fact]
		public void AFiveStarHeroSellsAtItsStarsPrice()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["herolist_json"]["1004"][0].AsInt = 6;
				game.LogIn();
				OpenSell(game);
				Assert.Equal("1600", game.Text(Item + "/price/txt"));
				game.Click(Item);
				game.Click(Sell + "/sellcardconfirm");
				Assert.True(game.Until(() => game.Find(Confirm + "btn_comfirm") != null, 60));
				game.Click(Confirm + "btn_comfirm");
				Assert.True(game.Until(() => game.Find(Confirm4Star + "btn_comfirm") != null, 60));
				game.Click(Confirm4Star + "btn_comfirm");
				Assert.True(game.Until(() => game.Account["user"]["money"].AsInt == 6600, 90));
			}
		}

		// Hero 95 (card 1005, a monster, here unprotected) picked: its card turns to the monster's pedestal.
		[Fact]
		public void AMonsterPickedForSaleShowsItsPedestal()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["herolist_json"]["1005"][6].AsInt = 0;
				game.LogIn();
				OpenSell(game);
				Transform item = game.Find(Sell + "/pageview/pagelist/1").transform.Cast<Transform>().First(t => t.Find("name/txt").GetComponent<UILabel>().text == "巨魔");
				UICamera.Notify(item.gameObject, "OnClick", null);
				Assert.True(game.Until(() => item.Find("heroitem/DiZuo") != null && item.Find("heroitem/DiZuo").gameObject.activeSelf, 90));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AHeroProtectedFromTheSellListLeavesIt()
		{
			using (var game = new GameHarness())
			{
				OpenSell(game);
				game.Click(Item + "/name/icon_see");
				Assert.True(game.Until(() => game.Find(Hero + "/btn_hero_protected") != null, 60));
				game.Click(Hero + "/btn_hero_protected");
				Assert.True(game.Until(() => game.Account["herolist_json"]["1004"][6].AsInt == 1 && game.Text(Hero + "/btn_hero_protected/Label") == "取消保护", 60));
				// Back from details whose protection changed: the sell list is built again, without the card.
				game.Click(Hero + "/btn_statehero_back");
				Assert.True(game.Until(() => game.Find(Hero) == null && game.Find(Sell) != null && game.Find(Item) == null, 90));
				Assert.Equal(0, game.Find(Sell + "/pageview/pagelist").transform.childCount);
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}
	}
}
