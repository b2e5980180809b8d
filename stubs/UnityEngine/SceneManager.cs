// Stand-in for UnityEngine.SceneManagement: loading a scene by build index or name calls the builder the host
// registered for it (StubEngine.RegisterScene); single mode first destroys what is not DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        static int s_Next = 1;
        internal int m_Handle;
        internal Scene(int handle, string name, int buildIndex) { m_Handle = handle; this.name = name; this.buildIndex = buildIndex; }
        internal static Scene Create(string name, int buildIndex) => new Scene(++s_Next, name, buildIndex);
        public string name { get; }
        public int buildIndex { get; }
        public bool IsValid() => m_Handle != 0;
        public GameObject[] GetRootGameObjects() { int h = m_Handle; return StubEngine.Roots.Where(g => g.scene.m_Handle == h).ToArray(); }
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_Loaded = new List<Scene>();
        internal static Scene? s_LoadingScene;
        static Scene s_Active;
        internal static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => s_Active;
        public static Scene GetSceneByName(string name) => s_Loaded.FirstOrDefault(s => s.name == name);

        /// <summary>
        /// An unregistered build index throws ArgumentException here, while Unity logs an error for
        /// it and loads nothing.
        /// </summary>
        static string NameOf(int index) => s_Names.TryGetValue(index, out string n) ? n : throw new ArgumentException("Scene with build index " + index + " is not registered.");
        static int IndexOf(string name) => s_Names.Where(p => p.Value == name).Select(p => p.Key).DefaultIfEmpty(-1).First();

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An unregistered scene name throws ArgumentException in this stub, while Unity logs
            // this message as an error and LoadSceneAsync returns null.
            if (!s_Builders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation();
            StubEngine.Report("[SceneManager] load " + sceneName + " " + mode);
            StubEngine.FrameStartActions.Add(() => { LoadNow(sceneName, mode); op.Complete(); });
            return op;
        }

        /// <summary>Loads at once: destroys the old scenes for Single, then runs the scene's builder.</summary>
        internal static Scene LoadNow(string sceneName, LoadSceneMode mode)
        {
            Scene scene = Scene.Create(sceneName, IndexOf(sceneName));
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in StubEngine.Roots.ToArray())
                    if (go.scene != StubEngine.DontDestroyScene) go.DestroyNow();
                foreach (Scene s in s_Loaded.ToArray()) { s_Loaded.Remove(s); sceneUnloaded?.Invoke(s); }
                s_Active = scene;
            }
            s_Loaded.Add(scene);
            Scene? outer = s_LoadingScene;
            s_LoadingScene = scene;
            try { s_Builders[sceneName](); }
            finally { s_LoadingScene = outer; }
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            // Unity also refuses to unload the last loaded scene, logging a message and returning
            // null, but this stub has no such check and unloads it like any other scene.
            if (!scene.IsValid() || !s_Loaded.Contains(scene)) throw new ArgumentException("Scene to unload is invalid");
            StubEngine.Report("[SceneManager] unload " + scene.name);
            StubEngine.FrameStartActions.Add(() =>
            {
                foreach (GameObject go in scene.GetRootGameObjects()) go.DestroyNow();
                s_Loaded.Remove(scene);
                sceneUnloaded?.Invoke(scene);
                op.Complete();
            });
            return op;
        }
    }
}
