// Stand-in of the NGUI HUD Text add-on's HUDText component: the game only looks it up.
using UnityEngine;

public class HUDText : MonoBehaviour
{
}
