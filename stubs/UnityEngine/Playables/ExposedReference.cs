// Stand-in for UnityEngine.ExposedReference<T>, PropertyName and IExposedPropertyTable (PlayableDirector is the table).
using System;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    /// <summary>A name compared by value; in JSON a plain string.</summary>
    [Serializable]
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string m_Name;
        public bool Equals(PropertyName other) => (m_Name ?? "") == (other.m_Name ?? "");
        public override bool Equals(object obj) => obj is PropertyName p && Equals(p);
        public override int GetHashCode() => (m_Name ?? "").GetHashCode();
        public override string ToString() => m_Name ?? "";
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        /// <summary>The table's value for exposedName when it has one, else defaultValue.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object o = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return o as T;
            }
            return defaultValue as T;
        }
    }
}
