// Stand-in for the Online Maps plug-in's OnlineMapsUtils: the helpers the app calls (distance in tiles, centre and zoom around markers).
using System;
using UnityEngine;

public static class OnlineMapsUtils
{
    /// <summary>Pixels per tile side.</summary>
    public const int tileSize = 256;

    /// <summary>Euclidean distance between (x1, y1) and (x2, y2).</summary>
    public static double Magnitude(double x1, double y1, double x2, double y2)
    {
        double dx = x2 - x1, dy = y2 - y1;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// The middle of the markers' box, and the highest zoom (up to 20) at which they all fit in the map's screen area.
    /// With no markers: the map's current centre and zoom.
    /// </summary>
    public static void GetCenterPointAndZoom(OnlineMapsMarkerBase[] markers, out Vector2 center, out int zoom)
    {
        OnlineMaps map = OnlineMaps.instance;
        if (markers == null || markers.Length == 0)
        {
            center = map != null ? map.position : Vector2.zero;
            zoom = map != null ? map.zoom : OnlineMaps.MINZOOM;
            return;
        }
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (OnlineMapsMarkerBase m in markers)
        {
            m.GetPosition(out double x, out double y);
            minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
            minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
        }
        double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
        center = new Vector2((float)cx, (float)cy);

        Rect area = OnlineMapsControlBase.ScreenRectOf(map);
        OnlineMapsProjection projection = map != null ? map.projection : new OnlineMapsProjectionSphericalMercator();
        for (int z = OnlineMaps.MAXZOOM; z > OnlineMaps.MINZOOM; z--)
        {
            projection.CoordinatesToTile(cx, cy, z, out double tcx, out double tcy);
            bool fits = true;
            foreach (OnlineMapsMarkerBase m in markers)
            {
                m.GetPosition(out double x, out double y);
                projection.CoordinatesToTile(x, y, z, out double tx, out double ty);
                if (Math.Abs(tx - tcx) * tileSize > area.width / 2 || Math.Abs(ty - tcy) * tileSize > area.height / 2) { fits = false; break; }
            }
            if (fits) { zoom = z; return; }
        }
        zoom = OnlineMaps.MINZOOM;
    }
}
