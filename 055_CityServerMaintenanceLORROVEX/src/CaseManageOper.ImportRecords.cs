/*
 * Imports Excel rows into a table as one transactional batch of SQL MERGE statements, then offers
 * reads, edits, paged lists, an Excel export and a partial-acceptance workflow start over the rows
 * of 户表_用户信息整合表. An import resolves the file with GetFileFinalPath, reads the sheet, keeps only
 * columns that also exist in 户表_用户信息整合表, and builds one MERGE per row with GetMergrSqlByFields.
 * After the batch, rows of the case from before and after the import are passed to
 * DesignChangeOper.MergeUser3H. Every query is built by string concatenation: text values go
 * through EscapeSqlLiteral, and table and column names through QuoteIdentifier. Each public method
 * reports its outcome through out statusCode, which is "0000" unless a failure path sets another
 * code, and through out errMsg.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;
using CitySupport;
using System.Data.OleDb;
using Robot;
using CityWorkFlow.Module;
using System.IO;
using System.Web.UI;
using System.Web.Caching;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityServer.FileDownload;
using System.Web.Configuration;
namespace CityServer.Maintenance.LORROVEX
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b; null is returned as null, and an interpolated null then becomes an
        /// empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 导入记录到表格
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> ImportRecordsToTable(string filePath, string tableName, string caseNo, string operUid, out string statusCode, out string errMsg)
        {
            // Shape of the result: null when the file is not found or a row lacks a required
            // value; an empty list when the sheet or the column list can't be read; a one-item
            // list holding a message starting 导入失败 on a bad 开账分类 or a failed batch; a one-item
            // list holding "" on success.
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            bool isDelFile = false;
            //获取文件路径
            string originalFilePath = GetFileFinalPath(filePath, out errMsg, out statusCode, out isDelFile);
            if (errMsg != "" || statusCode != "0000")
            {
                return null;
            }
            //从excel中读取数据
            DataTable mdt = ImportOper.ExcelToDataTableNPOI(originalFilePath, out errMsg);

            if (mdt == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg += errMsg + ",获取excel数据失败";
                return list;
            }

            // The filter refers to both 客户名称 and 客户地址 by name, so the sheet must have both
            // columns; any row with either one blank or null rejects the whole import before any
            // SQL runs.
            DataRow[] emptyRows = mdt.Select("(客户名称='' or 客户名称 is null) or (客户地址='' or 客户地址 is null)");
            if (emptyRows != null && emptyRows.Length != 0)
            {
                statusCode = "1008";
                errMsg += "存在客户名称或客户地址为空的错误数据";
                return null;
            }

            string updateValue = "";
            string fieldsTableName = "户表_用户信息整合表";
            //查询表字段
            string sqlFields = string.Format(@"Select name from syscolumns Where ID=OBJECT_ID('{0}')", fieldsTableName);
            DataTable dtFields = DatabaseHelper.Instance.ExecuteDataTable(sqlFields, ref errMsg);

            if (dtFields == null || errMsg != "" || dtFields.Rows.Count == 0)
            {
                statusCode = "1005";
                errMsg += ",查询表字段信息失败，请联系管理员";
                return list;
            }

            List<string> importFields = new List<string>();
            // Adding 工单编号 when a case number is given lets the matching loop below pick it up as
            // an import field, and the row loop fills it with caseNo.
            if (!mdt.Columns.Contains("工单编号"))
            {
                if (!string.IsNullOrEmpty(caseNo))
                {
                    //关联审批单编号
                    mdt.Columns.Add("工单编号");
                }
            }
            // importFields ends up holding the names found both in the table and in the sheet, in
            // syscolumns order rather than sheet order; sheet columns that the table lacks are
            // dropped.
            foreach (DataRow fd in dtFields.Rows)
            {
                string fieldname = fd["name"].ToString();
                if (mdt.Columns.Contains(fieldname))
                {
                    importFields.Add(fieldname);
                }
            }

            // ID is never written as a value; a sheet ID is used only as the MERGE key through
            // sid.
            if (importFields.Contains("ID"))
            {
                importFields.Remove("ID");
            }
            string applyNo = "";
            if (!string.IsNullOrEmpty(caseNo))
            {
                // The application number of the case is read once and later prefixed to 水表集号
                // values that have no dash.
                applyNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 申请号 from 户表报装工单表 where 工单编号='{0}'", EscapeSqlLiteral(caseNo)), out errMsg));
            }
            for (int id = 0; id < mdt.Rows.Count; id++)
            {
                DataRow row = mdt.Rows[id];
                if (!string.IsNullOrEmpty(caseNo))
                {
                    row["工单编号"] = caseNo;
                }

                // sid stays -1 when the sheet has no ID column; if the column exists but can't be
                // parsed, TryParse sets sid to 0. Either value matches an existing row only if
                // that ID exists for the case, so such rows are inserted otherwise.
                int sid = -1;

                if (row.Table.Columns.Contains("ID")) int.TryParse(row["ID"].ToString(), out sid);

                if (row.Table.Columns.Contains("开账分类"))
                {
                    var opType = row["开账分类"].ToString();

                    // One bad 开账分类 ends the whole import, so the statements already built for
                    // earlier rows are never run.
                    if (opType != "0" && opType != "1")
                    {
                        statusCode = "11001";

                        errMsg += "开账分类值必须为：0（开账）或者1（计量）";

                        list.Add("导入失败" + errMsg);

                        return list;
                    }

                }

                // Each row adds one semicolon-terminated MERGE, so the batch holds one statement
                // per sheet row.
                updateValue += GetMergrSqlByFields(row, importFields, sid.ToString(), tableName, applyNo, caseNo);
            }

            // This snapshot of the case's undeleted rows is read before the batch runs, so
            // MergeUser3H can compare it with the result. A null caseNo becomes '' here.
            var checkSql = $@"select * from 户表_用户信息整合表
                              where [工单编号]='{EscapeSqlLiteral(caseNo)}' and (是否删除=0 or 是否删除 is null)";
            var beforeUpdate = DataBaseHelper.ExecuteDataTable(checkSql);

            // The whole batch runs as one command inside one transaction with a five-minute
            // timeout, so any failing statement rolls back every row of the import.
            DbConnection cnn = DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            cmd.CommandTimeout = 5 * 60;
            DbTransaction dbTransaction = cnn.BeginTransaction();
            cmd.Transaction = dbTransaction;

            try
            {
                cmd.CommandText = updateValue;
                cmd.ExecuteNonQuery();

                dbTransaction.Commit();
                list.Add("");
                cmd.Dispose();
                cnn.Close();
            }
            catch (Exception ex)
            {
                // After a rollback nothing from the sheet is stored, and the database error text
                // is added to errMsg and to the returned message.
                dbTransaction.Rollback();
                cnn.Close();
                statusCode = "11001";

                errMsg += ex.Message;

                list.Add("导入失败:" + errMsg);

                return list;
            }

            var checkSql1 = $@"select * from 户表_用户信息整合表
                              where [工单编号]='{EscapeSqlLiteral(caseNo)}' and (是否删除=0 or 是否删除 is null)";
            // The second snapshot is read after the commit, outside the transaction, so it shows
            // the rows exactly as the batch left them.
            var afterUpdate = DataBaseHelper.ExecuteDataTable(checkSql1);

            //合并记录
            DesignChangeOper.MergeUser3H(afterUpdate, beforeUpdate, WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid)));

            return list;
        }

        /// <summary>
        /// Builds one MERGE for a row: an existing undeleted row with the same ID and 工单编号 is
        /// updated, and otherwise a new row is inserted with the listed fields. Text values are
        /// quoted and escaped; ID goes into the statement unquoted.
        /// </summary>
        public string GetMergrSqlByFields(DataRow row, List<string> fields, string ID, string tableName, string applyNo, string caseNo)
        {
            // Placeholders: {0} is the quoted table name, {1} the numeric ID, {2} the update
            // clause, {3} the insert clause and {4} the escaped case number used as the source
            // 工单编号.
            string sql = @"MERGE INTO {0} t USING (SELECT {1} ID,'{4}' 工单编号) s 
                                ON (t.ID = s.ID and s.工单编号=t.工单编号 and (t.是否删除=0 or t.是否删除 is null))
                                WHEN matched THEN {2} WHEN NOT matched THEN {3};";


            var fieldList = "";
            var valueList = "";
            var updateList = "";
            var selSql = "";
            // Each dictionary maps a raw sheet value to the NODENAME found for it in
            // SYSDATADICTIONARY, one dictionary each for 开账分类, 水表类型 and 简号.
            Dictionary<string, string> mydicK = new Dictionary<string, string>();
            Dictionary<string, string> mydicB = new Dictionary<string, string>();
            Dictionary<string, string> mydicJ = new Dictionary<string, string>();
            // Running amounts read while walking the fields. Because fields come in syscolumns
            // order, 合计 and 总金额 only see the amounts of fields listed before them; any amount
            // listed later still counts as 0.
            float A = 0;
            float B = 0;
            float C = 0;
            float D = 0;
            foreach (var field in fields)
            {


                string value = row[field].ToString();
                switch (field)
                {
                    case "标准工程款":
                        A = DBTool.ToFloat(value);
                        break;
                    case "增加其他费用":
                        B = DBTool.ToFloat(value);
                        break;
                    case "勘察设计费":
                        C = DBTool.ToFloat(value);
                        break;
                    case "批减":
                        D = DBTool.ToFloat(value);
                        break;
                }

                // A 水表集号 without a dash gets the application number as prefix: with applyNo 2001,
                // a value of 15 becomes 2001-15, while 2001-15 or a blank value is stored as read.
                if (field == "水表集号")
                {
                    if ((row[field].ToString()).IndexOf('-') < 0 && !string.IsNullOrWhiteSpace(row[field].ToString()))
                    {
                        value = applyNo + "-" + value;
                    }

                }
                // The sheet value of 合计 is replaced by a computed sum, for example A=100, B=20,
                // C=5 gives 125.
                if (field == "合计")
                {
                    value = (A + B + C).ToString();
                }
                // 总金额 subtracts 批减 from the same sum, so with D=10 the example above gives 115.
                if (field == "总金额")
                {
                    value = (A + B + C - D).ToString();
                }
                fieldList += $"{field},";
                // These three fields store the matching NODENAME, not the sheet value. The lookup
                // finds the child of the dictionary node with that name; for 水表类型 the parent node
                // is named 水表型号.
                if (field == "开账分类" || field == "水表类型" || field == "简号")
                {
                    if (field == "开账分类")
                    {
                        if (!mydicK.ContainsKey(value))
                        {
                            // Each lookup is a separate query run at once, outside the import
                            // transaction, and its result is cached for the rest of this row.
                            selSql = "select NODENAME from SYSDATADICTIONARY where NODEVALUE = '" + EscapeSqlLiteral(value) + "'" + " and PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '开账分类')";
                            mydicK[value] = DBTool.ToString(DataBaseHelper.ExecuteScalar(selSql));
                        }
                        valueList += $"'{EscapeSqlLiteral(mydicK[value])}',";
                        updateList += $"{field}='{EscapeSqlLiteral(mydicK[value])}',";
                    }
                    if (field == "水表类型")
                    {
                        if (!mydicB.ContainsKey(value))
                        {
                            selSql = "select NODENAME from SYSDATADICTIONARY where NODEVALUE = '" + EscapeSqlLiteral(value) + "'" + " and PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '水表型号')";
                            mydicB[value] = DBTool.ToString(DataBaseHelper.ExecuteScalar(selSql));
                        }
                        valueList += $"'{EscapeSqlLiteral(mydicB[value])}',";
                        updateList += $"{field}='{EscapeSqlLiteral(mydicB[value])}',";
                    }
                    if (field == "简号")
                    {
                        if (!mydicJ.ContainsKey(value))
                        {
                            selSql = "select NODENAME from SYSDATADICTIONARY where NODEVALUE = '" + EscapeSqlLiteral(value) + "'" + " and PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '简号')";
                            mydicJ[value] = DBTool.ToString(DataBaseHelper.ExecuteScalar(selSql));
                        }
                        valueList += $"'{EscapeSqlLiteral(mydicJ[value])}',";
                        updateList += $"{field}='{EscapeSqlLiteral(mydicJ[value])}',";
                    }
                }
                else
                {
                    // Every other field is stored as text in a quoted literal, whatever its column
                    // type, so the database converts it on insert or update.
                    valueList += $"'{EscapeSqlLiteral(value)}',";
                    updateList += $"{field}='{EscapeSqlLiteral(value)}',";
                }
            }
            // For the integration table, the first non-empty GIS工单编号 already stored for the case
            // is copied into new rows. It is added only to the insert clause, so matched rows keep
            // their own value.
            if (tableName == "户表_用户信息整合表")
            {
                string msg = "";
                string reportGISNo = "";
                // This query has no soft-delete filter, so deleted rows of the case can also
                // supply the GIS number, and it runs once for every imported row.
                string existSql = $"select GIS工单编号 from {tableName} where 工单编号 = '{EscapeSqlLiteral(caseNo)}'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(existSql, out msg);
                if (dt != null && string.IsNullOrWhiteSpace(msg))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        string tmpGISNO = DBTool.ToString(dr["GIS工单编号"]);
                        if (!string.IsNullOrEmpty(tmpGISNO))
                        {
                            reportGISNo = tmpGISNO;
                            break;
                        }
                    }
                }
                if (reportGISNo != "")
                {
                    // fieldList already ends with a comma here, so appending the name without one
                    // still gives a valid list once the Trim below runs.
                    fieldList += "GIS工单编号";
                    valueList += "'" + EscapeSqlLiteral(reportGISNo) + "'";
                }
            }
            // Trim(',') strips the trailing comma left by the loops.
            fieldList = fieldList.Trim(',');
            valueList = valueList.Trim(',');
            updateList = updateList.Trim(',');
            var insertValue = $"insert ({fieldList}) values ({valueList})";
            var updateValue = $"update set {updateList}";

            // A null tableName becomes an empty string before quoting.
            return string.Format(sql, QuoteIdentifier(tableName ?? ""), ID, updateValue, insertValue, EscapeSqlLiteral(caseNo));
        }

        /// <summary>
        /// Resolves an uploaded file name to a local path. A copy in the CityTemp cache folder for
        /// the configured solution comes before the upload folder, and if neither has the file,
        /// FileCenter is asked to release it into the upload folder. flag is true only when the
        /// file came from that release.
        /// </summary>
        public string GetFileFinalPath(string filePath, out string errMsg, out string statusCode, out bool flag)
        {
            errMsg = "";
            statusCode = "0000";
            flag = false;
            string result = "";
            // The service home is found with two GetParent calls above the application base
            // directory; the upload, config and cache folders all sit under it.
            var serviceHomePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName);
            var diskParentDic = serviceHomePath.FullName;
            var fileCenterPath = diskParentDic + @"\BufFile\OutFiles\UpLoadFiles\";
            var fileCenterPath2 = fileCenterPath + filePath;
            var appSettingsFileName = diskParentDic + @"\ConfCenter\app.xml";
            var oper = new EquipmentMaintenance();
            // The solution name is read from ConfCenter\app.xml and picks the subfolder of
            // CityTemp to look in.
            var solutionName = oper.GetXmlValue(appSettingsFileName, "/configuration/solutionname");
            string cacheFileCenterPath = diskParentDic + @"\" + "CityTemp" + @"\" + solutionName + @"\";
            string cachefileCenterPath2 = cacheFileCenterPath + filePath;
            result = fileCenterPath2;
            if (File.Exists(cachefileCenterPath2))
            {
                result = cachefileCenterPath2;
            }

            // result is the cache path if that file exists, and otherwise the upload path, so this
            // test is for a file missing from both places.
            if (!File.Exists(result))
            {
                //尝试从unity下载
                FileCenter.TryReleaseFile(fileCenterPath, filePath);

                var unityPath = fileCenterPath + filePath;

                // A missing file after the release attempt returns null with status "1001"; flag
                // then stays false.
                if (!File.Exists(unityPath))
                {
                    statusCode = "1001";
                    errMsg = "没有找到该文件，请确定文件是否存在！";
                    return null;
                }

                flag = true;
                result = unityPath;
            }
            return result;
        }

        /// <summary>
        /// 获取工程明细预算记录
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<CustomerWatermeterDetailInfo> GetProjectDetailBudgetInfoList(string caseNo, out string errMsg, out string statusCode)
        {
            // Returns every undeleted budget row of the case ordered by ID, or of all cases when
            // caseNo is blank, and returns null with status "1008" on a query error.
            errMsg = "";
            statusCode = "0000";
            var result = new List<CustomerWatermeterDetailInfo>();
            //处理查询语句
            string sql = @"select * from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null)";
            // Rows count as undeleted when 是否删除 is anything but 1, including null.
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlLiteral(caseNo));
            }
            sql += @"order by ID";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CustomerWatermeterDetailInfo info = new CustomerWatermeterDetailInfo();
                // Each column goes through a DBTool converter, so the table must have every column
                // read below.
                info.ID = DBTool.ToInt(dr["ID"]);
                info.客户名称 = DBTool.ToString(dr["客户名称"]);
                info.表径 = DBTool.ToString(dr["表径"]);
                info.客户地址 = DBTool.ToString(dr["客户地址"]);
                info.楼层 = DBTool.ToInt(dr["楼层"]);
                info.标准工程款 = DBTool.ToDouble(dr["标准工程款"]);
                info.增加其他费用 = DBTool.ToDouble(dr["增加其他费用"]);
                info.勘察设计费 = DBTool.ToDouble(dr["勘察设计费"]);
                info.批减 = DBTool.ToDouble(dr["批减"]);
                info.合计 = DBTool.ToDouble(dr["合计"]);
                info.备注 = DBTool.ToString(dr["备注"]);
                info.总金额 = DBTool.ToDouble(dr["总金额"]);

                result.Add(info);
            }

            return result;
        }

        public string EditProjectDetailBudgetInfoList(CustomerWatermeterDetailInfo info, out string errMsg, out string statusCode)
        {
            // Returns "" on success and a message string on failure. The row's amounts, including
            // 合计 and 总金额, are written exactly as given and not recomputed from the others.
            string result = "";
            errMsg = "";
            statusCode = "0000";

            //修改数据
            string sql = $"update 户表_用户信息整合表 set 楼层={info.楼层},标准工程款={info.标准工程款},增加其他费用={info.增加其他费用},勘察设计费={info.勘察设计费},批减={info.批减},合计={info.合计},备注='{EscapeSqlLiteral(info.备注)}',总金额 ='{info.总金额}' where ID={info.ID}";
            int resultCount = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

            // The update must touch at least one row, so an unknown ID counts as a failure and
            // stops before the case total is touched.
            if (resultCount < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return "数据库查询错误！";
            }

            //获取批减之和，作为该用户合同款批减
            sql = "select sum(批减) from 户表_用户信息整合表 where 工单编号 = '" + EscapeSqlLiteral(info.工单编号) + "'";
            double txtOldMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            // Unlike the other checks, this one tests for exactly "", so an errMsg holding only
            // spaces counts as a failure.
            if (errMsg != "")
            {
                statusCode = "1001";
                return "获取批减款合计失败！";
            }
            sql = $"update 户表报装工单表 set 合同款批减 = '{txtOldMoney}' where 工单编号 = '{EscapeSqlLiteral(info.工单编号)}'";
            resultCount = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

            if (resultCount < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return "数据库查询错误！";
            }

            return result;
        }

        /// <summary>
        /// Returns the matching rows as one JSON string in a one-item list, an empty list when the
        /// JSON is just "]", or null with a status code on a missing table name or a query error.
        /// </summary>
        public List<string> GetRecordsFromTable(string showFields, string tableName, string Key, string value, string sortFields, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = "";

            if (string.IsNullOrEmpty(tableName))
            {
                errMsg = "查询的表名不能为空！";
                statusCode = "1001";
                return null;
            }

            if (!string.IsNullOrEmpty(showFields))
            {
                // Contains is a substring test, so any listed name containing ID, such as GUID,
                // stops ID from being prepended.
                if (showFields.Contains("ID"))
                {
                    sql = string.Format("select {0} from {1} ", QuoteIdentifierList(showFields), QuoteIdentifier(tableName));
                }
                else
                {
                    sql = string.Format("select ID,{0} from {1}", QuoteIdentifierList(showFields), QuoteIdentifier(tableName));
                }

            }

            if (string.IsNullOrEmpty(showFields))
            {
                // With no field list all columns are selected; the format call ignores argument 0.
                sql = string.Format("select * from {1} ", showFields, QuoteIdentifier(tableName));
            }

            sql += " where 1=1 ";

            // The soft-delete filter is added only when the table has a 是否删除 column, so the same
            // method serves tables without it.
            if (DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", ref errMsg))
            {
                sql += " and (是否删除<>1 or 是否删除 is null)";
            }

            if (!string.IsNullOrEmpty(Key))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // value is used as a LIKE pattern as given, so a caller who wants partial
                    // matches must supply the % or _ wildcards.
                    sql += string.Format(" and {0} like '{1}'", QuoteIdentifier(Key), EscapeSqlLiteral(value));
                }
            }
            
            if (!string.IsNullOrEmpty(sortFields))
            {
                // desc follows the whole list, so in SQL it applies only to the last sort field
                // and the others sort ascending.
                sql += string.Format(" order by {0} desc", QuoteIdentifierList(sortFields));
            }
            if(string.IsNullOrEmpty(sortFields))
            {
                sql += string.Format(" order by ID desc", sortFields);
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg += "查询记录为空";
                return null;
            }

            string json = ConvertToJson.ToJson(dt);

            List<string> jsonResults = new List<string>();

            // A JSON of just "]" is taken to mean no rows, and the list is returned empty instead
            // of holding it.
            if (json == "]")
            {
                json = "";
            }
            else
            {
                jsonResults.Add(json);
            }

            return jsonResults;

        }

        /// <summary>
        /// Pages undeleted meter-service rows of the five listed 表务类型 values, filtered by case and
        /// by 是否挂接 when given. totalNum counts every match before paging.
        /// </summary>
        public List<CustomerWatermeterDetailInfo> GetWaterMeterHookInfoList(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string isHook, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            var result = new List<CustomerWatermeterDetailInfo>();
            //处理查询语句
            string sql = @"select * from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null) and 表务类型 in ('新装','换表','拆表','迁移','装管')";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlLiteral(caseNo));
            }
            if (!string.IsNullOrWhiteSpace(isHook))
            {
                sql += string.Format(" and 是否挂接='{0}'", EscapeSqlLiteral(isHook));
            }

            // The count uses the unpaged query, so totalNum stays the full match count whatever
            // page is asked for.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            //分页获取记录
            if (pageSize > 0 && pageIndex > 0)
            {

                // Page bounds: pageSize 20 and pageIndex 3 give pageMin 41 and pageMax 61. A
                // pageSize or pageIndex of zero or less skips paging and returns all matches.
                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;

                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On a query error this method returns an empty list, not null, so callers must check
            // statusCode.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                CustomerWatermeterDetailInfo info = new CustomerWatermeterDetailInfo();
                info.ID = DBTool.ToInt(dr["ID"]);
                info.客户号 = DBTool.ToString(dr["客户号"]);
                info.表务类型 = DBTool.ToString(dr["表务类型"]);
                info.客户名称 = DBTool.ToString(dr["客户名称"]);
                info.客户地址 = DBTool.ToString(dr["客户地址"]);
                info.条形码 = DBTool.ToString(dr["条形码"]);
                info.钢印号 = DBTool.ToString(dr["钢印号"]);
                info.水表度数 = DBTool.ToDouble(dr["水表度数"]);
                info.挂接人 = DBTool.ToString(dr["挂接人"]);
                info.挂接时间 =DBTool.ToDateString(dr["挂接时间"]);
                info.是否立即供水 = DBTool.ToString(dr["是否立即供水"]);
                info.是否挂接 = DBTool.ToString(dr["是否挂接"]);
                info.是否签字 = DBTool.ToString(dr["是否签字"]);
                info.是否验收 = DBTool.ToString(dr["是否验收"]);

                result.Add(info);
            }

            return result;
        }

        public string ExportWaterMeterHookInfoList(string caseNo, string isHook, out string errMsg, out string statusCode)
        {
            // The SQL aliases become the sheet's column headers. A blank 水表度数 is exported as 0,
            // and 是否签字 is turned into 否 when blank and 是 otherwise.
            var result = "";
            errMsg = "";
            statusCode = "0000";
            //处理查询语句
            string sql = @"select 客户号,表务类型 类型,客户名称,客户地址,条形码,钢印号,case when (水表度数='' or 水表度数 is null) then 0 else 水表度数 end 水表度数 ,挂接人,挂接时间,
                           是否立即供水 立即供水, 是否挂接 已挂接,
                           case when (是否签字 is null or 是否签字='' ) then '否' else '是' end 已签字,是否验收 已验收
                          from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null) and 表务类型 in ('新装','换表','拆表','迁移','装管')";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlLiteral(caseNo));
            }
            if (!string.IsNullOrWhiteSpace(isHook))
            {
                sql += string.Format(" and 是否挂接='{0}'", EscapeSqlLiteral(isHook));
            }
            sql += string.Format(" order by ID desc");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return result;
            }

            // Export2Excel sets the final statusCode and errMsg, and its return value is passed
            // back as the result.
            result = Robot.ExportOper.Export2Excel(dt, "客户水表挂接信息", out statusCode, out errMsg);
            return result;
        }

        /// <summary>
        /// Lists hooked rows (是否挂接='是') whose partial acceptance has not been started, paged the
        /// same way as GetWaterMeterHookInfoList.
        /// </summary>
        public List<CustomerWatermeterDetailInfo> GetPartialAcceptInfoList(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string isHook, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            var result = new List<CustomerWatermeterDetailInfo>();
            //处理查询语句
            string sql = @"select * from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null) and 表务类型 in ('新装','换表','拆表','迁移','装管') and 是否挂接='是' and 是否发起局部验收<>'是'";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlLiteral(caseNo));
            }

            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            //分页获取记录
            if (pageSize > 0 && pageIndex > 0)
            {

                int pageMin = pageSize * (pageIndex - 1) + 1;
                int pageMax = pageSize * (pageIndex) + 1;

                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, pageMin, pageMax, direction == "desc");
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                CustomerWatermeterDetailInfo info = new CustomerWatermeterDetailInfo();
                info.ID = DBTool.ToInt(dr["ID"]);
                info.客户号 = DBTool.ToString(dr["客户号"]);
                info.表务类型 = DBTool.ToString(dr["表务类型"]);
                info.客户名称 = DBTool.ToString(dr["客户名称"]);
                info.客户地址 = DBTool.ToString(dr["客户地址"]);
                info.条形码 = DBTool.ToString(dr["条形码"]);
                info.钢印号 = DBTool.ToString(dr["钢印号"]);
                info.水表度数 = DBTool.ToDouble(dr["水表度数"]);
                info.挂接人 = DBTool.ToString(dr["挂接人"]);
                info.挂接时间 =DBTool.ToDateString(dr["挂接时间"]);
                info.是否立即供水 = DBTool.ToString(dr["是否立即供水"]);
                info.是否挂接 = DBTool.ToString(dr["是否挂接"]);
                info.是否签字 = DBTool.ToString(dr["是否签字"]);
                info.是否验收 = DBTool.ToString(dr["是否验收"]);

                result.Add(info);
            }
            return result;
            
        }

        public string ReportPartialAcceptInfo(string caseNo, string userID, string undertakeman, out string errMsg, out string statusCode)
        {
            var result = "";
            errMsg = "";
            statusCode = "0000";
            //处理查询语句
            string sql = @"select ID from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null) and 表务类型 in ('新装','换表','拆表','迁移','装管') and 是否挂接='是' and 是否发起局部验收='否'";
            // A blank case number is refused with status "1008" before any query runs.
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号='{0}'", EscapeSqlLiteral(caseNo));
            }
            else
            {
                statusCode = "1008";
                errMsg = "工单编号为空！";
                return result;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return result;
            }
            else if (dt.Rows.Count == 0)
            {
                statusCode = "1008";
                errMsg = "没有需要验收的水表！";
                return result;
            }

            string idStr = "";
            foreach(DataRow dr in dt.Rows)
            {

                // IDs are joined with commas for the IN list below, for example 3,7,12.
                idStr += DBTool.ToString(dr["ID"])+",";
            }

            idStr = idStr.Trim(',');
            //查询主事件编号
            string sqlcase2 = string.Format(@" select t.事件编号,t.工单编号,t.申请号,t1.受理号,t1.勘察资料填写人员,t1.联系人,t1.联系电话,t1.建议性质,t1.工程区域,t1.工程名称,t1.工程地址,t1.分中心,t1.定稿设计图,t1.设计图纸 from 户表报装事件表 t
                                        join 户表报装工单表 t1 on t.工单编号 =t1.工单编号 where t.工单编号='{0}'", EscapeSqlLiteral(caseNo));
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sqlcase2, out errMsg);

            // Only the first joined row of the event table and the order table is used as the
            // source of the main case's details.
            if (dt1 == null || dt1.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return result;
            }
            // Values for the new partial-acceptance case are copied from the main event and order;
            // the workflow record is created with IsCreate = 1 at node 发起局部验收.
            var dr1 = dt1.Rows[0];
            var flowInfoPostParam = new FlowInfoPostParam();
            flowInfoPostParam.caseInfo.BizCode = "JB";
            flowInfoPostParam.caseInfo.EventMainTable = "户表局部验收事件工单表";
            flowInfoPostParam.caseInfo.EventName = "局部验收";
            flowInfoPostParam.caseInfo.FlowName ="户表局部验收";

            flowInfoPostParam.caseInfo.IsCreate = 1;
            flowInfoPostParam.caseInfo.NodeName = "发起局部验收";
            flowInfoPostParam.caseInfo.Station = "";
            flowInfoPostParam.caseInfo.Undertakeman = undertakeman;
            flowInfoPostParam.caseInfo.UserID = DBTool.ToInt(userID);
            var values = new List<TableValue>();
            values.Add(new TableValue("主事件编号", DBTool.ToString(dr1["事件编号"])));
            values.Add(new TableValue("主工单编号", DBTool.ToString(dr1["工单编号"])));
            values.Add(new TableValue("申请号", DBTool.ToString(dr1["申请号"])));
            values.Add(new TableValue("受理号", DBTool.ToString(dr1["受理号"])));
            values.Add(new TableValue("联系人", DBTool.ToString(dr1["联系人"])));
            values.Add(new TableValue("联系电话", DBTool.ToString(dr1["联系电话"])));
            values.Add(new TableValue("建议性质", DBTool.ToString(dr1["建议性质"])));
            values.Add(new TableValue("工程区域", DBTool.ToString(dr1["工程区域"])));
            values.Add(new TableValue("工程名称", DBTool.ToString(dr1["工程名称"])));
            values.Add(new TableValue("工程地址", DBTool.ToString(dr1["工程地址"])));
            values.Add(new TableValue("分中心", DBTool.ToString(dr1["分中心"])));
            values.Add(new TableValue("设计图纸", DBTool.ToString(dr1["设计图纸"])));
            flowInfoPostParam.flowNodeMeta.Values.AddRange(values);
            var result1 = new FlowConfigOper();
            // PostFlowNodeData fills statusCode and errMsg. On success, the statusCode it returns
            // is used below as the ID of the new record in 户表局部验收事件工单表.
            var ret = result1.PostFlowNodeData(flowInfoPostParam, out statusCode, out errMsg);
            if (ret > 0)
            {
                // The new case's 工单编号 is read by that ID and stored on every collected row, with
                // 是否发起局部验收 set to 是, so the rows leave the pending list.
                string caseNo1 = string.Format("select 工单编号 from 户表局部验收事件工单表 where ID ={0}", statusCode);
                string partialAcceptCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(caseNo1, out errMsg));

                string sql1 = $" update 户表_用户信息整合表 set 局验工单编号='{EscapeSqlLiteral(partialAcceptCode)}',是否发起局部验收='是'  where ID in ({idStr})";
                int resultCount = DataBaseHelper.ExecuteNonQuery(sql1, out errMsg);

                // If marking the rows fails, "" is returned with status "1008" even though the
                // workflow case was already created.
                if (resultCount < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1008";
                    return result;
                }
            }
            // The workflow's return value is given back as text whether or not it was positive;
            // when it is not, no rows are marked.
            result = ret.ToString();

            return result;
        }

    }
}
