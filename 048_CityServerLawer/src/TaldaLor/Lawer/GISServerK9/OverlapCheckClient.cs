/*
 * Asks the GIS server to check layers for overlapping or too-close main points within a query
 * shape, and returns the server's reply split into strings. The constructor binds the client to a
 * map service found by name, keeping its address, port, client IP and map name in shared fields
 * used by the request. OverlapCheck copies the shape into the request by query type, sends it, and
 * splits the text on '|'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    public class OverlapCheckClient : BaseClient
    {
        //属性校验  重叠主点
        /// <summary>
        /// 构造函数，服务名
        /// </summary>
        /// <param name="serverName"></param>
        public OverlapCheckClient(string serverName)
        {
            // m_serverName holds the service's map name, which later becomes the request's
            // mapName. A missing GIS server IP throws ArgumentException.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
            m_serverName = m_server.mapName;
        }

        /// <summary>
        /// 属性校验  重叠主点  1
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="LayerID"></param>
        /// <param name="dTolerance"></param>
        /// <param name="bCrossLayer"></param>
        /// <param name="bExcludeNeighbour"></param>
        /// <param name="bOnlyIsolated"></param>
        /// <returns></returns>
        public List<String> OverlapCheck(string mapServerName, string LayerID, double dTolerance, bool bCrossLayer, bool bExcludeNeighbour, bool bOnlyIsolated, Geometry geometry)
        {
            //先组装查询结构
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            //查询条件结构体
            PwOverClosePointCheckOper opr = new PwOverClosePointCheckOper()
            {
                nGeomType = nGeomType
                ,strCheckLayerID = LayerID
                ,dTolerance = dTolerance
                ,bCrossLayer = bCrossLayer?1:0
                ,bExcludeNeighbour = bExcludeNeighbour?1:0
                ,bOnlyIsolated = bOnlyIsolated?1:0
            };
            // The three flags go out as 1 for true and 0 for false. The switch copies a rectangle,
            // a circle or the outer polygon ring by query type; 0 and 16 send no shape, and 8 or
            // any unknown type returns null before sending.
            switch (opr.nGeomType)
            {
                case 1:
                    {
                        CityServer.DataTypes.Extent rect = geometry as CityServer.DataTypes.Extent;
                        opr.rect = new D_Rect()
                        {
                            xmin = rect.xmin,
                            ymin = rect.ymin,
                            xmax = rect.xmax,
                            ymax = rect.ymax
                        };
                    }
                    break;
                case 4:
                    {
                        opr.pPolyXY = new List<D_Dot>();
                        CityServer.DataTypes.Polygon pg = geometry as CityServer.DataTypes.Polygon;
                        // Each ring point is read as x at index 0 and y at index 1, and nPolyLen
                        // is the number of points copied.
                        foreach (List<double> pt in pg.rings[0])
                        {
                            opr.pPolyXY.Add(new D_Dot()
                            {
                                x = pt[0],
                                y = pt[1]
                            });
                        }
                        opr.nPolyLen = opr.pPolyXY.Count;
                    }
                    break;
                case 0:
                case 16:
                    break;
                case 8:
                    return null;
                case 2:
                    {
                        CityServer.DataTypes.Circle cc = geometry as CityServer.DataTypes.Circle;
                        opr.center = new D_Dot()
                        {
                            x = cc.x,
                            y = cc.y
                        };
                        opr.dRad = cc.radius;
                    }
                    break;
                default:
                    return null;
            }
            List<String> result = new List<String>();
            //构造GIS服务器Socket请求
            opr.opName = "GVP_HitDetectOper.CheckOverClosePnt";
            opr.IP = m_clientIP;
            // mapName comes from m_serverName set in the constructor, not from the mapServerName
            // argument.
            opr.mapName = m_serverName;
            //发送请求
            byte[] buffer = SocketOper2.Send(opr, m_ip, m_port);

            if (buffer == null)
            {
                return null;
            }

            string resultXML = Encoding.Default.GetString(buffer);
            // The decoded reply is split on '|' with every piece kept, so an empty reply gives one
            // empty string and a trailing '|' adds an empty last entry. For example, 'a|b|' gives
            // 'a', 'b' and ''.
            string[] arrs = resultXML.Split('|');
            foreach (string  s in arrs)
            {
                    result.Add(s);
            }
            return result;
        }
    }
}
