/*
 * Splits a set of item GameObjects into numbered child pages, each holding a UIGrid, and shows one
 * page at a time with a "current/total" label. In the normal mode, items are registered with Add
 * and Reset builds every page at once. In the batch mode, Init_Ansy creates empty pages,
 * AddToCurPageAnsy fills the current one and ShowCurPageAnsy reveals it; the page buttons then
 * hand control to the Ansy delegates instead of showing the page themselves. In Single and Multi
 * modes each item gets a UIToggle whose change events go to OnItemActivate, which keeps the
 * selection and raises the select callbacks. Pages are found again by their child name, the
 * 1-based page number as text, so curPageIndex and those names must stay in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 分页列表：子项按页分组放在各自带UIGrid的子物体中，支持单选与多选
/// </summary>
public class UIPageList : MonoBehaviour
{
    /// <summary>
    /// 分页按钮
    /// </summary>
    public UIButton btnPageUp;//单页后退
    public UIButton btnPageDown;//单页前进
    public UIButton btnPageUpQuick;//快速后退
    public UIButton btnPageDownQuick;//快速前进
    /// <summary>
    /// Used only by the quick buttons; a quick move that overshoots is clamped to the first or last
    /// page.
    /// </summary>
    public int step = 5;//一次走几页
    /// <summary>
    /// Written by ShowPage and ShowCurPageAnsy as "current/total", for example "2/5" for page 2 of
    /// 5, so it must be assigned before a page is shown.
    /// </summary>
    public UILabel txtPageNum; //page index

    /// <summary>
    /// 多选单选
    /// </summary>
    public UIButton selectAll;
    public UIButton deselectAll;

    public enum SelectType
    {
        None,//无选择
        Single,//单选
        Multi,//多选
    }
    /// <summary>
    /// list子项
    /// </summary>
    private ArrayList items = new ArrayList();//道具的list
    /// <summary>
    /// Must be above zero, because Reset and Init_Ansy divide by it and use the remainder to size
    /// the last page.
    /// </summary>
    public int numPerPage;//每页容纳个数
    public int cellWidth;//Grid宽度
    /// <summary>
    /// 1-based and equal to the name of the page child it refers to; it is 0 until Reset or
    /// Init_Ansy sets it to 1.
    /// </summary>
    private int curPageIndex = 0;//当前页
    private int allPageCount = 0;//总页数
    /// <summary>
    /// Set only by Init_Ansy; Reset leaves it at 0, so GetItemCountInCurPage reports 0 in the
    /// normal mode.
    /// </summary>
    private int allItemCount = 0;//总数目

    /// <summary>
    /// 分批赋值
    /// </summary>
    public bool isAnsy = false;//是否是分批赋值
    public delegate void DelegateOnPageUp(UIPageList uplThis);
    public delegate void DelegateOnPageDown(UIPageList uplThis);
    public delegate void DelegateOnPageUpQuick(UIPageList uplThis);//快速
    public delegate void DelegateOnPageDownQuick(UIPageList uplThis);//快速

    /// <summary>
    /// Raised by the page buttons in batch mode, after the old page is hidden and curPageIndex
    /// already holds the new page. Each handler receives this list, so it can read the new page
    /// with GetCurPageIndex and fill it.
    /// </summary>
    public DelegateOnPageUp OnPageUpAnsy;
    public DelegateOnPageUp OnPageDownAnsy;
    public DelegateOnPageUpQuick OnPageUpQuickAnsy;//快速
    public DelegateOnPageUpQuick OnPageDownQuickAnsy;//快速

    /// <summary>
    /// 选择回调
    /// </summary>
    public SelectType selectType;
    public delegate void DelegateOnSelect(GameObject gobj);
    public delegate void DelegateOnDeselect(GameObject gobj);
    /// <summary>
    /// isSelect is true for a selection and false for a deselection in multi mode; single mode only
    /// ever reports selections.
    /// </summary>
    public delegate void DelegateOnChangeSelect(UIPageList uplThis,GameObject gobjTarget,bool isSelect);

    public DelegateOnSelect OnItemSelect;//单选
    public DelegateOnDeselect OnItemDeselect;//多选:取消选中
    public DelegateOnChangeSelect OnItemChangeSelect;//选中[包含单选与多选][true: 选中 ,false：取消选中]
    public GameObject checkSprite;
    /// <summary>
    /// Last item selected in single mode. Nothing clears it, so it keeps pointing at that item
    /// after its toggle goes off.
    /// </summary>
    private GameObject curSelectItem;
    /// <summary>
    /// Checked in OnItemActivate. With 3, turning on a fourth item while three are recorded
    /// switches that toggle back off.
    /// </summary>
    public int maxSelect=0; //0:无限制
    /// <summary>
    /// Items currently selected in multi mode, in the order they were turned on.
    /// </summary>
    private ArrayList curSelectItems = new ArrayList();
    /// <summary>
    /// OnItemActivate ignores every toggle change until this is true. It is set by Reset and
    /// ShowCurPageAnsy, so changes fired during setup are neither recorded nor reported.
    /// </summary>
    private bool mStartFinish;

    /// <summary>
    /// Passed to SetCanCallBack on items that start selected. When a toggle reports that it cannot
    /// call back, OnItemActivate skips the callbacks for that one event and sets the flag back to
    /// true.
    /// </summary>
    public bool callBackStartActive = true; 
    /// <summary>
    /// Init
    /// </summary>
    void Start()
    {
        //init button
        btnPageUp.onClick.Add(new EventDelegate(this, "OnPageUp"));
        // btnPageUp above and btnPageDown here are wired unconditionally, so both must be
        // assigned; the four optional buttons below are wired only when set. EventDelegate finds
        // each handler by its method name, so these strings must match the private methods below.
        btnPageDown.onClick.Add(new EventDelegate(this, "OnPageDown"));
        if (btnPageUpQuick != null)
        {
            btnPageUpQuick.onClick.Add(new EventDelegate(this, "OnPageUpQuick"));
        }
        if (btnPageDownQuick != null)
        {
            btnPageDownQuick.onClick.Add(new EventDelegate(this, "OnPageDownQuick"));
        }

        if (selectAll != null)
        {
            selectAll.onClick.Add(new EventDelegate(this, "OnSelectAll"));
        }
        if (deselectAll != null)
        {
            deselectAll.onClick.Add(new EventDelegate(this, "OnDeselectAll"));
        }
    }
    void Update()
    {

    }
        
    public void Add(GameObject gobjItem)
    {
        // Only registers the item. It is placed on a page when Reset runs, so all items should be
        // added before Reset.
        items.Add(gobjItem);
    }

    //全选
    private void OnSelectAll()
    {
        // Turns on every toggle of the current page only. Each change goes through OnItemActivate,
        // so maxSelect still limits how many stay recorded.
        if (selectType == SelectType.Multi)
        {
            var page = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());
            // Expects every child of the page to carry a UIToggle, which InitSelectedItem adds
            // only in Single and Multi modes.
            foreach (Transform childT in page.transform)
            {
                UIToggle uiToggle = childT.GetComponent<UIToggle>();
                uiToggle.value = true;
            }
        }
    }

    //反选
    private void OnDeselectAll()
    {
        // Turns off only the current page's toggles; selections on other pages stay in
        // curSelectItems.
        if (selectType == SelectType.Multi)
        {
            var page = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());
            foreach (Transform childT in page.transform)
            {
                UIToggle uiToggle = childT.GetComponent<UIToggle>();
                uiToggle.value = false;
            }
        }
    }

    /// <summary>
    /// 单页回退事件方法
    /// </summary>
    void OnPageUp()
    {
        // All four navigation handlers follow this shape. Each moves curPageIndex and clamps it to
        // 1..allPageCount, showing a tip when the clamp hits. Only if the index actually changed
        // does it hide the old page and then show the new one or call the batch delegate.
        int oldPageIndex = curPageIndex;
        curPageIndex -= 1;
        // Page 1 minus one gives 0, so pressing back on the first page lands here and the index
        // stays at 1.
        if (curPageIndex < 1)
        {
            curPageIndex = 1;
            // The tip panel is looked up under the fourth ancestor of this object, so the list
            // must sit at least four levels below the object that holds Panel_Dialog.
            GameObject dia = GTools.GetGameObjectInChildByPathSimple(this.gameObject.transform.parent.parent.parent.parent.gameObject, "Panel_Dialog");
	        // Any earlier tip still on screen is destroyed first, so only one is shown at a time.
	        if(dia != null && null != dia.transform.FindChild("cardui_buttontip"))
	            GameObject.DestroyImmediate(dia.transform.FindChild("cardui_buttontip").gameObject);
			
            if (dia != null)
            {
                // The tip is added as an NGUI child from this path. Its label gets the message,
                // its TweenPosition plays, and the coroutine removes it after one second.
                GameObject btnTip = GTools.AddNGUIChild(dia, "Mt/2DUI/GameNGUI/Dlg/cardui_buttontip");
                btnTip.name = "cardui_buttontip";
                UIFloatTxt floatTxt = btnTip.GetComponent<UIFloatTxt>();
                UILabel l_tip = GTools.GetComponentInChildByPath<UILabel>(btnTip, "tip", true);
                TweenPosition tp = btnTip.GetComponent<TweenPosition>();
                l_tip.text = "当前是最前页";
                tp.Play();
                tp.onFinished.Add(new EventDelegate(floatTxt, "OnFinish"));
                StartCoroutine(Destroy_Cardui_Buttontip(btnTip));
            }
        }
        int curIndex = curPageIndex;
        // Pressing back on the first page leaves the index unchanged, so nothing is hidden or
        // shown and only the tip appears.
        if (curIndex != oldPageIndex)
        {            
            HidePage(oldPageIndex);

            if (!isAnsy)
            {
                ShowPage(curIndex);
            }
            else
            {
                // In batch mode the new page is not shown here. That is left to the handler, which
                // can fill it with AddToCurPageAnsy and reveal it with ShowCurPageAnsy.
                OnPageUpAnsy(this);
            }
        }

    }


    /// <summary>
    /// 单页前进事件方法
    /// </summary>
    void OnPageDown()
    {
        int oldPageIndex = curPageIndex;
        // With 3 pages, moving forward from page 3 gives 4, which is clamped back to 3.
        curPageIndex += 1;
        if (curPageIndex > allPageCount)
        {
            curPageIndex = allPageCount;
            GameObject dia = GTools.GetGameObjectInChildByPathSimple(this.gameObject.transform.parent.parent.parent.parent.gameObject, "Panel_Dialog");
	        if(dia != null && null != dia.transform.FindChild("cardui_buttontip"))
	            GameObject.DestroyImmediate(dia.transform.FindChild("cardui_buttontip").gameObject);
            if (dia != null)
            {
                GameObject btnTip = GTools.AddNGUIChild(dia, "Mt/2DUI/GameNGUI/Dlg/cardui_buttontip");
                btnTip.name = "cardui_buttontip";
                UIFloatTxt floatTxt = btnTip.GetComponent<UIFloatTxt>();
                UILabel l_tip = GTools.GetComponentInChildByPath<UILabel>(btnTip, "tip", true);
                TweenPosition tp = btnTip.GetComponent<TweenPosition>();
                l_tip.text = "当前是最后页";
                tp.Play();
                tp.onFinished.Add(new EventDelegate(floatTxt, "OnFinish"));
                StartCoroutine(Destroy_Cardui_Buttontip(btnTip));
            }
        }
        int curIndex = curPageIndex;
        if (curIndex != oldPageIndex)
        {
            HidePage(oldPageIndex);
            
            if (!isAnsy)
            {
                ShowPage(curIndex);
            }
            else
            {
                // Batch mode leaves showing the page to OnPageDownAnsy.
                OnPageDownAnsy(this);
            }
        }
    }

    //快速回退 [一次step页]
    void OnPageUpQuick()
    {
        int oldPageIndex = curPageIndex;
        // Moves step pages back. From page 3 with step 5 the index becomes -2 and is clamped to 1,
        // so the tip shows even though the page did change.
        curPageIndex -= step;
        if (curPageIndex < 1)
        {
            curPageIndex = 1;
            GameObject dia = GTools.GetGameObjectInChildByPathSimple(this.gameObject.transform.parent.parent.parent.parent.gameObject, "Panel_Dialog");
	        if(dia != null && null != dia.transform.FindChild("cardui_buttontip"))
	            GameObject.DestroyImmediate(dia.transform.FindChild("cardui_buttontip").gameObject);
            if (dia != null)
            {
                GameObject btnTip = GTools.AddNGUIChild(dia, "Mt/2DUI/GameNGUI/Dlg/cardui_buttontip");
                btnTip.name = "cardui_buttontip";
                UIFloatTxt floatTxt = btnTip.GetComponent<UIFloatTxt>();
                UILabel l_tip = GTools.GetComponentInChildByPath<UILabel>(btnTip, "tip", true);
                TweenPosition tp = btnTip.GetComponent<TweenPosition>();
                l_tip.text = "当前是最前页";
                tp.Play();
                tp.onFinished.Add(new EventDelegate(floatTxt, "OnFinish"));
                StartCoroutine(Destroy_Cardui_Buttontip(btnTip));
            }
        }
        int curIndex = curPageIndex;
        // After a quick move the index can differ from the old one even when clamped, so the page
        // switch still happens alongside the tip.
        if (curIndex != oldPageIndex)
        {
            HidePage(oldPageIndex);

            if (!isAnsy)
            {
                ShowPage(curIndex);
            }
            else
            {
                OnPageUpQuickAnsy(this);
            }
        }

    }

    //快速前进 [一次step页]
    void OnPageDownQuick()
    {
        int oldPageIndex = curPageIndex;
        // From page 6 of 8 with step 5 the index becomes 11 and is clamped to 8.
        curPageIndex += step;
        if (curPageIndex > allPageCount)
        {
            curPageIndex = allPageCount;
            GameObject dia = GTools.GetGameObjectInChildByPathSimple(this.gameObject.transform.parent.parent.parent.parent.gameObject, "Panel_Dialog");
			if(dia != null && null != dia.transform.FindChild("cardui_buttontip"))
				GameObject.DestroyImmediate(dia.transform.FindChild("cardui_buttontip").gameObject);
            if (dia != null)
            {
                GameObject btnTip = GTools.AddNGUIChild(dia, "Mt/2DUI/GameNGUI/Dlg/cardui_buttontip");
                btnTip.name = "cardui_buttontip";
                UIFloatTxt floatTxt = btnTip.GetComponent<UIFloatTxt>();
                UILabel l_tip = GTools.GetComponentInChildByPath<UILabel>(btnTip, "tip", true);
                TweenPosition tp = btnTip.GetComponent<TweenPosition>();
                l_tip.text = "当前是最后页";
                tp.Play();
                tp.onFinished.Add(new EventDelegate(floatTxt, "OnFinish"));
                StartCoroutine(Destroy_Cardui_Buttontip(btnTip));
            }
        }

        int curIndex = curPageIndex;
        if (curIndex != oldPageIndex)
        {
            HidePage(oldPageIndex);

            if (!isAnsy)
            {
                ShowPage(curIndex);
            }
            else
            {
                // Batch mode leaves showing the page to OnPageDownQuickAnsy.
                OnPageDownQuickAnsy(this); 
            }
        }

    }

    /// <summary>
    /// 重置分页列表(items是List,包含所有监控预设对象;需重置分页组件，显示第一页)
    /// </summary>
    public void Reset()
    {
        // Builds every page from items in one pass. With 12 items and numPerPage 5, 12 % 5 is 2,
        // so pageMax is 3 and the last page gets 2 items.
        int max = GetAllCount();
        int pageMax = 0;
        int pageLastNum = 0;
        
        // When the count divides evenly the last page is full; 10 items at 5 per page give 2 pages
        // of 5.
        if (max % numPerPage == 0)
        {
            pageMax = max / numPerPage;
            pageLastNum = numPerPage;   
        }
        else
        {
             pageMax = max / numPerPage + 1;
             pageLastNum = max % numPerPage;
        }
        
        //分页中的Page
        for (int pageIndex = 1; pageIndex <= pageMax;pageIndex++ )
        {
            // Each page is a new child named by its 1-based number, which is how ShowPage,
            // HidePage and the other lookups find it again.
            GameObject page = NGUITools.AddChild(this.gameObject);
            page.name = pageIndex.ToString();
            UIGrid uiGrid = page.AddComponent<UIGrid>();
            uiGrid.cellWidth = cellWidth;
            

            int count = numPerPage;
            if (pageIndex == pageMax)
            {
                count = pageLastNum;
            }

            for (int itemIndex = 0; itemIndex < count;itemIndex++ )
            {
                // Items are taken in Add order. On page 3 with 5 per page, the first item of that
                // page is items[10].
                int itemIndexInAll = (pageIndex - 1) * numPerPage + itemIndex;
                GameObject itemObj = items[itemIndexInAll] as GameObject;
                // Reparenting puts the item under the page, so the page's UIGrid lays it out and
                // hiding the page hides the item too.
                itemObj.transform.parent = page.transform;
                InitSelectedItem(itemObj);
            }
            // Lays the page's items out at cellWidth spacing; the page then stays hidden until it
            // is shown.
            uiGrid.Reposition();
            page.SetActive(false);
        }

        // With no items, pageMax is 0, no page is created and ShowPage(1) finds nothing, so it
        // only logs an error.
        curPageIndex = 1;
        allPageCount = pageMax;
        ShowPage(curPageIndex);    
        mStartFinish = true;
    }

  
    /// <summary>
    /// 初始化选择
    /// </summary>
    /// <param name="gobjItem">子项</param>
    /// <param name="startSelected">初始是否选中</param>
    /// <param name="isLock">是否锁住</param>
    private void InitSelectedItem(GameObject gobjItem,bool startSelected=false,bool isLock=false)
    {
        // With selectType None items get no toggle at all, so OnItemActivate never runs for them.
        if (selectType == SelectType.Single || selectType == SelectType.Multi)
        {
            //形成勾住的按钮
            GameObject gobjCheckSprite = null;
            if (checkSprite != null)
            {
                // A copy of checkSprite is added to the item as its tick mark.
                gobjCheckSprite = NGUITools.AddChild(gobjItem, checkSprite);
                UIToggle uit = gobjItem.AddComponent<UIToggle>();
                if (selectType == SelectType.Single)
                {
                    // NGUI toggles that share a non-zero group turn each other off, which gives
                    // single selection. Group 0 leaves each toggle independent for multi
                    // selection.
                    uit.group = 1;
                }
                else
                {
                    uit.group = 0;
                }
                UISprite spriteCheck = gobjCheckSprite.GetComponent<UISprite>();
                // The tick starts invisible; as the toggle's active sprite it then follows the
                // toggle state.
                spriteCheck.alpha = 0;
                uit.activeSprite = spriteCheck;
                // An item added as already selected starts active, and callBackStartActive decides
                // whether that first activation reaches the select callbacks.
                if (startSelected)
                {
                    uit.startsActive = true;
                    uit.SetCanCallBack(callBackStartActive);
                }

                // The handler is found by name, so the change event of every item's toggle lands
                // in OnItemActivate.
                uit.onChange.Add(new EventDelegate(this, "OnItemActivate"));  //添加ui变化事件的处理 void OnItemActivate()

                // Locking only disables the UIToggle component; see SetIsLock.
                if (isLock)
                {
                    SetIsLock(gobjItem,true);
                }

            }
            else //没有设置checkSprite则只添加UIToggle
            {
                // Without checkSprite the toggle is set up the same way but shows no tick mark.
                UIToggle uit = gobjItem.AddComponent<UIToggle>();//直接加uitoggle
                if (selectType == SelectType.Single)
                {
                    uit.group = 1;
                }
                else
                {
                    uit.group = 0;
                }
                if (startSelected)
                {
                    uit.startsActive = true;
                    uit.SetCanCallBack(callBackStartActive);
                }

                uit.onChange.Add(new EventDelegate(this, "OnItemActivate"));

                if (isLock)
                {
                    SetIsLock(gobjItem, true);
                }

            }
           
        }
    }

    /// <summary>
    /// 选择回调
    /// </summary>
    void OnItemActivate()
    {
        if (mStartFinish)
        {
            // UIToggle.current is the toggle whose change is being reported, which lets this one
            // handler serve every item.
            UIToggle uit = UIToggle.current;
            bool isSelect = uit.value;

            if (selectType == SelectType.Single)//单选
            {
                // Only selections count in single mode. The off event from the previously chosen
                // toggle in the same group is ignored.
                if (isSelect && selectType == SelectType.Single)
                {
                    curSelectItem = uit.gameObject;
                    if (curSelectItem != null)
                    {
                        // canCallBack is read before the OnItemSelect branch, which may set the
                        // flag back to true. OnItemChangeSelect therefore sees the same value and
                        // also stays silent for that event.
                        bool canCallBack = uit.CanCallBack();
                        if (OnItemSelect != null)
                        {
                            if (uit.CanCallBack())
                            {
                                OnItemSelect(curSelectItem);
                            }
                            else
                            {
                                // A silenced event re-arms the toggle, so its next change is
                                // reported normally.
                                uit.SetCanCallBack(true);
                            }
                        }
                        if (OnItemChangeSelect != null)
                        {
                            if (canCallBack)
                            {
                                OnItemChangeSelect(this, curSelectItem, true);
                            }
                            else
                            {
                                uit.SetCanCallBack(true);
                            }
                        }
                    }
                }
            }
            else if (selectType == SelectType.Multi)//多选
            {
                GameObject gobj = uit.gameObject;
                if (isSelect)
                {
                    // A maxSelect of 0 or below means no limit.
                    if (maxSelect <= 0 || curSelectItems.Count < maxSelect)
                    {
                        // Items are added only here, so with a limit set curSelectItems never
                        // holds more than maxSelect entries.
                        curSelectItems.Add(gobj);
                        bool canCallBack = uit.CanCallBack();
                        if (OnItemSelect != null)
                        {
                            if (uit.CanCallBack())
                            {
                                OnItemSelect(gobj);
                            }
                            else
                            {
                                uit.SetCanCallBack(true);
                            }
                        }
                        if (OnItemChangeSelect != null)
                        {
                            if (canCallBack)
                            {
                                OnItemChangeSelect(this, gobj, true);
                            }
                            else
                            {
                                uit.SetCanCallBack(true);
                            }
                        }
                    }
                    else
                    {
                        // Over the limit the toggle is switched back off. The item was never
                        // recorded, so the off branch below finds nothing to remove and reports
                        // nothing.
                        UIToggle.current.value = false;
                    }
                }
                else
                {
                    // Only recorded items are removed and reported, so off events from toggles
                    // that never counted as selected stay silent.
                    if (curSelectItems.Contains(gobj))
                    {
                        curSelectItems.Remove(gobj);
                        bool canCallBack = uit.CanCallBack();
                        if (OnItemDeselect != null)
                        {
                            if (uit.CanCallBack())
                            {
                                OnItemDeselect(gobj);
                            }
                            else
                            {
                                uit.SetCanCallBack(true);
                            }
                        }
                        if (OnItemChangeSelect != null)
                        {
                            if (canCallBack)
                            {
                                OnItemChangeSelect(this, gobj, false);
                            }
                            else
                            {
                                uit.SetCanCallBack(true);
                            }
                        }
                    }
                }
            }
        }
    }

  
    /// <summary>
    /// 显示列表中的特定页
    /// </summary>
    /// <param name="pageIndex"> 显示页下标 </param>
    private void ShowPage(int pageIndex)
    {
        // Shows the page with this number and updates the label. It hides no other page; the
        // navigation handlers do that first.
        GameObject gobjPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject, pageIndex.ToString());
        
        if (gobjPage != null)
        {
            gobjPage.SetActive(true);
            txtPageNum.text = pageIndex + "/" + allPageCount;
        }
        else    
        {
            Debug.LogError("error!");
        }
    }
    /// <summary>
    /// 隐藏页面
    /// </summary>
    private void HidePage(int pageIndex)
    {
        // A missing page is ignored, so hiding page 0 before anything is built does nothing.
        GameObject gobjPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject, pageIndex.ToString());
        if (gobjPage != null)
        {
            gobjPage.SetActive(false);
        }
    }

    /// <summary>
    /// 获取总数
    /// </summary>
    public int GetAllCount()
    {
        // Counts registered items; both Add and AddToCurPageAnsy grow it.
        return items.Count;
    }

    //ansy------
    /// <summary>
    /// 初始化分页列表 - 分批加载模式
    /// </summary>
    public void Init_Ansy(int numPerPage,int allCount,int cellWidth)//添加参数设置grid的cell间距
    {
        // Only sizes and creates empty pages; no item exists yet. isAnsy makes the navigation
        // handlers call the Ansy delegates instead of ShowPage.
        isAnsy = true;
        allItemCount = allCount;

        this.numPerPage = numPerPage;
        this.cellWidth = cellWidth;
        curPageIndex = 1;

        // allCount 23 with numPerPage 10 gives 3 pages, and 20 gives 2. An allCount of 0 gives no
        // pages, and ShowCurPageAnsy then shows 1/1.
        if (allItemCount % numPerPage == 0)
        {
            allPageCount = allItemCount / numPerPage;
        }
        else 
        {
            allPageCount = allItemCount / numPerPage + 1;
        }

        //分页中的Page
        for (int pageIndex = 1; pageIndex <= allPageCount; pageIndex++)
        {
            GameObject page = NGUITools.AddChild(this.gameObject);
            page.name = pageIndex.ToString();
            UIGrid uiGrid = page.AddComponent<UIGrid>();
            uiGrid.cellWidth = cellWidth;//设置grid的cell间距
            // Pages stay hidden until ShowCurPageAnsy or ShowPage activates them.
            page.SetActive(false);
        }
    }

    /// <summary>
    /// 获取总页数
    /// </summary>
    public int GetAllPageCount() 
    {
        return allPageCount;
    }

    /// <summary>
    /// 获得某页的子项数
    /// </summary>
    public int GetItemCountInCurPage(int pageindex)
    {
        // Uses the batch-mode totals, and the parameter can be any page number, not only the
        // current one. With 23 items and 10 per page, page 3 has 3 items and pages 1 and 2 have
        // 10; when the count divides evenly the last page is full.
        int itemCountInPage=0;
        if (allItemCount > 0)
        {
            if (pageindex == allPageCount)
            {
                if (allItemCount % numPerPage == 0)
                {
                    if (allItemCount > 0)
                    {
                        itemCountInPage = numPerPage;
                    }
                    else
                    {
                        itemCountInPage = 0;
                    }
                }
                else
                {
                    itemCountInPage = allItemCount % numPerPage;
                }
            }
            else
            {
                itemCountInPage = numPerPage;
            }
        }

        return itemCountInPage;
    }
    /// <summary>
    /// 添加监控预设对象（到分批的当前页）
    /// </summary>
    public void AddToCurPageAnsy(GameObject gobjItem)
    {
        // Places the item under the current page and records it in items, so GetItem indices
        // follow the order of these calls across all pages. The current page must already exist,
        // which needs Init_Ansy first.
        GameObject currentPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());
        gobjItem.transform.parent = currentPage.transform;
        InitSelectedItem(gobjItem);
        items.Add(gobjItem);
    }
    /// <summary>
    /// Same as above, except that the item may start selected and may be locked.
    /// </summary>
    public void AddToCurPageAnsy(GameObject gobjItem, bool startSelected, bool isLock)
    {
        GameObject currentPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());
        gobjItem.transform.parent = currentPage.transform;
        InitSelectedItem(gobjItem ,startSelected, isLock);
        items.Add(gobjItem);
    }

    /// <summary>
    /// 分批导入监控前，先显示目标页
    /// </summary>
    public void ShowCurPageAnsy()
    {
        // Repositions the grid over the items added so far, then enables OnItemActivate, so it
        // belongs after the current page has been filled.
        GameObject page = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());

        if (page != null)
        {
            page.SetActive(true);
            UIGrid ug = page.GetComponent<UIGrid>();
            ug.Reposition();
            txtPageNum.text = curPageIndex + "/" + allPageCount;
        }
        else
        {
            // No page with that number exists, for instance when allCount was 0, so a fixed 1/1 is
            // shown.
            txtPageNum.text = "1/1";
        }
        mStartFinish = true;
    }

    /// <summary>
    /// 当前页是否还没有子物体
    /// </summary>
    public bool IsNeedToAddAnsy()
    {
        // True only when the current page exists and is still empty; a missing page gives false.
        bool isNeedToAdd = false;
        GameObject currentPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject, curPageIndex.ToString());
        if (currentPage!=null)
        {
            isNeedToAdd = (currentPage.transform.GetChildCount() == 0);
        }
        return isNeedToAdd;
    }

    /// <summary>
    /// 获得当前页
    /// </summary>
    public int GetCurPageIndex() 
    {
        return curPageIndex;
    }
    public void SetPageIndex(int i)
    {
        // Only changes the index. No page is hidden or shown and the value is not range checked,
        // so a follow-up call such as ShowCurPageAnsy is what reveals the page.
        curPageIndex = i;
    }

    /// <summary>
    /// 获取当前选择
    /// </summary>
    public ArrayList GetCurSelectMulti()
    {
        // Returns the live list, not a copy. It changes as toggles change, and edits to it alter
        // the selection bookkeeping.
        return curSelectItems;
    }
    public GameObject GetCurSelectSingle()
    {
        return curSelectItem;
    }

    /// <summary>
    /// 获得子项
    /// </summary>
    public GameObject GetItem(int index)
    {
        GameObject gobjItem=null;
        // An index out of range logs an error and gives null.
        if (index >= 0 && index < items.Count)
        {
            gobjItem = items[index] as GameObject;
        }
        else 
        {
            Debug.LogError("error:" +index);
        }
        return gobjItem;
    }

    /// <summary>
    /// 设置是否锁住
    /// </summary>
    /// <param name="isLock">是否锁住</param>
    public void SetIsLock(int index,bool isLock)
    {
        // Locking disables the item's UIToggle component. The item must carry one, which
        // InitSelectedItem adds only in Single and Multi modes.
        GameObject gobjItem = GetItem(index);
        if (gobjItem != null)
        {
            UIToggle uiToggleSelf = gobjItem.GetComponent<UIToggle>();
            if (isLock)
            {
                uiToggleSelf.enabled = false;
            }
            else
            {
                 uiToggleSelf.enabled = true;
            }
        }
    }
    public void SetIsLock(GameObject gobjItem,bool isLock)
    {
        // Same as the index version, for an item already at hand; a null item is ignored.
        if (gobjItem != null)
        {
            UIToggle uiToggleSelf = gobjItem.GetComponent<UIToggle>();
            if (isLock)
            {
                uiToggleSelf.enabled = false;
            }
            else
            {
                uiToggleSelf.enabled = true;
            }
        }
    }

    /// <summary>
    /// 获得当前页的所有物件
    /// </summary>
    public GameObject[] GetItemsGobjInCurPage() 
    {
        // Returns the current page's children in hierarchy order; the current page must exist.
        GameObject curPage = GTools.GetGameObjectInChildByPathSimple(this.gameObject,GetCurPageIndex().ToString());
        var cnt = curPage.transform.GetChildCount();
        GameObject[] itemsCurPage = new GameObject[cnt];
        for(int t=0;t<cnt;t++)
        {
            itemsCurPage[t] = curPage.transform.GetChild(t).gameObject;
        }
        return itemsCurPage;
    }

    IEnumerator Destroy_Cardui_Buttontip(GameObject gobj)
    {
        // Waits one second, then removes the tip unless it is already gone. A destroyed object
        // compares equal to null, so a tip removed earlier by the next boundary press is skipped.
        yield return new WaitForSeconds(1);
        if (gobj != null)
        {
            DestroyImmediate(gobj);
        }
    }
}
