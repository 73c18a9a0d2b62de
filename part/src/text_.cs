/*
 * Types neirong one character at a time into TextMesh copies of ch under weizhi, starting a new
 * line object after more than lins_str characters. When leixing is false it instead waits the
 * length of ani and hands over to next_text. Once all characters are shown, colse waits lifetime,
 * enables next_text's text_ and deactivates this object.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class text_ : MonoBehaviour
{
 public float time_cd;
 private float time_save = 0f;
 public string neirong;
 public GameObject ch;
 public int lins_str;
 public int jianju;
 public GameObject weizhi;
 private TextMesh text_1;
 private int lins_str_save;
 private int t_s = 0;
 public bool hide = false;
 public float delay_t = 0f;
 public float lins_delay_t = 0f;
 public float lifetime;
 public  GameObject next_text;
 public GameObject next_png;
 public GameObject old_png;
 public bool leixing = false;
 private float yanchi;
 public AnimationClip ani;

 public IEnumerator Start ()
 {
  if (ani != null)
  		yanchi = ani.length;
  	else
  		yanchi = 0;
  if (leixing) 
  {
   // Seeding time_save with delay_t pushes the first character to when Time.time reaches delay_t
   // plus time_cd.
   time_save = delay_t;
     var new_text = Instantiate (ch, transform.position, transform.rotation) as GameObject;
   text_1 = new_text.GetComponent (typeof(TextMesh)) as TextMesh;
  
   new_text.transform.parent = weizhi.transform;
    new_text.transform.localPosition = new Vector3 (0, 0, 0);
  }
  	else
  	{
  		yield return new WaitForSeconds(yanchi);
  		if (next_text != null)
  		{
  			next_text.active = true;
  			gameObject.active = false;
  		}
  	}
 }

 public void Update (){
  if (leixing) {
    if (t_s < neirong.Length){
       if (lins_str_save > lins_str) {
        new_sprint ();
        // Reset only after new_sprint, which divides by lins_str_save.
        lins_str_save = 0;
        
        time_save += lins_delay_t;
       }
       if (Time.time - time_save >= time_cd){
        text_1.text += neirong [t_s];
        time_save = Time.time;
        t_s ++;
        lins_str_save ++;
      }
    } else {
      StartCoroutine(colse());
    }
  }
}
 public void new_sprint(){

   var  strips = Instantiate (ch, transform.position, transform.rotation) as GameObject;
   text_1 = strips.GetComponent (typeof(TextMesh)) as TextMesh;
   strips.transform.parent = weizhi.transform;
    // With lins_str 9, the first break has t_s and lins_str_save both 10, so y is -jianju; the
    // next, 20/10, gives -2 jianju.
    strips.transform.localPosition = new Vector3 (0, t_s / lins_str_save * -jianju, 0);
 }

 public IEnumerator colse ()
 {
    yield return new WaitForSeconds(lifetime);
    if (next_text!=null) {
      var s = next_text.GetComponent("text_") as text_;
      s.enabled = true;
    }
   gameObject.active = false;
 }
}
