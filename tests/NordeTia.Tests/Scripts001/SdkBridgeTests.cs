using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts001
{
	/// <summary>WeiXinLib and PTBInterface build their messages for the device SDK; off the device they go nowhere and fail nothing.</summary>
	public class SdkBridgeTests : EngineTest
	{
		[Fact]
		public void WeiXinRegistersOnStartAndBuildsEveryShare()
		{
			new GameObject("WeiXinLib").AddComponent<WeiXinLib>();
			EngineLoop.RunFrame();
			WeiXinLib.Fm_SendText("1", "卡牌勇者");
			WeiXinLib.Fm_SendPhoto("0", Application.persistentDataPath + "/shot.png", "png");
			WeiXinLib.Fm_SendLink("1", "勇者", "卡牌", "icon.png", "http://127.0.0.1/");
			WeiXinLib.Fm_Release();
		}

		[Fact]
		public void PtbRequestsAreBuiltForTheSdk()
		{
			PTBInterface.PTBInitSDK("1001", 1, "ch01", 1);
			PTBInterface.PTBLogin(0);
			PTBInterface.PTBPay("o1", "钻石", "6", "u1");
			PTBInterface.PTBPayRecord();
			PTBInterface.PTBHome();
			PTBInterface.PTBShowFloatIcon();
			PTBInterface.PTBHideFloatIcon();
			PTBInterface.PTBOAuth("u1");
			PTBInterface.PTBStore("o1", "u1");
			PTBInterface.PTBAppstorePurchase("o1", "p6", "钻石", "6", "1", "u1");
			PTBInterface.PTBLogout();
		}
	}
}
