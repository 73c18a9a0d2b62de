/*
 * Gathers integer codes as constants on one class, with related codes clustered by range: 1001 to
 * 1003 run consecutively, and later groups start near round hundreds or tens. No two constants
 * share a value, so each code maps to one name.
 */
using UnityEngine;

public class IZentenex
{
	public const int FDOU_ENGINE_INIT = 1001;
	public const int FDOU_ENGINE_SUCCEED = 1002;
	public const int FDOU_ENGINE_FAIL = 1003;
	public const int FDOU_EXIT_GAME_SHOW = 1005;
	public const int FDOU_QUICK_LOGIN_SHOW = 1011;
	public const int FDOU_LOGIN_ACCOUNTS_GAME_ID = 1014;
	public const int FDOU_LOGOUT_ACCOUNTS = 1020;
	public const int FDOU_CALL_ZENTENEX_LOGIN = 1031;
	public const int FDOU_FIND_ZENTENEX_GAME_ID = 1032;
	public const int FDOU_SHOW_CHAT_VIEW = 1051;
	public const int FDOU_SHOW_FLOAT_ICON = 1061;
	public const int FDOU_HIDE_FLOAT_ICON = 1062;
	public const int FDOU_GET_SEND_APPTOKEN = 1070;
	public const int FDOU_SHOW_LOGOUT = 1080;
	public const int FDOU_LOGOUT_CALLBACK = 1081;
	/// <summary>
	/// Pay requests and their check-result codes pair up as N and N+1, for example 1090 with 1091
	/// and 1100 with 1101.
	/// </summary>
	public const int FDOU_91PAY_GOODS = 1090;
	public const int FDOU_91PAY_CHECK_RESULT = 1091;
	public const int FDOU_91_BBS = 1095;
	public const int FDOU_91_FEEDBACK = 1096;
	public const int FDOU_IAPPAY_GOODS = 1100;
	public const int FDOU_IAPPAY_CHECK_RESULT = 1101;
	public const int FDOU_APP_BACKGROUND_AWAKE = 1200;
	public const int FDOU_APP_BACKGROUND = 1201;
}
