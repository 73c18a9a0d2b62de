/*
 * Drives a whole game session through GameHarness to see what the client does when its link to the
 * server breaks: a server that stops answering, a kick-out push, and resume and logout commands
 * sent to the device SDK object. Each test owns its harness in a using block. The class is in the
 * serial collection shared with the other game tests, so no two of them touch the game's static
 * state at once. Dispose clears the static click cache between tests.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// Connection loss, kick-out, the device SDK's resume and logout.
	[Collection(ToolsTests.Serial)]
	public class ConnectionTests : IDisposable
	{
		/// <summary>
		/// The paths carry "(Clone)" because Unity names an instantiated prefab that way, so each
		/// dialog is found by its instance name under the dialog root.
		/// </summary>
		const string Reconnect = GameHarness.Dialog + "cardui_reconnect(Clone)/", Exit = GameHarness.Dialog + "cardui_exit_game(Clone)/";

		// The click guard is static and its 0.6 s release dies with the test's coroutines.
		public void Dispose() { GameViewMt.mClickBtnDownCache.Clear(); }

		[Fact]
		public void ServerThatStopsAnsweringBringsTheReconnectDialogAfter10Seconds()
		{
			using (var game = new GameHarness())
			{
				// From here the server is set to stay silent, so only the client's timeout can
				// raise the reconnect dialog after the sign request.
				game.Server.Silent = true;
				game.Click(GameHarness.Home + "hero_info/ui_main_btn_sign"); // sends 12700
				// The time is taken right after the click, so the 10 to 12 second window below
				// measures from the send to the dialog.
				float sent = Time.realtimeSinceStartup;
				Assert.True(game.Until(() => game.Find(Reconnect + "btn_ok") != null, 15 * 45), "reconnect dialog");
				Assert.InRange(Time.realtimeSinceStartup - sent, 10f, 12f);

				// btn_no is pressed first only to check the quit flag. The dialog stays up, which
				// is why btn_ok can still be clicked on it afterwards.
				game.Click(Reconnect + "btn_no");
				Assert.True(EngineLoop.IsQuitting); // the loop ends after this frame; a test's frames still run

				game.Server.Silent = false;
				// Requests is locked because it is shared with the server side. Clearing it makes
				// the next asserts see only what the retry sends.
				lock (game.Requests) game.Requests.Clear();
				game.Click(Reconnect + "btn_ok");
				Assert.True(game.Until(() => game.Requested(12700), 200), "request sent again");
				// The retry sends 10002 ahead of the repeated 12700, so the pending request is not
				// simply sent again on its own.
				Assert.Equal(new[] { 10002, 12700 }, game.Requests.Take(2));
				Assert.Null(game.Find(Reconnect + "btn_ok"));
			}
		}

		[Fact]
		public void KickOutPushShowsItsDialogWhoseButtonQuits()
		{
			using (var game = new GameHarness())
			{
				Assert.Equal(1, game.Server.Push(10060, new JSONClass()));
				Assert.True(game.Until(() => game.Find(Exit + "btn_ok") != null, 200), "kick-out dialog");
				// This is checked before the click, so the quit seen after it comes from the
				// button and not from the push.
				Assert.False(EngineLoop.IsQuitting);
				game.Click(Exit + "btn_ok");
				Assert.True(EngineLoop.IsQuitting);
			}
		}

		[Fact]
		public void SdkResumeLogsInAgainAndSdkLogoutGoesBackToTheLogo()
		{
			using (var game = new GameHarness())
			{
				// The SDK object is found by its scene name. The commands below reach it as JSON
				// text sent to its ZentenexReceiver method.
				GameObject sdk = GameObject.Find("ZentenexLib");
				lock (game.Requests) game.Requests.Clear();
				sdk.SendMessage("ZentenexReceiver", "{\"command\":" + Zentenex_Code.SYSTEM_ON_START + "}");
				// The log is cleared first, so the first two entries, 10500 and 10510, are the
				// resume's own requests. 12400 marks that the new login got far enough.
				Assert.True(game.Until(() => game.Requested(12400)), "logged in again");
				Assert.Equal(new[] { 10500, 10510 }, game.Requests.Take(2));
				// The test waits for the home screen so that the logout starts from a settled
				// session.
				game.WaitHome();

				sdk.SendMessage("ZentenexReceiver", "{\"command\":" + Zentenex_Code.USER_LOGOUT + "}");
				Assert.True(game.Until(() => game.Find(GameHarness.Logo + "startgame") != null, 200), "logo");
				Assert.Null(game.Find(GameHarness.Home + "info"));
				Assert.Null(game.Find(GameHarness.Main + "main_head"));
			}
		}
	}
}
