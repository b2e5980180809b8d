// Stand-in for NGUI's EventDelegate: a callback (or target + method name) in a list that NGUI components execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate : IRemapClone
{
    public delegate void Callback();

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;
    public bool oneShot = false;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }

    public void Set(Callback call)
    {
        mCallback = call;
        mTarget = call?.Target as MonoBehaviour;
        mMethodName = call?.Method.Name;
    }

    public bool Execute()
    {
        if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
            if (m == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return false; }
            mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
        }
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    /// <summary>
    /// Only parameterless methods returning void are found, searching up the base classes; NGUI's
    /// EventDelegate can also call methods that take parameters.
    /// </summary>
    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null && m.ReturnType == typeof(void)) return m;
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback call) return mCallback != null ? mCallback.Equals(call) : mTarget == (call.Target as MonoBehaviour) && mMethodName == call.Method.Name;
        if (obj is EventDelegate del) return ReferenceEquals(this, del) || mCallback != null && mCallback.Equals(del.mCallback) || mCallback == null && del.mCallback == null && mTarget == del.mTarget && mMethodName == del.mMethodName;
        return false;
    }
    public override int GetHashCode() => mCallback?.GetHashCode() ?? mMethodName?.GetHashCode() ?? 0;
    public override string ToString() => mTarget != null ? mTarget.GetType().Name + "." + mMethodName : mCallback != null ? "[delegate]" : "[none]";

    /// <summary>Executes every delegate in order; one-shot ones are removed after they ran.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogException(ex); }
                // A callback may shrink or change the list, so the index is checked again; when
                // the slot now holds another delegate, that one runs next without advancing.
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    /// <summary>Replaces the list's contents with this one callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>Adds the callback unless it is in the list already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        // Duplicates are matched through Equals with the callback itself, so the same method on
        // the same target is not added twice.
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
        var copy = new EventDelegate { mTarget = ev.mTarget, mMethodName = ev.mMethodName, mCallback = ev.mCallback, oneShot = oneShot };
        list.Add(copy);
    }

    /// <summary>Instantiate: as Unity serializes it, the copy keeps target and method, pointed at the copied object; a
    /// callback with no behaviour as its target (a closure) is not serialized and is left out.</summary>
    object IRemapClone.CloneRemapped(Func<object, object> remap)
    {
        var copy = new EventDelegate { oneShot = oneShot };
        if (mTarget == null) return copy;
        copy.mTarget = (MonoBehaviour)remap(mTarget);
        copy.mMethodName = mMethodName;
        if (mCallback != null) copy.mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), copy.mTarget, mCallback.Method);
        return copy;
    }
}
