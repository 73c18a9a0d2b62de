using System.IO;
using System.IO.Compression;

namespace SYTAVAN
{
    /// <summary>
    /// 压缩编解码(GZip): comzascaf 压缩, decopcascaf 解压, 从 in 读到 out
    /// </summary>
    public static class a8t0ozmpltqc
    {
        public static void comzascaf(Stream _in, Stream _out)
        {
            using (GZipStream zip = new GZipStream(_out, CompressionMode.Compress, true))
                _in.CopyTo(zip);
        }

        public static void decopcascaf(Stream _in, Stream _out)
        {
            using (GZipStream zip = new GZipStream(_in, CompressionMode.Decompress, true))
                zip.CopyTo(_out);
        }
    }
}
