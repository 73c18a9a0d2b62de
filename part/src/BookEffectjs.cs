/*
 * Builds a page-turn effect from screen captures. Start spawns the book_effect prefab under this
 * object, finds its Animation and the two page transforms targer and targer_old, and works out a
 * screen strip to capture from the screen size. play, Rewind, play_Five and Rewind_Five are
 * coroutines guarded by ani_bool. Each sets the capture width hight4, starts a capture coroutine
 * and plays the "book" clip forward or backward. The capture coroutines copy the rendered screen
 * into tex and, half a second later, into tex_old, and put them on the two pages. Update hides
 * both pages once the clip stops.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BookEffectjs : MonoBehaviour
{
	public Transform targer;
	public Transform targer_old;

	
	[System.NonSerialized]
	public static int width = Screen.width;
	
	[System.NonSerialized]
	public static int height = Screen.height;
	
	[System.NonSerialized]
	public static float changliang = 0.3868f;
	
	[System.NonSerialized]
	public static float changliang2 = 0.4810385f;
	
	[System.NonSerialized]
	public static float width2;
	
	[System.NonSerialized]
	public static float allheibian;
	
	[System.NonSerialized]
	public static float xiamianheibian;
	
	[System.NonSerialized]
	public static float xiabu;
	
	[System.NonSerialized]
	public static float height2;
	
	[System.NonSerialized]
	public static float hieght3;
	
	[System.NonSerialized]
	public static float hight4;
	
	[System.NonSerialized]
	public static float sp = 1.2f;
	
	public bool ani_bool;
	
	public Texture2D tex;
	
	public Texture2D tex_old;
	
	public GameObject obj;
	
	public Animation ani;
	
	[System.NonSerialized]
	public static bool @bool;
	
	public void Start() {
		if (!@bool) {
			Destroy(gameObject);
		}

		// Loaded through Resources, so the prefab must sit under a Resources folder at
		// Mt/Book_effect/book_effect.
		obj = Object.Instantiate(Resources.Load("Mt/Book_effect/book_effect")) as GameObject;
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		Quaternion rotation = obj.transform.localRotation;
		// Zeros the x, y and z components of the local rotation, writing back after each one; w
		// keeps its value.
		rotation.x = 0;
		obj.transform.localRotation = rotation;
		rotation = obj.transform.localRotation;
		rotation.y = 0;
		obj.transform.localRotation = rotation;
		rotation = obj.transform.localRotation;
		rotation.z = 0;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = Vector3.one;
		// Takes the first child of the first child, so the spawned clone is expected to be the
		// first child here. GetComponentInChildren also checks that object itself.
		ani = gameObject.transform.GetChild(0).GetChild(0).GetComponentInChildren(typeof (Animation)) as Animation;
		targer = gameObject.transform.FindChild("book_effect(Clone)/book_effect 1/Bone01/ 1");
		targer_old = gameObject.transform.FindChild("book_effect(Clone)/book_effect 1/book_effect 1/Bone01/ 1");
		height2 = width * changliang;
		allheibian = height - width * 0.625f;
		xiamianheibian = allheibian * 0.5f;
		// Example at 1280x800: height2 = 495.104, allheibian = 0, and height minus allheibian is
		// width * 0.625 = 800, so xiabu = (800 - 495.104) * 0.4810385 ≈ 146.67. hieght3 = 1252.
		xiabu = (height - (height - width * 0.625f) - height2) * changliang2 + allheibian * 0.5f;
		hieght3 = width * 0.978125f;
		ani_bool = false;
	}
	
	public void Update() {
		
		// Once the clip ends in either direction, both pages are hidden until the next play call
		// turns targer on again.
		if (!ani.animation.isPlaying) {
			targer_old.active = false;
			targer.gameObject.active = false;
		}
		
	}
	
	public IEnumerator play() {
		
		// ani_bool stays true until the last wait finishes, so a call to any of the four
		// coroutines made meanwhile does nothing and is not queued.
		if (!ani_bool) {
			ani_bool = true;
			hight4 = hieght3;
			StartCoroutine(UploadPNG());
			yield return null;
			// UploadPNG grabs the screen at the end of the first frame, so tex is filled before
			// the page becomes visible.
			yield return new WaitForSeconds(0.1f);
			targer.gameObject.active = true;
			// With sp = 1.2 this plays at 1.2x, while the wait below uses the clip's unscaled
			// length.
			ani.animation["book"].speed = 1f * sp;
			ani.animation["book"].time = 0;
			ani.animation.Play("book");
			yield return new WaitForSeconds(ani.animation["book"].length);
			ani_bool = false;
		}
		
	}
	
	public IEnumerator Rewind() {
		
		if (!ani_bool) {
			ani_bool = true;
			hight4 = hieght3;
			StartCoroutine(UploadPNG());
			yield return null;
			targer.gameObject.active = true;
			// Plays backward from 40% of the clip toward its start; with sp = 1.2 the speed is
			// -0.96.
			ani.animation["book"].speed = -0.8f * sp;
			ani.animation["book"].time = ani.animation["book"].length * 0.4f;
			ani.animation.Play("book");
			// The old page shows next to the turning one for 0.4 of the clip length, then hides.
			targer_old.active = true;
			yield return new WaitForSeconds(ani.animation["book"].length * 0.4f);
			targer_old.active = false;
			yield return new WaitForSeconds(ani.animation["book"].length * 0.6f);
			ani_bool = false;
		}
		
	}
	
	public IEnumerator play_Five() {
		
		if (!ani_bool) {
			ani_bool = true;
			// Captures the full screen width instead of 97.8125% of it.
			hight4 = width;
			StartCoroutine(UploadPNG());
			yield return new WaitForSeconds(0.2f);
			targer.gameObject.active = true;
			ani.animation["book"].speed = 0.5f * sp;
			ani.animation["book"].time = 0;
			ani.animation.Play("book");
			yield return new WaitForSeconds(ani.animation["book"].length);
			ani_bool = false;
		}
		
	}
	
	public IEnumerator Rewind_Five() {
		
		if (!ani_bool) {
			ani_bool = true;
			hight4 = width;
			StartCoroutine(UploadPNG_huifan());
			yield return null;
			targer.gameObject.active = true;
			ani.animation["book"].speed = -0.8f * sp;
			ani.animation["book"].time = ani.animation["book"].length * 0.4f;
			ani.animation.Play("book");
			targer_old.active = true;
			yield return new WaitForSeconds(ani.animation["book"].length * 0.5f);
			targer_old.active = false;
			yield return new WaitForSeconds(ani.animation["book"].length * 0.6f);
			ani_bool = false;
		}
		
	}
	
	public IEnumerator UploadPNG() {
		
		// ReadPixels reads the current render target, so the capture waits until the frame has
		// finished rendering.
		yield return new WaitForEndOfFrame();
		// Frees the previous capture before replacing it, so repeated turns do not pile up
		// textures.
		if (tex != null) Destroy(tex);
		// Sizes are truncated to whole pixels, e.g. 1252 x 495 at 1280x800. The rect starts xiabu
		// pixels up from the bottom of the screen.
		tex = new Texture2D((int)hight4, (int)height2, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, xiabu, hight4, height2), 0, 0);
		tex.Apply();
		targer.renderer.material.mainTexture = tex;
		// The second capture comes 0.5 s later, so tex_old holds the screen as it looks then.
		yield return new WaitForSeconds(0.5f);
		if (tex_old != null) Destroy(tex_old);
		tex_old = new Texture2D((int)hight4, (int)height2, TextureFormat.ARGB32, false);
		yield return new WaitForEndOfFrame();
		tex_old.ReadPixels(new Rect(0, xiabu, hight4, height2), 0, 0);
		tex_old.Apply();
		targer_old.renderer.material.mainTexture = tex_old;
	}
	
	public IEnumerator UploadPNG_huifan() {
		
		yield return new WaitForEndOfFrame();
		if (tex != null) Destroy(tex);
		tex = new Texture2D((int)hight4, (int)height2, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, xiabu, hight4, height2), 0, 0);
		tex.Apply();
		targer.renderer.material.mainTexture = tex;
		yield return new WaitForSeconds(0.5f);
		if (tex_old != null) Destroy(tex_old);
		tex_old = new Texture2D((int)hight4, (int)height2, TextureFormat.ARGB32, false);
		yield return new WaitForEndOfFrame();
		tex_old.ReadPixels(new Rect(0, xiabu, hight4, height2), 0, 0);
		tex_old.Apply();
		targer_old.renderer.material.mainTexture = tex_old;
	}
	
	public void Main() {
	}

}
