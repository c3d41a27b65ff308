/*
 * Builds report output from SQL templates kept in configuration tables. A scheme name selects rows
 * in 报表视图配置表, and each row's SQL template has {clause} placeholders. Per-view rows in 报表视图子句配置表
 * fill those placeholders from a JSON body posted by the client. QueryReportResult runs the
 * single-row "(属性视图)" query into "properties" and every other view into "tables", then renders
 * HTML through an office template. ReportCenterExportExcel runs the first non-property view and
 * streams it back as an Excel file. Both can run the report SQL on a database named by the scheme,
 * and both add a reported-station filter for users who are not exempt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Robot;
using System.Json;
using DBTool = CityServer.Lawer.DBTool;
using System.Xml;
using CityWorkFlow.Module;
using TelnoDex;

namespace CityServer.RenmeVex.DAL
{
    public class ReportCenterOper
    {

        /// <summary>
        /// Gives back the rendered HTML message. Any exception inside the try block is logged and
        /// turns the result into null, so callers only see success or null.
        /// </summary>
        public Message QueryReportResult(string schemeName, string userid, string orderWhere, Stream stream)
        {
            string bts = "";//属性
            string sql = "";
            //上报站点过滤---->>>>
            List<string> 站点列表 = new List<string>();
            // The station lookup runs before the try block, so a failure inside GetStation reaches
            // the caller instead of being logged and turned into null.
            if (!string.IsNullOrWhiteSpace(userid))
            {
                 站点列表 = WorkFlowManageOper.GetStation(userid, "", "").getMe;
                // An empty list means no filtering. When that station entry is present the list is
                // reset, so the filter step further down adds no condition.
                if (站点列表 != null && 站点列表.Contains("站点_设施科普查"))
                {
                    站点列表 = new List<string>(); //管理员不需要过滤  
                }
            }
            try
            {
                // Two separate scalar reads on the same scheme row. The first gets the template
                // later handed to DownloadHtml, the second the optional name of the database the
                // report SQL runs on.
                string sqlExec = $"select 导出模板 from dbo.报表方案配置表 where 方案名 = '{SqlText(schemeName)}'";
                string template = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlExec));
                sqlExec = $"select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{SqlText(schemeName)}'";
                string dbName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlExec));

                StreamReader stReader = new StreamReader(stream, Encoding.UTF8);

                // The body is URL-decoded and '+' is turned into a space, as form encoding needs.
                // Everything before the first '{' is then dropped, so a body like data={...} still
                // parses. A body with no '{' makes IndexOf return -1 and Remove throw, which the
                // catch block logs.
                string content = System.Uri.UnescapeDataString(stReader.ReadToEnd()).Replace('+', ' ');
                string strjson = content.Remove(0, content.IndexOf('{'));
                JsonObject param = JsonObject.Parse(strjson);

                sqlExec = $"select * from dbo.报表视图配置表 where 方案名 = '{SqlText(schemeName)}'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlExec);
                if (dt == null || dt.Rows.Count < 1)
                {
                    throw new System.Exception("方案名" + schemeName + "不存在");
                }


                JsonObject jsonResult = new JsonObject();

                // Configuration queries always go through DatabaseHelper.Instance. Only the report
                // SQL (bts and sql) runs on instance, which is swapped for a new helper when the
                // scheme names a database.
                DatabaseHelper instance = DatabaseHelper.Instance;
                if (!string.IsNullOrWhiteSpace(dbName))
                {
                    // Climbs two levels from the base directory. With base "D:\svc\bin\", the
                    // first GetParent trims the trailing separator and gives "D:\svc\bin", and the
                    // second gives "D:\svc". The solution name then comes from
                    // "D:\svc\ConfCenter\app.xml".
                    string servicePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                    string configPath = servicePath + @"\ConfCenter\app.xml";
                    string solutionName = GetXmlValue(configPath, "/configuration/solutionname");
                    string filePath = servicePath + @"\ConfCenter\" + solutionName + @"\ConnectionString.xml";

                    // The database name is used as an element name under /configuration, and the
                    // inner XML of that element is the connection string.
                    string conStr = GetXmlValue(filePath, "/configuration/"+dbName);
                    instance = new DatabaseHelper(conStr);
                }
                // foreach keeps enumerating the view rows it started with. Later assignments to dt
                // inside the body only replace the local variable, so iteration still walks the
                // view configuration.
                foreach (DataRow row in dt.Rows)
                {
                     // A "(属性视图)" row with an empty expression matches neither branch and is
                     // skipped.
                     if (row["视图名"].ToString() == "(属性视图)" && row["表达式"].ToString() != "")
                    {
                        bts = DBTool.ToString(row["表达式"]);

                        sqlExec = $"select * from dbo.报表视图子句配置表 where 方案名 = '{SqlText(schemeName)}' and 视图名 = '(属性视图)'";
                        dt = DatabaseHelper.Instance.ExecuteDataTable(sqlExec);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            foreach (DataRow rowItem in dt.Rows)
                            {
                                // Each clause row names a JSON parameter (条件名), an index (参数序号), a
                                // placeholder (子句名) and a fragment (表达式) containing {value}.
                                // JsonValue.ToString keeps the quotes of a string, so for "a,b"
                                // index 1 splits out b" and Trim('"') leaves b. An out-of-range
                                // index throws.
                                int index = DBTool.ToInt(rowItem["参数序号"]);
                                string s = param[DBTool.ToString(rowItem["条件名"])].ToString().Split(',')[index].Trim('\"');
                                // A blank value deletes the {子句名} placeholder and so drops the
                                // condition. Otherwise the fragment, with {value} replaced by the
                                // escaped text, takes the placeholder's place.
                                if (s.Trim(' ') == "")
                                    bts = bts.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", "");
                                else
                                    bts = bts.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", DBTool.ToString(rowItem["表达式"]).Replace("{value}", SqlText(s)));
                            }
                        }

                        // The property query must return exactly one row, and each of its columns
                        // becomes a "properties" key. Zero or several rows abort the whole report.
                        dt = instance.ExecuteDataTable(bts);
                        if (dt == null || dt.Rows.Count != 1)
                        {
                            throw new System.Exception("查询属性 sql语句异常");
                        }
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            jsonResult["properties"][dt.Columns[i].ColumnName] = dt.Rows[0][i].ToString();
                        }
                        continue;
                    }
                   else if (row["视图名"].ToString() != "(属性视图)")
                    {
                        // List views receive the same placeholder substitution as the property
                        // view. Their results are added as rows rather than as single values.
                        sql = DBTool.ToString(row["表达式"]);
                        sqlExec = $"select * from dbo.报表视图子句配置表 where 方案名 = '{SqlText(schemeName)}' and 视图名 = '{SqlText(row["视图名"].ToString())}'";
                        dt = DatabaseHelper.Instance.ExecuteDataTable(sqlExec);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            foreach (DataRow rowItem in dt.Rows)
                            {
                                int index = DBTool.ToInt(rowItem["参数序号"]);
                                string s = param[DBTool.ToString(rowItem["条件名"])].ToString().Split(',')[index].Trim('\"');
                                if (s.Trim(' ') == "")
                                    sql = sql.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", "");
                                else
                                    sql = sql.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", DBTool.ToString(rowItem["表达式"]).Replace("{value}", SqlText(s)));
                            }
                        }

                        // The condition is appended with " and", so the view SQL must end inside a
                        // WHERE clause and expose alias eve. 上报站点 is matched as a comma-wrapped
                        // list: stations A and B give " and ( eve.上报站点 like '%,A,%' or  eve.上报站点
                        // like '%,B,%')".
                        if (站点列表.Count > 0)
                        {
                            List<string> tempList = new List<string>();
                            for (int i = 0; i < 站点列表.Count; i++)
                            {
                                tempList.Add(" eve.上报站点 like '%," + SqlText(站点列表[i]) + ",%'");
                            }
                            sql += " and (" + string.Join(" or ", tempList.ToArray()) + ")";
                        }

                        if (!string.IsNullOrWhiteSpace(orderWhere))
                        {
                            // orderWhere is applied to the whole filtered query, wrapped as
                            // derived table s, after the station condition has been added.
                            sql = "select * from (" + sql + ")s " + orderWhere;
                        }

                        // A null table signals a failed query. An empty table just adds no rows
                        // for that view.
                        dt = instance.ExecuteDataTable(sql);
                        if (dt == null)
                        {
                            throw new System.Exception("查询列表 sql语句异常");
                        }

                        foreach (System.Data.DataRow rowItme in dt.Rows)
                        {
                            JsonObject jsonItem = new JsonObject();
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                jsonItem[dt.Columns[i].ColumnName] = rowItme[i].ToString();
                            }
                            // Every cell is stored as text, and each row is added to the list
                            // under tables[视图名], in query order.
                            jsonResult["tables"][row["视图名"].ToString()].Add(jsonItem);
                        }
                    }
                }
                // These keys are written after all views have run, so they replace property-view
                // columns of the same name.
                jsonResult["properties"]["报表时间"] = DBTool.ToDateString(DateTime.Now);
                jsonResult["properties"]["报表人"] = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userid));


                // 年份 comes from the first comma part of 录入时间. "2021-03-05,2021-06-01" gives 2021,
                // text that will not parse as a date is kept as is, and an empty first part gives
                // "".
                if (!string.IsNullOrWhiteSpace((string)param["录入时间"]))
                {
                    string str1 = ((object)param["录入时间"]).ToString().Split(',')[0].Trim('\"');
                    if (str1 == "")
                    {
                        jsonResult["properties"]["年份"] = "";
                    }
                    else
                    {
                        DateTime dt1;
                        if (DateTime.TryParse(str1, out dt1))
                        {
                            jsonResult["properties"]["年份"] = dt1.Year.ToString();
                        }
                        else
                        {
                            jsonResult["properties"]["年份"] = str1;
                        }
                    }


                }

                OfficeTemplate offtemplate = new OfficeTemplate();
                Message msg = offtemplate.DownloadHtml(schemeName, template, jsonResult);
                return msg;
            }
            catch (System.Exception e)
            {
                // Failures are only logged, with the exception message and client IP, and the
                // method then falls through to return null.
                CityServer.LogManager.Logger.Append(DateTime.Now, "报表设计", "报表设计", 1, "info", e.Message, DBTool.GetClientIP());
            }
            return null;
        }

        /// <summary>
        /// 获取服务器端Xml配置文件的元素数据值(第一个)
        /// </summary>
        /// <param name="path">服务器端Xml配置文件路径</param>
        /// <param name="xmlStr">xml节点路径 如MyWebService/Component/fGraphStyles</param>
        public string GetXmlValue(string path, string xmlStr)
        {
            // Loads the whole file on each call, skipping comments, and returns the inner XML of
            // the first node matching the XPath. A path that matches nothing leaves xn null, so
            // reading InnerXml throws.
            XmlDocument xmldoc = new XmlDocument();


            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;//忽略文档里面的注释
            XmlReader reader = XmlReader.Create(path, settings);
            xmldoc.Load(reader);


            XmlNode xn = xmldoc.SelectSingleNode(xmlStr);
            string strValue = xn.InnerXml;
            return strValue;
        }
        /// <summary>
        /// Returns an in-memory Excel stream, or null with errMsg explaining why. The finally block
        /// logs any non-empty errMsg, so every failure path is recorded once.
        /// </summary>
        public Stream ReportCenterExportExcel(string schemeName, string fileName, string userid, Stream stream, out string errMsg)
        {
            errMsg = string.Empty;
            #region 站点过滤
            //上报站点过滤---->>>>
            List<string> 站点列表 = new List<string>();
            if (!string.IsNullOrWhiteSpace(userid))
            {
                 站点列表 = WorkFlowManageOper.GetStation(userid, "", "").getMe;
                if (站点列表 != null && 站点列表.Contains("站点_设施科普查"))
                {
                    站点列表 = new List<string>(); //管理员不需要过滤
                }
            }
            #endregion
            try
            {
                
                StreamReader stReader = new StreamReader(stream, Encoding.UTF8);
                
                string content = System.Uri.UnescapeDataString(stReader.ReadToEnd()).Replace('+', ' ');
                string strjson = "";
                // Accepts either JSON, taken from the first '{', or form pairs: "a=1&b=2" becomes
                // {"a":"1","b":"2"}. When neither shape is found, strjson stays empty and Parse
                // throws into the catch block.
                if (content.IndexOf('{') >= 0)
                {
                    strjson = content.Remove(0, content.IndexOf('{'));
                }
                else if (content.IndexOf('=') > 0)
                { 
                    string s2 = "";
                    string[] arStr = content.Split('&');
                    foreach (string s in arStr)
                    {
                        // A pair with no '=' has no second element, so param[1] throws.
                        string[] param = s.Split('=');
                        s2 += $"\"{param[0]}\":\"{param[1]}\",";
                    }
                    s2 = s2.Trim(',');
                    strjson = "{" + s2 + "}";
                }
                
                JsonObject param1 = JsonObject.Parse(strjson);

                string sqlExec = $"select * from dbo.报表视图配置表 where 方案名 = '{SqlText(schemeName)}'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlExec);
                if (dt == null || dt.Rows.Count < 1)
                {
                    errMsg = "方案名不存在";
                    return null;
                }            

                // Only the first view other than the property view is exported, because the loop
                // returns inside that branch. If only property-view rows exist, the method ends
                // with "请配置视图".
                foreach (DataRow row in dt.Rows)
                {
                    if (row["视图名"].ToString() != "(属性视图)")
                    {
                        string sql = DBTool.ToString(row["表达式"]);
                        sqlExec = $"select * from dbo.报表视图子句配置表 where 方案名 = '{SqlText(schemeName)}' and 视图名 = '{SqlText(row["视图名"].ToString())}'";
                        dt = DatabaseHelper.Instance.ExecuteDataTable(sqlExec);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            foreach (DataRow rowItem in dt.Rows)
                            {
                                int index = DBTool.ToInt(rowItem["参数序号"]);
                                string s = param1[DBTool.ToString(rowItem["条件名"])].ToString().Split(',')[index].Trim('\"');
                                if (s.Trim(' ') == "")
                                    sql = sql.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", "");
                                else
                                    sql = sql.Replace("{" + DBTool.ToString(rowItem["子句名"]) + "}", DBTool.ToString(rowItem["表达式"]).Replace("{value}", SqlText(s)));
                            }
                        }

                        // Unlike QueryReportResult, the target database is resolved inside the
                        // loop, in the same way: from ConfCenter XML two directories above the
                        // base.
                        sqlExec = $"select 查询数据库 from dbo.报表方案配置表 where 方案名 = '{SqlText(schemeName)}'";
                        string dbName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlExec));

                        DatabaseHelper instance = DatabaseHelper.Instance;
                        if (!string.IsNullOrWhiteSpace(dbName))
                        {
                            string servicePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                            string configPath = servicePath + @"\ConfCenter\app.xml";
                            string solutionName = GetXmlValue(configPath, "/configuration/solutionname");
                            string filePath = servicePath + @"\ConfCenter\" + solutionName + @"\ConnectionString.xml";

                            string conStr = GetXmlValue(filePath, "/configuration/" + dbName);
                            instance = new DatabaseHelper(conStr);
                        }
                        // The same station filter as the HTML report is applied, but no ordering
                        // clause is added here.
                        if (站点列表.Count > 0)
                        {
                            List<string> tempList = new List<string>();
                            for (int i = 0; i < 站点列表.Count; i++)
                            {
                                tempList.Add(" eve.上报站点 like '%," + SqlText(站点列表[i]) + ",%'");
                            }
                            sql += " and (" + string.Join(" or ", tempList.ToArray()) + ")";
                        }
                        // This overload reports failure through errMsg; a null table returns null,
                        // and finally logs the message.
                        dt = instance.ExecuteDataTable(sql, ref errMsg);
                        if (dt == null)
                        {
                            return null;
                        }

                        string outputPath = string.Empty;
                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            fileName = schemeName;
                        }
                        // Export2Excel gives back a path relative to the service directory. The
                        // written file is read fully into memory so the stream returned does not
                        // depend on the file.
                        string backPath = Robot.ExportOper.Export2Excel(dt, fileName, out outputPath, out errMsg, null);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            return null;
                        }
                        string selPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + backPath;
                        FileStream fileStream = new FileStream(selPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        var buffer = new byte[fileStream.Length];
                        fileStream.Read(buffer, 0, buffer.Length);
                        fileStream.Close();

                        Stream br = new System.IO.MemoryStream(buffer);
                        String contentType = "application/vnd.ms-excel";
                        String extension = ".xls";
                        // Content-Disposition is only set for Chrome user agents. The file name is
                        // the exported file's base name plus ".xls", escaped for the header.
                        if (WebOperationContext.Current.IncomingRequest != null && !String.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent) &&
                        WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var file = Uri.EscapeDataString(System.IO.Path.GetFileNameWithoutExtension(backPath) + extension);
                            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + file);
                        }
                        WebOperationContext.Current.OutgoingResponse.ContentType = contentType;
                        // Content length is taken from the in-memory buffer, which equals the file
                        // size read above.
                        WebOperationContext.Current.OutgoingResponse.ContentLength = br.Length;
                        br.Seek(0, SeekOrigin.Begin);
                        return br;
                    }
                }

                errMsg = "请配置视图";
                return null;
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
                return null;
            }
            finally
            {
                // This runs on every exit, including the early returns and the caught exception,
                // and logs only when a message was set.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "报表设计", "报表设计", 1, "info", errMsg, DBTool.GetClientIP());
                }

            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. A null value comes back as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
