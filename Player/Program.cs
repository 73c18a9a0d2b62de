// The start: points the client at this machine, builds the two scenes as Unity's host would load them, runs the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace NordeTiaPlayer
{
	public static class Program
	{
		/// <summary>
		/// Arguments: the server's port (default 5509), then the number of frames to run (default: until the game quits).
		/// There is no screen: each view that opens is printed with its labels, the start taps the logo's start button as a
		/// player would, and each line typed on the console taps the object of that name (or path) under UI_Root.
		/// </summary>
		public static int Main(string[] args)
		{
			Scenes.Start(args.Length > 0 ? int.Parse(args[0]) : 5509);
			int frames = args.Length > 1 ? int.Parse(args[1]) : -1;
			var lines = new ConcurrentQueue<string>();
			new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l.Trim()); }) { IsBackground = true }.Start();
			int logoFrames = 0;
			for (int i = 0; !EngineLoop.IsQuitting && (frames < 0 || i < frames); i++)
			{
				// The start button takes touches from the frame after it shows (its UIBtnAction starts then).
				if (logoFrames >= 0 && Find("startgame") != null && ++logoFrames > 1) { Tap("startgame"); logoFrames = -1; }
				string line;
				while (lines.TryDequeue(out line)) if (line.Length > 0) Tap(line);
				EngineLoop.RunFrame();
				PrintNewViews();
			}
			return 0;
		}

		static readonly HashSet<GameObject> shown = new HashSet<GameObject>();

		// "[panel] view: label | label ..." for each view that became visible under UI_Root/Anchor.
		static void PrintNewViews()
		{
			GameObject root = GameObject.Find("UI_Root");
			if (root == null) return;
			shown.RemoveWhere(go => go == null);
			foreach (Transform panel in root.transform.Find("Anchor"))
				foreach (Transform view in panel)
					if (view.gameObject.activeInHierarchy && shown.Add(view.gameObject))
					{
						var texts = new List<string>();
						foreach (UILabel l in view.GetComponentsInChildren<UILabel>()) if (!string.IsNullOrEmpty(l.text)) texts.Add(l.text);
						if (texts.Count > 0) Console.WriteLine("[" + panel.name + "] " + view.name + ": " + string.Join(" | ", texts));
					}
		}

		static void Tap(string name)
		{
			GameObject go = Find(name);
			if (go == null) Console.WriteLine("nothing active named " + name);
			else UICamera.Notify(go, "OnClick", null);
		}

		// An active object under UI_Root: by path, else the first of that name.
		static GameObject Find(string name)
		{
			GameObject root = GameObject.Find("UI_Root");
			if (root == null) return null;
			Transform t = root.transform.Find(name);
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			foreach (Transform c in root.GetComponentsInChildren<Transform>())
				if (c.name == name) return c.gameObject;
			return null;
		}
	}

	/// <summary>What the game's two scenes hold, built in code.</summary>
	public static class Scenes
	{
		/// <summary>Points the client at 127.0.0.1:port on the desktop platform, registers the scenes and loads scene 0.</summary>
		public static void Start(int port)
		{
			GameViewMt.CURR_SEVER_IP = "127.0.0.1";
			GameViewMt.CURR_SEVER_PORT = port;
			ZentenexLib.WIN_DEBUG = true;
			Register();
			EngineLoop.LoadLevel(0);
		}

		/// <summary>Scene 0 ("header") starts the SDK object and loads "mt"; scene 1 ("mt") holds the game view and the UI root.</summary>
		public static void Register()
		{
			EngineLoop.RegisterScene("header", 0, () => new GameObject("Header").AddComponent<HeaderScript>());
			EngineLoop.RegisterScene("mt", 1, BuildMt);
		}

		static void BuildMt()
		{
			new GameObject("GameView").AddComponent<GameViewMt>();
			var root = new GameObject("UI_Root");
			root.AddComponent<UIRoot>();
			var anchor = Child(root, "Anchor");
			Child(anchor, "Panel_Main").AddComponent<UIGrid>();
			foreach (var name in new[] { "Panel_Second", "Panel_Dialog", "Panel_Thrid", "Panel_Guide" }) Child(anchor, name);
			Child(Child(anchor, "Panel_BG"), "Texture").AddComponent<UITexture>();
			foreach (var name in new[] { "2D_Camera", "2D_Camera_Dialog", "2D_Camera_BG", "2D_Camera_Guide" }) Child(root, name).AddComponent<Camera>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}
	}
}
