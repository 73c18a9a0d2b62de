/// <summary>
/// 网络结果回调(主线程)
/// </summary>
public interface ISocketCallback
{
    void SocketSuccess(SocketErrCode _code, string _obj);
    void SocketError(SocketErrCode _code, string _obj);
}

/// <summary>
/// 底层套接字回调(ZoSocket -> SocketTools)
/// </summary>
public interface ISocketKrnlCallback
{
    void Callback_Connect(bool _state);
    void Callback_Send(bool _state, byte[] aData);
    void Callback_Recv(bool _state, byte[] aData, int _msgID);
}

/// <summary>
/// 网络结果码: SUCC_ 在前, ERR_ 在后
/// </summary>
public enum SocketErrCode
{
    /// <summary>
    /// Values are implicit from 0, so SUCC_SOCK_CONN is also the default; the five SUCC_ codes take
    /// 0–4 and the ERR_ codes 5–11, and inserting a member shifts every later value.
    /// </summary>
    SUCC_SOCK_CONN,
    SUCC_SOCK_LOGIN,
    SUCC_SOCK_UPSESSION,
    SUCC_SOCK_SEND,
    SUCC_SOCK_RECV,
    /// <summary>
    /// ERR_SOCK_CONN is 5, the first error value, so every member from here down is an ERR_ code.
    /// </summary>
    ERR_SOCK_CONN,
    ERR_SOCK_LOGIN,
    ERR_SOCK_UPSESSION,
    ERR_SOCK_SEND,
    ERR_SOCK_RECV,
    ERR_SOCK_PKG,
    ERR_SOCK_UNKNOWN,
}

/// <summary>
/// ZoSocketLib 事件类型
/// </summary>
public enum ESocketInfoType
{
    /// <summary>
    /// ConnectCompleted is 0 and so the default value; the rest count up by one to
    /// DisconnectCompleted at 5.
    /// </summary>
    ConnectCompleted,
    LoginCompleted,
    ReConnectCompleted,
    SendCompleted,
    ReceiveCompleted,
    DisconnectCompleted,
}
