/*
 * Wraps one TCP connection to a server behind a framed packet protocol. Connect resolves the host,
 * connects asynchronously and starts a receive loop. The nested handler then either logs in with a
 * JSON packet or uploads a previous session, and a successful login starts a heartbeat worker.
 * Outgoing strings wait in SendQueue until login, then leave one at a time, each completed send
 * pulling the next. Incoming bytes are reassembled into frames, unpacked and raised to
 * SocketCallback listeners; errors end in Disconnect, which closes everything and raises
 * DisconnectCompleted.
 */
using System;
using UnityEngine;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 套接字通讯 -- 2016-9-10
/// 使用方法:
/// 创建实例
/// new ZoSocketLib();
/// 
/// 链接
/// 输入IP和端口
/// 
/// 发送 
/// SendData("send test end data .") 这里发送的是字符串，不要发json
/// 
/// 事件(如需实用,只需依次添加)
/// zosocket += new Action<ZoSocketEventArgs>(
/// (obj) =>
/// {
///    MainScene.echo(obj.ToString());
/// });
/// 
/// 　ZoMSGTool.cs 里面有个固定的消息中心,可以挂钩消息中心来监听发送信息的结果
/// 　类型ZoSocketEventArgs,可用来获取发送的字符和数据格式
/// 
/// 关闭 
/// ZoSocket.Close()
/// </summary>
/// 
public class ZoSocketLib : System.IDisposable
{
    /// <summary>
    /// Owns the wire format and session state: framing outgoing bytes, splitting and decoding
    /// incoming ones, the login and session-restore exchange, and the heartbeat. It reaches into
    /// the owner's private members, which a nested type may access.
    /// </summary>
    internal class ZoSocketHandler
    {
        /// <summary>
        /// Sentinel meaning "no session yet". needLogin compares against it, and Close resets it,
        /// so the next connection logs in from scratch.
        /// </summary>
        public string session = "################################";

        /// <summary>
        /// Bytes from a frame's start up to the compress flag: one lead byte, a 4-byte start mark
        /// and a 4-byte length field.
        /// </summary>
        private const int bufferHead = 9; //包头长度
        private const int bufferHeadNum = 4; //长度字段字节数
        private const int PackageType_Data = 1;
        private const int PackageType_Connect = 2;
        private const int PackageType_UpS = 4;

        /// <summary>
        /// Holds the tail of received data that did not yet form a whole frame; it is null when
        /// nothing is pending.
        /// </summary>
        private MemoryStream ms; //未处理完的数据缓冲

        public ZoSocketHandler(ZoSocketLib point)
        {
            socket = point;
        }

        #region 心跳
        private BackgroundWorker heartWorker;

        /// <summary>
        /// Shared counter. Heartbeat reconnect attempts and rejected login replies both increment
        /// it, and a successful login resets it to 0.
        /// </summary>
        private int errTimes;
        private bool IsHeartBeating;

        private void WorkFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            if (socket != null)
                socket.Dispose();
        }
        //心跳判断过程
        private void HeartBeat(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. While connected it sends a single zero byte every second.
            // While disconnected it counts an attempt, waits 5 s and reconnects unless a connect
            // is already in progress; the sixth consecutive failed check ends the loop, and
            // HeartBeatOver then clears the flags.
            IsHeartBeating = true;
            Echo("启动Socket连接状态检测...");
            while (true)
            {
                // Dispose sets socket to null, which is how Close stops this loop on its next
                // pass.
                if (socket == null)
                    break;

                if (!socket.IsConnected)
                {
                    errTimes++;
                    if (errTimes > 5) //尝试重连5次
                        break;
                    Thread.Sleep(5000);

                    if (!socket.IsConnecting)
                    {
                        socket.IsConnecting = true;
                        socket.Connect(socket.ip, socket.port);
                    }
                }
                else
                {
                    socket.SendByte(0);
                }
                Thread.Sleep(1000);
            }
        }

        private void HeartBeatOver(object sender, RunWorkerCompletedEventArgs e)
        {
            IsHeartBeating = false;
            errTimes = 0;
            Echo("Socket连接状态检测关闭");
        }

        #endregion

        //是否调试
        public bool IsDebugging
        {
            get;
            set;
        }
        //压缩
        public bool Compressed
        {
            get;
            set;
        }

        public void Dispose()
        {
            socket = null;
            heartWorker = null;
        }

        #region 发送

