/*
 * Compresses normals to 24 bits each, as two 12-bit angles: an elevation from the y component and
 * an azimuth in the x-z plane. It rebuilds them from sine and cosine lookup tables. Decode fills
 * the shared static tables on its first call. It derives the normal count from the data length, at
 * three bytes per normal.
 */
using UnityEngine;
using System.IO;

public static class NormalsCodec
{
    private struct SinCos
    {
        public float sin;
        public float cos;
    }

    private static bool _isDecodeTableInited = false;
    private static SinCos[] _sinCosAlpha = new SinCos[4096];
    private static SinCos[] _sinCosBeta = new SinCos[4096];
    
    public static byte[] Encode(Mesh mesh)
    {
        byte[] srcData = null;
        using (MemoryStream strm = new MemoryStream())
        using (BinaryWriter wr = new BinaryWriter(strm))
        {
            Vector3[] normals = mesh.normals;

            if (normals.Length == 0)
                return new byte[] { };

            // 4095 is the largest 12-bit index.
            uint prec = (1 << 12) - 1;

            for (int i = 0; i < normals.Length; ++i)
            {
                Vector3 normal = normals[i].normalized;

                float angleXY = Mathf.Asin(normal.y);
                // Maps the elevation from -pi/2..pi/2 onto 0..4095 with rounding: y = 0 gives
                // 2047.5 + 0.5 = 2048.
                uint indexXY = (uint)(((angleXY / Mathf.PI) + 0.5f) * prec + 0.5f);

                uint indexXZ = 0;

                // At the two poles the azimuth carries no direction, so it stays 0.
                if (indexXY != 0 && indexXY != prec)
                {
                    float angleXZ = Mathf.Atan2(normal.x, normal.z);
                    // Maps the azimuth from -pi..pi onto 0..4095 in the same rounded way.
                    indexXZ = (uint)(((angleXZ * 0.5f / Mathf.PI) + 0.5f) * prec + 0.5f);
                }

                // The azimuth takes the top 12 bits and the elevation the low 12, written high
                // byte first.
                byte hibyte = (byte)(indexXZ >> 4);
                byte lobyte = (byte)(((indexXZ & 0xF) << 4) | (indexXY >> 8));
                byte blobyte = (byte)(indexXY & 0xFF);

                wr.Write(hibyte);
                wr.Write(lobyte);
                wr.Write(blobyte);
            }
            srcData = strm.ToArray();
        }
        return srcData;
    }

    private static void InitDecodeTable()
    {        
        int prec = 1 << 12;
        float invprec = 1.0f / (prec - 1);
        for (int i = 0; i < prec; i++)
        {
            // Entry i undoes the encoder's mapping, turning index i back into an angle over the
            // same two ranges.
            float angleXZ = ((float)i * invprec) * Mathf.PI * 2.0f - Mathf.PI;
            float angleXY = ((float)i * invprec) * Mathf.PI - Mathf.PI * 0.5f;
            _sinCosAlpha[i].sin = Mathf.Sin(angleXZ);
            _sinCosAlpha[i].cos = Mathf.Cos(angleXZ);
            _sinCosBeta[i].sin = Mathf.Sin(angleXY);
            _sinCosBeta[i].cos = Mathf.Cos(angleXY);
        }
    }

    private static void UnpackNormal(ref Vector3 normal, ref SinCos alfa, ref SinCos beta)
    {
        // Spherical-to-Cartesian conversion, giving a unit vector whose asin(y) and atan2(x, z)
        // match the encoded angles.
        normal.x = alfa.sin * beta.cos;
        normal.y = beta.sin;
        normal.z = alfa.cos * beta.cos;
    }

    public static void Decode(Mesh mesh, byte[] srcData)
    {
        if (srcData.Length == 0)
            return;

        if(!_isDecodeTableInited)
        {
            InitDecodeTable();
            _isDecodeTableInited = true;
        }

        int count = srcData.Length / 3;

        int readIndex = 0;
        Vector3[] normals = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            // Reassembles the 24 bits in the same high-byte-first order the encoder wrote.
            int index = (srcData[readIndex + 2]) | (srcData[readIndex + 1] << 8) | (srcData[readIndex] << 16);

            int indexXZ = index >> 12;
            int indexXY = (index & 0xFFF);

            UnpackNormal(ref normals[i], ref _sinCosAlpha[indexXZ], ref _sinCosBeta[indexXY]);

            readIndex += 3;
        }

        mesh.normals = normals;
    }
}
