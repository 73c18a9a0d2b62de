/*
 * Pairs tab toggles with content objects. Each child of the UITabRoot carries a UITabPage whose
 * tab is a UIToggle and whose content is shown only while that toggle is on. Init, run from Start,
 * puts all tabs into one toggle group so only one is on at a time, turns on the tab whose index
 * equals defaultIndex, and routes every toggle change to OnActivate. On each change, OnActivate
 * shows or hides the content and refreshes its panel; on activation it also records the page and
 * raises OnTabChange.
 */
using UnityEngine;

/// <summary>
/// The toggle must sit on a direct child of the object holding this component, because OnActivate
/// finds the page through the toggle's parent.
/// </summary>
public class UITabPage : MonoBehaviour
{
    public int index;
    public UIToggle tab;
    public  GameObject content;
    public  bool isInitedFinish =false;
}
/// <summary>
/// 选项卡与内容一一对应，包含在一个UITabRoot中
/// </summary>
[AddComponentMenu("NGUI/GameKit/UITabRoot")]
public class UITabRoot : MonoBehaviour
{
    /// <summary>
    /// 改变Tab
    /// </summary>
    public delegate void DelegateOnTabChange(UITabPage page);

    public DelegateOnTabChange OnTabChange;

    private UITabPage curPage; 

    /// <summary>
    /// 默认选项
    /// </summary>
    public int defaultIndex;
    /// <summary>
    /// 组名称
    /// </summary>
    public int tabGroup = 1;
    
    void Start()
    {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        foreach (Transform child in transform)
        {
           UITabPage page=child.GetComponent<UITabPage>();
            // Children without a UITabPage or with no tab assigned are logged as errors and
            // skipped.
            if (page!=null&&page.tab!= null)
            {
                page.tab.group = tabGroup;
                
                EventDelegate del = new EventDelegate(this, "OnActivate");
                page.tab.onChange.Add(del);
                
                // If no page's index matches defaultIndex, no tab starts active.
                if (page.index == defaultIndex)
                {
                    page.tab.startsActive = true;
                }
                else
                {
                    page.tab.startsActive = false;
                }
            }
            else 
            {
                Debug.LogError("Init TabRoot Error!");
            }
        }
    }

    /// <summary>
    /// 获取TabPage
    /// </summary>
    public UITabPage GetPage(int index)
    {
        UITabPage tabPageTarget = null;
        foreach (Transform child in transform)
        {
            UITabPage page = child.GetComponent<UITabPage>();
            // Returns the first page with the given index, or null when none has it.
            if (page != null && page.tab != null&&page.index==index)
            {
                tabPageTarget = page;
                break;
            }
        }
        return tabPageTarget;
    }

    /// <summary>
    /// 响应激活信息
    /// </summary>
    void OnActivate()
    {
        UIToggle uit = UIToggle.current;
        bool isActive = uit.value;

        UITabPage tabPage = uit.transform.parent.GetComponent<UITabPage>();
        GameObject activeContent = tabPage.content;

        NGUITools.SetActive(activeContent, isActive);

        UIPanel panel = NGUITools.FindInParents<UIPanel>(activeContent);
        if (panel != null)
        {
            panel.Refresh();
        }

        // Deactivation only hides content; curPage changes and OnTabChange fires only for the tab
        // being turned on.
        if (isActive)
        {
            curPage = tabPage; 
            if (curPage != null&&OnTabChange!= null)
            {
                OnTabChange(curPage);
            }
        }
    }

    /// <summary>
    /// 获取当前激活的Tab
    /// </summary>
    public UITabPage GetCurPage() 
    {
        return curPage;
    }
}
