/*
 * Opening sequence. piantou.Start turns on fog, sets the ambient light and sets two animation
 * speeds to sp. After 2 s it starts three heroes running, crossfades them to idle after 5.1 s,
 * then steps through idle1 and idle2. While Strat is set, Update moves each hero from its Weizhi
 * point to its heroTarger point. Play spawns the next play.new_obj entry under this object.
 * change_render restores the static ambient_light and turns fog off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Parallel arrays: dele_time[i] is the lifetime of new_obj[i], and 0 means Play schedules no
/// destruction.
/// </summary>
[System.Serializable]
public class play {
	
	public GameObject[] new_obj;
	
	public float[] dele_time;
	
}

[System.Serializable]
public class piantou : MonoBehaviour
{
	
	public int id;
	
	public play play;
	
	public float sp;
	
	public Animation[] ani_speed;
	
	public Color ambient_light2;
	
	[System.NonSerialized]
	public static Color ambient_light;
	
	public bool Strat;
	
	public Transform[] heroObj;
	
	public GameObject[] heroTarger;
	
	public Animation[] heroAni;
	
	public GameObject[] Weizhi;
	
	public float TimeSave;
	
	public IEnumerator Start() {
		RenderSettings.fog = true;
		RenderSettings.ambientLight = ambient_light2;
		ani_speed[0]["animation"].speed = sp;
		ani_speed[1]["ani_main"].speed = sp;
		yield return new WaitForSeconds(2);
		heroAni[0].active = true;
		heroAni[1].active = true;
		heroAni[2].active = true;
		Strat = true;
		if (Strat) {
			heroAni[0].animation.Play("run");	
			heroAni[1].animation.Play("run");	
			heroAni[2].animation.Play("run");	
			TimeSave = Time.time;
		}
		yield return new WaitForSeconds(5.1f);
		if (Strat) {
			heroAni[0].animation.CrossFade("idle");
			heroAni[1].animation.CrossFade("idle");
			heroAni[2].animation.CrossFade("idle");
		}
		yield return new WaitForSeconds(0.5f);
		if (Strat) {
			heroAni[0].animation.Play("idle1");
			heroAni[1].animation.Play("idle1");
			heroAni[2].animation.Play("idle1");
		}
		yield return new WaitForSeconds(0.6f);
		if (Strat) {
			heroAni[0].animation.Play("idle2");
			heroAni[1].animation.Play("idle2");
			heroAni[2].animation.Play("idle2");
		}
	}
	
	public void Update() {
		
		if (Strat) {
			// t = (Time.time - TimeSave) * 0.2 reaches 1 after 5 s; Lerp clamps t, so each hero
			// then stays on its target.
			heroObj[0].transform.position = Vector3.Lerp(Weizhi[0].transform.position, heroTarger[0].transform.position, (Time.time - TimeSave) * 0.2f);
			heroObj[1].transform.position = Vector3.Lerp(Weizhi[1].transform.position, heroTarger[1].transform.position, (Time.time - TimeSave) * 0.2f);
			heroObj[2].transform.position = Vector3.Lerp(Weizhi[2].transform.position, heroTarger[2].transform.position, (Time.time - TimeSave) * 0.2f);
		}
	}
	
	public void Play() {
		
		GameObject new_ = null;
		new_ = Instantiate(play.new_obj[id]) as GameObject;
		new_.transform.parent = gameObject.transform;
		new_.transform.localPosition = Vector3.zero;
		new_.transform.localEulerAngles = Vector3.zero;
		new_.transform.localScale = Vector3.one;
		if(play.dele_time[id] != 0 )Destroy(new_, play.dele_time[id]);
		// Each call advances id, so successive calls spawn the entries in order.
		id ++;
	}
	
	public void change_render() {
		RenderSettings.ambientLight = ambient_light;
		RenderSettings.fog = false;
	}
	
	public void Main() {
	}

}
