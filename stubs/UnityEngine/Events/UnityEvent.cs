// Stand-in for UnityEngine.Events.UnityEvent: runtime listeners plus the persistent calls a prefab wires in the editor
// (target object and method name; on Instantiate they follow the copy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase : IRemapClone
    {
        internal List<(Object target, string method)> m_Persistent = new List<(Object, string)>();
        protected readonly List<Delegate> m_Listeners = new List<Delegate>();

        internal void AddPersistentCall(Object target, string method) => m_Persistent.Add((target, method));
        public void RemoveAllListeners() => m_Listeners.Clear();

        protected void AddDelegate(Delegate d) { if (d != null) m_Listeners.Add(d); }

        protected void InvokeAll(params object[] args)
        {
            foreach (var (target, method) in m_Persistent.ToArray())
            {
                if (!target) continue;
                MethodInfo m = FindPersistent(target.GetType(), method, args);
                if (m == null) { Debug.LogError("Persistent call " + method + " not found on " + target.GetType().Name); continue; }
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        /// <summary>
        /// Methods match by name and parameter count only, falling back to a parameterless one;
        /// Unity also checks parameter types.
        /// </summary>
        static MethodInfo FindPersistent(Type type, string name, object[] args)
        {
            MethodInfo zero = null;
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == args.Length) return m;
                if (ps.Length == 0) zero = m;
            }
            return zero;
        }

        object IRemapClone.CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method) in m_Persistent) copy.m_Persistent.Add(((Object)remap(target), method));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);
        public void Invoke() => InvokeAll();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// No RemoveListener exists for this form here, unlike Unity.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
    /// <summary>
    /// Unity also has two- and four-argument UnityEvent forms, which are absent here, and this form
    /// also lacks RemoveListener.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(arg0, arg1, arg2);
    }
}
