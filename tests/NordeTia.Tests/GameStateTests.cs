using System;
using System.Linq;
using NordeTia;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The state queue, the button dispatch with its 0.6 s guard, and a joined state name, on the "mt" scene after the start.
	[Collection(ToolsTests.Serial)]
	public class GameStateTests : IDisposable
	{
		const string Reconnect = GameHarness.Dialog + "cardui_reconnect(Clone)";

		// The click guard is static and its 0.6 s release dies with the test's coroutines.
		public void Dispose() { GameViewMt.mClickBtnDownCache.Clear(); }

		[Fact]
		public void QueuedStateIsHandledInTheNextFrame()
		{
			using (var game = new GameHarness(false))
			{
				GameObject.Find("GameView").GetComponent<GameViewMt>().AddGameState(GameViewState.EGameViewState_KickOut);
				Assert.Null(game.Find(GameHarness.Dialog + "cardui_exit_game(Clone)"));
				EngineLoop.RunFrame();
				Assert.NotNull(game.Find(GameHarness.Dialog + "cardui_exit_game(Clone)"));
			}
		}

		[Fact]
		public void ClickReachesTheButtonsStateOnceIn06Seconds()
		{
			using (var game = new GameHarness(false))
			{
				var btn = new GameObject("btn");
				btn.transform.parent = game.Find("Anchor/Panel_Main").transform;
				GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.EGameViewState_Reconnect);
				game.Click("Anchor/Panel_Main/btn");
				GameObject first = game.Find(Reconnect);
				Assert.NotNull(first);

				UICamera.Notify(btn, "OnClick", null); // within 0.6 s: dropped
				EngineLoop.RunFrame();
				Assert.Same(first, game.Find(Reconnect));

				float at = Time.realtimeSinceStartup;
				game.Until(() => Time.realtimeSinceStartup - at > 0.65f, 60);
				UICamera.Notify(btn, "OnClick", null); // a new dialog replaces the first
				EngineLoop.RunFrame();
				Assert.NotNull(game.Find(Reconnect));
				Assert.NotSame(first, game.Find(Reconnect));
			}
		}

		[Fact]
		public void JoinedNameReConnectOKReachesTheReconnectCase()
		{
			using (var game = new GameHarness(false))
			{
				game.Server.Stop(); // nothing to reconnect to
				GameNetEngineMt.GAME_SERVER_URL = "127.0.0.1";
				GameNetEngineMt.GAME_SERVER_PORT = game.Server.Port;
				GameObject.Find("GameView").GetComponent<GameViewMt>().AddGameState(GameViewState.EGameViewState_Reconnect);
				EngineLoop.RunFrame();
				game.Click(Reconnect + "/btn_ok"); // bound to BTN_ReConnectOK
				Assert.Null(game.Find(Reconnect)); // BtnDown_Reconnect closed it and tries again
				Assert.True(game.Until(() => game.Find(Reconnect) != null, 120), "asks again when the reconnect fails");
			}
		}
	}
}
