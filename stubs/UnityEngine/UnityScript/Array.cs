// Stand-in of the UnityScript runtime's dynamic Array (UnityScript.Lang.Array, shipped with Unity): a list of objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public Array() { }
		public Array(IEnumerable items) { foreach (object o in items) this.items.Add(o); }

		public static implicit operator Array(UnityEngine.Component[] a) => new Array(a);
		public static implicit operator Array(object[] a) => a == null ? null : new Array(a);

		public object this[int index] { get => items[index]; set => items[index] = value; }
		public int Count => items.Count;
		public int length => items.Count;

		/// <summary>Appends the value and gives the new length.</summary>
		public int Push(object value) { items.Add(value); return items.Count; }
		public void Clear() => items.Clear();
		public void RemoveAt(int index) => items.RemoveAt(index);

		/// <summary>A new Array of these items followed by the items of each argument (arrays are spread).</summary>
		public Array concat(params object[] args)
		{
			Array result = new Array(items);
			foreach (object a in args)
				if (a is IEnumerable e && !(a is string)) result.items.AddRange(new Array(e).items);
				else result.items.Add(a);
			return result;
		}

		/// <summary>The items as a typed array (e.g. a ParticleSystem[] for typeof(ParticleSystem)).</summary>
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}

namespace Boo.Lang.Runtime
{
	/// <summary>Stand-in of Boo's runtime helpers that UnityScript compiles to.</summary>
	public static class RuntimeServices
	{
		/// <summary>UnityScript's ==: null-aware, and numbers compare by value whatever their type.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object o) => o is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal;
	}
}
