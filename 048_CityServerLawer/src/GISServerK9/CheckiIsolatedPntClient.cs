/*
 * Client for two data-quality checks on the GIS server, one for isolated points and one for
 * isolated lines within a query area. The constructor resolves the named map service into an
 * address and port, and it also records the local client IP. Each check converts the query
 * geometry into a query flag and the matching request fields, sends the request with
 * SocketOper2.Send, and splits the reply on '|'. An empty reply yields a single "ERROR" entry.
 * Line queries and unrecognized flags return null without contacting the server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;

using CityServer.DataTypes;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;

using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;

using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 孤立点检查.
    /// </summary>
    public class CheckiIsolatedPntClient : BaseClient
    {
        /// <summary>
        /// 构造函数，传入服务名称获取IP和端口号
        /// </summary>
        /// <param name="serverName">服务器名称</param>
        public CheckiIsolatedPntClient(string serverName)
        {
            // The service is looked up by name. A null IP is rejected with an ArgumentException
            // whose message is the literal text "serverName".
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            // The local client IP is found once here and then copied into each request.
            m_clientIP = Utils.GetClientIP();
        }

        #region 数据质量排查

        /// <summary>
        ///  孤立点检查
        /// </summary>
        /// <param name="strMapName">地图名</param>
        /// <param name="nlayerId">图层ID</param>
        /// <param name="queryGeometry">查询范围</param>
        /// <returns></returns>
        public List<string> CheckiIsolatedPnt(string strMapName, string nlayerId, Geometry queryGeometry)
        {
            // The query flag comes from the geometry's actual type and decides which request
            // fields are filled below.
            int geometryType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(queryGeometry);
            PwIsolatedPntCheckOper oper = new PwIsolatedPntCheckOper
            {

                mapName = this.m_server.mapName,
                nGeomType = geometryType,
                strLayerID = nlayerId,
            };
            switch (oper.nGeomType)
            {
                case (int)QueryTypeFlag.AI_RECT_QUERY://矩形
                    // This flag implies the geometry is an Extent, so its four bounds are copied
                    // into the request rectangle.
                    Extent rect = queryGeometry as Extent;
                    oper.rect = new D_Rect()
                    {
                        xmin = rect.xmin,
                        ymin = rect.ymin,
                        xmax = rect.xmax,
                        ymax = rect.ymax,
                    };
                    break;
                case (int)QueryTypeFlag.AI_POLYGON_QUERY://多边形
                    oper.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    // Only the outer ring is sent. Each coordinate list contributes its first two
                    // values as x and y.
                    foreach (List<double> item in polygon.rings[0])
                    {
                        oper.pPolyXY.Add(new D_Dot()
                        {
                            x = item[0],
                            y = item[1],
                        });
                    }
                    oper.nPolyLen = oper.pPolyXY.Count;
                    break;
                case (int)QueryTypeFlag.AI_POINT_QUERY://单点
                // Point queries and flag 0 send no shape fields.
                case 0:// 未知的几何体类型
                    break;
                case (int)QueryTypeFlag.AI_LINE_QUERY://线查询
                    // Line queries are not supported and return null. Callers must therefore
                    // handle null as well as the "ERROR" list.
                    return null;
                case (int)QueryTypeFlag.AI_CIRLE_QUERY://圆查询
                    // The circle is sent as its centre point in center and its radius in dRad.
                    Circle circle = queryGeometry as Circle;
                    oper.center = new D_Dot()
                    {
                        x = circle.x,
                        y = circle.y,
                    };
                    oper.dRad = circle.radius;
                    break;
                default:
                    return null;
            }
            oper.opName = "GVP_HitDetectOper.CheckiIsolatedPnt";
            oper.IP = m_clientIP;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            String xmlstr = System.Text.Encoding.Default.GetString(data);

            List<string> results = new List<string>();
            // An empty decoded reply is reported as a list with one "ERROR" entry.
            if (xmlstr == string.Empty)
            {
                results.Add("ERROR");
                return results;
            }
            // Each '|'-separated piece becomes one list entry, including empty pieces.
            string[] rValues = xmlstr.Split(new char[] { '|' });
            foreach (string item in rValues)
            {
                results.Add(item);
            }
            return results;
        }

        /// <summary>
        /// 孤立线检查.
        /// </summary>
        /// <param name="strMapName"></param>
        /// <param name="nlayerId"></param>
        /// <param name="queryGeometry"></param>
        /// <returns></returns>
        public List<string> CheckiIsolatedLine(string strMapName, string nlayerId, Geometry queryGeometry)
        {
            // This check runs the same steps as CheckiIsolatedPnt; only the request type and
            // operation name differ.
            int geometryType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(queryGeometry);
            PwIsolatedLineCheckOper oper = new PwIsolatedLineCheckOper
            {

                mapName = this.m_server.mapName,
                nGeomType = geometryType,
                strLayerID = nlayerId,
            };
            switch (oper.nGeomType)
            {
                case (int)QueryTypeFlag.AI_RECT_QUERY://矩形
                    Extent rect = queryGeometry as Extent;
                    oper.rect = new D_Rect()
                    {
                        xmin = rect.xmin,
                        ymin = rect.ymin,
                        xmax = rect.xmax,
                        ymax = rect.ymax,
                    };
                    break;
                case (int)QueryTypeFlag.AI_POLYGON_QUERY://多边形
                    oper.pPolyXY = new List<D_Dot>();
                    // Only the first ring's points are sent, together with their count in
                    // nPolyLen.
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> item in polygon.rings[0])
                    {
                        oper.pPolyXY.Add(new D_Dot()
                        {
                            x = item[0],
                            y = item[1],
                        });
                    }
                    oper.nPolyLen = oper.pPolyXY.Count;
                    break;
                case (int)QueryTypeFlag.AI_POINT_QUERY://单点
                case 0:// 未知的几何体类型
                    break;
                case (int)QueryTypeFlag.AI_LINE_QUERY://线查询
                    // Line queries and unknown flags return null before any request is sent.
                    return null;
                case (int)QueryTypeFlag.AI_CIRLE_QUERY://圆查询
                    Circle circle = queryGeometry as Circle;
                    oper.center = new D_Dot()
                    {
                        x = circle.x,
                        y = circle.y,
                    };
                    oper.dRad = circle.radius;
                    break;
                default:
                    return null;
            }
            // The operation name is set after the geometry switch, so it is only set on requests
            // that will actually be sent.
            oper.opName = "GVP_HitDetectOper.CheckiIsolatedLine";
            oper.IP = m_clientIP;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            String xmlstr = System.Text.Encoding.Default.GetString(data);

            List<string> results = new List<string>();
            if (xmlstr == string.Empty)
            {
                // An empty reply gives the single "ERROR" entry, as the point check does.
                results.Add("ERROR");
                return results;
            }
            string[] rValues = xmlstr.Split(new char[] { '|' });
            foreach (string item in rValues)
            {
                results.Add(item);
            }
            return results;

        }
        #endregion
    }
}
