/*
 * Turns the child objects of this transform into one NGUI toggle group and reports which toggle
 * was switched on. Add fits each child with a UIToggle, or reuses the one it has, sets its group
 * and hooks OnActivate to its onChange. OnActivate stores the item that was switched on in current
 * and invokes OnItemSelected. Init registers every direct child and switches the first registered
 * toggle on, and ReSet repositions an attached UIGrid and switches the first child on again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 一组check box
/// </summary>
[AddComponentMenu("NGUI/GameKit/UICheckboxRoot")]
public class UICheckboxRoot : MonoBehaviour
{
	public bool includeInactive = false;

    private UIToggle current = null;

    public delegate void DelegateOnItemSelected(UIToggle cb);

    public DelegateOnItemSelected OnItemSelected = null;

    public int toggleGroup = 1;
    public int depthCheckSprite = 5;
    public GameObject checkSprite = null;
    public bool startInit = false;
    private float xScaleCheckSprite;
    private float yScaleCheckSprite;

    private float zPosCheckSprite;

    /// <summary>
    /// Captures the check sprite's starting scale and depth position once, before any Init.
    /// </summary>
    void Awake()
    {
        if (checkSprite != null)
        {
            xScaleCheckSprite = checkSprite.transform.localScale.x;
            yScaleCheckSprite = checkSprite.transform.localScale.y;
            zPosCheckSprite = checkSprite.transform.localPosition.z;
        }
    }

    ArrayList items = new ArrayList();

	// 开始初始化
	void Start () 
	{
		if(startInit)
			this.Init();
	}

    // 每个 checkbox 当状态为：选中状态下，该函数触发
	void OnActivate ()
	{
		// UIToggle.current is the toggle whose onChange is firing. Turning a toggle off is
		// ignored, so current keeps the last item that was switched on.
		bool check = UIToggle.current.value;
		if(check)
		{
		    current = UIToggle.current;

			if(current != null)
			{
				if(OnItemSelected != null)
				{
					OnItemSelected(current);
				}
			}
		}
	}

    public void SelectCur()
    {
        if (current != null)
        {
            if (OnItemSelected != null)
            {
                OnItemSelected(current);
            }
        }
    }

    public UIToggle GetCurrentChecked()
    {
        return current;
    }
    int count = 0;
    public void Init()
    {
        count = 0;
        // Only direct children are visited. The first child for which Add returns a toggle is
        // switched on, which fires OnActivate through its onChange.
        foreach (Transform toggle in transform)
        {
            UIToggle uiToggle = this.Add(toggle.gameObject);
            if (uiToggle != null)
            {
                count++;
                if (count == 1)
                {
                    uiToggle.value = true;
                }
            }
        }
    }

    public UIToggle Add(GameObject gobj)
    {
        UIToggle t = null;
		Transform childTrans = gobj.transform;

		// Children that carry a UIBtnAction get no toggle. A child without a UIToggle gets none
		// either when no checkSprite prefab is set, and in both cases null is returned.
		if(childTrans.GetComponent<UIBtnAction>() == null)
        {
			UIToggle toggle_ = childTrans.GetComponent<UIToggle>();
			if(toggle_ == null)
			{
	            if (checkSprite != null)
	            {
					GameObject goCheck = NGUITools.AddChild(childTrans.gameObject, checkSprite);
					UISprite checkSprite_ = goCheck.GetComponent<UISprite>();
	                checkSprite_.depth = depthCheckSprite;
		            UIToggle toggle = childTrans.gameObject.AddComponent<UIToggle>();
		            t = toggle;
			        toggle.activeSprite = checkSprite_;
					toggle.durTime = 0.05f;
			        toggle.group = toggleGroup;
					// OnActivate is bound by its name, so renaming that method breaks the hook.
					toggle.onChange.Add(new EventDelegate(this, "OnActivate"));
	            }
			}
			else
			{
				toggle_.group = toggleGroup;
				// Calling Add again on a child that already has a toggle adds another OnActivate
				// binding.
				toggle_.onChange.Add(new EventDelegate(this, "OnActivate"));
				t = toggle_;
			}
        }

		if(childTrans.GetComponent<DragDropContainer>()==null)
		{
			childTrans.gameObject.AddComponent<UIDragPanelContents>();
		}
        // Every child is recorded, including ones that received no toggle, so GetItem and GetCount
        // count them too.
        items.Add(gobj);
        return t;
    }

    public GameObject GetItem(int index)
    {
        return items[index] as GameObject;
    }

    public int GetCount()
    {
        return items.Count;
    }

    /// <summary>
    /// remove item
    /// </summary>
    public void Remove(string childname)
    {
        GameObject gobj = GTools.GetGameObjectInChildByPathSimple(this.gameObject, childname);
        if (gobj != null)
        {
            items.Remove(gobj);
            gobj.transform.parent = null;
            DestroyObject(gobj);
        }
        else
            Debug.LogError("Error!");
    }

    /// <summary>
    /// remove item
    /// </summary>
    public void Remove(GameObject gobjChild)
    {
        if (gobjChild != null)
        {
            items.Remove(gobjChild);
            gobjChild.transform.parent = null;
            DestroyObject(gobjChild);
        }
    }

    public bool ReSet()
    {
        bool isExist = false;
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            StartCoroutine(CoGridReposition(grid));
            
        }
        if (checkSprite != null)
        {
            // Only with a checkSprite and at least one child does this return true and switch the
            // first child's toggle on.
            if (transform.GetChildCount() > 0)
            {
                isExist = true;
                UIToggle toggle = transform.GetChild(0).GetComponent<UIToggle>();
                if (toggle != null)
                    toggle.value = true;     
            }

        }   
        return isExist;
    }
    
    IEnumerator CoGridReposition(UIGrid uiGrid)
    {
        // Yielding a non-null value makes Unity resume the coroutine on the next frame, so the
        // grid repositions after this frame's changes.
        yield return 1;
        uiGrid.Reposition();
    }
}
