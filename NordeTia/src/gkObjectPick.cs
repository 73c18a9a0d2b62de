/*
 * Lets the user drag a scene object with the left mouse button. A press raycasts from the main
 * camera and remembers the hit collider's transform. While the button is held, each frame moves
 * that transform to where the mouse ray meets the plane y = 0. Release clears the held flag only
 * after that frame's move.
 */
using UnityEngine;

public class gkObjectPick : MonoBehaviour {
    // Use this for initialization
	public GameObject[] ObjList;
	public bool isMouseDown;
	RaycastHit hit;
	Renderer render;
    public Transform trans;
    Vector3 screenPosition;
    Vector3 offset,newpos;
    public Vector3 screenpos;
	public Vector3 selpos;
    Ray raymove;
    bool isObjectSelected;
    float downtime;

    public void buildmenu_view()
    {

    }
 

	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            downtime = Time.time;
        }
        // A press that hits nothing clears isObjectSelected, so nothing moves during that drag.
        if (Input.GetMouseButtonDown(0))
        {
            //select
            print("--------------------------------------"+isMouseDown);
            Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
            isMouseDown=true;
            if (Physics.Raycast(ray, out hit)){
                trans = hit.collider.gameObject.transform;
                isObjectSelected = true;
            }
            else
            {
                isObjectSelected = false;
            }
        }
        if(isMouseDown)
        {
            {
                Camera camera = Camera.mainCamera;
                if (camera != null && isObjectSelected)
                {
                    MovePickObjByHeight(0);
                    MovePickObj();
                    
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isMouseDown = false;
        }
	}
    /// <summary>
    /// Solves o.y + t*d.y = oy for the ray parameter t; with origin height 10 and direction y of
    /// -0.5, t is 20. The new y is 0 whatever oy is, and a horizontal ray gives an infinite or
    /// undefined t.
    /// </summary>
    void MovePickObjByHeight(float oy)
    {

        // Create a ray from the mouse click position
        raymove = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(raymove.origin, raymove.direction*10, Color.yellow, 100, false);
        Vector3 o = raymove.origin;  // 射线的起始点  
        Vector3 d = raymove.direction;              // 射线的方向向量  

        newpos.y = 0;  //抛射体的高度值  
        float t = (oy - o.y) / d.y;              // 时间参数t  
        newpos.x = o.x + t * d.x;                       // 抛射体坐标x  
        newpos.z = o.z + t * d.z;                       // 抛射体坐标z  
        trans.position = newpos;
    }
    /// <summary>
    /// Keeps the object's current screen depth and moves it to the world point under the mouse at
    /// that depth.
    /// </summary>
    void MovePickObj()
    {
        Camera camera = Camera.mainCamera;
        screenPosition = camera.WorldToScreenPoint(trans.position); 
        Vector3 curscreenpos = new Vector3(Input.mousePosition.x,Input.mousePosition.y, screenPosition.z);
        trans.position = camera.ScreenToWorldPoint(curscreenpos);
    }
}
