/*
 * Requests an overlapping pipe-line check from the GIS server for layers inside a query shape, and
 * returns the reply as a list of strings split on '|'. The constructor resolves a map service by
 * name and keeps its address, port, map name and the client IP for the request. The check method
 * fills the request's shape fields by query type before sending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    public class OverlapLineCheckClient : BaseClient
    {
        //属性校验  重叠管线
        /// <summary>
        /// 构造函数，服务名
        /// </summary>
        /// <param name="serverName"></param>
        public OverlapLineCheckClient(string serverName)
        {
            // Construction fails with ArgumentException when the named service has no GIS server
            // IP, so every constructed instance has an address.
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
        /// 属性校验  重叠管线  2
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="LayerID"></param>
        /// <param name="dTolerance"></param>
        /// <param name="bCrossLayer"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public List<String> OverlapLineCheck(string mapServerName, string LayerID, double dTolerance, bool bCrossLayer, Geometry geometry)
        {
            //先组装查询结构
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            //查询条件结构体
            PwOverlappedLineCheckOper opr = new PwOverlappedLineCheckOper()
            {
                nGeomType = nGeomType
                , strCheckLayerID = LayerID
                , dTolerance = dTolerance
                , bCrossLayer = bCrossLayer
            };
            // bCrossLayer is passed as a bool here. The switch fills a rectangle, a circle or the
            // first polygon ring; 0 and 16 carry no shape, and 8 or an unlisted type returns null
            // with no request sent.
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
                        // The geometry's runtime type must match the query type for each as-cast
                        // to give a usable object. Points are taken from index 0 and 1 of each
                        // coordinate list.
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
            opr.opName = "GVP_HitDetectOper.CheckOverlappedLine";
            opr.IP = m_clientIP;
            // The map name sent is the one bound in the constructor, so mapServerName has no
            // effect on the request.
            opr.mapName = m_serverName;
            //发送请求
            byte[] buffer = SocketOper2.Send(opr, m_ip, m_port);

            if (buffer == null)
            {
                return null;
            }

            string resultXML = Encoding.Default.GetString(buffer);
            // Every '|' piece is kept, empty ones included, so an empty reply becomes a list with
            // one empty string.
            string[] arrs = resultXML.Split('|');
            foreach (string s in arrs)
            {
                result.Add(s);
            }
            return result;
        }
    }
}
