// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_EnabledCalled;

        internal void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string t) => m_GameObject.CompareTag(t);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);

        internal override void DestroyNow() => DestroyComponentNow(true);
        internal virtual void DestroyComponentNow(bool single)
        {
            if (m_Destroyed) return;
            if (single && this is Transform) { m_GameObject.DestroyNow(); return; }
            if (single && m_GameObject.InWorld && m_GameObject.activeInHierarchy) StubEngine.Disable(this);
            if (m_Awoken) StubEngine.CallMessage(this, "OnDestroy");
            StubEngine.StopAll(this);
            if (!single) return;
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.InWorld && gameObject.activeInHierarchy)
                {
                    if (value) StubEngine.Enable(this); else StubEngine.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => StubEngine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => StubEngine.StopCoroutine(routine);
        public void StopAllCoroutines() => StubEngine.StopAll(this);

        public void Invoke(string methodName, float time) => StubEngine.AddInvoke(this, methodName, time, -1);
        public void CancelInvoke(string methodName) => StubEngine.CancelInvoke(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type[] Types;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent also takes two or
        /// three types.
        /// </summary>
        public RequireComponent(Type t) { Types = new[] { t }; }
    }
    /// <summary>
    /// The menu path is dropped here, while Unity keeps it in componentMenu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// Min and max are dropped here; Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The name is dropped here; Unity keeps it in menuItem.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName; }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
