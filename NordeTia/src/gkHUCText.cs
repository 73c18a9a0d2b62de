using UnityEngine;

/// <summary>
/// Holds text settings set in the Inspector; Start and Update do nothing.
/// </summary>
public class gkHUCText : MonoBehaviour
{
    public Color color;
    public string strs;
    public int depth;
    public GameObject obj;

    public int fontAnim = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
