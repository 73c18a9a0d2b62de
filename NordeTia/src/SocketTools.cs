/*
 * Drives the client side of a framed socket protocol: it frames outgoing payloads, queues them for
 * a background sender, and routes incoming packages to the login, session-upload and data
 * handlers. Outgoing bytes go from Send to pack to g_SendList, and the Working loop drains that
 * queue one package per wake of g_Lock. Incoming bytes come in through Callback_Recv, pass through
 * SocketParser and reach unpack, which switches on the package type. After a connect succeeds, a
 * client without a session logs in and one with a session uploads it; a successful login stores
 * the session and starts the HeartBeat worker. Most entry points are static and act on the
 * instance that the constructor stores in self, so Init or the constructor must run first.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using SimpleJSON;

internal class SocketTools : ISocketKrnlCallback
{
    public static SocketTools self;

    private ISocketCallback g_Pointer;
    public ZoSocket g_Socket;
    private NetLogic socket;
    private bool g_Compress;
    public bool g_IsConnecting;
    private bool g_IsReConnecting;
    /// <summary>
    /// Retry limit shared by login retries, connect retries and the heartbeat's count of
    /// disconnected checks; errTimes is compared against it.
    /// </summary>
    private int MAXERROR = 30;

    private BackgroundWorker g_Worker;
    public List<byte[]> g_SendList;
    /// <summary>
    /// Auto-reset signal that wakes the Working loop. It is set after a package is queued, after
    /// data is received, after a send succeeds, and after a login or session upload succeeds.
    /// </summary>
    private AutoResetEvent g_Lock;

    /// <summary>
    /// Placeholder session value. needLogin compares g_Session against it to choose between Login
    /// and UploadSession.
    /// </summary>
    private string g_Session = "################################";
    private int errTimes = 0;
    private bool heartBeating = false;

    //增加一个压缩字节及一个消息ID字节 分别为1字节
    public static UInt32 Boundary_Begin = 0xFFFEFDFC;
    public static UInt32 Boundary_End = 0xFCFDFEFF;
    /// <summary>
    /// Bytes before the part of a package that the length field covers: 1 switch byte, 4
    /// begin-boundary bytes and 4 length bytes.
    /// </summary>
    public static int g_HeaderSize = 9;
    private static int g_MsgID = 1;

    //socket 状态是否正常
    public static bool isConnected
    {
        get
        {
            // Reads the NetLogic socket's state on each call and needs both a connection and a
            // completed login on it.
            return self != null && self.socket.Socket.IsConnected && self.socket.Socket.IsLogin;
        }
        // Assigned values are discarded.
        set { }
    }

    public static void Init(ISocketCallback _pointer, string _ip, int _port)
    {
        // The constructor stores the new instance in self, which the lines below and all static
        // members use.
        new SocketTools();
        if (self != null && self.socket != null)
        {
            self.g_Pointer = _pointer;
            self.socket.callback = _pointer;
            self.socket.Connect(_ip, _port);
        }
    }

    public static void ClearCache()
    {
    }

    public static void CloseSocket(bool nop = true)
    {
        if (self != null && self.socket != null)
        {
            self.socket.Close();
        }
    }

    public static void SetCompress(bool _compress)
    {
        if (self != null && self.socket != null)
        {
            self.socket.compress = _compress;
        }
    }

    public SocketTools()
    {
        self = this;
        socket = SocketPool.CreateSocket(null);

        g_Socket = new ZoSocket(self);

        g_SendList = new List<byte[]>();
        g_Lock = new AutoResetEvent(false);
    }

    private void StartWorking()
    {
        ZoLogger.Echo("SocketTools is running...");
        g_Worker = new BackgroundWorker();
        g_Worker.DoWork += new DoWorkEventHandler(Working);
        g_Worker.RunWorkerAsync();
    }

    /// <summary>
    /// 【后台线程】 Connect & Send & Receive
    /// </summary>
    void Working(object sender, DoWorkEventArgs e)
    {
        ZoLogger.Echo("Working thread start");
        //socket 初始化连接
        if (!g_Socket.GetConnectState() && !g_IsConnecting)
        {
            g_IsConnecting = true;
            Connect();
        }

        while (g_Socket != null)
        {
            // Blocks until Send, a callback or a handler sets g_Lock; each wake sends at most one
            // package.
            g_Lock.WaitOne();
            if (g_Socket != null && g_Socket.GetConnectState() && g_SendList.Count > 0)
            {
                byte[] head;
                // The head is read and later removed under the list lock, but the send itself runs
                // outside the lock, so Send can keep queueing during it.
                lock (g_SendList) head = g_SendList[0];
                g_Socket.Send(head);
                try
                {
                    lock (g_SendList) g_SendList.RemoveAt(0);
                }
                catch { };
                // Several Sends between two wakes leave only one signal on the auto-reset event,
                // so the loop signals itself while items remain and sends them one per pass.
                if (g_SendList.Count > 0)
                    g_Lock.Set();
            }
            else
            {
            }
        }
        UnityEngine.Debug.Log("Working thread quit!");
    }

#region Heart Beat
    /// <summary>
    /// Runs on its own BackgroundWorker and loops once a second. While disconnected it counts
    /// failed checks and starts a reconnect if none is in progress; once errTimes exceeds MAXERROR
    /// (starting from 0, on the 31st failed check) it reports ERR_SOCK_CONN and exits, which runs
    /// HeartBeatOver. While connected it sends one zero byte through ZoSocket.SendByte.
    /// </summary>
    private void HeartBeat(object sender, DoWorkEventArgs e)
    {
        heartBeating = true;
        ZoLogger.Echo("heart beating...");
        while (true)
        {
            if (g_Socket == null) break;
            if (!g_Socket.GetConnectState())
            {
                errTimes++;
                if (errTimes > MAXERROR)
                {
                    g_Pointer.SocketError(SocketErrCode.ERR_SOCK_CONN, null);
                    break;
                }
                if (!g_IsConnecting)
                {
                    g_IsConnecting = true;
                    g_Socket.Connect();
                }
            }
            else
            {
                g_Socket.SendByte(0x00);
            }
            System.Threading.Thread.Sleep(1000);
        }
    }

    private void HeartBeatOver(object sender, RunWorkerCompletedEventArgs e)
    {
        // Clearing the flag lets the next successful login start a new heartbeat worker.
        heartBeating = false;
        ZoLogger.Echo("Heart beat stop!");
    }

    /// <summary>
    /// Frames the UTF-8 text as package type 0 with the g_Compress setting and queues it like any
    /// other send.
    /// </summary>
    public static void HeartBeat(string aContent)
    {
        byte[] pCon = Encoding.UTF8.GetBytes(aContent);
        self.Send(pCon, 0x00, self.g_Compress);
    }

    public static void HeartBeat(byte[] aContent)
    {
        self.Send(aContent, 0x00, self.g_Compress);
    }

    #endregion

    //1.连接
    public static void Connect()
    {
        // Resets the message counter and the failure count, so a manual connect starts with a
        // fresh retry budget.
        g_MsgID = 1;
        self.errTimes = 0;
        self.g_IsConnecting = true;
        self.g_Socket.Connect();
    }

    public static void ReConnect()
    {
        ZoLogger.Echo("ReConnect");
        // Only closes the NetLogic socket; no new connection is started here.
        CloseSocket();
    }

    private bool needLogin()
    {
        // True while no login reply has replaced the placeholder session.
        return this.g_Session == "################################";    //服务端约定的默认初始角色为################################
    }

    //2.1 用户登陆操作
    private void Login()
    {
        ZoLogger.Echo("Login......");
        JSONClass jsonObj = new JSONClass();
        jsonObj["cpid"].AsInt = 12345;
        jsonObj["type"].AsInt = 2;
        // The JSON text is sent uncompressed as package type 2. A type-2 reply reaches
        // SocketRecv_Login.
        byte[] sendBytes = Encoding.UTF8.GetBytes(jsonObj.ToString());
        if (sendBytes != null)
        {
            Send(sendBytes, 0x02, false);
        }
    }

    //2.2上传session或者获取新的session(NET)
    private void UploadSession()
    {
        // Only one upload may be pending. The flag is taken under the lock and cleared by
        // SocketRecv_UpS when the type-4 reply arrives, so a second call before then returns at
        // once.
        lock (this)
        {
            if (g_IsReConnecting)
            {
                return;
            }
            g_IsReConnecting = true;
        }

        g_IsReConnecting = true;
        byte[] sendBytes = Encoding.UTF8.GetBytes(g_Session);
        if (sendBytes != null && g_Socket != null)
        {
            ZoLogger.Echo("Socket upload session length: " + sendBytes.Length);
            Send(sendBytes, 0x04, false);
        }
    }

    //3.发送数据
    public static void Send(string aContent)
    {
        // Hands the text straight to the NetLogic socket and bypasses pack and the g_SendList
        // queue that the private overload uses.
        if (self != null && self.socket != null)
        {
            self.socket.Send(aContent);
        }
    }

    /// <summary>
    /// 发送消息前，先打包
    /// </summary>
    /// <param name="aContent">body数据</param>
    /// <param name="aPackageType">消息体类型</param>
    /// <param name="aCompressed">是否压缩</param>
    private void Send(byte[] aContent, int aPackageType, bool aCompressed)
    {
        // Payloads offered while ZoSocket reports no connection are logged and dropped, not
        // queued.
        if (g_Socket == null || !g_Socket.GetConnectState())
        {
            ZoLogger.EchoError("Socket is not connected", null);
            return;
        }

        if (aContent != null)
        {
            byte[] package = pack(aContent, aPackageType, aCompressed);
            if (package != null)
            {
                try
                {
                    ZoLogger.Echo(package.Length + " bytes data is added to list");
                    lock (g_SendList) g_SendList.Add(package);
                    g_Lock.Set();
                }
                catch (Exception e)
                {
                    ZoLogger.EchoError("SocketTools send error: ", e);
                }
            }
        }
    }

    /// <summary>
    /// 创建实际发送的包装数据
    /// </summary>
    /// <param name="tData">消息主体</param>
    /// <returns>所有包装好的数据</returns>
    private byte[] pack(byte[] tData, int pPackageType, bool pCompressed)
    {
        // Builds one frame: switch byte 0x01, begin boundary, 4-byte length, compress flag, 4-byte
        // original body length, type byte, body, end boundary. BitConverter writes the integers in
        // the machine's byte order. Example: a 5-byte uncompressed body gives 1 + 4 + 4 + 1 + 4 +
        // 1 + 5 + 4 = 24 bytes with a length field of 15. Returns null for null input or when
        // writing fails.
        int iBodyDataLen = 0;
        int CompressFlag = 0;
        int oriDataLen = 0;

        if (tData != null)
        {
            oriDataLen = tData.Length;
        }
        else
        {
            return null;
        }

        if (pCompressed)
        {
            tData = ZoCompressTool.Compress(tData);
            CompressFlag = 1;

        }
        else
        {
            CompressFlag = 0;
        }

        iBodyDataLen = tData.Length;
        MemoryStream result = new MemoryStream();

        int pos = 0;
        try
        {
            //Socket传输包格式：BEGIN+LENGTH+TOTALBODY_LENGHT+TYPE+DATA+END
            result.WriteByte((byte)0x01);//recv-switch拨动开关
            pos += 1;
            byte[] begin = BitConverter.GetBytes(Boundary_Begin);
            result.Write(begin, 0, begin.Length);
            pos += 4;
            begin = null;

            // Counts every byte after the 9-byte header: flag 1 + original length 4 + type 1 + end
            // boundary 4 = 10, plus the body.
            int iLength = iBodyDataLen + 10;
            byte[] length;
            length = BitConverter.GetBytes(iLength);
            result.Write(length, 0, 4);
            pos += 4;
            length = null;

            result.WriteByte((byte)CompressFlag);
            pos += 1;
            byte[] dataLength = BitConverter.GetBytes(oriDataLen);
            result.Write(dataLength, 0, 4);
            pos += 4;
            dataLength = null;
            result.WriteByte((byte)pPackageType);
            pos += 1;
            result.Write(tData, 0, iBodyDataLen);
            pos += iBodyDataLen;
            byte[] end = BitConverter.GetBytes(Boundary_End);
            result.Write(end, 0, 4);
            pos += 4;
            begin = null;

            end = null;
            tData = null;
            return result.ToArray();
        }
        catch (Exception e)
        {

            ZoLogger.EchoError("Pack data error: ", e);
            return null;
        }
        finally
        {
            tData = null;
        }
    }

    /// <summary>
    /// 解包
    /// </summary>
    /// <param name="_data">包内内容：start + 包长(不包括包头的9个字节) + 压缩 + 明文原始包长度 + 数据类型 + 数据 + end</param>
    public static void unpack(Byte[] _data, int _realLen)
    {
        // Expects one whole package as produced by SocketParser.Split, with _realLen as its byte
        // count. A first byte of 0 drops the package. Otherwise byte 9 is read as the compress
        // flag, byte 10 as the type, and the bytes from 11 up to the last 4 as the body. Example:
        // a _realLen of 24 gives a body of 24 - 11 - 4 = 9 bytes.
        int pos = 0;
        int bodyType = -1;
        string body = "";
        byte[] bData = null;
        try
        {
            bodyType = _data[0];//通知客户端 拆包状态
            pos = g_HeaderSize;
            if (bodyType == 0) { return; }
            // At least 15 bytes are needed to cover the 9-byte header, the two single bytes read
            // below and the end boundary. Shorter lengths, or ones longer than the array, report
            // ERR_SOCK_PKG and skip dispatch.
            if (_realLen > _data.Length || _realLen < pos + 2 + 4)
            {
                ZoLogger.EchoError("unpack data error: invalid package length " + _realLen, null);
                self.g_Pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
                return;
            }
            Byte iscompress = _data[pos];
            pos++;
            bodyType = _data[pos];
            pos++;
            //去掉boundary_end
            bData = new byte[_realLen - pos - 4];
            Buffer.BlockCopy(_data, pos, bData, 0, bData.Length);
            if (iscompress == 1)
            {
                byte[] unCompressed = ZoCompressTool.DeCompress(bData);
                body = Encoding.UTF8.GetString(unCompressed);
            }
            else
            {
                body = Encoding.UTF8.GetString(bData, 0, bData.Length);
            }
        }
        catch (Exception ex)
        {
            ZoLogger.EchoError("unpack data error: ", ex);
            self.g_Pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
        }

        // Dispatches by type: 1 passes the text to the callback, 2 is a login reply and 4 is a
        // session-upload reply; other types are ignored. After a caught exception the switch still
        // runs with whatever bodyType and body held before the failure.
        switch (bodyType)
        {
            case 1:
                ZoLogger.Echo("Received origin data:" + body);
                self.g_Pointer.SocketSuccess(SocketErrCode.SUCC_SOCK_RECV, body);
                break;

            case 2:
                ZoLogger.Echo("Received login data");
                self.SocketRecv_Login(body);
                break;

            case 4:
                if (bData == null || bData.Length == 0)
                {
                    self.g_Pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
                    break;
                }
                // Only the first raw body byte is used, as the result code; SocketRecv_UpS treats
                // 1 as success.
                int value = bData[0];
                ZoLogger.Echo("Received session data:" + value);
                self.SocketRecv_UpS(value);
                break;
            default:
                break;
        }
        bData = null;
        body = null;
    }

    /// <summary>
    /// Handles a type-2 reply, a JSON object in which a flag of 1 means success. On success
    /// errTimes resets. Only when a non-empty sessionid is present is the session stored, the
    /// sender woken, a heartbeat started if none is running, and SUCC_SOCK_CONN reported. On
    /// failure it waits a second and logs in again until errTimes reaches MAXERROR, then reports
    /// ERR_SOCK_CONN.
    /// </summary>
    public void SocketRecv_Login(string pContent)
        {
            ZoLogger.Echo("SocketRecv_Login");
            //{ flag: 1/0 , sessionid: "<session>"}
            JSONNode recvJson = JSONNode.Parse(pContent);

            if (recvJson["flag"].AsInt == 1)
            {
                errTimes = 0;
                isConnected = true;
                ZoLogger.Echo("isConnected set true");
                try
                {
                    if (recvJson["sessionid"] != null && !string.IsNullOrEmpty(recvJson["sessionid"]))
                    {
                        g_Session = recvJson["sessionid"];
                        ZoLogger.Echo("Socket session is set");
                        g_Lock.Set();
                        if (!heartBeating)
                        {
                            BackgroundWorker HeartBeatWorker = new BackgroundWorker();
                            HeartBeatWorker.DoWork += new DoWorkEventHandler(HeartBeat);
                            HeartBeatWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(HeartBeatOver);
                            HeartBeatWorker.RunWorkerAsync();
                        }
                        g_Pointer.SocketSuccess(SocketErrCode.SUCC_SOCK_CONN, null);
                    }
                }
                catch (Exception ex)
                {
                    ZoLogger.EchoError("Set session error: ", ex);
                }
            }
            else
            {
                //未成功登陆 继续登陆
                isConnected = false;
                ZoLogger.EchoWarning("Socket login error: " + pContent);
                // When reached through SocketParser, this sleep runs while Data2Buffer holds its
                // lock, so parsing of further received data waits with it.
                Thread.Sleep(1000);

                errTimes++;
                if (errTimes < MAXERROR)
                    Login();
                else
                    g_Pointer.SocketError(SocketErrCode.ERR_SOCK_CONN, null);
            }
        }

    public void SocketRecv_Heart(string pContent)
    {
    }

    public void SocketRecv_UpS(int pContent)
    {
        // Releases the single-upload guard taken in UploadSession, whatever the result.
        lock (this)
        {
            g_IsReConnecting = false;
        }

        // Any code other than 1 is a failed upload: the failure count resets and
        // ERR_SOCK_UPSESSION goes to the callback.
        if (pContent != 1)
        {
            this.errTimes = 0;
            g_Pointer.SocketError(SocketErrCode.ERR_SOCK_UPSESSION, null);
            ZoLogger.Echo(pContent.ToString());
            return;
        }
        else
        {
            ZoLogger.Echo("Socket Upload Session Success!");
            g_Pointer.SocketSuccess(SocketErrCode.SUCC_SOCK_UPSESSION, null);
            g_Lock.Set();
        }
    }

    //回调：连接 & 收发
    public void Callback_Recv(bool _state, byte[] aData, int _msgID)
    {
        // Failed receives and _msgID are ignored. Received bytes go to SocketParser, which may
        // call unpack several times before it returns, and the sender is woken afterwards.
        if (_state)
        {
            if (aData != null)
            {
                //分包包含2个拆解：1.分包2.拆包
                SocketParser.Data2Buffer(aData);
                g_Lock.Set();
            }
        }
        else
        {
        }
    }

    public void Callback_Send(bool _state, byte[] aData)
    {
        if (_state)
        {
            g_Lock.Set();
        }
        else
        {
            // A failed send closes the NetLogic socket and reports ERR_SOCK_SEND. ClearCache has
            // an empty body, so queued packages stay in g_SendList.
            ZoLogger.EchoWarning("Socket send failed");
            ClearCache();
            CloseSocket(true);
            g_Pointer.SocketError(SocketErrCode.ERR_SOCK_SEND, null);
        }
    }

    //回调：连接
    public void Callback_Connect(bool _state)
    {
        // Cleared first so that the heartbeat or the retry below can start a new attempt.
        g_IsConnecting = false;
        if (_state)
        {
            errTimes = 0;
            ZoLogger.Echo("Socket connect success");
            // Receive is started only while ZoSocket's isRecving flag is false.
            if (!g_Socket.isRecving)
            {
                ZoLogger.Echo("Socket is receiving...");
                g_Socket.Receive();
            }
            g_Pointer.SocketSuccess(SocketErrCode.SUCC_SOCK_CONN, null);

            // With only the placeholder session a new login is sent; otherwise the stored session
            // is uploaded.
            if (needLogin())
            {
                Login();
            }
            else
                UploadSession();
        }
        else
        {
            // While the heartbeat runs, it does the reconnect counting and retries itself, so this
            // path returns without doing anything.
            if (heartBeating)
                return;

            ZoLogger.Echo("Socket connect failed");
            ClearCache();
            CloseSocket(true);
            errTimes++;
            // Failures are counted up to MAXERROR. At 30 the count resets to 0 and ERR_SOCK_CONN
            // is reported with no further retry from here; below that, a new connect starts at
            // once.
            if (errTimes >= MAXERROR)
            {
                errTimes = 0;
                g_Pointer.SocketError(SocketErrCode.ERR_SOCK_CONN, null);
            }
            else
            {
                g_MsgID = 1;
                g_IsConnecting = true;
                g_Socket.Connect();
            }
        }
    }

}
