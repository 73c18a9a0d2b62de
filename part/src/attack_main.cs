/*
 * Runs a keyboard- and GUI-driven attack showcase by starting coroutines that play clips on the
 * shibing and shibing2 Animation arrays, spawn short-lived effect prefabs and drive the color and
 * color_ping components. Update maps keys to Play, effect, effect_main or the scripted main
 * sequence, and all of these run as independent, overlapping coroutines. Play is the central
 * dispatcher: most cases start shibing_attack, and case 9 chains into end. OnGUI edits effect_id,
 * effect_ID, effect_bool and yield_time, which effect_main and Update read when they run. lear and
 * time2 form shared slow-motion state: Play case 8 sets them, and Update applies them every frame.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class attack_main : MonoBehaviour
{
	/// <summary>
	/// Index 0 is switched on with hide, time and lerp set for a timed change, while index 1 only
	/// receives color_effect calls.
	/// </summary>
	public new color[] color_script;
	public new color_ping[] color_ping;
	public new Animation camani;
	/// <summary>
	/// end walks indices 0 to 3, so both this array and shibing2 need at least four entries.
	/// </summary>
	public new Animation[] shibing;
	public new Animation[] shibing2;
	public new GameObject[] effect_attack;
	public new GameObject[] effect_hit;
	/// <summary>
	/// Delay in seconds between the steps of main.
	/// </summary>
	public new  float cd = 2;
	/// <summary>
	/// Chooses the effect_main prefab pair and is copied to color_ping[0].id. The GUI arrows change
	/// it.
	/// </summary>
	public new  int effect_id;
	/// <summary>
	/// The Play case that effect_main runs when effect_bool is set.
	/// </summary>
	public new  int effect_ID = 1;
	public new  bool effect_bool = true;
	/// <summary>
	/// Delay that effect_main passes to Play. Changing effect_id or effect_ID resets it to 0.
	/// </summary>
	public new  float yield_time;
	/// <summary>
	/// While set, Update eases Time.timeScale down from the moment stored in time2.
	/// </summary>
	public new  bool lear;
	public new  float time2;
	public new  bool end_effect;
	public virtual new void Start()
	{
	}

	public virtual new void Update()
	{
		if (Input.GetKeyDown("`"))
		{
		    StartCoroutine((main()));
		}
		if (Input.GetKeyDown("0"))
		{
		    StartCoroutine((Play(0,2)));
		    StartCoroutine((effect(0)));
		}
		if (Input.GetKeyDown("1"))
		{
		    StartCoroutine((effect(1)));
		    StartCoroutine((Play(1,0.7f)));
		}
		if (Input.GetKeyDown("3"))
		{
		    StartCoroutine((Play(3,0)));
		    StartCoroutine((effect(2)));
		}
		if (Input.GetKeyDown("4"))
		{
		    StartCoroutine((Play(4,0)));
		}
		if (Input.GetKeyDown("5"))
		{
		    StartCoroutine((Play(5,0)));
		}
		if (Input.GetKeyDown("7"))
		{
		    StartCoroutine((Play(7,0)));
		}
		if (Input.GetKeyDown("6"))
		{
		    StartCoroutine((Play(6,1)));
		}
		if (Input.GetKeyDown("9"))
		{
		    StartCoroutine((Play(8,0)));
		}
		// Starts the same Play(7,0) as key 7.
		if (Input.GetKeyDown("q"))
		{
		    StartCoroutine((Play(7,0)));
		}
		if (Input.GetKeyDown("w"))
		{
		    StartCoroutine((effect_main(effect_id)));
		}
		if (Input.GetKeyDown("r"))
		{
		    StartCoroutine((Play(9,0)));
		}
		if (lear)
		{
		    // Lerp clamps its factor, so the scale reaches 0.1 half a second after time2. For
		    // example, 0.25 s in gives 1 + (0.1 - 1) * 0.5 = 0.55. Time.time is itself scaled, so
		    // the ramp stretches as it slows.
		    Time.timeScale = Mathf.Lerp(1,0.1f,(Time.time - time2) * 2);
		}
	}

	public virtual new void time_slow()
	{
	}

	/// <summary>
	/// Plays the key 0, 1, 3, 4 and r actions in order, cd apart, then toggles slow motion. With cd
	/// = 2, the second Play(9) comes at 10 s, Play(8) at 10.2 s, and the optional end at 12.2 s.
	/// </summary>
	public virtual new IEnumerator main()
	{
		StartCoroutine((Play(0,2)));
		StartCoroutine((effect(0)));
	    yield return new WaitForSeconds(cd);
		StartCoroutine((Play(1,0.7f)));
		StartCoroutine((effect(1)));
	    yield return new WaitForSeconds(cd);
		StartCoroutine((Play(3,0)));
		StartCoroutine((effect(2)));
	    yield return new WaitForSeconds(cd);
		StartCoroutine((Play(4,0)));
	    yield return new WaitForSeconds(cd);
		StartCoroutine((Play(9,0)));
	    yield return new WaitForSeconds(cd);
		StartCoroutine((Play(9,0)));
	    yield return new WaitForSeconds(cd * 0.1f);
		StartCoroutine((Play(8,0)));
	    yield return new WaitForSeconds(cd);
	    if (end_effect)
		{
		    StartCoroutine((Play(7,0)));
		}
	}

	public virtual new IEnumerator shibing_attack(int ID)
	{
		// The Animation indexer returns null when no state has that name. Units without an
		// "attack" clip play the three-part chain instead, which needs all three clips.
		if (shibing[ID]["attack"] != null)
		{
			shibing[ID].Play("attack");
		    yield return new WaitForSeconds(shibing[ID]["attack"].length);
			shibing[ID].Play("idle");
		}
		else
		{
			shibing[ID].Play("attack_1");
		    yield return new WaitForSeconds(shibing[ID]["attack_1"].length);
			shibing[ID].Play("attack_2");
		    yield return new WaitForSeconds(shibing[ID]["attack_2"].length);
			shibing[ID].Play("attack_3");
		    yield return new WaitForSeconds(shibing[ID]["attack_3"].length);
			shibing[ID].Play("idle");
		}
	}

	/// <summary>
	/// Waits YIELD seconds, plays "hit" for its clip length, then returns to "idle".
	/// </summary>
	public virtual new IEnumerator hit(int id, float YIELD)
	{
	    yield return new WaitForSeconds(YIELD);
		shibing2[id].Play("hit");
	    yield return new WaitForSeconds(shibing2[id]["hit"].length);
		shibing2[id].Play("idle");
	}

	public virtual new IEnumerator Play(int ID, float yield_time)
	{
		// IDs without a case, such as 2, end the coroutine at once.
		switch(ID)
		{
		case 0:
		    color_script[0].enabled = true;
		    color_script[0].hide = true;
		    color_script[0].time = Time.time;
		    color_script[0].lerp = true;
		    StartCoroutine((shibing_attack(0)));
		    yield return new WaitForSeconds(yield_time);
		    color_script[0].enabled = true;
		    color_script[0].hide = false;
		    color_script[0].time = Time.time;
		    color_script[0].lerp = true;
		    break;
		case 1:
		    StartCoroutine((shibing_attack(1)));
		    yield return new WaitForSeconds(yield_time);
		    camani.Play("camera_ani");
		    break;
		case 3:
		    // Cases 3, 4, 5 and 7 differ only in the color_effect argument, the attacker index
		    // and, for 7, the camera clip.
		    color_script[1].color_effect(2);
		    color_script[0].lerp = false;
		    StartCoroutine((shibing_attack(2)));
		    break;
		case 4:
		    color_script[1].color_effect(1);
		    color_script[0].lerp = false;
		    StartCoroutine((shibing_attack(2)));
		    break;
		case 5:
		    color_script[1].color_effect(0);
		    color_script[0].lerp = false;
		    StartCoroutine((shibing_attack(3)));
		    break;
		case 6:
		    // Only an exact 1 takes the timed branch. Any other value, including 0 from the GUI,
		    // starts color_ping[0].Old instead.
		    if (yield_time == 1)
		    {
		        color_ping[0].shan = true;
		        color_ping[0].id = effect_id;
		        yield return new WaitForSeconds(yield_time);
		        color_ping[0].chongzhi();
		        color_ping[0].shan = false;
		    }
		    else
		    {
		        StartCoroutine((color_ping[0].Old()));
		    }
		    break;
		case 7:
		    camani.Play("camera_ani");
		    color_script[1].color_effect(3);
		    color_script[0].lerp = false;
		    StartCoroutine((shibing_attack(2)));
		    break;
		case 9:
		    camani.Play("camera_end_ani");
		    color_script[0].enabled = true;
		    color_script[0].hide = true;
		    color_script[0].time = Time.time;
		    color_script[0].lerp = true;
		    StartCoroutine((end()));
		    break;
		case 8:
		    // Each call flips slow motion. Turning it off restores normal time at once, and
		    // turning it on stamps the start time used by Update.
		    if (lear)
		    {
		        lear = false;
		        Time.timeScale = 1;
		    }
		    else
		    {
		        lear = true;
		        time2 = Time.time;
		    }
		    break;
		}
	}

	public virtual new IEnumerator end()
	{
	    // The four-second wait starts when camera_end_ani starts.
	    yield return new WaitForSeconds(4);
	    for (int i = 0; i < 4; i++)
	    {
	        Quaternion rotation = shibing[i].transform.parent.rotation;
	        // This zeroes the raw y component of the parent's rotation quaternion, not an Euler
	        // angle.
	        rotation.y = 0;
	        shibing[i].transform.parent.rotation = rotation;
	        StartCoroutine((shibing_attack(i)));
	        // Deactivates the grandparent of each matching shibing2 object.
	        shibing2[i].transform.parent.parent.active = false;
	    }
	}

	/// <summary>
	/// Spawns the attack prefab on shibing[0] at once and the hit prefab on shibing2[0] 0.7 s
	/// later, both indexed by ID and destroyed after 2 s. The hit clip starts 0.1 s after that, at
	/// 0.8 s.
	/// </summary>
	public virtual new IEnumerator effect_main(int ID)
	{
		GameObject effect = null;
		effect = (GameObject) (Instantiate(effect_attack[ID], transform.position, transform.rotation));
		effect.transform.parent = shibing[0].transform;
		effect.transform.localPosition = new Vector3(0, 0, 1.5f);
		Destroy(effect, 2);
	    if (effect_bool)
		{
		    StartCoroutine((Play(effect_ID,yield_time)));
		}
	    yield return new WaitForSeconds(0.7f);
		StartCoroutine((hit(0,0.1f)));
		effect = (GameObject) (Instantiate(effect_hit[ID], transform.position, transform.rotation));
		effect.transform.parent = shibing2[0].transform;
		effect.transform.localPosition = Vector3.zero;
		Destroy(effect, 2);
	    yield return new WaitForSeconds(1);
	}

	/// <summary>
	/// Each case pairs attacker and target at the same index. Cases 1 and 2 use prefab indices 2
	/// and 1 respectively, and only case 0 waits a further second at the end.
	/// </summary>
	public virtual new IEnumerator effect(int ID)
	{
		GameObject effect = null;
		switch(ID)
		{
		case 0:
		    effect = (GameObject) (Instantiate(effect_attack[0], transform.position, transform.rotation));
		    effect.transform.parent = shibing[0].transform;
		    effect.transform.localPosition = new Vector3(0, 0, 1.5f);
		    Destroy(effect, 2);
		    yield return new WaitForSeconds(0.7f);
		    StartCoroutine((hit(0,0.1f)));
		    effect = (GameObject) (Instantiate(effect_hit[0], transform.position, transform.rotation));
		    effect.transform.parent = shibing2[0].transform;
		    effect.transform.localPosition = Vector3.zero;
		    Destroy(effect, 2);
		    yield return new WaitForSeconds(1);
		    break;
		case 1:
		    effect = (GameObject) (Instantiate(effect_attack[2], transform.position, transform.rotation));
		    effect.transform.parent = shibing[1].transform;
		    effect.transform.localPosition = Vector3.zero;
		    Destroy(effect, 2);
		    yield return new WaitForSeconds(0.7f);
		    StartCoroutine((hit(1,0.2f)));
		    effect = (GameObject) (Instantiate(effect_hit[2], transform.position, transform.rotation));
		    effect.transform.parent = shibing2[1].transform;
		    effect.transform.localPosition = Vector3.zero;
		    Destroy(effect, 2);
		    break;
		case 2:
		    effect = (GameObject) (Instantiate(effect_attack[1], transform.position, transform.rotation));
		    effect.transform.parent = shibing[2].transform;
		    effect.transform.localPosition = new Vector3(0, 0, 0.6f);
		    Destroy(effect, 2);
		    yield return new WaitForSeconds(0.7f);
		    // Target 2 starts its hit clip 1.3 s after the attack effect spawns (0.7 + 0.6).
		    StartCoroutine((hit(2,0.6f)));
		    effect = (GameObject) (Instantiate(effect_hit[1], transform.position, transform.rotation));
		    effect.transform.parent = shibing2[2].transform;
		    effect.transform.localPosition = new Vector3(0, 0, 0.6f);
		    Destroy(effect, 2);
		    break;
		}
	}

	public virtual new void OnGUI()
	{
		// The rows at y 30, 60 and 90 edit effect_id, effect_ID and yield_time (in 0.1 steps), and
		// the top button toggles effect_bool.
		GUI.Label(new Rect(40, 30, 20, 20), effect_id + "");
		if (GUI.Button(new Rect(10, 30, 20, 20), "<"))
		{
		    effect_id--;
		    yield_time = 0;
		}
		if (GUI.Button(new Rect(70, 30, 20, 20), ">"))
		{
		    effect_id++;
		    yield_time = 0;
		}
		GUI.Label(new Rect(40, 60, 20, 20), effect_ID + "");
		if (GUI.Button(new Rect(10, 60, 20, 20), "<"))
		{
		    effect_ID--;
		    yield_time = 0;
		}
		if (GUI.Button(new Rect(70, 60, 20, 20), ">"))
		{
		    effect_ID++;
		    yield_time = 0;
		}
		GUI.Label(new Rect(120, 10, 200, 100), "是否播放效果" + effect_bool);
		if (GUI.Button(new Rect(10, 10, 80, 20), "视觉效果"))
		{
		    effect_bool = !effect_bool;
		}
		GUI.Label(new Rect(40, 90, 40, 20), yield_time + "");
		if (GUI.Button(new Rect(10, 90, 20, 20), "<"))
		{
		    yield_time -= 0.1f;
		}
		if (GUI.Button(new Rect(80, 90, 20, 20), ">"))
		{
		    yield_time += 0.1f;
		}
	}

	public virtual new void Main()
	{
	}
}
