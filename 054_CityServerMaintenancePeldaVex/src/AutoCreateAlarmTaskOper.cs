/*
 * Opens and closes flood-alarm work by reading unreleased rows of 气象预警表 and, for each alarm level,
 * updating the ledger tables, the per-type task tables and CIV_PATROL_PLAN/CIV_PATROL_TASK through
 * SQL. StartAlarmTask chains the others. It first runs AutoClostAlarmTask to finish tasks and
 * stamp a release time on the open alarms, then inserts the new alarm row, then runs
 * AutoCreateAlarmTask, which at that point sees only the new row. Each helper returns an error
 * string, where empty means carry on, and callers stop at the first non-empty one. The static
 * dictionaries are keyed by the same three names listed in bizType and choose the table each
 * record is written to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Module;

namespace CityServer.Maintenance.PeldaVex
{
    public class AutoCreateAlarmTaskOper
    {
        /// <summary>
        /// Shared static helpers reused by every call: em supplies alarm plans and ledger records,
        /// and oper saves new tasks.
        /// </summary>
        private static CaseManageOper em = new CaseManageOper();
        private static EquipmentMaintenance oper = new EquipmentMaintenance();
        private static PatrolOper patrolMng = new PatrolOper();
        /// <summary>
        /// Comma-joined list of the three business names passed to GetTaskInfoByBizType; each name
        /// is also a key of both dictionaries below.
        /// </summary>
        private static string bizType = @"泵站防汛任务,易涝点防汛任务,物资存储点防汛任务";

        /// <summary>
        /// Maps a business name to the ledger table whose planned start and end columns get
        /// stamped. Indexing with any other name throws KeyNotFoundException before a caller's
        /// blank-table check can run.
        /// </summary>
        private static Dictionary<string, string> yhBizTableDic = new Dictionary<string, string>()
        {
            { "泵站防汛任务","泵站台账表"},
            { "易涝点防汛任务","易涝点台账表"},
            { "物资存储点防汛任务","物资存储点台账表"}
        };

        /// <summary>
        /// Maps a business name to the task table whose rows link to a ledger record through 计划ID;
        /// the same key rule applies.
        /// </summary>
        private static Dictionary<string, string> yhBizTaskTableDic = new Dictionary<string, string>()
        {
            { "泵站防汛任务","泵站任务表"},
            { "易涝点防汛任务","易涝点任务表"},
            { "物资存储点防汛任务","物资存储点任务表"}
        };

        /// <summary>
        /// 自动创建预警任务
        /// </summary>
        public static string AutoCreateAlarmTask()
        {
            // Only unreleased alarms are read; with none, nothing is created and an empty string
            // (success) is returned.
            List<FloodAlarmModel> list = GetFloodAlarmList();
            if (list == null || list.Count == 0)
            {
                return "";
            }

            // The steps run once per alarm level and stop at the first error, and steps that
            // already ran stay applied.
            foreach (FloodAlarmModel m in list)
            {
                string statusCode = "";
                string errMsg = "";

                string alarmLevel = m.AlarmLevel;
                
                //计划任务
                List<FloodAlarmPlanModel> plans = em.GetFloodAlarmMissions(alarmLevel, out statusCode, out errMsg);
                if(!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //台账=》养护任务
                List<floodInfoModel> list_YhTasks = em.GetTaskInfoByBizType(bizType, alarmLevel, "", out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //从台账复制养护任务设置计划养护时间
                errMsg = SetYhStartTime(list_YhTasks);
                // Filling only empty start times keeps the first stamp when the same record is
                // processed again.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //根据计划任务表审核通过所有养护任务
                errMsg = FinshAllDayYhTask(list_YhTasks);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //养护任务
                errMsg = CreateCurDayYhTask(list_YhTasks, alarmLevel);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //巡检任务
                errMsg = CreateCurDayPatrolTask(plans, alarmLevel);
                // Patrol tasks are built from the plans for this level, not from the ledger
                // records.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

            }

            return "";
        }


        /// <summary>
        /// Winds down open alarms per level: stamps planned end times, finishes ledger tasks and
        /// the plans' patrol tasks, then stamps a release time on the alarms.
        /// </summary>
        public static string AutoClostAlarmTask()
        {
            List<FloodAlarmModel> list = GetFloodAlarmList();
            if (list == null || list.Count == 0)
            {
                return "";
            }

            foreach (FloodAlarmModel m in list)
            {
                string statusCode = "";
                string errMsg = "";

                string alarmLevel = m.AlarmLevel;

                //计划任务
                List<FloodAlarmPlanModel> plans = em.GetFloodAlarmMissions(alarmLevel, out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //台账=》养护任务
                List<floodInfoModel> list_YhTasks = em.GetTaskInfoByBizType(bizType, alarmLevel, "", out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //设置养护任务计划养护完成时间
                errMsg = SetYhClostTime(list_YhTasks);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //根据计划任务表审核通过所有养护任务
                errMsg = FinshAllDayYhTask(list_YhTasks);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //巡检任务
                errMsg = FinishAllDayPatrolTask(plans);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }


                // Passes the whole alarm list, so the first pass already releases every open
                // alarm, and later passes overwrite 解除时间 with a newer time.
                errMsg = FinishAlarmInfo(list);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

            }

            return "";
        }


        /// <summary>
        /// Same as the close path but without finishing any tasks: only planned end times are
        /// stamped and the alarms are released.
        /// </summary>
        public static string AutoStartPreAlarmTask()
        {
            List<FloodAlarmModel> list = GetFloodAlarmList();
            if (list == null || list.Count == 0)
            {
                return "";
            }

            foreach (FloodAlarmModel m in list)
            {
                string statusCode = "";
                string errMsg = "";

                string alarmLevel = m.AlarmLevel;
               
                //台账=》养护任务
                List<floodInfoModel> list_YhTasks = em.GetTaskInfoByBizType(bizType, alarmLevel, "", out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                //设置养护任务计划养护完成时间
                errMsg = SetYhClostTime(list_YhTasks);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                errMsg = FinishAlarmInfo(list);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

            }

            return "";
        }



        /// <summary>
        /// 获取预警信息
        /// </summary>
        public static List<FloodAlarmModel> GetFloodAlarmList()
        {
            List<FloodAlarmModel> list = new List<FloodAlarmModel>();

            string year = DateTime.Now.ToString("yyyy");

            // Selects alarms with no release time whose 发布时间 is not less than the bare four-digit
            // current-year text.
            string sql = "select * from [气象预警表] where [解除时间] is null and [发布时间]>='" + year + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            // Returns an empty list rather than null when the query yields no table.
            if (dt == null)
            {
                return list;
            }
            foreach (DataRow r in dt.Rows)
            {
                FloodAlarmModel m = new FloodAlarmModel();
                m.ID = DBTool.ToInt(r["ID"]);
                m.StartTime = DBTool.ToString(r["发布时间"]);
                m.EndTime = DBTool.ToString(r["解除时间"]);
                // State and index are fixed values because the query returns only unreleased
                // alarms.
                m.AlarmState = "预警中";
                m.AlarmLevel = DBTool.ToString(r["预警等级"]);
                m.AlarmIndex = 1;

                list.Add(m);
            }

            return list;

        }


        /// <summary>
        /// Stamps the current time as the planned start on each record's ledger row, and only where
        /// that column is still empty or null.
        /// </summary>
        public static string SetYhStartTime(List<floodInfoModel> list)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            string now = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");

            string errMsg = "";
            foreach (floodInfoModel m in list)
            {
                string id = m.ID;
                string bizTable = yhBizTableDic[m.BizName];
                if (!string.IsNullOrWhiteSpace(bizTable))
                {
                    string sql = @"update " + bizTable + " set [计划养护开始时间]='" + now + "' where ID=" + id + " and (计划养护开始时间='' or 计划养护开始时间 is null)";
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return errMsg;
                    }
                }

            }

            return "";
        }


        /// <summary>
        /// Mirrors SetYhStartTime for the planned end column, again filling only empty or null
        /// cells, so the first close time is kept.
        /// </summary>
        public static string SetYhClostTime(List<floodInfoModel> list)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }
            string now = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");

            string errMsg = "";
            foreach (floodInfoModel m in list)
            {
                string id = m.ID;
                string bizTable = yhBizTableDic[m.BizName];
                if (!string.IsNullOrWhiteSpace(bizTable))
                {
                    string sql = @"update " + bizTable + " set [计划养护结束时间]='" + now + "' where ID=" + id + " and (计划养护结束时间='' or 计划养护结束时间 is null)";
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return errMsg;
                    }
                }

            }

            return "";
        }


        /// <summary>
        /// 创建当天养护任务
        /// </summary>
        public static string CreateCurDayYhTask(List<floodInfoModel> list, string keepType)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            // The new task runs from now to the last second of today; endTime is the yyyy-MM-dd
            // text followed by 23:59:59.
            string curDate = (DateTime.Now).ToString("yyyy-MM-dd");
            string startTime = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
            string endTime = curDate + " 23:59:59";

            string statusCode = "";
            string errMsg = "";

            foreach (floodInfoModel m in list)
            {
                string id = m.ID;
                string yhResId = yhBizTaskTableDic[m.BizName];
                // Counts this record's existing, unfinished tasks that end by tonight; if any
                // exist, no new task is made.
                string sql = @"select count(*) from " + yhResId + @" where 计划ID=" + id + @"
                                          and 结束时间  <= '" + endTime + @"' and 是否完成 is null and 是否存在 = 1";
                int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                //任务====>是该责任人时间内没有完成任务
                if (num == 0)
                {
                    TentativeScheduleTask multiTaskInfo = new TentativeScheduleTask()
                    {
                        bizType = m.BizName,
                        dateFrom = startTime,
                        dateEnd = endTime,
                        keepType = keepType,
                        gisCode = m.GisCode,
                        ID = m.ID,
                        userName = m.PlanUser,
                        userID = m.PlanUserID,
                    };
                    // Saves the task through oper, and the returned codes are matched against 任务编号
                    // below.
                    List<string> codes = oper.MultiTentativeInfoSave(multiTaskInfo, out statusCode, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return errMsg;
                    }
                    // When no code comes back there is nothing to mark, so the record is skipped
                    // without an error.
                    if (codes == null || codes.Count == 0 || string.IsNullOrWhiteSpace(yhResId))
                    {
                        continue;
                    }
                    // Only the first returned code is set to 已分派.
                    sql = @"update " + yhResId + @" set 审核状态 = '已分派' where 任务编号 = '" + codes[0] + @"'";
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return errMsg;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Builds today's patrol tasks from each plan and tags them with the alarm level.
        /// </summary>
        public static string CreateCurDayPatrolTask(List<FloodAlarmPlanModel> list, string alarmLevel)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            string errMsg = "";

            // Adds the 防汛级别 column as varchar(50) when it is absent, so the tagging update below
            // has a column to write.
            if (!DataBaseHelper.ExistColumn("CIV_PATROL_TASK", "防汛级别", out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "防汛级别" }, new string[] { "varchar(50)" }, out errMsg);
            }

            foreach (FloodAlarmPlanModel m in list)
            {
                string start = (DateTime.Now).ToString("yyyy-MM-dd") + " 00:00:00";
                string end = (DateTime.Now).ToString("yyyy-MM-dd") + " 23:59:59";

                // Resets the plan window to the whole current day before tasks are generated from
                // it.
                string sql = string.Format(@"update [CIV_PATROL_PLAN] set [StartTime]='{0}', [EndTime]='{1}' where ID={2}", start, end, m.ID);
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

                List<long> taskIds = null;

                errMsg = new ManualPatrolOper().CreatePatrolTask_Mannul(m.ID, out taskIds);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    // The generator's own error text is replaced by this fixed message.
                    return "生成巡检任务失败";
                }

                if (taskIds != null && taskIds.Count > 0)
                {                
                    // Tags only the task IDs just created for this plan, with single quotes in the
                    // level doubled; this update's outcome is not checked.
                    sql = string.Format(@"update CIV_PATROL_TASK set 防汛级别='{0}'
                                      where [PlanID]={1} and [ID] in ({2})", (alarmLevel ?? "").Replace("'", "''"), m.ID, string.Join(",", taskIds));

                    DataBaseHelper.ExecuteNonQuery(sql);
                }
            }

            return "";
        }


        /// <summary>
        /// 根据计划任务表审核通过养护任务
        /// </summary>
        public static string FinshAllDayYhTask(List<floodInfoModel> list)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            string errMsg = "";
            foreach (floodInfoModel m in list)
            {
                string id = m.ID;
                if (string.IsNullOrWhiteSpace(id))
                {
                    continue;
                }
                string yhResId = yhBizTaskTableDic[m.BizName];
                if (string.IsNullOrWhiteSpace(yhResId))
                {
                    continue;
                }
                // Every task row of the record is set to 已完成 with 是否完成=1, whatever its dates;
                // records without an ID or a table name are skipped above.
                string sql = @"update " + yhResId + @" set [审核状态]='已完成', [是否完成]=1 where [计划ID]=" + id;
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }

            }

            return "";
        }

        /// <summary>
        /// Finishes all patrol tasks of the given plans in one update and stamps the current time
        /// as FinishTime.
        /// </summary>
        public static string FinishAllDayPatrolTask(List<FloodAlarmPlanModel> list)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            List<int> ids = new List<int>();
            foreach (FloodAlarmPlanModel m in list)
            {
                int id = m.ID;
                // Skips non-positive and repeated plan IDs; if none remain, nothing is updated.
                if (id > 0 && !ids.Contains(id))
                {
                    ids.Add(id);
                }              
            }

            if (ids.Count == 0)
            {
                return "";
            }

            string errMsg = "";
            string strIds = string.Join(",", ids);

            string now = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
            string sql = @"update [CIV_PATROL_TASK] set [IsFinish]=1,[FinishTime]='" + now + "' where [PlanID] in (" + strIds + ")";

            DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

            // Returns the update's error text as it is, and callers treat only an empty value as
            // success.
            return errMsg;

        }

        /// <summary>
        /// Sets the current time as the release time on the given alarms in one update, using
        /// deduplicated positive IDs in the same way as FinishAllDayPatrolTask.
        /// </summary>
        public static string FinishAlarmInfo(List<FloodAlarmModel> list)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }

            List<int> ids = new List<int>();
            foreach (FloodAlarmModel m in list)
            {
                int id = m.ID;
                if (id > 0 && !ids.Contains(id))
                {
                    ids.Add(id);
                }                
            }

            if (ids.Count == 0)
            {
                return "";
            }

            string errMsg = "";
            string strIds = string.Join(",", ids);

            string now = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
            string sql = @"update [气象预警表] set [解除时间]='" + now + "' where [ID] in (" + strIds + ")";

            DataBaseHelper.ExecuteNonQuery(sql, out errMsg);

            return errMsg;
        }


        /// <summary>
        /// 发布预警信息
        /// </summary>
        public static void StartAlarmTask(string level, out string statusCode, out string errMsg)
        {
            // Starts as failure, so any early return leaves statusCode at 0001 with that step's
            // error text in errMsg.
            statusCode = "0001";
            errMsg = "预警信息发布失败";

            // now becomes the new alarm's 发布时间, so the alarm passes the current-year filter in
            // GetFloodAlarmList.
            string now = (DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");

            // Closing the current alarms first means AutoCreateAlarmTask below sees only the row
            // inserted next.
            errMsg = AutoCreateAlarmTaskOper.AutoClostAlarmTask();
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return;
            }

            //***********增加预警信息*****************
            DataBaseHelper.ExecuteNonQuery(
                @"insert into 气象预警表
                            (
                            [发布时间]
                            ,[预警等级]
                            ) values('" + now + "','" + (level ?? "").Replace("'", "''") + "')", out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return;
            }

            // Single quotes in the level were doubled in the insert above, and task creation runs
            // for that level alone.
            errMsg = AutoCreateAlarmTaskOper.AutoCreateAlarmTask();
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return;
            }

            // Reached only when the close, the insert and the create steps have all succeeded.
            statusCode = "0000";
            errMsg = "";
        }
    }
}
