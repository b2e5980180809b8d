// Builder of scene 1, the scenic route scene: the object carrying NativeMsgProcessor (with the PlayableDirector the
// timeline player reads at Start), PlayerState with its tweens, the camera tagged CaptureCam, the web view, the
// event system, the small scene helpers.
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

            // Scene helpers: the character's renderer, the tip bar, the changing background.
            var character = new GameObject("Character", typeof(MeshRenderer));
            character.AddComponent<SwitchCharVisible>().charRen = new Renderer[] { character.GetComponent<MeshRenderer>() };
            new GameObject("TipBar").AddComponent<SwitchTipBarVisible>().txtTip = new GameObject("txtTip").AddComponent<Text>();
            var bg = new GameObject("Background", typeof(MeshRenderer)).AddComponent<ChangeBGTex>();
            bg.bgTexs.Add(new Texture2D(4, 4) { name = "bg1" });
            bg.bgTexs.Add(new Texture2D(4, 4) { name = "bg2" });
        }
    }
}
