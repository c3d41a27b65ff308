/*
 * Answers four patrol queries against the patrol database, each through parameterized SQL run by
 * DatabaseHelper.PatrolDBInstance, with parameter names and objects built by Op. TasksAt finds the
 * task units whose time window covers a given moment. GetPlanByTime turns those tasks into
 * distinct plan ids and loads the plans through GetPlan. GetPlanTrace collects each executor's
 * position history over the task window through GetPerHisPosition. GetPipeState reads feedback
 * rows directly, and GetPatrolPlanByID merges the feedback points of all of a plan's tasks into
 * the result for its newest task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;
using DatabaseHelper = DatabaseDAL.DatabaseHelper;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 巡检接口中由其调用者（NewPatrolService）与本插件其它成员得出的四个成员：管线状态快报、按时间取方案、方案轨迹、按方案取任务
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 巡检库的语法（参数名与参数）
        /// </summary>
        private static CityServer.Lawer.Database.IDefaultOperation Op
        {
            // The cast requires the patrol database's operation object to implement
            // IDefaultOperation; any other type throws InvalidCastException on every call.
            get { return (CityServer.Lawer.Database.IDefaultOperation)DatabaseHelper.PatrolDBInstance.Oper; }
        }

        /// <summary>
        /// 某时（空为现在）正在执行的任务（PATROL_TASKUNIT 的 TASKSTART 至 TASKEND）及其方案、执行人
        /// </summary>
        private static DataTable TasksAt(string PlanID, string Time, out string error)
        {
            // A null or blank Time means the current moment. A non-date string throws
            // FormatException, which both callers catch.
            DateTime time = string.IsNullOrWhiteSpace(Time) ? DateTime.Now : Convert.ToDateTime(Time);
            List<DbParameter> pars = new List<DbParameter> { Op.GetDbParameter("time", time) };
            // The window is half-open, TASKSTART <= time < TASKEND, so at exactly TASKEND a task
            // no longer counts. The time placeholder appears twice in the SQL but is added to the
            // parameter list only once.
            string sql = "select t10.TASK_ID, t10.USERID, t10.TASKSTART, t10.TASKEND, t7.PLAN_ID from PATROL_TASKUNIT t10, PATROL_PLANFLOW t7 where t7.ID = t10.PLANFLOWID and t10.TASKSTART <= "
                + Op.GetDbParameter("time") + " and t10.TASKEND > " + Op.GetDbParameter("time");
            // Only null drops the plan filter; an empty string still filters on an empty plan id.
            if (PlanID != null)
            {
                sql += " and t7.PLAN_ID = " + Op.GetDbParameter("plan");
                pars.Add(Op.GetDbParameter("plan", PlanID));
            }
            DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExecuteDataSet(sql + " order by t10.TASKSTART", pars.ToArray(), out error);
            // Returns null when no result set comes back; error then carries the helper's message.
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        /// <summary>
        /// 管线巡检的情况快报：一段时间内（含两端）设备类型为 EType 的反馈中反馈项 FBItem 的值，附同一反馈时间的位置与任务执行人
        /// </summary>
        public SimpleInfo GetPipeState(string ConnString, string STime, string ETime, string EType, string FBItem)
        {
            SimpleInfo ret = new SimpleInfo();
            try
            {
                // Convert.ToDateTime returns DateTime.MinValue for a null string. Unparseable text
                // throws and is reported through the catch block.
                DateTime start = Convert.ToDateTime(STime);
                DateTime end = Convert.ToDateTime(ETime);
                // t2 selects feedback at the same task and feedback time whose EQUIPTYPE equals
                // EType. The left join on t3 adds POSITION when one exists. Several matching t2
                // rows would repeat a t1 row.
                string sql = @"select t1.FB_TIME, t1.FB_VALUE, t3.FB_VALUE POSITION, t11.名称 REPORTER
                    from PATROL_FBRESULTS t1 
                    join PATROL_FBRESULTS t2 on t2.TASKID = t1.TASKID and t2.FB_TIME = t1.FB_TIME and t2.FB_DESC = 'EQUIPTYPE'
                    left join PATROL_FBRESULTS t3 on t3.TASKID = t1.TASKID and t3.FB_TIME = t1.FB_TIME and t3.FB_DESC = 'POSITION'
                    join PATROL_TASKUNIT t10 on t10.TASK_ID = t1.TASKID
                    left join FLOW_USERS t11 on t10.USERID = t11.用户ID
                    where t1.FB_DESC = {0} and t2.FB_VALUE = {1} and t1.FB_TIME >= {2} and t1.FB_TIME <= {3}
                    order by t1.FB_TIME desc";
                // string.Format puts only the parameter placeholders into {0} to {3}; the values
                // are carried separately in pars.
                sql = string.Format(sql, Op.GetDbParameter("item"), Op.GetDbParameter("etype"),
                    Op.GetDbParameter("stime"), Op.GetDbParameter("etime"));
                DbParameter[] pars = new DbParameter[] {
                    Op.GetDbParameter("item", FBItem ?? ""),
                    Op.GetDbParameter("etype", EType ?? ""),
                    Op.GetDbParameter("stime", start),
                    Op.GetDbParameter("etime", end) };
                string error;
                DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExecuteDataSet(sql, pars, out error);
                // Any non-empty error fails the call even when a table was returned, and so does a
                // null error.
                if (ds == null || ds.Tables.Count == 0 || error != "")
                {
                    ret.rnt.IsSuccess = false;
                    ret.rnt.Msg = error;
                    return ret;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    SimpleInfoBase info = new SimpleInfoBase();
                    // DBNull.ToString() yields an empty string, so a missing position or reporter
                    // comes out as "".
                    info.RTime = row["FB_TIME"].ToString();
                    info.Position = row["POSITION"].ToString();
                    info.Reporter = row["REPORTER"].ToString();
                    info.Desc = row["FB_VALUE"].ToString();
                    ret.infos.Add(info);
                }
                ret.rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                ret.rnt.IsSuccess = false;
                ret.rnt.Msg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 某时（空为现在）有任务在执行的方案；PlanCycleID -1 为各周期，0 为一次性，其它为该周期
        /// </summary>
        public GetPlanByTimeResult GetPlanByTime(string DBType, string Time, string PlanCycleID)
        {
            GetPlanByTimeResult ret = new GetPlanByTimeResult();
            // DBType only gates the call here and is not used in the query.
            if (DBType != "SQLSERVER" && DBType != "ORACLE")
            {
                ret.Say.StatusCode = "1005";
                ret.Say.Message = "仅支持SQLSERVER和ORACLE数据库";
                return ret;
            }
            try
            {
                string error;
                DataTable tasks = TasksAt(null, Time, out error);
                // Unlike the 1005 case, StatusCode is not set on this path.
                if (tasks == null || error != "")
                {
                    ret.Say.Message = "EX21004:查询计划信息失败";
                    return ret;
                }
                // Tasks whose plan ids are 5, 5 and 7 give ids = "5,7".
                string ids = string.Join(",", tasks.Rows.Cast<DataRow>().Select(r => r["PLAN_ID"].ToString()).Distinct().ToArray());
                if (ids != "")
                {
                    PatrolPlan plans = GetPlan("", ids, "0");
                    // A blank PlanCycleID or "-1" keeps every plan; any other value must equal
                    // PLANCYCLE.ID as a string.
                    ret.GetMe.PlanList.AddRange(plans.PlanList.Where(p => string.IsNullOrWhiteSpace(PlanCycleID) || PlanCycleID == "-1" || p.PLANCYCLE.ID == PlanCycleID));
                }
                ret.Say.StatusCode = "0000";
            }
            catch (Exception ex)
            {
                ret.Say.Message = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 方案某时（空为现在）在执行的各任务的执行人在其任务时段内的轨迹
        /// </summary>
        public GetPlanTraceResult GetPlanTrace(string DBType, string PlanID, string Time, bool OnlyWorkTime, bool OptimizeTrace)
        {
            GetPlanTraceResult ret = new GetPlanTraceResult();
            int planNo;
            // PlanID must parse as an integer. Passing planNo.ToString() on normalizes it, so
            // "007" becomes "7".
            if (!int.TryParse(PlanID, out planNo))
            {
                ret.Say.Message = "方案编号不合法";
                return ret;
            }
            try
            {
                string error;
                DataTable tasks = TasksAt(planNo.ToString(), Time, out error);
                if (tasks == null || error != "")
                {
                    ret.Say.Message = "EX21004:查询计划信息失败";
                    return ret;
                }
                foreach (DataRow task in tasks.Rows)
                {
                    // The task window is passed as DataRow ToString text, so its format follows
                    // the current culture. One user with two tasks contributes two trace segments,
                    // appended in task start order.
                    PatrolerHisPosition trace = GetPerHisPosition("", task["USERID"].ToString(), task["TASKSTART"].ToString(), task["TASKEND"].ToString(), "0", "0", "0", "0", OnlyWorkTime, OptimizeTrace, false);
                    ret.GetMe.TraceList.AddRange(trace.Ppoint);
                }
                ret.Say.StatusCode = "0000";
            }
            catch (Exception ex)
            {
                ret.Say.Message = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 方案（-1 为所有方案）最近一次任务的巡查方案（GetPatrolPlan），反馈点位为其各任务的
        /// </summary>
        public GetPatrolPlanResult GetPatrolPlanByID(string DBType, string PlanID)
        {
            GetPatrolPlanResult ret = new GetPatrolPlanResult();
            int planNo;
            if (!int.TryParse(PlanID, out planNo))
            {
                // A non-integer PlanID returns success with an empty result.
                ret.Say.StatusCode = "0000";
                return ret;
            }
            string sql = "select t10.TASK_ID from PATROL_TASKUNIT t10, PATROL_PLANFLOW t7 where t7.ID = t10.PLANFLOWID";
            List<DbParameter> pars = new List<DbParameter>();
            // -1 drops the plan filter, so tasks of every plan are considered.
            if (planNo != -1)
            {
                sql += " and t7.PLAN_ID = " + Op.GetDbParameter("plan");
                pars.Add(Op.GetDbParameter("plan", planNo));
            }
            string error;
            // Descending start time puts the newest task in row 0.
            DataSet ds = DatabaseHelper.PatrolDBInstance.ParameterExecuteDataSet(sql + " order by t10.TASKSTART desc", pars.ToArray(), out error);
            if (ds == null || ds.Tables.Count == 0 || error != "")
            {
                ret.Say.StatusCode = "1004";
                ret.Say.Message = "EX21004:查询计划信息失败";
                return ret;
            }
            DataTable tasks = ds.Tables[0];
            if (tasks.Rows.Count == 0)
            {
                ret.Say.StatusCode = "0000";
                return ret;
            }
            // ret is replaced by the newest task's result, so its status, message and non-feedback
            // fields are the ones returned.
            ret = GetPatrolPlan(DBType, tasks.Rows[0]["TASK_ID"].ToString());
            // Only FBInfo is taken from older tasks. Merging stops as soon as the accumulated
            // status is not "0000".
            for (int i = 1; i < tasks.Rows.Count && ret.Say.StatusCode == "0000"; i++)
            {
                ret.PatrolPlan.FBInfo.AddRange(GetPatrolPlan(DBType, tasks.Rows[i]["TASK_ID"].ToString()).PatrolPlan.FBInfo);
            }
            return ret;
        }
    }
}
