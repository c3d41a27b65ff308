/*
 * Exports and imports vehicle equipment ledger rows through Excel files, creates and lists
 * maintenance tasks, records task feedback, syncs the part table from the station and device
 * tables, and lists ledger rows across several configured tables. Most methods first read 设备关系配置表
 * or an account config row to learn which ledger table and which field set to use, then build SQL
 * text against that table. Results come back through statusCode/errMsg out parameters or a Status
 * object: each call starts with "0000" or an empty code, and a numbered code marks the first step
 * that failed. Multi-statement writes run on DefaultConnection inside one transaction.
 */
using CityServer.LogManager;
using CitySupport;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Peldavia_MapGISCitySvr.Lawer;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// 导出车用设备与部件
        /// </summary>
        public List<string> ExportCarUseEquipsPart(string userID, string deviceName, string deviceType, string parentDevice, string parentDeviceType, string PID, string partType, out string statusCode, out string errMsg)
        {
            // Defaults report success; each early return below overwrites statusCode with the code
            // of the step that stopped it.
            statusCode = "0000"; errMsg = "";
            List<string> rtnList = new List<string>();

            // The other arguments are optional filters, but deviceName and PID are required, so an
            // export always targets one configured device under one parent record.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(deviceName) || string.IsNullOrWhiteSpace(PID))
            {
                statusCode = "1001";
                errMsg = "参数不足";
                return rtnList;
            }

            #region 根据设备名称、设备类型获取 车用设备/部件台账表
            // "where 1=1" lets every optional filter be appended as " and ..." without tracking
            // whether it is the first condition.
            string sql = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceName)) sql += string.Format(" and 设备名称='{0}'", EscapeSqlLiteral(deviceName));
            // The parent device name is a substring match, so "A" matches both "A1" and "BA".
            if (!string.IsNullOrWhiteSpace(parentDevice)) sql += string.Format(" and 父设备名称 like '%{0}%'", EscapeSqlLiteral(parentDevice));
            if (!string.IsNullOrWhiteSpace(deviceType)) sql += string.Format(" and 类型='{0}'", EscapeSqlLiteral(deviceType));

            DataTable dtEquipConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Zero matching config rows also count as failure and give code 1002, even though
            // errMsg may stay empty because the query itself succeeded.
            if (dtEquipConfig == null || errMsg != "" || dtEquipConfig.Rows.Count == 0)
            {
                statusCode = "1002";
                return rtnList;
            }
            #endregion

            // Only the first matching config row is used; it names the ledger table and its
            // comma-separated field list.
            string EquipAccountTable = dtEquipConfig.Rows[0]["设备台账表"].ToString();
            string displayField = dtEquipConfig.Rows[0]["台账字段集"].ToString();
            // Trimming the outer commas turns ",A,B," into "A,B", so the select list below has no
            // empty column.
            displayField = displayField.Trim(',');
            string sFields = "*";
            if (!string.IsNullOrWhiteSpace(displayField))
            {
                // ID is always selected ahead of the configured fields, and ImportCarUseEquipsPart
                // reads each row's ID as its merge key; an empty field list falls back to all
                // columns.
                sFields = "ID," + displayField;
            }
            // Soft-deleted rows (是否删除 = 1) are left out, and NULL counts as not deleted.
            string eSql = string.Format("select {0} from {1} where (是否删除 !=1 or 是否删除 is null) ", sFields, EquipAccountTable);
            if (!string.IsNullOrWhiteSpace(parentDeviceType) && parentDeviceType != "全部")
            {
                // "全部" means no type filter; any other value goes through SplitSepratorParams and
                // the result is placed in the IN list as-is.
                parentDeviceType = SplitSepratorParams(parentDeviceType);
                eSql += string.Format(" and 设备类型 in ({0})", parentDeviceType);
            }
            if (!string.IsNullOrWhiteSpace(PID))
            {
                // PID is converted with DBTool.ToInt, so it is written as a number and not as
                // quoted text.
                eSql += string.Format(" and PID={0}", DBTool.ToInt(PID));
            }
            if (!string.IsNullOrWhiteSpace(partType) && partType != "全部")
            {
                partType = SplitSepratorParams(partType);
                eSql += string.Format(" and 部件类型 in ({0})", partType);
            }

            DataTable dtEquip = DatabaseHelper.Instance.ExecuteDataTable(eSql, out errMsg);
            // An empty result is not an error here; an empty table is still exported.
            if (dtEquip == null || errMsg != "")
            {
                statusCode = "1003";
                return rtnList;
            }
            // Export2Excel sets statusCode and errMsg itself, so its outcome replaces the "0000"
            // default, and the returned path is added to the list without checking that outcome.
            string excelFilePath = CitySupport.ExportOper.Export2Excel(dtEquip, EquipAccountTable, out statusCode, out errMsg);
            rtnList.Add(excelFilePath);
            return rtnList;

        }

        /// <summary>
        /// 导入车用设备与部件
        /// </summary>
        public List<string> ImportCarUseEquipsPart(string userID, string deviceName, string parentDevice, string deviceType, string PID, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<string> rtnList = new List<string>();
            // Same required trio as the export: user, parent PID and device name.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(PID) || string.IsNullOrWhiteSpace(deviceName))
            {
                statusCode = "1001";
                errMsg = "参数不全";
                return rtnList;
            }
            // GetEquipmentConfigInfo performs the same config lookup the export writes inline; on
            // no match it returns null with code 3001, and that code is passed straight back to
            // the caller.
            DataRow rowEquipConfig = GetEquipmentConfigInfo(deviceName, parentDevice, deviceType, out statusCode, out errMsg);
            if (rowEquipConfig == null || errMsg != "")
            {
                return rtnList;
            }
            #region 获取设备台帐导出字段配置信息
            string EquipAccountTable = rowEquipConfig["设备台账表"].ToString();
            string field = rowEquipConfig["台账字段集"].ToString();
            field = field.Trim(',');
            #endregion

            // The upload folder is the parent of BaseDirectory's parent, plus
            // \BufFile\OutFiles\UpLoadFiles\; the caller's filePath is treated as relative to it.
            string LogFilePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                    + @"\BufFile\OutFiles\UpLoadFiles\";
            filePath = LogFilePath + filePath;
            // Comparing full paths rejects a name such as "..\x.xlsx" that resolves outside the
            // upload folder, with code 1004, before any file is read; the comparison ignores case.
            if (!System.IO.Path.GetFullPath(filePath).StartsWith(System.IO.Path.GetFullPath(LogFilePath), StringComparison.OrdinalIgnoreCase))
            {
                statusCode = "1004";
                errMsg = "获取excel数据失败";
                return rtnList;
            }
            DataTable dtLoadedExcel = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            // A read failure stops with 1004 before any schema or database work.
            if (dtLoadedExcel == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg += errMsg + "," + "获取excel数据失败";
                return rtnList;
            }

            #region 获取台账字段字段schema

            // The schema lookup is limited to the ledger table, and when a field list is
            // configured, only those field names are kept.
            string where = string.Format("fc.表名='{0}'", EquipAccountTable);
            if (!string.IsNullOrWhiteSpace(field))
            {
                field = field.Trim(',');
                string[] fieldList = field.Split(',');
                string sFields = "";
                foreach (string fd in fieldList)
                {
                    if (!string.IsNullOrWhiteSpace(fd))
                    {
                        // Each name is wrapped in single quotes for the IN list, so "A,B" gives
                        // "'A','B'"; blank entries left by doubled commas are skipped.
                        sFields += string.Format(",'{0}'", fd);
                    }
                }
                sFields = sFields.Trim(',');
                where += string.Format(" and fc.字段名 in ({0})", sFields);
            }

            // The inner join with information_schema.columns keeps only configured fields that are
            // real columns of the table, and the left join adds table-level alias and templates;
            // rows are ordered by 显示顺序, which also sets the column order of the generated insert.
            string sql = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql = string.Format(sql, where);

            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtConfig == null || errMsg != "")
            {
                statusCode = "1005";
                return rtnList;
            }

            // Each config row becomes a FieldSchema, whose FieldName and Type drive
            // MergeRecordByUniqueSql.
            List<FieldSchema> fieldList2 = new List<FieldSchema>();
            foreach (DataRow row in dtConfig.Rows)
            {
                FieldSchema field2 = FlowConfigOper.GetFieldSchemaByDataRow(row, 0);
                fieldList2.Add(field2);
            }
            // PID is not one of the configured fields, so it is appended by hand, and the rows get
            // a PID column below so every merge writes it.
            FieldSchema fieldPID = new FieldSchema("PID", "数字");
            fieldList2.Add(fieldPID);
            #endregion

            #region 编辑或新增记录（按唯一字段），目前以ID进行唯一性识别
            // Every imported row is stamped with the caller's PID, which ties the merged records
            // to that parent.
            dtLoadedExcel.Columns.Add("PID", typeof(string));
            foreach (DataRow row in dtLoadedExcel.Rows)
            {
                row["PID"] = PID;
            }

            string sqlCollection = "";

            foreach (DataRow row in dtLoadedExcel.Rows)
            {
                // The sheet must have an ID column; its value, converted by DBTool.ToInt, decides
                // whether the merge updates an existing record or inserts a new one.
                int id = DBTool.ToInt(row["ID"]);
                string rowMergeSql = MergeRecordByUniqueSql(row, fieldList2, "ID", id.ToString(), EquipAccountTable);
                // The per-row MERGE statements are concatenated into one batch; each ends with
                // ";", so they run one after another in a single command.
                sqlCollection += rowMergeSql;
            }
            #endregion

            // The whole batch runs in one transaction, so either every row is merged or, on any
            // error, none are.
            var conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var cmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            cmd.Transaction = trans;

            try
            {
                cmd.CommandText = sqlCollection;
                cmd.ExecuteNonQuery();
                trans.Commit();
                // On success the list holds a single empty string; on failure it holds the batch
                // SQL text instead.
                rtnList.Add("");
            }
            catch (Exception ex)
            {
                trans.Rollback();
                statusCode = "11001";
                errMsg += ex.Message;
                rtnList.Add(sqlCollection);

                // The failure log records the error message, the full SQL batch and the client IP.
                Logger.Append(DateTime.Now, "车用设备或部件导入失败", "ImportCarUseEquipsPart", 1, "车用设备或部件导入失败", "失败原因：" + errMsg + "；" + sqlCollection, DBTool.GetClientIP());

                return rtnList;
            }
            finally
            {
                conn.Close();
            }
            return rtnList;
        }

        /// <summary>
        /// 根据设备名称、父级名称、设备类型字段 获取设备台账配置信息
        /// </summary>
        public DataRow GetEquipmentConfigInfo(string deviceName, string parentDevice, string deviceType, out string statusCode, out string errMsg)
        {
            statusCode = ""; errMsg = "";
            #region 根据设备名称、设备类型获取 车用设备/部件台账表
            // Same filters as the export lookup: exact device name and type, substring parent
            // name, each skipped when blank.
            string sql = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceName))
                sql += string.Format(" and 设备名称='{0}'", EscapeSqlLiteral(deviceName));
            if (!string.IsNullOrWhiteSpace(parentDevice))
                sql += string.Format(" and 父设备名称 like '%{0}%'", EscapeSqlLiteral(parentDevice));
            if (!string.IsNullOrWhiteSpace(deviceType))
                sql += string.Format(" and 类型='{0}'", EscapeSqlLiteral(deviceType));

            DataTable dtEquipConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table, a query error or zero rows all return null with code 3001, so callers
            // test for null.
            if (dtEquipConfig == null || errMsg != "" || dtEquipConfig.Rows.Count == 0)
            {
                statusCode = "3001";
                return null;
            }
            // The first match wins when several config rows fit the filters.
            return dtEquipConfig.Rows[0];
            #endregion
        }

        /// <summary>
        /// 批量插入sql语句（指定唯一标识字段，批量操作）
        /// </summary>
        public string MergeRecordByUniqueSql(DataRow row, List<FieldSchema> fieldList, string uniqueKey, string uniqueValue, string table)
        {
            string finalSql = "";
            // Template slots: {0} table, {1} key value, {2} key column name, {3} update clause,
            // {4} insert clause. The key value is placed unquoted in the SELECT, so it has to be
            // numeric text such as the int string the import passes.
            string rowFormat = "MERGE INTO {0} t USING (SELECT {1} {2}) s ON t.{2} = s.{2} WHEN matched THEN {3} WHEN NOT matched THEN {4};";
            string filedSql = "";
            string valueSql = "";
            string uniqueSql = "";
            foreach (FieldSchema fc in fieldList)
            {
                // Schema fields with no matching column in the row are skipped, so a sheet may
                // omit columns, and those columns keep their stored values on update.
                if (!row.Table.Columns.Contains(fc.FieldName))
                {
                    continue;
                }
                string value = row[fc.FieldName].ToString();
                // Date and time types are reformatted by DBTool.ToDateString; other values go
                // through ToString, so DBNull becomes an empty string rather than NULL.
                if (fc.Type == "时间" || fc.Type == "日期" || fc.Type == "仅时间")
                {
                    value = DBTool.ToDateString(row[fc.FieldName]);
                }
                value = EscapeSqlLiteral(value);
                filedSql += string.Format("{0},", fc.FieldName);
                valueSql += string.Format("'{0}',", value);
                // Every value is quoted, numbers included, which leaves the conversion to the
                // database.
                uniqueSql += string.Format("{0}='{1}',", fc.FieldName, value);
            }
            filedSql = filedSql.Trim(',');
            valueSql = valueSql.Trim(',');
            uniqueSql = uniqueSql.Trim(',');
            string insertSql = string.Format("insert ({0}) values ({1})", filedSql, valueSql);
            string updateSql = string.Format("update set {0}", uniqueSql);
            // Worked example: table T, fields A and PID with values x and 7, key ID and value 5
            // give "MERGE INTO T t USING (SELECT 5 ID) s ON t.ID = s.ID WHEN matched THEN update
            // set A='x',PID='7' WHEN NOT matched THEN insert (A,PID) values ('x','7');".
            finalSql = string.Format(rowFormat, table, uniqueValue, uniqueKey, updateSql, insertSql);

            return finalSql;

        }

        /// <summary>
        /// 创建车辆使用养护任务（修改部件部分信息：开始时间、结束时间、任务养护人；新增养护任务记录信息）
        /// </summary>
        public Status CreateCarUseYHTasks(string userID, List<CarUseTaskInfo> list)
        {
            Status status = new Status();
            // An empty or null list is rejected before any lookup, so at least one task is always
            // attempted.
            if (string.IsNullOrWhiteSpace(userID) || list == null || list.Count == 0)
            {
                status.statusCode = "1001";
                status.errMsg = "创建任务的信息不足";
                return status;
            }
            // The account config is fetched for the fixed business "加气站养护"; its 任务编码前缀 column
            // prefixes every task code created below.
            string bizName = "加气站养护";
            DataRow rowAccountConfig = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out string sfurl, out string errMsg);
            if (rowAccountConfig == null || errMsg != "")
            {
                status.statusCode = "1002";
                status.errMsg = errMsg;
                return status;
            }
            string ids = "", stationName = "";
            foreach (var item in list)
            {
                stationName = item.StationName;
                // Part IDs are forced to integers for the IN list, so "12" and "15" give "12,15".
                ids += string.Format(",{0}", DBTool.ToInt(item.PartID));
            }
            ids = ids.Trim(',');
            string sqlIds = string.Format("select * from  加气站设备部件表 where ID in ({0})", ids);
            DataTable dtIds = DatabaseHelper.Instance.ExecuteDataTable(sqlIds, out errMsg);
            if (dtIds == null || errMsg != "")
            {
                status.statusCode = "1003";
                status.errMsg = errMsg;
                return status;
            }
            // Names and types are copied from the part table by exact text match: an item whose
            // PartID is "012" would not match row ID "12" and would keep its own values.
            foreach (DataRow row in dtIds.Rows)
            {
                foreach (CarUseTaskInfo item in list)
                {
                    if (item.PartID == row["ID"].ToString())
                    {
                        item.EquipmentName = row["设备名称"].ToString();
                        item.EquipmentType = row["设备类型"].ToString();
                        item.PartName = row["部件名称"].ToString();
                        item.PartType = row["部件类型"].ToString();
                    }
                }
            }
            string taskCodePrefix = rowAccountConfig["任务编码前缀"].ToString();

            // Each insert is followed by SELECT @@IDENTITY in the same command, so ExecuteScalar
            // returns the new row's ID; 是否反馈 always starts at 0.
            string tmpSql = "INSERT INTO 加气站设备养护任务表 ( 加气站名称, 设备名称, 设备类型, 部件名称, 部件类型, 部件ID, 开始时间, 结束时间, 任务养护人, 备注, 是否反馈 ) VALUES ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}' );SELECT @@IDENTITY;";
            var conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var cmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                foreach (var item in list)
                {
                    string sql = string.Format(tmpSql, EscapeSqlLiteral(item.StationName), EscapeSqlLiteral(item.EquipmentName), EscapeSqlLiteral(item.EquipmentType), EscapeSqlLiteral(item.PartName), EscapeSqlLiteral(item.PartType), EscapeSqlLiteral(item.PartID), EscapeSqlLiteral(item.BeginTime), EscapeSqlLiteral(item.EndTime), EscapeSqlLiteral(item.ExcuteHuman), EscapeSqlLiteral(item.Remark), 0);
                    cmd.CommandText = sql;
                    object Obj_ID = cmd.ExecuteScalar();
                    // The new ID is padded to eight digits, so prefix "P" and ID 42 give
                    // "P-00000042".
                    string taskCode = string.Format("{0}-{1:00000000}", taskCodePrefix, Obj_ID);
                    // The code depends on the generated ID, so it can only be written after the
                    // insert; both statements share the transaction.
                    string sqlUpdate = string.Format("update 加气站设备养护任务表 set 任务编号='{0}' where ID={1}", EscapeSqlLiteral(taskCode), Obj_ID);
                    cmd.CommandText = sqlUpdate;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Any failure rolls back every task inserted in this call, so no partial batch
                // remains.
                trans.Rollback();
                status.statusCode = "1003";
                status.errMsg = ex.Message;
            }
            finally
            {
                conn.Close();
            }
            return status;

        }

        /// <summary>
        /// 获取车用部件设备养护管理任务
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">一页显示数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">asc 升序/desc降序</param>
        /// <param name="stationName">加气站名称</param>
        /// <param name="equipmentType">设备类型名称</param>
        /// <param name="partType">部件类型</param>
        /// <param name="taskCode">任务编号</param>
        /// <param name="isFeedback">是否反馈:0/1</param>
        /// <param name="dateFrom">时间段始</param>
        /// <param name="dateTo">时间段末</param>
        /// <param name="partID">部件ID</param>
        /// <param name="totalNum">结果总数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CarUseTaskInfo> GetCarUseYHTasks(string userID, int pageSize, int pageIndex, string sortFields, string direction, string stationName, string equipmentType, string partType, string taskCode, string isFeedback, string dateFrom, string dateTo, string partID, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = ""; errMsg = ""; totalNum = 0;
            List<CarUseTaskInfo> list = new List<CarUseTaskInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return list;
            }
            // Each filter below is optional and skipped when blank; the text filters are exact
            // matches.
            string sql = "select * from 加气站设备养护任务表 where 1=1";
            if (!string.IsNullOrWhiteSpace(stationName))
                sql += string.Format(" and 加气站名称='{0}'", EscapeSqlLiteral(stationName));
            if (!string.IsNullOrWhiteSpace(equipmentType))
                sql += string.Format(" and 设备类型='{0}'", EscapeSqlLiteral(equipmentType));
            if (!string.IsNullOrWhiteSpace(partType))
                sql += string.Format(" and 部件类型='{0}'", EscapeSqlLiteral(partType));
            if (!string.IsNullOrWhiteSpace(taskCode))
                sql += string.Format(" and 任务编号='{0}'", EscapeSqlLiteral(taskCode));
            if (!string.IsNullOrWhiteSpace(isFeedback))
                sql += string.Format(" and 是否反馈={0}", DBTool.ToInt(isFeedback));
            // Together the two date filters keep tasks whose span overlaps the window: a task
            // starting no later than dateTo and ending no earlier than dateFrom. A task that ended
            // before dateFrom is dropped, and either bound may be omitted.
            if (!string.IsNullOrWhiteSpace(dateTo))
                sql += string.Format(" and 开始时间<='{0}'", EscapeSqlLiteral(dateTo));
            if (!string.IsNullOrWhiteSpace(dateFrom))
                sql += string.Format(" and 结束时间>='{0}'", EscapeSqlLiteral(dateFrom));
            if (!string.IsNullOrWhiteSpace(partID))
                sql += string.Format(" and 部件ID={0}", DBTool.ToInt(partID));

            // The count runs on the unpaged query, so totalNum covers all matches and not just one
            // page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            #region 指定分页
            // Paging needs a positive size, a positive index and a sort field; otherwise every
            // match is returned. For example, pageSize 20 and pageIndex 3 give iStart 41 and iEnd
            // 61, which are passed with the sort to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int iStart = pageSize * (pageIndex - 1) + 1;
                int iEnd = pageSize * pageIndex + 1;
                bool isAsc = direction == "desc" ? true : false;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, iStart, iEnd, isAsc);
            }
            #endregion

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                return list;
            }
            // A mapping failure keeps the rows already converted and reports code 1003.
            try
            {
                #region 遍历转换bean
                foreach (DataRow row in dt.Rows)
                {
                    CarUseTaskInfo entity = new CarUseTaskInfo();
                    entity.ID = DBTool.ToString(row["ID"]);
                    entity.StationName = DBTool.ToString(row["加气站名称"]);
                    entity.EquipmentName = DBTool.ToString(row["设备名称"]);
                    entity.EquipmentType = DBTool.ToString(row["设备类型"]);
                    entity.PartName = DBTool.ToString(row["部件名称"]);
                    entity.PartType = DBTool.ToString(row["部件类型"]);
                    entity.PartID = DBTool.ToString(row["部件ID"]);
                    entity.TaskCode = DBTool.ToString(row["任务编号"]);
                    // Date columns are returned as text in "yyyy-MM-dd HH:mm:ss" form.
                    entity.BeginTime = DBTool.ToDateString(row["开始时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.EndTime = DBTool.ToDateString(row["结束时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.FinishTime = DBTool.ToDateString(row["完成时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.ExcuteHuman = DBTool.ToString(row["任务养护人"]);
                    entity.Remark = DBTool.ToString(row["备注"]);
                    entity.FeedBack = DBTool.ToString(row["是否反馈"]);
                    list.Add(entity);
                }
                #endregion
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg += ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 更新任务反馈信息（是否反馈、反馈ID、完成时间、更新对应部件信息：上次养护时间、任务养护人信息）
        /// </summary>
        public List<string> UpdateCarUseTaskFeedBackInfo(string userID, string taskCode, string feedBackID, string bizName, out string statusCode, out string errMsg)
        {
            statusCode = ""; errMsg = "";
            List<string> rtnList = new List<string>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(taskCode) || string.IsNullOrWhiteSpace(feedBackID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或任务编号或反馈ID为空";
                return rtnList;
            }
            // bizName selects the account config that supplies the task and feedback table names,
            // and both names must be set.
            DataRow rowAccountConfig = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (rowAccountConfig == null || errMsg != "")
            {
                statusCode = "1002";
                return rtnList;
            }
            string accountTabel = rowAccountConfig["设备任务表"].ToString();
            string accountFeedBackTable = rowAccountConfig["设备反馈表"].ToString();
            if (string.IsNullOrWhiteSpace(accountTabel) || string.IsNullOrWhiteSpace(accountFeedBackTable))
            {
                statusCode = "1003";
                errMsg = "未配置任务表或反馈表";
                return rtnList;
            }
            // The feedback row supplies 反馈时间 and 反馈人 for both updates below; a missing row stops
            // with 1004 before anything is written.
            string sqlID = string.Format("select * from {0} where ID={1}", accountFeedBackTable, DBTool.ToInt(feedBackID));
            DataTable dtID = DatabaseHelper.Instance.ExecuteDataTable(sqlID, out errMsg);
            if (dtID == null || errMsg != "" || dtID.Rows.Count == 0)
            {
                statusCode = "1004";
                return rtnList;
            }
            string feedBackTime = dtID.Rows[0]["反馈时间"].ToString();
            string feedBackPerson = dtID.Rows[0]["反馈人"].ToString();

            #region 修改设备任务表信息
            // Every task with this task code is marked as fed back, with the feedback ID stored
            // and the feedback time used as the completion time.
            string sql = "update {0} set 是否反馈=1,反馈ID={1},完成时间='{2}' where 任务编号='{3}'";
            sql = string.Format(sql, accountTabel, DBTool.ToInt(feedBackID), EscapeSqlLiteral(feedBackTime), EscapeSqlLiteral(taskCode));
            int iRows = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // A failed task update sets 1005 but does not stop the method: the part update still
            // runs, and the two updates are not in one transaction.
            if (iRows < 0 || errMsg != "")
            {
                statusCode = "1005";
            }

            #endregion

            #region 修改对应部件上次养护时间、任务养护人信息
            // The task is read back to find its 部件ID; if several rows share the code, the first
            // one is used.
            string sqlTaskCode2 = string.Format("select * from {0} where 任务编号='{1}'", accountTabel, EscapeSqlLiteral(taskCode));
            DataTable dtTaskCode2 = DatabaseHelper.Instance.ExecuteDataTable(sqlTaskCode2, out errMsg);
            if (dtTaskCode2 == null || errMsg != "" || dtTaskCode2.Rows.Count == 0)
            {
                statusCode = "1006";
                errMsg += "或查不到该任务";
                return rtnList;
            }
            string partID = dtTaskCode2.Rows[0]["部件ID"].ToString();
            // The part table name is fixed here rather than taken from the account config.
            string accountName = "加气站设备部件表";

            if (string.IsNullOrWhiteSpace(accountName))
            {
                statusCode = "1007";
                errMsg = "未配置设备台帐表";
                return rtnList;
            }
            // The part takes the feedback time as its last maintenance time and the feedback
            // person as its maintainer; partID is the text read from the task row.
            string sqlPartConfig = string.Format("update {0} set 上次养护时间='{1}',任务养护人='{2}' where ID={3}", accountName, EscapeSqlLiteral(feedBackTime), EscapeSqlLiteral(feedBackPerson), partID);
            int iRows2 = DatabaseHelper.Instance.ExecuteNonQuery(sqlPartConfig, out errMsg);
            if (iRows2 < 0 || errMsg != "")
            {
                statusCode = "1008";
            }
            #endregion
            // The list is always returned empty, and the outcome is carried only by statusCode and
            // errMsg.
            return rtnList;
        }

        /// <summary>
        /// 根据设备业务台账表种带入台账名称及设备养护配置数据，同步加气站设备部件表、加气站设备部件表中的数据(计划：不定时)(目前业务内容：加气站养护)
        /// </summary>
        public string InitStationDeviceItem( string bizName)
        {
            //同步数据（目前：加气站养护）
            string sqlAccount = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", EscapeSqlLiteral(bizName));
            // The config rows for this business describe a three-level hierarchy; none at all
            // stops the sync with an error message.
            DataTable dtRelation = DatabaseHelper.Instance.ExecuteDataTable(sqlAccount, out string errMsg);
            if (dtRelation == null || errMsg != "" || dtRelation.Rows.Count == 0)
            {
                errMsg += "或未配置该业务类型的数据";
                return errMsg;
            }
            string deviceTable = "", partTable = "", stationTable = "";
            // Levels map the hierarchy: 1 is the station table, 2 the device table, 3 the part
            // table. Only the first config row of each level is used, and all three levels are
            // required.
            DataRow[] configRows1 = dtRelation.Select(string.Format("级别='{0}'", 1));
            DataRow[] configRows2 = dtRelation.Select(string.Format("级别='{0}'", 2));
            DataRow[] configRows3 = dtRelation.Select(string.Format("级别='{0}'", 3));
            if (configRows1.Length == 0 || configRows2.Length == 0 || configRows3.Length == 0)
            {
                errMsg = "设备父子级关系配置不完整";
                return errMsg;
            }
            stationTable = configRows1[0]["设备台账表"].ToString();
            deviceTable = configRows2[0]["设备台账表"].ToString();
            partTable = configRows3[0]["设备台账表"].ToString();
            #region 从设备台账、部件台账同步配置表信息
            // The merge pairs each non-deleted device row with this business's maintenance config
            // rows whose 设备名称 equals the device type and whose 部件名称 equals its part type; a device
            // with no part type matches every config row for its type, and rows without feedback
            // type or content are ignored. Matches are found by type, part type, feedback type and
            // PID = device ID: they refresh content, cycle and deleted flag, and new pairs are
            // inserted with 是否删除 0.
            string sqlMerge = string.Format(@"
            Merge into {0} s1 
            USING 
            (SELECT
	            t1.设备类型,
	            t1.部件类型,
	            t1.ID,
                t1.是否删除,
	            t2.反馈类型,
	            t2.养护内容,
	            t2.周期
            FROM
	            {2} t1
            JOIN {1} t2 ON t1.设备类型 = t2.设备名称 and (t1.部件类型 = t2.部件名称 or t1.部件类型 is null)
            AND t2.业务名称 = '{4}' AND t2.反馈类型 is not null AND t2.养护内容 is not null  And (t1.是否删除 != 1 or t1.是否删除 is null)) s2
            ON (s1.设备类型=s2.设备类型 and (s1.部件类型=s2.部件类型 or s1.部件类型 is null) and s1.反馈类型 = s2.反馈类型 and s1.PID = s2.ID)
            WHEN matched THEN update set 养护内容=s2.养护内容,养护周期=s2.周期,是否删除=s2.是否删除 
            WHEN NOT matched THEN 
            Insert (业务名称,设备类型,部件类型,PID,养护周期,养护内容,反馈类型,是否删除) 
            values ('{4}',s2.设备类型,s2.部件类型,s2.ID,s2.周期,s2.养护内容,s2.反馈类型,0);

            delete from {2} where ID in
            (select t1.ID from {2} t1 left join {3} t2 on t1.PID=t2.ID
            where t2.ID is null or t2.ID = '');

            delete from {0} where ID in
            (select t1.ID from {0} t1 left join {2} t2 on t1.PID=t2.ID
            where t2.ID is null or t2.ID = '');

            delete from {0}
            where 反馈类型 not in (select 反馈类型 from {1})", partTable, "设备养护反馈配置表", deviceTable, stationTable, EscapeSqlLiteral(bizName));

            // The deletes run after the merge in a fixed order: devices whose PID points to no
            // station go first, so the next delete, which drops parts whose PID points to no
            // device, also removes parts of those devices; the last delete drops parts whose
            // feedback type no longer appears in 设备养护反馈配置表.
            int iRows = DatabaseHelper.Instance.ExecuteNonQuery(sqlMerge, out errMsg);
            // InitStationDeviceTime runs even if the batch reported an error, and its failure
            // replaces errMsg.
            bool isSuccess = InitStationDeviceTime(partTable);
            if (!isSuccess)
                errMsg = "初始化台账计划开始时间和计划结束时间失败!";
            // An empty string means success; any text is the error to show.
            return errMsg;
            #endregion

        }

        /// <summary>
        /// 获取设备台帐数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="configName"></param>
        /// <param name="parentConfigName"></param>
        /// <param name="configType"></param>
        /// <param name="level"></param>
        /// <param name="filter"></param>
        /// <param name="callWay"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DeviceModel> GetDeviceAccountLists(string userID, int pageSize, int pageIndex, string sortFields, string direction, string configName, string parentConfigName, string configType, string level, string filter, string callWay, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = ""; totalNum = 0;
            List<DeviceModel> list = new List<DeviceModel>();

            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return list;
            }
            // callWay defaults to "web" and is lowercased; any value containing "mobile" switches
            // the selected columns to 手持台账显示字段集.
            if (string.IsNullOrWhiteSpace(callWay))
            {
                callWay = "web";
            }
            callWay = callWay.ToLower();

            string sql = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(configName))
            {
                sql += string.Format(" and 设备名称='{0}'", EscapeSqlLiteral(configName));
            }
            if (!string.IsNullOrWhiteSpace(parentConfigName))
            {
                sql += string.Format(" and 父设备名称 like '%{0}%'", EscapeSqlLiteral(parentConfigName));
            }
            if (!string.IsNullOrWhiteSpace(configType))
            {
                // Here configType filters 业务类型, unlike the export lookups, which filter 类型.
                sql += string.Format(" and 业务类型='{0}'", EscapeSqlLiteral(configType));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 级别='{0}'", EscapeSqlLiteral(level));
            }

            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtConfig == null || errMsg != "")
            {
                statusCode = "1002";
                return list;
            }
            try
            {
                string sFields = "", mFields = "";

                List<string> sqlList = new List<string>();
                // Each matching config row adds one select against its own ledger table, so one
                // call can list several tables together.
                foreach (DataRow row in dtConfig.Rows)
                {
                    string tbName = row["设备台账表"].ToString();
                    string pcOpLayerField = row["台账显示字段集"].ToString();
                    string mobileOpLayerField = row["手持台账显示字段集"].ToString();
                    string gisLayer = row["GIS图层"].ToString();
                    string gisCondition = row["GIS条件"].ToString();

                    mFields = mobileOpLayerField.Trim(',');
                    sFields = pcOpLayerField.Trim(',');
                    string myFields = sFields;
                    if (callWay.Contains("mobile"))
                    {
                        myFields = mFields;
                    }
                    // Each select returns ID, the display fields and three constant columns naming
                    // the source table, GIS layer and GIS condition, so rows from different ledger
                    // tables can still be told apart after the union.
                    string singleSql = string.Format("select ID,{0},'{1}' 设备台账表,'{2}' GIS图层,'{3}' GIS条件 from {4} where 1=1", myFields, tbName, gisLayer, EscapeSqlLiteral(gisCondition), tbName);
                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        // The same filter goes into every select, so it can only refer to columns
                        // that every configured ledger table has.
                        singleSql += " and " + filter;
                    }
                    sqlList.Add(singleSql);
                }
                if (!(sqlList.Count > 0))
                {
                    statusCode = "1003";
                    errMsg = "未配置设备台帐信息";
                    return list;
                }
                // UNION ALL requires every select to return the same number of columns, so the
                // configured field sets must line up across tables.
                string finalSql = string.Join(" union all ", sqlList);

                totalNum = DatabaseHelper.Instance.GetRecordCount(finalSql, out errMsg);
                #region 指定分页
                // Paging is skipped when pageSize is exactly 100, and also when size, index or
                // sort is missing; all rows then come back. Otherwise the iStart/iEnd arithmetic
                // matches GetCarUseYHTasks.
                if (pageSize > 0 && pageSize != 100 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int iStart = pageSize * (pageIndex - 1) + 1;
                    int iEnd = pageSize * pageIndex + 1;
                    bool isAsc = direction == "desc" ? true : false;
                    finalSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(finalSql, sortFields, iStart, iEnd, isAsc);
                }
                #endregion

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(finalSql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    return list;
                }

                // After the loop sFields and mFields hold only the last config row's field lists,
                // and those names are used to read every result row.
                List<string> fields = sFields.Split(',').ToList();
                List<string> fields2 = mFields.Split(',').ToList();
                foreach (DataRow row in dt.Rows)
                {
                    DeviceModel bean = new DeviceModel();
                    bean.ID = row["ID"].ToString();
                    bean.AccountTable = DBTool.ToString(row["设备台账表"]);
                    bean.GisLayers = DBTool.ToString(row["GIS图层"]);
                    bean.GisCondition = DBTool.ToString(row["GIS条件"]);
                    // "web" and "mobile" are checked separately, so a callWay containing both
                    // fills WebRow and MobileRow; a field name missing from the result makes
                    // row[s] throw, and the method ends with code 1005.
                    if (callWay.Contains("web"))
                    {
                        List<TableColumn> columns = new List<TableColumn>();
                        foreach (string s in fields)
                        {
                            if (!string.IsNullOrEmpty(s))
                            {
                                TableColumn clmn = new TableColumn();
                                clmn.FieldName = s;
                                clmn.FieldValue = DBTool.ToString(row[s]);
                                columns.Add(clmn);
                            }

                        }
                        bean.WebRow = columns;
                    }
                    if(callWay.Contains("mobile"))
                    {
                        List<TableColumn> columns2 = new List<TableColumn>();
                        foreach (string s in fields2)
                        {
                            if (!string.IsNullOrEmpty(s))
                            {
                                TableColumn clmn = new TableColumn()
                                {
                                    FieldName = s,
                                    FieldValue = DBTool.ToString(row[s])
                                };
                                columns2.Add(clmn);
                            }
                        }
                        bean.MobileRow = columns2;
                    }
                    list.Add(bean);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1005";
                errMsg += ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 转义sql字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside one SQL string literal, so a'b
            // becomes a''b; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

    }

}
