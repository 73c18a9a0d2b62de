/*
 * Starts every particle system found on this object and its children whenever Play is called.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class effectPlay : MonoBehaviour
{
    public ParticleSystem[] Effect;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Play()
    {
        var arr = new Array();
        // The search is redone on each call, so particle systems added since the last call are
        // included; it also covers the component's own GameObject.
        arr = (Array)gameObject.GetComponentsInChildren(typeof(ParticleSystem));
        Effect = (ParticleSystem[])arr.ToBuiltin(typeof(ParticleSystem));
        if (Effect != null && Effect.Length > 0)
        {
            for (var x = 0; x < Effect.Length; x++)
            {
                Effect[x].Play();
            }
        }
    }

    public virtual void Main() {}
}
