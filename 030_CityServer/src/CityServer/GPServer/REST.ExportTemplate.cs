/*
 * Implements a partial REST service for pipe-network GIS work. Three batch jobs score pipe health.
 * Each finds a health-result table from a line layer's name plus the suffix 健康检查结果, joins it to
 * the pipe attribute table on GUID, and writes one UPDATE per matched row. Other endpoints forward
 * analysis and print calls to GIS clients, parse the byte buffers they return, and cache files
 * under CityTemp\SolutionName. Every "Post" variant reads a form-encoded body and forwards to its
 * plain counterpart. GetExportTemplateThumbnail only serves PNGs that GetExportTemplateNameList
 * has already written to the ExportTemplate folder, so the name list must be fetched first.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Web;

using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;

using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using CityServer.FileDownload;

using Newtonsoft.Json;

namespace CityServer.GPServer
{
    /// <summary>
    /// REST服务
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// 自动更新系统运行年限
        /// </summary>
        public Message AutoUpdateRunYearHealth(string mapServerName)
        {
            // Scores each pipe by years in service. Any exception stops the run and returns its
            // message. Rows already updated before the failure keep their new values.
            try
            {
                MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // civFeatureTypeJSLine layers are tried first, and civFeatureTypeRQLine layers
                // only when none exist, so one service never mixes both kinds. With neither kind
                // present, the throw below becomes the error response.
                List<LayerInfo> m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
                }
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    throw new Exception("没有可支持的管网图层");
                }
                // Layer display names from the layer details are the keys that GetTableName maps
                // to physical table names below.
                List<string> m_relationTableNameList = new List<string>();
                foreach (LayerInfo m_ll in m_lineLayers)
                {
                    LayerDetails m_ld = mapService.GetLayerDetails(m_ll.id);
                    m_relationTableNameList.Add(m_ld.name);
                }
                // One helper serves all table-name lookups and is disposed once every layer has
                // been processed.
                using (GisDataHelp m_gisHelp = new GisDataHelp())
                {
                    string m_tableName = "";
                    string m_tableNameResult = "";
                    string m_err = "";
                    string m_sql = "";
                    foreach (string m_relationTable in m_relationTableNameList)
                    {
                        // A layer without a matching health-result table is skipped, not treated
                        // as an error.
                        m_tableNameResult = m_gisHelp.GetTableName(m_relationTable + "健康检查结果", ClsType.Pipeline, TableType.Attribute);
                        if (string.IsNullOrEmpty(m_tableNameResult))
                            continue;
                        // A result table that lacks the column being scored is also skipped, so a
                        // partly built schema does not fail the whole run.
                        if (false == DataBaseHelper.ExistColumn(m_tableNameResult, "系统运行年限", ConnectionStringManager.GDBConnectionString,out m_err))
                            continue;
                        m_tableName = m_gisHelp.GetTableName(m_relationTable, ClsType.Pipeline, TableType.Attribute);
                        // The inner join limits the work to pipes that already have a row in the
                        // result table. Pipes missing there are never inserted.
                        m_sql = String.Format("select a.GUID ,a.竣工日期 from {0} a,{1} b where a.GUID=b.GUID",m_tableName,m_tableNameResult);
                        DataTable m_dt = DataBaseHelper.ExecuteDataTable(m_sql, ConnectionStringManager.GDBConnectionString,out m_err);
                        if (m_dt != null && m_dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                // Single quotes are doubled so the GUID text stays inside the
                                // quoted literal of the UPDATE statement.
                                string m_guid = m_dt.Rows[i]["GUID"].ToString().Replace("'", "''");
                                string m_completeYear = m_dt.Rows[i]["竣工日期"].ToString();
                                if (false == string.IsNullOrEmpty(m_completeYear))
                                {
                                    // A non-empty value that Convert.ToDateTime cannot parse
                                    // throws, and that ends the whole run through the catch below.
                                    DateTime m_completeYearTime = Convert.ToDateTime(m_completeYear);
                                    // Only calendar years are compared, so months and days are
                                    // ignored. For example, a completion date in any month of the
                                    // year seven years ago gives 7.
                                    int m_runYear = DateTime.Now.Year - m_completeYearTime.Year;
                                    // Bands: 0–4 years scores 3, 5–9 scores 2, 10–19 scores 1.
                                    // Twenty or more years scores 0, and so does a negative age
                                    // from a completion date in a future year. For example, 7
                                    // falls in the second band and writes 2.
                                    if (m_runYear >= 0 && m_runYear < 5)
                                    {
                                        m_sql = String.Format("update {0} set 系统运行年限=3  where GUID='{1}'", m_tableNameResult, m_guid);
                                    }
                                    else if (m_runYear >= 5 && m_runYear < 10)
                                    {
                                        m_sql = String.Format("update {0} set 系统运行年限=2  where GUID='{1}'", m_tableNameResult, m_guid);
                                    }
                                    else if (m_runYear >= 10 && m_runYear < 20)
                                    {
                                        m_sql = String.Format("update {0} set 系统运行年限=1  where GUID='{1}'", m_tableNameResult, m_guid);
                                    }
                                    else
                                    {
                                        m_sql = String.Format("update {0} set 系统运行年限=0  where GUID='{1}'", m_tableNameResult, m_guid);
                                    }
                                }
                                else
                                {
                                    // A blank completion date gets the lowest score, 0.
                                    m_sql = String.Format("update {0} set 系统运行年限=0  where GUID='{1}'", m_tableNameResult, m_guid);
                                }
                                // Each row is updated with its own statement. The error text in
                                // m_err is overwritten on every call and never reported.
                                int m_result = DataBaseHelper.ExecuteNonQuery(m_sql, ConnectionStringManager.GDBConnectionString, out m_err);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The failure response is the bare exception message, not a JSON object, despite
                // the JSON content type.
                return WebOperationContext.Current.CreateTextResponse(ex.Message, "application/json; charset=utf-8");
            }
            // Reached only when no exception escaped. Skipped layers and rows still count as
            // success.
            return WebOperationContext.Current.CreateTextResponse("更新成功", "application/json; charset=utf-8");
        }
        public Message AutoUpdatePressTestHealth(string mapServerName)
        {
            // Uses the same layer selection, table resolution and join as the run-year job. It
            // writes 上次试压时间 as ten minus the years since completion, floored at 0.
            try
            {
                MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                List<LayerInfo> m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
                }
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    throw new Exception("没有可支持的管网图层");
                }
                List<string> m_relationTableNameList = new List<string>();
                foreach (LayerInfo m_ll in m_lineLayers)
                {
                    LayerDetails m_ld = mapService.GetLayerDetails(m_ll.id);
                    m_relationTableNameList.Add(m_ld.name);
                }
                using (GisDataHelp m_gisHelp = new GisDataHelp())
                {
                    string m_tableName = "";
                    string m_tableNameResult = "";
                    string m_err = "";
                    string m_sql = "";
                    foreach (string m_relationTable in m_relationTableNameList)
                    {
                        m_tableNameResult = m_gisHelp.GetTableName(m_relationTable + "健康检查结果", ClsType.Pipeline, TableType.Attribute);
                        if (string.IsNullOrEmpty(m_tableNameResult))
                            continue;
                        if (false == DataBaseHelper.ExistColumn(m_tableNameResult, "上次试压时间", ConnectionStringManager.GDBConnectionString, out m_err))
                            continue;
                        m_tableName = m_gisHelp.GetTableName(m_relationTable, ClsType.Pipeline, TableType.Attribute);
                        m_sql = String.Format("select a.GUID ,a.竣工日期 from {0} a,{1} b where a.GUID=b.GUID", m_tableName, m_tableNameResult);
                        DataTable m_dt = DataBaseHelper.ExecuteDataTable(m_sql, ConnectionStringManager.GDBConnectionString, out m_err);
                        if (m_dt != null && m_dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                string m_guid = m_dt.Rows[i]["GUID"].ToString().Replace("'", "''");
                                string m_completeYear = m_dt.Rows[i]["竣工日期"].ToString();
                                if (false == string.IsNullOrEmpty(m_completeYear))
                                {
                                    DateTime m_completeYearTime = Convert.ToDateTime(m_completeYear);
                                    int m_runYear = DateTime.Now.Year - m_completeYearTime.Year;
                                    // Examples: 3 years gives 10 − 3 = 7, and 12 years gives 0. A
                                    // future completion year gives a negative age, so −2 years
                                    // gives 12.
                                    int m_preTestResult = 10 - m_runYear > 0 ? 10 - m_runYear : 0;
                                    m_sql = String.Format("update {0} set 上次试压时间={1}  where GUID='{2}'", m_tableNameResult, m_preTestResult, m_guid);
                                }
                                else
                                {
                                    // A blank completion date writes 0, the same as a pipe ten or
                                    // more years old.
                                    m_sql = String.Format("update {0} set 上次试压时间=0  where GUID='{1}'", m_tableNameResult, m_guid);
                                }
                                int m_result = DataBaseHelper.ExecuteNonQuery(m_sql, ConnectionStringManager.GDBConnectionString,out m_err);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                return WebOperationContext.Current.CreateTextResponse(ex.Message, "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("更新成功", "application/json; charset=utf-8");
        }
        public Message AutoUpdateMinDeepHealth(string mapServerName)
        {
            // Scores each pipe by the smaller burial depth of its two end points. Depths are
            // looked up through GetMaiShen in the qualifying point tables.
            try
            {
                MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                List<LayerInfo> m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
                // Node layers are switched to civFeatureTypeRQNode only when the line layers are
                // switched, so the point layers follow the chosen network type.
                List<LayerInfo> m_pointLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeJSNode");
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    m_lineLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
                    m_pointLayers = mapService.GetLayerInfosByCivFeatureType("civFeatureTypeRQNode");
                }
                if (m_lineLayers == null || m_lineLayers.Count < 1)
                {
                    throw new Exception("没有可支持的管网图层");
                }
                List<string> m_relationTableNameList = new List<string>();
                foreach (LayerInfo m_ll in m_lineLayers)
                {
                    LayerDetails m_ld = mapService.GetLayerDetails(m_ll.id);
                    m_relationTableNameList.Add(m_ld.name);
                }
                using (GisDataHelp m_gisHelp = new GisDataHelp())
                {
                    string m_err = "";
                    List<string> m_pointTableNameList = new List<string>();
                    string pTableName = "";
                    string pJugTableName = "";
                    // A point table qualifies only when it has both 埋深 and 本点号. GetMaiShen queries
                    // by those columns, and the list order decides which table wins for a point
                    // number that appears in several.
                    for (int i = 0; i < m_pointLayers.Count; i++)
                    {
                        pTableName = m_gisHelp.GetTableName(m_pointLayers[i].name, ClsType.Pipeline, TableType.Attribute);
                        if (string.IsNullOrEmpty(pTableName))
                            continue;
                        if (false == DataBaseHelper.ExistColumn(pTableName, "埋深", ConnectionStringManager.GDBConnectionString, out m_err))
                            continue;
                        if (false == DataBaseHelper.ExistColumn(pTableName, "本点号", ConnectionStringManager.GDBConnectionString, out m_err))
                            continue;
                        m_pointTableNameList.Add(pTableName);
                    }
                    string m_tableName = "";
                    string m_tableNameResult = "";
                    string m_sql = "";
                    foreach (string m_relationTable in m_relationTableNameList)
                    {
                        m_tableNameResult = m_gisHelp.GetTableName(m_relationTable + "健康检查结果", ClsType.Pipeline, TableType.Attribute);
                        if (string.IsNullOrEmpty(m_tableNameResult))
                            continue;
                        if (false == DataBaseHelper.ExistColumn(m_tableNameResult, "覆盖层最小深度", ConnectionStringManager.GDBConnectionString, out m_err))
                            continue;
                        m_tableName = m_gisHelp.GetTableName(m_relationTable, ClsType.Pipeline, TableType.Attribute);
                        // 本点号 and 上点号 on the pipe are its two end-point numbers. They are matched
                        // against 本点号 in the point tables.
                        m_sql = String.Format("select a.GUID ,a.本点号,a.上点号 from {0} a,{1} b where a.GUID=b.GUID", m_tableName, m_tableNameResult);
                        DataTable m_dt = DataBaseHelper.ExecuteDataTable(m_sql, ConnectionStringManager.GDBConnectionString, out m_err);
                        if (m_dt != null && m_dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < m_dt.Rows.Count; i++)
                            {
                                string m_guid = m_dt.Rows[i]["GUID"].ToString().Replace("'", "''");
                                string m_endNo = m_dt.Rows[i]["本点号"].ToString();
                                string m_fromNo = m_dt.Rows[i]["上点号"].ToString();
                                // The smaller end depth is scaled by 1000/76.2 and rounded to 3
                                // decimals. For example, depth 1.2 gives 1200/76.2 = 15.748. An
                                // end whose depth is not found counts as 0, which pulls the
                                // minimum to 0.
                                double m_preTestResult = Math.Round(Math.Min(GetMaiShen(m_pointTableNameList, m_endNo), GetMaiShen(m_pointTableNameList, m_fromNo)) * 1000 / 76.2, 3);
                                // The score is capped at 20. For example, depth 2.0 gives 26.247,
                                // which becomes 20.
                                m_preTestResult = Math.Min(m_preTestResult, 20);
                                // The double is written into the SQL text with its default string
                                // formatting.
                                m_sql = String.Format("update {0} set 覆盖层最小深度 = {1}  where GUID='{2}'", m_tableNameResult, m_preTestResult, m_guid);
                                int m_result = DataBaseHelper.ExecuteNonQuery(m_sql, ConnectionStringManager.GDBConnectionString, out m_err);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure in any layer stops the run. Updates already executed stay in the
                // database.
                return WebOperationContext.Current.CreateTextResponse(ex.Message, "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("更新成功", "application/json; charset=utf-8");
        }
        public double GetMaiShen(List<string> validPointList, string dianHao)
        {
            // Returns the 埋深 of the first point table that yields a non-null value for the point
            // number, or 0 when the number is blank or no table matches.
            double result = 0;
            // A blank point number skips all queries and yields 0.
            if(string.IsNullOrEmpty(dianHao))
                return result;
            // Tables are queried one at a time in list order, so the cost grows with the number of
            // qualifying point tables.
            for (int i = 0; i < validPointList.Count;i++)
            {
                string m_err = "";
                object obj = DataBaseHelper.ExecuteScalar("select 埋深 from " + validPointList[i] + " where 本点号 = '" + dianHao.Replace("'", "''") + "'", ConnectionStringManager.GDBConnectionString, out m_err);
                // Both null and DBNull mean "not in this table", and the search moves on to the
                // next one.
                if (obj != DBNull.Value && obj != null)
                {
                    try
                    {
                        // A value that cannot be converted leaves the result at 0.
                        result = Convert.ToDouble(obj);
                    }
                    catch
                    { }
                    // The search stops at the first table with a value, even if its conversion
                    // failed, so later tables are not consulted.
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 更新专题结果表结构
        /// </summary>
        public Message UpdateHealthTblStru(string mapServerName, int layerId, int nType, string fields)
        {
            // Passes the layer id, type and field list through to ProfileMapClient, which is given
            // the caller's IP, and maps its string result to a JSON success or fault.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient pmc = new ProfileMapClient(mapService, ClientInfo.GetClientIP());
            string result = pmc.UpdateHealthTblStru(mapService, layerId, nType, fields);
            // Only the exact string "1" counts as success. Any other result, including null,
            // becomes the fault message.
            if (result == "1")
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("更新成功"), "application/json; charset=utf-8");
            }
            else
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("更新失败"), "application/json; charset=utf-8");
            }
        }
        public Message UpdateHealthTblStruPost(string mapServerName, Stream requestStream)
        {
            // The body is decoded with the platform default encoding and parsed as URL-encoded
            // form fields.
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var queryString = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // int.Parse throws when layerId or nType is missing or not numeric, and that
                // exception is not caught here.
                return this.UpdateHealthTblStru(mapServerName, int.Parse(queryString["layerId"]), int.Parse(queryString["nType"]),  queryString["fields"]);
            }
        }

        /// <summary>
        /// 管线连通性分析
        /// </summary>
        public Message PipeRegConnectionAnly(string mapServerName, string geometry)
        {
            // Runs the connectivity analysis for the given geometry and returns the nested result
            // lists serialized with Json.NET.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient pmc = new ProfileMapClient(mapService);
            // The geometry parameter must be JSON that Geometry.fromJSON accepts.
            List<List<QueryIdsResult>> result = pmc.PipeRegConnectionAnly(mapService, Geometry.fromJSON(geometry));
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
        public Message PipeRegConnectionAnlyPost(string mapServerName, Stream requestStream)
        {
            // Reads the geometry from a form-encoded body and forwards it.
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var queryString = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                return this.PipeRegConnectionAnly(mapServerName, queryString["geometry"]);
            }
        }

        /// <summary>
        /// 爆管影响分析
        /// </summary>
        public Message PressBreakAnly(string mapServerName, string breakPointGeometry, int layerId, int objectId, string invalidateValves, string isExport)
        {
            // Runs the burst-impact analysis from a break point on the given layer and feature. It
            // returns either the incident list as JSON or the name of an exported spreadsheet.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            CityServer.Lawer.GISServerK9.VeldaNiaOperClient csc = new CityServer.Lawer.GISServerK9.VeldaNiaOperClient(mapService, CityServer.GPServer.supportClasses.ClientInfo.GetClientIP());
            MapPoint breakPoint = MapPoint.fromJSON(breakPointGeometry);
            // Only the exact, case-sensitive text "true" selects export. Any other value, or none,
            // returns the JSON result.
            if (!String.IsNullOrEmpty(isExport) && isExport == "true")
            {
                byte[] reports = csc.PressBreakAnly_ExportXls(mapService, breakPoint, layerId, objectId, invalidateValves);
                //返回文件名
                String fileSubFolder = "PressBreakAnly";
                // The "N" format gives 32 hex digits without hyphens, so each export gets a
                // distinct name inside the folder.
                String fileName = Guid.NewGuid().ToString("N") + ".xls";
                // The export folder is created on first use beneath CityTemp and the solution
                // name.
                if (!System.IO.Directory.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + fileSubFolder))
                {
                    System.IO.Directory.CreateDirectory(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + fileSubFolder);
                }
                System.IO.File.WriteAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + fileSubFolder + "\\" + fileName, reports);
                // The returned name is relative to the solution's temp folder and uses a forward
                // slash.
                return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + fileSubFolder + "/" + fileName + "\"}", "application/json; charset=utf-8");
            }
            else
            {
                // The non-export branch writes no file.
                List<IncidentResult> result = csc.PressBreakAnly(mapService, breakPoint, layerId, objectId, invalidateValves);
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
         }
        public Message PressBreakAnlyPost(string mapServerName, Stream requestStream)
        {
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var queryString = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // layerId and objectId go through int.Parse, so a missing or non-numeric value
                // throws before the analysis runs.
                return this.PressBreakAnly(
                    mapServerName,
                    queryString["breakPointGeometry"],
                    int.Parse(queryString["layerId"]),
                    int.Parse(queryString["objectId"]),
                    queryString["invalidateValves"],
                    queryString["isExport"]);
            }
        }

         /// <summary>
        ///打印参数服务
        /// </summary>
        public GetExportTemplateNameListResult GetExportTemplateNameList(string mapServerName)
        {
            // Fetches every print template as name plus preview image in one buffer, stores each
            // image as a PNG in the ExportTemplate folder, and returns the names.
            GetExportTemplateNameListResult result = new GetExportTemplateNameListResult();
            try
            {
                PrintMapNewClient cm = new PrintMapNewClient(mapServerName, ClientInfo.GetClientIP());
                byte[] buffer = cm.GetExportTemplateNameList(mapServerName);
                // A null buffer is reported as a server data error without touching the folder.
                if (buffer == null)
                {
                    result.success = false;
                    result.message = "GIS服务器返回数据错误";
                    return result;
                }
                //1.0 读取模板个数
                int count = 0;
                int curindex = 0;
                // The header is the decimal template count ending at the first '#', and curindex
                // is left on that '#'. Without a '#', count stays 0 and an empty list is returned
                // as success.
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (buffer[i] == '#')
                    {
                        count = Convert.ToInt32(Encoding.Default.GetString(buffer, 0, i));
                        curindex = i;
                        break;
                    }
                }

                //2.0 循环读取模板信息
                List<string> templates = new List<string>();
                List<int> fileBodySizes = new List<int>();
                List<byte[]> filebytes = new List<byte[]>();

                // Each record reads as name,field,size,body. The name starts right after curindex.
                // The second field is skipped, and size is the decimal length of the body that
                // follows the third comma.
                for (int j = 0; j < count; j++)
                {
                    int state = 0;
                    // lastIndex starts at the byte before the record, so the name begins at
                    // lastIndex + 1.
                    int lastIndex = curindex;
                    for (int i = curindex; i < buffer.Length; i++)
                    {
                        if (buffer[i] == ',' && state == 0)
                        {
                            // State 0 to 1: the bytes between the record start and the first comma
                            // are the template name.
                            templates.Add(Encoding.Default.GetString(buffer, lastIndex + 1, i - lastIndex - 1));
                            lastIndex = i;
                            state = 1;
                        }
                        else if (buffer[i] == ',' && state == 1)
                        {
                            // State 1 to 2: the second field is passed over without being stored.
                            lastIndex = i;
                            state = 2;
                        }
                        else if (buffer[i] == ',' && state == 2)
                        {
                            // State 2 to 3: the text between the second and third commas is the
                            // body length.
                            fileBodySizes.Add(Convert.ToInt32(Encoding.Default.GetString(buffer, lastIndex + 1, i - lastIndex - 1)));
                            lastIndex = i;
                            state = 3;
                        }
                        else if (state == 3)
                        {
                            // State 3 fires on the first body byte, whatever its value, and copies
                            // size bytes starting just after the third comma.
                            byte[] mybytes = new byte[fileBodySizes[j]];
                            for (int z = 0; z < fileBodySizes[j]; z++)
                            {
                                mybytes[z] = buffer[z + lastIndex + 1];
                            }
                            filebytes.Add(mybytes);

                            // curindex becomes the last body byte, so the next record's name
                            // starts one byte later. For example, in "2#A,x,3,abcB,y,2,de" the
                            // first body occupies positions 8–10, curindex becomes 10, and "B" is
                            // read from position 11.
                            curindex = lastIndex + fileBodySizes[j]; ;
                            state = 4;

                        }
                        else if (state == 4)
                        {
                            // State 4 ends the scan for this record on the byte after the body
                            // copy began.
                            break;
                        }

                    }
                }
                // All template previews share this folder, and GetExportTemplateThumbnail reads
                // from it.
                string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + "ExportTemplate" + "\\";
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                for (int j = 0; j < count; j++)
                {
                    // Decoding and re-saving converts whatever image format the server sent into
                    // PNG. A body that is not a valid image throws and ends the loop.
                    MemoryStream ms = new MemoryStream(filebytes[j]);
                    Image image = Image.FromStream(ms);
                    // An existing preview with the same name is replaced, so the folder reflects
                    // the latest fetch.
                    if (File.Exists(path + templates[j] + ".png")) File.Delete(path + templates[j] + ".png");
                    image.Save(path + templates[j] + ".png", System.Drawing.Imaging.ImageFormat.Png);
                    image.Dispose();
                    ms.Dispose();
                    result.templateList.Add(templates[j]);
                }
            }
            catch (Exception exx)
            {
                // On failure, previews already saved stay on disk and the partial name list is not
                // returned as success.
                result.success = false;
                result.message = exx.Message;
                return result;
            }
            result.success = true;
            return result;
        }
        public GetExportTemplateNameListResult GetExportTemplateNameListPost(string mapServerName, Stream requestStream)
        {
            // The request body is ignored, because the only parameter comes from the route.
            return GetExportTemplateNameList(mapServerName);
        }

        /// <summary>
        /// 获取模板缩略图
        /// </summary>
        public Stream GetExportTemplateThumbnail(string mapServerName, string templateName)
        {
            // Serves a cached preview PNG by template name from the folder that
            // GetExportTemplateNameList fills.
            string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + "ExportTemplate" + "\\";
            string basePath = Path.GetFullPath(path);
            string filePath = Path.GetFullPath(path + templateName + ".png");
            // GetFullPath resolves ".." segments, so a name that lands outside the ExportTemplate
            // folder is rejected as not found.
            if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException("模板不存在", templateName + ".png");
            }
            // A template that was never cached makes Image.FromFile throw. The bitmap is copied
            // into memory and disposed so the file is not kept open.
            Image image = Image.FromFile(filePath);
            byte[] imgBytes = ImageToBytes(image);
            Stream result = new MemoryStream(imgBytes);
            result.Flush();
            image.Dispose();
            // The content type is set on the current response, so this method must run inside a
            // web operation context.
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            return result;
        }
        public Stream GetExportTemplateThumbnailPost(string mapServerName, Stream requestStream)
        {
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var queryString = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // Reads templateName from a form-encoded body and forwards it.
                return this.GetExportTemplateThumbnail(mapServerName,queryString["templateName"]);
            }
        }
        public static byte[] ImageToBytes(Image image)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Encodes the image as PNG into memory and returns the encoded bytes.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] bytes = new byte[ms.Length];
                // Save leaves the stream position at the end, so it is rewound before reading the
                // whole length back.
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        /// <summary>
        /// 通过模板名称获取模板字段
        /// </summary>
        public GetTemplateFldsByNameResult GetTemplateFldsByName(string mapServerName, string templateName)
        {
            // Returns the template's fields as name/value pairs: each column of the first table
            // paired with its value in the first row.
            GetTemplateFldsByNameResult result = new GetTemplateFldsByNameResult();
            try
            {
                PrintMapNewClient cm = new PrintMapNewClient(mapServerName, ClientInfo.GetClientIP());
                DataSet pagesetDs = cm.GetTemplateFldsByName(mapServerName, templateName);

                // Only Tables[0] is read. A DataSet without tables throws and becomes a failure
                // result.
                for (int ii = 0; ii < pagesetDs.Tables[0].Columns.Count; ii++)
                {
                    GetTemplateFldsByNameItem item = new GetTemplateFldsByNameItem();
                    item.fieldName = pagesetDs.Tables[0].Columns[ii].ColumnName;
                    // A first table with no rows throws on Rows[0] and is reported as a failure.
                    item.fieldValue = pagesetDs.Tables[0].Rows[0][ii].ToString();
                    result.templateFlds.Add(item);
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Reads templateName from a form-encoded body and forwards it.
        /// </summary>
        public GetTemplateFldsByNameResult GetTemplateFldsByNamePost(string mapServerName,Stream requestStream)
        {
            using (var streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                var queryString = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                return this.GetTemplateFldsByName(mapServerName, queryString["templateName"]);
            }
        }

        /// <summary>
        /// 获取打印结果
        /// </summary>
        public PrintDownloadResult PrintDownload(
            string mapServerName,
            string paperName,
            string paperHigh,
            string paperWidth,
            string direction,
            string printQuality,
            string rect,
            string framType,
            string labelText,
            string scaleText,
            string unit,
            string caption,
            string subhead,
            string security,
            string authority,
            string source,
            string person,
            string linkTable,
            string manualLinkTable,
            string tmplName,
            string tmplInfo,
            string printLayerInfo)
        {
            // Renders a print through PrintMapNewClient, extracts the image bytes from the
            // returned buffer, and saves them as a .tif in the PrintMapNew temp folder.
            PrintDownloadResult result = new PrintDownloadResult();
            try
            {
                PrintMapNewClient cm = new PrintMapNewClient(mapServerName, ClientInfo.GetClientIP());
                // All print settings pass through unchanged, with the constant 0 in the slot
                // before printLayerInfo.
                byte[] fileBuffer = cm.PrintPreview(
                     mapServerName,
                     paperName,
                     paperHigh,
                     paperWidth,
                     direction,
                     printQuality,
                     rect,
                     framType,
                     labelText,
                     scaleText,
                     unit,
                     caption,
                     subhead,
                     security,
                     authority,
                     source,
                     person,
                     linkTable,
                     manualLinkTable,
                     tmplName,
                     tmplInfo,
                     0,
                     printLayerInfo);

                // A null buffer or one shorter than 10 bytes counts as a server failure, and no
                // file is written.
                if (fileBuffer == null || fileBuffer.Length < 10)
                {
                    result.success = false;
                    result.message = "GIS服务器返回数据失败";
                    return result;
                }
                
                //获取返图片数据以Json串的表示，先获取投图片大的尺寸,尺寸以第一次出现的，
                int state = 0;  //0表示寻找第一次出现，逗号分割的位置，1表示寻找第二次出现，逗号分割的位置
                int lastIndex = 0; //最后一次出现的逗号位置
                int chartCount = 0;  //图像数据长度
                // The buffer starts with a header ending at the first comma, then a decimal length
                // ending at the second comma, then the image bytes.
                for (int i = 0; i < fileBuffer.Length; i++)
                {
                    if (fileBuffer[i] == ',' && state == 0)
                    {
                        lastIndex = i;
                        state = 1;
                    }
                    else if (fileBuffer[i] == ',' && state == 1)
                    {
                        // For example, "hdr,5,ABCDE" has commas at 3 and 5, so chartCount is 5 and
                        // bytes 6 to 10 are copied. Without a second comma, chartCount stays 0.
                        chartCount = Convert.ToInt32(Encoding.Default.GetString(fileBuffer, lastIndex + 1, i - lastIndex - 1));
                        lastIndex = i;
                        break;
                    }
                }
                // Bytes after the declared length are ignored. A length longer than the data
                // throws, which is reported as a failure.
                byte[] jasonChars = new byte[chartCount];
                for (int i = 0; i < chartCount; i++)
                {
                    jasonChars[i] = fileBuffer[i + lastIndex + 1];
                }

                /////存储打印结果
                string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + "PrintMapNew" + "\\";

                // The output folder is created on first use.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
               
                // The name carries the current time to the second.
                string fileName = "打印-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".tif";
                System.IO.File.WriteAllBytes(path + fileName, jasonChars);
             
                // The caller gets the file name and subfolder separately and combines them to
                // download from the temp area.
                result.fileName = fileName;
                result.subFolder = "PrintMapNew";
            }
            catch (Exception exception)
            {
                result.success = false;
                result.message = exception.Message;
                return result;
            }
            result.success = true;
            return result;
        }

        public PrintDownloadResult PrintDownloadWatermark(
            string mapServerName,
            string paperName,
            string paperHigh,
            string paperWidth,
            string direction,
            string printQuality,
            string rect,
            string framType,
            string labelText,
            string scaleText,
            string unit,
            string caption,
            string subhead,
            string security,
            string authority,
            string source,
            string person,
            string linkTable,
            string manualLinkTable,
            string tmplName,
            string tmplInfo,
            string printLayerInfo,
            string loadName)
        
        {
            // Performs the same print and extraction as PrintDownload, then passes the saved file
            // to MarkWater with loadName and returns a differently named file.
            PrintDownloadResult result = new PrintDownloadResult();
            try
            {
                PrintMapNewClient cm = new PrintMapNewClient(mapServerName, ClientInfo.GetClientIP());
                byte[] fileBuffer = cm.PrintPreview(
                     mapServerName,
                     paperName,
                     paperHigh,
                     paperWidth,
                     direction,
                     printQuality,
                     rect,
                     framType,
                     labelText,
                     scaleText,
                     unit,
                     caption,
                     subhead,
                     security,
                     authority,
                     source,
                     person,
                     linkTable,
                     manualLinkTable,
                     tmplName,
                     tmplInfo,
                     0,
                     printLayerInfo);

                // Short or missing buffers fail before any file is created.
                if (fileBuffer == null || fileBuffer.Length < 10)
                {
                    result.success = false;
                    result.message = "GIS服务器返回数据失败";
                    return result;
                }
                
                //获取返图片数据以Json串的表示，先获取投图片大的尺寸,尺寸以第一次出现的，
                int state = 0;  //0表示寻找第一次出现，逗号分割的位置，1表示寻找第二次出现，逗号分割的位置
                int lastIndex = 0; //最后一次出现的逗号位置
                int chartCount = 0;  //图像数据长度
                // Parses the header exactly as PrintDownload does: the length between the first
                // two commas, then that many image bytes.
                for (int i = 0; i < fileBuffer.Length; i++)
                {
                    if (fileBuffer[i] == ',' && state == 0)
                    {
                        lastIndex = i;
                        state = 1;
                    }
                    else if (fileBuffer[i] == ',' && state == 1)
                    {
                        chartCount = Convert.ToInt32(Encoding.Default.GetString(fileBuffer, lastIndex + 1, i - lastIndex - 1));
                        lastIndex = i;
                        break;
                    }
                }
                byte[] jasonChars = new byte[chartCount];
                for (int i = 0; i < chartCount; i++)
                {
                    jasonChars[i] = fileBuffer[i + lastIndex + 1];
                }

                /////存储打印结果
                string path = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + "PrintMapNew" + "\\";

                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                string fileName = "打印-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".tif";
                System.IO.File.WriteAllBytes(path + fileName, jasonChars);

                // MarkWater receives the full path of the unmarked file, the folder, and loadName,
                // and it runs before the unmarked file is removed.
                MarkWater(path + fileName, path, loadName);
                // This name is built from a new clock reading taken after MarkWater returns.
                string fileNameWatermark = "打印时间-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".tif";
                // The unmarked intermediate file is deleted, so it is not left in the folder.
                System.IO.File.Delete(path + fileName);

                // Only the watermark file name is returned, under the same PrintMapNew subfolder.
                result.fileName = fileNameWatermark;
                result.subFolder = "PrintMapNew";
            }
            catch (Exception exception)
            {
                result.success = false;
                result.message = exception.Message;
                return result;
            }
            result.success = true;
            return result;
        }
    }
}
