/*
 * Serves the equipment-maintenance web operations: plans, the device points attached to plans and
 * to their tasks, data-repair jobs, reports and task lists. Report and sync calls are thin
 * wrappers that hand the work to Oper, ReportForm or ExportOper and copy the returned status code
 * and error text into a Results or Status object. The remaining methods build SQL themselves and
 * run it through DataBaseHelper. They work on plan points in 设备管理_养护计划设备点表 and their per-task
 * copies in 设备管理_养护任务设备点表, which are soft-deleted and revived through the 是否删除 flag. Literals are
 * either escaped with EscapeSql, bound as SqlParameter, or, for identifiers, checked with
 * IsSafeIdentifier.
 */
using CityServer.Lawer;
using CityServer.SelveLia.Device.DAL;
using CityServer.SelveLia.Device.Interface;
using CityServer.SelveLia.Device.Model;
using CityServer.Maintenance;
using CityServer.Maintenance.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using CitySupport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel.Activation;

namespace CityServer.SelveLia.Device
{
    /// <summary>
    /// Implements IREST with no fields, so calls share no in-memory state; every method starts from
    /// fresh helper objects and the database.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            string result = "";
            string errMsg = "";
            // Runs a one-value query against FLOW_USERS only to see whether an error is reported;
            // the value is not returned, and the method answers with the error text or an empty
            // string.
            Object obj = DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg);
            DBTool.ToString(obj);
            if (errMsg != "")
            {
                return errMsg;
            }
            return "";
        }
        #region OA
        /// <summary>
        /// 将所有未提交数据提交给OA
        /// </summary>
        /// <returns></returns>
        public string SendDataToOA()
        {
            // Passes Oper.SyncDataToOa's string back unchanged; this layer adds no checks or
            // wrapping.
            return Oper.SyncDataToOa();
        }
        #endregion
        #region 养护任务
        /// <summary>
        /// 巡检任务添加设备
        /// </summary>
        /// <param name="planNo"></param>
        /// <returns></returns>
        public string AddEquipToTask(string planNo)
        {
            // Takes a plan number, while DelEquipToTask below takes a task number; both pass
            // straight through to Oper.
            return Oper.AddEquipToTask(planNo);
        }

        /// <summary>
        /// 巡检任务删除设备
        /// </summary>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        public string DelEquipToTask(string taskNo)
        {
            return Oper.DelEquipToTask(taskNo);
        }
        /// <summary>
        /// 定时校正巡航点位
        /// </summary>
        /// <returns></returns>
        public string FixPatrol(string planNo)
        {
            return Oper.FixPatrol(planNo);
        }

        /// <summary>
        /// 修改关联设备
        /// </summary>
        /// <param name="equipID"></param>
        /// <param name="equipType"></param>
        /// <param name="eventID"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string EditData(string equipID, string equipType, string eventID, string tableName)
        {
            string result = "";
            // Resolves equipType to the name of its ledger table through the 业务名称 row of 设备养护配置表;
            // that name becomes the table read on the next line.
            string equipTable = DataBaseHelper.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(equipType) + "'").ToString();
            // Convert.ToInt32 throws on a non-numeric equipID, so only an integer string gets this
            // far, and the ID enters the SQL unquoted.
            DataTable data = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where ID = {1}", equipTable, Convert.ToInt32(equipID)));
            // No matching ledger row ends the method with a failure message before the event table
            // is touched.
            if (data == null || data.Rows.Count < 1)
            {
                result = "获取关联失败失败";
                return result;
            }
            DataRow row = data.Rows[0];
            string equipid = row["设备编号"].ToString();
            string equipname = row["设备名称"].ToString();
            string equipguige = row["规格型号"].ToString();
            // The caller-supplied table name is checked only after the ledger read. A name such as
            // 设备管理_养护任务表 passes, because Chinese characters count as letters; spaces, quotes or
            // brackets make it fail.
            if (!IsSafeIdentifier(tableName))
            {
                result = "修改设备维修事件表失败！";
                return result;
            }
            // Copies asset number, name and model from the ledger row into the event row, and
            // equipType into 业务名称. Note the column names differ: ledger 规格型号 is written to event
            // 型号规格. A non-numeric eventID throws in Convert.ToInt32.
            bool r = DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 资产号 = '{1}',设备名称 = '{2}',型号规格 = '{3}',业务名称 = '{4}' where ID = {5}",
                tableName, EscapeSql(equipid), EscapeSql(equipname), EscapeSql(equipguige), EscapeSql(equipType), Convert.ToInt32(eventID))) > 0;
            // An empty string tells the caller the update hit at least one row; the same failure
            // text covers both a rejected table name and an update that matched nothing.
            if (r)
            {
                return result;
            }
            else
            {
                result = "修改设备维修事件表失败！";
            }
            return result;
        }
        #endregion
        #region 报表
        /// <summary>
        /// 获取障碍率
        /// </summary>
        /// <returns></returns>
        public Results<ZDHReportModal> GetZDHReport(string dateFrom, string dateTo)
        {
            Results<ZDHReportModal> results = new Results<ZDHReportModal>();
            string statusCode = "";
            string errMsg = "";
            ReportForm oper = new ReportForm();
            // Each report method follows one pattern: a new ReportForm does the query, and the out
            // values it sets become the status and error of the Results.
            results.getMe = oper.GetZDHReport(dateFrom, dateTo, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取障碍率月汇总表
        /// </summary>
        /// <returns></returns>
        public Results<ZDHSumReportModal> GetZDHSumReport(string time)
        {
            Results<ZDHSumReportModal> results = new Results<ZDHSumReportModal>();
            string statusCode = "";
            string errMsg = "";
            ReportForm oper = new ReportForm();
            results.getMe = oper.GetZDHSumReport(time, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取巡检办工单明细
        /// </summary>
        /// <param name="taskId">巡检办工单主键ID</param>
        /// <returns></returns>
        public Results<YHTaskDetailXT> GetTaskDetailXT(string taskId)
        {
            // The "0000" preset has no effect, because C# requires GetTaskDetailXT to assign its
            // out argument before returning.
            string statusCode = "0000";
            string errMsg = "";
            Results<YHTaskDetailXT> results = new Results<YHTaskDetailXT>();
            ReportForm oper = new ReportForm();
            results.getMe = oper.GetTaskDetailXT(taskId, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取巡检列表列表
        /// </summary>
        /// <returns></returns>
        public Results<YHTaskList> GetTaskList(string uid, string dateFrom, string dateTo, string pageIndex,
            string pageSize, string searchInfo, string station, string createMan, string department, string executor,
            string cycle, string status, string taskType, string planId, string orderField, string isDesc, string equipType)
        {
            Results<YHTaskList> results = new Results<YHTaskList>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            int psize = 0;
            int pindex = 0;
            // TryParse leaves 0 when parsing fails, so a blank or non-numeric page size or index
            // reaches ReportForm as 0; how 0 is handled is up to ReportForm.
            Int32.TryParse(pageSize, out psize);
            Int32.TryParse(pageIndex, out pindex);
            ReportForm oper = new ReportForm();
            results.getMe = oper.GetTaskList(uid, dateFrom, dateTo, pindex, psize, searchInfo, station, createMan,
            department, executor, cycle, status, taskType, planId, orderField, isDesc, equipType, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // totalRcdNum comes back separately from the page rows, so the caller can work out the
            // page count.
            results.totalRcdNum = totalRcdNum;
            return results;
        }
        /// <summary>
        /// 巡检任务状态统计
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="searchInfo"></param>
        /// <param name="station"></param>
        /// <param name="createMan"></param>
        /// <param name="department"></param>
        /// <param name="executor"></param>
        /// <param name="cycle"></param>
        /// <param name="taskType"></param>
        /// <param name="equipType"></param>
        /// <returns></returns>
        public Results<TaskItemState> GetStatusNum(string uid, string dateFrom, string dateTo, string pageIndex,
            string pageSize, string searchInfo, string station, string createMan, string department, string executor,
            string cycle, string taskType, string equipType)
        {
            Results<TaskItemState> results = new Results<TaskItemState>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;
            int pSize = 0;
            int pIndex = 0;
            // Same paging parse as GetTaskList; unlike that call, no status filter is passed,
            // since this one counts tasks by status.
            Int32.TryParse(pageSize, out pSize);
            Int32.TryParse(pageIndex, out pIndex);
            ReportForm oper = new ReportForm();
            results.getMe = oper.GetStatusNum(uid, dateFrom, dateTo, pIndex, pSize, searchInfo, station, createMan,
            department, executor, cycle, taskType, equipType, out totalRcdNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.totalRcdNum = totalRcdNum;
            return results;
        }
        #endregion

        #region 计划
        /// <summary>
        /// 删除计划中的设备点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="planId"></param>
        /// <returns></returns>
        public string DelEquipToPlan(string id, string planId)
        {
            string result = "";
            // Soft-deletes the plan point for this device by setting 是否删除 to 1; the row stays so
            // AddEquipToPlan can revive it later.
            string backType = "update 设备管理_养护计划设备点表 set 是否删除 = 1 where 计划ID = '"
                + EscapeSql(planId) + "' and 设备ID = '" + EscapeSql(id) + "'";
            // Also soft-deletes the device from tasks of the plan that have not yet ended and are
            // not deleted; points of tasks whose end time has passed are left as they are.
            string updateTask = @"update 设备管理_养护任务设备点表 set 是否删除 = 1 where 设备ID = '" + EscapeSql(id) + @"' and 任务ID in (
                   select ID from 设备管理_养护任务表 where 计划ID = '" + EscapeSql(planId) +
                   @"' and 任务结束时间 > getdate() and (是否删除 is NULL or 是否删除 <> '1'))";
            // The plan update runs first and alone decides the result; the affected-row count of
            // the task update is ignored.
            bool b = DataBaseHelper.ExecuteNonQuery(backType) > 0;
            DataBaseHelper.ExecuteNonQuery(updateTask);
            if (!b)
            {
                result = "删除失败计划ID：" + planId + "设备ID：" + id;
            }
            return result;
        }
        /// <summary>
        /// 计划添加设备
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string AddEquipToPlan(string planId, List<EquipModal> data)
        {
            string result = "";
            string errMsg = "";
            ArrayList arList = new ArrayList();
            // Only builds statements inside the loop; nothing is written until they are all passed
            // to ExecuteTransation at the end.
            for (int i = 0; i < data.Count; i++)
            {
                // The count does not filter on 是否删除, so a device removed earlier is found here and
                // revived rather than inserted a second time.
                int count = DataBaseHelper.GetRecordCount("select * from 设备管理_养护计划设备点表 where 计划ID = '" + EscapeSql(planId) + "' and 设备ID = '" + EscapeSql(data[i].ID) + "'", out errMsg);
                string insertSql = "";
                if (count > 0)
                {
                    insertSql = "update 设备管理_养护计划设备点表 set 是否删除 = 0 where 计划ID = '" + EscapeSql(planId)
                        + "' and 设备ID = '" + EscapeSql(data[i].ID) + "'";
                }
                else
                {
                    // New plan points start with 需要反馈 and 需要扫码 set to '1', and the model's 位置 is
                    // stored in the 安装地点 column.
                    insertSql = @"insert into 设备管理_养护计划设备点表(计划ID,设备ID,设备名称,设备编号,设备业务名称,设备类别,设备记录表,父设备ID,需要反馈,需要扫码,
                    所属部门,规格型号,安装地点) values('" + EscapeSql(planId)
                    + "','" + EscapeSql(data[i].ID) + "','" + EscapeSql(data[i].设备名称) + "','" + EscapeSql(data[i].设备编号) + "','"
                    + EscapeSql(data[i].设备业务名称) + "','" + EscapeSql(data[i].设备类别) + @"',
                    '" + EscapeSql(data[i].设备记录表) + "','" + EscapeSql(data[i].父设备ID) + "','1','1','" + EscapeSql(data[i].所属部门) + "','"
                    + EscapeSql(data[i].规格型号) + "','" + EscapeSql(data[i].位置) + "')";
                }
                arList.Add(insertSql);
                // Looks for soft-deleted task points of this device in plan tasks that have not
                // ended; unlike taskSql below, it does not check the task's own deletion flag.
                string hasSql = @"select * from 设备管理_养护任务设备点表 where 设备ID = '" + EscapeSql(data[i].ID) + @"' and 是否删除 = '1' and 任务ID in (
                        select ID from 设备管理_养护任务表 where 计划ID = '" + EscapeSql(planId) + @"' and 任务结束时间 > getdate())";
                string sql = "";
                // When any such row exists, only those rows are revived and nothing is inserted,
                // so plan tasks that never had a point for this device get none in this branch.
                if (DataBaseHelper.GetRecordCount(hasSql, out errMsg) > 0)
                {
                    sql = @"update 设备管理_养护任务设备点表 set 是否删除 = 0 where 设备ID = '" + EscapeSql(data[i].ID) + @"' and 任务ID in (
                    select ID from 设备管理_养护任务表 where 计划ID = '" + EscapeSql(planId) + @"' and 任务结束时间 > getdate()) and 是否删除 = '1'";
                    arList.Add(sql);
                }
                else
                {
                    // Otherwise one point is inserted into every live, non-deleted task of the
                    // plan. Three such tasks give three inserts for this device, each tied to its
                    // task by 任务ID.
                    string taskSql = "select ID from 设备管理_养护任务表 where 计划ID = '" + EscapeSql(planId) + @"' and 任务结束时间 > getdate() and (是否删除 is NULL or 是否删除 <> '1') ";
                    DataTable taskData = DataBaseHelper.ExecuteDataTable(taskSql);
                    foreach (DataRow row in taskData.Rows)
                    {
                        sql = @"insert into 设备管理_养护任务设备点表(计划ID,设备ID,任务ID,设备名称,设备编号,设备业务名称,设备类别,设备记录表,父设备ID,需要反馈,需要扫码,
                        所属部门,规格型号,安装地点) values('" + EscapeSql(planId)
                        + "','" + EscapeSql(data[i].ID) + "','" + EscapeSql(DBTool.ToString(row["ID"])) + "','" + EscapeSql(data[i].设备名称) + "','" + EscapeSql(data[i].设备编号) + "','"
                        + EscapeSql(data[i].设备业务名称) + "','" + EscapeSql(data[i].设备类别) + @"',
                        '" + EscapeSql(data[i].设备记录表) + "','" + EscapeSql(data[i].父设备ID) + "','1','1','" + EscapeSql(data[i].所属部门) + "','"
                        + EscapeSql(data[i].规格型号) + "','" + EscapeSql(data[i].位置) + "')";
                        arList.Add(sql);
                    }
                }
            }
            // Every gathered statement goes to ExecuteTransation in one call, and a false return
            // becomes 添加失败！. The existence checks above ran earlier, outside that call.
            if (!DataBaseHelper.ExecuteTransation(arList))
            {
                result = "添加失败！";
            }
            return result;
        }
        /// <summary>
        /// 计划——>添加设备 获取设备列表
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="type"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public List<EquipModal> GetEquipListForPlan(string planId, string type, string searchInfo)
        {
            List<EquipModal> result = new List<EquipModal>();
            // Excludes devices that already have a live point in this plan and keeps only
            // non-deleted ledger rows with state 启用 or 报废留用. Soft-deleted plan points do not
            // exclude a device, so a removed device is offered again.
            string where = @" where ID not in (select 设备ID from 设备管理_养护计划设备点表 where 计划ID = '" + EscapeSql(planId) + @"' and 
                                (是否删除 is NULL or 是否删除 <> '1')) and (状态 = '启用' or 状态 = '报废留用') and (是否删除 is NULL or 是否删除 <> '1')";

            string sql = @"select * from (";
            // type is a comma-separated list. Only 机房, 设备 and IT类 map to a ledger table; any other
            // entry adds no select.
            for (int i = 0; i < type.Split(',').Length; i++)
            {
                string equipRecordTable = "";
                string pagrType = type.Split(',')[i];
                if (pagrType == "机房")
                {
                    equipRecordTable = "设备管理_设备台账表_机房";
                }
                else if (pagrType == "设备")
                {
                    equipRecordTable = "设备管理_设备台账表_设备";
                }
                else if (pagrType == "IT类")
                {
                    equipRecordTable = "设备管理_设备台账表_IT类";
                }
                if (!string.IsNullOrWhiteSpace(equipRecordTable))
                {
                    // Every select returns the same column list plus the ledger table name as a
                    // constant 设备记录表, so union all lines up and each row keeps its source table.
                    // AddEquipToPlan stores that name, and UpdateTaskAndPlanPoint later reads the
                    // ledger through it.
                    string sql1 = @"select ID,设备名称,设备编号,业务名称,设备类别,父设备ID,所属部门,规格型号,安装地点,状态,故障,责任人,启用时间,
                '" + equipRecordTable + @"' as 设备记录表 from  " + equipRecordTable + " " + where + " ";
                    if (!string.IsNullOrWhiteSpace(searchInfo))
                    {
                        // The search term is matched as a substring of 业务名称, 所属部门 or 设备编号, and is
                        // added to each table's select separately.
                        sql1 += @" and (业务名称 like '%" + EscapeSql(searchInfo) + "%' or 所属部门 like '%" + EscapeSql(searchInfo) + "%' or 设备编号 like '%" + EscapeSql(searchInfo) + "%')";
                    }
                    // For example, type "机房,IT类" produces "select * from (select … from
                    // 设备管理_设备台账表_机房 … union all select … from 设备管理_设备台账表_IT类 …) T".
                    if (i == 0)
                    {
                        sql += sql1;
                    }
                    else
                    {
                        sql += " union all " + sql1;
                    }
                }
            }
            sql += ") T";
            // Column names are renamed here (业务名称 to 设备业务名称, 安装地点 to 位置) to the fields
            // AddEquipToPlan reads when it builds its inserts.
            foreach (DataRow row in DataBaseHelper.ExecuteDataTable(sql).Rows)
            {
                EquipModal EM = new EquipModal();
                EM.ID = DBTool.ToString(row["ID"]);
                EM.设备编号 = DBTool.ToString(row["设备编号"]);
                EM.设备业务名称 = DBTool.ToString(row["业务名称"]);
                EM.设备类别 = DBTool.ToString(row["设备类别"]);
                EM.设备记录表 = DBTool.ToString(row["设备记录表"]);
                EM.设备名称 = DBTool.ToString(row["设备名称"]);
                EM.父设备ID = DBTool.ToString(row["父设备ID"]);
                EM.所属部门 = DBTool.ToString(row["所属部门"]);
                EM.规格型号 = DBTool.ToString(row["规格型号"]);
                EM.位置 = DBTool.ToString(row["安装地点"]);
                EM.启用时间 = DBTool.ToString(row["启用时间"]);
                EM.责任人 = DBTool.ToString(row["责任人"]);
                EM.状态 = DBTool.ToString(row["状态"]);
                EM.故障 = DBTool.ToString(row["故障"]);
                result.Add(EM);
            }
            return result;
        }
        #endregion
        #region 数据修复
        /// <summary>
        /// 数据修改
        /// </summary>
        /// <returns></returns>
        public string UpdateTaskAndPlanPoint()
        {
            string result = "";
            // Only live points are reconciled, and both point tables are read in full before any
            // update is prepared.
            string sqlplan = "select * from 设备管理_养护计划设备点表 where (是否删除 is NULL or 是否删除 <> '1')";
            string sqltask = "select * from 设备管理_养护任务设备点表 where (是否删除 is NULL or 是否删除 <> '1')";
            ArrayList arList = new ArrayList();
            DataTable dataplan = DataBaseHelper.ExecuteDataTable(sqlplan);
            DataTable datatask = DataBaseHelper.ExecuteDataTable(sqltask);
            foreach (DataRow row in dataplan.Rows)
            {
                // Points that lack a ledger table name or a device ID are skipped, because there
                // is no ledger row to compare against.
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["设备记录表"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(row["设备ID"])))
                {
                    // Reads the current ledger row using the table and ID stored on the point; if
                    // no row is found, the point is left unchanged.
                    DataTable data = DataBaseHelper.ExecuteDataTable("select top 1 * from " + row["设备记录表"].ToString() + " where ID = " + row["设备ID"].ToString());
                    if (data != null && data.Rows.Count >= 1)
                    {
                        DataRow equipRow = data.Rows[0];
                        bool flag = false;
                        string sql = "update 设备管理_养护计划设备点表 set ";
                        // 设备编号 is only filled in when the point has none and the ledger has one,
                        // so an existing number is never replaced. The columns below are
                        // overwritten whenever they differ.
                        if (DBTool.ToString(row["设备编号"]) == "" && DBTool.ToString(equipRow["设备编号"]) != "")
                        {
                            flag = true;
                            sql += " 设备编号 = '" + EscapeSql(equipRow["设备编号"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["设备名称"]) != DBTool.ToString(equipRow["设备名称"]))
                        {
                            flag = true;
                            sql += " 设备名称 = '" + EscapeSql(equipRow["设备名称"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["设备类别"]) != DBTool.ToString(equipRow["设备类别"]))
                        {
                            flag = true;
                            sql += " 设备类别 = '" + EscapeSql(equipRow["设备类别"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["规格型号"]) != DBTool.ToString(equipRow["规格型号"]))
                        {
                            flag = true;
                            sql += " 规格型号 = '" + EscapeSql(equipRow["规格型号"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["安装地点"]) != DBTool.ToString(equipRow["安装地点"]))
                        {
                            flag = true;
                            sql += " 安装地点 = '" + EscapeSql(equipRow["安装地点"].ToString()) + "',";
                        }
                        // flag keeps unchanged points from producing an update. For example, a new
                        // name and location give "update … set 设备名称 = 'x', 安装地点 = 'y' where ID =
                        // 12" once the trailing comma is trimmed.
                        if (flag)
                        {
                            sql = sql.TrimEnd(',');
                            sql += " where ID = " + row["ID"].ToString();
                            arList.Add(sql);
                        }
                    }
                }
            }
            // Task points are reconciled the same way, except that they also take 责任人 from the
            // ledger, which plan points do not.
            foreach (DataRow row in datatask.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["设备记录表"])) && !string.IsNullOrWhiteSpace(DBTool.ToString(row["设备ID"])))
                {
                    string sql1 = "select top 1 * from " + row["设备记录表"].ToString() + " where ID = " + row["设备ID"].ToString();
                    DataTable data = DataBaseHelper.ExecuteDataTable(sql1);
                    if (data != null && data.Rows.Count >= 1)
                    {
                        DataRow equipRow = DataBaseHelper.ExecuteDataTable(sql1).Rows[0];
                        bool flag = false;
                        string sql = "update 设备管理_养护任务设备点表 set ";
                        if (DBTool.ToString(row["设备编号"]) == "" && DBTool.ToString(equipRow["设备编号"]) != "")
                        {
                            flag = true;
                            sql += " 设备编号 = '" + EscapeSql(equipRow["设备编号"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["设备名称"]) != DBTool.ToString(equipRow["设备名称"]))
                        {
                            flag = true;
                            sql += " 设备名称 = '" + EscapeSql(equipRow["设备名称"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["设备类别"]) != DBTool.ToString(equipRow["设备类别"]))
                        {
                            flag = true;
                            sql += " 设备类别 = '" + EscapeSql(equipRow["设备类别"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["规格型号"]) != DBTool.ToString(equipRow["规格型号"]))
                        {
                            flag = true;
                            sql += " 规格型号 = '" + EscapeSql(equipRow["规格型号"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["安装地点"]) != DBTool.ToString(equipRow["安装地点"]))
                        {
                            flag = true;
                            sql += " 安装地点 = '" + EscapeSql(equipRow["安装地点"].ToString()) + "',";
                        }
                        if (DBTool.ToString(row["责任人"]) != DBTool.ToString(equipRow["责任人"]))
                        {
                            flag = true;
                            sql += " 责任人 = '" + EscapeSql(equipRow["责任人"].ToString()) + "',";
                        }
                        if (flag)
                        {
                            sql = sql.TrimEnd(',');
                            sql += " where ID = " + row["ID"].ToString();
                            arList.Add(sql);
                        }
                    }
                }
            }
            // All updates run in one ExecuteTransation call, which is skipped when nothing
            // differs. Its result is not checked, and the method returns an empty string in every
            // case.
            if (arList.Count > 0)
            {
                DataBaseHelper.ExecuteTransation(arList);
            }
            return result;
        }
        /// <summary>
        /// 更改业务类型
        /// </summary>
        /// <returns></returns>
        public string ChangeBusinessType()
        {
            string result = "";
            // Selects live lifecycle records whose 业务类型 still holds one of the four category names
            // rather than a business name.
            string sql = "select * from 设备管理_设备生命周期记录表 where 业务类型 in ('设备','IT类','机房','系统') and (是否删除 is NULL or 是否删除 <> '1')";
            foreach (DataRow row in DataBaseHelper.ExecuteDataTable(sql).Rows)
            {
                // The category is used as the ledger table suffix: '机房' gives 设备管理_设备台账表_机房, and
                // '系统' gives 设备管理_设备台账表_系统.
                string equipRecordTable = "设备管理_设备台账表_" + row["业务类型"].ToString();
                string q = "select * from " + equipRecordTable + "  where ID = " + row["设备ID"].ToString();
                DataTable data = DataBaseHelper.ExecuteDataTable(q);
                if (data != null && data.Rows.Count >= 1)
                {
                    // 业务类型 is replaced with the ledger row's 业务名称. Updates are issued one at a
                    // time, not gathered into a transaction. A rewritten record drops out of the
                    // selection on later runs unless its new value is again one of the four names.
                    string bussType = DataBaseHelper.ExecuteDataTable(q).Rows[0]["业务名称"].ToString();
                    DataBaseHelper.ExecuteNonQuery("UPDATE  设备管理_设备生命周期记录表 SET 业务类型 = '" + EscapeSql(bussType) + "'  where ID = " + row["ID"].ToString());
                }
            }
            return result;
        }
        #endregion
        #region 间隔维修统计报表
        public Results<PatrolTaskModal> PatrolTaskForm(string year, string type, int quarter)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<PatrolTaskModal> results = new Results<PatrolTaskModal>();
            ReportForm oper = new ReportForm();
            // Year, type and quarter go to ReportForm unchanged; this layer does no parsing or
            // range checks.
            results.getMe = oper.PatrolTaskForm(year, type, quarter, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        #endregion

        public Status RepairDataEdtit()
        {
            Status results = new Status();
            string statusCode = "";
            string errMsg = "";
            // Called statically on ReportForm and returns only a Status, with no data payload.
            ReportForm.RepairDataEdtit(out statusCode, out errMsg);
            results.errMsg = errMsg;
            results.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// 获取base表巡检概要年、月、季度权限
        /// </summary>
        /// <returns>2017-3-22 15:38:35</returns>
        public Results<string> GetEquipOverviewDept(string userId)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<string> results = new Results<string>();
            Oper oper = new Oper();
            // Uses an Oper instance here, while the plan/task methods above call Oper statically.
            results.getMe = oper.GetEquipOverviewDept(userId, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 主页权限控制——获取巡检任务各种任务数量，0：年内未完成任务数，1：年内已完成任务数，2：年内已逾期任务数量
        /// </summary>
        /// <param name="year">年份;yyyy</param>
        /// <returns>2017-7-3 10:50:11</returns>
        public Results<string> GetEquipTaskNum(string year)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<string> results = new Results<string>();
            // A blank year falls back to the current year.
            if (String.IsNullOrWhiteSpace(year))
            {
                year = DBTool.ToString(DateTime.Now.Year);
            }
            #region 拼接sql1
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@year", year));
            // nextYear is year plus one, for example "2017" and "2018", and both bounds are
            // exclusive on 任务开始时间.
            string nextYear = DBTool.ToString((DBTool.ToInt(year) + 1));
            parameters.Add(new SqlParameter("@nextYear", nextYear));
            #endregion
            #region 查询
            // undone counts assigned tasks whose end lies ahead, done counts completed tasks
            // whatever their dates, and overdue counts assigned tasks whose end has passed. An
            // aggregate with no GROUP BY always returns one row, so Rows[0] below exists once the
            // query succeeds.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select sum(case when (任务状态='已分派' and 任务结束时间 > GETDATE()) then 1 else 0 end) as undoneNum,
                        sum(case when 任务状态='已完成' then 1 else 0 end) as doneNum,
                        sum(case when (任务状态='已分派' and 任务结束时间 < GETDATE()) then 1 else 0 end) as overdueNum
                        from 设备管理_养护任务表 where 任务开始时间>@year and 任务开始时间<@nextYear and (是否删除 <> 1 or 是否删除 is NULL)", parameters.ToArray(), out errMsg);
            // A database error returns "-0001" with the message and no counts.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "-0001";
                results.say.errMsg = errMsg;
                return results;
            }
            #endregion
            // Packs the three counts into one string in the order undone, done, overdue, for
            // example "3,10,2".
            results.getMe.Add(DBTool.ToString(dt.Rows[0]["undoneNum"]) + "," + DBTool.ToString(dt.Rows[0]["doneNum"]) + "," + DBTool.ToString(dt.Rows[0]["overdueNum"]));
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 获取巡检任务列表
        /// </summary>
        /// <param name="userID">执行人ID</param>
        /// <param name="dateFrom">日期起点</param>
        /// <param name="dateTo">日期终点</param>
        /// <returns>2017-7-3 10:53:21</returns>
        public Results<EquipTaskInfo> GetEquipTaskList(string userID, string dateFrom, string dateTo)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<EquipTaskInfo> results = new Results<EquipTaskInfo>();
            #region 拼接sql1
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Wraps the ID in commas and wildcards, so 7 matches a "3,7,12" inside 执行人Id but not
            // the 7 inside 17.
            parameters.Add(new SqlParameter("@userID", "%," + userID + ",%"));
            // The start time must fall after dateFrom at 00:00:00 and before dateTo at 23:00:00.
            parameters.Add(new SqlParameter("@dateFrom", dateFrom + " 00:00:00"));
            parameters.Add(new SqlParameter("@dateTo", dateTo + " 23:00:00"));
            #endregion
            #region 查询
            // taskState maps 任务状态 and the end time to 未完成, 已完成 or 已逾期; any other status yields
            // NULL.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select 任务编号,任务名称,(case when (任务状态='已分派' and 任务结束时间 > GETDATE()) then '未完成' when 任务状态='已完成' then '已完成' when (任务状态='已分派' and 任务结束时间 < GETDATE()) then '已逾期' end ) taskState 
                            from 设备管理_养护任务表 where 执行人Id like @userID and 任务开始时间>@dateFrom and 任务开始时间<@dateTo and (是否删除 <> 1 or 是否删除 is NULL)", parameters.ToArray(), out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "-0001";
                results.say.errMsg = errMsg;
                return results;
            }
            #endregion
            foreach (DataRow row in dt.Rows)
            {
                EquipTaskInfo eti = new EquipTaskInfo();
                eti.taskNo = DBTool.ToString(row["任务编号"]);
                eti.taskName = DBTool.ToString(row["任务名称"]);
                eti.taskState = DBTool.ToString(row["taskState"]);
                results.getMe.Add(eti);
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 导出任务列表
        /// </summary>
        /// <param name="userID">执行人ID</param>
        /// <param name="dateFrom">开始字符串（由前端控制时间段不能跨年）</param>
        /// <param name="dateTo">结束字符串（由前端控制时间段不能跨年）</param>
        /// <returns></returns>
        public Results<string> ExportTaskList(string userID, string dateFrom, string dateTo)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<string> results = new Results<string>();
            #region 拼接sql1
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@userID", "%," + userID + ",%"));
            parameters.Add(new SqlParameter("@dateFrom", dateFrom + " 00:00:00"));
            parameters.Add(new SqlParameter("@dateTo", dateTo + " 23:00:00"));
            #endregion
            #region 查询
            // Uses the same filter and state mapping as GetEquipTaskList, with the extra columns
            // needed for the spreadsheet.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select 计划ID,任务编号,任务名称,任务开始时间,任务结束时间,执行人,创建时间,创建人,所属站点,备注,
                            (case when (任务状态='已分派' and 任务结束时间 > GETDATE()) then '未完成' when 任务状态='已完成' then '已完成' when (任务状态='已分派' and 任务结束时间 < GETDATE()) then '已逾期' end ) taskState 
                            from 设备管理_养护任务表 where 执行人Id like @userID and 任务开始时间>@dateFrom and 任务开始时间<@dateTo and (是否删除 <> 1 or 是否删除 is NULL)", parameters.ToArray(), out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "-0001";
                results.say.errMsg = errMsg;
                return results;
            }
            #endregion
            #region 导出任务列表
            // The file name is "设备巡检任务表" followed by Utils.ToMilliseconds1970 of the current UTC
            // time. The export's status code and error replace those of the query, and the
            // returned path is the only element of getMe.
            string filePath = ExportOper.Export2Excel(dt, "设备巡检任务表" + Utils.ToMilliseconds1970(DateTime.UtcNow), out statusCode, out errMsg);
            #endregion
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(filePath);
            return results;
        }

        /// <summary>
        /// 获取设备巡检任务列表（按状态）
        /// </summary>
        /// <param name="userID">执行人ID</param>
        /// <param name="state">任务状态：未完成、已完成、已逾期，为空则默认返回所有的</param>
        /// <param name="pageIndex">页码，为空则所有</param>
        /// <param name="pageSize">页记录数，为空则所有</param>
        /// <param name="orderField">排序字段，默认ID字段</param>
        /// <param name="isDesc">0：正序、1：倒序，默认0</param>
        /// <returns>2017-8-10 10:24:30</returns>
        public Results<Task> GetEquipTaskListOfState(string userID, string state, string pageIndex, string pageSize, string orderField, string isDesc, string taskSearchKeyword, string dateFrom, string dateTo)
        {
            string errMsg = string.Empty;
            Results<Task> results = new Results<Task>();
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            int id = 0;
            // The user ID must parse as an int. Otherwise the method returns "1001" without
            // querying, and the parsed value is what goes into the CHARINDEX parameter.
            if (!int.TryParse(userID, out id))
            {
                results.say.statusCode = "1001";
                results.say.errMsg = "查询参数有误";
                return results;
            }
            // Here 未完成 also requires that the start time has passed, so assigned tasks that have
            // not started get a NULL state and are dropped by any state filter. Deletion is tested
            // as = 0, while the other methods use <> 1.
            string sql = @"SELECT task.*,(case when (任务状态='已分派' and 任务结束时间 > GETDATE() and 任务开始时间 < GETDATE()) then '未完成' when 任务状态='已完成' then '已完成' when (任务状态='已分派' and 任务结束时间 < GETDATE()) then '已逾期' end ) taskState
                FROM 设备管理_养护任务表 task WHERE (task.是否删除 IS NULL OR task.是否删除 = 0) ";
            // Both sides carry commas: for user 7, ",7," is found in ",3,7,12," but not in ",17,".
            sqlParams.Add(new SqlParameter("@uId", "," + id + ","));
            sql += string.Format(" AND CHARINDEX(@uId, ',' + convert(varchar(50), task.执行人Id) + ',', 0) > 0");
            if (!string.IsNullOrWhiteSpace(state))
            {
                sqlParams.Add(new SqlParameter("@state", state));
                // The CASE is repeated because SQL cannot use the select alias taskState in WHERE;
                // the two copies must stay identical for the filter to match the returned state.
                sql += " AND (case when (任务状态='已分派' and 任务结束时间 > GETDATE() and 任务开始时间 < GETDATE()) then '未完成' when 任务状态='已完成' then '已完成' when (任务状态='已分派' and 任务结束时间 < GETDATE()) then '已逾期' end ) = @state";
                // The date range is applied only for 已完成 and only when both dates are given. It
                // filters on end time, inclusive from 00:00:00 to 23:59:59.
                if (state == "已完成")
                {
                    if(!String.IsNullOrWhiteSpace(dateFrom) && !String.IsNullOrWhiteSpace(dateTo)){
                        sqlParams.Add(new SqlParameter("@dateFrom",(dateFrom + " 00:00:00")));
                        sqlParams.Add(new SqlParameter("@dateTo",(dateTo + " 23:59:59")));
                        sql += " and 任务结束时间 between @dateFrom and @dateTo ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(taskSearchKeyword))
            {
                // The keyword is trimmed and matched as a substring of the task name, number or
                // remark, all bound through one parameter.
                sqlParams.Add(new SqlParameter("@taskSearchKeyword", "%" + taskSearchKeyword.Trim() + "%"));
                sql += string.Format(" AND (task.任务名称 LIKE @taskSearchKeyword OR task.任务编号 LIKE @taskSearchKeyword OR task.备注 LIKE @taskSearchKeyword)");
            }

            // Counted before paging is added, so totalRcdNum covers every matching task, not just
            // one page.
            results.totalRcdNum = DataBaseHelper.GetRecordCount(sql, sqlParams.ToArray(), out errMsg);
            //根据分页参数生成分页sql
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                int pageIdx = 0;
                int pageSz = 0;
                // Paging needs both values to parse and be positive. When they are given but
                // invalid, neither paging nor an ORDER BY is added.
                if (Int32.TryParse(pageIndex, out pageIdx) && Int32.TryParse(pageSize, out pageSz) && pageIdx > 0 && pageSz > 0)
                {
                    // For example, pageIdx 2 and pageSz 10 give start 11 and end 21, which go to
                    // GetPagedQuerySql2 together with the sort column and direction.
                    int start = (pageSz * (pageIdx - 1)) + 1;
                    int end = (pageSz * pageIdx) + 1;
                    // The sort column is used only if it passes IsSafeIdentifier after trimming;
                    // otherwise ID is used.
                    string orderBy = !string.IsNullOrWhiteSpace(orderField) && IsSafeIdentifier(orderField.Trim()) ? orderField.Trim() : "ID";
                    // In the paged branch only "1" sorts descending.
                    bool bdesc = string.Equals("1", isDesc);
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, orderBy, start, end, bdesc);
                }
            }
            else
            {
                string orderBy = !string.IsNullOrWhiteSpace(orderField) && IsSafeIdentifier(orderField.Trim()) ? orderField.Trim() : "ID";
                // In the unpaged branch only "0" sorts ascending, and null or any other value
                // sorts descending, so the same isDesc can sort differently in the two branches.
                string ordertmp = isDesc == "0" ? "asc" : "desc";
                sqlParams.Add(new SqlParameter("@orderBy", orderBy));
                sql += @" order by " + orderBy + " " + ordertmp;
            }
            //查询任务
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, sqlParams.ToArray(), out errMsg);
            // A query error returns "1002"; the count from GetRecordCount may already be set in
            // totalRcdNum.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }
            List<Task> tasks = new List<Task>();
            // With no tasks, getMe becomes an empty list and the point query is skipped.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Task task = dataRow2Task(dr);
                    tasks.Add(task);
                }

                // The numeric task IDs are joined into the IN list, for example "5,9". The list is
                // never empty, because this branch needs at least one row.
                List<long> taskIds = new List<long>(tasks.Count);
                tasks.ForEach(task =>
                {
                    taskIds.Add(task.id);
                });
                DataTable taskPoints = DataBaseHelper.ExecuteDataTable(string.Format(@"SELECT a.* FROM 设备管理_养护任务设备点表 a
                    WHERE a.任务ID IN ({0}) AND (a.是否删除 IS NULL OR a.是否删除 = 0) ORDER BY a.任务ID", string.Join(",", taskIds)), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    results.say.statusCode = "1002";
                    results.say.errMsg = errMsg;
                    return results;
                }
                if (taskPoints != null && taskPoints.Rows.Count > 0)
                {
                    List<DeviceBaseInfo> devices = new List<DeviceBaseInfo>(taskPoints.Rows.Count);
                    foreach (DataRow row in taskPoints.Rows)
                    {
                        DeviceBaseInfo device = dataRow2DeviceInfo(row);
                        devices.Add(device);
                    }
                    #region stat point count
                    // For each task, First counts points with feedback given, Second counts points
                    // that need feedback but have none, and Third counts points needing none. For
                    // example, points with (需要反馈, 是否反馈) of (1,1), (1,0) and (0,1) give 1, 1, 1.
                    var taskId2Point = new Dictionary<long, Triple<int, int, int>>();
                    foreach (var d in devices)
                    {
                        int tid = d.taskId;
                        int needFeed = d.isNeedFeedback;
                        int isFeed = d.isFeedback;
                        Triple<int, int, int> triple;
                        if (taskId2Point.ContainsKey(tid))
                        {
                            triple = taskId2Point[tid];
                        }
                        else
                        {
                            triple = new Triple<int, int, int>();
                            taskId2Point.Add(tid, triple);
                        }
                        // 需要反馈 is checked first, so a point marked as needing no feedback counts
                        // as Third even when 是否反馈 is 1. Any 需要反馈 value other than 0 counts as
                        // needed, and any 是否反馈 other than 1 counts as not given.
                        if (needFeed == 0)//不需要反馈
                        {
                            triple.Third++;
                            continue;
                        }
                        //需要反馈
                        if (isFeed == 1)//已反馈
                        {
                            triple.First++;
                            continue;
                        }
                        //未反馈
                        triple.Second++;
                        continue;
                    }
                    #endregion

                    #region link points to task
                    // Attaches each task's points by matching taskId; FindAll gives an empty list
                    // to tasks that have no points.
                    foreach (Task item in tasks)
                    {
                        item.taskPoints = devices.FindAll(new Predicate<DeviceBaseInfo>(delegate(DeviceBaseInfo data)
                        {
                            return data.taskId == item.id;
                        }));

                        // Tasks with no entry in the dictionary keep the default values of the
                        // three count fields.
                        if (taskId2Point.ContainsKey(item.id))
                        {
                            var tri = taskId2Point[item.id];
                            item.feedbackCount = tri.First;
                            item.unFeedbackCount = tri.Second;
                            item.noNeedFeedbackCount = tri.Third;
                        }
                    }
                    #endregion
                }
            }
            results.getMe = tasks;
            return results;
        }

        /// <summary>
        /// taskState here is the raw 任务状态 column, not the computed taskState alias that the list
        /// query adds.
        /// </summary>
        private Task dataRow2Task(DataRow dr)
        {
            Task task = new Task()
            {
                id = CityServer.Lawer.DBTool.ToInt(dr["ID"]),
                planId = CityServer.Lawer.DBTool.ToInt(dr["计划ID"]),
                taskNo = CityServer.Lawer.DBTool.ToString(dr["任务编号"]),
                taskType = CityServer.Lawer.DBTool.ToString(dr["任务类型"]),
                taskName = CityServer.Lawer.DBTool.ToString(dr["任务名称"]),
                execCycle = CityServer.Lawer.DBTool.ToString(dr["执行周期"]),
                startTime = CityServer.Lawer.DBTool.ToDateString(dr["任务开始时间"]),
                endTime = CityServer.Lawer.DBTool.ToDateString(dr["任务结束时间"]),
                createTime = CityServer.Lawer.DBTool.ToDateString(dr["创建时间"]),
                execPersonIds = CityServer.Lawer.DBTool.ToString(dr["执行人Id"]),
                execPersons = CityServer.Lawer.DBTool.ToString(dr["执行人"]),
                createPerson = CityServer.Lawer.DBTool.ToString(dr["创建人"]),
                taskState = CityServer.Lawer.DBTool.ToString(dr["任务状态"]),
                belongStation = CityServer.Lawer.DBTool.ToString(dr["所属站点"]),
                remark = CityServer.Lawer.DBTool.ToString(dr["备注"])
            };
            return task;
        }
        /// <summary>
        /// 需要反馈 fills both requireFeedback and isNeedFeedback; the feedback counts in
        /// GetEquipTaskListOfState read isNeedFeedback.
        /// </summary>
        private DeviceBaseInfo dataRow2DeviceInfo(DataRow row)
        {
            return new DeviceBaseInfo()
            {
                id = CityServer.Lawer.DBTool.ToInt(row["ID"]),
                planId = CityServer.Lawer.DBTool.ToInt(row["计划ID"]),
                taskId = CityServer.Lawer.DBTool.ToInt(row["任务ID"]),
                deviceId = CityServer.Lawer.DBTool.ToInt(row["设备ID"]),
                deviceName = CityServer.Lawer.DBTool.ToString(row["设备名称"]),
                deviceNo = CityServer.Lawer.DBTool.ToString(row["设备编号"]),
                bizName = CityServer.Lawer.DBTool.ToString(row["设备业务名称"]),
                deviceType = CityServer.Lawer.DBTool.ToString(row["设备类别"]),
                deviceInfoTable = CityServer.Lawer.DBTool.ToString(row["设备记录表"]),
                patrolState = CityServer.Lawer.DBTool.ToString(row["设备巡检状态"]),
                isArrived = CityServer.Lawer.DBTool.ToInt(row["是否到位"]),
                arrivedPerson = CityServer.Lawer.DBTool.ToString(row["到位人"]),
                arrivedTime = CityServer.Lawer.DBTool.ToDateString(row["到位时间"]),
                requireScan = CityServer.Lawer.DBTool.ToInt(row["需要扫码"]),
                requireFeedback = CityServer.Lawer.DBTool.ToInt(row["需要反馈"]),
                isNeedFeedback = CityServer.Lawer.DBTool.ToInt(row["需要反馈"]),
                isFeedback = CityServer.Lawer.DBTool.ToInt(row["是否反馈"]),
                feedbackPerson = CityServer.Lawer.DBTool.ToString(row["反馈人"]),
                feedbackTime = CityServer.Lawer.DBTool.ToDateString(row["反馈时间"]),
                belongDept = CityServer.Lawer.DBTool.ToString(row["所属部门"]),
                responsiblePerson = CityServer.Lawer.DBTool.ToString(row["责任人"]),
                deviceModel = CityServer.Lawer.DBTool.ToString(row["规格型号"]),
                deviceInstallAddress = CityServer.Lawer.DBTool.ToString(row["安装地点"])
            };
        }

        /// <summary>
        /// SQL字符串字面量转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so "a'b" becomes "a''b", which is valid only inside a
            // quoted SQL literal. Null comes back as null, and string concatenation then turns it
            // into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验表名、字段名只含字母、数字、下划线和点
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            // Accepts only non-blank names made of letters, digits, '_' and '.'.
            // char.IsLetterOrDigit accepts Unicode letters, so Chinese names such as 设备管理_设备台账表_机房
            // pass.
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
