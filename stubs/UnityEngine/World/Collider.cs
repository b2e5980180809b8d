// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider: a shape whose world bounds the ray tests use.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Axis-aligned world box around the shape (from the transform, scale included).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>The ray against this collider's world bounds; a ray starting inside does not hit.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Bounds b = bounds;
            if (!b.IntersectRay(ray, out float d) || d < 0f || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            hitInfo = new RaycastHit { point = p, distance = d, normal = WorldShape.FaceNormal(b, p), collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldShape.Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * (2f * radius);
                size[direction] = Math.Max(height, 2f * radius);
                return WorldShape.Box(transform, center, size);
            }
        }
    }

    /// <summary>Not a Unity type: world boxes of local shapes, shared by colliders and renderers.</summary>
    internal static class WorldShape
    {
        /// <summary>The axis-aligned box around a local box (center, size) placed by the transform.</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        /// <summary>The outward normal of the box face nearest to a point on its surface.</summary>
        internal static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max, n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float dl = Math.Abs(p[i] - lo[i]), dh = Math.Abs(hi[i] - p[i]);
                if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1f; }
                if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1f; }
            }
            return n;
        }
    }
}
