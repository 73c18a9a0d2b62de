// Stand-in of Unity's player loop (engine host): scenes, frames in Unity's order, script messages, coroutines, invokes, destroys, Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The loop's own entry. A frame: Start (before a behaviour's first Update), Update, coroutines, Invoke calls,
	/// LateUpdate, OnGUI, coroutines waiting for the end of the frame, the frame's destroys, then a level asked for in the frame.
	/// Awake and OnEnable run when a component is added to an active object or its object becomes active.
	/// </summary>
	public static class EngineLoop
	{
		sealed class Scene { public string name; public int index; public Action build; }
		sealed class InvokeCall { public MonoBehaviour owner; public string method; public float time; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static Scene pendingLevel;
		static bool building;
		static double lastFrameAt = -1;

		public static bool InFrame { get; private set; }
		public static bool IsQuitting { get; private set; }
		/// <summary>Errors logged (Debug.LogError and exceptions of scripts) since the start or Reset.</summary>
		public static int ErrorCount { get; internal set; }
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; } = -1;

		// ---- scenes ----
		/// <summary>Registers what a level holds: build creates its objects (their Awake/OnEnable run once build returns).</summary>
		public static void RegisterScene(string name, int index, Action build)
		{
			scenes.RemoveAll(s => s.name == name || s.index == index);
			scenes.Add(new Scene { name = name, index = index, build = build });
		}
		/// <summary>At the end of the current frame, or now outside a frame: destroys the root objects not kept by DontDestroyOnLoad, then builds the level.</summary>
		public static void LoadLevel(string name) { RequestLevel(scenes.Find(s => s.name == name), name); }
		public static void LoadLevel(int index) { RequestLevel(scenes.Find(s => s.index == index), index.ToString()); }
		static void RequestLevel(Scene s, string what)
		{
			if (s == null) Debug.LogError("Level '" + what + "' couldn't be loaded because it has not been registered.");
			else if (InFrame) pendingLevel = s;
			else DoLoad(s);
		}
		static void DoLoad(Scene s)
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && (object)go.transform.m_parent == null && !go.keepOnLoad) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			loadedLevelName = s.name;
			loadedLevel = s.index;
			building = true;
			try { s.build(); }
			finally { building = false; }
			foreach (var go in objects.ToArray()) if ((object)go.transform.m_parent == null) Refresh(go);
		}

		// ---- running ----
		public static void Quit() { IsQuitting = true; }

		/// <summary>Runs one frame; waits first so that frames keep Application.targetFrameRate (30 when unset).</summary>
		public static void RunFrame()
		{
			double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			if (lastFrameAt >= 0)
			{
				double wait = lastFrameAt + frame - Time.Real();
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			lastFrameAt = Time.Real();
			InFrame = true;
			try
			{
				Time.BeginFrame();
				var list = new List<MonoBehaviour>();
				foreach (var go in objects)
					if (go.activeInHierarchy) foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
				foreach (var b in list) if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
				foreach (var b in list) if (Live(b) && b.started) Call(b, "Update");
				RunCoroutines(false);
				RunInvokes();
				foreach (var b in list) if (Live(b) && b.started) Call(b, "LateUpdate");
				foreach (var b in list) if (Live(b) && b.started) Call(b, "OnGUI");
				RunCoroutines(true);
				RunDestroys();
				objects.RemoveAll(o => o.destroyed);
				Input.EndFrame();
			}
			finally { InFrame = false; }
			if (pendingLevel != null) { var s = pendingLevel; pendingLevel = null; DoLoad(s); }
		}
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
		/// <summary>Runs frames until done() is true (checked before each frame and after the last); false if maxFrames ran out.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (done()) return true; RunFrame(); }
			return done();
		}
		/// <summary>Runs frames until Application.Quit or maxFrames frames (no limit when negative).</summary>
		public static void Run(int maxFrames = -1)
		{
			for (int i = 0; !IsQuitting && (maxFrames < 0 || i < maxFrames); i++) RunFrame();
		}
		/// <summary>For tests: destroys every object, forgets scenes, coroutines, invokes, loaded resources and input, restarts time.</summary>
		public static void Reset()
		{
			pendingLevel = null;
			building = InFrame = false;
			foreach (var go in objects.ToArray()) if (!go.destroyed && (object)go.transform.m_parent == null) DestroyNow(go);
			objects.Clear(); destroys.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear();
			Resources.ClearCache();
			Input.Clear();
			Time.Reset();
			lastFrameAt = -1;
			IsQuitting = false;
			Application.targetFrameRate = -1;
			ErrorCount = 0;
			loadedLevelName = "";
			loadedLevel = -1;
		}

		static bool Live(MonoBehaviour b) { return b.awoken && !b.destroyed && b.m_enabled && b.gameObject.activeInHierarchy; }

		// ---- messages ----
		struct Method { public MethodInfo info; public Type arg; }
		static readonly Dictionary<Type, Dictionary<string, Method[]>> methodCache = new Dictionary<Type, Dictionary<string, Method[]>>();

		// Methods of that name with 0 or 1 parameter, public or not, in the class or its bases (most derived first).
		static Method[] Methods(Type type, string name)
		{
			Dictionary<string, Method[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, Method[]>();
			Method[] found;
			if (byName.TryGetValue(name, out found)) return found;
			var list = new List<Method>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length <= 1) list.Add(new Method { info = m, arg = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			return byName[name] = list.ToArray();
		}
		// The method to call with this argument: one taking it, else one without parameters.
		internal static MethodInfo Pick(Type type, string name, object value)
		{
			var ms = Methods(type, name);
			foreach (var m in ms) if (m.arg != null && (value == null ? !m.arg.IsValueType : m.arg.IsInstanceOfType(value))) return m.info;
			foreach (var m in ms) if (m.arg == null) return m.info;
			return null;
		}
		static void Call(Component c, string name)
		{
			foreach (var m in Methods(c.GetType(), name)) if (m.arg == null) { Invoke(c, m.info, null); return; }
		}
		// Calls a script method; an exception is logged as Unity does, and a returned IEnumerator runs as a coroutine.
		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			object r;
			try { r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return; }
			if (r is IEnumerator e2 && c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e2, m.Name);
		}
		internal static bool Send(GameObject go, string name, object value)
		{
			bool got = false;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = Pick(mb.GetType(), name, value);
				if (m == null) continue;
				got = true;
				Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return got;
		}

		// ---- activation ----
		internal static void Refresh(GameObject go)
		{
			if (building) return;
			var gos = new List<GameObject>();
			go.Walk(gos, true);
			foreach (var o in gos) foreach (var c in o.components.ToArray()) RefreshComponent(c);
		}
		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's and its own enabled state
		// (scripts, and engine components such as Camera that keep track of being enabled).
		internal static void RefreshComponent(Component c)
		{
			if (building || c is Transform || c.destroyed) return;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
			bool on = !c.destroyed && !(c is Behaviour b && !b.m_enabled) && c.gameObject.activeInHierarchy;
			if (on && !c.onEnabled) { c.onEnabled = true; Call(c, "OnEnable"); }
			else if (!on && c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
			if (!c.gameObject.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, name = name };
			coroutines.Add(c);
			mb.routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			object y = c.routine.Current;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.readyFrame = Time.frameCount + (c.endOfFrame && InFrame ? 0 : 1);
			if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null);
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
			c.wait = y;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.endOfFrame != endOfFrame || Time.frameCount < c.readyFrame) continue;
				bool ready = c.wait is WaitForSeconds ? Time.time >= c.until
					: c.wait is Coroutine k ? k.done
					: c.wait is WWW w ? w.isDone
					: c.wait is AsyncOperation op ? op.isDone
					: true;
				if (ready) Step(c);
			}
			foreach (var c in coroutines) if (c.done) c.owner.routines.Remove(c);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new InvokeCall { owner = mb, method = method, time = Time.time + time });
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time) continue;
				invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		// ---- destroy ----
		internal static bool IsAsset(Object obj)
		{
			var go = obj as GameObject ?? (obj is Component c ? c.gameObject : null);
			return (object)go != null && go.template;
		}
		internal static void QueueDestroy(Object obj, float t)
		{
			if (Object.Dead(obj)) return;
			if (IsAsset(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				var due = destroys.FindAll(d => d.Value <= Time.time);
				if (due.Count == 0) return;
				destroys.RemoveAll(d => d.Value <= Time.time);
				foreach (var d in due) DestroyNow(d.Key);
			}
		}
		/// <summary>OnDisable then OnDestroy of the behaviours, then the object (and its descendants) reads as null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (Object.Dead(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (obj is GameObject go)
			{
				var gos = new List<GameObject>();
				go.Walk(gos, true);
				foreach (var o in gos) foreach (var c in o.components.ToArray())
						if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
				foreach (var o in gos) foreach (var c in o.components.ToArray())
						if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
				var p = go.transform.m_parent;
				if ((object)p != null) p.children.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (var o in gos) { o.destroyed = true; foreach (var c in o.components) Kill(c); }
			}
			else if (obj is Component comp)
			{
				if (comp.onEnabled) { comp.onEnabled = false; Call(comp, "OnDisable"); }
				if (comp.awoken) Call(comp, "OnDestroy");
				comp.gameObject.components.Remove(comp);
				Kill(comp);
			}
			else obj.destroyed = true;
		}
		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original is Component oc ? oc.gameObject : null);
			if ((object)src == null) return original.CopyAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			var pairs = new List<KeyValuePair<object, object>>(map);
			foreach (var kv in pairs)
				if (kv.Key is Component from && !(from is Transform)) CopyFields(from, kv.Value, from.GetType(), map);
			if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
			Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_active = src.m_active };
			var t = go.transform;
			map[src] = go;
			map[src.transform] = t;
			t.m_pos = src.transform.m_pos; t.m_rot = src.transform.m_rot; t.m_scale = src.transform.m_scale;
			if ((object)parent != null) { t.m_parent = parent; parent.children.Add(t); }
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children) CopyTree(ch.gameObject, t, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// Instance fields declared by the type itself that Unity copies: an engine type's all (its native state, not delegates); a
		// script's or a serializable class's public or [SerializeField] ones, neither readonly nor [NonSerialized], of a type that
		// Unity serializes. The others keep the values that the constructor gave the copy.
		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] fs;
			bool engine = t.Assembly == typeof(EngineLoop).Assembly;
			if (!fieldCache.TryGetValue(t, out fs))
				fieldCache[t] = fs = Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType)
						: (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serialized(f.FieldType, false)));
			return fs;
		}
		// The types Unity serializes: primitives, enums, strings, the engine's structs, engine objects, [Serializable] classes and
		// structs (not generic, not of the System library), and one-dimensional arrays and List<T> of those.
		static bool Serialized(Type t, bool element)
		{
			if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serialized(t.GetElementType(), true);
			if (t.IsGenericType) return !element && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0], true);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(EngineLoop).Assembly)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System"));
		}
		// Copies the fields of the script or engine component, not the engine's own bookkeeping of Component/Behaviour/MonoBehaviour.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in Fields(t)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		// Objects of the copied hierarchy become their copies; arrays, lists, [Serializable] classes and structs and engine classes are
		// copied (a class through its constructor, when it has one without parameters); the rest is shared.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			var t = v.GetType();
			bool engine = t.Assembly == typeof(EngineLoop).Assembly;
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && engine)) return v;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Array a && a.Rank == 1)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (var e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			bool system = t.Namespace != null && t.Namespace.StartsWith("System");
			if (!(v is Delegate) && ((t.IsDefined(typeof(SerializableAttribute), false) && !system) || engine))
			{
				var n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				if (!t.IsValueType) map[v] = n;
				CopyFields(v, n, t, map);
				return n;
			}
			return v;
		}
	}
}
