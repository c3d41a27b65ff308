/*
 * Client for the GIS server's auxiliary-data operations: finding the layers linked to an auxiliary
 * table, reading and querying auxiliary records, listing unlinked record IDs, and adding or
 * removing links between a device and auxiliary records. Each public method fills a request
 * object, sets its opName to the server operation, sends it with SocketOper2.Send to the m_ip and
 * m_port set by a constructor, and decodes the reply bytes with Encoding.Default. Replies are
 * handled in one of three ways: XML turned into a DataSet through GetDSFromXML, a compact
 * '#'/','-delimited ID list, or '|'-separated text. A null or empty reply gives an empty or
 * default result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Xml;
using CityServer.DataTypes;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;

using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;

using CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 辅助工具类库操作
    /// </summary>
    public class AuxDataOperClient : BaseClient
    {
        /// <summary>
        /// 构造函数，传入IP和端口号
        /// </summary>
        /// <param name="serverIP">GISServer服务器IP</param>
        /// <param name="port">GISServer服务器端口</param>
        public AuxDataOperClient(string serverIP, int port)
            : base(serverIP, port)
        {
        }

        /// <summary>
        /// Same as the two-argument constructor, but also passes the client IP to the base
        /// constructor.
        /// </summary>
        public AuxDataOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }

        /// <summary>
        /// 构造函数，传入服务器名称，后转换为IP和端口号
        /// </summary>
        /// <param name="serverName">GISServer服务器名称</param>
        public AuxDataOperClient(string serverName)
        {
            // The server name is resolved to an address here. A null result means the name could
            // not be resolved, and it is rejected with an ArgumentException whose message is the
            // literal text "serverName".
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            // The port is looked up only after the IP check has passed, so an unknown name never
            // reaches this line.
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }

        /// <summary>
        /// 构造函数，可以设置客户端IP
        /// </summary>
        /// <param name="serverName">GISServer服务器名称</param>
        public AuxDataOperClient(string serverName, string clientIP)
        {
            // The caller supplies the client IP here; later requests copy m_clientIP into their IP
            // field.
            m_clientIP = clientIP;
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }

        #region 属性库

        /// <summary>
        /// 获取与管点关联的属性类
        /// </summary>
        /// <param name="server">地图服务</param>
        /// <param name="axuTableName">属性表名</param>
        /// <returns></returns>
        public List<LayerInfo> GetAuxLinkLayers(MapServiceInfo server, string axuTableName)
        {
            // The list starts empty, so a null reply gives the caller an empty list rather than
            // null.
            List<LayerInfo> layers = new List<LayerInfo>();
            PwGetAuxLinkLayersAOpr oper = new PwGetAuxLinkLayersAOpr();
            oper.strAuxName = axuTableName;
            oper.mapName = server.mapName;
            byte[] data = GetAuxLinkLayers(oper);
            if (data == null)
            {
                return layers;
            }
            // Encoding.Default is used to decode the reply, so the bytes must be in that code page
            // for the XML to read correctly.
            string dsXml = System.Text.Encoding.Default.GetString(data);
            DataSet auxLayersDs = new DataSet();
            // GetDSFromXML sets the DataSet to null if parsing fails, and the Tables access below
            // relies on it being non-null.
            GetDSFromXML(dsXml, out auxLayersDs);

            // Only the first table is read. Each row must have "layerId" and "layerName" columns,
            // and layerId must parse as an int or int.Parse throws.
            if (auxLayersDs.Tables.Count > 0)
            {
                for (int i = 0; i < auxLayersDs.Tables[0].Rows.Count; i++)
                {
                    LayerInfo layerInfo = new LayerInfo();
                    layerInfo.id = int.Parse(auxLayersDs.Tables[0].Rows[i]["layerId"].ToString());
                    layerInfo.name = auxLayersDs.Tables[0].Rows[i]["layerName"].ToString();
                    layers.Add(layerInfo);
                }
            }

            return layers;
        }

        /// <summary>
        /// 获取与管点关联的属性类
        /// </summary>
        /// <param name="pwProjectUserWaterQueryOpr">操作对象</param>
        /// <returns></returns>
        public byte[] GetAuxLinkLayers(PwGetAuxLinkLayersAOpr pwProjectUserWaterQueryOpr)
        {

            // The operation name and client IP are always overwritten here, so any values the
            // caller set on the request are replaced.
            pwProjectUserWaterQueryOpr.opName = "GVP_AuxDataOper.GetAuxLinkLayers";
            pwProjectUserWaterQueryOpr.IP = m_clientIP;
            // The reply may be null, and each caller in this class checks for that before
            // decoding.
            return SocketOper2.Send(pwProjectUserWaterQueryOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 获取设备的自定义属性结果集
        /// </summary>
        /// <param name="mapServerName">gis服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="strAuxTblName">自定义属性表名</param>
        /// <param name="objects">自定义属性表关联字段的值</param>
        /// <param name="axtField">设备基础表关联字段</param>
        /// <returns>属性结果集</returns>
        public DataSet GetAuxAttByAuxIDs(string mapServerName, string layerId, string strAuxTblName, string objects, string axtField)
        {
            PwGetAuxAttByAuxIDsOpr oper = new PwGetAuxAttByAuxIDsOpr();
            oper.opName = "GVP_AuxDataOper.GetAuxAttByAuxIDs";
            oper.strAuxTblName = strAuxTblName;
            oper.strAuxDataFlds = axtField;
            oper.strAuxIDs = objects;
            oper.IP = m_clientIP;
            oper.mapName = mapServerName;
            // layerId arrives as a string and must parse as an int, or a FormatException is thrown
            // before anything is sent.
            oper.nLayerID = int.Parse(layerId);

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);

            DataSet doDataSet = new DataSet();
            if (data == null)
            {
                return doDataSet;
            }
            string doxmlstr = System.Text.Encoding.Default.GetString(data);

            if (string.IsNullOrEmpty(doxmlstr))
            {
                return doDataSet;
            }

            // The reply is wrapped in a single <result> root because XML allows only one top-level
            // element. Several sibling records would otherwise fail to parse and produce a null
            // DataSet.
            doxmlstr = "<result>" + doxmlstr + "</result>";
            GetDSFromXML(doxmlstr, out doDataSet);

            return doDataSet;
        }

        /// <summary>
        /// 获取未关联的附属数据OID
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTblName">表名</param>
        /// <param name="whereStr">条件</param>
        /// <returns></returns>
        public List<Int64> GetNotLinkAuxDataOID(string mapServerName, string layerId, string auxTblName, string whereStr)
        {
            // Passes an empty sort field and sort type 1 to the full overload.
            return GetNotLinkAuxDataOID(mapServerName, layerId, auxTblName, whereStr, "", 1);
        }

        /// <summary>
        /// 获取未关联的附属数据OID
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTblName">表名</param>
        /// <param name="whereStr">查询条件</param>
        /// <param name="sortField">排序字段</param>
        /// <param name="sortType">排序类型</param>
        /// <returns>未关联的设备OID集合</returns>
        public List<Int64> GetNotLinkAuxDataOID(string mapServerName, string layerId, string auxTblName, string whereStr, string sortField, int sortType)
        {
            PwGetNotLinkAuxDataOpr oper = new PwGetNotLinkAuxDataOpr();
            oper.opName = "GVP_AuxDataOper.GetNotLinkAuxData";

            oper.nLayerID = int.Parse(layerId);
            oper.strAuxTblName = auxTblName;
            oper.strAuxCon = whereStr;
            oper.strSortFldName = sortField;
            oper.nSortType = sortType;
            oper.IP = m_clientIP;
            // The map name is derived from the server name here, whereas GetAuxAttByAuxIDs sends
            // mapServerName itself as the map name.
            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);

            List<Int64> oids = new List<long>();
            if (data == null)
            {
                return oids;
            }

            string xmlstr = System.Text.Encoding.Default.GetString(data);

            if (string.IsNullOrEmpty(xmlstr))
            {
                return oids;
            }

            // The reply is a leading number, then '#', then comma-separated IDs or inclusive
            // ranges. For "4#3,5-7" the leading 4 is positive and the result is 3, 5, 6, 7. A
            // non-numeric leading field makes Convert.ToInt64 throw a FormatException.
            string[] columns = xmlstr.Split(new char[] { '#' });
            if (Convert.ToInt64(columns[0]) <= 0)
            {
                return oids;
            }
            // When the leading field is positive, a '#' must follow it, or indexing columns[1]
            // throws IndexOutOfRangeException.
            string[] ids = columns[1].Split(new char[] { ',' });
            for (int i = 0; i < ids.Length; i++)
            {
                // A token with '-' is split into a lower and an upper bound. For example, "10-12"
                // becomes the bounds 10 and 12.
                if (ids[i].IndexOf('-') > -1)
                {
                    Int64 objectidmin = Convert.ToInt64(ids[i].Split(new char[] { '-' })[0]);
                    Int64 objectidmax = Convert.ToInt64(ids[i].Split(new char[] { '-' })[1]);
                    // Both bounds are included, so "10-12" adds 10, 11 and 12. If the lower bound
                    // is greater than the upper, nothing is added.
                    for (Int64 k = objectidmin; k <= objectidmax; k++)
                    {
                        oids.Add(k);
                    }
                    continue;
                }
                oids.Add(Convert.ToInt64(ids[i]));
            }

            return oids;
        }

        /// <summary>
        /// 获取设备附属属性结果集
        /// </summary>
        /// <param name="mapServerName">gis服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="objectId">设备ID</param>
        /// <param name="auxTblName">附属表名</param>
        /// <param name="axtField">附属表中与设备表关联的字段名</param>
        /// <returns>属性结果集</returns>
        public DataSet GetOneDevAuxInfo(string mapServerName, string layerId, string objectId, string auxTblName, string axtField)
        {
            PwGetOneDevAuxInfoOpr oper = new PwGetOneDevAuxInfoOpr();
            oper.opName = "GVP_AuxDataOper.GetOneDevAuxInfo";

            oper.strAuxTblName = auxTblName;
            oper.strAuxDataFlds = axtField;
            oper.nLayerID = int.Parse(layerId);
            oper.nDevOID = objectId;
            oper.IP = m_clientIP;
            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);

            DataSet doDataSet = new DataSet();
            // A null reply and a zero-length reply are both treated as no data, giving an empty
            // DataSet.
            if (data != null && data.Length > 0)
            {
                string doxmlstr = System.Text.Encoding.Default.GetString(data);
                if (string.IsNullOrEmpty(doxmlstr))
                {
                    return doDataSet;
                }

                // Unlike GetAuxAttByAuxIDs, this reply is parsed without an added root element, so
                // it must already be a single XML document.
                GetDSFromXML(doxmlstr, out doDataSet);
            }

            return doDataSet;
        }

        /// <summary>
        /// 获取附属表中字段的信息列表
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTblName">表名</param>
        /// <returns>附属表中字段的信息列表</returns>
        public DataSet GetAuxTblStructOpr(string mapServerName, string layerId, string auxTblName)
        {

            PwGetAuxTblStructOpr oper = new PwGetAuxTblStructOpr();
            oper.opName = "GVP_AuxDataOper.GetAuxTblStruct";
            oper.strAuxName = auxTblName;
            oper.IP = m_clientIP;
            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            oper.nLayerID = int.Parse(layerId);
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            string xmlstr = "";
            DataSet auxTblStructDS = new DataSet();
            if (data != null && data.Length > 0)
            {
                // Decodes the whole buffer. An empty buffer leaves xmlstr as "", and the check
                // below then returns the empty DataSet.
                xmlstr = System.Text.Encoding.Default.GetString(data, 0, data.Length);
            }
            if (string.IsNullOrEmpty(xmlstr))
            {
                return auxTblStructDS;
            }


            // If parsing fails, auxTblStructDS becomes null and null is returned.
            GetDSFromXML(xmlstr, out auxTblStructDS);

            return auxTblStructDS;
        }

        /// <summary>
        /// 获取附属数据字段的值
        /// </summary>
        /// <param name="mapServerName">地图名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTblName">属性表名</param>
        /// <param name="fldName">字段名</param>
        /// <param name="strCon">查询条件</param>
        /// <returns></returns>
        public string[] GetAuxDataFldValues(string mapServerName, string layerId, string auxTblName, string fldName, string strCon)
        {
            PwGetAuxFldValuesOpr oper = new PwGetAuxFldValuesOpr();
            oper.opName = "GVP_AuxDataOper.GetAuxDataFldValues";

            oper.strAuxTblName = auxTblName;
            oper.strFldName = fldName;
            oper.strCon = strCon;
            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            oper.nLayerID = int.Parse(layerId);
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            // Stays null when the reply is null or empty, so callers must be ready for a null
            // array rather than an empty one.
            string[] fldValues = null;
            string xmlstr = "";

            if (data != null && data.Length > 0)
            {
                xmlstr = System.Text.Encoding.Default.GetString(data, 0, data.Length);
                // Values are '|'-separated. "A|B|" gives "A", "B" and a trailing empty string,
                // because Split keeps empty entries.
                fldValues = xmlstr.Split(new char[] { '|' });
            }

            if (string.IsNullOrEmpty(xmlstr))
            {
                return fldValues;
            }

            return fldValues;
        }

        /// <summary>
        /// 添加附属数据关联到管点
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">设备图层ID</param>
        /// <param name="objectId">设备ID</param>
        /// <param name="auxTblName">附属表名</param>
        /// <param name="auxOID">附属数据ID</param>
        /// <returns>1表示成功</returns>
        public int AddAuxLinkInfo(string mapServerName, string layerId, Int64 objectId, string auxTblName, string auxOID)
        {

            // The result stays 0 unless the server returns at least one byte.
            int result = 0;
            PwAddAuxLinkInfoOpr oper = new PwAddAuxLinkInfoOpr();
            oper.opName = "GVP_AuxDataOper.AddAuxLinkInfo";
            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            // The request carries m_userLoginName, taken from the base class, in its log field.
            oper.log = m_userLoginName;
            oper.nLayerID = int.Parse(layerId);
            oper.nDevOID = objectId;
            oper.strAuxTblName = auxTblName;
            oper.strAuxIDs = auxOID;

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            string xmlstr = "";
            if (data != null && data.Length > 0)
            {
                xmlstr = System.Text.Encoding.Default.GetString(data, 0, data.Length);
                // Any non-empty reply counts as success (1), whatever its content. The reply text
                // itself is not examined.
                result = 1;
            }

            if (string.IsNullOrEmpty(xmlstr))
            {
                return result;
            }


            return result;
        }

        /// <summary>
        /// 删除管点与附属数据的关联关系
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="layerId">设备图层ID</param>
        /// <param name="objectId">设备ID</param>
        /// <param name="auxTblName">附属表名</param>
        /// <param name="auxOID">附属数据自动ID组成的字符串，以‘，’分割</param>
        /// <returns>1表示成功</returns>
        public int DelAuxLinkInfo(string mapServerName, string layerId, Int64 objectId, string auxTblName, string auxOID)
        {
            // The result is 0 for a null or empty reply and 1 for any non-empty one, as in
            // AddAuxLinkInfo.
            int result = 0;
            PwRemoveAuxLinkOpr oper = new PwRemoveAuxLinkOpr();
            oper.opName = "GVP_AuxDataOper.DelAuxLinkInfo";

            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            oper.nLayerID = int.Parse(layerId);
            oper.nDevOID = objectId;
            oper.strAuxTblName = auxTblName;
            oper.strAuxIDs = auxOID;

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            string xmlstr = "";
            if (data != null && data.Length > 0)
            {
                xmlstr = System.Text.Encoding.Default.GetString(data, 0, data.Length);
                // Success here depends only on the reply having bytes, not on what they say.
                result = 1;

            }

            if (string.IsNullOrEmpty(xmlstr))
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// 属性库选择辅点
        /// </summary>
        /// <param name="mapServerName">服务器名称</param>
        /// <param name="geometryType">设备几何类型</param>
        /// <param name="geometry">坐标</param>
        /// <param name="auxTblName">附属表名</param>
        /// <param name="devName">设备表名</param>
        /// <param name="devAttCon">设备表筛选条件</param>
        /// <param name="auxAttCon">附属表筛选条件</param>
        /// <returns>属性库选择附点</returns>
        public string AuxDataQuery(string mapServerName, string geometryType, Geometry geometry, string auxTblName, string devName, string devAttCon, string auxAttCon)
        {
            PwAuxDataQueryOpr oper = new PwAuxDataQueryOpr();
            oper.opName = "GVP_AuxDataOper.AuxDataQuery";

            oper.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            oper.strAuxTblName = auxTblName;
            oper.strDevName = devName;
            oper.strDevAttCon = devAttCon;
            oper.strAuxAttCon = auxAttCon;
            // The geometry type string is mapped to a query flag, and that flag decides which
            // geometry fields are filled below.
            oper.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
            switch (oper.nGeomType)
            {
                case (int)QueryTypeFlag.AI_RECT_QUERY://矩形
                    // The geometry must really be an Extent for this flag, because an "as" cast to
                    // any other type gives null and the next line throws.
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
                    // Only the first ring of the polygon is sent; any inner rings are dropped. In
                    // each point list, item[0] is x and item[1] is y, and any further values are
                    // ignored.
                    Polygon polygon = geometry as Polygon;
                    foreach (List<double> item in polygon.rings[0])
                    {
                        oper.pPolyXY.Add(new D_Dot()
                        {
                            x = item[0],
                            y = item[1],
                        });
                    }
                    // The server receives the point count alongside the list, so nPolyLen must
                    // match pPolyXY.
                    oper.nPolyLen = oper.pPolyXY.Count;
                    break;
                case (int)QueryTypeFlag.AI_POINT_QUERY://单点
                // A point query, or flag 0, sends no rectangle or polygon fields at all.
                case 0:
                    break;
                default:
                    // Any other flag returns this fixed message without contacting the server, so
                    // callers receive it in place of a reply.
                    return "不支持该类型的选择范围";
            }
            // A null or empty reply gives "", which callers cannot tell apart from an empty server
            // result.
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);

            string result = "";
            if (data != null && data.Length > 0)
            {
                // The raw reply text is returned unparsed.
                result = System.Text.Encoding.Default.GetString(data, 0, data.Length);
            }
            return result;
        }

        /// <summary>
        /// 从属性库返回的XML数据中解析出DataSet
        /// </summary>
        /// <param name="xmlstr">返回的XML信息</param>
        /// <param name="ds">解析后的DataSet</param>

        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            // Every failure inside this block is caught, and ds is set to null. No exception
            // reaches the caller.
            try
            {
                //解决Xml特殊字符与'$'冲突问题
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                // A bare '&' is illegal in XML text, so it is replaced before parsing. The
                // placeholder texts are never reversed, so the DataSet values contain them
                // wherever the reply had '$', '&' or '!'.
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");

                // Any existing declaration is removed and one is prepended, so the string ends up
                // with exactly one declaration, at its start.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                // Every double quote becomes a single quote, which keeps attribute quoting valid
                // XML. It also changes double quotes that appear inside values.
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;

                // The reader parses the string as an element fragment, with no parser context.
                XmlTextReader xmlSR = new XmlTextReader(xmlstr, XmlNodeType.Element, null);

                ds = new DataSet("xmlString");

                // InferSchema builds the tables and columns from the element structure, so the
                // column names are whatever the server's XML uses.
                ds.ReadXml(xmlSR, XmlReadMode.InferSchema);
                xmlSR.Close();
            }
            catch
            {

                ds = null;

            }

        }
        #endregion

    }
}
