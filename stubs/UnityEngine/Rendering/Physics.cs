// Stand-in of Unity's physics (engine host): colliders are axis-aligned boxes hit by rays; nothing moves.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) => Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);

		/// <summary>The nearest hit among the enabled colliders of active objects in the layer mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default;
			bool found = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out RaycastHit h, distance) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
			}
			return found;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>World box: a plain Collider has no extent.</summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		/// <summary>This collider alone; a disabled one or one on an inactive object is hit by nothing.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			if (!enabled || !gameObject.activeInHierarchy || !bounds.IntersectRay(ray, out float d) || d > distance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		/// <summary>The box around the transform's position, scaled by its lossy scale.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, abs));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}
}
