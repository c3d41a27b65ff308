/*
 * Turns maintenance plan templates into dated maintenance tasks with their device points, and
 * reads, filters, edits, soft-deletes and dispatches those tasks for list, detail and statistics
 * views. Task creation runs CreateTaskAuto → CreateTask → GetYHPlan, GetPlanDevicePoints and
 * GetPlanCycleInfo → CreateYhTask, which walks the plan's cycle periods and inserts one task row
 * plus copies of the plan's points per period. Each query method builds SQL by appending filter
 * clauses to a base string, passing caller text through SqlText, SqlIdList or SqlOrderField first.
 * Paged queries count the unpaged SQL, then wrap it with GetPagedQuerySql2. The class holds no
 * state; results travel as statusCode/errMsg pairs ("0000" for success) beside the returned data.
 */
using CityServer.Lawer;
using CityServer.Maintenance.Model;
using MapGISCitySvr_Patrol_Standard.Module;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Entity;
namespace CityServer.Maintenance
{
    /// <summary>
    /// Holds no fields, so a fresh instance works like any other; GetTaskDepartDetail creates one
    /// just to reach the instance method GetTaskDetail.
    /// </summary>
    public class TaskOper
    {

        /// <summary>
        /// 生成巡检任务
        /// </summary>
        /// <param name="uid">当前操作人</param>
        /// <param name="planId">计划ID</param>
        /// <returns>操作状态</returns>
        internal static Status CreateTask(string uid, string planId, string dispatchTask = "1")//1为不需分派，0为需要分派
        {
            // Each failure returns at the first failing check with its own code: 0001 bad plan ID,
            // 0002 plan row missing, 0003 cycle row missing, 0004 no task counted. A plan whose
            // every period has already ended also yields 0 from CreateYhTask and is reported as
            // 0004.
            Status ret = new Status();
            ret.statusCode = "0000";
            ret.errMsg = "";

            // 0.检查数据
            if (string.IsNullOrWhiteSpace(planId) || DBTool.ToInt(planId) <= 0)
            {
                ret.statusCode = "0001";
                ret.errMsg = "计划ID不正确";
                return ret;
            }

            //1.获取计划和计划设备列表即时间周期
            YHPlan yhPlan = GetYHPlan(DBTool.ToInt(planId));
            // GetYHPlan returns null only when the template query gives no row; a row whose date
            // columns do not parse throws instead.
            if (yhPlan == null)
            {
                ret.statusCode = "0002";
                ret.errMsg = "计划不存在或已删除";
                return ret;
            }

            // Loaded before the cycle check and never tested for emptiness, so a plan without
            // points still produces tasks that simply have no points attached.
            List<YHDevicePoint> planDevices = GetPlanDevicePoints(DBTool.ToInt(planId));

            // The cycle is looked up by the ID stored on the plan row, not by the cycle name also
            // held in planCycle.
            PlanCycleInfo cycleInfo = GetPlanCycleInfo(yhPlan.planCycleId);
            if (cycleInfo == null)
            {
                ret.statusCode = "0003";
                ret.errMsg = "周期不存在或已删除";
                return ret;
            }

            //2.生成养护任务
            if (CreateYhTask(uid, yhPlan, planDevices, cycleInfo, dispatchTask) <= 0)
            {
                ret.statusCode = "0004";
                ret.errMsg = "任务生成失败";
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// 只生成所要求的时间内的任务
        /// </summary>
        /// <param name="uid">操作人</param>
        /// <param name="plan">计划</param>
        /// <param name="devices">要巡查设备</param>
        /// <param name="cycle">循环周期</param>
        /// <returns></returns>
        private static int CreateYhTask(string uid, YHPlan plan, List<YHDevicePoint> devices, PlanCycleInfo cycle, string dispatchTask = "1")//0为需要分派，1为不需分派，默认为1
        {
            // nowT is read once, so every task created in one call carries the same creation time
            // even if the loop runs long.
            int createCount = 0;
            DateTime nowT = DateTime.Now;//当前时间

            DateTime startTime = plan.startTime;//计划开始时间
            PlanInfoEx pie = plan.YHPlan2PlanInfoExAdapter();
            PlanCycleEnum ce = PatrolOper.GetCycleEnum(cycle);
            string createPersonName = "";
            // "-9999" is the user ID CreateTaskAuto passes for scheduled runs; it gets a fixed
            // creator label instead of a user-name lookup, which would need a real user ID.
            if (uid == "-9999")
            {
                createPersonName = "系统后台";
            }
            else
            {
                createPersonName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(uid));
            }

            // startTime is replaced on every pass by the next period start that CalTaskTime_Manual
            // returns, which is what moves the loop forward; the current period's bounds come back
            // through tStart and tEnd.
            while (startTime <= plan.endTime)
            {
                DateTime tStart;
                DateTime tEnd;
                startTime = PatrolOperTools.CalTaskTime_Manual(startTime, ce, cycle, pie, out tStart, out tEnd);//如果是周，则按周几来进行的
                
                // DateTime.MaxValue is the value that signals no further period can be computed,
                // so the loop stops instead of comparing it to the plan end.
                if (startTime == DateTime.MaxValue)
                {
                    break;
                }

                //修正任务时间[当出现15个月时，计算出的时间比15月超出了]
                if (tEnd > plan.endTime)
                {
                    // The last period can run past the plan end, so its end is cut back to the
                    // plan end; e.g. a monthly window 06-01..06-30 under a plan ending 06-20
                    // becomes 06-01..06-20.
                    tEnd = plan.endTime;
                }
                //适应定时任务。调整开始时间
                if (tStart < plan.startTime)
                {
                    // Pulls a period that starts before the plan start forward to the plan start,
                    // so no task begins before its plan.
                    tStart = plan.startTime;
                }
                
                //要求任务生成时间小于任务结束时间
                if (tEnd <= DateTime.Now) continue;

                // The check just above skips periods that already ended; it is safe to continue
                // there because startTime was advanced before it. This check catches a period
                // lying wholly after the plan end: plan end 06-30 and window 07-01..07-31 clamps
                // to 07-01..06-30, start ≥ end, so generation stops.
                if (tStart >= tEnd)
                {
                    break;
                }

                //1.生成一个任务
                YHTask task = new YHTask(createPersonName, plan, cycle, nowT, tStart, tEnd);
                // Only "0" overrides the status to awaiting dispatch; any other value keeps
                // whatever status the YHTask constructor set.
                if (dispatchTask == "0") 
                {
                    task.taskStatus = "待分派";
                }
                // A positive return is the new row ID. Zero is still counted as created but gets
                // no points and no task number; a negative return is skipped without counting.
                int taskId = task.insert2Db();
                if (taskId > 0)
                {
                    task.ID = taskId;
                }
                else
                {
                    if (taskId == 0)
                    {
                        createCount++;
                    }
                    continue;
                }

                //2.设置设备
                foreach (YHDevicePoint device in devices)
                {
                    // The same device objects are reused for every period; planId and taskId are
                    // overwritten before each insert, so each task gets its own set of point rows
                    // pointing at it.
                    device.planId = plan.ID;
                    device.taskId = taskId;
                    device.insert2Db();
                }

                //3.回写任务编号
                task.taskNo = task.CreateTaskNo();
                task.CallBackInfo2Task();

                createCount++;
            }

            // The count includes the zero-ID inserts, so CreateTask sees success whenever at least
            // one insert returned 0 or a positive ID.
            return createCount;
        }

        /// <summary>
        /// 获取养护计划
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public static YHPlan GetYHPlan(int planId)
        {
            // Reads one template row by integer ID; returns null when no row exists, otherwise
            // copies its columns into a YHPlan.
            YHPlan plan = new YHPlan();

            DataTable dtPlan = DataBaseHelper.ExecuteDataTable("select * from [设备管理_养护计划模板表] where ID=" + planId);
            if (dtPlan == null || dtPlan.Rows.Count == 0)
            {
                return null;
            }
            DataRow drPlan = dtPlan.Rows[0];
            plan.ID = planId;
            plan.planNo = DBTool.ToString(drPlan["计划编号"]);
            plan.planName = DBTool.ToString(drPlan["计划名称"]);
            // DateTime.Parse throws FormatException when the formatted column text is not a
            // parseable date, so a bad date aborts the whole call rather than returning null.
            plan.startTime = DateTime.Parse(DBTool.ToDateString(drPlan["计划开始时间"]));
            plan.endTime = DateTime.Parse(DBTool.ToDateString(drPlan["计划结束时间"]));
            plan.startMonth = DBTool.ToString(drPlan["StartMonth"]);
            plan.startWeek = DBTool.ToString(drPlan["StartWeek"]);
            plan.startWeekday = DBTool.ToString(drPlan["StartWeekday"]);
            plan.planCycle=DBTool.ToString(drPlan["执行周期"]);
            // This ID is what CreateTask uses to load the cycle through GetPlanCycleInfo.
            plan.planCycleId = DBTool.ToInt(drPlan["执行周期ID"]);
            plan.executors = DBTool.ToString(drPlan["执行人"]); ;
            plan.executorIds=DBTool.ToString(drPlan["执行人ID"]);
            plan.createTime = DateTime.Parse(DBTool.ToDateString(drPlan["创建时间"]));
            plan.creator=DBTool.ToString(drPlan["创建人"]);
            plan.station=DBTool.ToString(drPlan["所属站点"]);
            return plan;
        }

        /// <summary>
        /// 获取计划执行周期
        /// </summary>
        /// <param name="cycleId">周期ID</param>
        /// <returns></returns>
        public static PlanCycleInfo GetPlanCycleInfo(int cycleId)
        {
            // Returns null when the cycle ID has no row; CreateTask turns that into status 0003.
            PlanCycleInfo cycle = new PlanCycleInfo();

            DataTable dtCycle = DataBaseHelper.ExecuteDataTable("select * from [CIV_PATROL_CYCLE] where ID=" + cycleId);
            if (dtCycle == null || dtCycle.Rows.Count == 0)
            {
                return null;
            }
            DataRow drCycle = dtCycle.Rows[0];
            cycle.ID = DBTool.ToInt(drCycle["ID"]);
            cycle.Name = DBTool.ToString(drCycle["Name"]);
            cycle.CycleLen = DBTool.ToInt(drCycle["CycleLen"]);
            cycle.Unit = DBTool.ToString(drCycle["Unit"]);
            cycle.Frequency = DBTool.ToInt(drCycle["Frequency"]);
            return cycle;
        }

        /// <summary>
        /// 按全部计划自动生成任务
        /// </summary>
        /// <param name="dispatchTask">0为需要分派，1为不需分派</param>
        /// <returns></returns>
        internal static Status CreateTaskAuto(string dispatchTask)
        {
            // Always returns "0000": the Status from each CreateTask call is discarded, so a plan
            // that fails is silently passed over and the next plan is still processed.
            Status ret = new Status();
            ret.statusCode = "0000";
            ret.errMsg = "";

            PlanOper planOper = new PlanOper();
            int totalNum;
            string statusCode, errMsg;
            // "-1", blanks and -1 paging arguments are passed for every filter of GetPlanList;
            // totalNum and the out status values are received but not used.
            foreach (YHPlanList plan in planOper.GetPlanList("-1", "", "", -1, -1, "", "", "", "", "", out totalNum, out statusCode, out errMsg))
            {
                int planId = plan.ID;
                // Runs under the "-9999" user so creator names in CreateYhTask come out as the
                // system label.
                CreateTask("-9999", planId.ToString(), dispatchTask);
            }

            return ret;
        }

        /// <summary>
        /// 获取养护计划设备点
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public static List<YHDevicePoint> GetPlanDevicePoints(int planId)
        {
            // FixPlanPointTable runs on every call before the read, so the points returned reflect
            // its corrections.
            List<YHDevicePoint> devices = new List<YHDevicePoint>();

            PlanOper.FixPlanPointTable();//修正设备表中的设备值
            // Rows with 是否删除 = '1' are excluded; NULL counts as not deleted.
            DataTable dtDevices = DataBaseHelper.ExecuteDataTable("select * from [设备管理_养护计划设备点表] where (是否删除 is NULL or 是否删除 <> '1') and  [计划ID]=" + planId);
            // A null table gives an empty list, which CreateTask accepts and turns into tasks with
            // no points.
            if (dtDevices == null)
            {
                return devices;
            }
            foreach (DataRow dr in dtDevices.Rows)
            {
                YHDevicePoint device = new YHDevicePoint();
                device.ID = DBTool.ToInt(dr["ID"]);
                device.planId = planId;
                device.deviceID = DBTool.ToInt(dr["设备ID"]);
                device.deviceName = DBTool.ToString(dr["设备名称"]);
                device.deviceNo = DBTool.ToString(dr["设备编号"]);
                device.bizName = DBTool.ToString(dr["设备业务名称"]);
                
                device.deviceType = DBTool.ToString(dr["设备类别"]);
                device.deviceTable = DBTool.ToString(dr["设备记录表"]);
                device.needFeedBack = DBTool.ToInt(dr["需要反馈"]);
                device.needScanCode = DBTool.ToInt(dr["需要扫码"]);
                // Every point starts in the not-yet-arrived state on a new task; the arrival
                // columns are not read from the plan row.
                device.deviceStatus = "未到位";
                device.dept = DBTool.ToString(dr["所属部门"]);
                device.specModel = DBTool.ToString(dr["规格型号"]);
                device.addr = DBTool.ToString(dr["安装地点"]);
                devices.Add(device);
            }

            return devices;
        }

        /// <summary>
        /// 获取养护计划设备关联的业务项
        /// 原名为GetBizNameByTaskId
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<string> GetDeviceBizNamesByTaskId(string taskId, string deptName, out string statusCode, out string errMsg)
        {
            // Returns null with 1001 for a task ID that is not a positive integer, null with 1002
            // on a query error, otherwise a possibly empty list.
            statusCode = "0000";
            errMsg = "";

            // 0.参数校验
            if (!int.TryParse(taskId, out var taskIdInt) || taskIdInt < 1)
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return null;
            }

            // DISTINCT makes each business name appear once however many points share it; deleted
            // points (是否删除 = 1) are left out.
            string sql = string.Format(@"select distinct 设备业务名称 from 设备管理_养护任务设备点表 device 
                WHERE (device.是否删除 IS NULL OR device.是否删除 = 0) AND device.任务ID={0}", 
                taskIdInt);

            if (!string.IsNullOrWhiteSpace(deptName))
            {
                // The department filter is applied only when one is given; otherwise names from
                // all departments of the task are returned.
                sql += string.Format(" AND device.所属部门 = '{0}'", SqlText(deptName));
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }

            List<string> bizNames = new List<string>(dt.Rows.Count);
            foreach (DataRow dr in dt.Rows)
            {
                string bizName = DBTool.ToString(dr["设备业务名称"]);
                // Blank names survive DISTINCT in SQL, so they are dropped here to keep the list
                // to real names.
                if (!string.IsNullOrWhiteSpace(bizName))
                {
                    bizNames.Add(bizName);
                }
            }

            return bizNames;
        }

