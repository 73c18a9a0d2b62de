/*
 * Holds six RenderTexture references assigned in the inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class gk2DTexture : MonoBehaviour {

    public RenderTexture card_texture_1;
    public RenderTexture card_texture_2;
    public RenderTexture card_texture_3;
    public RenderTexture card_texture_4;
    public RenderTexture card_texture_5;
    public RenderTexture card_texture_6;
}
