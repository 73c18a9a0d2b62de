/*
 * Finds a component on an object or its nearest ancestor, and the first NGUITools.FindActive
 * camera whose culling mask covers a layer.
 */
using UnityEngine;

public static class MyAnchorCameraTool
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if ( go == null )
			return (T)(object)null;

		object comp = go.GetComponent<T>();

		if ( comp == null )
		{
			// The loop header does all the work, checking each parent upward until one has T.
			for( Transform t = go.transform.parent; t != null && comp == null;
				comp = t.gameObject.GetComponent<T>(), t = t.parent)
				{
				}
		}
		return (T)comp;
	}
	/**
	 * 找出对应layer的渲染Camera
	 * */
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		Camera[] cams = NGUITools.FindActive<Camera>();
		for (int i = 0, imax = cams.Length; i < imax; ++i)
		{
			Camera cam = cams[i];
			if ((cam.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}
}
