using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NordeTiaPlayer;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	/// <summary>
	/// The running game for a test: the server stand-in in-process on a free port, the scenes built by the Player's own code,
	/// a fresh persistent folder (a first start), and by default the desktop login up to the home page. Dispose ends it all.
	/// </summary>
	public sealed class GameHarness : IDisposable
	{
		public const string Logo = "Anchor/Panel_Second/cardui_logo(Clone)/", Home = "Anchor/Panel_Second/cardui_homepage(Clone)/",
			Main = "Anchor/Panel_Main/ui_main(Clone)/", Dialog = "Anchor/Panel_Dialog/";

		public readonly GameServer.Server Server = new GameServer.Server();
		/// <summary>The commands the server got, in order (receipts aside).</summary>
		public readonly List<int> Requests = new List<int>();
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "nordetia-test-" + Guid.NewGuid().ToString("N"));
		readonly SynchronizationContext context = SynchronizationContext.Current;
		readonly int frameRate = Application.targetFrameRate;

		public GameHarness(bool logIn = true)
		{
			// ZoSocketLib's connect timer is a BackgroundWorker: without this it posts to xunit's context, which then waits for it.
			SynchronizationContext.SetSynchronizationContext(null);
			EngineLoop.Reset();
			// The game's static tables outlive its scene: a new run starts them empty, as a new process would.
			GameViewMt.mSkills.Clear();
			GameViewMt.gameStateQueue.Clear();
			GameViewMt.mArray_rolltxt.Clear();
			GameViewMt.mClickBtnDownCache.Clear();
			Application.persistentDataPath = DataPath;
			Server.Log = line =>
			{
				if (line.StartsWith("<- ")) lock (Requests) Requests.Add(JSON.Parse(line.Substring(3))["command"].AsInt);
			};
			try
			{
				Server.Start();
				Scenes.Start(Server.Port);
				Assert.True(Until(() => Find(Logo + "startgame") != null, 200), "logo");
				if (logIn) LogIn();
			}
			catch { Dispose(); throw; }
		}

		/// <summary>The seed account that the desktop login uses, as the server holds it.</summary>
		public JSONNode Account { get { lock (Server.World) return Server.World.Account("test"); } }

		/// <summary>Runs frames until done, at most frames of them (20 s at the game's 45 frames a second).</summary>
		public bool Until(Func<bool> done, int frames = 900) { return EngineLoop.RunUntil(done, frames); }

		public bool Requested(int command) { lock (Requests) return Requests.Contains(command); }

		/// <summary>The object at that path under UI_Root, active or not; null when there is none.</summary>
		public GameObject Find(string path)
		{
			GameObject root = GameObject.Find("UI_Root");
			Transform t = root == null ? null : root.transform.Find(path);
			return t == null ? null : t.gameObject;
		}

		public string Text(string path) { return Find(path).GetComponent<UILabel>().text; }

		/// <summary>A touch on the button at that path, after a frame so that a button just shown has started.</summary>
		public void Click(string path)
		{
			EngineLoop.RunFrame();
			GameObject go = Find(path);
			Assert.True(go != null, path);
			UICamera.Notify(go, "OnClick", null);
		}

		/// <summary>The start button of the logo, then frames until the home page and the login bulletin are up.</summary>
		public void LogIn()
		{
			Click(Logo + "startgame");
			WaitHome();
		}

		/// <summary>The day's first login opens the sign-in list first, and its close leads on.</summary>
		public void WaitHome()
		{
			const string sign = "Anchor/Panel_Second/registration(Clone)/btn_close";
			Assert.True(Until(() => Find(Home + "info") != null || Find(sign) != null), "home page or sign-in");
			if (Find(sign) != null) Click(sign);
			Assert.True(Until(() => Find(Home + "info") != null && Find(Dialog + "cardui_content(Clone)") != null), "home page");
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			SocketTools.CloseSocket();
			Server.Stop();
			SynchronizationContext.SetSynchronizationContext(context);
			Application.persistentDataPath = null; // back to the default folder
			Application.targetFrameRate = frameRate; // the game sets 45
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
