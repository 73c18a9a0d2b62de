using UnityEngine;
using SimpleJSON;
using System.Collections;

/// <summary>
/// Moves towards whichever stored position is nearest the target and turns to face the target.
/// </summary>
public class gkCameraLookAt : MonoBehaviour
{
    public Transform target;
    public float dampingp = 1f;
    public float dampinga = 3f;
    public ArrayList cameraPosList = new ArrayList();
    private int mincamera = -1;
    private JSONNode jsonData;
    private bool mapLoaded = false;

    void Start()
    {
        // make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    public void SetMapData(JSONNode ajson)
    {
        jsonData = ajson;
        mapLoaded = true;
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        if (!mapLoaded)
        {
            return;
        }
        // Any entry closer than this becomes the first candidate.
        float tmindis = 10000000f;
        int tmin = -1;
        bool isChanged = false;

        if (target == null)
            return;

        for (int i = 0; i < cameraPosList.Count; i++)
        {
            Vector3 tv = ((Vector3)cameraPosList[i]);
            Vector3 ctPos = target.position - tv;

            // Nearness is x plus z distance, with height ignored. With a strict less-than, the
            // first of equal entries wins.
            float tmpDis = Mathf.Abs(ctPos.x) + Mathf.Abs(ctPos.z);
            if (tmpDis < tmindis)
            {
                tmindis = tmpDis;
                tmin = i;

                if (mincamera != i) { mincamera = i; isChanged = true; }
            }
        }

        Vector3 tv1 = (Vector3)cameraPosList[mincamera];
        // Slerp the cameras position between where it is and where it wants to be.
        transform.position = Vector3.Slerp(transform.position, tv1, Time.deltaTime * dampingp);

        // Look at the target. Slerp the camera's rotation between it's forward direction and 
        // the direction it wants to be looking.
        Quaternion tq = Quaternion.LookRotation(target.position - transform.position);
        // Damping times deltaTime is the per-frame blend fraction. Slerp clamps it, so at 1 or
        // more the camera snaps to the goal.
        transform.rotation = Quaternion.Slerp(transform.rotation, tq, Time.deltaTime * dampinga);
    }
}
