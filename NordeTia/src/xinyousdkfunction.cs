/*
 * Static C# wrappers around native functions bound with DllImport("__Internal"), which resolves
 * them inside the iOS player itself. Each action wrapper calls its native function only when
 * Application.platform is IPhonePlayer, so elsewhere it does nothing; InitSDK alone writes its log
 * line before that check, so it logs on every platform. The getters returning strings or an int
 * log and call native code directly, with no platform check.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class xinyousdkfunction : MonoBehaviour
{
    [DllImport("__Internal")]

    private static extern void SDKInit(string cpCode, string gameId, string gameVersion,
                                                            int isDebug, int orientation, int isNeedFloatTool,
                                                            int floatToolLocation);
    public static void InitSDK()
    {
        Debug.Log("SDKInit++++++++++++++++++++++++++++");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Arguments go in order to cpCode, gameId, gameVersion "121", isDebug 1, orientation
            // 3, isNeedFloatTool 1 and floatToolLocation 4, so changing any of them means editing
            // this call.
            SDKInit("CP_CODE", "GAME_ID", "121", 1, 3, 1, 4);
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKStartLogin(string notifyUrl);
    public static void StartLogin()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("77777777~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            // No notify URL is supplied: the native side receives null.
            SDKStartLogin(null);
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKStartServer();
    public static void StartServer()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("88888888~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            SDKStartServer();
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKStartPay(string characterId, string order);
    public static void StartPay(string characterId, string order)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("666777777~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            // The character id and order string are forwarded unchanged, so the caller must build
            // the order.
            SDKStartPay(characterId, order);
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKOpenUserCenter();
    public static void OpenUserCenter()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("9999900000~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            SDKOpenUserCenter();
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKOpenOfficialWebsite();
    public static void OpenOfficialWebsite()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("0000000000~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            SDKOpenOfficialWebsite();
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKOpenBBS();
    public static void OpenBBS()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("1112121212121212~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            SDKOpenBBS();
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKOfficialComment(string appId);
    public static void OfficialComment()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("222233333333333333~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            // The app id is the fixed literal here, not a caller argument.
            SDKOfficialComment("APP_ID");
        }
    }

    [DllImport("__Internal")]
    private static extern void SDKLoginOff();
    public static void LoginOff()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("7777787878787878799~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
            SDKLoginOff();
        }
    }

    [DllImport("__Internal")]
    private static extern string SDKGetSid();
    /// <summary>
    /// Unlike the action wrappers, this getter and those below it have no platform check, so they
    /// should only be called where the native library is linked.
    /// </summary>
    public static string Sid()
    {
        Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return SDKGetSid();
    }

    [DllImport("__Internal")]
    private static extern string SDKGetUsername();
    public static string Username()
    {
        Debug.Log("11111@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return SDKGetUsername();
    }

    [DllImport("__Internal")]
    private static extern string SDKGetUid();
    public static string GetUid()
    {
        Debug.Log("3333333@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return SDKGetUid();
    }

    [DllImport("__Internal")]
    private static extern string SDKGetToken();
    public static string Token()
    {
        Debug.Log("444444444@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return SDKGetToken();
    }

    [DllImport("__Internal")]
    private static extern int SDKGetGrade();
    /// <summary>
    /// Returns the native int as given, with no conversion or default.
    /// </summary>
    public static int Grade()
    {
        Debug.Log("66666666@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return SDKGetGrade();
    }

}
