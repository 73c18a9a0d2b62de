/// <summary>
/// Groups constant string keys under one class so that every reader and writer of a saved value
/// shares one spelling.
/// </summary>
public class IPrefsKey
{
	public const string Key_Sound = "key_sound";
	public const string Key_Music = "key_music";
	public const string Key_SeverId = "key_sever_id";
	public const string Key_Dialogue = "key_dialogue";
	public const string Key_NewBieMissionId = "key_newbie_mission_id";
	public const string Key_UserName = "key_user_name";
	public const string Key_GoodsSerial = "key_goods_serial";
}
