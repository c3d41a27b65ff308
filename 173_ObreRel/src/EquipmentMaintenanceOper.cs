/*
 * Turns maintenance plans into tasks, reports on those tasks, and imports ledger rows from Excel
 * for building water-well maintenance. MultiTentativeInfoSaveInfo resolves which plans a schedule
 * covers, has EquipmentMaintenance generate sub-tasks, then calls taskMainInfoSave to write one
 * main-task row that holds the sub-task IDs as a comma-separated string. GetWaterWellMainTasks
 * reads those main rows back for an executor and counts finished and unfinished sub-tasks, while
 * the two list methods pass such an ID string to YangHuTaskList as a SQL filter.
 * ImportEquipmentMainTenancePlanList reads an Excel file and fills in missing coordinates through
 * UpdExcelTable. It then builds one MERGE or UPDATE per row with GetMergrSqlByFields and runs the
 * whole batch in a single transaction. Every database call goes through the shared
 * DatabaseHelper.Instance, and errors come back as status code and message out-parameters rather
 * than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityWorkFlow.Table;
using Robot;
using CityServer.Lawer;
using CityServer.LogManager;
using ObreRel.Code.Model;
using TelnoDex;
using TelnoDex.DAL.Xa;

namespace ObreRel
{
    /// <summary>
    /// Holds no fields, so each call is independent and depends only on the database and the
    /// configuration files it reads.
    /// </summary>
    public class EquipmentMaintenanceOper
    {
        /// <summary>
        /// 制定计划保存计划和计划明细
        /// </summary>
        public int MultiTentativeInfoSaveInfo(ScheduleAndParamsInfo_TJ items, out string statusCode, out string errMsg)
        {
            // Success is "0000" with an empty errMsg, and the method returns 1 for success or -1
            // for failure; callers should check all three.
            statusCode = "0000";
            errMsg = "";
            EquipmentMaintenance eManager = new EquipmentMaintenance();

            TentativeScheduleTask SchedulePlanEntity = items.schedule;

            // A missing schedule fails with "0004" before any database work is done.
            if (SchedulePlanEntity == null)
            {
                statusCode = "0004";
                errMsg = "参数错误";

                return -1;
            }


            // When flag is false or the schedule has no ID, the plans are chosen by the filter
            // criteria instead of by the caller's selection. The matching plan IDs are queried and
            // written into the schedule's ID, so plans 3, 7 and 9 become "3,7,9".
            if (!items.flag || string.IsNullOrWhiteSpace(SchedulePlanEntity.ID))
            {
                string userID = items.userID;//用户ID
                string bizName = items.bizName;//业务名称
                string dateFrom = items.dateFrom;//开始时间
                string dateTo = items.dateTo;//结束时间
                string station = items.station;//站点
                string area = items.area;//区域
                string planStatus = items.planStatus;//配置状态
                string taskInfo = items.taskInfo;//是否制定任务

                //取数据库中该条件下的养护对象
                List<int> itemss = eManager.GetEquipmentMaintenancePlanListID(userID, bizName, dateFrom, dateTo, station, area, planStatus, "", taskInfo, out statusCode, out errMsg);
                // An empty result gives an empty ID string, which is still passed on to
                // MultiTentativeInfoSave. The status values from the lookup are replaced by the
                // next call.
                SchedulePlanEntity.ID = String.Join<int>(",", itemss.ToArray());
            }

            // Returns the task numbers of the sub-tasks it generated. If it reports an error or
            // returns null, this method returns -1 and keeps whatever status and message it set.
            List<string> taskCode = eManager.MultiTentativeInfoSave(SchedulePlanEntity, out statusCode, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg) || taskCode == null)
            {
                return -1;
            }

            // A successful call that generated no sub-tasks is still treated as a failure, with
            // status "0005".
            if (taskCode.Count == 0)
            {
                statusCode = "0005";
                errMsg = "没有生成任务";

                return -1;
            }

            // Groups the new sub-tasks under one main task. Sub-tasks already saved by the
            // previous call are not undone here if this step fails.
            int taskMainSave = taskMainInfoSave(items.taskName, items.createUserID, items.createUserName, SchedulePlanEntity, taskCode, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg) || taskMainSave <= 0)
            {
                statusCode = "EX1001";
                errMsg = "主任务生成失败：" + errMsg;

                return -1;
            }

            return 1;
        }


        /// <summary>
        /// 新增主表
        /// </summary>
        public int taskMainInfoSave(string taskName, string createUserID, string createUserName, TentativeScheduleTask info, List<string> taskCode, out string errMsg)
        {
            errMsg = "";

            // result stays 0 on every early return, so the caller's "<= 0" check treats a failed
            // lookup as a failure.
            int result = 0;
            string sqlTmp = "";
            string taskTableName = "";
            string taskSetIDs = "";

            #region 基本信息检查

            // The business type selects, from the configuration table, the name of the table that
            // holds its tasks. Quotes in the value are doubled by EscapeSql.
            sqlTmp = "select 设备任务表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(info.bizType) + "'";
            taskTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlTmp, ref errMsg));
            // An empty table name is rejected because the next statements splice it directly into
            // the SQL.
            if (!String.IsNullOrWhiteSpace(errMsg) || String.IsNullOrWhiteSpace(taskTableName))
            {
                errMsg = "获取任务表失败：" + errMsg;
                return result;
            }

            // STUFF over FOR XML PATH concatenates the IDs of all tasks whose numbers are in the
            // list into one string and drops the leading comma. For example, IDs 12 and 15 give
            // ",12,15" and then "12,15".
            sqlTmp = "select stuff((select ','+cast(ID as varchar)+'' from " + taskTableName + " where 任务编号 in ('" + String.Join("','", taskCode) + "') for xml path('')),1,1,'')";
            taskSetIDs = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlTmp, ref errMsg));
            // If no task matches the numbers, the ID string is empty and the main task is not
            // created.
            if (!String.IsNullOrWhiteSpace(errMsg) || string.IsNullOrWhiteSpace(taskSetIDs))
            {
                errMsg = "获取任务ID失败：" + errMsg;
                return result;
            }

            #endregion

            // The main row records the ID list in 任务ID, the schedule's user as executor, and the
            // schedule's date range as the planned period. The ID list is inserted unescaped
            // because it holds only digits and commas.
            sqlTmp = @"insert into 楼宇水暖井主任务表(任务名称,创建人ID,创建人姓名,任务ID,执行人ID,执行人,计划开始时间,计划结束时间,备注) 
                            values('" + EscapeSql(taskName) + "','" + EscapeSql(createUserID) + "','" + EscapeSql(createUserName) + "','" + taskSetIDs + "','" + EscapeSql(info.userID) + "','" + EscapeSql(info.userName) + "','" + EscapeSql(info.dateFrom) + "','" + EscapeSql(info.dateEnd) + "','" + EscapeSql(info.remark) + "')";
            // ExecuteNonQuery returns the affected row count, so anything below 1 means the insert
            // did not happen.
            result = DatabaseHelper.Instance.ExecuteNonQuery(sqlTmp,ref errMsg);
            if (result <= 0 || !String.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "添加主任务失败：" + errMsg;
                return result;
            }

            // Only after the main row exists are the grouped sub-tasks marked 已分派. The returned
            // count is the number of sub-tasks updated, which the caller compares against 0.
            sqlTmp = "update " + taskTableName + " set 审核状态 = '已分派' where  任务编号 in ('" + String.Join("','", taskCode) + "')";
            result = DatabaseHelper.Instance.ExecuteNonQuery(sqlTmp, ref errMsg);

            return result;
        }

        /// <summary>
        /// 获取巡检员下的主任务列表
        /// </summary>
        public List<WaterWellMainTaskModel> GetWaterWellMainTasks(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<WaterWellMainTaskModel> mainTasks = new List<WaterWellMainTaskModel>();

            // Returns null on errors but an empty list when the user simply has no tasks, so
            // callers can tell the two cases apart.
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户ID不能为空";

                return null;
            }

            // 执行人ID holds comma-separated IDs. Wrapping both sides in commas makes the match
            // exact: user 12 finds ",12," in ",5,12,30," but not in ",112,".
            string sqlTmp = String.Format(@"SELECT * FROM 楼宇水暖井主任务表 WHERE CHARINDEX(',{0},',  ',' + 执行人ID + ',' ) > 0", EscapeSql(userID.Trim()));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp, ref errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "查询主任务列表失败：" + errMsg;

                return null;
            }

            // Collects the sub-task IDs of every main task so that a single query can fetch all
            // their states.
            string allSubTaskIDs = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    WaterWellMainTaskModel temp = new WaterWellMainTaskModel();
                    temp.ID = CityServer.Lawer.DBTool.ToInt(dr["ID"]);
                    temp.taskName = CityServer.Lawer.DBTool.ToString(dr["任务名称"]);
                    temp.subTaskIDs = CityServer.Lawer.DBTool.ToString(dr["任务ID"]);
                    temp.createPersonID = CityServer.Lawer.DBTool.ToString(dr["创建人ID"]);
                    temp.createPersonName = CityServer.Lawer.DBTool.ToString(dr["创建人姓名"]);
                    temp.executorIDs = CityServer.Lawer.DBTool.ToString(dr["执行人ID"]);
                    temp.executorNames = CityServer.Lawer.DBTool.ToString(dr["执行人"]);
                    temp.startTime = CityServer.Lawer.DBTool.ToDateString(dr["计划开始时间"]);
                    temp.endTime = CityServer.Lawer.DBTool.ToDateString(dr["计划结束时间"]);
                    temp.remarks = CityServer.Lawer.DBTool.ToString(dr["备注"]);
                    // subTaskIDList is always created, even when the row has no sub-task IDs, so
                    // later loops never see null for rows built here.
                    temp.subTaskIDList = new List<int>();
                    mainTasks.Add(temp);

                    if (!string.IsNullOrWhiteSpace(temp.subTaskIDs))
                    {
                        // Each ID is parsed into this task's list, and the raw string is appended
                        // to allSubTaskIDs. For example, "4,5" and "9" combine into "4,5,9".
                        string[] subTaskIDs = temp.subTaskIDs.Split(',');
                        for (int k = 0; k < subTaskIDs.Length; k++)
                        {
                            temp.subTaskIDList.Add(int.Parse(subTaskIDs[k]));
                        }
                        if (allSubTaskIDs != "")
                        {
                            allSubTaskIDs += ",";
                        }
                        allSubTaskIDs += temp.subTaskIDs;
                    }
                }
            }

            // When no main task has sub-tasks, this step is skipped and both counters stay at
            // zero.
            if (!string.IsNullOrWhiteSpace(allSubTaskIDs))
            {
                sqlTmp = String.Format("SELECT ID, 是否完成 FROM 楼宇水暖井任务表 WHERE 是否存在 = 1 AND ID IN ({0})", allSubTaskIDs);
                DataTable dtSubTask = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp, ref errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    errMsg = "查询子任务状态失败：" + errMsg;

                    return null;
                }
                else if (dtSubTask == null || dtSubTask.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "查询子任务状态失败";

                    return null;
                }
                else
                {
                    // Maps each sub-task ID to whether it is finished. A task counts as finished
                    // only when 是否完成 reads exactly "1".
                    Dictionary<int, bool> dicSubTaskFinish = new Dictionary<int, bool>();
                    foreach (DataRow dr in dtSubTask.Rows)
                    {
                        int id = CityServer.Lawer.DBTool.ToInt(dr["ID"]);
                        bool isFinish = string.Equals("1", CityServer.Lawer.DBTool.ToString(dr["是否完成"]));
                        dicSubTaskFinish.Add(id, isFinish);
                    }

                    foreach (WaterWellMainTaskModel mainTask in mainTasks)
                    {
                        if (mainTask.subTaskIDList == null || mainTask.subTaskIDList.Count == 0)
                            continue;

                        // A finished sub-task counts as fed back. An unfinished or deleted one
                        // counts as not fed back. For example, IDs 4, 5 and 6, with 4 finished, 5
                        // unfinished and 6 absent, give 1 and 2.
                        foreach (int subTaskID in mainTask.subTaskIDList)
                        {
                            bool isFinish = false;
                            if (dicSubTaskFinish.TryGetValue(subTaskID, out isFinish) && isFinish)
                                mainTask.feedbackSubTaskCount++;
                            else
                                mainTask.unFeedbackSubTaskCount++;
                        }
                    }
                }
            }

            return mainTasks;
        }

        /// <summary>
        /// 获取子任务列表，参数有误时返回null
        /// </summary>
        public List<ScheduleTask> GetWaterWellTasksList(string userID, string bizName, string subTaskIDs, string position, string condition, string taskType, string sort, out int statusCode, out string errMsg)
        {
            // Unlike the string status codes elsewhere, this one is an int: 200 means success and
            // -100 means bad input.
            statusCode = 200;
            errMsg = "";
            int _userID = 0;
            // A non-numeric userID parses to 0 and is then rejected by the check below.
            int.TryParse(userID, out _userID);
            // IsIdList guarantees every comma-separated piece parses as a long, so subTaskIDs can
            // be placed unquoted into the IN clause.
            if (_userID <= 0 || string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(subTaskIDs) || !IsIdList(subTaskIDs))
            {
                statusCode = -100;
                errMsg = "传入参数有误";
                return null;
            }

            //执行任务表 的ID字段为bigint，故此处单引号去掉
            string whereStr = String.Format("楼宇水暖井任务表.ID IN ({0})", subTaskIDs);
            // Both paging arguments are 0. The helper's result code, message and list are passed
            // through unchanged.
            var result = YangHuTaskList.FetchYHTaskList(bizName, _userID, position, condition, taskType, 0, 0, sort, whereStr, "");

            statusCode = result.ResultCode;
            errMsg = result.ResultMessage;
            return result.DataList;
        }


        /// <summary>
        /// 按水表编号获取子任务列表，参数有误时返回null
        /// </summary>
        public List<ScheduleTask> GetWaterWellTaskByWaterMeterNo(string userID, string bizName, string waterMeterNo, string subTaskIDs, string position, string condition, string taskType, string sort, out int statusCode, out string errMsg)
        {
            statusCode = 200;
            errMsg = "";
            int _userID = 0;
            int.TryParse(userID, out _userID);
            // subTaskIDs is optional here, but when given it must pass the same ID-list check.
            if (_userID <= 0 || string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(waterMeterNo) || (!string.IsNullOrWhiteSpace(subTaskIDs) && !IsIdList(subTaskIDs)))
            {
                statusCode = -100;
                errMsg = "传入参数有误";
                return null;
            }

            //执行任务表 的ID字段为bigint，故此处单引号去掉
            string whereStr = String.Format("楼宇水暖井台账表.水表编号 = '{0}'", EscapeSql(waterMeterNo));
            // Prepends the ID filter to the meter filter. "3,4" with meter X gives "楼宇水暖井任务表.ID IN
            // (3,4) AND 楼宇水暖井台账表.水表编号 = 'X'".
            if (!string.IsNullOrWhiteSpace(subTaskIDs))
            {
                whereStr = String.Format("楼宇水暖井任务表.ID IN ({0}) AND ", subTaskIDs) + whereStr;
            }
            var result = YangHuTaskList.FetchYHTaskList(bizName, _userID, position, condition, taskType, 0, 0, sort, whereStr, "");

            statusCode = result.ResultCode;
            errMsg = result.ResultMessage;
            return result.DataList;
        }
        //导入
        //传入参数：userID,站点，区域，excel路径
        public List<string> ImportEquipmentMainTenancePlanList(string userID,string bizName, string dateFrom, string dateTo, string station, string area, string filePath,  out string statusCode, out string errMsg)
        {
            // Outcomes in returnValues: one empty entry means success, and the failed SQL text
            // means the batch was rolled back. "导入失败" marks a comma-less coordinate, and an empty
            // list covers the other early failures.
            statusCode = "0000";
            errMsg = "";
            List<string> returnValues = new List<string>();
            try
            {
                #region excel导入数据

                MaintenanceConfigMng maintenanceConfig = new MaintenanceConfigMng();
                // Loads the business's account table name, its comma-separated field list, and the
                // allowEditAccount flag used later to pick MERGE or UPDATE.
                maintenanceConfig.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    return returnValues;
                }
                string accountTable = maintenanceConfig.accountTable;
                List<string> accountFName = maintenanceConfig.accountFields.Split(',').ToList();

                #region 字段处理

                string accountFieldName = "";
                // Quotes each configured field for the IN list, so "A,B" becomes "'A','B'".
                for (int i = 0; i < accountFName.Count; i++)
                {
                    accountFieldName += string.Format("'{0}',", accountFName[i]);
                }
                accountFieldName = accountFieldName.Trim(',');

                string sqlFields = string.Format("SELECT * FROM [工单表字段配置表] WHERE [表名] = '{0}' AND [字段名] IN ({1}) ORDER BY [显示顺序] ASC", accountTable, accountFieldName);
                DataTable dtFields = DatabaseHelper.Instance.ExecuteDataTable(sqlFields, ref errMsg);
                // Fails with "1005" when the query reported an error or no field configuration
                // matched.
                if (!(dtFields != null && errMsg == "") || dtFields.Rows.Count == 0)
                {
                    statusCode = "1005";
                    errMsg = errMsg + ",查询工单表字段配置表失败";
                    return returnValues;
                }
                List<FieldSchema> allFields = new List<FieldSchema>();
                foreach (DataRow dr in dtFields.Rows)
                {
                    // Alias is what GetMergrSqlByFields looks for among the Excel column headers,
                    // and FieldName is what it writes in SQL.
                    FieldSchema fs = new FieldSchema()
                    {
                        Alias = dr["别名"].ToString(),
                        FieldName = dr["字段名"].ToString(),
                        TableName = dr["表名"].ToString(),
                        Type = dr["类型"].ToString(),
                        Shape = dr["形态"].ToString()
                    };
                    allFields.Add(fs);
                }

                //预处理字段
                FieldSchema FieldBizName = new FieldSchema { Alias = "业务名称", FieldName = "业务名称", Type = "文本", Shape = "文本" };
                // 业务名称 is added so that the business name assigned to every row in the loop below
                // is also written.
                allFields.Add(FieldBizName);

                #endregion

                #region excel解析成datatable
                string excelPath = "";
                // Resolves the directory two levels above the application base, which both upload
                // roots hang from.
                string outfiles = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                string excelTempPath = outfiles + "\\BufFile\\OutFiles\\UpLoadFiles\\";

                string configPath = outfiles + "\\ConfCenter\\app.xml";
                string solutionName = GetXmlValue(configPath, "/configuration/solutionname");
                string cityTempPath = outfiles + "\\CityTemp\\" + solutionName + "\\";
                string upLoadPath = cityTempPath + filePath;

                excelPath = excelTempPath + filePath;//默认路径
                // Both candidate paths must resolve inside their roots. IsUnderFolder normalises
                // them, so a filePath whose ".." segments climb out is rejected with "1009".
                if (!IsUnderFolder(excelTempPath, excelPath) || !IsUnderFolder(cityTempPath, upLoadPath))
                {
                    statusCode = "1009";
                    errMsg = "文件路径不正确,获取excel数据失败";
                    return returnValues;
                }
                // The copy under CityTemp is preferred when it exists; otherwise the buffer path
                // is used.
                if (File.Exists(upLoadPath))//判断大平台地方的有无文件，有则说明传到缓冲区了
                {
                    excelPath = upLoadPath;
                }

                // A null table or any message from the reader aborts the import with "1009".
                DataTable dtImportResults = CitySupport.ImportOper.ExcelToDataTableNPOI(excelPath, out errMsg);
                if (dtImportResults == null || errMsg != "")
                {
                    statusCode = "1009";
                    errMsg = errMsg + errMsg + ",获取excel数据失败";
                    return returnValues;
                }

                #endregion

                #region 处理没有坐标的数据(从数据库查询关联SXxxAtt 表的数据)
                string sfCls = "";
                bool isNullGeom = false;

                // Runs only when all three GIS columns exist. sfCls ends up as the last non-empty
                // layer name, and isNullGeom is set if any row lacks coordinates.
                if (dtImportResults.Columns.Contains("GIS图层") && dtImportResults.Columns.Contains("GIS编号") && dtImportResults.Columns.Contains("坐标位置"))
                {
                    foreach (DataRow dr in dtImportResults.Rows)
                    {
                        if (!string.IsNullOrEmpty(DBTool.ToString(dr["GIS图层"]))) { sfCls = DBTool.ToString(dr["GIS图层"]); }
                        if (String.IsNullOrEmpty(DBTool.ToString(dr["坐标位置"])))
                        {
                            isNullGeom = true;
                        }
                    }
                }
                if (sfCls != "" & isNullGeom)
                {
                    // Fills empty coordinates from the GIS database. Any non-"0000" status,
                    // message or null table aborts with "1010".
                    dtImportResults = UpdExcelTable(dtImportResults, sfCls, out  statusCode, out errMsg);
                    if (!(statusCode == "0000" && errMsg == "") || dtImportResults == null)
                    {
                        statusCode = "1010";
                        errMsg = errMsg + errMsg + ",更新excel中没有坐标的数据失败";
                        return returnValues;
                    }
                }

                #endregion

                // Adds the column first because every row is assigned a business name below.
                if (!dtImportResults.Columns.Contains("业务名称")) { dtImportResults.Columns.Add("业务名称"); }
                string sqls = "";
                List<string> ids = new List<string>();
                List<string> gisCodes = new List<string>();
                string userStation = "";
                string stationStatusCode, stationErrMsg;
                // A failed station lookup is ignored. userStation stays empty, and so do the
                // defaults filled from it.
                List<string> stations = GetUserStations(userID, out stationStatusCode, out stationErrMsg);
                if (stations.Count > 0)
                {
                    userStation = stations[0];  // 站点人员系统中唯一
                }

                int ri = 0;
                foreach (DataRow dr in dtImportResults.Rows)
                {
                    // ri is the 1-based data row number used in the error messages.
                    ri++;//行号

                    int id = -1;
                    // The placeholder "a" stays in place when the GIS columns are missing and is
                    // passed into the MERGE statement as the GIS code.
                    string gisLayer = "a";
                    string gisCode = "a";

                    dr["业务名称"] = bizName;
                    // TryParse leaves id at 0 when the cell is empty or not a number. Such rows,
                    // like ones holding -1, count as new because id < 1.
                    int.TryParse(dr["ID"].ToString(), out id);//无ID或ID=-1为新增

                    //状态默认启用
                    if (dtImportResults.Columns.Contains("状态"))
                    {
                        string tmpStatus = DBTool.ToString(dr["状态"]);
                        if (string.IsNullOrEmpty(tmpStatus))
                        {
                            dr["状态"] = "启用";
                        }
                    }

                    //站点默认登录员站点
                    if (dtImportResults.Columns.Contains("所属站点"))
                    {
                        string tmpStation = DBTool.ToString(dr["所属站点"]);
                        if (string.IsNullOrEmpty(tmpStation))
                        {
                            dr["所属站点"] = userStation;
                        }
                    }

                    //区域默认选择区域
                    if (dtImportResults.Columns.Contains("区域名称"))
                    {
                        string tmpStation = DBTool.ToString(dr["区域名称"]);
                        if (string.IsNullOrEmpty(tmpStation))
                        {
                            dr["区域名称"] = area;
                        }
                    }

                    if (dtImportResults.Columns.Contains("GIS图层") && dtImportResults.Columns.Contains("GIS编号"))
                    {
                        gisLayer = DBTool.ToString(dr["GIS图层"]);
                        gisCode = DBTool.ToString(dr["GIS编号"]);
                    }

                    #region 对数据有效性的验证
                    //验证坐标值
                    
                    if (dtImportResults.Columns.Contains("GIS编号") && dr["GIS编号"] != null && !string.IsNullOrEmpty(dr["GIS编号"].ToString()))
                    {
                        //字段”坐标位置“
                        //字段”GIS编号“
                        string pathName = filePath.Split('/')[1];
                        // Coordinate validation applies only when the data-dictionary flag reads
                        // "1". The flag is re-read for every row that has a GIS code, and messages
                        // name the file by the second '/'-separated segment of filePath.
                        string limitSql = "select nodeValue from SYSDATADICTIONARY where nodename = '养护台账导入坐标限制'";
                        object limitMark = DatabaseHelper.Instance.ExecuteScalar(limitSql, ref errMsg);

                        if(string.IsNullOrEmpty(errMsg) && limitMark != null && limitMark.ToString() == "1")
                        {
                            //是否含有坐标位置列
                            if (!dtImportResults.Columns.Contains("坐标位置"))
                            {
                                statusCode = "1009";
                                errMsg = "导入失败，文件“"+ pathName + "”中不包含坐标列“坐标位置”,请检查修改后重新导入。";
                                return returnValues;
                            }
                            //是否含有逗号“，”
                            string val = DBTool.ToString(dr["坐标位置"]);
                            // The value must contain a comma, or the import stops with "1008" and
                            // "导入失败".
                            if (!val.Contains(","))
                            {
                                statusCode = "1008";
                                errMsg = "导入失败，文件“" + pathName +"”中第" + ri + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";
                                returnValues.Add("导入失败");
                                return returnValues;
                            }
                            //转double格式
                            try
                            {
                                // Both parts must convert to double, and the results are
                                // discarded. "512.3,88.1" passes, while "512.3," or "512.3,abc"
                                // fails with "1009".
                                string[] xyVals = val.Split(',');
                                double xVal = Convert.ToDouble(xyVals[0]);
                                double yVal = Convert.ToDouble(xyVals[1]);
                            }
                            catch
                            {
                                statusCode = "1009";
                                errMsg = "导入失败，文件“" + pathName + "”中第" + ri + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";
                                return returnValues;
                            }
                        }
                        
                    }

                    #endregion

                    // ids collects distinct row IDs, and gisCodes collects the GIS codes of new
                    // rows.
                    if (!ids.Contains(id.ToString()))
                    {
                        ids.Add(id.ToString());
                    }

                    //新增的生成工单编号 之后基础数据录入时给巡检工单需要手动输入
                    if (id < 1 && !string.IsNullOrEmpty(gisCode))
                    {
                        gisCodes.Add(gisCode);
                    }
                    // Every row's statement is appended to one batch, so a single bad row fails
                    // the whole import.
                    sqls += GetMergrSqlByFields(dr, allFields, id.ToString(), gisLayer, gisCode, maintenanceConfig.allowEditAccount, accountTable);
                }

                // The batch runs as one command in one transaction, making the import
                // all-or-nothing. The 900-second timeout allows for large files.
                DbConnection cnn = DatabaseHelper.Instance.DefaultConnection;
                cnn.Open();
                DbCommand cmd = cnn.CreateCommand();
                cmd.CommandTimeout = 900;      //更改超时时间设置为15分钟

                DbTransaction sqlTransaction = cnn.BeginTransaction();
                cmd.Transaction = sqlTransaction;
                try
                {
                    cmd.CommandText = sqls;
                    cmd.ExecuteNonQuery();
                    sqlTransaction.Commit();
                    returnValues.Add("");
                }
                catch (Exception ex)
                {
                    // On failure the batch is rolled back, and the SQL text is both returned to
                    // the caller and logged with the client IP.
                    sqlTransaction.Rollback();
                    statusCode = "11001";
                    errMsg = errMsg + ex.Message;
                    returnValues.Add(sqls);
                    Logger.Append(DateTime.Now, "台账导入失败", "ImportEquipmentMainTenancePlanList", 1, "台账导入失败", "失败原因：" + errMsg + "；" + sqls, DBTool.GetClientIP());
                }
                finally
                {
                    // The connection is closed whether the batch committed or not.
                    cnn.Close();
                }

                #region 台账图层入库

                // Synchronises the account table with its map layer. This runs after the
                // transaction whether it committed or rolled back.
                CommercialOper commercial = new CommercialOper();
                commercial.SyncCommericalTable(bizName, accountTable);

                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception not handled above ends with "0004", and returnValues keeps
                // whatever it held at that point.
                statusCode = "0004";
                errMsg = errMsg + ex.Message;
            }
            return returnValues;
        }

        #region 表格填充函数
        /// <summary>
        /// 读取本地的xml文件数据
        /// </summary>
        /// <param name="path">xml文件路径</param>
        /// <param name="xmlStr">node节点</param>
        /// <returns>node的值</returns>
        public string GetXmlValue(string path, string xmlStr)
        {
            // Comments are skipped while reading. xmlStr is an XPath expression, and InnerXml
            // returns the node's inner markup, child elements included.
            XmlDocument xml = new XmlDocument();
            XmlReaderSettings set = new XmlReaderSettings();
            set.IgnoreComments = true;//这个设置为true将忽略XML文件的注释 
            XmlReader reader = XmlReader.Create(path, set);
            xml.Load(reader);
            XmlNode xn = xml.SelectSingleNode(xmlStr);

            return xn.InnerXml;//value
        }

        /// <summary>
        /// 将excel中的空坐标行用实际的坐标填充
        /// </summary>
        /// <param name="excelData">从excel里读取出来的datatable</param>
        /// <param name="userSFCls">用户填的要素类名称</param>
        /// <returns></returns>
        protected static DataTable UpdExcelTable(DataTable excelData, string userSFCls, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string connstr = "";
            DataTable dtOriResults = new DataTable();

            // The GIS connection string comes from the "Connection" entry read by GetConfigString.
            if (!GetConfigString("Connection", out connstr) || string.IsNullOrEmpty(connstr))
            {
                // 获取 SDE 数据库连接字符串
                statusCode = "1009";
                errMsg = "没有获取到服务配置项：Connection。";
                return null;
            }

            using (SqlConnection cnn = new SqlConnection(connstr))
            {
                try { cnn.Open(); }
                catch { statusCode = "1009"; errMsg = "连接 GIS 数据库失败。"; return null; }

                string sdeUserName;
                using (SqlCommand cmd = new SqlCommand())     // 先获取图层所在的数据用户名
                {
                    cmd.Connection = cnn;
                    // Finds the schema that owns MPDB_FCLS so the next query can qualify that
                    // table name.
                    cmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    sdeUserName = cmd.ExecuteScalar().ToString();
                }

                //获取名称对应的要素类编号
                string shpIndex;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    try
                    {
                        // Maps the layer name to its FCLSID. Any failure, including no matching
                        // row, is reported as a configuration error.
                        cmd.CommandText = string.Format("select FCLSID from [{0}].[MPDB_FCLS] where Name = '{1}'", sdeUserName, EscapeSql(userSFCls));
                        shpIndex = cmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        statusCode = "1009";
                        errMsg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return null;
                    }

                }

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    // Feature geometry and attributes live in tables named MF and MA plus the
                    // FCLSID. Joining them yields each feature's 编号 with its XMIN and YMIN as a
                    // point.
                    cmd.CommandText = string.Format(@"select ma.编号,mf.XMIN x, mf.YMIN y from MF{0} mf, MA{0} ma where mf.FID = ma.OID", shpIndex);

                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd))
                    {
                        dataAdapter.Fill(dtOriResults);
                    }
                }
            }


            //更新excel中的坐标数据
            //不应仅局限于datetime中，应该全表遍历
            for (int r = 0; r < excelData.Rows.Count; r++)
            {
                DataRow[] drArr=null;
               
                if (String.IsNullOrEmpty(DBTool.ToString(excelData.Rows[r]["坐标位置"])) && !String.IsNullOrEmpty(DBTool.ToString(excelData.Rows[r]["GIS编号"])) && !String.IsNullOrEmpty(DBTool.ToString("GIS图层")))
                {

                    try
                    {
                        drArr = dtOriResults.Select(" 编号 = '" + EscapeSql(DBTool.ToString(excelData.Rows[r]["GIS编号"])) + "'");
                    }
                    catch (Exception ex)
                    {
                        // A failed Select is recorded but does not stop the loop. The caller's
                        // errMsg check still turns it into a failed import.
                        errMsg = ex.Message;
                    }
                    
                    if (drArr != null && drArr.Length > 0)
                    {
                        excelData.Rows[r]["坐标位置"] = DBTool.ToString(drArr[0]["x"]) + "," + DBTool.ToString(drArr[0]["y"]);
                    }
                }
            }
            return excelData;
        }

        /// <summary>
        /// 读取 Conf\项目名称\Config.xml 配置文件中的 key 项值。
        /// </summary>
        /// <param name="key">键，Config.xml 中的节点名称。</param>
        /// <param name="value">输出：值，Config.xml 中“键”节点的值。</param>
        /// <returns>成功。</returns>
        protected static bool GetConfigString(string key, out string value)
        {
            // Builds the path from the configuration centre root, a Conf folder, the assembly's
            // file name without extension, and Config.xml.
            string configPath = EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Config.xml";
            try
            {
                XDocument xd = XDocument.Load(configPath);
                XElement xe = xd.Root.Element(key);
                value = xe.Value;
            }
            catch
            {
                value = null;
                return false;
            }
            return true;
        }

        protected static string GetDllFullName()
        {
            String url = Assembly.GetExecutingAssembly().CodeBase;
            return url.Replace("file:///", "");
        }

        /// <summary>
        /// 查询用户站点
        /// </summary>
        public List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> stations = new List<string>();
            int userIDValue = 0;
            // A non-numeric userID becomes 0, which normally matches no roles.
            int.TryParse(userID, out userIDValue);
            // Selects type-2 groups whose names start with "站点_". In LIKE, "[_]" matches a literal
            // underscore instead of any single character.
            string sql = string.Format(@"SELECT groups.[名称] FROM FLOW_USER_ROLE role LEFT JOIN FLOW_GROUPS groups ON role.[机构ID] = groups.[机构ID] WHERE role.[用户ID] = {0} AND groups.[类型] = 2 AND groups.[名称] LIKE '站点[_]%'", userIDValue);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

            // A user with no matching groups is reported with "31001" and an empty list.
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "31001";
                errMsg = errMsg + errMsg + ",或人员未配置角色";
                return stations;
            }

            foreach (DataRow dr in dt.Rows)
            {
                // Duplicate station names from several roles are kept once, in query order.
                if (!stations.Contains(dr["名称"].ToString()))
                {
                    stations.Add(dr["名称"].ToString());
                }
            }
            return stations;
        }

        /// <summary>
        /// 根据 datarow 数据行生成 merge/update sql
        /// </summary>
        /// <param name="row">数据行</param>
        /// <param name="allowEdit">大于0时允许编辑整个表格</param>
        public string GetMergrSqlByFields(DataRow row, List<FieldSchema> fields, string ID, string GisLayer, string GisCode, int allowEdit, string tableName)
        {
            // The source row is keyed by ID, so an existing ID is updated and any other ID, such
            // as -1 or 0, is inserted.
            string mergeSql = @"MERGE INTO {0} t USING (SELECT {1} ID, '{3}' GIS编号) s ON (t.ID = s.ID) WHEN matched THEN {4} WHEN NOT matched THEN {5};";
            string insertFieldName = "";
            string InsertFieldVal = "";
            string updateFieldVal = "";
            foreach (FieldSchema field in fields)                  //非字符串类型的如数字等都做了转换,bool的为""
            {
                if (field.ReadOnly == 1)
                {
                    continue;
                }

                // The cell is looked up by alias, or by field name when no alias is set. Fields
                // without a matching column are skipped entirely.
                string tmpField = field.Alias; //map 里key是别名
                if (String.IsNullOrEmpty(tmpField))
                {
                    tmpField = field.FieldName;
                }

                if (!row.Table.Columns.Contains(tmpField))       //map中的表column是别名
                {
                    continue;
                }

                string val = "";
                // Columns whose name contains 养护人 have every space removed.
                if (tmpField.Contains("养护人"))//是执行人
                {
                    val = row[tmpField].ToString().Replace(" ","");//去除空格
                }
                else
                    val = row[tmpField].ToString();

                //格式化时间控件中存储的时间格式
                if (field.Type == "时间" || field.Type == "日期" || field.Type == "仅时间")
                {
                    val = DBTool.ToDateString(row[tmpField]);
                }

                // Single quotes are removed rather than escaped, so the value can sit inside
                // quotes in the SQL.
                if (val.Contains("'"))        //单引号会sql报错
                {
                    val = val.Replace("'", "");
                }

                // For the ledger table, a non-empty user number is split on '-': "5026-1-1-2-01"
                // gives prefix 5026, 楼号 1, 单元号 1, 层高 2 and 户号 01. At least five parts are read.
                if (tableName == "楼宇水暖井台账表" && tmpField.Contains("用户编号") && !string.IsNullOrWhiteSpace(row[tmpField].ToString()))
                {
                    //用户编号：5026-1-1-2-01后,自动填价格值():"区域名称":"起步区","楼宇名称":"澜水苑"
                    string[] tls = row[tmpField].ToString().Replace("'", "").Split('-');       //楼+ -单元+ -楼层+ -户号
                    insertFieldName += string.Format("{0},{1},", "区域名称", "楼宇名称");

                    // A prefix from this fixed list adds its area and building name to both the
                    // insert values and the update list.
                    if (tls[0] == "5026")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "澜水苑");//根据楼宇编号匹配
                        updateFieldVal += "区域名称='起步区',楼宇名称='澜水苑',";
                    }
                    else if (tls[0] == "5027")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "美逸园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='美逸园',";
                    }
                    else if (tls[0] == "5028")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "慧水苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='慧水苑',";
                    }
                    else if (tls[0] == "5029")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "青溪花苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='青溪花苑',";
                    }
                    else if (tls[0] == "5030")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "美锦园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='美锦园',";
                    }
                    else if (tls[0] == "5031")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "玖熙苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='玖熙苑',";
                    }
                    else if (tls[0] == "5023")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "璟苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='璟苑',";
                    }
                    else if (tls[0] == "5032")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "雅馨苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='雅馨苑',";
                    }
                    else if (tls[0] == "5033")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "和馨园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='和馨园',";
                    }
                    else if (tls[0] == "5034")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "芙蓉北苑");
                        updateFieldVal += "区域名称='起步区',楼宇名称='芙蓉北苑',";
                    }
                    else if (tls[0] == "5035")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "美嘉园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='美嘉园',";
                    }
                    else if (tls[0] == "4001")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "中部片区", "悦馨苑");
                        updateFieldVal += "区域名称='中部片区',楼宇名称='悦馨苑',";
                    }
                    else if (tls[0] == "4005")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "静湖片区", "颐湖居");
                        updateFieldVal += "区域名称='静湖片区',楼宇名称='颐湖居',";
                    }
                    else if (tls[0] == "4006")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "中部片区", "溪景园");
                        updateFieldVal += "区域名称='中部片区',楼宇名称='溪景园',";
                    }
                    else if (tls[0] == "5007")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "天和园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='天和园',";
                    }
                    else if (tls[0] == "5016")
                    {
                        InsertFieldVal += string.Format("'{0}','{1}',", "起步区", "兰景园");
                        updateFieldVal += "区域名称='起步区',楼宇名称='兰景园',";
                    }
                    else
                    {
                        // For an unknown prefix, the area and building names just added to the
                        // insert field list are removed again, keeping names and values aligned.
                        insertFieldName = insertFieldName.Remove(insertFieldName.LastIndexOf("区域名称,楼宇名称,", StringComparison.Ordinal));
                    }

                    insertFieldName += "楼号,单元号,层高,户号,";                   //电表信息自动取值：1栋-02单元-203->机器人二栋-1层-3户
                    InsertFieldVal += string.Format("'{0}','{1}','{2}','{3}',", tls[1], tls[2], tls[3], tls[4]);
                    updateFieldVal += string.Format("楼号='{0}',单元号='{1}',层高='{2}',户号='{3}',", tls[1], tls[2], tls[3], tls[4]);

                }

                // Every written field, including the user-number column itself, is also stored
                // under its FieldName.
                insertFieldName += string.Format("{0},", field.FieldName);    //赋值用字段名
                InsertFieldVal += string.Format("'{0}',", val);
                updateFieldVal += string.Format("{0}='{1}',", field.FieldName, val);

            }

            // Trailing commas are removed, and every update also sets 是否删除 back to 0.
            insertFieldName = insertFieldName.Trim(',');
            InsertFieldVal = InsertFieldVal.Trim(',');
            updateFieldVal = updateFieldVal.Trim(',');
            updateFieldVal = updateFieldVal + ",是否删除=0 ";

            string insertUpdateString = String.Format("insert ({0}) values ({1})", insertFieldName, InsertFieldVal);
            string updateString = String.Format("update set {0}", updateFieldVal);

            string ret = "";

            // Without edit permission, only a plain UPDATE by ID is built, e.g. "update T set
            // A='x',是否删除=0  where ID=5;". New rows with ID -1 or 0 then match nothing.
            if (allowEdit <= 0) //不允许表格编辑，只修改注释的字段,注释同些
            {
                ret = string.Format("update {0} set {1} where ID={2};", tableName, updateFieldVal, ID);
            }

            // With edit permission, the MERGE template receives the table, ID, escaped GIS code,
            // the update clause and the insert clause.
            if (allowEdit > 0)       //允许编辑整个表格
                ret = string.Format(mergeSql, tableName, ID, GisLayer, EscapeSql(GisCode), updateString, insertUpdateString);

            return ret;
        }

        #endregion

        /// <summary>
        /// 转义sql字符串常量中的单引号
        /// </summary>
        private static string EscapeSql(object value)
        {
            // A null value becomes an empty string, and each quote is doubled, so "a'b" becomes
            // "a''b".
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 判断路径是否位于指定目录之下
        /// </summary>
        private static bool IsUnderFolder(string baseFolder, string path)
        {
            // The trailing separator stops "C:\Up" from matching "C:\Upload\x". GetFullPath
            // resolves ".." segments, and the comparison ignores case.
            string fullBase = Path.GetFullPath(baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 判断是否为逗号分隔的数字ID列表
        /// </summary>
        private static bool IsIdList(string ids)
        {
            // Every piece must parse as a long. "3,7" passes, "-3" passes, and "" or "1,,2" fails
            // because of the empty piece.
            foreach (string id in ids.Split(','))
            {
                long tmp;
                if (!long.TryParse(id, out tmp))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
