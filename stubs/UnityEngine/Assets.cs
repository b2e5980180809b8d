// Stand-ins for Unity's texture, sprite and audio-clip assets: they keep their size; there are no pixels to draw.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Encoded;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
        }
        /// <summary>
        /// ReadPixels and Apply do nothing in this stub, unlike Unity, which copies pixels from the
        /// active render target and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        /// <summary>Keeps the bytes it was given; reads a PNG's size from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity, nothing is decoded: the size is read only from a PNG's IHDR width and
            // height, and any non-null data returns true, where Unity returns false for bytes it
            // cannot load.
            m_Encoded = data;
            if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return data != null;
        }
        /// <summary>A valid PNG of the texture's size, all pixels blank.</summary>
        public byte[] EncodeToPNG() => m_Encoded ?? BlankPng.Make(width, height);
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format { get; set; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public enum AudioType { UNKNOWN = 0, MPEG = 13, WAV = 20 }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        /// <summary>
        /// The stream flag is ignored in this stub; the clip holds no sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    static class BlankPng
    {
        internal static byte[] Make(int w, int h)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            var raw = new byte[(w * 4 + 1) * h];
            byte[] z;
            using (var ms = new System.IO.MemoryStream())
            {
                using (var zs = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
                z = ms.ToArray();
            }
            var o = new System.IO.MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(o, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
            Chunk(o, "IDAT", z);
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            void U32(uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            U32((uint)data.Length);
            s.Write(t); s.Write(data);
            uint c = 0xFFFFFFFF;
            foreach (byte b in t) c = Crc(c, b);
            foreach (byte b in data) c = Crc(c, b);
            U32(c ^ 0xFFFFFFFF);
        }
        static uint Crc(uint c, byte b)
        {
            c ^= b;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }
    }
}
