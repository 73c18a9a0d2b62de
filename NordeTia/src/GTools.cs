/*
 * Static helpers for a Unity scene built with NGUI. They load prefabs from Resources (the asset
 * itself, an instantiated copy, or a copy placed under a parent), find child transforms by name or
 * slash-separated path, and attach BtnRequset objects built from BtnAction values to UIBtnAction
 * components. They also map a 3D object's position onto a 2D camera, set layers and sprites, and
 * format second counts as text. Most lookups return null rather than throwing when the parent or
 * the asset is missing, so callers must check results. The button helpers share one sequence:
 * build a BtnAction, wrap it with CreateBtnRequset, reuse or add a UIBtnAction on the button, and
 * hand it the request.
 */
using UnityEngine;
using System;
using System.IO;

public static class GTools 
{
	#region LoadResourcesObj
	/// <summary>
	/// Loads the asset at the Resources path and instantiates a copy, returning null when nothing
	/// is found there. The clone is cast with as, so an asset that is not a GameObject is still
	/// instantiated, but the method returns null for it.
	/// </summary>
	public static GameObject LoadResourcesGameObject(string path)
	{
		UnityEngine.Object loadPrefab = Resources.Load(path);
		if(loadPrefab == null){
			return null;
		}else{
			return path == null ? null : UnityEngine.Object.Instantiate(loadPrefab) as GameObject;
		}
	}
	/// <summary>
	/// Returns the loaded prefab asset itself, not a copy. The result is null if the path holds
	/// nothing or holds an asset that is not a GameObject. Callers place it in the scene through a
	/// helper that instantiates it, as AddNGUIChild does with NGUITools.AddChild.
	/// </summary>
	public static GameObject LoadResourcePrefab(string path)
	{
		GameObject loadPrefab = Resources.Load(path) as GameObject;
		return loadPrefab == null ? null : loadPrefab;
	}
    

    /// <summary>
    /// Forwards to AddNGUIChild with the arguments in the other order.
    /// </summary>
    public static GameObject LoadResourcesGameUI(string path, GameObject gParent)
    {
        return AddNGUIChild(gParent, path);
    }

    /// <summary>
    /// AddNGUIChild
    /// </summary>
    /// <param name="gobjParent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static GameObject AddNGUIChild(GameObject gobjParent,string path)
    {
        // Returns null when either the parent is null or the prefab cannot be loaded. Otherwise
        // NGUITools.AddChild creates the copy under gobjParent from the prefab asset.
        GameObject obj = null;
        GameObject go = GTools.LoadResourcePrefab(path);
        if (gobjParent != null && go != null)
        {           
            obj = NGUITools.AddChild(gobjParent, go);
        }
        else
        {
        }

        return obj;
    }

    /// <summary>
    /// GetGameObjectInChild
    /// </summary>
    /// <param name="gobjParent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static GameObject GetGameObjectInChild(GameObject gobjParent, string path)
    {
        // GameObject form of GetTransformInChild: a null parent and a missing child both give
        // null.
        GameObject obj = null;
        Transform trans = GetTransformInChild(gobjParent, path);
        if (trans != null)
        {
            obj = trans.gameObject;   
        }
         
        return obj;
    }

    /// <summary>
    /// GetComponentInChild
    /// </summary>
    /// <param name="gobjParent"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Transform GetTransformInChild(GameObject gobjParent, string path)
    {
        Transform child = null;
        if (gobjParent != null)
        {
            // FindChild searches below this transform by name, and a name containing '/' descends
            // through several levels in one call.
            child = gobjParent.transform.FindChild(path);
        }
        return child;
    }

    public static void DebugLog(string content)
    {
        // Only the exact mode string "debug" prints; any other value of GameDefine.Game_Model
        // silences these messages.
        if (GameDefine.Game_Model == "debug")
        {
            Debug.Log(content);
        }
    }

	#endregion

	#region LoadResourcesObj
    /// <summary>
    /// Setting transform.parent keeps the clone's world position, so localPosition is assigned
    /// afterwards to place it at (x, y, z) relative to the parent. gobjParent must be non-null
    /// whenever the load succeeds, because it is read without a check.
    /// </summary>
    public static GameObject LoadResourcesGameObject(string path, GameObject gobjParent, float x, float y, float z)
    {
        GameObject obj = null;
        obj = GTools.LoadResourcesGameObject(path);
        if (obj != null)
        {
            obj.transform.parent = gobjParent.transform;
            obj.transform.localPosition = new Vector3(x, y, z);
        }

        return obj;
    }

