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
		/// There is no screen: each view that opens is printed once it has labels, the start taps the logo's start button as a
		/// player would, and each line typed on the console taps the object of that name (or path) under UI_Root; a name may
		/// end in #N, the N-th active object of that name (from 0). Other lines: an empty line prints every active view again;
		/// NAME=text types text into the UIInput at that name; "touch NAME" presses the mouse for a frame over the active scene
		/// object of that name; "drag NAME NAME" presses over the first, moves to the second and releases; "sdk MESSAGE" sends
		/// MESSAGE to the device SDK's receiver (ZentenexLib.ZentenexReceiver), as the SDK does.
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
				while (lines.TryDequeue(out line)) Do(line);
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
					if (view.gameObject.activeInHierarchy && !shown.Contains(view.gameObject))
					{
						var texts = new List<string>();
						foreach (UILabel l in view.GetComponentsInChildren<UILabel>()) if (!string.IsNullOrEmpty(l.text)) texts.Add(l.text);
						if (texts.Count > 0 && shown.Add(view.gameObject)) Console.WriteLine("[" + panel.name + "] " + view.name + ": " + string.Join(" | ", texts));
					}
		}

		// A typed line (see Main).
		static void Do(string line)
		{
			string[] words = line.Split(' ');
			int eq = line.IndexOf('=');
			if (line.Length == 0) shown.Clear();
			else if (line.StartsWith("sdk ")) GameObject.Find("ZentenexLib").SendMessage("ZentenexReceiver", line.Substring(4));
			else if (words[0] == "touch" && words.Length == 2) Drag(words[1], words[1], 0);
			else if (words[0] == "drag" && words.Length == 3) Drag(words[1], words[2], 10);
			else if (words[0] == "swipe" && words.Length == 2)
				FingerGestures.FireSwipe(0, Vector2.zero, words[1] == "left" ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right, 1f);
			else if (eq > 0)
			{
				GameObject go = Find(line.Substring(0, eq));
				UIInput input = go == null ? null : go.GetComponent<UIInput>();
				if (input == null) Console.WriteLine("no input named " + line.Substring(0, eq));
				else input.value = line.Substring(eq + 1);
			}
			else Tap(line);
		}

		// The mouse pressed over the scene object from, moved over frames to to, and released (seen in the next frame).
		static void Drag(string from, string to, int frames)
		{
			Vector3? a = ScreenPoint(from), b = ScreenPoint(to);
			if (a == null || b == null) return;
			Input.mousePosition = a.Value;
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			for (int i = 1; i <= frames; i++)
			{
				Input.mousePosition = Vector3.Lerp(a.Value, b.Value, (float)i / frames);
				EngineLoop.RunFrame();
			}
			Input.SetMouseButton(0, false);
		}

		// Where the active scene object of that name (#N: the N-th) shows, through the first enabled camera that draws its layer.
		static Vector3? ScreenPoint(string name)
		{
			int n = Index(ref name);
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
				if (t.name == name && n-- == 0)
					foreach (Camera c in Camera.allCameras)
						if ((c.cullingMask & (1 << t.gameObject.layer)) != 0) return c.WorldToScreenPoint(t.position);
			Console.WriteLine("nothing in view named " + name);
			return null;
		}

		// Takes a trailing #N off the name: N, else 0.
		static int Index(ref string name)
		{
			int hash = name.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) return 0;
			name = name.Substring(0, hash);
			return n;
		}

		static void Tap(string name)
		{
			GameObject go = Find(name);
			if (go == null) Console.WriteLine("nothing active named " + name);
			else UICamera.Notify(go, "OnClick", null);
		}

		// An active object under UI_Root by its name or path (or a path's end); with #N, the N-th of them.
		static GameObject Find(string name)
		{
			GameObject root = GameObject.Find("UI_Root");
			if (root == null) return null;
			int n = Index(ref name);
			foreach (Transform c in root.GetComponentsInChildren<Transform>())
				if (("/" + Path(c, root.transform)).EndsWith("/" + name) && n-- == 0) return c.gameObject;
			return null;
		}

		static string Path(Transform t, Transform root)
		{
			return t.parent == root || t.parent == null ? t.name : Path(t.parent, root) + "/" + t.name;
		}
	}

	/// <summary>What the game's two scenes hold, built in code.</summary>
	public static class Scenes
	{
		/// <summary>Points the client at 127.0.0.1:port on the desktop platform, registers the scenes and loads scene 0.</summary>
		public static void Start(int port)
		{
			// The socket library's workers sleep on pool threads (its 20 s connect clock, its heartbeat), and the login is sent a
			// second after the connect, dropped if the connect's callback has not run: threads are given at once, as Unity's runtime does.
			ThreadPool.SetMinThreads(64, 64);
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
			// The UI's cameras draw the UI's layer only; the scene's own cameras (the battle's) draw the rest.
			foreach (var name in new[] { "2D_Camera", "2D_Camera_Dialog", "2D_Camera_BG", "2D_Camera_Guide" })
				Child(root, name).AddComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("NGUI");
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}
	}
}
