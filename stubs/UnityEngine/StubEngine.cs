// Not a Unity type: the runner that plays the engine's part. It keeps the world (root objects per scene), calls the
// lifecycle messages, steps coroutines and Invoke calls, advances Time by a fixed step, and feeds Input.
// The example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StubEngine
    {
        public const float FrameStep = 1f / 30f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly Scene DontDestroyScene = new Scene(-1, "DontDestroyOnLoad", -1);
        internal static bool BuildingAsset;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> s_Invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Action> FrameStartActions = new List<Action>();

        /// <summary>Every log line (Debug.Log and the stand-ins' reports), in order.</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Errors and exceptions logged, for tests.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Where log lines go besides Logs; the example prints them.</summary>
        public static Action<string> LogSink = Console.WriteLine;

        public static void Report(string line)
        {
            lock (Logs) Logs.Add(line);
            LogSink?.Invoke(line);
        }

        /// <summary>Runs one frame: scene loads, Start, Update, Invoke, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Frame()
        {
            Time.Advance();
            foreach (Action a in FrameStartActions.ToArray()) { FrameStartActions.Remove(a); a(); }
            List<Component> comps = ActiveBehaviours();
            foreach (Component c in comps)
                if (!c.m_Started && Live(c))
                {
                    c.m_Started = true;
                    object r = CallMessage(c, "Start");
                    if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                }
            // Only Start, Update and LateUpdate are sent each frame, so unlike Unity, FixedUpdate
            // is never called on any behaviour.
            foreach (Component c in ActiveBehaviours()) if (c.m_Started && Live(c)) CallMessage(c, "Update");
            RunInvokes();
            StepCoroutines(false);
            foreach (Component c in ActiveBehaviours()) if (c.m_Started && Live(c)) CallMessage(c, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
                if (d.at <= Time.time) { s_Destroys.Remove(d); if (d.obj) d.obj.DestroyNow(); }
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>Runs frames until the condition holds or maxFrames pass; true when it held.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(); }
            return done();
        }

        // ---- scenes ----
        /// <summary>Registers the builder that creates a scene's objects when the code loads it by index or name.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            if (buildIndex >= 0) SceneManager.s_Names[buildIndex] = name;
            SceneManager.s_Builders[name] = build;
        }
        /// <summary>Loads a registered scene at once, as the player does with the first scene.</summary>
        public static Scene LoadFirstScene(string name) => SceneManager.LoadNow(name, LoadSceneMode.Single);

        // ---- input for the coming frame ----
        public static void Press(float x, float y) => Input.Press(new Vector2(x, y));
        public static void Release() => Input.Release();
        /// <summary>A tap: press in one frame, release in the next.</summary>
        public static void Tap(float x, float y) { Press(x, y); Frame(); Release(); Frame(); }
        public static void KeyDown(KeyCode k) => Input.KeyDown(k);
        public static void KeyUp(KeyCode k) => Input.KeyUp(k);
        /// <summary>A key press: down in one frame, up in the next.</summary>
        public static void Key(KeyCode k) { KeyDown(k); Frame(); KeyUp(k); Frame(); }

        /// <summary>Sends OnApplicationFocus / OnApplicationPause to every active behaviour.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (Component c in ActiveBehaviours()) if (Live(c)) CallMessage(c, message, arg);
        }

        /// <summary>Destroys every object but those kept, stops all coroutines and forgets queued work; PlayerPrefs and the app's statics stay.</summary>
        public static void Reset(Func<GameObject, bool> keep)
        {
            foreach (GameObject go in Roots.ToArray())
                if (!keep(go)) go.DestroyNow();
            s_Invokes.Clear(); s_Destroys.Clear(); FrameStartActions.Clear();
            s_Coroutines.Clear();
            Logs.Clear(); Errors.Clear();
        }

        /// <summary>A type by full name in any loaded assembly (views, timelines and the host name types so).</summary>
        public static Type FindType(string name)
        {
            Type t = Type.GetType(name);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        static bool Live(Component c) => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static List<Component> ActiveBehaviours() => AllObjects(false).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList<Component>();

        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            void W(GameObject g)
            {
                if (g.m_Destroyed || (!includeInactive && !g.activeSelf)) return;
                list.Add(g);
                foreach (Transform t in g.transform.m_Children.ToArray()) W(t.gameObject);
            }
            foreach (GameObject r in Roots.ToArray()) W(r);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllObjects(includeInactive).Cast<Object>().ToList();
            var list = new List<Object>();
            foreach (GameObject g in AllObjects(includeInactive))
                foreach (Component c in g.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) list.Add(c);
            return list;
        }

        // ---- lifecycle ----
        internal static void Created(Component c)
        {
            if (!(c is MonoBehaviour mb)) { c.m_Awoken = true; return; }
            Awake(c);
            if (mb.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy) Enable(mb);
        }
        static void Awake(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            CallMessage(c, "Awake");
        }
        internal static void Enable(Behaviour b)
        {
            Awake(b);
            if (b.m_EnabledCalled || b.m_Destroyed) return;
            b.m_EnabledCalled = true;
            CallMessage(b, "OnEnable");
        }
        internal static void Disable(Component c)
        {
            if (!c.m_EnabledCalled) return;
            c.m_EnabledCalled = false;
            CallMessage(c, "OnDisable");
        }
        internal static void Activated(GameObject go)
        {
            if (!go.InWorld || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (!(c is MonoBehaviour mb)) { c.m_Awoken = true; continue; }
                Awake(c);
                if (mb.enabled && go.activeInHierarchy) Enable(mb);
            }
            foreach (Transform t in go.transform.m_Children.ToArray()) Activated(t.gameObject);
        }
        internal static void DisableTree(GameObject go)
        {
            foreach (Transform t in go.transform.m_Children.ToArray()) DisableTree(t.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) { StopAll(mb); Disable(c); }
            }
        }
        internal static void MarkInWorld(GameObject go)
        {
            go.m_IsAsset = false;
            go.m_Scene = CreationScene;
            foreach (Transform t in go.transform.m_Children) MarkInWorld(t.gameObject);
        }
        internal static Scene CreationScene => SceneManager.s_LoadingScene ?? SceneManager.GetActiveScene();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is GameObject g && g.m_IsAsset || obj is Component c && c.gameObject != null && c.gameObject.m_IsAsset) { obj.DestroyNow(); return; }
            s_Destroys.Add((obj, Time.time + t));
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Calls a lifecycle message by name; an exception is logged as Unity does.</summary>
        internal static object CallMessage(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal static void CallScriptable(ScriptableObject o, string name)
        {
            MethodInfo m = FindMethod(o.GetType(), name);
            // An exception thrown by the called method is not caught here, so it reaches the
            // caller wrapped in a TargetInvocationException, while Unity logs exceptions from
            // script callbacks and carries on.
            if (m != null && m.GetParameters().Length == 0) m.Invoke(o, null);
        }
        internal static bool InvokeByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) => s_Invokes.Add((mb, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => s_Invokes.RemoveAll(i => i.mb == mb && i.method == method);
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || i.at > Time.time + 1e-4f) continue;
                s_Invokes.Remove(i);
                if (!i.mb) continue;
                if (i.repeat > 0) s_Invokes.Add((i.mb, i.method, i.at + i.repeat, i.repeat));
                // InvokeByName's false result is ignored, so an Invoke naming a method that does
                // not exist is dropped without a word, while Unity logs an error that the method
                // couldn't be called.
                if (i.mb.gameObject.activeInHierarchy) InvokeByName(i.mb, i.method, null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; s_Coroutines.Remove(co); } }
        internal static void StopAll(Component mb)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => ReferenceEquals(c.owner, mb)).ToArray()) StopCoroutine(co);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.done || !s_Coroutines.Contains(co)) continue;
                if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!Ready(co)) continue;
                Step(co);
            }
        }
        static bool Ready(Coroutine co)
        {
            if (!(co.wait is WaitForEndOfFrame) && co.readyFrame > Time.frameCount) return false;
            switch (co.wait)
            {
                case null: return co.readyFrame <= Time.frameCount;
                case WaitForEndOfFrame _: return true;
                case WaitForSeconds w: return Time.time + 1e-4f >= co.resumeAt;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return co.readyFrame <= Time.frameCount;
            }
        }
        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; s_Coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }
    }
}
