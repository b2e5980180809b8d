// Stand-in for UnityEngine.WWW, the old web class, over the UnityWebRequest stand-in: the request is done when the WWW is made.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        Texture2D m_Texture;
        AssetBundle m_Bundle;
        bool m_BundleLoaded;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }
        WWW(UnityWebRequest request)
        {
            m_Request = request;
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting => false;
        /// <summary>Null on success; the connection error, or "404 Not Found" for an HTTP error.</summary>
        public string error => m_Request.isNetworkError ? m_Request.error
            : m_Request.responseCode >= 400 ? m_Request.responseCode + " " + m_Request.m_Reason : null;
        public string text => m_Request.isNetworkError ? "" : m_Request.downloadHandler.text;
        public byte[] bytes => m_Request.isNetworkError ? new byte[0] : m_Request.downloadHandler.data ?? new byte[0];
        /// <summary>A texture from the body (an error page too); null after a connection error.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && !m_Request.isNetworkError)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleLoaded) { m_BundleLoaded = true; m_Bundle = m_Request.isNetworkError ? null : DownloadHandlerAssetBundle.Load(bytes); }
                return m_Bundle;
            }
        }

        public void Dispose() => m_Request.Dispose();
    }
}
