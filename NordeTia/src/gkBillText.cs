using UnityEngine;

public class gkBillText : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        // Runs in LateUpdate so the copy uses the camera's final rotation for the frame. A camera
        // tagged MainCamera must exist.
        transform.rotation = Camera.main.transform.rotation;
	}
}
