/*
 * Serializes a mesh's triangle index lists per submesh and restores them onto a mesh. Each index
 * is packed into 8, 12 or 16 bits, depending on the vertex count. The stream starts with the
 * vertex count and the submesh count. Decode recomputes the index width from that stored count, so
 * both sides pick the same format without writing it. Each submesh then contributes a 32-bit index
 * count followed by its packed indices.
 */
using UnityEngine;
using System.IO;

public static class IndexCodec
{
    private enum Format : int { Compressed_8bit, Compressed_12bit, Compressed_16bit }

    /// <summary>
    /// Up to 256 vertices every index fits a byte, and up to 4096 it fits 12 bits; for example,
    /// 1000 vertices selects the 12-bit format.
    /// </summary>
    private static Format GetFormat(int vertexCount)
    {
        Format format = Format.Compressed_16bit;
        if (vertexCount <= 0x100)
            format = Format.Compressed_8bit;
        else if (vertexCount <= 0x1000)
            format = Format.Compressed_12bit;

        return format;
    }

    public static byte[] Encode(Mesh mesh)
    {
        byte[] srcData = null;
        using (MemoryStream strm = new MemoryStream())
        using (BinaryWriter wr = new BinaryWriter(strm))
        {
            // Written as 16 bits; the decoder's choice of format depends on this value.
            wr.Write((ushort)mesh.vertexCount);
            wr.Write((byte)mesh.subMeshCount);

            Format format = GetFormat(mesh.vertexCount);

            for (int subMeshIndex = 0; subMeshIndex < mesh.subMeshCount; ++subMeshIndex)
            {
                int[] indlist = mesh.GetTriangles(subMeshIndex);

                wr.Write(indlist.Length); // length

                for (int i = 0; i < indlist.Length; )
                {
                    if (format == Format.Compressed_8bit)
                        wr.Write((byte)indlist[i++]);
                    else if (format == Format.Compressed_16bit)
                        wr.Write((ushort)indlist[i++]);
                    else if (format == Format.Compressed_12bit)
                    {
                        ushort ind1 = (ushort)indlist[i++];
                        // Two 12-bit indices share three bytes; with an odd count, the last index
                        // is paired with a padding zero.
                        ushort ind2 = (ushort)((i < indlist.Length) ? indlist[i++] : 0);

                        // For example, 0xABC and 0x123 become the word 0xABC1 followed by the byte
                        // 0x23.
                        wr.Write((ushort)((ind1 << 4) | (ind2 >> 8)));
                        wr.Write((byte)(ind2 & 0xFF));
                    }
                }
            }
            srcData = strm.ToArray();
        }
        return srcData;
    }

    public static void Decode(Mesh mesh, byte[] srcData)
    {
        if (srcData.Length == 0)
            return;

        ByteStream stream = new ByteStream(srcData);

        ushort vertexCount = stream.ReadUInt16();
        byte submeshCount = stream.ReadByte();

        // Set before any SetTriangles call, so every submesh index used in the loop is valid.
        mesh.subMeshCount = submeshCount;

        Format format = GetFormat(vertexCount);

        int readIndex = stream.offset;

        for (int subMeshIndex = 0; subMeshIndex < submeshCount; subMeshIndex++)
        {
            // Reads the little-endian int32 count that BinaryWriter.Write(int) produced.
            int indCount = ((srcData[readIndex]) | (srcData[readIndex + 1] << 8) | (srcData[readIndex + 2] << 16) | (srcData[readIndex + 3] << 24));
            readIndex += (sizeof(int) / sizeof(byte));

            int[] indices = new int[indCount];

            if (format == Format.Compressed_8bit)
            {
                for (int i = 0; i < indCount; i++)
                {
                    indices[i] = srcData[readIndex];
                    readIndex++;
                }
            }
            else if (format == Format.Compressed_16bit)
            {
                for (int i = 0; i < indCount; i++)
                {
                    indices[i] = srcData[readIndex] | (srcData[readIndex + 1] << 8);
                    readIndex += 2;
                }
            }
            else if (format == Format.Compressed_12bit)
            {
                // Clears the low bit to get the number of indices held in full pairs: 7 gives 6,
                // leaving one index for the odd tail.
                int pairNum = indCount & 0xFFFFFE;
                for (int i = 0; i < pairNum; i += 2)
                {
                    int val = (srcData[readIndex]) | (srcData[readIndex + 1] << 8);
                    int left = srcData[readIndex + 2];
                    readIndex += 3;

                    indices[i] = val >> 4;
                    // Inverse of the encoder's packing: from 0xABC1 and 0x23 this yields 0xABC and
                    // 0x123.
                    indices[i + 1] = ((val & 0xF) << 8) | left;
                }

                if ((indCount & 0x01) == 0x01)
                {
                    int val = (srcData[readIndex]) | (srcData[readIndex + 1] << 8);
                    // The padded pair still takes three bytes, so the cursor also skips the unused
                    // byte.
                    readIndex += 3;
                    indices[pairNum] = val >> 4;
                }
            }

            mesh.SetTriangles(indices, subMeshIndex);
        }
    }
}
