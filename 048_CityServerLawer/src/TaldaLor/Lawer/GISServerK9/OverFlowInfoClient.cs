/*
 * Runs a pipe-point overflow query on the GIS server. Given a failure water level and a query
 * shape, it asks for the features above that level and returns them as a list holding one
 * FeatureSet. The constructor binds the client to a map service found by name, and that service's
 * map name, address and port are used for the request. The shape is copied into the request by
 * query type, the reply XML is parsed into a DataSet, and its single table is turned into fields
 * and features.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.PressLine;
using CityServer.DataTypes;
using System.Xml;
using System.Data;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 管点溢出查询类
    /// </summary>
    public class OverFlowInfoClient : BaseClient
    {
        /// <summary>
        /// 构造函数，服务名
        /// </summary>
        /// <param name="serverName"></param>
        public OverFlowInfoClient(string serverName)
        {
            // The service lookup supplies both the address and the map name. A service with no GIS
            // server IP is rejected with an ArgumentException naming serverName.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// 管点溢出查询，分析查询失效水位以上的所有图元
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="dWLevel">失效水位</param>
        /// <param name="geometry">图元</param>
        /// <returns></returns>
        public List<FeatureSet> OverFlowInfo(string mapServerName, double dWLevel, Geometry geometry)
        {
            //获取图元类型
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            //组装底层的接口对象
            PwOverFlowInfo overFolOpr = new PwOverFlowInfo()
            {
                mapName = m_server.mapName
                , nGeomType = nGeomType
                , dWLevel = dWLevel
            };
            // The case number comes from the geometry's own type, so each cast matches.
            // Rectangles, circles and the first polygon ring are copied, 0 and 16 carry no shape,
            // and 8 or any other type returns null with no request sent.
            switch (overFolOpr.nGeomType)
            {
                case 1:
                    {
                        CityServer.DataTypes.Extent rect = geometry as CityServer.DataTypes.Extent;
                        overFolOpr.Rect = new D_Rect()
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
                        overFolOpr.pPolyXY = new List<D_Dot>();
                        CityServer.DataTypes.Polygon pg = geometry as CityServer.DataTypes.Polygon;
                        foreach (List<double> pt in pg.rings[0])
                        {
                            overFolOpr.pPolyXY.Add(new D_Dot()
                            {
                                x = pt[0],
                                y = pt[1]
                            });
                        }
                        overFolOpr.nPolyLen = overFolOpr.pPolyXY.Count;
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
                        overFolOpr.center = new D_Dot()
                        {
                            x = cc.x,
                            y = cc.y
                        };
                        overFolOpr.dRad = cc.radius;
                    }
                    break;
                default:
                    return null;
            }
            overFolOpr.opName = "GVP_PressLine.G_GetPSOverFlowInfo";
            overFolOpr.IP = m_clientIP;
            // mapName is set from the bound service again, so the mapServerName argument does not
            // change the request.
            overFolOpr.mapName = m_server.mapName;
            byte[] buffer = SocketOper2.Send(overFolOpr, m_ip, m_port);
            if (buffer == null)
            {
                return null;
            }

            //返回结果是XML，转换为DataSet，然后转化为FeatureSet列表返回
            string resultXML = Encoding.Default.GetString(buffer);
            //解决XML头部的版本信息,很重要，不能去掉
            resultXML = resultXML.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            DataSet ds = new DataSet();
            // The declaration is rewritten to include encoding utf-8 before the text is read as an
            // element fragment with no XML resolver. ReadXml then infers the schema from the
            // elements.
            XmlTextReader xmlReader = new XmlTextReader(resultXML, System.Xml.XmlNodeType.Element, null);
            xmlReader.XmlResolver = null;
            ds.ReadXml(xmlReader, System.Data.XmlReadMode.InferSchema);
            // Any table count other than one, including zero for an empty result, gives null
            // rather than an empty list.
            if (ds.Tables.Count != 1)
            {
                return null;
            }
            //以下为将返回的数据库转换为图形结果集

            List<FeatureSet> featureSets = new List<FeatureSet>();
            FeatureSet featureSet = new FeatureSet();
            featureSet.fields = GISServerK9ClientUtils.DataTableColumns2Fields(ds.Tables[0].Columns);
            // Columns become fields first, and the same field list is passed when rows become
            // features, together with the name civGeometryPolygon.
            featureSet.features = GISServerK9ClientUtils.DataTable2Features(ds.Tables[0], featureSet.fields, "civGeometryPolygon");

            //将处理好的FeatureSet添加到列表中
            featureSets.Add(featureSet);
            return featureSets;
        }
    }
}
