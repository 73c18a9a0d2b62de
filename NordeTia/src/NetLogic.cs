/*
 * A network connection whose socket reports events on an IO thread. NetLogic turns each event into
 * a result code and queues it. One hidden Pump object, shared by all connections, delivers queued
 * events to the ISocketCallback during its Update on the main thread. SocketPool creates a
 * NetLogic and assigns the callback before Connect is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一条连接: ZoSocketLib 在IO线程回调, 这里排队后在帧循环(主线程)交给 ISocketCallback
/// </summary>
public class NetLogic
{
    public ZoSocketLib Socket = new ZoSocketLib();
    public ISocketCallback callback;
    public bool compress { set { Socket.SetCompress(value); } }

    public NetLogic()
    {
        Socket += new Action<ZoSocketEventArgs>(OnSocketEvent);
        // Pump.Init creates a GameObject, so a NetLogic has to be constructed on Unity's main
        // thread; later instances reuse the same pump.
        Pump.Init();
    }

    public void Connect(string _ip, int _port) { Socket.Connect(_ip, _port); }
    public void Send(string aContent) { Socket.SendData(aContent); }
    /// <summary>
    /// Clearing the callback makes events still queued for this connection get dropped, because
    /// delivery reads the callback only when it runs.
    /// </summary>
    public void Close() { callback = null; Socket.Close(); }

    //IO线程: 转成结果码并排队
    private void OnSocketEvent(ZoSocketEventArgs e)
    {
        // Connect events while not connected, and any event type not listed below, stay
        // ERR_SOCK_CONN.
        SocketErrCode code = SocketErrCode.ERR_SOCK_CONN; //DisconnectCompleted, 连接失败
        switch (e.Type)
        {
            case ESocketInfoType.ConnectCompleted: if (e.Socket.IsConnected) code = SocketErrCode.SUCC_SOCK_CONN; break;
            case ESocketInfoType.LoginCompleted: code = SocketErrCode.SUCC_SOCK_LOGIN; break;
            case ESocketInfoType.ReConnectCompleted: code = SocketErrCode.SUCC_SOCK_UPSESSION; break;
            case ESocketInfoType.SendCompleted: code = SocketErrCode.SUCC_SOCK_SEND; break;
            case ESocketInfoType.ReceiveCompleted: code = SocketErrCode.SUCC_SOCK_RECV; break;
        }
        string data = e.DataString;
        Pump.Post(() =>
        {
            ISocketCallback cb = callback;
            if (cb == null) return;
            // Relies on the enum order: every code up to SUCC_SOCK_RECV counts as success, and all
            // later codes are errors.
            if (code <= SocketErrCode.SUCC_SOCK_RECV) cb.SocketSuccess(code, data);
            else cb.SocketError(code, data);
        });
    }

    //主线程泵: 每帧 Update 交付排队的事件
    private class Pump : MonoBehaviour
    {
        private static Pump self;
        private static Queue<Action> events = new Queue<Action>();

        public static void Init()
        {
            if (self != null) return;
            GameObject go = new GameObject("NetLogic");
            DontDestroyOnLoad(go);
            self = go.AddComponent<Pump>();
        }

        public static void Post(Action a) { lock (events) events.Enqueue(a); }

        void Update()
        {
            while (true)
            {
                Action a;
                lock (events)
                {
                    // The lock covers only the dequeue, so an action can Post more work without
                    // blocking; that work runs in the same frame.
                    if (events.Count == 0) return;
                    a = events.Dequeue();
                }
                a();
            }
        }
    }
}

/// <summary>
/// 连接的创建处
/// </summary>
public static class SocketPool
{
    public static NetLogic CreateSocket(ISocketCallback _callback)
    {
        NetLogic logic = new NetLogic();
        logic.callback = _callback;
        return logic;
    }
}
