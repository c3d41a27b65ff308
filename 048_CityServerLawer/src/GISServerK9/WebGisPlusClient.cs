/*
 * Runs WebGisPlus operations on a GIS server: fuzzy name lookup, a start-info query and a search
 * for lines and regions that intersect a geometry. The constructors set the server endpoint either
 * directly or by looking it up from a service name, optionally with the caller's IP. Each query
 * builds a request object, sends it through SocketOper2 and parses the reply. The reply becomes
 * either a DataSet with an inferred schema or the text of one XML node. The byte-returning
 * overloads only stamp the operation name, client IP and, for name lookup, the flag before
 * sending.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.WebGisPlus;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;
using DataTypesK9 = CityServer.DataTypes;

namespace CityServer.Lawer.GISServerK9
{
    //WebGisPlus业务类的客户端，包含了WebGis服务端特有的逻辑方法功
    public class WebGisPlusClient : BaseClient
    {
        //构造函数，服务端IP，端口号
        public WebGisPlusClient(string serverIP, int port) : base(serverIP, port)
        {
        }

        //构造函数，服务端IP，端口号，客户端机IP
        public WebGisPlusClient(string serverIP, int port, string clientIP) : base(serverIP, port, clientIP)
        {
        }

        ////构造函数，WebGisPlus定义的服务名
        public WebGisPlusClient(string serverName)
        {
            // A null IP from the lookup stops construction with an exception before the port is
            // read.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverNameErrorinWebGisPlusClient");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }

        ////构造函数，WebGisPlus定义的服务名，需加入客户端IP的信息
        public WebGisPlusClient(string serverName,string clientIP)
        {
            // Same lookup as the single-argument constructor, but the caller's IP is kept for
            // every request this client sends.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverNameErrorinWebGisPlusClient");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }

        //根据关键字模糊查询获得结果[]
        public DataSet GetFitNameInfo(string mapName,string keyfield)
        {
            PwAddrNameOpr pwAddrNameOpr = new PwAddrNameOpr();//存储过程请求类
            pwAddrNameOpr.mapName = mapName;
            pwAddrNameOpr.opFlg = "2";  
            pwAddrNameOpr.fitName = keyfield;
            // Returns null for no reply, a reply that fails to parse or a reply with no tables, so
            // callers never receive an empty DataSet from this method.
            byte[] result = GetFitNameInfo(pwAddrNameOpr);
            if (result == null)
            {
                return null;
            }
            else
            {
                try
                {
                    string returnstr = Encoding.Default.GetString(result);
                    returnstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

                    DataSet ds = new DataSet();
                    // The reply is read as an element fragment with XmlResolver set to null, so no
                    // external resources are fetched.
                    XmlTextReader objXmlTxReader = new XmlTextReader(returnstr, XmlNodeType.Element, null);
                    objXmlTxReader.XmlResolver = null;
                    ds.ReadXml(objXmlTxReader, XmlReadMode.InferSchema);
                    if (ds.Tables.Count > 0)
                    {
                        return ds;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sets the operation name and client IP, then forces opFlg to '2' whatever the caller set,
        /// and sends the request.
        /// </summary>
        private byte[] GetFitNameInfo(PwAddrNameOpr pwAddrNameOpr)
        {
            pwAddrNameOpr.opName = "GVP_WebGisPlus.GetFitNameInfo";
            pwAddrNameOpr.IP = m_clientIP;
            pwAddrNameOpr.opFlg = "2";
            return SocketOper2.Send(pwAddrNameOpr, m_ip, m_port, 2, 1800000, 1800000);//调用服务端的业务
        }

        public string GetStartInfo(string mapName)
        {
            PwGetStartInfo pwSWPrcSch = new PwGetStartInfo();//存储过程请求类
            pwSWPrcSch.mapName = mapName;
            byte[] result = GetStartInfo(pwSWPrcSch);
            if (result == null) return null;
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            // Invalid XML throws here; there is no catch.
            xml.LoadXml(Encoding.Default.GetString(result));
            // The reply's root element must be named strStartTime for its InnerText to be read.
            return xml.SelectSingleNode("strStartTime").InnerText;
        }

        /// <summary>
        /// Only opName and IP are overwritten, so a caller can prepare the other request fields
        /// before sending.
        /// </summary>
        public byte[] GetStartInfo(PwGetStartInfo pwGetStartInfo)
        {
            pwGetStartInfo.opName = "GVP_WebGisPlus.GetStartInfo";
            pwGetStartInfo.IP = m_clientIP;
            return SocketOper2.Send(pwGetStartInfo, m_ip, m_port, 2, 1800000, 1800000);
        }

        //得到交汇线和交汇面的情况
        public DataSet GetInterLinandReg(string strMapName, int nAreaID, string queryGeometryType, DataTypesK9.Geometry queryGeometry)
        {
            PwGetInterLineRegInfoOpr pwGetInterLineRegInfoOpr = new PwGetInterLineRegInfoOpr();//存储过程请求类

            // The numeric code selects which geometry fields are filled. Code 1 copies an Extent's
            // bounds into rect, 4 copies the first polygon ring into pPolyXY, and 2 copies a
            // Circle's centre and radius. Codes 0 and 16 send no geometry, and 8 or any other code
            // returns null without contacting the server.
            pwGetInterLineRegInfoOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);

            switch (pwGetInterLineRegInfoOpr.nGeomType)
            {
                case 1:
                    // queryGeometry must be the type that matches the code; otherwise the 'as'
                    // cast gives null and the next field read throws.
                    DataTypesK9.Extent extent = queryGeometry as DataTypesK9.Extent;
                    pwGetInterLineRegInfoOpr.rect = new D_Rect { xmin = extent.xmin, ymin = extent.ymin, xmax = extent.xmax, ymax = extent.ymax };
                    break;
                case 4:
                    pwGetInterLineRegInfoOpr.pPolyXY = new List<D_Dot>();
                    DataTypesK9.Polygon polygon = queryGeometry as DataTypesK9.Polygon;
                    // Only rings[0] is sent, and nPolyLen is set to the number of vertices copied,
                    // so a five-point ring gives 5.
                    foreach (List<double> pointDetail in polygon.rings[0])
                    {
                        pwGetInterLineRegInfoOpr.pPolyXY.Add(new D_Dot { x = pointDetail[0], y = pointDetail[1] });
                    }
                    pwGetInterLineRegInfoOpr.nPolyLen = pwGetInterLineRegInfoOpr.pPolyXY.Count;
                    break;
                case 0:
                case 16:
                    break;
                case 8:
                    return null;
                case 2:
                    DataTypesK9.Circle circle = queryGeometry as DataTypesK9.Circle;
                    pwGetInterLineRegInfoOpr.center = new D_Dot { x = circle.x, y = circle.y };
                    pwGetInterLineRegInfoOpr.dRad = circle.radius;
                    break;
                default:
                    return null;
            }

            pwGetInterLineRegInfoOpr.opName = "GVP_WebGisPlus.GetInterLinandReg";
            pwGetInterLineRegInfoOpr.IP = m_clientIP;
            pwGetInterLineRegInfoOpr.mapName = strMapName;

            byte[] result = SocketOper2.Send(pwGetInterLineRegInfoOpr, m_ip, m_port, 1, 1800000, 1800000);
            if (result == null)
            {
                return null;
            }
            try
            {
                string returnstr = Encoding.Default.GetString(result);
                // The reply's declaration gains encoding='utf-8' before parsing. Null is returned
                // for no reply, a parse failure or a result without tables.
                returnstr = returnstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

                DataSet ds = new DataSet();
                XmlTextReader objXmlTxReader = new XmlTextReader(returnstr, XmlNodeType.Element, null);
                objXmlTxReader.XmlResolver = null;
                ds.ReadXml(objXmlTxReader, XmlReadMode.InferSchema);
                if (ds.Tables.Count > 0) return ds;
            }
            catch
            {
                return null;
            }
            return null;
        }

        //将点串包装为JSON
        public static string ToJSONSuccess(string Point)
        {
            //{
            //	point: [[],[]...]
            //}

            return "{\"point\":[" + Point  +  "]}";
        }
    }
}
