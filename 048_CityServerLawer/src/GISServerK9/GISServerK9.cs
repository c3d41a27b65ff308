/*
 * Two GIS server data-quality clients: a null-value check on one field of one layer, and a
 * pipe-diameter check. Each constructor resolves the named map service into an address and port,
 * and it also records the local client IP. Both checks convert the query geometry into a query
 * flag plus rectangle, polygon or circle fields, and send the request with SocketOper2.Send. The
 * null-value check expands a '#'/','-delimited reply, with inclusive ranges, into object IDs. The
 * pipe-diameter check returns '|'-separated strings, or a single "ERROR" entry when the reply is
 * empty. Line queries and unrecognized flags return null without a request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using CityServer.DataTypes;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;

using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;

using CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 非空字段检查.
    /// </summary>
    public class CheckFieldOperClient : BaseClient
    {
        /// <summary>
        /// 构造函数，传入服务名称获取IP和端口号
        /// </summary>
        /// <param name="serverName">服务器名称</param>
        public CheckFieldOperClient(string serverName)
        {
            // The service is resolved by name, and a null IP is rejected before the port is read.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        #region 数据质量排查

        /// <summary>
        ///  字段空值检查
        /// </summary>
        /// <param name="strMapName">地图名</param>
        /// <param name="nlayerId">图层ID</param>
        /// <param name="strFieldName">字段名</param>
        /// <param name="queryGeometry">查询范围</param>
        /// <returns></returns>
        public List<Int64> CheckFieldNullValue(string strMapName, int nlayerId, string strFieldName, Geometry queryGeometry)
        {
            // The query flag is derived from the geometry's runtime type and chooses which shape
            // fields are filled.
            int geometryType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(queryGeometry);
            PwNullValueCheckOper oper = new PwNullValueCheckOper
            {
                mapName = m_server.mapName,
                nGeomType = geometryType,
                nLayerID = nlayerId,
                strFldName = strFieldName,
            };
            switch (oper.nGeomType)
            {
                case (int)QueryTypeFlag.AI_RECT_QUERY://矩形
                    Extent rect = queryGeometry as Extent;
                    // The geometry must be an Extent for this flag, or the "as" cast gives null
                    // and the next line throws.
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
                    // Only the first ring is sent, as x = item[0] and y = item[1].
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
                case 0:
                    break;
                case (int)QueryTypeFlag.AI_LINE_QUERY://线查询
                    // Line queries and unknown flags return null, while an empty reply returns an
                    // empty list, so callers must handle both.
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
            oper.opName = "GVP_HitDetectOper.CheckNullValue";
            oper.IP = m_clientIP;
            // This replaces the map name set in the initializer, so the server receives
            // strMapName.
            oper.mapName = strMapName;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);

            List<Int64> objectIDs = new List<long>();
            if (data == null)
            {
                return objectIDs;
            }

            string xmlstr = System.Text.Encoding.Default.GetString(data);

            if (string.IsNullOrEmpty(xmlstr))
            {
                return objectIDs;
            }

            // The reply is a leading number, then '#', then IDs or inclusive ranges. "3#8,20-21"
            // yields 8, 20, 21. A leading field of zero or less yields an empty list.
            string[] columns = xmlstr.Split(new char[] { '#' });
            if (Convert.ToInt64(columns[0]) <= 0)
            {
                return objectIDs;
            }
            // Once the leading field is positive, a '#' must follow it, or columns[1] throws
            // IndexOutOfRangeException.
            string[] ids = columns[1].Split(new char[] { ',' });
            for (int i = 0; i < ids.Length; i++)
            {
                if (ids[i].IndexOf('-') > -1)
                {
                    Int64 objectidmin = Convert.ToInt64(ids[i].Split(new char[] { '-' })[0]);
                    Int64 objectidmax = Convert.ToInt64(ids[i].Split(new char[] { '-' })[1]);
                    // Both range bounds are included. If the lower bound is greater than the
                    // upper, the range adds nothing.
                    for (Int64 k = objectidmin; k <= objectidmax; k++)
                    {
                        objectIDs.Add(k);
                    }
                    continue;
                }
                objectIDs.Add(Convert.ToInt64(ids[i]));
            }

            return objectIDs;
        }
        #endregion
    }

    /// <summary>
    /// 管径检查.
    /// </summary>
    public class CheckPipeDiameterClient : BaseClient
    {
        /// <summary>
        /// 构造函数，传入服务名称获取IP和端口号
        /// </summary>
        /// <param name="serverName">服务器名称</param>
        public CheckPipeDiameterClient(string serverName)
        {
            // The service is resolved by name. The port and client IP are set only after the IP
            // check passes.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        #region 数据质量排查

        /// <summary>
        /// 管径检查
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="strCheckLayerID">检查图层ID</param>
        /// <param name="geometry">查询范围</param>
        /// <returns></returns>
        public List<string> CheckPipeDiameter(string mapServerName, string strCheckLayerID, int bConsiderCorner, int bThree, int bFour, int bBigSmall, int bEqualNo, Geometry geometry)
        {
            int geometryType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            // The int flags are copied into the request unchanged; no range is checked on this
            // side.
            PwPipeDiamCheckOper oper = new PwPipeDiamCheckOper
            {
                mapName = m_server.mapName,
                nGeomType = geometryType,
                strCheckLayerID = strCheckLayerID,
                bConsiderCorner = bConsiderCorner,
                bThree = bThree,
                bFour = bFour,
                bBigSmall = bBigSmall,
                bEqualNo = bEqualNo,
            };
            switch (oper.nGeomType)
            {
                case (int)QueryTypeFlag.AI_RECT_QUERY://矩形
                    // The geometry must be an Extent for this flag, because the bounds are read
                    // straight after the "as" cast.
                    Extent rect = geometry as Extent;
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
                    Polygon polygon = geometry as Polygon;
                    // Only the outer ring's points are sent, and nPolyLen carries their count.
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
                case 0:
                    break;
                case (int)QueryTypeFlag.AI_LINE_QUERY://线查询
                    // Line queries and unrecognized flags return null before anything is sent.
                    return null;
                case (int)QueryTypeFlag.AI_CIRLE_QUERY://圆查询
                    // For a circle, its x, y and radius are copied into center and dRad.
                    Circle circle = geometry as Circle;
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
            oper.opName = "GVP_HitDetectOper.CheckPipeDiam";
            oper.IP = m_clientIP;
            // This repeats the map name from the initializer, so the request always uses the
            // resolved service's map.
            oper.mapName = m_server.mapName;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            // A null reply is treated as an empty one; the decoded text
            // is split on '|'.
            String xmlstr = data == null ? string.Empty : System.Text.Encoding.Default.GetString(data);

            List<string> results = new List<string>();
            // An empty reply is reported as a one-element "ERROR" list.
            if (xmlstr == string.Empty)
            {
                results.Add("ERROR");
                return results;
            }
            // Empty pieces between separators are kept as empty strings in the result.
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
