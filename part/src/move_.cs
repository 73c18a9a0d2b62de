/*
 * Runs a cutscene. Start sets fog and ambient colour to color, then turns on each move_obj in turn
 * for the length of the matching move_ani clip. At the end it restores the saved colours, unloads
 * the asset bundle with its loaded objects and loads level "mt". A mouse release loads "mt" at
 * once. move_ani needs at least as many entries as move_obj.
 */
using System.Collections;

using UnityEngine;

[System.Serializable]
public class move_ : MonoBehaviour
{
	
	public GameObject[] move_obj;
	
	public AnimationClip[] move_ani;
	
	public Color color;
	
	public Color color2;
	
	public Color color3;
	
	public AssetBundle assetbuddle;
	
	public IEnumerator Start() {
		int i = 0;
		for (i = 0; i < move_obj.Length-1; i++) move_obj[i].active = false;
		color2 = RenderSettings.fogColor;
		color3 = RenderSettings.ambientLight;
		RenderSettings.fogColor = color;
		RenderSettings.ambientLight = color;
		for (i = 0; i < move_obj.Length; i++) {
			if (i < move_obj.Length) move_obj[i].active = true;
			yield return new WaitForSeconds(move_ani[i].length);
			if (i < move_obj.Length - 2) move_obj[i + 1].active = true;
			if (i < move_obj.Length) move_obj[i].active = false;
		}
		RenderSettings.fogColor = color2;
		RenderSettings.ambientLight = color3;
		assetbuddle.Unload(true);
		Application.LoadLevel("mt");
	}
	
	public void Update() {
		
		if (Input.GetMouseButtonUp(0)) Application.LoadLevel("mt");
	}
	
	public void Main() {
	}

}
