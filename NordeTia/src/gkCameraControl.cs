/*
 * Drives a strategy-style camera around camCenter, the ground point that
 * gkUtility.CameraIntersectWithPlaneY returns for the screen centre at height 0, which LateUpdate
 * recomputes every frame. Each Update first advances any timed transition set up by
 * SetCameraState, either the overlook tilt coroutine or a straight fly-to toward lookatpos. Then,
 * while EnableZoomMove is true, it applies pinch or scroll-wheel zoom along the view axis and drag
 * panning limited by ResrtictMoveInRange. Zoom steps and pan speed both scale with the current
 * distance to camCenter.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GameKit/gkCameraControl")]
public class gkCameraControl : MonoBehaviour
{
    public Transform target;
    public Vector3 targetOffset;
    /// <summary>
    /// Both are reset to the live camera-to-camCenter distance at the start of each CameraZoom
    /// call, so zoom steps never build up across frames.
    /// </summary>
    private float currentDistance;
    private float desiredDistance;
    public Vector3 moveCenter;
    /// <summary>
    /// Allowed pan offsets relative to moveCenter: x and z bound the rightward component, y and w
    /// the ground-projected upward component, as checked in ResrtictMoveInRange.
    /// </summary>
    public Vector4 moveRange;
    public Vector3 lookatpos;
    /// <summary>
    /// Seconds left in the current transition; Update counts it down and runs the state's end
    /// handling once it reaches zero or below.
    /// </summary>
    private float cameratime;
    /// <summary>
    /// Finger spacing in pixels from the previous and current pinch frames; olddis is 0 when no
    /// pinch is in progress, so the first pinch frame only records a baseline.
    /// </summary>
    private float olddis;
    private float newdis;
    /// <summary>
    /// Per-second velocity for the fly-to, chosen so the camera covers lookatpos minus its start
    /// position in cameraAnimationMoveTime seconds.
    /// </summary>
    private Vector3 dlookatpos;
    private float _zoomscale;
    private float _dscale;
    public CameraLookAtEndDelegate cameraLookAtEndDelegate;
    public CameraLookAtEndDelegate cameraOverlookEndDelegate;
    /// <summary>
    /// Pan axes from CalculateCameraNormal: the camera's right vector and its up vector flattened
    /// onto the XZ plane.
    /// </summary>
    private Vector3 vector_rightn;
    private Vector3 vector_upn;
    public CameraState cameraState;
    /// <summary>
    /// Camera named "Camera" found by Init; it casts the mouse ray on press.
    /// </summary>
    private Camera m2DCamera;
    private bool isMouseDown;
    public Vector3 camCenter;

    public float distance = 12.0f;
    public float maxDistance = 25;
    public float minDistance = 5;
    public int zoomRate = 40;

    public float panSpeed = 0.3f;

    public float zoomDampening = 5.0f;

    public float sensitivity = 1f;
    private float targetZoomInMax = 2.0f;
    private float targetZoomOutMax = 15.0f;

    public float zoomDistance = 10.0f;



    public float rotateSensity = 200f;

    public float scaleSensity = 0.25f;

    public float cameraAnimationTime = 1f;
    public float cameraAnimationMoveTime = 0.15f;
    public float cameraAnimationDistVY = 0.1f;
    public bool isCameraLookAtFinished = true;

    protected RaycastHit hit;
    private bool _enableZoomMove = true;
    private bool _enablerotate = true;

    public bool EnableZoomMove
    {
        set
        {
            if (_enableZoomMove != value) { _enableZoomMove = value; }
        }
        get { return _enableZoomMove; }
    }

    public bool EnableRotate
    {
        set
        {
            if (_enablerotate != value) { _enablerotate = value; }
        }
        get { return _enablerotate; }
    }
    

    /// <summary>
    /// Requests for the current state are ignored. Normal to overlook and back start the tilt
    /// coroutine; LookAt arms the short cameraAnimationMoveTime timer and other changes the full
    /// cameraAnimationTime, except LookAt to Normal, which keeps the remaining timer.
    /// isCameraEndDone is cleared so Update runs the new state's end step once.
    /// </summary>
    public void SetCameraState(CameraState camState)
    {
        if (cameraState != camState)
        {
            if (cameraState == CameraState.ECameraNormal && camState == CameraState.ECameraOverlook)
            {
                StartCoroutine(coCameraOverLook(true));
            }
            else if (camState == CameraState.ECameraNormal && cameraState == CameraState.ECameraOverlook)
            {
                StartCoroutine(coCameraOverLook(false));
            }
            if (cameraState != CameraState.ECameraLookAt || camState != CameraState.ECameraNormal)
            {
                if (camState == CameraState.ECameraLookAt)
                {
                    cameratime = cameraAnimationMoveTime;
                }
                else
                {
                    cameratime = cameraAnimationTime;
                }
            }
            isCameraEndDone = false;


            cameraState = camState;
            if (camState == CameraState.ECameraLookAt)
            {
                // Velocity comes from the main camera's position at the moment of the switch; e.g.
                // a target 3 units away with cameraAnimationMoveTime 0.15 gives 20 units per
                // second.
                Vector3 ncdir = lookatpos - Camera.mainCamera.transform.position;
                dlookatpos = ncdir / cameraAnimationMoveTime;
            }
        }
    }

    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // camCenter must exist before the first Update uses it for zoom and pan.
        UpdateCameraCenter();
        Init();
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so on first activation Init runs twice; each run
    /// re-measures distance and searches for the camera again.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        //If there is no target, create a temporary target at 'distance' from the cameras current viewpoint
        if (!target)
        {
            GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * distance);
            target = go.transform;
        }

        // distance is overwritten with the real distance to the target, so the inspector value
        // only matters when a temporary target is created.
        distance = Vector3.Distance(transform.position, target.position);
        currentDistance = distance;
        desiredDistance = distance;

        // If several cameras share the name, the last one wins; if none match, m2DCamera keeps its
        // previous value, initially null.
        for (int n = 0; n < Camera.allCameras.Length; n++)
        {
            if (Camera.allCameras[n].name == "Camera")
            {
                m2DCamera = Camera.allCameras[n];
            }
        }
    }

    /// <summary>
    /// Tilts at cameraAnimationDistVY per second for cameraAnimationTime seconds, negated when
    /// returning to normal. The loop exits once stime reaches the duration, so the last call passes
    /// zero or a negative amount that trims the final frame's overshoot; e.g. duration 1 and stime
    /// 1.02 give -0.02 times the rate.
    /// </summary>
    IEnumerator coCameraOverLook(bool isToOverlook)
    {
        float stime = 0f;
        float dv = isToOverlook ? cameraAnimationDistVY : -cameraAnimationDistVY;

        while (stime < cameraAnimationTime)
        {
            float dt = Time.deltaTime;
            gkUtility.CameraRotateOverlook(dv * dt, camCenter);
            stime += Time.deltaTime;
            yield return 0;
        }
        gkUtility.CameraRotateOverlook(dv * (cameraAnimationTime - stime), camCenter);
        if(cameraOverlookEndDelegate != null)
        { cameraOverlookEndDelegate(); }
        Debug.Log("End coCameraOverLook:" + Time.realtimeSinceStartup);
    }

    public delegate void CameraLookAtEndDelegate();

    /// <summary>
    /// Cleared by every state change and set once Update has run that state's completion step, so
    /// the LookAt end delegate fires once per transition.
    /// </summary>
    private bool isCameraEndDone = true;

    void Update()
    {
        // During a transition a LookAt moves the camera along dlookatpos each frame; other states
        // only count down.
        if (cameratime > 0f)
        {
            cameratime -= Time.deltaTime;
            if (cameraState == CameraState.ECameraLookAt)
            {
                Camera.mainCamera.transform.position = Camera.mainCamera.transform.position + dlookatpos * Time.deltaTime;
            }
        }
        else
        {
            if (cameraState == CameraState.ECameraLookAt)
            {
                if (!isCameraEndDone)
                {
                    // Switching back to Normal does not restart the timer, and isCameraEndDone is
                    // set right after, so the Normal branch below does not run for this return.
                    SetCameraState(CameraState.ECameraNormal);
                    if (cameraLookAtEndDelegate != null)
                    { cameraLookAtEndDelegate(); }
                    isCameraEndDone = true;
                }
            }
            else if (cameraState == CameraState.ECameraNormal)
            {
                if (!isCameraEndDone)
                {
                    // Re-enables zoom and pan once the timer for this state has run out.
                    EnableZoomMove = true;
                    isCameraEndDone = true;
                }
            }
            else if (cameraState == CameraState.ECameraOverlook)
            {
                if (!isCameraEndDone)
                    EnableZoomMove = true;
                isCameraEndDone = true;
            }
        }

        // A single-finger drag pans through CameraZoom, so touch panning also depends on this
        // flag.
        if (EnableZoomMove)
        {
            CameraZoom();
            CameraZoomWindows();
            CameraMove();
        }

        // Mouse release ends drag panning started by a press or by StartDrag.
        if (Input.GetMouseButtonUp(0))
        {
            isMouseDown = false;
        }
    }
    private void OnGUI()
    {
        // Escape quits the application.
        if (Input.GetKeyDown("escape")) Application.Quit();
    }

    public void RotateConstant(int direction)
    {
        // direction sets the sign; with rotateSensity 200 the rate is 40 per second times
        // direction.
        gkUtility.CameraRotateInScreenCenter(direction * (rotateSensity * 0.2f) * Time.deltaTime, camCenter);
    }

    /// <summary>
    /// Spreading fingers shortens desiredDistance by 0.3 * deltaTime * zoomRate of itself and
    /// pinching lengthens it by the same fraction, then it is clamped and lerped. E.g. distance 10,
    /// zoomRate 40, deltaTime 0.02: step 0.24 of 10 gives 7.6; with zoomDampening 5 the lerp factor
    /// 0.1 moves current to 9.76.
    /// </summary>
    private void CameraZoom()
    {
        float tmpD = Vector3.Distance(gameObject.transform.position, camCenter);
        currentDistance = tmpD;
        desiredDistance = tmpD;

        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                Vector2 v1 = Input.GetTouch(0).position;
                Vector2 v2 = Input.GetTouch(1).position;
                newdis = Vector2.Distance(v1, v2);

                if (newdis != olddis && olddis != 0f)
                {
                    if (newdis > olddis)
                    {
                        desiredDistance -= 0.3f * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
                    }
                    else
                    {
                        desiredDistance -= -0.3f * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
                    }


                    desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                    currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

                    // The camera is placed back along its own forward axis from camCenter and
                    // shifted by targetOffset, so its rotation is kept and only the distance
                    // changes.
                    transform.position = camCenter - ((transform.rotation * Vector3.forward * currentDistance) + targetOffset);
                }
                
                // The baseline is updated on every moved frame, even when the spacing did not
                // change.
                olddis = newdis;
            }
        }
        else
        {
            // Leaving the two-finger state resets the baseline so the next pinch starts fresh.
            olddis = 0f;

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    CameraMoveInAndroid();
                }
            }
        }
    }

    /// <summary>
    /// Same placement as pinch zoom, but the step is scaled by the wheel axis times 10; a positive
    /// axis moves the camera closer.
    /// </summary>
    private void CameraZoomWindows()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * 10f * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
            desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
            currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

            transform.position = camCenter - (transform.rotation * Vector3.forward * currentDistance + targetOffset);
        }
    }

    public void UpdateCameraCenter()
    {
        // Screen.width / 2 is integer division, so on odd sizes the centre rounds down.
        camCenter = gkUtility.CameraIntersectWithPlaneY(new Vector2(Screen.width / 2, Screen.height / 2),0f);
    }

    /// <summary>
    /// Lets other code begin drag panning without CameraMove seeing a mouse press.
    /// </summary>
    public void StartDrag()
    {
        isMouseDown = true;
    }

    private void CameraMove()
    {
        float distance = Vector3.Distance(gameObject.transform.position, camCenter);
        // Pan speed grows with distance: with sensitivity 1 and maxDistance 25, a camera 20 units
        // away gets 1 + 10/25 = 1.4, times 50 for mouse input.
        float dr = Input.GetAxis("Mouse X") * (sensitivity + (distance - 10f) / maxDistance) * 50;
        float du = Input.GetAxis("Mouse Y") * (sensitivity + (distance - 10f) / maxDistance) * 50;

        // A press only arms dragging; movement is applied on later frames while isMouseDown stays
        // set.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = m2DCamera.ScreenPointToRay(Input.mousePosition);
            bool ishit = true;
            int iLayerMask = 1 << LayerMask.NameToLayer("MainUI")
                           | 1 << LayerMask.NameToLayer("Info2D")
                           | 1 << LayerMask.NameToLayer("Temper2D")
                           | 1 << LayerMask.NameToLayer("UIDialog");
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, iLayerMask))
            {
            }

            if (ishit)
            {
                isMouseDown = true;
            }
        }
        else if (isMouseDown)
        {
            float dt = Time.deltaTime;
            ResrtictMoveInRange(dr * dt, du * dt);
        }
    }

    private void CalculateCameraNormal()
    {
        vector_rightn = Camera.mainCamera.transform.right;
        Vector3 tmpv3 = new Vector3(Camera.mainCamera.transform.up.x, 0f, Camera.mainCamera.transform.up.z);
        // If the camera's up vector is exactly vertical, the flattened vector is zero and vertical
        // panning stops.
        vector_upn = tmpv3.normalized;
    }

    /// <summary>
    /// 限制相机视野中心不偏离moveCenter超过范围
    /// </summary>
    private void ResrtictMoveInRange(float dr, float du)
    {
        // Measures the camera's offset from a reference point behind moveCenter,
        // gkUtility.CameraDistance(0f) along the current forward, and projects it on the pan axes.
        CalculateCameraNormal();

        float tmpd = gkUtility.CameraDistance(0f);
        Vector3 camCenterP = moveCenter - Camera.mainCamera.transform.forward * tmpd;

        Vector3 iniCamPos = Camera.mainCamera.transform.position - camCenterP;

        float rCost = Vector3.Dot(iniCamPos, vector_rightn);
        float uCost = Vector3.Dot(iniCamPos, vector_upn);

        float crCost = rCost - dr;
        float cuCost = uCost - du;

        // Each axis is tested alone: with moveRange.x -5 and .z 5, rCost 4.9 and dr -0.2 give 5.1,
        // so horizontal motion is cancelled while vertical motion may continue.
        if (crCost < moveRange.x || crCost > moveRange.z)
        {
            dr = 0f;
        }
        if (cuCost < moveRange.y || cuCost > moveRange.w)
        {
            du = 0f;
        }

        Camera.mainCamera.transform.position -= vector_rightn * dr + vector_upn * du;
    }

    private void CameraMoveInAndroid()
    {
        float distance = Vector3.Distance(gameObject.transform.position, camCenter);

        // Uses the touch's pixel delta directly, without the factor of 50 that mouse panning
        // applies.
        float dr = Input.GetTouch(0).deltaPosition.x * (sensitivity + (distance - 10f) / maxDistance);
        float du = Input.GetTouch(0).deltaPosition.y * (sensitivity + (distance - 10f) / maxDistance);

        float dt = Time.deltaTime;
        ResrtictMoveInRange(dr * dt, du * dt);
    }

    private bool IsEnlarge(Vector2 lastV1, Vector2 lastV2, Vector2 curV1, Vector2 curV2)
    {
        float subLast = Vector2.Distance(lastV1, lastV2);
        float subCur = Vector2.Distance(curV1, curV2);
        // True when the two points moved further apart.
        if (subLast < subCur) return true; else return false;
    }
    void LateUpdate()
    {
        UpdateCameraCenter();
    }

    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by one turn only, so -400 becomes -40 before clamping, while 800 stays at 440.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    public enum CameraState { ECameraNormal, ECameraOverlook, ECameraLookAt }
}
