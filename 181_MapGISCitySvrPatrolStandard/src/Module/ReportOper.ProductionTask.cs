/*
 * Builds per-station statistics for a patrol service in two ways. GetProductionTaskReport takes
 * one date string and derives a one-day window and a 26th-to-26th monthly window from it. It reads
 * two maintenance task and ledger table names from a configuration table, splices count subqueries
 * over those tables into one large station-level left-join query, runs it, and maps each result
 * row onto a ProductionTask. GetAllFeedbackListSql only composes and returns a UNION query over
 * configured feedback tables, and reports the shared column list through its out parameter. Both
 * methods pass caller strings through EscapeSqlLiteral before concatenating them into SQL text.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 报表操作类
    /// </summary>
    internal partial class ReportOper
    {
        /// <summary>
        /// 获取生产任务统计报表数据
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<ProductionTask> GetProductionTaskReport(string dateFrom)
        {
            // Starts with no entities; each row of the final station query appends one
            // ProductionTask.
            ResultsEx<ProductionTask> result = new ResultsEx<ProductionTask>();
            string errMsg = "";
            // Single quotes are doubled before the text is parsed below and before it is formatted
            // into the quoted date literals of every subquery.
            dateFrom = EscapeSqlLiteral(dateFrom);

            // 获取今天的结束时间
            DateTime tempToDate = new DateTime();
            // The TryParse result is not checked; when parsing fails, the out parameter is left as
            // default(DateTime), which is DateTime.MinValue.
            DateTime.TryParse(dateFrom, out tempToDate);

            // Adding one day gives the exclusive upper bound of the daily window; an input on the
            // 10th at midnight yields the 11th at midnight.
            tempToDate = tempToDate.AddDays(1);
            // The DateTime's default ToString uses the current culture's format, so this text is
            // what appears in the SQL literals, while dateFrom keeps the caller's original text.
            string dateTo = tempToDate.ToString();

            // 计算当前月的 26号开始时间
            DateTime beginDate = new DateTime();
            DateTime endDate = new DateTime();

            DateTime.TryParse(dateFrom, out beginDate);
            DateTime.TryParse(dateTo, out endDate);
            // Picks the reporting month that runs from the 26th to the 26th. An input on day 28
            // gives begin = the 26th of the same month and end = the 26th of the next month. An
            // input on day 10 gives begin = the 26th of the previous month and end = the 26th of
            // the input month.
            if (beginDate.Day > 25)
            {
                beginDate = new DateTime(beginDate.Year, beginDate.Month, 26);
                // endDate is built from the beginDate just assigned, so it always lands exactly
                // one month later. Every month has a 26th, so the constructor cannot fail on the
                // day.
                endDate = new DateTime(beginDate.Year, beginDate.Month, 26).AddMonths(1);
            }
            else
            {
                // In January, AddMonths(-1) rolls back to December of the previous year. The next
                // line then adds one month to this value, which brings it back to the 26th of the
                // input month.
                beginDate = new DateTime(beginDate.Year, beginDate.Month, 26).AddMonths(-1);
                endDate = new DateTime(beginDate.Year, beginDate.Month, 26).AddMonths(1);
            }

            // 获取本月调压器维护相关信息sql语句            
            string sql = @"select 设备任务表,设备台账表 from 设备养护配置表 where 业务名称 = '调压器养护'";
            // The out errMsg overload reports failures as text; a null table or any non-empty
            // message is turned into an exception right below.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "") throw new Exception(errMsg);
            // Only the first configuration row for this business name is used; an empty result
            // makes Rows[0] throw.
            string tableName = dt.Rows[0]["设备任务表"].ToString();
            // The ledger table is used only by the monthly completed count, which joins 计划ID to
            // the ledger ID and filters on 完成时间 instead of the start/end overlap.
            string quipLedger = dt.Rows[0]["设备台账表"].ToString();

            //维护计划总数
            string sql9 = string.Format(@"select 所属站点, count(*) as 调压器维护计划总数 from {0} where 是否存在=1 and
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, dateTo);
            //维护完成数
            string sql10 = string.Format(@"select 所属站点, count(*) as 调压器维护完成数 from {0} where 是否存在=1 and 是否完成 = 1 
                                                 and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, dateTo);

            //维护退单数
            string sql11 = string.Format(@"select 所属站点, count(*) as 调压器维护退单数 from {0} where 是否存在=1 and 审核状态='退单' and 结束时间 >= '{1}'
                                                and 开始时间 < '{2}' group by 所属站点", tableName, dateFrom, dateTo);

            //本月计划数 = 本月生成的全部任务    本月完成/本月退单数: 本月生成的已完成/退单的任务
            //维护计划数
            string sql12 = string.Format(@"select 所属站点, count(*) as 调压器维护本月计划数 from {0} where 是否存在=1 and 审核状态 != '未审核' and 
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, beginDate, endDate);

            //本月维护完成数
            string sql13 = string.Format(@"select {0}.所属站点, count(*) as 调压器维护本月累计完成数 from {0} join {1} on {0}.计划ID={1}.ID  where 是否存在=1 and 审核状态='已完成'
                                                 and 完成时间 >= '{2}' and 完成时间 < '{3}' group by {0}.所属站点", tableName, quipLedger, beginDate, endDate);

            //维护退单数
            string sql14 = string.Format(@"select 所属站点, count(*) as 调压器维护本月累计退单数 from {0} where 是否存在=1 and 审核状态='退单'
                                                 and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName, beginDate, endDate);

            // 获取本月阀门维护相关信息sql语句             
            string sql2 = @"select 设备任务表,设备台账表 from 设备养护配置表 where 业务名称 = '阀门养护'";
            // The second maintenance kind repeats the first kind's six subqueries against its own
            // configured tables, with different count aliases. In both sets, the daily queries use
            // dateFrom/dateTo and count a task when 结束时间 >= from and 开始时间 < to, meaning its
            // interval overlaps the window. The monthly queries apply the same test with
            // beginDate/endDate, rendered by DateTime's default ToString.
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);

            // Same failure rule as the first configuration lookup: a null table or an error
            // message aborts the whole report.
            if (dt2 == null || errMsg != "") throw new Exception(errMsg);
            string tableName2 = dt2.Rows[0]["设备任务表"].ToString();
            string quipLedger2 = dt2.Rows[0]["设备台账表"].ToString();

            //维护计划总数
            string sql15 = string.Format(@"select 所属站点, count(*) as 阀门维护计划总数 from {0} where 是否存在=1 and
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName2, dateFrom, dateTo);
            //维护完成数
            string sql16 = string.Format(@"select 所属站点, count(*) as 阀门维护完成数 from {0} where 是否存在=1 and 是否完成 = 1
                                                 and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName2, dateFrom, dateTo);

            //维护退单数
            string sql17 = string.Format(@"select 所属站点, count(*) as 阀门维护退单数 from {0} where 是否存在=1 and 审核状态='退单'
                                               and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName2, dateFrom, dateTo);

            //本月计划数 = 本月生成的全部任务    本月完成/本月退单数: 本月生成的已完成/退单的任务
            //维护计划数
            string sql18 = string.Format(@"select 所属站点, count(*) as 阀门维护本月计划数 from {0} where 是否存在=1 and 审核状态 != '未审核' and 
                                                 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName2, beginDate, endDate);

            //本月维护完成数
            string sql19 = string.Format(@"select {0}.所属站点, count(*) as 阀门维护本月累计完成数 from {0} join {1} on {0}.计划ID={1}.ID  where 是否存在=1 and 审核状态='已完成'
                                                 and 完成时间 >= '{2}' and 完成时间 < '{3}' group by {0}.所属站点", tableName2, quipLedger2, beginDate, endDate);

            //维护退单数
            string sql20 = string.Format(@"select 所属站点, count(*) as 阀门维护本月累计退单数 from {0} where 是否存在=1 and 审核状态='退单'
                                                    and 结束时间 >= '{1}' and 开始时间 < '{2}' group by 所属站点", tableName2, beginDate, endDate);

            // sql语句
            string sql1 = @"select t0.名称 as 站点,t1.施工点个数, t2.干管, t3.庭院, t4.监管到位个数, t5.未监护到位明细,t6.计划碰接总数,t7.A类,
                           t8.B类, t9.C类, t10.完成碰接, t11.延迟恢复供气, t12.取消, t13.调压器维护计划总数, t14.调压器维护完成数, t15.调压器维护退单数, t16.调压器维护本月计划数,
                           t17.调压器维护本月累计完成数, t18.调压器维护本月累计退单数, t19.阀门维护计划总数, t20.阀门维护完成数, t21.阀门维护退单数, t22.阀门维护本月计划数, t23.阀门维护本月累计完成数,t24.阀门维护本月累计退单数,
                           t25.隐患上报总数, t26.隐患上报已处理, t27.隐患上报处理中, t28.隐患上报未处理, t29.故障上报总数, t30.故障上报已处理, t31.故障上报处理中, t32.故障上报未处理, t33.险情上报总数,
                           t34.险情上报已处理, t35.险情上报处理中, t36.险情上报未处理, t37.今日上报施工点个数 from   
                          (select distinct groups.名称 from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                           where groups.类型 = 2 and groups.名称 like '站点[_]%' ) t0 left join 
                          (select 处理站点,count(*) as 施工点个数 from (
                             select distinct t1.处理站点,t1.事件编号 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号  where 事件状态 in ('处理中','待处理') and (是否删除!=1 or 是否删除 is null)
                            )T group by 处理站点
                           ) t1 on t0.名称 = t1.处理站点 left join 
                           (select 处理站点,count(*) as 干管 from (select * from 第三方施工事件表 where 事件状态 in ('处理中','待处理') and 施工类型 = '干管' and (是否删除!=1 or 是否删除 is null) )T
                           group by 处理站点) t2 on t0.名称 = t2.处理站点 left join
                           (select 处理站点,count(*) as 庭院 from (select * from 第三方施工事件表 where 事件状态 in ('处理中','待处理') and 施工类型 = '庭院' and (是否删除!=1 or 是否删除 is null) )T
                            group by 处理站点) t3 on t0.名称 = t3.处理站点 left join
                           (select 处理站点,count(*) as 今日上报施工点个数 from (
                            select distinct 处理站点,事件编号 from 第三方施工事件表 where 事件状态 != '无效' 
                            and 上报时间 >= '{0}' and 上报时间 < '{1}')T group by 处理站点) t37 on t0.名称 = t37.处理站点 left join
                           (select 处理站点,count(*) as 监管到位个数 from 
                            (select distinct a.处理站点,a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 第三方施工监管表 c on b.工单编号 = c.工单编号
                            where a.事件状态 in ('处理中','待处理') and c.上报时间 <= '{0}')T group by 处理站点) t4 on t0.名称 = t4.处理站点 left join
                           ( select distinct 处理站点,STUFF((select ',' + 未监护到位明细 from (
                            select 处理站点,施工点名称 as 未监护到位明细 from 第三方施工事件表 where 事件编号 not in
                            (select distinct a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 第三方施工监管表 c on b.工单编号 = c.工单编号
                            where a.事件状态 != '无效' 
                            and c.上报时间 >= '{0}' 
                            union select 事件编号 from 第三方施工事件表 where 上报时间 >= '{0}' and 事件状态 != '无效'
                            ) and 事件状态 in ( '待处理','待审核','处理中')
                            ) b where b.处理站点 = a.处理站点  for XML path('')),1,1,'') 未监护到位明细 from (
                            select 处理站点,施工点名称 as 未监护到位明细 from 第三方施工事件表 where 事件编号 not in
                            (select distinct a.事件编号 from 第三方施工事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 第三方施工监管表 c on b.工单编号 = c.工单编号
                            where a.事件状态 != '无效' 
                            and c.上报时间 >= '{0}'
                            union select 事件编号 from 第三方施工事件表 where 上报时间 >= '{0}' and 事件状态 != '无效'
                            ) and 事件状态 in ( '待处理','待审核','处理中') )a) t5 on t0.名称 = t5.处理站点 left join
                            (select 处理站点,count(*) as 计划碰接总数 from 碰接置换事件表 
                            where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' group by 处理站点) t6 on t0.名称 = t6.处理站点 left join
                            (select 处理站点,count(*) as A类 from 碰接置换事件表  where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                            and 碰接等级 = 'A类' and 事件状态 != '无效' group by 处理站点) t7 on t0.名称 = t7.处理站点 left join
                            (select 处理站点,count(*) as B类 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接等级 = 'B类' and 事件状态 != '无效' group by 处理站点) t8 on t0.名称 = t8.处理站点 left join
                            (select 处理站点,count(*) as C类 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接等级 = 'C类' and 事件状态 != '无效' group by 处理站点) t9 on t0.名称 = t9.处理站点 left join
                            (select 处理站点,count(*) as 完成碰接 from 碰接置换事件表 where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}'
                             and 碰接置换状态 in ('试运行','已完成') group by 处理站点) t10 on t0.名称 = t10.处理站点 left join
                            (select 处理站点,count(*) as 延迟恢复供气 from 碰接置换事件表 
                             where (是否删除 is null or 是否删除 <> 1) and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' and 事件状态 != '无效'
                             and (计划碰接结束时间 < 恢复供气时间 or (恢复供气时间 is null and 计划碰接结束时间 < getdate()))
                             group by 处理站点) t11 on t0.名称 = t11.处理站点 left join
                            (select 处理站点,count(*) as 取消 from 碰接置换事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 工单历史操作记录表 c on b.工单编号 = c.工单编号 
                            where (是否删除 is null or 是否删除 <> 1) and c.移交方向 = '-1' and b.是否结束 = '1' and a.事件状态 = '处理中'
                            and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 < '{1}' group by 处理站点) t12 on t0.名称 = t12.处理站点 left join
                            ({2}) t13 on t0.名称 = t13.所属站点 left join
                            ({3}) t14 on t0.名称 = t14.所属站点 left join
                            ({4}) t15 on t0.名称 = t15.所属站点 left join
                            ({5}) t16 on t0.名称 = t16.所属站点 left join
                            ({6}) t17 on t0.名称 = t17.所属站点 left join
                            ({7}) t18 on t0.名称 = t18.所属站点 left join
                            ({8}) t19 on t0.名称 = t19.所属站点 left join
                            ({9}) t20 on t0.名称 = t20.所属站点 left join
                            ({10}) t21 on t0.名称 = t21.所属站点 left join
                            ({11}) t22 on t0.名称 = t22.所属站点 left join
                            ({12}) t23 on t0.名称 = t23.所属站点 left join
                            ({13}) t24 on t0.名称 = t24.所属站点 left join
                            (select 处理站点,count(*) as 隐患上报总数 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                             and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t25 on t0.名称 = t25.处理站点 left join
                            (select 处理站点,count(*) as 隐患上报已处理 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('已处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t26 on t0.名称 = t26.处理站点 left join
                             (select 处理站点,count(*) as 隐患上报处理中 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t27 on t0.名称 = t27.处理站点 left join
                            (select 处理站点,count(*) as 隐患上报未处理 from 事件隐患上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('待处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t28 on t0.名称 = t28.处理站点 left join
                            (select 处理站点,count(*) as 故障上报总数 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                             and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t29 on t0.名称 = t29.处理站点 left join
                            (select 处理站点,count(*) as 故障上报已处理 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('已处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t30 on t0.名称 = t30.处理站点 left join
                             (select 处理站点,count(*) as 故障上报处理中 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t31 on t0.名称 = t31.处理站点 left join
                             (select 处理站点,count(*) as 故障上报未处理 from 事件故障上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('待处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t32 on t0.名称 = t32.处理站点 left join
                            (select 处理站点,count(*) as 险情上报总数 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'
                             and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t33 on t0.名称 = t33.处理站点 left join
                            (select 处理站点,count(*) as 险情上报已处理 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('已处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t34 on t0.名称 = t34.处理站点 left join
                            (select 处理站点,count(*) as 险情上报处理中 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('处理中','待审核')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t35 on t0.名称 = t35.处理站点 left join
                            (select 处理站点,count(*) as 险情上报未处理 from 事件险情上报表 where (是否删除 is null or 是否删除 <> 1) and 事件状态 in ('待处理')
                            and 上报时间 >= '{0}' and 上报时间 < '{1}' group by 处理站点) t36 on t0.名称 = t36.处理站点 
                            where 施工点个数 is not null or 干管 is not null or 庭院 is not null or 监管到位个数 is not null or 未监护到位明细 is not null or 
                            计划碰接总数 is not null or A类 is not null or B类 is not null or C类 is not null or 完成碰接  is not null or 延迟恢复供气  is not null or
                            取消 is not null or 调压器维护计划总数 is not null or 调压器维护完成数 is not null or 调压器维护退单数 is not null or 调压器维护本月计划数 is not null or 调压器维护本月累计完成数 is not null or 调压器维护本月累计退单数 is not null or 
                            阀门维护计划总数 is not null or 阀门维护完成数 is not null or 阀门维护退单数 is not null or 阀门维护本月计划数 is not null or 阀门维护本月累计完成数 is not null or 阀门维护本月累计退单数 is not null or
                            隐患上报总数 is not null or 隐患上报已处理 is not null or 隐患上报处理中 is not null or 隐患上报未处理 is not null or 故障上报总数 is not null or 故障上报已处理 is not null or 故障上报处理中 is not null or
                            故障上报未处理 is not null or 险情上报总数 is not null or 险情上报已处理 is not null or 险情上报处理中 is not null or 险情上报未处理 is not null or 今日上报施工点个数 is not null";           

            // Placeholder mapping: {0} and {1} are the daily bounds, {2}–{7} are the first kind's
            // six subqueries (aliases t13–t18), and {8}–{13} are the second kind's (t19–t24). The
            // base set t0 is the distinct group names of type 2 that start with 站点_ (the [_]
            // matches a literal underscore in LIKE). Every metric is left-joined on that name, and
            // the final WHERE keeps only stations where at least one metric is not null.
            sql1 = string.Format(sql1, dateFrom, dateTo, sql9, sql10, sql11, sql12, sql13, sql14, sql15, sql16, sql17, sql18, sql19, sql20);
            // Runs the combined query in one round trip. The t5 column uses the SQL Server STUFF
            // plus FOR XML PATH('') pattern to join a station's 施工点名称 values with commas and strip
            // the leading comma.
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
  
            // Any database error, or a null table, surfaces as an exception carrying the driver's
            // message, so a caller gets either the whole report or nothing.
            if (dt1 == null || errMsg != "") throw new Exception(errMsg);

            // One entity is produced per surviving station row, in the order the database returns
            // them.
            foreach (DataRow dr in dt1.Rows)
            {
                ProductionTask entity = new ProductionTask();
                
                // The station name always comes from t0, so it is never null here.
                entity.station = dr["站点"].ToString();
                // Count columns are null when a station had no matching rows in that left-joined
                // subquery; each value is passed through DBTool.ToString unchanged in meaning.
                entity.施工点个数 = DBTool.ToString(dr["施工点个数"]);
                entity.干管 = DBTool.ToString(dr["干管"]);
                entity.庭院 = DBTool.ToString(dr["庭院"]);
                entity.今日上报施工点个数 = DBTool.ToString(dr["今日上报施工点个数"]);
                entity.监管到位个数 = DBTool.ToString(dr["监管到位个数"]);
                // This column is text rather than a count; a DBNull value turns into an empty
                // string through ToString.
                entity.未监护到位明细 = dr["未监护到位明细"].ToString();
                entity.计划碰接总数 = DBTool.ToString(dr["计划碰接总数"]);
                entity.A类 = DBTool.ToString(dr["A类"]);
                entity.B类 = DBTool.ToString(dr["B类"]);
                entity.C类 = DBTool.ToString(dr["C类"]);
                entity.完成碰接 = DBTool.ToString(dr["完成碰接"]);
                entity.延迟恢复供气 = DBTool.ToString(dr["延迟恢复供气"]);
                entity.取消 = DBTool.ToString(dr["取消"]);
                //调压器维护
                entity.调压器维护计划总数 = DBTool.ToString(dr["调压器维护计划总数"]);
                entity.调压器维护完成数 = DBTool.ToString(dr["调压器维护完成数"]);
                entity.调压器维护退单数 = DBTool.ToString(dr["调压器维护退单数"]);
                entity.调压器维护本月计划数 = DBTool.ToString(dr["调压器维护本月计划数"]);
                entity.调压器维护本月累计完成数 = DBTool.ToString(dr["调压器维护本月累计完成数"]);
                entity.调压器维护本月累计退单数 = DBTool.ToString(dr["调压器维护本月累计退单数"]);
                //阀门维护
                entity.阀门维护计划总数 = DBTool.ToString(dr["阀门维护计划总数"]);
                entity.阀门维护完成数 = DBTool.ToString(dr["阀门维护完成数"]);
                entity.阀门维护退单数 = DBTool.ToString(dr["阀门维护退单数"]);
                entity.阀门维护本月计划数 = DBTool.ToString(dr["阀门维护本月计划数"]);
                entity.阀门维护本月累计完成数 = DBTool.ToString(dr["阀门维护本月累计完成数"]);
                entity.阀门维护本月累计退单数 = DBTool.ToString(dr["阀门维护本月累计退单数"]);

                //隐患
                entity.隐患上报总数 = DBTool.ToString(dr["隐患上报总数"]);
                entity.隐患上报已处理 = DBTool.ToString(dr["隐患上报已处理"]);
                entity.隐患上报处理中 = DBTool.ToString(dr["隐患上报处理中"]);
                entity.隐患上报未处理 = DBTool.ToString(dr["隐患上报未处理"]);
                //故障
                entity.故障上报总数 = DBTool.ToString(dr["故障上报总数"]);
                entity.故障上报已处理 = DBTool.ToString(dr["故障上报已处理"]);
                entity.故障上报处理中 = DBTool.ToString(dr["故障上报处理中"]);
                entity.故障上报未处理 = DBTool.ToString(dr["故障上报未处理"]);
                //险情
                entity.险情上报总数 = DBTool.ToString(dr["险情上报总数"]);
                entity.险情上报已处理 = DBTool.ToString(dr["险情上报已处理"]);
                entity.险情上报处理中 = DBTool.ToString(dr["险情上报处理中"]);
                entity.险情上报未处理 = DBTool.ToString(dr["险情上报未处理"]);
                // The mapping is purely by column name, so an alias renamed in the SQL throws here
                // at runtime.
                result.getMe.Add(entity);
            }            
            // When no station passes the WHERE filter, no entity is added.
            return result;
        }

        /// <summary>
        /// 获取所有反馈统计语句
        /// </summary>
        /// <returns></returns>
        public static string GetAllFeedbackListSql(string feedbackinfo, string layerName, string dateFrom, string dateTo, string reporter, string station, out List<string> list)
        {
            // The out list is assigned first so that it is empty rather than unset when the method
            // returns early.
            list = new List<string>();
            // Every caller value is quote-doubled once, because each one is later embedded inside
            // single-quoted SQL literals.
            feedbackinfo = EscapeSqlLiteral(feedbackinfo);
            layerName = EscapeSqlLiteral(layerName);
            dateFrom = EscapeSqlLiteral(dateFrom);
            dateTo = EscapeSqlLiteral(dateTo);
            reporter = EscapeSqlLiteral(reporter);
            station = EscapeSqlLiteral(station);
            // 获取所有反馈语句
            string getFeedbackSql = @"select distinct 反馈表名,字段集,GIS图层, 图层名称 from 工单设备反馈配置表
                       where 反馈表名 is not null and ([是否删除] is null or [是否删除]=0)
                       and GIS图层 not like '%管段%' and GIS图层 not like '%管线%'";
            // An optional layer filter narrows which configuration rows, and therefore which
            // feedback tables, take part.
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                getFeedbackSql += " and [图层名称]='" + layerName + "'";
            }
            // This overload reports no error text; a null or empty configuration result ends the
            // method with an empty SQL string.
            DataTable feedbackDT = DatabaseHelper.Instance.ExecuteDataTable(getFeedbackSql);
            if (feedbackDT == null || feedbackDT.Rows.Count == 0)
            {
                return "";
            }

            // Collects each distinct 反馈表名 in first-seen order, so each table is queried once for
            // its columns.
            List<string> fieldNames = new List<string>();
            for (int i = 0; i < feedbackDT.Rows.Count; i++)
            {
                string feedTableName = DBTool.ToString(feedbackDT.Rows[i]["反馈表名"]);
                if (!fieldNames.Contains(feedTableName))
                {
                    fieldNames.Add(feedTableName);
                }
            }

            List<string> commonlist = new List<string>();
            List<string> sqlstrlist = new List<string>();
            foreach (string tableName in fieldNames)
            {
                // One sys.columns query per table. Joining them with INTERSECT keeps only column
                // names present in every table; for tables (ID, X, Y) and (ID, X, Z) the result is
                // ID and X.
                sqlstrlist.Add("SELECT NAME FROM sys.columns WHERE object_id = OBJECT_ID('" + tableName + "')");
            }
            string commonstr = string.Join(" INTERSECT ", sqlstrlist);

            // If the query yields nothing, commonlist stays empty, and the filter below then
            // rejects every configured field.
            DataTable commonDT = DatabaseHelper.Instance.ExecuteDataTable(commonstr);
            if (commonDT != null)
            {
                foreach (DataRow row in commonDT.Rows)
                {
                    string fieldName = DBTool.ToString(row["NAME"]);
                    // The generated select produces ID, GIS编号 and GIS图层 from task point columns,
                    // so keeping the table's own copies would duplicate those output names.
                    if ((fieldName == "ID" || fieldName == "GIS编号") || (fieldName == "GIS图层"))
                    {
                        continue;
                    }
                    commonlist.Add(fieldName);
                }
            }


            for (int i = 0; i < feedbackDT.Rows.Count; i++)
            {
                string feedTableName = DBTool.ToString(feedbackDT.Rows[i]["反馈表名"]);
                string fieldCodes = DBTool.ToString(feedbackDT.Rows[i]["字段集"]);
                // Each configuration row contributes the fields listed in its 字段集, read from the
                // 字段名 column of the returned table.
                DataTable fieldCodeDT = ToolMethod.DTTableFieldConfigQuery(feedTableName, fieldCodes);               
                foreach (DataRow row in fieldCodeDT.Rows)
                {
                    string fieldName = DBTool.ToString(row["字段名"]);
                    // GIS坐标 is also supplied from tp.Position in the generated select.
                    if (string.Equals(fieldName, "GIS编号") || string.Equals(fieldName, "GIS图层") || string.Equals(fieldName, "GIS坐标"))
                    {
                        continue;
                    }

                    // Feedback time and feedback person are produced from tp.FeedbackTime and the
                    // user join instead, so the table's own columns with these names are dropped.
                    if (string.Equals(fieldName, "反馈时间") || string.Equals(fieldName, "反馈部门") || string.Equals(fieldName, "反馈人"))
                    {
                        continue;
                    }
                    // De-duplicates across configuration rows while keeping first-seen order,
                    // which becomes the column order of every UNION branch.
                    if (list.Contains(fieldName))
                    {
                        continue;
                    }
                    // 区域考核统计去掉设施属性从任务点获取信息-默认用图层属性
                    if (!commonlist.Contains(fieldName))
                    {
                        continue;
                    }
                    // Every name added here is present in all the tables, so the same column list
                    // is valid in each branch, and UNION requires matching column lists.
                    list.Add(fieldName);
                }
            }
            

            // 查询用户所在的分公司信息            
            List<string> sqllist = new List<string>();
            // One SELECT branch is built per configuration row. Rows that share a table but differ
            // in layer or field set produce separate branches.
            foreach (DataRow row in feedbackDT.Rows)
            {
                string feedTableName = DBTool.ToString(row["反馈表名"]);
                string tuceng = DBTool.ToString(row["图层名称"]);

                //根据字段组成取出想要的字段
                List<string> tempList = new List<string>();
                // The prefixed list is rebuilt per row but comes from the same list every time, so
                // all branches select identical columns.
                foreach (string item in list)
                {
                    tempList.Add("t." + item);
                }
                string fields = string.Join(",", tempList);

                // The variable that held the configuration query is reused for the branch text.
                // The chain of left joins runs from the feedback row to its task point (by
                // FeedbackID and layer), then the task, plan and area, then the feedback user and
                // that user's type-1 group, which is exposed as 分公司.
                getFeedbackSql = @"select " + fields +
               @"
                            ,u.名称 as 反馈人名
                            ,u.用户ID
                            ,groups.名称 as 分公司
                            ,tp.ID,tp.GISLayer,tp.FieldValue as GIS编号,tp.Remark1,tp.LayerName as GIS图层,tp.Position as GIS坐标, tp.Remark as 到位位置, tp.FeedbackTime, tp.IsCheck,area.Name as AreaName
                            from " + feedTableName + @" t
                            left join  dbo.CIV_PATROL_TASK_POINT tp on t.ID=tp.FeedbackID and t.GIS图层=tp.GisLayer 
                            left join [CIV_PATROL_TASK] task on task.ID=tp.[TaskID]
                            left join [CIV_PATROL_PLAN] [plan] on task.[PlanID]=[plan].ID
                            left join [CIV_PATROL_AREA] area on [plan].[AreaID]=area.ID
                            left join dbo.FLOW_USERS u on tp.FeedbackMan=u.用户ID
                            left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r 
                                       join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) 
                                       groups on u.用户ID = groups.用户ID";
                // The always-true predicate lets every optional filter below begin with " and".
                getFeedbackSql += " where 1=1 ";
                // Restricts the branch to task points whose LayerName equals this configuration
                // row's 图层名称, when one is set.
                if (!string.IsNullOrWhiteSpace(tuceng))
                {
                    getFeedbackSql += " and tp.LayerName='" + tuceng + "'";
                }
                // The keyword is matched against point code, task name, area name and user name.
                // 备注 and 状态 are searched only when they are in the shared column list, because
                // only then does every table have them. The opening parenthesis is closed after
                // these optional terms.
                if (!string.IsNullOrWhiteSpace(feedbackinfo))
                {
                    getFeedbackSql += " and (tp.FieldValue like '%" + @feedbackinfo + @"%' 
                                or task.[Name] like '%" + @feedbackinfo + @"%'
                                or area.[Name] like '%" + @feedbackinfo + @"%'
                                or u.名称 like '%" + @feedbackinfo + @"%'";
                    if (list.Contains("备注"))
                    {
                        getFeedbackSql += " or t.备注 like '%" + feedbackinfo + @"%'";
                    }
                    if (list.Contains("状态"))
                    {
                        getFeedbackSql += " or t.状态 like '%" + feedbackinfo + @"%'";
                    }
                    getFeedbackSql += ")";
                }
                // The time filter applies only when both bounds are given, and both ends are
                // inclusive.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    getFeedbackSql += " and (tp.FeedbackTime>='" + dateFrom + "' and tp.FeedbackTime<='" + dateTo + "')";
                }
                if (!string.IsNullOrWhiteSpace(reporter))
                {
                    getFeedbackSql += " and u.名称='" + reporter + "'";
                }

                // A station filter wraps the branch as derived table T and inner-joins it to the
                // users whose group name equals the station. T.* keeps the branch's own column
                // list, so the UNION still lines up.
                if (!string.IsNullOrWhiteSpace(station))
                {
                    string sql1 = @"select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g 
                                   on r.机构ID = g.机构ID and 名称 = '" + station + "'";
                    getFeedbackSql = @"select T.* from (" + getFeedbackSql + @") T join (" + sql1 + @") T1 on T.用户ID=T1.用户ID";
                }

                // Identical branch texts are skipped, for example when two configuration rows
                // share both table and layer name.
                if (sqllist.Contains(getFeedbackSql))
                {
                    continue;
                }
                sqllist.Add(getFeedbackSql);
            }

            // The text is only returned, and the caller runs it. A single branch has no union
            // keyword. UNION also removes duplicate result rows across branches.
            return string.Join(" union ", sqllist);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // A null input stays null. Otherwise each single quote is doubled, so a'b becomes a''b
            // and can sit inside a quoted SQL literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
