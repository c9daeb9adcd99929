// Stand-in of the Unity engine: Texture, Texture2D (real pixels, real PNG encoding) and RenderTexture.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
            format = textureFormat;
            m_pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < m_pixels.Length; i++) m_pixels[i] = colors[i]; }
        /// <summary>
        /// Unity uploads the pixels to the GPU here; in this stub the body is empty and the pixels
        /// already live only in memory.
        /// </summary>
        public void Apply() { }
        public bool Resize(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = new Color32[width * height];
            return true;
        }
        /// <summary>
        /// Unity copies pixels from the active render target into this texture; this stub leaves
        /// the pixels unchanged.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A real PNG (RGBA, 8 bits) of the pixels, rows from the top as PNG wants.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = m_height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = m_pixels[y * m_width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            Put32(ihdr, 0, (uint)m_width);
            Put32(ihdr, 4, (uint)m_height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads a PNG (8-bit RGB/RGBA/gray, unfiltered or filtered); other data leaves a blank 8x8 image and answers false.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) throw new InvalidDataException();
                int pos = 8, w = 0, h = 0, type = 0;
                MemoryStream idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = (int)Get32(data, pos);
                    string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (name == "IHDR")
                    {
                        w = (int)Get32(data, pos + 8); h = (int)Get32(data, pos + 12);
                        if (data[pos + 16] != 8) throw new InvalidDataException();
                        type = data[pos + 17];
                    }
                    else if (name == "IDAT") idat.Write(data, pos + 8, len);
                    else if (name == "IEND") break;
                    pos += 12 + len;
                }
                int bpp = type == 6 ? 4 : type == 2 ? 3 : type == 0 ? 1 : type == 4 ? 2 : 0;
                if (bpp == 0 || w == 0) throw new InvalidDataException();
                idat.Position = 0;
                MemoryStream raw = new MemoryStream();
                using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int stride = w * bpp;
                byte[] prev = new byte[stride], cur = new byte[stride];
                Resize(w, h);
                for (int row = 0; row < h; row++)
                {
                    int f = r[row * (stride + 1)];
                    Array.Copy(r, row * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int p = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                        cur[i] = (byte)(cur[i] + p);
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int o = x * bpp;
                        Color32 px = bpp >= 3 ? new Color32(cur[o], cur[o + 1], cur[o + 2], bpp == 4 ? cur[o + 3] : (byte)255)
                                              : new Color32(cur[o], cur[o], cur[o], bpp == 2 ? cur[o + 1] : (byte)255);
                        m_pixels[(h - 1 - row) * w + x] = px;
                    }
                    byte[] t = prev; prev = cur; cur = t;
                }
                return true;
            }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Resize(8, 8);
                return false;
            }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        static void Put32(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint Get32(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put32(head, 0, (uint)data.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            byte[] tail = new byte[4];
            Put32(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail, 0, 4);
        }
        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here, while Unity uses it to size the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }
        public static RenderTexture active { get; set; }
    }
}
