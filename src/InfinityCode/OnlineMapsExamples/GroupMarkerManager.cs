using System.Collections.Generic;
using UnityEngine;

namespace InfinityCode.OnlineMapsExamples
{
    /// <summary>
    /// Keeps scenic markers from piling up on the big map: of the markers that lie closer than
    /// groupDistance screen pixels at the current zoom, only the first one stays visible. GPSRoute
    /// calls GroupMarkers once all markers exist; the grouping is redone whenever the zoom changes.
    /// </summary>
    [AddComponentMenu("Infinity Code/Online Maps/AMap/GroupMarkerManager")]
    public class GroupMarkerManager : MonoBehaviour
    {
        /// <summary>
        /// Markers closer than this (pixels at the current zoom) form one group. The default is the
        /// size of a marker picture.
        /// </summary>
        public float groupDistance = 32f;

        /// <summary>
        /// The caller's list, kept by reference: GPSRoute clears and refills the same list, so the
        /// regrouping in Update always sees its current markers.
        /// </summary>
        private List<OnlineMapsMarker> markers;
        private int lastZoom = -1;

        /// <summary>
        /// Groups the markers at the current zoom. A marker hidden here (enabled = false) can not be
        /// tapped; the first marker of each group, in list order, stays shown.
        /// </summary>
        public void GroupMarkers(List<OnlineMapsMarker> _markers)
        {
            markers = _markers;
            if (OnlineMaps.instance == null) return;
            Regroup(OnlineMaps.instance.zoom);
        }

        void Update()
        {
            if (markers == null || OnlineMaps.instance == null) return;
            if (lastZoom != OnlineMaps.instance.zoom)
            {
                Regroup(OnlineMaps.instance.zoom);
            }
        }

        private void Regroup(int zoom)
        {
            lastZoom = zoom;
            if (markers == null) return;

            // Tile coordinates at this zoom, kept in double: at zoom 20 the pixel values are too
            // large for a float to tell markers a few pixels apart.
            List<double[]> shown = new List<double[]>();
            foreach (OnlineMapsMarker marker in markers)
            {
                if (marker == null) continue;
                double lng, lat, tx, ty;
                marker.GetPosition(out lng, out lat);
                OnlineMaps.instance.projection.CoordinatesToTile(lng, lat, zoom, out tx, out ty);

                bool grouped = false;
                foreach (double[] s in shown)
                {
                    if (OnlineMapsUtils.Magnitude(tx, ty, s[0], s[1]) * OnlineMapsUtils.tileSize < groupDistance)
                    {
                        grouped = true;
                        break;
                    }
                }
                marker.enabled = !grouped;
                if (!grouped) shown.Add(new double[] { tx, ty });
            }
        }
    }
}
