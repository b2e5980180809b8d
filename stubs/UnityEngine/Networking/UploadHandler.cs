// Stand-ins for UnityEngine.Networking.UploadHandler and UploadHandlerRaw: the bytes a request sends and their content type.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        /// <summary>Sent as Content-Type unless the request sets that header; null sends application/octet-stream, "" sends none.</summary>
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }
}
