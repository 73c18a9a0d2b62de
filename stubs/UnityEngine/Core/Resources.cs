// Stand-in of Unity's Resources, TextAsset and AssetBundle (engine host): assets read from the Resources folder beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Load(path) finds the file "path.*" under the Resources folder (names compared without case):
	/// .txt .json .bytes .xml give a TextAsset, .prefab a GameObject (the view format below), .mat a Material,
	/// .png .jpg .tga .psd a Texture2D, .wav .mp3 .ogg an AudioClip, .shader a Shader, .anim an AnimationClip (the file's text, if any, is its length in seconds);
	/// with a type asked for, a placeholder file of any extension gives a blank asset of that type. Nothing there: null.
	/// A loaded asset is kept, so each Load of a path gives the same object; a prefab is a template outside the scene
	/// (never active, no messages) that callers Instantiate.
	///
	/// View format (.prefab): one object a line, two spaces of indent per level:
	///     [!]name Type Type(member=value, member=value) ...
	/// `!` marks the object inactive; a name with spaces is written in double quotes. Types are component classes found
	/// by name (engine, NGUI, plug-ins, game); `Transform(...)` sets the object's transform and `GameObject(tag=.., layer=..)`
	/// the object itself. A member is a field (public or not) or a settable property. Values:
	///     text as is, or "in quotes" to hold , ) or spaces; int and float in invariant form (1.5); true/false;
	///     an enum value by name; Vector2/3/4, Quaternion, Color, Rect as floats joined by ';' (0;1.5;0);
	///     a layer by number or name; @ = the view's root and @a/b = the object at that path under the root
	///     (given as GameObject, Transform or the member's component type); $path = Resources.Load(path) of the member's
	///     type; arrays and lists: elements joined by '|'.
	/// Blank lines and lines starting with # are skipped.
	/// </summary>
	public static class Resources
	{
		static string root;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The Resources folder; by default the one beside the running program.</summary>
		public static string folder
		{
			get { return root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { root = value; cache.Clear(); }
		}
		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			int slash = path.LastIndexOf('/');
			var dir = Dir(slash < 0 ? "" : path.Substring(0, slash));
			if (dir == null) return null;
			var name = path.Substring(slash + 1);
			foreach (var file in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
				var asset = LoadFile(file, systemTypeInstance);
				if ((object)asset != null) return asset;
			}
			return null;
		}
		/// <summary>Every asset in the folder (not its subfolders).</summary>
		public static Object[] LoadAll(string path)
		{
			var dir = Dir(path);
			var found = new List<Object>();
			if (dir != null)
				foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				{
					var asset = LoadFile(file, null);
					if ((object)asset != null) found.Add(asset);
				}
			return found.ToArray();
		}
		/// <summary>The loaded assets are small and stay loaded; the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		static string Dir(string relative)
		{
			var d = folder;
			foreach (var part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(d)) return null;
				var next = Path.Combine(d, part);
				if (!Directory.Exists(next))
					next = Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase));
				if (next == null) return null;
				d = next;
			}
			return Directory.Exists(d) ? d : null;
		}

		static Type TypeOf(string extension)
		{
			switch (extension.ToLowerInvariant())
			{
				case ".txt": case ".json": case ".bytes": case ".xml": return typeof(TextAsset);
				case ".prefab": return typeof(GameObject);
				case ".mat": return typeof(Material);
				case ".png": case ".jpg": case ".tga": case ".psd": return typeof(Texture2D);
				case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
				case ".shader": return typeof(Shader);
				case ".anim": return typeof(AnimationClip);
				default: return null;
			}
		}

		static Object LoadFile(string file, Type wanted)
		{
			var t = TypeOf(Path.GetExtension(file));
			if (wanted != null && wanted != typeof(Object) && (t == null || !wanted.IsAssignableFrom(t)))
			{
				if (typeof(Component).IsAssignableFrom(wanted) && t == typeof(GameObject))
				{
					var go = (GameObject)LoadFile(file, typeof(GameObject));
					return go.GetComponent(wanted);
				}
				if (wanted == typeof(GameObject) || wanted == typeof(TextAsset) || wanted.IsAbstract || typeof(Component).IsAssignableFrom(wanted)) return null;
				t = wanted;
			}
			if (t == null) return null;
			Object asset;
			var key = file + "|" + t.FullName;
			if (cache.TryGetValue(key, out asset) && asset) return asset;
			var name = Path.GetFileNameWithoutExtension(file);
			if (t == typeof(TextAsset)) asset = new TextAsset { text = File.ReadAllText(file), name = name };
			else if (t == typeof(GameObject)) asset = Prefab.Read(file);
			else { asset = (Object)Activator.CreateInstance(t); asset.name = name; }
			if (asset is AnimationClip clip) float.TryParse(File.ReadAllText(file).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out clip.length);
			return cache[key] = asset;
		}

		// Reads the view format (see Resources) into template objects.
		static class Prefab
		{
			sealed class Assign { public object target; public string member, value; public int line; }

			internal static GameObject Read(string file)
			{
				var lines = File.ReadAllLines(file);
				var stack = new List<GameObject>();
				var sets = new List<Assign>();
				GameObject root = null;
				for (int n = 0; n < lines.Length; n++)
				{
					var body = lines[n].TrimStart(' ');
					if (body.Trim().Length == 0 || body.StartsWith("#")) continue;
					int depth = (lines[n].Length - body.Length) / 2;
					if (depth > stack.Count || (depth == 0) != (root == null)) throw Bad(file, n, "indent, or more than one root");
					int p = 0;
					bool active = body[0] != '!';
					if (!active) p++;
					var go = new GameObject(Word(body, ref p, ' '), true) { m_active = active };
					if (depth == 0) root = go;
					else { go.transform.m_parent = stack[depth - 1].transform; stack[depth - 1].transform.children.Add(go.transform); }
					stack.RemoveRange(depth, stack.Count - depth);
					stack.Add(go);
					while (true)
					{
						while (p < body.Length && body[p] == ' ') p++;
						if (p >= body.Length) break;
						int start = p;
						while (p < body.Length && body[p] != ' ' && body[p] != '(') p++;
						var typeName = body.Substring(start, p - start);
						object target;
						if (typeName == "GameObject") target = go;
						else
						{
							var type = TypeFinder.Find(typeName);
							if (type == null) throw Bad(file, n, "no component class " + typeName);
							target = type == typeof(Transform) ? go.transform : go.GetComponent(type) is Component had && had.GetType() == type ? had : go.AddComponent(type);
						}
						if (p < body.Length && body[p] == '(')
						{
							p++;
							while (true)
							{
								while (p < body.Length && body[p] == ' ') p++;
								if (p < body.Length && body[p] == ')') { p++; break; }
								int eq = body.IndexOf('=', p);
								if (eq < 0) throw Bad(file, n, "member=value expected");
								var member = body.Substring(p, eq - p).Trim();
								p = eq + 1;
								while (p < body.Length && body[p] == ' ') p++;
								var value = Word(body, ref p, ',', ')').Trim();
								sets.Add(new Assign { target = target, member = member, value = value, line = n });
								if (p >= body.Length) throw Bad(file, n, "missing )");
								if (body[p] == ',') p++;
							}
						}
					}
				}
				if (root == null) throw Bad(file, 0, "empty view");
				foreach (var a in sets)
				{
					try { Set(a.target, a.member, a.value, root); }
					catch (Exception e) { throw Bad(file, a.line, a.member + "=" + a.value + ": " + e.Message); }
				}
				return root;
			}

			static Exception Bad(string file, int line, string what) { return new FormatException(file + ":" + (line + 1) + ": " + what); }

			// A "quoted" word, or the text up to one of the stop characters.
			static string Word(string s, ref int p, params char[] stops)
			{
				if (p < s.Length && s[p] == '"')
				{
					int close = s.IndexOf('"', p + 1);
					if (close < 0) throw new FormatException("missing closing quote in: " + s);
					var w = s.Substring(p + 1, close - p - 1);
					p = close + 1;
					return w;
				}
				int start = p;
				while (p < s.Length && Array.IndexOf(stops, s[p]) < 0) p++;
				return s.Substring(start, p - start);
			}

			static void Set(object target, string member, string value, GameObject root)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (var t = target.GetType(); t != null; t = t.BaseType)
				{
					var f = t.GetField(member, all);
					if (f != null) { f.SetValue(target, Parse(value, f.FieldType, member, root)); return; }
					var pr = t.GetProperty(member, all);
					if (pr != null && pr.CanWrite) { pr.SetValue(target, Parse(value, pr.PropertyType, member, root)); return; }
				}
				throw new MissingMemberException(target.GetType().Name + " has no settable " + member);
			}

			static object Parse(string s, Type t, string member, GameObject root)
			{
				var inv = CultureInfo.InvariantCulture;
				bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
				if (t.IsArray || list)
				{
					var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var parts = s.Length == 0 ? new string[0] : s.Split('|');
					var arr = Array.CreateInstance(et, parts.Length);
					for (int i = 0; i < parts.Length; i++) arr.SetValue(Parse(parts[i].Trim(), et, member, root), i);
					return list ? Activator.CreateInstance(t, arr) : arr;
				}
				if (typeof(Object).IsAssignableFrom(t) && s.StartsWith("@"))
				{
					var tr = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
					if ((object)tr == null) throw new ArgumentException("no object " + s);
					if (t == typeof(GameObject)) return tr.gameObject;
					return t == typeof(Transform) ? tr : tr.gameObject.GetComponent(t);
				}
				if (typeof(Object).IsAssignableFrom(t) && s.StartsWith("$")) return Load(s.Substring(1), t);
				if (t == typeof(string)) return s;
				if (t.IsEnum) return Enum.Parse(t, s, true);
				if (t == typeof(bool)) return bool.Parse(s);
				if (t == typeof(int) && member == "layer" && !int.TryParse(s, out _)) return LayerMask.NameToLayer(s);
				if (t.IsPrimitive) return Convert.ChangeType(s, t, inv);
				var nums = s.Split(';');
				foreach (var c in t.GetConstructors())
				{
					var ps = c.GetParameters();
					if (ps.Length == nums.Length && ps.All(x => x.ParameterType == typeof(float)))
						return c.Invoke(nums.Select(x => (object)float.Parse(x, inv)).ToArray());
				}
				throw new FormatException("cannot read '" + s + "' as " + t.Name);
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public override string ToString() { return text; }
	}

	/// <summary>Nothing is ever loaded from a bundle here, so unloading frees nothing.</summary>
	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
