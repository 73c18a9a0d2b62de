/*
 * Empty behaviour with no-op Start, Update and Main methods.
 */
using System;
using UnityEngine;

[Serializable]
public class texture_main : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main() {}
}
