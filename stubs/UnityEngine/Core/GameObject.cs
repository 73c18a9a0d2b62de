// Stand-in of Unity's GameObject (engine host): name, tag, layer, active state, components, messages, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool template, keepOnLoad, m_active = true;

		public Transform transform { get; private set; }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
		// template: an object of a loaded prefab, outside the scene, never active.
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!template) EngineLoop.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_active || template || destroyed) return false;
				var p = transform.m_parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			EngineLoop.Refresh(this);
		}
		[Obsolete("Use SetActive, activeSelf or activeInHierarchy")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Adds the component whose class has this name (any loaded assembly).</summary>
		public Component AddComponent(string className)
		{
			var t = TypeFinder.Find(className);
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			EngineLoop.RefreshComponent(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, true).ToArray(); }
		public Component[] GetComponents(Type type) { return Typed(type, Collect<Component>(false, true)); }
		/// <summary>First match on this object or a descendant, depth first, active objects only (as Unity 4).</summary>
		public T GetComponentInChildren<T>()
		{
			var all = Collect<T>(false, false);
			return all.Count > 0 ? all[0] : default(T);
		}
		public Component GetComponentInChildren(Type type)
		{
			var all = Typed(type, Collect<Component>(false, false));
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(includeInactive, false).ToArray(); }
		/// <summary>The array's element type is the type asked for.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Typed(type, Collect<Component>(includeInactive, false)); }

		List<T> Collect<T>(bool includeInactive, bool selfOnly)
		{
			var gos = new List<GameObject>();
			if (selfOnly) gos.Add(this); else Walk(gos, includeInactive);
			var found = new List<T>();
			foreach (var go in gos) foreach (var c in go.components) if (c is T t) found.Add(t);
			return found;
		}
		static Component[] Typed(Type type, List<Component> all)
		{
			var found = all.FindAll(type.IsInstanceOfType);
			var arr = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(arr);
			return arr;
		}
		// This object and its descendants, parents first; without includeInactive only those active in the hierarchy.
		internal void Walk(List<GameObject> into, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			into.Add(this);
			foreach (var t in transform.children) t.gameObject.Walk(into, includeInactive);
		}

		/// <summary>Calls the method on every MonoBehaviour of this object that has it (public or not, 0 or 1 parameter).</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>An active object by name, or by path ("a/b/c"; "/a/b" starts at a root object).</summary>
		public static GameObject Find(string name)
		{
			string first = name, rest = null;
			bool rooted = name.StartsWith("/");
			int i = name.IndexOf('/', rooted ? 1 : 0);
			if (rooted) first = i < 0 ? name.Substring(1) : name.Substring(1, i - 1);
			else if (i >= 0) first = name.Substring(0, i);
			if (i >= 0) rest = name.Substring(i + 1);
			foreach (var go in EngineLoop.objects)
			{
				if (go.name != first || !go.activeInHierarchy || (rooted && (object)go.transform.m_parent != null)) continue;
				var t = rest == null ? go.transform : go.transform.Find(rest);
				if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			// Any tag string is accepted, and a tag that matches no object just gives null. Unity
			// throws for a tag that is not defined in its tag list.
			foreach (var go in EngineLoop.objects) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	// Finds classes by name in the loaded assemblies and the ones they reference (engine, NGUI, plug-ins, game).
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

		internal static Type Find(string name)
		{
			Type found;
			if (cache.TryGetValue(name, out found)) return found;
			foreach (var a in Assemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return cache[name] = t;
			}
			return null;
		}

		static List<Assembly> Assemblies()
		{
			var list = new List<Assembly>();
			var seen = new HashSet<string>();
			Action<Assembly> add = null;
			add = a =>
			{
				if (a == null || a.IsDynamic || !seen.Add(a.GetName().Name) || IsSystem(a.GetName().Name)) return;
				list.Add(a);
				foreach (var r in a.GetReferencedAssemblies())
					if (!seen.Contains(r.Name) && !IsSystem(r.Name))
						try { add(Assembly.Load(r)); } catch (Exception) { }
			};
			add(typeof(TypeFinder).Assembly);
			add(Assembly.GetEntryAssembly());
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) add(a);
			return list;
		}

		static bool IsSystem(string n)
		{
			return n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("testhost") || n == "netstandard" || n == "mscorlib";
		}
	}
}
