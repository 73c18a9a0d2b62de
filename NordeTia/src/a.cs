using UnityEngine;using System.Collections;public class a:MonoBehaviour {void Start () {}void Update () {	if(Input.GetKeyDown("x")){	this.gameObject.animation.Play("chuchang");}}}
