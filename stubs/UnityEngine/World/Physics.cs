// Stand-in for UnityEngine.Physics, RaycastHit and QueryTriggerInteraction: rays tested against the world bounds of active, enabled colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Ignore (1), which is absent here.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only Ray-based Raycast and RaycastAll exist here, while Unity also offers
    /// origin-and-direction and non-allocating forms.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>The nearest hit along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            return StubEngine.FindAll(typeof(Collider), false).Cast<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }
    }
}
