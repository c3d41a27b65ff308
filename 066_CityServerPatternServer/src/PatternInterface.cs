/*
 * Converts between B/L degree values and projected X/Y using CoorTransUtils' Gauss projection
 * routines, the WGS84 ellipsoid and a fixed 120 degree argument. CoorTransForward and
 * CoorTransBackward handle the conversion between degrees and radians. Every list method loops
 * over its input and calls one of them once per point. The BLInfo/XYInfo methods build new result
 * objects that carry each point's OID. The nested-double methods overwrite each point array in
 * place and return the same list they were given. Every method sets statusCode to "0000" and
 * errMsg to empty before converting.
 */
using System.Collections.Generic;
using System.Web;
using System.ServiceModel;
using TelnoDex;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.Lawer;

namespace CityServer.PatternServer
{
    public class PatternOper
    {
        /// <summary>
        /// Both inputs are in degrees and are changed to radians before projecting. The
        /// projection's first result is stored as Y and its second as X.
        /// </summary>
        public void CoorTransForward(double B, double L, out double X, out double Y)
        {
            double X1 = 0, Y1 = 0;
            double jd = CoorTransUtils.degree2rad(L);
            double wd = CoorTransUtils.degree2rad(B);
            // The ellipsoid and the 120 degree argument must match those in CoorTransBackward, or
            // a point converted forward and back will not return to where it started.
            CoorTransUtils.GaussProjectForward(Ellipsoid.GetEllipsoid("WGS84"), wd, jd, CoorTransUtils.degree2rad(120.0), out Y1, out X1);
            X = X1;
            Y = Y1;
        }
        /// <summary>
        /// Inverse of CoorTransForward. Y is passed before X, mirroring the order in which the
        /// forward call returns them, and the radian results are turned back into degrees.
        /// </summary>
        public void CoorTransBackward(double X, double Y, out double B, out double L)
        {
            double wd = 0, jd = 0;
            CoorTransUtils.GaussProjectBackward(Ellipsoid.GetEllipsoid("WGS84"), Y, X, CoorTransUtils.degree2rad(120), out wd, out jd);
            B = CoorTransUtils.rad2degree(wd);
            L = CoorTransUtils.rad2degree(jd);
        }

        /// <summary>
        /// Builds a new list in input order and leaves the input XYInfo objects unchanged. An empty
        /// list gives an empty result.
        /// </summary>
        public List<BLInfo> GetCoorTransToBL(List<XYInfo> info, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<BLInfo> reval = new List<BLInfo>();
            for (int i = 0; i < info.Count; i++)
            {
                BLInfo model = new BLInfo();
                double b = 0, l = 0;
                CoorTransBackward(info[i].x, info[i].y, out b, out l);
                model.OID = info[i].OID;
                model.b = b;
                model.l = l;
                reval.Add(model);
            }
            return reval;
        }
        /// <summary>
        /// Each inner list is converted on its own, so groups may differ in length. An empty group
        /// gives an empty group at the same position.
        /// </summary>
        public List<List<BLInfo>> BatchGetCoorTransToBL(List<List<XYInfo>> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<List<BLInfo>> revals = new List<List<BLInfo>>();
            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                List<BLInfo> reval = new List<BLInfo>();
                for (int j = 0; j < info.Count; j++)
                {
                    BLInfo model = new BLInfo();
                    double b = 0, l = 0;
                    CoorTransBackward(info[j].x, info[j].y, out b, out l);
                    model.OID = info[j].OID;
                    model.b = b;
                    model.l = l;
                    reval.Add(model);
                }
                revals.Add(reval);
            }
            return revals;
        }

