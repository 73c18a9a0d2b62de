// Stand-in of NGUI's example DragDropContainer component: the game only looks it up.
using UnityEngine;

public class DragDropContainer : MonoBehaviour
{
}
