// Replacement of NGUI's UIGrid, UIPanel, UIRoot, UIAnchor, UIDraggablePanel, UIDragPanelContents, SpringPanel,
// UIFollowTarget and UICamera: layout through localPosition, and the event entry that a touch would use.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	/// <summary>Lays the children out in the order of their names.</summary>
	public bool sorted;
	/// <summary>Lays the children out on the next Update.</summary>
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>Puts the active children one cell apart, in a row to the right.</summary>
	public void Reposition()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) items.Add(t);
		}
		if (sorted) items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < items.Count; ++i)
		{
			float z = items[i].localPosition.z;
			items[i].localPosition = new Vector3(cellWidth * i, 0f, z);
		}
	}
}

public class UIPanel : UIRect
{
	/// <summary>Center x, y and size z, w of the clipped area, in the panel's space.</summary>
	public Vector4 clipRange;

	/// <summary>NGUI rebuilds the panel's geometry here; nothing is drawn, so there is nothing to rebuild.</summary>
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>How much a drag moves the panel on each axis (0 locks the axis).</summary>
	public Vector3 scale = Vector3.one;
}

public class UIDragPanelContents : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	float mLastTime;

	/// <summary>Eases the object's localPosition to pos (a larger strength is faster), keeping its UIPanel's clipped
	/// area where it was on the screen; disables itself on arrival.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void OnEnable() { mLastTime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float ms = Mathf.Clamp(now - mLastTime, 0f, 1f) * 1000f;
		mLastTime = now;
		// Each millisecond closes 0.1% x strength of the distance left.
		float k = 1f - (float)System.Math.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, k);
		if ((after - target).magnitude < 0.001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipRange.x -= after.x - before.x;
			panel.clipRange.y -= after.y - before.y;
		}
	}
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	/// <summary>Puts the object over the point of the UI camera's view where the game camera sees the target.</summary>
	void LateUpdate()
	{
		if (target == null || gameCamera == null || uiCamera == null) return;
		transform.position = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0f);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The object under the touch: set by an OnHover or OnPress that Notify sends, or by a test.</summary>
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	/// <summary>Sends the event message to go as a touch would, when go is active; OnHover/OnPress true puts the
	/// touch on go, false takes it off.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj is bool && (funcName == "OnHover" || funcName == "OnPress"))
		{
			if ((bool)obj) hoveredObject = go;
			else if (hoveredObject == go) hoveredObject = null;
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
