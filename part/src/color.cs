/*
 * Drives a renderer's material colour from the fk palette. There are two modes: a plain fade
 * between fk[0] and fk[1] while lerp is set, and a two-stage reveal started by go(). All timing
 * comes from Time.time minus the stored start time; Color.Lerp clamps its factor to 0..1, so each
 * fade stops at its end colour. The class also restarts an "effect" tint animation and plays the
 * shanpin clips.
 */
using System;
using UnityEngine;

[Serializable]
public class color : MonoBehaviour
{
    public Color[] fk;
    public float time;
    public float speed = 2.0f;
    public bool hide;
    public bool lerp;
    public bool chuchange;
    public int jieduan;
    public Shader shader1;
    public Shader shader2;
    public virtual void Start()
    {
        // These are built-in shaders: the transparent one is used during the fade-in, and Specular
        // once it finishes.
        shader1 = Shader.Find("Transparent/Diffuse");
        shader2 = Shader.Find("Specular");
    }

    public virtual void Update()
    {
        // With speed 2 the fade finishes 0.5 s after time, because (0.5 * 2) reaches the clamped
        // factor of 1. hide picks which end is the target.
        if (lerp)
        {
            if (hide)
            {
                renderer.material.color = Color.Lerp(fk[0], fk[1], (Time.time - time) * speed);
            }
            else
            {
                renderer.material.color = Color.Lerp(fk[1], fk[0], (Time.time - time) * speed);
            }
        }

        // This runs after the lerp block, so it overrides that block's colour in any frame where
        // both are set. The chuchange path reads fk[2], so fk needs at least three entries.
        if (chuchange)
        {
            if (jieduan == 0)
            {
                // The stage advances only once the material alpha reaches 1, which happens when
                // the fade lands on fk[0] with full alpha. At speed 2 that takes 1 / (2*5) = 0.1
                // s.
                if (renderer.material.color.a < 1)
                {
                    renderer.material.color = Color.Lerp(fk[1], fk[0], (Time.time - time) * speed * 5);
                }
                else
                {
                    jieduan = 1;
                    renderer.material.shader = shader2;
                    // The clock is reset so that stage 1 fades from fk[1] towards fk[2] starting
                    // at zero.
                    time = Time.time;
                }
            }
            else
            {
                renderer.material.color = Color.Lerp(fk[1], fk[2], (Time.time - time) * speed * 5);
            }
        }
    }

    public virtual void color_effect(int id)
    {
        renderer.material.SetColor("_TintColor", fk[id]);
        // Stopping before playing makes the clip start over rather than carry on mid-run.
        gameObject.animation.Stop("effect");
        gameObject.animation.Play("effect");
    }

    public virtual void shanping()
    {
        print("shanb");
        gameObject.animation.Play("shanpin");
    }

    public virtual void shanping1()
    {
        print("shanb");
        gameObject.animation.Play("shanpin1");
    }

    /// <summary>
    /// Starts the two-stage reveal: it records the start time, switches to the transparent shader
    /// and sets the colour to fk[1] so the fade begins there.
    /// </summary>
    public virtual void go()
    {
        time = Time.time;
        renderer.material.shader = shader1;
        renderer.material.color = fk[1];
        chuchange = true;
    }

    public virtual void Main() {}
}
