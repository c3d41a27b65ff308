namespace CitySupport
{
    /// <summary>
    /// A point in degrees of latitude and longitude, as CoorTrans's offsets (WGS-84, GCJ-02, BD-09) take and give it.
    /// </summary>
    public class LatLng
    {
        public double lat;
        public double lng;

        /// <summary>
        /// A copy of the point.
        /// </summary>
        public LatLng clone()
        {
            return new LatLng { lat = lat, lng = lng };
        }
    }
}
