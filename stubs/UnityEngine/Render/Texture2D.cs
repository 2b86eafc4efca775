// Stand-in for Unity's Texture2D (UnityEngine): keeps its pixels, reads them from the active render texture and encodes a PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private TextureFormat m_Format;

        private Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : base(width, height) { m_Format = format; }

        // Pixels are kept as they are written; there is nothing to upload.
        public void Apply() { }

        // Copies the source rectangle of RenderTexture.active (bottom-left origin) to (destX, destY);
        // with no active render texture the screen is read, which here holds nothing.
        public void ReadPixels(Rect source, int destX, int destY) {
            var src = RenderTexture.active;
            int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++) {
                int dy = destY + y, sy = y0 + y;
                // This stub skips pixels outside the texture silently, whereas Unity logs an
                // out-of-bounds error.
                if (dy < 0 || dy >= m_Height) continue;
                for (int x = 0; x < w; x++) {
                    int dx = destX + x, sx = x0 + x;
                    if (dx < 0 || dx >= m_Width) continue;
                    var c = default(Color32);
                    if (src != null && sx >= 0 && sy >= 0 && sx < src.m_Width && sy < src.m_Height) c = src.m_Pixels[sy * src.m_Width + sx];
                    if (m_Format == TextureFormat.RGB24) c.a = 255;
                    m_Pixels[dy * m_Width + dx] = c;
                }
            }
        }

        // A PNG of the pixels: 8-bit RGBA, top row first, rows unfiltered, zlib-compressed.
        public byte[] EncodeToPNG() {
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--) {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++) {
                    var c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;
            // This stub writes colour type 6 (RGBA) for every format, so an RGB24 texture still
            // gets an alpha channel, whereas Unity encodes such a texture without alpha.
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(byte[] buffer, int offset, int value) {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream s, string type, byte[] data) {
            var chunk = new byte[data.Length + 4];
            for (int i = 0; i < 4; i++) chunk[i] = (byte)type[i];
            Array.Copy(data, 0, chunk, 4, data.Length);
            var word = new byte[4];
            WriteInt(word, 0, data.Length);
            s.Write(word, 0, 4);
            s.Write(chunk, 0, chunk.Length);
            WriteInt(word, 0, (int)Crc32(chunk));
            s.Write(word, 0, 4);
        }

        private static uint Crc32(byte[] data) {
            uint crc = 0xFFFFFFFFu;
            foreach (var b in data) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
}
