/*
 * Draws an editor grid and map bounds as scene gizmos, and sorts a direction vector into one of
 * four axis-aligned headings. Grid lines are drawn only within a window around the scene-view
 * camera, spaced by width along x and height along z, and mapRect is outlined in red.
 */
using UnityEngine;

public class gkEmperGrid : MonoBehaviour
{
    public float width;
    public float height;
    public Vector4 mapRect;
    public string JsonPath;
    public string JsonFile;
    public Color color = Color.white;

    void Start()
    {

    }

    void Update()
    {
    }

    private Vector3 vpoint = new Vector3(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// Returns 1 for -x, 3 for +x, 2 for -z and 0 for +z when the normalised vector is within 0.05
    /// of that axis, else -1; e.g. (0,0,-4) gives 2.
    /// </summary>
    public static int getDirection(Vector3 v)
    {
        if (Mathf.Abs(v.normalized.x + 1f) < 0.05f) return 1;
        if (Mathf.Abs(v.normalized.x - 1f) < 0.05f) return 3;
        if (Mathf.Abs(v.normalized.z + 1f) < 0.05f) return 2;
        if (Mathf.Abs(v.normalized.z - 1f) < 0.05f) return 0;

        return -1;
    }

    void OnDrawGizmos()
    {
        Vector3 cameraPosition = Camera.current.transform.position;
        Gizmos.color = color;

        float i = cameraPosition.z - 800f;
        // Lines sit at half-cell offsets, (floor(i/height)+0.5)*height, covering 800 units either
        // side of the camera in z; a zero or negative height skips them.
        while (height > 0f && i < cameraPosition.z + 800f)
        {
            Gizmos.DrawLine(new Vector3(-1000000f, 0.1f, (Mathf.Floor(i / height) + 0.5f) * height), new Vector3(1000000f, 0.1f, (Mathf.Floor(i / height) + 0.5f) * height));
            i += height;
        }
        i = cameraPosition.x - 1200f;
        while (width > 0f && i < cameraPosition.x + 1200f)
        {
            Gizmos.DrawLine(new Vector3((Mathf.Floor(i / width) + 0.5f) * width, 0.1f, -1000000f), new Vector3((Mathf.Floor(i / width) + 0.5f) * width, 0.1f, 1000000f));
            i += width;
        }

        Gizmos.color = Color.red;
        Vector3 pos1 = new Vector3(mapRect.x, 10f, mapRect.y);
        Vector3 pos2 = new Vector3(mapRect.z, 0.1f, mapRect.w);
        // The box spans y from 0.1 to 10 between the two mapRect corners.
        Gizmos.DrawWireCube((pos1 + pos2) / 2f, pos1 - pos2);
    }
}
