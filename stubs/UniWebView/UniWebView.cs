// Stand-in for the UniWebView plug-in (UniWebView): no native web view; it records and prints what it loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0 }

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    /// <summary>Raised at the start of the frame after a load, with status 200.</summary>
    public event PageFinishedDelegate OnPageFinished;
    /// <summary>Asked when the user closes the view (StubClose); true lets it close.</summary>
    public event ShouldCloseDelegate OnShouldClose;

    /// <summary>Not a plug-in member: every URL any web view loaded, in order.</summary>
    public static readonly List<string> StubLoaded = new List<string>();

    readonly List<string> m_History = new List<string>();
    int m_Current = -1;

    /// <summary>The page shown (null before any load).</summary>
    public string Url => m_Current >= 0 ? m_History[m_Current] : null;
    /// <summary>Not a plug-in member: whether Show was called more recently than Hide.</summary>
    public bool StubShowing { get; private set; }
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

    /// <summary>Frame follows ReferenceRectTransform in the plug-in; with nothing drawn it stays as set.</summary>
    public void UpdateFrame() { }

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
