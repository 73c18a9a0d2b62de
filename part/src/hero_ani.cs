/*
 * Plays a fixed sequence on this object's Animation: wait yield_1 and play "beweak"; wait its
 * length plus yield_2 and play "weakup"; wait its length plus yield_3 and play "idle".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class hero_ani : MonoBehaviour
{
	
	public Animation ani;
	
	public float yield_1;
	
	public float yield_2;
	
	public float yield_3;
	
	public IEnumerator Start() {
		
		ani = gameObject.GetComponent(typeof(Animation)) as Animation;
		yield return new WaitForSeconds(yield_1);
		ani.Play("beweak");
		yield return new WaitForSeconds(ani["beweak"].length);
		yield return new WaitForSeconds(yield_2);
		ani.Play("weakup");
		yield return new WaitForSeconds(ani["weakup"].length);
		yield return new WaitForSeconds(yield_3);
		ani.Play("idle");
	}
	
	public void Update() {
	}
	
	public void Main() {
	}

}
