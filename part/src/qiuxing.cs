/*
 * Stores its own transform in tr at start and exposes adjustable G, V and V1 values.
 */
using System;
using UnityEngine;

[Serializable]
public class qiuxing : MonoBehaviour
{
    public Transform tr;
    public float G = 9.8f;
    public float V = 2;
    public float V1 = 1;
    public virtual void Start()
    {
        tr = gameObject.transform;
    }

    public virtual void Update()
    {
    }

    public virtual void Main() {}
}
