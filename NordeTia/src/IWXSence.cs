/*
 * Three int constants, 0, 1 and 2, one for each scene name.
 */
using UnityEngine;

public class IWXSence
{
    public const int WX_CHAT = 0;
    public const int WX_FRIEND_CIRCLE = 1;
    public const int WX_BOOKMARK = 2;
}
