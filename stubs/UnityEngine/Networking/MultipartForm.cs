// Stand-ins for UnityEngine.Networking.IMultipartFormSection and MultipartFormDataSection, and the multipart/form-data body built from them.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType { get; }
        public MultipartFormDataSection(string name, byte[] data, string contentType = null) { sectionName = name; sectionData = data; this.contentType = contentType; }
        public MultipartFormDataSection(string name, string data) : this(name, Encoding.UTF8.GetBytes(data ?? ""), "text/plain; charset=utf-8") { }
        public MultipartFormDataSection(string data) : this(null, data) { }
    }

    /// <summary>Not a Unity type: writes sections as a multipart/form-data body with a fixed boundary (runs repeat).</summary>
    static class MultipartForm
    {
        internal const string Boundary = "StubEngineFormBoundary";
        internal const string ContentType = "multipart/form-data; boundary=" + Boundary;

        internal static byte[] Serialize(IEnumerable<IMultipartFormSection> sections)
        {
            var body = new MemoryStream();
            void Text(string s) { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
            if (sections != null)
                foreach (IMultipartFormSection s in sections)
                {
                    Text("--" + Boundary + "\r\nContent-Disposition: form-data");
                    if (s.sectionName != null) Text("; name=\"" + s.sectionName + "\"");
                    if (s.fileName != null) Text("; filename=\"" + s.fileName + "\"");
                    Text("\r\n");
                    if (s.contentType != null) Text("Content-Type: " + s.contentType + "\r\n");
                    Text("\r\n");
                    byte[] d = s.sectionData ?? new byte[0];
                    body.Write(d, 0, d.Length);
                    Text("\r\n");
                }
            Text("--" + Boundary + "--\r\n");
            return body.ToArray();
        }
    }
}
