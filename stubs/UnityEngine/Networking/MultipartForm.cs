// Stand-in for UnityEngine.Networking.IMultipartFormSection, and the multipart/form-data body built from sections.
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