        /// <summary>
        /// Encodes the text as UTF-8 and frames it as a data packet, compressed when Compressed is
        /// set.
        /// </summary>
        public void Send(string aContent)
        {
            Send(Encoding.UTF8.GetBytes(aContent), PackageType_Data);

        }
        public void Send(byte[] aContent)
        {
            Send(aContent, PackageType_Data);
        }
        private void Send(byte[] aContent, int aPackageType)
        {
            Pack(aContent, aPackageType, Compressed);
        }

        #endregion 发送

        #region 登录交互事件

        //登录socket
        public bool needLogin()
        {
            // True until a login reply supplies a session id.
            return "################################" == session;
        }

        /// <summary>
        /// Builds the login body with SimpleJSON and sends it uncompressed as a connect packet. The
        /// reply comes back through UnPack with the same packet type and goes to SocketRecv_Login.
        /// </summary>
        public void Login()
        {
            SimpleJSON.JSONNode paras = new SimpleJSON.JSONClass();

            paras["cpid"].AsInt = 12345;
            paras["type"].AsInt = 2;


            string contents = paras.ToString();
            Echo("发送Login信息:" + contents);
            if (string.IsNullOrEmpty(contents))
                return;
            try
            {
                Pack(Encoding.UTF8.GetBytes(contents), PackageType_Connect, false);
            }
            catch (Exception ex)
            {
                ZoLogTool.Echo(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the stored session text uncompressed as a restore packet, only while connected;
        /// any failure is ignored. The server's answer is handled by SocketRecv_UpS.
        /// </summary>
        public void UploadSession()
        {
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(session);
                Echo("发送上次Session信息(" + data.Length.ToString() + "字节): " + session);

                if (socket.IsConnected)
                    Pack(data, PackageType_UpS, false);
            }
            catch
            { }
        }

        public void SocketRecv_Login(string pContent)//Login
        {
            SimpleJSON.JSONNode content = SimpleJSON.JSONNode.Parse(pContent);
            // Only flag 1 counts as success; any other reply leads to the retry branch below.
            int flag = content["flag"].AsInt;
            if (flag == 1) //flag = 1 服务器回复合法sessionid
            {
                errTimes = 0;
                if (socket == null) return;
                string error = null;
                try
                {
                    if (content["sessionid"] != null && !string.IsNullOrEmpty(content["sessionid"].ToString()))
                    {
                        //获取sessionid并设置给当前TCP连接状态
                        session = (string)content["sessionid"]; //服务器返回的回话id
                        socket.IsLogin = true;
                        Echo("成功登录,获取Session:" + session);

                        //发送心跳包
                        if (IsHeartBeating == false)
                        {
                            // The IsHeartBeating flag keeps a second login from starting another
                            // heartbeat worker.
                            heartWorker = new BackgroundWorker();
                            heartWorker.DoWork += new DoWorkEventHandler(HeartBeat);
                            heartWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(HeartBeatOver);
                            heartWorker.RunWorkerAsync();
                        }
                        // Sending the first queued string starts the chain, since each completed
                        // send calls SendNext for the next one.
                        socket.SendNext();
                        socket.Callback(new ZoSocketEventArgs(socket, ESocketInfoType.LoginCompleted));
                    }
                }
                catch (Exception ex)
                {
                    error = "解析Session失败:" + ex.Message;
                    EchoError(error);
                }
                // Disconnect runs outside the try, so a failure while reading the session always
                // tears the connection down.
                if (!string.IsNullOrEmpty(error))
                    socket.Disconnect(error);
            }
            else
            {
                EchoWarning("已登录:" + pContent);

                // Waits one second between retries, blocking the thread that delivered the reply.
                // Counting from 0, the tenth rejected reply disconnects instead of retrying.
                Thread.Sleep(1000);
                errTimes++;
                if (errTimes < 10)
                {
                    Login();
                }
                else
                {
                    socket.Disconnect("已登录:" + pContent);
                }
            }
        }

        public void SocketRecv_Heart(string pContent)//heart 0.2.5
        {
        }

        public void SocketRecv_UpS(int result)//断线重连回复
        {
            if (socket == null) return;
            // A result of 1 restores the session and resumes queued sends; any other value
            // disconnects.
            if (result == 1)//恢复成功
            {
                Echo("恢复未完成请求");
                socket.IsLogin = true;
                socket.SendNext();
                socket.Callback(new ZoSocketEventArgs(socket, ESocketInfoType.ReConnectCompleted));
            }
            else
            {
                socket.Disconnect("断线重连失败");
            }
        }

        public void SocketRecv_Data(byte[] aData)
        {
            if (aData != null)
            {
                Data2Buffer(aData);
            }
        }

        #endregion

        #region 接收处理

        /// <summary>
        /// 从Buffer中解析数据(0.2.5)
        /// </summary>
        /// <param name="aData"></param>
        private void Data2Buffer(byte[] aData)
        {
            // With nothing pending, the new bytes are split directly. Otherwise they are appended,
            // and the combined buffer is re-split only once it holds more than 9 bytes, so a
            // shorter fragment keeps waiting.
            if (ms == null) //上一批数据结尾正好是该包的结束边界,ms被关闭
                Split(aData);
            else
            {
                ms.Write(aData, 0, aData.Length);
                if (ms.Length > bufferHead)
                {
                    ms.Close();
                    byte[] mdata = ms.ToArray();
                    ms = null;
                    Split(mdata);
                }
            }
        }
        /// <summary>
        /// Walks the buffer frame by frame. For a frame starting at cur it reads the start mark at
        /// cur+1 and the length field at cur+5, and the frame ends at cur+9+length. Example: a
        /// length field of 15 gives tLen 24, so a 24-byte buffer is one complete frame, while a
        /// 30-byte buffer yields that frame plus 6 bytes carried into ms.
        /// </summary>
        private void Split(byte[] aData)
        {
            if (aData.Length > 0)
            {
                int pos = 0;//当前读取到的位置
                int cur = 0;//当前这一包开始的位置
                while (pos < aData.Length)
                {
                    int tLen = bufferHead; //默认包头长度
                    cur = pos;
                    pos++;
                    //字节小于(10)个情况已无法读取,等待下一轮数据
                    if (pos + bufferHead > aData.Length)
                    {
                        // Fewer than 10 bytes remain from cur, too few for the mark, length and
                        // flag, so they are kept from cur (pos - 1) for the next batch.
                        ms = new MemoryStream();
                        ms.Write(aData, pos - 1, aData.Length - (pos - 1));
                        break;
                    }

                    //该包字节够,拆分包头并读取
                    byte compress = aData[pos + bufferHead - 1]; //看解压缩标识
                    // A compressed frame needs four more bytes, the original-size field, before it
                    // can be read; without them it is buffered too.
                    if (compress == 1 && pos + bufferHead + bufferHeadNum > aData.Length)//压缩且长度不够
                    {
                        ms = new MemoryStream();
                        ms.Write(aData, pos - 1, aData.Length - (pos - 1));
                        break;
                    }

                    uint mark = BitConverter.ToUInt32(aData, pos);
                    // A wrong start mark means the stream is out of step, and the connection is
                    // dropped rather than resynchronised.
                    if (mark != 0xFFFF7E7C) //0xFFFF7E7C
                    {
                        string err = "包头标志错误(" + 0xFFFF7E7C + "):" + mark;
                        EchoError(err);
                        socket.Disconnect("数据解析异常");
                        break;
                    }
                    pos += 4;
                    int count = BitConverter.ToInt32(aData, pos);
                    pos += 4;
                    // tLen becomes the whole frame size: 9 header bytes plus the length field,
                    // which counts every byte after them.
                    tLen += count;
                    pos += count; //移动指针到结束标识的地方
                    //读取一包完整数据
                    if (pos == aData.Length)
                    {
                        // The end mark is checked only when a frame ends exactly at the buffer's
                        // end; frames followed by more data go to UnPack without this check.
                        uint endMark = BitConverter.ToUInt32(aData, aData.Length - 4);//取后四字节的int
                        if (endMark != 0xFD07197F) //0xFD07197F
                        {
                            string err = "包尾标志错误(" + 0xFD07197F + "):" + endMark;
                            EchoError(err);
                            socket.Disconnect(err);
                            break;
                        }

                        // Copies exactly the frame's bytes before unpacking. Any pending buffer is
                        // released because the data ended on a frame boundary.
                        MemoryStream endm = new MemoryStream();
                        endm.Write(aData, cur, tLen);
                        endm.Close();
                        byte[] edata = endm.ToArray();
                        UnPack(edata, tLen);
                        endm = null;

                        if (ms != null)
                        {
                            ms.Close();
                            ms = null;
                        }
                        return;
                    }
                    //读取非完整数据(可能是长度不全,也可能包够包头且拆分第一包包尾之前的部分)
                    else if (pos < aData.Length)
                    {
                        // A whole frame followed by more bytes: it is unpacked, and the loop
                        // continues at pos with the next frame.
                        MemoryStream tm = new MemoryStream();
                        tm.Write(aData, cur, tLen);
                        tm.Close();
                        byte[] tdata = tm.ToArray();
                        UnPack(tdata, tLen);
                        tm = null;

                        if (ms != null)
                        {
                            ms.Close();
                            ms = null;
                        }
                    }
                    //未读取到完整数据,即pos>aData.Length,这时把该次包加入buffer流
                    else
                    {
                        // The frame runs past the buffer's end. Everything from cur is kept so
                        // Data2Buffer can complete it with the next receive, and the loop exits
                        // because pos is beyond the length.
                        if (ms == null)
                            ms = new MemoryStream();

                        ms.Write(aData, cur, aData.Length - cur);
                    }
                }
            }
        }

        //数据发送
        private void Pack(byte[] tData, int pPackageType, bool pCompressed, bool noCallback = false)
        {
            // Frame layout written below: byte 1, start mark (4), length = payload + 10 (4),
            // compress flag (1), original size (4), packet type (1), payload, end mark (4).
            // Example: 5 payload bytes give a 24-byte frame whose length field is 15.
            int compress = 0; // 压缩标志
            int oCount = 0;
            if (tData != null)
                oCount = tData.Length; //此次发送的大小,在第二段(间隔14字节),第四段以前,需要用到该值
            else return;

            //制作压缩数据并获取压缩标识等
            if (pCompressed)
            {
                // Compression replaces the payload, so the length field counts the compressed
                // bytes while oCount keeps the uncompressed size.
                tData = ZoCompressTool.Compress(tData);
                compress = 1; //标识压缩
            }

            MemoryStream ms = new MemoryStream();
            try
            {
                //第一段包头
                ms.WriteByte((byte)1); //第一个字节
                // BitConverter writes in the machine's byte order, the same order Split reads back
                // with BitConverter.
                byte[] mark = BitConverter.GetBytes(0xFFFF7E7C); //包头BitConverter.GetBytes(0xFFFF7E7C);
                ms.Write(mark, 0, mark.Length);
                mark = null;
                //第二段包头
                byte[] plen = BitConverter.GetBytes(tData.Length + 10);//包长度:数据长度加10
                ms.Write(plen, 0, 4); //bufferHeadNum
                plen = null;
                ms.WriteByte((byte)compress); //是否压缩
                byte[] ori = BitConverter.GetBytes(oCount); //原始数据大小
                ms.Write(ori, 0, 4); //bufferHeadNum
                ori = null;
                //第三段包头
                ms.WriteByte((byte)pPackageType); //报文类型(login、heart、send)
                //第四段包体
                ms.Write(tData, 0, tData.Length); //data可以是逻辑层发送的Json字符串或者字节流 &&注意：发送byte数组自动使用UTF8编码发送字符串
                tData = null;
                //第五段包尾(长度4字节)
                byte[] endm = BitConverter.GetBytes(0xFD07197F);
                ms.Write(endm, 0, 4);
            }
            catch (Exception ex)
            {
                EchoError("数据打包异常:", ex);
                return;
            }

            // noCallback picks SendOnly, whose completion does not advance the send queue; the
            // default path's completion calls SendNext.
            if (socket != null)
            {
                if (noCallback == false)
                {
                    socket.Send(ms.ToArray());
                }
                else
                {
                    socket.SendOnly(ms.ToArray());
                }
            }
            ms.Dispose();
            ms.Close();
            ms = null;
        }

        /// <summary>
        /// Decodes one frame. A byte 0 of value 0 is ignored; otherwise byte 9 is read as the
        /// compress flag, byte 10 as the packet type, and bytes from 11 up to the last four as
        /// payload. Example: _realLen 24 gives a 9-byte payload (24 - 11 - 4).
        /// </summary>
        public void UnPack(byte[] _data, int _realLen)
        {
            int pos = 0; //bufferHead;
            int type = -1;
            string content = string.Empty;
            byte[] values = null;
            try
            {
                type = _data[0];
                pos = bufferHead;
                if (type == 0) //心跳包
                    return;

                //获取压缩标识
                byte compress = _data[pos];
                pos++;
                //包类型
                type = _data[pos];
                pos++;
                values = new byte[_realLen - pos - 4];
                //包内容
                Buffer.BlockCopy(_data, pos, values, 0, values.Length);
                if (compress == 1) //如果是以压缩方式传输的数据
                {
                    // Compressed payloads are inflated before UTF-8 decoding, while values keeps
                    // the bytes as received.
                    byte[] datas = ZoCompressTool.DeCompress(values);
                    content = Encoding.UTF8.GetString(datas, 0, datas.Length);
                }
                else
                {
                    content = Encoding.UTF8.GetString(values, 0, values.Length);
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; the switch below still runs with whatever type and
                // content were read before the failure.
                EchoError("解包异常:" + ex);
            }
            //switch Data类别
            switch (type)
            {
                // Data frames are raised as ReceiveCompleted carrying both the payload bytes and
                // the decoded text.
                case PackageType_Data:
                    Echo("收到数据封包:" + content);
                    {
                        string tstring = "收到";
                        int tuin = _data.Length;
                        Echo(tstring + tuin.ToString() + "字节的数据");
                        if (socket != null)
                            socket.Callback(new ZoSocketEventArgs(socket, ESocketInfoType.ReceiveCompleted)
                            {
                                Data = values,
                                DataString = content,
                            });
                    }
                    break;
                case PackageType_Connect:
                    Echo("收到连接连接封包:" + content);
                    SocketRecv_Login(content);
                    break;
                case PackageType_UpS:
                    // The first payload byte of a restore reply is the result flag.
                    if (values != null)
                    {
                        int flag = values[0];
                        Echo("收到断线重连封包:" + flag.ToString());
                        SocketRecv_UpS(flag);
                    }
                    break;
                default: break;
            }
            values = null;
            content = null;
        }

        #endregion
        /// <summary>
        /// Back-reference to the owner; Dispose sets it to null, and the heartbeat and reply
        /// handlers check for that.
        /// </summary>
        private ZoSocketLib socket;

        /// <summary>
        /// All handler logging goes through ZoLogTool, so ZoLogTool.Init must have run first.
        /// </summary>
        public void Echo(string msg)
        {
            ZoLogTool.Echo(msg);
        }
        public void EchoWarning(string msg)
        {
            ZoLogTool.EchoWarning(msg);
        }
        public void EchoError(string msg)
        {
            ZoLogTool.EchoError(msg);
        }
        public void EchoError(string msg, Exception ex)
        {

            // The exception text is joined directly to msg with no separator.
            if (ex != null)
                ZoLogTool.EchoError(msg + ex.ToString());
            else
                EchoError(msg);
        }

    }

    private Socket socket;
    private ZoSocketHandler Handler;
    /// <summary>
    /// Set by a successful EndConnect and cleared by Close; IsConnected also requires a live
    /// socket.
    /// </summary>
    private bool isconnected { get; set; }

    public string ID;
    private bool IsRecving;

    public ZoSocketLib()
    {
        // Size of each buffer handed to BeginReceive, so one callback delivers at most 32768
        // bytes.
        BufferSize = 32768;
        SendQueue = new List<string>();
        Handler = new ZoSocketHandler(this);
        SocketCallback = new List<Action<ZoSocketEventArgs>>();

        // ToString is not overridden here, so every instance builds the same key in the message
        // center. Removing it first lets the newest instance take over "send", because AddObserver
        // ignores a key that already exists.
        ZoMSGTool.RemoveObserver(this, "send");
        // Posting "send" through ZoMSGTool therefore reaches SendData during the hub's Update.
        ZoMSGTool.AddObserver(this, SendData, "public void SendData(object obj)","send");
    }

    public string ip { get; private set; } //IP
    public int port { get; private set; } //端口
    public int BufferSize { get; set; } //缓冲区大小
    public bool IsConnecting { get; private set; } //是否连接中
    public bool IsConnected { get { return socket != null && isconnected; } } //是否已连接
    public bool IsLogin { get; set; } //是否已登录

    /// <summary>
    /// Runs on a worker thread purely as a 20-second delay; its completion triggers TimeOut.
    /// </summary>
    private void Clock(object sender, DoWorkEventArgs e)
    {
        Thread.Sleep(20000);
    }

    /// <summary>
    /// Closes an attempt still unconnected 20 seconds after Connect; an established connection is
    /// left alone. The lock is the same one Close takes.
    /// </summary>
    private void TimeOut(object sender, RunWorkerCompletedEventArgs e)
    {
        lock (this)
        {
            if (IsConnected)
                return;
        }

        EchoError("连接超时,自动断开");
        if (socket != null)
            socket.Close();
        socket = null;
    }

    public void SetCompress(bool flag)
    {
        Handler.Compressed = flag;
    }
    //委托方法
    public List<Action<ZoSocketEventArgs>> SocketCallback
    {
        get;
        set;
    }

    /// <summary>
    /// Listeners run synchronously on the thread raising the event, usually a socket callback or
    /// the heartbeat worker rather than the main thread. An exception from one listener skips the
    /// rest and propagates to the caller.
    /// </summary>
    private void Callback(ZoSocketEventArgs arg)
    {
        if (SocketCallback != null)
        {
            lock (SocketCallback)
            {
                foreach (Action<ZoSocketEventArgs> temp in SocketCallback)
                {
                    temp.Invoke(arg);
                }
            }
        }
    }

    #region Connect

    //连接
    public void Connect(string _ip, int _port)
    {
        // Requires a non-empty host, a positive port and no existing connection.
        if (string.IsNullOrEmpty(_ip) || _port <= 0)
        {
            EchoError("连接失败:没有输入有效地址");
            return;
        }
        if (IsConnected)
        {
            EchoError("连接失败:已有连接存在");
            return;
        }
        // Close sets Handler and SendQueue to null, so connecting after Close rebuilds them, with
        // a fresh session that forces a new login.
        if (Handler == null)
            Handler = new ZoSocketHandler(this);
        if (SendQueue == null)
            SendQueue = new List<string>();
        ip = _ip;
        port = _port;
        Echo("连接中,地址:" + ip + ":" + port);
        try
        {
            // A socket left over from an unfinished attempt is closed first.
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }

            //添加远程ip
            IPAddress[] addrs = Dns.GetHostAddresses(_ip);
            System.Random random = new System.Random();
            // When the host resolves to several addresses one is picked at random; an empty result
            // makes the index throw, which the catch handles.
            IPEndPoint ie = new IPEndPoint(addrs[random.Next(0, addrs.Length)], port); //uri:port
            socket = new Socket(ie.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.BeginConnect(ie, new AsyncCallback(Callback_Connect), null);

            // Starts the 20-second timeout alongside the connect.
            BackgroundWorker mClockWorker = new BackgroundWorker();
            mClockWorker.DoWork += new DoWorkEventHandler(Clock);
            mClockWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TimeOut);
            mClockWorker.RunWorkerAsync();
        }
        catch (Exception ex)
        {
            IsConnecting = false; //连接失败
            EchoError("连接时异常:" + ex.Message);
        }
    }

    //连接回调
    private void Callback_Connect(IAsyncResult iar)
    {
        // Runs on a thread-pool thread once the connect finishes or fails.
        IsConnecting = false;

        if (socket != null && Handler != null)
        {
            string error = null;
            try
            {
                // EndConnect throws when the connection failed, which skips the receive loop.
                socket.EndConnect(iar);
                isconnected = true;
                Echo("成功连接至服务器");
                Echo("接收数据中...");

                Receive();
            }
            catch (Exception ex)
            {
                error = "连接异常:" + ex.Message;
                EchoError(error);
            }
            // Raised even when EndConnect failed, so this event alone does not mean success;
            // IsConnected tells the difference.
            Callback(new ZoSocketEventArgs(this, ESocketInfoType.ConnectCompleted));

            if (!string.IsNullOrEmpty(error))
                return;

            // A handler without a session logs in; one still holding a session asks the server to
            // restore it.
            if (Handler.needLogin())
            {
                Handler.Login();
            }
            else
            {
                Handler.UploadSession();
            }
        }
    }
    #endregion

    #region Send

    //发送数据
    public void SendData(object obj)
    {
        // obj must not be null while connected, because its ToString is what gets queued.
        if (IsConnected)
            Send(obj.ToString());
        else
            EchoError("失败");
    }

    //发送文本
    private void Send(string content)
    {
        // Empty text is ignored. Text queued before login waits until SocketRecv_Login calls
        // SendNext.
        if (Handler != null && !string.IsNullOrEmpty(content))
        {
            Echo("放入队列:" + content);
            lock (SendQueue)
            {
                SendQueue.Add(content);
            }

            if (IsLogin)

                SendNext();
            else
                ZoLogTool.Echo("没有");
        }
    }

    //发送数据
    private void Send(byte[] _data)
    {
        // Frames sent here complete in Callback_Send, which raises SendCompleted and sends the
        // next queued item; any failure to start the send disconnects.
        if (!IsConnected)
        {
            EchoError("发送失败:尚未建立连接");
            return;
        }
        if (_data == null || _data.Length == 0)
        {
            EchoError("空数据不发送");
            return;
        }

        string error = null;
        try
        {
            lock (socket)
            {
                socket.BeginSend(_data, 0, _data.Length, SocketFlags.None, new AsyncCallback(Callback_Send), _data);
            }
        }
        catch (Exception ex)
        {
            error = "发送异常:" + ex.Message;
            EchoError(error);
        }
        if (!string.IsNullOrEmpty(error))
            Disconnect(error);
    }

    //发送0到服务器
    private void SendByte(byte _data)
    {
        // A synchronous single-byte write used by the heartbeat each second; a failure
        // disconnects.
        if (IsConnected)
        {
            string error = null;
            try
            {
                byte[] buff = new byte[] { _data };
                lock (socket)
                {
                    socket.Send(buff);
                }
            }
            catch (Exception ex)
            {
                error = "发送心跳异常:" + ex.Message;
                EchoError(error);
            }
            if (!string.IsNullOrEmpty(error))
                Disconnect(error);
        }
    }

    //发送数据
    private void SendOnly(byte[] _data)
    {
        // Same checks as Send(byte[]) but with no completion callback, so the queue is not
        // advanced and no SendCompleted is raised.
        if (!IsConnected)
        {
            EchoError("仅发送请求失败:尚未建立连接");
            return;
        }
        if (_data == null || _data.Length == 0)
        {
            EchoError("空数据不发送");
            return;
        }

        string error = null;
        try
        {
            lock (socket)
            {
                socket.BeginSend(_data, 0, _data.Length, SocketFlags.None, null, null);
            }
        }
        catch (Exception ex)
        {
            error = "仅发送请求异常:" + ex.Message;
            EchoError(error);
        }
        if (!string.IsNullOrEmpty(error))
            Disconnect(error);
    }

    #endregion

    #region Send_Call_Back, Receive

    /// <summary>
    /// 发送队列
    /// </summary>
    private List<string> SendQueue;

    /// <summary>
    /// 发送队列中下一个数据
    /// </summary>
    private void SendNext()
    {
        // Sends at most one queued string per call. The queue drains through repeated
        // Callback_Send completions, in the order Send added the strings.
        lock (SendQueue)
        {
            if (SendQueue.Count > 0)
            {
                string sendtext = SendQueue[0];
                try { SendQueue.RemoveAt(0); }
                catch { }
                Handler.Send(sendtext);
            }
        }
    }

    //发送回调
    private void Callback_Send(IAsyncResult iar)
    {
        // Completions arriving after Close return here, so a closed connection stops pulling from
        // the queue.
        if (!IsConnected)//1-会自动断开,2-发送文字发送内容
            return;

        string error = null;
        try
        {
            int count = socket.EndSend(iar);
            // Only a positive byte count raises SendCompleted and moves on to the next queued
            // item.
            if (Handler != null && count > 0)
            {
                Echo("成功发送" + count.ToString() + "字节数据");
                Callback(new ZoSocketEventArgs(this, ESocketInfoType.SendCompleted)
                {
                    DataLength = count,
                });
                SendNext();
            }
        }
        catch (Exception ex)
        {
            error = "发送回调异常:" + ex.Message;
            EchoError(error);
        }
        if (!string.IsNullOrEmpty(error))
            Disconnect(error);
    }

    //接收
    private void Receive()
    {
        // Each call posts one receive into a new BufferSize buffer, and Callback_Receive calls it
        // again, forming the loop.
        if (!IsConnected)
        {
            Disconnect("已和服务器断开连接");
            return;
        }

        byte[] data = new byte[BufferSize];
        string error = null;
        try
        {
            socket.BeginReceive(data, 0, BufferSize, SocketFlags.None, new AsyncCallback(Callback_Receive), data);
        }
        catch (Exception ex)
        {
            error = "接收异常:" + ex.Message;
            EchoError(error);
        }
        if (!string.IsNullOrEmpty(error))
            Disconnect(error);
    }

    //接收回调
    private void Callback_Receive(IAsyncResult iar)
    {
        if (!IsConnected)//自动断开后,不进行发送文本
            return;

        int count = 0;
        string error = null;
        try
        {
            count = socket.EndReceive(iar);
        }
        catch (Exception ex)
        {
            error = "接收回调异常:" + ex.Message;
            EchoError(error);
        }
        // Zero bytes from EndReceive means the server closed the connection.
        if (count <= 0 && string.IsNullOrEmpty(error))
            error = "与服务器的连接已断开";

        if (!string.IsNullOrEmpty(error))
        {
            Disconnect(error);
            return;
        }

        byte[] data = new byte[count];
        // The buffer travels as AsyncState, and only the count bytes actually received are copied
        // and passed to the handler.
        Buffer.BlockCopy((byte[])iar.AsyncState, 0, data, 0, count);

        ZoSocketHandler handler = Handler; //Close在别的线程可能已置空
        if (handler == null)
            return;
        handler.SocketRecv_Data(data);

        Receive();
    }

    #endregion Send_Call_Back, Receive

    #region Close, Disconnect

    public void Close()
    {
        // Resets state under the same lock TimeOut takes, so TimeOut's check of IsConnected cannot
        // run in the middle of Close.
        lock (this)
        {
            isconnected = false;
            IsLogin = false;
            if (Handler != null)
            {
                // Resetting the session makes the next Connect log in again rather than restore.
                Handler.session = "################################";
                // Handler.Dispose clears its owner reference, which ends the heartbeat loop on its
                // next pass.
                Handler.Dispose();
                Handler = null;
            }
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }

            if (SendQueue != null)
            {
                lock (SendQueue)
                {
                    if (SendQueue.Count > 0)
                    {
                        try { SendQueue.RemoveRange(0, SendQueue.Count); }
                        catch { }
                    }
                }

                // The queue is dropped entirely, and Connect recreates it.
                SendQueue = null;
            }
        }
    }

