/*
 * A latitude/longitude pair of doubles, as returned by Transformer.WGS2GCJ.
 */
namespace GPSTransform
{
    public struct PointLatLng
    {
        public double Lat;
        public double Lng;
        public PointLatLng(double lat, double lng)
        {
            this.Lat = lat;
            this.Lng = lng;
        }
    }
}
