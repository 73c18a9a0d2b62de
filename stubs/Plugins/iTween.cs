// Replacement of the iTween plug-in: MoveTo ("position", "time") and RotateTo move or turn a transform in world space over
// frames as a component on the target that removes itself at the end; Stop() ends every running tween.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	static readonly List<iTween> running = new List<iTween>();
	bool rotate;
	Vector3 fromPos, toPos;
	Quaternion fromRot, toRot;
	float duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, Convert.ToSingle(args["time"]));
		t.fromPos = target.transform.position;
		t.toPos = (Vector3)args["position"];
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		iTween t = Launch(target, time);
		t.rotate = true;
		t.fromRot = target.transform.rotation;
		t.toRot = Quaternion.Euler(rotation);
	}

	public static void Stop()
	{
		foreach (iTween t in running.ToArray()) t.End();
	}

	static iTween Launch(GameObject target, float time)
	{
		iTween t = target.AddComponent<iTween>();
		t.duration = time;
		running.Add(t);
		return t;
	}

	void Update()
	{
		if (!running.Contains(this)) return;
		elapsed += Time.deltaTime;
		float k = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		if (rotate) transform.rotation = Quaternion.Slerp(fromRot, toRot, k);
		else transform.position = Vector3.Lerp(fromPos, toPos, k);
		if (k >= 1f) End();
	}

	void End()
	{
		running.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		running.Remove(this);
	}
}
