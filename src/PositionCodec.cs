/*
 * Stores vertex positions either as raw floats or as three 16-bit values quantized inside a
 * bounding box. The bounds helpers round each axis to an integer minimum and a power-of-two span.
 * This lets RangeEncoder and RangeDecoder use an exact integer scale. The bounds are not written
 * to the stream, so Decode must receive the same bounds that Encode used.
 */
using UnityEngine;
using System.IO;

public static class PositionCodec
{
    public enum Format : byte
    {
        Uncompressed_96bit,
        Compressed_48bit
    };

    public static Bounds ComputeBoundingVolume(GameObject root)
    {
        Bounds bounds = new Bounds();
        bounds.min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        bounds.max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

        // Combines each child mesh's local-space bounds as they are, without applying the child
        // transforms; filters with no mesh are skipped.
        MeshFilter[] meshes = root.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter mf in meshes)
        {
            if (mf.sharedMesh != null)
                bounds.Encapsulate(mf.sharedMesh.bounds);
        }

        Vector3 minVal = bounds.min;
        Vector3 maxVal = bounds.max;

        PatchToPotRange(ref minVal.x, ref maxVal.x);
        PatchToPotRange(ref minVal.y, ref maxVal.y);
        PatchToPotRange(ref minVal.z, ref maxVal.z);

        bounds.min = minVal;
        bounds.max = maxVal;

        return bounds;
    }

    public static Bounds ComputeBoundingVolume(Mesh mesh)
    {
        Bounds bounds = mesh.bounds;
        
        Vector3 minVal = bounds.min;
        Vector3 maxVal = bounds.max;

        PatchToPotRange(ref minVal.x, ref maxVal.x);
        PatchToPotRange(ref minVal.y, ref maxVal.y);
        PatchToPotRange(ref minVal.z, ref maxVal.z);

        bounds.min = minVal;
        bounds.max = maxVal;

        return bounds;
    }

    /// <summary>
    /// Floors the minimum and sets the span to the next power of two above the integer range. For
    /// example, -3.2..5.7 gives a range of 6 - (-4) = 10, a minimum of -4, a span of
    /// NextPowerOfTwo(11) = 16 and a maximum of 12. The +1 keeps the span strictly above every
    /// coordinate's offset from the minimum, so quantized values stay below 65536.
    /// </summary>
    private static void PatchToPotRange(ref float minVal, ref float maxVal)
    {
        int range = Mathf.CeilToInt(maxVal) - Mathf.FloorToInt(minVal);
        minVal = Mathf.Floor(minVal);
        maxVal = minVal + Mathf.Max(Mathf.NextPowerOfTwo(range + 1), 1);
    }
    
    public static byte[] Encode(Mesh mesh, Bounds bounds, Format format)
    {
        byte[] srcData = null;
        using (MemoryStream strm = new MemoryStream())
        using (BinaryWriter wr = new BinaryWriter(strm))
        {
            Vector3[] vertices = mesh.vertices;

            // The format byte leads the data, so Decode needs no separate format argument.
            wr.Write((byte)format);

            if (format == Format.Uncompressed_96bit)
            {
                for (int i = 0; i < vertices.Length; ++i)
                {
                    wr.Write(vertices[i].x);
                    wr.Write(vertices[i].y);
                    wr.Write(vertices[i].z);
                }
            }
            else if (format == Format.Compressed_48bit)
            {
                RangeEncoder encX = new RangeEncoder(bounds.min.x, bounds.max.x, 16);
                RangeEncoder encY = new RangeEncoder(bounds.min.y, bounds.max.y, 16);
                RangeEncoder encZ = new RangeEncoder(bounds.min.z, bounds.max.z, 16);

                for (int i = 0; i < vertices.Length; ++i)
                {
                    // The 0.5 rounds to the nearest step: with bounds -4..12 the scale is 65536 /
                    // 16 = 4096, so x = 0 encodes as 4 * 4096 + 0.5, stored as 16384.
                    wr.Write((ushort)encX.Encode(vertices[i].x, 0.5f));
                    wr.Write((ushort)encY.Encode(vertices[i].y, 0.5f));
                    wr.Write((ushort)encZ.Encode(vertices[i].z, 0.5f));
                }
            }
            srcData = strm.ToArray();
        }
        return srcData;
    }

    public static Vector3[] Decode(byte[] srcData, Bounds bounds)
    {
        ByteStream stream = new ByteStream(srcData);
        Vector3[] vertices = null;

        Format format = (Format)stream.ReadByte();

        if (format == Format.Uncompressed_96bit)
        {
            // The vertex count comes from the data length after the format byte, at 12 bytes per
            // vertex.
            int count = (srcData.Length - 1) / (sizeof(float) * 3);

            vertices = new Vector3[count];

            for (int i = 0; i < count; ++i)
            {
                vertices[i].x = stream.ReadSingle();
                vertices[i].y = stream.ReadSingle();
                vertices[i].z = stream.ReadSingle();
            }
        }
        else if (format == Format.Compressed_48bit)
        {
            // Six bytes per vertex in this format.
            int vertexCount = (srcData.Length - 1) / (sizeof(ushort) / sizeof(byte) * 3);
            vertices = new Vector3[vertexCount];

            RangeDecoder decX = new RangeDecoder(bounds.min.x, bounds.max.x, 16);
            RangeDecoder decY = new RangeDecoder(bounds.min.y, bounds.max.y, 16);
            RangeDecoder decZ = new RangeDecoder(bounds.min.z, bounds.max.z, 16);

            // The loop applies these scales and offsets directly to the raw little-endian words,
            // reading the bulk data without going through ByteStream.
            float factorX = decX.factor;
            float offsetX = decX.offset;
            float factorY = decY.factor;
            float offsetY = decY.offset;
            float factorZ = decZ.factor;
            float offsetZ = decZ.offset;
            
            int readIndex = stream.offset;
            for (int i = 0; i < vertexCount; i++)
            {
                vertices[i].x = factorX * ((srcData[readIndex]) | (srcData[readIndex + 1] << 8)) + offsetX;
                vertices[i].y = factorY * ((srcData[readIndex + 2]) | (srcData[readIndex + 3] << 8)) + offsetY;
                vertices[i].z = factorZ * ((srcData[readIndex + 4]) | (srcData[readIndex + 5] << 8)) + offsetZ;
                readIndex += 6;
            }
        }
        return vertices;
    }
}
