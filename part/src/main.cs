/*
 * Spawns attack effects from Resources when keys 1 to 3 are pressed, each key using the same index
 * into every array.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class main : MonoBehaviour
{
	public String path;
	public String[] attack_attack;
	public float[] yield_time;
	public Vector3[] attack_ve;
	public String[] attack_hit;
	public Vector3[] hit_ve;
	[NonSerialized]
	public static GameObject attack;
	[NonSerialized]
	public static GameObject hit;
	
	public void Start ()
	{
	}
	
	public void  Update ()
	{
		if (Input.GetKeyDown("1"))
			StartCoroutine(attack_(0));
		if (Input.GetKeyDown("2"))
			StartCoroutine(attack_(1));
		if (Input.GetKeyDown("3"))
			StartCoroutine(attack_(2));
	}
	
	public IEnumerator attack_ ( int id)
	{
		
		// Loads path plus the name, places it, and destroys it after three seconds.
		attack = Instantiate(Resources.Load((path + attack_attack[id]))) as GameObject;
		Destroy(attack, 3);
		attack.transform.position = attack_ve[id];
		yield return new WaitForSeconds(yield_time[id]) ;
		// The literal string "null" marks an attack with no hit effect.
		if (attack_hit[id] != "null") {
			hit = Instantiate(Resources.Load(( path + attack_hit[id]))) as GameObject;
			hit.transform.position = hit_ve[id];
			
		}
	}
}
