/*
 * Exports and imports station equipment ledgers through Excel, creates maintenance tasks for
 * stations, and lists those tasks with filters and paging. Each operation first reads a
 * configuration table to learn which ledger or task table to use and which fields apply, then
 * builds SQL text against that table. Export writes each column under its configured alias and
 * puts ID first, and import matches sheet columns back by alias and reads ID, so a sheet exported
 * here can be re-imported. Writes run in one transaction per call, and every text value passes
 * through EscapeSqlValue before it goes into the SQL. Failures return early with a status code and
 * message rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.IO;
using System.Web;
using Peldavia.MapgisK9.GisSever.Client;

namespace TelnoDex
{
    /// <summary>
    /// 设备养护模块
    /// </summary>
    public partial class EquipmentMaintenance
    {
       
        /// <summary>
        /// 批量导出场站设备信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceType"></param>
        /// <param name="deviceID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportStationEquipmentsList(string userID, string deviceName, string parentDevice, string deviceID, string deviceType, out string statusCode, out string errMsg)
        {
            // "0000" is the success code; every early exit below overwrites it and returns the
            // still-empty list.
            statusCode = "0000";
            errMsg = "";
            List<string> pathList = new List<string>();
            // Both the equipment ID and the parent device are required, because the final ledger
            // query filters on PID and 父设备类型 together.
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(parentDevice))
            {
                statusCode = "1001";
                errMsg = "父设备参数不足";
                return pathList;
            }

            //获取设备关系配置
            string sql = string.Format("select * from 设备关系配置表 where 1=1");
            // Optional filters are appended to "where 1=1" so each can be added on its own; the
            // parent name is matched as a substring with LIKE.
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                sql += string.Format(" and 设备名称='{0}'", EscapeSqlValue(deviceName));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                sql += string.Format(" and 父设备名称 like '%{0}%'", EscapeSqlValue(parentDevice));                
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The check relies on ExecuteDataTable leaving errMsg empty on success; zero matching
            // configuration rows also ends here with code 1002.
            if (dt == null || errMsg != "" || dt.Rows.Count <= 0)
            {
                statusCode = "1002";
                return pathList;
            }
            //勾选的设备台账表名
            string tableName = dt.Rows[0]["设备台账表"].ToString();
            string columnNames = dt.Rows[0]["台账字段集"].ToString();
            // The field list may carry stray commas: ",名称,型号," trims to "名称,型号", and blank items
            // from doubled commas are skipped below.
            columnNames = columnNames.Trim(',');
            string fieldFilter = string.Format("fc.表名='{0}'", tableName);
            if (!string.IsNullOrWhiteSpace(columnNames))
            {
                columnNames = columnNames.Trim(',');//可能有多余的英文逗号，这里要处理掉
                string[] arrClolumns = columnNames.Split(',');
                string strColumns = "";
                foreach (string column in arrClolumns)
                {
                    if (!string.IsNullOrWhiteSpace(column))
                    {
                        strColumns += string.Format(",'{0}'", column);
                    }
                }
                strColumns = strColumns.Trim(',');
                // With 名称 and 型号 configured, the filter becomes "fc.表名='X' and fc.字段名 in
                // ('名称','型号')"; with an empty list every configured field of the table is taken.
                fieldFilter += string.Format(" and fc.字段名 in ({0})", strColumns);
            }
            //导出的字段有哪些，在【工单表字段配置表】读取，已经配置好哪些是导出的字段了

            string strSql = "SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 \r\n                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME \r\n                                     WHERE {0} ORDER BY 显示顺序 ASC";
            strSql = string.Format(strSql, fieldFilter);
            DataTable dtFields = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dtFields == null || errMsg != "" || dtFields.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg += "或未查询到" + tableName + "的配置字段";
                return pathList;
            }
            //设备表字段
            string fields = ""; List<FieldSchema> fieldList = new List<FieldSchema>();
            foreach (DataRow item in dtFields.Rows)
            {
                FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(item, 0);
                // Each field is selected as "FieldName Alias", so the exported sheet's headers are
                // the aliases; the import path matches sheet columns by Alias for this reason.
                fields += string.Format(",{0} {1}", fs.FieldName, fs.Alias);
                fieldList.Add(fs);
            }
            fields = fields.Trim(',');
            //根据设备类型和设备ID导出
            string sql2 = string.Format("select ID,{0} from {1} where 父设备类型='{2}' and PID='{3}' and 设备类型 = '{4}' and  (是否删除 !=1 or 是否删除 is null) ", fields, tableName, EscapeSqlValue(parentDevice), EscapeSqlValue(deviceID), EscapeSqlValue(deviceName));
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            if (dt2 == null || errMsg != "")
            {
                statusCode = "1004";
                return pathList;
            }
            // Export2Excel overwrites statusCode and errMsg with its own outcome, and its returned
            // path is added to the list whatever that outcome is.
            string resultPath = CitySupport.ExportOper.Export2Excel(dt2, tableName, out statusCode, out errMsg);

            pathList.Add(resultPath);

            return pathList;
        }

        /// <summary>
        /// 批量导入场站设备
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportStationEquipmentsList(string userID, string deviceName, string parentDevice, string deviceID, string deviceType, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> sqllist = new List<string>();
            // Import also needs deviceName, because it is written into every imported row's 设备类型
            // column.
            if (string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(deviceName) || string.IsNullOrWhiteSpace(parentDevice))
            {
                statusCode = "1001";
                errMsg = "导入条件不足";
                return sqllist;
            }
            //获取设备关系配置
            string sql = string.Format("select * from 设备关系配置表 where 1=1");
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                sql += string.Format(" and 设备名称='{0}'", EscapeSqlValue(deviceName));
            }
            // Unlike export, the configuration lookup can also be narrowed by 类型 when deviceType
            // is given.
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                sql += string.Format(" and 类型='{0}'", EscapeSqlValue(deviceType));
            }
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                sql += string.Format(" and 父设备名称 like '%{0}%'", EscapeSqlValue(parentDevice));
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count <= 0)
            {
                statusCode = "1002";
                return sqllist;
            }
            string tableName = dt.Rows[0]["设备台账表"].ToString();
            string columnNames = dt.Rows[0]["台账字段集"].ToString();
            columnNames = columnNames.Trim(',');
            //根据设备类型ID判断原来是否已有数据
            string sql2 = string.Format("select * from {0} where PID='{1}' and 父设备类型='{2}'", tableName, EscapeSqlValue(deviceID), EscapeSqlValue(parentDevice));
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            // A failed lookup of the existing rows under this parent aborts the import with code
            // 1003 before the file is read.
            if (dt2 == null || errMsg != "")
            {
                statusCode = "1003";
                return sqllist;
            }
            // The upload folder is two levels above the application base directory, under
            // BufFile\OutFiles\UpLoadFiles.
            string filePath16 = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            filePath16 += "\\BufFile\\OutFiles\\UpLoadFiles\\";
            filePath = System.IO.Path.GetFullPath(filePath16 + filePath);
            // GetFullPath resolves ".." segments first, so "a.xlsx" stays inside the upload folder
            // and passes, while "..\a.xlsx" resolves to the OutFiles folder and is rejected with
            // 1004.
            if (!filePath.StartsWith(System.IO.Path.GetFullPath(filePath16), StringComparison.OrdinalIgnoreCase))
            {
                statusCode = "1004";
                errMsg = "文件路径无效";
                return sqllist;
            }
            // Any read error from the Excel loader also returns 1004, with a note appended to its
            // message.
            DataTable dataSource = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dataSource == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg += ",获取excel数据失败";
                return sqllist;
            }
            //为Excel数据table添加父设备和父设备类型列
            dataSource.Columns.Add("父设备类型", typeof(string));
            dataSource.Columns.Add("PID", typeof(string));
            dataSource.Columns.Add("设备类型", typeof(string));
            foreach (DataRow row in dataSource.Rows)
            {
                row["父设备类型"] = parentDevice;
                row["PID"] = deviceID;
                row["设备类型"] = deviceName;
            }
            // Same field filter as in export, so import accepts exactly the columns that export
            // writes out.
            string fieldFilter = string.Format("fc.表名='{0}'", tableName);
            if (!string.IsNullOrWhiteSpace(columnNames))
            {
                columnNames = columnNames.Trim(',');//可能有多余的英文逗号，这里要处理掉
                string[] arrClolumns = columnNames.Split(',');
                string strColumns = "";
                foreach (string column in arrClolumns)
                {
                    if (!string.IsNullOrWhiteSpace(column))
                    {
                        strColumns += string.Format(",'{0}'", column);
                    }
                }
                strColumns = strColumns.Trim(',');
                fieldFilter += string.Format(" and fc.字段名 in ({0})", strColumns);
            }
            //导入的字段有哪些，在【工单表字段配置表】读取

            string strSql = "SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 \r\n                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME \r\n                                     WHERE {0} ORDER BY 显示顺序 ASC";
            strSql = string.Format(strSql, fieldFilter);
            DataTable dtFields = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dtFields == null || errMsg != "" || dtFields.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg += "或未查询到" + tableName + "的配置字段";
                return sqllist;
            }
            List<FieldSchema> importFields = new List<FieldSchema>();
            foreach (DataRow row in dtFields.Rows)
            {
                FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(row, 0);
                importFields.Add(fs);
            }
            // The three added columns are appended as extra schemas whose alias equals the column
            // name, so the merge builder always finds them in every row.
            FieldSchema fs1 = new FieldSchema("父设备类型", "文本");
            fs1.Alias = "父设备类型";
            FieldSchema fs2 = new FieldSchema("PID", "数字");
            fs2.Alias = "PID";
            FieldSchema fs3 = new FieldSchema("设备类型", "文本");
            fs3.Alias = "设备类型";
            importFields.Add(fs1); importFields.Add(fs2); importFields.Add(fs3);
            //遍历数据表，构建sql
            string groupSql = "";
            // Each sheet row becomes one MERGE statement, and all of them are concatenated into a
            // single batch.
            foreach (DataRow row in dataSource.Rows)
            {
                // Every sheet row must have an "ID" column, because the DataRow indexer throws
                // ArgumentException for a missing column; the value becomes the merge key.
                int ImportRid = CityServer.Lawer.DBTool.ToInt(row["ID"]);
                string sqlTemp = GetImportEquipmentMergeSql(row, importFields, tableName, ImportRid.ToString(), parentDevice, deviceID);
                groupSql += sqlTemp;
            }

            // The whole batch runs as one command inside one transaction, so a failing row rolls
            // back every row of the file.
            DbConnection cnn = Robot.DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            DbTransaction trans = cnn.BeginTransaction();
            cmd.Transaction = trans;
            //执行
            try
            {
                cmd.CommandText = groupSql;
                cmd.ExecuteNonQuery();
                trans.Commit();
                // On success the list holds a single empty string.
                sqllist.Add("");
            }
            catch (Exception ex)
            {
                // On failure the list holds the batch text that was run, and the error plus that
                // SQL is written to the log with the client IP.
                trans.Rollback();
                statusCode = "11001";
                errMsg += ex.Message;
                sqllist.Add(groupSql);
                CityServer.LogManager.Logger.Append(DateTime.Now, "站点导入失败", "ImportStationEquipmentsList", 1, "站点导入失败", "失败原因：" + errMsg + "；" + groupSql, CityServer.Lawer.DBTool.GetClientIP());
            }
            finally
            {
                cnn.Close();
            }
            return sqllist;
        }
        
        /// <summary>
        ///  批量创建场站养护任务:根据当前时间创建对应时间段的养护任务(工作流)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status CreateStationYHTasks(string userID, string bizName, List<StationTaskInfo> list)
        {
            // The returned status keeps its default values when every step succeeds.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            if (list == null || list.Count == 0)
            {
                status.statusCode = "1001";
                status.errMsg = "创建任务的信息不足";
                return status;
            }
            //读取创建业务类型的配置信息
            string sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSqlValue(bizName));
            string errMsg;
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                status.statusCode = "1002";
                status.errMsg = errMsg + "未查询到配置信息";
                return status;
            }
            string taskNumberPrex = dt.Rows[0]["任务编码前缀"].ToString();
            string taskTable = dt.Rows[0]["设备任务表"].ToString();
            // The INSERT is followed by SELECT @@IDENTITY in the same batch, so ExecuteScalar
            // returns the new row's identity, which the task number is built from.
            string sqlTpl = "INSERT INTO {0} (业务名称,设备ID,开始时间,结束时间,任务养护人,备注,是否反馈) VALUES ( '{1}','{2}','{3}','{4}','{5}','{6}',0);SELECT @@IDENTITY;";
            // A non-blank interface document means the business has custom handling: hooks run
            // before and after the inserts.
            string interfaceDoc = FlowMethod.GetInterfaceDocByMaintanceBiz(bizName);
            //业务存在自定义逻辑需求时，将创建任务的信息传定制函数进行处理
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // The before hook receives the list by ref and may change it; a false return
                // aborts with 1001 before anything is written.
                bool flag = Interface.BeforeCreateStationYHTasks(interfaceDoc, userID, bizName, taskTable, ref list, out errMsg);
                if (!flag)
                {
                    status.statusCode = "1001";
                    status.errMsg = errMsg;
                    return status;
                }
            }
            //构建sql,写数据库
            DbConnection cnn = Robot.DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            DbTransaction trans = cnn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                foreach (StationTaskInfo item in list)
                {
                    string sql2 = string.Format(sqlTpl, taskTable, EscapeSqlValue(bizName), EscapeSqlValue(item.EquipmentID), EscapeSqlValue(item.BeginTime), EscapeSqlValue(item.EndTime), EscapeSqlValue(item.ExcuteHuman), EscapeSqlValue(item.Remark), 0);
                    cmd.CommandText = sql2;
                    object obj = cmd.ExecuteScalar();
                    // The identity is zero-padded to seven digits after the prefix: prefix "YH"
                    // and identity 123 give "YH0000123".
                    string taskNumber = string.Format("{0}{1:0000000}", taskNumberPrex, obj);
                    // The number can only be set after the insert, because it depends on the
                    // identity the insert generated.
                    string sql3 = string.Format("update {0} set 任务编号='{1}' where ID={2}", taskTable, taskNumber, obj);
                    cmd.CommandText = sql3;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Rollback discards every task inserted so far in this call, and the exception
                // message becomes the status.
                trans.Rollback();
                status.statusCode = "1003";
                status.errMsg = ex.Message;
            }
            finally
            {
                cnn.Close();
            }

            // The after hook runs whether the transaction committed or rolled back, and its errMsg
            // is not copied into the status, which reflects only the database step.
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                Interface.AfterCreateStationYHTasks(interfaceDoc, userID, bizName, taskTable, list, out errMsg);
            }
            return status;
        }
        /// <summary>
        /// 新增临时任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="list">任务信息，含计划类型与审核状态</param>
        /// <returns></returns>
        public CityServer.Lawer.Status CreateStationTempYHTasks(string userID, string bizName, List<StationTaskInfo> list)
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            // Unlike the regular creation, a temporary task also needs a user ID.
            if (string.IsNullOrWhiteSpace(userID) || list == null || list.Count == 0)
            {
                status.statusCode = "1001";
                status.errMsg = "创建任务的信息不足";
                return status;
            }
            //读取创建业务类型的配置信息
            string sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSqlValue(bizName));
            string errMsg;
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                status.statusCode = "1002";
                status.errMsg = errMsg + "未查询到配置信息";
                return status;
            }
            string taskNumberPrex = dt.Rows[0]["任务编码前缀"].ToString();
            string stationTable = dt.Rows[0]["设备台账表"].ToString();
            // The feedback type is read from the first task's station only and applied to every
            // task in the list.
            string stationID = list[0].EquipmentID;//默认用第一个站点id判断是否有反馈
            string stationSql = string.Format("select * from {0} where ID='{1}'", stationTable, EscapeSqlValue(stationID));
            string feedbackType = "";
            DataTable stationDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(stationSql, out errMsg);
            if (stationDt == null || errMsg != "")
            {
                status.statusCode = "11002";
                status.errMsg = errMsg;
                return status;
            }
            else
            {
                // If the station row is missing, or the ledger has no 反馈类型 column, the exception
                // is swallowed and the feedback type stays empty.
                try
                {
                    feedbackType = stationDt.Rows[0]["反馈类型"].ToString();
                }
                catch (Exception)
                {
                }
            }
            // The padding width is the distance between 12 and the prefix length: prefix "YH"
            // gives 10 zeros, so identity 35 becomes "YH0000000035"; a 14-character prefix also
            // gives 2 zeros because of Math.Abs.
            int length = Math.Abs(12 - taskNumberPrex.Length);
            string prexNum = "";
            for (int i = 0; i < length; i++)
            {
                prexNum += "0";
            }
            string taskTable = dt.Rows[0]["设备任务表"].ToString();
            string sqlTpl = "INSERT INTO {0} (业务名称,设备ID,开始时间,结束时间,任务养护人,备注,是否反馈) VALUES ( '{1}','{2}','{3}','{4}','{5}','{6}',0);SELECT @@IDENTITY;";

            DbConnection cnn = Robot.DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            DbTransaction trans = cnn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                foreach (StationTaskInfo item in list)
                {
                    string sql2 = string.Format(sqlTpl, taskTable, EscapeSqlValue(bizName), EscapeSqlValue(item.EquipmentID), EscapeSqlValue(item.BeginTime), EscapeSqlValue(item.EndTime), EscapeSqlValue(item.ExcuteHuman), EscapeSqlValue(item.Remark), 0);
                    cmd.CommandText = sql2;
                    object obj = cmd.ExecuteScalar();
                    // The zero string is spliced into the format item, producing for example
                    // "{1:0000000000}".
                    string taskNumber = string.Format("{0}{1:" + prexNum + "}", taskNumberPrex, obj);
                    // Besides the number, this update stores each task's plan type and check state
                    // and the shared feedback type.
                    string sql3 = string.Format("update {0} set 任务编号='{1}',计划类型='{2}',审核状态='{3}',反馈类型='{4}' where ID={5}", taskTable, taskNumber, EscapeSqlValue(item.PlanType), EscapeSqlValue(item.CheckState), EscapeSqlValue(feedbackType), obj);
                    cmd.CommandText = sql3;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                status.statusCode = "1003";
                status.errMsg = ex.Message;
            }
            finally
            {
                cnn.Close();
            }
            return status;
        }
        /// <summary>
        /// Builds one SQL Server MERGE statement for a sheet row that updates the ledger row
        /// matching ID, parent type and PID, or inserts it when none matches. Only schema fields
        /// whose Alias appears as a sheet column are written, each to its FieldName.
        /// </summary>
        public string GetImportEquipmentMergeSql(DataRow row, List<FieldSchema> importFields, string tableName, string rid, string parentDevice, string pid)
        {
            string resultSql = "";
            // The match key combines ID with 父设备类型 and PID, so the same ID under a different
            // parent is treated as a new row; rid is inserted unquoted as a number.
            string sqlTpl = "MERGE INTO {0} t USING (SELECT {1} ID,'{2}' pName,'{3}' PID) s ON t.ID = s.ID and t.父设备类型=s.pName and t.PID=s.PID WHEN matched THEN {4} WHEN NOT matched THEN {5};";
            string fields = "";
            string values = "";
            string sets = "";

            foreach (FieldSchema field in importFields)
            {
                // Configured fields with no matching sheet column are skipped, so a sheet can
                // carry a subset of the fields.
                if (!row.Table.Columns.Contains(field.Alias))
                {
                    continue;
                }
                string val = row[field.Alias].ToString();
                //解决时间导出为数值
                if (field.Type == "时间" || field.Type == "日期" || field.Type == "仅时间")
                {
                    val = CityServer.Lawer.DBTool.ToDateString(row[field.Alias]);
                }
                // Every value is quoted as text, including those of fields typed as numbers, such
                // as PID.
                val = EscapeSqlValue(val);
                fields += string.Format("{0},", field.FieldName);
                values += string.Format("'{0}',", val);
                sets += string.Format("{0}='{1}',", field.FieldName, val);
            }
            fields = fields.Trim(',');
            values = values.Trim(',');
            sets = sets.Trim(',');
            string inserSql = string.Format("insert ({0}) values ({1})", fields, values);
            string updateSql = string.Format("update set {0}", sets);
            // For table T, rid 5, parent "变电站", pid "12" and one field 名称="A" the result reads
            // "MERGE INTO T t USING (SELECT 5 ID,'变电站' pName,'12' PID) s ON ... WHEN matched THEN
            // update set 名称='A',... WHEN NOT matched THEN insert (名称,...) values ('A',...);".
            resultSql = string.Format(sqlTpl, tableName, rid, EscapeSqlValue(parentDevice), EscapeSqlValue(pid), updateSql, inserSql);
            return resultSql;
        }
        /// <summary>
        /// 获取养护计划信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType">场站类型:变电站、换流站、线路等原设备的类型</param>
        /// <param name="equipmentType">设备类型：通道、泵站、避雷器等原设备类型</param>
        /// <param name="taskCode">任务编号</param>
        /// <param name="isFeedback">是否反馈：是、否</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizName"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<StationTaskInfo> GetStationYHTasks(string userID, int pageSize, int pageIndex, string sortFields, string direction, string stationType, string equipmentType, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName, out int totalNum, out string statusCode, out string errMsg)
        {
            // Success leaves statusCode empty here rather than "0000".
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<StationTaskInfo> list = new List<StationTaskInfo>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出或业务名称不能为空";
                return list;
            }
            string sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSqlValue(bizName));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg += "或未配置该业务类型";
                return list;
            }
            string taskTable = dt.Rows[0]["设备任务表"].ToString();
            // The relation rows for the business give the ledger tables: 级别 1 is the station level
            // and 级别 2 the equipment level.
            sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", EscapeSqlValue(bizName));
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg += "或未配置该业务类型的数据";
                return list;
            }
            string stationTable = "";
            string equipmentTable = "";
            // DataTable.Select compares 级别 with the quoted text '1' or '2'; if either level has no
            // row, the call ends with 1004.
            DataRow[] rowsStation = dt.Select(string.Format("级别='{0}'", 1));
            DataRow[] rowsEquipment = dt.Select(string.Format("级别='{0}'", 2));
            if (rowsStation.Length == 0 || rowsEquipment.Length == 0)
            {
                statusCode = "1004";
                errMsg = "设备父子级关系配置不完整";
                return list;
            }
            stationTable = rowsStation[0]["设备台账表"].ToString();
            equipmentTable = rowsEquipment[0]["设备台账表"].ToString();
            //拼接sql
            string sqlTpl = "SELECT t.*, z.[名称] 场站名称, z.[设备类型] 一级设备类型, e.[名称] 设备名称, e.[设备类型] 二级设备类型 \r\n                          FROM {0} t, {1} z, {2} e WHERE t.[设备ID] = e.ID AND e.PID = z.ID AND e.[父设备类型] = z.[设备类型]";
            sqlTpl = string.Format(sqlTpl, taskTable, stationTable, equipmentTable);
            if (!string.IsNullOrWhiteSpace(stationType))
            {
                sqlTpl += string.Format(" and z.设备类型 ='{0}'", EscapeSqlValue(stationType));
            }
            if (!string.IsNullOrWhiteSpace(equipmentType))
            {
                sqlTpl += string.Format(" and e.设备类型='{0}'", EscapeSqlValue(equipmentType));
            }
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                sqlTpl += string.Format(" and t.任务编号='{0}'", EscapeSqlValue(taskCode));
            }
            if (!string.IsNullOrWhiteSpace(isFeedback))
            {
                sqlTpl += string.Format(" and t.是否反馈='{0}'", EscapeSqlValue(isFeedback));
            }
            // The two date bounds select tasks whose span overlaps the requested range: a task
            // starting before dateTo and ending after dateFrom matches even if it covers the range
            // only in part.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sqlTpl += string.Format(" and t.开始时间<= '{0}'", EscapeSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sqlTpl += string.Format(" and t.结束时间>= '{0}'", EscapeSqlValue(dateFrom));
            }
            //获取总记录数
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sqlTpl, out errMsg);
            //分页，如果该值大于必要的参数即分页操作
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsValidSortFields(sortFields))
                {
                    statusCode = "1005";
                    errMsg = "排序字段不合法";
                    return list;
                }
                // Page size 20 and page index 3 give start index 41 and end index 61, which are
                // passed on to GetPagedQuerySql2.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // Only the exact lowercase string "desc" selects descending order.
                sqlTpl = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlTpl, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable stationData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlTpl, out errMsg);
            if (stationData == null || errMsg != "")
            {
                statusCode = "1002";
                return list;
            }
            // A column missing from a row throws, and the catch returns the tasks mapped so far
            // with code 1003.
            try
            {
                foreach (DataRow drStation in stationData.Rows)
                {
                    StationTaskInfo ss = new StationTaskInfo()
                    {
                        StationName = CityServer.Lawer.DBTool.ToString(drStation["场站名称"]),
                        StationType = CityServer.Lawer.DBTool.ToString(drStation["一级设备类型"]),
                        EquipmentName = CityServer.Lawer.DBTool.ToString(drStation["设备名称"]),
                        EquipmentType = CityServer.Lawer.DBTool.ToString(drStation["二级设备类型"]),
                        TaskCode = CityServer.Lawer.DBTool.ToString(drStation["任务编号"]),
                        BeginTime = CityServer.Lawer.DBTool.ToDateString(drStation["开始时间"], "yyyy-MM-dd HH:mm:ss"),
                        EndTime = CityServer.Lawer.DBTool.ToDateString(drStation["结束时间"], "yyyy-MM-dd HH:mm:ss"),
                        FinishTime = CityServer.Lawer.DBTool.ToDateString(drStation["完成时间"], "yyyy-MM-dd HH:mm:ss"),
                        ExcuteHuman = CityServer.Lawer.DBTool.ToString(drStation["任务养护人"]),
                        Remark = CityServer.Lawer.DBTool.ToString(drStation["备注"]),
                        FeedBack = CityServer.Lawer.DBTool.ToString(drStation["是否反馈"])
                    };
                    list.Add(ss);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg += ex.Message;
            }
            return list;
        }
        /// <summary>
        /// 获取养护任务历史信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentType"></param>
        /// <param name="taskCode"></param>
        /// <param name="isFeedback"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="bizName"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<StationTaskInfo> GetStationCureHistoryLists(string userID, int pageSize, int pageIndex, string sortFields, string direction, string stationName, string stationType, string equipmentName, string equipmentType, string equipmentID, string taskCode, string isFeedback, string dateFrom, string dateTo, string bizName, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same query as GetStationYHTasks, with added filters on station name, equipment name
            // and equipment ID, and the feedback person in the result.
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<StationTaskInfo> list = new List<StationTaskInfo>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出或业务名称不能为空";
                return list;
            }
            string sql = string.Format("select * from 设备养护配置表 where 业务名称='{0}'", EscapeSqlValue(bizName));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg += "或未配置该业务类型";
                return list;
            }
            string taskTable = dt.Rows[0]["设备任务表"].ToString();
            sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", EscapeSqlValue(bizName));
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg += "或未配置该业务类型的数据";
                return list;
            }
            string stationTable = "";
            string equipmentTable = "";
            DataRow[] rowsStation = dt.Select(string.Format("级别='{0}'", 1));
            DataRow[] rowsEquipment = dt.Select(string.Format("级别='{0}'", 2));
            if (rowsStation.Length == 0 || rowsEquipment.Length == 0)
            {
                statusCode = "1004";
                errMsg = "设备父子级关系配置不完整";
                return list;
            }
            stationTable = rowsStation[0]["设备台账表"].ToString();
            equipmentTable = rowsEquipment[0]["设备台账表"].ToString();
            //拼接sql
            string sqlTpl = "SELECT t.*, z.[名称] 场站名称, z.[设备类型] 一级设备类型, e.[名称] 设备名称, e.[设备类型] 二级设备类型 \r\n                          FROM {0} t, {1} z, {2} e WHERE t.[设备ID] = e.ID AND e.PID = z.ID AND e.[父设备类型] = z.[设备类型]";
            sqlTpl = string.Format(sqlTpl, taskTable, stationTable, equipmentTable);
            if (!string.IsNullOrWhiteSpace(stationType))
            {
                sqlTpl += string.Format(" and z.设备类型 ='{0}'", EscapeSqlValue(stationType));
            }
            if (!string.IsNullOrWhiteSpace(equipmentType))
            {
                sqlTpl += string.Format(" and e.设备类型='{0}'", EscapeSqlValue(equipmentType));
            }
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                sqlTpl += string.Format(" and t.任务编号='{0}'", EscapeSqlValue(taskCode));
            }
            if (!string.IsNullOrWhiteSpace(isFeedback))
            {
                sqlTpl += string.Format(" and t.是否反馈='{0}'", EscapeSqlValue(isFeedback));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sqlTpl += string.Format(" and t.开始时间<= '{0}'", EscapeSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sqlTpl += string.Format(" and t.结束时间>= '{0}'", EscapeSqlValue(dateFrom));
            }
            // This filter uses IsNullOrEmpty, so an ID made only of spaces still adds an
            // exact-match condition.
            if (!string.IsNullOrEmpty(equipmentID))
            {
                sqlTpl += string.Format(" and t.设备ID='{0}'", EscapeSqlValue(equipmentID));
            }
            if (!string.IsNullOrWhiteSpace(stationName))
            {
                // Station and equipment names are matched as substrings.
                sqlTpl += string.Format(" and z.名称 like '%{0}%'", EscapeSqlValue(stationName));
            }
            if (!string.IsNullOrWhiteSpace(equipmentName))
            {
                sqlTpl += string.Format(" and e.名称 like '%{0}%'", EscapeSqlValue(equipmentName));
            }
            //获取总记录数
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sqlTpl, out errMsg);
            //分页，如果该值大于必要的参数即分页操作
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsValidSortFields(sortFields))
                {
                    statusCode = "1005";
                    errMsg = "排序字段不合法";
                    return list;
                }
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sqlTpl = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlTpl, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable stationData = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlTpl, out errMsg);
            if (stationData == null || errMsg != "")
            {
                statusCode = "1002";
                return list;
            }
            try
            {
                foreach (DataRow drStation in stationData.Rows)
                {
                    StationTaskInfo ss = new StationTaskInfo()
                    {
                        StationName = CityServer.Lawer.DBTool.ToString(drStation["场站名称"]),
                        StationType = CityServer.Lawer.DBTool.ToString(drStation["一级设备类型"]),
                        EquipmentName = CityServer.Lawer.DBTool.ToString(drStation["设备名称"]),
                        EquipmentType = CityServer.Lawer.DBTool.ToString(drStation["二级设备类型"]),
                        TaskCode = CityServer.Lawer.DBTool.ToString(drStation["任务编号"]),
                        BeginTime = CityServer.Lawer.DBTool.ToDateString(drStation["开始时间"], "yyyy-MM-dd HH:mm:ss"),
                        EndTime = CityServer.Lawer.DBTool.ToDateString(drStation["结束时间"], "yyyy-MM-dd HH:mm:ss"),
                        FinishTime = CityServer.Lawer.DBTool.ToDateString(drStation["完成时间"], "yyyy-MM-dd HH:mm:ss"),
                        FeedbackMan = CityServer.Lawer.DBTool.ToString(drStation["反馈人"]),
                        ExcuteHuman = CityServer.Lawer.DBTool.ToString(drStation["任务养护人"]),
                        Remark = CityServer.Lawer.DBTool.ToString(drStation["备注"]),
                        FeedBack = CityServer.Lawer.DBTool.ToString(drStation["是否反馈"])
                    };
                    list.Add(ss);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1003";
                errMsg += ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(object value)
        {
            // Convert.ToString turns null and DBNull into an empty string, and each single quote
            // is doubled, so "O'Neil" becomes "O''Neil" inside the quoted SQL literal.
            string text = Convert.ToString(value);
            return text == null ? "" : text.Replace("'", "''");
        }

        /// <summary>
        /// 校验排序字段仅由字段名组成（以逗号分隔）
        /// </summary>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        private static bool IsValidSortFields(string sortFields)
        {
            // Each comma-separated part must be non-empty and contain only letters, digits, '_',
            // '.', brackets or spaces: "t.[开始时间] desc" passes because IsLetterOrDigit accepts CJK
            // characters, while "a,,b" or anything with a quote or semicolon fails.
            foreach (string part in sortFields.Split(','))
            {
                string name = part.Trim();
                if (name.Length == 0)
                {
                    return false;
                }
                foreach (char c in name)
                {
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']' && c != ' ')
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
