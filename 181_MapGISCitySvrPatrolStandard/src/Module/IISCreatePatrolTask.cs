/*
 * Generates patrol tasks from patrol plans, extending PatrolOper. CreatePatrolTask loads matching
 * plan templates and runs CreatePatrolTask_Auto on each, with a static flag blocking overlapping
 * runs. For one plan, CreatePatrolTask_Auto resolves the cycle type, computes the pending window
 * with GetTaskTimeRangeV2, widens the window end to whole weeks or whole multi-day cycles, clamps
 * the plan's start and end to it, and passes the plan to CreatePatrolTaskItem. The window comes
 * from the plan start and the latest end of existing routine tasks found by GetPlanLastTime.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Robot;
using CityServer.DataTypes;
using CityServer.LogManager;
using System.Reflection;
using CityServer.SQLDatabase;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    class IISCreatePatrolTask : PatrolOper
    {
        /// <summary>
        /// Shared by all instances; while true, CreatePatrolTask returns false at once. The finally
        /// block clears it even when loading or generation throws.
        /// </summary>
        private static bool isCreatePatrolPlanTaskRun = false;

        #region 生成巡线任务

        /// <summary>
        /// 【巡线计划】生成巡线任务
        /// 生成计算：以月份为单位 ，每次生成满足条件的所有计划下从上次生成后到本次生成时段内的所有巡线任务
        /// </summary>
        /// <returns>是否运行成功</returns>
      
        #region 创建计划任务
        /// <summary>
        /// 计划任务生成所有任务
        /// </summary>true:成功，false:失败
        public bool CreatePatrolTask(String myUser = "",String name = "", String regName = "", String filter = "", String cycleName = "",
            String dateFrom = "", String dateTo = "", String datePlanFrom = "", String datePlanTo = "", String station = "", String creator = "",
            String patroler = "", String description = "", String useflag = "", String sqlWhere = "",String sysType="")
        {
            if (isCreatePatrolPlanTaskRun) return false;
                try
                {
                    isCreatePatrolPlanTaskRun = true;
                   List<PlanInfoEx> tmpInfoList = GetParentTempletInfo(myUser, name, regName, filter, cycleName,
                       dateFrom, dateTo, datePlanFrom, datePlanTo, station, creator, patroler, description, useflag, sqlWhere, sysType);
                    // A null template list returns false; the finally block still resets the flag.
                    if (tmpInfoList == null)
                        return false;
                    foreach (PlanInfoEx tmpInfo in tmpInfoList)
                    {
                       // Per-plan result messages are ignored; only an exception makes the run
                       // return false, and any remaining plans are then skipped.
                       CreatePatrolTask_Auto(tmpInfo);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally 
                { 
                    //生成完成,可再次运行
                    isCreatePatrolPlanTaskRun = false;
                }
            return true;
        }
        #endregion

        #region 生成单个计划的周期任务
        internal String CreatePatrolTask_Auto(long tmpID)
        {
            // Ids below 1 are rejected before any lookup.
            if (tmpID < 1) return "传入的信息模板ID有误";

             PlanInfoEx tmpInfo = GetPlanTempletInfo(tmpID);

             return CreatePatrolTask_Auto(tmpInfo);
        }
        #endregion

        #region 生成单个计划的周期任务
        internal String CreatePatrolTask_Auto(PlanInfoEx tmpInfo)
        {
            // A null plan is reported as disabled (计划已停用).
            if (tmpInfo == null) return "计划已停用";

            #region 根据模板获取模板信息
          
            string errorMsg = string.Empty;
            PlanCycleEnum planCycle = PlanCycleEnum.UnKnown;
            PlanCycleInfo pInfo = new PlanCycleInfo();
            if (!GetCycleInfo(tmpInfo.CycleID, planCycleInfoList, out errorMsg,out planCycle, out pInfo))
                return "模板周期类型有误";
            #endregion

            #region 修正开始任务时间
            DateTime taskBeginTime = DateTime.Now;
            DateTime taskEndTime = DateTime.Now;
            GetTaskTimeRangeV2(tmpInfo, pInfo, out taskBeginTime, out taskEndTime);
            // A window starting more than one month ahead is not generated yet; a start after the
            // end means the window is empty.
            if(taskBeginTime>DateTime.Now.AddMonths(1))
                return "当前任务还未到生成时间";
            if (DateTime.Compare(taskBeginTime, taskEndTime) > 0)
                return "当前任务已经生成过";  
            #endregion

            //修正巡检时间范围
            if (tmpInfo.StartTime < taskBeginTime)
            {
                // The plan start is only ever moved forward to the window start, never backward.
                tmpInfo.StartTime = taskBeginTime;
            }  
            // An unset plan end (MinValue or year 1900) or one past the window lets the window end
            // grow: weekly cycles add 7 minus PatrolOperTools.GetDayOfWeek unless already on the
            // week's last day, and MultiDayTimes rounds the span up to whole cycles, e.g. CycleLen
            // 3 and a 10-day span add 2 days to reach 12.
            if (tmpInfo.EndTime == DateTime.MinValue 
                || tmpInfo.EndTime.Year == 1900
                || tmpInfo.EndTime > taskEndTime)
            {
                if ((planCycle == PlanCycleEnum.WeekTime || planCycle == PlanCycleEnum.WeekTimes)
                    &&!PatrolOperTools.IsWeekLastDay(taskEndTime))
                    taskEndTime = taskEndTime.AddDays(7 - PatrolOperTools.GetDayOfWeek(taskEndTime));
               
                if(planCycle == PlanCycleEnum.MultiDayTimes
                    &&(taskEndTime.Date - tmpInfo.StartTime.Date).Days % pInfo.CycleLen != 0)
                    taskEndTime = taskEndTime.AddDays(pInfo.CycleLen-(taskEndTime.Date - tmpInfo.StartTime.Date).Days % pInfo.CycleLen);  
            }//  end if
            // Re-checked against the widened end: a plan end already inside it is kept, otherwise
            // the plan ends with the window.
            if (tmpInfo.EndTime == DateTime.MinValue
                || tmpInfo.EndTime.Year == 1900
                || tmpInfo.EndTime > taskEndTime)
            {
                    tmpInfo.EndTime = taskEndTime;
            }//  end if

            List<long> taskIdList;
            // Created task ids are discarded; the returned message is the result.
            return CreatePatrolTaskItem(tmpInfo, out taskIdList);//生成任务       
        }
        #endregion


        /// <summary>
        /// Returns the latest EndTime of the plan's routine (常规) tasks with IsExist 1 or null and
        /// CheckState not 未通过; with no such task or an unparseable value it falls back to 1 January
        /// of the current year. Ids below 1 and query errors return the current time.
        /// </summary>
        protected DateTime GetPlanLastTime(long nPlanID)
        {
            DateTime endTime = DateTime.Now;
            if (nPlanID < 1) return endTime;
            try
            {
                string strSql = string.Format("select max(EndTime) as EndTime from CIV_PATROL_TASK\r\n                                   where PlanID = {0} and type = '常规' \r\n                                   and (IsExist = 1 or IsExist is null)\r\n                                   and CheckState<>'未通过'",
                                    nPlanID);
                String ETime = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
                if (!DateTime.TryParse(ETime, out endTime))
                {
                    endTime = new DateTime(DateTime.Now.Year, 1, 1);
                }
                return endTime;
            }
            catch
            {
                return endTime;
            }
        }

        /// <summary>
        /// 算法改进一： 生成巡线任务的时间段的求法是
        ///                          上一次生成时刻（从未生成则取计划开始时间且必须在巡检周期类型内） ~ 本次生成时刻；
        /// 改进一，不是直接采用自动生成的上个月起始，而是要检查最新一次生成的巡检任务，返回结束时刻如果在开始时刻之后，则以最大EndTime为起始时间，防止漏任务的生成
        /// /// </summary>
        /// <param name="tmpInfo"></param>
        /// <param name="cycleInfo"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        public void GetTaskTimeRangeV2(PlanInfoEx tmpInfo, PlanCycleInfo cycleInfo,
            out DateTime beginTime, out DateTime endTime)
        {
            // A plan start in or before year 2000 counts as unset and becomes midnight on the
            // first of the current month.
            beginTime = tmpInfo.StartTime;
            if (beginTime.Year <= 2000)
            {
                beginTime = DateTime.Now; 
                beginTime = new DateTime(beginTime.Year,beginTime.Month, 1, 0, 0, 0);
            }
            PlanCycleEnum cycEnum = GetCycleEnum(cycleInfo);

            DateTime maxETime = GetPlanLastTime(tmpInfo.ID);
            // Quarter, half-year and year cycles use the multi-month calculation, all other cycles
            // GetTaskTimeRange; both receive the plan start and the last task end.
            switch (cycEnum)
            {
                case PlanCycleEnum.HalfYearTime:
                case PlanCycleEnum.YearTime:
                case PlanCycleEnum.QuarterTime:
                    GetTaskTimeRangeOverMonths(cycEnum, beginTime, maxETime,cycleInfo,
                       out beginTime, out endTime);
                    break;
                default:
                     GetTaskTimeRange(tmpInfo,cycEnum, beginTime, maxETime, cycleInfo,
                       out beginTime, out endTime);
                    break;
            }
            DateTime tmpInfoEtimeTemp = tmpInfo.EndTime;
            // A plan end from year 2000 on caps the window at 23:59:59 of that day, e.g. a plan
            // ending at noon on the 15th gives 23:59:59 on the 15th.
            if (tmpInfoEtimeTemp.Year >= 2000 && DateTime.Compare(endTime, tmpInfoEtimeTemp) > 0)
            {
                endTime = new DateTime(tmpInfoEtimeTemp.Year, tmpInfoEtimeTemp.Month, tmpInfoEtimeTemp.Day, 23,59,59);
            }
        }
        #endregion

    }//  end class
}
