/*
 * Exports patrol event records for one event source and time range to an Excel file, and also
 * holds helpers for patrol trace and statistics work. ExportEvent2XLS first tries to build its
 * SELECT, FROM and WHERE clauses from the matching row in EventConfig.xml. If the file or row is
 * missing, or building or running that query throws, it falls back to a fixed query with seven
 * columns. Either way the resulting DataTable goes to ExportOper.Export2Excel, whose status and
 * URL become the ExportResult. SqlQuote and SqlIdList clean every caller-supplied value before it
 * is placed in SQL text. GetPerHisPositionDays collects the distinct days that have trace history,
 * and the comparer classes order point strings by coordinate or by their leading timestamp.
 */
using System;
using System.Data;
using System.IO;
using System.Configuration;
using System.Text;

using System.Collections.Generic;

using Peldavia.MapGISCitySvr.NewPatrol;
using System.Xml.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Reflection;
using NPOI.HSSF.Util;
using System.Drawing.Imaging;
using CitySupport;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Lawer.Config;
using Peldavia.MapGISCitySvr.Lawer.Base;
using DatabaseDAL;
using Robot;
using DatabaseHelper = DatabaseDAL.DatabaseHelper;
using ExportOper = CitySupport.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 导出巡查事件记录到excel表格
        /// </summary>
        /// <param name="DBType">数据库类型</param>
        /// <param name="EventSource">事件来源</param>
        /// <param name="STime">开始日期</param>
        /// <param name="ETime">结束日期</param>
        /// <param name="ReporterID">上报人列表</param>
        /// <returns></returns>
        public ExportResult ExportEvent2XLS(string DBType, string EventSource, string STime, string ETime, string ReporterID)
        {
            // Filled in on every exit path: with a config or database-type error code, or with the
            // status, message and file URL that come back from the Excel export.
            ExportResult rr = new ExportResult();

            //保存导出信息
            string strStatusCodeOut = "";
            string strStatusContextOut = "";

            string sqlStr = "";

            try
            {
                //巡查事件上报
                string strConfig = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\EventConfig.xml";

                //同步所有配置
                if (File.Exists(strConfig))
                {
                    // Encoding.Default is the system ANSI code page on .NET Framework, so the XML
                    // file must be saved in that encoding unless it declares its own.
                    StreamReader sr = new StreamReader(strConfig, Encoding.Default);
                    DataSet ds = new DataSet();
                    // ReadXml infers the tables from the XML, and only the first inferred table is
                    // used below, one row per event source.
                    ds.ReadXml(sr);
                    sr.Close(); sr.Dispose();

                    DataRow[] drRows = null;
                    // SqlQuote doubles single quotes, which is also how a DataTable.Select filter
                    // escapes a quote inside a string literal, so a source name containing ' still
                    // matches exactly.
                    drRows = ds.Tables[0].Select("SourceName='" + SqlQuote(EventSource) + "'");


                    // With no matching row, control leaves the try block and the fixed default
                    // query below is used instead.
                    if ((drRows != null) && (drRows.Length > 0))
                    {
                        // Only the first matching row is used. FieldName, FieldAlias, FieldSource,
                        // FieldShow and FieldWidth are parallel comma-separated lists, and the
                        // code indexes each of them by FieldName's position. A shorter list makes
                        // the indexer throw, which lands in the catch and falls back to the
                        // default query.
                        string strExTableName = drRows[0]["ExTableName"].ToString();
                        string strForeignKey = drRows[0]["ForeignKey"].ToString();
                        string strExPicField = drRows[0]["ExPicField"].ToString();
                        string strExPicStoreType = drRows[0]["ExPicStoreType"].ToString();

                        string strFieldName = drRows[0]["FieldName"].ToString();
                        string strFieldAlias = drRows[0]["FieldAlias"].ToString();
                        string strFieldSource = drRows[0]["FieldSource"].ToString();
                        string strFieldShow = drRows[0]["FieldShow"].ToString();
                        string strFieldWidth = drRows[0]["FieldWidth"].ToString();
                        string strFieldExInfo = drRows[0]["FieldExInfo"].ToString();

                        // FieldExInfo and ExTableName are optional. The other five lists must be
                        // non-blank, or status 3003 is returned with no export at all.
                        if ((string.IsNullOrWhiteSpace(strFieldName)) || (string.IsNullOrWhiteSpace(strFieldAlias))
                            || (string.IsNullOrWhiteSpace(strFieldSource)) || (string.IsNullOrWhiteSpace(strFieldShow))
                            || (string.IsNullOrWhiteSpace(strFieldWidth)))
                        {
                            rr.Say.StatusCode = "3003";
                            rr.Say.Message = "配置文件有误，因此无法获取数据";
                            return rr;
                        }

                        //得到各类字段信息            
                        string[] arrFieldName = strFieldName.Split(',');
                        string[] arrFieldAlias = strFieldAlias.Split(',');
                        string[] arrFieldSource = strFieldSource.Split(',');
                        string[] arrFieldShow = strFieldShow.Split(',');
                        string[] arrFieldWidth = strFieldWidth.Split(',');
                        // Stays null when FieldExInfo is blank; the null check further down then
                        // sends every field to the plain-source branch.
                        string[] arrFieldExInfo = null;

                        if (!string.IsNullOrWhiteSpace(strFieldExInfo))
                        {
                            // Extension entries are separated by '|', and each entry is itself
                            // comma-separated (see the matching loop below).
                            arrFieldExInfo = strFieldExInfo.Split('|');
                        }

                        sqlStr = "select ";
                        // The coordinate column is always first, whatever the config lists, and
                        // every appended column ends with a comma that TrimEnd removes after the
                        // loop.
                        string strSQLSelect = " EVENTINFO.PATROLPOSITION as 坐标,";

                        string strSQLTable = " from ";
                        string strSQLWhere = " where ";

                        // The FROM list ends with a comma so that extra tables can be appended
                        // comma-style as implicit joins; their join conditions are added to the
                        // WHERE text, and the trailing comma is trimmed later.
                        strSQLTable = " from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID "
                            + " left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID "
                            + " left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,";

                        // ExTableName joins with EVENTINFO through ForeignKey; that condition is
                        // added to the WHERE clause after the loop.
                        if (!string.IsNullOrWhiteSpace(strExTableName))
                        {
                            strSQLTable = strSQLTable + strExTableName + ",";
                        }

                        // A configured FieldName list always splits into at least one element, so
                        // the per-field loop below is the path that builds the column list.
                        if (arrFieldName.Length == 0)
                        {
                            //输出所有巡查事件 + All Fields
                            strSQLSelect = " * ";
                        }
                        else
                        {
                            //输出有关字段的巡查事件
                            for (int index = 0; index < arrFieldName.Length; index++)
                            {
                                // FieldShow value "2" drops the field from the export; any other
                                // value includes it.
                                if (arrFieldShow[index] == "2")
                                {
                                    //不输出字段
                                }
                                else
                                {
                                    //输出字段
                                    int index2 = 0;
                                    // index2 is kept outside the loop: a break on a match leaves
                                    // it below Length, and that is how the check after the loop
                                    // tells a match from no match.
                                    if ((arrFieldExInfo != null) && (arrFieldExInfo.Length > 0))
                                    {
                                        for (index2 = 0; index2 < arrFieldExInfo.Length; index2++)
                                        {
                                            // Entry layout is base column, extension table, key
                                            // column in that table, selected column. For example
                                            // "EVENT_TYPEID,EVENTTYPE,EVENT_TYPEID,EVENT_TYPE"
                                            // selects EVENTTYPE.EVENT_TYPE, adds EVENTTYPE to FROM
                                            // and adds "EVENTINFO.EVENT_TYPEID =
                                            // EVENTTYPE.EVENT_TYPEID and " to WHERE. An entry with
                                            // fewer than four parts makes the indexer throw and
                                            // falls back to the default query.
                                            string[] arrFieldExInfoSingle = arrFieldExInfo[index2].Split(',');

                                            if (arrFieldExInfoSingle[0] == arrFieldName[index])
                                            {
                                                strSQLSelect = strSQLSelect + " " + arrFieldExInfoSingle[1] + "." + arrFieldExInfoSingle[3];
                                                // SQL Server accepts a bare alias after the column.
                                                // Oracle gets the alias in double quotes so that
                                                // Chinese or mixed-case aliases keep their exact
                                                // text. Any other DBType returns 1005.
                                                if (DBType == "SQLSERVER")
                                                {
                                                    strSQLSelect = strSQLSelect + " " + arrFieldAlias[index] + ",";
                                                }
                                                else if (DBType == "ORACLE")
                                                {
                                                    strSQLSelect = strSQLSelect + " \"" + arrFieldAlias[index] + "\",";
                                                }
                                                else
                                                {
                                                    rr.Say.StatusCode = "1005";
                                                    rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                    return rr;
                                                }
                                                // The extension table is added once for each
                                                // matching field, so its join condition must be in
                                                // WHERE, or the comma join becomes a cross product.
                                                strSQLTable = strSQLTable + arrFieldExInfoSingle[1] + ",";
                                                //*拓展字段表必备外键*
                                                if (arrFieldSource[index] == "0")
                                                {
                                                    // The FieldSource of the field picks which base
                                                    // table owns the join column: "0" means EVENTINFO
                                                    // and "1" means PATROL_EVENTINFO. Each condition
                                                    // ends in " and " because the event-source and time
                                                    // filters are always appended last.
                                                    strSQLWhere = strSQLWhere + "EVENTINFO." + arrFieldExInfoSingle[0] + " = " + arrFieldExInfoSingle[1] + "." + arrFieldExInfoSingle[2] + " and ";
                                                }
                                                else if (arrFieldSource[index] == "1")
                                                {
                                                    strSQLWhere = strSQLWhere + "PATROL_EVENTINFO." + arrFieldExInfoSingle[0] + " = " + arrFieldExInfoSingle[1] + "." + arrFieldExInfoSingle[2] + " and ";
                                                }
                                                else
                                                {
                                                    //不支持其他类型的拓展...
                                                }
                                                // Only the first entry that matches a field name is
                                                // used.
                                                break;
                                            }
                                        }
                                    }

                                    //在前一项拓展信息配置中没有找到相应的输出字段...
                                    if ((arrFieldExInfo == null) || (index2 == arrFieldExInfo.Length))
                                    {
                                        // Reached when no extension entry matched. FieldSource "0"
                                        // reads from EVENTINFO, "1" from PATROL_EVENTINFO, and "2"
                                        // from ExTableName; other values add no column. For
                                        // example, with FieldName "EVENTDESC" and alias "内容" on
                                        // SQLSERVER, "EVENTINFO.EVENTDESC 内容," is appended.
                                        if (arrFieldSource[index] == "0")
                                        {
                                            //EventInfo表
                                            strSQLSelect = strSQLSelect + "EVENTINFO." + arrFieldName[index];
                                            if (DBType == "SQLSERVER")
                                            {
                                                strSQLSelect = strSQLSelect + " " + arrFieldAlias[index] + ",";
                                            }
                                            else if (DBType == "ORACLE")
                                            {
                                                strSQLSelect = strSQLSelect + " \"" + arrFieldAlias[index] + "\",";
                                            }
                                            else
                                            {
                                                rr.Say.StatusCode = "1005";
                                                rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                return rr;
                                            }
                                        }
                                        else if (arrFieldSource[index] == "1")
                                        {
                                            //考虑该字段是否是电话
                                            if (arrFieldName[index] == "PATROL_PHONE")
                                            {
                                                //只返回电话
                                                strSQLSelect += "PATROL_PHONE.PHONE_NUMBER";
                                                if (DBType == "SQLSERVER")
                                                {
                                                    strSQLSelect = strSQLSelect + " " + arrFieldAlias[index] + ",";
                                                }
                                                else if (DBType == "ORACLE")
                                                {
                                                    strSQLSelect = strSQLSelect + " \"" + arrFieldAlias[index] + "\",";
                                                }
                                                else
                                                {
                                                    rr.Say.StatusCode = "1005";
                                                    rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                    return rr;
                                                }
                                            }
                                            else
                                            {
                                                // Any other PATROL_EVENTINFO field is selected by
                                                // its own name, which relies on the earlier left
                                                // join on EVENT_SID.
                                                strSQLSelect = strSQLSelect + "PATROL_EVENTINFO." + arrFieldName[index];
                                                if (DBType == "SQLSERVER")
                                                {
                                                    strSQLSelect = strSQLSelect + " " + arrFieldAlias[index] + ",";
                                                }
                                                else if (DBType == "ORACLE")
                                                {
                                                    strSQLSelect = strSQLSelect + " \"" + arrFieldAlias[index] + "\",";
                                                }
                                                else
                                                {
                                                    rr.Say.StatusCode = "1005";
                                                    rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                    return rr;
                                                }
                                            }
                                        }
                                        else if (arrFieldSource[index] == "2")
                                        {
                                            // Source "2" assumes ExTableName is set. If it is
                                            // blank, the column is written as ".FIELD" and the
                                            // query fails, so the catch falls back to the default
                                            // export.
                                            strSQLSelect = strSQLSelect + strExTableName + "." + arrFieldName[index];
                                            if (DBType == "SQLSERVER")
                                            {
                                                strSQLSelect = strSQLSelect + " " + arrFieldAlias[index] + ",";
                                            }
                                            else if (DBType == "ORACLE")
                                            {
                                                strSQLSelect = strSQLSelect + " \"" + arrFieldAlias[index] + "\",";
                                            }
                                            else
                                            {
                                                rr.Say.StatusCode = "1005";
                                                rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                                                return rr;
                                            }
                                        }
                                        else
                                        {
                                            //不支持其他类型的拓展...
                                        }
                                    }
                                }
                            }
                        }

                        // Removes the trailing comma of the last selected column and of the last
                        // FROM table, so the final text has no dangling separators.
                        strSQLSelect = strSQLSelect.TrimEnd(',');
                        strSQLTable = strSQLTable.TrimEnd(',');

                        if (!string.IsNullOrWhiteSpace(strExTableName))
                        {
                            // This condition also ends in " and ", leaving the WHERE text open for
                            // the required filters below.
                            strSQLWhere = strSQLWhere + " EVENTINFO.EVENT_ID = " + strExTableName + "." + strForeignKey + " and ";
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            // SqlIdList keeps only numeric IDs, so the IN list contains digits and
                            // commas only.
                            strSQLWhere = strSQLWhere + " EVENTINFO.REPORTERID in (" + SqlIdList(ReporterID) + ") and ";
                        }
                        // The event-source and time-range filter comes last and closes the WHERE
                        // clause. On SQL Server the time strings are compared to REPORT_TIME
                        // directly.
                        if (DBType == "SQLSERVER")
                        {
                            strSQLWhere = strSQLWhere + "EVENTINFO.EVENT_SOURCE = '" + SqlQuote(EventSource) + "' and EVENTINFO.REPORT_TIME >= '" + SqlQuote(STime) + "' and EVENTINFO.REPORT_TIME <= '" + SqlQuote(ETime) + "'";
                        }
                        else if (DBType == "ORACLE")
                        {
                            // Oracle needs STime and ETime in 'yyyy-mm-dd hh24:mi:ss' form, for
                            // example "2018-02-27 08:00:00"; another form fails in to_date, and
                            // the catch falls back to the default query.
                            strSQLWhere = strSQLWhere + "EVENTINFO.EVENT_SOURCE = '" + SqlQuote(EventSource) + "' and EVENTINFO.REPORT_TIME >= to_date('" + SqlQuote(STime) + "','yyyy-mm-dd hh24:mi:ss') and EVENTINFO.REPORT_TIME <= to_date('" + SqlQuote(ETime) + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        else
                        {
                            rr.Say.StatusCode = "1005";
                            rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                            return rr;
                        }

                        // Newest reports come first in the export.
                        sqlStr = sqlStr + strSQLSelect + " " + strSQLTable + " " + strSQLWhere + " order by EVENTINFO.REPORT_TIME desc";

                        // Runs the configured query against the patrol database; an exception here
                        // is caught and the fixed query below is used.
                        DataTable myTable3 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlStr);

                        // Clone copies only the column schema. The two empty rows are passed to
                        // the exporter next to the real data, and the data table is unchanged.
                        DataTable resultTable3 = myTable3.Clone();
                        resultTable3.Rows.Add(resultTable3.NewRow());
                        resultTable3.Rows.Add(resultTable3.NewRow());

                        // The exporter's status code, message and returned URL are passed straight
                        // back to the caller.
                        string strUrl3 = ExportOper.Export2Excel(myTable3, resultTable3, "事件列表", "", false, "", "事件列表", out strStatusCodeOut, out strStatusContextOut);
                        rr.Say.StatusCode = strStatusCodeOut;
                        rr.Say.Message = strStatusContextOut;
                        rr.GetMe = strUrl3;

                        return rr;
                    }
                }
            }
            catch (Exception error)
            {
                // Any failure in the configured path (a bad config, a short list, SQL or export
                // errors) falls through to the default query. Status and message are then reset by
                // whichever branch below runs.
                rr.Say.Message = "配置文件不存在或配置有误";
            }
            //默认方法
            string sReporterFilter = string.IsNullOrWhiteSpace(ReporterID) ? "" : " and EVENTINFO.REPORTERID in (" + QuoteIdList(ReporterID) + ")";
            sqlStr = "select EVENTINFO.PATROLPOSITION as 坐标,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话"
                        + @"
                , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  
                from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID 
                left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID 
                left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  
                where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '" + SqlQuote(EventSource) + @"' 
                and EVENTINFO.REPORT_TIME >= '" + SqlQuote(STime) + "' and EVENTINFO.REPORT_TIME <= '" + SqlQuote(ETime) + "'" + sReporterFilter + @" 
                order by EVENTINFO.REPORT_TIME desc";

            //按SQL脚本格式输出...
            if (DBType == "SQLSERVER")
            {
                // Fixed export: coordinate, reporter, report time, phone, event type, description
                // and address. EVENTTYPE is joined through the WHERE clause, so events whose type
                // ID has no EVENTTYPE row are left out, unlike the left-joined tables.
                sqlStr = "select EVENTINFO.PATROLPOSITION as 坐标,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话"
                        + @"
                , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  
                from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID 
                left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID 
                left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  
                where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '" + SqlQuote(EventSource) + @"' 
                and EVENTINFO.REPORT_TIME >= '" + SqlQuote(STime) + "' and EVENTINFO.REPORT_TIME <= '" + SqlQuote(ETime) + "'" + sReporterFilter + @" 
                order by EVENTINFO.REPORT_TIME desc";
            }
            else if (DBType == "ORACLE")
            {
                // Same columns and joins as the SQL Server form; only the time filters change to
                // use to_date with 'yyyy-mm-dd hh24:mi:ss'.
                sqlStr = @"select " + @"EVENTINFO.PATROLPOSITION as 坐标,EVENTINFO.REPORTER 上报人,EVENTINFO.REPORT_TIME 上报时间,PATROL_PHONE.PHONE_NUMBER 联系电话
                    , EVENTTYPE.EVENT_TYPE 事件类型,EVENTINFO.EVENTDESC 事件内容,EVENTINFO.EVENTADDR 地址  
                    from EVENTINFO left join PATROL_EVENTINFO on EVENTINFO.EVENT_SID = PATROL_EVENTINFO.ID 
                    left join PATROLMAN on EVENTINFO.REPORTERID = PATROLMAN.USERID 
                    left join PATROL_PHONE on PATROLMAN.PHONE_ID = PATROL_PHONE.PHONE_ID,EVENTTYPE  
                    where EVENTINFO.EVENT_TYPEID = EVENTTYPE.EVENT_TYPEID and EVENTINFO.EVENT_SOURCE = '" + SqlQuote(EventSource) + @"' 
                    and EVENTINFO.REPORT_TIME >= to_date('" + SqlQuote(STime) + "','yyyy-mm-dd hh24:mi:ss') and EVENTINFO.REPORT_TIME <= to_date('" + SqlQuote(ETime) + "','yyyy-mm-dd hh24:mi:ss')" + sReporterFilter + @" 
                    order by EVENTINFO.REPORT_TIME desc";
            }
            else
            {
                // Checked only after the fixed query has been built, so an unsupported DBType
                // returns 1005 without touching the database.
                rr.Say.StatusCode = "1005";
                rr.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                return rr;
            }

            // Unlike the configured path, an exception here is not caught and reaches the caller.
            DataTable myTable = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlStr);

            DataTable resultTable = myTable.Clone();
            resultTable.Rows.Add(resultTable.NewRow());
            resultTable.Rows.Add(resultTable.NewRow());

            string Url = ExportOper.Export2Excel(myTable, resultTable, "事件列表", "", false, "", "事件列表", out strStatusCodeOut, out strStatusContextOut);
            rr.Say.StatusCode = strStatusCodeOut;
            rr.Say.Message = strStatusContextOut;
            rr.GetMe = Url;

            return rr;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlQuote(string value)
        {
            // Null passes through as null; otherwise each ' becomes '', so "O'Neil" turns into
            // "O''Neil" inside a quoted SQL literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留逗号分隔编号列表中的数字编号
        /// </summary>
        private static string SqlIdList(string ids)
        {
            // Null stays null, so callers that concatenate it into SQL get an empty piece of text.
            if (ids == null)
            {
                return null;
            }
            List<string> idList = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long num;
                // Entries that do not parse as a long are dropped silently. Re-formatting the
                // parsed number also drops padding, so " 007, 12,abc" becomes "7,12".
                if (long.TryParse(id.Trim(), out num))
                {
                    idList.Add(num.ToString());
                }
            }
            // If no entry is numeric, the result is the empty string.
            return string.Join(",", idList);
        }

        //<summary>
        //由数据流获取图片
        //</summary>
        //<param name="pics"></param>
        //<param name="Path"></param>
        //<returns></returns>
        private string GetPicsFromByte(Byte[] pics, string Path)
        {
            // Any exception while creating the directory or writing the file yields "" instead of
            // propagating.
            try
            {
                //保存文件名
                string fileName = "";

                //字节图片为空或请求的存储路径为空，则直接返回空串
                if ((pics == null) || (pics.Length == 0) || (string.IsNullOrWhiteSpace(Path)))
                {
                    // The same empty result is used for bad input and for failure, so callers
                    // cannot tell the two apart.
                    return "";
                }

                Byte[] byteReturn = pics;

                //信息输出路径
                string tempFilePou = EnvironmentTool.OutFilesDownloadPath ?? "";
                // Files go in a DownPic folder under the download path. The folder is created on
                // first use, and string concatenation treats a null path as empty.
                string wwwWebPath = EnvironmentTool.OutFilesDownloadPath + @"DownPic";

                //创建相关目录
                if (!Directory.Exists(wwwWebPath))
                {
                    Directory.CreateDirectory(wwwWebPath);
                }

                // ZipOper converts the bytes using the temporary path and writes the file into
                // wwwWebPath; the name it returns is passed back unchanged.
                CIVClient.ZipOper zipOper = new CIVClient.ZipOper();
                fileName = zipOper.ZipToFile(zipOper.GetByteToZip(byteReturn, tempFilePou), wwwWebPath, byteReturn.Length);

                return fileName;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Counts occurrences that do not overlap by measuring how much shorter the string gets
        /// once they are removed. For example, "a,b,c" with "," gives (5-3)/1 = 2, and "aaa" with
        /// "aa" gives (3-1)/2 = 1. A null str throws, and an empty substring makes Replace throw
        /// ArgumentException.
        /// </summary>
        private static int SubstringCount(string str, string substring)
        {
            if (str.Contains(substring))
            {
                string strReplaced = str.Replace(substring, "");
                return (str.Length - strReplaced.Length) / substring.Length;
            }
            return 0;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            return null;
        }

        /// <summary>
        /// 获取指定人员，指定时间段内有历史轨迹的日期
        /// </summary>
        /// <param name="IDList">多个人员编号，逗号分隔字符串</param>
        /// <param name="STTime">开始时间</param>
        /// <param name="ENDTime">结束时间</param>
        /// <param name="xmin">范围的xmin</param>
        /// <param name="xmax">范围的xmax</param>
        /// <param name="ymin">范围的ymin</param>
        /// <param name="ymax">范围的ymax</param>
        /// <param name="bOnlyWorkTime">是否只要工作时间段内的轨迹</param>
        /// <param name="bOptimizeTrace">是否进行优化，依据距离滤掉部分轨迹点</param>
        /// <param name="NoPoint">是否返回坐标点，默认不用返回坐标点</param>
        /// <returns>返回日期列表，逗号分隔</returns>
        public string GetPerHisPositionDays(string ConnMsg, string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax,
                                                            bool bOnlyWorkTime = false, bool bOptimizeTrace = true, bool NoPoint = false)
        {

            // Returns the days, in yyyy-MM-dd form, on which any listed user has rows in
            // civ_trace_history between STTime and ENDTime. The days come out comma-joined and in
            // first-seen order. Error text is returned as the result instead of being thrown.
            System.DateTime timeBegin = DateTime.Now;
            string sRetDataJson = "";
            List<string> list = new List<string>();

            PatrolerHisPosition peopleList = new PatrolerHisPosition();
            // IDList is split here, before the try block, so a null IDList throws to the caller.
            // An unparsable STTime or ENDTime in the conversions below throws the same way.
            string[] IdArray = IDList.Split(new char[] { ',' });
            string sql = "";
            string sqlConstring = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            string STTimeTem = Convert.ToDateTime(STTime).ToString("yyyy-MM-dd") + " " + "00:00:00";
            string ENDTimeTem = Convert.ToDateTime(ENDTime).ToString("yyyy-MM-dd") + " " + "23:59:59";
            DateTime dt;
            // If ENDTime does not parse, it is left as given.
            if (DateTime.TryParse(ENDTime, out dt))
            {
                // Seconds are not part of this test. "2018-02-27" and "2018-02-27 00:00:30" both
                // count as date-only input and are widened to "2018-02-27 23:59:59", so the whole
                // end day is included.
                if ((dt.Hour + dt.Minute + dt.Millisecond) == 0)
                {
                    //用户输入参数是年月日情形
                    ENDTime = dt.ToString("yyyy-MM-dd") + " " + "23:59:59";
                }
            }
            try
            {
                //先取出系统配置里的参数用于后面的过滤
                CityWorkFlow.Entity.DataDict maxAccurcy = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("gpsMaxAccuracy", "手持参数配置");
                // Defaults to 50 when the "gpsMaxAccuracy" entry is missing from the handheld
                // settings dictionary. A value that is not a number makes float.Parse throw, and
                // the catch returns its message.
                float gpsMaxAccuracy = maxAccurcy == null ? 50 : float.Parse(maxAccurcy.NODEVALUE); //得到一个能接受的精度
                OneHisPosition oneHisNew = new OneHisPosition();

                // One query is run per user ID, and days from all users are merged into one list.
                for (int i = 0; i < IdArray.Length; i++)
                {
                    OneHisPosition oneHis = new OneHisPosition();
                    oneHis.PerID = IdArray[i];
                    // SqlIdList keeps only a numeric user ID. convert(date, reporttime) cuts the
                    // time of day, so the range check works on whole days.
                    string findTimeSql = @"select * from civ_trace_history 
                                    where userid=" + SqlIdList(oneHis.PerID) + @" 
                                    and convert(date,reporttime) >= " + "'" + SqlQuote(STTime) + "'" + @" and convert(date,reporttime)<= " + "'" + SqlQuote(ENDTime) + @"'";

                    DataTable dataRows = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(findTimeSql);
                    // A null table is treated as a missing civ_trace_history table, and the method
                    // stops with that message even if earlier users already produced days.
                    if (dataRows == null)
                    {
                        return "civ_trace_history 表缺失，请联系系统管理员";
                    }
                    foreach (DataRow dataRow in dataRows.Rows)
                    {
                        string timeDate = DateTime.Parse(DBTool.ToString(dataRow["ReportTime"])).ToString("yyyy-MM-dd");//取时间值：2018-2-27
                        // Linear search keeps each day only once; the order is the order in which
                        // rows arrive across users.
                        if (list.IndexOf(timeDate) == -1)
                        {
                            list.Add(timeDate); //原来集合中不存在此时间值，则添加
                        }
                    }
                }

                // No days gives an empty string; otherwise, for example, "2018-02-26,2018-02-27".
                sRetDataJson = string.Join(",", list);
            }
            catch (Exception ex)
            {
                // The exception message is returned in place of the day list, so callers must tell
                // the two apart by content.
                return ex.Message;//返回异常信息
            }

            return sRetDataJson;
        }

        /// <summary>
        /// One login-session record, read from a row whose columns have Chinese names (user ID,
        /// online date, online hours, login and logout time) plus ID.
        /// </summary>
        private class PatrolStatisticInfo
        {
            public int recordId;
            public int userId;
            public DateTime onlineDate;
            public double onlineTotalTime;//in hours
            public DateTime loginTime;
            public DateTime logoutTime;

            /// <summary>
            /// Integer and double fields go through DBTool. A date that does not parse leaves
            /// DateTime.MinValue, because TryParse always sets its out value, which is also why one
            /// tm variable can be reused for all three dates.
            /// </summary>
            public static PatrolStatisticInfo Create(DataRow dr)
            {
                PatrolStatisticInfo psi = new PatrolStatisticInfo();
                psi.recordId = DBTool.ToInt(dr["ID"]);
                psi.userId = DBTool.ToInt(dr["用户编号"]);
                psi.onlineTotalTime = DBTool.ToDouble(dr["在线时长"]);

                DateTime tm;
                DateTime.TryParse(DBTool.ToString(dr["在线日期"]), out tm);
                psi.onlineDate = tm;

                DateTime.TryParse(DBTool.ToString(dr["登录时间"]), out tm);
                psi.loginTime = tm;

                DateTime.TryParse(DBTool.ToString(dr["登出时间"]), out tm);
                psi.logoutTime = tm;

                return psi;
            }
        }

        /// <summary>
        /// 巡查轨迹统计信息
        /// </summary>
        private class TraceStatisticInfo
        {
            /// <summary>
            /// 巡查总距离
            /// </summary>
            public double totalDistance = 0.0;

            /// <summary>
            /// 巡查总时长
            /// </summary>
            public double totalDuration = 0.0;

            /// <summary>
            /// 巡查有效距离，低于手持参数中定义的最低速度的点丢弃不计
            /// </summary>
            public double validDistance = 0.0;

            /// <summary>
            /// 巡查有效时间
            /// </summary>
            public double validDuration = 0.0;

            /// <summary>
            /// Left null until set; they hold the text of the first and last point times.
            /// </summary>
            public string firstTimeStr = null;
            public string lastTimeStr = null;

        }

        /// <summary>
        /// Wraps a trace point row and keeps its X, Y and ReportTime already converted, so they can
        /// be used without parsing again.
        /// </summary>
        private class TracePointDataRow
        {
            public DataRow pointRow;

            public double x;

            public double y;

            public DateTime reportTime;

            public TracePointDataRow(DataRow dataRow)
            {
                pointRow = dataRow;
                // Parsing uses the current culture. An empty or DBNull X, Y or ReportTime becomes
                // "" and makes the constructor throw FormatException.
                x = System.Convert.ToDouble(Convert.ToString(dataRow["X"]));
                y = System.Convert.ToDouble(Convert.ToString(dataRow["Y"]));
                reportTime = Convert.ToDateTime(Convert.ToString(dataRow["ReportTime"]));
            }

            /// <summary>
            /// Produces "time,x,y, cpu,battery, memory,speed,
            /// accuracy_provider_longitude_latitude,1". The fields are in this fixed order and some
            /// commas are followed by a space. The report time comes first, and that first
            /// comma-separated field is what CompareTrace parses.
            /// </summary>
            public override string ToString()
            {
                return pointRow["ReportTime"] + ","
                    + pointRow["X"] + "," + pointRow["Y"] + ", "
                    + pointRow["CPU"] + ","
                    + pointRow["Battery"] + ", "
                    + pointRow["Memory"] + ","
                    + pointRow["Speed"] + ", "
                    + pointRow["Accuracy"] + "_"
                    + pointRow["Provider"] + "_"
                    + pointRow["Longitude"] + "_"
                    + pointRow["Latitude"] + ",1";
            }
        }

        //定义比较操作 + Define of compare operation...
        public class CompareXY : IComparer<PPPoint>
        {
            /// <summary>
            /// Sorts "x,y" point strings from top to bottom, by descending Y and then ascending X.
            /// For example, "1,5" sorts before "2,3" because 5 &gt; 3, and "1,5" sorts before "4,5"
            /// because 1 &lt; 4 when Y is equal.
            /// </summary>
            public int Compare(PPPoint ppPoint1, PPPoint ppPoint2)
            {
                string x = ppPoint1.Points;
                string y = ppPoint2.Points;

                //比较时需要处理的情况汇总...
                if ((!string.IsNullOrWhiteSpace(x)) && (!string.IsNullOrWhiteSpace(y)))
                {
                    // Any string containing '-', including negative coordinates, is treated as
                    // equal to every other point and keeps no order.
                    if ((x.IndexOf('-') < 0) && (y.IndexOf('-') < 0))
                    {
                        string[] xx = x.Split(',');
                        string[] yy = y.Split(',');

                        // Only two-part strings are compared; others, like blank strings, compare
                        // as equal.
                        if ((xx.Length == 2) && (yy.Length == 2))
                        {
                            try
                            {
                                double fX = Convert.ToDouble(xx[0]);
                                double fY = Convert.ToDouble(xx[1]);

                                double fX1 = Convert.ToDouble(yy[0]);
                                double fY1 = Convert.ToDouble(yy[1]);

                                //点1-Y值大于点2-Y值，定义点1小于点2
                                if (fY > fY1)
                                {
                                    // A larger Y counts as smaller, so higher points come first in
                                    // an ascending sort.
                                    return -1;
                                }
                                else if (fY == fY1)
                                {
                                    //Y值相等，则比较X值
                                    if (fX > fX1)
                                    {
                                        return 1;
                                    }
                                    else if (fX == fX1)
                                    {
                                        return 0;
                                    }
                                    else
                                    {
                                        return -1;
                                    }
                                }
                                else
                                {
                                    return 1;
                                }
                            }
                            catch (Exception)
                            {
                                // Numbers that fail to parse also compare as equal instead of
                                // throwing out of the sort.
                                return 0;
                            }
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        public class CompareTrace : IComparer<String>
        {
            /// <summary>
            /// Orders comma-separated point strings by the timestamp in their first field, earliest
            /// first, such as the strings made by TracePointDataRow.ToString.
            /// </summary>
            public int Compare(String onePoint1, String onePoint2)
            {
                if (!String.IsNullOrWhiteSpace(onePoint1) && !String.IsNullOrWhiteSpace(onePoint2))
                {
                    String[] compareArray1 = onePoint1.Split(new char[] { ',' });
                    String[] compareArray2 = onePoint2.Split(new char[] { ',' });
                    // Split always returns at least one element, so index 0 exists for any string
                    // that is not blank.
                    String tm1 = compareArray1[0];
                    String tm2 = compareArray2[0];

                    DateTime t1, t2;
                    // A timestamp that fails to parse becomes DateTime.MinValue, so such strings
                    // sort before every valid time and are equal to each other.
                    DateTime.TryParse(tm1, out t1);
                    DateTime.TryParse(tm2, out t2);

                    // Blank strings skip this and compare equal to anything.
                    if (t1 > t2)
                    {
                        return 1;
                    }
                    else if (t1 == t2)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return 0;
                }

            }
        }
    }
}
