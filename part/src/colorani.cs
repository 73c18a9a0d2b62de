/*
 * Runs the same colour logic as the color behaviour, reading its palette from the array named
 * color. lerp fades between color[0] and color[1] over 1/speed seconds. go() starts a transparent
 * fade from color[1] to color[0] at five times the speed. Once alpha reaches 1, that fade switches
 * to the Specular shader and moves towards color[2].
 */
using System;
using UnityEngine;

[Serializable]
public class colorani : MonoBehaviour
{
    public Color[] color;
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
        shader1 = Shader.Find("Transparent/Diffuse");
        shader2 = Shader.Find("Specular");
    }

    public virtual void Update()
    {
        if (lerp)
        {
            if (hide)
            {
                renderer.material.color = Color.Lerp(color[0], color[1], (Time.time - time) * speed);
            }
            else
            {
                renderer.material.color = Color.Lerp(color[1], color[0], (Time.time - time) * speed);
            }
        }

        // Because this block runs second, it overrides the lerp colour when both flags are set. It
        // needs at least three palette entries.
        if (chuchange)
        {
            if (jieduan == 0)
            {
                // The stage switch waits until the alpha reaches 1, so color[0] must be fully
                // opaque for it ever to happen.
                if (renderer.material.color.a < 1)
                {
                    renderer.material.color = Color.Lerp(color[1], color[0], (Time.time - time) * speed * 5);
                }
                else
                {
                    jieduan = 1;
                    renderer.material.shader = shader2;
                    // The clock is reset so the second fade, from color[1] to color[2], starts at
                    // factor zero.
                    time = Time.time;
                }
            }
            else
            {
                renderer.material.color = Color.Lerp(color[1], color[2], (Time.time - time) * speed * 5);
            }
        }
    }

    public virtual void color_effect(int id)
    {
        renderer.material.SetColor("_TintColor", color[id]);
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

    public virtual void go()
    {
        time = Time.time;
        renderer.material.shader = shader1;
        renderer.material.color = color[1];
        chuchange = true;
    }

    public virtual void Main() {}
}
