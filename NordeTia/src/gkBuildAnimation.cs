/*
 * Reveals the mesh one triangle per frame. Start copies the original triangle indices. Each Update
 * assigns the first index triangles to the mesh and increments index until every triangle is
 * shown.
 */
using UnityEngine;

public class gkBuildAnimation : MonoBehaviour 
{
	private Mesh mes;
	private int[] triangles;
	private int[] orgtri;
	private Vector3[] meshVertices;
	private int index;

	// Use this for initialization
	void Start () 
    {
		mes = GetComponent<MeshFilter>().mesh;
		meshVertices = mes.vertices;
		orgtri=new int[mes.triangles.Length];
		for (int i=0;i<mes.triangles.Length;i++)
        {
			orgtri[i]=mes.triangles[i];
		}
	}

	// Update is called once per frame
	void Update () 
    {
		triangles =new int[index * 3];
		if(index <= orgtri.Length/3)
        {
			for (int i=0;i<index;i++)
            {
				triangles[i*3]=orgtri[i*3];
				triangles[i*3+1]=orgtri[i*3+1];
				triangles[i*3+2]=orgtri[i*3+2];
			}
			mes.triangles =triangles;
			index++;
		}
	}
}
