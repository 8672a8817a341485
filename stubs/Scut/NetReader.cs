// Stands in for the Scut client's NetReader: reads an answer body (int32/int64 little-endian, strings as int32 byte length + UTF-8).
using System.Buffers.Binary;
using System.Text;

public class NetReader
{
    private byte[] mData;
    private int mPos;

    internal NetReader(byte[] data)
    {
        mData = data;
    }

    public int getInt()
    {
        int value = BinaryPrimitives.ReadInt32LittleEndian(new System.ReadOnlySpan<byte>(mData, mPos, 4));
        mPos += 4;
        return value;
    }

    public long getLong()
    {
        long value = BinaryPrimitives.ReadInt64LittleEndian(new System.ReadOnlySpan<byte>(mData, mPos, 8));
        mPos += 8;
        return value;
    }

    public string readString()
    {
        int length = getInt();
        string value = Encoding.UTF8.GetString(mData, mPos, length);
        mPos += length;
        return value;
    }
}
