/*
 * Test driver for the "book" clip: key 1 plays it forward at normal speed, and key 2 plays it
 * backward at double speed from its midpoint.
 */
using UnityEngine;

[System.Serializable]
public class animation111 : MonoBehaviour
{
	
	public AnimationClip cilp;
	
	public void Start() {
	}
	
	public void Update() {
		
		if (Input.GetKeyDown("1")) play();
		if (Input.GetKeyDown("2")) play2();
		
	}
	
	public void play() {
		
		animation["book"].speed = 1;
		animation.Play("book");
		
	}
	
	public void play2() {
		
		animation["book"].speed = -2f;
		animation["book"].time = animation["book"].length / 2;
		animation.Play("book");
		
	}
	
	public void Main() {
	}

}
