// Builder of scene 1, the scenic route scene: the object carrying NativeMsgProcessor (with the PlayableDirector the
// timeline player reads at Start), PlayerState with its tweens, the camera tagged CaptureCam, the web view, the
// event system.
using RENVARIX.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Example
{
    public static class ScenicScene
    {
        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var cam = new GameObject("CaptureCamera") { tag = "CaptureCam" };
            cam.AddComponent<Camera>();

            var state = new GameObject("PlayerState");
            var text = new GameObject("txtForwardState");
            text.transform.SetParent(state.transform);
            var ps = state.AddComponent<PlayerState>();
            ps.uptForwardPlay = state.AddComponent<UIPlayTween>();
            ps.uptForwardState = state.AddComponent<UIPlayTween>();
            ps.txtForwardState = text.AddComponent<Text>();

            new GameObject("WebView").AddComponent<UniWebView>();

            var core = new GameObject("NativeMsgProcessor");
            core.AddComponent<PlayableDirector>().playOnAwake = false;
            core.AddComponent<NativeMsgProcessor>();
        }
    }
}
