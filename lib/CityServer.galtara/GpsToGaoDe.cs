namespace CityServer.galtara.DAL
{
    /// <summary>
    /// A GPS (WGS-84) point on the online maps' offset grid (GCJ-02), as 246's and 089's patrol locations give it for
    /// the "gould" coordinate type: 216's CoorTrans does the offset. Written from their calls.
    /// </summary>
    public static class GpsToGaoDe
    {
        /// <summary>The point (latitude, longitude) offset; answers {latitude, longitude}.</summary>
        public static double[] Gps84ToGcj02(double lat, double lon)
        {
            CitySupport.LatLng gcj = CitySupport.CoorTrans.transformFromWGSToGCJ(new CitySupport.LatLng { lat = lat, lng = lon });
            return new[] { gcj.lat, gcj.lng };
        }
    }
}
