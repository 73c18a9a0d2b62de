/// <summary>
/// 套接字事件参数格式
/// </summary>
using System;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Carries the event kind to SocketCallback listeners, and for received data both the raw bytes and
/// their decoded text.
/// </summary>
public class ZoSocketEventArgs : EventArgs
{
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="type"></param>
    public ZoSocketEventArgs(ZoSocketLib socket, ESocketInfoType type)
    {
        // The socket is mandatory; null throws ArgumentNullException before any property is set.
        if (socket == null) throw new ArgumentNullException("socket");

        Socket = socket;
        Type = type;
    }

    /// <summary>
    /// 套接字(只读)
    /// </summary>
    public ZoSocketLib Socket
    {
        get;
        private set; //私有
    }

    /// <summary>
    /// 事件类型
    /// </summary>
    public ESocketInfoType Type
    {
        get;
        private set;
    }

    /// <summary>
    /// 发送或接收到的数据
    /// </summary>
    public byte[] Data
    {
        get;
        set;//公开
    }

    /// <summary>
    /// 发送或接收到的数据字符串
    /// </summary>
    public string DataString
    {
        get;
        set;
    }

    /// <summary>
    /// 数据长度(只读)
    /// </summary>
    public int DataLength
    {
        get
        {
            // Derived only from Data, and 0 when Data is null; the setter below ignores whatever
            // is assigned.
            return Data == null ? 0 : Data.Length;
        }
        set
        { }
    }
}
