/*
 * Offers the connect, send and receive calls that SocketTools makes, but every body is empty. The
 * constructor keeps no callback, GetConnectState always returns true, and no method opens a socket
 * or raises a Callback_* event.
 */
using System.Net.Sockets;
/// <summary>
///【C03-NET05】Socket 二次封装接口。
/// </summary>
public class ZoSocket
{

    private string g_Ip = string.Empty;
    private Socket g_Socket;
    private int g_Port;
    public bool isRecving;
    private ISocketKrnlCallback g_Pointer;
    private int socketBuffer = 4096;
    private int errTimes = 0;

    public ZoSocket(ISocketKrnlCallback _pointer)
    {
    }

    /// <summary>
    /// 设置接收发送的交互缓存空间
    /// </summary>
    /// <param name="_size"></param>
    public void SetBufferSize(uint _size)
    {
    }

    public bool GetConnectState()
    {
        return true;
    }

    public void SetSrvAddress(string _ip, int _port)
    {
    }

    public void Close()
    {
    }

    public void Connect()
    {
    }

    public void Send(byte[] _data)
    {
    }

    public void SendByte(byte _data)
    {
    }

    public void SendOnly(byte[] _data)
    {
    }

    public void Receive()
    {
    }
}