    /// <summary>
    /// Same as the overload above, minus the repositioning: the clone keeps its world position
    /// under the new parent. gobjParent must be non-null when the load succeeds.
    /// </summary>
    public static GameObject LoadResourcesGameObject(string path, GameObject gobjParent)
    {
        GameObject obj = null;
        obj = GTools.LoadResourcesGameObject(path);
        if (obj != null)
        {
            obj.transform.parent = gobjParent.transform;
        }
        return obj;
    }
    #endregion

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens or braces.
    /// </summary>
    public static string GetGUID()
    {
        string mGUID =  System.Guid.NewGuid().ToString("N");
        return mGUID;
    }
    #region Path

    /// <summary>
    /// Uses a single FindChild call, so path may be a plain name or a slash-separated path. Returns
    /// null for a null parent, for a missing child, or for a child that has no T component.
    /// </summary>
    public static T GetComponentInChildByPath<T>(GameObject gobjParent, string path,bool throwexception=true) where T: Component
    {
        
        Component com = null;
        if(gobjParent==null)
            return null;
        Transform trans = GetTransformInChildByPathSimple(gobjParent,path,false);
        if (trans != null)
        {
            com = trans.gameObject.GetComponent<T>();

        }
        else
        {
        
        }
        
        // com is declared as Component, so the as T cast restores the generic type of whatever
        // GetComponent<T> returned.
        return com as T;
    }

    public static Transform GetTransformInChildByPath(GameObject gobjParent, string path)
    {
        Transform trans = null;
        if(gobjParent==null)
            return trans;
        // Walks the path one segment at a time from the parent. Once a segment misses, trans stays
        // null and the remaining segments are skipped, so the result is null. For "Panel/Btn",
        // Panel is found under the parent and then Btn under Panel. path must not be null, because
        // Split is called on it.
        string[] strs = path.Split('/');
        trans = gobjParent.transform;
        foreach (string str in strs)
        {
            if (trans == null)
            {
                continue;
            }
            trans = trans.FindChild(str);
        }

        if (trans == null)
        {
        }
        return trans;
    }


    /// <summary>
    /// Differs from GetTransformInChildByPath only in passing the whole path to one FindChild call
    /// instead of splitting it. The result is null when the parent is null or no child matches.
    /// </summary>
    public static Transform GetTransformInChildByPathSimple(GameObject gobjParent, string path,bool throwexception=false)
    {
        Transform trans = null;
        if (gobjParent != null)
        {
            trans = gobjParent.transform.FindChild(path);
        }
        if (trans == null)
        {
        }
        return trans;
    }

	/// <summary>
	/// GameObject form of GetTransformInChildByPathSimple; null when the transform lookup fails.
	/// </summary>
	public static GameObject GetGameObjectInChildByPathSimple(GameObject gobjParent, string path)
    {
        GameObject obj = null;
        Transform trans = GetTransformInChildByPathSimple(gobjParent, path);
        if (trans != null)
        {
            obj = trans.gameObject;   
        }
        return obj;
    }
    #endregion

    #region BtnAction
    /// <summary>
    /// 添加按钮事件
    /// </summary>
    /// <param name="gobjBtn"></param>
    /// <param name="btnType"></param>
    /// <param name="gameState"></param>
    /// <param name="mRequest"></param>
    public static void AddBtnAction(GameObject gobjBtn, EBtnType btnType, int gameState, string mRequest = null)
    {
        // Builds the request from btnType, gameState and the optional mRequest. Any UIBtnAction
        // already on the button is reused, so calling this again replaces the request rather than
        // adding a second component. A null button is ignored without a log.
        if (gobjBtn != null)
        {
            BtnAction mBtnAction = new BtnAction(btnType, gameState, mRequest);
            BtnRequset mBtnRequset = CreateBtnRequset(mBtnAction);

            UIBtnAction mUIBtnAction = gobjBtn.GetComponent<UIBtnAction>();
            if (mUIBtnAction == null)
            {
                mUIBtnAction = gobjBtn.AddComponent<UIBtnAction>();
            }
            mUIBtnAction.SetBtnRequset(mBtnRequset);
        }
        else
        {
        }


    }

