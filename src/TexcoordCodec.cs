/*
 * Quantizes one UV channel to two 16-bit values per coordinate, inside a power-of-two range found
 * from the data. It uses the first channel when streamIndex is 0 and the second otherwise. The
 * range's minimum and maximum are written as a 16-byte float header, so Decode can rebuild the
 * same scale. Decode takes the coordinate count from the mesh's vertex count.
 */
using UnityEngine;
using System.IO;

public static class TexcoordCodec
{
    /// <summary>
    /// Same rounding as the position codec: UVs in 0..1 give a range of 1, a minimum of 0 and a
    /// maximum of 0 + NextPowerOfTwo(2) = 2.
    /// </summary>
    private static void PatchToPotRange(ref float minVal, ref float maxVal)
    {
        int range = Mathf.CeilToInt(maxVal) - Mathf.FloorToInt(minVal);
        minVal = Mathf.Floor(minVal);
        maxVal = minVal + Mathf.Max(Mathf.NextPowerOfTwo(range + 1), 1);
    }

    public static byte[] Encode(Mesh mesh, int streamIndex)
    {
        byte[] srcData = null;
        using (MemoryStream strm = new MemoryStream())
        using (BinaryWriter wr = new BinaryWriter(strm))
        {
            Vector2[] uvs = (streamIndex == 0) ? mesh.uv : mesh.uv2;
            if (uvs.Length == 0)
                return new byte[] { };

            Vector2 minVal = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 maxVal = new Vector2(float.MinValue, float.MinValue);

            // find texcoord boundary
            for (int i = 0; i < uvs.Length; ++i)
            {
                minVal.x = Mathf.Min(minVal.x, uvs[i].x);
                minVal.y = Mathf.Min(minVal.y, uvs[i].y);
                maxVal.x = Mathf.Max(maxVal.x, uvs[i].x);
                maxVal.y = Mathf.Max(maxVal.y, uvs[i].y);
            }

            PatchToPotRange(ref minVal.x, ref maxVal.x);
            PatchToPotRange(ref minVal.y, ref maxVal.y);

            wr.Write(minVal.x);
            wr.Write(minVal.y);
            wr.Write(maxVal.x);
            wr.Write(maxVal.y);

            RangeEncoder encX = new RangeEncoder(minVal.x, maxVal.x, 16);
            RangeEncoder encY = new RangeEncoder(minVal.y, maxVal.y, 16);

            for (int i = 0; i < uvs.Length; ++i)
            {
                // No rounding offset is used, so values are truncated; with a range of 0..2 the
                // scale is 32768, and u = 0.5 encodes as 16384.
                wr.Write((ushort)encX.Encode(uvs[i].x));
                wr.Write((ushort)encY.Encode(uvs[i].y));
            }
            srcData = strm.ToArray();
        }
        return srcData;
    }

    public static Vector2[] Decode(Mesh mesh, byte[] srcData)
    {
        // Empty data, which Encode writes for an empty channel, returns null rather than an empty
        // array.
        if (srcData.Length == 0)
            return null;

        ByteStream stream = new ByteStream(srcData);

        float minX = stream.ReadSingle();
        float minY = stream.ReadSingle();
        float maxX = stream.ReadSingle();
        float maxY = stream.ReadSingle();

        RangeDecoder decX = new RangeDecoder(minX, maxX, 16);
        RangeDecoder decY = new RangeDecoder(minY, maxY, 16);

        float factorX = decX.factor;
        float offsetX = decX.offset;
        float factorY = decY.factor;
        float offsetY = decY.offset;

        int count = mesh.vertexCount;
        int readIndex = stream.offset;

        Vector2[] uvs = new Vector2[count];

        for (int i = 0; i < count; ++i)
        {
            // Each coordinate reads two little-endian words, four bytes, after the header.
            uvs[i].x = factorX * ((srcData[readIndex]) | (srcData[readIndex + 1] << 8)) + offsetX;
            uvs[i].y = factorY * ((srcData[readIndex + 2]) | (srcData[readIndex + 3] << 8)) + offsetY;
            readIndex += 4;
        }
        return uvs;
    }
}
