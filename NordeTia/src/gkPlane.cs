/*
 * Builds a flat square mesh in the XZ plane, centred on the object with side length unit, and
 * rendered with a new material tinted by color. Awake creates and assigns the mesh, then calls
 * Build. The property setters act only on a changed value: unit rewrites the four vertices and
 * color updates the material tint.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class gkPlane : MonoBehaviour
{
    Mesh mesh = null;
    Vector3[] meshVertices = null;
    Vector2[] meshUvs = null;

    /// <summary>
    /// Two triangles over the four corners, vertices 0,1,3 then 3,2,0, covering the square.
    /// </summary>
    int[] indices = { 0, 1, 3, 3, 2, 0 };


    [field: SerializeField]
    public float _unit = 1f;
    /// <summary>
    /// Setting unit before Awake has run fails, since UpdateMesh writes into the vertex array that
    /// Build creates.
    /// </summary>
    public float unit
    {
        get { return this._unit; }
        set
        {
            if (value != this._unit)
            {
                this._unit = value;
                UpdateMesh();
            }
        }
    }


    [field: SerializeField]
    public Color _color = Color.red;
    public Color color
    {
        get { return this._color; }
        set
        {
            if (value != this._color)
            {
                this._color = value;
                UpdateColors();
            }
        }
    }

    private Color[] meshColors = null;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        Build();
    }



    void Build()
    {
        // Each Build assigns a new material instance. Vertex colours are set as well, but the
        // color setter later updates only the material.
        GetComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse"));
        GetComponent<MeshRenderer>().material.color = this._color;


        this.meshVertices = new Vector3[4];
        // Corners sit at plus or minus unit/2 on x and z with y at 0; unit 2 gives corners from
        // (-1,0,-1) to (1,0,1).
        this.meshVertices[0] = new Vector3(-0.5f * this.unit, 0f, -0.5f * this.unit);
        this.meshVertices[1] = new Vector3(-0.5f * this.unit, 0f, 0.5f * this.unit);
        this.meshVertices[2] = new Vector3(0.5f * this.unit, 0f, -0.5f * this.unit);
        this.meshVertices[3] = new Vector3(0.5f * this.unit, 0f, 0.5f * this.unit);

        this.meshColors = new Color[4];
        for (int i = 0; i < 4; ++i)
        {
            this.meshColors[i] = this._color;
        }

        mesh.vertices = meshVertices;
        mesh.colors = meshColors;
        mesh.triangles = indices;
    }

    void Update()
    {
    }

    private void UpdateMesh()
    {
        this.meshVertices[0] = new Vector3(-0.5f * this.unit, 0f, -0.5f * this.unit);
        this.meshVertices[1] = new Vector3(-0.5f * this.unit, 0f, 0.5f * this.unit);
        this.meshVertices[2] = new Vector3(0.5f * this.unit, 0f, -0.5f * this.unit);
        this.meshVertices[3] = new Vector3(0.5f * this.unit, 0f, 0.5f * this.unit);

        this.mesh.vertices = this.meshVertices;
    }

    private void UpdateColors()
    {
        GetComponent<MeshRenderer>().material.color = this._color;
    }

    /// <summary>
    /// A mesh made with new Mesh is not freed along with the object, so it is destroyed here.
    /// </summary>
    protected void OnDestroy()
    {
        if (mesh)
            Destroy(mesh);
    }
}
