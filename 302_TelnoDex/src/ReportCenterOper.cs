/*
 * Builds reports from configuration tables keyed by scheme name, mainly through three methods that
 * share the same steps. First they URL-decode the request body into a JsonObject of condition
 * values. Then, for each row of 报表视图配置表, they fill the view's SQL template from the clause rows in
 * 报表视图子句配置表, run it, and hand the rows to an Excel export or an OfficeTemplate renderer. When the
 * scheme's 查询数据库 is set, queries run on a connection resolved by GetXmlValue from two XML files;
 * configuration lookups always use DatabaseHelper.Instance. GetQueryCondition instead gathers the
 * condition, view and scheme rows into one ReportConfig.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using System.Json;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.LogManager;
using CityWorkFlow.Module;

namespace TelnoDex
{
    /// <summary>
    /// Holds no fields, so calls share no state beyond DatabaseHelper.Instance and the
    /// configuration files on disk.
    /// </summary>
    public class ReportCenterOper
    {
        //报表方案导出
        public System.IO.Stream ReportCenterExportExcel(string schemeName, string fileName, System.IO.Stream stream, out string errMsg)
        {
            // Cleared first so the finally block logs only when a later step has set a message.
            errMsg = string.Empty;
            try
            {
                // Doubling single quotes lets the name sit inside the quoted SQL literals below,
                // e.g. O'Neil becomes O''Neil.
                string sqlSchemeName = (schemeName ?? string.Empty).Replace("'", "''");
                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                // The body is treated as URL-encoded form data: escapes are decoded and '+'
                // becomes a space.
                string jsonstr = Uri.UnescapeDataString(reader.ReadToEnd()).Replace('+', ' ');
                string json = "";
                // Anything before the first '{' is dropped, so a body such as data={...} becomes
                // {...}.
                if (jsonstr.IndexOf('{') >= 0)
                {
                    json = jsonstr.Remove(0, jsonstr.IndexOf('{'));
                }
                // A body with '=' after its first character is read as key=value pairs joined by
                // '&' and rebuilt as a flat object of strings, replacing the brace-based result;
                // e.g. a=1&b=x becomes {"a":"1","b":"x"}.
                if (jsonstr.IndexOf('=') > 0)
                {
                    string kvpStr = "";
                    string[] kvps = jsonstr.Split('&');
                    foreach (string kvp in kvps)
                    {
                        string[] tmp = kvp.Split('=');
                        kvpStr += string.Format("\"{0}\":\"{1}\",", tmp[0], tmp[1]);
                    }
                    // Removes the comma left after the last pair.
                    kvpStr = kvpStr.Trim(',');
                    json = "{" + kvpStr + "}";
                }

                // Keys are condition names; each clause row below reads its value by its 条件名.
                JsonObject argJson = JsonObject.Parse(json);
                string sqlcmd = string.Format("select * from dbo.报表视图配置表 where 方案名 = '{0}'", sqlSchemeName);
                DataTable view = DatabaseHelper.Instance.ExecuteDataTable(sqlcmd);
                // No view rows means the scheme is unknown; the message set here is logged by the
                // finally block.
                if (view == null || view.Rows.Count < 1)
                {
                    errMsg = "方案名不存在";
                    return null;
                }
                // Only the first row whose 视图名 is not "(属性视图)" is exported, because that branch
                // always returns; a scheme whose rows are all "(属性视图)" falls through to the
                // message at the end.
                foreach (DataRow item in view.Rows)
                {
                    if (item["视图名"].ToString() != "(属性视图)")
                    {
                        // The view's 表达式 is a SQL template whose {子句名} placeholders are filled
                        // from the clause rows.
                        string tmpsql = DBTool.ToString(item["表达式"]);
                        sqlcmd = string.Format("select * from dbo.报表视图子句配置表 where 方案名 = '{0}' and 视图名 = '{1}'", sqlSchemeName, item["视图名"].ToString());
                        // Reassigning view does not disturb the running foreach, which enumerates
                        // the Rows collection it started with.
                        view = DatabaseHelper.Instance.ExecuteDataTable(sqlcmd);
                        if (view != null && view.Rows.Count > 0)
                        {
                            foreach (DataRow clauseItem in view.Rows)
                            {
                                int paraIndex = DBTool.ToInt(clauseItem["参数序号"]);
                                // The condition's JSON text is split on commas and indexed by
                                // 参数序号, then the quotes are trimmed. For the string
                                // "2020-01-01,2020-12-31" with 参数序号 1, the text
                                // "2020-01-01,2020-12-31" in quotes splits into two parts, and
                                // part 1 trims to 2020-12-31.
                                string paraValue = argJson[DBTool.ToString(clauseItem["条件名"])].ToString().Split(',')[paraIndex].Trim('\"');
                                // A blank value removes the placeholder so the whole clause drops
                                // out. Otherwise the clause's own 表达式 replaces it, with {value}
                                // set to the quote-doubled value; e.g. and x = '{value}' with 2020
                                // becomes and x = '2020'.
                                if (paraValue.Trim(' ') == "")
                                    tmpsql = tmpsql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", "");
                                else
                                    tmpsql = tmpsql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", DBTool.ToString(clauseItem["表达式"]).Replace("{value}", paraValue.Replace("'", "''")));
                            }
                        }

                        string p = string.Format("select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemeName);
                        // A nonblank value names a connection in ConnectionString.xml; blank keeps
                        // the shared helper.
                        string queryDb = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(p));
                        DatabaseHelper dh = DatabaseHelper.Instance;
                        if (!string.IsNullOrWhiteSpace(queryDb))
                        {
                            // Directory.GetParent on a base directory with a trailing separator
                            // yields that directory itself, so .Parent goes one level up; a base
                            // of C:\srv\web\ gives C:\srv.
                            string path = new System.IO.DirectoryInfo(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).Parent.FullName;
                            string pathapp = path + "\\ConfCenter\\app.xml";
                            // The solutionname node in app.xml names the subfolder that holds
                            // ConnectionString.xml, whose element named by queryDb holds the
                            // connection string.
                            string topic = this.GetXmlValue(pathapp, "/configuration/solutionname");
                            string pathcon = path + "\\ConfCenter\\" + topic + "\\ConnectionString.xml";
                            string connectionString = this.GetXmlValue(pathcon, "/configuration/" + queryDb);
                            dh = new DatabaseHelper(connectionString);
                        }
                        // Overwrites errMsg with the query's message; a null table ends the call
                        // with that message, which the finally block logs.
                        view = dh.ExecuteDataTable(tmpsql, out errMsg);
                        if (view == null)
                        {
                            return null;
                        }
                        string tmpFileName = string.Empty;
                        // The scheme name is the fallback export file name.
                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            fileName = schemeName;
                        }
                        // Any message from the export ends the call, even if a file name came
                        // back.
                        string webFileName = ExportOper.Export2Excel(view, fileName, out tmpFileName, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            return null;
                        }
                        //字符串在实例化文件流时编码不正确，手动序列化成byte字节数组
                        string filePath = System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName + webFileName;
                        // The file is read fully into memory and closed, so the returned stream
                        // does not keep the file open.
                        System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        fs.Close();
                        System.IO.Stream Tstream = new System.IO.MemoryStream(bytes);
                        // The response is always labelled as .xls, whatever the exported file's
                        // extension.
                        string mediaType = "application/vnd.ms-excel";
                        string ext = ".xls";
                        //兼容Chrome
                        if (System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest != null
                            && !string.IsNullOrEmpty(System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UserAgent))
                        {
                            // Only Chrome user agents get a Content-Disposition header. It carries
                            // the exported file's base name with .xls, URL-escaped; e.g.
                            // report1.xlsx gives report1.xls.
                            if (System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >=0)
                            {
                                string realFileName = Uri.EscapeDataString(System.IO.Path.GetFileNameWithoutExtension(webFileName) + ext);
                                System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Headers.Add(
                                    "Content-Disposition", "attachment; filename=" + realFileName);
                            }
                        }
                        System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = mediaType;
                        // The length comes from the in-memory copy, so it matches the bytes
                        // returned.
                        System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentLength = Tstream.Length;
                        // Rewinds so the reader of the returned stream starts at the first byte.
                        Tstream.Seek(0, System.IO.SeekOrigin.Begin);
                        return Tstream;
                    }
                }
                // Reached only when every view row is the property view.
                errMsg = "请配置视图";
                return null;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
            finally
            {
                // Logs any message left by the returns above or by the catch, since the finally
                // block runs on all of them.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "报表设计", "报表设计", 1, "info", errMsg, DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="schemaName">报表名</param>
        /// <returns>查询条件集合</returns>
        public List<ReportConfig> GetQueryCondition(string schemaName, out string statusCode, out string errMsg) {
            // "0000" marks success; the missing-view and missing-scheme cases set "1001".
            statusCode = "0000";
            errMsg = "";
            List<ReportConfig> reportList = new List<ReportConfig>();
            string sqlSchemaName = (schemaName ?? string.Empty).Replace("'", "''");

            string cmdText = string.Format("select * from dbo.报表条件配置表 where 方案名 = '{0}'", sqlSchemaName);
            // Each later query overwrites errMsg, so only the last query's message survives.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(cmdText, out errMsg);
            // One ReportConfig collects conditions, views and scheme settings and is returned as a
            // single-item list.
            ReportConfig info = new ReportConfig();
            // A scheme with no condition rows is not an error; it simply has no ConditionSets
            // entries.
            if (dt != null && dt.Rows.Count != 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    ConditionSet cs = new ConditionSet();
                    cs.SchemeName = DBTool.ToString(item["方案名"]);
                    cs.ConditionName = DBTool.ToString(item["条件名"]);
                    cs.AliasName = DBTool.ToString(item["别名"]);
                    cs.Shape = DBTool.ToString(item["形态"]);
                    cs.Unit = DBTool.ToString(item["单位"]);
                    cs.ColSpan = DBTool.ToInt(item["跨距"]);
                    cs.ConfigInfo = DBTool.ToString(item["配置信息"]);
                    cs.PresetValue = DBTool.ToString(item["预设值"]);
                    info.ConditionSets.Add(cs);
                }
            }
            cmdText = string.Format("select * from dbo.报表视图配置表 where 方案名 = '{0}'", sqlSchemaName);
            dt = DatabaseHelper.Instance.ExecuteDataTable(cmdText, out errMsg);
            // Without view rows the scheme cannot be queried, so the call fails with 1001 and
            // returns null.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg="EX1001：该报表方案未配置视图，请检查";
                return null;
            }
            foreach (System.Data.DataRow item in dt.Rows)
            {
                ViewSet vs = new ViewSet();
                vs.ViewName = DBTool.ToString(item["视图名"]);
                vs.Expression = DBTool.ToString(item["表达式"]);
                info.ViewSets.Add(vs);
            }
            cmdText = string.Format("select * from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemaName);
            dt = DatabaseHelper.Instance.ExecuteDataTable(cmdText, out errMsg);
            // The same 1001 code is used when the scheme row itself is missing.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg="EX1001：该报表方案设置基本信息，请检查";
                return null;
            }
            // Only the first scheme row is read if several share the name.
            info.SchemaGroup = DBTool.ToString(dt.Rows[0]["方案分组"]);
            info.SchemaName = DBTool.ToString(dt.Rows[0]["方案名"]);
            info.ExportType = DBTool.ToString(dt.Rows[0]["导出方式"]);
            info.ExportTemplate = DBTool.ToString(dt.Rows[0]["导出模板"]);
            info.WebTemplate = DBTool.ToString(dt.Rows[0]["前端模板"]);
            info.Order = DBTool.ToInt(dt.Rows[0]["显示顺序"]);
            info.Querydb = DBTool.ToString(dt.Rows[0]["查询数据库"]);

            // Checked first because reading dt.Rows[0]["排序字段"] throws when the table lacks that
            // column.
            if (DatabaseHelper.Instance.ExistColumn("报表方案配置表", "排序字段", out errMsg)) {
                info.sortField = DBTool.ToString(dt.Rows[0]["排序字段"]);
            }
            reportList.Add(info);
            return reportList;
        }
        /// <summary>
        /// 报表查询统计
        /// </summary>
        /// <param name="schemeName"></param>
        /// <param name="userid"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message QueryReportResult(string schemeName, string userid, string orderWhere, System.IO.Stream stream)
        {
            // Declared outside the try so the catch can log the last SQL built.
            string propSql = "";
            string tableSql = "";
            try
            {
                string sqlSchemeName = (schemeName ?? string.Empty).Replace("'", "''");
                string p = string.Format("select 导出模板 from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemeName);
                // The export template name is read now and passed to the renderer at the end.
                string srcTemplate = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(p));
                //如果存在源数据库连接方案配置，则从方案库建立数据库连接
                p = string.Format("select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemeName);
                string queryDb = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(p));
                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                string jsonstr = Uri.UnescapeDataString(reader.ReadToEnd()).Replace('+', ' ');
                // Here the body must contain '{': IndexOf returns -1 otherwise, Remove throws, and
                // the catch logs and returns null.
                string json = jsonstr.Remove(0, jsonstr.IndexOf('{'));
                JsonObject argJson = JsonObject.Parse(json);
                p = string.Format("select * from dbo.报表视图配置表 where 方案名 = '{0}'", sqlSchemeName);
                DataTable view = DatabaseHelper.Instance.ExecuteDataTable(p);
                if (view == null || view.Rows.Count < 1)
                {
                    // Thrown so the catch logs it; the caller only sees null.
                    throw new Exception("方案名" + schemeName + "不存在");
                }
                // Gathers "properties" (one value per column of the property query) and "tables"
                // (rows per view name) for the template.
                JsonObject result = new JsonObject();
                DatabaseHelper dh = DatabaseHelper.Instance;
                if (!string.IsNullOrWhiteSpace(queryDb))
                {
                    string path = new System.IO.DirectoryInfo(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).Parent.FullName;
                    string pathapp = path + "\\ConfCenter\\app.xml";
                    string topic = this.GetXmlValue(pathapp, "/configuration/solutionname");
                    string pathcon = path + "\\ConfCenter\\" + topic + "\\ConnectionString.xml";
                    string connectionString = this.GetXmlValue(pathcon, "/configuration/" + queryDb);
                    dh = new DatabaseHelper(connectionString);
                }


                // Every view row is processed. A "(属性视图)" row with an empty 表达式 matches neither
                // branch and is skipped.
                foreach (DataRow item in view.Rows)
                {
                    if (item["视图名"].ToString() == "(属性视图)" && item["表达式"].ToString() != "")
                    {
                        propSql = DBTool.ToString(item["表达式"]);
                        p = string.Format("select * from dbo.报表视图子句配置表 where 方案名 = '{0}' and 视图名 = '(属性视图)'", sqlSchemeName);
                        // Reassigning view does not affect the outer foreach, which keeps
                        // enumerating the original rows.
                        view = DatabaseHelper.Instance.ExecuteDataTable(p);
                        if (view != null && view.Rows.Count > 0)
                        {
                            foreach (DataRow clauseItem in view.Rows)
                            {
                                int paraIndex = DBTool.ToInt(clauseItem["参数序号"]);
                                string paraValue = argJson[DBTool.ToString(clauseItem["条件名"])].ToString().Split(',')[paraIndex].Trim('\"');
                                if (paraValue.Trim(' ') == "")
                                    propSql = propSql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", "");
                                else
                                    propSql = propSql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", DBTool.ToString(clauseItem["表达式"]).Replace("{value}", paraValue.Replace("'", "''")));
                            }
                        }
                        view = dh.ExecuteDataTable(propSql);
                        // The property query must return exactly one row, because each column
                        // becomes a single named property.
                        if (view == null || view.Rows.Count != 1)
                        {
                            throw new Exception("查询属性 sql语句异常");
                        }
                        for (int i = 0; i < view.Columns.Count; i++)
                        {
                            result["properties"][view.Columns[i].ColumnName] = view.Rows[0][i].ToString();
                        }
                    }
                    else if (item["视图名"].ToString() != "(属性视图)")
                    {
                        tableSql = DBTool.ToString(item["表达式"]);
                        p = string.Format("select * from dbo.报表视图子句配置表 where 方案名 = '{0}' and 视图名 = '{1}'", sqlSchemeName, item["视图名"].ToString());
                        view = DatabaseHelper.Instance.ExecuteDataTable(p);
                        if (view != null && view.Rows.Count > 0)
                        {
                            foreach (DataRow clauseItem in view.Rows)
                            {
                                int paraIndex = DBTool.ToInt(clauseItem["参数序号"]);
                                string paraValue = argJson[DBTool.ToString(clauseItem["条件名"])].ToString().Split(',')[paraIndex].Trim('\"');
                                if (paraValue.Trim(' ') == "")
                                    tableSql = tableSql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", "");
                                else
                                    tableSql = tableSql.Replace("{" + DBTool.ToString(clauseItem["子句名"]) + "}", DBTool.ToString(clauseItem["表达式"]).Replace("{value}", paraValue.Replace("'", "''")));
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(orderWhere))
                        {
                            // Only "order by" with comma-separated column names, each optionally
                            // asc or desc, passes; "order by name desc, id" passes, and "order by
                            // len(name)" fails because parentheses are not allowed.
                            if (!System.Text.RegularExpressions.Regex.IsMatch(orderWhere, @"^\s*order\s+by\s+[\w\.]+(\s+(asc|desc))?(\s*,\s*[\w\.]+(\s+(asc|desc))?)*\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                            {
                                throw new Exception("排序条件无效");
                            }
                            // Wrapping the query as subquery s lets the ordering apply to its
                            // result columns.
                            tableSql = "select * from ("+ tableSql + ")s " +orderWhere;
                        }
                        // A null table is treated as a failed query and reported through the
                        // catch.
                        view = dh.ExecuteDataTable(tableSql);
                        if (view == null)
                        {
                            throw new Exception("查询列表 sql语句异常");
                        }
                        foreach (DataRow dataRow in view.Rows)
                        {
                            JsonObject jsonCell = new JsonObject();
                            for (int i = 0; i < view.Columns.Count; i++)
                            {
                                // Every value is stored as its string form, so the template
                                // receives no typed values.
                                jsonCell[view.Columns[i].ColumnName] = dataRow[i].ToString();
                            }
                            // Each view's rows accumulate under that view's name in "tables".
                            result["tables"][item["视图名"].ToString()].Add(jsonCell);
                        }
                    }
                }
                // Set after the loop, so these overwrite any same-named columns from the property
                // query.
                result["properties"]["报表时间"] = DBTool.ToDateString(System.DateTime.Now);
                result["properties"]["报表人"] = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userid));
                // Only the first comma-separated part is used for 年份: "2021-03-05,2021-06-30"
                // gives 2021, and text that does not parse as a date is copied as is.
                if (!string.IsNullOrWhiteSpace((string)argJson["录入时间"]))
                {
                    string firstValue = argJson["录入时间"].ToString().Split(',')[0].Trim('\"');
                    if (firstValue == "")
                    {
                        result["properties"]["年份"] = "";
                    }
                    else
                    {
                        DateTime time1 = new DateTime();
                        if (DateTime.TryParse(firstValue, out time1))
                        {
                            result["properties"]["年份"] = time1.Year.ToString();
                        }
                        else {
                            result["properties"]["年份"] = firstValue;
                        }
                        
                    }
                } 
                OfficeTemplate ot = new OfficeTemplate();
                // Rendering is delegated to DownloadHtml with the scheme name, template name and
                // collected result.
                System.ServiceModel.Channels.Message res = ot.DownloadHtml(schemeName, srcTemplate, result);
                return res;
            }
            catch (Exception ex)
            {
                // Logs the exception first, then the property and table SQL if either was built,
                // to show which query failed.
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "报表设计", "报表设计", 1, "err", ex.Message, DBTool.GetClientIP());
                if (!string.IsNullOrWhiteSpace(propSql))
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "报表设计", "报表设计", 1, "info", "propSql:" + propSql, DBTool.GetClientIP());
                }
                if (!string.IsNullOrWhiteSpace(tableSql))
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "报表设计", "报表设计", 1, "info", "tableSql" + tableSql, DBTool.GetClientIP());
                }
                return null;
            }
        }
        /// <summary>
        /// Loads the file with comments skipped and returns the InnerXml of the first node matching
        /// the XPath in xmlStr. InnerXml is markup, so text comes back with its XML escaping. A
        /// missing node makes node null and the next line throws.
        /// </summary>
        public string GetXmlValue(string path, string xmlStr)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlReaderSettings set = new System.Xml.XmlReaderSettings();
            set.IgnoreComments = true;//枚举注释时，忽略掉
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(path, set);
            doc.Load(reader);
            System.Xml.XmlNode node = doc.SelectSingleNode(xmlStr);
            //获取内容
            return node.InnerXml;
        }
        /// <summary>
        /// 下载反查文件
        /// </summary>
        /// <param name="schemeName"></param>
        /// <param name="userid"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public System.IO.Stream DownLoadQueryResultFile(string schemeName, string userid, System.IO.Stream stream)
        {
            try
            {
                string sqlSchemeName = (schemeName ?? string.Empty).Replace("'", "''");
                string p = string.Format("select 导出模板 from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemeName);
                string srcTemplate = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(p));
                //如果存在源数据库连接方案配置，则从方案库建立数据库连接
                p = string.Format("select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{0}'", sqlSchemeName);
                string queryDb = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(p));
                string abctemplate = "新文件";
                
                // Keeps the part from the last backslash on, separator included, or the whole name
                // when there is none. A forward slash, when present, takes precedence; e.g.
                // a/b/tpl gives /tpl.
                abctemplate = srcTemplate.Substring((srcTemplate.LastIndexOf('\\') == -1) ? 0 : srcTemplate.LastIndexOf('\\'));
                if (srcTemplate.LastIndexOf('/') > -1)
                {
                    abctemplate = srcTemplate.Substring((srcTemplate.LastIndexOf('/') == -1) ? 0 : srcTemplate.LastIndexOf('/'));
                }
                string p1 = srcTemplate + "_1";
                // A template with a "_1" suffix is used instead when its XML exists in the
                // OfficeTemplate configuration folder; quotes are trimmed only for this check.
                string istemplate = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "Conf/Peldavia_MapGISCitySvr_OfficeTemplate/" + p1.Trim('\"') + ".xml";
                if (System.IO.File.Exists(istemplate))
                {
                    srcTemplate = srcTemplate + "_1";
                }

                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
                string jsonstr = Uri.UnescapeDataString(reader.ReadToEnd()).Replace('+', ' ');
                string json = "";
                // Same body parsing as the Excel export: text from the first '{' on, or rebuilt
                // key=value pairs when '=' appears.
                if (jsonstr.IndexOf('{') >= 0)
                {
                    json = jsonstr.Remove(0, jsonstr.IndexOf('{'));
                }
                if (jsonstr.IndexOf('=') > 0)
                {
                    string kvpStr = "";
                    string[] kvps = jsonstr.Split('&');
                    foreach (string kvp in kvps)
                    {
                        string[] tmp = kvp.Split('=');
                        kvpStr += string.Format("\"{0}\":\"{1}\",", tmp[0], tmp[1]);
                    }
                    kvpStr = kvpStr.Trim(',');
                    json = "{" + kvpStr + "}";
                }


                // An empty body still parses as an empty object.
                if (string.IsNullOrWhiteSpace(json))
                {
                    json = "{}";
                }
                JsonObject argJson = JsonObject.Parse(json);
                p = string.Format("select * from dbo.报表视图配置表 where 方案名 = '{0}'", sqlSchemeName);
                DataTable view = DatabaseHelper.Instance.ExecuteDataTable(p);
                if (view == null || view.Rows.Count < 1)
                {
                    // Unlike the other failures here, an unknown scheme returns null without
                    // logging.
                    return null;
                }
                string propSql = "";
                string tableSql = "";
                JsonObject result = new JsonObject();
                DatabaseHelper dh = DatabaseHelper.Instance;
                if (!string.IsNullOrWhiteSpace(queryDb))
                {
                    string path = new System.IO.DirectoryInfo(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).Parent.FullName;
                    string pathapp = path + "\\ConfCenter\\app.xml";
                    string topic = this.GetXmlValue(pathapp, "/configuration/solutionname");
                    string pathcon = path + "\\ConfCenter\\" + topic + "\\ConnectionString.xml";
                    string connectionString = this.GetXmlValue(pathcon, "/configuration/" + queryDb);
                    dh = new DatabaseHelper(connectionString);
                }
                foreach (DataRow item in view.Rows)
                {
                    if (item["视图名"].ToString() == "(属性视图)" && item["表达式"].ToString() != "")
                    {
                        propSql = DBTool.ToString(item["表达式"]);
                        p = string.Format("select * from dbo.报表视图子句配置表 where 方案名 = '{0}' and 视图名 = '(属性视图)'", sqlSchemeName);
                        // A separate table variable holds the clause rows, so the view row table
                        // being enumerated is untouched.
                        DataTable clauseItem = DatabaseHelper.Instance.ExecuteDataTable(p);
                        if (clauseItem != null && clauseItem.Rows.Count > 0)
                        {
                            foreach (DataRow item1 in clauseItem.Rows)
                            {
                                int paraIndex = DBTool.ToInt(item1["参数序号"]);
                                string paraValue = argJson[DBTool.ToString(item1["条件名"])].ToString().Split(',')[paraIndex].Trim('\"');
                                // Trim() treats any whitespace-only value as blank, while the
                                // table branch below trims spaces only.
                                if (paraValue.Trim() == "")
                                    propSql = propSql.Replace("{" + DBTool.ToString(item1["子句名"]) + "}", "");
                                else
                                    propSql = propSql.Replace("{" + DBTool.ToString(item1["子句名"]) + "}", DBTool.ToString(item1["表达式"]).Replace("{value}", paraValue.Replace("'", "''")));
                            }
                        }
                        clauseItem = dh.ExecuteDataTable(propSql);
                        // The property query must return exactly one row; anything else ends the
                        // call with null and no log.
                        if (clauseItem == null || clauseItem.Rows.Count != 1)
                        {
                            return null;
                        }
                        for (int i = 0; i < clauseItem.Columns.Count; i++)
                        {
                            result["properties"][clauseItem.Columns[i].ColumnName] = clauseItem.Rows[0][i].ToString();
                        }
                    }
                    else if (item["视图名"].ToString() != "(属性视图)")
                    {
                        tableSql = DBTool.ToString(item["表达式"]);
                        p = string.Format("select * from dbo.报表视图子句配置表 where 方案名 = '{0}' and 视图名 = '{1}'", sqlSchemeName, item["视图名"].ToString());
                        DataTable clauseItem = DatabaseHelper.Instance.ExecuteDataTable(p);
                        if (clauseItem != null && clauseItem.Rows.Count > 0)
                        {
                            foreach (DataRow item1 in clauseItem.Rows)
                            {
                                int paraIndex = DBTool.ToInt(item1["参数序号"]);
                                string paraValue = argJson[DBTool.ToString(item1["条件名"])].ToString().Split(',')[paraIndex].Trim('\"');
                                if (paraValue.Trim(' ') == "")
                                    tableSql = tableSql.Replace("{" + DBTool.ToString(item1["子句名"]) + "}", "");
                                else
                                    tableSql = tableSql.Replace("{" + DBTool.ToString(item1["子句名"]) + "}", DBTool.ToString(item1["表达式"]).Replace("{value}", paraValue.Replace("'", "''")));
                            }
                        }
                        clauseItem = dh.ExecuteDataTable(tableSql);
                        if (clauseItem == null)
                        {
                            return null;
                        }
                        foreach (DataRow dataRow in clauseItem.Rows)
                        {
                            JsonObject jsonCell = new JsonObject();
                            for (int i = 0; i < clauseItem.Columns.Count; i++)
                            {
                                jsonCell[clauseItem.Columns[i].ColumnName] = dataRow[i].ToString();
                            }
                            result["tables"][item["视图名"].ToString()].Add(jsonCell);
                            // Set inside the per-row loop, so report time, user and 年份 appear only
                            // when some table view returns at least one row, and are rewritten for
                            // each row.
                            result["properties"]["报表时间"] = DBTool.ToDateString(System.DateTime.Now);
                            result["properties"]["报表人"] = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userid));
                            if (!string.IsNullOrWhiteSpace((string)argJson["录入时间"]))
                            {
                                string firstValue = argJson["录入时间"].ToString().Split(',')[0].Trim('\"');
                                if (firstValue == "")
                                {
                                    result["properties"]["年份"] = "";
                                }
                                else
                                {
                                    DateTime time1 = new DateTime();
                                    if (DateTime.TryParse(firstValue, out time1))
                                    {
                                        result["properties"]["年份"] = time1.Year.ToString();
                                    }
                                    else {
                                        result["properties"]["年份"] = firstValue;
                                    }

                                }
                            }
                        }
                    }
                }
                OfficeTemplate ot = new OfficeTemplate();
                // The result is serialized to UTF-8 JSON and passed to Download as a stream along
                // with both template names.
                string jsonValue = result.ToString();
                byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonValue);
                System.IO.MemoryStream Tstream = new System.IO.MemoryStream(data);
                System.IO.Stream res = ot.Download(abctemplate, srcTemplate, Tstream);
                return res;
            }
            catch (Exception ex)
            {
                // Failures are logged at info level and reported to the caller only as null.
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "报表设计", "报表设计", 1, "info", ex.Message, DBTool.GetClientIP());
                return null;
            }
        }
    }
}
