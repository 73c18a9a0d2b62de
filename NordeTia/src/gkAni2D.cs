/*
 * Component with an empty gizmo hook for the selected object; it draws nothing and holds no state.
 */
using UnityEngine;

public class gkAni2D : MonoBehaviour {

    void OnDrawGizmosSelected()
    {
    }
}
