/*
 * Blinks a material between paired colours. While shan is set, Update ping-pongs between
 * colorStart[id] and colorEnd[id]. The Old coroutine steps through every pair, blinking each for
 * one second and then restoring the saved colour old.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class color_ping : MonoBehaviour
{
    public Color[] colorStart;
    public Color[] colorEnd;
    public bool shan;
    public float duration = 1.0f;
    public int id;
    public Color old;
    public virtual void Update()
    {
        if (shan)
        {
            // id is clamped to the last colorStart index; colorEnd is indexed the same way, so it
            // needs at least as many entries.
            if (id > colorStart.Length - 1)
                id = colorStart.Length - 1;
            // The factor follows global time, not the time blinking began. With duration 1 and
            // Time.time 1.5, PingPong gives 0.5, so t is 0.5.
            float t = Mathf.PingPong(Time.time, duration) / duration;
            renderer.material.color = Color.Lerp(colorStart[id], colorEnd[id], t);
        }
    }

    public virtual void chongzhi()
    {
        renderer.material.color = old;
    }

    public virtual IEnumerator Old()
    {
        // Each pair takes 1.5 s: 1 s of blinking, then 0.5 s showing old.
        for (int i = 0; i < colorStart.Length; i++)
        {
            shan = true;
            id = i;
            yield return new WaitForSeconds(1);
            shan = false;
            chongzhi();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public virtual void Main() {}
}
