// Stand-in for UnityEngine.ExposedReference<T>, PropertyName and IExposedPropertyTable (PlayableDirector is the table).
using System;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    /// <summary>A name compared by value; in JSON a plain string.</summary>
    [Serializable]
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string m_Name;
        public PropertyName(string name) { m_Name = name ?? ""; }
        public static bool IsNullOrEmpty(PropertyName prop) => string.IsNullOrEmpty(prop.m_Name);
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public bool Equals(PropertyName other) => (m_Name ?? "") == (other.m_Name ?? "");
        public override bool Equals(object obj) => obj is PropertyName p && Equals(p);
        public override int GetHashCode() => (m_Name ?? "").GetHashCode();
        public override string ToString() => m_Name ?? "";
        public static bool operator ==(PropertyName a, PropertyName b) => a.Equals(b);
        public static bool operator !=(PropertyName a, PropertyName b) => !a.Equals(b);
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
