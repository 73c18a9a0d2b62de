/*
 * Slides its object along x or y whenever expand changes. The coExpand coroutine moves it frame by
 * frame and then snaps it to the exact distance. Box colliders are disabled during the motion and
 * re-enabled only after expanding. A comparer orders Transforms by world y, and OnDrawGizmos
 * outlines the clip rectangle.
 */
using UnityEngine;
using System.Collections;

public class gkAnimationList : MonoBehaviour 
{
    public class TransformComparerVertial : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            // Sorts in ascending world y, for example 2 against 5 returns -1; the casts throw
            // InvalidCastException for objects that are not Transforms.
            if (((Transform)x).position.y > ((Transform)y).position.y)
                return 1;
            else if (((Transform)x).position.y < ((Transform)y).position.y)
                return -1;
            else
                return 0;
        }
    }

    public bool isVertical = false;
    /// <summary>
    /// Read by OnDrawGizmos as centre (x, y) and size (z, w).
    /// </summary>
    public Vector4 clip;
    public enum DebugInfo
    {
        None,
        Gizmos,
        Geometry,
    }
    [SerializeField]
    DebugInfo mDebugInfo = DebugInfo.Gizmos;

    private bool _isSleeping = true;
    private bool _expand = true;
    /// <summary>
    /// Total distance of one slide; scale is the speed in units per second.
    /// </summary>
    public float dAnimationValue = 20.0f;
    public float scale = 1.0f;

    public bool expand
    {
        get
        {
            return _expand;
        }
        set
        {
            // The object is activated first because a coroutine cannot be started on an inactive
            // GameObject.
            if (_expand != value)
            {
                _expand = value;
                gkUtility.ActiveGameObject(transform.gameObject, true);
                StartCoroutine(coExpand());
            }
        }
    }

    private void SetChildClip()
    {
    }

    IEnumerator coExpand()
    {
        gkUtility.ActiveBoxCollider(transform.gameObject, false);

        float s = 0.0f;
        _isSleeping = false;

        // Expanding gives sd = -scale, and subtracting sd*dt moves the object toward +x or +y;
        // collapsing moves it the other way.
        float sd = (expand ? -1.0f : 1.0f) * scale;
        while (s < dAnimationValue)
        {
            float dtime = Time.deltaTime;
            // s accumulates distance, so with scale 1 and dAnimationValue 20 the loop runs about
            // 20 seconds and usually overshoots by part of one frame's step.
            s += scale * dtime;

            if (isVertical)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - (sd * dtime), transform.position.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x - (sd * dtime), transform.position.y, transform.position.z);
            }

            SetChildClip();

            yield return 0;
        }

        // Undoes the overshoot: expanding with s = 20.3 and d = 20 subtracts 0.3; collapsing adds
        // s - d back the other way.
        if (expand)
        {
            if (isVertical)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - (s - dAnimationValue), transform.position.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x - (s - dAnimationValue), transform.position.y, transform.position.z);
            }
        }
        else
        {
            if (isVertical)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - (dAnimationValue - s), transform.position.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x - (dAnimationValue - s), transform.position.y, transform.position.z);
            }
        }
        _isSleeping = true;

        // Colliders come back only in the expanded state; after collapsing they stay disabled.
        if (expand)
        {
            gkUtility.ActiveBoxCollider(transform.gameObject, true);
        }
        else
        {
            gkUtility.ActiveBoxCollider(transform.gameObject, false);
        }
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnDrawGizmos()
    {
        // The rectangle is drawn at z = 0 in world space.
        if (mDebugInfo == DebugInfo.Gizmos)
        {
            Vector2 size = new Vector2(clip.z, clip.w);
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireCube(new Vector2(clip.x, clip.y), size);
        }
    }
}
