// Stand-in of Unity's Camera (engine host): keeps its fields and projects with a plain perspective from its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> enabledCameras = new List<Camera>();

		public float fieldOfView = 60;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		const float NearClip = 0.3f;

		void OnEnable() { if (!enabledCameras.Contains(this)) enabledCameras.Add(this); }
		void OnDisable() { enabledCameras.Remove(this); }

		/// <summary>The enabled cameras, in the order they were enabled.</summary>
		public static Camera[] allCameras => enabledCameras.ToArray();
		/// <summary>The enabled camera tagged "MainCamera", else the first enabled one.</summary>
		public static Camera main => enabledCameras.Find(c => c.gameObject.tag == "MainCamera") ?? (enabledCameras.Count > 0 ? enabledCameras[0] : null);
		public static Camera mainCamera => main;
		/// <summary>The camera rendering now: nothing renders, so it stays null.</summary>
		public static Camera current { get; internal set; }

		float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360);
		float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1;

		/// <summary>x and y from 0 to 1 across the view; z is the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * TanHalfFov;
			if (Math.Abs(h) < 1e-8f) return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(0.5f + p.x / (h * Aspect) * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = position.z * TanHalfFov;
			Vector3 p = new Vector3((position.x - 0.5f) * 2 * h * Aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

		/// <summary>A ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			v.z = NearClip;
			Vector3 near = ViewportToWorldPoint(v);
			return new Ray(near, near - transform.position);
		}

		static Vector3 ScreenToViewport(Vector3 p) =>
			new Vector3(Screen.width > 0 ? p.x / Screen.width : 0, Screen.height > 0 ? p.y / Screen.height : 0, p.z);
	}
}