        /// <summary>
        /// Mirror of GetCoorTransToBL: each b and l value is passed to CoorTransForward as B and L.
        /// </summary>
        public List<XYInfo> GetCoorTransToXY(List<BLInfo> info, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<XYInfo> reval = new List<XYInfo>();
            for(int i = 0; i < info.Count; i++)
            {
                XYInfo model = new XYInfo();
                double x = 0, y = 0;
                CoorTransForward(info[i].b, info[i].l, out x, out y);
                model.OID = info[i].OID;
                model.x = x;
                model.y = y;
                reval.Add(model);
            }
            return reval;
        }
        /// <summary>
        /// Converts group by group, keeping the group order and the point order within each group.
        /// </summary>
        public List<List<XYInfo>> BatchGetCoorTransToXY(List<List<BLInfo>> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<List<XYInfo>> revals = new List<List<XYInfo>>();
            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];
                List<XYInfo> reval = new List<XYInfo>();
                for (int j = 0; j < info.Count; j++)
                {
                    XYInfo model = new XYInfo();
                    double x = 0, y = 0;
                    CoorTransForward(info[j].b, info[j].l, out x, out y);
                    model.OID = info[j].OID;
                    model.x = x;
                    model.y = y;
                    reval.Add(model);
                }
                revals.Add(reval);
            }
            return revals;
        }

        /// <summary>
        /// Point arrays are read with index 1 as B and index 0 as L, then overwritten with x at
        /// index 0 and y at index 1. This changes the caller's lists and returns the same
        /// reference. For example, [120.0, 30.0] is converted as B=30, L=120 and becomes [x, y].
        /// Each point needs at least two elements, and values past index 1 are left unchanged.
        /// </summary>
        public List<List<List<List<List<double> > > > > GetBandCoorTransToXY(List<List<List<List<List<double> >>>> coords, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            coords.ForEach(coord => {
                coord.ForEach(rings => {
                    rings.ForEach(ring => {
                        ring.ForEach(point => {
                            double x = 0, y = 0;
                            CoorTransForward(point[1], point[0], out x, out y);
                            point[0] = x;
                            point[1] = y;
                        });
                    });
                });
            });
            return coords;
        }
        /// <summary>
        /// One more list level around the same per-point rewrite used in GetBandCoorTransToXY.
        /// </summary>
        public List<List <List<List<List<List<double> > > > > > BatchGetBandCoorTransToXY(List<List < List < List < List < List<double>>>>>> listcoords, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            listcoords.ForEach(list =>
            {
                list.ForEach(coord =>
                {
                    coord.ForEach(rings =>
                    {
                        rings.ForEach(ring =>
                        {
                            ring.ForEach(point =>
                            {
                                double x = 0, y = 0;
                                CoorTransForward(point[1], point[0], out x, out y);
                                point[0] = x;
                                point[1] = y;
                            });
                        });
                    });
                });
            });
            return listcoords;
        }

        /// <summary>
        /// The same in-place rewrite, with three list levels above each point.
        /// </summary>
        public List<List < List < List < double>>>> GetLineCoorTransToXY(List<List < List < List < double>>>> coords, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            coords.ForEach(coord => {
                coord.ForEach(lines => {
                    lines.ForEach(point => {
                        double x = 0, y = 0;
                        CoorTransForward(point[1], point[0], out x, out y);
                        point[0] = x;
                        point[1] = y;
                    });
                });
            });
            return coords;
        }
        /// <summary>
        /// Rewrites each point of a flat list in place, reading index 1 as B and index 0 as L.
        /// </summary>
        public List<List<double>> GePointCoorTransToXY(List<List<double>> coords, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            coords.ForEach( point => {
                double x = 0, y = 0;
                CoorTransForward(point[1], point[0], out x, out y);
                point[0] = x;
                point[1] = y;
            });
            return coords;
        }
    }

    /// <summary>
    /// Declares no members of its own, so everything it offers comes from CaseManagerInjection.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
  
    }
    /// <summary>
    /// A point given as B/L degree values. OID is copied unchanged between input and output and is
    /// never computed here.
    /// </summary>
    public class BLInfo
    {
        public int OID;
        public double b;
        public double l;

        public BLInfo()
        {
            OID = 0;
            b = 0;
            l = 0;
        }
    }
    /// <summary>
    /// A projected point whose x and y hold the values that CoorTransForward returns as X and Y.
    /// </summary>
    public class XYInfo
    {
        public int OID;
        public double x;
        public double y;
        public XYInfo()
        {
            OID = 0;
            x = 0;
            y = 0;
        }
    }
}
