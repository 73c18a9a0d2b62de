/*
 * Drives the reward panel through a full GameHarness session, taking each goal's state from the
 * simulated server's account. Tests that edit the account build the harness with false and call
 * LogIn only after the edits. Account reads that must be consistent during play are taken under
 * lock on game.Server.World. Rows are found by index under the list's grid. Row searches the grid
 * by goal text wherever claiming may reorder the list.
 */
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The task and achievement rewards: the list with each goal's progress, and claiming the reached ones.
	[Collection(ToolsTests.Serial)]
	public class RewardTests
	{
		/// <summary>
		/// The path ends with '/' so a row index can be appended. Row trims it off to reach the
		/// grid itself.
		/// </summary>
		const string Rows = "Anchor/Panel_Second/cardui_reward(Clone)/listview/uigrid/";

		static void Open(GameHarness game)
		{
			Social.Tap(game, GameHarness.Main + "ui_menu_btns/ui_main_btn_reward");
			// The wait is on row 3, so at least four rows exist before any test reads the list.
			Assert.True(game.Until(() => game.Find(Rows + "3") != null, 90), "reward list");
		}

		[Fact]
		public void ReachedRewardsComeFirstAndClaimingOneMovesItToTheNextGoal()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["user"]["level"].AsInt = 5;
				game.LogIn();
				// Level 5 has reached the level goals of 3 (500 gold) and 5 (a card), the extra stamina is there;
				// the friend-battle and chapter goals wait.
				Open(game);
				Assert.Equal("奖励500金币", game.Text(Rows + "0/info/txt_reward"));
				Assert.Equal("等级达到3级", game.Text(Rows + "0/info/txt_task"));
				Assert.Equal("3/3", game.Text(Rows + "0/info/txt_progress"));
				Assert.True(game.Find(Rows + "0/state_done").activeSelf);
				Assert.Equal("奖励3星刺客", game.Text(Rows + "1/info/txt_reward"));
				Assert.Equal("奖励体力30点", game.Text(Rows + "2/info/txt_reward"));
				Assert.Equal("奖励10钻石", game.Text(Rows + "3/info/txt_reward"));
				Assert.Equal("0/3", game.Text(Rows + "3/info/txt_progress"));
				Assert.Equal("好友战斗3次", game.Text(Rows + "3/info/txt_task"));
				Assert.True(game.Find(Rows + "3/state_doing").activeSelf);
				Assert.Equal("通关第一章", game.Text(Rows + "5/info/txt_task"));

				// The gold: the list comes again with the card first and the next level goal (10) still to reach.
				Social.Tap(game, Rows + "0");
				// Claiming 500 gold must take the money from 5000 to 5500, both in the header and
				// in the server's account.
				Assert.True(game.Until(() => game.Text(GameHarness.Main + "main_head/cash/txt_num") == "5500", 120), "gold");
				// The list is rebuilt after a claim, so the wait checks row 0's text and not only
				// that a row exists.
				Assert.True(game.Until(() => game.Find(Rows + "0") != null && game.Text(Rows + "0/info/txt_reward") == "奖励3星刺客", 120), "list again");
				Assert.Equal("奖励2000金币", game.Text(Rows + "2/info/txt_reward"));
				// Progress reads the current level over the goal: 5 of the next goal, 10.
				Assert.Equal("5/10", game.Text(Rows + "2/info/txt_progress"));
				int cards;
				lock (game.Server.World)
				{
					Assert.Equal(5500, game.Account["user"]["money"].AsInt);
					// reward[2] is pinned in its exact JSON form after the claim, showing the
					// claim was stored on the server.
					Assert.Equal("[\"lv\",\"1\",\"0\"]", game.Account["user"]["reward"][2].ToString());
					// The bag size before the card claim is saved, since the new card is expected
					// at that index.
					cards = game.Account["herolist_json"].Count;
				}

				// The card: hero 3 (a green card) joins the bag.
				Social.Tap(game, Rows + "0");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "icon_card_2(Clone)") != null, 90), "card");
				lock (game.Server.World) Assert.Equal(3, game.Account["herolist_json"][cards][0].AsInt);
				// No engine error may have been logged during the whole flow.
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void EachChapterPassIsClaimedInItsTurn()
		{
			using (var game = new GameHarness(false))
			{
				game.Account["user"]["taskscript"][0] = JSON.Parse("[2,0]"); // chapters 1 and 2 passed
				game.LogIn();
				Open(game);
				// Diamonds are read once after login, and each chapter claim below must add 50 to
				// this total.
				int diamond = game.Account["user"]["diamond"].AsInt;
				foreach (string chapter in new[] { "通关第一章", "通关第二章" })
				{
					string row = null;
					// The row is looked up again for each chapter because a claim can reorder the
					// list. The lambda assigns row so the path it found is kept.
					Assert.True(game.Until(() => (row = Row(game, chapter)) != null, 120), chapter);
					Social.Tap(game, row);
					diamond += 50;
					Assert.True(game.Until(() => game.Account["user"]["diamond"].AsInt == diamond, 120), "paid");
				}
			}
		}

		// The row of the list whose goal reads so, or null.
		static string Row(GameHarness game, string task)
		{
			// The ?. stops a missing list from throwing: grid stays null, the loop does not run,
			// and null is returned.
			Transform grid = game.Find(Rows.TrimEnd('/'))?.transform;
			for (int i = 0; grid != null && i < grid.childCount; i++)
				if (grid.Find(i + "/info/txt_task")?.GetComponent<UILabel>().text == task) return Rows + i;
			return null;
		}

		[Fact]
		public void ExtraStaminaIsConfirmedFirstThenFillsTheBar()
		{
			using (var game = new GameHarness())
			{
				Open(game);
				Social.Tap(game, Rows + "2");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_rewarddlg(Clone)/btn_ok") != null, 60), "asks");
				Assert.Equal("体力未用完，确定购买？", game.Text(GameHarness.Dialog + "cardui_rewarddlg(Clone)/txt"));
				Social.Tap(game, GameHarness.Dialog + "cardui_rewarddlg(Clone)/btn_ok");
				Assert.True(game.Until(() => Social.Floated(game, "体力已补满"), 90), "filled");
				// 120 is the value these tests treat as a full bar; the next test sets tl to 120
				// to make the bar full.
				Assert.Equal("120", game.Text(GameHarness.Main + "main_head/energy/info/txt_cur"));
				// reward[11] is pinned in its exact JSON form to show the stamina claim was stored
				// on the server.
				lock (game.Server.World) Assert.Equal("[\"tl\",\"0\",\"2\"]", game.Account["user"]["reward"][11].ToString());
			}
		}

		[Fact]
		public void ACardRewardIsNotTakenWhileTheBagIsFullNorStaminaWhileTheBarIs()
		{
			using (var game = new GameHarness(false))
			{
				int cards;
				lock (game.Server.World)
				{
					cards = game.Account["herolist_json"].Count;
					// Setting maxhero to the current card count leaves no room for a card reward,
					// and tl 120 fills the stamina bar.
					game.Account["user"]["maxhero"].AsInt = cards;
					game.Account["user"]["tl"].AsInt = 120;
				}
				game.LogIn();
				Open(game);
				Social.Tap(game, Rows + "1");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "cardui_po_herodlg(Clone)") != null, 60), "bag full");
				Assert.Equal("无法拾取", game.Text(GameHarness.Dialog + "cardui_po_herodlg(Clone)/txt_title"));
				Social.Tap(game, Rows + "2");
				Assert.True(game.Until(() => Social.Prompt(game) == "体力已满不需领取额外体力", 60), "full");
				// Neither refusal may reach the server, so request 17 must never have been sent.
				Assert.False(game.Requested(17));
			}
		}
	}
}
