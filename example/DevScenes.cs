// Builders of the development scenes: the objects a development script finds or is given in its scene, then the
// script itself (its fields set before Awake, as a scene does). The "add:TYPE" step uses the builder for TYPE when
// there is one. Buttons the scene wires are children of the script's object, named after the method they call.
using System;
using System.Collections.Generic;
using InfinityCode.OnlineMapsExamples;
using RENVARIX.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    /// <summary>
    /// Builds development scenes on demand for the host's "add:TYPE" step. Add runs the builder
    /// listed under TYPE, or else puts a bare component of that type on a new object. Each builder
    /// first creates the objects its script looks up, then calls Make. Make creates the script's
    /// object inactive, adds the script, lets the builder's callback fill its fields and wires one
    /// Button child per method name. Only then does it activate the object, so the script's Awake
    /// and OnEnable already see those fields. Child nests helper objects under a parent, and
    /// LocationService keeps one location service for both GPS builders.
    /// </summary>
    public static class DevScenes
    {
        /// <summary>
        /// Keyed by the exact type name given to "add:"; a name that is not listed falls through to
        /// the bare-component path in Add.
        /// </summary>
        static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
        {
            ["TestingScript"] = () =>
            {
                new GameObject("SingleCube_Char");
                new GameObject("NormalSunDirLight_yellow");
                Make<TestingScript>(s => s.timelineHolder = new GameObject("Timeline"), "OnStart", "OnPause", "OnResume", "OnChangedChar", "OnChangedLight");
            },
            ["TestingPay"] = () => Make<TestingPay>(p => p.txtResult = new GameObject("txtResult").AddComponent<Text>(), "OnBtPay", "OnUserBuyVoiceID", "OnBtQueryOrder"),
            // The road-end scene holds Test and Testing; the scenic area is the one the native app entered.
            ["Test"] = () =>
            {
                // Keeps a scenic area that a previous step already set and supplies scenic area 1
                // only when none was entered.
                if (Singleton<DataProxy>.Instance.enterScenicPara == null)
                    Singleton<DataProxy>.Instance.enterScenicPara = new EnterScenicPara { ScenicID = 1 };
                Make<Test>(t => t.gameObject.AddComponent<Testing>(), "OpenPanelBtnClick", "RoadEndBtnClick");
            },
            ["TestWeb"] = () => Make<TestWeb>(null, "OnCheck"),
            ["TestFollow"] = () => Make<TestFollow>(f =>
            {
                f.worldCam = new GameObject("Camera").AddComponent<Camera>();
                f.target = new GameObject("Target").transform;
                f.ui = new GameObject("Follower").AddComponent<RectTransform>();
            }),
            ["TestLoopContent"] = () => Make<TestLoopContent>(l =>
            {
                l.prefab = new GameObject("Item", typeof(RectTransform));
                new GameObject("Text").AddComponent<Text>().transform.SetParent(l.prefab.transform);
                l.grid = new GameObject("Content", typeof(RectTransform)).AddComponent<Grid>();
                l.wrap = l.grid.gameObject.AddComponent<WrapContent>();
            }),
            ["LockRotation"] = () =>
            {
                new GameObject("Camera").AddComponent<Camera>().transform.rotation = Quaternion.Euler(0, 90, 0);
                Make<LockRotation>(null);
            },
            ["ArrowManager"] = () => Make<ArrowManager>(a => a.arrows.Add(new GameObject("Arrow", typeof(MeshRenderer)))),
            ["EditorPlayVideo"] = () =>
            {
                var video = new GameObject("Video").AddComponent<VideoPlayer>();
                // With playOnAwake off, the player waits for the TestPlay button instead of
                // starting when its object is created.
                video.playOnAwake = false;
                video.clip = new VideoClip();
                Make<EditorPlayVideo>(null, "TestPlay", "TestStop");
            },
            ["LogRecord"] = () => Make<LogRecord>(l =>
            {
                l.Enable = true;
                l.txtLog = Child(l.gameObject, "txtLog").AddComponent<Text>();
                l.btShow = Child(l.gameObject, "btShow").AddComponent<Button>();
            }),
            // The consent page (child 0, saved hidden): the notice and the two agreement pages UpdateUserProto fills.
            ["UserProtoPanel"] = () => Make<UserProtoPanel>(p =>
            {
                // Hidden before its children are added, so none of the consent objects show until
                // something activates the page.
                GameObject page = Child(p.gameObject, "Page");
                page.SetActive(false);
                p.panels = new[] { Child(page, "Notice"), Child(page, "FWXY"), Child(page, "YSZC") };
                p.txtTitle = Child(page, "txtTitle").AddComponent<Text>();
                p.BackButton = Child(page, "btBack");
                // btShow(1) and btShow(2) below switch between the pages, and this back button
                // starts hidden.
                p.BackButton.AddComponent<Button>().onClick.AddListener(p.btBack);
                p.BackButton.SetActive(false);
                Child(page, "btService").AddComponent<Button>().onClick.AddListener(() => p.btShow(1));
                Child(page, "btPrivacy").AddComponent<Button>().onClick.AddListener(() => p.btShow(2));
                var u = p.gameObject.AddComponent<UpdateUserProto>();
                u.txtFWXY = Child(p.panels[1], "Text").AddComponent<Text>();
                u.txtYSZC = Child(p.panels[2], "Text").AddComponent<Text>();
                // The agreement panels are hidden only after their Text children exist, so only
                // Notice shows when the page opens.
                p.panels[1].SetActive(false);
                p.panels[2].SetActive(false);
            }, "btAcceptClick", "btQuitAppClick"),
            // The objects the remote config shows (saved hidden).
            ["ConfigVisibleFromServer"] = () => Make<ConfigVisibleFromServer>(c =>
            {
                // The single controlled object starts hidden, so only the remote config can make
                // it visible.
                c.controlObj = new[] { Child(c.gameObject, "btShop") };
                c.controlObj[0].SetActive(false);
            }),
            // The map scripts work on the scenic scene's map (MapUI); the typed search is given in the fields.
            ["AMapSearch"] = () => Make<AMapSearch>(s =>
            {
                s.key = "dev";
                (s.location = new GameObject("location").AddComponent<InputField>()).text = "tea";
                (s.city = new GameObject("city").AddComponent<InputField>()).text = "330100";
            }, "GoFind"),
            ["CreateMarker"] = () => Make<CreateMarker>(c =>
            {
                c.gameObject.AddComponent<LocateMarker>().so = ScriptableObject.CreateInstance<SmoothMoveToMarker>();
                var t = c.gameObject.AddComponent<MapTriggerUI>();
                t.mapControl = OnlineMapsTileSetControl.instance;
                // Needs a UILinkMapCamera already in the scene, such as the scenic scene's map UI;
                // with none, FindObjectOfType returns null and the GetComponent call fails.
                t.uiPanel = UnityEngine.Object.FindObjectOfType<UILinkMapCamera>().GetComponent<RectTransform>();
            }),
            ["GPSMarker"] = () => { LocationService(); Make<GPSMarker>(null); },
            ["GPSMarker3D"] = () => { LocationService(); Make<GPSMarker3D>(m => m.prefab = Resources.Load<GameObject>("Map/PlayerMarker")); },
        };

        /// <summary>Builds TYPE's development scene, or adds TYPE on a new object when it has none.</summary>
        public static void Add(string type)
        {
            // A known name uses its builder. Any other name is resolved by StubEngine.FindType,
            // and an unknown type throws ArgumentException before any object is created.
            if (Builders.TryGetValue(type, out Action build)) build();
            else new GameObject(type).AddComponent(StubEngine.FindType(type) ?? throw new ArgumentException("no type " + type));
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        static void LocationService()
        {
            // Creates the service only when none exists, so repeated GPSMarker or GPSMarker3D
            // steps reuse one instance.
            if (OnlineMapsLocationService.instance == null) new GameObject("LocationService").AddComponent<OnlineMapsLocationService>();
        }

        static T Make<T>(Action<T> set, params string[] buttons) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            // While the object is inactive, AddComponent defers the script's Awake and OnEnable
            // until the SetActive(true) below.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            // set may be null when the script needs no fields.
            set?.Invoke(c);
            foreach (string m in buttons)
            {
                var b = new GameObject(m).AddComponent<Button>();
                b.transform.SetParent(go.transform);
                // Each iteration has its own m, so every button sends the name it was created
                // with. SendMessage looks that method up by name on the script's object when the
                // button is clicked.
                b.onClick.AddListener(() => c.SendMessage(m));
            }
            // Activation comes after the fields and buttons are in place, so Awake finds the
            // button children already under the object.
            go.SetActive(true);
            return c;
        }
    }
}
