// Replacement of the SimpleJSON library: nodes keep their values as strings, Parse reads JSON text, ToString writes it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		/// <summary>
		/// On a node that holds no children, such as a JSONData, these give a parentless lazy node.
		/// That node equals null and keeps nothing assigned to it. SimpleJSON's base node gives
		/// null here.
		/// </summary>
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(null, null); } set { } }
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(null, null); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		// The node itself; a lazy node gives the node it became, or null while nothing was assigned to it.
		internal virtual JSONNode Real { get { return this; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add(null, aItem); }
		public virtual JSONNode Remove(int aIndex) { return null; }
		/// <summary>The i-th key of an object read as an int (an array's keys are its indexes).</summary>
		public virtual int KeyAsInt(int i) { return 0; }

		public int AsInt
		{
			get
			{
				int n; double d;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
				// Text such as "2.7" reads as 2 here through the double fallback, because the cast
				// truncates. SimpleJSON gives 0 for any text that is not a whole number.
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public float AsFloat
		{
			get { float f; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public bool AsBool
		{
			// Text that is neither true nor false counts as true here only when it reads as a
			// nonzero number, so "abc" gives false. SimpleJSON counts any non-empty text as true.
			get { bool b; return bool.TryParse(Value, out b) ? b : AsInt != 0; }
			set { Value = value ? "true" : "false"; }
		}

		public static JSONNode Parse(string aJSON) { return JSON.Parse(aJSON); }

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d?.Real is null ? null : d.Value; }

		// A lazy node that was never assigned equals null; a string compares with the node's value.
		public static bool operator ==(JSONNode a, object b)
		{
			object x = a?.Real, y = b is JSONNode n ? n.Real : b;
			// SimpleJSON's operator compares references only, so a node there never equals a
			// string.
			if (y is string s) return x is JSONData && ((JSONData)x).Value == s;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string s)
		{
			var sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
		internal static string Write(JSONNode n) { return n is null ? "null" : n.ToString(); }
	}

	public class JSONData : JSONNode
	{
		string m_Data;
		public JSONData(string aData) { m_Data = aData; }
		public override string Value { get { return m_Data; } set { m_Data = value; } }
		public override string ToString() { return "\"" + Escape(m_Data ?? "") + "\""; }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < m_List.Count && m_List[aIndex] is not null ? m_List[aIndex] : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value?.Real; else Add(null, value); }
		}
		public override JSONNode this[string aKey] { set { Add(null, value); } }
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem?.Real); }
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count) return null;
			JSONNode n = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return n;
		}
		public override int KeyAsInt(int i) { return i; }
		public override string ToString() { return "[" + string.Join(",", m_List.ConvertAll(Write)) + "]"; }
	}

	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_Dict = new OrderedDictionary<string, JSONNode>();
		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return aKey != null && m_Dict.TryGetValue(aKey, out n) && n is not null ? n : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < m_Dict.Count && m_Dict.GetAt(aIndex).Value is not null ? m_Dict.GetAt(aIndex).Value : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < m_Dict.Count) m_Dict.SetAt(aIndex, value?.Real); else Add(null, value); }
		}
		public override int Count { get { return m_Dict.Count; } }
		// An item added without a key gets a fresh unique one.
		public override void Add(string aKey, JSONNode aItem) { m_Dict[string.IsNullOrEmpty(aKey) ? Guid.NewGuid().ToString() : aKey] = aItem?.Real; }
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count) return null;
			JSONNode n = m_Dict.GetAt(aIndex).Value;
			m_Dict.RemoveAt(aIndex);
			return n;
		}
		public override int KeyAsInt(int i)
		{
			int n;
			return i >= 0 && i < m_Dict.Count && int.TryParse(m_Dict.GetAt(i).Key, out n) ? n : 0;
		}
		public override string ToString()
		{
			var sb = new StringBuilder("{");
			foreach (var kv in m_Dict)
				sb.Append(sb.Length > 1 ? "," : "").Append('"').Append(Escape(kv.Key)).Append("\":").Append(Write(kv.Value));
			return sb.Append('}').ToString();
		}
	}

	// The node given for a missing key or index: it equals null until a value, a child or an item is
	// assigned to it, and then it becomes that node and adds itself to its parent (when it has one).
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Parent;
		readonly string m_Key;
		JSONNode m_Real;
		internal JSONLazyCreator(JSONNode aParent, string aKey) { m_Parent = aParent; m_Key = aKey; }
		internal override JSONNode Real { get { return m_Real; } }

		JSONNode Become(JSONNode n)
		{
			if (m_Real is null)
			{
				m_Real = n;
				m_Parent?.Add(m_Key, n);
			}
			return m_Real;
		}
		public override JSONNode this[string aKey]
		{
			get { return m_Real is null ? new JSONLazyCreator(this, aKey) : m_Real[aKey]; }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return m_Real is null ? new JSONLazyCreator(this, null) : m_Real[aIndex]; }
			set { if (m_Real is null) Add(null, value); else m_Real[aIndex] = value; }
		}
		public override string Value
		{
			get { return m_Real is null ? "" : m_Real.Value; }
			set { if (m_Real is null) Become(new JSONData(value)); else m_Real.Value = value; }
		}
		public override int Count { get { return m_Real is null ? 0 : m_Real.Count; } }
		public override void Add(string aKey, JSONNode aItem)
		{
			Become(aKey == null ? new JSONArray() : new JSONClass()).Add(aKey, aItem);
		}
		public override JSONNode Remove(int aIndex) { return m_Real?.Remove(aIndex); }
		public override int KeyAsInt(int i) { return m_Real is null ? 0 : m_Real.KeyAsInt(i); }
		public override string ToString() { return m_Real is null ? "" : m_Real.ToString(); }
	}

	public static class JSON
	{
		// Lenient, as SimpleJSON is: quoted and bare values both become strings (null, true and false too), and
		// outside quotes a backslash drops the next character, so a JSON text that was written escaped still
		// reads. A null or empty text gives null; a lone value gives that value.
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null) return null;
			var stack = new Stack<JSONNode>();
			var tok = new StringBuilder();
			JSONNode root = null;
			string key = null;
			bool hasTok = false;
			for (int i = 0; i < aJSON.Length; i++)
			{
				char c = aJSON[i];
				switch (c)
				{
					case '{':
					case '[':
						JSONNode n = c == '{' ? new JSONClass() : (JSONNode)new JSONArray();
						if (stack.Count > 0) stack.Peek().Add(key, n);
						else if (root is null) root = n;
						stack.Push(n);
						key = null; tok.Clear(); hasTok = false;
						break;
					case '}':
					case ']':
						Flush(stack, ref key, tok, ref hasTok);
						if (stack.Count > 0) stack.Pop();
						break;
					case ',':
						Flush(stack, ref key, tok, ref hasTok);
						break;
					case ':':
						key = tok.ToString(); tok.Clear(); hasTok = false;
						break;
					case '\\':
						i++;
						break;
					case '"':
						hasTok = true;
						for (i++; ; i++)
						{
							if (i >= aJSON.Length) throw new FormatException("JSON: unterminated string");
							c = aJSON[i];
							if (c == '"') break;
							if (c == '\\' && i + 1 < aJSON.Length)
							{
								c = aJSON[++i];
								switch (c)
								{
									case 'n': c = '\n'; break;
									case 'r': c = '\r'; break;
									case 't': c = '\t'; break;
									case 'b': c = '\b'; break;
									case 'f': c = '\f'; break;
									case 'u': c = (char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.HexNumber); i += 4; break;
								}
							}
							tok.Append(c);
						}
						break;
					default:
						if (!char.IsWhiteSpace(c) && c != '\uFEFF') { tok.Append(c); hasTok = true; }
						break;
				}
			}
			if (root is null && hasTok) root = new JSONData(tok.ToString());
			return root;
		}

		static void Flush(Stack<JSONNode> stack, ref string key, StringBuilder tok, ref bool hasTok)
		{
			if (hasTok && stack.Count > 0) stack.Peek().Add(key, new JSONData(tok.ToString()));
			key = null; tok.Clear(); hasTok = false;
		}
	}
}
