/*
 * Looks up a map service by name, keeps its server IP and port plus the caller's IP, and parses
 * point strings into polyline geometries.
 */
using System;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;

//路径规划客户端方法类
namespace CityServer.Lawer.GISServerK9
{
    public class RoutePlaningClient : BaseClient
    {
        public RoutePlaningClient(string serverName)
        {
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            // With no IP, construction throws before the port or client IP is read.
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        public GalleryPathAnlyResult RoutePlaning(string mapServerName, long nLayerId, long nOID, D_Dot personLocationDot, D_Dot accidentLocationDot) { return null; }
        //获取图斑图形
        private CityServer.DataTypes.Geometry GetGeometry(string strGeometry)
        {
            // Any parsing exception becomes a null result, so callers must check for null instead
            // of catching.
            try
            {
                return GISServerK9ClientUtils.XYPoints2Geometry(strGeometry, "civGeometryPolyline"); 
            }
            catch
            {
                return null;
            }
        }
    }
}