    /// <summary>
    /// Same steps as the int overload, but the GameViewState is cast to int, and a null button is
    /// reported with Debug.LogError.
    /// </summary>
    public static void AddBtnAction(GameObject gobjBtn, EBtnType btnType, NordeTia.GameViewState gameState, string mRequest = null)
    {
        if (gobjBtn != null)
        {
            BtnAction mBtnAction = new BtnAction(btnType, (int)gameState, mRequest);
            BtnRequset mBtnRequset = CreateBtnRequset(mBtnAction);

            UIBtnAction mUIBtnAction = gobjBtn.GetComponent<UIBtnAction>();
            if (mUIBtnAction == null)
            {
                mUIBtnAction = gobjBtn.AddComponent<UIBtnAction>();
            }
            mUIBtnAction.SetBtnRequset(mBtnRequset);
        }
        else
        {
            Debug.LogError("gobjBtn is NULL");
        }


    }
    /// <summary>
    /// Builds the request the same way as AddBtnAction but passes it to SetBtnRequestPressDown
    /// instead of SetBtnRequset. Unlike the press-up variant, mRequest has no default here.
    /// </summary>
    public static void AddBtnActionPressDown(GameObject gobjBtn, EBtnType btnType, NordeTia.GameViewState gameState, string mRequest)
    {
        if (gobjBtn != null)
        {
        	BtnAction mBtnAction = new BtnAction(btnType, (int)gameState, mRequest);
        	BtnRequset mBtnRequset = CreateBtnRequset(mBtnAction);
        	UIBtnAction mUIBtnAction = gobjBtn.GetComponent<UIBtnAction>();
            if (mUIBtnAction == null)
            {
                mUIBtnAction = gobjBtn.AddComponent<UIBtnAction>();
            }  	
        	mUIBtnAction.SetBtnRequestPressDown(mBtnRequset);
        }
        else
        {
            Debug.LogError("gobjBtn is NULL");
        }
    }
    /// <summary>
    /// Press-up counterpart, passing the request to SetBtnRequestPressUp.
    /// </summary>
    public static void AddBtnActionPressUp(GameObject gobjBtn, EBtnType btnType, NordeTia.GameViewState gameState, string mRequest = null)
    {
         if (gobjBtn != null)
        {
        	BtnAction mBtnAction = new BtnAction(btnType, (int)gameState, mRequest);
        	BtnRequset mBtnRequset = CreateBtnRequset(mBtnAction);
        	UIBtnAction mUIBtnAction = gobjBtn.GetComponent<UIBtnAction>();
        			
            if (mUIBtnAction == null)
            {
                mUIBtnAction = gobjBtn.AddComponent<UIBtnAction>();
            }  	
        	mUIBtnAction.SetBtnRequestPressUp(mBtnRequset);
        }
        else
        {
            Debug.LogError("gobjBtn is NULL");
        }
    }
    public static void RemoveBtnAction(GameObject gobjBtn)
    {
        if (gobjBtn != null)
        {
           // Clears the request by passing null. The button must already carry a UIBtnAction,
           // because the GetComponent result is used without a check.
           UIBtnAction mUIBtnAction =  gobjBtn.GetComponent<UIBtnAction>();
            mUIBtnAction.SetBtnRequset(null);
        }
        else
        {
        }
    }

    /// <summary>
    /// CreateBtnRequset
    /// </summary>
    /// <param name="requset"></param>
    /// <returns></returns>
    public static BtnRequset CreateBtnRequset(BtnAction requset)
    {

        // With only a request given, the close-view action is left null.
        BtnRequset mRequset = new BtnRequset();
        mRequset.mBtn_Request = requset;
        mRequset.mBtn_CloseView = null;
        return mRequset;

    }

    /// <summary>
    /// Pairs the request with an explicit close-view action; either argument may be null.
    /// </summary>
    public static BtnRequset CreateBtnRequset(BtnAction requset, BtnAction closeView)
    {

        BtnRequset mRequset = new BtnRequset();
        mRequset.mBtn_Request = requset;
        mRequset.mBtn_CloseView = closeView;
        return mRequset;

    }

    public static BtnRequset CreateBtnRequset(BtnAction requset, int closeViewState)
    {

        // closeViewState is wrapped in a BTN_TYPE_LOCAL action built with the two-argument
        // BtnAction constructor.
        BtnAction closeView = new BtnAction(EBtnType.BTN_TYPE_LOCAL, closeViewState);
		BtnRequset mRequset = new BtnRequset();
        mRequset.mBtn_Request = requset;
        mRequset.mBtn_CloseView = closeView;
        return mRequset;
    }

    /// <summary>
    /// Close-only request: mBtn_Request is null, and the close action is a BTN_TYPE_LOCAL BtnAction
    /// for closeViewState.
    /// </summary>
    public static BtnRequset CreateBtnRequset(int closeViewState)
    {

        BtnAction closeView = new BtnAction(EBtnType.BTN_TYPE_LOCAL, closeViewState);
        BtnRequset mRequset = new BtnRequset();
        mRequset.mBtn_Request = null;
        mRequset.mBtn_CloseView = closeView;
        return mRequset;
    }
    #endregion


