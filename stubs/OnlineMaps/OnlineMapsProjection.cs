// Stand-in for the Online Maps plug-in's projections (OnlineMapsProjection, OnlineMapsProjectionSphericalMercator): Web-Mercator tile maths.
using System;

public abstract class OnlineMapsProjection
{
    /// <summary>Tile coordinates (fractional) of a point at a zoom: x from the west edge, y from the north edge.</summary>
    public abstract void CoordinatesToTile(double lng, double lat, int zoom, out double tx, out double ty);
    public abstract void TileToCoordinates(double tx, double ty, int zoom, out double lng, out double lat);
}

public class OnlineMapsProjectionSphericalMercator : OnlineMapsProjection
{
    public override void CoordinatesToTile(double lng, double lat, int zoom, out double tx, out double ty)
    {
        lat = Math.Max(-OnlineMaps.MAXLATITUDE, Math.Min(OnlineMaps.MAXLATITUDE, lat));
        double n = Math.Pow(2, zoom);
        double rad = lat * Math.PI / 180;
        tx = (lng + 180) / 360 * n;
        ty = (1 - Math.Log(Math.Tan(rad) + 1 / Math.Cos(rad)) / Math.PI) / 2 * n;
    }

    public override void TileToCoordinates(double tx, double ty, int zoom, out double lng, out double lat)
    {
        double n = Math.Pow(2, zoom);
        lng = tx / n * 360 - 180;
        lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * ty / n))) * 180 / Math.PI;
    }
}
