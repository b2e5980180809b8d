/*
 * At start, limits the map's zoom to zoomRange, 1 to 18 by default, and sets zoom 17.
 */
using UnityEngine;

namespace InfinityCode.OnlineMapsExamples
{
    [AddComponentMenu("Infinity Code/Online Maps/AMap/LockPositionAndZoom")]
    public class LockPositionAndZoom : MonoBehaviour
    {
        public Vector2 zoomRange = new Vector2(1, 18);

        void Start()
        {
            OnlineMaps.instance.zoomRange = new OnlineMapsRange(zoomRange.x, zoomRange.y, 1f, 20f);
            OnlineMaps.instance.zoom = 17;
        }
    }
}
