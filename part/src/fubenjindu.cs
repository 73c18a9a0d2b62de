/*
 * Sets the speed of this object's "fubenjindu" animation state to speed on start.
 */
using UnityEngine;

[System.Serializable]
public class fubenjindu : MonoBehaviour
{
	
	public AnimationState[] animation_1;
	
	public float speed;
	
	public void Start() {
		gameObject.animation["fubenjindu"].speed = speed;
	}
	
	public void Update() {
	}
	
	public void Main() {
	}

}
