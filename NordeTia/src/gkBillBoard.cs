/*
 * Turns the object each frame to the camera's orientation and can also act as a pressable button.
 * On mouse down it scales up, then watches whether the held pointer stays over its collider and
 * scales back when it leaves or returns. A release over the collider plays a sound and waits
 * before the press ends. Start places it above a tracked object's box collider. MaterialIdx swaps
 * the shared material. All timing uses realtimeSinceStartup.
 */
using UnityEngine;
using System.Collections;

public class gkBillBoard : MonoBehaviour 
{
	public Material [] materials;
    public Camera viewCamera;
    public GameObject trackObj;
    private bool buttonDown = false;
    public AudioClip buttonPressedSound = null;
    public bool isButton = false;

    /// <summary>
    /// -1 means no material has been chosen.
    /// </summary>
    private int _materialIdx = -1;
    public float targetScale = 1.1f;
    public float scaleTime = 0.05f;
    public float pressedWaitTime = 0.3f;

    public bool isBillBoard = true;
    // -1 不设置; 0, 1, ..., 起始0
    public int MaterialIdx
    { 
        get
        {
            return _materialIdx;
        }
        set
        { // if -1, no set
            if(_materialIdx != value)
            {
                _materialIdx = value;
                // An out-of-range index is still stored but leaves the material unchanged; an
                // in-range one also enables the box colliders.
                if( _materialIdx >= 0 && _materialIdx < materials.Length)
                {
                    GetComponent<MeshRenderer>().sharedMaterial = materials[_materialIdx];
                    gkUtility.ActiveBoxCollider(gameObject, true);
                }
            }
        }
    }

	// Use this for initialization
	void Start () 
    {
        if(trackObj != null)
        {
            if(trackObj.GetComponentInChildren<BoxCollider>() != null)
            {
                Bounds bound = trackObj.GetComponentInChildren<BoxCollider>().bounds;

                // Sits at the collider centre raised by its full height; for example, centre y 1
                // and size y 2 give y 3, one unit above the top.
                Vector3 newpos = bound.center + new Vector3(0, bound.size.y, 0);
                transform.position = newpos;
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(viewCamera != null && isBillBoard)
        {
            Quaternion lookrot = transform.rotation;
            // Aligns the object's forward axis opposite the camera's forward, so every billboard
            // is parallel to the view plane rather than aimed at the camera position.
            lookrot.SetLookRotation(-viewCamera.transform.forward);
            transform.rotation = lookrot;
        }
    }

    void OnMouseDown()
    {
        if (isButton)
        {
            StartCoroutine(coHandleButtonPress());
        }
    }

    IEnumerator coHandleButtonPress()
    {
        // buttonDown stays true until the whole press sequence, including the final wait, is over.
        buttonDown = true;
        bool buttonPressed = true;
        Vector3 defaultScale = transform.localScale;
        
        // A targetScale of exactly 1 skips every scale tween.
        if(targetScale != 1.0f)
        {
            yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
        }
        
        // Raycasts against this collider each frame while the left button is held; viewCamera must
        // be assigned here.
        while (Input.GetMouseButton(0))
        {
            Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hitInfo;

            bool colliderHit = collider.Raycast(ray, out hitInfo, 100000000);

            // Tweens only on a state change: leaving shrinks the object, and re-entering grows it
            // again.
            if (buttonPressed && !colliderHit)
            {
                if (targetScale != 1.0f)
                {
                    yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
                }
                buttonPressed = false;
            }
            else if (!buttonPressed && colliderHit)
            {
                if (targetScale != 1.0f)
                {
                    yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
                }
                buttonPressed = true;
            }
            yield return 0;
        }
        
        // Only a release over the collider counts as a press; the post-press wait is skipped if
        // the object was deactivated.
        if (buttonPressed)
        {
            if (targetScale != 1.0f)
            {
                yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
            }

            PlaySound(buttonPressedSound);
            if (gameObject.active)
            {
                yield return StartCoroutine(LocalWaitForSeconds(pressedWaitTime));
            }
        }
        buttonDown = false;
    }
    //Coroutines, time measured on Time.realtimeSinceStartup
    IEnumerator LocalWaitForSeconds(float seconds)
    {
        // Real time keeps the wait running even when Time.timeScale is 0.
        float t0 = Time.realtimeSinceStartup;
        float s = 0;
        while (s < seconds)
        {
            yield return 0;
            s = Time.realtimeSinceStartup - t0;
        }
    }
    void PlaySound(AudioClip source)
    {
        // Needs both an AudioSource on this object and a clip.
        if (audio && source)
        {
            audio.PlayOneShot(source);
        }
    }
    IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale)
    {
        float t0 = Time.realtimeSinceStartup;
        Vector3 scale = defaultScale;
        float s = 0;
        while (s < scaleTime)
        {
            // For example, with scaleTime 0.05 and s 0.025 the scale is halfway; the loop exits
            // before t reaches 1, so the line after it snaps to endScale.
            float t = Mathf.Clamp01(s / scaleTime);
            float scl = Mathf.Lerp(startScale, endScale, t);
            scale = defaultScale * scl;
            transform.localScale = scale;
            yield return 0;
            s = Time.realtimeSinceStartup - t0;
        }
        transform.localScale = defaultScale * endScale;
    }
}
