// Stand-in of Unity's Transform (engine host): parent and ordered children, path Find, local values and world values from the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_pos = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f);
		internal Quaternion m_rot = new Quaternion(0f, 0f, 0f, 1f);

		internal Transform() { }

		/// <summary>Setting it re-parents and keeps the world position, rotation and scale (Unity 4).</summary>
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			if ((object)parent == m_parent) return;
			for (var p = parent; (object)p != null; p = p.m_parent)
				if (p == this) { Debug.LogError("Cannot make a transform its own ancestor"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)m_parent != null) m_parent.children.Remove(this);
			m_parent = parent;
			if ((object)parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				m_scale = (object)parent == null ? scale : Div(scale, parent.lossyScale);
			}
			EngineLoop.Refresh(gameObject);
		}
		public Transform root { get { var t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here. Unity throws
		/// its own out-of-bounds exception instead.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// This walks a copy taken at the call, so children added, removed or re-parented during a
		/// foreach don't change the loop. Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		/// <summary>A descendant by name or slash path ("a/b"), inactive ones included.</summary>
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { m_rot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return (object)m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_rot : Mul(m_parent.rotation, m_rot); }
			set { m_rot = (object)m_parent == null ? value : Mul(Inv(m_parent.rotation), value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)m_parent == null ? m_scale : Mul(m_parent.lossyScale, m_scale); } }
		public Vector3 forward { get { return Rot(rotation, new Vector3(0f, 0f, 1f)); } }
		public Vector3 right { get { return Rot(rotation, new Vector3(1f, 0f, 0f)); } }
		public Vector3 up { get { return Rot(rotation, new Vector3(0f, 1f, 0f)); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			var p = m_pos + Rot(m_rot, Mul(m_scale, point));
			return (object)m_parent == null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if ((object)m_parent != null) point = m_parent.InverseTransformPoint(point);
			return Div(Rot(Inv(m_rot), point - m_pos), m_scale);
		}
		/// <summary>Turns the forward axis to the point.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z); }
		static Quaternion Inv(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		static Vector3 Rot(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
			return new Vector3(
				v.x + 2f * (q.w * cx + q.y * cz - q.z * cy),
				v.y + 2f * (q.w * cy + q.z * cx - q.x * cz),
				v.z + 2f * (q.w * cz + q.x * cy - q.y * cx));
		}
	}
}
