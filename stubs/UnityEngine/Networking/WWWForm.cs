// Stand-in for UnityEngine.WWWForm: fields sent form-urlencoded, or as multipart/form-data once binary data is added.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<Field> m_Fields = new List<Field>();
        bool m_ContainsFiles;

        class Field : IMultipartFormSection
        {
            public string sectionName { get; set; }
            public byte[] sectionData { get; set; }
            public string fileName { get; set; }
            public string contentType { get; set; }
        }

        public void AddField(string fieldName, string value)
            => m_Fields.Add(new Field { sectionName = fieldName, sectionData = Encoding.UTF8.GetBytes(value ?? ""), contentType = "text/plain; charset=\"utf-8\"" });
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_ContainsFiles = true;
            m_Fields.Add(new Field { sectionName = fieldName, sectionData = contents, fileName = fileName ?? fieldName + ".dat", contentType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = m_ContainsFiles ? MultipartForm.ContentType : "application/x-www-form-urlencoded"
        };

        public byte[] data => m_ContainsFiles
            ? MultipartForm.Serialize(m_Fields)
            : Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WebUtility.UrlEncode(f.sectionName) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.sectionData)))));
    }
}
