using UnityEngine;

public class gkLookRotation : MonoBehaviour
{
    public Transform target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(target != null)
		{
			Vector3 vec =  (target.position - transform.position);
			// The 90 is added to the direction vector's z before LookRotation. It is not applied
			// as an angle.
			Quaternion qu = Quaternion.LookRotation(vec  + new Vector3(0,0,90));
			transform.rotation = qu;

		}
	}
}
