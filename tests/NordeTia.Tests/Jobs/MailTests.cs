using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Mail: the list from the home page, reading a mail, taking its attachment, deleting.
	[Collection(ToolsTests.Serial)]
	public class MailTests
	{
		const string List = "Anchor/Panel_Thrid/ui_mail(Clone)/", Rows = List + "listview/uigrid/", Mail = GameHarness.Dialog + "mail_dlg(Clone)/";

		static JSONNode Seed(GameHarness game, int id)
		{
			lock (game.Server.World)
				for (int i = 0; i < game.Account["mail"].Count; i++)
					if (game.Account["mail"][i]["mail_id"].AsInt == id) return game.Account["mail"][i];
			return null;
		}

		// Rows are named by state and place: 0 new, 1 read, 2 attachment taken, then the mail's index.
		static void OpenList(GameHarness game)
		{
			Social.Tap(game, GameHarness.Home + "hero_info/ui_main_btn_mail");
			Assert.True(game.Until(() => game.Find(Rows + "00") != null, 90), "mail list");
		}

		[Fact]
		public void ListReadTakeTheDiamondsAndDelete()
		{
			using (var game = new GameHarness())
			{
				OpenList(game);
				Assert.Equal("4/50", game.Text(List + "mailcounttxt"));
				Assert.Equal("维护补偿", game.Text(Rows + "01/titletxt"));
				Assert.Equal("30天", game.Text(Rows + "01/daytxt"));
				Assert.NotNull(game.Find(Rows + "12")); // the read one

				// Reading marks it read.
				Social.Tap(game, Rows + "01");
				Assert.True(game.Until(() => game.Find(Mail + "lbl_title") != null, 60));
				Assert.Equal("维护补偿", game.Text(Mail + "lbl_title"));
				Assert.Equal("钻石X50", game.Text(Mail + "attachnametxt"));
				Assert.True(game.Find(Mail + "icon_attachment/icon_diamond").activeSelf);
				Assert.True(game.Until(() => Seed(game, 2)["mail_is_read"].AsInt == 1, 60));

				// The attachment: 50 diamonds, once.
				Social.Tap(game, Mail + "btn_get");
				Assert.True(game.Until(() => game.Text(Mail + "btn_get/txt_get") == "已领取", 60));
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/diamond/txt_num") == "250", 120));
				lock (game.Server.World) Assert.Equal(250, game.Account["user"]["diamond"].AsInt);
				Assert.Equal(2, Seed(game, 2)["mail_is_read"].AsInt);

				// Deleting a new mail asks first; then the list comes again without it.
				Assert.True(game.Until(() => game.Find(Rows + "21") != null, 120), "list again");
				Social.Tap(game, Rows + "00/btn_del");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "ui_general_comfirm_dlg(Clone)/btn_comfirm") != null, 60));
				Social.Tap(game, GameHarness.Dialog + "ui_general_comfirm_dlg(Clone)/btn_comfirm");
				Assert.True(game.Until(() => game.Find(List + "mailcounttxt") != null && game.Text(List + "mailcounttxt") == "3/50", 120));
				Assert.Null(Seed(game, 1));

				// Back on the home page, its badge counts the one new mail left.
				Social.Tap(game, List + "btn_close");
				Assert.True(game.Until(() => game.Find(List + "mailcounttxt") == null && game.Find(GameHarness.Home + "info").activeInHierarchy, 90));
				Assert.Equal("1", game.Text(GameHarness.Home + "hero_info/ui_main_btn_mail/ui_txt_unread"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void AMailWithItsAttachmentLeftIsKeptAndAHeroMailGivesACard()
		{
			using (var game = new GameHarness())
			{
				int cards;
				lock (game.Server.World) cards = game.Account["herolist_json"].Count;
				OpenList(game);
				Social.Tap(game, Rows + "03/btn_del");
				Assert.True(game.Until(() => Social.Prompt(game) == "附件未领取，不能删除", 60));
				Assert.False(game.Requested(12302));

				// Hero 5, a blue card: its name and card icon, and a new card of it on the server.
				Social.Tap(game, Rows + "03");
				Assert.True(game.Until(() => game.Find(Mail + "attachnametxt") != null, 60));
				Assert.Equal("德鲁伊X1", game.Text(Mail + "attachnametxt"));
				Assert.True(game.Find(Mail + "icon_attachment/icon_card_3").activeSelf);
				Social.Tap(game, Mail + "btn_get");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "icon_card_3(Clone)") != null, 90), "card pop-up");
				lock (game.Server.World)
				{
					JSONNode list = game.Account["herolist_json"];
					Assert.Equal(cards + 1, list.Count);
					Assert.Equal("[\"5\",\"1\",\"0\",\"0\",\"1\",\"0\",\"0\"]", list[cards].ToString());
				}
			}
		}
	}
}
