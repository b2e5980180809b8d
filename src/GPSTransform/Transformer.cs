using System;

namespace GPSTransform
{
    /// <summary>
    /// WGS-84 (GPS) to GCJ-02 (the offset datum Chinese maps such as AMap use). GPSRoute.InitMap
    /// converts every route point with it before the routes are drawn.
    /// </summary>
    public class Transformer
    {
        // Krasovsky 1940 ellipsoid
        private const double a = 6378245.0;
        private const double ee = 0.00669342162296594323;

        /// <summary>
        /// WGS-84 to GCJ-02. Latitude comes first. Points outside China are returned unchanged.
        /// </summary>
        public PointLatLng WGS2GCJ(double lat, double lng)
        {
            if (OutOfChina(lat, lng))
            {
                return new PointLatLng(lat, lng);
            }
            double dLat = TransformLat(lng - 105.0, lat - 35.0);
            double dLng = TransformLng(lng - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * Math.PI;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * Math.PI);
            dLng = (dLng * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * Math.PI);
            return new PointLatLng(lat + dLat, lng + dLng);
        }

        /// <summary>
        /// The rough box around China the published algorithm uses.
        /// </summary>
        private static bool OutOfChina(double lat, double lng)
        {
            if (lng < 72.004 || lng > 137.8347)
                return true;
            if (lat < 0.8293 || lat > 55.8271)
                return true;
            return false;
        }

        private static double TransformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        private static double TransformLng(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return ret;
        }
    }
}
