/*
 * Once, at start, pushes every ParticleRenderer under this object into render queue 5000, then
 * removes this component.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class quesharder : MonoBehaviour
{
    public Array pars = new Array();
    public ParticleRenderer[] par;
    public virtual void Start()
    {
        pars = (Array)gameObject.GetComponentsInChildren(typeof(ParticleRenderer));
        par = (ParticleRenderer[])pars.ToBuiltin(typeof(ParticleRenderer));
        for (int i = 0; i < par.Length; i++)
        {
            // Higher render queues draw later, so these particles draw after objects in the
            // standard queues, including the transparent queue at 3000.
            par[i].renderer.material.renderQueue = 5000;
        }
        // Only the component is removed; the renderers keep the queue value it set.
        UnityEngine.Object.Destroy(this);
    }

    public virtual void Update()
    {
    }

    public virtual void Main() {}
}
