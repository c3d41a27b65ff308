/*
 * Serves the query endpoints over map service layers. QueryOfString picks one of several modes:
 * statistics, id lists, features by ids, or attribute and spatial feature queries. The other
 * methods read layer colour settings, query features by GUIDs, list distinct field values, fetch
 * geometries by object ids, and join polylines end to start. Most methods resolve the map service
 * by name, build a QueryOperClient for its GIS server, read layer details for fields and geometry
 * type, and reply with JSON text. The Excel export must run before its download: the first call
 * writes the file into a temp folder and returns its name, and the second serves the file by that
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Drawing;
namespace CityServer.MapServer
{
    /// <summary>
    /// 3，2以上版本使用AspNetCompatibilityRequirements设置，传递元数据需要实现IMetadataExchange
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph =65536000, InstanceContextMode = InstanceContextMode.PerCall)]
    public partial class REST : IREST
    {
        #region REST-仿ArcGIS REST API

        #region 仿ArcGIS

        /// <summary>
        /// Modes are tried in a fixed order: non-empty outStatistics, then returnIdsOnly "true",
        /// returnCountOnly "true", non-empty objectIds, returnDistinctValues "true", and finally
        /// the attribute and spatial query. The method returns raw JSON text rather than a Message.
        /// Any exception inside ends in an empty string, so callers see "" both for errors and for
        /// an unknown service.
        /// </summary>
        public string QueryOfString(string mapServerName
            , string layerId
            , string f
            , string text
            , string geometry
            , string geometryType
            , string inSR
            , string spatialRel
            , string relationParam
            , string where
            , string objectIds
            , string time
            , string outFields
            , string returnGeometry
            , string maxAllowableOffset
            , string geometryPrecision
            , string outSR
            , string returnIdsOnly
            , string returnCountOnly
            ,string orderByFields
            ,string outStatistics                                                                  
            ,string groupByFieldsForStatistics                            
            ,string subsectionFieldsForStatistics
            , string returnZ
            , string returnM
            , string gdbVersion
            , string returnDistinctValues
            ,string encryption
            ,string getAll
            ,string sortType)
        {
            try
            {
                // With encryption "1", where is Base64 of UTF-8 text that was itself URL-encoded,
                // and the three steps undo those layers in that order. For example, "YT0x" decodes
                // to "a=1". Text that is not valid Base64 throws FormatException, which the outer
                // catch turns into "".
                if ("1" == encryption && !string.IsNullOrEmpty(where))
                {
                    byte[] whereCharByte = Convert.FromBase64String(where);
                    where = Encoding.UTF8.GetString(whereCharByte);
                    where = HttpUtility.UrlDecode(where);
                    // The two-byte sequence built here is replaced by an ordinary space throughout
                    // the decoded clause.
                    var byteArry = new byte[] {194, 160 };
                    var sp = Encoding.GetEncoding("UTF-8").GetString(byteArry);
                    //java传过来的不是空格，替换为空格
                    where = where.Replace(sp," ");
                }
                // The check runs whether or not the clause was encoded. A false result throws, so
                // this method answers "".
                if (!DBTool.ProcessSqlStr(where, ""))
                {
                    throw new Exception(where + "：参数中存在非法字符，请修改！");
                }
                //根据mapserver名称，数据源
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // An unknown service name yields an empty string and no GIS call is made.
                if (msi == null)
                    return "";
                QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
                //统计
                if (!string.IsNullOrEmpty(outStatistics))
                {
                    
                    // The statistics branch uses a StatOperClient on the same server. TotalStat
                    // receives the service name as requested, while the query branches below pass
                    // msi.mapName.
                    StatOperClient soc = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
                    Geometry pGeo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry,geometryType);
                    //获取图层当前的查询条件
                    string outsql = "";
                    LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
                    // When text is given it replaces where entirely, and it is matched against the
                    // layer's display field.
                    if (!string.IsNullOrEmpty(text))
                    {
                        //如果没有显示说就是OID = 
                        if (!string.IsNullOrEmpty(pLayerDetail.displayField))
                        {
                            // Doubling single quotes keeps the text inside one SQL string literal.
                            // For example, display field NAME with text O'Brien gives NAME =
                            // 'O''Brien'.
                            outsql = pLayerDetail.displayField + " = '" + text.Replace("'", "''") + "'";
                        }
                        else
                        {
                            long oid;
                            // Without a display field, numeric text becomes an OID test: "42"
                            // gives OID = 42. Non-numeric text gives 1 = 0, which matches no row.
                            outsql = long.TryParse(text, out oid) ? "OID = " + oid : "1 = 0";
                        }
                    }
                    else if (!string.IsNullOrEmpty(where))
                    {
                        outsql = where;
                    }
                    FeatureSet pFeats = null;
                    try
                    {
                        // layerId is parsed with Int32.Parse, so a non-numeric id throws and this
                        // method returns "".
                        pFeats = soc.TotalStat(mapServerName, Int32.Parse(layerId), pGeo, geometryType, outsql,
                            outStatistics, groupByFieldsForStatistics,subsectionFieldsForStatistics);
                        pFeats.layerId = Convert.ToInt32(layerId);
                        pFeats.layerName = pLayerDetail.name;
                        // The first result field whose name contains _计数 or _求和 acts as the count
                        // field. Rows whose value there prints as "0" are dropped: counts 5, 0 and
                        // 2 leave the rows with 5 and 2.
                        var numfield = pFeats.fields.Find(fie => fie.name.Contains("_计数") || fie.name.Contains("_求和"));
                        if (numfield != null)
                        {
                            // The loop walks backwards so that RemoveAt does not shift rows that
                            // have not been checked yet.
                            for (int i = pFeats.features.Count - 1; i >= 0; i--)
                            {
                                Feature feat = pFeats.features[i];
                                if (feat.attributes[numfield.name].ToString() == "0")
                                {
                                    pFeats.features.RemoveAt(i);
                                }
                            }
                        }
                    }
                    catch (GISServerException)
                    {
                        // Only a GIS server error is caught here, and it produces an empty string
                        // just as the outer catch would.
                        return "";
                    }
                    //更改返回值中的feats
                    if(null!=pFeats)
                    {
                        //处理date类型的时间，没必要处理，外层统一转换
                        foreach (Field fd in pFeats.fields)
                        {
                            // Each result field that shares its name with a layer field takes that
                            // field's type. Computed statistic fields with no layer counterpart
                            // keep the type the server gave.
                            var pLayerField = pLayerDetail.fields.Find(_f => _f.name == fd.name);
                            if (pLayerField != null)
                            {
                                fd.type = pLayerField.type;
                            }
                        }
                        return JsonConvert.SerializeObject(pFeats);
                    }
                    else
                    return "";
                }
                //查询ID集合
                else if (returnIdsOnly == "true")
                {
                    string outsql = "";
                    LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
                    // Same text and where rule as the statistics branch.
                    if (!string.IsNullOrEmpty(text))
                    {
                        //如果没有显示说就是OID = 
                        if (!string.IsNullOrEmpty(pLayerDetail.displayField))
                        {
                            outsql = pLayerDetail.displayField + " = '" + text.Replace("'", "''") + "'";
                        }
                        else
                        {
                            long oid;
                            outsql = long.TryParse(text, out oid) ? "OID = " + oid : "1 = 0";
                        }
                    }
                    else if (!string.IsNullOrEmpty(where))
                    {
                        outsql = where;
                    }
                    Geometry pGeo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                    // Ids come back ordered according to orderByFields and sortType.
                    var ids = qoc.QuerySortDataIDs(msi.mapName, Int32.Parse(layerId), outsql, geometryType, pGeo, orderByFields,sortType);
                    string jstoString=JsonConvert.SerializeObject(ids);
                    // The reply has the same {"objectIds":[...], "layerid":n} shape as the hydrant
                    // id query.
                    jstoString = "{\"objectIds\":" + jstoString + ", \"layerid\":" + layerId + "}";
                    return jstoString;
                }
                //查询数量
                else if (returnCountOnly == "true")
                {
                    // A count request returns null, not JSON.
                    return null;
                }
                //根据objectIds查属性
                else if (!string.IsNullOrEmpty(objectIds))
                {
                    // Feature lookup by ids uses only objectIds and outFields; text, where and
                    // geometry are not applied. The objectIds string is passed to the client
                    // unchanged.
                    LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
                    List<Field> pFieldList = GISServerK9ClientUtils.GetFieldsByFilter(outFields, pLayerDetail.fields);

                    FeatureSet pFeats = new FeatureSet();
                    pFeats.fieldAliases = new Dictionary<string, string>();
                    foreach (Field fie in pFieldList)
                    {
                        pFeats.fieldAliases.Add(fie.name, fie.alias);
                    }
                    pFeats.layerId = pLayerDetail.id;
                    pFeats.layerName = pLayerDetail.name;
                    pFeats.fields = pFieldList;
                    pFeats.relationships = pLayerDetail.relationships;
                    pFeats.hasMediaFile = pLayerDetail.hasMediaFile;
                    pFeats.displayFieldName = pLayerDetail.displayField;
                    // As in the other feature sets, the spatial reference is fixed at wkid 4526.
                    pFeats.spatialReference = new SpatialReference() { wkid = 4526 };
                    pFeats.geometryType = pLayerDetail.geometryType;
                    pFeats.features = qoc.QueryDataAttByIDs(msi.mapName, Int32.Parse(layerId), objectIds, pFieldList,
                        pLayerDetail.geometryType);
                    return JsonConvert.SerializeObject(pFeats);
                }
                //根据字段查快
                else if (returnDistinctValues == "true")
                {
                    return null;
                }
                //属性空间查询(返回空间对象时returngeometry为"true")
                else
                {
                    //获取图层当前的查询条件
                    string outsql = "";
                    LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
                    if (!string.IsNullOrEmpty(text))
                    {
                        //如果没有显示说就是OID = 
                        if (!string.IsNullOrEmpty(pLayerDetail.displayField))
                        {
                            outsql = pLayerDetail.displayField + " = '" + text.Replace("'", "''") + "'";
                        }
                        else
                        {
                            long oid;
                            outsql = long.TryParse(text, out oid) ? "OID = " + oid : "1 = 0";
                        }
                    }
                    else if (!string.IsNullOrEmpty(where))
                    {
                        outsql = where;
                    }


                    Geometry pGeo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry,geometryType);

                    List<Field> pFieldList = GISServerK9ClientUtils.GetFieldsByFilter(outFields, pLayerDetail.fields);

                    FeatureSet pFeats = new FeatureSet();
                    pFeats.fieldAliases = new Dictionary<string, string>();
                    foreach (Field fie in pFieldList)
                    {
                        pFeats.fieldAliases.Add(fie.name, fie.alias);
                    }
                    pFeats.fields = pFieldList;
                    pFeats.layerId = pLayerDetail.id;
                    pFeats.layerName = pLayerDetail.name;
                    pFeats.displayFieldName = pLayerDetail.displayField;
                    pFeats.spatialReference = new SpatialReference() { wkid = 4526 };
                    pFeats.geometryType = pLayerDetail.geometryType;
                    // getAll "true" selects AttQueryAll, which also receives the layer name; any
                    // other value uses AttQuery. Geometry is returned unless returnGeometry is
                    // exactly "false", so null keeps it.
                    pFeats.features = getAll =="true"? qoc.AttQueryAll(msi.mapName, Int32.Parse(layerId), pLayerDetail.name, pLayerDetail.geometryType,
                        outsql, pFieldList, geometryType, pGeo, returnGeometry == "false" ? false : true)
                        : qoc.AttQuery(msi.mapName, Int32.Parse(layerId), pLayerDetail.geometryType,
                    outsql, pFieldList, geometryType, pGeo, returnGeometry == "false" ? false : true);

                    string result = "";
                    try
                    {
                        result = JsonConvert.SerializeObject(pFeats);
                    }
                    catch(Exception e)
                    {
                        // The rethrown exception carries the feature count, but it still lands in
                        // the outer catch, so the caller receives "".
                        throw new Exception(string.Format("{0}序列化失败!",pFeats.features.Count) + e.Message);
                    }
                    return result;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion 

        /// <summary>
        /// 地图服务中维护的图层feature（id和颜色框）
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public Message Query3DFlowInfo(string mapServerName)
        {
            string pConnString = ConnectionStringManager.GDBConnectionString;//演示

            // The database name is the second piece when the connection string is split on single
            // quotes: "Server=x;Database='gdb1';" splits into "Server=x;Database=", "gdb1" and
            // ";", giving gdb1. A string with no quote makes the index throw.
            string mpdb_dbname = pConnString.Split('\'')[1];
            string sqlstr = string.Format("select FClsID,Name,模型颜色 from [{0}].[MPDB_FCLS] where  {1}", mpdb_dbname, "模型颜色 IS NOT NULL");
            string pError;
            // Only rows whose 模型颜色 is not null are read. A failed query returns a null Message, as
            // does a result where no row qualifies.
            DataTable pDt = DataBaseHelper.ExecuteDataTable(sqlstr, pConnString, out pError);
            if (pDt == null) return null;
            List<dynamic> lst = new List<dynamic>();
            for (int i = 0; i < pDt.Rows.Count; i++)
            {
                DataRow r = pDt.Rows[i];
                var FClsID = Convert.ToInt64(r["FClsID"]);
                var Name = r["Name"].ToString();
                var c = r["模型颜色"].ToString();
                // A colour value counts only if it has exactly two parts separated by "|" and the
                // second part is non-empty. Other rows are skipped silently.
                var q = c.Split('|');
                if (q.Length != 2) continue;
                if (string.IsNullOrEmpty(q[1])) continue;
                string[] s2 = q[1].Split(',');
                // The second part must be comma-separated numbers that parse as short. Text that
                // does not parse throws, and the request fails.
                short[] s3 = Array.ConvertAll<string, short>(s2, short.Parse);
                // Only the first three numbers are used, as red, green and blue. For example,
                // "x|255,0,128" gives #FF0080.
                string hextring = Rgb216(s3[0], s3[1], s3[2]);
                lst.Add(new d<long, string, string>(FClsID,Name,hextring));
            }
            if (lst.Count < 1) return null;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(lst), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Color.FromArgb builds a colour without a name, so ToHtml returns its hex form: (255, 0,
        /// 128) gives "#FF0080". A component outside 0 to 255 makes FromArgb throw
        /// ArgumentException.
        /// </summary>
        public static string Rgb216(int r, int g, int b)
        {
           return System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(r, g, b));
        }

        public Message QueryAttByGUIDs(string mapServerName
            , string layerId
            , string GUIDs
            )
        {
            //根据mapserver名称，数据源
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());

            LayerDetails pQryLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));


            string pField = "";

            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // The field list comes from GetFieldsByFilter given an empty filter string. Its
            // aliases, types and layer details describe the returned set.
            List<Field> pFieldList = GISServerK9ClientUtils.GetFieldsByFilter(pField, pLayerDetail.fields);
            FeatureSet pFeats = new FeatureSet();
            pFeats.fieldAliases = new Dictionary<string, string>();
            foreach (Field fie in pFieldList)
            {
                pFeats.fieldAliases.Add(fie.name, fie.alias);
            }
            pFeats.fields = pFieldList;
            pFeats.layerId = pLayerDetail.id;
            pFeats.layerName = pLayerDetail.name;
            pFeats.displayFieldName = pLayerDetail.displayField;
            pFeats.spatialReference = new SpatialReference() { wkid = 4526 };
            pFeats.geometryType = pLayerDetail.geometryType;

            // The GUIDs string reaches the query client unchanged. No exception is caught, so
            // client failures reach the host.
            pFeats.features = qoc.QueryDataAttByGUIDs(msi.mapName, Int32.Parse(layerId), GUIDs, pFieldList,
                pQryLayerDetail.geometryType);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(pFeats), "application/json; charset=utf-8");
        }

        public Message QueryAttByGUIDsPost(string mapServerName
            , string layerId
            , Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                // The GUIDs come from a form-encoded body, and the map service and layer come from
                // the address.
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());

                return QueryAttByGUIDs(mapServerName, layerId, nvc["GUIDs"]);
            }

        }




        public Message queryDamagePointCoordinate(String mapServerName, String area)
        {
            string tableName = "DamagePoint";
            // getRowList returns null on a database error, which serializes as JSON null rather
            // than an empty array.
            List<string> result = getRowList(tableName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result),
                    "application/json; charset=utf-8");
            
        }
        /// <summary>
        /// 获取数据库表的结果集，以行数为基本单位
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public List<string> getRowList(String tableName)
        {
            // Only the column 损坏位置 is selected from the given table, and the result rows are read
            // back by column name.
            string sql = "select 损坏位置 from " + tableName;
            string error = "";
            DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out error);
            // A non-empty error text or a missing data set both yield null.
            if (error != "" || ds == null) return null;

            List<String> rowList = new List<String>();

            //真实数据
            foreach (DataTable dt in ds.Tables)
            {
                List<String> columns = new List<string>(dt.Columns.Count);

                //获取列名
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    columns.Add(dt.Columns[i].ColumnName);
                    //获取数据类型
                    Type type = dt.Columns[i].DataType;
                }

                // Every column of every row of every returned table is flattened into one list of
                // strings in row order. With the single selected column, there is one entry per
                // row, and DBNull values become empty strings.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    //循环遍历行生成要素
                    for (int j = 0; j < columns.Count; j++)
                    {
                        string value = dr[columns[j]].ToString();
                        rowList.Add(value);
                    }

                }

            }

            return rowList;

        }

        /// <summary>
        /// 20170919树信息管理统计，导出excel
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="inSR"></param>
        /// <param name="bufDistance"></param>
        /// <param name="text"></param>
        /// <param name="where"></param>
        /// <param name="spatialRel"></param>
        /// <param name="outSR"></param>
        /// <param name="outFields"></param>
        /// <returns></returns>
        public Message QueryExportToExcel(string mapServerName, string layerId, string geometryType
            , string geometry, int inSR, double bufDistance,
            string text, string where, string spatialRel, int outSR,
            string outFields,
            string orderby,
            string encryption)
        {
            // Decoding and checking match QueryOfString, but this method has no catch, so a bad
            // clause or a failed lookup propagates to the host.
            if ("1" == encryption && !string.IsNullOrEmpty(where))
            {
                byte[] whereCharByte = Convert.FromBase64String(where);
                where = Encoding.UTF8.GetString(whereCharByte);
                where = HttpUtility.UrlDecode(where);
                var byteArry = new byte[] {194, 160 };
                var sp = Encoding.GetEncoding("UTF-8").GetString(byteArry);
                //java传过来的不是空格，替换为空格
                where = where.Replace(sp," ");
            }
            if (!DBTool.ProcessSqlStr(where, ""))
            {
                throw new Exception(where + "：参数中存在非法字符，请修改！");
            }
            //根据mapserver名称，数据源
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

            //获取图层当前的查询条件
            string outsql = "";
            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // Same text-over-where rule as QueryOfString, with the same quoting and OID handling.
            if (!string.IsNullOrEmpty(text))
            {
                //如果没有显示说就是OID = 
                if (!string.IsNullOrEmpty(pLayerDetail.displayField))
                {
                    outsql = pLayerDetail.displayField + " = '" + text.Replace("'", "''") + "'";
                }
                else
                {
                    long oid;
                    outsql = long.TryParse(text, out oid) ? "OID = " + oid : "1 = 0";
                }
            }
            else if (!string.IsNullOrEmpty(where))
            {
                outsql = where;
            }


            // This client is built from the service name rather than from the server IP and port.
            // The AttQuery overload called below returns file bytes, and those bytes are written
            // to disk unchanged.
            QueryOperClient qoc = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
            Geometry pGeo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);

            LayerDetails pLayerDetail_1 = msi.GetLayerDetails(Int32.Parse(layerId));
            List<Field> pFieldList = GISServerK9ClientUtils.GetFieldsByFilter(outFields, pLayerDetail_1.fields);
            byte[] fileByte = qoc.AttQuery(msi.mapName, Int32.Parse(layerId), pLayerDetail_1.geometryType,
                outsql, pFieldList, geometryType, pGeo);

            // The name follows the pattern layer name-yyyyMMdd-HHmmss.xls. Two exports of the same
            // layer in the same second therefore write to the same file.
            string fileName = pLayerDetail.name + "-" + DateTime.Now.ToString("yyyyMMdd") + "-"
                              + DateTime.Now.ToString("HHmmss") + ".xls";
            // The export folder sits under AppHome.CityTemp and the solution name, and it is
            // created on first use.
            if (!Directory.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MapServerQueryExport"))
            {
                Directory.CreateDirectory(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MapServerQueryExport");
            }
            File.WriteAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MapServerQueryExport\\"
                + fileName, fileByte);

            // Only the file name is returned; the client passes it to QueryExportToExcelFile to
            // fetch the file.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + fileName + "\"}",
                "application/json; charset=utf-8");
        }
        public Message QueryExportToExcelPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());

                double bufdistance = 0;
                // TryParse leaves 0 for a missing or malformed value. The buffer distance is read
                // from the lowercase key bufdistance.
                Double.TryParse(nvc["bufdistance"], out bufdistance);

                int inSR = 0;
                int.TryParse(nvc["inSR"], out inSR);
                int outSR = 0;
                int.TryParse(nvc["outSR"], out outSR);

                return QueryExportToExcel(mapServerName, layerId, nvc["geometryType"], nvc["geometry"], inSR, bufdistance
                        , nvc["text"], nvc["where"], nvc["spatialRel"], outSR, nvc["outFields"], nvc["orderby"],nvc["encryption"]);
            }
        }
        /// <summary>
        /// 20170919树信息管理统计，导出excel fileStream
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Stream QueryExportToExcelFile(string mapServerName, string id, string fileName)
        {
            // GetFileName drops any directory part, so the lookup is always made inside the export
            // folder.
            if (fileName != null)
                fileName = Path.GetFileName(fileName);

            // The extension is the text after the first dot: "管线-a.xls" gives "xls". A missing
            // file returns a null stream.
            string fileExtension = fileName.Split('.')[1];

            if (!File.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MapServerQueryExport\\" + fileName))
            {
                return null;
            }

            // Only XLS sets the Excel content type and the attachment header. Other extensions are
            // served with the response's default type.
            switch (fileExtension.ToUpper())
            {
                case "XLS":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.ms-excel";
                    WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename=" + fileName);
                    break;
            }

            // The whole file is read into memory and returned as a new MemoryStream.
            return new MemoryStream(File.ReadAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MapServerQueryExport\\" + fileName));
        }

        /// <summary>
        /// 20170919获取当前字段的所有可能值
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public Message queryFieldValues(string mapServerName
            , string layerId
            , string fieldName
            )
        {
            QueryOperClient qoc = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());

            //根据mapserver名称，数据源
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            // The field is matched by exact name and is null when the layer has no such field.
            Field pField = pLayerDetail.fields.Find(f => f.name == fieldName);

            List<dynamic> pResult = qoc.GetDataFldValues(msi.mapName, Int32.Parse(layerId), pField);
            // A null result from the client becomes an empty array, so the reply is always
            // {"fieldValues":[...]}.
            if (pResult == null)
            {
                pResult = new List<dynamic>();
            }
            string resultstr = JsonConvert.SerializeObject(pResult);
            resultstr = "{\"fieldValues\":" + resultstr + "}";
            return WebOperationContext.Current.CreateTextResponse(resultstr,
                    "application/json; charset=utf-8");
        }



        public Message queryFieldValuesEX(string mapServerName
         , string layerIds
         , string fieldName
         , string condition)
        {
            // nFlag stays 1 on success and becomes 0 when input is refused or the catalog lookup
            // reports an error. The reply still carries whatever values were collected.
            int nflag = 1;
            var pResult = new List<dynamic>();
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string[] lyrIdStr = layerIds.Split(',');

            // fieldName must consist only of letters, digits or underscores, because it is placed
            // directly into the SQL text built below.
            if (lyrIdStr.Length < 1
                || string.IsNullOrEmpty(fieldName)
                || !fieldName.All(ch => char.IsLetterOrDigit(ch) || ch == '_')
                || !DBTool.ProcessSqlStr(condition, ""))
            {
                nflag = 0;
            }
            else
            {
                string strLayerWhere = string.Empty;
                for (int i = 0; i < lyrIdStr.Length; i++)
                {
                     LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(lyrIdStr[i]));
                     string layerName = pLayerDetail.name;
                     if (i == 0)
                     {
                         // Layer names are joined into one clause: layers A and B give where Name
                         // = 'A'or Name = 'B'.
                         strLayerWhere = "where Name = '" + pLayerDetail.name + "'";
                     }
                     else
                     {
                         strLayerWhere = strLayerWhere + "or Name = '" + pLayerDetail.name + "'";
                     }
                }

                string resultstr = string.Empty;

                string pConnString = ConnectionStringManager.GetConnString("gdb");

                // The database name starts nine characters after the first lowercase "database"
                // and ends at the next semicolon. Quotes are then trimmed: "database='gdb1';"
                // gives gdb1.
                int idx = pConnString.IndexOf("database");
                string mpdb_dbname = pConnString.Substring(idx + 9, pConnString.IndexOf(";", idx+9) - (idx + 9));
                mpdb_dbname = mpdb_dbname.Trim('\'');
                string sqlstr = string.Format("select FClsID from [{0}].[MPDB_FCLS] {1}", mpdb_dbname, strLayerWhere);

                // The error text is returned through sqlstr itself, so a non-empty value here
                // means the catalog query failed.
                DataTable pDt = DataBaseHelper.ExecuteDataTable(sqlstr, pConnString, out sqlstr);

                if (!string.IsNullOrEmpty(sqlstr))
                {
                    nflag = 0;
                }
                else
                {
                    //如果只有一个图层，这直接查图层属性，否则通过联合视图查询
                    List<long> FClsIDs = new List<long>(lyrIdStr.Length);

                    // Each catalog row contributes one FClsID, and each id names a table MA
                    // followed by that id.
                    for (int i = 0; i < pDt.Rows.Count; i++)
                    {
                        long FClsID = Convert.ToInt64(pDt.Rows[i]["FClsID"]);
                        FClsIDs.Add(FClsID);
                    }

                    string cmdStr = string.Empty;

                    //查询不重复的100个结果
                    

                    if (FClsIDs.Count() == 1)
                    {
                        // With a single layer, the query reads its table directly: id 12 and field
                        // NAME give select distinct top 100 NAME from MA12.
                        if (string.IsNullOrEmpty(condition))
                            cmdStr = string.Format(@"select distinct top 100 {0} from  MA{1} ", fieldName, FClsIDs[0]);
                        else
                            cmdStr = string.Format(@"select distinct top 100 {0} from  MA{1} where {2} ", fieldName, FClsIDs[0], condition);
                    }
                    else
                    {
                        // With several layers, UNION merges the tables and removes duplicates, and
                        // the outer query keeps 100 values. The condition is prefixed with "a.",
                        // so it must begin with a column name: NAME like 'x%' becomes a.NAME like
                        // 'x%'.
                        if (string.IsNullOrEmpty(condition))
                            cmdStr = " SELECT top 100 {0} from({1}) a ";
                        else
                            cmdStr = " SELECT top 100 {0} from({1}) a where a.{2}";

                        string unionTabels = string.Empty;
                        for (int i = 0; i < FClsIDs.Count(); i++)
                        {
                            if (i == 0)
                                unionTabels += string.Format(" SELECT {0} FROM MA{1} ", fieldName, FClsIDs[i]);
                            else
                                unionTabels += string.Format(" UNION SELECT {0} FROM MA{1} ", fieldName, FClsIDs[i]);
                        }
                        if (string.IsNullOrEmpty(condition))
                            cmdStr = string.Format(cmdStr, fieldName, unionTabels);
                        else
                            cmdStr = string.Format(cmdStr, fieldName, unionTabels, condition);
                    }
                    using (System.Data.SqlClient.SqlConnection pConn = new System.Data.SqlClient.SqlConnection(pConnString))
                    {
                        pConn.Open();

                        using (System.Data.SqlClient.SqlCommand pCmd = pConn.CreateCommand())
                        {
                            pCmd.CommandText = cmdStr;

                            using (System.Data.SqlClient.SqlDataReader pReader = pCmd.ExecuteReader())
                            {
                                while (pReader.Read())
                                {
                                    // Values are read by column name, so the selected column must
                                    // be named fieldName. A SqlException from this step propagates
                                    // to the host.
                                    pResult.Add(pReader[fieldName]);
                                }
                            }
                        }
                    }
                }
            }

            string resultstr1 = JsonConvert.SerializeObject(pResult);
            // For example, two values with success give {"fieldValues":["A","B"], "nFlag":1}.
            resultstr1 = "{\"fieldValues\":" + resultstr1 + ", \"nFlag\":" + nflag + "}";
            return WebOperationContext.Current.CreateTextResponse(resultstr1,
                    "application/json; charset=utf-8");
        }

        /// <summary>
        /// 2017年8月9日，附属设施关联 20170724分层分户，用于批处理分层分户时，选择附属要素类
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectIds"></param>
        /// <returns></returns>
        public Message QueryGeometryByObjectIds(string mapServerName, string layerId, string objectIds)
        {
            //根据mapserver名称，数据源
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());

            LayerDetails pLayerDetail = msi.GetLayerDetails(Int32.Parse(layerId));
            List<Feature> pFeats = new List<Feature>();
            // The layer's geometry type decides which spatial query runs, and the objectIds string
            // is passed on unchanged. Any type other than point, polyline or polygon throws.
            if (pLayerDetail.geometryType == "civGeometryPoint")
            {
                pFeats = qoc.QueryPntSpaceByIDs(msi.mapName, Int32.Parse(layerId), objectIds);
            }
            else if (pLayerDetail.geometryType == "civGeometryPolyline") 
            {
                List<Feature> pLineFeatureList = new List<Feature>();
                pFeats = qoc.QueryLinSpaceByIDs(msi.mapName, Int32.Parse(layerId), objectIds);

            }
            else if (pLayerDetail.geometryType == "civGeometryPolygon")
            {
                pFeats = qoc.QueryRegSpaceByIDs(msi.mapName, Int32.Parse(layerId), objectIds);
            }
            else
            {
                throw new Exception("图层类型不支持该查询[Cityinterface]");
            }

            // The reply wraps the features with the layer's geometry type:
            // {"geometryType":"civGeometryPoint","feature":[...]}.
            return WebOperationContext.Current.CreateTextResponse("{\"geometryType\":\"" + pLayerDetail.geometryType + "\",\"feature\":" + JsonConvert.SerializeObject(pFeats) + "}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 2017年8月9日，附属设施关联 20170724分层分户，用于批处理分层分户时，选择附属要素类
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message QueryGeometryByObjectIdsPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // objectIds comes from a form-encoded body, and the map service and layer come
                // from the address.
                return QueryGeometryByObjectIds(mapServerName, layerId, nvc["objectIds"]);
            }
        }



        /// <summary>
        /// 2017年7月12日，水务咨询巡检管理建筑移动端 20170724分层分户，方法内整合破碎的线段
        /// </summary>
        /// <param name="featureList"></param>
        /// <param name="features"></param>
        public void ThinFeatureList(List<Feature> featureList , out List<Feature> features)
        {
            // Joins polylines whose first path ends exactly where another's first path begins,
            // comparing x and y for equality. The input features' geometries are modified in
            // place. A pass that absorbs lines calls the method again on its own output, until a
            // pass leaves the count unchanged. For example, A (0,0)-(1,0) and B (1,0)-(2,0) give
            // one feature A (0,0)-(1,0)-(2,0).
            features = new List<Feature>();
            List<Feature> pLucanFeatures = new List<Feature>();
            List<Feature> pFeatures = new List<Feature>();

            foreach (Feature f1 in featureList)
            {
                Polyline pLine1 = (Polyline)f1.geometry;

                // Features already absorbed into another line are found by objectId and are not
                // visited again.
                Feature feature = pFeatures.Find(t => DBTool.ToInt(t.attributes["objectId"]) == DBTool.ToInt(f1.attributes["objectId"]));
                if (null != feature)
                {
                    continue;
                }
                else if(pLine1.paths[0][0][0] == pLine1.paths[0][pLine1.paths[0].Count-1][0] && pLine1.paths[0][0][1] == pLine1.paths[0][pLine1.paths[0].Count-1][1])
                {
                    // A line whose first and last points coincide is skipped and does not appear
                    // in the output.
                    continue;
                }

                foreach (Feature f2 in featureList)
                {
                    Polyline pLine2 = (Polyline)f2.geometry;
                    // Every feature is compared in list order against the growing line. A match
                    // found later in the list can therefore extend the line again within the same
                    // pass.
                    if (pLine1.paths[0][pLine1.paths[0].Count - 1][0] == pLine2.paths[0][0][0] && pLine1.paths[0][pLine1.paths[0].Count - 1][1] == pLine2.paths[0][0][1])
                    {
                        //修改geometry
                        for (int j = 0; j < pLine2.paths[0].Count; j++)
                        {
                            if (j != 0)
                            {
                                // The first point of the absorbed line is skipped because it
                                // equals the current end point.
                                pLine1.paths[0].Add(pLine2.paths[0][j]);
                            }
                        }
                        f1.geometry = pLine1;
                        pFeatures.Add(f2);
                        // The absorbed line is removed from the output in case it was visited and
                        // added earlier in this pass.
                        features.Remove(f2);
                        pLucanFeatures.Remove(f2);
                    }
                }
                features.Add(f1);
                pLucanFeatures.Add(f1);
            }
            // Unequal counts mean lines were merged in this pass, so another pass runs over the
            // merged list and overwrites features with its result.
            if (pLucanFeatures.Count != featureList.Count)
                ThinFeatureList(pLucanFeatures, out features);
        }
        #endregion
    }
}
