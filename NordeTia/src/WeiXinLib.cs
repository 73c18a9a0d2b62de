/*
 * Builds WeiXin SDK commands as SimpleJSON objects. Each Fm_ method sets an "action" code string
 * ("1" in Fm_URegisterApp, "2" in Fm_SendText, "3" in Fm_SendPhoto, "4" in Fm_SendLink, "99" in
 * Fm_Release) plus its own fields. It then passes the serialized JSON to SendMessageWeiXinSDKLib.
 * Start registers the app as soon as the component starts, before any send call made later in
 * play.
 */
using UnityEngine;
using SimpleJSON;


public class WeiXinLib : MonoBehaviour
{
    void Start()
    {
        StartWeiXinSDKLib();
    }

    public static void StartWeiXinSDKLib()
    {
        // Registers with this app id literal and an empty description.
        Fm_URegisterApp("WECHAT_APP_ID", string.Empty);    
    }

    public static void SendMessageWeiXinSDKLib(string aData)
    {
    }

    public static void Fm_URegisterApp(string aAppid, string aDescription)
    {
        JSONClass tmpData = new JSONClass();

        tmpData["action"] = "1";
        tmpData["appid"] = aAppid;
        tmpData["description"] = aDescription;

        SendMessageWeiXinSDKLib(tmpData.ToString());
    }

    public static void Fm_SendText(string aSence, string aCountent)
    {
        JSONClass tmpData = new JSONClass();

        tmpData["action"] = "2";
        // The keys keep the spellings "sence" and "countent", which whatever reads this JSON must
        // match.
        tmpData["sence"] = aSence;
        tmpData["countent"] = aCountent;

        SendMessageWeiXinSDKLib(tmpData.ToString());
    }

    public static void Fm_SendPhoto(string aSence, string aPath, string aType)
    {
        JSONClass tmpData = new JSONClass();

        tmpData["action"] = "3";
        tmpData["sence"] = aSence;
        tmpData["path"] = aPath;
        tmpData["type"] = aType;

        SendMessageWeiXinSDKLib(tmpData.ToString());
    }

    public static void Fm_SendLink(string aSence, string aTitle, string aDescription, string aPath, string aUrl)
    {
        JSONClass tmpData = new JSONClass();

        tmpData["action"] = "4";
        tmpData["sence"] = aSence;
        tmpData["title"] = aTitle;
        tmpData["description"] = aDescription;
        tmpData["path"] = aPath;
        tmpData["url"] = aUrl;

        SendMessageWeiXinSDKLib(tmpData.ToString());
    }

    public static void Fm_Release()
    {
        JSONClass tmpData = new JSONClass();

        tmpData["action"] = "99";

        SendMessageWeiXinSDKLib(tmpData.ToString());
    }
}
