/*
 * Queues log messages from any thread and writes them to the Unity console from one persistent
 * GameObject, one message per frame. Init creates that object once, and its constructor stores the
 * instance in self, which every static Echo method uses to reach the shared list. Each Echo
 * variant returns early when IsDebug is false. In the Windows or macOS editor it also appends the
 * caller's stack trace. It then adds a two-element entry of text and level code under the same
 * lock that Update takes. MessageBox logs nothing; it forwards its argument to the message center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZoLogTool : MonoBehaviour
{
    /// <summary>
    /// Set by the constructor. Every static Echo dereferences it, so Init must have run before the
    /// first log call or self.list throws NullReferenceException.
    /// </summary>
    private static ZoLogTool self;
    //日志输出信息
    private List<string[]> list;
    //是否输出日志
    public static bool IsDebug = true;
    //初始化
    public static void Init()
    {
        // Logs the current platform on every call, even when the tool already exists.
        Debug.LogWarning(Application.platform);

        // Only the first call creates the object; AddComponent runs the constructor, which fills
        // self and list.
        if (self == null)
        {
            GameObject go = new GameObject();
            go.name = "Log Tool";
            go.AddComponent<ZoLogTool>();
        }
    }

    private ZoLogTool()
    {
        self = this;
        list = new List<string[]>();
    }

    void Start()
    {
        // Keeps the logger alive across scene loads so queued messages are still flushed.
        DontDestroyOnLoad(gameObject);
    }

    #region 输出到游戏调试窗口

    void Update()
    {
        lock (list)
        {
            // Takes at most one entry per frame, oldest first, so a burst of 30 queued messages
            // needs 30 frames to reach the console.
            if (list.Count > 0)
            {
                string[] strs = list[0];
                list.RemoveAt(0);
                // Entries with a single element are dropped without output.
                if (strs.Length > 1)
                {
                    // The second element is the level code written by the Echo methods: "0" log,
                    // "1" warning, "2" error; any other number is discarded.
                    int logType = int.Parse(strs[1]);
                    switch (logType)
                    {
                        case 0:
                            Debug.Log(strs[0]);
                            break;
                        case 1:
                            Debug.LogWarning(strs[0]);
                            break;
                        case 2:
                            Debug.LogError(strs[0]);
                            break;
                    }
                }
            }
        }
    }

    #endregion 输出到游戏调试窗口

    #region 公布的方法

    public static void Echo(string msg)
    {
        if (IsDebug == false)
            return;

        // Stack traces are gathered only in the Windows and macOS editors; other platforms and
        // builds log the bare message.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            // Skipping one frame starts the trace at the method that called Echo. The true
            // argument asks for file names and line numbers; when no file is available only the
            // method name is written.
            System.Diagnostics.StackTrace st =
                new System.Diagnostics.StackTrace(1, true);
            string stInfo = Environment.NewLine;
            for (int i = 0; i < st.FrameCount; i++)
            {
                var sf = st.GetFrame(i);
                string fileName = sf.GetFileName();
                stInfo = stInfo + sf.GetMethod().Name;
                if (!string.IsNullOrEmpty(fileName))
                {
                    stInfo = stInfo + " (at " + fileName +
                        ":" + sf.GetFileLineNumber() + ")";
                }
                stInfo += Environment.NewLine;
            }
            // Example: Echo("hi") called from Foo.Bar yields "hi", a newline, an empty line, then
            // one line per frame such as "Bar (at Foo.cs:12)".
            msg = msg + Environment.NewLine + stInfo;
        }

        string[] strs = { msg, "0" };
        // Locked because callers may run on socket or worker threads while Update drains the list
        // on the main thread.
        lock (self.list)
            self.list.Add(strs);
    }
    //警告消息
    public static void EchoWarning(string msg)
    {
        if (IsDebug == false)
            return;

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
            string stInfo = Environment.NewLine;
            for (int i = 0; i < st.FrameCount; i++)
            {
                var sf = st.GetFrame(i);
                string fileName = sf.GetFileName();
                stInfo = stInfo + sf.GetMethod().Name;
                if (!string.IsNullOrEmpty(fileName))
                {
                    stInfo = stInfo + " (at " + fileName + ":" + sf.GetFileLineNumber() + ")";
                }
                stInfo += Environment.NewLine;
            }
            msg = msg + Environment.NewLine + stInfo;
        }

        // Same flow as Echo with level code 1, which Update shows as a warning.
        string[] strs = { msg, "1" };
        lock (self.list)
            self.list.Add(strs);
    }
    //错误消息
    public static void EchoError(string msg)
    {
        if (IsDebug == false)
            return;

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
            string stInfo = Environment.NewLine;
            for (int i = 0; i < st.FrameCount; i++)
            {
                var sf = st.GetFrame(i);
                string fileName = sf.GetFileName();
                stInfo = stInfo + sf.GetMethod().Name;
                if (!string.IsNullOrEmpty(fileName))
                {
                    stInfo = stInfo + " (at " + fileName + ":" + sf.GetFileLineNumber() + ")";
                }
                stInfo += Environment.NewLine;
            }
            msg = msg + Environment.NewLine + stInfo;
        }

        // Level code 2 routes the text to Debug.LogError.
        string[] strs = { msg, "2" };
        lock (self.list)
            self.list.Add(strs);
    }
    //错误消息(重载,可输出完整的错误报告)
    public static void EchoError(string msg, Exception ex)
    {
        if (IsDebug == false)
            return;

        // ex must not be null, since ex.ToString() is called on it. The console then shows the
        // message, the full exception and then the caller frames, in that order.
        msg = msg + Environment.NewLine + ex.ToString();

        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
            string stInfo = Environment.NewLine;
            for (int i = 0; i < st.FrameCount; i++)
            {
                var sf = st.GetFrame(i);
                string fileName = sf.GetFileName();
                stInfo = stInfo + sf.GetMethod().Name;
                if (!string.IsNullOrEmpty(fileName))
                {
                    stInfo = stInfo + " (at " + fileName + ":" + sf.GetFileLineNumber() + ")";
                }
                stInfo += Environment.NewLine;
            }
            msg = msg + Environment.NewLine + stInfo;
        }

        string[] strs = { msg, "2" };
        lock (self.list)
            self.list.Add(strs);
    }
    //弹出提示框
    public static void MessageBox(object para)
    {
        // Nothing is logged here. The argument is broadcast under the name "NewTask" and is lost
        // if the message center has not been created yet.
        ZoMSGTool.PostMessage("NewTask", para);
    }

    #endregion 公布的方法
}
