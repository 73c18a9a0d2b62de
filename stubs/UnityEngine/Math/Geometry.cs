// Stand-in of Unity's Rect, Bounds, Ray and RaycastHit (engine host): plain geometry for picking.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		/// <summary>
		/// Here the collider is a settable field, while Unity's RaycastHit gives it only as a
		/// read-only property.
		/// </summary>
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	/// <summary>An axis-aligned box.</summary>
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;

		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		/// <summary>Slab test: the distance along the ray to where it enters the box (0 from inside).</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = 0, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
				float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
				float a = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, b = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < a || o > b) { distance = 0; return false; }
					continue;
				}
				float t1 = (a - o) / d, t2 = (b - o) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				near = Math.Max(near, t1); far = Math.Min(far, t2);
				if (near > far) { distance = 0; return false; }
			}
			distance = near;
			return true;
		}
	}
}
