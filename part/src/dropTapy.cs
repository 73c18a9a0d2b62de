/*
 * Lists four drop kinds, numbered 0 to 3 in declaration order.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public enum dropTapy
{
    drop_card,
    drop_box,
    drop_gold,
    drop_huiji
}
