// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewMessage): no native web view; it records and prints what it loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    /// <summary>Raised at the start of the frame after a load, with status 200.</summary>
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    /// <summary>Raised for a navigation to a URL whose scheme was added with AddUrlScheme.</summary>
    public event MessageReceivedDelegate OnMessageReceived;
    /// <summary>Asked when the user closes the view (StubClose); true lets it close.</summary>
    public event ShouldCloseDelegate OnShouldClose;

    /// <summary>Not a plug-in member: every URL any web view loaded, in order.</summary>
    public static readonly List<string> StubLoaded = new List<string>();

    readonly List<string> m_History = new List<string>();
    int m_Current = -1;
    readonly HashSet<string> m_Schemes = new HashSet<string> { "uniwebview" };

    /// <summary>The page shown (null before any load).</summary>
    public string Url => m_Current >= 0 ? m_History[m_Current] : null;
    /// <summary>Not a plug-in member: whether Show was called more recently than Hide.</summary>
    public bool StubShowing { get; private set; }
    public bool BackButtonEnabled { get; private set; } = true;
    public Rect Frame { get; set; } = new Rect(0, 0, Screen.width, Screen.height);
    public RectTransform ReferenceRectTransform { get; set; }
    public bool CanGoBack => m_Current > 0;
    public bool CanGoForward => m_Current < m_History.Count - 1;

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        if (m_Current < m_History.Count - 1) m_History.RemoveRange(m_Current + 1, m_History.Count - m_Current - 1);
        m_History.Add(url);
        m_Current = m_History.Count - 1;
        Opened(url, "load");
    }
    public void LoadHTMLString(string htmlString, string baseUrl, bool skipEncoding = false) => Load(baseUrl);
    public void Reload() { if (Url != null) Opened(Url, "reload"); }
    public void Stop() { }
    public void GoBack() { if (CanGoBack) Opened(m_History[--m_Current], "back"); }
    public void GoForward() { if (CanGoForward) Opened(m_History[++m_Current], "forward"); }

    void Opened(string url, string how)
    {
        StubLoaded.Add(url);
        StubEngine.Report("[WebView] " + how + " " + url);
        OnPageStarted?.Invoke(this, url);
        StubEngine.FrameStartActions.Add(() => { if (this && Url == url) OnPageFinished?.Invoke(this, 200, url); });
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        StubShowing = true;
        completionHandler?.Invoke();
        return true;
    }
    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        StubShowing = false;
        completionHandler?.Invoke();
        return true;
    }

    /// <summary>Frame follows ReferenceRectTransform in the plug-in; with nothing drawn it stays as set.</summary>
    public void UpdateFrame() { }
    public void AddUrlScheme(string scheme) => m_Schemes.Add(scheme);
    public void RemoveUrlScheme(string scheme) => m_Schemes.Remove(scheme);
    public void SetBackButtonEnabled(bool enabled) => BackButtonEnabled = enabled;
    public void CleanCache() { }
    public static void ClearCookies() { }

    /// <summary>
    /// Not a plug-in member: the page itself goes to url (a link or a redirect). A URL with an added
    /// scheme raises OnMessageReceived instead of loading.
    /// </summary>
    public void StubNavigate(string url)
    {
        int i = url.IndexOf("://", StringComparison.Ordinal);
        if (i > 0 && m_Schemes.Contains(url.Substring(0, i)))
        {
            StubEngine.Report("[WebView] message " + url);
            OnMessageReceived?.Invoke(this, new UniWebViewMessage(url));
            return;
        }
        Load(url);
    }

    /// <summary>Not a plug-in member: the user closes the view (back button); unless OnShouldClose says false, it hides and the component is destroyed.</summary>
    public void StubClose()
    {
        bool close = true;
        if (OnShouldClose != null) foreach (ShouldCloseDelegate d in OnShouldClose.GetInvocationList()) close = d(this);
        if (!close) return;
        StubEngine.Report("[WebView] close");
        StubShowing = false;
        Destroy(this);
    }
}

/// <summary>A message from the page: a URL with an added scheme, split up.</summary>
public class UniWebViewMessage
{
    public string RawMessage { get; }
    public string Scheme { get; }
    public string Path { get; }
    public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();

    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        int i = rawMessage.IndexOf("://", StringComparison.Ordinal);
        Scheme = i > 0 ? rawMessage.Substring(0, i) : "";
        string rest = i > 0 ? rawMessage.Substring(i + 3) : rawMessage;
        int q = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q)).TrimEnd('/');
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int e = pair.IndexOf('=');
            string k = Uri.UnescapeDataString(e < 0 ? pair : pair.Substring(0, e));
            Args[k] = e < 0 ? "" : Uri.UnescapeDataString(pair.Substring(e + 1));
        }
    }
}