    //断开
    private void Disconnect(string reason)
    {
        // A null reason becomes empty. Listeners receive the prefixed reason as DataString of
        // DisconnectCompleted.
        if (reason == null) reason = string.Empty;
        reason = "已断开与服务器的连接:" + reason;
        try
        {
            Close();
            Echo(reason);
        }
        catch (Exception ex)
        {
            EchoError("断开时异常:" + ex.Message);
        }
        // Raised after Close, so listeners see IsConnected as false.
        Callback(new ZoSocketEventArgs(this, ESocketInfoType.DisconnectCompleted)
        {
            DataString = string.IsNullOrEmpty(reason) ? "网络中断" : reason,
        });
    }

    //立即断开
    private void DisconnectImmediately()
    {
        try
        {
            Close();
            Echo("已和服务器立即断开");
        }
        catch (Exception ex)
        {
            EchoError("已和服务器立即断开失败:" + ex.Message);
        }
    }

    #endregion Close, Disconnect

    #region IDisposable

    /// <summary>
    /// These wrappers stay silent once Close has set Handler to null.
    /// </summary>
    public void Echo(string msg)
    {
        if(Handler != null)
        Handler.Echo(msg);
    }
    public void EchoWarning(string msg)
    {
        if (Handler != null) 
            Handler.EchoWarning(msg);
    }
    public void EchoError(string msg)
    {
        if (Handler != null)
        Handler.EchoError(msg);
    }
    public void EchoError(string msg, Exception ex)
    {
        if (Handler != null)
        Handler.EchoError(msg, ex);
    }

