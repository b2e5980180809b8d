// Stand-in for UnityEngine.Physics2D, RaycastHit2D and Collider2D: 2D casts tested against the colliders' world rectangles (x, y).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bounds default here to a zero-size box at the offset point, so a plain Collider2D is hit
    /// only by a cast through that point; Unity's bounds follow a concrete collider's shape.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        /// <summary>Axis-aligned world box around the shape (z size 0).</summary>
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this struct has no implicit bool conversion, so a miss shows
    /// only as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers { get; set; } = true;
        /// <summary>A cast that starts inside a collider hits it at distance 0 (so a zero direction is a point test).</summary>
        public static bool queriesStartInColliders { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
        /// <summary>Every hit, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
        /// <summary>A circle swept along the direction; each collider's rectangle is grown by the radius.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, radius, direction, distance, layerMask, minDepth, maxDepth);

        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 dir = direction.normalized;
            bool still = direction.sqrMagnitude < 1e-12f;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in StubEngine.FindAll(typeof(Collider2D), false).Cast<Collider2D>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !queriesHitTriggers) continue;
                Bounds b = c.bounds;
                float z = b.center.z;
                if (z < minDepth || z > maxDepth) continue;
                // A moving circle is tested against the rectangle widened by the radius with
                // square corners. So a cast that passes a corner diagonally can hit here where
                // Unity's exact circle sweep misses.
                float x0 = b.min.x - radius, x1 = b.max.x + radius, y0 = b.min.y - radius, y1 = b.max.y + radius;
                bool inside = origin.x >= x0 && origin.x <= x1 && origin.y >= y0 && origin.y <= y1;
                if (radius > 0f && inside)
                {
                    // Exact test for a resting circle: the nearest point of the rectangle lies within the radius.
                    Vector2 near = new Vector2(Mathf.Clamp(origin.x, b.min.x, b.max.x), Mathf.Clamp(origin.y, b.min.y, b.max.y));
                    inside = (near - origin).sqrMagnitude <= radius * radius;
                }
                if (inside)
                {
                    if (!queriesStartInColliders) continue;
                    Vector2 p = new Vector2(Mathf.Clamp(origin.x, b.min.x, b.max.x), Mathf.Clamp(origin.y, b.min.y, b.max.y));
                    hits.Add(new RaycastHit2D { collider = c, point = p, centroid = origin, normal = still ? Vector2.zero : -dir, distance = 0f, fraction = 0f });
                    continue;
                }
                if (still) continue;
                if (!Slab(origin.x, dir.x, x0, x1, out float a0, out float a1) || !Slab(origin.y, dir.y, y0, y1, out float b0, out float b1)) continue;
                float tIn = Math.Max(a0, b0), tOut = Math.Min(a1, b1);
                if (tIn > tOut || tIn < 0f || tIn > distance) continue;
                Vector2 centre = origin + dir * tIn;
                Vector2 n = a0 > b0 ? new Vector2(-Math.Sign(dir.x), 0f) : new Vector2(0f, -Math.Sign(dir.y));
                hits.Add(new RaycastHit2D { collider = c, centroid = centre, point = centre - n * radius, normal = n, distance = tIn, fraction = float.IsInfinity(distance) ? 0f : tIn / distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float o, float d, float lo, float hi, out float t0, out float t1)
        {
            if (Math.Abs(d) < 1e-12f) { t0 = float.NegativeInfinity; t1 = float.PositiveInfinity; return o >= lo && o <= hi; }
            float a = (lo - o) / d, b = (hi - o) / d;
            t0 = Math.Min(a, b); t1 = Math.Max(a, b);
            return true;
        }
    }
}
