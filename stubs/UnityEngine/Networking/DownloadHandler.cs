// Stand-ins for UnityEngine.Networking.DownloadHandler and its kinds (Buffer, Texture, AudioClip, File, AssetBundle): each keeps the response body.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] m_Data;
        public bool isDone { get; private set; }
        public byte[] data => GetData();
        /// <summary>The body as UTF-8; "" when there is none.</summary>
        public string text => GetText();

        protected virtual byte[] GetData() => m_Data;
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d != null && d.Length > 0 ? Encoding.UTF8.GetString(d) : "";
        }
        /// <summary>Takes the whole body (null after a connection error) when the request ends.</summary>
        internal virtual void Receive(byte[] body) { m_Data = body; }
        internal void Finish(byte[] body)
        {
            if (body != null) Receive(body);
            isDone = true;
        }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool m_Readable;
        Texture2D m_Texture;
        public DownloadHandlerTexture() : this(false) { }
        public DownloadHandlerTexture(bool readable) { m_Readable = readable; }
        /// <summary>A Texture2D loaded from the body (a PNG gives its size); null when nothing came.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data);
                }
                return m_Texture;
            }
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string m_Url;
        readonly AudioType m_Type;
        AudioClip m_Clip;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { m_Url = url; m_Type = audioType; }
        /// <summary>A placeholder clip: a WAV's header gives its format and length; other data count as 128 kbit/s stereo at 44.1 kHz.</summary>
        public AudioClip audioClip
        {
            get
            {
                byte[] d = data;
                if (m_Clip == null && d != null && d.Length > 0)
                {
                    string name = Path.GetFileNameWithoutExtension((m_Url ?? "").Split('?')[0]);
                    int channels = 2, frequency = 44100;
                    long samples = (long)(d.Length / 16000.0 * frequency);
                    if (d.Length >= 44 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE")
                    {
                        channels = Math.Max(1, (int)BitConverter.ToInt16(d, 22));
                        frequency = BitConverter.ToInt32(d, 24);
                        int bytesPerFrame = Math.Max(1, channels * BitConverter.ToInt16(d, 34) / 8);
                        samples = (d.Length - 44) / bytesPerFrame;
                    }
                    m_Clip = AudioClip.Create(name, (int)samples, channels, frequency, false);
                }
                return m_Clip;
            }
        }
        public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
    }

    /// <summary>Writes the body to a file (also for an HTTP error's body); the bytes are not kept.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;
        public DownloadHandlerFile(string path) { m_Path = path; }
        internal override void Receive(byte[] body)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_Path, body);
        }
        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");
        protected override string GetText() => throw new NotSupportedException("String access is not supported");
    }

    /// <summary>The body read as an AssetBundle stand-in (JSON, see AssetBundle); null when it is not one.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;
        bool m_Loaded;
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Loaded) { m_Loaded = true; m_Bundle = Load(base.GetData()); }
                return m_Bundle;
            }
        }
        internal static AssetBundle Load(byte[] d)
        {
            if (d == null || d.Length == 0) return null;
            try { return AssetBundle.LoadFromMemory(d); }
            catch (Exception) { return null; }
        }
        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported for asset bundles");
        protected override string GetText() => throw new NotSupportedException("String access is not supported for asset bundles");
    }
}
