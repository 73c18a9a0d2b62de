/*
 * Reassembles the byte stream handed in by SocketTools.Callback_Recv into whole packages and
 * passes each one to SocketTools.unpack. Data2Buffer works on the instance most recently
 * constructed, which is held in a static field, so a SocketParser must be created before any data
 * arrives. Bytes that do not yet form a complete package are kept in the ms stream and joined with
 * the next chunk. A bad begin boundary, length field or end boundary reports ERR_SOCK_PKG to the
 * callback and closes the socket.
 */
using System;
using System.IO;

using System.Threading;

internal class SocketParser
{
    /// <summary>
    /// Created in the signalled state, so the first WaitOne passes at once. It makes Data2Buffer
    /// callers take turns, so only one thread touches ms and runs Split at a time.
    /// </summary>
    private AutoResetEvent locker;
    private static SocketParser self = null;
    /// <summary>
    /// Holds the unparsed tail of earlier chunks; null means no partial package is pending.
    /// </summary>
    private MemoryStream ms;
    private ISocketCallback pointer;

    public SocketParser(ISocketCallback _pointer)
    {
        self = this;
        this.pointer = _pointer;
        locker = new AutoResetEvent(true);
    }

    /// <summary>
    /// 间接输入分包 - 按照协议标准分包
    /// </summary>
    /// <param name="_data"></param>
    public static void Data2Buffer(byte[] _data)
    {
        if (_data == null || _data.Length == 0)
        {
            return;
        }
        self.locker.WaitOne();

        if (self.ms == null)
        {
            self.Split(_data);
        }
        else
        {
            self.ms.Write(_data, 0, _data.Length);
            // When a tail is pending, the joined data is parsed only once it is longer than the
            // 9-byte header; a shorter buffer keeps waiting for more bytes. ms is cleared before
            // Split so that Split can store a new tail of its own.
            if (self.ms.Length > SocketTools.g_HeaderSize)
            {
                self.ms.Close();
                byte[] bData = self.ms.ToArray();
                self.ms = null;
                self.Split(bData);
            }
        }

        self.locker.Set();
    }

    // 2016.08.15 优化 首次接收包时的拆包效率
    private void Split(byte[] _data)
    {
        if (_data.Length > 0)
        {
            int pos = 0;
            int startPos = 0;
            while (pos < _data.Length)
            {
                int totalDataLen = SocketTools.g_HeaderSize;
                startPos = pos;
                // Skips the one-byte switch flag that leads each package, so pos now points at the
                // begin boundary.
                pos++;
                // Fewer than 9 bytes after the flag means the boundary and the length cannot be
                // read yet, so everything from startPos is saved for the next chunk.
                if (pos + 9 > _data.Length)
                {
                    ms = new MemoryStream();
                    ms.Write(_data, pos - 1, _data.Length - startPos);
                    break;
                }

                Byte iscompress = _data[pos + 8];
                if (iscompress == 1 && pos + 13 > _data.Length)
                {
                    ms = new MemoryStream();
                    ms.Write(_data, pos - 1, _data.Length - startPos);
                    break;
                }

                UInt32 boundary = BitConverter.ToUInt32(_data, pos);
                if (boundary != SocketTools.Boundary_Begin)
                {
                    ZoLogger.EchoError("Package header boundary is error!",null);
                    this.pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
                    //kernel 断开socket连接
                    SocketTools.CloseSocket();
                    break;
                }

                pos += 4;
                int iLen = BitConverter.ToInt32(_data, pos);
                pos += 4;
                // Rejects negative lengths and any length that would overflow pos + 9 + iLen.
                if (iLen < 0 || iLen > int.MaxValue - pos - totalDataLen)
                {
                    ZoLogger.EchoError("Package length is error!", null);
                    this.pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
                    //kernel 断开socket连接
                    SocketTools.CloseSocket();
                    break;
                }
                totalDataLen += iLen;
                //包完整3 分包正确 - 拆包
                pos += iLen;
                // The package ends exactly at the end of the buffer. Only in this case is the end
                // boundary checked, in the last 4 bytes.
                if (pos == _data.Length)
                {
                    boundary = BitConverter.ToUInt32(_data, _data.Length - 4);
                    if (boundary != SocketTools.Boundary_End)
                    {
                        ZoLogger.EchoError("Package footer boundary is error!", null);
                        this.pointer.SocketError(SocketErrCode.ERR_SOCK_PKG, null);
                        //kernel 断开socket连接
                        SocketTools.CloseSocket();
                        break;
                    }
                    
                    MemoryStream _ms = new MemoryStream();
                    _ms.Write(_data, startPos, totalDataLen);
                    _ms.Close();
                    byte[] recBytes = _ms.ToArray();
                    SocketTools.unpack(recBytes, totalDataLen);
                    _ms = null;
                    if (ms != null)
                    {
                        ms.Close();
                        ms = null;
                    }
                    break;
                }
                else if (pos < _data.Length)
                {
                    // Another package follows in the same buffer, so this one is unpacked and the
                    // loop continues from pos.
                    MemoryStream _ms = new MemoryStream();
                    _ms.Write(_data, startPos, totalDataLen);
                    _ms.Close();
                    byte[] recBytes = _ms.ToArray();
                    SocketTools.unpack(recBytes, totalDataLen);
                    _ms = null;
                    if (ms != null)
                    {
                        ms.Close();
                        ms = null;
                    }
                }
                else
                {
                    // pos ran past the end, so the body is incomplete; everything from startPos is
                    // kept to be joined with the next chunk.
                    if (ms == null)
                    {
                        ms = new MemoryStream();
                    }
                    ms.Write(_data, startPos, _data.Length - startPos);
                }
            }
        }
    }
}