    #region Obj2d_3d
    public static void SetGameObjMaterial(GameObject gobj, string materialName)
    {
        // Loads the material from the Materials folder under Resources and clones it, so each
        // object gets its own copy. gobj must have a MeshRenderer, because the component is used
        // without a check.
        Material material =  UnityEngine.Object.Instantiate(Resources.Load("Materials/" + materialName)) as Material;
        if (material != null)
        {
            MeshRenderer mMeshRenderer = gobj.GetComponent<MeshRenderer>();

            mMeshRenderer.material = material;
        }
        else
        {
        }
    }

    public static void SetUIPosBy3DGameObj(GameObject gobj2d, GameObject gobj3d, Camera camer3d,Camera camera2d, Vector3 offset)
    {
        // Projects the 3D object with the 3D camera into viewport space (0 to 1 across the view,
        // with z as the distance from that camera). The second call maps that point back to world
        // space through the 2D camera. For example, an object at the centre of the 3D view gives
        // (0.5, 0.5, d) and lands at the centre of the 2D camera's view. z is then forced to 0
        // before the offset is added.
        Vector3 _vector3 = camer3d.WorldToViewportPoint(gobj3d.transform.position);
        Vector3 mPos = camera2d.ViewportToWorldPoint(_vector3);
        mPos.z = 0f;
        gobj2d.transform.position = mPos + offset;
    }

    /// <summary>
    /// Computes the same position SetUIPosBy3DGameObj assigns, but returns it without moving
    /// anything.
    /// </summary>
    public static Vector3 GetUIPosBy3DGameObj(GameObject gobj3d, Camera camer3d, Camera camera2d, Vector3 offset)
    {
        Vector3 _vector3 = camer3d.WorldToViewportPoint(gobj3d.transform.position);
        Vector3 mPos = camera2d.ViewportToWorldPoint(_vector3);
        mPos.z = 0f;
        return mPos + offset;
    }

    /// <summary>
    /// Shortcut with no offset.
    /// </summary>
    public static Vector3 GetUIPosBy3DGameObj(GameObject gobj3d, Camera camer3d, Camera camera2d)
    {
        return GetUIPosBy3DGameObj(gobj3d, camer3d, camera2d, Vector3.zero);
    }
    #endregion

