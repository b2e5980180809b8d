// Part of the engine stand-in: Instantiate's deep copy. Copies a hierarchy with its components' serialized fields and
// points every copied reference to an object inside the original at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Implemented by stand-in types that hold references to remap (UnityEvent's persistent calls).</summary>
    internal interface IRemapClone { object CloneRemapped(Func<object, object> remap); }

    internal static class Cloner
    {
        static readonly Assembly s_Stubs = typeof(Cloner).Assembly;

        internal static GameObject CloneGameObject(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.SetParentRaw(parent);
                if (worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            else { t.localPosition = src.transform.position; t.localRotation = src.transform.rotation; }
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;
            bool asset = parent != null && parent.gameObject.m_IsAsset;
            if (!asset)
            {
                StubEngine.MarkInWorld(copy);
                if (parent == null) StubEngine.Roots.Add(copy);
                StubEngine.Activated(copy);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), new Type[0], true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType());
                nc.Attach(go);
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        internal static Object CloneAsset(Object original)
        {
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyAllFields(original, copy, typeof(Object), map);
            copy.ResetIdentity();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && (f.Name == "m_Children" || f.Name == "m_Parent")) continue;
                    if (!Serialized(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
        }
        static void CopyAllFields(object src, object dst, Type stopAt, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != stopAt && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Serialized(f) ? CloneValue(f.GetValue(src), map) : f.GetValue(src));
        }

        /// <summary>Stand-in types keep all their state; the app's types only what Unity serializes.</summary>
        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly && f.DeclaringType.Assembly != s_Stubs) return false;
            if (f.DeclaringType.Assembly == s_Stubs) return true;
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(IRemapClone).IsAssignableFrom(t)) return false;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            return t.IsSerializable || t.Assembly == s_Stubs || typeof(IRemapClone).IsAssignableFrom(t);
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null here; Unity's serializer writes a field of a serializable
            // class as a new default instance, so after Unity's Instantiate it is no longer null.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == s_Stubs) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is IRemapClone r) return map[v] = r.CloneRemapped(x => x is Object xo && map.TryGetValue(xo, out object xm) ? xm : x);
            if (v is Delegate) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
                return nl;
            }
            if (t.IsValueType || !(t.IsSerializable && t.Assembly != s_Stubs)) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            // The map keeps shared references shared: two fields holding one object get one copy,
            // whereas Unity's inline serialization of plain classes gives each field its own copy.
            map[v] = copy;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }
    }
}
