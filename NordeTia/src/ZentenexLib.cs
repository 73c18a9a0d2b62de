/*
 * Bridge between the game and a native platform layer. Outgoing commands are wrapped as JSON text
 * with a command and optional data, passed to the native GameCallNativeLib entry point, and also
 * run through ExecuteXinYou, which calls xinyousdkfunction for initialization and login. Nothing
 * is sent while WIN_DEBUG is true. Incoming notices arrive as strings on public methods such as
 * ZentenexReceiver and the lower-case callbacks. These are mapped to actions on the GameViewMt of
 * the GameView object: checking a login, logging out, resuming, or changing the frame rate.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using SimpleJSON;


    public class ZentenexLib :MonoBehaviour {


		/// <summary>
		/// Guards StartZentenexLib so initialization runs once; OnDestroy resets it.
		/// </summary>
		public static bool isFirstInit = false;

		public static ZentenexLib mZentenexLib;

		/// <summary>
		/// 启动引擎成功后回调函数.
		/// </summary>
		public static StartZentenexEngineCallback StartZentenexEngineFun;
		
		/// <summary>
		/// 关闭引擎后回调函数.
		/// </summary>
		public static CloseZentenexEngineCallback CloseZentenexEngineFun;
		
		/// <summary>
		/// 开始游戏回调函数.
		/// </summary>		
		public static BeginCallback BeginGameFun;
		
		/// <summary>
		/// 登出后回调函数.
		/// </summary>
		public static LogoutCallback LogoutFun;

		// 用户合作商账号唯一ID
		public static string mZentenexUserkey = string.Empty;

		// 标识平台
		public static bool WIN_DEBUG =false;

		#region DllImport__Internal
		/// <summary>
		/// 假如 DLLImport 定义'_Internal', 它将内链本机.  
		/// 不使用 '_Internal'将不连接本机, 如果连接到其它Android SDK 只是纯USE进入Android SDK.
		/// </summary>
		[DllImport("__Internal",EntryPoint="GameCallNativeLib")]
		public static extern void GameCallNativeLib(string mJson);
		#endregion
		

	/// <summary>
	/// Stores fdid as mZentenexUserkey, then starts a login check with gameid when the parsed node
	/// for that field is non-null.
	/// </summary>
	public void SelectAccount(string json)
	{
		var obj = SimpleJSON.JSON.Parse(json);
		mZentenexUserkey = (string)obj["fdid"];
		if(obj["gameid"] != null)
		{
			GameObject.Find("GameView").GetComponent<GameViewMt>().CheckLoginUser((string)obj["gameid"], string.Empty);
		}
	}

	/// <summary>
	/// Handled as the start event, which restores a frame rate of 45 and resumes the game.
	/// </summary>
	public void  Application_Activated()
	{
		ZentenexExecute(Zentenex_Code.SYSTEM_ON_START, null);
	}
	
	public void  Application_Deactivated()
	{
		
	}

	/// <summary>
	/// 启动引擎成功后设置回调.
	/// </summary>
	public void SetStartEngineCallback(StartZentenexEngineCallback callback) {
		StartZentenexEngineFun = callback;
	}
	
	/// <summary>
	/// 关闭引擎后设置回调.
	/// </summary>
	public void SetCloseEngineCallback(CloseZentenexEngineCallback callback) {
		CloseZentenexEngineFun = callback;
	}
	
	/// <summary>
	/// 开始游戏后设置回调.
	/// </summary>
	public void SetBeginGameCallback(BeginCallback callback) {
		BeginGameFun = callback;
	}
	
	/// <summary>
	/// 登出后设置回调.
	/// </summary>
	public void SetLogoutCallback(LogoutCallback callback) {
		LogoutFun = callback;
	}

		void Start ()
		{	
			
			StartZentenexLib();
		}
		
		/// <summary>
		/// Runs only while both mZentenexLib is null and isFirstInit is false, so repeated Start
		/// calls do nothing. Unless WIN_DEBUG is set, it sends SYSTEM_INITIALIZE, which
		/// ExecuteXinYou turns into InitSDK.
		/// </summary>
		public static void StartZentenexLib()
		{
			if (mZentenexLib == null && !isFirstInit) {
				isFirstInit = true;
				mZentenexLib = new ZentenexLib();
			if(!WIN_DEBUG){
				SendMessageZentenexLib(Zentenex_Code.SYSTEM_INITIALIZE);
			}
			}
		}
		/// <summary>
		/// Resetting both fields lets a later instance initialize again.
		/// </summary>
		void OnDestroy()
		{
			isFirstInit = false;
			mZentenexLib=null;
		}
		
		/// <summary>
		/// Expects JSON with an integer command and optional data, and dispatches them to
		/// ZentenexExecute.
		/// </summary>
		public void ZentenexReceiver(String aContent)
		{
			var obj = SimpleJSON.JSON.Parse(aContent);
			int command = obj["command"].AsInt;
			
			ZentenexExecute(command, obj["data"]);
		}
		
		private void ZentenexExecute(int command, SimpleJSON.JSONNode data)
		{		
			// Unlisted codes are ignored. Most cases look up the GameView object, but
			// PCU_PAY_VERIFY_CALLBACK takes GameViewMt from the object named Camera.
			// THIRD_PAY_RESULT_CALLBACK reads pay_state, so data must be non-null there.
			switch (command)
			{
			case Zentenex_Code.PLAY_GAME:
				if(data!=null)
				{
					if(data["game_id"] != null )
					{
						GameObject.Find("GameView").GetComponent<GameViewMt>().CheckLoginUser((string)data["game_id"], string.Empty);
					}
				}
				
				break;

			case Zentenex_Code.USER_LOGOUT:
				GameObject.Find("GameView").GetComponent<GameViewMt>().LogoutUser();
				break;

			case Zentenex_Code.CLIENT_DATARECEIVED_NOTIFY:
				// 客户端数据接受通知, 不需要回调逻辑,有专门后台协议时可能会用到
				break;

			case Zentenex_Code.BIND_GAMEACCOUNT_CALLBACK:
				//绑定或切换登录该游戏账号回调
				break;

			case Zentenex_Code.PAY_PRODUCT_DONE_CALLBACK:
				break;

			case Zentenex_Code.THIRD_PAY_RESULT_CALLBACK:
				int payhappy_code = data["pay_state"].AsInt;
				break;

			case Zentenex_Code.PCU_PAY_VERIFY_CALLBACK:
				GameObject.Find("Camera").GetComponent<GameViewMt>().Response_Diamond_IAPBuy_CheckSerial(data);
				break;

			case Zentenex_Code.SYSTEM_ON_START:

				// 45 frames per second on return, against 1 in SYSTEM_ON_STOP.
				Application.targetFrameRate = 45;
				GameObject.Find("GameView").GetComponent<GameViewMt>().Resumegame();
				break;
			case Zentenex_Code.SYSTEM_ON_STOP :
				// 应用进入后台
				// 降低帧率
				Application.targetFrameRate = 1;
				break;

			default:
				break;
			}
		}
		
		/// <summary>
		/// 发送指令 
		/// </summary>
		/// <param name="mCommand">命令编号.</param>
		public static void SendMessageZentenexLib(int mCommand)
		{
		SendMessageZentenexLib(mCommand, null);
		}
		
		/// <summary>
		/// 发送指令 
		/// </summary>
		/// <param name="mCommand">命令编号.</param>
		/// <param name="mData">数据.</param>
		public static void SendMessageZentenexLib(int mCommand, SimpleJSON.JSONNode mData)
		{
			string mCallback;
			
			// Builds the envelope by string concatenation, with mData.ToString() supplying the
			// data text. For example, command 5 with no data gives { "command": 5}.
			mCallback = "{ \"command\": " + mCommand;

			if(mData != null)
           	{
				mCallback += ",\"data\": " +  mData.ToString() + "}";
			} else {
				mCallback += "}";
			}
			
			// GameCallNativeLib is imported from "__Internal", so the symbol must be linked into
			// the player. WIN_DEBUG skips both the native call and the SDK dispatch.
			if(!WIN_DEBUG){
				GameCallNativeLib(mCallback);
				ExecuteXinYou(mCommand,mData);
			}
		}

		/// <summary>
		/// 针对PataBom平台
		/// </summary>
			public static void ExecutePataBom(int mCommand, SimpleJSON.JSONNode mData)
		{
		}

		/// <summary>
		/// 针对信游
		/// </summary>
		public static void ExecuteXinYou(int mCommand, SimpleJSON.JSONNode mData)
		{
			// Only SYSTEM_INITIALIZE and USER_LOGIN reach the SDK; other codes fall through to
			// default.
			switch (mCommand) 
			{
			case Zentenex_Code.SYSTEM_INITIALIZE :
			{
				
				//初始化，游戏对应信游游戏appid,appkey
				string mAppID = "YOUR_XINYOU_APP_ID";
				int forceLandscape=1;
				string gameId="11";
				int testStatus=1;
				xinyousdkfunction.InitSDK();
				break;
			}
			case Zentenex_Code.USER_LOGIN: {
				xinyousdkfunction.StartLogin();
				break;
			}
			default :
				break;
			}
		}
		#region Zentenex_Code_Tools
		
		/// <summary>
		/// 登录游戏指令.
		/// </summary>
		/// <param name="game_channel">游戏渠道号</param>
		/// <param name="game_id">游戏内账号唯一值，例如ZEUS，传某帐号id</param>
		public static void SendMessageZentenexLib_CallZentenexLogin(int game_channel,string game_id)
		{
		
			// A fresh JSONClass is filled with game_id and numeric game_channel, then sent under
			// the literal command code 1031 rather than a Zentenex_Code constant.
			var obj = SimpleJSON.JSON.Parse(new JSONClass().ToString()) as JSONClass;
            obj["game_id"] = game_id;
            obj["game_channel"].AsInt = game_channel;
	
			SendMessageZentenexLib(1031,obj);
		}

		/// <summary>
		/// 显示悬浮窗.
		/// </summary>
		public static void SendMessageZentenexLib_ShowFloatIcon()
		{
			SendMessageZentenexLib(Zentenex_Code.SHOW_FLOAT_ICON);
		}

		/// <summary>
		/// 隐藏悬浮窗.
		/// </summary>
		public static void SendMessageZentenexLib_HideFloatIcon()
		{
			SendMessageZentenexLib(Zentenex_Code.HIDE_FLOAT_ICON);
		}
		/// <summary>
		/// 打开聊天界面.
		/// </summary>
		public static void SendMessageZentenexLib_ShowChatView(string friuserkey)
		{
			var obj = SimpleJSON.JSON.Parse(new JSONClass().ToString()) as JSONClass;
			obj["userkey"] = friuserkey;			

			SendMessageZentenexLib(Zentenex_Code.USER_CENTER,obj);
		}

		/// <summary>
		/// 91平台支付指令.
		/// </summary>
		/// <param name="serial">序列号，全局唯一.</param>
		/// <param name="product_id">商品对应游戏id.</param>
		/// <param name="product_name">商品名称.</param>
		/// <param name="count">数量(该版本只支持1).</param>
		/// <param name="price">商品人命币价格.</param>
		/// <param name="desc">商品描述.</param>
		public static void SendMessageZentenexLib_91PayGoods(string serial, string product_id, string product_name, int count, string price, string desc)
		{

			// Prefixing with string.Empty stores a null argument as an empty string rather than
			// null; count is stored as a number.
			var obj = SimpleJSON.JSON.Parse(new JSONClass().ToString()) as JSONClass;
			obj["serial"] = string.Empty + serial;
			obj["product_id"] = string.Empty + product_id;
			obj["product_name"] = string.Empty + product_name;
			obj["product_price"] = string.Empty + price;
			obj["count"].AsInt = count;
			obj["desc"] = string.Empty + desc;

			SendMessageZentenexLib(Zentenex_Code.PAY,obj);
		}
		/// <summary>
		/// 针对tapobom平台
		/// </summary>
		/// <param name="serial">序列号，全局唯一.</param>
		/// <param name="product_id">商品对应游戏id.</param>
		/// <param name="product_name">商品名称.</param>
		/// <param name="count">数量(该版本只支持1).</param>
		/// <param name="price">商品人命币价格.</param>
		/// <param name="desc">商品描述.</param>
		public static void SendMessageZentenexLib_Patabom_PayGoods(string serial, string product_id, string product_name, int count, string price, string desc)
		{
		}
		/// <summary>
		/// 因为信游的支付流程和91有所不同，需要判断请求是否成功
		/// </summary>
		/// <param name="serial">因为PHP处理订单，全局唯一序列号</param>
		public static void SendMessageZentenexLib_91Pay_CheckResult(string serial)
		{
			// Sends only the serial, under PAY_VERIFY.
			var obj = SimpleJSON.JSON.Parse(new JSONClass().ToString()) as JSONClass;
            obj["serial"] = serial;

			SendMessageZentenexLib(Zentenex_Code.PAY_VERIFY,obj);
		}

		public static void SendMessageZentenexLib_IapPayGoods(string serial, string product_id)
		{
			var obj = SimpleJSON.JSON.Parse(new JSONClass().ToString()) as JSONClass;
			obj["serial"] = string.Empty + serial;
			obj["product_id"] = string.Empty + product_id;

			SendMessageZentenexLib(Zentenex_Code.PRODUCT_PCU_PAY,obj);
		}
		
		#endregion
		

    private void LateUpdate()
    {
        // Releasing F10 runs the start/resume path and releasing F9 runs the logout path, directly
        // and without any native message.
        if (Input.GetKeyUp(KeyCode.F10)) {
            ZentenexExecute(Zentenex_Code.SYSTEM_ON_START,null);
        }
		
        if (Input.GetKeyUp(KeyCode.F9)) {
            ZentenexExecute(Zentenex_Code.USER_LOGOUT,null);
        }
    }

	// 信游回调函数
	public void error(string cmd)
	{
	}
	
	public void loginDone(string cmd)
	{

	}
	
	public void rechargeDone(string cmd)
	{
	}
	
	public void serverDone(string cmd)
	{
	
		 var obj = SimpleJSON.JSON.Parse(cmd);
            string area_name = (string)obj["area_name"]; //data推送的中文区服名字
            string area_url = (string)obj["area_url"]; //data推送的区服URL
            string area_key = (string)obj["area_key"]; //data推送的区服KEY
            string ip = string.Empty;
            int port = 0;
            // area_url is used only when splitting on ':' gives exactly two parts; for example,
            // "host:7000" gives port 7000. Otherwise ip stays empty and port stays 0, and both are
            // still written to GameViewMt before the login check with the SDK uid. A non-numeric
            // port makes int.Parse throw.
            string[] tmp = area_url.Split(':');
            if (tmp != null && tmp.Length == 2)
            {
              ip = tmp[0];
                port= int.Parse(tmp[1]);
                    Debug.Log(" area_url " + ip + port);
            }
            GameViewMt.CURR_SEVER_IP = ip;
            GameViewMt.CURR_SEVER_PORT = port;
			string ss = xinyousdkfunction.GetUid();
            GameObject.Find("GameView").GetComponent<GameViewMt>().CheckLoginUser(ss, string.Empty);

	}

	public void initDone(string cmd)
	{
		// Only the result string "0" continues to login, by sending USER_LOGIN.
		if(cmd == "0")
		{
			SendMessageZentenexLib(Zentenex_Code.USER_LOGIN);
		}
	}	
	
	public void loginOff(string cmd)
	{
		// The user is logged out only when cmd is "0".
		if(cmd == "0")
		{
			GameObject.Find("GameView").GetComponent<GameViewMt>().LogoutUser();
		}
	}
	
	public void exitUserCenter(string cmd)
	{
	}
	
	public void exitRecharge(string cmd)
	{

	}
	
	public void exitServer(string cmd)
	{
	}
	}
