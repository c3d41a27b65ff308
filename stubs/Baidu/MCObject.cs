// Stand-in for Baidu map's own Mercator projection (BD-09 longitude/latitude <-> Baidu Mercator
// metres), which CityServer.Lawer.CivCoorTrans.supportClasses.BaiduConver hands on to and which
// no part or package holds. Baidu's projection is its own fitted variant; this stand-in uses the
// plain spherical Mercator (radius 6378137 m). Arrays are {lng, lat} and {x, y}.
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class MCObject
    {
        private const double Radius = 6378137.0;

        public static double[] convertMC2LL(double x, double y)
        {
            double lng = x / Radius * 180 / Math.PI;
            double lat = (2 * Math.Atan(Math.Exp(y / Radius)) - Math.PI / 2) * 180 / Math.PI;
            return new double[] { lng, lat };
        }

        public static double[] convertLL2MC(double lng, double lat)
        {
            double x = lng * Math.PI / 180 * Radius;
            double y = Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360)) * Radius;
            return new double[] { x, y };
        }
    }
}
