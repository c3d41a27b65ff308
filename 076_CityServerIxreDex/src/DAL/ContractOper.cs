/*
 * Records labour, insurance and paper contract uploads in 合同信息表, lists and soft-deletes them, and
 * derives contract and insurance status codes that are written onto each person's latest row in
 * 人员考勤记录表. Upload and delete paths change 合同信息表 first, then pass the affected names to
 * ChangeContractState, which reloads the latest non-deleted record per name and file type and
 * recomputes the codes. Insurance uploads take names from the first sheet of an uploaded
 * spreadsheet and store them as one comma-wrapped list, so insurance lookups match with like
 * '%,name,%'. SQL is built as text with each value passed through SqlEscape, and failures come
 * back as status code 0001.
 */
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

namespace CityServer.IxreDex.DAL
{
    public class ContractOper
    {
        /// <summary>
        /// Connection string passed explicitly to the attendance-table and profile queries. Calls
        /// that omit it use DataBaseHelper's overloads without a connection argument.
        /// </summary>
        public static string SXGCProject = ConnectionStringManager.GetConnString("SxgcProjectDB");

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubling each quote keeps the value inside one SQL string literal, so O'Neil becomes
            // O''Neil. Null passes through as null, and concatenating null into the SQL text adds
            // nothing, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录之内
        /// </summary>
        private static bool IsUnderFolder(string baseDir, string filePath)
        {
            // Normalises the base folder and strips trailing separators before appending exactly
            // one. Without the appended separator, a file in a sibling folder such as UpLoadFiles2
            // would pass the prefix test against UpLoadFiles.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so a relative part such as "/../x.xlsx" ends up
            // outside root and fails the prefix test below.
            string full = Path.GetFullPath(filePath);
            // The comparison is ordinal and ignores case, which matches case-insensitive Windows
            // paths.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #region 劳动合同上传
        /// <summary>
        /// 上传劳动合同
        /// </summary>
        /// <param name="type">文件类型</param>
        /// <param name="jsonData">合同信息（JSON数组）</param>
        /// <returns>状态信息</returns>
        public Status UploadLabourContract(string type, string jsonData)
        {
            Status status = new Status();            
            // The top-level JSON must be an array; anything else makes the cast throw, and this
            // method has no catch.
            JArray jArray = (JArray)JsonConvert.DeserializeObject(jsonData);
            // The values tuples are appended in the loop, so every array element ends up in one
            // multi-row insert.
            string sqlInsert = @"insert into 合同信息表 (用户名称,文件,上传人,上传时间,人工单价,有效期,文件类型) values ";            
            string sqlUpdate = "";
            List<string> userNames = new List<string>();
            foreach(JToken data in jArray)
            {
                // Each element is re-parsed as an object so its fields can be read by their
                // Chinese keys. A missing key goes through DBTool.ToString like any other value.
                JObject jobj = JObject.Parse(data.ToString());
                string userName = DBTool.ToString(jobj["用户名称"]);
                userNames.Add(userName);
                string fileName = DBTool.ToString(jobj["文件"]);                
                string uploadMan = DBTool.ToString(jobj["上传人"]);
                string uploadTime = DBTool.ToString(jobj["上传时间"]);
                string lifespan = DBTool.ToString(jobj["有效期"]);
                string price = DBTool.ToString(jobj["人工单价"]);
                // One tuple per element. The trailing comma is removed only after the loop. Price
                // and validity are stored exactly as the client sent them.
                sqlInsert += "('" + SqlEscape(userName) + "','" + SqlEscape(fileName) + "','" + SqlEscape(uploadMan) + "','" + SqlEscape(uploadTime) + "','" + SqlEscape(price) + "','" + SqlEscape(lifespan) + "','" + SqlEscape(type) + "'),";
                // Marks the earlier non-deleted records of the same name and uploader as invalid,
                // stamped with the current time. The condition does not look at 文件类型.
                sqlUpdate += "update 合同信息表 set 是否失效=1,失效时间='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where (是否删除 is null or 是否删除 <>1) and 用户名称='" + SqlEscape(userName) + "' and 上传人='" + SqlEscape(uploadMan) + "';";
            }
            // The invalidating updates run before the insert. If the order were reversed, the rows
            // just inserted would match the same name and uploader and be marked invalid at once.
            int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out string errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }
            // Turns "...,(...)," into "...,(...);" so the statement ends on a complete tuple.
            sqlInsert = sqlInsert.TrimEnd(',') + ";";
            int count = DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }
            //更新劳务人员合同和保险状态
            ChangeContractState(userNames);
            return status;
        }

        /// <summary>
        /// 读取Xml文件中指定节点的内容
        /// </summary>
        /// <param name="path">Xml文件的绝对路径</param>
        /// <param name="xmlStr">节点的XPath</param>
        /// <returns>节点的InnerXml</returns>
        public string GetXmlValue(string path, string xmlStr)
        {
            XmlDocument dom = new XmlDocument();
            XmlReaderSettings xrs = new XmlReaderSettings();//去注释
            xrs.IgnoreComments = true;//去注释
            // Comment nodes are skipped while reading, so the InnerXml returned below never
            // contains XML comments.
            XmlReader xr = XmlReader.Create(path, xrs);//去注释

            dom.Load(xr);
            // Takes the first node that matches the XPath in xmlStr; any later matches are
            // ignored.
            XmlNode xn = dom.SelectSingleNode(xmlStr);
            return xn.InnerXml;
        }
        #endregion

