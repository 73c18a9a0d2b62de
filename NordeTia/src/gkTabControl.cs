/*
 * Switches between tabs. Items registered by AddTabItem are keyed by their index. Setting TabIndex
 * activates the chosen item's content, deactivates the others, and toggles each item's front and
 * after objects according to isHideTab. Start applies InitTabIndex, so items must be added by
 * then, and tabIndexChangeDelegate receives the newly selected item.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 选项卡，实现了子节点的显示和隐藏
/// </summary>
public class gkTabControl : MonoBehaviour
{
    public Dictionary<int, TabItem> mTabItems = new Dictionary<int, TabItem>();
    /// <summary>
    /// Starting at -1 makes any non-negative first assignment differ, so it runs the visibility
    /// pass.
    /// </summary>
    private int _TabIndex = -1;
    public int InitTabIndex = 1;
    public delegate void TabIndexChangedDelegate(TabItem tabItem);
    public TabIndexChangedDelegate tabIndexChangeDelegate;
    public GameObject gameContent;
    public int TabIndex
    {
        get
        {
            return _TabIndex;
        }
        set
        {
			// Assigning the current value does nothing and does not call the delegate.
			if(_TabIndex != value)
			{
				_TabIndex = value;
				foreach (KeyValuePair<int, TabItem> kvp in mTabItems)
				{
                    // The selected item shows front unless isHideTab is set, hides after and shows
                    // content. Every other item hides front and content and shows after unless
                    // isHideTab is set.
                    if (_TabIndex == kvp.Value.index)
					{
                        if (isHideTab)
                        {
                            gkUtility.ActiveGameObject(kvp.Value.front, false);
                        }
                        else
                        {
                            gkUtility.ActiveGameObject(kvp.Value.front, true);
                        }
                        gkUtility.ActiveGameObject(kvp.Value.after,false);
                        gkUtility.ActiveGameObject(kvp.Value.content,true);
					}
					else
					{
                        gkUtility.ActiveGameObject(kvp.Value.front,false);
                        if (isHideTab)
                        {
                            gkUtility.ActiveGameObject(kvp.Value.after, false);
                        }
                        else 
                        {
                            gkUtility.ActiveGameObject(kvp.Value.after, true);
                        }
                        gkUtility.ActiveGameObject(kvp.Value.content,false);
					}
				}
				if (tabIndexChangeDelegate != null)
				{
                    // The dictionary indexer throws KeyNotFoundException when no item was added
                    // under the new index, and by then visibility has already changed.
                    tabIndexChangeDelegate(mTabItems[_TabIndex]);
				}
			}
            
        }
    }
    public bool isHideTab;
    public void SetContent(GameObject go)
    {
        go.name = "ui_tab_content";
        // TabIndex is used as a sibling position under this transform, so the content goes under
        // the child at that position, not necessarily under a TabItem object.
        go.transform.parent = transform.GetChild(TabIndex);
    }
    // Use this for initialization
    void Start()
    {
        TabIndex = InitTabIndex;
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void AddTabItem(TabItem tabItem)
    {
        if(tabItem.after != null)
        {

        }
        // A second item with an index already present is ignored; the first one stays.
        if (!mTabItems.ContainsKey(tabItem.index))
        {
            mTabItems.Add(tabItem.index, tabItem);
        }
    }
    /// <summary>
    /// 根据页面index获取tabitem内容
    /// </summary>
    /// <param name="tabIndex">tabindex(不是设置在编辑器中的index)，通过tab.index进行设置</param>
    /// <returns></returns>
    public TabItem GetTabItemByIndex(int tabIndex)
    {
        foreach (KeyValuePair<int, TabItem> kvp in mTabItems)
        {
            if (tabIndex == kvp.Value.index)
            {
                return kvp.Value;
            }
        }
        // Returns null when no item has that index.
        return null;
    }
    /// <summary>
    /// 获取当前tab
    /// </summary>
    /// <returns></returns>
    public TabItem GetCurTabItem()
    {
        return GetTabItemByIndex(TabIndex);
    }
}

public class TabItem
{
    public int index;//(按顺序从0开始)
    public GameObject front;
    public GameObject after;
    public GameObject content;
}
