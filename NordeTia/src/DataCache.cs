/*
 * Component with two untyped object fields, data and data2, for any values.
 */
using UnityEngine;

public class DataCache : MonoBehaviour {
    public object data;
	public object data2;
}
