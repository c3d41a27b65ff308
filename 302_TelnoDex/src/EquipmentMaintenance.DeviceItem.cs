/*
 * Services for the equipment ledger tables. They soft-delete devices singly or in bulk, insert or
 * update a ledger row through a single MERGE statement, list the maintenance periods used in a
 * business's ledger, and collect read-only field metadata plus current values for everything
 * linked to a station task. Configuration tables decide which physical tables are touched: 设备关系配置表
 * maps device names and levels to ledger tables, and 设备养护配置表 maps business names to ledger and
 * task tables. Values are spliced into SQL text through EscapeSqlValue. Table names come from
 * configuration rows or from the caller. Writes follow the chain MergeDeviceInfo → MergeSqlStruct
 * → GetFieldValueFromSchema. Most methods report their outcome through statusCode/errMsg rather
 * than through their return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using CityServer.LogManager;
using Robot;
using CityServer.Lawer;
namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        #region 设备台账数据的服务接口

        /// <summary>
        /// 判断表名是否为设备关系配置表中登记的设备台账表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        private static bool IsDeviceAccountTable(string tableName)
        {
            // Counts the 设备关系配置表 rows whose 设备台账表 column equals the name. One or more matching
            // rows gives true, so a table registered several times is still accepted.
            string sql = string.Format("select count(1) from 设备关系配置表 where 设备台账表='{0}'", EscapeSqlValue(tableName));
            return Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0;
        }

        /// <summary>
        /// [设备台账][设备删除]根据设备ID将相应设备台账表中的设备标记为删除（逻辑删除）
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="deviceTable">设备所属台账表的名称</param>
        /// <param name="deviceID">设备ID</param>
        /// <param name="deviceType">设备类型</param>
        /// <param name="statusCode">操作状态码</param>
        /// <param name="errMsg">操作异常信息</param>
        /// <returns></returns>
        public List<string> RemoveDeviceItemByID(string userID, string deviceTable, string deviceID, string deviceType, out string statusCode, out string errMsg)
        {
            // Status convention in this class: "0000" means success, "1001" means missing input or
            // configuration, "1002" means a database failure, and "1004" means building the
            // metadata failed.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();

            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(deviceID) || string.IsNullOrWhiteSpace(deviceTable))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备条件不足";
                return result;
            }

            // deviceTable is put into the UPDATE unquoted, so it is first checked against the
            // ledger tables registered in 设备关系配置表. An unregistered name returns 1001 before any
            // SQL runs.
            if (!IsDeviceAccountTable(deviceTable))
            {
                statusCode = "1001";
                errMsg = "设备台账表未配置";
                return result;
            }

            // This is a logical delete. The row stays in the table and only its 是否删除 flag becomes
            // 1.
            string sql = string.Format("update  {0} set 是否删除=1  where ID='{1}'", deviceTable, EscapeSqlValue(deviceID));
            int effectCount = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Failure means either a negative count or a non-empty errMsg. An ID that matches no
            // row affects 0 rows and still counts as success and is logged as a deletion.
            if (effectCount < 0 || errMsg != "")
            {
                statusCode = "1002";
                Logger.Append(DateTime.Now, "场站设备删除", "RemoveDeviceItemByID", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return result;
            }

            // The user name is looked up only for the audit log. This happens after the update has
            // run, so a missing user row changes only the logged name.
            sql = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            string strInfo = "表名：" + deviceTable + "，场站ID：" + deviceID + "；删除人：" + userName + "；";
            Logger.Append(DateTime.Now, "场站设备删除", "RemoveDeviceItemByID", 1, "删除成功", strInfo, DBTool.GetClientIP());
            // The list is always returned empty. Callers learn the outcome only from statusCode
            // and errMsg.
            return result;
        }

        /// <summary>
        /// [设备台账][设备删除]根据场站设备类型、设备类型和场站名称将场站数据设备表中的设备标记为删除(批量删除数据)
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="deviceName">场站设备类型</param>
        /// <param name="equipName">设备类型</param>
        /// <param name="stationName">场站名称</param>
        /// <param name="statusCode">操作状态码</param>
        /// <param name="errMsg">操作异常信息</param>
        /// <returns></returns>
        public List<string> BatchDeleteDeviceItems(string userID, string deviceName, string equipName, string stationName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();

            // stationName is not required here. It is only used to resolve the parent station
            // inside the subquery.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(deviceName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备条件不足";
                return result;
            }
            string sql = "";
            // With no equipName, every device type under the station is flagged. With an
            // equipName, only that 设备类型 is flagged.
            if (string.IsNullOrWhiteSpace(equipName))
            {
                // The subquery finds the station row in 场站数据站点表 whose 设备类型 equals deviceName and
                // whose 名称 equals stationName. The devices flagged are its children, those whose
                // PID is that station ID and whose 父设备类型 also equals deviceName.
                sql = string.Format("update  场站数据设备表 set 是否删除=1  where 父设备类型='{0}' and PID=(select ID from 场站数据站点表 where 设备类型='{0}' and 名称='{1}')", EscapeSqlValue(deviceName), EscapeSqlValue(stationName));
            }
            else
            {
                sql = string.Format("update  场站数据设备表 set 是否删除=1  where 父设备类型='{0}' and 设备类型='{1}' and PID=(select ID from 场站数据站点表 where 设备类型='{0}' and 名称='{2}')", EscapeSqlValue(deviceName), EscapeSqlValue(equipName), EscapeSqlValue(stationName));
            }
            int effectCount = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (effectCount < 0 || errMsg != "")
            {
                statusCode = "1002";
                Logger.Append(DateTime.Now, "场站设备删除", "BatchDeleteDeviceItems", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return result;
            }

            // The same filter is run again to collect the affected IDs for the log. 是否删除 is not
            // part of the filter, so the rows just flagged still match.
            if (string.IsNullOrWhiteSpace(equipName))
            {
                sql = string.Format("select ID from 场站数据设备表 where 父设备类型='{0}' and PID=(select ID from 场站数据站点表 where 设备类型='{0}' and 名称='{1}')", EscapeSqlValue(deviceName), EscapeSqlValue(stationName));
            }
            else
            {
                sql = string.Format("select ID from 场站数据设备表 where 父设备类型='{0}' and 设备类型='{1}' and PID=(select ID from 场站数据站点表 where 设备类型='{0}' and 名称='{2}')", EscapeSqlValue(deviceName), EscapeSqlValue(equipName), EscapeSqlValue(stationName));
            }
            DataTable equipIDTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string equipID = "";
            // The IDs are joined with commas and the trailing comma is trimmed. For example, rows
            // with IDs 7 and 9 give "7,9". No rows give an empty string.
            foreach (DataRow row in equipIDTable.Rows)
            {
                equipID += row["ID"].ToString() + ",";
            }
            equipID = equipID.Trim(',');
            sql = string.Format("select 名称 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            string strInfo = "表名：场站数据设备表，场站设备ID：" + equipID + "；删除人：" + userName + "；";
            Logger.Append(DateTime.Now, "场站设备删除", "BatchDeleteDeviceItems", 1, "删除成功", strInfo, DBTool.GetClientIP());
            return result;
        }

        /// <summary>
        /// 插入或更新设备台账信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="dpi">设备台账表信息</param>
        /// <returns></returns>
        public Status MergeDeviceInfo(string userID, DevicePostInfo dpi)
        {
            Status retObj = new Status();
            string errMsg = "";

            // An empty DeviceTable means the ledger table is resolved from configuration. A
            // non-empty one must already be registered.
            string tbName = dpi.DeviceTable;
            if (string.IsNullOrWhiteSpace(tbName))
            {
                // The lookup is by device name, narrowed by 业务类型 only when DeviceType is given. A
                // failed lookup returns 1001 and may carry an empty errMsg when no row matched.
                string sql = string.Format("select * from 设备关系配置表 where 设备名称='{0}'", EscapeSqlValue(dpi.DeviceName));
                if (!string.IsNullOrWhiteSpace(dpi.DeviceType))
                {
                    sql += string.Format(" and 业务类型='{0}'", EscapeSqlValue(dpi.DeviceType));
                }
                DataTable dtCheck = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtCheck == null || dtCheck.Rows.Count == 0 || errMsg != "")
                {
                    retObj.statusCode = "1001";
                    retObj.errMsg = errMsg;
                    return retObj;
                }
                // If several configuration rows match, the first row returned decides the target
                // table.
                tbName = dtCheck.Rows[0]["设备台账表"].ToString();
            }
            else if (!IsDeviceAccountTable(tbName))
            {
                retObj.statusCode = "1001";
                retObj.errMsg = "设备台账表未配置";
                return retObj;
            }

            // The MERGE is keyed on the ID column with dpi.DeviceID. The row is updated when that
            // ID exists and inserted otherwise.
            string mergeSql = MergeSqlStruct(dpi.flowNodeMeta, tbName, "ID", dpi.DeviceID, out errMsg);
            if (errMsg != "")
            {
                retObj.statusCode = "1002";
                retObj.errMsg = errMsg;
                return retObj;
            }
            // The affected-row count is ignored. Only errMsg decides between success and 1002.
            DatabaseHelper.Instance.ExecuteNonQuery(mergeSql, out errMsg);
            if (errMsg != "")
            {
                retObj.statusCode = "1002";
                retObj.errMsg = errMsg;
            }
            return retObj;
        }

        /// <summary>
        /// 通过插入列和更新列拼接成插入和更新的MERGE-SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="uniqueField">字段名，比如"ID"字段</param>
        /// <param name="uniqueValue">用来定位唯一标识的字段值，比如ID等于1001</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns></returns>
        public string MergeSqlStruct(FlowNodeMeta fnm, string tableName, string uniqueField, string uniqueValue, out string errMsg)
        {
            errMsg = "";
            // Without a meta object or a key column name, no SQL can be built. An empty string is
            // returned together with an error message.
            if (null == fnm || string.IsNullOrWhiteSpace(uniqueField))
            {
                errMsg = "插入或更新的参数不全";
                return "";
            }

            //合并SQL语句模板
            string mergeTemplate = @"MERGE INTO {0} t USING (SELECT '{1}' {2}) s ON t.{2} = s.{2} WHEN matched THEN {3} WHEN NOT matched THEN {4};";
            string fieldName = "";
            string fieldValue = "";
            string paramJoin = "";

            //外层循环schema（group）
            foreach (SchemaGroup sg in fnm.Groups)
            {
                //内层循环fieldschema
                foreach (FieldSchema fs in sg.Schema)
                {
                    // Every field in every group is emitted in schema order. The value comes from
                    // fnm.Values, or from a shape-based default when that list has no entry for
                    // the field.
                    string value = GetFieldValueFromSchema(fnm.Values, fs);
                    switch (fs.Shape)
                    {
                        // Numeric shapes are parsed with the invariant culture and written
                        // unquoted. For example, "3.50" is written as 3.50, while "abc" stops the
                        // whole build with a format error and an empty SQL string.
                        case "数值":
                        case "小数":
                            decimal number;
                            if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                errMsg = "字段" + fs.FieldName + "的数值格式不正确";
                                return "";
                            }
                            // Re-formatting the parsed decimal means only digits, a sign and a dot
                            // reach the SQL, whatever text was submitted.
                            string numberText = number.ToString(CultureInfo.InvariantCulture);
                            fieldName += string.Format("{0},", fs.FieldName);
                            fieldValue += string.Format("{0},", numberText);
                            paramJoin += string.Format("{0}={1},", fs.FieldName, numberText);
                            break;
                        // All other shapes are written as escaped, quoted strings in both the
                        // INSERT value list and the UPDATE assignment list.
                        default:
                            fieldName += string.Format("{0},", fs.FieldName);
                            fieldValue += string.Format("'{0}',", EscapeSqlValue(value));
                            paramJoin += string.Format("{0}='{1}',", fs.FieldName, EscapeSqlValue(value));
                            break;
                    }
                }
            }

            // Only the trailing comma left by the loops is removed. The key column is inserted
            // only when the schema itself lists it.
            fieldName = fieldName.Trim(',');
            fieldValue = fieldValue.Trim(',');
            paramJoin = paramJoin.Trim(',');

            //插入的语句
            string strInert = string.Format("insert ({0}) values ({1})", fieldName, fieldValue);

            //更新的语句
            string strUpdate = string.Format("update set {0}", paramJoin);

            //合并插入更新的sql语句
            mergeTemplate = string.Format(mergeTemplate, tableName, EscapeSqlValue(uniqueValue), uniqueField, strUpdate, strInert);
            return mergeTemplate;
        }

        /// <summary>
        /// 从FieldSchema获取相应的TableValue
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="fs"></param>
        /// <returns></returns>
        public string GetFieldValueFromSchema(List<TableValue> tv, FieldSchema fs)
        {
            string fieldValue = "";
            bool hasValue = false;
            // A null or empty values list returns "" for every shape. For numeric fields this ""
            // then fails the decimal parse in MergeSqlStruct.
            if (null == tv || null == fs || tv.Count == 0)
            {
                return "";
            }
            // Field names are compared exactly and the first match wins, so duplicate entries
            // after the first are ignored.
            foreach (TableValue t in tv)
            {
                if (fs.FieldName == t.FieldName)
                {
                    fieldValue = t.FieldValue;
                    hasValue = true;
                    break;
                }
            }

            // A field absent from the values falls back to "0" for 数值/小数 so that it still parses
            // as a number. Every other shape falls back to an empty string.
            if (!hasValue)
            {
                switch (fs.Shape)
                {
                    case "数值":
                    case "小数":
                        //说明表格中不存在相应 的FieldName的值
                        fieldValue = "0";
                        break;
                    default:
                        fieldValue = "";
                        break;
                }
            }
            return fieldValue;
        }

        /// <summary>
        /// 通过业务类型获得设备养护周期集合
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetPeriodTypesByBizNameList(string userID, string bizName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();

            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或业务名称不能为空";
                return result;
            }


            // The business name selects the ledger table in 设备养护配置表. Only the first column of the
            // first row is used.
            string sqlStr = string.Format("select 设备台账表 from 设备养护配置表 where 业务名称='{0}'", EscapeSqlValue(bizName));
            string equipAccount = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg));
            // A blank table name or a query error both give 1002, and "或未配置设备信息" is appended to
            // whatever errMsg the query set.
            if (string.IsNullOrWhiteSpace(equipAccount) || errMsg != "")
            {
                statusCode = "1002";
                errMsg = errMsg + "或未配置设备信息";
                return result;
            }

            // The configured table name is used unquoted. DISTINCT returns each maintenance period
            // value once.
            sqlStr = string.Format("select distinct 养护周期 from {0}", equipAccount);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                return result;
            }

            // Blank or null periods are skipped. For example, rows "A", "" and "B" give ["A","B"].
            foreach (DataRow dr in dt.Rows)
            {
                string item = dr["养护周期"].ToString();
                if (!string.IsNullOrWhiteSpace(item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取场站工单任务和设备台账得到的字段配置List
        /// 通过任务编码和业务名称到设备养护配置找到设备台账表和设备任务表
        /// 根据统一字段集配置获得任务表统一字段集和台账表统一字段集字段
        /// 最后根据关系配置表和两个统一字段集拿到该项业务相关的所有台账表获得字段
        /// </summary>
        /// <param name="taskCode"></param>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetStationTaskTableInfo(string userID, string bizName, string taskCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowNodeMeta> result = new List<FlowNodeMeta>();

            // bizName is not checked here. It is passed on to the configuration lookup and later
            // filters 设备关系配置表.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(taskCode))
            {
                statusCode = "1001";
                errMsg = "用户未登录或任务编码为空";
                return result;
            }

            // A null row means the configuration lookup failed. Its statusCode and errMsg are
            // returned unchanged.
            DataRow oneRow = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (oneRow == null)
            {
                return result;
            }

            // The row supplies the ledger table, the task table and the two comma lists of shared
            // fields. Leading and trailing commas are trimmed from the lists.
            string equipmentTable = oneRow["设备台账表"].ToString();
            string taskTable = oneRow["设备任务表"].ToString();
            string taskCommonField = oneRow["任务字段集"].ToString().Trim(',');
            string equipCommonField = oneRow["台账字段集"].ToString().Trim(',');

            //拿到设备台账表对应的ID字段的名称 有可能是场站ID或是设备ID
            bool ret = DatabaseHelper.Instance.ExistColumn(taskTable, "计划ID", out errMsg);
            string filedName = "计划ID";
            if (!ret)
            {
                filedName = "设备ID";
            }

            //首先查询出此任务编号对应的台账信息以及配置信息
            string sql = string.Format("select {0}.* from {0},{1} where {0}.ID = {1}.{3} and {1}.任务编号 = '{2}'", equipmentTable, taskTable, EscapeSqlValue(taskCode), filedName);
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt1 == null || errMsg != "" || dt1.Rows.Count < 1)
            {
                statusCode = "1002";
                errMsg = "未查询到任务关联的台账信息";
                return result;
            }
            string equipID = dt1.Rows[0]["ID"].ToString();

            string strWhere = "fc.表名='{0}' and fc.字段名 in ({1})";
            string strEquipWhere = string.Empty;
            string strTaskWhere = string.Empty;

            // Split on an empty string yields one empty item. Blank items are therefore dropped
            // before each name is wrapped in quotes for the IN list.
            List<string> tempTaskCommonFieldList = taskCommonField.Split(',').ToList();
            List<string> tempTaskWhereList = new List<string>();
            List<string> tempEquipCommonFieldList = equipCommonField.Split(',').ToList();
            List<string> tempEquipWhereList = new List<string>();

            if (!string.IsNullOrWhiteSpace(taskCommonField))
            {
                foreach (string str in tempTaskCommonFieldList)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        tempTaskWhereList.Add("'" + str + "'");
                    }
                }
                strTaskWhere = string.Format(strWhere, taskTable, string.Join(",", tempTaskWhereList));
            }

            if (!string.IsNullOrWhiteSpace(equipCommonField))
            {
                foreach (string str in tempEquipCommonFieldList)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        tempEquipWhereList.Add("'" + str + "'");
                    }
                }
                strEquipWhere = string.Format(strWhere, equipmentTable, string.Join(",", tempEquipWhereList));
            }

            // Field configuration is inner-joined to information_schema.columns, so configured
            // fields that no longer exist as real columns are dropped. Results are ordered by
            // 显示顺序.
            string strSql = "SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 \r\n" +
                                    "                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME \r\n" +
                                    "                                     WHERE {0} ORDER BY 显示顺序 ASC";
            string sql1 = string.Format(strSql, strTaskWhere);
            string sql2 = string.Format(strSql, strEquipWhere);

            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            DataTable dt3 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            //没查到任务统一字段集配置
            if (dt2 == null || errMsg != "" || dt2.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg += "未查询到" + taskTable + "的配置字段";
                return result;
            }
            //没查到台账统一字段集配置
            if (dt3 == null || errMsg != "" || dt3.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg += "未查询到" + equipmentTable + "的配置字段";
                return result;
            }

            List<FieldSchema> taskCommonFs = new List<FieldSchema>();
            List<FieldSchema> equipCommonFs = new List<FieldSchema>();
            //获取任务表的真实fs配置
            foreach (DataRow dr in dt2.Rows)
            {
                // Every schema built from configuration is forced to ReadOnly = 1, because these
                // fields are only shown for the task and not edited.
                FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                fs.ReadOnly = 1;
                taskCommonFs.Add(fs);
            }

            //获取台账表的真实fs配置
            foreach (DataRow dr in dt3.Rows)
            {
                FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                fs.ReadOnly = 1;
                equipCommonFs.Add(fs);
            }

            //根据场站ID获取台账表基本信息
            FlowNodeMeta taskMeta = GetTableFlowNodeMeta("任务编号", taskCode, taskTable, taskCommonFs, out errMsg);
            string taskErrMsg = errMsg;
            FlowNodeMeta equipMeta = GetTableFlowNodeMeta("ID", equipID, equipmentTable, equipCommonFs, out errMsg);
            // The two messages are concatenated, so a failure in either call gives 1004 and an
            // empty result.
            errMsg = taskErrMsg + errMsg;
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return result;
            }
            try
            {
                // All relation configuration rows for the business are loaded. 级别 1 rows describe
                // stations and 级别 2 rows describe devices.
                string equipmentRelationSql = string.Format("select * from 设备关系配置表 where 业务类型='{0}' ", EscapeSqlValue(bizName));
                DataTable mRelationTable = DatabaseHelper.Instance.ExecuteDataTable(equipmentRelationSql, out errMsg);

                // DataTable.Select filters in memory. If there is no level 1 or level 2 row, the
                // [0] indexing below throws and the catch turns that into 1002.
                DataRow[] stationRows = mRelationTable.Select(string.Format("级别='{0}'", 1));//场站的配置
                DataRow[] equipmentRows = mRelationTable.Select(string.Format("级别='{0}'", 2));//设备的配置

                string stationAccount = stationRows[0]["设备台账表"].ToString();//场站台账表
                string equipmentAccount = equipmentRows[0]["设备台账表"].ToString();//设备台账表


                // The joins run from task to ledger through 设备ID, then up through PID to the
                // device account, then again through PID to the station account. {0} picks which
                // of these tables' columns are returned.
                string equipmentInfoSql = " select {0}.* from {1} \r\n" +
                 "                 left join {2}  on  {1}.设备ID={2}.ID\r\n" +
                 "                 left join {3}  on  {2}.PID={3}.ID\r\n" +
                 "                 left join {4}  on {4}.ID = {3}.PID where {1}.任务编号 = '{5}'";

                // The first query returns the device account's columns for the task's device. The
                // second returns the parent station's columns.
                string inventoryTableName = string.Format(equipmentInfoSql, equipmentAccount, taskTable, equipmentTable, equipmentAccount, stationAccount, EscapeSqlValue(taskCode));  //盘点设备
                string predicateTableName = string.Format(equipmentInfoSql, stationAccount, taskTable, equipmentTable, equipmentAccount, stationAccount, EscapeSqlValue(taskCode)); //报修设备

                DataTable inventoryDt = DatabaseHelper.Instance.ExecuteDataTable(inventoryTableName, out errMsg);
                DataTable predicateDt = DatabaseHelper.Instance.ExecuteDataTable(predicateTableName, out errMsg);

                // The station configuration row is chosen by matching 设备名称 to the 设备类型 of the
                // station row found for the task.
                DataRow[] predicateRow = mRelationTable.Select(string.Format("级别='{0}' and 设备名称 = '{1}'", 1, predicateDt.Rows[0]["设备类型"].ToString()));
                DataRow[] inventoryRows;
                //level = 2 , 并且减去 level = 2 同时条件(主键 = 盘点设备对应表的主键)
                if (equipmentRows.Length > 1)
                {
                    inventoryRows = mRelationTable.Select(string.Format("级别='{0}' and 设备名称 = '{1}'", 2, inventoryDt.Rows[0]["设备类型"].ToString()));
                }
                else
                {
                    inventoryRows = mRelationTable.Select(string.Format("级别='{0}'", 2));
                }


                // Each 台账字段集 is a comma list. Empty items are skipped below before the IN filter
                // is built.
                string[] inventoryEquipmentCommonStrField = inventoryRows[0]["台账字段集"].ToString().Trim(',').Split(',');
                string[] predicateEquipmentCommonStrField = predicateRow[0]["台账字段集"].ToString().Trim(',').Split(',');

                List<string> inventoryEquipmentCommonFieldList = new List<string>();
                List<string> predicateEquipmentCommonFieldList = new List<string>();

                //strInventoryWhere  strPredicateWhere  搜索fieldname的条件
                string strSql1 = "SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 \r\n" +
               "                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME \r\n" +
               "                                     WHERE {0} ORDER BY 显示顺序 ASC";
                // The field filter always limits to the resolved table. It adds a 字段名 IN list
                // built from the configured field set.
                string strInventoryWhere = string.Format("fc.表名='{0}'", inventoryRows[0]["设备台账表"].ToString());
                if (inventoryEquipmentCommonStrField.Length != 0)
                {
                    for (int i = 0; i < inventoryEquipmentCommonStrField.Length; i++)
                    {
                        if (!inventoryEquipmentCommonStrField[i].Equals(""))
                        {
                            inventoryEquipmentCommonFieldList.Add("'" + inventoryEquipmentCommonStrField[i] + "'");
                        }
                    }
                    strInventoryWhere += string.Format(" and fc.字段名 in ({0})", string.Join(",", inventoryEquipmentCommonFieldList));
                }

                string strPredicateWhere = string.Format("fc.表名='{0}'", predicateRow[0]["设备台账表"].ToString());
                if (predicateEquipmentCommonStrField.Length != 0)
                {
                    for (int i = 0; i < predicateEquipmentCommonStrField.Length; i++)
                    {
                        if (!predicateEquipmentCommonStrField[i].Equals(""))
                        {
                            predicateEquipmentCommonFieldList.Add("'" + predicateEquipmentCommonStrField[i] + "'");
                        }
                    }
                    strPredicateWhere += string.Format(" and fc.字段名 in ({0})", string.Join(",", predicateEquipmentCommonFieldList));
                }
                string inventorySql = string.Format(strSql1, strInventoryWhere);
                string predicateSql = string.Format(strSql1, strPredicateWhere);
                // inventoryFs is filled from the predicate query and predicateFs from the
                // inventory query. The lists are swapped again at 579-580, so inventoryMeta ends
                // up with the inventory table's fields and predicateMeta with the station table's
                // fields.
                DataTable inventoryFs = DatabaseHelper.Instance.ExecuteDataTable(predicateSql, out errMsg);
                DataTable predicateFs = DatabaseHelper.Instance.ExecuteDataTable(inventorySql, out errMsg);

                FlowNodeMeta inventoryMeta = new FlowNodeMeta();
                FlowNodeMeta predicateMeta = new FlowNodeMeta();
                List<FieldSchema> inventoryCommonFs = new List<FieldSchema>();
                List<FieldSchema> predicateCommonFs = new List<FieldSchema>();

                foreach (DataRow dr in inventoryFs.Rows)
                {
                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                    fs.ReadOnly = 1;
                    inventoryCommonFs.Add(fs);
                }

                foreach (DataRow dr in predicateFs.Rows)
                {
                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                    fs.ReadOnly = 1;
                    predicateCommonFs.Add(fs);
                }

                // Both metas are keyed by the ID of the first row returned by their join query.
                inventoryMeta = GetTableFlowNodeMeta("ID", inventoryDt.Rows[0]["ID"].ToString(), inventoryRows[0]["设备台账表"].ToString(), predicateCommonFs, out errMsg);
                predicateMeta = GetTableFlowNodeMeta("ID", predicateDt.Rows[0]["ID"].ToString(), predicateRow[0]["设备台账表"].ToString(), inventoryCommonFs, out errMsg);
                // The result order is fixed: station account meta, device account meta, ledger
                // meta, then task meta.
                result.Add(predicateMeta);  //设备台账表
                result.Add(inventoryMeta); //设备台账
                result.Add(equipMeta);  //场站台账表
                result.Add(taskMeta);  //设备任务表
            }
            catch (Exception ex)
            {
                statusCode = "1002";
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion
    }
}
