/*
 * Converts between Web Mercator metres or geographic degrees and a Gauss plane on the GoogleEarth
 * ellipsoid. A fixed plane offset is subtracted on the way in and added back on the way out. In
 * this class gx is the easting and gy the northing, so the calls to Project swap the order of
 * their arguments. The forward methods reject longitudes more than 3° from the central meridian.
 * The reverse methods always report success.
 */
using System;

namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    public class WebMercatorToGaussCoordConvert
    {
        double _xoffset = 0;//平面坐标偏移量
        double _yoffset = 0;
        double _middleLine = 0;
        Project project = null;
        public WebMercatorToGaussCoordConvert(double middleLine,double xoffset,double yoffset)
        {
            _middleLine = middleLine;
            project = new Project(_middleLine, EllipseType.GoogleEarth);
            _xoffset = xoffset;
            _yoffset = yoffset;
        }
        /// <summary>
        /// web墨卡托投影坐标转换到高斯投影坐标
        /// </summary>
        /// <param name="wx"></param>
        /// <param name="wy"></param>
        /// <param name="gx"></param>
        /// <param name="gy"></param>
        /// <returns></returns>
        public bool WebMercatorToGauss(double wx,double wy, out double gx, out double gy)
        {
            double lon, lat;
            Project.MercatorProjectReverse(wx, wy, out lon, out lat);
            double diff = Math.Abs(lon - _middleLine);
            // Beyond 3° of longitude from the central meridian, the method returns false and (0,
            // 0) and does not project.
            if (diff > 3)
            {
                gx = 0;
                gy = 0;
                return false;
            }
            // Project outputs northing first, so gy receives it and gx receives the easting.
            project.GaussProjectDegree(lat, lon, out gy, out gx);
            gx = gx - _xoffset;
            gy = gy - _yoffset;
            return true;
        }
        public bool GeoToGauss(double lon,double lat, out double gx, out double gy)
        {

            double diff = Math.Abs(lon - _middleLine);
            if (diff > 3)
            {
                gx = 0;
                gy = 0;
                return false;
            }
            project.GaussProjectDegree(lat, lon, out gy, out gx);
            gx = gx - _xoffset;
            gy = gy - _yoffset;
            return true;
        }
        public bool GaussToGeo(double gx, double gy, out double lon, out double lat)
        {
            gx = gx + _xoffset;
            gy = gy + _yoffset;
            // The offsets are added back before inversion. Northing (gy) is passed first, as
            // Project expects.
            project.GaussProjectDegreeReverse(gy, gx, out lat, out lon);
            return true;
        }
        public bool GaussToWebMercator(double gx, double gy, out double wx,out double wy)
        {
            gx = gx + _xoffset;
            gy = gy + _yoffset;
            double lon;
            double lat;
            project.GaussProjectDegreeReverse(gy, gx, out lat, out lon);
            // If the inverted point falls outside the Mercator limits, MercatorProject returns (0,
            // 0), yet this method still returns true.
            Project.MercatorProject(lon, lat, out wx, out wy);
            return true;
        }
    }
}
