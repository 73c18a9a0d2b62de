// Replacement of NGUI's NGUITools (object helpers) and NGUIDebug (logging).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty object under parent.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// <summary>A copy of prefab under parent, at its origin with no rotation and scale 1, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Gets or adds a BoxCollider on go that covers the widgets on and under it (the active ones unless
	/// considerInactive); another kind of collider there is replaced.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive = false)
	{
		if (go == null) return null;
		Collider col = go.GetComponent<Collider>();
		BoxCollider box = col as BoxCollider;
		if (box == null)
		{
			if (col != null) Object.Destroy(col);
			box = go.AddComponent<BoxCollider>();
		}
		List<UIWidget> widgets = new List<UIWidget>();
		CollectWidgets(go.transform, considerInactive, widgets);
		Vector3 min = Vector3.zero, max = Vector3.zero;
		for (int i = 0; i < widgets.Count; ++i)
		{
			UIWidget w = widgets[i];
			// Pivot: column 0..2 = left, center, right; row 0..2 = top, middle, bottom.
			float x0 = -w.width * 0.5f * ((int)w.pivot % 3), y0 = -w.height * (1f - 0.5f * ((int)w.pivot / 3));
			Vector3 a = ToAncestor(w.transform, go.transform, new Vector3(x0, y0, 0f));
			Vector3 b = ToAncestor(w.transform, go.transform, new Vector3(x0 + w.width, y0 + w.height, 0f));
			if (i == 0) min = max = a;
			min = new Vector3(System.Math.Min(min.x, System.Math.Min(a.x, b.x)), System.Math.Min(min.y, System.Math.Min(a.y, b.y)), 0f);
			max = new Vector3(System.Math.Max(max.x, System.Math.Max(a.x, b.x)), System.Math.Max(max.y, System.Math.Max(a.y, b.y)), 0f);
		}
		box.center = (min + max) * 0.5f;
		box.size = max - min;
		return box;
	}

	static void CollectWidgets(Transform t, bool includeInactive, List<UIWidget> into)
	{
		if (!includeInactive && !t.gameObject.activeSelf) return;
		into.AddRange(t.gameObject.GetComponents<UIWidget>());
		for (int i = 0; i < t.childCount; ++i) CollectWidgets(t.GetChild(i), includeInactive, into);
	}

	/// <summary>A point of t's space in the space of its ancestor (rotations are not applied).</summary>
	static Vector3 ToAncestor(Transform t, Transform ancestor, Vector3 p)
	{
		for (; t != null && t != ancestor; t = t.parent)
		{
			p = Vector3.Scale(p, t.localScale) + t.localPosition;
		}
		return p;
	}

	/// <summary>Adds adjustment to the depth of every widget on and under go, inactive ones too; gives back the
	/// adjustment made (0 when go is null).</summary>
	public static int AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null) return 0;
		List<UIWidget> widgets = new List<UIWidget>();
		CollectWidgets(go.transform, true, widgets);
		foreach (UIWidget w in widgets) w.depth += adjustment;
		return adjustment;
	}

	/// <summary>Destroys at the end of the frame; an object leaves its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T[] FindActive<T>() where T : Component
	{
		return System.Array.ConvertAll(Object.FindObjectsOfType(typeof(T)), o => (T)o);
	}

	/// <summary>The first T on go or on one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Sets go active or not. Switching on also switches on its children, recursively, when none of them is
	/// active (Unity 3 did not nest the active state; NGUI keeps that).</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true);
	}
}

public static class NGUIDebug
{
	public static void Log(string text) { Debug.Log(text); }
}
