/*
 * Builds a per-person maintenance score report for stations by composing one large SQL Server
 * statement from several table names that are themselves read from configuration tables, and
 * running it through DatabaseHelper. Configuration queries come first and find the ledger, task,
 * feedback and work-order tables for each business line. One grouped score subquery is then built
 * per score kind, with a typed empty subquery standing in when a table is unknown. All subqueries
 * are left-joined onto the station/person list, and each result row becomes an EquipmentMaintance
 * whose total is the rounded sum of its scores. Every call shares errMsg, and any failure returns
 * "1003" with an empty list.
 */
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {

        /// <summary>
        /// Returns one entry per person at a station who has at least one score. statusCode stays
        /// "0000" on success and becomes "1003" when any query fails. In that case the list is
        /// always empty, because rows are only added after the last query. Date bounds apply only
        /// when both dateFrom and dateTo are non-blank.
        /// </summary>
        public List<EquipmentMaintance> GetEquipmentMaintanceInfo(string dateFrom,string dateTo,string station,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Single quotes are doubled because station and both dates are pasted into
            // single-quoted SQL literals below. Null values stay null and are then skipped by the
            // IsNullOrWhiteSpace checks.
            if (station != null) station = station.Replace("'", "''");
            if (dateFrom != null) dateFrom = dateFrom.Replace("'", "''");
            if (dateTo != null) dateTo = dateTo.Replace("'", "''");
            List<EquipmentMaintance> list = new List<EquipmentMaintance>();
            // Base set A for the final join holds every distinct station/person pair where a user
            // belongs, through FLOW_USER_ROLE, to a group of 类型 2. Score subqueries match on these
            // two names, so a person outside this set never appears in the report.
            string sql = @"select distinct groups.名称 as 站点, users.名称 as 人员 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                               join FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and groups.名称 = '{0}'", station);
            }
            else
            {
                // With no station given, this keeps all groups whose 名称 starts with 站点 followed by
                // an underscore. In a LIKE pattern, [_] matches the underscore itself rather than
                // any single character.
                sql += " and groups.名称 like '站点[_]%'";
            }

            #region 民用户调压器维护工单数
            // Looks up the ledger, task and feedback table names configured under 调压器养护. The
            // constant column serves only as a join key, pairing every A row with every B row.
            string sql1 = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                            (select distinct 设备台账表,设备任务表,'调压器养护' as 调压器养护 from 设备养护配置表 where 业务名称 = '调压器养护') A join
                            (select distinct 设备反馈表,'调压器养护' as 调压器养护 from 设备养护反馈配置表 where 业务名称 = '调压器养护') B 
                            on A.调压器养护 = B.调压器养护";
            // errMsg is passed by ref, so the check below depends on the helper leaving it as ""
            // on success. A non-empty message from this or any later call aborts the report.
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, ref errMsg);
            string deviceTable = "";//设备台账表
            string deviceTaskTable = "";//设备任务表
            string deviceFeedbackTable = "";//设备反馈表
            if (dt1 == null || errMsg != "")
            {
                statusCode = "1003";
                return list;
            }
            // Only the first row is used, so any other configured combinations are ignored. With
            // no rows, the names stay empty and the queries that depend on them are not built.
            if (dt1.Rows.Count > 0)
            {
                deviceTable = dt1.Rows[0]["设备台账表"].ToString();
                deviceTaskTable = dt1.Rows[0]["设备任务表"].ToString();
                deviceFeedbackTable = dt1.Rows[0]["设备反馈表"].ToString();
            }
            string sql2 = "";
            // sql2 stays empty unless all three names were found; OrEmptyQuery later puts an empty
            // placeholder in its place.
            if (!string.IsNullOrWhiteSpace(deviceTable)
                && !string.IsNullOrWhiteSpace(deviceTaskTable) && !string.IsNullOrWhiteSpace(deviceFeedbackTable))
            {
                // Splits the ledger's 绩效分值 evenly among the people listed in 维护执行人. The divisor
                // counts the commas in the comma-wrapped list, minus one: 'a,b' becomes ',a,b,'
                // with 3 commas, giving 2 people, so a score of 30 yields 15.00 each after the
                // decimal(10,2) cast. The LIKE join also wraps names in commas, so a name matches
                // only a whole list entry and not part of a longer name.
                sql2 = string.Format(@"select 所属站点, 名称, sum(平均绩效分值) as 民用户调压器维护积分 from
                                        (select t3.ID,t1.所属站点,
                                        cast( (t1.绩效分值  / ((len(','+t3.维护执行人+',') - len(replace(','+t3.维护执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on ','+t3.维护执行人+',' like '%,' + users.名称 + ',%'
                                        where t2.是否完成 = 1 and t1.用气类别 = '民用户' and t1.绩效分值 is not null and t1.绩效分值 != ''", deviceTable, deviceTaskTable, deviceFeedbackTable);
                // Both bounds are inclusive and are compared as text literals against 完成时间. A
                // single bound on its own is ignored.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql2 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql2 += " ) T group by 所属站点,名称";
            }
            #endregion

            #region 点火、置换工单积分
            // Finds the main event tables for the 户内置换 and 民用户置换 events, along with the work-order
            // table of the flow node whose 操作类型 is 办理.
            string sql3 = @"select t1.事件名称,t1.事件主表,t3.表名 as 工单表 from 工单事件配置表 t1 join 工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 and t1.事件名称 in ('户内置换','民用户置换') 
                            join 工单流程节点配置表 t3 on t2.流程名称 = t3.流程名称 and 操作类型 = '办理'";
            DataTable dt8 = DatabaseHelper.Instance.ExecuteDataTable(sql3, ref errMsg);
            string huneizhihuanTable = "";
            string minyongfaihuanTable = "";
            string taskTable = "";
            if (dt8 == null || errMsg != "")
            {
                statusCode = "1003";
                return list;
            }
            if (dt8.Rows.Count > 0)
            {
                // The work-order table comes from the first row alone, while the loop assigns each
                // event's main table. Any row not named 户内置换 is treated as 民用户置换, and a later row
                // overwrites an earlier one of the same kind.
                taskTable = dt8.Rows[0]["工单表"].ToString();
                foreach (DataRow row in dt8.Rows)
                {
                    if (row["事件名称"].ToString() == "户内置换")
                    {
                        huneizhihuanTable = row["事件主表"].ToString();
                    }
                    else
                    {
                        minyongfaihuanTable = row["事件主表"].ToString();
                    }
                }
            }
            // A missing table is replaced by a derived table with the same column names and a
            // where 1 = 0 filter. The ignition queries below therefore still compile and simply
            // return no rows.
            if (string.IsNullOrWhiteSpace(taskTable)) taskTable = "(select cast(null as nvarchar(50)) as 工单编号, cast(null as nvarchar(50)) as 调压器大小, cast(null as nvarchar(50)) as 点火执行人 where 1 = 0)";
            if (string.IsNullOrWhiteSpace(huneizhihuanTable)) huneizhihuanTable = "(select cast(null as nvarchar(50)) as 处理站点, cast(null as nvarchar(50)) as 事件编号, cast(null as nvarchar(50)) as 事件名称 where 1 = 0)";
            if (string.IsNullOrWhiteSpace(minyongfaihuanTable)) minyongfaihuanTable = "(select cast(null as nvarchar(50)) as 处理站点, cast(null as nvarchar(50)) as 事件编号, cast(null as nvarchar(50)) as 事件名称 where 1 = 0)";
            string sqlone = "";
            string sqltwo = "";
            string sqlthree = "";
            // Tier-one ignition score: a fixed 100 per work order, split among 点火执行人, for a 调压器大小
            // that is either the label '70及以下' or a number of at most 70. For example, size '50'
            // with executors 'a,b,c' gives 33.33 each. Placeholders {0} to {2} stay unformatted
            // until both date filters have been appended.
            sqlone = @"select 处理站点, 名称,sum(平均绩效分值) as 点火一类维护积分 from
                            (select t1.处理站点,users.名称,
                            cast( (100 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                            from {0} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('70及以下')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 <=70))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The same date filter, on 结束时间 from 工单流程状态表, is appended to each half of the
                // union.
                sqlone += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            // The second half repeats the first against the other event table ({2}). Union all
            // keeps both halves' rows, so a person credited under both event kinds gets both
            // amounts summed.
            sqlone += @" union all 
                            select t1.处理站点,users.名称,
                            cast( (100 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                            from {2} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('70及以下')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 <=70))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlone += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlone += ") T group by 处理站点,名称";
            // Table names are filled in only now, after all text has been appended. {0} and {2}
            // are the two event tables, and {1} is the work-order table shared by both halves.
            sqlone = string.Format(sqlone, huneizhihuanTable, taskTable, minyongfaihuanTable);

            // Tier two: 160 per order for the label '70以上300以下' or a number strictly between 70
            // and 300. A size of 70 therefore stays in tier one, and 300 goes to tier three.
            sqltwo = @"select 处理站点, 名称, sum(平均绩效分值) as 点火二类维护积分 from
                            (select t1.处理站点,users.名称,
                            cast( (160 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                            from {0} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('70以上300以下')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 > 70 and t3.调压器大小 < 300))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqltwo += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            sqltwo += @" union all 
                            select t1.处理站点,users.名称,
                            cast( (160 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                            from {2} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('70以上300以下')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 > 70 and t3.调压器大小 < 300))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqltwo += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            sqltwo += ") T group by 处理站点,名称";
            sqltwo = string.Format(sqltwo, huneizhihuanTable, taskTable, minyongfaihuanTable);

            // Tier three: 300 per order for the label '300及以上' or a number of 300 or more. The
            // three numeric ranges do not overlap, so an order lands in at most one tier.
            sqlthree = @"select 处理站点, 名称, sum(平均绩效分值) as 点火三类维护积分 from
                            (select t1.处理站点,users.名称,
                            cast( (300 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值 
                            from {0} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('300及以上')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 >= 300))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlthree += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlthree += @" union all 
                            select t1.处理站点,users.名称,
                            cast( (300 / ((len(','+t3.点火执行人+',') - len(replace(','+t3.点火执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值 
                            from {2} t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号 and t1.事件名称 = t2.事件名称
                            join {1} t3 on t2.工单编号 = t3.工单编号 
                            and ((isnumeric(t3.调压器大小) !=1 and t3.调压器大小 in ('300及以上')) or (isnumeric(t3.调压器大小) =1 and t3.调压器大小 >= 300))
                            join Flow_Users users on ','+t3.点火执行人+',' like '%,' + users.名称 + ',%'
                            where t3.点火执行人 is not null and t3.点火执行人 != ''";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlthree += string.Format(" and t2.结束时间 >= '{0}' and t2.结束时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlthree += ") T group by 处理站点,名称";
            sqlthree = string.Format(sqlthree, huneizhihuanTable, taskTable, minyongfaihuanTable);
            #endregion

            #region 工商户表具检定积分
            // The same configuration lookup as for 调压器养护, this time for 工商户表具检定; its tables feed
            // only sql6.
            string sql5 = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                            (select distinct 设备台账表,设备任务表,'工商户表具检定' as 工商户表具检定 from 设备养护配置表 where 业务名称 = '工商户表具检定') A join
                            (select distinct 设备反馈表,'工商户表具检定' as 工商户表具检定 from 设备养护反馈配置表 where 业务名称 = '工商户表具检定') B 
                            on A.工商户表具检定 = B.工商户表具检定";
            DataTable dt4 = DatabaseHelper.Instance.ExecuteDataTable(sql5, ref errMsg);
            string deviceTable2 = "";//设备台账表
            string deviceTaskTable2 = "";//设备任务表
            string deviceFeedbackTable2 = "";//设备反馈表
            if (dt4 == null || errMsg != "")
            {
                statusCode = "1003";
                return list;
            }
            if (dt4.Rows.Count > 0)
            {
                deviceTable2 = dt4.Rows[0]["设备台账表"].ToString();
                deviceTaskTable2 = dt4.Rows[0]["设备任务表"].ToString();
                deviceFeedbackTable2 = dt4.Rows[0]["设备反馈表"].ToString();
            }
            string sql6 = "";
            if (!string.IsNullOrWhiteSpace(deviceTable2)
                && !string.IsNullOrWhiteSpace(deviceTaskTable2) && !string.IsNullOrWhiteSpace(deviceFeedbackTable2))
            {
                // Meter-inspection score: a fixed 200 per completed task, split among the comma
                // list in the feedback's 检定人. Unlike sql2, it does not check 绩效分值.
                sql6 = string.Format(@"select 所属站点, 名称, sum(平均绩效分值) as 表具送检维护积分 from
                                        (select t3.ID,t1.所属站点,
                                        cast( (200  / ((len(','+检定人+',') - len(replace(','+检定人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on ','+t3.检定人+',' like '%,' + users.名称 + ',%'
                                        where t2.是否完成 = 1 ", deviceTable2, deviceTaskTable2, deviceFeedbackTable2);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql6 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql6 += " ) T group by 所属站点,名称";
            }
            #endregion

            #region 工商户调压器维护积分、安检积分、过滤器维护积分、调压器前后埋地阀门维护积分
            string sql7 = "";
            string sql8 = "";
            string sql9 = "";
            string sql10 = "";
            // Reuses the 调压器养护 tables from the first lookup. It differs from sql2 only by
            // filtering 用气类别 to 工商户 instead of 民用户.
            if (!string.IsNullOrWhiteSpace(deviceTable) && !string.IsNullOrWhiteSpace(deviceTaskTable) && !string.IsNullOrWhiteSpace(deviceFeedbackTable))
            {
                sql7 = string.Format(@"select 所属站点, 名称, sum(平均绩效分值) as 工商户调压器维护积分 from
                                        (select t3.ID,t1.所属站点,
                                        cast( (t1.绩效分值  / ((len(','+t3.维护执行人+',') - len(replace(','+t3.维护执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on ','+t3.维护执行人+',' like '%,' + users.名称 + ',%'
                                        where t2.是否完成 = 1 and t1.用气类别 = '工商户' and t1.绩效分值 is not null and t1.绩效分值 != ''", deviceTable, deviceTaskTable, deviceFeedbackTable);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql7 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql7 += " ) T group by 所属站点,名称";
            }
            // The third configuration lookup, for 工商户安检; its tables feed sql8 and the second half
            // of sql9.
            string sql11 = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                            (select distinct 设备台账表,设备任务表,'工商户安检' as 工商户安检 from 设备养护配置表 where 业务名称 = '工商户安检') A join
                            (select distinct 设备反馈表,'工商户安检' as 工商户安检 from 设备养护反馈配置表 where 业务名称 = '工商户安检') B 
                            on A.工商户安检 = B.工商户安检";
            DataTable dt6 = DatabaseHelper.Instance.ExecuteDataTable(sql11, ref errMsg);
            string deviceTable4 = "";//设备台账表
            string deviceTaskTable4 = "";//设备任务表
            string deviceFeedbackTable4 = "";//设备反馈表
            if (dt6 == null || errMsg != "")
            {
                statusCode = "1003";
                return list;
            }
            if (dt6.Rows.Count > 0)
            {
                deviceTable4 = dt6.Rows[0]["设备台账表"].ToString();
                deviceTaskTable4 = dt6.Rows[0]["设备任务表"].ToString();
                deviceFeedbackTable4 = dt6.Rows[0]["设备反馈表"].ToString();
            }
            if (!string.IsNullOrWhiteSpace(deviceTable4)
                && !string.IsNullOrWhiteSpace(deviceTaskTable4) && !string.IsNullOrWhiteSpace(deviceFeedbackTable4))
            {
                // Safety-check score: 25 per completed task, split among the names in the task
                // table's 任务养护人 rather than in a feedback column.
                sql8 = string.Format(@"select 所属站点, 名称, sum(平均绩效分值) as 工商户安检维护积分 from
                                        (select t3.ID,t1.所属站点,
                                        cast( (25  / ((len(',' + 任务养护人 + ',') - len(replace(',' + 任务养护人 + ',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on ',' + t2.任务养护人 + ',' like '%,' + users.名称 + ',%'
                                        where t2.是否完成 = 1 ", deviceTable4, deviceTaskTable4, deviceFeedbackTable4);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql8 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql8 += " ) T group by 所属站点,名称";
            }

            // Needs both the 调压器养护 and 工商户安检 table sets, because the filter score unions one query
            // over each. If either set is missing, the whole score falls back to the empty
            // placeholder.
            if (!string.IsNullOrWhiteSpace(deviceTable) && !string.IsNullOrWhiteSpace(deviceTaskTable) && !string.IsNullOrWhiteSpace(deviceFeedbackTable)
                && !string.IsNullOrWhiteSpace(deviceTable4) && !string.IsNullOrWhiteSpace(deviceTaskTable4) && !string.IsNullOrWhiteSpace(deviceFeedbackTable4))
            {
                // The first half credits 20 per completed 调压器养护 task whose feedback marks
                // 是否进行表前过滤器清洗 as 是, split among 维护执行人.
                sql9 = @"select 所属站点, 名称, sum(平均绩效分值) as 表具前过滤器维护积分 from
                                    (select t3.ID,t1.所属站点,
                                    cast( (20 / ((len(','+t3.维护执行人+',') - len(replace(','+t3.维护执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                    ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                    join {2} t3 on t2.反馈ID = t3.ID 
                                    join Flow_Users users on ','+t3.维护执行人+',' like '%,' + users.名称 + ',%'
                                    where t2.是否完成 = 1 and t3.是否进行表前过滤器清洗 = '是' ";
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql9 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                // The second half credits 20 per 工商户安检 task whose feedback marks 是否完成表具前过滤器清洗 as
                // 是, split among 任务养护人. Placeholders {3} to {5} refer to that table set.
                sql9 += @" union all
                                    select t3.ID,t1.所属站点,
                                    cast( (20  / ((len(',' + 任务养护人 + ',') - len(replace(',' + 任务养护人 + ',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                    ,users.名称 from {3} t1 join {4} t2 on t1.ID = t2.计划ID
                                    join {5} t3 on t2.反馈ID = t3.ID 
                                    join Flow_Users users on ',' + t2.任务养护人 + ',' like '%,' + users.名称 + ',%'
                                    where t2.是否完成 = 1 and t3.是否完成表具前过滤器清洗 = '是' ";
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql9 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql9 += " ) T group by 所属站点,名称";
                // The six table names fill {0} to {5} in a single call, made after both date
                // filters have been appended.
                sql9 = string.Format(sql9, deviceTable, deviceTaskTable, deviceFeedbackTable, deviceTable4, deviceTaskTable4, deviceFeedbackTable4);
            }
            if (!string.IsNullOrWhiteSpace(deviceTable) && !string.IsNullOrWhiteSpace(deviceTaskTable) && !string.IsNullOrWhiteSpace(deviceFeedbackTable))
            {
                // The valve score scales with the valve count: 15 times 前后埋地阀数量, split among
                // 维护执行人. Two valves and two executors give 30 / 2 = 15.00 each. Rows with a null
                // or zero count are excluded.
                sql10 = string.Format(@"select 所属站点, 名称, sum(平均绩效分值) as 调压器前后埋地阀门维护积分 from
                                                   (select t3.ID,t1.所属站点,
                                                    cast( (15 * t3.前后埋地阀数量  / ((len(','+t3.维护执行人+',') - len(replace(','+t3.维护执行人+',',',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                                    ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                                    join {2} t3 on t2.反馈ID = t3.ID 
                                                    join Flow_Users users on ','+t3.维护执行人+',' like '%,' + users.名称 + ',%'
                                                    where t2.是否完成 = 1 and t3.是否完成埋地阀维护 = '是' and t3.前后埋地阀数量 is not null and t3.前后埋地阀数量 != 0", deviceTable, deviceTaskTable, deviceFeedbackTable);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql10 += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 <= '{1}'", dateFrom, dateTo);
                }
                sql10 += " ) T group by 所属站点,名称";
            }
            #endregion

            // Left-joins every score set onto the station/person list by station name and person
            // name, so a person missing from a set gets null in that column. The where clause
            // drops people with no score at all. sqlone to sqlthree are always non-empty, so only
            // the other sets pass through OrEmptyQuery.
            string sql12 = string.Format(@"select A.站点, A.人员, B.民用户调压器维护积分, C.点火一类维护积分, D.点火二类维护积分, E.点火三类维护积分, F.表具送检维护积分,
                                         G.工商户调压器维护积分, H.工商户安检维护积分, I.表具前过滤器维护积分, J.调压器前后埋地阀门维护积分 from  
                                         ({0}) A left join ({1}) B on A.站点 = B.所属站点 and A.人员 = B.名称
                                         left join ({2}) C on A.站点 = C.处理站点 and A.人员 = C.名称
                                         left join ({3}) D on A.站点 = D.处理站点 and A.人员 = D.名称
                                         left join ({4}) E on A.站点 = E.处理站点 and A.人员 = E.名称
                                         left join ({5}) F on A.站点 = F.所属站点 and A.人员 = F.名称
                                         left join ({6}) G on A.站点 = G.所属站点 and A.人员 = G.名称
                                         left join ({7}) H on A.站点 = H.所属站点 and A.人员 = H.名称
                                         left join ({8}) I on A.站点 = I.所属站点 and A.人员 = I.名称
                                         left join ({9}) J on A.站点 = J.所属站点 and A.人员 = J.名称
                                         where 民用户调压器维护积分 is not null or 点火一类维护积分 is not null or 点火二类维护积分 is not null 
                                         or 点火三类维护积分 is not null or 表具送检维护积分 is not null or 工商户调压器维护积分 is not null or 工商户安检维护积分 is not null
                                         or 表具前过滤器维护积分 is not null or 调压器前后埋地阀门维护积分 is not null", sql, OrEmptyQuery(sql2, "所属站点", "民用户调压器维护积分"), sqlone, sqltwo, sqlthree,
                                         OrEmptyQuery(sql6, "所属站点", "表具送检维护积分"), OrEmptyQuery(sql7, "所属站点", "工商户调压器维护积分"), OrEmptyQuery(sql8, "所属站点", "工商户安检维护积分"),
                                         OrEmptyQuery(sql9, "所属站点", "表具前过滤器维护积分"), OrEmptyQuery(sql10, "所属站点", "调压器前后埋地阀门维护积分"));
            // This is the only query that returns report data; the earlier calls only supplied
            // table names.
            DataTable dt9 = DatabaseHelper.Instance.ExecuteDataTable(sql12, ref errMsg);
            if (dt9 == null || errMsg != "")
            {
                statusCode = "1003";
                return list;
            }
            foreach (DataRow row in dt9.Rows)
            {
                EquipmentMaintance mtc = new EquipmentMaintance();
                mtc.维修人员 = row["人员"].ToString();
                mtc.民用户维护积分 = DBTool.ToDouble(row["民用户调压器维护积分"].ToString());
                mtc.点火1档积分 = DBTool.ToDouble(row["点火一类维护积分"].ToString());
                mtc.点火2档积分 = DBTool.ToDouble(row["点火二类维护积分"].ToString());
                mtc.点火3档积分 = DBTool.ToDouble(row["点火三类维护积分"].ToString());
                mtc.表具送检积分 = DBTool.ToDouble(row["表具送检维护积分"].ToString());
                mtc.调压器维护积分 = DBTool.ToDouble(row["工商户调压器维护积分"].ToString());
                mtc.安检积分 = DBTool.ToDouble(row["工商户安检维护积分"].ToString());
                mtc.过滤器维护积分 = DBTool.ToDouble(row["表具前过滤器维护积分"].ToString());
                mtc.阀门维护积分 = DBTool.ToDouble(row["调压器前后埋地阀门维护积分"].ToString());
                // The total is the sum of the nine scores rounded to two decimals; for example,
                // 15.00 + 33.33 + 12.50 gives 60.83.
                mtc.合计积分 = System.Math.Round((mtc.民用户维护积分 + mtc.点火1档积分 + mtc.点火2档积分 + mtc.点火3档积分 + mtc.表具送检积分 + mtc.调压器维护积分 + mtc.安检积分 + mtc.过滤器维护积分 + mtc.阀门维护积分), 2);
                list.Add(mtc);
            }
            return list;
        }

        /// <summary>
        /// Returns the query unchanged when it has text. Otherwise it returns an empty derived
        /// table whose station, 名称 and score columns match the names sql12 joins and selects on.
        /// The final statement then stays valid, and that score comes back null for everyone.
        /// </summary>
        private static string OrEmptyQuery(string query, string stationColumn, string scoreColumn)
        {
            if (!string.IsNullOrWhiteSpace(query)) return query;
            return string.Format("select cast(null as nvarchar(50)) as {0}, cast(null as nvarchar(50)) as 名称, cast(null as decimal(10,2)) as {1} where 1 = 0", stationColumn, scoreColumn);
        }
    }
}
