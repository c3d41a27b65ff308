// Written from its callers (053's REST and TaskOper): the maintenance plans (设备管理_养护计划模板表)
// and their devices (设备管理_养护计划设备点表), from which TaskOper makes the tasks.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CityServer.Maintenance.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;

namespace CityServer.Maintenance
{
    /// <summary>
    /// Instance and static methods are mixed here: GetPlanList, FetchPlanCycleList and
    /// GetYHPlanEquipmentList need an instance, and the rest are static. The class has no fields,
    /// so nothing is kept between calls. All database work goes through DataBaseHelper with
    /// parameters built by P.
    /// </summary>
    public class PlanOper
    {
        /// <summary>
        /// Builds a named query parameter by handing off to AccountOper.P, so every method here
        /// makes parameters the same way.
        /// </summary>
        private static DbPara P(string name, object value)
        {
            return AccountOper.P(name, value);
        }

        /// <summary>
        /// 计划列表；uid为"-1"时不按用户的站点限制，页码或页大小小于1时为全部
        /// </summary>
        public List<YHPlanList> GetPlanList(string uid, string dateFrom, string dateTo, int pageIndex, int pageSize, string searchInfo, string station, string createMan, string executor, string department,
            out int totalCount, out string status, out string errMsg)
        {
            // The outputs start at the success values ("0000", an empty message, zero rows), so
            // every return path leaves them set.
            totalCount = 0;
            status = "0000";
            errMsg = "";
            var list = new List<YHPlanList>();
            var paras = new List<DbPara>();
            // A plan counts as live when 是否删除 is null or anything but 1; the queries in this type
            // use the same test for plans, points and tasks.
            string sql = "select * from 设备管理_养护计划模板表 T where (T.是否删除 is null or T.是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                sql += " and (T.计划名称 like @info or T.计划编号 like @info or T.所属站点 like @info or T.创建人 like @info or T.执行人 like @info)";
                // The trimmed search text is wrapped in % for a contains match, and the one @info
                // parameter serves all five columns.
                paras.Add(P("info", "%" + searchInfo.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and T.所属站点 like @station";
                paras.Add(P("station", "%" + station.Trim() + "%"));
            }
            else if (uid != "-1" && !string.IsNullOrWhiteSpace(uid))
            {
                // 未指定站点时，限于用户计划所及的站点（如任务列表）
                Robot.ResultsEx<string> stations = MyPlan.FetchPlanStationList(uid, "");
                // A null result, or only blank names, leaves names empty; then no station clause
                // is added and the list is not narrowed at all.
                var names = stations == null ? new List<string>() : stations.getMe.Where(s => !string.IsNullOrEmpty(s)).ToList();
                if (names.Count > 0)
                {
                    // Adds one numbered parameter per station, joined with OR. For stations A and
                    // B this adds (T.所属站点 like @st0 or T.所属站点 like @st1) with the values %A% and
                    // %B%.
                    sql += " and (" + string.Join(" or ", names.Select((s, i) => "T.所属站点 like @st" + i)) + ")";
                    for (int i = 0; i < names.Count; i++) paras.Add(P("st" + i, "%" + names[i] + "%"));
                }
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                sql += " and T.创建人 like @creator";
                paras.Add(P("creator", "%" + createMan.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(executor))
            {
                sql += " and T.执行人 like @executor";
                paras.Add(P("executor", "%" + executor.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                // Keeps plans that have at least one live device point in exactly this department;
                // the department is matched whole, not with like.
                sql += " and T.ID in (select 计划ID from 设备管理_养护计划设备点表 where 所属部门 = @dept and (是否删除 is null or 是否删除 <> 1))";
                paras.Add(P("dept", department));
            }
            // The date bounds apply only when both are given, and both are inclusive on 计划开始时间; a
            // single bound on its own is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and T.计划开始时间 >= @from and T.计划开始时间 <= @to";
                paras.Add(P("from", dateFrom));
                paras.Add(P("to", dateTo));
            }
            // Newest plans come first, ordered by descending ID.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by T.ID desc", paras.ToArray());
            if (dt == null)
            {
                status = "1004";
                errMsg = "EX1004:获取计划列表失败，请联系DBA";
                return list;
            }
            // totalCount is taken before paging, so it is the full match count that a pager needs.
            totalCount = dt.Rows.Count;
            IEnumerable<DataRow> rows = dt.Rows.Cast<DataRow>();
            // Paging happens in memory after the full query. Page 3 with size 10 skips 20 rows and
            // takes 10; a zero or negative index or size returns every row.
            if (pageIndex > 0 && pageSize > 0) rows = rows.Skip((pageIndex - 1) * pageSize).Take(pageSize);
            foreach (DataRow dr in rows)
            {
                YHPlanList plan = new YHPlanList();
                plan.ID = DBTool.ToInt(dr["ID"]);
                plan.planNo = DBTool.ToString(dr["计划编号"]);
                plan.planName = DBTool.ToString(dr["计划名称"]);
                // A value that does not parse leaves the field at DateTime.MinValue, which
                // TryParse gives on failure, and the row is still returned.
                DateTime.TryParse(DBTool.ToDateString(dr["计划开始时间"]), out plan.startTime);
                DateTime.TryParse(DBTool.ToDateString(dr["计划结束时间"]), out plan.endTime);
                DateTime.TryParse(DBTool.ToDateString(dr["创建时间"]), out plan.createTime);
                plan.startMonth = DBTool.ToString(dr["StartMonth"]);
                plan.startWeek = DBTool.ToString(dr["StartWeek"]);
                plan.startWeekday = DBTool.ToString(dr["StartWeekday"]);
                plan.planCycle = DBTool.ToString(dr["执行周期"]);
                plan.planCycleId = DBTool.ToInt(dr["执行周期ID"]);
                // Leading and trailing commas are cut from the executor names.
                plan.executors = DBTool.ToString(dr["执行人"]).Trim(',');
                plan.executorIds = DBTool.ToString(dr["执行人ID"]);
                plan.creator = DBTool.ToString(dr["创建人"]);
                plan.station = DBTool.ToString(dr["所属站点"]);
                plan.remarks = DBTool.ToString(dr["备注"]);
                plan.sTime = DBTool.ToDateString(dr["计划开始时间"], "yyyy-MM-dd");
                plan.eTime = DBTool.ToDateString(dr["计划结束时间"], "yyyy-MM-dd");
                plan.cTime = DBTool.ToDateString(dr["创建时间"], "yyyy-MM-dd HH:mm:ss");
                // Lists the distinct device types of the plan's live points, joined with commas.
                // This line and the next add two queries for each returned row.
                plan.equipType = string.Join(",", PlanPoints(plan.ID).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["设备类别"])).Distinct());
                // historySum counts the live tasks generated from this plan.
                plan.historySum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from 设备管理_养护任务表 where 计划ID = @id and (是否删除 is null or 是否删除 <> 1)", P("id", plan.ID)));
                list.Add(plan);
            }
            return list;
        }

        private static DataTable PlanPoints(int planId)
        {
            // A failed query gives an empty DataTable, so callers can loop over Rows without a
            // null check.
            return DataBaseHelper.ExecuteDataTable("select * from 设备管理_养护计划设备点表 where 计划ID = @id and (是否删除 is null or 是否删除 <> 1) order by ID", P("id", planId)) ?? new DataTable();
        }

        /// <summary>
        /// 删除计划（标记删除）及其设备点
        /// </summary>
        public static Status DeletePlan(string planId)
        {
            Status ret = new Status { statusCode = "0000", errMsg = "" };
            // Accepts a comma-separated id list. Entries for which DBTool.ToInt gives zero or less
            // are dropped, and if none remain nothing is touched.
            var ids = (planId ?? "").Split(',').Select(s => DBTool.ToInt(s)).Where(i => i > 0).Cast<object>().ToArray();
            if (ids.Length == 0)
            {
                ret.statusCode = "1001";
                ret.errMsg = "计划ID不正确";
                return ret;
            }
            var paras = new List<DbPara>();
            // BuildWhereInSQL adds the id parameters to paras and returns their placeholders; the
            // same list serves both updates below.
            string inIds = DataBaseHelper.BuildWhereInSQL(ids, paras, "id");
            // Deletion only sets 是否删除. If not one plan row changes, the call fails and the points
            // are left as they were.
            if (DataBaseHelper.ExecuteNonQuery("update 设备管理_养护计划模板表 set 是否删除 = 1 where ID in (" + inIds + ")", paras.ToArray()) < 1)
            {
                ret.statusCode = "1004";
                ret.errMsg = "操作数据库失败，请联系数据库管理员DBA";
                return ret;
            }
            // The points of the listed plans are marked deleted next. The row count of this update
            // is not checked, and tasks already made from the plans are not touched.
            DataBaseHelper.ExecuteNonQuery("update 设备管理_养护计划设备点表 set 是否删除 = 1 where 计划ID in (" + inIds + ")", paras.ToArray());
            return ret;
        }

        /// <summary>
        /// 修改计划的名称、时间、执行人、备注及其月、周、周天
        /// </summary>
        public static Status EditPlan(EditTaskInfo editData)
        {
            Status ret = new Status { statusCode = "0000", errMsg = "" };
            // A null editData gives id 0. The id check then fails through short-circuit evaluation
            // before any field of editData is read.
            int id = editData == null ? 0 : DBTool.ToInt(editData.planId);
            DateTime s, e;
            // Start may equal end; a start after the end is rejected.
            if (id < 1 || !DateTime.TryParse(editData.startTime, out s) || !DateTime.TryParse(editData.endTime, out e) || s > e)
            {
                ret.statusCode = "1001";
                ret.errMsg = "计划ID或时间不正确";
                return ret;
            }
            // Dates are rewritten in one fixed format. A null name, remark, month, week or weekday
            // is written as an empty string, so it clears the stored value instead of keeping it.
            var paras = new List<DbPara> { P("name", editData.planName ?? ""), P("s", s.ToString("yyyy-MM-dd HH:mm:ss")), P("e", e.ToString("yyyy-MM-dd HH:mm:ss")), P("remark", editData.remarks ?? ""),
                P("month", editData.startMonth ?? ""), P("week", editData.startWeek ?? ""), P("weekday", editData.startWeekday ?? ""), P("id", id) };
            string set = "计划名称 = @name, 计划开始时间 = @s, 计划结束时间 = @e, 备注 = @remark, StartMonth = @month, StartWeek = @week, StartWeekday = @weekday";
            // Executors and cycle change only when given; a blank value keeps what is stored.
            if (!string.IsNullOrWhiteSpace(editData.executors))
            {
                set += ", 执行人 = @executors";
                paras.Add(P("executors", editData.executors));
            }
            if (!string.IsNullOrWhiteSpace(editData.planCycle))
            {
                set += ", 执行周期 = @cycle";
                paras.Add(P("cycle", editData.planCycle));
            }
            // The live-plan test makes a missing or deleted plan update zero rows, which is
            // reported as 1004.
            if (DataBaseHelper.ExecuteNonQuery("update 设备管理_养护计划模板表 set " + set + " where ID = @id and (是否删除 is null or 是否删除 <> 1)", paras.ToArray()) < 1)
            {
                ret.statusCode = "1004";
                ret.errMsg = "计划不存在或已删除";
            }
            return ret;
        }

        /// <summary>
        /// 用户可用的计划周期（巡检的周期表）
        /// </summary>
        public List<CycleInfo> FetchPlanCycleList(string userID)
        {
            Robot.ResultsEx<CycleInfo> cycles = MyPlan.FetchPlanCycleList(userID);
            // A null result from MyPlan becomes an empty list.
            return cycles == null ? new List<CycleInfo>() : cycles.getMe;
        }

        /// <summary>
        /// 计划的设备（idInfos："ID-业务名称"，逗号分隔）：台账中的设备，按业务的反馈配置决定是否需要反馈
        /// </summary>
        private static List<YHDevicePoint> DevicePoints(string idInfos, out string errMsg)
        {
            errMsg = "";
            var points = new List<YHDevicePoint>();
            // Blank entries between commas are skipped.
            foreach (string info in (idInfos ?? "").Split(',').Where(s => s.Trim() != ""))
            {
                // Splits at the first '-': "12-路灯" gives id 12 and business 路灯, and any later
                // dashes stay in the business name. With no dash, or a dash at the start, id is 0
                // and the entry fails.
                int i = info.IndexOf('-');
                int id = i > 0 ? DBTool.ToInt(info.Substring(0, i)) : 0;
                string biz = i > 0 ? info.Substring(i + 1) : "";
                var devices = id > 0 ? AccountOper.Devices(biz, " and ID = @id", P("id", id)) : new List<EquipInfo>();
                // One bad entry aborts the whole list: the method returns null with errMsg naming
                // that entry, and its callers stop before writing anything.
                if (devices.Count == 0)
                {
                    errMsg = "设备不存在：" + info;
                    return null;
                }
                EquipInfo d = devices[0];
                // The full ledger row is read only for 规格型号, using the table name that
                // AccountOper.Devices reported for the device.
                DataTable row = DataBaseHelper.ExecuteDataTable("select * from " + d.tableName + " where ID = @id", P("id", id));
                // The point needs feedback when its business has any row in 设备养护反馈配置表; scanning is
                // always required.
                bool hasFeedback = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from 设备养护反馈配置表 where 业务名称 = @biz", P("biz", biz))) > 0;
                // 规格型号 is left empty when the ledger row is missing or its table has no such
                // column.
                points.Add(new YHDevicePoint
                {
                    deviceID = id, deviceName = d.equipName, deviceNo = d.equipNo, bizName = biz, deviceType = d.equipType, deviceTable = d.tableName,
                    needFeedBack = hasFeedback ? 1 : 0, needScanCode = 1, dept = d.department, addr = d.address,
                    specModel = row != null && row.Rows.Count > 0 && row.Columns.Contains("规格型号") ? DBTool.ToString(row.Rows[0]["规格型号"]) : ""
                });
            }
            return points;
        }

        private static bool ReadPlanData(CreatePlanInfo data, Status ret, out DateTime start, out DateTime end)
        {
            // Both outputs are set first because short-circuiting can return before TryParse
            // assigns them.
            start = end = DateTime.MinValue;
            // The checks run in order: data present, a non-blank name, then two parsable times
            // with start not after end. Any failure writes 1001 into the caller's ret.
            if (data == null || string.IsNullOrWhiteSpace(data.planName) || !DateTime.TryParse(data.startTime, out start) || !DateTime.TryParse(data.endTime, out end) || start > end)
            {
                ret.statusCode = "1001";
                ret.errMsg = "计划名称或时间不正确";
                return false;
            }
            // Executor IDs are required here; executor names are not checked.
            if (string.IsNullOrWhiteSpace(data.userIDs))
            {
                ret.statusCode = "1001";
                ret.errMsg = "请指定执行人";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建养护计划及其设备点
        /// </summary>
        public static Status CreatePlan(CreatePlanInfo planData)
        {
            Status ret = new Status { statusCode = "0000", errMsg = "" };
            DateTime start, end;
            if (!ReadPlanData(planData, ret, out start, out end)) return ret;
            int cycleId = DBTool.ToInt(planData.cycleID);
            // The cycle must be a positive id that TaskOper.GetPlanCycleInfo can find.
            if (cycleId < 1 || TaskOper.GetPlanCycleInfo(cycleId) == null)
            {
                ret.statusCode = "1001";
                ret.errMsg = "周期不存在或已删除";
                return ret;
            }
            string err;
            // Devices are resolved before anything is written, so a bad device entry leaves no
            // plan behind.
            var points = DevicePoints(planData.idInfos, out err);
            if (points == null)
            {
                ret.statusCode = "1002";
                ret.errMsg = err;
                return ret;
            }
            // A given creator name wins; otherwise the name is looked up from creatorID.
            string creator = !string.IsNullOrWhiteSpace(planData.creatorName) ? planData.creatorName : CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(planData.creatorID));
            int planId;
            try
            {
                // Insert errors come back as 1004 with the exception message, and nothing else is
                // written in that case.
                planId = DataBaseHelper.InsertAndReturnID("设备管理_养护计划模板表",
                    P("计划名称", planData.planName), P("计划开始时间", start.ToString("yyyy-MM-dd HH:mm:ss")), P("计划结束时间", end.ToString("yyyy-MM-dd HH:mm:ss")),
                    P("StartMonth", planData.startMonth ?? ""), P("StartWeek", planData.startWeek ?? ""), P("StartWeekday", planData.startWeekday ?? ""),
                    P("执行周期", planData.cycleName ?? TaskOper.GetPlanCycleInfo(cycleId).Name), P("执行周期ID", cycleId),
                    P("执行人", planData.userNames ?? ""), P("执行人ID", "," + planData.userIDs.Trim(',') + ","),
                    P("创建时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), P("创建人", creator ?? ""), P("所属站点", planData.station ?? ""), P("备注", planData.remark ?? ""), P("是否删除", 0));
            }
            catch (Exception ex)
            {
                ret.statusCode = "1004";
                ret.errMsg = ex.Message;
                return ret;
            }
            // The plan number is built from the new ID padded to eight digits: ID 42 gives
            // JHYH00000042, and a longer ID is not cut.
            DataBaseHelper.ExecuteNonQuery("update 设备管理_养护计划模板表 set 计划编号 = @no where ID = @id", P("no", "JHYH" + planId.ToString("D8")), P("id", planId));
            // Points are inserted one at a time with no result check and no transaction, so a
            // failure partway leaves the plan with only the earlier points.
            foreach (var p in points)
            {
                DataBaseHelper.Insert("设备管理_养护计划设备点表", P("计划ID", planId), P("设备ID", p.deviceID), P("设备名称", p.deviceName ?? ""), P("设备编号", p.deviceNo ?? ""),
                    P("设备业务名称", p.bizName), P("设备类别", p.deviceType ?? ""), P("设备记录表", p.deviceTable), P("需要反馈", p.needFeedBack), P("需要扫码", p.needScanCode),
                    P("所属部门", p.dept ?? ""), P("规格型号", p.specModel ?? ""), P("安装地点", p.addr ?? ""), P("是否删除", 0));
            }
            // On success, errMsg carries the new plan ID rather than a message.
            ret.errMsg = planId.ToString();
            return ret;
        }

        /// <summary>
        /// 临时任务：不经计划，按给定的时间与执行人直接生成一个已分派的任务及其设备点
        /// </summary>
        public static Status CreateTempTask(CreatePlanInfo taskData)
        {
            Status ret = new Status { statusCode = "0000", errMsg = "" };
            DateTime start, end;
            // Runs the same checks as CreatePlan except the cycle, which is not required;
            // cycleName is only copied as text.
            if (!ReadPlanData(taskData, ret, out start, out end)) return ret;
            string err;
            var points = DevicePoints(taskData.idInfos, out err);
            if (points == null)
            {
                ret.statusCode = "1002";
                ret.errMsg = err;
                return ret;
            }
            string creator = !string.IsNullOrWhiteSpace(taskData.creatorName) ? taskData.creatorName : CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(taskData.creatorID));
            // The task has no plan (planId 0), is typed 临时 and starts as 已分派. Executor IDs are
            // stored with a comma on each side, as in CreatePlan, so "3,5" becomes ",3,5,".
            YHTask task = new YHTask
            {
                planId = 0, taskType = "临时", taskName = taskData.planName, startTime = start, endTime = end, taskCycle = taskData.cycleName ?? "",
                executors = taskData.userNames ?? "", executorIds = "," + taskData.userIDs.Trim(',') + ",", createTime = DateTime.Now, creator = creator ?? "",
                station = taskData.station ?? "", taskStatus = "已分派"
            };
            // insert2Db returns the new ID; zero or less means the task was not written, and this
            // failure uses code 0004.
            int taskId = task.insert2Db();
            if (taskId <= 0)
            {
                ret.statusCode = "0004";
                ret.errMsg = "任务生成失败";
                return ret;
            }
            // The ID is set on the object before the points and the task number are made, so later
            // calls on task see the stored ID.
            task.ID = taskId;
            foreach (var p in points)
            {
                // Each point is tied to the new task and to no plan.
                p.planId = 0;
                p.taskId = taskId;
                p.insert2Db();
            }
            task.taskNo = task.CreateTaskNo();
            task.CallBackInfo2Task();
            // As in CreatePlan, errMsg carries the new ID on success.
            ret.errMsg = taskId.ToString();
            return ret;
        }

        /// <summary>
        /// 计划的设备及其在计划任务中的养护情况（最近一次的反馈）
        /// </summary>
        public List<EquipInfo> GetYHPlanEquipmentList(string planId, out string status, out string err)
        {
            status = "0000";
            err = "";
            var list = new List<EquipInfo>();
            int id = DBTool.ToInt(planId);
            if (id < 1)
            {
                status = "1001";
                err = "计划ID不正确";
                return list;
            }
            foreach (DataRow dr in PlanPoints(id).Rows)
            {
                // For each point, finds the latest live task point of the same device among this
                // plan's tasks, newest first by task start time; top 1 is SQL Server syntax.
                DataTable last = DataBaseHelper.ExecuteDataTable(@"select top 1 p.是否反馈,p.是否到位 from 设备管理_养护任务设备点表 p join 设备管理_养护任务表 t on t.ID = p.任务ID
                    where t.计划ID = @plan and p.设备ID = @dev and p.设备业务名称 = @biz and (p.是否删除 is null or p.是否删除 <> 1) order by t.任务开始时间 desc",
                    P("plan", id), P("dev", DBTool.ToInt(dr["设备ID"])), P("biz", DBTool.ToString(dr["设备业务名称"])));
                // With no task point yet, the state stays 未养护.
                string state = "未养护";
                if (last != null && last.Rows.Count > 0)
                {
                    // Feedback wins over arrival: 是否反馈 1 gives 已反馈, 是否反馈 0 with 是否到位 1 gives 已到位,
                    // and anything else gives 未养护.
                    state = DBTool.ToInt(last.Rows[0]["是否反馈"]) == 1 ? "已反馈" : DBTool.ToInt(last.Rows[0]["是否到位"]) == 1 ? "已到位" : "未养护";
                }
                list.Add(new EquipInfo
                {
                    ID = DBTool.ToInt(dr["设备ID"]), bizName = DBTool.ToString(dr["设备业务名称"]), tableName = DBTool.ToString(dr["设备记录表"]), equipType = DBTool.ToString(dr["设备类别"]),
                    equipNo = DBTool.ToString(dr["设备编号"]), equipName = DBTool.ToString(dr["设备名称"]), department = DBTool.ToString(dr["所属部门"]), address = DBTool.ToString(dr["安装地点"]), state = state
                });
            }
            return list;
        }

        /// <summary>
        /// 修正计划设备点中的设备值：设备编号（为空时）、名称、类别、规格型号、安装地点取台账中的当前值
        /// </summary>
        public static void FixPlanPointTable()
        {
            // Walks every live point of every plan, with one ledger query per point.
            DataTable points = DataBaseHelper.ExecuteDataTable("select * from 设备管理_养护计划设备点表 where (是否删除 is null or 是否删除 <> 1)");
            if (points == null) return;
            var cache = new Dictionary<string, DataTable>();
            foreach (DataRow row in points.Rows)
            {
                string table = DBTool.ToString(row["设备记录表"]);
                int deviceId = DBTool.ToInt(row["设备ID"]);
                // Points without a table name or a positive device id, or whose table no longer
                // exists, are skipped; the existence check runs before the table name is put into
                // SQL.
                if (string.IsNullOrWhiteSpace(table) || deviceId < 1 || !DataBaseHelper.ExistTable(table)) continue;
                DataTable dev = DataBaseHelper.ExecuteDataTable("select * from " + table + " where ID = @id", P("id", deviceId));
                if (dev == null || dev.Rows.Count == 0) continue;
                DataRow d = dev.Rows[0];
                var sets = new List<string>();
                var paras = new List<DbPara> { P("pid", DBTool.ToInt(row["ID"])) };
                // The device number is filled in only when the point has none and the ledger has
                // one, so an existing number is never overwritten.
                if (DBTool.ToString(row["设备编号"]) == "" && DBTool.ToString(d["设备编号"]) != "") { sets.Add("设备编号 = @no"); paras.Add(P("no", DBTool.ToString(d["设备编号"]))); }
                foreach (var col in new[] { "设备名称", "设备类别", "规格型号", "安装地点" })
                {
                    // A column is compared only when the ledger table has it; the point table is
                    // assumed to have all four.
                    if (dev.Columns.Contains(col) && DBTool.ToString(row[col]) != DBTool.ToString(d[col]))
                    {
                        // Parameter names follow the count of set clauses: with 设备编号 already
                        // added, a changed 设备名称 gets @c1, and without it, @c0.
                        sets.Add(col + " = @c" + sets.Count);
                        // sets.Count - 1 is the index just used in the clause above, since Add
                        // raised the count by one.
                        paras.Add(P("c" + (sets.Count - 1), DBTool.ToString(d[col])));
                    }
                }
                // The point row is updated only when at least one value differs.
                if (sets.Count > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("update 设备管理_养护计划设备点表 set " + string.Join(",", sets) + " where ID = @pid", paras.ToArray());
                }
            }
        }
    }
}
