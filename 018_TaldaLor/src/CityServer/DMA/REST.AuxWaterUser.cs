/*
 * Serves the auxiliary water-user operations: keyword and map-area searches, an .xls export of
 * search results, linking and unlinking users to a GIS feature value, device–meter relation rows,
 * leak-evaluation settings, and a monthly merge of imported water volumes into a per-year usage
 * table. All SQL is built as text from the caller's table and column names and values, with names
 * passed through QuoteSqlName and literal values through EscapeSqlText. The spatial and unlinked
 * searches copy GIS rows into uniquely named work tables on the auxuser connection with
 * SqlBulkCopy. They then run count, page and drop statements as one batch. Most methods report
 * failure through a status code and message instead of throwing.
 */
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel;
using CityServer.Lawer;
using CityServer.DMA.SupportClasses;
using System.ServiceModel.Web;
using System.Web;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil; a null value becomes the empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Brackets each dot-separated part of a name, so dbo.users becomes [dbo].[users], and a
        /// part already written as [a]]b] is unwrapped to a]b and re-wrapped as [a]]b]. The split
        /// happens on every dot, including one inside brackets, and a null or empty name yields [].
        /// </summary>
        private static string QuoteSqlName(string name)
        {
            string[] parts = (name ?? "").Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // The length check keeps a lone "[" from being taken as an already bracketed part.
                if (part.Length > 1 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    // Undoing the doubled ]] here lets the next line double it again without
                    // producing ]]]].
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Upserts four leak-evaluation settings as child rows of the root parameter found by
        /// label, all in one batch on the default connection. A non-positive affected count returns
        /// -1001 with the helper's message, and an exception returns -1002.
        /// </summary>
        private Status LeakEvalParamSet(string yearAvgFacPress, string dN75AboveLength, string maxFrozenDepth, string nightUseQuota)
        {
            Status status = new Status();
            try
            {
                string errMsg = "";
                // pid is an int, so it is written into the SQL unquoted; the setting names come
                // from BaseParam labels and are not escaped.
                int pid = GetRootParamIDByName(BaseParam.LeakEvalParamLbl);

                string tableName = "CIV_DMA_SYS_SET";

                //年平均工作压力
                string sql = "";
                // Each MERGE matches on setting name plus parent id, so calling the method again
                // updates the existing rows rather than adding duplicates.
                sql += "merge into " + tableName + " x " +
                       string.Format("using (select {0} 上级配置ID,'{1}' 配置名称,'{2}' 配置值) y ", pid, BaseParam.YearAvgFacPressLbl, EscapeSqlText(yearAvgFacPress)) +
                       string.Format("on x.配置名称=y.配置名称 and x.上级配置ID={0} ", pid) +
                       "when matched then update set x.配置值=y.配置值 " +
                       "when not matched then insert(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";

                //大于等于DN75的管长比例
                sql += "merge into " + tableName + " x " +
                       string.Format("using (select {0} 上级配置ID,'{1}' 配置名称,'{2}' 配置值) y ", pid, BaseParam.DN75LengthLbl, EscapeSqlText(dN75AboveLength)) +
                       string.Format("on x.配置名称=y.配置名称 and x.上级配置ID={0} ", pid) +
                       "when matched then update set x.配置值=y.配置值 " +
                       "when not matched then insert(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";

                //最大冻土层厚度
                sql += "merge into " + tableName + " x " +
                       string.Format("using (select {0} 上级配置ID,'{1}' 配置名称,'{2}' 配置值) y ", pid, BaseParam.MaxFrozenDepthLbl, EscapeSqlText(maxFrozenDepth)) +
                       string.Format("on x.配置名称=y.配置名称 and x.上级配置ID={0} ", pid) +
                       "when matched then update set x.配置值=y.配置值 " +
                       "when not matched then insert(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";

                //夜间用水定额
                sql += "merge into " + tableName + " x " +
                       string.Format("using (select {0} 上级配置ID,'{1}' 配置名称,'{2}' 配置值) y ", pid, BaseParam.NightUseQuotaLbl, EscapeSqlText(nightUseQuota)) +
                       string.Format("on x.配置名称=y.配置名称 and x.上级配置ID={0} ", pid) +
                       "when matched then update set x.配置值=y.配置值 " +
                       "when not matched then insert(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";

                // Only a result of zero or less counts as failure; the returned error message is
                // whatever the helper placed in errMsg.
                if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        /// <summary>
        /// Reads the request body as form-urlencoded text and forwards its fields to
        /// QueryAuxWaterUser, while paging comes from the separate arguments. A field missing from
        /// the body arrives as null.
        /// </summary>
        public QueryWaterUserData QueryAuxWaterUserPost(Stream stream, int pageIndex, int pageSize)
        {
            // Encoding.Default only decides how raw body bytes become text; percent-escapes are
            // decoded by ParseQueryString, which uses UTF-8.
            using (StreamReader isr = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection nv = HttpUtility.ParseQueryString(isr.ReadToEnd());

                return QueryAuxWaterUser(nv["gisUrl"], nv["geometry"], nv["layerName"], nv["searchWord"], nv["userTableName"], nv["userIdField"],
                    nv["queryUserFields"], nv["gisLinkField"], nv["userLinkField"], nv["displayUserFields"], pageIndex, pageSize);
            }
        }

        /// <summary>
        /// Same body parsing as the query wrapper, but without paging arguments, feeding
        /// ExportQueryAuxWaterUser.
        /// </summary>
        public Stream ExportQueryAuxWaterUserPost(Stream stream)
        {
            using (StreamReader isr = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection nv = HttpUtility.ParseQueryString(isr.ReadToEnd());

                return ExportQueryAuxWaterUser(nv["gisUrl"], nv["geometry"], nv["layerName"], nv["searchWord"], nv["userTableName"], nv["userIdField"],
                    nv["queryUserFields"], nv["gisLinkField"], nv["userLinkField"], nv["displayUserFields"]);
            }
        }

        /// <summary>
        /// Runs the user search as page 1 with a page size of 100000 and writes the rows to a
        /// one-sheet .xls workbook. The header row holds displayUserFields and there is one row per
        /// user. The HTTP download headers are set on the current web operation, and any failure is
        /// rethrown to the caller instead of being turned into a status.
        /// </summary>
        public System.IO.Stream ExportQueryAuxWaterUser(string gisUrl, string geometry,
            string layerName, string searchWord, string userTableName, string userIdField, string queryUserFields,
            string gisLinkField, string userLinkField, string displayUserFields)
        {
            try
            {
                // pageIndex 1 and pageSize 100000 give pageStart 1 and pageEnd 100001 inside
                // QueryAuxWaterUser.
                QueryWaterUserData pls = this.QueryAuxWaterUser(gisUrl, geometry,
                    layerName, searchWord, userTableName, userIdField, queryUserFields,
                    gisLinkField, userLinkField, displayUserFields, 1, 100000);

                // A query failure is reported as a status rather than thrown, so it is raised here
                // to stop an empty sheet from being sent as a valid export.
                if (pls.statusCode != "0000")
                {
                    throw new Exception(pls.errMsg);
                }

                // These properties go into the workbook's summary streams; CreateDateTime stamps
                // the moment of export.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation(); dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa"; //填加xls文件作者信息
                si.LastAuthor = "TalsaRa"; //填加xls文件最后保存者信息  
                si.CreateDateTime = DateTime.Now;

                //将信息写入到xls文件中
                HSSFWorkbook workbook = new HSSFWorkbook();
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                HSSFSheet sheet1 = workbook.CreateSheet("Sheet1") as HSSFSheet;

                // The header style uses a bold font, centred text and thin borders on all four
                // sides.
                HSSFCellStyle headerStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                var header1 = workbook.CreateFont() as HSSFFont; header1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                headerStyle.SetFont(header1); headerStyle.Alignment = HorizontalAlignment.Center;
                headerStyle.BorderTop = BorderStyle.Thin; headerStyle.BorderBottom = BorderStyle.Thin;
                headerStyle.BorderLeft = BorderStyle.Thin; headerStyle.BorderRight = BorderStyle.Thin;

                // The body style uses a 10-point font and thin borders on all sides.
                HSSFCellStyle cellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle.DataFormat = 49;
                IFont cellFont = workbook.CreateFont();
                cellFont.FontHeightInPoints = 10; cellFont.Boldweight = 500; cellFont.FontName = "宋体";
                cellStyle.SetFont(cellFont);
                cellStyle.BorderTop = BorderStyle.Thin; cellStyle.BorderBottom = BorderStyle.Thin;
                cellStyle.BorderLeft = BorderStyle.Thin; cellStyle.BorderRight = BorderStyle.Thin;

                HSSFRow header = sheet1.CreateRow(0) as HSSFRow;

                // The display field names serve both as header text and as the keys used to read
                // each row's dictionary below, so their order sets the column order.
                string[] displayUserNameArr = displayUserFields.Split(',');
                for (int i = 0; i < displayUserNameArr.Length; i++)
                {
                    header.CreateCell(i).SetCellValue(displayUserNameArr[i]);
                    header.GetCell(i).CellStyle = headerStyle;
                    // Column width is given in 1/256 of a character, so 6400 is 25 characters.
                    sheet1.SetColumnWidth(i, 6400);
                }

                // Data row j goes to sheet row j + 1 because row 0 holds the header.
                for (int j = 0; j < pls.userData.Count; j++)
                {
                    var rowtemp1 = sheet1.CreateRow(j + 1);
                    for (int i = 0; i < displayUserNameArr.Length; i++)
                    {
                        // Each user dictionary was filled from the same split of
                        // displayUserFields, so every key lookup here finds a value.
                        sheet1.GetRow(j + 1).CreateCell(i).SetCellValue(pls.userData.ElementAt(j)[displayUserNameArr[i]]);
                        sheet1.GetRow(j + 1).GetCell(i).CellStyle = cellStyle;
                    }
                }

                // After writing, ms is positioned at its end, so a new stream is built from its
                // bytes to hand back a stream that starts at position 0.
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                // The file name carries the export day and is URL-encoded as UTF-8 to fit the
                // filename*=UTF-8'' form of Content-Disposition, which lets the Chinese name
                // survive.
                string fname = HttpUtility.UrlEncode(Path.GetFileName("用户导出报表_" + DateTime.Now.ToString("yyyy-MM-dd") + ".xls"), System.Text.Encoding.UTF8);
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fname);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                return new MemoryStream(ms.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Searches the user table with an optional keyword over queryUserFields and an optional
        /// map geometry. The geometry is resolved to GIS feature OIDs, and then to link values
        /// through the layer's table. It returns the total match count plus one page, or all rows
        /// when pageIndex is 0, with each row reduced to a dictionary of the display fields as
        /// strings. Errors become -1002 with the exception message.
        /// </summary>
        public QueryWaterUserData QueryAuxWaterUser(string gisUrl, string geometry,
            string layerName, string searchWord, string userTableName, string userIdField, string queryUserFields,
            string gisLinkField, string userLinkField, string displayUserFields, int pageIndex, int pageSize)
        {
            QueryWaterUserData status = new QueryWaterUserData();

            try
            {
                string sql = "";
                string whereSql = "";
                string errMsg = "";

                // Rows are numbered from 1: pageIndex 3 with pageSize 20 gives pageStart 41 and
                // pageEnd 61. When pageIndex is 0 both values are unused because the full result
                // is returned.
                int pageStart = pageSize * (pageIndex - 1) + 1;
                int pageEnd = pageSize * pageIndex + 1;

                //地址模糊匹配
                if (!string.IsNullOrWhiteSpace(searchWord))
                {
                    // Each listed column gets its own LIKE '%keyword%' and the tests are joined
                    // with OR, so a match in any one column qualifies. Any % or _ in the keyword
                    // keeps its LIKE meaning.
                    string[] queryUserFieldArr = queryUserFields.Split(',');
                    List<string> likeWhereSql = new List<string>();
                    foreach (string s in queryUserFieldArr)
                    {
                        likeWhereSql.Add("a." + QuoteSqlName(s) + " like '%" + EscapeSqlText(searchWord) + "%'");
                    }

                    whereSql = string.Join(" or ", likeWhereSql);
                }

                // The OR list is wrapped in parentheses so the later " and ..." conditions apply
                // to all of it. Without a keyword, 1=1 stands in so those conditions still have a
                // clause to follow.
                if (!string.IsNullOrWhiteSpace(whereSql))
                {
                    whereSql = "(" + whereSql + ")";
                }
                else
                {
                    whereSql = "1=1";
                }

                //空间查询
                if (!string.IsNullOrWhiteSpace(geometry))
                {
                    // The ids returned for the geometry become the OID rows bulk-copied into the
                    // OID work table below.
                    List<string> selectIds = GisHelp.MapQueryIds(gisUrl, geometry, "");

                    // When the geometry yields no ids, the method returns at once with an empty
                    // user list and no query is run.
                    if (selectIds.Count > 0)
                    {
                        DataTable dt2 = new DataTable();
                        dt2.Columns.AddRange(
                            new[]
                            {
                                new DataColumn("OID",typeof(string))
                            }
                            );

                        foreach (string id in selectIds)
                        {
                            DataRow dr = dt2.NewRow();
                            dr[0] = id;
                            dt2.Rows.Add(dr);
                        }

                        // The table name returned by GisHelp goes into the SQL as is, without
                        // QuoteSqlName.
                        string tableName = GisHelp.GetMATableName(layerName);

                        // Reads OID and link value for every row of the layer from the GIS
                        // database. Matching against the selected OIDs happens later in the aux
                        // database, because the two sets live on different connections.
                        sql = "select OID," + QuoteSqlName(gisLinkField) + " from " + tableName;
                        //使用临时表查询
                        DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            throw new Exception(errMsg);
                        }

                        // A fresh GUID suffix gives each call its own table names, so concurrent
                        // searches do not collide. Ordinary tables are used because creation, bulk
                        // copy and the final query each run on separate connections, and a #temp
                        // table would be dropped when its creating connection closed.
                        string tempSuffix = Guid.NewGuid().ToString("N");
                        string oidTemp = "GisLinkOidTemp_" + tempSuffix;
                        string attriTemp = "GisLinkAttriTemp_" + tempSuffix;
                        // Any table left under the same name is dropped first so the CREATE
                        // statements cannot fail on an existing object.
                        sql = "IF OBJECT_ID ('" + oidTemp + "', 'U') IS NOT NULL begin DROP TABLE " + oidTemp + " end;";
                        sql += "IF OBJECT_ID ('" + attriTemp + "', 'U') IS NOT NULL begin DROP TABLE " + attriTemp + " end;";
                        sql += "CREATE TABLE " + oidTemp + "(OID varchar(50));";
                        sql += "CREATE TABLE " + attriTemp + "(OID varchar(50)," + QuoteSqlName(gisLinkField) + " varchar(50));";

                        DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            throw new Exception(errMsg);
                        }

                        using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.GetConnString("auxuser")))
                        {
                            sqlcon.Open();
                            // With no column mappings, SqlBulkCopy maps by column position, so
                            // dt2's single OID column and dt1's OID-then-link columns must stay in
                            // the same order as the CREATE TABLE columns.
                            using (SqlBulkCopy sqlcpy1 = new SqlBulkCopy(sqlcon))
                            {
                                sqlcpy1.DestinationTableName = oidTemp;
                                sqlcpy1.WriteToServer(dt2);

                                sqlcpy1.DestinationTableName = attriTemp;
                                sqlcpy1.WriteToServer(dt1);
                            }
                        }

                        // The count and the page query share the same filter: keyword clause, a
                        // non-null and non-empty link value, and a link value found among the
                        // layer rows whose OID was selected.
                        sql = "select count(*) total from " + QuoteSqlName(userTableName) + " a where " + whereSql +
                            " and a." + QuoteSqlName(userLinkField) + " is not null and a." + QuoteSqlName(userLinkField) + "<>''" +
                            " and exists (select * from " + oidTemp + " b," + attriTemp + " c where a." + QuoteSqlName(userLinkField) + "=c." + QuoteSqlName(gisLinkField) + " and b.OID=c.OID);";

                        string ssql = "select * from " + QuoteSqlName(userTableName) + " a where " + whereSql +
                                      " and a." + QuoteSqlName(userLinkField) + " is not null and a." + QuoteSqlName(userLinkField) + "<>''" +
                                      " and exists (select * from " + oidTemp + " b," + attriTemp + " c where a." + QuoteSqlName(userLinkField) + "=c." + QuoteSqlName(gisLinkField) + " and b.OID=c.OID)";

                        // The paged form is built by DataBaseHelper.GetPagedQuerySql2 ordered by
                        // userIdField; pageIndex 0 bypasses it and returns every matching row.
                        sql += (pageIndex == 0) ? ssql + ";" : (DataBaseHelper.GetPagedQuerySql2(ssql, QuoteSqlName(userIdField), pageStart, pageEnd, false) + ";");

                        // The work tables are dropped at the end of the same batch that reads
                        // them, after the two SELECT statements have produced their results.
                        sql += "IF OBJECT_ID ('" + oidTemp + "', 'U') IS NOT NULL begin DROP TABLE " + oidTemp + " end;";
                        sql += "IF OBJECT_ID ('" + attriTemp + "', 'U') IS NOT NULL begin DROP TABLE " + attriTemp + " end;";
                    }
                    else
                    {
                        return status;
                    }

                }
                else
                {
                    // Without a geometry only the keyword filter applies, so users with no link
                    // value are included.
                    sql = "select count(*) total from " + QuoteSqlName(userTableName) + " a where " + whereSql + ";";

                    string ssql = "select * from " + QuoteSqlName(userTableName) + " a where " + whereSql;
                    sql += (pageIndex == 0) ? ssql + ";" : (DataBaseHelper.GetPagedQuerySql2(ssql, QuoteSqlName(userIdField), pageStart, pageEnd, false) + ";");
                }

                // The batch yields result sets in statement order, the count and then the rows;
                // the DROP statements add no result set.
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                // total is the full match count, independent of the page size, so callers can
                // compute how many pages exist.
                status.total = DBTool.ToInt(ds.Tables[0].Rows[0]["total"]);
                var dtres = ds.Tables[1];

                string[] displayUserFieldArr = displayUserFields.Split(',');

                foreach (DataRow dr in dtres.Rows)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();

                    foreach (string queryAttrStr in displayUserFieldArr)
                    {
                        // A display field that the table does not have makes the DataRow indexer
                        // throw, which ends the whole search with -1002.
                        param[queryAttrStr] = DBTool.ToString(dr[queryAttrStr]);
                    }

                    status.userData.Add(param);
                }
            }
            catch (Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// Links users to a GIS feature by writing gisLinkFieldValue into userLinkField for every
        /// user whose userIdField is in the comma-separated list. When no row changes, the helper's
        /// error is reported if there is one, otherwise the fixed failure message is used.
        /// </summary>
        public Status AddLinkAuxWaterUser(string userTableName, string userIdField, string userLinkField,
            string userIdFieldValues, string gisLinkFieldValue)
        {
            Status status = new Status();

            try
            {
                string sql = "";
                string errMsg = "";

                // Ids are split on commas without trimming and are always quoted as strings,
                // whatever the column's type.
                string[] userIdFieldValueArr = userIdFieldValues.Split(',');
                List<string> userIdFieldValueList = new List<string>();
                foreach (string s in userIdFieldValueArr)
                {
                    userIdFieldValueList.Add("'" + EscapeSqlText(s) + "'");
                }

                sql = "update " + QuoteSqlName(userTableName) + " set " + QuoteSqlName(userLinkField) + "='" + EscapeSqlText(gisLinkFieldValue) + "' where " +
                      QuoteSqlName(userIdField) + " in (" + string.Join(",", userIdFieldValueList) + ")";

                if (DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg) <= 0)
                {
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    throw new Exception("用户挂接失败");
                }
            }
            catch (Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// Clears the link value to an empty string for the listed users, but only where it still
        /// equals gisLinkFieldValue, so a user since linked to another feature is left alone. No
        /// matching row is reported as a failure.
        /// </summary>
        public Status DelLinkAuxWaterUser(string userTableName, string userIdField, string userLinkField,
            string userIdFieldValues, string gisLinkFieldValue)
        {
            Status status = new Status();

            try
            {
                string sql = "";
                string errMsg = "";

                string[] userIdFieldValueArr = userIdFieldValues.Split(',');
                List<string> userIdFieldValueList = new List<string>();
                foreach (string s in userIdFieldValueArr)
                {
                    userIdFieldValueList.Add("'" + EscapeSqlText(s) + "'");
                }

                sql = "update " + QuoteSqlName(userTableName) + " set " + QuoteSqlName(userLinkField) + "='' where " +
                      QuoteSqlName(userIdField) + " in (" + string.Join(",", userIdFieldValueList) + ")" +
                      " and " + QuoteSqlName(userLinkField) + "='" + EscapeSqlText(gisLinkFieldValue) + "'";

                if (DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg) <= 0)
                {
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    throw new Exception("用户解挂失败");
                }

            }
            catch (Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// Returns every user whose link field equals gisLinkFieldValue, with no paging; total is
        /// the number of rows returned. An empty or blank value is rejected before any query runs.
        /// </summary>
        public QueryWaterUserData QueryGISLinAuxWaterUser(string userTableName, string userLinkField, string gisLinkFieldValue,
           string displayUserFields)
        {
            QueryWaterUserData status = new QueryWaterUserData();

            try
            {
                if (string.IsNullOrWhiteSpace(gisLinkFieldValue))
                {
                    throw new Exception("gis设备连接用户信息字段为空");
                }

                string errMsg = "";

                var dtres = DataBaseHelper.ExecuteDataTable("select * from " + QuoteSqlName(userTableName) + " where " + QuoteSqlName(userLinkField) + "='" + EscapeSqlText(gisLinkFieldValue) + "'",
                    ConnectionStringManager.GetConnString("auxuser"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                string[] displayUserFieldArr = displayUserFields.Split(',');

                foreach (DataRow dr in dtres.Rows)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();

                    foreach (string queryAttrStr in displayUserFieldArr)
                    {
                        param[queryAttrStr] = DBTool.ToString(dr[queryAttrStr]);
                    }

                    status.userData.Add(param);
                }

                status.total = status.userData.Count;
            }
            catch (Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// Same body parsing as the other POST wrappers, feeding QueryUnLinkAuxWaterUser.
        /// </summary>
        public QueryWaterUserData QueryUnLinkAuxWaterUserPost(Stream stream, int pageIndex, int pageSize)
        {
            using (StreamReader isr = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection nv = HttpUtility.ParseQueryString(isr.ReadToEnd());

                return QueryUnLinkAuxWaterUser(nv["layerName"], nv["searchWord"], nv["userTableName"], nv["userIdField"], nv["queryUserFields"],
                    nv["gisLinkField"], nv["userLinkField"], nv["displayUserFields"], pageIndex, pageSize);
            }
        }

        /// <summary>
        /// Finds users not linked to any current feature of the layer: link value null, empty, or
        /// absent from the layer's link column. It uses the same keyword filter, paging and
        /// row-to-dictionary mapping as QueryAuxWaterUser.
        /// </summary>
        public QueryWaterUserData QueryUnLinkAuxWaterUser(string layerName, string searchWord, string userTableName, string userIdField, string queryUserFields,
            string gisLinkField, string userLinkField, string displayUserFields, int pageIndex, int pageSize)
        {
            QueryWaterUserData status = new QueryWaterUserData();

            try
            {
                string sql = "";
                string whereSql = "";
                string errMsg = "";

                int pageStart = pageSize * (pageIndex - 1) + 1;
                int pageEnd = pageSize * pageIndex + 1;

                if (!string.IsNullOrWhiteSpace(searchWord))
                {
                    string[] queryUserFieldArr = queryUserFields.Split(',');
                    List<string> likeWhereSql = new List<string>();
                    foreach (string s in queryUserFieldArr)
                    {
                        likeWhereSql.Add("a." + QuoteSqlName(s) + " like '%" + EscapeSqlText(searchWord) + "%'");
                    }

                    whereSql = string.Join(" or ", likeWhereSql);
                }

                if (!string.IsNullOrWhiteSpace(whereSql))
                {
                    whereSql = "(" + whereSql + ")";
                }
                else
                {
                    whereSql = "(1=1)";
                }

                // Loads the link column of every row in the layer table from the GIS database;
                // unlike the spatial search, no OID is needed here.
                sql = "select " + QuoteSqlName(gisLinkField) + " from " + GisHelp.GetMATableName(layerName);
                //使用临时表查询
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GDBConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                // When the layer has no rows, the else branch drops the link test entirely and
                // returns every user matching the keyword.
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    string idTemp = "GisLinkIdTemp_" + Guid.NewGuid().ToString("N");
                    sql = "IF OBJECT_ID ('" + idTemp + "', 'U') IS NOT NULL begin DROP TABLE " + idTemp + " end;";

                    // The one-column work table takes gisLinkField's name so the NOT EXISTS test
                    // can compare the two columns by that name.
                    sql += "CREATE TABLE " + idTemp + "(" + QuoteSqlName(gisLinkField) + " varchar(50));";

                    DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    using (SqlConnection sqlcon = new SqlConnection(ConnectionStringManager.GetConnString("auxuser")))
                    {
                        sqlcon.Open();
                        using (SqlBulkCopy sqlcpy1 = new SqlBulkCopy(sqlcon))
                        {
                            sqlcpy1.DestinationTableName = idTemp;
                            sqlcpy1.WriteToServer(dt1);
                        }
                    }

                    // The three link conditions sit in their own parentheses so their OR is
                    // combined as one unit with the keyword filter by AND.
                    sql = "select count(*) total from " + QuoteSqlName(userTableName) + " a where " + whereSql +
                        " and (a." + QuoteSqlName(userLinkField) + " is null or a." + QuoteSqlName(userLinkField) + "=''" +
                        " or not exists (select * from " + idTemp + " b where a." + QuoteSqlName(userLinkField) + "=b." + QuoteSqlName(gisLinkField) + "));";

                    string ssql = "select * from " + QuoteSqlName(userTableName) + " a where " + whereSql +
                                  " and (a." + QuoteSqlName(userLinkField) + " is null or a." + QuoteSqlName(userLinkField) + "=''" +
                                  " or not exists (select * from " + idTemp + " b where a." + QuoteSqlName(userLinkField) + "=b." + QuoteSqlName(gisLinkField) + "))";

                    sql += (pageIndex == 0) ? ssql + ";" : (DataBaseHelper.GetPagedQuerySql2(ssql, QuoteSqlName(userIdField), pageStart, pageEnd, false) + ";");

                    sql += "IF OBJECT_ID ('" + idTemp + "', 'U') IS NOT NULL begin DROP TABLE " + idTemp + " end;";
                }
                else
                {
                    sql = "select count(*) total from " + QuoteSqlName(userTableName) + " a where " + whereSql + ";";

                    string ssql = "select * from " + QuoteSqlName(userTableName) + " a where " + whereSql;
                    sql += (pageIndex == 0) ? ssql + ";" : (DataBaseHelper.GetPagedQuerySql2(ssql, QuoteSqlName(userIdField), pageStart, pageEnd, false) + ";");
                }

                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                status.total = DBTool.ToInt(ds.Tables[0].Rows[0]["total"]);
                var dtres = ds.Tables[1];

                string[] displayUserFieldArr = displayUserFields.Split(',');

                foreach (DataRow dr in dtres.Rows)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();

                    foreach (string queryAttrStr in displayUserFieldArr)
                    {
                        param[queryAttrStr] = DBTool.ToString(dr[queryAttrStr]);
                    }

                    status.userData.Add(param);
                }
            }
            catch (Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// Adds one GISMeterRelation row per comma-separated water id, all carrying the same layer,
        /// device and coordinates, in a single batch. The coordinates are stored as quoted text. A
        /// reported error gives status 0001. There is no try block, so an exception such as a null
        /// waterIDs reaches the caller.
        /// </summary>
        public Status AddLinkToGISMeterRelation(string layerName, string deviceID, string waterIDs, string x, string y)
        {
            Status status = new Status();

            List<string> waterIDList = waterIDs.Split(',').ToList<string>();

            string sql = "";
            string errMsg = "";

            // Each id produces its own INSERT statement, so a repeated id in the list produces
            // repeated rows.
            foreach (string s in waterIDList)
            {
                sql += @"insert into GISMeterRelation(图层名称,设备编号,水表编号,X,Y)values('" + EscapeSqlText(layerName) + "','" + EscapeSqlText(deviceID) + "','" + EscapeSqlText(s) + "','" + EscapeSqlText(x) + "','" + EscapeSqlText(y) + "');";
            }

            DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }

            return status;
        }

        /// <summary>
        /// Deletes the relation rows for the given layer and device whose water id is in the
        /// comma-separated list, using one DELETE statement.
        /// </summary>
        public Status DelLinkToGISMeterRelation(string layerName, string deviceID, string waterIDs)
        {

            Status status = new Status();

            List<string> waterIDList = waterIDs.Split(',').ToList<string>();

            string sql = "";
            string errMsg = "";

            // Joining the escaped ids with ',' inside outer quotes yields the list 'a','b','c' for
            // the IN clause.
            sql = "delete from GISMeterRelation where 图层名称='" + EscapeSqlText(layerName) + "' and 设备编号='" + EscapeSqlText(deviceID) + "' and 水表编号 in ('" + string.Join("','", waterIDList.Select(s => EscapeSqlText(s))) + "')";

            DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.GetConnString("auxuser"), out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }

            return status;

        }
        /// <summary>
        /// Merges a month's imported volumes into the yearly usage table, creating that table first
        /// when it is missing. It works on the default connection, like LeakEvalParamSet, not the
        /// auxuser one. A blank month means the previous calendar month. Errors from the helper
        /// give status 0001, while a month that cannot be parsed throws to the caller.
        /// </summary>
        public Status SyncImportInfoToWaterUserInfo(string month)
        {
            Status status = new Status();

            string sql;
            string errMsg = "";
            //指定要处理的月份
            if (string.IsNullOrWhiteSpace(month))
            {
                //月份为空时取得上一个月份
                month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
            }

            // A yyyy-MM value parses to the first day of that month; the parse follows the current
            // culture.
            DateTime mdate = DateTime.Parse(month);
            string sdate = mdate.ToString("yyyy-MM-dd");
            // sdate and edate bound the month as a half-open range, from the first day up to but
            // excluding the first day of the next month.
            string edate = mdate.AddMonths(1).ToString("yyyy-MM-dd");

            //如果水量数据表不存在，则新建
            if (!DataBaseHelper.ExistTable(string.Format("WaterUseInfo{0}", mdate.Year)))
            {
                // The year from the month picks the table, so all months of one year share one
                // WaterUseInfo table.
                sql = string.Format(@"CREATE TABLE [dbo].[WaterUseInfo{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [USERID] [float] NOT NULL,
	                                [READDATE] [datetime] NULL,
	                                [WATERVOLUME] [float] NULL,
	                                [STARTDATE] [datetime] NULL,
	                                [ENDDATE] [datetime] NULL,
	                                [READER] [varchar](50) NULL,
	                                [STARTMARK] [float] NULL,
	                                [ENDMARK] [float] NULL,
	                                [ISCHARGE] [int] NULL,
	                                [RECOVERY] [int] NULL,
	                                [SHOULDCHARGE] [float] NULL,
	                                [ACTUALCHARGE] [float] NULL,
	                                [STATIONNAME] [varchar](100) NULL
                                ) ON [PRIMARY]",mdate.Year);

                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.statusCode = "0001";
                    status.errMsg = errMsg;
                    return status;
                }
            }

            // The source table name uses the unpadded month number, so month 3 reads from a table
            // whose name contains 3月, not 03月. Target rows are matched on USERID = 给水号 within the
            // month's date range, and their volume is overwritten. Unmatched source rows are
            // inserted dated at the month's first day with ISCHARGE 1. Rows in the range with no
            // source row are deleted, and the range condition on that delete keeps other months of
            // the year untouched. MERGE fails if two source rows match the same target row, so
            // each 给水号 must appear once in the source.
            sql = string.Format(@"merge into WaterUseInfo{0} as t 
                          using [{1}年{2}月水量信息表] as s
                          on t.USERID=s.给水号 and t.READDATE>='{3}' and t.READDATE<'{4}'
                          when matched then update set t.WATERVOLUME=s.核算水量
                          when not matched then insert(USERID,READDATE,WATERVOLUME,ISCHARGE)
                          values(s.给水号,'{5}',s.核算水量,1)
                          when NOT MATCHED BY SOURCE and t.READDATE>='{3}' and t.READDATE<'{4}' then delete;", mdate.Year, mdate.Year, mdate.Month, sdate, edate, sdate);

            DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }

            return status;
        }

    }
}
