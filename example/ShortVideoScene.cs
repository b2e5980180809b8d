// Builder of scene 2, the short-video feed: the manager (ShortVideoManager, or ShortVideoManager_2Player when
// TwoPlayers is set; setting SHORT_VIDEO_PLAYERS=2), its MediaPlayer(s), HomeSwitcher, camera, sphere/plane mesh,
// web view prefab and the portrait UI whose buttons the scene wires to the manager.
using System;
using Newtonsoft.Json.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class ShortVideoScene
    {
        /// <summary>
        /// Read once when the class is first used; only the exact value "2" picks
        /// ShortVideoManager_2Player, and anything else, or no setting, picks ShortVideoManager.
        /// </summary>
        public static bool TwoPlayers = Environment.GetEnvironmentVariable("SHORT_VIDEO_PLAYERS") == "2";

        public static void Build()
        {
            var root = new GameObject("ShortVideoManager");
            // The root stays inactive until every field and button is wired; in Unity a component
            // added to an inactive object gets no Awake or OnEnable until the object is activated,
            // so the manager first runs with its references already set.
            root.SetActive(false);
            // The MainCamera tag is what Camera.main looks up; the camera is made in both
            // branches, but only the single-player manager is given it.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            MediaPlayer player = Player("MediaPlayer");
            var pano = new GameObject("PanoSphere");
            var sphereMR = pano.AddComponent<MeshRenderer>();
            var prepare = new GameObject("Prepare").AddComponent<MeshRenderer>();
            // Given its own Material so that its sharedMaterial is not null.
            prepare.sharedMaterial = new Material();

            var canvas = Ui("Canvas", null);
            canvas.gameObject.AddComponent<Canvas>();
            // Top, Buttom and Back sit under the canvas; the managers get their GameObjects, and
            // the buttons made below become their children.
            Transform top = Ui("Top", canvas), buttom = Ui("Buttom", canvas), back = Ui("Back", canvas);
            RectTransform detail = Ui("DetailPanel", canvas);
            // The detail panel starts 400 units below its anchor.
            detail.anchoredPosition = new Vector2(0f, -400f);
            Transform web = Ui("WebviewPanel", canvas);
            // The web view panel starts hidden.
            web.gameObject.SetActive(false);

            if (TwoPlayers)
            {
                // The two-player manager gets a second MediaPlayer and sphere and the play1 and
                // play2 texts, but no camera, web view, HomeSwitcher, or play, pause and web
                // buttons.
                var m = root.AddComponent<ShortVideoManager_2Player>();
                m.player = player;
                m.player1 = Player("MediaPlayer1");
                m.sphere = sphereMR;
                m.sphere1 = new GameObject("PanoSphere1").AddComponent<MeshRenderer>();
                m.prepareMR = prepare;
                m.nameText = Text("nameText", top); m.desText = Text("desText", top);
                m.nameTextD = Text("nameTextD", detail); m.desTextD = Text("desTextD", detail);
                m.wait = Text("wait", canvas);
                m.play1 = Text("play1", canvas); m.play2 = Text("play2", canvas);
                m.Back = back.gameObject; m.Top = top.gameObject; m.Buttom = buttom.gameObject;
                m.detailPanel = detail;
                // A linear curve from (0,0) to (1,1): evaluating it at t gives t, so 0.25 gives
                // 0.25.
                m.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                Button("btGallery", top, m.BackToH5Gallery);
                Button("btDetail", detail, m.BackToH5Detail);
                Button("btWatch", detail, m.BackToUnityVideo);
                Button("btUp", buttom, m.DetailPanelUp);
                Button("btDown", detail, m.DetailPanelDown);
            }
            else
            {
                var m = root.AddComponent<ShortVideoManager>();
                // HomeSwitcher shares the root with the manager; its GoVideoList is the target of
                // the Back panel's button.
                var home = root.AddComponent<HomeSwitcher>();
                m.player = player;
                m.mainCamera = cam;
                // The MeshFilter goes on the PanoSphere object, which already holds the
                // MeshRenderer; the sphere and plane meshes are empty apart from their names.
                m.panoSphere = pano.AddComponent<MeshFilter>();
                m.sphere = new Mesh { name = "Sphere" };
                m.plane = new Mesh { name = "Plane" };
                m.prepareMR = prepare;
                m.captureImg = Ui("CaptureImg", canvas).gameObject.AddComponent<RawImage>();
                m.nameText = Text("nameText", top); m.desText = Text("desText", top);
                m.nameTextD = Text("nameTextD", detail); m.desTextD = Text("desTextD", detail);
                m.wait = Text("wait", canvas);
                m.Back = back.gameObject; m.Top = top.gameObject; m.Buttom = buttom.gameObject;
                m.detailPanel = detail;
                m.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                // Json.NET accepts the single-quoted names and strings in this description.
                m.uniwebView = Resources.BuildView(JObject.Parse("{'name':'UniWebView','components':[{'type':'UniWebView'}]}"));
                m.webviewPanel = web.gameObject;
                m.fullRect = Ui("FullRect", web);
                Button("btGallery", top, m.BackToH5Gallery);
                Button("btTicket", top, m.OpenTicket);
                Button("btShop", top, m.OpenShop);
                Button("btMiniGame", top, m.OpenMiniGame);
                Button("btAround", top, m.OpenAround);
                Button("btDetail", detail, m.BackToH5Detail);
                Button("btWatch", detail, m.BackToUnityVideo);
                Button("btPlay", buttom, m.PlayVideo);
                Button("btPause", buttom, m.PauseVideo);
                Button("btUp", buttom, m.DetailPanelUp);
                Button("btDown", detail, m.DetailPanelDown);
                Button("btBack", back, home.GoVideoList);
                Button("btWebBack", web, m.GoBack);
                Button("btWebForward", web, m.GoForward);
            }
            root.SetActive(true);
        }

        /// <summary>
        /// Auto-open is turned off, so Start never opens a video by itself; the player opens only
        /// when code calls it.
        /// </summary>
        static MediaPlayer Player(string name)
        {
            var p = new GameObject(name).AddComponent<MediaPlayer>();
            p.m_AutoOpen = false;
            return p;
        }

        static RectTransform Ui(string name, Transform parent)
        {
            // Passing RectTransform to the constructor makes the object's transform a
            // RectTransform, which the cast below relies on; SetParent with false keeps the local
            // position rather than the world position.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        static Text Text(string name, Transform parent) => Ui(name, parent).gameObject.AddComponent<Text>();

        /// <summary>
        /// Each call makes a new child object with a Button whose onClick invokes the given method,
        /// so calling twice with one name gives two buttons.
        /// </summary>
        static void Button(string name, Transform parent, UnityAction call) =>
            Ui(name, parent).gameObject.AddComponent<Button>().onClick.AddListener(call);
    }
}
