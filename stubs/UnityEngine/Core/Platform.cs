// Stand-in of Unity's Time, Application, Screen, Debug, Random, LayerMask, iPhone and script attributes (engine host).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Wall-clock time; time and deltaTime are scaled by timeScale and fixed at the start of each frame.</summary>
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double lastFrame = -1;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static double Real() { return clock.Elapsed.TotalSeconds; }
		internal static void BeginFrame()
		{
			double now = Real();
			// Unity's first frame takes a nominal step; a long stall counts at most a third of a second.
			double dt = lastFrame < 0 ? 0.02 : Math.Min(now - lastFrame, 1.0 / 3.0);
			lastFrame = now;
			deltaTime = (float)dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset()
		{
			clock.Restart();
			lastFrame = -1;
			time = deltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Application
	{
		static string dataPath;

		/// <summary>Set by the start; by default a folder under the system's temporary folder. Created on use.</summary>
		public static string persistentDataPath
		{
			get
			{
				var p = dataPath ?? Path.Combine(Path.GetTempPath(), "UnityPlayerData");
				Directory.CreateDirectory(p);
				return p;
			}
			set { dataPath = value; }
		}
		/// <summary>The desktop player of the machine.</summary>
		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		/// <summary>Frames per second that EngineLoop keeps (30 when not set).</summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return EngineLoop.loadedLevelName; } }
		public static int loadedLevel { get { return EngineLoop.loadedLevel; } }
		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name); }
		public static void LoadLevel(int index) { EngineLoop.LoadLevel(index); }
		/// <summary>Ends EngineLoop.Run after the current frame.</summary>
		public static void Quit() { EngineLoop.Quit(); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	/// <summary>A fixed screen that the start may set.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message)
		{
			EngineLoop.ErrorCount++;
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>The exception and its stack down to the script (without the reflection frames of the engine's call).</summary>
		public static void LogException(Exception exception)
		{
			var frames = (exception.StackTrace ?? "").Split('\n');
			var script = Array.FindAll(frames, f => !f.Contains(" System.Reflection.") && !f.Contains("InvokeStub_") && !f.Contains("UnityEngine.EngineLoop.Invoke("));
			LogError(exception.GetType().Name + ": " + exception.Message + "\n" + string.Join("\n", script));
		}
		/// <summary>Draws nothing: there is no scene view.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>min inclusive, max exclusive (min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>Both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	/// <summary>Unity's built-in layers, and the project's named layers numbered from 8 in the order first asked for.</summary>
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count == 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public static class iPhone
	{
		/// <summary>Not an iOS device.</summary>
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}

	public enum iPhoneGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPhone4 = 8 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	/// <summary>AddComponent adds the required components first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

// Unity's Game Center platform; the game only names the namespace in a using.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform { }
}