    /// <summary>
    /// Disposing only closes the connection; the instance can connect again later.
    /// </summary>
    public void Dispose()
    {
        Close();
    }
    #endregion IDisposable

    #region 结构

    /// <summary>
    /// 启用下一个委托
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static ZoSocketLib operator +(ZoSocketLib obj, Action<ZoSocketEventArgs> value)
    {
        // Adds a listener once and ignores a duplicate delegate. It returns the same instance, so
        // lib += action keeps lib pointing at it.
        var handler = obj.SocketCallback;
        if (value != null)
        {
            if (handler == null)
            {
                handler = new List<Action<ZoSocketEventArgs>>();
                handler.Add(value);
            }
            else if (!handler.Contains(value))
                handler.Add(value);
        }
        return obj;
    }

    /// <summary>
    /// Removes the listener if present; a delegate that was never added is ignored.
    /// </summary>
    public static ZoSocketLib operator -(ZoSocketLib obj, Action<ZoSocketEventArgs> value)
    {
        var handler = obj.SocketCallback;
        if (value != null)
        {
            if (handler == null)
            {
                handler = new List<Action<ZoSocketEventArgs>>();
            }
            else if (handler.Contains(value))
                handler.Remove(value);
        }

        return obj;
    }

    #endregion 结构
}
