/*
 * Contract for a buffer that can be reset, appended with ints and bytes, and reports Position.
 */
namespace SYTAVAN
{
    public interface IDataBuffer
    {
        long Position
        {
            get;
        }

        void Reset();

        void WriteInt(int value);

        void WriteBytes(byte[] data);

        void WriteBytes(byte[] data, int offset, int count);
    }
}
