/*
 * Declares request and result shapes for analysis operations. The two requests derive from
 * BaseSerialOper: one carries a single info string, the other a point, a layer id, an object id
 * and a second position. Results either group object ids per layer under a polygon, or list points
 * and road and gallery paths with lengths and polylines. The only computation is in Line2D's
 * constructors, which copy coordinates and work out segment length.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;


namespace CityServer.Lawer.GISServerK9.supportClasses.Analysis
{
    [Serializable]
    public class PwWaterCloseSearchOpr : BaseSerialOper
    {
        public string strValveInfo;

        public PwWaterCloseSearchOpr()
        {
            strValveInfo = String.Empty;
        }
    }

    [Serializable]
    public class ValveCoverageRtn
    {
        public Polygon region;          // 多边形对象       
        public List<CoverageDataRtn> dataList; // 覆盖的地物信息

        /// <summary>
        /// Both members are created here, so a new result has an empty list and a fresh Polygon
        /// rather than nulls.
        /// </summary>
        public ValveCoverageRtn()
        {
            region = new Polygon();
            dataList = new List<CoverageDataRtn>();
        }
    }

    [Serializable]
    public class CoverageDataRtn
    {
        public string layerName;
        public List<long> dataOidList;

        public CoverageDataRtn()
        {
            layerName = String.Empty;
            dataOidList = new List<long>();
        }
    }

    public class PwGalleryPathAnlyOpr : BaseSerialOper
        {
            public D_Dot pntDot;

            public long nLayerID;
            public long nOID;
            //管廊路径新增用户所在位置，人的坐标
            public D_Dot peoplePos;
        }

        public class Point2D
        {
            public double x;
            public double y;
            /// <summary>
            /// isHole defaults to false, and the constructors never set it.
            /// </summary>
            public bool isHole = false;//空洞路径

            public Point2D() { }

            public Point2D(double x, double y)
            {
                this.x = x;
                this.y = y;
            }
        }

        public class Line2D
        {
            public Point2D startPoint = new Point2D();
            public Point2D endPoint = new Point2D();
            /// <summary>
            /// startPointIndex and endPointIndex are never set by any constructor and stay 0 until
            /// a caller assigns them.
            /// </summary>
            public int startPointIndex;
            public int endPointIndex;
            public double length;

            public Line2D() { }

            /// <summary>
            /// Coordinates are copied into this line's own Point2D objects, so later changes to the
            /// passed points do not move the line; isHole is not copied. length is the Euclidean
            /// distance, e.g. (0,0) to (3,4) gives 5.
            /// </summary>
            public Line2D(Point2D startPoint, Point2D endPoint)
            {
                this.startPoint.x = startPoint.x;
                this.startPoint.y = startPoint.y;

                this.endPoint.x = endPoint.x;
                this.endPoint.y = endPoint.y;

                double a = (endPoint.x - startPoint.x);
                double b = (endPoint.y - startPoint.y);
                length = Math.Sqrt(a * a + b * b);
            }


            /// <summary>
            /// Only the first two entries are read. Extra points are ignored, and a list with fewer
            /// than two throws ArgumentOutOfRangeException.
            /// </summary>
            public Line2D(List<Point2D> pointList)
            {
                startPoint.x = pointList[0].x;
                startPoint.y = pointList[0].y;

                endPoint.x = pointList[1].x;
                endPoint.y = pointList[1].y;

                double a = (endPoint.x - startPoint.x);
                double b = (endPoint.y - startPoint.y);
                length = Math.Sqrt(a * a + b * b);
            }
        }


        public class GalleryPathAnlyResult
        {
            public List<Point2D> manholeInfo = new List<Point2D>();
            public List<Path> RoadPaths = new List<Path>();
            public List<Path> GalleryPaths = new List<Path>();
            public string errMsg = string.Empty;
        }

        public class Path
        {
            public double dRodeLength = 0;
            public List<Polyline> geoRoadPath = new List<Polyline>();
            public double dGalleryLength = 0;
            public List<Polyline> geoGalleryPath = new List<Polyline>();
        }
}
