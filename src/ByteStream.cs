/*
 * Reads little-endian values one after another from a byte array, moving a single read cursor
 * forward by each value's size. offset exposes that cursor, so callers can read a header through
 * the stream and then index the same array directly from there.
 */
using UnityEngine;

public class ByteStream
{
    private byte[] _data;
    private int _readIndex;

    public ByteStream(byte[] data)
    {
        _data = data;
    }

    public int offset { get { return _readIndex; } }

    public byte ReadByte()
    {
        // There is no length check of its own; reading past the end throws from the array access.
        byte result = _data[_readIndex];
        _readIndex++;
        return result;
    }

    public ushort ReadUInt16()
    {
        // The low byte comes first, matching BinaryWriter's ushort layout: bytes 0x34, 0x12 give
        // 0x1234.
        ushort val = (ushort)((_data[_readIndex]) | (_data[_readIndex + 1] << 8));
        _readIndex += 2;
        return val;
    }

    public int ReadUInt16AsInt32()
    {
        int val = ((_data[_readIndex]) | (_data[_readIndex + 1] << 8));
        _readIndex += 2;
        return val;
    }

    public uint ReadUInt32()
    {
        uint val = System.BitConverter.ToUInt32(_data, _readIndex);
        _readIndex += 4;
        return val;
    }

    public int ReadInt32()
    {
        int val = System.BitConverter.ToInt32(_data, _readIndex);
        _readIndex += 4;
        return val;
    }

    public float ReadSingle()
    {
        float val = System.BitConverter.ToSingle(_data, _readIndex);
        _readIndex += 4;
        return val;
    }
}
