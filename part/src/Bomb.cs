using UnityEngine;

/// <summary>
/// Lobbed shot: flies core from this object's position to targetPosition in lobTime seconds,
/// lobHeight above the straight line at mid-flight.
/// </summary>
[System.Serializable]
public class Bomb : MonoBehaviour
{
	
	public GameObject core;
	
	public Vector3 targetPosition;
	
	public float lobHeight;
	
	public float lobTime;
	
	private Vector3 startPosition;
	
	private float t;
	
	public void Start() {
		startPosition = transform.position;
	}
	
	public void Update() {
		if (core == null || t >= 1)
			return;
		t = Mathf.Clamp01(t + Time.deltaTime / lobTime);
		core.transform.position = Vector3.Lerp(startPosition, targetPosition, t) + Vector3.up * (lobHeight * 4 * t * (1 - t));
	}

}
