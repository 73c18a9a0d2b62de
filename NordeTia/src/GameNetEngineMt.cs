/*
 * Socket callback component that turns server traffic into game-view commands. SendCommand writes
 * outgoing messages as JSON text and keeps each one in mMessageCache under its packagekey.
 * Incoming text arrives through SocketSuccess, is parsed in a coroutine, wrapped in a Response,
 * and handed to CacheManage. CacheManage drops the matching pending request, skips keys already
 * seen in mKeyCache, forwards new ones to GameViewMt.Switch_Net, and answers every parsed message
 * with a receipt. Start must run before any message is handled, because it finds the GameView
 * object that Execute depends on; Init opens the connection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Game net engine.SocketCallback回调
/// 只是调用Switch_Net函数跳转处理，$必须$获取返回instantiate对象，不能为空，因为渲染依赖于数据
/// </summary>
public class GameNetEngineMt : MonoBehaviour,ISocketCallback
{
	/// <summary> 正式服务器 </summary>
	public static string GAME_SERVER_URL 			= "203.0.113.10";

	public static int 	GAME_SERVER_PORT 			= 5509;
	
	
	/// <summary>
	/// 触发事件,请求数据  
	/// </summary>
	public const int KEY_CACHE_MAX_NUM				= 20; 
	// 缓存最大值
	public const int seconds								= 1;
	// 默认定时触发时间 1次/20秒
	public const int RE_SEND_MESSAGE_MAX_SECONDS		= 5;
	// 消息回复最大时间间隔
	public const int RE_SEND_MESSAGE_MAX_COUNT	= 0;
	
	//重发消息最大次数
	
	public static Hashtable mMessageCache 			= new Hashtable();// 请求包的缓存
	/// <summary>
	/// Holds the last KEY_CACHE_MAX_NUM packagekeys handled, oldest first. AddKeyCache evicts from
	/// the front, so a key that comes back after 20 newer keys is processed again.
	/// </summary>
	public static Queue<string> mKeyCache 					= new Queue<string>();// 请求包唯一的 key

	private int errTimes;

	public GameViewMt mGameViewMt;
	
	/// <summary>
	/// Loop condition for coTimedEventResumeCommand; CloseCacheTimer clears it, and a running loop
	/// exits at its next check.
	/// </summary>
	public static bool mTimedEventResumeCommand = false;
	
	/// <summary>
	/// Needs an active object named GameView that carries a GameViewMt; otherwise the lookup yields
	/// nothing for Execute to use.
	/// </summary>
	private void Start() {
		ZoLogTool.Init();
		mGameViewMt = GameObject.Find("GameView").GetComponent<GameViewMt>();
	}
	
	/// <summary>
	/// Clears the resend flag, then both caches, then closes the socket.
	/// </summary>
	private void OnDestroy() {
		CloseCacheTimer();
		CloseSocket();
	}
	
	/// <summary>
	/// 改变Server服务器
	/// </summary>
	public void Init()
	{
		// Passes this component to SocketTools as the callback target, so SocketSuccess and
		// SocketError below receive its events.
		SocketTools.Init(this, GAME_SERVER_URL, GAME_SERVER_PORT);
		SocketTools.SetCompress(true);
		StarCacheTimer();
	}
	
	/// <summary>
	/// 开启事件缓存系统
	/// </summary>
	public void StarCacheTimer()
	{
	}
	
	/// <summary>
	/// Every RE_SEND_MESSAGE_MAX_SECONDS the loop scans the pending requests. A request older than
	/// that limit has its send time reset. It is resent while mSendCount is below
	/// RE_SEND_MESSAGE_MAX_COUNT; otherwise it is removed and reported through SocketConnectFailed.
	/// With the count limit at 0, an expired request goes straight to removal.
	/// </summary>
	private IEnumerator coTimedEventResumeCommand()
	{
		while (mTimedEventResumeCommand) {
			if (mMessageCache.Count > 0) {
				
				DateTime mNow = DateTime.Now;// 获取当前时间做比较
				foreach (DictionaryEntry obj in mMessageCache) {
					Request re = (Request)obj.Value;
					TimeSpan ts = mNow - re.mSendTime;
					if (ts.TotalSeconds > RE_SEND_MESSAGE_MAX_SECONDS) {
						//处理触发到时的
						re.mSendTime = mNow;// 更新一次当前时间
						if (re.mSendCount < RE_SEND_MESSAGE_MAX_COUNT ) {
							// 重发消息 
							ResumeSendCommand(re);
						} else {
							mMessageCache.Remove(re.packagekey);
							SocketConnectFailed();
						}
					}
				}
			}
			yield return new WaitForSeconds(RE_SEND_MESSAGE_MAX_SECONDS);
		}
	}
	
	private static void ResumeSendCommand(Request pRequest) {
		pRequest.mSendCount++;
		int command = pRequest.command;
		string key = pRequest.packagekey;
		string msg = pRequest.data;
		
		// Rebuilds the envelope SendCommand writes. data is spliced in raw, not quoted, so it must
		// already be JSON text. For example, command 3, key "k" and data {"a":1} give { "command":
		// 3,"packagekey": "k","data": {"a":1}}.
		string callback = "{ \"command\": " + command + ",\"packagekey\": \"" + key + "\"";
		
		if (msg != null) {
			callback += ",\"data\": " + msg + "}";
		} else {
			callback += "}";
		}
		SocketTools.Send(callback);
	}
	
	/// <summary>
	/// 关闭事件缓存.
	/// </summary>
	public static void CloseCacheTimer()
	{
		mTimedEventResumeCommand = false;
	}
	
	
	/// <summary>
	/// 关闭连接. 
	/// </summary>
	public void CloseSocket()
	{
		mMessageCache.Clear();
		mKeyCache.Clear();
		SocketTools.CloseSocket(false);
	}
	
	/// <summary>
	/// 网络 连接成功回调.
	/// </summary>
	public void SocketSuccess(SocketErrCode _code, string _obj)
	{
		// Only SUCC_SOCK_RECV carrying non-empty text does any work, by starting the parse
		// coroutine on this component.
		switch (_code) {
		// 接受的字符很可能不完整, 不解析工作在回调.
		case SocketErrCode.SUCC_SOCK_CONN:
			break;
		case SocketErrCode.SUCC_SOCK_LOGIN:
			break;
		case SocketErrCode.SUCC_SOCK_UPSESSION:
			break;
		case SocketErrCode.SUCC_SOCK_SEND:
			break;
		case SocketErrCode.SUCC_SOCK_RECV:
			if (!string.IsNullOrEmpty(_obj)) {
				StartCoroutine(SocketRecvStringSuccess(_obj));
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sockets the error.
	/// </summary>
	/// <param name="_code">_code.</param>
	/// <param name="_obj">_obj.</param>
	public void SocketError(SocketErrCode _code, string _obj)
	{
		// Every error first marks the socket disconnected. Connection and login errors go to
		// SocketConnectFailed; package, send, receive and unknown errors go to SocketDataError; a
		// session error only clears the flag.
		SocketTools.isConnected = false;	
		switch (_code) {
			case SocketErrCode.ERR_SOCK_CONN:
				SocketConnectFailed();
				break;
			case SocketErrCode.ERR_SOCK_LOGIN:
				SocketConnectFailed();
				break;
			case SocketErrCode.ERR_SOCK_UPSESSION:
				break;
			case SocketErrCode.ERR_SOCK_PKG:
				SocketDataError();
				break;
			case SocketErrCode.ERR_SOCK_SEND:
				SocketDataError();
				break;
			case SocketErrCode.ERR_SOCK_RECV:
				SocketDataError();
				break;
			case SocketErrCode.ERR_SOCK_UNKNOWN:
				SocketDataError();
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Socketses the session error.
	/// </summary>
	public static void SocketSessionError()
	{
		var msg = new JSONClass();
		msg["title"] = string.Empty;
		msg["message"] = string.Empty;
		msg["command_from"].AsInt = 0;
	}
	
	/// <summary>
	/// Socketses the data error.
	/// </summary>
	public static void SocketDataError()
	{
		var msg = new JSONClass();
		msg["title"] = string.Empty;
		msg["message"] = string.Empty;
		msg["command_from"].AsInt = 0;
	}
	
	/// <summary>
	/// 网络连接发送错误回调.
	/// </summary>
	public static void SocketSendFailed(byte[] aData)
	{
	}
	

	/// <summary>
	/// 网络连接失败回调.
	/// </summary>
	public static void SocketConnectFailed()
	{
	}

	
	/// <summary>
	///接收网络发送过来的数据
	/// </summary>
	private IEnumerator SocketRecvStringSuccess(string aContent)
	{
		// If JSON.Parse returns null, the message is dropped and no receipt is sent for it.
		if (!string.IsNullOrEmpty(aContent) && aContent.Length > 0) {
			
			var commands = JSON.Parse(aContent);
			if(commands != null)
			{
				CommandToJSONObjcet(commands);
			}		
		
		}
		yield return 0;
	}


	public void CommandToJSONObjcet(JSONNode command){
			Response resp = new Response();
			
			// flag is set to 1 for every received message; data is passed on as the JSONNode under
			// "data".
			resp.command 		= command["command"].AsInt;
	
			resp.flag 			= 1;
			resp.packagekey 	= command["packagekey"];
			resp.data 			= command["data"];

			CacheManage(resp.packagekey, resp);
	}
	

	public void SocketRecvFailed()
	{
	}
	
	public void CacheManage(string key, Response pResponse)
	{

		// A key already in mKeyCache is a repeat: it is acknowledged again but not parsed, so
		// handlers run once per key while the key stays in the queue. A new key clears its pending
		// request, is parsed, is recorded, and is then acknowledged, in that order.
		if (mKeyCache.Contains(key))// 不处理重发了的数据接收
		{
			SendCommand_SYS_Receipt(key);
		} else {
			if (mMessageCache.Contains(key))// 清除重发缓存
			{
				mMessageCache.Remove(key);
			} else {
			}
		
		   	ParseCommand(pResponse);
			// 处理数据成功
			AddKeyCache(key);// 添加 缓存
			SendCommand_SYS_Receipt(key);// 添加成功 返回收到成功信号
		}
	}
	
	public void AddKeyCache(string key)
	{
		mKeyCache.Enqueue(key);
		if (mKeyCache.Count > KEY_CACHE_MAX_NUM) {
			mKeyCache.Dequeue();
		}
	}
	

	public void ParseCommand(Response pResponse)
	{
		int command 		= pResponse.command;
		Execute(command,pResponse.data);
	}

	
	/// <summary>
	/// 处理请求数据
	/// </summary>
	/// <param name="commandID">取对象</param>
	/// <param name="mData">数据.</param>
	public void Execute(int commandID, JSONNode mData)
	{
		// The id passes through the GameSendCommand enum and back to int unchanged, so Switch_Net
		// receives commandID as given.
		NordeTia.GameSendCommand enumCommandID = (NordeTia.GameSendCommand)commandID;
		mGameViewMt.Switch_Net((int)enumCommandID, mData);
	}
	
	/// <summary>
	/// Sends the command.向后台发送数据
	/// </summary>
	public static void SendCommand(int mCommand, string mData, string akey = "")
	{
		string key = akey;
		string callback = "{ \"command\": " + mCommand + ",\"packagekey\": \"" + key + "\"";
		if (mData != null) {
			callback += ",\"data\": " + mData + "}";
		} else {
			callback += "}";
		}
		
		SocketTools.Send(callback);

		Request resp 		= new Request();
		resp.command 		= mCommand;
		resp.mSendTime 		= DateTime.Now;
		resp.packagekey 	= key;
		resp.mSendCount 	= 0;

		if (mData != null) {
			resp.data 		= mData;
		}
		
		// The request is cached only if no entry with the same key is pending. With the default
		// empty akey every call shares one key, so only the first such request stays cached until
		// a reply or an expiry removes it.
		if (!mMessageCache.ContainsKey(key)) {
			mMessageCache.Add(key, resp);
		}
	}
	
	/// <summary>
	/// Sends the command_ sy s_ receipt.发送指令到服务器是否接受正确
	/// </summary>
	private void SendCommand_SYS_Receipt(string key)
	{
		// The receipt is command 50000 carrying the received packagekey and no data.
		var obj = JSON.Parse(new JSONClass().ToString()) as JSONClass;
		obj["command"].AsInt = 50000;
		obj["packagekey"] = key;

		SocketTools.Send(obj.ToString());
	}
	
}
