/*
 * Builds a per-station daily production report for the patrol and repair business from one date
 * string. GetProductDailyInfo derives three time windows from that date: the day itself, a full
 * 26th-to-26th period, and that period's start up to the day after the date. It formats 49 SQL
 * Server subqueries (t0 to t48) that each count or sum one metric per station, and left-joins them
 * onto the station list in a single statement. Before that, two configuration lookups supply the
 * regulator and valve maintenance table names. Each result row is copied into a ProductDaily, with
 * missing values turned into "0" and two completion percentages added, and every database failure
 * is raised as an exception.
 */
using ImageSecurity;
using NPOI.HSSF.UserModel;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeldaviaLogSvrManagement;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
        /// <summary>
        /// Returns one ProductDaily per station that has at least one non-null metric for the date
        /// in dateFrom. statusCode is set to "0000" and never changed. On return errMsg is empty,
        /// because any query that leaves text in errMsg ends in an exception. dateFrom must parse
        /// with DateTime.TryParse. Its text must also match how PATROLSTATISTICS.在线日期 is stored,
        /// because the online-count subquery compares it with '=' rather than with a range.
        /// </summary>
        public List<ProductDaily> GetProductDailyInfo(string dateFrom, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Doubles every single quote, so a quote in the input is written as two quotes inside
            // the '...' literals below. A null dateFrom stays null, the parses below then fail,
            // and the period code throws.
            dateFrom = dateFrom == null ? null : dateFrom.Replace("'", "''");
            List<ProductDaily> lstInfo = new List<ProductDaily>();
            DateTime nextTime = new DateTime();
            // A failed parse leaves nextTime at DateTime.MinValue, so nextDate becomes 0001-01-02
            // in that case.
            DateTime.TryParse(dateFrom, out nextTime);
            //日计划时查询day传过来的是“2019/5/29 0:00:00:00”，本月计划为月初到账面截止时间
            //所选的查询日下一天的日期
            nextTime = nextTime.AddDays(1);
            // nextDate is the exclusive upper bound of the daily window [dateFrom, nextDate) that
            // most subqueries use. ToString() uses the current culture's default date-time format.
            // That string is parsed back below and sent to SQL Server, so the server must accept
            // the format. Example: dateFrom "2019/5/29" gives 2019-05-30 00:00:00.
            string nextDate = nextTime.ToString();

            // theFirstDay and theLastDay bound the full statistical period, from the 26th of one
            // month to the 26th of the next; the month-plan subqueries use them.
            DateTime theFirstDay = new DateTime();
            DateTime theLastDay = new DateTime();
            DateTime.TryParse(dateFrom, out theFirstDay);
            DateTime.TryParse(nextDate, out theLastDay);

            // Example: 2019-05-29 has Day 29, so the period is 2019-05-26 to 2019-06-26. Both
            // 2019-05-25 and 2019-05-10 take the other branch and get 2019-04-26 to 2019-05-26.
            if (theFirstDay.Day > 25)
            {
                //制表时间在25号以后,统计周期从本月26号开始
                theFirstDay = new DateTime(theFirstDay.Year, theFirstDay.Month, 26);
                theLastDay = new DateTime(theFirstDay.Year, theFirstDay.Month, 26);
                // The end is one month after the 26th start. Queries that compare with '<'
                // therefore stop just before the 26th of the next month.
                theLastDay = theFirstDay.AddMonths(1);
            }
            else
            {
                // Days 1 to 25 belong to the period that began on the 26th of the previous month,
                // so the end is the 26th of the current month.
                theFirstDay = new DateTime(theFirstDay.Year, theFirstDay.Month, 26);
                theLastDay = new DateTime(theFirstDay.Year, theFirstDay.Month, 26);
                // AddMonths(-1) carries January back into December of the previous year. If
                // dateFrom did not parse, theFirstDay is 0001-01-26 here and this call throws
                // ArgumentOutOfRangeException, because year 1 has no earlier month.
                theFirstDay = theFirstDay.AddMonths(-1);
            }

            // theFirstDay2 and theLastDay2 form the period-to-date window: the same 26th start as
            // above, ending at nextDate, the day after the query date. Example: dateFrom
            // 2019-05-10 gives 2019-04-26 to 2019-05-11. The cumulative completion and return
            // counts use this window.
            DateTime theFirstDay2 = new DateTime();
            DateTime theLastDay2 = new DateTime();
            DateTime.TryParse(dateFrom, out theFirstDay2);
            DateTime.TryParse(nextDate, out theLastDay2);
            if (theFirstDay2.Day > 25)
            {
                theFirstDay2 = new DateTime(theFirstDay2.Year, theFirstDay2.Month, 26);
            }
            else
            {
                theFirstDay2 = new DateTime(theFirstDay2.Year, theFirstDay2.Month, 26);
                theFirstDay2 = theFirstDay2.AddMonths(-1);
            }

            //找到属于站点的角色
            string sqlStation = @"select distinct groups.名称 from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                                  where groups.类型 = 2 and groups.名称 like '站点[_]%'";

            //巡线员应上线人数
            string sqlOnlineAnswer = @"select 站点,count(用户ID) as 应上线人数 from ((select distinct users1.站点,users1.用户ID from
                               (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                               join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                               where groups.类型 = 2 and groups.名称 like '站点[_]%') users1 
                               join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                               join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                               or groups1.名称 like '%巡检%') and groups1.级别=2) union 
                                (select distinct users1.站点,users1.用户ID from
                                (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                where groups.类型 = 2 and groups.名称 like '站点[_]%网格') users1 
                                join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                or groups1.名称 like '%巡检%'))) T  group by 站点";

            //巡线员实际上线人次  PATROLSTATISTICS 在线
            string sqlOnlineActual = string.Format(@"select 站点,count(用户ID) as 在线人数 from
                                ((select distinct users1.站点,users1.用户ID from
                                (select distinct groups.名称 as 站点,users.名称 as 人员,users.用户ID from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                                join FLOW_USERS users on roles.用户ID = users.用户ID
                                where groups.类型 = 2 and groups.名称 like '站点[_]%') users1
                                join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
                                join PATROLSTATISTICS online on online.用户编号 = users1.用户ID
                                where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                or groups1.名称 like '%巡检%') and groups1.级别=2 and online.在线日期='{0}')
                                union
                                (select distinct users1.站点,users1.用户ID from
                                (select distinct groups.名称 as 站点,users.名称 as 人员,users.用户ID from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                                join FLOW_USERS users on roles.用户ID = users.用户ID
                                where groups.类型 = 2 and groups.名称 like '站点[_]%网格') users1
                                join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
                                join PATROLSTATISTICS online on online.用户编号 = users1.用户ID
                                where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                or groups1.名称 like '%巡检%') and online.在线日期='{0}')) T
                                group by 站点", dateFrom);

            //日均在线时长低于5点5小时的人数 
            string lowerFiveFive = string.Format(@"select distinct 站点,count(用户ID) as 日均小于5点5小时的人数 from (select * from 
                                        (select 用户编号,SUM(cast(有效时长 as bigint))/3600000.0 as 累计在线时长2 from PATROLSTATISTICS online
                                        where online.在线日期 >= '{0}' and online.在线日期 < '{1}' group by 用户编号) T1 join 
                                        (select distinct users1.站点,users1.用户ID from 
                                        (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID where groups.类型 = 2 and groups.名称 like '站点[_]%'
                                        ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                        or groups1.名称 like '%巡检%') and groups1.级别=2) T2 on T1.用户编号 = T2.用户ID
                                        union
                                        select * from (select 用户编号,SUM(cast(有效时长 as bigint))/3600000.0 as 累计在线时长2 from PATROLSTATISTICS online
                                        where online.在线日期 >= '{0}' and online.在线日期 < '{1}' group by 用户编号) T1 join 
                                        (select distinct users1.站点,users1.用户ID from 
                                        (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID where groups.类型 = 2 and groups.名称 like '站点[_]%网格'
                                        ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                        or groups1.名称 like '%巡检%')) T2 on T1.用户编号 = T2.用户ID) T
                                        where 累计在线时长2 < 5.5 group by 站点", dateFrom, nextDate);

            //管网巡查覆盖总长
            string sqlCover = string.Format(@"select distinct 站点,cast(round(SUM(覆盖管线长度)/1000.0,2) as numeric(20,2)) as 覆盖管线长度合计 from (select * from 
                                        (select p.ArriveMan, SUM(p.Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_POINT p 
                                        join  CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1
                                        where 1=1 and p.ArriveTime >= '{0}' and p.ArriveTime < '{1}'
                                        and p.Type=2 and p.IsArrive=1 group by p.ArriveMan) T1 join 
                                        (select distinct users1.站点,users1.用户ID from 
                                        (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles 
                                        on users.用户ID = roles.用户ID 
                                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                        where groups.类型 = 2 and groups.名称 like '站点[_]%'
                                        ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                        or groups1.名称 like '%巡检%') and groups1.级别=2) T2 on T1.ArriveMan = T2.用户ID
                                        union
                                        select * from (select p.ArriveMan, SUM(p.Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_POINT p 
                                        join  CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1
                                        where 1=1 and p.ArriveTime >= '{0}' and p.ArriveTime < '{1}'
                                        and p.Type=2 and p.IsArrive=1 group by p.ArriveMan) T1 join 
                                        (select distinct users1.站点,users1.用户ID from 
                                        (select groups.名称 as 站点,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID where groups.类型 = 2 and groups.名称 like '站点[_]%网格'
                                        ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' 
                                        or groups1.名称 like '%巡检%')) T2 on T1.ArriveMan = T2.用户ID) T
                                        group by 站点", dateFrom, nextDate);

            //第三方施工已探明管道施工点个数
            string sqlExplored = string.Format(@"select 处理站点,count(*) as 已探明管道 from 第三方施工事件表 where 事件状态 not in ('无效') and 是否探明管道 = '是'
                                        and 上报时间 >= '{0}' and 上报时间  < '{1}' group by 处理站点 ", dateFrom, nextDate);

            //已签订施工保护方案施工点个数
            string sqlConstructor = string.Format(@"select 处理站点,count(*) as 已签订施工保护方案 from 第三方施工事件表 where 事件状态 not in ('无效') and 保护方案是否制定 = '是'
                                        and 上报时间 >= '{0}' and 上报时间  < '{1}' group by 处理站点 ", dateFrom, nextDate);

            //已交底施工点个数
            string sqlHandbooked = string.Format(@"select 处理站点,count(*) as 已交底 from 第三方施工事件表 where 事件状态 not in ('无效') and 是否完成交底 = '是'
                                        and 上报时间 >= '{0}' and 上报时间  < '{1}' group by 处理站点 ", dateFrom, nextDate);

            //今日上报的施工点数量（已上报特殊两人个数）
            string sqlToday = string.Format(@"select 处理站点,count(*) as 今日上报施工点个数 from (
                                        select distinct 处理站点,事件编号 from 第三方施工事件表 where 事件状态 != '无效' 
                                        and 上报时间 >= '{0}' and 上报时间 < '{1}')T group by 处理站点", dateFrom, nextDate);

            //监管到位个数
            string sqlMonitored = string.Format(@"select 处理站点,count(*) as 监管到位个数 from 
                                        (select distinct a.处理站点,a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                                        join 第三方施工监管表 c on b.工单编号 = c.工单编号
                                        where a.事件状态 in ('处理中','待处理') and c.上报时间 >= '{0}' and c.上报时间 < '{1}')T group by 处理站点", dateFrom, nextDate);


            // The 碰接置换事件表 subqueries select rows whose 计划碰接开始时间 lies in [dateFrom, nextDate). They
            // treat a null 是否删除, or any value other than 1, as not deleted. The total, the A, B
            // and C counts, 延迟恢复供气 and 扩大影响范围 also drop 事件状态 '无效'. The completed count filters on
            // 碰接置换状态 '试运行' or '已完成' instead.
            string sqlWillConnect = string.Format(@"select 处理站点,count(*) as 计划碰接总数 from 碰接置换事件表 
                            where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效' and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' group by 处理站点", dateFrom, nextDate);
            string sqlPlanConnectA = string.Format(@"select 处理站点,count(*) as 计划碰接A类 from 碰接置换事件表  where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                            and 碰接等级 = 'A类' and 事件状态 != '无效' group by 处理站点", dateFrom, nextDate);

            string sqlPlanConnectB = string.Format(@"select 处理站点,count(*) as 计划碰接B类 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接等级 = 'B类' and 事件状态 != '无效' group by 处理站点", dateFrom, nextDate);

            string sqlPlanConnectC = string.Format(@"select 处理站点,count(*) as 计划碰接C类 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接等级 = 'C类' and 事件状态 != '无效' group by 处理站点", dateFrom, nextDate);


            string sqlDoneConnect = string.Format(@"select 处理站点,count(*) as 完成碰接 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接置换状态 in ('试运行','已完成') group by 处理站点", dateFrom, nextDate);

            // An event counts as delayed when gas came back after the planned end. It also counts
            // when no 恢复供气时间 exists and the planned end is already before the server's getdate().
            // The count for a past day can therefore still change while restoration times are
            // missing.
            string sqlBackGas = string.Format(@"select 处理站点,count(*) as 延迟恢复供气 from 碰接置换事件表 
                             where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' and 事件状态 != '无效'
                             and (计划碰接结束时间 < 恢复供气时间 or (恢复供气时间 is null and 计划碰接结束时间 < getdate()))
                             group by 处理站点", dateFrom, nextDate);

            // Counts joined rows, not distinct events. An event whose work order has two history
            // records with 移交方向 '-1' adds 2. Only events still 处理中 whose work order has 是否结束 '1'
            // are included.
            string sqlCancel = string.Format(@"select 处理站点,count(*) as 取消 from 碰接置换事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 工单历史操作记录表 c on b.工单编号 = c.工单编号 
                            where (是否删除 is null or 是否删除 <> 1) and c.移交方向 = '-1' and b.是否结束 = '1' and a.事件状态 = '处理中'
                            and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' group by 处理站点", dateFrom, nextDate);


            // 是否扩大影响范围 is compared with the number 1, unlike the '是' text flags of the
            // construction queries.
            string sqlInfluence = string.Format(@"select 处理站点,count(*) as 扩大影响范围 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) 
                           and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' and 是否扩大影响范围=1 and 事件状态 != '无效' group by 处理站点", dateFrom, nextDate);

            //给变量赋值
            string miscSql2 = "select 设备任务表,设备台账表 from 设备养护配置表 where 业务名称 = '调压器养护'";
            // The regulator maintenance task and ledger table names are read from 设备养护配置表 at run
            // time and spliced into the FROM clauses below, so they must be usable table names.
            DataTable misc = DatabaseHelper.Instance.ExecuteDataTable(miscSql2, ref errMsg);
            // A null table, or any text left in errMsg, aborts the whole report with an exception
            // carrying that message.
            if (misc == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            // Only the first row is used. When no 调压器养护 configuration row exists, Rows[0] throws
            // before any report query runs.
            string tableName = misc.Rows[0]["设备任务表"].ToString();
            string tableName2 = misc.Rows[0]["设备台账表"].ToString();

            // The daily regulator counts pick tasks whose span overlaps the day: 结束时间 on or after
            // dateFrom and 开始时间 before nextDate. Example: a task from 05-20 to 06-05 overlaps
            // 2019-05-29 and is counted.
            string sqlAdjustMaintenance = string.Format(@"select 所属站点, count(*) as 调压器维护计划总数 from {0} where 是否存在=1 and
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, nextDate);

            // The completed count adds 是否完成 = 1 to the same overlap test. The return count below
            // uses 审核状态 '退单' instead.
            string sqlAdjustDone = string.Format(@"select 所属站点, count(*) as 调压器维护完成数 from {0} where 是否存在=1 and 是否完成 = 1 
                                                 and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, nextDate);

            string sqlAdjustBack = string.Format(@"select 所属站点, count(*) as 调压器维护退单数 from {0} where 是否存在=1 and 审核状态='退单' and 结束时间 >= '{1}'
                               and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, nextDate);

            // The month plan applies the same overlap test to the full period from theFirstDay to
            // theLastDay and leaves out tasks still '未审核'.
            string sqlAdjustMonthMaintenance = string.Format(@"select 所属站点, count(*) as 调压器维护本月计划数 from {0} where 是否存在=1 and 审核状态 != '未审核' and 
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, theFirstDay.ToString(), theLastDay.ToString());

            // Cumulative completions join the task table to the ledger table on 计划ID = ID, so a
            // task with no matching ledger row is not counted. They count by 完成时间 from the period
            // start up to nextDate. The unqualified columns 是否存在, 审核状态 and 完成时间 must each exist in
            // only one of the two tables, or SQL Server rejects them as ambiguous.
            string sqlAdjustMonth = string.Format(@"select {0}.所属站点, count(*) as 调压器维护本月累计完成数 from {0} join {1} on {0}.计划ID={1}.ID  where 是否存在=1 and 审核状态='已完成'
                               and 完成时间 >= '{2}' and 完成时间 < '{3}' group by {0}.所属站点", tableName, tableName2, theFirstDay2.ToString(), theLastDay2.ToString());

            // Cumulative returns apply the overlap test on 结束时间 and 开始时间 to the period-to-date
            // window; no return date is involved.
            string sqlAdjustMonthBack = string.Format(@"select 所属站点, count(*) as 调压器维护本月累计退单数 from {0} where 是否存在=1 and 审核状态='退单'
                                                 and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, theFirstDay2.ToString(), theLastDay2.ToString());

            //阀门维护信息
            string miscSql3 = "select 设备任务表,设备台账表 from 设备养护配置表 where 业务名称 = '阀门养护'";
            // Same lookup as for regulators, but for 阀门养护. The valve section has only monthly and
            // cumulative figures, built with the same windows and filters as the regulator ones.
            DataTable misc2 = DatabaseHelper.Instance.ExecuteDataTable(miscSql3, ref errMsg);
            if (misc2 == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            // As with the regulator lookup, a missing configuration row makes Rows[0] throw.
            string tableName3 = misc2.Rows[0]["设备任务表"].ToString();
            string tableName4 = misc2.Rows[0]["设备台账表"].ToString();

            string sqlValveMaintenance = string.Format(@"select 所属站点, count(*) as 阀门维护本月计划数 from {0} where 是否存在=1 and 审核状态 != '未审核' and 
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName3, theFirstDay.ToString(), theLastDay.ToString());

            string sqlValveMaintenanceDone = string.Format(@"select {0}.所属站点, count(*) as 阀门维护本月累计完成数 from {0} join {1} on {0}.计划ID={1}.ID  where 是否存在=1 and 审核状态='已完成'
                               and 完成时间 >= '{2}' and 完成时间 < '{3}' group by {0}.所属站点", tableName3, tableName4, theFirstDay2.ToString(), theLastDay2.ToString());

            string sqlValveMaintenanceBack = string.Format(@"select 所属站点, count(*) as 阀门维护本月累计退单数 from {0} where 是否存在=1 and 审核状态='退单'
                                                    and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName3, theFirstDay2.ToString(), theLastDay2.ToString());


            //管网隐患日上报隐患
            string sqlPiRisk = string.Format(@"select 处理站点,count(*) as 隐患上报总数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);
            //日完成整改
            string sqlFinishedRisk = string.Format(@"select 处理站点,count(*) as 隐患完成数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 = '已处理'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);
            //处理中隐患数A
            string sqlRiskA = string.Format(@"select 处理站点,count(*) as 隐患A类数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 隐患级别 = 'A' group by 处理站点", dateFrom, nextDate);
            //处理中隐患数B
            string sqlRiskB = string.Format(@"select 处理站点,count(*) as 隐患B类数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 隐患级别 = 'B' group by 处理站点", dateFrom, nextDate);
            //处理中隐患数C
            string sqlRiskC = string.Format(@"select 处理站点,count(*) as 隐患C类数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 隐患级别 = 'C' group by 处理站点", dateFrom, nextDate);
            //隐患事件类型
            string sqlLeakGas = string.Format(@"select 处理站点,count(*) as 漏气隐患 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '漏气隐患' group by 处理站点", dateFrom, nextDate);
            // Each hazard type count matches one exact 事件类型 text over the daily window. A type
            // stored with any other spelling appears in 隐患上报总数 but in none of these columns.
            string sqlPip = string.Format(@"select 处理站点,count(*) as 管道隐患 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '管道隐患' group by 处理站点", dateFrom, nextDate);
            string sqlAdjustDevice = string.Format(@"select 处理站点,count(*) as 调压器隐患 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '调压设备隐患' group by 处理站点", dateFrom, nextDate);
            string sqlValve = string.Format(@"select 处理站点,count(*) as 阀门隐患 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '阀门(井)隐患' group by 处理站点", dateFrom, nextDate);
            // 工商户隐患 rows are split by 整改责任主体. Rows with any other responsible-party value count in
            // neither 用户责任 nor 公司责任.
            string sqlCustomer = string.Format(@"select 处理站点,count(*) as 用户责任 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '工商户隐患' and 整改责任主体 = '用户负责整改' group by 处理站点", dateFrom, nextDate);
            string sqlCompany = string.Format(@"select 处理站点,count(*) as 公司责任 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                           and 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件类型 = '工商户隐患' and 整改责任主体 = '公司负责整改' group by 处理站点", dateFrom, nextDate);

            //安检管理信息
            string sqlCustomerCheckPlan = string.Format(@"select distinct t1.所属站点,count(*) as 工商户安检月计划数 from 工商户安检任务表 t1 join 工商户安检信息表 t2 on t1.计划ID = t2.ID
                                            where t1.是否存在 = 1 and (是否删除 is null or 是否删除 <> 1) and 开始时间 <= '{1}' and 结束时间 >= '{0}'
                                            group by t1.所属站点", theFirstDay.ToString(), theLastDay.ToString());

            //安检管理月完成数
            string sqlCustomerCheckDone = string.Format(@"select distinct t1.所属站点,count(*) as 工商户安检月完成数 from 工商户安检任务表 t1 join 工商户安检信息表 t2 on t1.计划ID = t2.ID
                                            where t1.是否存在 = 1 and (是否删除 is null or 是否删除 <> 1) and 是否完成 = 1 and 开始时间 <= '{1}' and 结束时间 >= '{0}'
                                            group by t1.所属站点", theFirstDay.ToString(), theLastDay.ToString());



            // The 事件故障上报表 and 事件险情上报表 reports are counted by status over the daily window. The
            // total excludes '无效', '已处理' is handled, '处理中' and '待审核' together are in progress, and
            // '待处理' is waiting. Any other status appears only in the total.
            string sqlError = string.Format(@"select 处理站点,count(*) as 故障上报总数 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                                          and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlErrorDone = string.Format(@"select 处理站点,count(*) as 故障上报已处理 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('已处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlErrorProc = string.Format(@"select 处理站点,count(*) as 故障上报处理中 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlErrorWait = string.Format(@"select 处理站点,count(*) as 故障上报未处理 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('待处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlRisk = string.Format(@"select 处理站点,count(*) as 险情上报总数 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                             and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlRiskDone = string.Format(@"select 处理站点,count(*) as 险情上报已处理 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('已处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlRiskProc = string.Format(@"select 处理站点,count(*) as 险情上报处理中 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            string sqlRiskWait = string.Format(@"select 处理站点,count(*) as 险情上报未处理 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('待处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点", dateFrom, nextDate);

            //未监护到位明细
            string SqlNotMonitor = string.Format(@"select distinct 处理站点,STUFF((select ',' + 未监护到位明细 from (
                                        select 处理站点,施工点名称+':'+上报人名称 as 未监护到位明细 from 第三方施工事件表 where 事件编号 not in
                                        (select distinct a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                                        join 第三方施工监管表 c on b.工单编号 = c.工单编号
                                        where a.事件状态 != '无效' 
                                        and c.上报时间 >= '{0}' and c.上报时间 < '{1}'
                                        union select 事件编号 from 第三方施工事件表 where 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件状态 != '无效'
                                        ) and 事件状态 in ('待处理','待审核','处理中') and (处理站点 is not null and 处理站点 != '')
                                        ) b where b.处理站点 = a.处理站点  for XML path('')),1,1,'') 未监护到位明细 from (
                                        select 处理站点,施工点名称+':'+上报人名称 as 未监护到位明细 from 第三方施工事件表 where 事件编号 not in
                                        (select distinct a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                                        join 第三方施工监管表 c on b.工单编号 = c.工单编号
                                        where a.事件状态 != '无效' and c.上报时间 >= '{0}' and c.上报时间 < '{1}'
                                        union select 事件编号 from 第三方施工事件表 where 上报时间 >= '{0}' and 上报时间 < '{1}' and 事件状态 != '无效'
                                        ) and 事件状态 in ( '待处理','待审核','处理中') and (处理站点 is not null and 处理站点 != ''))a", dateFrom, nextDate);


            // {n} takes the nth argument after the format string, so t0 is the station list and
            // t48 the unmonitored list. Adding or moving a metric means changing the select list,
            // the join, the where clause, the argument order and the row mapping together. t1 to
            // t4 join on their 站点 alias, the maintenance and check subqueries on 所属站点, and the
            // event subqueries on 处理站点. The station list is every distinct type-2 group named
            // 站点_... with a role row, which includes the ...网格 groups. The where clause drops
            // stations whose metrics are all null.
            string sql = string.Format(@"select t0.名称, t1.应上线人数, t2.在线人数, t3.日均小于5点5小时的人数, t4.覆盖管线长度合计, t5.已探明管道, t6.已签订施工保护方案,
                                         t7.已交底, t8.今日上报施工点个数, t9.监管到位个数, t10.计划碰接总数, t11.计划碰接A类, t12.计划碰接B类, t13.计划碰接C类, t14.完成碰接,
                                         t15.延迟恢复供气, t16.取消, t17.扩大影响范围, t18.调压器维护计划总数, t19.调压器维护完成数, t20.调压器维护退单数, t21.调压器维护本月计划数,
                                         t22.调压器维护本月累计完成数, t23.调压器维护本月累计退单数, t24.阀门维护本月计划数, t25.阀门维护本月累计完成数, t26.阀门维护本月累计退单数,
                                         t27.隐患上报总数, t28.隐患完成数, t29.隐患A类数, t30.隐患B类数, t31.隐患C类数, t32.漏气隐患, t33.管道隐患, t34.调压器隐患, t35.阀门隐患,
                                         t36.用户责任, t37.公司责任, t38.工商户安检月计划数, t39.工商户安检月完成数, t40.故障上报总数, t41.故障上报已处理, t42.故障上报处理中,
                                         t43.故障上报未处理, t44.险情上报总数, t45.险情上报已处理, t46.险情上报处理中, t47.险情上报未处理, t48.未监护到位明细
                                         from ({0}) t0 left join ({1}) t1 on t0.名称 = t1.站点 
                                         left join ({2}) t2 on t0.名称 = t2.站点
                                         left join ({3}) t3 on t0.名称 = t3.站点
                                         left join ({4}) t4 on t0.名称 = t4.站点
                                         left join ({5}) t5 on t0.名称 = t5.处理站点
                                         left join ({6}) t6 on t0.名称 = t6.处理站点
                                         left join ({7}) t7 on t0.名称 = t7.处理站点
                                         left join ({8}) t8 on t0.名称 = t8.处理站点
                                         left join ({9}) t9 on t0.名称 = t9.处理站点
                                         left join ({10}) t10 on t0.名称 = t10.处理站点
                                         left join ({11}) t11 on t0.名称 = t11.处理站点
                                         left join ({12}) t12 on t0.名称 = t12.处理站点
                                         left join ({13}) t13 on t0.名称 = t13.处理站点
                                         left join ({14}) t14 on t0.名称 = t14.处理站点
                                         left join ({15}) t15 on t0.名称 = t15.处理站点
                                         left join ({16}) t16 on t0.名称 = t16.处理站点
                                         left join ({17}) t17 on t0.名称 = t17.处理站点
                                         left join ({18}) t18 on t0.名称 = t18.所属站点
                                         left join ({19}) t19 on t0.名称 = t19.所属站点
                                         left join ({20}) t20 on t0.名称 = t20.所属站点
                                         left join ({21}) t21 on t0.名称 = t21.所属站点
                                         left join ({22}) t22 on t0.名称 = t22.所属站点
                                         left join ({23}) t23 on t0.名称 = t23.所属站点
                                         left join ({24}) t24 on t0.名称 = t24.所属站点
                                         left join ({25}) t25 on t0.名称 = t25.所属站点
                                         left join ({26}) t26 on t0.名称 = t26.所属站点
                                         left join ({27}) t27 on t0.名称 = t27.处理站点
                                         left join ({28}) t28 on t0.名称 = t28.处理站点
                                         left join ({29}) t29 on t0.名称 = t29.处理站点
                                         left join ({30}) t30 on t0.名称 = t30.处理站点
                                         left join ({31}) t31 on t0.名称 = t31.处理站点
                                         left join ({32}) t32 on t0.名称 = t32.处理站点
                                         left join ({33}) t33 on t0.名称 = t33.处理站点
                                         left join ({34}) t34 on t0.名称 = t34.处理站点
                                         left join ({35}) t35 on t0.名称 = t35.处理站点
                                         left join ({36}) t36 on t0.名称 = t36.处理站点
                                         left join ({37}) t37 on t0.名称 = t37.处理站点
                                         left join ({38}) t38 on t0.名称 = t38.所属站点
                                         left join ({39}) t39 on t0.名称 = t39.所属站点
                                         left join ({40}) t40 on t0.名称 = t40.处理站点
                                         left join ({41}) t41 on t0.名称 = t41.处理站点
                                         left join ({42}) t42 on t0.名称 = t42.处理站点
                                         left join ({43}) t43 on t0.名称 = t43.处理站点
                                         left join ({44}) t44 on t0.名称 = t44.处理站点
                                         left join ({45}) t45 on t0.名称 = t45.处理站点
                                         left join ({46}) t46 on t0.名称 = t46.处理站点
                                         left join ({47}) t47 on t0.名称 = t47.处理站点
                                         left join ({48}) t48 on t0.名称 = t48.处理站点 
                                         where 应上线人数 is not null or 在线人数 is not null or 日均小于5点5小时的人数 is not null or 覆盖管线长度合计 is not null or 已探明管道 is not null or
                                         已签订施工保护方案 is not null or 已交底 is not null or 今日上报施工点个数 is not null or 监管到位个数 is not null or 计划碰接总数 is not null or 计划碰接A类 is not null or 
                                         计划碰接B类 is not null or 计划碰接C类 is not null or 完成碰接 is not null or 延迟恢复供气 is not null or 取消 is not null or 扩大影响范围 is not null or 调压器维护计划总数
                                         is not null or 调压器维护完成数 is not null or 调压器维护退单数 is not null or 调压器维护本月计划数 is not null or 调压器维护本月累计完成数 is not null or 调压器维护本月累计退单数
                                         is not null or 阀门维护本月计划数 is not null or 阀门维护本月累计完成数 is not null or 阀门维护本月累计退单数 is not null or 隐患上报总数 is not null or 隐患完成数 is not null or 
                                         隐患A类数 is not null or 隐患B类数 is not null or 隐患C类数 is not null or 漏气隐患 is not null or 管道隐患 is not null or 调压器隐患 is not null or 阀门隐患 is not null or 
                                         用户责任 is not null or 公司责任 is not null or 工商户安检月计划数 is not null or 工商户安检月完成数 is not null or 故障上报总数 is not null or 故障上报已处理 is not null or
                                         故障上报处理中 is not null or 故障上报未处理 is not null or 险情上报总数 is not null or 险情上报已处理 is not null or 险情上报处理中 is not null or 险情上报未处理 is not null or 未监护到位明细 is not null",
                 sqlStation, sqlOnlineAnswer, sqlOnlineActual, lowerFiveFive, sqlCover, sqlExplored, sqlConstructor, sqlHandbooked, sqlToday, sqlMonitored,
                 sqlWillConnect, sqlPlanConnectA, sqlPlanConnectB, sqlPlanConnectC, sqlDoneConnect, sqlBackGas, sqlCancel, sqlInfluence, sqlAdjustMaintenance,
                 sqlAdjustDone, sqlAdjustBack, sqlAdjustMonthMaintenance, sqlAdjustMonth, sqlAdjustMonthBack, sqlValveMaintenance, sqlValveMaintenanceDone,
                 sqlValveMaintenanceBack, sqlPiRisk, sqlFinishedRisk, sqlRiskA, sqlRiskB, sqlRiskC, sqlLeakGas, sqlPip, sqlAdjustDevice, sqlValve, sqlCustomer,
                 sqlCompany, sqlCustomerCheckPlan, sqlCustomerCheckDone, sqlError, sqlErrorDone, sqlErrorProc, sqlErrorWait, sqlRisk, sqlRiskDone, sqlRiskProc,
                 sqlRiskWait, SqlNotMonitor);
            // All 49 subqueries run as one statement. A null result or non-empty errMsg becomes an
            // exception, so callers never receive a partial list.
            DataTable myDt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (myDt == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            // Each row is one station. A left join with no match leaves DBNull, whose ToString()
            // is "". The mappings below turn that into "0".
            foreach (DataRow dr in myDt.Rows)
            {
                ProductDaily info = new ProductDaily();
                info.站点 = dr["名称"].ToString();
                // Expected online staff are distinct users in a 站点_ group who also hold a role in
                // a group whose name contains 巡线, 管保 or 巡检. For plain stations that group must be
                // 级别 2; for ...网格 groups any level counts. UNION removes duplicate (站点, 用户ID)
                // pairs before counting, but a user in two station groups is counted for each.
                info.巡线员应上线人数 = dr["应上线人数"].ToString() == "" ? "0" : dr["应上线人数"].ToString();
                // Actual online staff uses the same user set joined to PATROLSTATISTICS where 在线日期
                // equals the dateFrom text exactly, so it covers that single date.
                info.巡线员实际上线人数 = dr["在线人数"].ToString() == "" ? "0" : dr["在线人数"].ToString();
                // Counts users whose summed 有效时长 over [dateFrom, nextDate), divided by 3,600,000,
                // is below 5.5. The sum covers the daily window only. Users with no
                // PATROLSTATISTICS rows in the window drop out in the join, so they are not
                // counted here.
                info.日均在线时长低于5点5小时 = dr["日均小于5点5小时的人数"].ToString() == "" ? "0" : dr["日均小于5点5小时的人数"].ToString();
                // Sums CIV_PATROL_TASK_POINT.Lenth over points with Type 2 and IsArrive 1, reached
                // inside the daily window on tasks with IsExist 1. The sum is taken per patrol
                // user, then per station, divided by 1000 and rounded to two decimals. Example:
                // 1234 and 2000 give 3.23.
                info.管网巡查覆盖总长 = dr["覆盖管线长度合计"].ToString() == "" ? "0" : dr["覆盖管线长度合计"].ToString();
                // 已探明管道, 已签订施工保护方案 and 已交底 each count 第三方施工事件表 rows reported in the daily window,
                // not '无效', whose own flag column equals '是'.
                info.已探明管道 = dr["已探明管道"].ToString() == "" ? "0" : dr["已探明管道"].ToString();
                info.已签订施工保护方案 = dr["已签订施工保护方案"].ToString() == "" ? "0" : dr["已签订施工保护方案"].ToString();
                info.已交底 = dr["已交底"].ToString() == "" ? "0" : dr["已交底"].ToString();
                // Counts distinct 事件编号 per station, so repeated rows for one event add only once.
                info.今日上报施工点个数 = dr["今日上报施工点个数"].ToString() == "" ? "0" : dr["今日上报施工点个数"].ToString();
                // An event counts once when it is '处理中' or '待处理' and at least one supervision
                // record, linked through its work order, was reported in the daily window. The
                // event's own report date is not checked.
                info.监管到位个数 = dr["监管到位个数"].ToString() == "" ? "0" : dr["监管到位个数"].ToString();
                info.计划碰接总数 = dr["计划碰接总数"].ToString() == "" ? "0" : dr["计划碰接总数"].ToString();
                info.计划碰接A类 = dr["计划碰接A类"].ToString() == "" ? "0" : dr["计划碰接A类"].ToString();
                info.计划碰接B类 = dr["计划碰接B类"].ToString() == "" ? "0" : dr["计划碰接B类"].ToString();
                info.计划碰接C类 = dr["计划碰接C类"].ToString() == "" ? "0" : dr["计划碰接C类"].ToString();
                // Column and property names differ here (完成碰接 becomes 碰接执行完成) and for the
                // regulator daily figures below, so a rename must change both sides.
                info.碰接执行完成 = dr["完成碰接"].ToString() == "" ? "0" : dr["完成碰接"].ToString();
                info.延迟恢复供气 = dr["延迟恢复供气"].ToString() == "" ? "0" : dr["延迟恢复供气"].ToString();
                info.取消 = dr["取消"].ToString() == "" ? "0" : dr["取消"].ToString();
                info.扩大影响范围 = dr["扩大影响范围"].ToString() == "" ? "0" : dr["扩大影响范围"].ToString();
                info.调压器维护日计划总数 = dr["调压器维护计划总数"].ToString() == "" ? "0" : dr["调压器维护计划总数"].ToString();
                info.调压器维护日完成 = dr["调压器维护完成数"].ToString() == "" ? "0" : dr["调压器维护完成数"].ToString();
                info.调压器维护退单 = dr["调压器维护退单数"].ToString() == "" ? "0" : dr["调压器维护退单数"].ToString();
                // Monthly plan values come from the full 26th-to-26th period. The 累计 completed and
                // returned values come from the period start through nextDate.
                info.调压器维护本月计划数 = dr["调压器维护本月计划数"].ToString() == "" ? "0" : dr["调压器维护本月计划数"].ToString();
                info.调压器维护本月累计完成 = dr["调压器维护本月累计完成数"].ToString() == "" ? "0" : dr["调压器维护本月累计完成数"].ToString();
                info.调压器维护本月退单数 = dr["调压器维护本月累计退单数"].ToString() == "" ? "0" : dr["调压器维护本月累计退单数"].ToString();
                info.阀门维护本月计划数 = dr["阀门维护本月计划数"].ToString() == "" ? "0" : dr["阀门维护本月计划数"].ToString();
                info.阀门维护本月累计完成 = dr["阀门维护本月累计完成数"].ToString() == "" ? "0" : dr["阀门维护本月累计完成数"].ToString();
                info.阀门维护本月退单数 = dr["阀门维护本月累计退单数"].ToString() == "" ? "0" : dr["阀门维护本月累计退单数"].ToString();
                // Percentage of the valve monthly plan completed, rounded to two decimals with
                // Math.Round's default midpoint rule. A plan of "0" gives "0%" instead of dividing
                // by zero. Example: 3 done of 8 planned gives "37.5%". Plan and completions come
                // from different windows, as noted above.
                info.阀门维护当月完成比例 = info.阀门维护本月计划数 == "0" ? "0%" : (Math.Round((Convert.ToDouble(info.阀门维护本月累计完成) / Convert.ToDouble(info.阀门维护本月计划数) * 100), 2)).ToString() + "%";
                info.管网隐患日上报隐患 = dr["隐患上报总数"].ToString() == "" ? "0" : dr["隐患上报总数"].ToString();
                info.日完成整改 = dr["隐患完成数"].ToString() == "" ? "0" : dr["隐患完成数"].ToString();
                // The A, B and C counts include only hazards still '处理中' or '待审核' that were
                // reported in the daily window. Open hazards reported earlier are not in them.
                info.处理中隐患数A类 = dr["隐患A类数"].ToString() == "" ? "0" : dr["隐患A类数"].ToString();
                info.处理中隐患数B类 = dr["隐患B类数"].ToString() == "" ? "0" : dr["隐患B类数"].ToString();
                info.处理中隐患数C类 = dr["隐患C类数"].ToString() == "" ? "0" : dr["隐患C类数"].ToString();
                info.漏气隐患 = dr["漏气隐患"].ToString() == "" ? "0" : dr["漏气隐患"].ToString();
                info.管道隐患 = dr["管道隐患"].ToString() == "" ? "0" : dr["管道隐患"].ToString();
                info.调压器隐患 = dr["调压器隐患"].ToString() == "" ? "0" : dr["调压器隐患"].ToString();
                info.阀门隐患 = dr["阀门隐患"].ToString() == "" ? "0" : dr["阀门隐患"].ToString();
                info.用户责任 = dr["用户责任"].ToString() == "" ? "0" : dr["用户责任"].ToString();
                info.公司责任 = dr["公司责任"].ToString() == "" ? "0" : dr["公司责任"].ToString();
                // The customer check figures use inclusive bounds: 开始时间 on or before theLastDay
                // and 结束时间 on or after theFirstDay. They count only tasks with 是否存在 1 that are not
                // deleted and match a 工商户安检信息表 row through 计划ID = ID. The monthly completed count
                // adds 是否完成 = 1.
                info.工商户安检月安检计划 = dr["工商户安检月计划数"].ToString() == "" ? "0" : dr["工商户安检月计划数"].ToString();
                info.工商户月完成安检 = dr["工商户安检月完成数"].ToString() == "" ? "0" : dr["工商户安检月完成数"].ToString();
                // Same rule as the valve ratio: a "0" plan gives "0%", otherwise done ÷ plan × 100
                // rounded to two decimals. Example: 5 done of 12 planned gives "41.67%".
                info.工商户当月完成比例 = info.工商户安检月安检计划 == "0" ? "0%" : (Math.Round((Convert.ToDouble(info.工商户月完成安检) / Convert.ToDouble(info.工商户安检月安检计划) * 100), 2)).ToString() + "%";
                info.故障上报总数 = dr["故障上报总数"].ToString() == "" ? "0" : dr["故障上报总数"].ToString();
                info.故障上报已处理 = dr["故障上报已处理"].ToString() == "" ? "0" : dr["故障上报已处理"].ToString();
                info.故障上报处理中 = dr["故障上报处理中"].ToString() == "" ? "0" : dr["故障上报处理中"].ToString();
                info.故障上报未处理 = dr["故障上报未处理"].ToString() == "" ? "0" : dr["故障上报未处理"].ToString();
                info.险情上报总数 = dr["险情上报总数"].ToString() == "" ? "0" : dr["险情上报总数"].ToString();
                info.险情上报已处理 = dr["险情上报已处理"].ToString() == "" ? "0" : dr["险情上报已处理"].ToString();
                info.险情上报处理中 = dr["险情上报处理中"].ToString() == "" ? "0" : dr["险情上报处理中"].ToString();
                info.险情上报未处理 = dr["险情上报未处理"].ToString() == "" ? "0" : dr["险情上报未处理"].ToString();
                // Holds "施工点名称:上报人名称" entries joined with commas into one string per station.
                // STUFF drops the leading comma that FOR XML PATH('') leaves, and FOR XML
                // entity-encodes characters such as &. An event qualifies when it is 待处理, 待审核 or
                // 处理中 with a non-empty 处理站点, and it neither has a supervision record in the daily
                // window nor was reported in it. A missing value stays "", not "0".
                info.管网保护情况 = dr["未监护到位明细"].ToString();
                lstInfo.Add(info);
            }
            // The rows keep the order of the joined query, which has no ORDER BY, so station order
            // is not fixed.
            return lstInfo;
        }
    }
}
