using GPJSON;using UnityEngine;using System.Collections ;public  class PTBSendToSDK : MonoBehaviour{public static void SendToSDK(string aData){} }
