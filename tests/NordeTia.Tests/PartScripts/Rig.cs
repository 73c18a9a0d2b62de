using System;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.PartScripts
{
	// Builds what a scene holds for the part scripts, injects their input and reads what they change.
	static class Rig
	{
		public static GameObject Obj(string name, Vector3 position = default(Vector3), GameObject parent = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.position = position;
			return go;
		}

		/// <summary>An Animation holding these clips (name, length in seconds).</summary>
		public static Animation Anim(GameObject go, params (string name, float length)[] clips)
		{
			var a = go.AddComponent<Animation>();
			foreach (var c in clips) a.AddClip(new AnimationClip { name = c.name, length = c.length }, c.name);
			return a;
		}

		/// <summary>The clip runs now (its time has moved on since it was played).</summary>
		public static bool Plays(Animation a, string clip) { return a[clip].time > 0; }

		/// <summary>Runs frames until done, for at most that many seconds of real time (whatever the frame rate).</summary>
		public static bool Frames(Func<bool> done, float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			EngineLoop.RunUntil(() => done() || Time.realtimeSinceStartup > end, int.MaxValue);
			return done();
		}

		/// <summary>One frame with the key just pressed, then the key released.</summary>
		public static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			EngineLoop.RunFrame();
			Input.SetKey(key, false);
		}

		/// <summary>Ends a test: clears the engine, then checks that no script logged an error or threw.</summary>
		public static void End()
		{
			int errors = EngineLoop.ErrorCount;
			EngineLoop.Reset();
			Assert.Equal(0, errors);
		}

		public static void Near(Vector3 want, Vector3 got)
		{
			Assert.True(Vector3.Distance(want, got) < 1e-3f, "expected " + want + ", got " + got);
		}
	}
}
