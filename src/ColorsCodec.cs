/*
 * Packs mesh vertex colours into 16-bit RGB565 words plus alpha, and unpacks them onto a mesh.
 * Encode builds static lookup tables once, mapping each 8-bit channel to the nearest 5- or 6-bit
 * code. It writes a format byte, one little-endian word per colour, then either one shared alpha
 * byte or one alpha byte per colour. Decode expands the codes with the same bit replication used
 * to build the tables. It takes the colour count from the mesh's vertex count, so vertices must be
 * set before decoding.
 */
using UnityEngine;
using System.IO;

public static class ColorsCodec
{
    private enum Format : byte { RGB565, RGB565_A8 };

    private static byte[] rbTable = null;
    private static byte[] gTable;

    /// <summary>
    /// Expands a 5-bit code to 8 bits by repeating its top bits in the low end: 31 gives 7 | 248 =
    /// 255, and 0 gives 0.
    /// </summary>
    private static byte DecodeRB(int val)
    {
        return (byte)((val >> 2) | (val << 3));
    }

    /// <summary>
    /// Same expansion for the 6-bit green code: 63 gives 3 | 252 = 255.
    /// </summary>
    private static byte DecodeG(int val)
    {
        return (byte)((val >> 4) | (val << 2));
    }

    private static void InitConversionTables()
    {
        if (rbTable != null && gTable != null)
            return;

        rbTable = new byte[256];
        gTable = new byte[256];

        for (int i = 0; i < 256; ++i)
        {
            byte original = (byte)i;
            byte rbResult = 0;
            byte gResult = 0;
            int minDiffRB = 512;
            int minDiffG = 512;
            // Tries every 5-bit code and keeps the one whose expansion is closest to i; the strict
            // comparison keeps the lower code on a tie.
            for (byte j = 0; j < (1 << 5); ++j)
            {
                byte bit = DecodeRB(j);
                int diff = Mathf.Abs(original - bit);
                if (diff < minDiffRB)
                {
                    rbResult = j;
                    minDiffRB = diff;
                }
            }
            for (byte j = 0; j < (1 << 6); ++j)
            {
                byte bit = DecodeG(j);
                int diff = Mathf.Abs(original - bit);
                if (diff < minDiffG)
                {
                    gResult = j;
                    minDiffG = diff;
                }
            }
            rbTable[original] = rbResult;
            gTable[original] = gResult;
        }
    }


    public static byte[] Encode(Mesh mesh)
    {
        byte[] srcData = null;
        using (MemoryStream strm = new MemoryStream())
        using (BinaryWriter wr = new BinaryWriter(strm))
        {
            Color32[] colors32 = mesh.colors32;
            if (colors32.Length == 0)
                return new byte[] { };

            InitConversionTables();

            Format format = Format.RGB565;
            // If every colour shares the first alpha, only that single byte is stored after the
            // colour words.
            byte alpha = colors32[0].a;

            for (int i = 1; i < colors32.Length; i++)
            {
                if (alpha != colors32[i].a)
                {
                    format = Format.RGB565_A8;
                    break;
                }
            }

            wr.Write((byte)format);

            for (int i = 0; i < colors32.Length; i++)
            {
                ushort r = rbTable[colors32[i].r];
                ushort g = gTable[colors32[i].g];
                ushort b = rbTable[colors32[i].b];

                // Red goes in bits 11-15, green in 5-10 and blue in 0-4; white (255,255,255) maps
                // to 31, 63, 31 and packs to 0xFFFF.
                ushort val = (ushort)((r << 11) | (g << 5) | (b));
                wr.Write(val);
            }

            if (format == Format.RGB565)
                wr.Write(alpha);
            else if(format == Format.RGB565_A8)
            {
                for (int i = 0; i < colors32.Length; i++)
                    wr.Write(colors32[i].a);
            }

            srcData = strm.ToArray();
        }
        return srcData;
    }

    public static void Decode(Mesh mesh, byte[] srcData)
    {
        // Encode returns an empty array for a mesh without colours; decoding that leaves the
        // mesh's colours unchanged.
        if (srcData.Length == 0)
            return;

        int readIndex = 0;
        Format format = (Format)srcData[readIndex++];
        Color32[] output = new Color32[mesh.vertexCount];

        for (int i = 0; i < output.Length; i++)
        {
            int val = srcData[readIndex] | (srcData[readIndex + 1] << 8);
            readIndex += 2;

            output[i].r = DecodeRB(val >> 11);
            output[i].g = DecodeG((val >> 5) & 0x3F);
            output[i].b = DecodeRB(val & 0x1F);
        }

        if (format == Format.RGB565)
        {
            byte alpha = srcData[readIndex++];
            for (int i = 0; i < output.Length; i++)
                output[i].a = alpha;
        }
        else if(format == Format.RGB565_A8)
        {
            for(int i = 0; i < output.Length; i++)
            {
                output[i].a = srcData[readIndex];
                readIndex++;
            }
        }

        mesh.colors32 = output;
    }
}
