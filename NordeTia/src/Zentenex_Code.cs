// The message codes between ZentenexLib and the device SDK: IZentenex's code where it names the same message (or the
// ZentenexLib method that sends it does), else a code of its own; and ZentenexLib's callback types.
public static class Zentenex_Code
{
	public const int SYSTEM_INITIALIZE = IZentenex.FDOU_ENGINE_INIT;
	public const int SYSTEM_ON_START = IZentenex.FDOU_APP_BACKGROUND_AWAKE;
	public const int SYSTEM_ON_STOP = IZentenex.FDOU_APP_BACKGROUND;
	public const int USER_LOGOUT = IZentenex.FDOU_LOGOUT_CALLBACK;
	public const int USER_CENTER = IZentenex.FDOU_SHOW_CHAT_VIEW;
	public const int SHOW_FLOAT_ICON = IZentenex.FDOU_SHOW_FLOAT_ICON;
	public const int HIDE_FLOAT_ICON = IZentenex.FDOU_HIDE_FLOAT_ICON;
	public const int PAY = IZentenex.FDOU_91PAY_GOODS;
	public const int PAY_VERIFY = IZentenex.FDOU_91PAY_CHECK_RESULT;
	public const int PRODUCT_PCU_PAY = IZentenex.FDOU_IAPPAY_GOODS;
	public const int PCU_PAY_VERIFY_CALLBACK = IZentenex.FDOU_IAPPAY_CHECK_RESULT;
	public const int PLAY_GAME = 1;
	public const int USER_LOGIN = 2;
	public const int CLIENT_DATARECEIVED_NOTIFY = 3;
	public const int BIND_GAMEACCOUNT_CALLBACK = 4;
	public const int PAY_PRODUCT_DONE_CALLBACK = 5;
	public const int THIRD_PAY_RESULT_CALLBACK = 6;
}

public delegate void StartZentenexEngineCallback();
public delegate void CloseZentenexEngineCallback();
public delegate void BeginCallback();
public delegate void LogoutCallback();
