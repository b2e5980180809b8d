// Stand-in for Unity's math types: Bounds, an axis-aligned box given by center and extents.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get => m_Center; set => m_Center = value; }
        [JsonIgnore] public Vector3 min { get => m_Center - m_Extents; set => SetMinMax(value, max); }
        [JsonIgnore] public Vector3 max { get => m_Center + m_Extents; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        /// <summary>
        /// True when the ray (a half-line from its origin) meets the box. distance is how far along
        /// the ray it enters the box; it is negative when the origin is inside the box.
        /// </summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                double oi = o[i], di = d[i];
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < lo[i] || oi > hi[i]) { distance = 0f; return false; }
                    continue;
                }
                double t1 = (lo[i] - oi) / di, t2 = (hi[i] - oi) / di;
                if (t1 > t2) { double tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) { distance = 0f; return false; }
            }
            if (tMax < 0) { distance = 0f; return false; }
            distance = double.IsNegativeInfinity(tMin) ? 0f : (float)tMin;
            return true;
        }

        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public bool Equals(Bounds other) => m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        public override int GetHashCode() => HashCode.Combine(m_Center, m_Extents);

        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }
}
