/*
 * Wraps Unity's Debug logging behind one static switch, ifShow, which defaults to false, so every
 * Echo method stays silent until it is turned on.
 */
using System;
using System.IO.Compression;

public class ZoLogger
{
    public static bool ifShow = false;
    /// <summary>
    /// 普通信息输出，在Unity Console上表现为绿色log
    /// </summary>
    public static void Echo(object pMsg)
    {
        if (ifShow)
            UnityEngine.Debug.Log(pMsg);
    }

    /// <summary>
    /// 普通信息输出，在Unity Console上表现为黄色log
    /// </summary>
    public static void EchoWarning(object pMsg)
    {
        if (ifShow)
            UnityEngine.Debug.LogWarning(pMsg);
    }

    /// <summary>
    /// 异常信息输出，在Unity Console上表现为红色log
    /// </summary>
    public static void EchoError(object pMsg, Exception ex)
    {
        if (ifShow) 
        {
            // With an exception, the message, the exception's message and its target method are
            // joined into one error line.
            if (ex != null)
                UnityEngine.Debug.LogError(pMsg.ToString() + ex.Message + " ---- Target:" + ex.TargetSite.ToString());
             else
                UnityEngine.Debug.LogError(pMsg);
        }
    }
}
