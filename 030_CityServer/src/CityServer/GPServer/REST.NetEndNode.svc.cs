/*
 * Exposes REST operations for pipe network analysis, data quality checks and end-node tracking on
 * a shared partial class, each returning JSON. Most operations take string parameters, parse them
 * into geometries, extents or numbers, and hand them to a per-request GIS client. Each has a Post
 * twin that decodes a url-encoded form body and forwards the named fields. End-node handling edits
 * feature attributes and then logs the change to a SQL table that CheckDB creates on first use.
 * NoticeExport fills rows of an Excel template with feature attributes and writes the result under
 * the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Text;
using System.IO;
using System.Web;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.ExportExcel;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.GPServer
{
    public partial class REST : IREST
    {

        #region 上海漏损服务接口

        public Message GetPiplineintersection(string mapServerName)
        {
            // Builds a new operator each call; only the cache field survives between calls on this
            // REST instance.
            BridaTecIntersectionOpr SHInterOpr = new BridaTecIntersectionOpr();
            // The return value is stored back into bSHDataCache, so whatever cache instance
            // CatchSHData hands back is reused by later calls on this instance.
            bSHDataCache = SHInterOpr.CatchSHData(bSHDataCache);
            List<BridaTecIntersectionOpr.SelfIntersectionPipeResultClass> selfIntersectionResultClassLst = SHInterOpr.GetPiplineSelfIntersection();
            // Serialises the whole result list as one JSON array with an explicit UTF-8 content
            // type.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(selfIntersectionResultClassLst), "application/json; charset=utf-8");
        }

        #endregion

        #region 地图服务

        //爆管分析--专题分析--要素高亮
        public Message HitDetect(string mapServerName, string hitType, string ruleName, string geometry)
        {
            // hitType must be integer text, because int.Parse throws FormatException on anything
            // else and ArgumentNullException when it is missing. Geometry arrives as JSON text and
            // is parsed before the client is called.
            List<Dictionary<string, object>> attsOfFeatures = new HitDetectOperClient(mapServerName).HitDetect(int.Parse(hitType), ruleName, Geometry.fromJSON(geometry));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(attsOfFeatures), "application/json; charset=utf-8");
        }
        public Message HitDetectPost(string mapServerName, Stream requestStream)
        {
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            // ParseQueryString decodes percent escapes and '+' as space, so clients must
            // url-encode geometry JSON in the body. Keys that are absent come back as null and are
            // passed on unchanged.
            System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            return HitDetect(mapServerName, data["hitType"], data["ruleName"], data["geometry"]);
        }

        // GPS经纬度耗氯量计算
        public List<IncidentResult> IncidentOperNew_SP(string mapServerName, string geometry, string imageDisplay, string mapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier)
        {
            // Looks up the map service by name and creates a client tagged with the caller's IP
            // before any parsing, so an unknown service name fails first.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient client = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            MapPoint mapPointGeometry = MapPoint.fromJSON(geometry);

            Extent extent = Extent.fromJSON(mapExtent);

            // Only the first comma-separated value of imageDisplay, the image width in pixels, is
            // used.
            string[] imageDispArr = imageDisplay.Split(',');
            // The ratio is map units per pixel. For example, an extent 1000 units wide on an
            // "800,600" image gives 1.25, and a tolerance of 5 then gives a radius of 6.25.
            double ratio = (extent.xmax - extent.xmin) / double.Parse(imageDispArr[0]);
            double radius = ratio * tolerance;
            // Builds a square search box centred on the clicked point, 2×radius on each side. The
            // y bounds reuse the x-derived ratio, so the box stays square even if the extent and
            // image aspect ratios differ.
            Extent extentTemp = new Extent() { xmin = mapPointGeometry.x - radius, ymin = mapPointGeometry.y - radius, xmax = mapPointGeometry.x + radius, ymax = mapPointGeometry.y + radius };

            // Only the exact lowercase text "true" maps to 1; "True", "1" or null all map to 0.
            int isexactAccInt = isexactAcc == "true" ? 1 : 0;
            return client.IncidentOperNew_SP(mapService, mapPointGeometry, extentTemp, invalidateValves, isexactAccInt, isOpenFlg, barrier);
        }
        public List<IncidentResult> IncidentOperNew_SPPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                // tolerance and isOpenFlg go through int.Parse, so a body missing either key
                // throws ArgumentNullException before the analysis runs.
                return IncidentOperNew_SP(mapServerName, data["geometry"], data["imageDisplay"], data["mapExtent"], data["isexactAcc"], int.Parse(data["tolerance"]), data["invalidateValves"], int.Parse(data["isOpenFlg"]), data["barrier"]);
            }
        }

        // 阿克苏投影坐标系耗氯量计算
        public List<IncidentResult> IncidentOperNew_AKS(string mapServerName, string fGeometry, string sGeometry, string imageDisplay, string fMapExtent, string sMapExtent, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg, string barrier)
        {
            // Handles two incident points, each with its own extent. Both boxes share the image
            // width from imageDisplay and the same pixel tolerance.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient client = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            int isexactAccInt = isexactAcc == "true" ? 1 : 0;
            string[] imageDispArr = imageDisplay.Split(',');

            //获取事故点1的范围
            MapPoint fmapPointGeometry = MapPoint.fromJSON(fGeometry);
            Extent fextent = Extent.fromJSON(fMapExtent);
            // Same units-per-pixel step as the single-point version, here applied to the first
            // extent. A 2000-unit extent on a 1000-pixel image with tolerance 3 gives a radius of
            // 6.
            double fratio = (fextent.xmax - fextent.xmin) / double.Parse(imageDispArr[0]);
            double fradius = fratio * tolerance;
            Extent fextentTemp = new Extent() { xmin = fmapPointGeometry.x - fradius, ymin = fmapPointGeometry.y - fradius, xmax = fmapPointGeometry.x + fradius, ymax = fmapPointGeometry.y + fradius };

            //获取事故点2的范围
            MapPoint smapPointGeometry = MapPoint.fromJSON(sGeometry);
            Extent sextent = Extent.fromJSON(sMapExtent);
            // The second radius can differ from the first because it uses the second extent's
            // width.
            double sratio = (sextent.xmax - sextent.xmin) / double.Parse(imageDispArr[0]);
            double sradius = sratio * tolerance;
            Extent sextentTemp = new Extent() { xmin = smapPointGeometry.x - sradius, ymin = smapPointGeometry.y - sradius, xmax = smapPointGeometry.x + sradius, ymax = smapPointGeometry.y + sradius };


            // Arguments go first point, second point, first box, second box, matching the order
            // built above.
            return client.IncidentOperNew_AKS(mapService, fmapPointGeometry, smapPointGeometry, fextentTemp, sextentTemp, invalidateValves, isexactAccInt, isOpenFlg, barrier);
        }
        public List<IncidentResult> IncidentOperNewPost_AKS(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return IncidentOperNew_AKS(mapServerName, data["fGeometry"], data["sGeometry"], data["imageDisplay"], data["fMapExtent"], data["sMapExtent"], data["isexactAcc"], int.Parse(data["tolerance"]), data["invalidateValves"], int.Parse(data["isOpenFlg"]), data["barrier"]);
            }
        }

        // 上海耗氯量计算
        public List<IncidentResult> IncidentOperNew_SH(string mapServerName, string layerID, string ObjID, string isexactAcc, int tolerance, string invalidateValves, int isOpenFlg)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient client = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            int isexactAccInt = isexactAcc == "true" ? 1 : 0;
            // Unlike the point-based variants, the incident feature is chosen by layer and object
            // id. Both ids go through long.Parse, which throws on non-numeric or missing text.
            return client.IncidentOperNew_SH(mapService, long.Parse(layerID), long.Parse(ObjID), invalidateValves, isexactAccInt, isOpenFlg);
        }

        public List<IncidentResult> IncidentOperNewPost_SH(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                // This variant reads no geometry or extent fields from the body, only ids and
                // flags.
                return IncidentOperNew_SH(mapServerName, data["layerID"], data["ObjID"], data["isexactAcc"], int.Parse(data["tolerance"]), data["invalidateValves"], int.Parse(data["isOpenFlg"]));
            }
        }

        //有压分析--管中压力计算
        public List<IncidentResult> MidPressOperEx(string mapServerName, string geoPoint, string imageDisplay, string mapExtent, int tolerance, string invalidateValves, string bControlPress, string layerIDs)
        {
            // The point and extent are parsed before the service lookup, so malformed JSON fails
            // before any client is created.
            MapPoint mapPointGeometry = MapPoint.fromJSON(geoPoint);
            Extent extent = Extent.fromJSON(mapExtent);

            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient client = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());

            string[] imageDispArr = imageDisplay.Split(',');
            // Same pick-box calculation as the incident operations: extent width ÷ image width ×
            // tolerance gives the half-size of the box.
            double ratio = (extent.xmax - extent.xmin) / double.Parse(imageDispArr[0]);
            double radius = ratio * tolerance;
            Extent extentTemp = new Extent() { xmin = mapPointGeometry.x - radius, ymin = mapPointGeometry.y - radius, xmax = mapPointGeometry.x + radius, ymax = mapPointGeometry.y + radius };

            // These two checks together leave bControlPressInt at 1 only for the exact text
            // "true". Null, empty or "True" all end at 0.
            int bControlPressInt = 0;
            if (!string.IsNullOrEmpty(bControlPress))
                bControlPressInt = 1;
            if (bControlPressInt == 1 && bControlPress != "true")
                bControlPressInt = 0;

            // When no layer ids are sent, the code defaults to every layer from GetRQLayers,
            // joined with commas. For example, layers 3 and 7 become "3,7".
            if (string.IsNullOrEmpty(layerIDs))
            {
                List<int> layerIDsTemp = new List<int>();
                foreach (LayerInfo layer in mapService.GetRQLayers())
                {
                    layerIDsTemp.Add(layer.id);
                }
                layerIDs = string.Join(",", layerIDsTemp);
            }
            // GetRQLayers is called a second time here, so the client receives both the id string
            // and the layer objects.
            return client.MidPressOperEx(mapService, layerIDs, mapService.GetRQLayers(), mapPointGeometry, extentTemp, invalidateValves, bControlPressInt);
        }
        public List<IncidentResult> MidPressOperExPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return MidPressOperEx(mapServerName, data["geoPoint"], data["imageDisplay"], data["mapExtent"], int.Parse(data["tolerance"]), data["invalidateValves"], data["bControlPress"], data["layerIDs"]);
            }
        }

        // 管网末梢点查询
        public Message NetEndNodQuery(string mapServerName, string geometry, string where, string orderBy, string requestXls)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient client = new ProfileMapClient(mapService, ClientInfo.GetClientIP());
            // Only the exact text "true" selects the Excel branch; any other value returns the
            // query result as JSON.
            if (!string.IsNullOrEmpty(requestXls) && requestXls == "true")
            {
                byte[] xlsBytes = client.NetEndNodQuery_ExportXls(mapService, Geometry.fromJSON(geometry), where, orderBy);
                // The timestamp has one-second resolution and uses local server time in the file
                // name.
                string fileName = "NetEndNodQuery" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
                // The folder is created on demand under CityTemp\SolutionName\NetEndNodQuery
                // before the bytes are written.
                string folderPath = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "NetEndNodQuery");
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                File.WriteAllBytes(Path.Combine(folderPath, fileName), xlsBytes);
                // Returns a path relative to the solution temp folder rather than the file bytes.
                // The name contains only fixed text and digits, so building the JSON by
                // concatenation needs no escaping.
                return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"NetEndNodQuery/" + fileName + "\"}", "application/json; charset=utf-8");
            }
            else
            {
                NetEndNodQueryResult netEndNodeQueryResult = client.NetEndNodQuery(mapService, Geometry.fromJSON(geometry), where, orderBy);
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(netEndNodeQueryResult), "application/json; charset=utf-8");
            }
        }
        public Message NetEndNodQueryPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return NetEndNodQuery(mapServerName, data["geometry"], data["where"], data["orderBy"], data["requestXls"]);
            }
        }

        //管网末梢点处理
        public Message NetEndNodeHandle(string mapServerName, string layerId, string objectId, string dealMan, string dealManField, string dealTime, string dealTimeField, string dealState, string dealStateField)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient client = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());

            // Field names and values are collected in parallel lists, so the same index pairs a
            // field with its value. Empty values are skipped together with their field name.
            List<string> fieldStringList = new List<string>();
            List<string> fieldValueList = new List<string>();
            // For example, dealMan "A", an empty dealTime and dealState "done" produce fields
            // "manField,stateField" and values "A,done".
            if (!string.IsNullOrEmpty(dealMan))
            {
                fieldStringList.Add(dealManField);
                fieldValueList.Add(dealMan);
            }
            if (!string.IsNullOrEmpty(dealTime))
            {
                fieldStringList.Add(dealTimeField);
                fieldValueList.Add(dealTime);
            }
            if (!string.IsNullOrEmpty(dealState))
            {
                fieldStringList.Add(dealStateField);
                fieldValueList.Add(dealState);
            }

            // Both lists are sent as comma-joined strings. A flag of 1 is treated as success, and
            // the history row is written only after the feature edit has gone through.
            PwReturn pwr = client.EditEleAtt(mapService.mapName, int.Parse(layerId), int.Parse(objectId), string.Join(",", fieldStringList), string.Join(",", fieldValueList));
            if (pwr.flag == 1)
            {
                // Ensures the NetEndNode table exists before inserting. Without this, the first
                // insert on a fresh database would fail.
                CheckDB();
                // History is keyed by the layer's display name rather than its numeric id, and the
                // history query looks it up the same way.
                string layerName = mapService.GetLayerDetails(int.Parse(layerId)).name;

                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The parameterised insert leaves the record-time column to its database
                        // default. Values longer than the column widths (20 characters for the
                        // handler and time, 100 for the state) are rejected by SQL Server under
                        // default settings.
                        cmd.CommandText = "insert into NetEndNode(LayerName,OID, 处理人,处理时间,处理状态) values (@LayerName,@OID,@DealMan,@DealTime,@DealState)";
                        // Null inputs are stored as empty strings, so history rows never hold NULL
                        // in these text columns.
                        cmd.Parameters.AddWithValue("@LayerName", layerName ?? "");
                        cmd.Parameters.AddWithValue("@OID", int.Parse(objectId));
                        cmd.Parameters.AddWithValue("@DealMan", dealMan ?? "");
                        cmd.Parameters.AddWithValue("@DealTime", dealTime ?? "");
                        cmd.Parameters.AddWithValue("@DealState", dealState ?? "");
                        cmd.ExecuteNonQuery();
                    }
                }
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true,\"msg\":\"提交成功\"}", "application/json; charset=utf-8");
            }
            else
            {
                // On a failed edit, the client's error message is returned in the fault JSON
                // format and nothing is logged.
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(pwr.errmsg), "application/json; charset=utf-8");
            }
        }
        /// <summary>
        /// layerId comes from the request address, while the remaining values come from the form
        /// body.
        /// </summary>
        public Message NetEndNodeHandlePost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return NetEndNodeHandle(mapServerName, layerId, data["objectId"], data["dealMan"], data["dealManField"], data["dealTime"], data["dealTimeField"], data["dealState"], data["dealStateField"]);
            }
        }

        //处理历史
        public Message NetEndNodeHandleHistory(string mapServerName, string layerId, string objectId)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // Resolves the layer name first; history rows written under a different layer name
            // will not match.
            string layerName = mapService.GetLayerDetails(int.Parse(layerId)).name;
            // Creates the table if needed, so a first history request returns an empty array
            // instead of an SQL error.
            CheckDB();
            List<JObject> docHistoryList = new List<JObject>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open(); using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The query has no ORDER BY, so rows come back in whatever order the server
                    // chooses.
                    cmd.CommandText = "select ID,处理人,处理时间,处理状态 from NetEndNode where LayerName = @LayerName AND OID = @OID";
                    cmd.Parameters.AddWithValue("@LayerName", layerName ?? "");
                    cmd.Parameters.AddWithValue("@OID", int.Parse(objectId));
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            JObject hisItem = new JObject();
                            // ID is converted through its text form to an int. The other columns
                            // are returned as the text stored, so the time appears exactly as
                            // submitted.
                            hisItem.Add("ID", (int)int.Parse(reader["ID"].ToString()));
                            hisItem.Add("处理人", (string)reader["处理人"].ToString());
                            hisItem.Add("处理时间", (string)reader["处理时间"].ToString());
                            hisItem.Add("处理状态", (string)reader["处理状态"].ToString());
                            docHistoryList.Add(hisItem);
                        }
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(docHistoryList), "application/json; charset=utf-8");
        }
        public Message NetEndNodeHandleHistoryPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return NetEndNodeHandleHistory(mapServerName, layerId, data["objectId"]);
            }
        }
        /// <summary>
        /// Checks sysobjects for a user table named NetEndNode and creates it only when the count
        /// is 0. Each call opens its own connection, so callers need not hold one open.
        /// </summary>
        private void CheckDB()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[NetEndNode]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    object result = cmd.ExecuteScalar();
                    if (int.Parse(result.ToString()) == 0)
                    {
                        // ID is an identity column, and the record-time column defaults to
                        // getdate(), so each row is stamped at insert time even though the insert
                        // never sets it.
                        cmd.CommandText = @"CREATE TABLE [dbo].[NetEndNode](
	                                        [ID] [int] IDENTITY(1,1) NOT NULL,
                                            [LayerName] [nvarchar](50) NULL,
                                            [OID] [int] NULL,
	                                        [处理人] [nvarchar](20) NULL,
	                                        [处理时间] [nvarchar](20) NULL,
	                                        [处理状态] [nvarchar](100) NULL,
                                            [记录时间] [datetime] DEFAULT (getdate())
                                        ) ON [PRIMARY]";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        //爆管分析--导出--需关阀门通知单
        public NoticeExportResult NoticeExport(string mapServerName, string layerId, string objectIds)
        {
            NoticeExportResult result = new NoticeExportResult();
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // This client is built from the service's GIS server address and port rather than from
            // the map service name.
            QueryOperClient client = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());

            string layerCusPlotName = "";
            LayerDetails ld = mapService.GetLayerDetails(int.Parse(layerId));
            // Fields are filtered with an empty name, and the resulting list both drives the
            // attribute query and decides the early failure below.
            List<Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(layerCusPlotName, ld.fields);
            List<Feature> aims = client.QueryDataAttByIDs(mapService.mapName, int.Parse(layerId), objectIds, fields, ld.geometryType);

            // Template and output paths are joined with literal backslashes under ConfigCenter and
            // CityTemp respectively.
            string strTemplateFile = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\爆管分析-需关阀门通知单.xls";
            string strTemplateFolder = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\";
            string strOutFolder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\NoticeExport\\";

            // This check runs after the query, so the query has already executed even when no
            // fields are found. In that case the call returns a failure before the template is
            // opened.
            if (fields.Count < 1)
            {
                result.success = false;
                result.message = "没有找到对应属性";
                return result;
            }

            try
            {
                HSSFWorkbook workbook = null;
                // The template is read fully into the workbook and its stream is closed before any
                // edits, so the template file itself is never written.
                using (FileStream FS = new FileStream(strTemplateFile, FileMode.Open, FileAccess.Read))
                {
                    workbook = new HSSFWorkbook(FS);
                }
                ISheet sheet = workbook.GetSheetAt(0);

                HSSFCellStyle style = (HSSFCellStyle)workbook.CreateCellStyle();
                style.BorderBottom = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;
                style.BorderLeft = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                IFont font = workbook.CreateFont();//创建一个字体样式对象
                font.FontHeightInPoints = (short)9;
                font.Boldweight = (short)500;//设置字体加粗样式

                style.SetFont(font);
                try
                {
                    // Row 12 (zero-based) of the template holds the attribute field names in
                    // columns 0, 1, 3 and 4; column 2 is not filled. Data starts at row 13, so
                    // three features fill rows 13, 14 and 15.
                    int dataIndex = 13;
                    string fieldNameNum = sheet.GetRow(12).GetCell(0).StringCellValue;
                    string fieldNameName = sheet.GetRow(12).GetCell(1).StringCellValue;
                    string fieldNameFlowWay = sheet.GetRow(12).GetCell(3).StringCellValue;
                    string fieldNameMeasures = sheet.GetRow(12).GetCell(4).StringCellValue;

                    for (int i = 0; i < aims.Count; i++)
                    {
                        // The template must already contain these rows and cells, since GetRow
                        // returns null for rows that were never created. A feature lacking one of
                        // the named attributes throws KeyNotFoundException; the catch below turns
                        // either error into a failed result.
                        sheet.GetRow(dataIndex + i).GetCell(0).SetCellValue(aims[i].attributes[fieldNameNum].ToString());
                        sheet.GetRow(dataIndex + i).GetCell(1).SetCellValue(aims[i].attributes[fieldNameName].ToString());
                        sheet.GetRow(dataIndex + i).GetCell(3).SetCellValue(aims[i].attributes[fieldNameFlowWay].ToString());
                        sheet.GetRow(dataIndex + i).GetCell(4).SetCellValue(aims[i].attributes[fieldNameMeasures].ToString());
                    }
                }
                catch (Exception ex)
                {
                    result.success = false;
                    // message is still null at this point, so appending yields just the exception
                    // text.
                    result.message += ex.Message;
                    return result;
                }

                // 导出 Excel 文件
                MemoryStream ms = new MemoryStream();
                // The workbook is serialised to memory first, then written in one call after the
                // output folder is ensured.
                workbook.Write(ms);
                if (!Directory.Exists(strOutFolder)) Directory.CreateDirectory(strOutFolder);
                // The name is built without an extension; ".xls" is added both to the file on disk
                // and to the returned name so the two match.
                string fileName = "爆管分析-阀门启闭通知单-" + (DateTime.Now.ToString("yyyyMMdd-HHmmss"));
                File.WriteAllBytes(strOutFolder + fileName + ".xls", ms.ToArray());

                result.fileName = fileName + ".xls";
                // The caller gets the file name plus the NoticeExport subfolder, relative to
                // CityTemp\SolutionName.
                result.subFolder = "NoticeExport";
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
            // success becomes true only after every step above has completed without an exception.
            result.success = true;
            result.message = "";
            return result;
        }
        public NoticeExportResult NoticeExportPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return NoticeExport(mapServerName, data["layerId"], data["objectIds"]);
            }
        }

        /// <summary>
        /// Serialised back to the caller. On failure, fileName and subFolder stay null and message
        /// carries the error text.
        /// </summary>
        public class NoticeExportResult
        {
            public bool success { set; get; }
            public string fileName { set; get; }
            public string subFolder { set; get; }
            public string message { set; get; }
        }

        // 查找某高程下的溢流水位
        public Message OverFlowInfo(string mapServerName, string dWLevel, string geometry)
        {
            OverFlowInfoClient client = new OverFlowInfoClient(mapServerName);
            List<FeatureSet> featureSetOfRBPSLGDD = client.OverFlowInfo(mapServerName, Convert.ToDouble(dWLevel), Geometry.fromJSON(geometry));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(featureSetOfRBPSLGDD), "application/json; charset=utf-8");
        }
        public Message OverFlowInfoPost(string mapServerName, Stream requestStream)
        {
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            return OverFlowInfo(mapServerName, data["dWLevel"], data["geometry"]);
        }

        //数据质量检查--重叠环检查
        public Message OverlapCheck(string mapServerName, string LayerID, string dTolerance, string bCrossLayer, string bExcludeNeighbour, string bOnlyIsolated, string nGeomType)
        {
            OverlapCheckClient client = new OverlapCheckClient(mapServerName);
            // Convert.ToBoolean accepts "true" or "false" in any case and gives false for null,
            // but throws FormatException for text such as "1". The argument named nGeomType is
            // parsed as geometry JSON.
            List<string> errorFeatureIDList = client.OverlapCheck(mapServerName, LayerID, double.Parse(dTolerance), Convert.ToBoolean(bCrossLayer), Convert.ToBoolean(bExcludeNeighbour),
                Convert.ToBoolean(bOnlyIsolated), Geometry.fromJSON(nGeomType));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(errorFeatureIDList), "application/json; charset=utf-8");
        }
        public Message OverlapCheckPost(string mapServerName, Stream requestStream)
        {
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            // The body key "geometry" fills the nGeomType parameter, so form clients must send the
            // geometry under that key.
            return OverlapCheck(mapServerName, data["LayerID"], data["dTolerance"], data["bCrossLayer"], data["bExcludeNeighbour"], data["bOnlyIsolated"], data["geometry"]);
        }

        //数据质量检查--重叠线检查
        public Message OverlapLineCheck(string mapServerName, string LayerID, string dTolerance, string bCrossLayer, string nGeomType)
        {
            OverlapLineCheckClient client = new OverlapLineCheckClient(mapServerName);
            // double.Parse throws ArgumentNullException when no tolerance is sent, unlike the
            // Convert.ToBoolean call for bCrossLayer, which treats null as false.
            List<string> errorFeatureIDList = client.OverlapLineCheck(mapServerName, LayerID, double.Parse(dTolerance), Convert.ToBoolean(bCrossLayer), Geometry.fromJSON(nGeomType));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(errorFeatureIDList), "application/json; charset=utf-8");
        }
        public Message OverlapLineCheckPost(string mapServerName, Stream requestStream)
        {
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection data = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            // As with the ring check, the form's "geometry" value is what fills nGeomType.
            return OverlapLineCheck(mapServerName, data["LayerID"], data["dTolerance"], data["bCrossLayer"], data["geometry"]);
        }
        #endregion
    }
}
