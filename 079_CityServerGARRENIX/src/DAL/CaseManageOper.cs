/*
 * Turns projected X/Y coordinates back into geographic degrees with an inverse Gauss projection on
 * the WGS84 ellipsoid, for PatrolInterface's position sync.
 */
using System.Web;
using CityServer.Lawer;
using CityServer.Lawer.CaseManage;
using CityServer.Lawer.DailyReport;
using CityServer.Lawer.Duty;
using CityServer.Lawer.FourKind;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.SqlClient;
using CityServer.Lawer.Coordinate;
using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace CityServer.GARRENIX.DAL
{
    class CaseManageOper
    {
        /// <summary>
        ///目前用于坐标反转
        /// </summary>        
        public void CoorTransBackward(double X, double Y, out double B, out double L)
        {
            double resultB = 0;
            double resultL = 0;
            // Y goes in before X; the results come back in radians and are converted to degrees
            // below.
            CoorTransUtils.GaussProjectBackward(Ellipsoid.GetEllipsoid("WGS84"), Y, X, CoorTransUtils.degree2rad(120), out resultB, out resultL);
            B = CoorTransUtils.rad2degree(resultB);
            L = CoorTransUtils.rad2degree(resultL);
        }
    }
}
