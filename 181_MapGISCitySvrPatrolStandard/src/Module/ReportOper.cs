/*
 * Builds a per-person performance appraisal report for patrol staff by composing one large SQL
 * Server query. The query takes a base list of people attached to station-type groups and
 * left-joins it to about two dozen grouped count or duration subqueries, each limited to a date
 * range when both bounds are given. GetPerformanceAppraisalReport runs the query through
 * DatabaseHelper.Instance and maps each row to a PerformanceAppraisal. While mapping it turns
 * coverage and task pairs into percentages or a dash, and it drops rows that show no activity.
 * GetPerformanceAppraisalReportExportUrl forwards the same three arguments to the instance method
 * GetPerformanceAppraisalReportFromUrl and copies its status code and error text into the result
 * envelope. IsStartDayOfMonth and IsEndDayOfMonth are the two guards used by TransTime.
 */
using Robot;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 判断是否是月初第一天
        /// </summary>
        private static bool IsStartDayOfMonth(DateTime time) {
            // Only the Day component is checked, so any time of day on day 1 counts and the month
            // and year are ignored.
            if (time.Day == 1) {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 判断是否是月末最后一天
        /// </summary>
        private static bool IsEndDayOfMonth(DateTime time) {
            DateTime lastDay = time.AddMonths(1);
            lastDay = new DateTime(lastDay.Year, lastDay.Month, 1, 8, 0, 0);
            lastDay = lastDay.AddDays(-1);
            if (lastDay.Day == time.Day)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 转换为从一个月26日到下个月26日的时间
        /// </summary>
        private static bool TransTime(DateTime timeFrom,DateTime timeTo,out DateTime timeFrom2,out DateTime timeTo2)
        {
            // Out parameters must be assigned before any return, so the inputs are copied first;
            // every early return hands them back unchanged.
            timeFrom2 = timeFrom;
            timeTo2 = timeTo;
            bool flag = false;
            // TransTime always returns true. The outputs are shifted only when the input runs
            // from the first day of a month to the last day of a month; otherwise they stay equal
            // to the inputs.
            if (!IsStartDayOfMonth(timeFrom))//判断输入是否是月初第一天
                return true;
            // Both guards must pass: timeFrom on day 1 and timeTo on the last day of its month.
            if (!IsEndDayOfMonth(timeTo))//判断输入是否是月末最后一天
                return true;
            // The range from month M to month N becomes the 26th of M-1 to the 26th of N.
            if (DateTime.Today.Day > 25)
            {
                // Example: from day 1 of month 5 to the last day of month 7 gives timeFrom2 on the
                // 26th of month 4 and timeTo2 on the 26th of month 7. The new DateTime drops the
                // time of day, and day 26 exists in every month, so the constructor cannot fail on
                // the day.
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26);
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                // AddMonths(-1) rolls the year back when timeFrom falls in January, giving the
                // 26th of December of the previous year.
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            else
            {
                // Produces the same 26th-to-26th window as the branch above.
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26);
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            return true;
        }


        /// <summary>
        /// 获取绩效考核统计表数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<PerformanceAppraisal> GetPerformanceAppraisalReport(string dateFrom, string dateTo, string station)
        {
            // Successful rows are appended to getMe, and the failure path replaces getMe with
            // null.
            ResultsEx<PerformanceAppraisal> jsonResult = new ResultsEx<PerformanceAppraisal>();
            string err = "";
            // Single quotes are doubled because dateFrom is pasted straight into SQL string
            // literals. dateTo is never pasted directly: it is parsed into dateFromT below and
            // only that value's text is used.
            if (dateFrom != null)
                dateFrom = dateFrom.Replace("'", "''");

            //站点人员列表，机构类型2为站点
            string stationSql = @"select groups.名称 as 站点,users.名称 as 人员 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID and users.名称 not like '%admin%'
                               join FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2";
            // With a station name, only that exact group is kept (quotes doubled). Otherwise every
            // group whose name matches '站点[_]%' is kept, where [_] is a literal underscore in
            // T-SQL LIKE.
            if (!string.IsNullOrWhiteSpace(station))//构造查询站点
            {
                stationSql += string.Format(" and groups.名称 = '{0}'", station.Replace("'", "''"));
            }
            else
            {
                stationSql += " and groups.名称 like '站点[_]%'";
            }
            //第三方施工管控次数
            DateTime dateFromT = new DateTime();
            // If dateTo cannot be parsed, dateFromT keeps the default DateTime value, and the
            // upper bound becomes the day after it.
            DateTime.TryParse(dateTo, out dateFromT);
            // The range is half-open, so one day is added to make the whole dateTo day count.
            // Example: a dateTo of day 10 gives a bound of day 11 at midnight, and a record at
            // 23:59 on day 10 still satisfies "< bound".
            dateFromT = dateFromT.AddDays(1);
            string thirdPartyGKNumSql = "select 上报人,count(*) as 第三方施工管控次数 from 第三方施工监管表 ";
            // Every subquery applies its range only when both dateFrom and dateTo are non-blank.
            // Otherwise it counts over all time, even if one bound was supplied.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                // dateFromT.ToString() without a format uses the current culture's date pattern,
                // which is the text SQL Server receives for the upper bound.
                thirdPartyGKNumSql += string.Format(" where 上报时间 >= '{0}' and 上报时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            thirdPartyGKNumSql += " group by 上报人";
            //第三方施工监护时长
            string thirdPartyGKTimeSql = @"select 上报人,cast(round(sum(datediff(second,监护开始时间,监护结束时间))/3600.0,2) as numeric(10,2)) as 第三方施工监护时长 from 第三方施工监管表 
                                           where 监护开始时间 < 监护结束时间 ";
            // Rows whose end is not after the start are already excluded. The range tests only
            // 监护开始时间, so a session starting inside the range counts in full even if it ends after
            // the bound. The seconds are summed, divided by 3600.0 and rounded to two places, so
            // 5400 seconds gives 1.50.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                thirdPartyGKTimeSql += string.Format(" and 监护开始时间 >= '{0}' and 监护开始时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            // Grouping by 上报人 gives one row per reporter, and the final query joins on that column
            // to A.人员.
            thirdPartyGKTimeSql += " group by 上报人";
            //值守临时供气点时长
            string zSTempAirSupply = @"select 申请关单人,cast(round(sum(datediff(second,值守开始时间,值守结束时间))/3600.0,2) as numeric(10,2)) as 值守临时供气点时长 from 事件临时供气点工单表 
                                           where 值守开始时间 < 值守结束时间 ";
            // Same shape as the monitoring duration: it filters and sums on 值守开始时间 and is keyed by
            // 申请关单人.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                zSTempAirSupply += string.Format(" and 值守开始时间 >= '{0}' and 值守开始时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            zSTempAirSupply += " group by 申请关单人";
            //覆盖管线长度
            string CoverLineSql = @" select 名称,sum(PipeLenth) as 覆盖管线长度, sum(TotalLenth) as 管线总长 from CIV_PATROL_TASK task 
                                   join FLOW_USERS users on task.UserIDs like '%,' + cast(users.用户ID as varchar(50)) + ',%' 
                                   where task.UserNames != '' and task.IsExist =1 and task.TotalLenth != 0 and task.CheckState ='已派发'";
            // A user joins a task when ',' + 用户ID + ',' appears inside UserIDs, so the list must
            // carry leading and trailing commas for the first and last IDs to match. The range is
            // an overlap test rather than a containment test. Example: a task spanning days 1 to
            // 31 still counts for a range of days 10 to 12.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                CoverLineSql += string.Format(" and task.StartTime < '{0}' and task.EndTime >= '{1}' ", dateFromT.ToString(), dateFrom);
            }
            // Sums PipeLenth and TotalLenth over every overlapping task per user name. The mapping
            // loop later turns these into kilometres and a percentage.
            CoverLineSql += " group by 名称 ";
            //工商户安检任务完成数
            string workTaskFinishSql = @"select 名称 as 任务养护人,count(*) as 工商户安检任务完成数 from 工商户安检任务表 join 工商户安检信息表 on 工商户安检任务表.计划ID=工商户安检信息表.ID
                                                 join FLOW_USERS on 工商户安检任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                                 where 1=1 and 任务养护人 != '' and 是否完成 = 1 and 是否存在 = 1";
            // Users are matched by their name appearing anywhere inside 任务养护人 through LIKE. The
            // date test is the same overlap test as for coverage: start before the upper bound and
            // end on or after dateFrom.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                workTaskFinishSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            workTaskFinishSql += " group by 名称";
            //工商户安检任务数
            string workTaskSql = @"select 名称 as 任务养护人,count(*) as 工商户安检任务总数 from 工商户安检任务表 join 工商户安检信息表 on 工商户安检任务表.计划ID=工商户安检信息表.ID
                                                join FLOW_USERS on 工商户安检任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                                where 1=1 and 任务养护人 != '' and 是否存在 = 1";
            // Same joins and filters as the finished count minus 是否完成 = 1, so for the same person
            // and range this total is never below the finished count used for the rate.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                workTaskSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            workTaskSql += " group by 名称";
            //工商户抄表任务完成数
            string workMeterReadTaskFinishSql = @"select 名称 as 任务养护人,count(*) as 工商户抄表任务完成数 from 工商户抄表任务表 join 工商户抄表信息表 on 工商户抄表任务表.计划ID=工商户抄表信息表.ID 
                                             join FLOW_USERS on 工商户抄表任务表.反馈人 like '%' + FLOW_USERS.名称 + '%'
                                             where 1=1 and 任务养护人 != '' and 是否完成 = 1 and 是否存在 = 1";
            // Here the person is matched through 反馈人, while the 任务养护人 != '' filter is still
            // applied. The total query below uses the same matching.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                workMeterReadTaskFinishSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            workMeterReadTaskFinishSql += " group by 名称";
            //工商户抄表任务数
            string workMeterReadTaskSql = @"select 名称 as 任务养护人,count(*) as 工商户抄表任务总数 from 工商户抄表任务表 join 工商户抄表信息表 on 工商户抄表任务表.计划ID=工商户抄表信息表.ID 
                                            join FLOW_USERS on 工商户抄表任务表.反馈人 like '%' + FLOW_USERS.名称 + '%'
                                            where 1=1 and 任务养护人 != '' and 是否存在 = 1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                workMeterReadTaskSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            workMeterReadTaskSql += " group by 名称";
            //拆表次数
            string sminusTable = "select 拆表人,count(*) as 拆表次数 from 工商户表具检定记录表";
            // The three 工商户表具检定记录表 queries share one table but group by different person columns
            // (拆表人, 装表人, 检定人). They have no WHERE of their own, so the range clause starts with
            // "where".
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                sminusTable += string.Format(" where 检定时间 >= '{0}' and 检定时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            sminusTable += " group by 拆表人";
            //装表次数
            string addTable = "select 装表人,count(*) as 装表次数 from 工商户表具检定记录表";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                addTable += string.Format(" where 检定时间 >= '{0}' and 检定时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            addTable += "  group by 装表人";
            //检定次数
            string checkTimes = "select 检定人,count(*) as 检定次数 from 工商户表具检定记录表";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                checkTimes += string.Format(" where 检定时间 >= '{0}' and 检定时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            checkTimes += "  group by 检定人";
            //阀门养护完成数
            string valveMaintenanceSql = @"select 名称 as 任务养护人,count(*) as 阀门养护完成数 from 阀门任务表 join 阀门台账表 on 阀门任务表.计划ID = 阀门台账表.ID 
                                        join FLOW_USERS on 阀门任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                        where 1=1 and 任务养护人 != '' and 是否完成 = 1 and 是否存在 = 1";
            // Valve finished and total counts follow the same finished-versus-total pairing and
            // overlap test as the 工商户 tasks.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                valveMaintenanceSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            valveMaintenanceSql += " group by 名称";
            //阀门养护数量
            string valveSql = @"select 名称 as 任务养护人,count(*) as 阀门养护总数 from 阀门任务表 join 阀门台账表 on 阀门任务表.计划ID = 阀门台账表.ID 
                                       join FLOW_USERS on 阀门任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                       where 1=1 and 任务养护人 != '' and 是否存在 = 1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                valveSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            valveSql += " group by 名称";
            //调压器养护完成数
            string tyqMaintenanceSql = @"select 名称 as 任务养护人,count(*) as 调压器养护完成数 from 调压器任务表 join 调压器台账表 on 调压器任务表.计划ID = 调压器台账表.ID 
                                      join FLOW_USERS on 调压器任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                      where 1=1 and 任务养护人 != '' and 是否完成 = 1 and 是否存在 = 1";
            // Regulator counts repeat the valve pattern against 调压器任务表 and 调压器台账表.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                tyqMaintenanceSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            tyqMaintenanceSql += " group by 名称";
            //调压器养护数量
            string tyqSql = @"select 名称 as 任务养护人,count(*) as 调压器养护总数 from 调压器任务表 join 调压器台账表 on 调压器任务表.计划ID =调压器台账表.ID 
                                     join FLOW_USERS on 调压器任务表.任务养护人 like '%' + FLOW_USERS.名称 + '%'
                                     where 1=1 and 任务养护人 != '' and 是否存在 = 1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                tyqSql += string.Format(" and 开始时间 < '{0}' and 结束时间 >= '{1}'", dateFromT.ToString(), dateFrom);
            }
            tyqSql += " group by 名称";
            //碰接置换次数
            string pjzhSql = @" select users.名称,count(*) as 碰接置换次数 from 置换通气工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称= fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称='置换完成' and t.表名='置换通气工单表' and t.节点名称='置换完成' ";
            // A work order is counted when its workflow record's current node and the node
            // configured for that table are both the named closing node and 已办事件 is non-empty.
            // Each count goes to the handler 承办人ID, filtered by 办结时间.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                pjzhSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            pjzhSql += " group by users.名称";
            //工商户点火次数
            string gshdhSql = @"select users.名称,count(*) as 工商户点火次数 from 工商户置换工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称= fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称='关单' and t.表名='工商户置换工单表' and t.节点名称='关单' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                gshdhSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            gshdhSql += " group by users.名称";
            //故障维修次数
            string gzwxSql = @"select 名称,count(*) as 故障维修次数 from
                                (select users.名称,案件编号,办结时间
                                from 管网及设备维修方案工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称= fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称='完成' and t.表名='管网及设备维修方案工单表' and t.节点名称='完成' 
                                union 
                                select users.名称,案件编号,办结时间
                                from 管网及设备维修执行工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称= fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称='关单' and t.表名='管网及设备维修执行工单表' and t.节点名称='关单') T";
            // The UNION inside T removes duplicate (名称, 案件编号, 办结时间) rows across the two repair
            // tables before counting. The range therefore filters the derived table T and needs
            // its own WHERE after the alias.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                gzwxSql += string.Format(" where T.办结时间 >= '{0}' and T.办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            gzwxSql += " group by 名称";
            //拆改移次数
            string ywlsjzssjgSql = @"  select users.名称,count(*) as 拆改移次数 from 拆改移执行工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号 
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称 = fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称 = '拆改移执行' and t.表名 = '拆改移执行工单表' and t.节点名称 = '拆改移执行'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                ywlsjzssjgSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            // Grouped by 名称; the final query joins this as X on A.人员 = X.名称.
            ywlsjzssjgSql += " group by 名称";
            //临时任务次数
            string lsrwSql = @" select users.名称,count(*) as 临时任务次数
                                    from 事件处理工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                    join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID 
                                    join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                    join 工单流程节点配置表 t on t.流程名称= fl.流程名称
                                    join FLOW_Users users on users.用户ID = l.承办人ID
                                    where l.已办事件 != '' and fn.节点名称='关单' and t.表名='事件处理工单表' and t.节点名称='关单' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                lsrwSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            lsrwSql += " group by users.名称";
            //隐患处理次数
            string yhclSql = @" select users.名称,count(*) as 隐患处理次数 from 隐患处理工单表 z join LANDFLOWGLOB l on z.工单编号 = l.案件编号
                                join FLOWNODE fn on l.活动ID = fn.活动ID and l.流程ID = fn.流程ID
                                join FLOWCTRLTBL fl on fn.流程ID = fl.流程ID
                                join 工单流程节点配置表 t on t.流程名称 = fl.流程名称
                                join FLOW_Users users on users.用户ID = l.承办人ID
                                where l.已办事件 != '' and fn.节点名称 ='关单' and t.表名 = '隐患处理工单表' and t.节点名称 ='关单'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                yhclSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            yhclSql += " group by users.名称";
            //隐患上报次数
            string smyhsbSql = "select 上报人名称,count(*) as 隐患上报次数 from 事件隐患上报表 where 事件状态 != '无效'";
            // Report counts exclude rows whose 事件状态 is '无效'. The range is appended with "and"
            // because a WHERE already exists.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                smyhsbSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            smyhsbSql += " group by 上报人名称";
            //故障上报次数
            string smgzsbSql = "select 上报人名称,count(*) as 故障上报次数 from 事件故障上报表 where 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                smgzsbSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            smgzsbSql += " group by 上报人名称";
            //第三方上报次数
            string smdsfsbSql = "select 上报人名称,count(*) as 第三方上报次数 from 第三方施工事件表 where 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                smdsfsbSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            smdsfsbSql += " group by 上报人名称";
            //其他上报次数
            string smqtsbSql = "select 上报人名称,count(*) as 其他上报次数 from 其他事件上报表 where 事件状态 != '无效' and 事件处理 = '自行处理'";
            // In addition to the '无效' exclusion, the 其他 report count keeps only rows with 事件处理 =
            // '自行处理'.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//构造时间范围，左闭右开
            {
                smqtsbSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", dateFrom, dateFromT.ToString());
            }
            smqtsbSql += " group by 上报人名称";

            //人员列表-每项统计sql
            string sql = string.Format(@" select A.人员, B.第三方施工管控次数, C.第三方施工监护时长, D.值守临时供气点时长, F.覆盖管线长度, F.管线总长, G.工商户安检任务完成数, H.工商户安检任务总数,
                            I.工商户抄表任务完成数, J.工商户抄表任务总数, K.拆表次数, L.装表次数, M.检定次数, N.阀门养护完成数, O.阀门养护总数, OT.调压器养护完成数, OH.调压器养护总数, P.碰接置换次数, Q.工商户点火次数,
                            R.故障维修次数, S.临时任务次数, U.隐患上报次数, V.故障上报次数, W.第三方上报次数,T.其他上报次数,X.拆改移次数,Y.隐患处理次数 from ({0}) A left join ({1}) B on A.人员 = B.上报人
                            left join ({2}) C on A.人员 = C.上报人 
                            left join ({3}) D on A.人员 = D.申请关单人
                            left join ({4}) F on A.人员 = F.名称
                            left join ({5}) G on G.任务养护人 = A.人员
                            left join ({6}) H on H.任务养护人 = A.人员
                            left join ({7}) I on I.任务养护人 = A.人员
                            left join ({8}) J on J.任务养护人 = A.人员
                            left join ({9}) K on A.人员 = K.拆表人
                            left join ({10}) L on A.人员 = L.装表人 
                            left join ({11}) M on A.人员 = M.检定人
                            left join ({12}) N on N.任务养护人 = A.人员
                            left join ({13}) O on O.任务养护人 = A.人员
                            left join ({22}) OT on OT.任务养护人 = A.人员
                            left join ({23}) OH on OH.任务养护人 = A.人员
                            left join ({14}) P on A.人员 = P.名称
                            left join ({15}) Q on A.人员 = Q.名称
                            left join ({16}) R on A.人员 = R.名称
                            left join ({17}) S on A.人员 = S.名称
                            left join ({18}) U on A.人员 = U.上报人名称
                            left join ({19}) V on A.人员 = V.上报人名称
                            left join ({20}) W on A.人员 = W.上报人名称
                            left join ({21}) T on A.人员 = T.上报人名称
                            left join ({24}) X on A.人员 = X.名称
                            left join ({25}) Y on A.人员 = Y.名称
                            where B.第三方施工管控次数 is not null or C.第三方施工监护时长 is not null or D.值守临时供气点时长 is not null or F.覆盖管线长度 is not null 
                                  or F.管线总长 is not null or G.工商户安检任务完成数 is not null or H.工商户安检任务总数 is not null or
                                  I.工商户抄表任务完成数 is not null or J.工商户抄表任务总数 is not null or K.拆表次数 is not null or L.装表次数 is not null 
                                  or M.检定次数 is not null or N.阀门养护完成数 is not null or O.阀门养护总数 is not null or OT.调压器养护完成数 is not null or OH.调压器养护总数 is not null or P.碰接置换次数 is not null or Q.工商户点火次数 is not null or
                                  R.故障维修次数 is not null or S.临时任务次数 is not null or U.隐患上报次数 is not null or V.故障上报次数 is not null or W.第三方上报次数 is not null or
                                  T.其他上报次数 is not null or X.拆改移次数 is not null or Y.隐患处理次数 is not null order by A.人员", stationSql, thirdPartyGKNumSql, thirdPartyGKTimeSql, zSTempAirSupply,
                                CoverLineSql, workTaskFinishSql, workTaskSql, workMeterReadTaskFinishSql, workMeterReadTaskSql, sminusTable, addTable,
                                checkTimes, valveMaintenanceSql, valveSql, pjzhSql, gshdhSql, gzwxSql, lsrwSql, smyhsbSql, smgzsbSql, smdsfsbSql, smqtsbSql
                                , tyqMaintenanceSql, tyqSql, ywlsjzssjgSql, yhclSql);
            // Placeholders {0} to {21} follow the first run of arguments, and {22} to {25} take
            // the regulator, 拆改移 and 隐患处理 queries appended at the end, so a new subquery needs a
            // matching placeholder and argument position. The left joins keep every row of A, and
            // the WHERE keeps only rows where at least one metric column is non-null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            // Any database error or missing table yields status "1006" with the error text and a
            // null getMe, and no row is mapped.
            if (dt == null || err != "")
            {
                jsonResult.say.statusCode = "1006";
                jsonResult.say.errMsg = err;
                jsonResult.getMe = null;
                return jsonResult;
            }

            // Metrics with no matching subquery row come back as DBNull, whose ToString() is "",
            // so plain count fields are empty strings rather than zero.
            foreach (DataRow dr in dt.Rows)
            {
                PerformanceAppraisal dapa = new PerformanceAppraisal();
                dapa.UserName = dr["人员"].ToString();
                dapa.ThirdPartyGKNum = dr["第三方施工管控次数"].ToString();
                dapa.ThirdPartyGKTime = dr["第三方施工监护时长"].ToString();
                dapa.ZSTempAirSupplyTime = dr["值守临时供气点时长"].ToString();
                // Summed lengths are divided by 1000 and rounded to two places before the ratio is
                // taken. Example: 2340 and 5000 give 2.34 and 5, and the rate becomes 2.34 / 5 *
                // 100 = 46.8, shown as "46.8%".
                double singl
                    = Math.Round(Convert.ToDouble(dr["覆盖管线长度"].ToString() == "" ? "0.0" : dr["覆盖管线长度"].ToString()) / 1000, 2);
                double singll
                    = Math.Round(Convert.ToDouble(dr["管线总长"].ToString() == "" ? "0.0" : dr["管线总长"].ToString()) / 1000, 2);
                
                // If either length is zero after rounding, both fields show a dash. This includes
                // tiny coverage: a sum of 4 becomes 0.004, rounds to 0, and gives a dash.
                if (singl == 0 || singll == 0)
                {
                    dapa.CoverLineLength = "—";
                    dapa.CoverLineRate = "—";
                }
                else {
                    dapa.CoverLineLength = singl.ToString();
                    dapa.CoverLineRate = Math.Round(singl / singll * 100, 2).ToString() + "%";
                }
                //工商户安检
                double WorkSecurityFinish = Convert.ToDouble(dr["工商户安检任务完成数"].ToString() == "" ? "0.0" : dr["工商户安检任务完成数"].ToString());
                double WorkSecurityNum = Convert.ToDouble(dr["工商户安检任务总数"].ToString() == "" ? "0.0" : dr["工商户安检任务总数"].ToString());
                // The finished count is shown as its raw text, and the rate uses both counts.
                // Example: 3 finished of 4 gives "75%". A zero on either side, including no row at
                // all, gives dashes.
                if (WorkSecurityNum == 0 || WorkSecurityFinish == 0)
                {
                    dapa.GSHSecurityCheckFinishNum = "—";
                    dapa.GSHSecurityCheckFinishRate = "—";
                }
                else {
                    dapa.GSHSecurityCheckFinishNum = dr["工商户安检任务完成数"].ToString();
                    dapa.GSHSecurityCheckFinishRate = Math.Round(WorkSecurityFinish / WorkSecurityNum * 100, 2).ToString() + "%";
                }
               
                //工商户抄表
                double WorkMeterReadFinish = Convert.ToDouble(dr["工商户抄表任务完成数"].ToString() == "" ? "0.0" : dr["工商户抄表任务完成数"].ToString());
                double WorkMeterReadNum = Convert.ToDouble(dr["工商户抄表任务总数"].ToString() == "" ? "0.0" : dr["工商户抄表任务总数"].ToString());
                // Same rule as the safety-check pair, applied to the meter-reading finished and
                // total counts.
                if (WorkMeterReadNum == 0 || WorkMeterReadFinish == 0)
                {
                    dapa.GSHMeterReadFinishNum = "—";
                    dapa.GSHMeterReadFinishRate = "—";
                }
                else {
                    dapa.GSHMeterReadFinishNum = dr["工商户抄表任务完成数"].ToString();
                    dapa.GSHMeterReadFinishRate = Math.Round(WorkMeterReadFinish / WorkMeterReadNum * 100, 2).ToString() + "%";
                }
               
                //表计检定
                dapa.BJSecurityCheckDownNum = dr["拆表次数"].ToString();
                // These three counts come straight from the 表具检定 subqueries, so an absent count
                // shows as an empty string.
                dapa.BJSecurityCheckOnNum = dr["装表次数"].ToString();
                dapa.BJSecurityCheckNum = dr["检定次数"].ToString();
                //阀门维护
                double ValveSecurityFinish = Convert.ToDouble(dr["阀门养护完成数"].ToString() == "" ? "0.0" : dr["阀门养护完成数"].ToString());
                double ValveSecurityNum = Convert.ToDouble(dr["阀门养护总数"].ToString() == "" ? "0.0" : dr["阀门养护总数"].ToString());
                // Same dash-or-percentage rule for the valve maintenance pair.
                if (ValveSecurityNum == 0 || ValveSecurityFinish == 0)
                {
                    dapa.ValveMaintenanceFinishNum = "—";
                    dapa.ValveMaintenanceFinishRate = "—";
                }
                else {
                    dapa.ValveMaintenanceFinishNum = dr["阀门养护完成数"].ToString();
                    dapa.ValveMaintenanceFinishRate = Math.Round(ValveSecurityFinish / ValveSecurityNum * 100, 2).ToString() + "%";
                }
               
                //调压器维护
                double TYQSecurityFinish = Convert.ToDouble(dr["调压器养护完成数"].ToString() == "" ? "0.0" : dr["调压器养护完成数"].ToString());
                double TYQSecurityNum = Convert.ToDouble(dr["调压器养护总数"].ToString() == "" ? "0.0" : dr["调压器养护总数"].ToString());
                // Same dash-or-percentage rule for the regulator maintenance pair.
                if (TYQSecurityNum == 0 || TYQSecurityFinish == 0)
                {
                    dapa.TYQMaintenanceFinishNum = "—";
                    dapa.TYQMaintenanceFinishRate = "—";
                }
                else {
                    dapa.TYQMaintenanceFinishNum = dr["调压器养护完成数"].ToString();
                    dapa.TYQMaintenanceFinishRate = Math.Round(TYQSecurityFinish / TYQSecurityNum * 100, 2).ToString() + "%";
                }
                
                // The remaining workflow and report counts are copied as text, empty when absent.
                dapa.CollisionReplaceNum = dr["碰接置换次数"].ToString();
                dapa.GSHIgniteNum = dr["工商户点火次数"].ToString();
                dapa.BreakdownMaintenceNum = dr["故障维修次数"].ToString();
                dapa.TempTaskNum = dr["临时任务次数"].ToString();
                dapa.EventReportHidderDangerNum = dr["隐患上报次数"].ToString();
                dapa.EventReportBreakdownNum = dr["故障上报次数"].ToString();
                dapa.EventReportThirdPartyNum = dr["第三方上报次数"].ToString();
                dapa.EventReportOtherNum = dr["其他上报次数"].ToString();
                dapa.SmallSizeCGYNum = dr["拆改移次数"].ToString();//拆改移执行工单表-拆改移执行节点
                dapa.HiddenDangerNum = dr["隐患处理次数"].ToString();
                // The SQL already keeps only rows with some non-null metric, but the mapping can
                // still blank them out. Example: a person with only a 工商户安检任务总数 and zero finished
                // gets dashes everywhere and is dropped here. A single non-empty count or non-dash
                // ratio keeps the row.
                if (dapa.ThirdPartyGKNum == "" && dapa.ThirdPartyGKTime == ""
                     && dapa.ZSTempAirSupplyTime == "" && dapa.CoverLineLength == "—"
                     && dapa.CoverLineRate == "—" && dapa.GSHSecurityCheckFinishNum == "—"
                     && dapa.GSHSecurityCheckFinishRate == "—" && dapa.GSHMeterReadFinishNum == "—"
                     && dapa.GSHMeterReadFinishRate == "—" && dapa.BJSecurityCheckDownNum == ""
                     && dapa.BJSecurityCheckOnNum == "" && dapa.BJSecurityCheckNum == "" && dapa.ValveMaintenanceFinishNum == "—"
                     && dapa.ValveMaintenanceFinishRate == "—" && dapa.TYQMaintenanceFinishNum == "—"
                     && dapa.TYQMaintenanceFinishRate == "—" && dapa.CollisionReplaceNum == "" && dapa.GSHIgniteNum == ""
                     && dapa.BreakdownMaintenceNum == "" && dapa.TempTaskNum == "" && dapa.EventReportHidderDangerNum == ""
                     && dapa.EventReportBreakdownNum == "" && dapa.EventReportThirdPartyNum == "" && dapa.EventReportOtherNum == ""
                     && dapa.SmallSizeCGYNum == "" && dapa.HiddenDangerNum == "")
                {
                    continue;
                }
                else {
                    jsonResult.getMe.Add(dapa);
                }
            }

            // The success path sets no status fields of its own, so say keeps whatever the new
            // ResultsEx held.
            return jsonResult;

        }

        /// <summary>
        /// excel导出绩效考核统计表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetPerformanceAppraisalReportExportUrl(string dateFrom, string dateTo, string station)
        {
            ResultsEx<string> jsonResult = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            // GetPerformanceAppraisalReportFromUrl is an instance member, so a fresh ReportOper is
            // created just for this call.
            ReportOper reportOper = new ReportOper();
            // The status code and error text are copied into say whatever the outcome, and getMe
            // takes the returned value directly.
            jsonResult.getMe = reportOper.GetPerformanceAppraisalReportFromUrl(dateFrom, dateTo, station, out statusCode, out errMsg);
            jsonResult.say.statusCode = statusCode;
            jsonResult.say.errMsg = errMsg;
            return jsonResult;

        }

    }
}
