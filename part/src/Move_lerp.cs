/*
 * Places this object between start and end by Time.time, reaching end after one second.
 */
using System;
using UnityEngine;

[Serializable]
public class Move_lerp : MonoBehaviour
{
	public Transform start;
	public Transform end;
	
	public void Update ()
	{
		
		if (start != null && end != null)
			transform.position = Vector3.Lerp(start.position, end.position, Time.time);
	}
}
