/*
 * Empty behaviour: Start, Update and Main have no body.
 */
using UnityEngine;

[System.Serializable]
public class Move : MonoBehaviour
{
	
	public void Start() {
	}
	
	public void Update() {
	}
	
	public void Main() {
	}

}