    #region UIFunction
    /// <summary>
    /// 設置層
    /// </summary>
    /// <param name="gobj"></param>
    /// <param name="name"></param>
    public static void ChangeLayersRecursively(GameObject gobj,string name)
    {
        // Sets the named layer on gobj and, through the Transform overload, on every descendant.
        // Any exception raised during the walk is logged, not rethrown.
        try
        {
            if (gobj != null)
            {
                gobj.layer = LayerMask.NameToLayer(name);

                foreach (Transform item in gobj.transform)
                {
                    item.gameObject.layer = LayerMask.NameToLayer(name);
                    ChangeLayersRecursively(item, name);

                }
            }
            else
            {
                
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
		
		
    /// <summary>
    /// Recursive step, depth first: sets trans and then each child before descending into that
    /// child. A null trans is caught and only logged.
    /// </summary>
    public static void ChangeLayersRecursively(Transform trans, string name)
    {
        try
        {
	        trans.gameObject.layer = LayerMask.NameToLayer(name);
	
	        foreach (Transform item in trans)
	        {
				item.gameObject.layer = LayerMask.NameToLayer(name);
				ChangeLayersRecursively(item, name);
	        }
           
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Changes the sprite name on the NGUI UISprite. Nothing happens when obj is null or has no
    /// UISprite.
    /// </summary>
    public static void SetGameObjectSprite(GameObject obj, string spriteName)
    {
        if(obj != null)
        {
            UISprite mSprite = obj.GetComponent<UISprite>();
            if(mSprite != null)
            {
                mSprite.spriteName = spriteName;
            }
        }else{
        }
    }

    public static string FormatTime(int seconds)
    {
        string res;
        // Negative input gives all zeros. Each part is padded to two digits, and hours are not
        // capped at 24. For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds, so
        // "01:02:05", while 90000 gives "25:00:00".
        if (seconds < 0)
        {
            res = "00:00:00";
        }
        else
        {
            int hours = (int)(seconds / 3600);
            string d1 = (hours < 10) ? "0" + hours.ToString() : hours.ToString();

            int mins  = (int)((seconds % 3600) / 60);
            string d2 = (mins < 10) ? "0" + mins.ToString() : mins.ToString();
            int secs = (int)(seconds % 3600) % 60;
            string d3 = (secs < 10) ? "0" + secs.ToString() : secs.ToString();

            res = d1 + ":" + d2 + ":" + d3;
        }

        return res;
    }

    /// <summary>
    /// Returns a single unit, the largest non-zero one among days, hours and minutes, with its unit
    /// word appended. Zero or negative input returns the fixed all-zero string.
    /// </summary>
    public static string FormatTime2(int seconds)
    {
        string res = string.Empty;

        if (seconds <= 0)
        {
            res = "0天0时0分";
        }
        else
        {
            int days = 0;
            int hours = 0;
            int minute = 0;
            int day = 3600 * 24;
            int hour = 3600;
            int min = 60;
            // Worked values: 90061 gives days = 1, so the day form; 7260 gives days 0 and hours 2,
            // so the hour form. For 59, minute = (59 % 3600) / 60 = 0, so the result is the minute
            // form with 0.
            days = (int)(seconds / day);
            hours = (int)((seconds % day) / hour);
            minute = (int)((seconds % hour) / min);
            if (days > 0)
            {
                res = days + "天";
            }
            else if (hours > 0)
            {
                res = hours + "小时";
            }
            else
            {
                res = minute + "分种";
            }

        }
        return res;
    }
		
	/// <summary>
	/// Instantiates the model under objParent, which must be non-null. It then scans the direct
	/// children, skipping any named "effect", for an Animation in each child's subtree; the loop
	/// does not stop early, so the last matching child wins. A TrailList is added on that
	/// Animation's object and given every TrailRenderer beneath it. The model is returned even when
	/// no Animation is found.
	/// </summary>
	public static GameObject LoadHeroModel(string name,GameObject objParent)
	{
		Animation animationMC = null;
		GameObject loadPrefab = GTools.LoadResourcesGameObject(name, objParent);
		if (loadPrefab == null)
			return null;
						for (int i = 0; i < loadPrefab.transform.GetChildCount(); i++) {
							Transform item = loadPrefab.transform.GetChild(i);  
								if(item.name != "effect" && item.GetComponentInChildren<Animation>() != null)
								{
									animationMC = item.GetComponentInChildren<Animation>();
								}
						}
		if (animationMC != null) {
		TrailList trailList = animationMC.gameObject.AddComponent<TrailList>();
		
		trailList.trs = animationMC.GetComponentsInChildren<TrailRenderer>();
		}
		
		return loadPrefab;
	}
	
	/// <summary>
	/// Finds the Animation with the same child scan as LoadHeroModel, makes the clip of the state
	/// called name its default clip, and plays it. name must match a state on that Animation,
	/// because the indexer result is used without a check.
	/// </summary>
	public static void playAnimation(GameObject obj, string name)
	{
		Animation animationMC = null;
			
		for (int i = 0; i < obj.transform.GetChildCount(); i++) {
			Transform item = obj.transform.GetChild(i); 
			if(item.name != "effect" && item.GetComponentInChildren<Animation>() != null)
				animationMC = item.GetComponentInChildren<Animation>();
			
		}
		
		if(animationMC != null)
		{
			animationMC.clip = animationMC[name].clip;
			animationMC.Play();
		}
	}
	
	/// <summary>
	/// Adds a copy of prefab under parent, then copies the prefab's world position, rotation and
	/// local scale onto the copy. The copy's UIBtnAction receives the prefab's current request, so
	/// prefab must carry a UIBtnAction.
	/// </summary>
	public static GameObject NGuiBtnCopy(GameObject parent, GameObject prefab)
	{
		GameObject gameobjcet = NGUITools.AddChild(parent,prefab);
		
		gameobjcet.transform.position = prefab.transform.position;
		gameobjcet.transform.rotation = prefab.transform.rotation;
		gameobjcet.transform.localScale = prefab.transform.localScale;

		UIBtnAction btnPrefab = prefab.GetComponent<UIBtnAction>();
		
		UIBtnAction mUIBtnAction = gameobjcet.GetComponent<UIBtnAction>();
					
		if(mUIBtnAction == null)
		{
			mUIBtnAction = gameobjcet.AddComponent<UIBtnAction>();
		}

	
		mUIBtnAction.SetBtnRequset(btnPrefab.GetBtnRequest());		

		return gameobjcet;
	}
	
	/// <summary>
	/// Linear search for the first index of ivalue, or -1 if it is absent; arr must not be null.
	/// For example, {4, 7, 7} searched for 7 gives 1.
	/// </summary>
	public static  int  FindIntValInArr(int[] arr, int ivalue)
	{
	    int index = -1;
	    for (int i = 0; i < arr.Length; i++) {
	    	if (arr[i] == ivalue) {
	    	    index = i;
	    	    break;
	    	}
	    }
	    return index;
	}

	#endregion
    
}