        #region 保险合同上传
        /// <summary>
        /// 上传保险合同
        /// </summary>
        /// <param name="type">文件类型</param>
        /// <param name="jsonData">保险信息（JSON数组）</param>
        /// <returns>状态信息</returns>
        public Status UploadInsureContract(string type, string jsonData)
        {
            Status status = new Status();
            // Any exception in the whole upload, including spreadsheet parsing and status
            // recomputation, is turned into code 0002 with a generic message.
            try
            {
                JArray jArray = (JArray)JsonConvert.DeserializeObject(jsonData);
                //用户信息查询
                string sqlInfo = "select * from FLOW_USERS where 状态='正常'";
                DataTable userTable = DataBaseHelper.ExecuteDataTable(sqlInfo, out string errMsg);
                //插入数据库语句
                string sqlInsert = @"insert into 合同信息表 (用户名称,文件,上传人,上传时间,有效期,文件类型,附件) values ";
                //更新数据库语句
                string sqlUpdate = "";
                string fileTotal = "";
                // Stops before any spreadsheet is read if the FLOW_USERS query reported an error.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.statusCode = "0001";
                    status.errMsg = errMsg;
                    return status;
                }
                // Collects distinct names from all attached sheets, so ChangeContractState runs
                // once for everyone in the batch.
                List<string> userNames = new List<string>();
                foreach (JToken data in jArray)
                {
                    JObject jobj = JObject.Parse(data.ToString());
                    string subFile = DBTool.ToString(jobj["附件"]);
                    List<string> values = new List<string>();
                    string subFilePath = "";
                    // Directory.GetParent returns the directory itself when the path ends in a
                    // separator. For a BaseDirectory of D:\site\bin\, the two calls therefore
                    // yield D:\site.
                    string path = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                    string path2 = path + "/BufFile/OutFiles/UpLoadFiles";
                    // The relative attachment path is appended directly, so it must start with a
                    // separator. For example, "/a/list.xlsx" becomes
                    // ".../UpLoadFiles/a/list.xlsx".
                    string fileName = path2 + subFile;
                    subFilePath = fileName;
                    // The first element with a path outside the upload folder ends the call.
                    // Nothing from earlier elements has been written yet, because all SQL runs
                    // after the loop.
                    if (!IsUnderFolder(path2, subFilePath))
                    {
                        status.statusCode = "0001";
                        status.errMsg = "附件路径无效";
                        return status;
                    }
                    IWorkbook wk = null;                    
                    #region 读取人员表的值
                    int startRow = 0;
                    int cellNum = 0;
                    int endRow = 0;
                    //列头
                    DataTable dt = new DataTable();
                    FileStream fs = new FileStream(subFilePath, FileMode.Open, FileAccess.Read);
                    // ".xlsx" is tested first because ".xls" is also found inside ".xlsx". For any
                    // other extension, wk stays null, GetSheetAt throws, and the outer handler
                    // returns 0002.
                    if (subFilePath.IndexOf(".xlsx") > 0) // 2007版本  XSSFWorkbook:是操作Excel2007后的版本，扩展名是.xlsx；
                    {
                        wk = new XSSFWorkbook(fs);
                    }
                    else if (subFilePath.IndexOf(".xls") > 0) // 2003版本  
                    {
                        wk = new HSSFWorkbook(fs);
                    }
                    // Only the first worksheet is read; any other sheets in the workbook are
                    // ignored.
                    ISheet sheet = wk.GetSheetAt(0);
                    if (sheet != null)
                    {
                        //thead
                        IRow headerRow = sheet.GetRow(0);
                        // LastCellNum is one past the last cell index, so it serves as the
                        // exclusive upper bound for both the header loop and the data loop.
                        cellNum = headerRow.LastCellNum;
                        int j = headerRow.FirstCellNum;
                        for (; j < cellNum; j++)
                        {
                            // Each header cell must hold text, because StringCellValue becomes the
                            // column name. A column named 姓名 is required by the loop below.
                            DataColumn column = new DataColumn(headerRow.GetCell(j).StringCellValue);
                            dt.Columns.Add(column);
                        }
                        //tbody数据
                        startRow = sheet.FirstRowNum + 1;
                        endRow = sheet.LastRowNum;

                        //将数据添加到Datatable
                        for (int i = startRow; i <= endRow; ++i)
                        {
                            IRow row = sheet.GetRow(i);
                            // GetRow returns null for rows that were never written, so gaps in the
                            // sheet are skipped instead of adding empty records.
                            if (row == null)
                            {
                                continue;
                            }
                            DataRow dataRow = dt.NewRow();
                            for (int k = row.FirstCellNum; k < cellNum; k++)
                            {
                                if (row.GetCell(k) != null)
                                {
                                    // Cell ToString gives the displayed text, so numbers and dates
                                    // arrive as strings. Missing cells leave the column as DBNull.
                                    dataRow[k] = row.GetCell(k).ToString();
                                }
                            }
                            dt.Rows.Add(dataRow);
                        }
                    }
                    List<string> userList = new List<string>();
                    foreach (DataRow row in dt.Rows)
                    {
                        userList.Add(DBTool.ToString(row["姓名"]));
                        // Adds a name only once, even if it appears in several sheets or several
                        // times in one sheet.
                        if (userNames.IndexOf(DBTool.ToString(row["姓名"])) < 0)
                        {
                            userNames.Add(DBTool.ToString(row["姓名"]));
                        }
                    }
                    #endregion
                    // Wraps the names in commas, so A and B give ",A,B,". A search for ",A," then
                    // matches the whole name A and never a longer name that merely contains A.
                    string userName = "," + string.Join(",", userList) + ",";
                    string fileName2 = DBTool.ToString(jobj["文件"]);                    
                    string uploadMan = DBTool.ToString(jobj["上传人"]);
                    string uploadTime = DBTool.ToString(jobj["上传时间"]);
                    string lifespan = DBTool.ToString(jobj["有效期"]);

                    // The comma-wrapped list becomes 用户名称, and the relative attachment path is
                    // kept in 附件 for later display.
                    sqlInsert += "('" + SqlEscape(userName) + "','" + SqlEscape(fileName2) + "','" + SqlEscape(uploadMan) + "','" + SqlEscape(uploadTime) + "','" + SqlEscape(lifespan) + "','" + SqlEscape(type) + "','" + SqlEscape(subFile) + "'),";
                    // Invalidates earlier records whose stored name list is exactly this same
                    // string for the same uploader. A record with a different set of names stays
                    // valid.
                    sqlUpdate += "update 合同信息表 set 是否失效=1,失效时间='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where (是否删除 is null or 是否删除 <>1) and 用户名称='" + SqlEscape(userName) + "' and 上传人='" + SqlEscape(uploadMan) + "';";
                }
                // As with labour contracts, the invalidation runs before the insert so the new
                // rows are not marked invalid themselves.
                int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.statusCode = "0001";
                    status.errMsg = errMsg;
                    return status;
                }
                sqlInsert = sqlInsert.TrimEnd(',') + ";";
                int count = DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.statusCode = "0001";
                    status.errMsg = errMsg;
                    return status;
                }
                //更新劳务人员合同和保险状态
                ChangeContractState(userNames);
                return status;
            }
            catch (Exception)
            {
                status.errMsg = "服务出错";
                status.statusCode = "0002";
                return status;
            }
        }
        #endregion
        #region 合同上传历史查询
        /// <summary>
        /// 历史查询
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="dateFrom">筛选时间From</param>
        /// <param name="dateTo">筛选时间To</param>
        /// <param name="uploadMan">上传人</param>
        /// <param name="info">姓名</param>
        /// <param name="pageSize">每页记录数</param> 
        /// <param name="pageIndex">当前页码</param> 
        /// <param name="sortFields">排序字段</param>
        /// <returns>信息列表</returns>   
        public Results<ContractModal> GetContractInfoList(string type, string dateFrom, string dateTo, string uploadMan, string info, int pageSize, int pageIndex, string sortFields)
        {
            Results<ContractModal> res = new Results<ContractModal>();
            //建立查询语句
            string sqlStr = "select * from 合同信息表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(type))
            {
                sqlStr += " and 文件类型='" + SqlEscape(type) + "'";
            }
            // The date range applies only when both ends are given. SQL between includes both
            // bounds.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStr += " and 上传时间 between '" + SqlEscape(dateFrom) + "' and '" + SqlEscape(dateTo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(uploadMan))
            {
                sqlStr += " and 上传人='" + SqlEscape(uploadMan) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // Searching by name always restricts results to labour contracts with exactly that
                // name. Insurance rows hold comma-wrapped lists and would not match this equality.
                sqlStr += " and (用户名称='" + SqlEscape(info) + "' and 文件类型='劳动合同')";
            }
            // The count is taken before paging, so totalRcdNum covers the whole filtered set and
            // not just one page.
            res.totalRcdNum = DataBaseHelper.GetRecordCount(sqlStr, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }
            // Paging needs a positive size, a positive page and sort fields. Without any one of
            // them, every matching row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // With pageSize 10 and pageIndex 3, iFrom is 21 and iTo is 31. These bounds go to
                // GetPagedQuerySql2 together with the sort fields.
                int iFrom = pageSize * (pageIndex - 1) + 1;
                int iTo = pageSize * pageIndex + 1;
                sqlStr = DataBaseHelper.GetPagedQuerySql2(sqlStr, sortFields, iFrom, iTo, true);
            }
            //查询数据
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }
            foreach(DataRow dr in dt.Rows)
            {
                ContractModal info1 = new ContractModal()
                {
                    ID = DBTool.ToString(dr["ID"]),
                    userName = DBTool.ToString(dr["用户名称"]),
                    filePath = DBTool.ToString(dr["文件"]),
                    uploadMan = DBTool.ToString(dr["上传人"]),
                    uploadTime = DBTool.ToString(dr["上传时间"]),
                    price = DBTool.ToString(dr["人工单价"]),
                    lifespan = DBTool.ToString(dr["有效期"]),
                    type = DBTool.ToString(dr["文件类型"]),
                    userFilePath = DBTool.ToString(dr["附件"])
                };
                res.getMe.Add(info1);
            }
            return res;
        }
        #endregion
        #region 获取上传人列表
        /// <summary>
        /// 获取上传人列表
        /// </summary>
        /// <returns>上传人列表</returns>        
        public Results<string> GetUploadManList()
        {
            Results<string> res = new Results<string>();
            //建立查询语句
            string sqlStr = "select  distinct 上传人 from 合同信息表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
            
            //查询数据
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }
            foreach (DataRow dr in dt.Rows)
            {
                res.getMe.Add(DBTool.ToString(dr["上传人"]));
            }
            return res;
        }
        #endregion
        #region 删除合同信息
        /// <summary>
        /// 合同记录信息删除
        /// </summary>
        /// <param name="ID">ID集合，多条时以逗号隔开</param>
        /// <returns>状态信息</returns>
        public Status DeleteContractHistroyInfo(string ID)
        {
            Status status = new Status();
            string[] arrId;
            // The whole ID string is escaped and then split on commas, so "5,9" yields the list
            // ('5','9') in the statements below.
            arrId = SqlEscape(ID).Split(',');
            // Soft delete: rows stay in the table with 是否删除=1, and every query in this class
            // filters them out.
            String sql = @" update 合同信息表 set 是否删除=1 where ID in ('" + string.Join("','", arrId) + "')";
            int i = DataBaseHelper.ExecuteNonQuery(sql, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            // Reads the same rows again, now flagged, only to recover the names whose status must
            // be recomputed.
            sql = "select * from 合同信息表 where ID in ('" + string.Join("','", arrId) + "')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            List<string> userNames = new List<string>();             
            foreach(DataRow dr in dt.Rows)
            {
                // A labour row holds one name, while an insurance row holds a list such as
                // ",A,B,". Splitting and dropping blanks yields A and B for both shapes.
                string[] names = DBTool.ToString(dr["用户名称"]).Split(',');
                foreach(string userName in names)
                {
                    if(!string.IsNullOrWhiteSpace(userName) && userNames.IndexOf(userName) < 0)
                    {
                        userNames.Add(userName);
                    }
                }
            }
            // ChangeContractState ignores deleted records, so each person's status falls back to
            // their latest remaining record, or to code 1 if none is left.
            ChangeContractState(userNames);
            return status;
        }
        #endregion
        #region 获取人员个人概况信息
        /// <summary>
        /// 获取人员个人概况信息
        /// </summary>
        /// <param name="info">搜索条件：姓名、工程名称</param>
        /// <param name="laborState">劳动合同状态</param>
        /// <param name="insureState">劳动保险状态</param>
        /// <param name="companyState">是否完成公司级教育</param>
        /// <param name="projectState">是否完成项目级教育</param>
        /// <param name="teamState">是否完成班组级教育</param>
        /// <param name="pageSize">每页记录数</param> 
        /// <param name="pageIndex">当前页码</param>
        /// <returns>人员概况信息</returns>
        public Results<ProfileInfo> GetPersonProfileInfo(string info, string laborState, string insureState, string companyState, string projectState, string teamState, int pageSize, int pageIndex)
        {
            Results<ProfileInfo> res = new Results<ProfileInfo>();
            // A new Guid in "N" format is 32 hex digits without hyphens. This gives each call its
            // own valid table name, so concurrent calls never share a table.
            string tmpTable = "Tmp_Report_" + Guid.NewGuid().ToString("N");
            try
            {                
                //获取工程类所有信息
                string sql = "select * from 工程台账表 where (是否删除 is null or 是否删除<>1)";
                DataTable firstDt = DataBaseHelper.ExecuteDataTable(sql, out string errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "0001";
                    return res;
                }
                List<string> Type = new List<string>();
                if (!string.IsNullOrWhiteSpace(info))
                {
                    //判断工程类标中是否包含
                    DataRow[] rows = firstDt.Select("劳务责任人 like '%" + SqlEscape(info) + "%'");
                    foreach (DataRow r in rows)
                    {
                        Type.Add(DBTool.ToString(r["工程编码"]));
                    }
                }
                //安全教育临时表
                //获取安全教育信息
                string sql1 = "select * from 安全教育台账表 where 是否删除 is null or 是否删除 <> 1";
                DataTable secondDt = DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "0001";
                    return res;
                }
                using (SqlConnection conn = new SqlConnection(SXGCProject))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // With a fresh Guid name the table normally does not exist yet, so it is
                        // created on the same open connection.
                        bool exist = DataBaseHelper.ExistTable(tmpTable, out errMsg);
                        if (!exist)
                        {
                            // The bulk copy below maps columns by name, so every column returned
                            // from 安全教育台账表 must also exist here.
                            comm.CommandText = @"create table " + tmpTable + @"(
                                                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                                                        [发起日期] [datetime] NULL,
	                                                        [发起人] [varchar](50) NULL,
	                                                        [发起人ID] [int] NULL,
	                                                        [安全教育级别] [varchar](50) NULL,
	                                                        [教育主体] [varchar](100) NULL,
	                                                        [参加人员] [varchar](max) NULL,
	                                                        [教育日期] [datetime] NULL,
	                                                        [教育时长] [varchar](100) NULL,
	                                                        [签到表] [varchar](max) NULL,
	                                                        [现场图片] [varchar](max) NULL,
	                                                        [是否删除] [varchar](50) NULL,
	                                                        [录入时间] [datetime] NULL,
	                                                        [所属站点] [varchar](1000) NULL
                                                        )";
                            comm.ExecuteNonQuery();
                        }

                        SqlBulkCopy bulk = new SqlBulkCopy(conn); //bulk将临时datatable的值批量插入
                        bulk.DestinationTableName = string.Format("[dbo].[{0}]", tmpTable);
                        //遍历数据字段
                        foreach (DataColumn cr in secondDt.Columns)
                        {
                            // Source and destination names are identical. A source column missing
                            // from the table above makes WriteToServer fail, and the catch then
                            // drops the table.
                            bulk.ColumnMappings.Add(cr.ColumnName, cr.ColumnName);//数据临时表和datatable列之间的关系
                        }
                        // The batch size equals the row count, so all education rows are sent in a
                        // single batch.
                        bulk.BatchSize = secondDt.Rows.Count;
                        // The timeout is in seconds, allowing up to ten minutes for the copy.
                        bulk.BulkCopyTimeout = 600;
                        bulk.WriteToServer(secondDt);
                    }
                }
                //查询人员信息
                sql = "select * from (select *,ROW_NUMBER() over( PARTITION BY 姓名 order by 考勤日期 desc) as row from 人员考勤记录表)t where t.row=1";
                if (!string.IsNullOrWhiteSpace(laborState))
                {
                    sql += " and 合同状态='" + SqlEscape(laborState) + "'";
                }
                if (!string.IsNullOrWhiteSpace(insureState))
                {
                    sql += " and 保险状态='" + SqlEscape(insureState) + "'";
                }
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // Opens a parenthesised OR group, so a person matches on name, project name or
                    // one of the project codes collected above. The closing bracket follows.
                    sql += " and (姓名 like '%" + SqlEscape(info) + "%' or 项目名称 like '%" + SqlEscape(info) + "%'";
                    if (Type.Count > 0)
                    {
                        sql += " or 工程编码 in ('" + string.Join("','", Type.ConvertAll(SqlEscape)) + "')";
                    }
                    sql += ")";                    
                }
                // Builds per-user totals from the temporary table: counts of dated company,
                // project-team and work-group sessions, plus the summed 教育时长. 教育时长 must convert to
                // float.
                string sqlStr = "select 用户ID as userID,count(case when 安全教育级别='公司级' and 教育日期 is not null then 1 else null end) as company,count(case when 安全教育级别='项目部级' and 教育日期 is not null then 1 else null end) as project,"
                    + @"count(case when 安全教育级别='班组级' and 教育日期 is not null then 1 else null end) as team,sum(case when 教育日期 is not null then cast(教育时长 as float) else null end) as longtime from"
                    + "(select * from (select *,ROW_NUMBER() over( PARTITION BY 姓名 order by 考勤日期 desc) as row from 人员考勤记录表)t where t.row=1)t1 "
                    + "join " + tmpTable + " t2 on t2.参加人员 like '%,'+t1.用户ID+',%' group by 用户ID";
                // A left join keeps people who have no education records. Their count columns are
                // null, which is why each 未完成 filter also accepts null.
                sql = "select * from(" + sql +")userTable left join (" + sqlStr + ")reportTable on userTable.用户ID=reportTable.userID where 1=1";
                // Any value other than 未完成 or 已完成 adds no filter for that education level.
                if (companyState == "未完成")
                {
                    sql += " and (company=0 or company is null)";
                }
                if (companyState == "已完成")
                {
                    sql += " and company>0";
                }
                if (projectState == "未完成")
                {
                    sql += " and (project=0  or project is null)";
                }
                if (projectState == "已完成")
                {
                    sql += " and project>0";
                }
                if (teamState == "未完成")
                {
                    sql += " and (team=0 or team is null)";
                }
                if (teamState == "已完成")
                {
                    sql += " and team>0";
                }
                // Counting uses the SXGCProject connection, where the temporary table was created.
                res.totalRcdNum = DataBaseHelper.GetRecordCount(sql, SXGCProject, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "0001";
                    return res;
                }
                if (pageSize > 0 && pageIndex > 0)
                {
                    int iFrom = pageSize * (pageIndex - 1) + 1;
                    int iTo = pageSize * pageIndex + 1;
                    // The page is sorted by contract state and then insurance state. The last
                    // argument differs from the contract lists, and GetPagedQuerySql2 receives it
                    // as given.
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, "合同状态,保险状态", iFrom, iTo, false);
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SXGCProject, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    res.say.errMsg = errMsg;
                    res.say.statusCode = "0001";
                    return res;
                }
                List<ProfileInfo> lst = new List<ProfileInfo>();
                foreach (DataRow row in dt.Rows)
                {
                    ProfileInfo pInfo = new ProfileInfo();
                    string projectID = DBTool.ToString(row["工程编码"]);
                    if (!string.IsNullOrWhiteSpace(projectID))
                    {
                        // Only the first ledger row with the same project code supplies the
                        // responsible person. Rows without a project code leave personLiable
                        // unset.
                        DataRow[] rowArr = firstDt.Select("工程编码='" + SqlEscape(projectID) + "'");
                        if (rowArr.Length > 0)
                        {
                            pInfo.personLiable = DBTool.ToString(rowArr[0]["劳务责任人"]);
                        }
                    }
                    pInfo.userID = DBTool.ToString(row["用户ID"]);
                    pInfo.projectID = projectID;
                    pInfo.projectName = DBTool.ToString(row["项目名称"]);
                    pInfo.userName = DBTool.ToString(row["姓名"]);
                    // A stored 0 is reported as 1, the same code ChangeContractState writes when
                    // no contract is found.
                    pInfo.laborState = DBTool.ToInt(row["合同状态"]) == 0 ? 1 : DBTool.ToInt(row["合同状态"]);
                    pInfo.insureState = DBTool.ToInt(row["保险状态"]) == 0 ? 1 : DBTool.ToInt(row["保险状态"]);
                    // A level counts as done when at least one dated session exists. A null count
                    // from the left join converts through DBTool.ToInt like any other value.
                    pInfo.companyState = DBTool.ToInt(row["company"]) > 0;
                    pInfo.projectState = DBTool.ToInt(row["project"]) > 0;
                    pInfo.teamState = DBTool.ToInt(row["team"]) > 0;
                    pInfo.safetyDuration = DBTool.ToDouble(row["longtime"]);
                    lst.Add(pInfo);
                }
                res.getMe = lst;
                // The temporary table is dropped once the page has been read. The result of the
                // drop is not checked.
                string sql4 = "drop table " + tmpTable;
                int num = DataBaseHelper.ExecuteNonQuery(sql4, SXGCProject);
                return res;
            }
            catch (Exception ex)
            {
                //删除临时表
                string sql4 = "drop table " + tmpTable;
                int num = DataBaseHelper.ExecuteNonQuery(sql4, SXGCProject);
                res.say.errMsg = ex.Message ;
                res.say.statusCode = "0001";
                return res;
            }            
        }
        #endregion
        #region 查询劳动合同
        /// <summary>
        /// 根据姓名查询合同列表
        /// </summary>
        /// <param name="userName">姓名</param>
        /// <param name="pageSize">每页记录数</param> 
        /// <param name="pageIndex">当前页码</param> 
        /// <returns>合同列表信息</returns>   
        public Results<PersonContract> GetLaborContract(string userName,int pageSize, int pageIndex)
        {
            Results<PersonContract> res = new Results<PersonContract>();
            //建立查询语句
            if (string.IsNullOrWhiteSpace(userName))
            {
                res.say.errMsg = "未选择劳务人员";
                res.say.statusCode = "0001";
                return res;
            }
            // Exact equality on 用户名称 fits labour contracts, which store a single name per row.
            string sqlStr = "select * from 合同信息表 where 用户名称='" + SqlEscape(userName) + "' and 文件类型='劳动合同' and (是否删除 is null or 是否删除<>1)";
            res.totalRcdNum = DataBaseHelper.GetRecordCount(sqlStr, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }
            if (pageSize > 0 && pageIndex > 0)
            {
                int iFrom = pageSize * (pageIndex - 1) + 1;
                int iTo = pageSize * pageIndex + 1;
                // Sorted by upload time. The true flag is passed to GetPagedQuerySql2 just as in
                // GetContractInfoList.
                sqlStr = DataBaseHelper.GetPagedQuerySql2(sqlStr, "上传时间", iFrom, iTo, true);
            }
            //查询数据
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
            foreach(DataRow dr in dt.Rows)
            {
                PersonContract info = new PersonContract() {
                    userName = DBTool.ToString(dr["用户名称"]),
                    filePath = DBTool.ToString(dr["文件"]),
                    uploadMan = DBTool.ToString(dr["上传人"]),
                    uploadTime = DBTool.ToString(dr["上传时间"]),
                    price = DBTool.ToString(dr["人工单价"]),
                    lifespan = DBTool.ToString(dr["有效期"]),
                };
                res.getMe.Add(info);
            }
            return res;
        }
        #endregion
        #region 查询保险合同
        /// <summary>
        /// 根据姓名查询保险列表
        /// </summary>
        /// <param name="userName">姓名</param>
        /// <param name="pageSize">每页记录数</param> 
        /// <param name="pageIndex">当前页码</param> 
        /// <returns>保险列表信息</returns>   
        public Results<PersonContract> GetInsureContract(string userName,int pageSize, int pageIndex)
        {
            Results<PersonContract> res = new Results<PersonContract>();
            //建立查询语句
            if (string.IsNullOrWhiteSpace(userName))
            {
                res.say.errMsg = "未选择劳务人员";
                res.say.statusCode = "0001";
                return res;
            }
            // Insurance rows store comma-wrapped lists, so ",name," is searched for inside 用户名称.
            string sqlStr = "select * from 合同信息表 where 用户名称 like '%," + SqlEscape(userName) + ",%' and 文件类型='保险' and (是否删除 is null or 是否删除<>1)";
            res.totalRcdNum = DataBaseHelper.GetRecordCount(sqlStr, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }
            if (pageSize > 0 && pageIndex > 0)
            {
                int iFrom = pageSize * (pageIndex - 1) + 1;
                int iTo = pageSize * pageIndex + 1;
                sqlStr = DataBaseHelper.GetPagedQuerySql2(sqlStr, "上传时间", iFrom, iTo, true);
            }
            //查询数据
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                PersonContract info = new PersonContract() {
                    userName = userName,
                    filePath = DBTool.ToString(dr["文件"]),
                    uploadMan = DBTool.ToString(dr["上传人"]),
                    uploadTime = DBTool.ToString(dr["上传时间"]),                    
                    lifespan = DBTool.ToString(dr["有效期"]),
                };
                res.getMe.Add(info);
            }
            return res;
        }
        #endregion
        #region 判断合同是否过期，更新合同和保险过期状态
        /// <summary>
        /// 更新合同和保险状态
        /// </summary>
        /// <returns>状态信息</returns>
        public Status UpdateContractState()
        {
            Status status = new Status();
            // Marks labour and insurance records whose validity date lies before now as invalid,
            // stamped with the current time. Records already flagged invalid are left untouched,
            // so their first invalidation time is kept.
            string str = "update 合同信息表 set 是否失效='1',失效时间='"+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where 有效期<'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+ "' and (是否失效<>1 or 是否失效 is null) and 文件类型 in ('劳动合同','保险')";           
            int i = DataBaseHelper.ExecuteNonQuery(str, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }
        #endregion
        #region 根据考勤日期，判断是否在保险或者合同期间，修改考勤记录中合同和保险状态
        /// <summary>
        /// 根据考勤日期，判断是否在保险或者合同期间
        /// </summary>
        /// <returns>状态信息</returns>
        public Status ChangeContractStateInKQ()
        {
            Status status = new Status();
            try
            {
                // Covers every person's latest attendance row, where ChangeContractState covers
                // only named people. The code-deriving logic below is otherwise the same.
                string str = "select * from (select *,ROW_NUMBER() over( PARTITION BY 姓名 order by 考勤日期 desc) as row from 人员考勤记录表)t1 where t1.row=1";
                DataTable dt = DataBaseHelper.ExecuteDataTable(str, SXGCProject, out string errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
                // Keeps the newest non-deleted record per name and file type. An insurance list
                // counts as one 用户名称 value here.
                string str1 = "select * from (select *,ROW_NUMBER() over( PARTITION BY 用户名称,文件类型 order by 上传时间 desc) as row from 合同信息表 where (是否删除 is null or 是否删除<>1))t1 where t1.row=1";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(str1, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
                string sqlUpdate = "";
                foreach (DataRow dr in dt.Rows)
                {
                    string userName = DBTool.ToString(dr["姓名"]);
                    string date = DBTool.ToString(dr["考勤日期"]);
                    // Codes: 1 means no record found, 4 means the latest record is still valid, 3
                    // means the attendance date is before the invalidation time, and 2 means it is
                    // on or after it.
                    int state1 = 0;
                    int state2 = 0;
                    //如果查询不到
                    DataRow[] rows1 = dt1.Select("用户名称='" + SqlEscape(userName) + "' and 文件类型='劳动合同'");
                    // A person can appear in several insurance lists. The first matching row
                    // supplies the state.
                    DataRow[] rows2 = dt1.Select("用户名称 like '%," + SqlEscape(userName) + ",%' and 文件类型='保险'");
                    if (rows1.Length == 0)
                    {
                        state1 = 1;
                    }
                    else if (DBTool.ToString(rows1[0]["是否失效"]) == "1")
                    {
                        // For example, attendance on day 3 with invalidation stamped on day 5
                        // gives 3, and attendance on day 6 gives 2. DateTime.Parse throws on an
                        // empty invalidation time, and the catch below reports that.
                        if (DateTime.Parse(DBTool.ToString(date)) < DateTime.Parse(DBTool.ToString(rows1[0]["失效时间"])))
                        {
                            state1 = 3;
                        }
                        if (DateTime.Parse(DBTool.ToString(date)) >= DateTime.Parse(DBTool.ToString(rows1[0]["失效时间"])))
                        {
                            state1 = 2;
                        }
                    }
                    else
                    {
                        state1 = 4;
                    }
                    if (rows2.Length == 0)
                    {
                        state2 = 1;
                    }
                    else if (DBTool.ToString(rows2[0]["是否失效"]) == "1")
                    {
                        if (DateTime.Parse(DBTool.ToString(date)) < DateTime.Parse(DBTool.ToString(rows2[0]["失效时间"])))
                        {
                            state2 = 3;
                        }
                        if (DateTime.Parse(DBTool.ToString(date)) >= DateTime.Parse(DBTool.ToString(rows2[0]["失效时间"])))
                        {
                            state2 = 2;
                        }
                    }
                    else
                    {
                        state2 = 4;
                    }
                    // One update per person, keyed by the attendance row ID and sent together in
                    // one batch.
                    sqlUpdate += string.Format(@"update 人员考勤记录表 set 合同状态='{0}',保险状态='{1}' where ID='{2}';", state1, state2, SqlEscape(DBTool.ToString(dr["ID"])));
                }
                // Skips the database call when there are no attendance rows, because the batch
                // would be empty.
                if (!string.IsNullOrWhiteSpace(sqlUpdate))
                {
                    int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, SXGCProject, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.errMsg = errMsg;
                        status.statusCode = "0001";
                        return status;
                    }
                }
                return status;
            }
            catch(Exception ex)
            {
                // Parse or database exceptions are reported with their own message under code
                // 0001.
                status.errMsg = ex.Message;
                status.statusCode = "0001";
                return status;
            }            
        }
        #endregion
        #region 更新合同和保险状态
        /// <summary>
        /// 更新合同和保险状态
        /// </summary>
        /// <param name="userNames">人员名称</param>
        /// <returns>状态信息</returns>
        public Status ChangeContractState(List<string> userNames)
        {
            Status status = new Status();
            // Restricts recomputation to the given names, using each name's latest attendance row.
            // The names are escaped individually before joining.
            string str = "select * from (select *,ROW_NUMBER() over( PARTITION BY 姓名 order by 考勤日期 desc) as row from 人员考勤记录表)t1 where t1.row=1 and 姓名 in ('"+ string.Join("','", (IEnumerable<string>)userNames.ConvertAll(SqlEscape))+ "')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(str, SXGCProject, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            // All contracts are loaded rather than only those of the given names, because
            // insurance names sit inside comma-wrapped lists that an in() filter could not match.
            string str1 = "select * from (select *,ROW_NUMBER() over( PARTITION BY 用户名称,文件类型 order by 上传时间 desc) as row from 合同信息表 where (是否删除 is null or 是否删除<>1))t1 where t1.row=1";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(str1, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.errMsg = errMsg;
                status.statusCode = "0001";
                return status;
            }
            string sqlUpdate="";
            foreach(DataRow dr in dt.Rows)
            {
                string userName = DBTool.ToString(dr["姓名"]);
                string date = DBTool.ToString(dr["考勤日期"]);
                int state1 = 0;
                int state2 = 0;
                //如果查询不到
                DataRow[] rows1 = dt1.Select("用户名称='" + SqlEscape(userName) + "' and 文件类型='劳动合同'");
                DataRow[] rows2 = dt1.Select("用户名称 like '%," + SqlEscape(userName) + ",%' and 文件类型='保险'");
                // Same coding as ChangeContractStateInKQ: 1 means none found, 4 means valid, 3
                // means the attendance date is before the invalidation, and 2 means on or after
                // it.
                if(rows1.Length == 0)
                {
                    state1 = 1;
                }
                else if(DBTool.ToString(rows1[0]["是否失效"])== "1")
                {
                    // The attendance date and 失效时间 must both parse. This method has no catch, so a
                    // parse failure reaches the caller; in the insurance upload that becomes code
                    // 0002.
                    if(DateTime.Parse(DBTool.ToString(date)) < DateTime.Parse(DBTool.ToString(rows1[0]["失效时间"])))
                    {
                        state1 = 3;
                    }
                    if (DateTime.Parse(DBTool.ToString(date)) >= DateTime.Parse(DBTool.ToString(rows1[0]["失效时间"])))
                    {
                        state1 = 2;
                    }
                }
                else
                {
                    state1 = 4;
                }
                if (rows2.Length == 0)
                {
                    state2 = 1;
                }
                else if (DBTool.ToString(rows2[0]["是否失效"]) == "1")
                {
                    if (DateTime.Parse(DBTool.ToString(date)) < DateTime.Parse(DBTool.ToString(rows2[0]["失效时间"])))
                    {
                        state2 = 3;
                    }
                    if (DateTime.Parse(DBTool.ToString(date)) >= DateTime.Parse(DBTool.ToString(rows2[0]["失效时间"])))
                    {
                        state2 = 2;
                    }
                }
                else
                {
                    state2 = 4;
                }
                // Appends one update per person. They run together as a single batch after the
                // loop.
                sqlUpdate += string.Format(@"update 人员考勤记录表 set 合同状态='{0}',保险状态='{1}' where ID='{2}';", state1, state2, SqlEscape(DBTool.ToString(dr["ID"])));
            }
            if (!string.IsNullOrWhiteSpace(sqlUpdate))
            {
                int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, SXGCProject, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
            }           
            return status;
        }
        #endregion

        #region 上传纸质合同，打包
        /// <summary>
        /// 上传纸质合同
        /// </summary>
        /// <param name="type">文件类型</param>
        /// <param name="jsonData">合同信息（JSON数组）</param>
        /// <returns>状态信息</returns>
        public Status UploadPaperContract(string type, string jsonData)
        {
            Status status = new Status();
            JArray jArray = (JArray)JsonConvert.DeserializeObject(jsonData);
            string sqlInsert = @"insert into 合同信息表 (用户名称,文件,上传人,上传时间,文件类型,证件类型) values ";
            string sqlUpdate = "";
            List<string> userNames = new List<string>();
            foreach(JToken data in jArray)
            {
                JObject jobj = JObject.Parse(data.ToString());
                // Paper uploads read the person from 劳务人员名称, not 用户名称 as in the other uploads.
                string userName = DBTool.ToString(jobj["劳务人员名称"]);
                userNames.Add(userName);
                string fileName = DBTool.ToString(jobj["文件"]);
                string uploadMan = DBTool.ToString(jobj["上传人"]);
                string uploadTime = DBTool.ToString(jobj["上传时间"]);                
                string certype = DBTool.ToString(jobj["证件类型"]);
                sqlInsert += "('" + SqlEscape(userName) + "','" + SqlEscape(fileName) + "','" + SqlEscape(uploadMan) + "','" + SqlEscape(uploadTime) + "','" + SqlEscape(type) + "','" + SqlEscape(certype) + "'),";
                // Physically deletes any earlier record with the same name and certificate type,
                // whatever its uploader or file type. After the insert below, at most one record
                // per pair remains from this path.
                sqlUpdate += "delete  from 合同信息表 where 用户名称 ='"+SqlEscape(userName)+"' and 证件类型='"+SqlEscape(certype)+"';";
            }
            // The deletes run before the insert; in the other order, the new rows would be removed
            // too.
            int num = DataBaseHelper.ExecuteNonQuery(sqlUpdate, out string errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }
            // Strips the trailing comma left by the last tuple.
            sqlInsert = sqlInsert.TrimEnd(',') + ";";
            int count = DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "0001";
                status.errMsg = errMsg;
                return status;
            }
            // Unlike the other uploads, this path does not call ChangeContractState.
            return status;
        }
        #endregion
    }
}
