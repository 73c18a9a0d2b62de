using UnityEngine;using System.Collections;public class itweensat:MonoBehaviour {void Start () {}void Update () {}}
