/*
 * Deactivates a set of objects on demand and then removes itself from its GameObject, controlled
 * by a flag shared across every instance.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class bh : MonoBehaviour
{
    public GameObject[] games;
    public GameObject[] game_camera;
    public bh()
    {
    }

    [NonSerialized]
    public static bool optimize_bool = true;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void optimize()
    {
        // When enabled, it deactivates each games entry and then removes only this component,
        // leaving the GameObject in place.
        if (optimize_bool)
        {
            for (int x = 0; x < games.Length; x++)
            {
                games[x].active = false;
            }

            Destroy(this);
        }
    }

    public virtual void Main() {}
}
