/*
 * Moves the map view to markers. FocusToMarker puts the map position on one marker's coordinates,
 * and the smooth methods forward to the SmoothMoveToMarker in so. CenterViewMarkers centres the
 * view on the 3D markers. GPSRoute calls these after placing its player marker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GPSTransform;


namespace InfinityCode.OnlineMapsExamples
{
    /// <summary>
    /// 定位感叹号
    /// </summary>
    [AddComponentMenu("Infinity Code/Online Maps/AMap/LocateMarker")]
    public class LocateMarker : MonoBehaviour
    {
        public SmoothMoveToMarker so;
        public bool smooth = true;

        public static void FocusToMarker(OnlineMapsMarkerBase marker)
        {
            double x, y;
            marker.GetPosition(out x, out y);
            OnlineMaps.instance.SetPosition(x, y);
        }

        public void SmoothMoveToMarker_Init(OnlineMapsMarkerBase marker)
        {
            // so must be assigned, or this call throws.
            so.Init(marker);
        }

        public void SmoothMoveToMarker_Update()
        {
            so.Update();
        }

        /// <summary>
        /// Only 3D markers go into the list, so the centre comes from them alone; the computed zoom
        /// is used only when ignoreAutoZoom is false.
        /// </summary>
        public void CenterViewMarkers(int zoom = 17, bool ignoreAutoZoom = false)
        {
            Vector2 position;
            OnlineMapsMarker[] markers = OnlineMapsMarkerManager.instance.ToArray();
            OnlineMapsMarker3D[] markers3d = OnlineMapsMarker3DManager.instance.ToArray();

            List<OnlineMapsMarkerBase> list = new List<OnlineMapsMarkerBase>();
            if (markers3d.Length > 0)
            {
                foreach (OnlineMapsMarker3D item in markers3d)
                {
                    list.Add(item);
                }
            }

            // The 13 is always overwritten, since the out parameter must be assigned by the call.
            int defaultZoom = 13;
            OnlineMapsUtils.GetCenterPointAndZoom(list.ToArray(), out position, out defaultZoom);


            OnlineMaps.instance.position = position;
            if (ignoreAutoZoom)
            {
                OnlineMaps.instance.zoom = zoom;
            }
            else
            {
                OnlineMaps.instance.zoom = defaultZoom;
            }
        }

    }
}
