/*
 * Provides a process-wide publish/subscribe hub on one persistent GameObject. AddObserver creates
 * the hub on first use and stores each callback in runList under a key built from the observer's
 * ToString and the message name. PostMessage only appends the name and payload to EventList under
 * a lock, so it can be called from any thread. Update takes one queued event per frame, and Post
 * invokes every callback registered for that name on the main thread. OnDestroy clears all
 * registrations.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息中心工具
/// 使用方法: 消息中心在任何地方都能收,发
/// 用<ZoMSGTool.AddObserver>注册消息
/// 用<ZoMSGTool.RemoveObserver>去除消息
/// 用<ZoMSGTool.PostMessage>去发送消息
/// 以上方法都需要对应的监听处理方法有参数
/// 例如:
/// ZoMSGTool.AddObserver(this, onHandle, "ImageWatch");
/// 在类中添加方法
/// private void onHandle(object sen){}
/// 
/// 消息中心收到任何PostMessage向下广播消息
/// 从ZoMSGTool.AddObserver判断该类是否包括广播同名的消息
/// 并测试是否该消息注册过回调, 通知该类操作
/// 
/// 使用过程中通常没使用到的类并没检查出来,
/// 存在一定性能消耗
/// </summary>
public class ZoMSGTool : MonoBehaviour
{
    /// <summary>
    /// One registration: the observer, the message name, the callback delegate, and a label used
    /// only in the log line.
    /// </summary>
    private struct NotificationStruct
    {
        public object sClass;
        public string sNotificationName;
        public object sAction;
        public object sActionName;
    }

    private List<object[]> EventList; //事件链
    /// <summary>
    /// Keyed by observer.ToString() + "@" + name, so each key holds at most one callback.
    /// </summary>
    private Dictionary<string, NotificationStruct> runList; //运行链

    private ZoMSGTool()
    {
        self = this;
        runList = new Dictionary<string, NotificationStruct>();
        EventList = new List<object[]>();
    }

    private static ZoMSGTool self = null;

    /// <summary>
    /// Called only from AddObserver. PostMessage never creates the hub, so anything posted before
    /// the first registration is dropped.
    /// </summary>
    private static void Init()
    {
        if (self == null)
        {
            GameObject go = new GameObject();
            go.name = "Notification Center";
            go.AddComponent<ZoMSGTool>();
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    //取出事件链中的第一个事件并广播
    private void Update()
    {
        // Dispatches at most one event per frame; ten posts made in one frame are delivered over
        // the next ten frames.
        lock (EventList)
        {
            if (EventList.Count > 0)
            {
                string notificationName = null;
                object para = null;
                try
                {
                    notificationName = EventList[0][0].ToString();
                    para = EventList[0][1];
                    EventList.RemoveAt(0);
                }
                catch
                {
                    // A failure while reading the head entry ends this frame without delivery; the
                    // entry stays queued if RemoveAt was not reached.
                    return; //的意思是先直接返回
                }
                Post(notificationName, para); //运行该发送信息
            }
        }
    }

    private void OnDestroy()
    {
        RemoveAllObservers();
    }
    //消息存储的位置
    private void addToList(object _class, string _notificationName, object _action, string _actionname)
    {
        // Observers whose ToString results match share a key. For example, two objects printing
        // "Player" that both listen to "send" map to "Player@send", and the second registration is
        // ignored.
        string mark = _class.ToString() + "@" + _notificationName;
        if (runList.ContainsKey(mark)) return;

        NotificationStruct ns = new NotificationStruct();
        ns.sClass = _class; //类对象
        ns.sNotificationName = _notificationName; //消息名
        ns.sAction = _action; //回调方法
        ns.sActionName = _actionname;
        //这里运行列表添加
        lock (runList)
            runList.Add(mark, ns);

        ZoLogTool.Echo("添加观察者成功, 位置:" + _class.ToString() + ", 回调:" + _actionname + ", 消息名:" + _notificationName);
    }
    //添加要广播的事件
    private void addToEventList(string _notificationName, object _para)
    {
        lock (EventList)
            EventList.Add(new object[] { _notificationName, _para });
    }

    #region 公布的方法

    //注册消息
    public static void AddObserver(object _class, System.Action<object> _action, string _notificationName)
    {
        if (_class == null || _action == null || string.IsNullOrEmpty(_notificationName)) return; //对于类是空值或者是回调的方法是空值,或者是消息名是空的直接返回
        Init(); //确保消息中心已创建
        // The delegate's own ToString becomes the label when none is given.
        self.addToList(_class, _notificationName, _action, _action.ToString());
    }
    //注册消息
    public static void AddObserver(object _class, System.Action<object> _action, string _actionname, string _notificationName)
    {
        if (_class == null || _action == null || string.IsNullOrEmpty(_notificationName)) return;
        Init();
        self.addToList(_class, _notificationName, _action, _actionname);
    }
    //发送消息
    public static void PostMessage(string _notificationName, object _para)
    {
        if (self == null || self.runList == null || string.IsNullOrEmpty(_notificationName)) return;

        self.addToEventList(_notificationName, _para);
    }

    #endregion 公布的方法

    #region 私有方发

    private void Post(string _notificationName, object _para) //发送的时候也是要需要标准 值 参数
    {
        if (string.IsNullOrEmpty(_notificationName)) return;
        
        // Iterates a copy of the values so callbacks can add or remove observers mid-loop. An
        // exception in one callback is swallowed and the remaining callbacks still run.
        foreach (NotificationStruct v in new List<NotificationStruct>(self.runList.Values))
        {            
            if (v.sNotificationName == _notificationName && v.sAction != null)
            {
                try
                {
                    ((System.Action<object>)v.sAction)(_para);
                }
                catch
                {
                }
            }
        }
    }

    //移除消息
    public static void RemoveObserver(object _class, string _notificationName)
    {
        // The key is rebuilt exactly as in addToList, so removal only works with an observer whose
        // ToString still returns the same text.
        if (self == null || _class == null || string.IsNullOrEmpty(_notificationName) || self.runList == null) return;
        string mark = _class.ToString() + "@" + _notificationName;
        if (self.runList.ContainsKey(mark))
        {
            lock (self.runList)
            {
                try
                {
                    self.runList.Remove(mark);
                }
                catch { }
            }
        }
    }

    //移除所有消息
    private void RemoveAllObservers() 
    {
        if (self != null && self.runList != null && self.runList.Count > 0)
        {
            try 
            {
                self.runList.Clear();
            }
            catch { }
        }
    }

    #endregion 私有方发

    #region 类运算

    /// <summary>
    /// Because ZoMSGTool declares these operators, a test such as self == null in this class
    /// compares plain references instead of using the engine's destroyed-object check.
    /// </summary>
    public static bool operator ==(ZoMSGTool src, object dst)
    {
        return object.ReferenceEquals(src, dst) ? true : false;
    }
    public static bool operator !=(ZoMSGTool src, object dst)
    {
        return object.ReferenceEquals(src, dst) ? false : true;
    }

    #endregion 类运算
}
