/*
 * Static helpers for checking, creating, reading, writing and deleting files by path. Most methods
 * catch I/O exceptions and report failure by returning false or null instead of throwing. Text is
 * encoded and decoded as UTF-8.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

#region 文件操作-操作封装类
public class ZoFileTools
{
    #region 静态方法 操作文件
    /// <summary>
    /// 检查文件是否存在
    /// </summary>
    public static bool Exist(string _path)
    {
        // Any exception, such as one from a malformed path, yields false.
        try
        {
            FileInfo file_ = new FileInfo(_path);
            if (file_ != null)
                return file_.Exists;
        }
        catch
        {
        }
        return false;
    }
    /// <summary>
    /// 创建一个空文件方法
    /// </summary>
    public static bool CreateEmptyFile(string _path)
    {
        if (string.IsNullOrEmpty(_path))
            return false;

        FileInfo file = new FileInfo(_path);

        try
        {
            // An existing file is deleted first, so on success the result is a zero-length file.
            if (file.Exists)
            {
                file.Delete();
            }
            // Create returns an open stream; closing it at once releases the file handle.
            file.Create().Close();
            file = null;
            return true;
        }
        catch
        {
            return false;
        }
    }
    #endregion 静态方法 操作文件
    #region 静态方法 读写文件

    /// <summary>
    /// 从文件中读取bytes
    /// </summary>
    public static byte[] ReadBytesFromFile(string _path)
    {
        // A missing file or any read failure returns null; an empty file returns an empty array.
        if (!File.Exists(_path))
        {
            return null;
        }

        try
        {
            FileStream fStream = new FileStream(_path, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader reader_ = new BinaryReader(fStream);
            // The whole file is read in one call. The length is cast to int, so the file must be
            // smaller than 2 GB.
            byte[] buff_ = reader_.ReadBytes((int)fStream.Length);
            reader_.Close();
            fStream.Close();
            return buff_;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// 从文件中读取string
    /// </summary>
    public static string ReadStringFromFile(string _path, bool _isEncrypt = false)
    {
        if (!File.Exists(_path))
        {
            return null;
        }

        try
        {
            FileStream fStream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read);

            MemoryStream mStream = new MemoryStream();
            byte[] buff_ = new byte[fStream.Length];

            int length = buff_.Length;
            int readLength = 0;
            int indexLength = 0;
            // Read may return fewer bytes than asked for. Each pass appends what arrived, and the
            // loop stops once the file length is covered or Read returns 0.
            while (length > 0)
            {
                readLength = fStream.Read(buff_, 0, buff_.Length);
                if (readLength <= 0)
                    break;
                length -= readLength;
                indexLength += readLength;
                mStream.Write(buff_, 0, readLength);
            }

            fStream.Close();
            // The collected bytes are decoded as UTF-8 into the returned string.
            char[] __chars = Encoding.UTF8.GetChars(mStream.ToArray());
            string _str = new string(__chars);
            return _str;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// 往文件写bytes方法
    /// </summary>
    public static bool WriteBytesToFile(string _path, byte[] _content, bool _append)
    {
        if (string.IsNullOrEmpty(_path))
            return false;

        FileMode _fileMode = 0;
        FileStream fStream = null;
        BinaryWriter fWriter = null;

        try
        {
            // Appends only when the file already exists and _append is set; otherwise Create makes
            // a new file or truncates the existing one.
            if (File.Exists(_path) && _append)
            {
                _fileMode = FileMode.Append;
            }
            else
            {
                _fileMode = FileMode.Create;
            }

            fStream = new FileStream(_path, _fileMode);
            fWriter = new BinaryWriter(fStream);
            fWriter.Write(_content);
            fWriter.Flush();
            fWriter.Close();
            fStream.Close();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// 写string类型的bytes方法
    /// </summary>
    public static bool WriteBytesToFile(string _path, string _content, bool _append)
    {
        // Encodes the text as UTF-8 and reuses the byte overload.
        return WriteBytesToFile(_path, Encoding.UTF8.GetBytes(_content), _append);
    }

    /// <summary>
    /// 以IO方法往文件写string方法
    /// </summary>
    public static bool WriteStringToFile(string _path, string _content, bool _append = false)
    {
        if (string.IsNullOrEmpty(_path))
            return false;

        StreamWriter txtWriter = null;

        FileInfo newFile = new FileInfo(_path);
        try
        {
            // Same append rule as WriteBytesToFile: an existing file with _append set is extended,
            // and in every other case a text file is created or overwritten.
            if (newFile.Exists && _append)
            {
                txtWriter = newFile.AppendText();
            }
            else
            {
                txtWriter = newFile.CreateText();
            }
            newFile = null;

            txtWriter.Write(_content);
            txtWriter.Close();
            txtWriter.Dispose();

            return true;
        }
        catch
        {
            return false;
        }
    }
    #endregion 静态方法 读写文件

    /// <summary>
    /// 通过file移除文件
    /// </summary>
    public static bool DeleteFile(string _path)
    {
        // Returns false both for a missing file and for a failed delete.
        if (!File.Exists(_path))
            return false;

        try
        {
            File.Delete(_path);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
#endregion 文件操作-操作封装类
