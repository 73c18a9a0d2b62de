/// <summary>
/// 游戏设置: Game_Model 为 "debug" 时 GTools.DebugLog 输出日志
/// </summary>
public static class GameDefine
{
    public static string Game_Model = "release";
}
