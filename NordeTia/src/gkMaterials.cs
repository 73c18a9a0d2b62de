using UnityEngine;

/// <summary>
/// Only holds two material arrays assigned in the Inspector.
/// </summary>
public class gkMaterials : MonoBehaviour {

    public Material[] materials1;
    public Material[] materials2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
