using System;
using CityServer.Lawer.CivCoorTrans;

namespace Peldavia.MapGISCitySvr.CoorTrans
{
    /// <summary>
    /// The coordinate transform that 233's event reports and 100's hidden dangers call by this name
    /// (no part holds it): a plane point to longitude and latitude and back, on the Lawer's transform
    /// of the solution (CoorTrans, its trans_params).
    /// </summary>
    public class CoorTransREST
    {
        /// <summary>The plane point (x, y) as latitude B1 and longitude L1.</summary>
        public CoordinateResult XYToBL(string x, string y)
        {
            CoordinateResult result = new CoordinateResult();
            double X, Y, B, L;
            if (!double.TryParse(x, out X) || !double.TryParse(y, out Y))
            {
                result.msg = "坐标无效";
                return result;
            }
            CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(X, Y, out B, out L);
            result.x1 = X;
            result.y1 = Y;
            result.B1 = B;
            result.L1 = L;
            result.success = true;
            return result;
        }

        /// <summary>Latitude b and longitude l as the plane point (x1, y1).</summary>
        public CoordinateResult BLToXY(string b, string l)
        {
            CoordinateResult result = new CoordinateResult();
            double B, L, X, Y;
            if (!double.TryParse(b, out B) || !double.TryParse(l, out L))
            {
                result.msg = "坐标无效";
                return result;
            }
            CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(B, L, out X, out Y);
            result.B1 = B;
            result.L1 = L;
            result.x1 = X;
            result.y1 = Y;
            result.success = true;
            return result;
        }
    }

    /// <summary>A transformed point: the plane x1, y1 and the latitude B1, longitude L1.</summary>
    public class CoordinateResult
    {
        public bool success { get; set; }
        public string msg { get; set; } = "";
        public double x1 { get; set; }
        public double y1 { get; set; }
        public double B1 { get; set; }
        public double L1 { get; set; }
    }
}
