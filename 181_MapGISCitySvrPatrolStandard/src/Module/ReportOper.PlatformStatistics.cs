/*
 * Assembles one OperationManagementPlatformDataStatisticsInfo per day from dateFrom to the earlier
 * of dateTo and now. The station and equipment totals are read once before the loop. Inside the
 * loop, each day gets per-user online averages and pipeline coverage for that calendar day,
 * cumulative work-order counts for ten event types whose tables are looked up by name in 工单事件配置表,
 * and ledger and task counts for seven maintenance businesses whose two tables are looked up in
 * 设备养护配置表. All queries share the locals sql, dt and error and the table-name variables, so each
 * block must assign them before reading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Builds the daily operations dashboard. It uses the shared DatabaseHelper instance, runs many
    /// count queries per day, and returns one entry per day.
    /// </summary>
    partial class ReportOper
    {
        /// <summary>
        /// 运营管理平台数据统计
        /// </summary>
        public static ResultsEx<OperationManagementPlatformDataStatisticsInfo> GetOperationManagementPlatformDataStatisticsInfo(
            string dateFrom, string dateTo)
        {
            // statusCode and errMsg are set on failure and never reset within the call.
            ResultsEx<OperationManagementPlatformDataStatisticsInfo> result = new ResultsEx<OperationManagementPlatformDataStatisticsInfo>();
            // Every DatabaseHelper call below writes this through its out parameter, so it always
            // describes the most recent call only.
            string error = "";
            // The two totals are kept as text, the form the entity fields take.
            string stationAmount = "";
            string equipmentAmount = "";
            // Rebuilt before every query; no block reads a statement left by an earlier one.
            string sql = "";
            //场站工单
            string fromEnventName = "";
            //设备维护
            string machineAccountTableName = "";
            // Like fromEnventName, these two names are reassigned by each maintenance block before
            // its queries use them.
            string machineTaskTableName = "";
            // Reused for every result. Each block reads it right after its own query and never
            // relies on an earlier table.
            DataTable dt = new DataTable();
            // Collects the daily entries and becomes getMe at the end. It is returned empty when
            // dateFrom does not parse.
            List<OperationManagementPlatformDataStatisticsInfo> list = new List<OperationManagementPlatformDataStatisticsInfo>();

            // A missing table gives a count of "0" and leaves the status untouched, so it is not
            // treated as a failure.
            if (DatabaseHelper.Instance.ExistTable("场站数据站点表", out error))
            {
                // A NULL 是否删除 counts as not deleted, the same as any value other than 1.
                sql = "select count(*) as 场站数 from 场站数据站点表 where (是否删除 != 1 or 是否删除 is null)";
                // Any message from the ExistTable check is discarded here, because this call
                // assigns error again.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                // A result counts as usable only when it is a non-null table, the error text is
                // empty and at least one row came back. Every query below uses this same test.
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    // Each failure that sets statusCode "1003" overwrites errMsg, so only the last
                    // failed query's message survives. The method still goes on and returns the
                    // full list.
                    result.say.statusCode = "1003";
                    result.say.errMsg = "获取场站数失败:" + error;
                    stationAmount = "0";
                }
                else
                {
                    // An empty cell is reported as "0" so the field always holds a number.
                    stationAmount = dt.Rows[0]["场站数"].ToString() == "" ? "0" : dt.Rows[0]["场站数"].ToString();
                }
            }
            else
            {
                stationAmount = "0";
            }

            if (DatabaseHelper.Instance.ExistTable("场站数据设备表", out error))
            {
                // The equipment total follows the same rules as the station total: soft-deleted
                // rows are excluded, a NULL flag counts as kept, and an absent table gives "0".
                sql = "select count(*) as 设备数 from 场站数据设备表 where (是否删除 != 1 or 是否删除 is null)";
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    result.say.statusCode = "1003";
                    // This message replaces any station-count failure message set just above.
                    result.say.errMsg = "获取设备数失败:" + error;
                    equipmentAmount = "0";
                }
                else
                {
                    // As with the station total, an empty cell becomes "0".
                    equipmentAmount = dt.Rows[0]["设备数"].ToString() == "" ? "0" : dt.Rows[0]["设备数"].ToString();
                }
            }
            else
            {
                equipmentAmount = "0";
            }

            DateTime dateF = new DateTime();
            DateTime dateT = new DateTime();
            // TryParse sets its out value to default(DateTime) when the text cannot be parsed. A
            // bad dateFrom returns an empty list with status "1003"; a bad dateTo changes how many
            // days the loop covers rather than raising an error.
            if (!DateTime.TryParse(dateFrom, out dateF))
            {
                result.say.statusCode = "1003";
                // The raw text is echoed in the message so the caller can see which value failed
                // to parse.
                result.say.errMsg = "起始日期无效:" + dateFrom;
                // Returning here discards the station and equipment totals already computed,
                // because they are carried only inside the daily entries.
                result.getMe = list;
                return result;
            }
            // The result is ignored. Text that does not parse leaves dateT at DateTime.MinValue,
            // which is earlier than now and earlier than any real dateFrom, so days goes negative
            // and the call returns an empty list without any failure status.
            DateTime.TryParse(dateTo, out dateT);
            int days = 0;
            // The range ends at dateTo or at today, whichever is earlier, and both ends count. For
            // example, dateFrom the 1st and dateTo the 3rd give 3 daily entries. If dateTo is in
            // the future, the days run up to today. If the end comes before dateF, days is zero or
            // negative, the loop never runs and the returned list is empty.
            if (DateTime.Compare(dateT, System.DateTime.Now) <= 0)
            {
                // TimeSpan.Days counts whole days only, so a time of day on dateTo adds no extra
                // entry. For example, midnight to 18:00 two days later is 2.75 days, which gives
                // Days 2 and 3 entries.
                days = (dateT - dateF).Days + 1;
            }
            else
            {
                // DateTime.Now carries the current time, so today is included. For example,
                // starting three days back at midnight and running at 10:00 gives about 3.4 days,
                // Days 3, and 4 entries.
                days = (DateTime.Now - dateF).Days + 1;
            }
            // The loop reassigns date for each day, and every query window is taken from it.
            DateTime date = new DateTime();
            // When every configuration row is found, each day issues 87 queries: 2 for online time
            // and pipeline coverage, 5 for each of the ten event types and 5 for each of the seven
            // maintenance types. A 30-day range therefore runs 2,610 queries in one call.
            for (int i = 0; i < days; i++)
            {
                // A new object is created for each day, so no field value carries over from the
                // previous day's entry.
                OperationManagementPlatformDataStatisticsInfo obj = new OperationManagementPlatformDataStatisticsInfo();
                // The station and equipment totals are queried once, before the loop, so every
                // daily entry carries the same two values.
                obj.StationAmount = stationAmount;
                obj.EquipmentAmount = equipmentAmount;
                // Any time of day in dateFrom carries into every date, so each daily window starts
                // at that time rather than at midnight.
                date = dateF.AddDays(i);
                // The display date takes the form year 年, month 月, day 日, with no zero padding,
                // for example 2023年5月7日.
                obj.Date = date.Year.ToString() + "年" + date.Month.ToString() + "月" + date.Day.ToString() + "日";
                // This gives a per-user average for one calendar day, over the window [date, date
                // + 1 day). The inner query sums each user's rows. 在线时长 is divided by 3600000.0,
                // so 7200000 becomes 2.00, and 在线里程 is divided by 1000000.0, so 2500000 becomes
                // 2.50. Users whose day totals are both 0.00 are dropped before averaging. Two
                // users at 3.00 and 1.00 give 2.00. The bigint casts keep SUM out of int range,
                // and the *1.0 makes the division decimal instead of integer.
                sql = string.Format(
                    @"select cast(round(SUM(cast(累计在线时长 as bigint))/(count(用户编号)*1.0),2) as numeric(20,2)) as 人均在线时长, cast(round(SUM(cast(累计在线里程 as bigint))/(count(用户编号)*1.0),2) as numeric(20,2)) as 人均在线里程 from
                                    (select * from 
                                    (select 用户编号,cast(round(SUM(cast(在线时长 as bigint))/3600000.0,2) as numeric(20,2)) as 累计在线时长,
                                    cast(round(SUM(cast(在线里程 as bigint))/1000000.0,2) as numeric(20,2)) as 累计在线里程 from PATROLSTATISTICS online join Flow_users u on online.用户编号=u.用户ID
                                    where (online.在线日期 >= '{0}' and online.在线日期 < '{1}') and (在线时长 <> 0 or 在线里程 <>0)
                                    group by 用户编号) T where (T.累计在线时长 <> 0.00 or T.累计在线里程 <> 0.00) )T1", date.ToString(), date.AddDays(1).ToString());
                // The bounds are written with DateTime.ToString under the current culture, so the
                // database has to accept that text as a date for the window comparisons to work.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                // Like the totals, this failure sets "1003". The day still gets an entry, with
                // both averages at "0".
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    result.say.statusCode = "1003";
                    result.say.errMsg = "获取人均在线时长、人均在线里程失败:" + error;
                    obj.OnlineTime = "0";
                    obj.OnlineMileage = "0";
                }
                else
                {
                    // DBTool.ToString converts the averaged values. When no user has activity,
                    // AVG-style division over zero rows gives NULL, not 0.
                    obj.OnlineTime = DBTool.ToString(dt.Rows[0]["人均在线时长"]);
                    // DBTool.ToString receives whatever the database returned for the average,
                    // including NULL when no user qualified.
                    obj.OnlineMileage = DBTool.ToString(dt.Rows[0]["人均在线里程"]);
                }

                // This is the pipeline length reached on this day. Only Type=2 points with
                // IsArrive=1 count, and Lenth is divided by 1000, so 2500 becomes 2.50. With no
                // matching rows, SUM returns NULL, and the value is whatever DBTool.ToString makes
                // of DBNull.
                sql = string.Format(@"select cast(round(SUM(Lenth)/1000,2) as numeric(20,2)) as 累计覆盖管线里程 from CIV_PATROL_TASK_POINT 
                                    where ArriveTime >= '{0}' and ArriveTime < '{1}' and Type=2 and IsArrive=1", date.ToString(), date.AddDays(1).ToString());
                // This uses the same half-open window [date, date + 1 day) as the online query,
                // keyed on ArriveTime.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    // Setting the status here replaces any earlier message, including one from the
                    // online query of the same day.
                    result.say.statusCode = "1003";
                    result.say.errMsg = "获取累计覆盖管线里程失败:" + error;
                    obj.CoverMileage = "0";
                }
                else
                {
                    // Only this figure and the two online averages are limited to the single
                    // calendar day. The work-order and task figures below are running totals.
                    obj.CoverMileage = DBTool.ToString(dt.Rows[0]["累计覆盖管线里程"]);
                }


                //第三方施工上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='第三方施工上报'";
                // The event configuration is read again for every day and every type. If several
                // rows share the name, the first row returned supplies the table name.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    // When the configuration row is absent, or the lookup fails, all four Type1
                    // counts are "0" and the status is left alone.
                    obj.OrderAmountType1 = "0";//上报工单量
                    obj.PendingOrderAmountType1 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType1 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType1 = "0";//已处理工单量
                }
                else
                {
                    // fromEnventName is shared by all categories and reassigned before each use,
                    // so each category block has to read it again before querying.
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    // The work-order counts are cumulative, not daily. They count orders reported
                    // strictly before the start of this day (上报时间 < date), so the entry for a day
                    // excludes that day's own reports. The same rule holds for all ten event
                    // categories below.
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    // The configured table name goes into the FROM clause as is, so the configured
                    // value must name a table this connection can query.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    // Failures here leave the field at "0" without setting statusCode or errMsg,
                    // unlike the online-time and pipeline queries.
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        // Each of the four counts fails on its own, so one day's four values can
                        // mix real counts with "0" defaults from failed queries.
                        obj.OrderAmountType1 = "0";
                    }
                    else
                    {
                        // Counts are kept as the text DBTool.ToString returns.
                        obj.OrderAmountType1 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    // Pending means 事件状态 '待处理' only.
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    // 事件状态 is read as it is now, and only 上报时间 is cut off at the day. If the
                    // report is run again later, an order that has since moved from 待处理 to 处理中
                    // shifts buckets on every earlier day's entry.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType1 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType1 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    // In progress covers both '处理中' and '待审核'.
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    // 待审核 is reported together with 处理中 rather than as a separate bucket.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType1 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType1 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    // Processed includes '无效' along with '已处理', so the three status counts can add
                    // up to the total only if no other statuses exist.
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    // Orders marked 无效 count as processed, so they do not appear as pending or in
                    // progress.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType1 = "0";
                    }
                    else
                    {
                        // This is the last Type1 field. The lookups below reuse fromEnventName and
                        // dt.
                        obj.ProcessedOrderAmountType1 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //第三方施工确认
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='第三方施工确认'";
                // The Type2 fields come from the table configured for 第三方施工确认. They use the same
                // four status buckets and the same cut-off before this day as Type1.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType2 = "0";//工单量
                    obj.PendingOrderAmountType2 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType2 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType2 = "0";//已处理工单量
                }
                else
                {
                    // This overwrites the Type1 table name, which is why every type reads
                    // fromEnventName again from its own lookup.
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType2 = "0";
                    }
                    else
                    {
                        // Each count is a single-row aggregate, so row 0 always holds the value
                        // when the query succeeds.
                        obj.OrderAmountType2 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType2 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType2 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    // In progress again means 处理中 or 待审核, the same as for the other event types.
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType2 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType2 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType2 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType2 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //故障上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='故障上报'";
                // The Type3 fields come from the table configured for 故障上报.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType3 = "0";//工单量
                    obj.PendingOrderAmountType3 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType3 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType3 = "0";//已处理工单量
                }
                else
                {
                    // If the configured value is blank, the statement has no table name, the query
                    // fails, and each Type3 count falls back to "0" without setting a status.
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType3 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType3 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType3 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType3 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType3 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType3 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType3 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType3 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //户内置换
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='户内置换'";
                // The Type4 fields come from the table configured for 户内置换.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType4 = "0";//工单量
                    obj.PendingOrderAmountType4 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType4 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType4 = "0";//已处理工单量
                }
                else
                {
                    // The cut-off stays 上报时间 before the start of this day, so the first entry of
                    // the range shows the orders reported before dateFrom.
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType4 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType4 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType4 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType4 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType4 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType4 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType4 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType4 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //碰接申请
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='碰接申请'";
                // The Type5 fields come from the table configured for 碰接申请.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType5 = "0";//工单量
                    obj.PendingOrderAmountType5 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType5 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType5 = "0";//已处理工单量
                }
                else
                {
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    // Soft-deleted orders are excluded in the same way as in the station total,
                    // with a NULL flag counting as kept.
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType5 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType5 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType5 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType5 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType5 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType5 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType5 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType5 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //险情上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='险情上报'";
                // The Type6 fields come from the table configured for 险情上报.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType6 = "0";//工单量
                    obj.PendingOrderAmountType6 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType6 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType6 = "0";//已处理工单量
                }
                else
                {
                    // Each type reads its own table name, so two types that point at the same
                    // configured table produce the same four counts.
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType6 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType6 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType6 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType6 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType6 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType6 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType6 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType6 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //隐患上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='隐患上报'";
                // The Type7 fields come from the table configured for 隐患上报, counted with the same
                // cumulative status rules as the other event types.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType7 = "0";//工单量
                    obj.PendingOrderAmountType7 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType7 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType7 = "0";//已处理工单量
                }
                else
                {
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType7 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType7 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType7 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType7 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType7 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType7 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType7 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType7 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //拆改移上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='拆改移上报'";
                // The Type8 fields come from the table configured for 拆改移上报.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType8 = "0";//工单量
                    obj.PendingOrderAmountType8 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType8 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType8 = "0";//已处理工单量
                }
                else
                {
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType8 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType8 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType8 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType8 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType8 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType8 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType8 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType8 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //其他上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='其他上报'";
                // The Type9 fields come from the table configured for 其他上报.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType9 = "0";//工单量
                    obj.PendingOrderAmountType9 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType9 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType9 = "0";//已处理工单量
                }
                else
                {
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType9 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType9 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType9 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType9 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType9 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType9 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType9 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType9 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //场站故障上报
                sql = "select 事件主表 from 工单事件配置表 where 事件名称='场站故障上报'";
                // The Type10 fields come from the table configured for 场站故障上报, the last of the ten
                // event types before the maintenance blocks.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.OrderAmountType10 = "0";//工单量
                    obj.PendingOrderAmountType10 = "0";//待处理工单量
                    obj.BeingProcessedOrderAmountType10 = "0";//处理中工单量
                    obj.ProcessedOrderAmountType10 = "0";//已处理工单量
                }
                else
                {
                    fromEnventName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                    sql = string.Format(@"select count(*) as 工单总量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}'", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.OrderAmountType10 = "0";
                    }
                    else
                    {
                        obj.OrderAmountType10 = DBTool.ToString(dt.Rows[0]["工单总量"]);
                    }
                    sql = string.Format(@"select count(*) as 待处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('待处理')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingOrderAmountType10 = "0";
                    }
                    else
                    {
                        obj.PendingOrderAmountType10 = DBTool.ToString(dt.Rows[0]["待处理工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 处理中工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('处理中','待审核')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.BeingProcessedOrderAmountType10 = "0";
                    }
                    else
                    {
                        obj.BeingProcessedOrderAmountType10 = DBTool.ToString(dt.Rows[0]["处理中工单量"]);
                    }
                    sql = string.Format(@"select count(*) as 已处理工单量 from {0} where (是否删除 !=1 or 是否删除 is null) and 上报时间 <'{1}' and 事件状态 in ('已处理','无效')", fromEnventName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedOrderAmountType10 = "0";
                    }
                    else
                    {
                        obj.ProcessedOrderAmountType10 = DBTool.ToString(dt.Rows[0]["已处理工单量"]);
                    }
                }

                //调压器养护
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='调压器养护'";
                // Maintenance businesses come next. Each configuration row names a ledger table
                // and a task table, and the Type1 fields use the pair configured for 调压器养护.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    // If the configuration is missing, all five fields for this type are "0",
                    // including the derived in-progress count.
                    obj.MachineAccountAmountType1 = "0";
                    obj.MachineTaskAmountType1 = "0";
                    obj.PendingAccountTaskAmountType1 = "0";
                    obj.BeingProcessTaskAmountType1 = "0";
                    obj.ProcessedTaskAmountType1 = "0";
                }
                else
                {
                    // Both names are read from the same row, so the ledger and task tables always
                    // come from one configuration entry.
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // The ledger count has no date condition, so every daily entry of the call
                    // carries the same value.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) and 状态 = '启用' and (所属站点 is not null or 所属站点 <> '')", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType1 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        // A count(*) without GROUP BY always returns one row, so this branch runs
                        // whenever the query succeeds.
                        obj.MachineAccountAmountType1 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // The total is every task joined to its plan with 是否存在=1, with no date limit.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    // The inner join puts each task next to the ledger row whose ID equals its
                    // 计划ID, so a task whose 计划ID matches no ledger row is not counted.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType1 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType1 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    // Pending dispatch covers '未审核', '待审核' and '待分派'.
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('未审核','待审核','待分派') 
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    // Pending has no date limit, like the total, so a task still waiting now is
                    // counted as pending on every day of the range.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType1 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType1 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // Completed includes '退单' and is limited to 完成时间 before the start of this day.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName, date.ToString());
                    // Completed is the only task count tied to the day. The condition 完成时间 < date
                    // leaves out tasks finished on the day itself.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType1 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType1 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // In-progress is derived rather than queried: total minus pending minus
                    // completed. For example, 10 - 3 - 5 gives 2. The three operands must already
                    // hold numeric strings, because Convert.ToInt32 parses them. Only completed
                    // tasks are limited by 完成时间 < date, while total and pending count all tasks up
                    // to now, so the three numbers do not share one cut-off.
                    obj.BeingProcessTaskAmountType1 = (Convert.ToInt32(obj.MachineTaskAmountType1) - Convert.ToInt32(obj.PendingAccountTaskAmountType1) - Convert.ToInt32(obj.ProcessedTaskAmountType1)).ToString();
                }

                //阀门养护、
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='阀门养护'";
                // For 阀门养护 the configuration must return exactly one row. With two or more rows,
                // neither branch runs and the five Type2 fields keep whatever the new object
                // started with, whereas Type1 takes the first row.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType2 = "0";
                    obj.MachineTaskAmountType2 = "0";
                    obj.PendingAccountTaskAmountType2 = "0";
                    obj.BeingProcessTaskAmountType2 = "0";
                    obj.ProcessedTaskAmountType2 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // The ledger rule is the same as for 调压器养护: not deleted, 状态 启用, and the 所属站点
                    // condition.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) and 状态 = '启用' and (所属站点 is not null or 所属站点 <> '')", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType2 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType2 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // The total has neither a status filter nor a date filter.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType2 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType2 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    // The pending statuses do not overlap the completed ones, so no task falls
                    // into both buckets.
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('未审核','待审核','待分派')
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType2 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType2 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // For valves, as for regulators, 退单 counts as completed.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType2 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType2 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // Because the pending and completed buckets are disjoint and both lie inside
                    // the total, the result is never negative. A task finished on or after this
                    // day's start stays in the total but not in completed, so earlier days'
                    // entries count it as in progress.
                    obj.BeingProcessTaskAmountType2 = (Convert.ToInt32(obj.MachineTaskAmountType2) - Convert.ToInt32(obj.PendingAccountTaskAmountType2) - Convert.ToInt32(obj.ProcessedTaskAmountType2)).ToString();
                }

                //工商户安检
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='工商户安检'";
                // Type3 uses the pair configured for 工商户安检 and again needs exactly one
                // configuration row.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType3 = "0";
                    obj.MachineTaskAmountType3 = "0";
                    obj.PendingAccountTaskAmountType3 = "0";
                    obj.BeingProcessTaskAmountType3 = "0";
                    obj.ProcessedTaskAmountType3 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // This ledger counts accounts whose 用气状态 is '在用' or '临时封堵', instead of
                    // filtering on 状态 = '启用' as the regulator and valve blocks do.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) and 用气状态 in ('在用','临时封堵') and (所属站点 is not null or 所属站点 <> '')", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType3 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType3 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // The total counts every existing task joined to its plan, whatever its
                    // status.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType3 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType3 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    // Pending uses the same three statuses as the other maintenance types.
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('未审核','待审核','待分派') 
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType3 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType3 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // For 工商户安检, only 审核状态 '已完成' with 是否完成 = 1 counts as completed. '退单' is not
                    // included here, unlike the other maintenance types.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 = '已完成' and 是否完成 = 1 and 完成时间 < '{2}'
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType3 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType3 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // A task with 审核状态 退单, or one marked 已完成 whose 是否完成 is not 1, is in the total
                    // but neither pending nor completed here, so this derived figure counts it as
                    // in progress.
                    obj.BeingProcessTaskAmountType3 = (Convert.ToInt32(obj.MachineTaskAmountType3) - Convert.ToInt32(obj.PendingAccountTaskAmountType3) - Convert.ToInt32(obj.ProcessedTaskAmountType3)).ToString();
                }

                //工商户表具检定
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='工商户表具检定'";
                // Type4 uses the pair configured for 工商户表具检定.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType4 = "0";
                    obj.MachineTaskAmountType4 = "0";
                    obj.PendingAccountTaskAmountType4 = "0";
                    obj.BeingProcessTaskAmountType4 = "0";
                    obj.ProcessedTaskAmountType4 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // This ledger has no status filter; only deletion and 所属站点 restrict it.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) and (所属站点 is not null or 所属站点 <> '')", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType4 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType4 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // The total and pending queries still join on 计划ID and apply the 所属站点
                    // conditions, as in the blocks above.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType4 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType4 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('未审核','待审核','待分派')
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType4 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType4 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // Completed needs 是否完成 = 1 on top of the status list and the date, so a 退单
                    // task counts as completed only if it is also marked finished.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 是否完成=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'
                                          and ({0}.所属站点 is not null or {0}.所属站点 <> '')
                                          and ({1}.所属站点 is not null or {1}.所属站点 <> '')", machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType4 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType4 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // For example, a total of 10 with 2 pending and 5 completed before this day
                    // gives 3. Any task marked completed without 是否完成 = 1 is part of those 3.
                    obj.BeingProcessTaskAmountType4 = (Convert.ToInt32(obj.MachineTaskAmountType4) - Convert.ToInt32(obj.PendingAccountTaskAmountType4) - Convert.ToInt32(obj.ProcessedTaskAmountType4)).ToString();
                }

                //场站设备
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='场站设备'";
                // Type5 uses the pair configured for 场站设备. From here on, the ledger and task
                // queries drop the 所属站点 conditions.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType5 = "0";
                    obj.MachineTaskAmountType5 = "0";
                    obj.PendingAccountTaskAmountType5 = "0";
                    obj.BeingProcessTaskAmountType5 = "0";
                    obj.ProcessedTaskAmountType5 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // The station-equipment ledger filters only on the deletion flag.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null)", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType5 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType5 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // Station-equipment tasks join to the ledger on 设备ID rather than 计划ID, and a
                    // NULL 是否存在 counts as existing. The 所属站点 conditions used by the earlier blocks
                    // are not applied here.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType5 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType5 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    // Pending uses the same 设备ID join and existence rule as the total, so it stays
                    // a subset of the total.
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) and 审核状态 in ('未审核','待审核','待分派') ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType5 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType5 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // Completed also needs 是否完成 = 1 and the cut-off before this day.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) and 是否完成=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'",
                        machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType5 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType5 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // The derived count follows the same subtraction, over tasks matched by 设备ID.
                    obj.BeingProcessTaskAmountType5 = (Convert.ToInt32(obj.MachineTaskAmountType5) - Convert.ToInt32(obj.PendingAccountTaskAmountType5) - Convert.ToInt32(obj.ProcessedTaskAmountType5)).ToString();
                }

                //场站设备检定
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='场站设备检定'";
                // Type6 uses the pair configured for 场站设备检定, with the same rules as 场站设备: a ledger
                // filtered only on deletion, a 设备ID join, and a NULL 是否存在 counted as existing.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType6 = "0";
                    obj.MachineTaskAmountType6 = "0";
                    obj.PendingAccountTaskAmountType6 = "0";
                    obj.BeingProcessTaskAmountType6 = "0";
                    obj.ProcessedTaskAmountType6 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) ", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType6 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType6 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // A task whose 设备ID matches no ledger row is left out of every count for this
                    // type.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType6 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType6 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) and 审核状态 in ('未审核','待审核','待分派') ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType6 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType6 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // As for 场站设备, a completed task needs both a completed status and 是否完成 = 1.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.设备ID={1}.ID where (是否存在=1 or 是否存在 is null) and 是否完成=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'",
                        machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType6 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType6 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // The derived figure is computed only when the configuration lookup returned
                    // exactly one row.
                    obj.BeingProcessTaskAmountType6 = (Convert.ToInt32(obj.MachineTaskAmountType6) - Convert.ToInt32(obj.PendingAccountTaskAmountType6) - Convert.ToInt32(obj.ProcessedTaskAmountType6)).ToString();
                }

                //阴极保护桩检测
                sql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称='阴极保护桩检测'";
                // Type7 uses the pair configured for 阴极保护桩检测, the last maintenance business.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (!(null != dt && error == "" && dt.Rows.Count > 0))
                {
                    obj.MachineAccountAmountType7 = "0";
                    obj.MachineTaskAmountType7 = "0";
                    obj.PendingAccountTaskAmountType7 = "0";
                    obj.BeingProcessTaskAmountType7 = "0";
                    obj.ProcessedTaskAmountType7 = "0";
                }
                else if (dt.Rows.Count == 1)
                {
                    machineAccountTableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);
                    machineTaskTableName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
                    // The 阴极保护桩检测 ledger requires 状态 = '启用' but has no 所属站点 condition.
                    sql = string.Format(@"select count(*) as 台账数 from {0} where (是否删除 !=1 or 是否删除 is null) and 状态 = '启用'", machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineAccountAmountType7 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.MachineAccountAmountType7 = DBTool.ToString(dt.Rows[0]["台账数"]);
                    }
                    // For 阴极保护桩检测, the task join goes back to 计划ID, and 是否存在 must be exactly 1. No
                    // 所属站点 condition is applied.
                    sql = string.Format(@"select count(*) as 养护任务总数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.MachineTaskAmountType7 = "0";
                    }
                    else
                    {
                        obj.MachineTaskAmountType7 = DBTool.ToString(dt.Rows[0]["养护任务总数"]);
                    }
                    // Pending joins on 计划ID and requires 是否存在 = 1, matching this type's total.
                    sql = string.Format(@"select count(*) as 待分派任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 审核状态 in ('未审核','待审核','待分派') ", machineTaskTableName, machineAccountTableName);
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.PendingAccountTaskAmountType7 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.PendingAccountTaskAmountType7 = DBTool.ToString(dt.Rows[0]["待分派任务数"]);
                    }
                    // Completed requires 是否存在 = 1, 是否完成 = 1, a 已完成 or 退单 status and a 完成时间 before
                    // this day.
                    sql = string.Format(@"select count(*) as 已完成任务数 from {0} join {1} on {0}.计划ID={1}.ID where 是否存在=1 and 是否完成=1 and 审核状态 in ('已完成','退单') and 完成时间 < '{2}'",
                        machineTaskTableName, machineAccountTableName, date.ToString());
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (!(null != dt && error == "" && dt.Rows.Count > 0))
                    {
                        obj.ProcessedTaskAmountType7 = "0";
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        obj.ProcessedTaskAmountType7 = DBTool.ToString(dt.Rows[0]["已完成任务数"]);
                    }
                    // Once this figure is set, the day's entry is complete and is added to the
                    // list.
                    obj.BeingProcessTaskAmountType7 = (Convert.ToInt32(obj.MachineTaskAmountType7) - Convert.ToInt32(obj.PendingAccountTaskAmountType7) - Convert.ToInt32(obj.ProcessedTaskAmountType7)).ToString();
                }
                // One entry is added per day, in date order starting at dateFrom.
                list.Add(obj);
            }


            // The list is returned even when statusCode was set to "1003". Callers should check
            // say before relying on every figure.
            result.getMe = list;
            // When dateFrom parses and days is positive, getMe holds exactly days entries in date
            // order. Otherwise it holds none.
            return result;
        }

    }
}
