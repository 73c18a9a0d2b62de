/*
 * Shows each guaiwu object alone so the camera draws it into its own render texture, then moves
 * the objects onto card targets with animations and particles. renderTexture starts the sequence:
 * it nulls entries that begin inactive, which fuwei then skips, and it starts fuwei itself. Index
 * zero is never used, and targer, weizhi and rendertxture are indexed in step with guaiwu.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class af : MonoBehaviour
{
	public GameObject[] guaiwu;
	public GameObject[] targer;
	public RenderTexture[] rendertxture;
	public RenderTexture old_rendertext;
	public GameObject[] weizhi;
	public Camera cam;
	public ParticleSystem par;
	
	public void Start ()
	{
	}
	
	public void  Update (){
	}
	
	public IEnumerator renderTexture ()
	{
		int i;
		
		// Inactive entries become null so later loops skip them; active ones are hidden so each
		// renders alone.
		for (i = 1; i < guaiwu.Length; i++) {
			if (!guaiwu[i].active)
			guaiwu[i] = null;
			else
			guaiwu[i].active = false;
		}
		for (i = 1; i < guaiwu.Length; i++) {
			if (guaiwu[i] != null)
				guaiwu[i].active = true;
			
			cam.targetTexture = rendertxture[i];
			// Lets the camera draw this one object into rendertxture[i] before it is hidden again.
			yield return new WaitForEndOfFrame();
			if (guaiwu[i] != null)
				guaiwu[i].active = false;
		}
		
		cam.targetTexture = old_rendertext;
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(fuwei());
	}
	
	public IEnumerator fuwei ()
	{
		Transform trans = null;
		Quaternion rot;
		
		for (int i = 1; i < guaiwu.Length; i++) {
			if (guaiwu[i] != null) {
				// Parents the object to its card and resets its rotation parts, position and scale
				// there.
				guaiwu[i].transform.parent = targer[i].transform;
				rot = guaiwu[i].transform.localRotation;
				rot.x = 0;
				guaiwu[i].transform.localRotation = rot;
				rot = guaiwu[i].transform.localRotation;
				rot.y = 0;
				guaiwu[i].transform.localRotation = rot;
				rot = guaiwu[i].transform.localRotation;
				rot.z = 0;
				guaiwu[i].transform.localRotation = rot;
				targer[i].animation.Play("card_move_xuanzhuan");
				guaiwu[i].transform.localPosition = Vector3.zero;
				rot = guaiwu[i].transform.localRotation;
				rot.y = 0;
				guaiwu[i].transform.localRotation = rot;
				guaiwu[i].transform.localScale = new Vector3(1, 1, 1);
				yield return new WaitForSeconds(0.25f);
			}
		}
		
		// Waits out the rest of targer[1]'s clip, less the 0.25 seconds already waited after the
		// last card.
		yield return new WaitForSeconds(targer[1].animation["card_move_xuanzhuan"].length - 0.25f);
		
		for (int j = 1; j < guaiwu.Length; j++) {
			if (guaiwu[j] != null) {
				// Hides the card's nam child, plays its particle system, and moves the object,
				// visible at 0.75 scale and height zero, into its weizhi slot.
				trans = targer[j].transform.FindChild("nam");
				par = targer[j].GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
				print(par.name);
				par.Play();
				trans.active = false;
				targer[j].animation.Play("card_click_3");
				guaiwu[j].active = true;
				guaiwu[j].transform.parent = weizhi[j].transform;
				guaiwu[j].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				guaiwu[j].transform.localPosition = new Vector3(guaiwu[j].transform.localPosition.x, 0, guaiwu[j].transform.localPosition.z);
				rot = guaiwu[j].transform.localRotation;
				rot.x = 0;
				guaiwu[j].transform.localRotation = rot;
				rot = guaiwu[j].transform.localRotation;
				rot.y = 0;
				guaiwu[j].transform.localRotation = rot;
				rot = guaiwu[j].transform.localRotation;
				rot.z = 0;
				guaiwu[j].transform.localRotation = rot;
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		for (int cur = 1; cur < guaiwu.Length; cur++) {
			if (guaiwu[cur] != null) {
				rot = guaiwu[cur].transform.localRotation;
				rot.x = 0;
				guaiwu[cur].transform.localRotation = rot;
				rot = guaiwu[cur].transform.localRotation;
				rot.y = 0;
				guaiwu[cur].transform.localRotation = rot;
				rot = guaiwu[cur].transform.localRotation;
				rot.z = 0;
				guaiwu[cur].transform.localRotation = rot;
			}
		}
	}
}