        /// <summary>
        /// 获取养护计划设备点
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="taskFeedbackState"></param>
        /// <param name="searchKeyword">搜索关键字</param>
        /// <param name="searchBizNames">搜索业务名称，多个业务名称使用“,”分隔</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public List<DeviceBaseInfo> GetDevicesByTaskId(string taskId, string taskFeedbackState, string searchKeyword, string searchBizNames, string dept, out string statusCode, out string errMsg)
        {
            // Filters one task's non-deleted points by feedback state, keyword, business names and
            // department, ordered by department; null means bad input (1001) or query error
            // (1002).
            statusCode = "0000";
            errMsg = "";

            // 0.参数校验
            if (!int.TryParse(taskId, out int taskIdInt) || taskIdInt < 1)
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return null;
            }

            string sql = $"SELECT * FROM 设备管理_养护任务设备点表 device WHERE (device.是否删除 IS NULL OR device.是否删除 = 0) AND device.任务ID={taskIdInt}";

            if (!string.IsNullOrWhiteSpace(taskFeedbackState))
            {
                // 已反馈 means feedback required and given; 未反馈 means required and 是否反馈 NULL or 0;
                // 无需反馈 means 需要反馈 NULL or 0. Any other value adds no clause.
                switch (taskFeedbackState)
                {
                    case "已反馈":
                        sql += " AND (device.需要反馈 = 1 AND device.是否反馈 = 1)";
                        break;
                    case "未反馈":
                        sql += " AND device.需要反馈 = 1 AND (device.是否反馈 IS NULL OR device.是否反馈 = 0)";
                        break;
                    case "无需反馈":
                        sql += " AND (device.需要反馈 IS NULL OR device.需要反馈 = 0)";
                        break;
                    default:
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(searchKeyword))
            {
                // The keyword is trimmed and matched as a substring of either the device name or
                // the device number.
                sql += string.Format(" AND (device.设备名称 LIKE '%{0}%' OR device.设备编号 LIKE '%{0}%')", SqlText(searchKeyword.Trim()));
            }
            //历史版本都是 设备类型like "%消防栓"，感觉不太合理， 于是将like替换成in
            if (!string.IsNullOrWhiteSpace(searchBizNames))
            {
                // Each comma-separated name becomes a quoted IN item, e.g. "hydrant,valve" gives
                // IN ('hydrant','valve'); names are not trimmed, so "a, b" keeps the space before
                // b.
                sql += string.Format(" AND device.设备业务名称 IN ({0})", string.Join(",", searchBizNames.Split(',').Select(name => string.Format("'{0}'", SqlText(name)))));
            }

            if (!string.IsNullOrWhiteSpace(dept))
            {
                sql += string.Format(" AND device.所属部门 = '{0}'", SqlText(dept));
            }

            // Ordering by department groups points of the same department together for the caller.
            sql += " order by device.所属部门";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }

            List<DeviceBaseInfo> devices = new List<DeviceBaseInfo>();
            // A table with no rows yields an empty list, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    DeviceBaseInfo device = dataRow2DeviceInfo(dr);
                    devices.Add(device);
                }
            }

            return devices;
        }

        /// <summary>
        /// Maps one row of the task point table, so the row must carry those columns;
        /// GetYHDeviceTask also passes rows from its task/point join. requireFeedback and
        /// isNeedFeedback are both filled from the same 需要反馈 column.
        /// </summary>
        private DeviceBaseInfo dataRow2DeviceInfo(DataRow dr)
        {
            return new DeviceBaseInfo()
            {
                id = DBTool.ToInt(dr["ID"]),
                planId = DBTool.ToInt(dr["计划ID"]),
                taskId = DBTool.ToInt(dr["任务ID"]),

                deviceId = DBTool.ToInt(dr["设备ID"]),
                deviceName = DBTool.ToString(dr["设备名称"]),
                deviceNo = DBTool.ToString(dr["设备编号"]),
                bizName = DBTool.ToString(dr["设备业务名称"]),
                deviceType = DBTool.ToString(dr["设备类别"]),
                deviceInfoTable = DBTool.ToString(dr["设备记录表"]),
                patrolState = DBTool.ToString(dr["设备巡检状态"]),
                isArrived = DBTool.ToInt(dr["是否到位"]),

                arrivedPerson = DBTool.ToString(dr["到位人"]),
                arrivedTime = DBTool.ToDateString(dr["到位时间"]),
                requireScan = DBTool.ToInt(dr["需要扫码"]),
                requireFeedback = DBTool.ToInt(dr["需要反馈"]),
                isNeedFeedback = DBTool.ToInt(dr["需要反馈"]), //需要反馈
                isFeedback = DBTool.ToInt(dr["是否反馈"]), //是否反馈
                feedbackPerson = DBTool.ToString(dr["反馈人"]),
                feedbackTime = DBTool.ToDateString(dr["反馈时间"]),

                belongDept = DBTool.ToString(dr["所属部门"]),
                responsiblePerson = DBTool.ToString(dr["责任人"]),
                deviceModel = DBTool.ToString(dr["规格型号"]),
                deviceInstallAddress = DBTool.ToString(dr["安装地点"]) //安装地点
            };
        }

        /// <summary>
        /// Maps a task-table row; dates are kept as formatted strings, unlike GetTaskList, which
        /// parses them into DateTime.
        /// </summary>
        private Task dataRow2Task(DataRow dr)
        {
            return new Task()
            {
                id = DBTool.ToInt(dr["ID"]),
                planId = DBTool.ToInt(dr["计划ID"]),
                taskNo = DBTool.ToString(dr["任务编号"]),
                taskType = DBTool.ToString(dr["任务类型"]),
                taskName = DBTool.ToString(dr["任务名称"]),
                execCycle = DBTool.ToString(dr["执行周期"]),
                startTime = DBTool.ToDateString(dr["任务开始时间"]),
                endTime = DBTool.ToDateString(dr["任务结束时间"]),
                createTime = DBTool.ToDateString(dr["创建时间"]),
                execPersonIds = DBTool.ToString(dr["执行人Id"]),
                execPersons = DBTool.ToString(dr["执行人"]),
                createPerson = DBTool.ToString(dr["创建人"]),
                taskState = DBTool.ToString(dr["任务状态"]),
                belongStation = DBTool.ToString(dr["所属站点"]),
                remark = DBTool.ToString(dr["备注"])
            };

        }

        /// <summary>
        /// 获取全部养护设备
        /// </summary>
        /// <param name="userID">用户ID，用以区分责任人</param>
        /// <param name="taskStatus">任务状态</param>
        /// <param name="deviceFeedbackState">设备反馈状态</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceId">设备号</param>
        /// <param name="taskSearchKeyword">任务搜索关键字</param>
        /// <param name="deviceSearchKeyword">设备搜索关键字</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="orderField">排序字段</param>
        /// <param name="isDesc">是否降序</param>
        /// <param name="totalCount">总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">出错信息</param>
        /// <returns></returns>
        public List<DeviceTaskInfo> GetYHDeviceTask(string userID, string taskStatus, string deviceFeedbackState, string deviceNo, string deviceId, string taskSearchKeyword, string deviceSearchKeyword, string pageIndex, string pageSize, string orderField, string isDesc, out int totalCount, out string statusCode, out string errMsg)
        {
            // Lists points of tasks active right now that the user executes, with the task beside
            // each point. Returns null with 1001 when userID is not an integer or taskStatus is
            // blank, and null with 1002 on a query error.
            statusCode = "0000";
            errMsg = "";
            totalCount = 0;

            // 0.参数校验
            if (!int.TryParse(userID, out int userIdInt) || string.IsNullOrWhiteSpace(taskStatus))
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return null;
            }

            // Joins each task with its points, keeping only rows where both are not deleted and
            // the current time lies between the task's start and end.
            string totalCountSql = @"SELECT task.*, taskdevice.* FROM 设备管理_养护任务表 task 
                    INNER JOIN 设备管理_养护任务设备点表 taskdevice ON task.ID = taskdevice.任务ID
                    WHERE (task.是否删除 IS NULL OR task.是否删除 = 0) AND (taskdevice.是否删除 IS NULL OR taskdevice.是否删除 = 0)
                    AND getdate() BETWEEN task.任务开始时间 AND task.任务结束时间";

            // Wraps the stored executor ID list in commas and searches for ",id,": for user 12 and
            // stored "12,34", ",12,34," contains ",12,", while user 2 matches nothing since ",2,"
            // is absent.
            totalCountSql += string.Format(" AND CHARINDEX(',{0},', ',' + convert(varchar(50), task.执行人Id) + ',', 0) > 0", userIdInt);

            if (!string.IsNullOrWhiteSpace(taskStatus))
            {
                totalCountSql += string.Format(" AND task.任务状态 = '{0}'", SqlText(taskStatus));
            }

            if (!string.IsNullOrWhiteSpace(taskSearchKeyword))
            {
                totalCountSql += string.Format(" AND (task.任务名称 LIKE '%{0}%' OR task.任务编号 LIKE '%{0}%' OR task.备注 LIKE '%{0}%')", SqlText(taskSearchKeyword.Trim()));
            }
            
            // An exact device number takes precedence; the device ID filter is used only when no
            // number is given.
            if (!string.IsNullOrWhiteSpace(deviceNo))
            {
                // 2021-5-30 提高效率，优先取传进来的设备编号。
                totalCountSql += string.Format(" AND taskdevice.设备编号 = '{0}'", SqlText(deviceNo));
            }
            else if (!string.IsNullOrWhiteSpace(deviceId))
            {
                totalCountSql += string.Format(" AND taskdevice.设备ID = '{0}'", SqlText(deviceId));
            }    

            if (!string.IsNullOrWhiteSpace(deviceSearchKeyword))
            {
                totalCountSql += string.Format(" AND (taskdevice.设备名称 LIKE '%{0}%' OR taskdevice.设备编号 LIKE '%{0}%')", SqlText(deviceSearchKeyword.Trim()));
            }

            // Same three feedback states as in GetDevicesByTaskId, applied to the joined point
            // columns.
            if (!string.IsNullOrWhiteSpace(deviceFeedbackState))
            {
                switch (deviceFeedbackState)
                {
                    case "已反馈":
                        totalCountSql += " AND (taskdevice.需要反馈 = 1 AND taskdevice.是否反馈 = 1)";
                        break;
                    case "未反馈":
                        totalCountSql += " AND taskdevice.需要反馈 = 1 AND (taskdevice.是否反馈 IS NULL OR taskdevice.是否反馈 = 0)";
                        break;
                    case "无需反馈":
                        totalCountSql += " AND (taskdevice.需要反馈 IS NULL OR taskdevice.需要反馈 = 0)";
                        break;
                    default:
                        break;
                }
            }

            // The total is taken from the full filtered query before paging, so it counts all
            // matches, not just the returned page.
            totalCount = DataBaseHelper.GetRecordCount(totalCountSql, out errMsg);

            string sql = totalCountSql;

            // PS：分页排序，如果是操作的同一个视图或数据表，因相同顺序不同，分页的结果可能会一样，订正结果：稳定的分页排序是要求必须指定分页排序的字段集且能惟一确定出一笔记录的。
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize) && int.TryParse(pageIndex, out int pageIndexInt) && int.TryParse(pageSize, out int pageSizeInt) && pageIndexInt > 0 && pageSizeInt > 0)
            {
                // Row bounds for the page: pageIndex 3 and pageSize 10 give sIndex 21 and eIndex
                // 31. Paging is skipped, returning all rows, when either value is missing,
                // non-numeric or not positive.
                int sIndex = pageSizeInt * (pageIndexInt - 1) + 1;
                int eIndex = pageSizeInt * pageIndexInt + 1;
                // Falls back to ID when the order field is blank or contains characters other than
                // letters, digits, _, ., [ and ].
                string orderFieldTmp = SqlOrderField(orderField);

                // Only the exact string "1" sorts descending; anything else sorts ascending.
                bool isDescFlag = string.Equals("1", isDesc);

                sql = DataBaseHelper.GetPagedQuerySql2(sql, orderFieldTmp, sIndex, eIndex, isDescFlag);
            }

            // errMsg is overwritten here, so only this query's error decides the 1002 result; the
            // count call's message is not checked.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }

            List<DeviceTaskInfo> devices = new List<DeviceTaskInfo>();

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each joined row is mapped twice, once as a point and once as a task, and
                    // paired.
                    DeviceBaseInfo device = dataRow2DeviceInfo(dr);
                    Task task = dataRow2Task(dr);
                    DeviceTaskInfo data = new DeviceTaskInfo(device, task);
                    devices.Add(data);
                }
            }

            return devices;
        }

        /// <summary>
        /// 获取养护任务
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskStatus"></param>
        /// <param name="taskSearchKeyword"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="orderField"></param>
        /// <param name="isDesc"></param>
        /// <param name="totalCount"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<Task> GetYHTask(string userID, string taskStatus, string taskSearchKeyword, string startTime, string endTime, string pageIndex, string pageSize, string orderField, string isDesc, out int totalCount, out string statusCode, out string errMsg)
        {
            // Lists a user's tasks for a status tab and attaches each task's points and feedback
            // counts; null means 1001 for a non-integer userID or 1002 for a query error.
            statusCode = "0000";
            errMsg = "";
            totalCount = 0;

            // 0.参数校验
            if (!int.TryParse(userID, out int userIdInt))
            {
                statusCode = "1001";
                errMsg = "查询参数有误";
                return null;
            }

            string totalCountSql = "SELECT task.* FROM 设备管理_养护任务表 task WHERE (task.是否删除 IS NULL OR task.是否删除 = 0)";

            // 未完成 = dispatched and within its window now; 已完成 = status completed at any time; 已逾期
            // = dispatched with its end already passed; anything else = dispatched or completed
            // and within its window now.
            if ("未完成".Equals(taskStatus))
            {
                totalCountSql += string.Format(" AND task.任务状态 = '已分派' AND getdate() BETWEEN task.任务开始时间 AND task.任务结束时间");
            }
            else if ("已完成".Equals(taskStatus) || "已逾期".Equals(taskStatus))
            {
                if ("已完成".Equals(taskStatus))
                {
                    totalCountSql += string.Format(" AND task.任务状态 = '已完成'");
                }
                else
                {
                    totalCountSql += string.Format(" AND task.任务状态 = '已分派' AND getdate() > task.任务结束时间");
                }

                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    // Only for completed and overdue tabs, and only when both dates are given.
                    // Keeps tasks that contain the range or contain either endpoint; e.g. range
                    // 05-10..05-20 keeps a task of 05-15..05-25 because 05-20 lies inside it.
                    totalCountSql += string.Format(@" AND (('{0}' < task.任务开始时间 AND '{1}' > task.任务结束时间) 
                                                OR ('{0}' BETWEEN task.任务开始时间 AND task.任务结束时间) 
                                                OR ('{1}' BETWEEN task.任务开始时间 AND task.任务结束时间))", SqlText(startTime), SqlText(endTime));
                }
            }
            else
            {
                totalCountSql += string.Format(" AND (task.任务状态 = '已分派' OR task.任务状态 = '已完成') AND getdate() BETWEEN task.任务开始时间 AND task.任务结束时间");
            }

            // Same comma-wrapped executor ID test as in GetYHDeviceTask.
            totalCountSql += string.Format(" AND CHARINDEX(',{0},', ',' + convert(varchar(50), task.执行人Id) + ',', 0) > 0", userIdInt);
            if (!string.IsNullOrWhiteSpace(taskSearchKeyword))
            {
                totalCountSql += string.Format(" AND (task.任务名称 LIKE '%{0}%' OR task.任务编号 LIKE '%{0}%' OR task.备注 LIKE '%{0}%')", SqlText(taskSearchKeyword.Trim()));
            }

            // Counted on the unpaged query; the order and page bounds below work as in
            // GetYHDeviceTask.
            totalCount = DataBaseHelper.GetRecordCount(totalCountSql, out errMsg);

            string sql = totalCountSql;
            // PS：分页排序，如果是操作的同一个视图或数据表，因相同顺序不同，分页的结果可能会一样，订正结果：稳定的分页排序是要求必须指定分页排序的字段集且能惟一确定出一笔记录的。
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize) && int.TryParse(pageIndex, out int pageIndexInt) && int.TryParse(pageSize, out int pageSizeInt) && pageIndexInt > 0 && pageSizeInt > 0)
            {
                int sIndex = pageSizeInt * (pageIndexInt - 1) + 1;
                int eIndex = pageSizeInt * pageIndexInt + 1;
                string orderFieldTmp = SqlOrderField(orderField);

                bool isDescFlag = string.Equals("1", isDesc);

                sql = DataBaseHelper.GetPagedQuerySql2(sql, orderFieldTmp, sIndex, eIndex, isDescFlag);
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }

            List<Task> tasks = new List<Task>();

            if (dt != null && dt.Rows.Count > 0)
            {
                //获取设备点数组
                foreach (DataRow dr in dt.Rows)
                {
                    Task task = dataRow2Task(dr); 
                    tasks.Add(task);
                }

                // Points of all tasks on the page are fetched in one IN query instead of one query
                // per task.
                List<long> taskIds = new List<long>(tasks.Count);
                tasks.ForEach(task => { taskIds.Add(task.id); });

                DataTable dt2 = DataBaseHelper.ExecuteDataTable(
                    string.Format(
                    @"SELECT a.* FROM 设备管理_养护任务设备点表 a
                    WHERE a.任务ID IN ({0}) AND (a.是否删除 IS NULL OR a.是否删除 = 0) ORDER BY a.任务ID", 
                    string.Join(",", taskIds)),
                    out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    return null;
                }
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    List<DeviceBaseInfo> extraTaskPoints = new List<DeviceBaseInfo>(dt2.Rows.Count);
                    
                    foreach (DataRow dr in dt2.Rows)
                    {
                        DeviceBaseInfo pointInfo = dataRow2DeviceInfo(dr);
                        extraTaskPoints.Add(pointInfo);
                    }

                    // Per task: First = feedback given, Second = feedback required but missing,
                    // Third = no feedback required.
                    Dictionary<long, Triple<int, int, int>> dicFeedbackPointTuple = new Dictionary<long, Triple<int, int, int>>();
                    foreach (DeviceBaseInfo pointInfo in extraTaskPoints)
                    {
                        int taskId = pointInfo.taskId;
                        int isNeedFeedback = pointInfo.isNeedFeedback;
                        int isFeedback = pointInfo.isFeedback;

                        Triple<int, int, int> tuple;
                        if (dicFeedbackPointTuple.ContainsKey(taskId))
                        {
                            tuple = dicFeedbackPointTuple[taskId];
                        }
                        else
                        {
                            tuple = new Triple<int, int, int>();
                            dicFeedbackPointTuple.Add(taskId, tuple);
                        }

                        // A point with 需要反馈 0 counts as not required even if 是否反馈 is 1. E.g.
                        // points (0,1), (1,1), (1,0) give First 1, Second 1, Third 1.
                        if (isNeedFeedback == 0)
                        {
                            tuple.Third++;
                        }
                        else if (isFeedback == 1)
                        {
                            tuple.First++;
                        }
                        else
                        {
                            tuple.Second++;
                        }
                    }

                    foreach (Task item in tasks)
                    {
                        // Tasks whose points were all deleted get an empty point list and keep the
                        // counts their Task object started with, since they have no tally entry.
                        item.taskPoints = extraTaskPoints.FindAll(data => { return data.taskId == item.id; });

                        if (dicFeedbackPointTuple.ContainsKey(item.id))
                        {
                            Triple<int, int, int> tuple = dicFeedbackPointTuple[item.id];
                            item.feedbackCount = tuple.First;
                            item.unFeedbackCount = tuple.Second;
                            item.noNeedFeedbackCount = tuple.Third;
                        }
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// 获取养护任务列表
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nPageIndex"></param>
        /// <param name="nPageSize"></param>
        /// <param name="searchInfo"></param>
        /// <param name="station"></param>
        /// <param name="createMan"></param>
        /// <param name="executor"></param>
        /// <param name="cycle"></param>
        /// <param name="status"></param>
        /// <param name="taskType"></param>
        /// <param name="planId"></param>
        /// <param name="orderField"></param>
        /// <param name="isDesc"></param>
        /// <param name="equipType"></param>
        /// <param name="nTotalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<YHTaskList> GetTaskList(string uid, string dateFrom,string dateTo, int nPageIndex, int nPageSize, string searchInfo,
        string station, string createMan, string executor, string cycle,
	    string status, string taskType, string planId, string orderField, string isDesc, string equipType,out int nTotalNum, out string statusCode, out string errMsg)
        {
            // Lists tasks for the management view with filters, paging and per-task
            // feedback/arrival counts. Errors give 1004 with an empty list, or 1002 with null if
            // the count query fails.
            nTotalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<YHTaskList> retData = new List<YHTaskList>();
            string sql = "select * from [dbo].[设备管理_养护任务表] T where 1=1 " +
                "and (T.是否删除!=1 or T.是否删除 is NULL) ";
            if (!string.IsNullOrEmpty(equipType))
            {
                // Keeps tasks that have at least one point whose 设备类别 equals equipType exactly.
                string temp = "select distinct " + " A.ID from [dbo].[设备管理_养护任务表] A left join 设备管理_养护任务设备点表 B " + " on  A.ID = B.任务ID where B.设备类别 = '" + SqlText(equipType) + "'";
                sql += " and ID in (" + temp + ")";
            }
            if (!string.IsNullOrEmpty(planId))
            {
                // SqlIdList drops entries that are not integers, so "7,x" becomes "7".
                sql += string.Format(" and (T.计划ID = {0})", SqlIdList(planId));
            }
            if (!string.IsNullOrEmpty(searchInfo))
            {
                sql += string.Format(" and (T.任务名称 like '%{0}%' or T.任务编号 like '%{0}%' or T.备注 like '%{0}%')", SqlText(searchInfo.Trim()));
            }
            if (!string.IsNullOrEmpty(station))
            {
                sql += string.Format(" and T.所属站点 like '%{0}%'", SqlText(station.Trim()));
            }
            else
            {
                // Without an explicit station, the query is limited to the stations returned for
                // this user; a null or empty result applies no station limit at all.
                Robot.ResultsEx<string> stationCondReslut = MyPlan.FetchPlanStationList(uid, "");
                if (stationCondReslut != null && stationCondReslut.getMe.Count > 0)
                {
                    // Starting with 1=0 lets each station be appended as "or ...", and a list
                    // whose entries are all empty yields "(1=0)", which matches no task.
                    sql += " and (1=0";
                    foreach (string item in stationCondReslut.getMe)
                    {
                        if (!String.IsNullOrEmpty(item))
                        {
                            sql += " or T.所属站点 like '%" + SqlText(item) + "%'";
                        }
                    }
                    sql += ")";
                }
            }

            if (!string.IsNullOrEmpty(createMan))
            {
                sql += string.Format(" and T.创建人 like '%{0}%'", SqlText(createMan.Trim()));
            }
            if (!string.IsNullOrEmpty(executor))
            {
                sql += string.Format(" and T.执行人 like '%{0}%'", SqlText(executor.Trim()));
            }
            if (!string.IsNullOrEmpty(cycle))
            {
                sql += string.Format(" and T.执行周期 like '%{0}%'", SqlText(cycle));
            }
            if (!string.IsNullOrEmpty(taskType))
            {
                sql += string.Format(" and T.任务类型 like '%{0}%'", SqlText(taskType));
            }
            // Both dates are needed; the range applies to the start time, inclusive at both ends.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrEmpty(status))
            {
                // These three statuses are derived from dispatched tasks by time: not started yet,
                // running now, or end already passed. The status argument passed to these three
                // Format calls is not used by their format strings.
                if (status == "未处理")
                {
                    sql += string.Format(" and T.任务状态 like '已分派' and 任务开始时间 > getdate()", status);
                }
                else if (status == "进行中")
                {
                    sql += string.Format(" and T.任务状态 like '已分派' and 任务结束时间 > getdate() and 任务开始时间 < getdate()", status);
                }
                else if (status == "已超期")
                {
                    sql += string.Format(" and T.任务状态 like '已分派' and 任务结束时间 < getdate()", status);
                }
                else
                {
                    // Any other status is a substring match on the stored status, e.g. 已完成 or 待分派.
                    sql += string.Format(" and T.任务状态 like '%{0}%'", SqlText(status));
                }
            }
            // Counted before paging, with the same page arithmetic as GetYHDeviceTask.
            nTotalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            if (nPageIndex > 0 && nPageSize > 0)
            {
                int sIndex = nPageSize * (nPageIndex - 1) + 1;
                int eIndex = nPageSize * nPageIndex + 1;
                string orderFieldTmp = SqlOrderField(orderField);

                bool isDescFlag = string.Equals("1", isDesc);

                sql = DataBaseHelper.GetPagedQuerySql2(sql, orderFieldTmp, sIndex, eIndex, isDescFlag);
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text yields 1004 and the empty list built so far.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
		        errMsg = "EX1004:" + "获取计划列表失败，请联系DBA" + errMsg;
                return retData;
            }
            foreach (DataRow dr in dt.Rows)
            {
                YHTaskList retRecord = new YHTaskList();
                retRecord.ID=DBTool.ToInt(dr["ID"]);
                retRecord.planId=DBTool.ToInt(dr["计划ID"]);
                retRecord.taskNo = dr["任务编号"].ToString();
                retRecord.taskType = dr["任务类型"].ToString();
                retRecord.taskName = dr["任务名称"].ToString();
                retRecord.executors = dr["执行人"].ToString();
                // Strips leading and trailing commas from the stored executor names, e.g. ",a,b,"
                // becomes "a,b".
                retRecord.executors = retRecord.executors.Trim(new char[] { ',' });
                retRecord.taskCycle = dr["执行周期"].ToString();//执行周期
                retRecord.creator = dr["创建人"].ToString();
                retRecord.taskStatus = dr["任务状态"].ToString();
                // DateTime.Parse throws on unparseable dates; the same columns are also kept as
                // fixed-format strings in sTime, eTime and cTime.
                retRecord.startTime = DateTime.Parse(DBTool.ToDateString(dr["任务开始时间"]));
                retRecord.endTime = DateTime.Parse(DBTool.ToDateString(dr["任务结束时间"]));
                retRecord.createTime = DateTime.Parse(DBTool.ToDateString(dr["创建时间"]));
                retRecord.sTime = DBTool.ToDateString(dr["任务开始时间"], "yyyy-MM-dd HH:mm:ss");
                retRecord.eTime = DBTool.ToDateString(dr["任务结束时间"], "yyyy-MM-dd HH:mm:ss");
                retRecord.cTime = DBTool.ToDateString(dr["创建时间"], "yyyy-MM-dd HH:mm:ss");
                retRecord.remarks = dr["备注"].ToString();
                retData.Add(retRecord);
            }
            // Returning early on an empty page also keeps the grouped query below from being built
            // with an empty IN list.
            if (retData.Count < 1)
            {
                return retData;
            }

            // The grouped query returns one row per task and combination of the four flags, with
            // the number of points in that combination, so counts are summed rather than
            // incremented.
            List<long> taskIds = new List<long>(retData.Count);
            retData.ForEach(task => { taskIds.Add(task.ID); });

            //获取任务关联的反馈信息，用以获取需要反馈、未反馈、已反馈数量
            DataTable retDataForDevice = DataBaseHelper.ExecuteDataTable(
                string.Format(
                @"SELECT 任务ID,需要反馈,需要扫码,是否反馈,是否到位,COUNT(*) AS count FROM 设备管理_养护任务设备点表 WHERE 任务ID IN ({0}) 
                    AND (是否删除 IS NULL OR 是否删除 = 0) GROUP BY 任务ID, 需要反馈,需要扫码, 是否反馈, 是否到位 ORDER BY 任务ID", 
                string.Join(",", taskIds)),
                out errMsg);

            // This path returns null rather than the partly built list, unlike the 1004 path
            // above.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }

            // Two independent classifications are tallied per task: feedback (not required, given,
            // still needed) and arrival (scan not required, arrived, still needed).
            Dictionary<long, Five<int, int, int, int, int, int>> taskCntTuple = new Dictionary<long, Five<int, int, int, int, int, int>>();
            foreach (System.Data.DataRow dr in retDataForDevice.Rows)
            {
                int taskId = DBTool.ToInt(dr["任务ID"]);
                int isNeedFeedBack = DBTool.ToInt(dr["需要反馈"]);
                int isNeedScanCode = DBTool.ToInt(dr["需要扫码"]);
                int isFeedBack = DBTool.ToInt(dr["是否反馈"]);
                int isArrived = DBTool.ToInt(dr["是否到位"]);
                int count = DBTool.ToInt(dr["count"]);

                Five<int, int, int, int, int, int> tuple;
                if (taskCntTuple.ContainsKey(taskId))
                {
                    tuple = taskCntTuple[taskId];
                }
                else
                {
                    tuple = new Five<int, int, int, int, int, int>();
                    taskCntTuple.Add(taskId, tuple);
                }

                // Example: a grouped row (需要反馈 1, 是否反馈 0, count 4) adds 4 to NeedFeedBackNum; the
                // same row with 需要扫码 1 and 是否到位 0 also adds 4 to NeedArriveNum.
                if (isNeedFeedBack == 0)
                {
                    tuple.NotNeedFeedBackNum += count;
                }
                else if (isFeedBack == 1)
                {
                    tuple.FeedBackNum += count;
                }
                else
                {
                    tuple.NeedFeedBackNum += count;
                }

                if (isNeedScanCode == 0)
                {
                    tuple.NotNeedArriveNum += count;
                }
                else if (isArrived == 1)
                {
                    tuple.ArriveNum += count;
                }
                else
                {
                    tuple.NeedArriveNum += count;
                }
            }

            foreach (YHTaskList item in retData)
            {
                if (taskCntTuple.ContainsKey(item.ID))
                {
                    Five<int, int, int, int, int, int> tuple = taskCntTuple[item.ID];
                    item.needFeedBackNum = tuple.NeedFeedBackNum;
                    item.notNeedFeedBackNum = tuple.NotNeedFeedBackNum;
                    item.arriveNum = tuple.ArriveNum;
                    item.needArriveNum = tuple.NeedArriveNum;
                    item.feedBackNum = tuple.FeedBackNum;
                    item.notNeedArriveNum = tuple.NotNeedArriveNum;
                    // isFeedBack becomes true only when at least one point still requires a scan
                    // and has not arrived; otherwise it keeps its default.
                    if (tuple.NeedArriveNum>0)
                    {
                        item.isFeedBack = true;
                    }
                }

            }

            return retData;
        }
        public static Status DeleteTask(string taskId)
        {
            // Soft delete: sets 是否删除 = 1 for every integer ID in the comma list; 1004 when no row
            // changed, including IDs that do not exist.
            Status ret = new Status();
            ret.statusCode = "0000";
            ret.errMsg = "";
            int affectedRow = DataBaseHelper.ExecuteNonQuery("update 设备管理_养护任务表 set 是否删除 = 1 where ID in (" + SqlIdList(taskId) + ")");
            if (affectedRow < 1)
            {
                ret.statusCode = "1004";
                ret.errMsg = "操作数据库失败，请联系数据库管理员DBA";
            }
            return ret;
        }

        public static Status EditTask(EditTaskInfo editData)
        {
            // Updates name, start, end and remarks of one task; 1004 when no row changed.
            Status ret = new Status();
            ret.statusCode = "0000";
            ret.errMsg = "";
            // The task ID is read from the planId field and the task name from planName of
            // EditTaskInfo.
            string taskId = editData.planId;
            string taskName = editData.planName;
            string startTime = editData.startTime;
            string endTime = editData.endTime;
            string remarks =editData.remarks;
            int affectedRow = DataBaseHelper.ExecuteNonQuery(string.Format(@"update 设备管理_养护任务表 set 任务名称 = '{0}',任务开始时间 = '{1}',任务结束时间='{2}',
                备注='{3}' where ID = {4}", SqlText(taskName), SqlText(startTime), SqlText(endTime), SqlText(remarks), SqlIdList(taskId)));

            if (affectedRow < 1)
            {
                ret.statusCode = "1004";
                ret.errMsg = "更新数据库失败，请联系数据库管理员DBA";
            }
            return ret;
        }
        public List<TaskItemState> GetStatusNum(string uid,string dateFrom,string dateTo, int nPageIndex, int nPageSize, string searchInfo,
        string station, string createMan, string executor, string cycle,
       string taskType,string equipType, out int nTotalNum, out string statusCode, out string errMsg)
        {
            // Builds counts for the status tabs; the main query gets grouped by status, while two
            // scalar queries count dispatched tasks that are overdue or running. Every filter is
            // appended identically to all three so the counts describe the same set of tasks.
            nTotalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<TaskItemState> retData = new List<TaskItemState>();
            string sql = "select * from [dbo].[设备管理_养护任务表] T where 1=1 " +
                "and (T.是否删除!=1 or T.是否删除 is NULL) ";
            // Both counts cover dispatched tasks only; the running count requires start < now <
            // end with strict comparisons.
            string sql_overtime = "select count(ID) from 设备管理_养护任务表 T where T.任务结束时间 < getdate()"
                                  + " and (T.是否删除 != 1 or T.是否删除 is NULL) and T.任务状态 = '已分派'";
            string sql_InProgress = "select count(ID) from 设备管理_养护任务表 T where T.任务结束时间 > getdate() and T.任务开始时间 < getdate()" +
                " and (T.是否删除 != 1 or T.是否删除 is NULL) and T.任务状态 = '已分派'";
            if (!string.IsNullOrEmpty(searchInfo))
            {
                sql += string.Format(" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%' or T.任务编号 like '%{0}%')", SqlText(searchInfo.Trim()));
                sql_overtime += string.Format(" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%' or T.任务编号 like '%{0}%')", SqlText(searchInfo.Trim()));
                sql_InProgress += string.Format(" and (T.任务名称 like '%{0}%' or T.备注 like '%{0}%' or T.任务编号 like '%{0}%')", SqlText(searchInfo.Trim()));
            }

            if (!string.IsNullOrEmpty(equipType))
            {
                string temp = "select distinct " +
                              " A.ID from [dbo].[设备管理_养护任务表] A left join 设备管理_养护任务设备点表 B " +
                              " on  A.ID = B.任务ID where B.设备类别 = '" + SqlText(equipType) + "'";
                // Same device-type subquery as in GetTaskList, applied to all three queries.
                sql += " and T.ID in (" + temp + ")";
                sql_overtime += " and T.ID in (" + temp + ")";
                sql_InProgress += " and T.ID in (" + temp + ")";
            }

            if (!string.IsNullOrEmpty(station))
            {
                sql += string.Format(" and T.所属站点 like '%{0}%'", SqlText(station.Trim()));
                sql_overtime += string.Format(" and T.所属站点 like '%{0}%'", SqlText(station.Trim()));
                sql_InProgress += string.Format(" and T.所属站点 like '%{0}%'", SqlText(station.Trim()));
            }
            else
            {
                // Same user-station limit as in GetTaskList, built in parallel for all three
                // queries.
                Robot.ResultsEx<string> stationCondReslut = MyPlan.FetchPlanStationList(uid, "");
                if (stationCondReslut != null && stationCondReslut.getMe.Count > 0)
                {
                    sql += " and (1=0";
                    sql_overtime += " and (1=0";
                    sql_InProgress += " and (1=0";
                    foreach (string item in stationCondReslut.getMe)
                    {
                        if (!String.IsNullOrEmpty(item))
                        {
                            sql += " or T.所属站点 like '%" + SqlText(item) + "%'";
                            sql_overtime += " or T.所属站点 like '%" + SqlText(item) + "%'";
                            sql_InProgress += " or T.所属站点 like '%" + SqlText(item) + "%'";
                        }
                    }
                    sql += ")";
                    sql_overtime += ")";
                    sql_InProgress += ")";
                }
            }

            if (!string.IsNullOrEmpty(createMan))
            {
                sql += string.Format(" and T.创建人 like '%{0}%'", SqlText(createMan.Trim()));
                sql_overtime += string.Format(" and T.创建人 like '%{0}%'", SqlText(createMan.Trim()));
                sql_InProgress += string.Format(" and T.创建人 like '%{0}%'", SqlText(createMan.Trim()));
            }
            if (!string.IsNullOrEmpty(executor))
            {
                sql += string.Format(" and T.执行人 like '%{0}%'", SqlText(executor.Trim()));
                sql_overtime += string.Format(" and T.执行人 like '%{0}%'", SqlText(executor.Trim()));
                sql_InProgress += string.Format(" and T.执行人 like '%{0}%'", SqlText(executor.Trim()));
            }
            if (!string.IsNullOrEmpty(cycle))
            {
                sql += string.Format(" and T.执行周期 like '%{0}%'", SqlText(cycle));
                sql_overtime += string.Format(" and T.执行周期 like '%{0}%'", SqlText(cycle));
                sql_InProgress += string.Format(" and T.执行周期 like '%{0}%'", SqlText(cycle));
            }
            if (!string.IsNullOrEmpty(taskType))
            {
                sql += string.Format(" and T.任务类型 like '%{0}%'", SqlText(taskType));
                sql_overtime += string.Format(" and T.任务类型 like '%{0}%'", SqlText(taskType));
                sql_InProgress += string.Format(" and T.任务类型 like '%{0}%'", SqlText(taskType));
            }
            
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlText(dateFrom), SqlText(dateTo));
                sql_overtime += string.Format(" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlText(dateFrom), SqlText(dateTo));
                sql_InProgress += string.Format(" and T.任务开始时间 >='{0}' and T.任务开始时间 <='{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            // Groups the filtered tasks by their stored status, giving one row per status with its
            // count.
            DataTable dt_1 = DataBaseHelper.ExecuteDataTable(string.Format("select 任务状态, COUNT(*) as NUM from ({0}) baseTable", sql) + " group by 任务状态",out errMsg);
            // Fixed order the caller relies on: 0 all, 1 awaiting dispatch, 2 not started, 3 in
            // progress, 4 completed, 5 overdue; every entry starts at 0.
            string[] items = new string[] { "全部", "待分派","未处理", "进行中", "已完成", "已超期"};
            for (int count = 0; count < 6; count++)
            {
                TaskItemState taskState = new TaskItemState();
                taskState.Status = items[count];
                taskState.Num = 0;
                retData.Add(taskState);
            }

            int NumOfAll = 0;
            foreach (DataRow dr in dt_1.Rows)
            {
                // Starts at index 1 because the "all" entry is computed, not read; a stored status
                // equal to one of the labels gets its count copied directly.
                for (int i = 1; i < 6; i++)
                {
                    if (dr["任务状态"].ToString() == retData[i].Status)
                    {
                        retData[i].Num = DBTool.ToInt(dr["NUM"]);
                        break;
                    }
                }

                // Dispatched tasks have no tab of their own; their count feeds the total and the
                // not-started figure.
                if (dr["任务状态"].ToString() == "已分派")
                {
                    NumOfAll = DBTool.ToInt(dr["NUM"]);
                }
            }

            // Total = awaiting dispatch + dispatched + completed; tasks with any other stored
            // status are left out of the total.
            retData[0].Num = retData[1].Num + NumOfAll + retData[4].Num;

            int num_overTime = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql_overtime, out errMsg));
            int num_InProgress = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql_InProgress, out errMsg));

            retData[5].Num = num_overTime;
            retData[3].Num = num_InProgress;
            // Not started is what remains of the dispatched tasks after removing running and
            // overdue ones: 10 dispatched, 4 running and 3 overdue give 3.
            retData[2].Num = NumOfAll - retData[3].Num - retData[5].Num;
            return retData;
        }

        /// <summary>
        /// 任务分派
        /// </summary>
        public static Status DispatchTask(string taskId)
        {
            // Marks every integer ID in the comma list as dispatched regardless of its current
            // status; 1004 when no row changed.
            Status ret2 = new Status();
            ret2.statusCode = "0000";
            ret2.errMsg = "";
            int affectedRow = DataBaseHelper.ExecuteNonQuery("update 设备管理_养护任务表 set 任务状态 = '已分派' where ID in (" + SqlIdList(taskId) + ")");
            if (affectedRow < 1)
            {
                ret2.statusCode = "1004";
                ret2.errMsg = "更新数据库失败，请联系数据库管理员DBA";
            }
            return ret2;
        }

        /// <summary>
        /// 获取任务详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<YHTaskDetail> GetTaskDetail(string taskId, out string statusCode, out string errMsg)
        {
            // Returns one detail record per non-deleted point of the task, newest point first,
            // with device fields and the feedback form data. On a failed point query it returns
            // the empty list with 1004.
            statusCode = "0000"; errMsg = "";
            string tableName = "";
            string errInfo = "";
            List<YHTaskDetail> retData = new List<YHTaskDetail>();

            // The left join by business name adds the feedback table name and field set; points
            // with no matching config get NULL for both.
            DataTable retDataTmp = DataBaseHelper.ExecuteDataTable("select a.*,b.设备反馈表,b.包含字段集 from [设备管理_养护任务设备点表] a left join [设备养护反馈配置表] b " +
                   "on a.设备业务名称 = b.业务名称 where 任务ID = " + SqlIdList(taskId) + " and (a.是否删除 is NULL or a.是否删除 <> '1') order by a.ID desc", out errMsg);
            if (retDataTmp == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:" + "获取任务详情是失败" + errMsg;
                return retData;
            }
            foreach (DataRow dr in retDataTmp.Rows)
            {
                YHTaskDetail retRecord = new YHTaskDetail();

                retRecord.ID = DBTool.ToInt(dr["ID"]);
                retRecord.业务名称 = dr["设备业务名称"].ToString();
                retRecord.设备类型 = dr["设备类别"].ToString();
                retRecord.设备名称 = dr["设备名称"].ToString();
                retRecord.设备编号 = dr["设备编号"].ToString();
                retRecord.是否到位 = DBTool.ToInt(dr["是否到位"]);
                retRecord.到位人 = dr["到位人"].ToString();
                retRecord.到位时间 = DBTool.ToDateString(dr["到位时间"], "yyyy-MM-dd HH:mm:ss");
                retRecord.是否反馈 = DBTool.ToInt(dr["是否反馈"]);
                retRecord.反馈人 = dr["反馈人"].ToString();
                retRecord.反馈时间 = DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                retRecord.反馈手机型号 = dr["反馈手机型号"].ToString();
                retRecord.是否扫码 = dr["需要扫码"].ToString();
                retRecord.设备ID = dr["设备ID"].ToString();
                // The device's own record table is named by the point row, and three separate
                // scalar queries read its department, install address and spec from it for every
                // point.
                string cmd_cbqk_department = "select 所属部门 from " + dr["设备记录表"].ToString() +" where ID = '" + dr["设备ID"].ToString() + "'";
                retRecord.所属部门 = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmd_cbqk_department));

                // Takes the first ID from the task's executor list: ",12,34," trims to "12,34,"
                // and gives 12. Convert.ToInt32 throws if that first entry is not a number, which
                // aborts the whole call.
                int patriolManID = Convert.ToInt32(DataBaseHelper.ExecuteScalar("select 执行人Id from 设备管理_养护任务表 where ID = '" + SqlText(taskId) + "'").ToString().TrimStart(new char[] { ',' }).Split(',')[0]);

                // Reads the name of the executor's group of 类型 1 (top 1); this query repeats for
                // every point with the same result.
                string cmd_cbqk_patroilDepartment = string.Format(
                    @"select top 1 B.名称  from [FLOW_USERS] A join [FLOW_USER_ROLE] C
	                      on A.用户ID = C.用户ID join [FLOW_GROUPS] B on B.机构ID = C.机构ID where
	                    A.用户ID ={0} and B.类型 = 1 ", patriolManID);
                retRecord.巡检人部门 = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmd_cbqk_patroilDepartment));

                string cmd_cbqk_addr = "select 安装地点 from " + dr["设备记录表"].ToString() +" where ID = '" + dr["设备ID"].ToString() + "'";
                retRecord.安装位置 = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmd_cbqk_addr));


                string cmd = "select 规格型号 from " + dr["设备记录表"].ToString() + " where ID = '" + dr["设备ID"].ToString() + "'";
                retRecord.规格型号 = DBTool.ToString(DataBaseHelper.ExecuteScalar(cmd));
                
                FlowConfigOper flowConfigOper = new FlowConfigOper();
                // Loads the feedback record keyed by this point's ID; when none is returned, the
                // field-group metadata is used instead, so the record still carries the form
                // layout.
                retRecord.设备详情 = flowConfigOper.GetTableDataInfo(dr["设备反馈表"].ToString(), "任务设备点ID", dr["ID"].ToString(), dr["包含字段集"].ToString().Trim(',') ,"" ,out tableName,out errInfo,"");
                if (retRecord.设备详情 == null)
                {
                    retRecord.设备详情 = flowConfigOper.GetTableGroupMetaByFieldGroup(dr["设备反馈表"].ToString(), dr["包含字段集"].ToString().Trim(','), "", out tableName, out errInfo);
                }
                retData.Add(retRecord);
            }

            return retData;
        }

        /// <summary>
        /// 按巡检点部门分类任务详情表
        /// </summary>
        /// <param name="taskId">所属任务ID</param>
        public static List<TaskDetailModal> GetTaskDepartDetail(string taskId)
        {
            // Groups a task's point details by department and attaches each department's saved
            // feedback record. Errors from GetTaskDetail are ignored, and an empty detail list
            // gives an empty result.
            string errMsg = "";
            string statusCode = "";
            List<TaskDetailModal> retData = new List<TaskDetailModal>();
            TaskOper taskOper = new TaskOper();

            //首先获取所执行的任务的详情
            List<YHTaskDetail> yhTaskDetails = taskOper.GetTaskDetail(taskId, out statusCode, out errMsg);

            List<string> departments = new List<string>();

            for (int j = 0; j < yhTaskDetails.Count; j++)
            {
                // Points with an empty department are excluded, so they appear under no
                // department.
                if (yhTaskDetails[j].所属部门 != "")
                {
                    departments.Add(yhTaskDetails[j].所属部门);
                }
            }

            // 调用数组去重的方法（将获取到的数组的元素去重 可以使用set和distinct）
            var deparMentArr = departments.ToArray().Distinct().ToArray();


            for (int i = 0; i < deparMentArr.Length; i++)
            {
                TaskDetailModal retTemp = new TaskDetailModal();
                //定义反馈这些的数据
                DepartmentCodeInfo departmentCodeInfoTemp = new DepartmentCodeInfo();
                //定义存储巡检点的变量
                List<YHTaskDetail> taskDetailTemp = new List<YHTaskDetail>();
                //首先是部门的名称
                retTemp.departmentName = deparMentArr[i];
                //先判断数据库中是否有关于这个部门的反馈数据

                DataTable retSaveDepartment = DataBaseHelper.ExecuteDataTable(
                    "select * from 设备管理_部门巡检反馈表 where 任务ID = '" + SqlText(taskId)
                    + "' and 部门名称 = '" + SqlText(deparMentArr[i]) + "'", new DbPara[] { });
                // Only the first matching feedback row is used when several exist for the same
                // task and department.
                if (retSaveDepartment.Rows.Count > 0)
                {
                    //则进行赋值操作
                    DataRow dr = retSaveDepartment.Rows[0];
                    departmentCodeInfoTemp.feedbackImg = DBTool.ToString(dr["图片"]);
                    departmentCodeInfoTemp.feedbackName = DBTool.ToString(dr["反馈人"]);
                    departmentCodeInfoTemp.feedbackTime = DBTool.ToString(dr["反馈时间"]);
                }
                else
                {
                    // null marks a department without saved feedback, distinguishing it from one
                    // with blank fields.
                    departmentCodeInfoTemp = null;
                }
   
                
                retTemp.departmentCodeInfo = departmentCodeInfoTemp;
                //判断那个部门下面有多少个巡检点
                for (int k = 0; k < yhTaskDetails.Count; k++)
                {
                    // A point joins the group whose name equals its department exactly; each
                    // nonblank department becomes exactly one group.
                    if(yhTaskDetails[k].所属部门 == retTemp.departmentName)
                    {
                        taskDetailTemp.Add(yhTaskDetails[k]);
                    }
                }

                retTemp.yhDetail = taskDetailTemp;
                retData.Add(retTemp);
            }

            return retData;
        }

        /// <summary>
        /// 获取任务执行人列表
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<String> GetPatrilerExecuter(out string statusCode, out string errMsg)
        {
            // Collects distinct executor strings from non-deleted plan templates; errors give
            // CX1001 or EX1001 with null.
            statusCode = "0000";
            errMsg = "";
            List<String> retData = new List<string>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct 执行人 from [dbo].[设备管理_养护计划模板表] T where 1=1 "
                + "and (T.是否删除!=1 or T.是否删除 is NULL) ", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "CX1001";
                    errMsg = "查询错误:" + errMsg;
                    return null;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Each entry is a template's whole executor list with outer commas trimmed,
                    // not an individual name, so "a,b" stays one entry.
                    String tempName = DBTool.ToString(dr["执行人"]).Trim(',');
                    retData.Add(tempName);
                }
                return retData;
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = "异常错误:" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 获取相应人员的部门
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="userList">用户名字串 </param>
        /// <returns></returns>
        public List<string> GetDepartment(string userList,out string statusCode, out string errMsg)
        {
            // Looks up distinct department names (groups of 类型 '1') for a comma-separated list of
            // user names; a null list throws inside the try and is returned as EX1001 with null.
            statusCode = "0000";
            errMsg = "";
            List<String> retData = new List<string>();
            try {
            var command = @" select distinct groups.名称 as 部门 from FLOW_USERS users
                      left join  FLOW_USER_ROLE roles on users.用户ID=roles.用户ID   
                      left join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                      where groups.类型='1'";

            // Names are not trimmed: "a, b" searches for "a" and " b"; an empty string produces IN
            // ('').
            string[] names = userList.Split(',');

            string Temp = "";
            for(int i = 0; i < names.Length; i++)
            {
                Temp = Temp + "'" + SqlText(names[i]) + "',";
            }
            //去掉最后一个 ',' 成为有效的sql语句
            Temp = Temp.TrimEnd(',');

            // Builds e.g. users.名称 in ('a','b') after the trailing comma is removed.
            command = command + " and users.名称 in (" + Temp + ")";
            DataTable dt = DataBaseHelper.ExecuteDataTable(command, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "查询错误:" + errMsg;
                statusCode = "CX1001";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                String departmetT = DBTool.ToString(dr["部门"]);
                retData.Add(departmetT);
            }

            return retData;

            }
            catch (Exception ex) 
            {
                // Only the exception message is returned, without the prefix used for query
                // errors.
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
	    
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal: it's
            // becomes it''s. null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 排序字段只接受列名，否则按ID排序
        /// </summary>
        private static string SqlOrderField(string field)
        {
            // Returns the trimmed name when every character is a letter, digit, _, ., [ or ]; e.g.
            // "task.创建时间" passes because CJK characters count as letters, while "ID desc" contains
            // a space and becomes "ID".
            string name = string.IsNullOrWhiteSpace(field) ? "" : field.Trim();
            return name.Length > 0 && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']') ? name : "ID";
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        private static string SqlIdList(string ids)
        {
            // null or empty input is returned unchanged; otherwise entries are trimmed and only
            // those parsing as long are kept, e.g. " 5, x ,7" becomes "5,7".
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            return string.Join(",", ids.Split(',').Select(id => id.Trim()).Where(id => { long number; return long.TryParse(id, out number); }));
        }
    }
}
