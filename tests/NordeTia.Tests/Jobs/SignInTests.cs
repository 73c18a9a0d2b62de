using System;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The daily sign-in: the month's calendar, its rewards by days signed, claiming them.
	[Collection(ToolsTests.Serial)]
	public class SignInTests
	{
		const string Sign = "Anchor/Panel_Second/registration(Clone)/", Rows = Sign + "reward_content/uigrid/";

		static JSONNode Reward(GameHarness game, int type)
		{
			lock (game.Server.World) return game.Account["sign"]["rewards"][type - 1];
		}

		// The seed account has not signed today: its login is the day's first.
		[Fact]
		public void FirstLoginOfTheDaySignsAndOpensTheListWhoseRewardIsTaken()
		{
			using (var game = new GameHarness(false))
			{
				game.Click(GameHarness.Logo + "startgame");
				Assert.True(game.Until(() => game.Find(Rows + "00") != null), "sign list");

				// Today is signed on the calendar (6 rows of 7 days, the month starting on its weekday).
				DateTime today = DateTime.Now.Date;
				int cell = (int)new DateTime(today.Year, today.Month, 1).DayOfWeek + today.Day - 1;
				string day = Sign + "calender/uigrid" + cell / 7 + "/day" + cell % 7 + "/";
				Assert.Equal(today.Day.ToString("00"), game.Text(day + "txt"));
				Assert.True(game.Find(day + "icon_sign").activeSelf);
				Assert.Equal(today.ToString("yyyy-MM-dd"), game.Text(Sign + "time/time_now/txt_time"));
				Assert.Equal("" + (DateTime.DaysInMonth(today.Year, today.Month) - today.Day), game.Text(Sign + "time/time_left/txt_time"));

				// One day signed: the one-day reward (10 diamonds) is there to take, the others wait.
				Assert.Equal("签到1天", game.Text(Rows + "00/time/txt_time"));
				Assert.Equal("10", game.Text(Rows + "00/icon_uigrid/icon_diamond/txt_count"));
				Assert.Equal("剩余2天", game.Text(Rows + "11/btn_get/txt"));
				Social.Tap(game, Rows + "00/btn_get");
				Assert.True(game.Until(() => game.Find(Rows + "301") != null, 90), "taken");
				Assert.Equal("已领取", game.Text(Rows + "301/btn_get/txt"));
				Assert.Equal(1, Reward(game, 1)["got"].AsInt);
				lock (game.Server.World) Assert.Equal(210, game.Account["user"]["diamond"].AsInt);

				// Closing it on the first day leads to the home page.
				Social.Tap(game, Sign + "btn_close");
				Assert.True(game.Until(() => game.Find(GameHarness.Home + "info") != null, 90), "home page");
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void ARewardWithVipPointsAndACardGivesBothAndATakenOneStaysTaken()
		{
			using (var game = new GameHarness(false))
			{
				lock (game.Server.World)
				{
					game.Account["sign"]["dates"].Add(DateTime.Now.ToString("yyyy-MM-dd"));
					Reward(game, 3)["need_days"].AsInt = 1;
					Reward(game, 1)["got"].AsInt = 1;
				}
				int cards;
				lock (game.Server.World) cards = game.Account["herolist_json"].Count;
				game.LogIn();
				Social.Tap(game, GameHarness.Home + "hero_info/ui_main_btn_sign");
				Assert.True(game.Until(() => game.Find(Rows + "00") != null, 90), "sign list");

				// Claimable first, then waiting, then taken.
				Assert.Equal("3", game.Text(Rows + "00/id"));
				GameObject card = game.Find(Rows + "00/icon_uigrid/icon_card_3"); // the card quality the reward names
				Assert.True(card.activeSelf);
				Assert.Equal("10", game.Text(Rows + "00/icon_uigrid/txt_vip/txt_count"));
				Assert.Equal("已领取", game.Text(Rows + "22/btn_get/txt"));
				// Holding the card shows which hero it is; letting go closes that.
				EngineLoop.RunFrame(); // the buttons of a view just shown start in the next frame
				UICamera.Notify(card, "OnPress", true);
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "card_info(Clone)") != null, 60), "card info");
				Assert.Equal("白卡游侠x1", game.Text(GameHarness.Dialog + "card_info(Clone)/txt_name"));
				UICamera.Notify(card, "OnPress", false);
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "card_info(Clone)") == null, 60), "closed");

				Social.Tap(game, Rows + "00/btn_get");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "txtvip(Clone)") != null, 90), "vip points");
				Assert.Equal("x10", game.Text(GameHarness.Dialog + "txtvip(Clone)/txt_count"));
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "icon_card_1(Clone)") != null, 90), "card"); // hero 2 is a white card
				lock (game.Server.World)
				{
					Assert.Equal(10, game.Account["user"]["vipscore"].AsInt);
					Assert.Equal(cards + 1, game.Account["herolist_json"].Count);
					Assert.Equal(2, game.Account["herolist_json"][cards][0].AsInt);
				}
			}
		}
	}
}
