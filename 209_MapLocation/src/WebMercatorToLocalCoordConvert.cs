/*
 * Converts between Web Mercator, geographic longitude/latitude and a local plane grid. The
 * constructor Gauss-projects each control pair's first point for the chosen ellipsoid and central
 * meridian, subtracts the offsets, and fits a four-parameter transform to the pair's second point.
 * Geographic-to-local repeats that projection and offset, then applies the fitted transform;
 * local-to-geographic runs the inverse steps in reverse order. The Web Mercator methods wrap these
 * two by passing through longitude/latitude with the Mercator routines.
 */
using System.Collections.Generic;
using Plug.Tile.GoogleLocalProject.CoordTrans;

namespace MapLocation
{
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    /// <summary>
    /// In the converter, Pt1 holds longitude in X and latitude in Y, and Pt2 holds the matching
    /// local grid coordinate.
    /// </summary>
    public struct PointPair
    {
        public PointD Pt1;
        public PointD Pt2;

        public PointPair(PointD pt1, PointD pt2)
        {
            this.Pt1 = pt1;
            this.Pt2 = pt2;
        }
    }

    /// <summary>
    /// WebMercator墨卡托投影坐标系与平面坐标系的转换
    /// </summary>
    public class WebMercatorToLocalCoordConvert
    {
        private List<PointPair> listPtPair;
        private FourParamCoordTrans fourParamCoordTrans = null;
        private Project googleGaussProject;  //Google的高斯投影坐标系
        private Project localGaussProject = null;    //本地地区的高斯投影系统
        private double gaussMiddleLine;
        private double xoffset;  //x平移量
        private double yoffset;  //y平移量


        /// <summary>
        /// Pairs are read in list order, so index i of all four arrays comes from the same pair and
        /// the fit sees matched points; a null list throws at Count.
        /// </summary>
        public WebMercatorToLocalCoordConvert(List<PointPair> _listPtPair, EllipseType _ellipseType, double _xoffset, double _yoffset, double _gaussMiddleLine)
        {
            this.listPtPair = _listPtPair;

            int nPtNum = _listPtPair.Count;
            double[] psrcX = new double[nPtNum];
            double[] psrcY = new double[nPtNum];
            double[] pdstX = new double[nPtNum];
            double[] pdstY = new double[nPtNum];

            googleGaussProject = new Project(_gaussMiddleLine, EllipseType.GoogleEarth);
            localGaussProject = new Project(_gaussMiddleLine, _ellipseType);
            this.xoffset = _xoffset;
            this.yoffset = _yoffset;
            this.gaussMiddleLine = _gaussMiddleLine;

            for (int i = 0; i < nPtNum; ++i)
            {
                PointD geoCoord = listPtPair[i].Pt1;
                PointD localCoord = listPtPair[i].Pt2;

                double x, y;
                // Latitude is passed first and results return as y then x, the same order
                // GeoCoordToLocal uses, so the fit and later conversions agree.
                localGaussProject.GaussProjectDegree(geoCoord.Y, geoCoord.X, out y, out x); //投影到本地地区的平面坐标系中

                // Shifting keeps fitted values small: projected x 500123.4 with xoffset 500000
                // enters the fit as 123.4.
                psrcX[i] = x - xoffset;
                psrcY[i] = y - yoffset;

                pdstX[i] = localCoord.X;
                pdstY[i] = localCoord.Y;
            }

            fourParamCoordTrans = new FourParamCoordTrans(psrcX, psrcY, pdstX, pdstY);
        }

        //WebMercator转换到本地平面坐标系
        public void WebMercatorToLocal(double wx, double wy, out double lx, out double ly)
        {
            lx = 0;
            ly = 0;
            double lon, lat;

            // The recovered longitude/latitude then runs through the same local pipeline as direct
            // geographic input.
            Project.MercatorProjectReverse(wx, wy, out lon, out lat);
            GeoCoordToLocal(lon, lat, out lx, out ly);
        }

        //本地平面坐标系转换到WebMercator
        public void LocalToWebMercator(double lx, double ly, out double wx, out double wy)
        {
            wx = 0;
            wy = 0;
            double lon, lat;

            LocalToGeoCoord(lx, ly, out lon, out lat);
            Project.MercatorProject(lon, lat, out wx, out wy);
        }

        //地理经纬度坐标系转换到本地平面坐标系
        public void GeoCoordToLocal(double lon, double lat, out double lx, out double ly)
        {
            lx = 0;
            ly = 0;
            double x, y;

            localGaussProject.GaussProjectDegree(lat, lon, out y, out x);
            // These must be the same offsets the constructor subtracted, or the fitted transform
            // receives shifted input.
            x -= xoffset;
            y -= yoffset;
            fourParamCoordTrans.TransCoord(x, y, out lx, out ly);
        }

        //本地平面坐标系转换到地理经纬度坐标系
        public void LocalToGeoCoord(double lx, double ly, out double lon, out double lat)
        {
            lon = 0;
            lat = 0;
            double x, y;

            // Undoes GeoCoordToLocal step by step: inverse transform, restore offsets, then
            // inverse Gauss projection.
            fourParamCoordTrans.TransCoordReverse(lx, ly, out x, out y);
            x += xoffset;
            y += yoffset;
            localGaussProject.GaussProjectDegreeReverse(y, x, out lat, out lon);
        }
    }
}
