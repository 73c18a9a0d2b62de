using System;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts
{
	/// <summary>Objects as a scene of the game holds them, for the tests of 001's scene scripts.</summary>
	static class Make
	{
		public static GameObject Obj(string name, GameObject parent)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>The enabled camera tagged MainCamera, at a spot, looking at a point.</summary>
		public static Camera MainCamera(Vector3 at, Vector3 lookAt)
		{
			var go = new GameObject("Main Camera") { tag = "MainCamera" };
			go.transform.position = at;
			go.transform.LookAt(lookAt);
			return go.AddComponent<Camera>();
		}

		public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
		{
			Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
		}
	}

	/// <summary>Every test starts from a reset engine stand-in, leaves it empty, and fails when a script logged an error or threw in a frame.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected EngineTest() { EngineLoop.Reset(); }

		public virtual void Dispose()
		{
			int errors = EngineLoop.ErrorCount;
			EngineLoop.Reset();
			Assert.Equal(0, errors);
		}
	}
}
