/*
 * Builds and runs filtered queries over a business's equipment maintenance ledger table. It
 * returns the matching rows as ScheduleTask objects one page at a time, as an Excel export, or as
 * paths of existing QR images. Each public entry point first calls MaintenanceConfigMng.InitConfig
 * to get the ledger table and field lists for the user and business name. It then appends the
 * shared fragment from GetEquipmentCondition to a base query that hides rows whose 是否删除 equals 1.
 * GetFieldTableInfo maps configured field names to tables and aliases from 工单表字段配置表. Errors go out
 * through statusCode and errMsg, with an empty list returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;
using TelnoDex;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CitySupport;
using CityWorkFlow.Module;

namespace CityServer.RenmeVex.DAL
{
    /// <summary>
    /// Holds no state; every method creates its own config and service objects, so instances share
    /// nothing between calls.
    /// </summary>
    public class EquipMentMaintenanceJN
    {
        /// <summary>
        /// 按不同条件筛选设备养护计划，提供分页功能
        /// </summary>
        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string hasCode, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // 0000 means success; InitConfig can overwrite it through its own out parameter.
            statusCode = "0000";
            errMsg = "";
            List<ScheduleTask> taskList = new List<ScheduleTask>();
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            // InitConfig fills accountTable, accountShowFields, accountFields and the flags later
            // copied onto each task; any error text stops the method before SQL is built.
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return taskList;

            List<string> showFields = cfgMng.accountShowFields.Split(',').ToList();
            string accountTable = cfgMng.accountTable;
            // The base query filters on 是否删除, so the column is added as int when missing; existing
            // rows then hold null, which the filter treats as not deleted.
            if (!DatabaseHelper.Instance.ExistColumn(accountTable, "是否删除", ref errMsg))
            {
                string[] tbls = new string[] { accountTable };
                string[] cols = new string[] { "是否删除" };
                string[] colTypes = new string[] { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(tbls, cols, colTypes, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return taskList;
                }
            }
            string strSql = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ",
                                    cfgMng.accountTable);
            strSql += GetEquipmentCondition(accountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter,hasCode);
            // The count is taken before paging is applied, so totalNum is the full number of
            // matches across all pages.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            // Paging needs a positive size, a positive index and a sort field together; otherwise
            // every matching row is returned in one result.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give startID 41 and endID 61, which go to
                // GetPagedQuerySql2 as row bounds; the order is descending only when direction is
                // exactly "desc".
                int startID = pageSize * (pageIndex - 1) + 1;
                int endID = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startID, endID, (direction == "desc") ? true : false);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // Any error text counts as failure here, even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg += errMsg;

                return taskList;
            }

            // A mapping error returns code 1008 with no tasks, because each field's alias becomes
            // its display name in WebRow.
            List<FieldSchema> fieldStru = GetFieldTableInfo(showFields, accountTable, "", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return taskList;
            }
            // A row that throws during conversion, for example a null ID, is skipped and its
            // message appended to errMsg; the other rows are still returned.
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    ScheduleTask task = new ScheduleTask()
                    {
                        ID = Convert.ToInt32(row["ID"]),
                        RelateEvent = cfgMng.relateEvent,
                        BizName = bizName,
                        AccountFields = cfgMng.accountFields,
                        BizAccountTable = accountTable,
                        GisCode = row["GIS编号"].ToString(),
                        GisLayer = row["GIS图层"].ToString(),
                        Position = row["坐标位置"].ToString(),
                    };

                    // Not every ledger table has 编号, so DeviceCode stays unset when the column is
                    // absent.
                    if (dt.Columns.Contains("编号"))
                    {
                        task.DeviceCode = row["编号"].ToString();
                    }
                    task.IsAreaShow = cfgMng.isAreaShow;
                    task.IsSynData = cfgMng.isSynData;
                    task.IsDelay = cfgMng.isDelay;
                    task.IsDrawBack = cfgMng.isDrawBack;

                    foreach (FieldSchema fieldInfo in fieldStru)
                    {
                        TableColumn column = new TableColumn()
                        {
                            FieldName = fieldInfo.Alias,
                            FieldValue = row[fieldInfo.FieldName].ToString()

                        };
                        // An empty 关联表具 or 所属调压器 value marks the task abnormal; no field ever
                        // clears the flag again.
                        if(column.FieldName== "关联表具")
                        {
                            if (string.IsNullOrWhiteSpace(column.FieldValue))
                                task.isAbnormal = true;
                        }
                        else if(column.FieldName== "所属调压器")
                        {
                            if (string.IsNullOrWhiteSpace(column.FieldValue))
                                task.isAbnormal = true;
                        }
                        // DateTime columns are rewritten to fixed yyyy-MM-dd HH:mm:ss text so the
                        // value does not depend on the server culture's default formatting.
                        if (row.Table.Columns[fieldInfo.FieldName].DataType.FullName == "System.DateTime")
                        {
                            column.FieldValue = DBTool.ToDateString(row[fieldInfo.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        task.WebRow.Add(column);
                    }
                    taskList.Add(task);
                }
                catch (Exception ex)
                {
                    errMsg += ex.Message;
                }
            }

            return taskList;
        }








        /// <summary>
        /// Returns a fragment of extra conditions joined with and, meant to follow a query that
        /// already has a WHERE condition; blank inputs add nothing, so the result can be empty.
        /// </summary>
        public string GetEquipmentCondition(string accountTable, string area, string station, string dateFrom, string dateTo, string planStatus, string useStatus, string userID, string taskInfo,  string bizName = "", string typeValve = "", string filter = "", string hasCode = "")
        {
            string statusCode = "";
            string errMsg = "";
            string strSql = "";
            if (!string.IsNullOrWhiteSpace(area))
            {
                // 未分区 also matches rows with an empty or null 区域名称, so unassigned rows show under
                // that area.
                if (area == "未分区")
                {
                    strSql += string.Format(" and (区域名称 ='' or 区域名称 is null or 区域名称 = '未分区')");
                }
                else
                {
                    // Caller values go through EscapeSql, which doubles quotes inside the quoted
                    // literal.
                    strSql += string.Format(" and 区域名称 ='{0}'", EscapeSql(area));
                }
                
            }
            EquipmentMaintenance service = new EquipmentMaintenance();
            // The config is read every time, but it is only used for the taskInfo search, and only
            // when this call left errMsg empty.
            List<MaintanceConfig> maintenceConfig = service.GetMaintenceConfig(bizName, out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql += string.Format(" and 所属站点 like '%{0}%'", EscapeSql(station));
            }
            // Together the two dates keep plans whose period overlaps the range: they start on or
            // before dateTo and end on or after dateFrom, so a plan that begins before dateFrom
            // and runs into the range still matches.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format(" and 计划养护开始时间<='{0}'", EscapeSql(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql +=string.Format(" and 计划养护结束时间>='{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(planStatus))
            {
                strSql += string.Format(" and 状态='{0}'", EscapeSql(planStatus));
            }
            if (!string.IsNullOrWhiteSpace(filter))
            {
                strSql = strSql + " and " + filter;
            }
            if (!string.IsNullOrWhiteSpace(useStatus))
            {
                // 在用 also matches a null or empty 用气状态, so rows with no status count as in use.
                if (useStatus == "在用")
                    strSql += string.Format(" and (用气状态 = '在用' or 用气状态 is null or 用气状态 = '')");
                else
                    strSql += string.Format(" and 用气状态 = '{0}'", EscapeSql(useStatus));
            }
            // taskInfo becomes one parenthesized OR group of LIKE matches over the GIS fields, the
            // configured fast-index columns and each listed column that exists in the table.
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                string safeTaskInfo = EscapeSql(taskInfo);
                strSql += string.Format(" and ({0}.GIS编号 like '%{1}%' ", accountTable, safeTaskInfo);
                strSql += string.Format(" or {0}.GIS图层 like '%{1}%'", accountTable, safeTaskInfo);

                // ledgerFastIndexes from the first config entry is a comma-separated list of
                // column names, inserted as given after the table prefix.
                if (string.IsNullOrEmpty(errMsg) && maintenceConfig.Count > 0 && !string.IsNullOrEmpty(maintenceConfig[0].ledgerFastIndexes))
                {
                    string[] queryFields = maintenceConfig[0].ledgerFastIndexes.Split(',');
                    for (int i = 0; i < queryFields.Length; i++)
                    {
                        strSql += string.Format(" or {0}.{2} like '%{1}%' ", accountTable, safeTaskInfo, queryFields[i]);
                    }
                }
                // The ExistColumn checks keep the OR group valid for ledger tables that lack some
                // of these columns.
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "位置", ref errMsg))
                {
                    strSql += string.Format(" or {0}.位置 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "编号", ref errMsg))
                {
                    strSql += string.Format(" or {0}.编号 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备编号", ref errMsg))
                {
                    strSql += string.Format(" or {0}.设备编号 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "设备名称", ref errMsg))
                {
                    strSql += string.Format(" or {0}.设备名称 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "道路", ref errMsg))
                {
                    strSql += string.Format(" or {0}.道路 like '%{1}%'", accountTable, safeTaskInfo);
                }

                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户名称", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用户名称 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户简称", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用户简称 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气地址", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用气地址 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "供气合同号", ref errMsg))
                {
                    strSql += string.Format(" or {0}.供气合同号 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类别", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用户类别 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用户类型", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用户类型 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "用气性质", ref errMsg))
                {
                    strSql += string.Format(" or {0}.用气性质 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "表钢号", ref errMsg))
                {
                    strSql += string.Format(" or {0}.表钢号 like '%{1}%'", accountTable, safeTaskInfo);
                }
                if (DatabaseHelper.Instance.ExistColumn(accountTable, "所属服务区", ref errMsg))
                {
                    strSql += string.Format(" or {0}.所属服务区 like '%{1}%'", accountTable, safeTaskInfo);
                }

                // Closes the group opened by the GIS编号 clause, so the ORs bind together under one
                // and.
                strSql += ")";
            }
            // The valve filter is applied only when the table has a 类别阀门 column and typeValve is
            // not blank.
            if (DatabaseHelper.Instance.ExistColumn(accountTable, "类别阀门", ref errMsg) && !string.IsNullOrWhiteSpace(typeValve))
            {
                strSql += " and " + accountTable + ".类别阀门 = '" + EscapeSql(typeValve) + "'";
            }

            if (!string.IsNullOrEmpty(userID))
            {
                // The station restriction applies only when a userID is given and the 养护台账忽略站点
                // dictionary value is not "1".
                if (WorkFlowSupport.getDataDictValue("养护台账忽略站点") != "1")
                {
                    //使用工作流权限分发
                    var stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                    // Rows with no station stay visible to everyone; for other rows, 所属站点 must
                    // contain one of the user's stations. With stations A and B the group is:
                    // empty, null, like A, or like B.
                    List<string> li = new List<string>();
                    li.Add($"{accountTable}.所属站点 = ''");
                    li.Add($"{accountTable}.所属站点 is null");
                    if (stations != null)
                    {
                        foreach (var i in stations)
                        {
                            li.Add($"{accountTable}.所属站点 like '%{i}%'");
                        }
                    }
                    strSql += $"and ({string.Join(" or ", li)})";
                }
            }
            if (!string.IsNullOrWhiteSpace(hasCode))
            {
                // "1" keeps rows with a non-empty 消防栓识别码; any other non-blank value keeps rows
                // without one.
                if(hasCode == "1")
                {
                    strSql += " and (消防栓识别码 is not NULL and 消防栓识别码 <> '')";
                }
                else
                {
                    strSql += " and (消防栓识别码 is NULL or 消防栓识别码 = '')";
                }
            }
            return strSql;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; null is
        /// returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }



        /// <summary>
        /// Builds one FieldSchema per requested name, in input order, then fills TableName and
        /// Alias from the 工单表字段配置表 rows for the task table and the account table.
        /// </summary>
        public static List<FieldSchema> GetFieldTableInfo(List<string> taskFields, string accountTbl, string taskTbl, out string errMsg)
        {
            errMsg = "";
            List<FieldSchema> fieldStruct = new List<FieldSchema>();
            for (int i = 0; i < taskFields.Count; i++)
            {
                FieldSchema mFiled = new FieldSchema()
                {
                    FieldName = taskFields[i]
                };
                fieldStruct.Add(mFiled);
            }
            string strSql = "";
            if (!string.IsNullOrWhiteSpace(taskTbl))
            {
                strSql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", taskTbl);
            }
            // UNION is added only after a task-table select, so when taskTbl is empty the query is
            // just the account-table select.
            if (!string.IsNullOrWhiteSpace(strSql))
            {
                strSql += " UNION ";
            }

            if (!string.IsNullOrWhiteSpace(accountTbl))
            {
                strSql += string.Format("select * from 工单表字段配置表 where 表名 in ('{0}')", accountTbl);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            string notExistField = "";
            foreach (var filedInfo in fieldStruct)
            {
                bool isExist = false;
                // TableName defaults to accountTbl so that unmatched fields still have a table;
                // their Alias stays unset.
                filedInfo.TableName = accountTbl;
                foreach (DataRow row in dt.Rows)
                {
                    // The first matching 字段名 among the returned rows wins, and the search stops
                    // there.
                    if (row["字段名"].ToString() == filedInfo.FieldName)
                    {
                        filedInfo.TableName = row["表名"].ToString();
                        filedInfo.Alias = row["别名"].ToString();
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    // Missing names build up with a leading comma, so missing A and B give ",A,B",
                    // and they are all reported in one message.
                    notExistField = notExistField + "," + filedInfo.FieldName;
                }
            }
            if (!string.IsNullOrWhiteSpace(notExistField))
            {
                errMsg = errMsg + "未在工单表字段配置表中配置字段:" + notExistField;
            }

            return fieldStruct;
        }


        /// <summary>
        /// 导出养护工单列表
        /// </summary>
        public List<string> ExportEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string planStatus, string useStatus, string hasCode, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<string> path = new List<string>();


            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return path;
            string accountTable = cfgMng.accountTable;
            // The export uses accountFields, the full field list, while the list view uses
            // accountShowFields.
            List<string> showFields = cfgMng.accountFields.Split(',').ToList();
            List<FieldSchema> fieldStru = GetFieldTableInfo(showFields, accountTable, "", out errMsg);
            // Each column is selected under its alias, so the exported headers come from the field
            // configuration.
            string onlyAliaString = GetMultiTableAliasQueryString(fieldStru);
            string strSql = string.Format("select ID,{0} from {1} WHERE (是否删除 !=1 or 是否删除 is null) ", onlyAliaString, accountTable);
            strSql += GetEquipmentCondition(accountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter,hasCode);
            if (!string.IsNullOrEmpty(sortFields))
            {
                strSql = strSql + " order by " + sortFields;
                // The direction is appended only when it is asc or desc in any letter case;
                // otherwise the database's default order applies.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    strSql = strSql + " " + direction;
                }
            }
            
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                return path;
            }
            // Export2Excel's returned name becomes the only entry in path, and its statusCode and
            // errMsg replace the earlier values.
            string taskName = CitySupport.ExportOper.Export2Excel(dt, accountTable, out statusCode, out errMsg);
            path.Add(taskName);
            return path;
        }




        /// <summary>
        /// Joins "table.field alias" entries with commas and trims the leading comma; two fields
        /// give "t.f1 a1,t.f2 a2".
        /// </summary>
        public static string GetMultiTableAliasQueryString(List<FieldSchema> fieldStruct)
        {
            string queryCondition = "";
            foreach (FieldSchema filed in fieldStruct)
            {
                queryCondition += string.Format(",{0}.{1} {2}", filed.TableName, filed.FieldName, filed.Alias);
            }
            return queryCondition.Trim(',');
        }


        //返回满足条件的消防栓二维码图片路径
        public List<string> GetEquipmentMaintenanceXFSNoList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter,string hasCode)
        {
            // Ignores the paging and sort arguments. Returns one image path for each distinct
            // 消防栓编号 that has a PNG file in a fixed folder.
            List<string> imgPath = new List<string>();
            MaintenanceConfigMng cfgMng = new MaintenanceConfigMng();
            string statusCode = "";
            string erroMsg = "";
            cfgMng.InitConfig(userID, bizName, "", "", out statusCode, out erroMsg);
            if (!string.IsNullOrEmpty(erroMsg))
                return imgPath;
            List<string> showFields = cfgMng.accountShowFields.Split(',').ToList();

            string accountTable = cfgMng.accountTable;


            string strSql = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) ",
                                    cfgMng.accountTable);
            strSql += GetEquipmentCondition(accountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, typeValve, filter,hasCode);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            foreach (DataRow row in dt.Rows)
            {
                string XFSNo = DBTool.ToString(row["消防栓编号"]);
                string path = @"D:/消防栓二维码图片/" + XFSNo + ".png";
                // The Contains check drops duplicates when several rows share a number; numbers
                // without a file are skipped without error.
                if (File.Exists(path) && !imgPath.Contains(path))
                {
                    imgPath.Add(path);
                }
            }

            return imgPath;
        }
    }
}
