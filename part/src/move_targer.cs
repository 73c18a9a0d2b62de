/*
 * After a delay chosen by droptapy, moves this object toward the "Left", "middle" or "right" child
 * of the object tagged 3Dcamera and shrinks it toward cscale.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class move_targer : MonoBehaviour
{
	
	public dropTapy droptapy;
	
	[System.NonSerialized]
	public static Transform CameraTarger;
	
	public Transform Targer;
	
	public Transform TR;
	
	public bool effectStart;
	
	public float time;
	
	public float Y_time;
	
	public float cscale;
	
	public IEnumerator Start() {
		
		TR = gameObject.transform;
		CameraTarger = GameObject.FindWithTag("3Dcamera").transform;
		switch (droptapy) {
			case dropTapy.drop_card:
				Targer = CameraTarger.FindChild("Left").transform;
				cscale = 0.3f;
				Y_time = 2;
			break;
			case dropTapy.drop_box:
				Targer = CameraTarger.FindChild("middle").transform;
				cscale = 0.4f;
				Y_time = 2;
			break;
			case dropTapy.drop_gold:
				Targer = CameraTarger.FindChild("right").transform;
				cscale = 0.4f;
				Y_time = 1;
			break;
			case dropTapy.drop_huiji:
				Targer = CameraTarger.FindChild("Left").transform;
				cscale = 0.4f;
				Y_time = 1.2f;
				Destroy(gameObject, 2);
			break;
		}
		// Update does nothing until effectStart is set, so the object stays still for Y_time
		// seconds.
		yield return new WaitForSeconds(Y_time);
		effectStart = true;
		time = Time.time;
	}
	
	public void Update() {
		
		if (effectStart) {
			// MoveTowards moves at most 0.25 units per frame, so the speed depends on frame rate.
			// Scale reaches cscale one second after time is recorded, because Lerp clamps t at 1.
			TR.position = Vector3.MoveTowards(TR.position, Targer.position, 0.25f);
			TR.localScale = Vector3.Lerp(Vector3.one, Vector3.one * cscale, Time.time - time);
		}
	}
	
	public void Main() {
	}

}
