/*
 * Gzip-compresses or decompresses a whole byte array in memory through SharpZipLib. The input is
 * written to one MemoryStream and rewound so the GZip call reads from the start. The other
 * stream's bytes are then returned. Any exception, including one from a null input array, yields
 * null, and only the decompress path also logs an error through ZoLogTool.
 */
using System.IO;

public class ZoCompressTool
{
    //压缩
    public static byte[] Compress(byte[] _data)
    {
        try
        {
            MemoryStream _fsin = new MemoryStream();
            MemoryStream _fsout = new MemoryStream();

            _fsin.Write(_data, 0, _data.Length);
            _fsin.Flush();
            _fsin.Seek(0, SeekOrigin.Begin);

            ICSharpCode.SharpZipLib.GZip.GZip.Compress(_fsin, _fsout, false);
            _data = _fsout.ToArray();
            _fsin.Close();
            _fsout.Close();

            return _data;
        }
        catch
        {
            return null;
        }
    }

    public static byte[] DeCompress(byte[] _data)
    {
        try
        {
            MemoryStream _fsin = new MemoryStream();
            MemoryStream _fsout = new MemoryStream();

            _fsin.Write(_data, 0, _data.Length);
            _fsin.Flush();
            _fsin.Seek(0, SeekOrigin.Begin);

            ICSharpCode.SharpZipLib.GZip.GZip.Decompress(_fsin, _fsout, false);
            _data = _fsout.ToArray();
            _fsin.Close();
            _fsout.Close();

            return _data;
        }
        catch
        {
            ZoLogTool.EchoError("err");
            return null;
        }
    }
}
