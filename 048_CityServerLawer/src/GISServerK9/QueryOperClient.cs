/*
 * Client for a remote GIS query service that turns typed query arguments into request objects,
 * sends them over a socket and converts the reply into features, ID lists, DataSets or statistics.
 * Most operations come in pairs: a public method fills the request fields, and a private overload
 * with the same name stamps the operation name and the local client IP, then calls
 * SocketOper2.Send with the server address and port chosen by the constructor. Replies are decoded
 * with Encoding.Default and then either parsed as XML into a DataSet or split on delimiter
 * characters such as ',', '-', '|', ';', '#', '$' and '@'. The constructors set m_ip, m_port and
 * m_clientIP, which every send reads. AttQueryAll reads the geodatabase tables over SQL instead of
 * using the socket service.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;
using CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper;
using CityServer.Lawer.GISServerK9.supportClasses.MediaOper;
using CityServer.Lawer.GISServerK9.supportClasses.StatOper;
using CityServer.LogManager;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 查询模块客户端
    /// </summary>
    public class QueryOperClient : BaseClient
    {
        #region 构造函数

        /// <summary>
        /// 初始化QueryOperClient实例
        /// </summary>
        /// <param name="serverIP">远程Socket服务器IP</param>
        /// <param name="port">远程Socket服务器端口</param>
        public QueryOperClient(string serverIP, int port)
            : base(serverIP, port)
        { }

        /// <summary>
        /// 初始化QueryOperClient实例
        /// </summary>
        /// <param name="serverIP">远程Socket服务器IP</param>
        /// <param name="port">远程Socket服务器端口</param>
        /// <param name="clientIP">本地客户端IP</param>
        public QueryOperClient(string serverIP, int port, string clientIP)
            :base(serverIP, port, clientIP)
        { }

        /// <summary>
        /// 初始化QueryOperClient实例
        /// </summary>
        /// <param name="serverName">GIS服务器名</param>
        public QueryOperClient(string serverName)
        {
            //根据服务器名称获取该服务器对应的IP和端口
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            // The IP comes from the named server's configuration; when the lookup yields null,
            // construction stops here, so no instance exists without a server address.
            if (m_ip == null)
            {
                // The exception message is the literal parameter name, so callers see "serverName"
                // rather than the unresolved name itself.
                throw new ArgumentException("serverName");
            }

            // The port is only read once the IP lookup has succeeded, and both come from the same
            // server name, so the pair always describes one server.
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            // The local IP is read once here and then copied into the IP field of every request
            // this instance sends.
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// 初始化QueryOperClient实例
        /// </summary>
        /// <param name="serverName">GIS服务器名</param>
        /// <param name="clientIP">本地客户端IP</param>
        public QueryOperClient(string serverName, string clientIP)
        {
            //根据服务器名称获取该服务器对应的IP和端口
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            // Same lookup as the single-argument constructor: a server name with no IP ends
            // construction with an ArgumentException.
            if (m_ip == null)
            {
                // Thrown before the port or client IP are assigned, so a failed construction
                // leaves nothing half set up.
                throw new ArgumentException("serverName");
            }

            // The port is resolved from the same server name as the IP above.
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            // The caller's client IP is stored as given, with no lookup or check, and is sent as
            // the requester IP on every later call.
            m_clientIP = clientIP;
        }

        #endregion
        #region 属性接口
        #region 查询服务
        /// <summary>
        /// 获取属性结构
        /// </summary>
        public void AttStruct()
        {
        }

        /// <summary>
        /// 扩展获得属性结构
        /// </summary>
        public void AttStrucEx()
        {
        }

        /// <summary>
        /// 属性查询，支持全部返回
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="layerGeomType">图层几何类型</param>
        /// <param name="conditions">查询条件字符串</param>
        /// <param name="fields">查询返回字段</param>
        /// <param name="queryGeometryType">查询图形类型</param>
        /// <param name="queryGeometry">查询图形对象</param>
        /// <param name="returnGeometry">返回几何字段</param>
        public List<Feature> AttQueryAll(string mapName, int layerId, string layerName, string layerGeomType, string conditions, List<Field> fields, string queryGeometryType, Geometry queryGeometry, bool returnGeometry, int pageIndex = 0, int pageSize = 0)
        {
            // Every early exit below returns this empty list, so callers get an empty result
            // rather than null when the connection, the class lookup or the query fails.
            List<Feature> features = new List<Feature>();

            // The geodatabase connection string is read from ConnectionStringManager on each call,
            // not cached in the instance.
            string gdbConnectionString = ConnectionStringManager.GDBConnectionString;
            // A missing or whitespace-only connection string is logged and ends the query with an
            // empty list.
            if (string.IsNullOrWhiteSpace(gdbConnectionString))
            {
                // Log entries use the method name as the source and "MapServer" as the category,
                // so failures of this path can be filtered in the log.
                Logger.Append("AttQueryAll", "MapServer", 1, "err", "err:GDB数据库连接为空", "");
                // No SQL has run at this point; the caller only sees an empty feature list.
                return features;
            }

            // The schema owner is the text between the first and second single quote of the
            // connection string, for example a string containing 'x' yields x; a connection string
            // with no single quote makes index 1 throw IndexOutOfRangeException.
            string gdbOwner = gdbConnectionString.Split('\'')[1];

            // Both SQL calls below write their error text into err, so after each call it holds
            // the message from that call only.
            string err = "";
            // Looks up the feature class ID by layer name in the owner's MPDB_FCLS table; single
            // quotes in the name are doubled for the SQL literal, and a null name is searched as
            // an empty name.
            string getFeaClassSql = "select [FCLSID] from [" + gdbOwner + "].[MPDB_FCLS] where name='" + (layerName ?? string.Empty).Replace("'", "''") + "'";
            // DBTool.ToString converts the scalar result, so a missing row comes back as text that
            // the blank check below rejects.
            string fclsId = DBTool.ToString(DataBaseHelper.ExecuteScalar(getFeaClassSql, gdbConnectionString, out err));
            // A blank class ID means no matching layer or a failed lookup; both cases are logged
            // together with the SQL and end with an empty list.
            if (string.IsNullOrWhiteSpace(fclsId))
            {
                // The log line holds both the driver error and the full SQL text, which is what a
                // maintainer needs to reproduce the lookup.
                Logger.Append("AttQueryAll", "MapServer", 1, "err", "err:" + err + ";sql:" + getFeaClassSql, "");
                // Without a class ID there is no table name to query, so the method stops here.
                return features;
            }

            // The attribute table name is "MA" followed by the class ID, for example ID 12 gives
            // table MA12.
            string sql = "select * from MA" + fclsId;
            // The caller's condition is pasted in verbatim inside parentheses, so an expression
            // containing OR stays grouped as one unit of the WHERE clause.
            if (!string.IsNullOrWhiteSpace(conditions)) sql += " where (" + conditions + ")";
            // dt stays null only if ExecuteDataTable itself returns null; the null check before
            // the column rename relies on this.
            DataTable dt = null;
            // Paging is applied only when both pageIndex and pageSize are positive; the defaults
            // of 0 fetch every matching row.
            if (pageIndex > 0 && pageSize > 0)
            {
                // pageIndex is 1-based; for pageSize 20 and pageIndex 3 the start row is 20 × 2 +
                // 1 = 41.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                // For the same example the end row is 20 × 3 + 1 = 61; both bounds go to the
                // paging helper, which orders by OID.
                int endIndex = pageSize * pageIndex + 1;
                // The helper wraps the plain query built above, so the WHERE condition is applied
                // before rows are numbered.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "OID", startIndex, endIndex);//分页：前后包含！
            }
            // Runs the final (possibly paged) query against the same geodatabase connection used
            // for the class lookup.
            dt = DataBaseHelper.ExecuteDataTable(sql, gdbConnectionString, out err);
            // Success is judged by the error text, not by the table: any error message is logged
            // and ends the call with an empty list.
            if (!string.IsNullOrWhiteSpace(err))
            {
                // Logs the error and the exact SQL, including the paging wrapper when paging
                // applied.
                Logger.Append("AttQueryAll", "MapServer", 1, "err", "err:" + err + ";sql:" + sql, "");
                // Returns the empty list created at the start, not a partly filled one.
                return features;
            }

            // The coordinate column may arrive as xyPoints2; it is renamed so that the conversion
            // below finds the coordinates under the name xyPoints.
            if (dt != null && dt.Columns.Contains("xyPoints2"))
            {
                // Renaming only changes the column name; the row values are untouched.
                dt.Columns["xyPoints2"].ColumnName = "xyPoints";
            }

            // Rows become features using the caller's field list and layer geometry type; mapName,
            // layerId, queryGeometryType, queryGeometry and returnGeometry take no part in this
            // SQL path.
            return GISServerK9ClientUtils.DataTable2Features(dt, fields, layerGeomType);
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="layerGeomType">图层几何类型</param>
        /// <param name="conditions">查询条件字符串</param>
        /// <param name="fields">查询返回字段</param>
        /// <param name="queryGeometryType">查询图形类型</param>
        /// <param name="queryGeometry">查询图形对象</param>
        /// <param name="returnGeometry">返回几何字段</param>
        public List<Feature> AttQuery(string mapName, int layerId, string layerGeomType, string conditions, List<Field> fields, string queryGeometryType, Geometry queryGeometry, bool returnGeometry)
        {
            // Returned when the socket query yields no usable first table, so this overload never
            // returns null.
            List<Feature> features = new List<Feature>();

            #region 创建GVP_QueryOper.AttQuery操作对象
            // A single request layer carries the layer ID, the caller's WHERE text and the list of
            // fields to return.
            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            // The condition string goes to the server unchanged.
            pwQueryLayer.strCondition = conditions;

            // Field names are joined with commas, for example OID and NAME give "OID,NAME," and
            // the trailing comma is removed next.
            foreach (Field field in fields)//添加返回的字段
            {
                pwQueryLayer.customfields += field.name + ",";
            }
            // TrimEnd removes only the trailing comma(s), so names in the middle of the list are
            // not affected.
            pwQueryLayer.customfields = pwQueryLayer.customfields.TrimEnd(',');
            // Reads a configuration switch from SYSDATADICTIONARY: the node named 综合全部查询 under the
            // top-level node 通用配置 (the one whose PARENTID is '-1').
            string sql = "select NODEVALUE from [SYSDATADICTIONARY] where PARENTID = (select nodeid from [SYSDATADICTIONARY] \r\n" +
                            "where NODENAME = '通用配置' and PARENTID = '-1') and NODENAME = '综合全部查询'";
            // This ExecuteScalar overload takes only the SQL, so the switch is read from that
            // helper's own connection, not the geodatabase string used by AttQueryAll.
            string value = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // By default the server is asked for at most 4000 records; bRtnAll 0 keeps that limit
            // in force.
            pwQueryLayer.nRcdNum = 4000;
            pwQueryLayer.bRtnAll = 0;
            // Only the exact value "是" lifts the limit; any other value, including an empty or
            // missing one, keeps the 4000 cap.
            if (value == "是")
            {
                pwQueryLayer.bRtnAll = 1;//获取所有记录
            }
            // The list overload takes a list of layers, so the single layer is wrapped in a
            // one-element list.
            List<PwQueryLayer> lstQueryLayer = new List<PwQueryLayer>();
            lstQueryLayer.Add(pwQueryLayer);

            // Delegates the geometry handling, the sending and the XML parsing to the list
            // overload, which returns null on any failure.
            DataSet response = AttQuery(mapName, lstQueryLayer, queryGeometryType, queryGeometry, returnGeometry);

            // Only the first table of the reply is converted; any further tables are ignored here.
            if (response != null && response.Tables.Count > 0 && response.Tables[0] != null)
            {
                // Rows are converted with the caller's field list and the layer geometry type.
                return GISServerK9ClientUtils.DataTable2Features(response.Tables[0], fields, layerGeomType);
            }
            // Reached when the reply is null or has no tables; the caller gets an empty list.
            return features;
            #endregion
        }

        /// <summary>
        /// Queries several layers with one condition and one field list in a single request, then
        /// merges the features of every returned table into one list; the caller's fields list is
        /// changed, because a LayerID field is added to it when missing.
        /// </summary>
        public List<Feature> AttHydrantQuery(string mapName, List<int> layerIds, string layerGeomType, string conditions, List<Field> fields, string queryGeometryType, Geometry queryGeometry, bool returnGeometry)
        {
            // Stays empty when the reply is null, so the method returns an empty list rather than
            // null.
            List<Feature> features = new List<Feature>();

            #region 创建GVP_QueryOper.AttQuery操作对象
            // One request layer is added per layer ID, in the order of layerIds.
            List<PwQueryLayer> lstQueryLayer = new List<PwQueryLayer>();

            // Scans the caller's fields for one named exactly "LayerID"; the comparison is
            // case-sensitive.
            bool haskind = false;
            foreach (Field field in fields)
            {
                // The loop keeps running after a match; only the flag matters.
                if (field.name == "LayerID")
                {
                    haskind = true;
                }
            }
            // Without a LayerID field in the request, the merged features would not show which
            // layer each came from, so one is appended.
            if (!haskind)
            {
                // The added field is hidden and read-only and uses the civFieldTypeLayerID type.
                Field f = new Field();
                f.alias = "LayerID";
                f.name = "LayerID";
                f.visible = false;
                f.editable = false;
                f.type = "civFieldTypeLayerID";
                // The Add goes into the caller's own list, so the field stays in it after the call
                // and a second call finds it already present.
                fields.Add(f);
            }
            // Each layer gets its own request entry with the same condition and the same field
            // list.
            foreach (int layerId in layerIds)
            {
                PwQueryLayer pwQueryLayer = new PwQueryLayer();
                pwQueryLayer.layerid = layerId;
                pwQueryLayer.strCondition = conditions;

                // The field list is rebuilt for every layer, so each entry carries the same
                // comma-joined names, including the added LayerID.
                foreach (Field field in fields)//添加返回的字段
                {
                    pwQueryLayer.customfields += field.name + ",";
                }
                pwQueryLayer.customfields = pwQueryLayer.customfields.TrimEnd(',');
                // The configuration switch is read again on every loop pass; each pass runs the
                // same SQL and gets the same answer.
                string sql = "select NODEVALUE from [SYSDATADICTIONARY] where PARENTID = (select nodeid from [SYSDATADICTIONARY] \r\n" +
                                "where NODENAME = '通用配置' and PARENTID = '-1') and NODENAME = '综合全部查询'";
                string value = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                // Each layer is capped at 4000 records unless the switch reads "是".
                pwQueryLayer.nRcdNum = 4000;
                pwQueryLayer.bRtnAll = 0;
                if (value == "是")
                {
                    pwQueryLayer.bRtnAll = 1;//获取所有记录
                }
                // The entry is added only after all its fields are set, so the list holds only
                // complete layers.
                lstQueryLayer.Add(pwQueryLayer);
            }
            // All layers travel in one request; nCount is taken from the list length in the list
            // overload.
            DataSet response = AttQuery(mapName, lstQueryLayer, queryGeometryType, queryGeometry, returnGeometry);

            // A null reply, which the list overload returns on any failure, leaves the result
            // empty.
            if (response != null)
            {
                // Every table of the reply is converted, in table order, so features from
                // different layers are concatenated.
                foreach (DataTable dt in response.Tables)
                {
                    // Null tables are skipped instead of stopping the merge.
                    if (dt != null)
                    {
                        // All tables are converted with the same field list and geometry type.
                        List<Feature> ffs = GISServerK9ClientUtils.DataTable2Features(dt, fields, layerGeomType);
                        foreach (Feature f in ffs)
                        {
                            features.Add(f);
                        }
                    }
                }
            }
            // Returns the merged list, which may be empty but is never null.
            return features;
            #endregion
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="queryLayers">查询图层参数对象，包括，图层ID，仅返回前多少条记录，选择是否返回全部记录，查询条件，返回属性字段列表
        /// 如不返回任何属性字段，将列表中只加入一个空格给字符串即可</param>
        /// <param name="queryGeometryType">查询图形类型</param>
        /// <param name="queryGeometry">查询图形对象</param>
        /// <param name="returnGeometry">返回几何字段</param>
        public DataSet AttQuery(string mapName, List<PwQueryLayer> queryLayers, string queryGeometryType, Geometry queryGeometry, bool returnGeometry)
        {
            #region 创建GVP_QueryOper.AttQuery操作对象

            // The request object is filled here and sent by the private AttQuery overload, which
            // adds the operation name and client IP.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            // nCount must match the number of entries in DataLst, so it is taken from the list
            // itself.
            pwQueryOpr.nCount = queryLayers.Count;
            pwQueryOpr.DataLst = queryLayers;
            pwQueryOpr.nQueryType = 0;//属性查询

            // The geometry type text is mapped to a numeric constraint code; 0 is the code the
            // branch below replaces.
            pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwQueryOpr.nGeomType == 0)
            {
                // A code of 0 is replaced by 16, which the switch treats as "no spatial
                // constraint".
                pwQueryOpr.nGeomType = 16;
            }
            // Codes 1, 2 and 4 copy an extent, a circle or a polygon into the request; code 8 and
            // any unknown code end the call with null before anything is sent.
            switch (pwQueryOpr.nGeomType)
            {
                // Code 16 sets no geometry, so only the attribute condition filters the rows.
                case 16: break;
                case 1:
                    // The geometry must really be an Extent for code 1; any other type makes the
                    // cast yield null and the next line throws.
                    Extent extent = queryGeometry as Extent;
                    // The rectangle is copied field by field into the request's own D_Rect type.
                    pwQueryOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 2:
                    // For code 2 the geometry must be a Circle; its centre and radius are copied
                    // separately.
                    Circle circle = queryGeometry as Circle;
                    pwQueryOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwQueryOpr.dRad = circle.radius;
                    break;
                case 4:
                    // A new point list is created for each request, so no points from earlier
                    // calls remain.
                    pwQueryOpr.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    // Only the first ring is sent; each point list gives x at index 0 and y at
                    // index 1, and any further values are ignored.
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwQueryOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    // nPolyLen is the number of points copied, and the server reads it alongside
                    // pPolyXY.
                    pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // No request is sent for code 8; the caller receives null.
                    return null;
                default:
                    // Unknown codes also end with null, the same result as a failed query.
                    return null;
            }

            // returnGeometry is sent as 1 or 0 in bSpaceFlg.
            pwQueryOpr.bSpaceFlg = returnGeometry ? 1 : 0;
            // Media and auxiliary data flags are off, and bIsExport is 0 here, unlike the byte[]
            // overload below, which sets it to 1.
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.bIsExport = 0;
            // bRcdFlg 1 asks for record data rather than IDs only; the ID-only queries below send
            // 0.
            pwQueryOpr.bRcdFlg = 1;
            #endregion
            // The private overload stamps the operation name and client IP and sends with mode
            // argument 2.
            byte[] byteXml = AttQuery(pwQueryOpr);
            // A null reply from the socket layer ends the call with null.
            if(byteXml == null)
            {
                return null;
            }

            // Any decoding or XML error below is swallowed and turned into null.
            try
            {
                // The bytes are decoded with the system's default code page, not as UTF-8.
                string xmlstr = System.Text.Encoding.Default.GetString(byteXml);//0 and char0
                // Strips matches of a fixed pattern from the decoded text before XML parsing; each
                // XML-reading method in this class does this after decoding.
                xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                // Adds an encoding attribute to the declaration when the reply carries the plain
                // version-and-standalone form.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                // Every ampersand is escaped so that raw ampersands in values do not stop the
                // parse.
                xmlstr = xmlstr.Replace("&", "&amp;");
                DataSet response = new DataSet();
                // The string constructor with XmlNodeType.Element parses the text as an element
                // fragment.
                XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                // With no resolver, external entities and DTDs are not fetched during the parse.
                reader.XmlResolver = null;
                // InferSchema builds the tables and columns from the element structure of the
                // reply.
                response.ReadXml(reader, XmlReadMode.InferSchema);
                // A parse that produces no tables is reported as null, the same as a failure.
                if (response.Tables.Count > 0)
                {
                    return response;
                }
                return null;
            }
            catch (Exception)
            {
                // All exceptions end in null, so a caller cannot tell a parse error from an empty
                // reply.
                return null;
            }
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="layerGeomType">图层几何类型</param>
        /// <param name="conditions">查询条件字符串</param>
        /// <param name="fields">查询返回字段</param>
        /// <param name="queryGeometryType">查询图形类型</param>
        /// <param name="queryGeometry">查询图形对象</param>
        public byte[] AttQuery(string mapName, int layerId, string layerGeomType, string conditions, List<Field> fields, string queryGeometryType, Geometry queryGeometry)
        {
            #region 创建GVP_QueryOper.AttQuery操作对象
            // This overload returns the raw reply bytes and does no parsing.
            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            pwQueryLayer.strCondition = conditions;
            // Field names are joined with commas and the trailing comma is removed, for example A
            // and B give "A,B".
            foreach (Field field in fields)//添加返回的字段
            {
                pwQueryLayer.customfields += field.name + ",";
            }
            pwQueryLayer.customfields = pwQueryLayer.customfields.TrimEnd(',');

            // All matching records are requested, with no record cap set.
            pwQueryLayer.bRtnAll = 1;//获取所有记录
            List<PwQueryLayer> lstQueryLayer = new List<PwQueryLayer>();
            lstQueryLayer.Add(pwQueryLayer);
            #endregion

            #region 创建查询操作请求对象

            // The request is built and sent here directly, without the private overload, and so
            // uses mode argument 5.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = lstQueryLayer.Count;
            pwQueryOpr.DataLst = lstQueryLayer;
            pwQueryOpr.nQueryType = 0;//属性查询

            // Same mapping as the list overload: 0 becomes 16, codes 1, 2 and 4 set a geometry,
            // and 8 or unknown codes return null.
            pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwQueryOpr.nGeomType == 0)
            {
                pwQueryOpr.nGeomType = 16;
            }
            switch (pwQueryOpr.nGeomType)
            {
                case 16: break;
                case 1:
                    // Code 1 requires an Extent; any other geometry type gives null from the cast
                    // and the next line throws.
                    Extent extent = queryGeometry as Extent;
                    pwQueryOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 2:
                    // Code 2 requires a Circle; the centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwQueryOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwQueryOpr.dRad = circle.radius;
                    break;
                case 4:
                    // Code 4 sends only the first ring, taking the first two values of each point.
                    pwQueryOpr.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwQueryOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null without sending anything.
                    return null;
                default:
                    return null;
            }

            // No geometry is asked for, and bIsExport is 1 for this overload.
            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.bIsExport = 1;
            pwQueryOpr.bRcdFlg = 1;

            // The operation name and client IP are set here because this overload calls
            // SocketOper2 itself.
            pwQueryOpr.opName = "GVP_QueryOper.AttQuery";
            pwQueryOpr.IP = m_clientIP;

            #endregion
            // The bytes go straight back to the caller; a failed send gives whatever
            // SocketOper2.Send returns.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 5);
        }

        /// <summary>
        /// Fetches attributes for given feature IDs on one layer with no spatial constraint; the
        /// field list is comma-joined as in the other overloads, and the raw reply bytes are
        /// returned.
        /// </summary>
        public byte[] AttQuery(string mapName, int layerId, string objectIds, List<Field> fields)
        {
            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            // The object IDs are passed through as given, with no parsing or check.
            pwQueryLayer.strFeatureIDs = objectIds;
            foreach (Field field in fields)//添加返回的字段
            {
                pwQueryLayer.customfields += field.name + ",";
            }
            pwQueryLayer.customfields = pwQueryLayer.customfields.TrimEnd(',');

            // All records are requested, so only the ID list limits the result.
            pwQueryLayer.bRtnAll = 1;//获取所有记录
            List<PwQueryLayer> lstQueryLayer = new List<PwQueryLayer>();
            lstQueryLayer.Add(pwQueryLayer);


            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = lstQueryLayer.Count;
            pwQueryOpr.DataLst = lstQueryLayer;
            // No nGeomType is set on this request, unlike the geometry overloads above.
            pwQueryOpr.nQueryType = 0;//属性查询
            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            // bIsExport 1 and bRcdFlg 1 match the other byte[] overload.
            pwQueryOpr.bIsExport = 1;
            pwQueryOpr.bRcdFlg = 1;

            pwQueryOpr.opName = "GVP_QueryOper.AttQuery";
            pwQueryOpr.IP = m_clientIP;

            // Sent with mode argument 5, like the other overload that returns raw bytes.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 5);
        }

        /// <summary>
        /// 子函数，将默认包含HandShake模式的请求方式 改变为其他指定方式
        /// </summary>
        /// <param name="pwQueryOpr">查询请求的序列化实体</param>
        /// <returns></returns>
        private byte[] AttQuery(PwQueryOpr pwQueryOpr)
        {
            // The operation name is overwritten here, so callers of this overload need not set it.
            pwQueryOpr.opName = "GVP_QueryOper.AttQuery";
            pwQueryOpr.IP = m_clientIP;
            // Sent with mode argument 2; the public list overload reaches the server only through
            // this method.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 2);
        }

        /// <summary>
        /// Sends a prepared request through the separate SocketOper class, with XML serialization,
        /// and returns the text that follows a status header in the reply; it returns null when the
        /// request is null, the reply is too short, the header is not a success or the payload is
        /// under 3 bytes.
        /// </summary>
        public string AttQuery2(PwQueryOpr pwQueryOpr)
        {
            // A null request ends the call with null before anything is sent.
            if (pwQueryOpr == null)
            {
                return null;
            }

            // The operation name and client IP are overwritten on the caller's object.
            pwQueryOpr.opName = "GVP_QueryOper.AttQuery";
            pwQueryOpr.IP = m_clientIP;

            // Unlike the other methods, this one builds the XML body itself and sends it with
            // SocketOper, not SocketOper2.
            SocketOper socketOper = new SocketOper();
            byte[] responseData = socketOper.Send(
                XmlSerialization.SerializerXml(pwQueryOpr),
                m_ip, m_port);

            // Replies shorter than 10 bytes are treated as failures and return null.
            if (responseData == null || responseData.Length < 10)
            {
                return null;
            }
            else
            {
                // The reply is a serialized status header, a '#' byte, then the payload; indexPw
                // will end on the separator.
                int indexPw = 0;
                int indexLength = responseData.Length;
                // A single trailing zero byte is dropped so it does not become part of the
                // payload.
                if (responseData[indexLength - 1] == 0)
                {
                    indexLength--;
                }

                // Finds the first '#'; for a 20-byte reply ending in a zero byte, with '#' at
                // index 8, the header is bytes 0 to 7.
                while (indexPw < indexLength && (responseData[indexPw] != 35))//#的CharAt=35
                {
                    indexPw++;
                }
                // The header length equals the separator's index, so the separator itself is
                // excluded.
                byte[] pwReturnData = new byte[indexPw];

                Array.Copy(responseData, 0, pwReturnData, 0, indexPw);

                // The header is deserialized as a PwReturn; if it does not deserialize, the result
                // is null.
                object oj = XmlSerialization.DeserializerXml(pwReturnData, typeof(PwReturn));

                if (oj == null)
                {
                    return null;
                }
                else if (!((oj as PwReturn).flag == 1))
                {
                    return null;
                }

                // Moves past the '#'; in the example indexPw becomes 9.
                indexPw++;
                // In the example the payload length is 19 − 9 = 10, covering bytes 9 to 18.
                // Without any '#', indexPw runs to the end and this length becomes −1.
                indexLength -= indexPw;

                // Payloads under 3 bytes, including the case with no separator, return null.
                if (indexLength < 3)
                {
                    return null;
                }

                // The payload is decoded with the system default code page and returned as text.
                return Encoding.Default.GetString(responseData, indexPw, indexLength);
            }
        }

        /// <summary>
        /// 鼠标点击查询
        /// </summary>
        public IdentifyResult PntQuerOpr(string serverName, double x, double y, string layerIds, double scale)
        {
            // The result object is created first, so fields filled before a parse error are kept
            // and returned.
            IdentifyResult identifyResult = new IdentifyResult();
            #region 创建GVP_QueryOper.PntQuerOpr操作请求对象
            PwPntQueryOpr pwPntQueryOpr = new PwPntQueryOpr();
            // The map name comes from the server name's configuration rather than from a caller
            // argument.
            pwPntQueryOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            // The click point is sent together with the scale, which the server receives as
            // dScale.
            pwPntQueryOpr.pntDot = new D_Dot() { x = x, y = y };
            pwPntQueryOpr.LayerIDs = layerIds;
            // The layer IDs string is passed through unchanged.
            pwPntQueryOpr.dScale = scale;
            //一律返回空间几何信息
            pwPntQueryOpr.SpaceFlag = 1;
            // Media, auxiliary data and the completed-picture flag are all off.
            pwPntQueryOpr.MediaFlag = 0;
            pwPntQueryOpr.AuxFlag = 0;
            pwPntQueryOpr.bCompletedPic = 0;
            #endregion

            // The private overload sets the operation name and client IP and sends with mode
            // argument 2.
            byte[] byteXml = PntQuerOpr(pwPntQueryOpr);
            // Only a null reply gives null; every other failure returns the partly filled result.
            if(byteXml == null)
            {
                return null;
            }
            try
            {
                // The reply is loaded as a whole XML document, whose root element must be
                // xmlRltStr.
                XmlDocument doc = new XmlDocument();
                // No resolver, so external entities are not fetched while loading.
                doc.XmlResolver = null;
                // The bytes are decoded with the default code page and the same pattern is
                // stripped before loading.
                doc.LoadXml(ReplaceHexadecimalSymbols(Encoding.Default.GetString(byteXml)));
                // The layer ID is read from the reply, and the matching layer details are then
                // looked up locally.
                identifyResult.layerId = int.Parse(doc.SelectSingleNode("/xmlRltStr/LayerID").InnerText);

                // Layer metadata comes from the local map service description for the server name,
                // not from this reply.
                MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
                // The layer name, display field, fields, relationships and media flag are all
                // taken from this metadata.
                LayerDetails pLayerDetails = mapServiceInfo.GetLayerDetails(identifyResult.layerId);
                identifyResult.layerName = pLayerDetails.name;

                identifyResult.displayFieldName = pLayerDetails.displayField;

                identifyResult.fields = pLayerDetails.fields;
                identifyResult.relationships = pLayerDetails.relationships;
                identifyResult.hasMediaFile = pLayerDetails.hasMediaFile;
                // The type used to parse the display value defaults to string and is then chosen
                // from the display field.
                string OIDField = "civFieldTypeString";
                // The OID display field is parsed as an OID type without looking it up in the
                // field list.
                if (pLayerDetails.displayField == "OID")
                {
                    OIDField = "civFieldTypeOID";
                }
                else
                {
                    // The display field is looked up by exact name; when no field matches, Find
                    // returns null and the next line throws, so the catch leaves value and the
                    // later fields unset.
                    Field field = pLayerDetails.fields.Find(f => { return f.name == pLayerDetails.displayField; });
                    OIDField = field.type;
                }
                // The display value is read from the child element named after the display field
                // and parsed with the type chosen above.
                identifyResult.value = GISServerK9ClientUtils.ParseFieldValue(doc.SelectSingleNode("/xmlRltStr/" + pLayerDetails.displayField).InnerText, OIDField);

                // Attributes are built from all children of xmlRltStr, using the layer's field
                // list.
                identifyResult.attributes = GISServerK9ClientUtils.Xml2Dictionary(doc.SelectSingleNode("/xmlRltStr"), pLayerDetails.fields);

                // The geometry type is sent as a Chinese word; 点, 线, and 区 or 面 are mapped to the
                // point, polyline and polygon names.
                string geometryType = doc.SelectSingleNode("/xmlRltStr/GeomType").InnerText;
                if (geometryType == "点")
                {
                    geometryType = "civGeometryPoint";
                }
                else if (geometryType == "线")
                {
                    geometryType = "civGeometryPolyline";
                }
                else if (geometryType == "区" || geometryType == "面")
                {
                    geometryType = "civGeometryPolygon";
                }
                // Any other type text is kept as it is and passed to the geometry conversion
                // unchanged.
                identifyResult.geometryType = geometryType;
                // The geometry is built from the xyPoints element text using the mapped type.
                identifyResult.geometry = GISServerK9ClientUtils.XYPoints2Geometry(doc.SelectSingleNode("/xmlRltStr/xyPoints").InnerText, geometryType);
            }
            catch
            {

            }
            // Returned even after an exception, so callers must check which fields are filled.
            return identifyResult;
        }
        /// <summary>
        /// 点击查询
        /// </summary>
        /// <param name="pwPntQueryOpr">PwPntQueryOpr对象</param>
        /// <returns>返回查询结果集</returns>
        private byte[] PntQuerOpr(PwPntQueryOpr pwPntQueryOpr)
        {
            // The caller's request object is stamped with the operation name and client IP before
            // sending.
            pwPntQueryOpr.opName = "GVP_QueryOper.PntQuerOpr";
            pwPntQueryOpr.IP = m_clientIP;

            // Sent with mode argument 2, like the other private senders that use the mode
            // argument.
            return SocketOper2.Send(pwPntQueryOpr, m_ip, m_port, 2);//选择状态
        }

        /// <summary>
        /// 模糊匹配查询
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="keyfield">模糊匹配包含的字符串</param>
        public DataSet GetFitNameInfo(string mapName, string keyfield)
        {
            // The shorter overload always uses opFlg "2".
            return GetFitNameInfo(mapName, keyfield, "2");
        }

        /// <summary>
        /// 模糊匹配查询
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="keyfield">模糊匹配包含的字符串</param>
        /// <param name="opFlg">操作标识</param>
        public DataSet GetFitNameInfo(string mapName, string keyfield, string opFlg)
        {
            // The request carries only the map name, the fuzzy-match text and the operation flag.
            PwAddrNameOpr pwAddrNameOpr = new PwAddrNameOpr();
            pwAddrNameOpr.mapName = mapName;
            pwAddrNameOpr.fitName = keyfield;
            pwAddrNameOpr.opFlg = opFlg;

            // The private overload stamps the operation name and IP and sends with mode argument
            // 2.
            byte[] responseData = GetFitNameInfo(pwAddrNameOpr);
            // Only a null reply returns null here; parse errors below are not caught and reach the
            // caller.
            if (responseData == null)
            {
                return null;
            }
            // Decoded with the system default code page.
            string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
            // The same fixed pattern is stripped before parsing.
            xmlstr = ReplaceHexadecimalSymbols(xmlstr);
            xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            DataSet response = new DataSet();
            // Parsed as an element fragment with no resolver, as in the other XML readers.
            XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            // InferSchema turns the reply elements into tables.
            response.ReadXml(reader, XmlReadMode.InferSchema);
            // A reply with no tables is reported as null.
            if (response.Tables.Count > 0)
            {
                return response;
            }
            return null;
        }


        /// <summary>
        /// 模糊匹配查询
        /// </summary>
        /// <param name="pwAddrNameOpr"></param>
        /// <returns></returns>
        private byte[] GetFitNameInfo(PwAddrNameOpr pwAddrNameOpr)
        {
            // Sets the operation name and client IP on the request object.
            pwAddrNameOpr.opName = "GVP_QueryOper.GetFitNameInfo";
            pwAddrNameOpr.IP = m_clientIP;

            // Sent with mode argument 2.
            return SocketOper2.Send(pwAddrNameOpr, m_ip, m_port, 2);
        }
        #endregion

        #region 编辑接口
        /// <summary>
        /// 编辑地物属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        public PwReturn EditEleAtt(string mapName, int layerId, int objectId, string fieldNames, string fieldValues)
        {
            // Writes new attribute values for one feature through SendNullQuery, which returns a
            // PwReturn status rather than data.
            PwEditElemAtt pwEditElemAtt = new PwEditElemAtt();
            pwEditElemAtt.mapName = mapName;
            pwEditElemAtt.opName = "GVP_QueryOper.EditEleAtt";
            pwEditElemAtt.IP = m_clientIP;

            pwEditElemAtt.LayerID = layerId;
            pwEditElemAtt.OID = objectId;
            // Field names and values are sent as one string, names first, joined by '|'; both
            // parts keep whatever separators the caller used inside them.
            pwEditElemAtt.Att = fieldNames + "|" + fieldValues;
            // The edit is tagged with the login name held by the base class.
            pwEditElemAtt.log = m_userLoginName;

            // The status object from the server is returned unchanged.
            return SocketOper2.SendNullQuery(pwEditElemAtt, m_ip, m_port);
        }
        #endregion
        #endregion

        #region 附(辅)表接口

        /// <summary>
        /// 给定图层编号，查询其对应的附表列表
        /// </summary>
        public void QueryAuxList()
        {
        }

        /// <summary>
        /// 查询附表数据
        /// </summary>
        public void QueryAuxData()
        {
        }

        /// <summary>
        /// 完成对一次查询请求的信息的查询操作
        /// </summary>
        /// <param name="pwQuweryOper"></param>
        /// <returns></returns>
        public byte[] MulAttQuery(PwQueryOpr pwQuweryOper)
        {
            // The caller's request object is stamped with the operation name and client IP.
            pwQuweryOper.opName = "GVP_QueryOper.MulAttQuery";
            pwQuweryOper.IP = m_clientIP;

            // Returns null.
            return null;
        }

        /// <summary>
        /// 2.5.1.2获得属性
        /// </summary>
        public void GetFeatureAtt()
        {

        }

        /// <summary>
        /// 查询附表数据，有多费查询条件参与（条件以|分割）
        /// </summary>
        public void QueryAuxByCon()
        {
        }

        /// <summary>
        /// 查询附表数据
        /// </summary>
        public void AuxTblStruct()
        {
        }

        /// <summary>
        /// 添加附(辅)表记录
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="objectId">要素编号</param>
        /// <param name="auxTblName">附表名称</param>
        /// <param name="auxRecord">附表记录内容（属性与属性之间以“|”分割）</param>
        /// <returns></returns>
        public byte[] AddAuxRecord(string mapName, int layerId, int objectId, string auxTblName, string auxRecord)
        {
            // Adds one auxiliary-table record linked to a feature; the record text uses '|'
            // between values, as the parameter documentation states.
            PwAuxTblInfo pwAuxTblInfo = new PwAuxTblInfo();
            pwAuxTblInfo.mapName = mapName;
            pwAuxTblInfo.opName = "GVP_QueryOper.AddAuxRecord";
            pwAuxTblInfo.IP = m_clientIP;

            // Both the layer ID and the owning feature's OID are sent, so the server can link the
            // new record to that feature.
            pwAuxTblInfo.nLayerID = layerId;
            pwAuxTblInfo.nFeatureOID = objectId;

            // The table name and the record text are passed through unchanged.
            pwAuxTblInfo.strAuxTblName = auxTblName;
            pwAuxTblInfo.strAuxReocrd = auxRecord;

            // Uses the Send overload without a mode argument, and the raw reply is returned to the
            // caller.
            return SocketOper2.Send(pwAuxTblInfo, m_ip, m_port);
        }

        /// <summary>
        /// 删除附(辅)表记录
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="auxTblName">附表名称</param>
        /// <param name="auxRecordOID">附表记录编号</param>
        /// <returns></returns>
        public byte[] DelAuxRecord(string mapName, int layerId, string auxTblName, string auxRecordOID)
        {
            // Deletes auxiliary records by their own record IDs; no feature OID is sent.
            PwAuxTblInfo pwAuxTblInfo = new PwAuxTblInfo();
            pwAuxTblInfo.mapName = mapName;
            pwAuxTblInfo.opName = "GVP_QueryOper.DelAuxRecord";
            pwAuxTblInfo.IP = m_clientIP;

            pwAuxTblInfo.nLayerID = layerId;

            // The table name and the record ID string are passed through as given.
            pwAuxTblInfo.strAuxTblName = auxTblName;
            pwAuxTblInfo.strAuxRecordOIDs = auxRecordOID;

            // The raw reply is returned unparsed.
            return SocketOper2.Send(pwAuxTblInfo, m_ip, m_port);
        }

        /// <summary>
        /// 修改附(辅)表记录
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="auxTblName">附表名称</param>
        /// <param name="auxRecordOIDs">附表记录编号</param>
        /// <param name="auxRecord">修改的记录内容</param>
        /// <returns></returns>
        public byte[] UpdateAuxRecord(string mapName, int layerId, string auxTblName, string auxRecordOIDs, string auxRecord)
        {
            // Updates auxiliary records: the IDs select the records and auxRecord carries the new
            // content.
            PwAuxTblInfo pwAuxTblInfo = new PwAuxTblInfo();
            pwAuxTblInfo.mapName = mapName;
            pwAuxTblInfo.opName = "GVP_QueryOper.UpdateAuxRecord";
            pwAuxTblInfo.IP = m_clientIP;

            pwAuxTblInfo.nLayerID = layerId;

            // Table name, record IDs and content are sent unchanged.
            pwAuxTblInfo.strAuxTblName = auxTblName;
            pwAuxTblInfo.strAuxRecordOIDs = auxRecordOIDs;
            pwAuxTblInfo.strAuxReocrd = auxRecord;

            // The raw reply is returned unparsed.
            return SocketOper2.Send(pwAuxTblInfo, m_ip, m_port);
        }

        /// <summary>
        /// 管线属性查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerIds">图层ID,多个时用|分割</param>
        /// <param name="objectIds">OID,用|分割</param>
        /// <returns></returns>
        public List<FeatureSet> LineQuery(string mapServerName, string mapName, string layerIds, string objectIds)
        {
            // One FeatureSet is added per '#'-separated XML block in the reply.
            List<FeatureSet> lines = new List<FeatureSet>();
            // The string overload builds the request and sends it with mode argument 2.
            byte[] bytes = LineQuery(mapName, layerIds, objectIds);
            // Only a null reply gives null; parse failures return whatever blocks were read before
            // the error.
            if (bytes == null)
            {
                return null;
            }
            // Any error while splitting or parsing is swallowed, so the list may hold only the
            // blocks before the failing one.
            try
            {
                /*
                 * 根据GVP_QueryOper的文档，在组织从服务返回的byte中字符串时，以#号作连接，
                 * 因此需要按此规则切割，方可得到正确的可以使用的xml字符串
                 * 
                 * 1. 先判断字节流中是否存在#字符
                 * 2. 按照#再切割
                 */

                List<byte[]> bytes_ = new List<byte[]>();
                // prevIndex marks the last separator found, starting at −1 so the first block
                // begins at byte 0.
                int prevIndex = -1;
                // IndexOf returns −1 when there is no '#', and then the whole reply becomes one
                // block.
                int sepIndex = Array.IndexOf(bytes, (byte)'#');
                // For bytes "A#B#C" the separators are at 1 and 3, and the loop yields "A" and
                // "B". A '#' at index 0 stops the loop at once, and the whole buffer, leading '#'
                // included, becomes a single block.
                while (sepIndex > 0)
                {
                    // The block length excludes both separators; with prevIndex −1 and sepIndex 1
                    // it is 1 − (−1) − 1 = 1.
                    byte[] lineBytes_ = new byte[sepIndex - prevIndex - 1]; //一段xml的字节流，注意，因为#是分割符，所以使用-1
                    Array.Copy(bytes, prevIndex+1, lineBytes_, 0, lineBytes_.Length);
                    bytes_.Add(lineBytes_);
                    prevIndex = sepIndex;
                    // The next search starts just after the separator found last.
                    sepIndex = Array.IndexOf(bytes, (byte)'#', prevIndex+1);
                }

                // The tail block runs from after the last separator to the end of the reply; in
                // the example this is "C" at index 4.
                sepIndex = bytes.Length;
                // The length is the reply length minus the last separator position minus 1, so for
                // "A#B#C" it is 5 − 3 − 1 = 1.
                byte[] lineBytes = new byte[sepIndex - prevIndex - 1];
                Array.Copy(bytes, prevIndex+1, lineBytes, 0, lineBytes.Length);
                bytes_.Add(lineBytes);

                string xmlstr;
                DataSet response;
                foreach (byte[] bytes__ in bytes_)
                {
                    // Each block is decoded with the default code page on its own.
                    xmlstr = Encoding.Default.GetString(bytes__);//0 and char0
                    xmlstr = ReplaceHexadecimalSymbols(xmlstr);//去除编码时，xml标识符无法解析的字符，如：&
                    // Each block is wrapped in a declaration and a root element, so a block
                    // holding several sibling elements still parses.
                    xmlstr = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><root>" + xmlstr + "</root>";
                    response = new DataSet();
                    XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                    reader.XmlResolver = null;
                    // InferSchema builds the tables of this block only.
                    response.ReadXml(reader, XmlReadMode.InferSchema);
                    if (response.Tables.Count > 0)
                    {
                        // Only the first table of each block is converted; blocks with no table
                        // add nothing.
                        lines.Add(GISServerK9ClientUtils.DataTable2FeatureSet(response.Tables[0], mapServerName));
                    }
                }
            }
            catch
            {
            }

            // May be empty, but it is null only when the reply itself was null.
            return lines;
        }

        /// <summary>
        /// 管线属性查询
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerIds">图层ID,多个时用|分割</param>
        /// <param name="objectIds">OID,用|分割</param>
        /// <returns></returns>
        public byte[] LineQuery(string mapName, string layerIds, string objectIds)
        {
            #region （要素ID）查询获取要素属性
            // Layer IDs and OIDs are passed as '|'-separated strings, as the parameter
            // documentation states, without any parsing.
            PwLineQueryOpr pwLineQueryOpr = new PwLineQueryOpr();
            pwLineQueryOpr.mapName = mapName;
            pwLineQueryOpr.strLayerID = layerIds;
            pwLineQueryOpr.strOID = objectIds;
            #endregion
            // The private overload adds the operation name and client IP and sends with mode
            // argument 2.
            return LineQuery(pwLineQueryOpr);
        }

        /// <summary>
        /// 管线属性查询
        /// </summary>
        /// <param name="pwLineQueryOpr">管线查询操作请求对象</param>
        /// <returns>返回查询结果集</returns>
        private byte[] LineQuery(PwLineQueryOpr pwLineQueryOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwLineQueryOpr.opName = "GVP_QueryOper.LineQuery";
            pwLineQueryOpr.IP = m_clientIP;

            // Sent with mode argument 2.
            return SocketOper2.Send(pwLineQueryOpr, m_ip, m_port, 2);
        }
        /// <summary>
        /// 查询附表数据
        /// </summary>
        public void AuxQueryByAuxCon()
        {
        }

        /// <summary>
        /// 给定图层编号和附表属性查询条件，返回符合条件的附表记录信息
        /// </summary>
        public List<long> QueryAuxDataIDs(string mapName, int layerId, string relationshipTableName, string objectIds, string queryGeometryType, Geometry queryGeometry, string where, string whereAuxData)
        {
            // Finds feature IDs on one layer that have auxiliary records matching whereAuxData,
            // optionally limited by feature IDs, a WHERE condition and a geometry.
            PwAuxQueryByAuxConOpr pwAuxQueryByAuxConOpr = new PwAuxQueryByAuxConOpr();
            // The auxiliary-table condition goes on the outer request; the layer's own condition
            // goes on the layer entry.
            pwAuxQueryByAuxConOpr.strCon = whereAuxData;

            PwQueryLayer pwQueryLayer = new PwQueryLayer();

            pwQueryLayer.layerid = layerId;
            // dataType 3 and subLayer −1 are fixed values sent for every call.
            pwQueryLayer.dataType = 3;
            pwQueryLayer.subLayer = -1;
            // The feature IDs and the WHERE text are passed through unchanged.
            pwQueryLayer.strFeatureIDs = objectIds;
            pwQueryLayer.strCondition = where;

            pwAuxQueryByAuxConOpr.mapName = mapName;
            pwAuxQueryByAuxConOpr.DataLst = new List<PwQueryLayer>() { pwQueryLayer }; //添加查询图层
            // Kept at 1 to match the one-element DataLst.
            pwAuxQueryByAuxConOpr.nCount = 1;//查询图层为一个
            pwAuxQueryByAuxConOpr.bMediaFlg = 0;
            pwAuxQueryByAuxConOpr.bAuxFlg = 0;
            // The auxiliary table is named on the outer request object.
            pwAuxQueryByAuxConOpr.strAuxTableName = relationshipTableName;//设置附表名称

            // The spatial constraint is only set when both a geometry and a type string are given;
            // otherwise no geometry code is sent at all.
            if (queryGeometry != null && !string.IsNullOrEmpty(queryGeometryType))
            {
                // Same mapping as the other queries: 0 becomes 16, codes 1, 2 and 4 copy geometry,
                // and 8 or unknown codes return null.
                pwAuxQueryByAuxConOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
                //根据查询geometry，查询设置空间约束
                if (pwAuxQueryByAuxConOpr.nGeomType == 0)
                {
                    pwAuxQueryByAuxConOpr.nGeomType = 16;
                }
                switch (pwAuxQueryByAuxConOpr.nGeomType)
                {
                    case 16: break;
                    case 1:
                        // Code 1 requires an Extent; any other type makes the next line throw.
                        Extent extent = queryGeometry as Extent;
                        pwAuxQueryByAuxConOpr.rect = new D_Rect()
                        {
                            xmin = extent.xmin,
                            ymin = extent.ymin,
                            xmax = extent.xmax,
                            ymax = extent.ymax
                        };
                        break;
                    case 2:
                        // Code 2 requires a Circle; its centre and radius are copied.
                        Circle circle = queryGeometry as Circle;
                        pwAuxQueryByAuxConOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                        pwAuxQueryByAuxConOpr.dRad = circle.radius;
                        break;
                    case 4:
                        // Code 4 sends only the first ring's x and y values.
                        pwAuxQueryByAuxConOpr.pPolyXY = new List<D_Dot>();
                        Polygon polygon = queryGeometry as Polygon;
                        foreach (List<double> pnts in polygon.rings[0])
                        {
                            pwAuxQueryByAuxConOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                        }
                        pwAuxQueryByAuxConOpr.nPolyLen = pwAuxQueryByAuxConOpr.pPolyXY.Count;
                        break;
                    case 8://全图
                        // Returns null without sending, unlike the empty list returned for a
                        // failed query.
                        return null;
                    default:
                        return null;
                }
            }

            // A failed or empty reply returns this empty list, never null.
            List<long> objectIdList = new List<long>();

            // The private overload sets the operation name and client IP and sends with mode
            // argument 2.
            byte[] responseData = QueryAuxDataIDs(pwAuxQueryByAuxConOpr);
            if (responseData == null)
            {
                return objectIdList;
            }

            // The reply is a comma-separated text list, decoded with the default code page.
            string responseStr = Encoding.Default.GetString(responseData);

            if (string.IsNullOrEmpty(responseStr))
            {
                return objectIdList;
            }

            // Each token is either a single ID or a range "low-high"; for example "3,7-9,12" gives
            // 3, 7, 8, 9 and 12.
            string[] objectIdStrs = responseStr.Split(',');
            for (int i = 0; i < objectIdStrs.Length; i++)
            {
                // Any token containing '-' is read as a range.
                if (objectIdStrs[i].IndexOf('-') > -1)
                {
                    // Convert.ToInt64 throws on text that is not a number, and the exception is
                    // not caught here.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]);
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]);

                    // The range includes both ends, so "7-9" adds three IDs; a range whose low end
                    // is above the high end adds none.
                    for (long j = minId; j <= maxId; j++)
                    {
                        objectIdList.Add(j);
                    }
                }
                else
                {
                    // A plain token is added as one ID.
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            // IDs come out in the order of the reply, with ranges expanded in place.
            return objectIdList;
        }

        /// <summary>
        /// 给定图层编号和附表属性查询条件，返回符合条件的附表记录信息
        /// </summary>
        private byte[] QueryAuxDataIDs(PwAuxQueryByAuxConOpr pwAuxQueryByAuxConOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwAuxQueryByAuxConOpr.opName = "GVP_QueryOper.QueryAuxDataIDs";
            pwAuxQueryByAuxConOpr.IP = m_clientIP;
            // Sent with mode argument 2.
            return SocketOper2.Send(pwAuxQueryByAuxConOpr, m_ip, m_port, 2);
        }



        #region 根据附表记录编号查询附表属性
        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="relationshipTableName">附表名称</param>
        /// <param name="objectIds">附表编号，可以是以逗号隔开的若干个id组成的字符串，表示返回多个指定要素的属性</param>
        public FeatureSet QueryAuxAttByIDs(string mapName, int layerId, string layerName, List<Relationship> relationships, string relationshipTableName, string objectIds)
        {
            // Passes null for outFields, whereas the byte[] overload below passes an empty string.
            return QueryAuxAttByIDs(mapName, layerId, layerName, relationships, relationshipTableName, objectIds, null);
        }
        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="relationshipTableName">附表名称</param>
        /// <param name="objectIds">附表编号，可以是以逗号隔开的若干个id组成的字符串，表示返回多个指定要素的属性</param>
        /// <param name="outFields">返回的属性字段</param>
        public FeatureSet QueryAuxAttByIDs(string mapName, int layerId, string layerName, List<Relationship> relationships, string relationshipTableName, string objectIds, string outFields)
        {
            // Returned empty, with no fields or features, when the reply is null.
            FeatureSet fs = new FeatureSet();

            #region 创建操作请求对象
            // The auxiliary table name, the record IDs and the optional display field list go to
            // the server unchanged.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxTableName = relationshipTableName;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            pwQueryAuxAttOpr.strDisplayFld = outFields;
            #endregion

            // The private overload stamps the operation name and client IP and sends without a
            // mode argument.
            byte[] responseData = QueryAuxAttByIDs(pwQueryAuxAttOpr);
            if (responseData != null)
            {
                try
                {
                    // Decoded with the default code page and stripped of the fixed pattern before
                    // parsing.
                    string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                    xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                    // The reply is wrapped in a civroot element so that several sibling records
                    // form one document.
                    xmlstr = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><civroot>" + xmlstr + "</civroot>";

                    // '$', '&' and '!' are replaced with placeholder text before parsing, and the
                    // placeholders remain in the parsed values; GetDSFromXML uses the same three
                    // replacements.
                    xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                    xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                    xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                    DataSet response = new DataSet();
                    try
                    {
                        // Parsed as an element fragment without a resolver.
                        XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                        reader.XmlResolver = null;
                        response.ReadXml(reader, XmlReadMode.InferSchema);
                    }
                    catch (Exception ex)
                    {
                        // Parse errors are rethrown with the whole XML text, so the failing reply
                        // appears in the exception message.
                        throw new Exception("ReadXmlError : " + ex.Message + ", xmlstr : " + xmlstr);
                    }
                    // A reply that gives no table leaves the set empty instead of failing.
                    if (response.Tables.Count > 0)
                    {
                        // The field list is derived from the parsed columns, not from the
                        // relationships the caller passed in.
                        List<Field> fields = GISServerK9ClientUtils.DataTableColumns2Fields(response.Tables[0].Columns);

                        fs.fieldAliases = new Dictionary<string, string>();
                        foreach (Field field in fields)
                        {
                            // Dictionary.Add throws on a repeated field name, and that exception
                            // ends in the outer catch.
                            fs.fieldAliases.Add(field.name, field.alias);
                        }
                        // The layer ID, layer name and relationships come from the caller, not
                        // from the reply.
                        fs.layerId = layerId;
                        fs.layerName = layerName;
                        fs.fields = fields;
                        fs.relationships = relationships;
                        // Rows are converted with the derived fields and no geometry type.
                        fs.features = GISServerK9ClientUtils.DataTable2Features(response.Tables[0], fields);
                    }
                }
                catch (Exception ex)
                {
                    // Every error, including the ReadXmlError above, is rethrown with a
                    // QueryAuxAttByIDsError prefix, so this overload throws instead of returning
                    // null.
                    throw new Exception("QueryAuxAttByIDsError : " + ex.Message);
                }
            }
            // Holds either the parsed records or an empty set when there was no reply.
            return fs;
        }

        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="relationshipTableName">附表名称</param>
        /// <param name="objectIds">附表编号，可以是以逗号隔开的若干个id组成的字符串，表示返回多个指定要素的属性</param>
        public DataTable QueryAuxAttByIDs(string mapName, string relationshipTableName, int layerId, string objectIds, string outFields)
        {
            #region 创建操作请求对象
            // This overload takes the table name before the layer ID, whereas the byte[] overloads
            // take the layer ID first; the argument types decide which one a call binds to.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxTableName = relationshipTableName;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            pwQueryAuxAttOpr.strDisplayFld = outFields;
            #endregion

            // Sent by the same private overload as the other variants.
            byte[] responseData = QueryAuxAttByIDs(pwQueryAuxAttOpr);
            if (responseData != null)
            {
                // Decoded, stripped of the fixed pattern and wrapped in civroot, but '$', '&' and
                // '!' are not replaced here.
                string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                xmlstr = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><civroot>" + xmlstr + "</civroot>";
                DataSet response = new DataSet();
                XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                reader.XmlResolver = null;
                // There is no try block, so parse errors reach the caller.
                response.ReadXml(reader, XmlReadMode.InferSchema);

                if (response.Tables.Count > 0)
                {
                    // Only the first table is returned.
                    return response.Tables[0];
                }
            }
            // Null both when there is no reply and when the reply has no tables.
            return null;
        }

        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="relationshipTableName">附表名称</param>
        /// <param name="objectIds">附表编号，可以是以逗号隔开的若干个id组成的字符串，表示返回多个指定要素的属性</param>
        public byte[] QueryAuxAttByIDs(string mapName, int layerId, string relationshipTableName, string objectIds)
        {
            // An empty outFields string is passed on to the five-argument overload.
            return QueryAuxAttByIDs(mapName, layerId, relationshipTableName, objectIds, "");
        }
        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="relationshipTableName">附表名称</param>
        /// <param name="objectIds">附表编号，可以是以逗号隔开的若干个id组成的字符串，表示返回多个指定要素的属性</param>
        public byte[] QueryAuxAttByIDs(string mapName, int layerId, string relationshipTableName, string objectIds, string outFields)
        {
            #region 创建操作请求对象
            // Builds the same request as the parsing overloads but returns the raw bytes.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxTableName = relationshipTableName;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            pwQueryAuxAttOpr.strDisplayFld = outFields;
            #endregion

            byte[] responseData = QueryAuxAttByIDs(pwQueryAuxAttOpr);
            // The bytes are returned exactly as the socket layer gave them, or null.
            return responseData;
        }
        /// <summary>
        /// 根据附表记录编号查询附表属性
        /// </summary>
        /// <param name="pwQueryAuxAttOpr">操作请求对象</param>
        /// <returns></returns>
        private byte[] QueryAuxAttByIDs(PwQueryAuxAttOpr pwQueryAuxAttOpr)
        {
            // Stamps the operation name and client IP; every QueryAuxAttByIDs overload sends
            // through this method.
            pwQueryAuxAttOpr.opName = "GVP_QueryOper.QueryAuxAttByIDs";
            pwQueryAuxAttOpr.IP = m_clientIP;
            // Sent with the Send overload that takes no mode argument.
            return SocketOper2.Send(pwQueryAuxAttOpr, m_ip, m_port);
        }
        #endregion
        #endregion

        #region 附(辅)表记录接口

        /// <summary>
        /// The body is empty, so calling it sends nothing and changes nothing.
        /// </summary>
        public void QueryAuxAttByDevIDs(PwQueryAuxAttOpr pwQueryAuxAttOpr)
        {

        }

        #endregion

        #region 根据管点或管线的显隐标识提取设备

        #region （要素ID）查询获取要素属性
        /// <summary>
        /// 属性查询，支持全部返回
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="queryGeometryType">查询几何类型</param>
        /// <param name="queryGeometry">查询几何对象</param>
        /// <param name="conditions">查询条件</param>
        /// <returns>返回查询到的要素集合</returns>
        public List<long> QueryDataIDs(string mapName, int layerId, string conditions, string queryGeometryType, Geometry queryGeometry)
        {
            #region 设置GVP_QueryOper.QueryDataIDs操作请求对象的参数

            // Asks the server for feature IDs only, on one layer, filtered by condition and
            // optional geometry.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = 1; //因为是仅有一个graphicsLayer参与查询，所以图层个数为1

            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            pwQueryLayer.strCondition = conditions;
            // bRtnAll 1 asks for every match, with no record cap.
            pwQueryLayer.bRtnAll = 1;

            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwQueryLayer);
            pwQueryOpr.nQueryType = 0; //默认是属性查询

            //几何类型转换
            pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwQueryOpr.nGeomType == 0)
            {
                pwQueryOpr.nGeomType = 16;
            }
            switch (pwQueryOpr.nGeomType)
            {
                case 16: break;//全图通常也使用Extent对象，将extent设置为整个图层的Extent即可
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = queryGeometry as Extent;
                    pwQueryOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwQueryOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwQueryOpr.dRad = circle.radius;
                    break;
                case 4:
                    // Code 4 sends the first ring's x and y values.
                    pwQueryOpr.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwQueryOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null for code 8, whereas a failed query below returns an empty list.
                    return null;
                default:
                    return null;
            }

            //是否需要返回多媒体数据，是否返回附表数据
            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            // bIsExport stays 0, like the other ID-only queries.
            pwQueryOpr.bIsExport = 0;
            pwQueryOpr.bRcdFlg = 0;//取消返回几何对象，仅仅返回ID
            #endregion

            //创建返回要素ID的容器
            List<long> objectIdList = new List<long>();

            // The private overload stamps the operation name and client IP and sends with mode
            // argument 2.
            byte[] responseData = QueryDataIDs(pwQueryOpr);
            if (responseData == null)//查询过程发生异常，则返回空集合
            {
                return objectIdList;
            }

            // The reply is plain comma-separated text, not XML.
            string responseStr = Encoding.Default.GetString(responseData);//根据返回的字符串转换二进制数据的规则，解析返回的二进制数据

            if (string.IsNullOrEmpty(responseStr))//返回的字符串数据为null或""，则返回空集合
            {
                return objectIdList;
            }
            // For example "1-3,8" becomes 1, 2, 3 and 8.
            string[] objectIdStrs = responseStr.Split(',');//根据查询操作的返回字符串数据规则解析返回的字符串数据以得到返回的要素ID
            for (int i = 0; i < objectIdStrs.Length; i++)//遍历要素ID
            {
                if (objectIdStrs[i].IndexOf('-') > -1) //说明是区段查询要素ID
                {
                    // Convert.ToInt64 throws on any token that is not a number, and nothing here
                    // catches it.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]); //起始字符串中最小要素ID
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]); //起终字符串中最大要素ID

                    // Both ends of the range are included.
                    for (long j = minId; j <= maxId; j++) //将区段范围内的要素ID添加至容器中
                    {
                        objectIdList.Add(j);
                    }
                }
                else // 否则，说明是离散的要素ID，分离出来直接添加至容器中
                {
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            return objectIdList;
        }

        /// <summary>
        /// 属性查询，支持分页查询和按某条件排序
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="queryGeometryType">查询几何类型</param>
        /// <param name="queryGeometry">查询几何对象</param>
        /// <param name="conditions">查询条件</param>
        /// <returns>返回查询到的要素集合</returns>
        public List<long> QuerySortDataIDs(string mapName, int layerId, string conditions, string queryGeometryType, Geometry queryGeometry, string orderByFields, string sortType)
        {
            #region 设置GVP_QueryOper.QueryDataIDs操作请求对象的参数

            // Same ID query as QueryDataIDs, with an optional sort sent on the layer entry.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = 1; //因为是仅有一个graphicsLayer参与查询，所以图层个数为1

            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            pwQueryLayer.strCondition = conditions;
            pwQueryLayer.bRtnAll = 1;
            // The sort is only sent when orderByFields has text; sortType is ignored otherwise.
            if (!string.IsNullOrWhiteSpace(orderByFields))
            {
                pwQueryLayer.strSort = orderByFields;
                // sortType is converted with DBTool.ToInt, and the resulting number is sent as the
                // sort direction.
                pwQueryLayer.bSortType = DBTool.ToInt(sortType);
            }

            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwQueryLayer);
            pwQueryOpr.nQueryType = 0; //默认是属性查询

            //几何类型转换
            pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwQueryOpr.nGeomType == 0)
            {
                pwQueryOpr.nGeomType = 16;
            }
            switch (pwQueryOpr.nGeomType)
            {
                case 16: break;//全图通常也使用Extent对象，将extent设置为整个图层的Extent即可
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = queryGeometry as Extent;
                    pwQueryOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwQueryOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwQueryOpr.dRad = circle.radius;
                    break;
                case 4:
                    // Code 4 sends the first ring's x and y values.
                    pwQueryOpr.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwQueryOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null without sending.
                    return null;
                default:
                    return null;
            }

            //是否需要返回多媒体数据，是否返回附表数据
            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.bIsExport = 0;
            pwQueryOpr.bRcdFlg = 0;//取消返回几何对象，仅仅返回ID
            #endregion

            //创建返回要素ID的容器
            List<long> objectIdList = new List<long>();

            // Uses the same private QueryDataIDs sender and operation name as the unsorted query,
            // so the two differ only in the sort fields.
            byte[] responseData = QueryDataIDs(pwQueryOpr);
            if (responseData == null)//查询过程发生异常，则返回空集合
            {
                return objectIdList;
            }

            // The reply is a comma list of IDs and ranges, decoded with the default code page.
            string responseStr = Encoding.Default.GetString(responseData);//根据返回的字符串转换二进制数据的规则，解析返回的二进制数据

            if (string.IsNullOrEmpty(responseStr))//返回的字符串数据为null或""，则返回空集合
            {
                return objectIdList;
            }
            // For example "5,10-11" gives 5, 10 and 11, in reply order.
            string[] objectIdStrs = responseStr.Split(',');//根据查询操作的返回字符串数据规则解析返回的字符串数据以得到返回的要素ID
            for (int i = 0; i < objectIdStrs.Length; i++)//遍历要素ID
            {
                if (objectIdStrs[i].IndexOf('-') > -1) //说明是区段查询要素ID
                {
                    // Convert.ToInt64 throws on text that is not a number, and the exception is
                    // not caught.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]); //起始字符串中最小要素ID
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]); //起终字符串中最大要素ID

                    for (long j = minId; j <= maxId; j++) //将区段范围内的要素ID添加至容器中
                    {
                        objectIdList.Add(j);
                    }
                }
                else // 否则，说明是离散的要素ID，分离出来直接添加至容器中
                {
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            return objectIdList;
        }

        /// <summary>
        /// 根据操作请求对象查询几何图形的ID
        /// </summary>
        /// <param name="pwQueryOpr">查询请求操作的序列化实体</param>
        /// <returns>返回查询得到的几何图形</returns>
        private byte[] QueryDataIDs(PwQueryOpr pwQueryOpr)
        {
            // Shared by QueryDataIDs and QuerySortDataIDs, so a change here affects both.
            pwQueryOpr.opName = "GVP_QueryOper.QueryDataIDs";
            pwQueryOpr.IP = m_clientIP;
            // Sent with mode argument 2.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 2);
        }

        /// <summary>
        /// 属性查询，仅返回具有附(辅)表数据的记录ID
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="queryGeometryType">查询几何类型</param>
        /// <param name="queryGeometry">查询几何对象</param>
        /// <param name="conditions">查询条件</param>
        /// <returns>返回查询到的要素集合</returns>
        public List<long> QueryDataIDsHasAux(string mapName, int layerId, string conditions, string queryGeometryType, Geometry queryGeometry)
        {
            #region 设置GVP_QueryOper.QueryDataIDsHasAux操作请求对象的参数

            // Same request as QueryDataIDs; only the operation name set in the private sender
            // differs.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = 1; //因为是仅有一个graphicsLayer参与查询，所以图层个数为1

            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            pwQueryLayer.strCondition = conditions;
            // All matches are requested, with no record cap.
            pwQueryLayer.bRtnAll = 1;

            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwQueryLayer);
            pwQueryOpr.nQueryType = 0; //默认是属性查询

            //几何类型转换
            pwQueryOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwQueryOpr.nGeomType == 0)
            {
                pwQueryOpr.nGeomType = 16;
            }
            switch (pwQueryOpr.nGeomType)
            {
                case 16: break;//全图通常也使用Extent对象，将extent设置为整个图层的Extent即可
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = queryGeometry as Extent;
                    pwQueryOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwQueryOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwQueryOpr.dRad = circle.radius;
                    break;
                case 4:
                    // Code 4 sends the first ring's x and y values.
                    pwQueryOpr.pPolyXY = new List<D_Dot>();
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwQueryOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwQueryOpr.nPolyLen = pwQueryOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null for code 8, unlike the empty list for a failed send.
                    return null;
                default:
                    return null;
            }

            //是否需要返回多媒体数据，是否返回附表数据
            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.bIsExport = 0;
            pwQueryOpr.bRcdFlg = 0;//不返回几何对象，仅仅返回ID
            #endregion

            //创建返回要素ID的容器
            List<long> objectIdList = new List<long>();

            // The private overload sends under the QueryDataIDsHasAux operation name with mode
            // argument 2.
            byte[] responseData = QueryDataIDsHasAux(pwQueryOpr);

            if (responseData == null)//查询过程发生异常，则返回空集合
            {
                return objectIdList;
            }

            // The reply uses the same comma and range format as the other ID queries.
            string responseStr = Encoding.Default.GetString(responseData);//根据返回的字符串转换二进制数据的规则，解析返回的二进制数据

            if (string.IsNullOrEmpty(responseStr))//返回的字符串数据为null或""，则返回空集合
            {
                return objectIdList;
            }
            // For example "2,4-5" gives 2, 4 and 5.
            string[] objectIdStrs = responseStr.Split(',');//根据查询操作的返回字符串数据规则解析返回的字符串数据以得到返回的要素ID
            for (int i = 0; i < objectIdStrs.Length; i++)//遍历要素ID
            {
                if (objectIdStrs[i].IndexOf('-') > -1) //说明是区段查询要素ID
                {
                    // Convert.ToInt64 throws on text that is not a number, and nothing here
                    // catches it.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]); //起始字符串中最小要素ID
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]); //起终字符串中最大要素ID

                    for (long j = minId; j <= maxId; j++) //将区段范围内的要素ID添加至容器中
                    {
                        objectIdList.Add(j);
                    }
                }
                else // 否则，说明是离散的要素ID，分离出来直接添加至容器中
                {
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            return objectIdList;
        }

        /// <summary>
        /// 根据图层编号和要素编号查询地物属性集
        /// </summary>
        /// <param name="pwQueryOpr">查询服务操作请求对象，其中包含图层标识编号和地物编号信息</param>
        /// <returns>返回查询到的属性结果集</returns>
        private byte[] QueryDataIDsHasAux(PwQueryOpr pwQueryOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwQueryOpr.opName = "GVP_QueryOper.QueryDataIDsHasAux";
            pwQueryOpr.IP = m_clientIP;
            // Sent with mode argument 2.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port, 2);
        }
        #endregion

        #region 根据要素ID返回要素属性记录集(按要素ID查询得到要素属性)

        /// <summary>
        /// 根据要素ID返回要素属性记录集(按要素ID查询得到要素属性)
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="objectIds">要素ID集合字符串</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="fields">属性字段列表</param>
        /// <param name="layerGeometryType">图层几何类型</param>
        public List<Feature> QueryDataAttByIDs(string mapName, int layerId, string objectIds, List<Field> fields, string layerGeometryType)
        {
            //检测字段列表中是否包含了标识号字段
            Field fera = fields.Find(f => { return f.name == "OID"; });
            // When the caller's list has no OID field, one is inserted at position 0 of that same
            // list, so the change stays after the call.
            if (fera == null)
            {
                // The inserted field is hidden and typed as an OID.
                fields.Insert(0, new Field() { name = "OID", alias = "OID", visible = false, type = "civFieldTypeOID" });
            }

            #region 创建操作请求对象
            // Only the layer, the ID string and the comma-joined display fields are sent.
            PwQueryAttByOIDOpr pwQueryAttByOIDOpr = new PwQueryAttByOIDOpr();
            pwQueryAttByOIDOpr.mapName = mapName;
            pwQueryAttByOIDOpr.nLayerID = layerId;
            pwQueryAttByOIDOpr.strIDs = objectIds;
            foreach (Field field in fields)
            {
                // Field names are joined with commas, for example OID and NAME give "OID,NAME,"
                // and the trailing comma is removed next.
                pwQueryAttByOIDOpr.strDisplayFld += field.name + ",";
            }
            pwQueryAttByOIDOpr.strDisplayFld = pwQueryAttByOIDOpr.strDisplayFld.TrimEnd(',');

            #endregion

            // The private overload stamps the operation name and IP and sends without a mode
            // argument.
            byte[] responseData = QueryDataAttByIDs(pwQueryAttByOIDOpr);
            if (responseData == null)
            {
                return null;
            }
            else
            {
                try
                {
                    // Decoded with the default code page, then stripped of the fixed pattern.
                    string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                    xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                    xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

                    DataSet response = new DataSet();
                    // Parsed as an element fragment without a resolver.
                    XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                    reader.XmlResolver = null;
                    response.ReadXml(reader, XmlReadMode.InferSchema);

                    // Only the first table is converted, using the updated field list and the
                    // layer geometry type.
                    if (response.Tables.Count > 0)
                    {
                        return GISServerK9ClientUtils.DataTable2Features(response.Tables[0], fields, layerGeometryType);
                    }
                    // Null when the reply has no table.
                    return null;
                }
                catch(Exception ex)
                {
                    // Parse errors are logged with the map name, layer ID and requested IDs, and
                    // the call returns null.
                    Logger.Append("QueryDataAttByIDs", "MapServer", 1, "err", "mapName：" + mapName + "nLayerID：" + layerId + "strIDs:" + objectIds + "msg:" + ex.Message, "");
                    return null;
                }
            }
        }

        /// <summary>
        /// Removes every match of the fixed pattern in rex from the decoded reply text; each
        /// XML-reading method calls this before parsing, so the pattern is applied to every reply
        /// that is read as XML.
        /// </summary>
        private string ReplaceHexadecimalSymbols(string txt)
        {
            string rex = "                    ";
            // RegexOptions.Compiled compiles the pattern to IL; Regex.Replace with these options
            // caches the compiled pattern.
            return Regex.Replace(txt, rex, "", RegexOptions.Compiled);
        }

        /// <summary>
        /// 根据图层编号和检索数据编号查询地物属性集
        /// </summary>
        /// <param name="pwQueryAttByOIDOpr">根据图层编号和检索数据编号查询属性操作的请求对象</param>
        /// <returns>返回查询到的属性结果集</returns>
        private byte[] QueryDataAttByIDs(PwQueryAttByOIDOpr pwQueryAttByOIDOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwQueryAttByOIDOpr.opName = "GVP_QueryOper.QueryDataAttByIDs";
            pwQueryAttByOIDOpr.IP = m_clientIP;
            // Sent with the Send overload that takes no mode argument.
            return SocketOper2.Send(pwQueryAttByOIDOpr, m_ip, m_port);
        }
        #endregion
        #region 根据GUID集合字符串返回要素属性记录集
        /// <summary>
        /// 根据GUID集合字符串返回要素属性记录集
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="GUIDs">GUID集合字符串</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="fields">属性字段列表</param>
        /// <param name="layerGeometryType">图层几何类型</param>
        public List<Feature> QueryDataAttByGUIDs(string mapName, int layerId, string GUIDs, List<Field> fields, string layerGeometryType)
        {
            #region 创建操作请求对象
            // Only the layer ID and the GUID string are sent; the field list is used only to
            // convert the reply locally.
            PwAttQueryByGUIDOpr pwAttQueryByGUIDOpr = new PwAttQueryByGUIDOpr();
            pwAttQueryByGUIDOpr.mapName = mapName;
            pwAttQueryByGUIDOpr.nLayerID = layerId;
            pwAttQueryByGUIDOpr.strGUID = GUIDs;
            #endregion
            // The private overload sends under the G_QueryAttByGUIDs operation name.
            byte[] responseData = QueryDataAttByGUIDs(pwAttQueryByGUIDOpr);
            if (responseData == null)
            {
                return null;
            }
            else
            {
                try
                {
                    // Decoded with the default code page and stripped of the fixed pattern.
                    string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                    xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                    xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

                    DataSet response = new DataSet();
                    // Parsed as an element fragment without a resolver.
                    XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                    reader.XmlResolver = null;
                    response.ReadXml(reader, XmlReadMode.InferSchema);

                    if (response.Tables.Count > 0)
                    {
                        // Only the first table is converted, using the caller's fields and
                        // geometry type.
                        return GISServerK9ClientUtils.DataTable2Features(response.Tables[0], fields, layerGeometryType);
                    }
                    return null;

                }
                catch
                {
                    // Every exception ends in null without logging, unlike QueryDataAttByIDs.
                    return null;
                }
            }
        }

        /// <summary>
        /// 根据图层编号和检索数据GUID(全局唯一标志)查询属性集
        /// </summary>
        /// <param name="pwAttQueryByGUIDOpr">根据图层编号和检索数据GUID查询属性操作的请求对象</param>
        /// <returns>返回查询到的属性结果集</returns>
        private byte[] QueryDataAttByGUIDs(PwAttQueryByGUIDOpr pwAttQueryByGUIDOpr)
        {
            // The operation name differs from the method name; it is the name the server receives.
            pwAttQueryByGUIDOpr.opName = "GVP_QueryOper.G_QueryAttByGUIDs";
            pwAttQueryByGUIDOpr.IP = m_clientIP;
            // Sent without a mode argument.
            return SocketOper2.Send(pwAttQueryByGUIDOpr, m_ip, m_port);
        }
        #endregion

        #region 根据字段查询得到其字段的详细值(属性字段取值域)

        /// <summary>
        /// 获取查询取值域服务返回的属性
        /// </summary>
        /// <param name="pwQueryOpr">查询多个取值域操作的请求对象</param>
        /// <returns>返回属性字段值查询数据结果集</returns>
        public byte[] GetDataFldValues(PwQueryOpr pwQueryOpr)
        {
            // The caller's request object is stamped with the operation name and client IP and
            // sent as it is.
            pwQueryOpr.opName = "GVP_QueryOper.GetDataFldValues";
            pwQueryOpr.IP = m_clientIP;
            // Sent without a mode argument, and the raw reply is returned.
            return SocketOper2.Send(pwQueryOpr, m_ip, m_port);
        }

        /// <summary>
        /// 获取查询返回的属性字段的取值域集合
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="field">属性字段</param>
        public List<object> GetDataFldValues(string mapName, int layerId, Field field)
        {
            #region 创建pwQueryOpr请求操作对象
            // Builds a request for the distinct values of one field, over the whole layer.
            PwQueryOpr pwQueryOpr = new PwQueryOpr();

            pwQueryOpr.mapName = mapName;
            pwQueryOpr.nCount = 1;

            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            pwQueryLayer.layerid = layerId;
            pwQueryLayer.strCondition = string.Empty;
            // At most 500 records are requested, since bRtnAll 0 keeps the cap in force.
            pwQueryLayer.nRcdNum = 500;
            pwQueryLayer.bRtnAll = 0;

            pwQueryOpr.DataLst = new List<PwQueryLayer>();
            pwQueryOpr.DataLst.Add(pwQueryLayer);

            pwQueryOpr.nQueryType = 0;

            // Code 16 is set directly, so no geometry is sent.
            pwQueryOpr.nGeomType = 16;

            pwQueryOpr.bSpaceFlg = 0;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.bIsExport = 0;
            pwQueryOpr.bRcdFlg = 0; //不返回几何对象

            // The field name travels in strExtPara, not in a field list.
            pwQueryOpr.strExtPara = field.name; //查询指定字段的取值域

            #endregion


            // Goes through the public sender above.
            byte[] ResponseData = GetDataFldValues(pwQueryOpr); //调用操作请求

            if (ResponseData == null)
            {
                return null;
            }
            else
            {
                // The values come back as one '|'-separated string in the default code page.
                string ResponseStr = Encoding.Default.GetString(ResponseData);
                if (string.IsNullOrEmpty(ResponseStr))
                {
                    return null;
                }
                else
                {
                    //得到查询返回结果
                    string[] DataStr = ResponseStr.Split('|');

                    //创建一个对象容器
                    List<object> fieldValueList = new List<object>();

                    #region 根据字段类型转换返回字段取值域集合并返回

                    // Date, GUID and string fields keep their values as text; empty tokens are
                    // skipped, for example "a||b" gives "a" and "b".
                    if (field.type == "civFieldTypeDate" || field.type == "civFieldTypeGUID" || field.type == "civFieldTypeString")
                    {
                        for (int i = 0; i < DataStr.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(DataStr[i]))
                            {
                                fieldValueList.Add(DataStr[i]); //设置属性值
                            }
                        }
                    }
                    else if (field.type == "civFieldTypeGlobalID" || field.type == "civFieldTypeInteger" || field.type == "civFieldTypeSmallInteger")
                    {
                        for (int i = 0; i < DataStr.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(DataStr[i]))
                            {
                                fieldValueList.Add(Int32.Parse(DataStr[i]));//设置属性值
                            }
                        }
                    }
                    else if (field.type == "civFieldTypeDouble" || field.type == "civFieldTypeSingle")
                    {
                        for (int i = 0; i < DataStr.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(DataStr[i]))
                            {
                                fieldValueList.Add(Double.Parse(DataStr[i]));//设置属性值
                            }
                        }
                    }
                    else
                    {
                        // Any other field type returns null even when values arrived.
                        return null;
                    }
                    // Values keep the order of the reply.
                    return fieldValueList;

                    #endregion
                }
            }
        }
        #endregion

        #region 获得附表数据字段取值域
        /// <summary>
        /// 获得附表数据字段取值域
        /// </summary>
        public void GetAuxDataFldValues()
        {
        }
        #endregion

        #region 其他接口
        /// <summary>
        /// The body is empty and nothing is sent.
        /// </summary>
        public void QueryDataIDsLinkAuxData()
        {
        }
        #endregion


        #region 获取标点点空间(GetPntSpaceByIDs)
        ///<summary>
        /// 获取标点点空间(GetPntSpaceByIDs)
        ///</summary>
        ///<param name="mapName">地图文档名称</param>
        ///<param name="objectIds">对象编号列表</param>
        ///<param name="layerId">图层标识编号</param>
        public List<Feature> QueryPntSpaceByIDs(string mapName, int layerId, string objectIds)
        {
            #region 创建操作请求对象
            // The point-coordinate request reuses the auxiliary-attribute request type, with the
            // feature IDs carried in strAuxIDs.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            #endregion

            // The private overload stamps the operation name and IP and sends without a mode
            // argument.
            byte[] responseData = QueryPntSpaceByIDs(pwQueryAuxAttOpr);
            // A null or empty reply gives null.
            if (responseData == null || responseData.Length < 1)
            {
                return null;
            }
            //处理responseData,转换成集合返回
            string responseStr = Encoding.Default.GetString(responseData);
            // The reply format is "oid;x,y" entries joined by '|', for example
            // "5;100.5,200.25|7;1,2".
            string[] rreStr = responseStr.Split('|');
            List<Feature> features = new List<Feature>();
            foreach (string prrStr in rreStr)
            {
                string[] rrStr = prrStr.Split(';');
                // Entries without exactly one ';' are skipped, including the empty entry left by a
                // trailing '|'.
                if (rrStr.Length != 2)
                {
                    continue;
                }
                Feature feature = new Feature();
                // The first two comma values are x and y; double.Parse throws on text that is not
                // a number, and the exception is not caught.
                string[] frsStr = rrStr[1].Split(',');
                feature.geometry = new MapPoint()
                {
                    x = double.Parse(frsStr[0]),
                    y = double.Parse(frsStr[1])
                };

                feature.attributes = new Dictionary<string, object>();
                // The OID goes into the objectId attribute as an int; no other attributes are set.
                feature.attributes.Add("objectId", int.Parse(rrStr[0]));
                features.Add(feature);
            }
            // In the example, two MapPoints with objectId 5 and 7.
            return features;
        }

        #region 从服务器返回QueryPntSpaceByIDs(GetPntSpaceByIDs)服务返回的结果集
        /// <summary>
        /// 从服务器返回QueryPntSpaceByIDs(GetPntSpaceByIDs)服务返回的结果集PwQueryAuxAttOpr
        /// </summary>
        /// <param name="pwQueryAuxAttOpr">操作请求对象</param>
        /// <returns></returns>
        private byte[] QueryPntSpaceByIDs(PwQueryAuxAttOpr pwQueryAuxAttOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwQueryAuxAttOpr.opName = "GVP_QueryOper.QueryPntSpaceByIDs";
            pwQueryAuxAttOpr.IP = m_clientIP;
            // Sent without a mode argument.
            return SocketOper2.Send(pwQueryAuxAttOpr, m_ip, m_port);
        }
        #endregion
        #endregion

        #region 获取线段空间(GetLinSpaceByIDs)
        /// <summary>
        /// 获取线段空间(GetLinSpaceByIDs)
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="objectIds">对象编号列表</param>
        /// <param name="layerId">图层标识编号</param>
        public List<Feature> QueryLinSpaceByIDs(string mapName, int layerId, string objectIds)
        {
            #region 创建操作请求对象
            // Same request type as the point query, with the feature IDs in strAuxIDs.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            #endregion

            // The private overload sends under the QueryLinSpaceByIDs operation name.
            byte[] bruResponseData = QueryLinSpaceByIDs(pwQueryAuxAttOpr);
            // A null or empty reply gives null.
            if (bruResponseData == null || bruResponseData.Length < 1)
            {
                return null;
            }
            //处理responseData,转换成集合返回
            string responseStr = Encoding.Default.GetString(bruResponseData);
            // Each '|' entry is "oid;dimension;coordinates".
            string[] rreStr = responseStr.Split('|');
            List<Feature> features = new List<Feature>();

            foreach (string prrStr in rreStr)
            {
                string[] rrStr = prrStr.Split(';');
                // Entries without exactly three ';' parts are skipped.
                if (rrStr.Length != 3)
                {
                    continue;
                }
                // Each line becomes a polyline with a single path.
                Polyline polyline = new Polyline();
                polyline.paths = new List<List<List<double>>>();
                List<List<double>> path = new List<List<double>>();

                string[] puString = rrStr[2].Split(',');
                // For dimension "2" the values are read in x,y pairs, for example "9;2;0,0,10,5"
                // gives points (0,0) and (10,5); an odd count of values makes the last read go
                // past the array and throw.
                if (rrStr[1] == "2")//管线二维
                {
                    for (int i = 0; i < puString.Length; i++)
                    {
                        List<double> dots = new List<double>();
                        dots.Add(double.Parse(puString[i]));
                        i = i + 1;//若为管线二维则使用两个double表示一个点
                        dots.Add(double.Parse(puString[i]));
                        path.Add(dots);
                    }
                }
                else if (rrStr[1] == "3")//管线三维
                {
                    // For dimension "3" each pass reads x and y and then the loop step skips z, so
                    // "0,0,1,5,5,2" gives (0,0) and (5,5).
                    for (int i = 0; i < puString.Length; i += 2)
                    {
                        List<double> dots = new List<double>();
                        dots.Add(double.Parse(puString[i]));
                        i = i + 1;//若为管线三维则使用三个double表示一个点
                        dots.Add(double.Parse(puString[i]));
                        path.Add(dots);
                    }
                }
                // A dimension other than "2" or "3" still adds an empty path, so the feature has
                // no points.
                polyline.paths.Add(path);
                Feature feature = new Feature();
                feature.geometry = polyline;
                feature.attributes = new Dictionary<string, object>();
                // The OID is parsed with int.Parse into the objectId attribute.
                feature.attributes.Add("objectId", int.Parse(rrStr[0]));
                features.Add(feature);
            }
            return features;
        }

        #region 从服务器返回QueryLinSpaceByIDs(GetLinSpaceByIDs)服务返回的结果集
        /// <summary>
        /// 从服务器返回QueryLinSpaceByIDs(GetLinSpaceByIDs)服务返回的结果集PwQueryAuxAttOpr
        /// </summary>
        /// <param name="pwQueryAuxAttOpr">操作请求对象</param>
        /// <returns></returns>
        private byte[] QueryLinSpaceByIDs(PwQueryAuxAttOpr pwQueryAuxAttOpr)
        {
            // Stamps the operation name and client IP on the request object.
            pwQueryAuxAttOpr.opName = "GVP_QueryOper.QueryLinSpaceByIDs";
            pwQueryAuxAttOpr.IP = m_clientIP;
            // Sent without a mode argument.
            return SocketOper2.Send(pwQueryAuxAttOpr, m_ip, m_port);
        }
        #endregion
        #endregion


        #region 获取区域空间(GetRegSpaceByIDs)
        /// <summary>
        /// 获取区域空间(GetRegSpaceByIDs)
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="objectIds">对象编号列表</param>
        /// <param name="layerId">图层标识编号</param>
        public List<Feature> QueryRegSpaceByIDs(string mapName, int layerId, string objectIds)
        {
            #region 创建操作请求对象
            // Same request type as the point and line queries.
            PwQueryAuxAttOpr pwQueryAuxAttOpr = new PwQueryAuxAttOpr();
            pwQueryAuxAttOpr.mapName = mapName;
            pwQueryAuxAttOpr.nLayerID = layerId;
            pwQueryAuxAttOpr.strAuxIDs = objectIds;
            #endregion

            // The private overload sends under the QueryRegSpaceByIDs operation name.
            byte[] bruResponseData = QueryRegSpaceByIDs(pwQueryAuxAttOpr);
            // A null or empty reply gives null.
            if (bruResponseData == null || bruResponseData.Length < 1)
            {
                return null;
            }
            //处理responseData,转换成集合返回
            string responseStr = Encoding.Default.GetString(bruResponseData);
            // Each '|' entry is "oid;field;coordinates"; the middle field is not read.
            string[] rreStr = responseStr.Split('|');
            List<Feature> features = new List<Feature>();

            foreach (string prrStr in rreStr)
            {
                string[] rrStr = prrStr.Split(';');
                // Entries without exactly three ';' parts are skipped.
                if (rrStr.Length != 3)
                {
                    continue;
                }
                Polygon polygon = new Polygon();
                polygon.rings = new List<List<List<double>>>();
                List<List<double>> rings = new List<List<double>>();
                // The ring list is added before it is filled, so the polygon holds exactly one
                // ring.
                polygon.rings.Add(rings);

                string[] puString = rrStr[2].Split(',');

                // Values are read in x,y pairs, for example "1,1,4,1,4,4" gives three points; an
                // odd count makes the last read go past the array and throw.
                for (int i = 0; i < puString.Length; i++)
                {
                    List<double> dots = new List<double>();
                    dots.Add(double.Parse(puString[i]));
                    i = i + 1;//使用区域空间表示一个多边形时需要是两个double表示一个点
                    dots.Add(double.Parse(puString[i]));
                    rings.Add(dots);
                }
                Feature feature = new Feature();
                feature.geometry = polygon;
                feature.attributes = new Dictionary<string, object>();
                // The OID is stored as an int in the objectId attribute.
                feature.attributes.Add("objectId", int.Parse(rrStr[0]));
                features.Add(feature);
            }
            return features;
        }

        #region 从服务器返回QueryRegSpaceByIDs(GetRegSpaceByIDs)服务返回的结果集
        /// <summary>
        /// 从服务器返回QueryRegSpaceByIDs(GetRegSpaceByIDs)服务返回的结果集PwQueryAuxAttOpr
        /// </summary>
        /// <param name="pwQueryAuxAttOprr">操作请求对象</param>
        /// <returns></returns>
        private byte[] QueryRegSpaceByIDs(PwQueryAuxAttOpr pwQueryAuxAttOprr)
        {
            // Stamps the operation name and client IP on the request object.
            pwQueryAuxAttOprr.opName = "GVP_QueryOper.QueryRegSpaceByIDs";
            pwQueryAuxAttOprr.IP = m_clientIP;
            // Sent without a mode argument.
            return SocketOper2.Send(pwQueryAuxAttOprr, m_ip, m_port);
        }
        #endregion
        #endregion
        #endregion

        #region 设备查询

        /// <summary>
        /// 根据附表属性条件查询设备
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="auxTableName">附表名称</param>
        /// <param name="auxObjectIds">主要素对象ID，多个用“，”间隔</param>
        /// <param name="record">是否返回附表中相应属性记录ID标识 0-不返回，1-返回</param>
        /// <returns></returns>
        public byte[] DevQueryByAuxInfo(string mapName, string layerId, string auxTableName, string auxObjectIds, int record)
        {
            #region 根据附表属性条件查询设备请求PwDevQueryByAuxInfoOpr
            // Builds and sends the request in one method and returns the raw reply bytes.
            PwDevQueryByAuxInfoOpr pwDevQueryByAuxInfoOpr = new PwDevQueryByAuxInfoOpr();
            pwDevQueryByAuxInfoOpr.opName = "GVP_QueryOper.DevQueryByAuxInfo";
            pwDevQueryByAuxInfoOpr.IP = m_clientIP;

            pwDevQueryByAuxInfoOpr.mapName = mapName;
            // The layer ID arrives as text and is parsed with int.Parse, which throws on text that
            // is not a number.
            pwDevQueryByAuxInfoOpr.nLayerID = int.Parse(layerId);
            pwDevQueryByAuxInfoOpr.strAuxName = auxTableName;
            pwDevQueryByAuxInfoOpr.strArrOIDs = auxObjectIds;
            // record is sent as given; the parameter documentation gives 0 and 1 as its values.
            pwDevQueryByAuxInfoOpr.bRecord = record;
            #endregion
            // Sent without a mode argument.
            byte[] responseData = SocketOper2.Send(pwDevQueryByAuxInfoOpr, m_ip, m_port);
            return responseData;
        }
        /// <summary>
        /// 设备查询，以附表或主表的信息为基础按属性查询，查询条件为设备附加类型或附表各字段值，查询出的信息进行显示；
        /// </summary>
        public void DevQuery()
        {
        }

        /// <summary>
        /// Counts equipment inside a polygon on the given layers and returns the first reply table
        /// as a FeatureSet with every column typed as string.
        /// </summary>
        public FeatureSet DevCollect(string mapName, Polygon polygon, string layerIds)
        {
            #region 创建操作请求对象
            PwEquipmentCollectOpr pwEquipmentCollectOpr = new PwEquipmentCollectOpr();
            pwEquipmentCollectOpr.mapName = mapName;
            pwEquipmentCollectOpr.strCollectLayers = layerIds;

            // The constraint code is fixed at 4, so only the polygon's first ring is sent.
            pwEquipmentCollectOpr.nGeomType = 4;
            pwEquipmentCollectOpr.pPolyXY = new List<D_Dot>();
            // Each point takes the first two values of its list as x and y.
            foreach (List<double> pnts in polygon.rings[0])
            {
                pwEquipmentCollectOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
            }
            pwEquipmentCollectOpr.nPolyLen = pwEquipmentCollectOpr.pPolyXY.Count;
            #endregion

            // Sent through the public DevCollect overload, which stamps the operation name and IP.
            byte[] responseData = DevCollect(pwEquipmentCollectOpr);

            // The reply is decoded and stripped of the fixed pattern, with no null check before
            // decoding.
            string responseStr = Encoding.Default.GetString(responseData);//0 and char0
            responseStr = ReplaceHexadecimalSymbols(responseStr);
            responseStr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

            DataSet response = new DataSet();
            XmlTextReader reader = new XmlTextReader(responseStr, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            // There is no try block, so parse errors reach the caller.
            response.ReadXml(reader, XmlReadMode.InferSchema);

            // A reply without tables gives null.
            if (response.Tables.Count > 0)
            {
                FeatureSet fs = new FeatureSet();
                fs.features = new List<Feature>();
                DataTable dt = response.Tables[0];
                List<Field> fields = new List<Field>();
                fs.fields = fields;
                fs.fieldAliases = new Dictionary<string, string>();
                // One string-typed, visible field is created per column, named after the column.
                foreach (DataColumn dc in dt.Columns)
                {
                    Field field = new Field();
                    field.name = field.alias = dc.ColumnName;
                    field.type = "civFieldTypeString";

                    field.visible = true;
                    fields.Add(field);
                }
                // Field names come from distinct column names, so the alias dictionary gets no
                // duplicate keys.
                foreach (Field f in fields)
                {
                    fs.fieldAliases.Add(f.name, f.alias);
                }

                // Each row becomes a feature with attributes only and no geometry.
                foreach (DataRow dr in dt.Rows)
                {
                    Feature row = new Feature();
                    row.attributes = GISServerK9ClientUtils.DataRow2Dictionary(dr, fields);
                    fs.features.Add(row);
                }
                return fs;
            }
            return null;
        }

        /// <summary>
        /// 给定设备类型列表和查询核实范围，根据查询条件查询统计设备数量
        /// </summary>
        public byte[] DevCollect(PwEquipmentCollectOpr pwEquipmentCollectOpr)
        {
            // Stamps the operation name and client IP on the caller's request object.
            pwEquipmentCollectOpr.opName = "GVP_QueryOper.DevCollect";
            pwEquipmentCollectOpr.IP = m_clientIP;

            // Sent without a mode argument, and the raw reply is returned.
            return SocketOper2.Send(pwEquipmentCollectOpr, m_ip, m_port);
        }

        /// <summary>
        /// 给定多个图层范围，查询设备量，统计数据
        /// </summary>
        /// <param name="geometry">查询范围数据，用于构造PwEquipmentCollectOpr中的rect对象，设备统计的查询范围，查询范围支持一个矩形或多边形</param>
        /// <param name="geometryType">查询范围数据类型，Rect，Polygon</param>
        public FeatureSet EquipmentCollect(string mapName, int layerId, Geometry geometry, string geometryType)
        {
            #region 创建操作请求对象
            // Counts equipment on one layer inside an extent, circle or polygon, and keeps only
            // rows whose statistics column is not "0".
            PwEquipmentCollectOpr pwEquipmentCollectOpr = new PwEquipmentCollectOpr();
            pwEquipmentCollectOpr.mapName = mapName;
            pwEquipmentCollectOpr.nLayerID = layerId;

            // Same code mapping as the queries: 0 becomes 16, and codes 8 or unknown return null
            // before sending.
            pwEquipmentCollectOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
            //根据查询geometry，查询设置空间约束
            if (pwEquipmentCollectOpr.nGeomType == 0)
            {
                pwEquipmentCollectOpr.nGeomType = 16;
            }
            switch (pwEquipmentCollectOpr.nGeomType)
            {
                case 16: break;//全图通常也使用Extent对象，将extent设置为整个图层的Extent即可
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = geometry as Extent;
                    pwEquipmentCollectOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 4:
                    pwEquipmentCollectOpr.pPolyXY = new List<D_Dot>();
                    // Code 4 sends only the first ring's x and y values.
                    Polygon polygon = geometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwEquipmentCollectOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwEquipmentCollectOpr.nPolyLen = pwEquipmentCollectOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null for code 8.
                    return null;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = geometry as Circle;
                    pwEquipmentCollectOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwEquipmentCollectOpr.dRad = circle.radius;
                    break;
                default:
                    return null;
            }
            #endregion

            #region 发送设备统计请求
            // The public sender stamps the operation name and IP.
            byte[] responseData = EquipmentCollect(pwEquipmentCollectOpr);
            #endregion

            #region 解析返回的序列化data对象
            // Every exception below, including decoding a null reply, ends in null.
            try
            {
                string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
                DataSet response = new DataSet();
                // Parsed as an element fragment without a resolver.
                XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                reader.XmlResolver = null;
                response.ReadXml(reader, XmlReadMode.InferSchema);

                if (response.Tables.Count > 0)
                {
                    FeatureSet fs = new FeatureSet();
                    fs.features = new List<Feature>();
                    DataTable dt = response.Tables[0];
                    List<Field> fields = new List<Field>();
                    fs.fields = fields;
                    fs.fieldAliases = new Dictionary<string, string>();

                    // Every column becomes a visible string field named after the column.
                    foreach (DataColumn dc in dt.Columns)
                    {
                        Field field = new Field();
                        field.name = field.alias = dc.ColumnName;
                        field.type = "civFieldTypeString";

                        field.visible = true;
                        fields.Add(field);
                    }
                    foreach (Field f in fields)
                    {
                        fs.fieldAliases.Add(f.name, f.alias);
                    }

                    // The statistics column is the first whose name contains 统计结果.
                    Field statisticsField = fs.fields.Find(fie => fie.name.Contains("统计结果"));

                    foreach (DataRow dr in dt.Rows)
                    {
                        Feature row = new Feature();
                        row.attributes = GISServerK9ClientUtils.DataRow2Dictionary(dr, fields);
                        /*说明：属性为统计结果的值为0是没有意义的*/
                        if (statisticsField != null)
                        {
                            // Rows are added only inside this branch, so when no column name
                            // contains 统计结果 the set comes back with fields and no features.
                            if (row.attributes[statisticsField.name].ToString() != "0")
                            {
                                fs.features.Add(row);
                            }
                            // The continue sits inside the branch, and nothing follows it in the
                            // loop body.
                            continue;
                        }
                    }
                    // Returned with the full field list even when every row was filtered out.
                    return fs;
                }
                return null;
            }
            catch
            {
                return null;
            }
            #endregion
        }

        /// <summary>
        /// 给定设备类型列表和查询核实范围，根据查询条件查询统计设备数量
        /// </summary>
        public byte[] EquipmentCollect(PwEquipmentCollectOpr pwEquipmentCollectOpr)
        {
            // Stamps the operation name and client IP on the caller's request object.
            pwEquipmentCollectOpr.opName = "GVP_QueryOper.EquipmentCollect";
            pwEquipmentCollectOpr.IP = m_clientIP;

            // Sent without a mode argument, and the raw reply is returned.
            return SocketOper2.Send(pwEquipmentCollectOpr, m_ip, m_port);
        }

        /// <summary>
        /// 给定多个图层范围，查询设备量扩展，使用此功能，则用户定义的设备统计查询条件，需要从g_netStatFld.Data中读取
        /// </summary>
        public void EquipmentCollectEx()
        {

        }

        #region 综合计数
        /*
         * "综合计数"有两种含义：
         * 
         * 1. 按字段值求和：通过设定相关参数，用户可完成字段值统计等工作，总长度；
         * 2. 按条件查询管线命名次数
         */

        #region 根据条件查询管线命名次数

        /// <summary>
        /// 按条件查询管线命名次数
        /// </summary>
        /// <param name="queryGeometry">查询图形</param>
        /// <param name="netNames">管线名称，可用逗号隔开，可拆分管点，管线名称，或直接拼出管点线完整图层名称</param>
        /// <param name="fields">字段列表（备查）</param>
        /// <param name="where">查询条件</param>
        /// <returns></returns>
        public List<NetStatResult> DevCollectByNetComField(string mapName, Geometry queryGeometry, string queryGeometryType, string netNames, string fields, string where)
        {
            #region 创建操作请求对象
            // Sends a statistics request for the named pipe networks and parses the delimited
            // reply into one NetStatResult per network.
            PwNetStatOpr pwNetStatOpr = new PwNetStatOpr();
            pwNetStatOpr.mapName = mapName;
            pwNetStatOpr.strNetName = netNames;
            pwNetStatOpr.strStatFld = fields;

            // An empty or null WHERE leaves strCon unset on the request.
            if (!string.IsNullOrEmpty(where))
            {
                pwNetStatOpr.strCon = where;
            }

            // Same code mapping: 0 becomes 16, codes 1, 2 and 4 copy geometry, and 8 or unknown
            // codes return null.
            pwNetStatOpr.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);
            //根据查询geometry，查询设置空间约束
            if (pwNetStatOpr.nGeomType == 0)
            {
                pwNetStatOpr.nGeomType = 16;
            }
            switch (pwNetStatOpr.nGeomType)
            {
                case 16: break;
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = queryGeometry as Extent;
                    pwNetStatOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 4:
                    pwNetStatOpr.pPolyXY = new List<D_Dot>();
                    // Code 4 sends the first ring's x and y values.
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwNetStatOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwNetStatOpr.nPolyLen = pwNetStatOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    return null;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwNetStatOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwNetStatOpr.dRad = circle.radius;
                    break;
                default:
                    return null;
            }
            #endregion

            #region 根据指定请求操作对象发送操作请求，返回结果集
            // Sent under the GVP_StatOper.StatNet operation name with no mode argument.
            byte[] responseData = StatNet(pwNetStatOpr);
            #endregion

            #region 解析返回结果集的序列化数据
            // Decoded with the default code page, with no null check before decoding.
            string responseStr = Encoding.Default.GetString(responseData);

            if (string.IsNullOrEmpty(responseStr))
            {
                return null;
            }
            // Networks are separated by '#'; each is "name$lines@points", for example
            // "N1$D:100,12.5;200,3@M:A,4".
            string[] statNet = responseStr.Split('#');

            if (statNet.Length < 1)
            {
                return null;
            }
            List<NetStatResult> netStatResults = new List<NetStatResult>();
            for (int i = 0; i < statNet.Length; i++)
            {
                // Empty segments, such as one after a trailing '#', are skipped.
                if (string.IsNullOrEmpty(statNet[i]))
                {
                    continue;
                }
                // Entries without exactly one '$' are skipped.
                string[] pStatNet = statNet[i].Split('$');

                if (pStatNet.Length != 2)
                {
                    continue;
                }
                NetStatResult nnet = new NetStatResult();
                // In the example the network name is N1.
                nnet.pipeNetName = pStatNet[0];//设置netStatResult的 管线网名称

                // The part before '@' holds the line statistics and the part after it the point
                // statistics.
                string[] rrtString = pStatNet[1].Split('@');

                // Entries without exactly one '@' are skipped after the name has been read, and
                // the network is not added.
                if (rrtString.Length != 2)
                {
                    continue;
                }
                //point/线
                string point = rrtString[1];
                // Point statistics are '|'-separated "field:value,count;value,count" groups; in
                // the example field M has value A counted 4 times.
                if (!string.IsNullOrEmpty(point))
                {
                    string[] pointStr = point.Split('|');
                    for (int j = 0; j < pointStr.Length; j++)
                    {
                        if (string.IsNullOrEmpty(pointStr[j]))
                        {
                            continue;
                        }
                        // Groups without exactly one ':' are skipped.
                        string[] fieldPnt = pointStr[j].Split(':');
                        if (fieldPnt.Length != 2)
                        {
                            continue;
                        }
                        NetStatPntInfo pntInfo = new NetStatPntInfo();
                        pntInfo.field = fieldPnt[0];

                        // Each ';' item is a "value,count" pair.
                        string[] sumFldValue = fieldPnt[1].Split(';');
                        if (sumFldValue.Length < 1)
                        {
                            continue;
                        }
                        for (int k = 0; k < sumFldValue.Length; k++)
                        {
                            if (string.IsNullOrEmpty(sumFldValue[k]))
                            {
                                continue;
                            }
                            // Pairs that do not have exactly two parts are skipped.
                            string[] fieldValue = sumFldValue[k].Split(',');
                            if (fieldValue.Length != 2)
                            {
                                continue;
                            }
                            NetStatPntFldVueInfo friPntFldVueInfor = new NetStatPntFldVueInfo();
                            friPntFldVueInfor.fldVue = fieldValue[0];
                            // int.Parse throws on a count that is not an integer, and nothing here
                            // catches it.
                            friPntFldVueInfor.nNum = int.Parse(fieldValue[1]);

                            //添加到FldVues
                            pntInfo.pntFldVues.Add(friPntFldVueInfor);
                        }

                        //添加到pntInfor
                        nnet.pntInfos.Add(pntInfo);
                    }
                }

                // Line statistics use the same layout, but the second number of each pair is a
                // length; in the example field D has 100 with length 12.5 and 200 with length 3.
                string line = rrtString[0];
                if (!string.IsNullOrEmpty(line))
                {
                    string[] lineStr = line.Split('|');
                    for (int j = 0; j < lineStr.Length; j++)
                    {
                        if (string.IsNullOrEmpty(lineStr[j]))
                        {
                            continue;
                        }
                        // Groups without exactly one ':' are skipped.
                        string[] fieldLine = lineStr[j].Split(':');
                        if (fieldLine.Length != 2)
                        {
                            continue;
                        }
                        NetStatLineInfo lineInfo = new NetStatLineInfo();
                        lineInfo.field = fieldLine[0];

                        // Each ';' item is a "value,length" pair.
                        string[] sumFldValue = fieldLine[1].Split(';');

                        if (sumFldValue.Length < 1)
                        {
                            continue;
                        }
                        for (int k = 0; k < sumFldValue.Length; k++)
                        {
                            if (string.IsNullOrEmpty(sumFldValue[k]))
                            {
                                continue;
                            }
                            // Pairs that do not have exactly two parts are skipped.
                            string[] fieldValue = sumFldValue[k].Split(',');
                            if (fieldValue.Length != 2)
                            {
                                continue;
                            }
                            NetStatLineFldVueInfo friLineFldVueInfor = new NetStatLineFldVueInfo();
                            friLineFldVueInfor.fldVue = fieldValue[0];
                            // double.Parse uses the current culture and throws on a length that is
                            // not a number.
                            friLineFldVueInfor.nlen = double.Parse(fieldValue[1]);

                            //添加到lineinfo
                            lineInfo.lineFldVues.Add(friLineFldVueInfor);
                        }
                        //添加到nnet
                        nnet.lineInfos.Add(lineInfo);
                    }
                }
                //添加到netStatResults
                netStatResults.Add(nnet);
            }
            //返回按管线的Info集合
            if (netStatResults.Count < 1)
                return null;
            else
                return netStatResults;
            #endregion
        }
        #endregion
        #endregion

        /// <summary>
        /// 获取显示点符号
        /// </summary>
        public void GetDispLabel()
        {
        }

        /// <summary>
        /// 提取网络结果
        /// </summary>
        public void GetNetData()
        {

        }

        /// <summary>
        /// 提取网络信息
        /// </summary>
        public void GetNetDataInfo()
        {
        }

        /// <summary>
        /// 提取道路线上各交叉码位信息
        /// </summary>
        public void GetRoadCrossPos()
        {

        }

        /// <summary>
        /// 主要用于包处理过程中的保活机制，由客户端每隔一段时间发送给服务器
        /// </summary>
        public void G_KeepAlive()
        {
        }

        /// <summary>
        /// 地图区域管线长度统计
        /// </summary>
        public void G_StatFldSumByLocalLin()
        {
        }

        /// <summary>
        /// 属性查询，支持增加排序字段
        /// </summary>
        public void QueryByOIDSX()
        {
        }

        /// <summary>
        /// 按条件导出数据
        /// </summary>
        public void QueryExportSX()
        {
        }

        /// <summary>
        /// 查询指定图层的设备。
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerIds"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<long> QueryDataElemIDs(string mapName, string layerIds, string where)
        {
            // The empty list is returned on failure, never null.
            List<long> objectIdList = new List<long>();
            PwQueryDataElemIDOpr pwQueryDataElemIDOpr = new PwQueryDataElemIDOpr();
            pwQueryDataElemIDOpr.mapName = mapName;
            // Layer IDs and the WHERE text are sent as given.
            pwQueryDataElemIDOpr.strLayerIDs = layerIds;
            pwQueryDataElemIDOpr.strCon = where;

            // The private sender stamps the operation name and IP and sends without a mode
            // argument.
            byte[] responseData = QueryDataElemIDs(pwQueryDataElemIDOpr);

            if (responseData == null)//查询过程发生异常，则返回空集合
            {
                return objectIdList;
            }

            // The reply is a comma list of IDs and ranges in the default code page.
            string responseStr = Encoding.Default.GetString(responseData);//根据返回的字符串转换二进制数据的规则，解析返回的二进制数据

            if (string.IsNullOrEmpty(responseStr))//返回的字符串数据为null或""，则返回空集合
            {
                return objectIdList;
            }

            // For example "4,6-7" gives 4, 6 and 7.
            string[] objectIdStrs = responseStr.Split(',');//根据查询操作的返回字符串数据规则解析返回的字符串数据以得到返回的要素ID

            for (int i = 0; i < objectIdStrs.Length; i++)//遍历要素ID
            {
                if (objectIdStrs[i].IndexOf('-') > -1) //说明是区段查询要素ID
                {
                    // Convert.ToInt64 throws on text that is not a number, and nothing here
                    // catches it.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]); //起始字符串中最小要素ID
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]); //起终字符串中最大要素ID

                    for (long j = minId; j <= maxId; j++) //将区段范围内的要素ID添加至容器中
                    {
                        objectIdList.Add(j);
                    }
                }
                else // 否则，说明是离散的要素ID，分离出来直接添加至容器中
                {
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            return objectIdList;
        }
        #region 查询指定图层的设备。
        /// <summary>
        /// Stamps the operation name and client IP on the request object and sends it without a
        /// mode argument, returning the raw reply.
        /// </summary>
        private byte[] QueryDataElemIDs(PwQueryDataElemIDOpr pwQueryDataElemIDOpr)
        {
            pwQueryDataElemIDOpr.opName = "GVP_QueryOper.QueryDataElemIDs";
            pwQueryDataElemIDOpr.IP = m_clientIP;
            return SocketOper2.Send(pwQueryDataElemIDOpr, m_ip, m_port);
        }
        #endregion

        /// <summary>
        /// 根据设备的ObjectID，获取指定字段 
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerId"></param>
        /// <param name="elementIds">设备列表，逗号隔开</param>
        /// <param name="outFields">需要返回的字段</param>
        public List<Feature> QueryAttByElemIDs(string mapName, int layerId, string elementIds, string outFields)
        {

            // Each comma-separated name becomes a string field; a null outFields makes Split
            // throw.
            string[] outFieldArr = outFields.Split(',');
            List<Field> fields = new List<Field>();
            foreach (string f in outFieldArr)
            {
                // Name and alias are both the requested field name, so the converted attributes
                // use the names exactly as requested.
                fields.Add(new Field() { name = f, alias = f, type = "civFieldTypeString" });
            }

            List<Feature> features = new List<Feature>();
            PwQueryAttByElemIDOpr pwQueryAttByElemIDOpr = new PwQueryAttByElemIDOpr();
            pwQueryAttByElemIDOpr.mapName = mapName;
            pwQueryAttByElemIDOpr.nLayerID = layerId;
            pwQueryAttByElemIDOpr.strElemIDs = elementIds;
            // The same comma-joined field text is sent to the server.
            pwQueryAttByElemIDOpr.strDisplayFlds = outFields;
            // Sent through the public QueryAttByElemIDs overload.
            byte[] responseData = QueryAttByElemIDs(pwQueryAttByElemIDOpr);

            // A null reply gives an empty list.
            if (responseData == null)
            {
                return features;
            }
            else
            {
                string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
                // The reply is stripped of the fixed pattern after decoding.
                xmlstr = ReplaceHexadecimalSymbols(xmlstr);
                xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");

                DataSet response = new DataSet();
                XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                // Parse errors are not caught here and reach the caller.
                reader.XmlResolver = null;
                response.ReadXml(reader, XmlReadMode.InferSchema);

                if (response.Tables.Count > 0)
                {
                    // Only the first table is converted, through the DataTable2Features overload
                    // that takes a boolean.
                    return GISServerK9ClientUtils.DataTable2Features(response.Tables[0], fields, true);
                }
                return features;
            }
        }
        #region 根据设备的ObjectID，获取指定字段
        /// <summary>
        /// 调用服务请求方法返回属性结果集
        /// </summary>
        /// <param name="pwQueryAttByElemIDOpr">根据设备的ObjectID，获取指定字段请求参数</param>
        /// <returns>属性结果集序列化(流)数据</returns>
        public byte[] QueryAttByElemIDs(PwQueryAttByElemIDOpr pwQueryAttByElemIDOpr)
        {
            // Stamps the operation name and client IP on the caller's request object.
            pwQueryAttByElemIDOpr.opName = "GVP_QueryOper.QueryAttByElemIDs";
            pwQueryAttByElemIDOpr.IP = m_clientIP;
            // Sent without a mode argument.
            return SocketOper2.Send(pwQueryAttByElemIDOpr, m_ip, m_port);
        }
        #endregion


        #region 根据管线网类型逐图层统计
        /// <summary>
        /// 参数操作
        /// </summary>
        /// <param name="pwNetStatOpr"></param>
        /// <returns></returns>
        private byte[] StatNet(PwNetStatOpr pwNetStatOpr)
        {
            // The operation lives under GVP_StatOper, not GVP_QueryOper, though it is sent to the
            // same address and port.
            pwNetStatOpr.opName = "GVP_StatOper.StatNet";
            pwNetStatOpr.IP = m_clientIP;

            // Sent without a mode argument.
            return SocketOper2.Send(pwNetStatOpr, m_ip, m_port);

        }
        #endregion


        // 监控报警的设备列表
        /// <summary>
        /// [根据范围查询多媒体设备]
        /// </summary>
        /// <param name="mapName">要查询的地图文件名</param>
        /// <returns></returns>
        public List<long> QueryMediaEqMentIDs(string mapName, int layerId, string queryGeometryType, Geometry queryGeometry)
        {
            // Selects media devices on one layer inside a geometry and returns their IDs.
            PwMediaSelectOpr pwMediaSelectOpr = new PwMediaSelectOpr();
            pwMediaSelectOpr.mapName = mapName;
            pwMediaSelectOpr.nLayerID = layerId;
            // This request names its geometry code nType, not nGeomType, but the same mapping is
            // used.
            pwMediaSelectOpr.nType = GISServerK9ClientUtils.GeometryType2QueryType(queryGeometryType);

            if (pwMediaSelectOpr.nType == 0)
            {
                // A code of 0 becomes 16, which sends no geometry.
                pwMediaSelectOpr.nType = 16;
            }

            switch (pwMediaSelectOpr.nType)
            {
                case 16: break;//全图通常也使用Extent对象，将extent设置为整个图层的Extent即可
                case 1:
                    // Code 1 requires an Extent; any other type makes the next line throw.
                    Extent extent = queryGeometry as Extent;
                    pwMediaSelectOpr.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 4:
                    pwMediaSelectOpr.pPolyXY = new List<D_Dot>();
                    // Code 4 sends the first ring's x and y values.
                    Polygon polygon = queryGeometry as Polygon;
                    foreach (List<double> pnts in polygon.rings[0])
                    {
                        pwMediaSelectOpr.pPolyXY.Add(new D_Dot() { x = pnts[0], y = pnts[1] });
                    }
                    pwMediaSelectOpr.nPolyLen = pwMediaSelectOpr.pPolyXY.Count;
                    break;
                case 8://全图
                    // Returns null for code 8.
                    return null;
                case 2:
                    // Code 2 requires a Circle; its centre and radius are copied.
                    Circle circle = queryGeometry as Circle;
                    pwMediaSelectOpr.center = new D_Dot() { x = circle.x, y = circle.y };
                    pwMediaSelectOpr.dRad = circle.radius;
                    break;
                default:
                    return null;
            }

            //创建返回要素ID的容器
            List<long> objectIdList = new List<long>();

            // Sent under GVP_MediaOpr.SelectMediaDev with mode argument 2.
            byte[] responseData = QueryMediaEqMentIDs(pwMediaSelectOpr);

            if (responseData == null)//查询过程发生异常，则返回空集合
            {
                return objectIdList;
            }

            // The reply is a comma list of IDs and ranges.
            string responseStr = Encoding.Default.GetString(responseData);//根据返回的字符串转换二进制数据的规则，解析返回的二进制数据

            if (string.IsNullOrEmpty(responseStr))//返回的字符串数据为null或""，则返回空集合
            {
                return objectIdList;
            }
            // For example "1,3-4" gives 1, 3 and 4.
            string[] objectIdStrs = responseStr.Split(',');//根据查询操作的返回字符串数据规则解析返回的字符串数据以得到返回的要素ID
            for (int i = 0; i < objectIdStrs.Length; i++)//遍历要素ID
            {
                if (objectIdStrs[i].IndexOf('-') > -1) //说明是区段查询要素ID
                {
                    // Convert.ToInt64 throws on text that is not a number, and the exception is
                    // not caught.
                    long minId = Convert.ToInt64(objectIdStrs[i].Split('-')[0]); //起始字符串中最小要素ID
                    long maxId = Convert.ToInt64(objectIdStrs[i].Split('-')[1]); //起终字符串中最大要素ID

                    for (long j = minId; j <= maxId; j++) //将区段范围内的要素ID添加至容器中
                    {
                        objectIdList.Add(j);
                    }
                }
                else // 否则，说明是离散的要素ID，分离出来直接添加至容器中
                {
                    objectIdList.Add(Convert.ToInt64(objectIdStrs[i]));
                }
            }
            return objectIdList;
        }

        /// <summary>
        /// [根据范围查询多媒体设备]
        /// </summary>
        /// <param name="pwMediaSelectOpr">多媒体设备查询请求对象</param>
        /// <returns></returns>
        private byte[] QueryMediaEqMentIDs(PwMediaSelectOpr pwMediaSelectOpr)
        {
            // Stamps the media operation name and client IP on the request object.
            pwMediaSelectOpr.opName = "GVP_MediaOpr.SelectMediaDev";
            pwMediaSelectOpr.IP = m_clientIP;
            // Sent with mode argument 2.
            return SocketOper2.Send(pwMediaSelectOpr, m_ip, m_port, 2);
        }
        #endregion

        #region 附表查询

        /// <summary>
        /// 根据图层查询附加类型
        /// </summary>
        /// <param name="mapName">地图文档名称</param>
        /// <param name="layerId">图层编号</param>
        public DataSet QueryLayerAuxInfo(string mapName, int layerId)
        {
            // Asks for the auxiliary table information of one layer and returns the parsed
            // DataSet.
            PwGetLayerAuxInfoOpr pwGetLayerAuxInfoOpr = new PwGetLayerAuxInfoOpr();
            pwGetLayerAuxInfoOpr.mapName = mapName;
            pwGetLayerAuxInfoOpr.nLayerID = layerId;

            // This request is sent directly with the GVP_AuxDataOper operation name.
            pwGetLayerAuxInfoOpr.opName = "GVP_AuxDataOper.GetLayerAuxDataInfo";
            pwGetLayerAuxInfoOpr.IP = m_clientIP;
            // Sent without a mode argument.
            byte[] responseData = SocketOper2.Send(pwGetLayerAuxInfoOpr, m_ip, m_port);

            // Decoded without the pattern strip that the other XML readers apply.
            string xmlstr = Encoding.Default.GetString(responseData);//0 and char0
            xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            DataSet dsXmlstr = new DataSet();
            XmlTextReader reader = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            // Parse errors are not caught and reach the caller.
            dsXmlstr.ReadXml(reader, XmlReadMode.InferSchema);
            // The DataSet is returned even when it has no tables, so callers must check
            // Tables.Count.
            return dsXmlstr;
        }

        /// <summary>
        /// 获取当前指定附掉表附表结构
        /// </summary>
        /// <param name="mapServerName">GIS服务器名</param>
        /// <param name="layerId">图层编号</param>
        /// <param name="auxTblName">指定附表名称</param>
        public DataSet GetAuxTblStructOpr(string mapServerName, string layerId, string auxTblName)
        {
            // Fetches an auxiliary table's structure and parses it through GetDSFromXML.
            PwGetAuxTblStructOpr pwGetAuxTblStructOpr = new PwGetAuxTblStructOpr();
            pwGetAuxTblStructOpr.opName = "GVP_AuxDataOper.GetAuxTblStruct";
            pwGetAuxTblStructOpr.strAuxName = auxTblName;
            pwGetAuxTblStructOpr.IP = m_clientIP;
            // The map name comes from the server name's configuration.
            pwGetAuxTblStructOpr.mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
            // The layer ID text is parsed with int.Parse, which throws on text that is not a
            // number.
            pwGetAuxTblStructOpr.nLayerID = int.Parse(layerId);

            byte[] responseData = SocketOper2.Send(pwGetAuxTblStructOpr, m_ip, m_port);

            // An empty DataSet is returned when there is no reply or no text.
            DataSet dsXmlstr = new DataSet();

            string xmlstr = "";
            if (responseData != null && responseData.Length != 0)
            {
                // Decoded over the whole buffer with the default code page.
                xmlstr = Encoding.Default.GetString(responseData, 0, responseData.Length);//0 and char0
            }

            if (string.IsNullOrEmpty(xmlstr))
            {
                return dsXmlstr;
            }
            // GetDSFromXML sets the DataSet to null on a parse error, so this method can return
            // null.
            GetDSFromXML(xmlstr, out dsXmlstr);
            return dsXmlstr;
        }

        /// <summary>
        /// 根据xmlstring获取相应的dataset
        /// </summary>
        /// <param name="xmlstr"></param>
        /// <param name="ds"></param>
        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            // Any failure leaves ds null, and no exception reaches the caller.
            try
            {
                // '$', '&' and '!' are replaced with placeholder text, as in QueryAuxAttByIDs, and
                // the placeholders remain in the parsed values.
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                // Any existing plain declaration is removed, so only the one added below stays.
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                // Every double quote becomes a single quote.
                xmlstr = xmlstr.Replace("\"", "'");
                // A fresh declaration is prefixed after the cleanup.
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                // Parsed as an element fragment without a resolver.
                XmlTextReader xmlsr = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xmlsr.XmlResolver = null;
                // The DataSet is named xmlString.
                ds = new DataSet("xmlString");
                ds.ReadXml(xmlsr, XmlReadMode.InferSchema);
                // The reader is closed only on success; after an exception the catch only sets ds.
                xmlsr.Close();
            }
            catch
            {
                // Every exception maps to a null DataSet.
                ds = null;
            }
        }
        #endregion

    }
}
