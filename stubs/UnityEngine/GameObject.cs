// Stand-in for UnityEngine.GameObject: components, active state, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only RequireReceiver exists here; Unity also has DontRequireReceiver.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal Scene m_Scene;
        internal bool m_IsAsset;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, null, components) { }

        internal GameObject(string name, Type transformType, Type[] components, bool asset = false)
        {
            this.name = name;
            m_IsAsset = asset || StubEngine.BuildingAsset;
            m_Scene = m_IsAsset ? default : SceneManager.GetActiveScene();
            m_Transform = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform));
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            if (!m_IsAsset) StubEngine.Roots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => transform.root.gameObject.m_Scene;
        internal bool InWorld => !m_IsAsset && !m_Destroyed;

        public bool CompareTag(string t) => tag == t;

        internal void ReplaceTransform(Type transformType)
        {
            Transform old = m_Transform;
            m_Transform = (Transform)Activator.CreateInstance(transformType);
            m_Transform.Attach(this);
            m_Transform.CopyFrom(old);
            m_Components[0] = m_Transform;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            if (!value && was) StubEngine.DisableTree(this);
            m_ActiveSelf = value;
            if (value && activeInHierarchy) StubEngine.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(m_Transform)) ReplaceTransform(componentType);
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in req.Types)
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(componentType);
            c.Attach(this);
            m_Components.Add(c);
            if (InWorld && activeInHierarchy) StubEngine.Created(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// All three arguments are required here, whereas Unity has overloads taking just the name,
        /// or the name with a value or with options.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) found |= StubEngine.InvokeByName(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in StubEngine.Roots.ToArray())
                    if (root.InWorld && root.activeInHierarchy && root.name == parts[0])
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return StubEngine.AllObjects(false).FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => StubEngine.AllObjects(false).FirstOrDefault(g => g.tag == tag);
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => StubEngine.AllObjects(false).Where(g => g.tag == tag).ToArray();


        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (InWorld && activeInHierarchy) StubEngine.DisableTree(this);
            var tree = new List<GameObject>();
            void Collect(GameObject g) { tree.Add(g); foreach (Transform t in g.transform.m_Children.ToArray()) Collect(t.gameObject); }
            Collect(this);
            // OnDestroy runs for the whole tree, parents first, before any of it is gone.
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray()) c.DestroyComponentNow(false);
            if (transform.parent != null) transform.parent.m_Children.Remove(transform);
            StubEngine.Roots.Remove(this);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }
    }
}
