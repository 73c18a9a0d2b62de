using UnityEngine;

/// <summary>
/// Holds references set in the inspector, and Start and Update do nothing.
/// </summary>
public class TrailList : MonoBehaviour {
	
	//--- trail
  	public TrailRenderer[]   trs;
  	public ParticleEmitter[] pes;
  	public float[]           minsizes;
    public float[]           maxsizes;
	
	//--- 卡牌
	public GameObject  cardmodel;
	public GameObject  cardback;
	public GameObject  cardinfo;
	
	public SkinnedMeshRenderer[] smrs;
	public MeshRenderer[]		 mrs;

	//scale
	public Vector3 ls;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
