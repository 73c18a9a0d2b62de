/*
 * Empty behaviour: it has only a constructor and an empty Main.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class moveItem : MonoBehaviour
{
    public moveItem()
    {
    }

    public virtual void Main() {}
}
