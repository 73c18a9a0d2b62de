// Stand-in of Unity's Object (engine host): identity, Unity's null for destroyed objects, Destroy, Instantiate, FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		internal bool destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool da = Dead(a), db = Dead(b);
			return da || db ? da && db : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// A copy of an asset (Material, Texture ...): same fields, own identity.
		internal Object CopyAsset()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++lastId;
			o.m_name = m_name + "(Clone)";
			return o;
		}

		/// <summary>Destroys the object at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t = 0f) { EngineLoop.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { EngineLoop.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!allowDestroyingAssets && EngineLoop.IsAsset(obj)) Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			else EngineLoop.DestroyNow(obj);
		}
		/// <summary>Keeps the object's root hierarchy when a level is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (!Dead(go)) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Clone(original, position, rotation); }

		/// <summary>The first active scene GameObject or component of the type, or null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>Active scene GameObjects or components of the type; the array's element type is the type asked for.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in EngineLoop.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}
}
