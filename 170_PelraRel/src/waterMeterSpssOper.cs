/*
 * Produces statistics on water-meter installation work orders by running SQL Server queries
 * through DatabaseHelper and reshaping the rows for callers. Every public method first builds a
 * date window from a year or year-month string (swTime) and a statistics start day read from the
 * data dictionary, which defaults to 22. A start day above 15 makes each period begin in the
 * previous month or year. Results come back either as string lists (a JSON table, then the window
 * start and end) or as lists of per-month models followed by a totals model. Custom-date requests
 * are passed to the Zdy helpers, failures are reported through out strErrMsg instead of being
 * thrown, and SqlText and SqlName prepare values and identifiers before they are formatted into
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using PelraRel.Code.Model;

namespace PelraRel
{
    public partial class waterMeterSpssOper
    {
        /// <summary>
        /// 按装表负责人统计安装水表数
        /// </summary>
        public List<string> GetInstallWaterMeterSPSS(string swTime, string dateFrom, string dateTo, string flag,out string strStatusCode,out string strErrMsg)
        {
            // Status starts as the success code; only an unrecognised flag changes it, and query
            // failures leave it at 0000 with just a message set.
            strStatusCode = "0000";
            strErrMsg = "";
            List<string> list = new List<string>();
            string sql = string.Empty;
            string strErr = string.Empty;
            string time_from;
            string time_to = string.Empty;
            // The start day arrives as text from the data dictionary entry; a blank value falls
            // back to 22, so periods then run from the 22nd to the 22nd.
            string dateForm = WorkFlowSupport.getDataDictValue("查询统计起始日");
            if (string.IsNullOrWhiteSpace(dateForm))
            {
                dateForm = "22";
            }
            // flag "1" takes the caller's dates trimmed, "0" builds a one-year window and "2" a
            // one-month window; any other flag returns null instead of a list, so callers must
            // test for null as well as for an empty list.
            if (flag == "1")
            {
                time_from = dateFrom.Trim();
                time_to = dateTo.Trim();
            }
            else if (flag == "0")
            {
                // A start day above 15 starts the year in December of the year before: swTime
                // "2023" with day 22 gives 2022-12-22, and time_to is one year later. A day of 15
                // or less starts in January of swTime, e.g. day 10 gives 2023-01-10.
                time_from = DBTool.ToInt(dateForm) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-12-" + dateForm).AddYears(-1), "yyy-MM-dd") : swTime + "-01-" + dateForm;
                time_to = DBTool.ToDateString(Convert.ToDateTime(time_from).AddYears(1));
            }
            else if (flag == "2")
            {
                // Here swTime is a year-month such as "2023-05": day 22 moves back one month to
                // 2023-04-22, day 10 keeps 2023-05-10, and the end is one month after the start.
                time_from = DBTool.ToInt(dateForm) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + dateForm).AddMonths(-1), "yyy-MM-dd") : swTime + "-" + dateForm;
                time_to = DBTool.ToDateString(Convert.ToDateTime(time_from).AddMonths(1));
            }
            else
            {
                strStatusCode = "1004";
                strErrMsg = "EX1004 : 参数传输有误！";
                return null;
            }

            // Counts meters with status 已安装 per non-null installer whose install date lies in the
            // window. BETWEEN includes both bounds, and both bounds pass through SqlText before
            // being placed inside quotes.
            sql = string.Format(@"select  装表负责人,count(*) 安装水表数 from  [户表报装用户水表表] 
                where  装表日期 between '{0}' and  '{1}'   and 装表负责人 is not null and  装表状态 ='已安装'  group by 装表负责人", SqlText(time_from), SqlText(time_to));
            try
            {
                // An empty or null result is turned into an exception so that the catch below
                // reports "no data" through strErrMsg while the caller receives an empty list, not
                // null.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到数据");
                }
                // On success the list always holds three strings in fixed positions: the JSON
                // table, the window start, and the window end as yyyy-MM-dd. Callers read them by
                // index.
                string result = dt.ToJson();
                list.Add(result);
                list.Add(time_from);
                list.Add(DBTool.ToDateString(Convert.ToDateTime(time_to), "yyyy-MM-dd"));

            }
            catch (Exception ex)
            {
                // The exception text replaces any message ExecuteDataTable wrote to strErrMsg;
                // list is still empty at this point because the three entries are added only after
                // the check passes.
                strErrMsg = ex.Message;
            }
            return list;

        }

        /// <summary>
        /// 工程科节点
        /// </summary>
        public List<EngineeringDepSpssModel> GetEngineeringDepSpss(string swTime, string dateFrom, string dateTo, string flag, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<EngineeringDepSpssModel> list = new List<EngineeringDepSpssModel>();
            string sql = string.Empty;
            string strErr = string.Empty;
            string time_from;
            string time_to = string.Empty;
            string dateForm = WorkFlowSupport.getDataDictValue("查询统计起始日");
            if (string.IsNullOrWhiteSpace(dateForm))
            {
                dateForm = "22";
            }
            // Here the custom-range flag is the text 自定义日期, not "1". That path skips swTime and
            // the start day and returns the single aggregate row from ZdyEngineeringDepSpssModel,
            // with no monthly rows.
            if (flag == "自定义日期")
            {
                time_from = dateFrom;
                time_to = dateTo;
                return list = ZdyEngineeringDepSpssModel(time_from, time_to, out strErrMsg);
            }
            //一年
            else
            {
                // Builds the year window with full timestamps: day 22 with swTime 2023 gives
                // 2022-12-22 00:00:00 to 2023-12-22 00:00:00; day 10 gives 2023-01-10 to
                // 2024-01-10.
                if (DBTool.ToInt(dateForm) > 15)
                {
                    time_from = Convert.ToDateTime(swTime + "-12-" + dateForm).AddYears(-1).ToString("yyyy-MM-dd HH:mm:ss");
                    time_to = Convert.ToDateTime(swTime + "-12-" + dateForm).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    time_from = swTime + "-01-" + dateForm;
                    time_to = Convert.ToDateTime(swTime + "-01-" + dateForm).AddYears(1).ToString("yyyy-MM-dd HH:mm:ss");
                }
                // Keeps surveys whose work order has a workflow state with 是否结束 of 0 or 1, a
                // FLOW_CASEINFO row with 历史标志 not 16, and an application whose 事件状态 is not 注销. The
                // range is half-open (>= from, < to), and year, month and day are returned
                // separately so the loop below can reassign months.
                sql = string.Format(@"select DATEPART(year,勘察时间) 年份,DATEPART(month,勘察时间) 月份, DATEPART(DAY,勘察时间) 天, t2.业务性质,t3.工程预算造价,t3.用水押金,t3.消防预付款 from 户表报装勘察设计表 t1 
                        join 工单流程状态表 t4 on t1.工单编号 = t4.工单编号 and (t4.是否结束 = 0 or t4.是否结束 = 1)
                        join FLOW_CASEINFO t5 on t5.案件编号 = t4.工单编号  and t5.历史标志 <> 16
                        left join [户表报装申请] t2
                        on t1.工单编号 = t2.工单编号
                        left join [户表报装预算表] t3
                        on t1.工单编号 = t3.工单编号
                        where t2.事件状态 <> '注销' and  t1.勘察时间 >= '{0}' and t1.勘察时间 <'{1}' order  by t1.勘察时间", time_from, time_to);
                try
                {

                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                    // Moves each survey made on or after the start day into the next statistics
                    // month. With day 22, a survey on 03-22 becomes month 4, one on 03-21 stays
                    // month 3, and one on 12-25 gives (12+1)%13 = 0, which is mapped to month 1.
                    foreach (DataRow dtmodel in dt.Rows)
                    {
                        if (DBTool.ToInt(dateForm) <= DBTool.ToInt(dtmodel["天"]))
                        {
                            if ((DBTool.ToInt(dtmodel["月份"]) + 1) % 13 == 0)
                            {
                                dtmodel["月份"] = "1";
                            }
                            else
                            {
                                dtmodel["月份"] = ((DBTool.ToInt(dtmodel["月份"]) + 1) % 13).ToString();
                            }

                        }
                    }
                    // The empty check runs after the month loop; an empty table throws into the
                    // catch, so the caller gets an empty list with the message.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new Exception("未查询到数据");
                    }
                    // Gathers the distinct month numbers present, so months with no surveys can be
                    // filled with zero rows instead of being left out.
                    List<int> mintlist = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!mintlist.Contains(Convert.ToInt32(dr["月份"])))
                        {
                            mintlist.Add(Convert.ToInt32(dr["月份"]));
                        }
                    }
                    // Always emits exactly twelve month rows, 1月 to 12月. Each row sums every
                    // survey in its month: 单位用户 counts as a unit-customer survey, and any other
                    // business type, null included, counts as an individual survey.
                    for (int i = 1; i <= 12; i++)
                    {
                        EngineeringDepSpssModel enModel = new EngineeringDepSpssModel();
                        if (mintlist.Contains(i))
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (Convert.ToInt32(dt.Rows[j]["月份"]) == i)
                                {
                                    enModel.月份 = i + "月";
                                    if (dt.Rows[j]["业务性质"].ToString() == "单位用户")
                                    {
                                        enModel.单位户勘察++;
                                    }
                                    else
                                    {
                                        enModel.散户勘察++;
                                    }
                                    // The fire prepayment and the water deposit are each rounded
                                    // to two decimals per survey before being added; the budget
                                    // cost is added raw and rounded once per month further down.
                                    enModel.消防预付款 += Math.Round(dt.Rows[j]["消防预付款"].ToFloat(), 2);
                                    enModel.用水押金 += Math.Round(dt.Rows[j]["用水押金"].ToFloat(), 2);
                                    enModel.工程预算造价 += dt.Rows[j]["工程预算造价"].ToFloat();
                                }
                            }

                        }
                        else
                        {
                            enModel.月份 = i + "月";
                            enModel.单位户勘察 = 0;
                            enModel.散户勘察 = 0;
                            enModel.消防预付款 = 0;
                            enModel.用水押金 = 0;
                            enModel.工程预算造价 = 0;
                        }
                        // Every month row carries the same period label, "start 至 end" in
                        // yyyy-MM-dd, taken from the window and not from the survey dates.
                        enModel.年份.年份 = (DBTool.ToDateString(Convert.ToDateTime(time_from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_to), "yyyy-MM-dd"));
                        enModel.工程预算造价 = Math.Round(enModel.工程预算造价, 2);
                        list.Add(enModel);

                    }

                }
                catch (Exception ex)
                {
                    // A failure partway through returns whatever month rows were built so far,
                    // without the totals row.
                    strErrMsg = ex.Message;
                    return list;
                }
                // Appends a thirteenth row whose count sub-object holds the year's totals and
                // whose period label matches the month rows. Callers should treat the last element
                // as the total, not as a month.
                var countModel = new EngineeringDepSpssModel();
                for (int k = 0; k < list.Count; k++)
                {
                    countModel.年份.年份 = (DBTool.ToDateString(Convert.ToDateTime(time_from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_to), "yyyy-MM-dd"));
                    countModel.count.单位户勘察合计 += list[k].单位户勘察;
                    countModel.count.工程预算造价合计 += list[k].工程预算造价;
                    countModel.count.散户勘察合计 += list[k].散户勘察;
                    countModel.count.消防预付款合计 += Math.Round(list[k].消防预付款, 2);
                    countModel.count.用水押金合计 += Math.Round(list[k].用水押金, 2);
                }
                countModel.count.工程预算造价合计 = Math.Round(countModel.count.工程预算造价合计, 2);
                list.Add(countModel);
                return list;
            }
        }

        /// <summary>
        /// 自定义日期查询勘察设计数
        /// </summary>
        public List<EngineeringDepSpssModel> ZdyEngineeringDepSpssModel(string from, string to, out string errMsg)
        {
            // Sums every survey whose time lies between from and to, both ends included, into one
            // model. Unlike the yearly query it has no workflow-state, case-history or
            // cancellation filter, and no start-day month shift.
            string sql = "";
            errMsg = "";
            List<EngineeringDepSpssModel> list = new List<EngineeringDepSpssModel>();
            sql = string.Format(@"select   DATEPART (month,勘察时间) 月份,t2.业务性质,t3.工程预算造价,t3.用水押金,t3.消防预付款 from  [户表报装勘察设计表] t1 
                        left join [户表报装申请] t2
                        on t1.工单编号 = t2.工单编号
                        left join [户表报装预算表] t3
                        on t1.工单编号 = t3.工单编号
                        where  t1.勘察时间 between  '{0}' and '{1}' order  by t1.勘察时间", SqlText(from), SqlText(to));
            try
            {
                // This overload returns no error text; if dt is null, the dt.Rows access throws,
                // and the catch reports that through errMsg.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Each row is visited once under its own month, so the nested loops give the same
                // totals as a plain sum over all rows; the month list only sets the order.
                List<int> mintlist = new List<int>();
                foreach (DataRow dr in dt.Rows)
                {
                    if (!mintlist.Contains(Convert.ToInt32(dr["月份"])))
                    {
                        mintlist.Add(Convert.ToInt32(dr["月份"]));
                    }
                }
                // The single model gets only the period label and the count totals, with no 月份. An
                // empty result still returns one row, with zero totals and no error.
                var engineeringDepSpssModel = new EngineeringDepSpssModel();
                engineeringDepSpssModel.年份.年份 = (DBTool.ToDateString(Convert.ToDateTime(from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(to), "yyyy-MM-dd"));
                for (int i = 0; i < mintlist.Count; i++)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (mintlist[i] == DBTool.ToInt(dt.Rows[j]["月份"]))
                        {
                            if (dt.Rows[j]["业务性质"].ToString() == "单位用户")
                            {
                                engineeringDepSpssModel.count.单位户勘察合计++;
                            }
                            else
                            {
                                engineeringDepSpssModel.count.散户勘察合计++;
                            }
                            // Budget cost is summed unrounded, while the fire prepayment and water
                            // deposit are rounded to two decimals per row, matching the yearly
                            // method.
                            engineeringDepSpssModel.count.工程预算造价合计 += dt.Rows[j]["工程预算造价"].ToFloat();
                            engineeringDepSpssModel.count.消防预付款合计 += Math.Round(dt.Rows[j]["消防预付款"].ToFloat(), 2);
                            engineeringDepSpssModel.count.用水押金合计 += Math.Round(dt.Rows[j]["用水押金"].ToFloat(), 2);

                        }
                    }
                }
                list.Add(engineeringDepSpssModel);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return list;
            }
            return list;
        }

        /// <summary>
        /// 项目业务核算
        /// </summary>
        public List<ProjectAccountSPSSModel> GetProjectAccountSPSS(string swTime, string dateFrom, string dateTo, string flag, string bizName, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<ProjectAccountSPSSModel> list = new List<ProjectAccountSPSSModel>();
            string sql = string.Empty;
            string strErr = string.Empty;
            string time_from, time_to;
            string tableName = string.Empty;
            // bizName picks the table of reports to count: 工程施工 uses the construction-process
            // table and 监理上报 the supervision table. Any other value leaves tableName empty.
            if (bizName == "工程施工")
            {
                tableName = "户表报装施工过程表";
            }
            else if (bizName == "监理上报")
            {
                tableName = "户表报装施工监管表";
            }
            string dateForm = WorkFlowSupport.getDataDictValue("查询统计起始日");
            if (string.IsNullOrWhiteSpace(dateForm))
            {
                dateForm = "22";
            }
            // The 自定义日期 flag sends the request to ZdyProjectAccountSPSS, which returns one
            // aggregate row with calendar months and no start-day shift.
            if (flag == "自定义日期")
            {
                time_from = dateFrom;
                time_to = dateTo;
                return list = ZdyProjectAccountSPSS(time_from, time_to, tableName, out strErrMsg);
            }
            else
            {
                // The year window always runs from December of the previous year, whatever the
                // start day: swTime "2023" with day 22 gives 2022-12-22 00:00:00 to 2023-12-22
                // 00:00:00. A non-numeric swTime throws here, outside the try block.
                time_from = Convert.ToInt32(swTime) - 1 + "-12-" + dateForm + " 00:00:00";
                time_to = swTime + "-12-" + Convert.ToInt32(dateForm) + " 00:00:00";
                // The innermost select splits each report time into year, month and day. A report
                // on or after the start day moves to the next month, and December moves to month 1
                // of the next year. x1 counts report records per year and month by business type.
                // x2 first groups by work order, so an order with several reports in a month
                // counts once, which gives the order counts. The two halves are joined on month.
                sql = string.Format(@"SELECT
	                            x1.*, x2.单位户上报工单数,
	                            x2.散户上报工单数,
	                            x2.工单数合计
                            FROM
	                            (
		                            SELECT
			                            年份,
			                            月份,
			                            SUM (
				                            CASE 业务性质
				                            WHEN '单位用户' THEN
					                            1
				                            WHEN '散户' THEN
					                            0
				                            ELSE
					                            0
				                            END
			                            ) 单位户上报条数,
			                            SUM (
				                            CASE 业务性质
				                            WHEN '散户' THEN
					                            1
				                            WHEN '单位用户' THEN
					                            0
				                            ELSE
					                            0
				                            END
			                            ) 散户上报条数,
			                            SUM (
				                            CASE 业务性质
				                            WHEN '单位用户' THEN
					                            1
				                            WHEN '散户' THEN
					                            1
				                            ELSE
					                            0
				                            END
			                            ) 上报数合计
		                            FROM
			                            (
                                              select CASE when (月份=12 and 日期 >= {3}) then 年份+1 else 年份 end 年份 ,case when (月份=12 and 日期 >= {3}) then 1 when (月份<>12 and 日期 >= {3}) then 月份+1 else 月份 end 月份,日期,工单编号,业务性质 from(
				                            SELECT
					                            DATEPART(YEAR, t1.上报时间) 年份,
					                            DATEPART(MONTH, t1.上报时间) 月份,
                                                   DATEPART(DAY, t1.上报时间) 日期,
					                            t1.工单编号,
					                            t2.业务性质
				                            FROM
					                            {2} t1
				                            LEFT JOIN [户表报装申请] t2 ON t1.工单编号 = t2.工单编号
				                            WHERE
					                            t1.上报时间 >= '{0}'
				                            AND t1.上报时间 < '{1}'
                                               ) t
			                            ) t3
		                            GROUP BY
			                            年份,
			                            月份
	                            ) x1
                            LEFT JOIN (
	                            SELECT
		                            年份,
		                            月份,
		                            SUM (
			                            CASE 业务性质
			                            WHEN '单位用户' THEN
				                            1
			                            WHEN '散户' THEN
				                            0
			                            ELSE
				                            0
			                            END
		                            ) 单位户上报工单数,
		                            SUM (
			                            CASE 业务性质
			                            WHEN '散户' THEN
				                            1
			                            WHEN '单位用户' THEN
				                            0
			                            ELSE
				                            0
			                            END
		                            ) 散户上报工单数,
		                            SUM (
			                            CASE 业务性质
			                            WHEN '散户' THEN
				                            1
			                            WHEN '单位用户' THEN
				                            1
			                            ELSE
				                            0
			                            END
		                            ) 工单数合计
	                            FROM
		                            (
			                            SELECT
				                            年份,
				                            月份,
				                            工单编号,
				                            业务性质
			                            FROM
				                            (
                                                   select CASE when (月份=12 and 日期 >= {3}) then 年份+1 else 年份 end 年份 ,case when (月份=12 and 日期 >= {3}) then 1 when (月份<>12 and 日期 >= {3}) then 月份+1 else 月份 end 月份,日期,工单编号,业务性质 from(
					                            SELECT
						                            DATEPART(YEAR, t1.上报时间) 年份,
						                            DATEPART(MONTH, t1.上报时间) 月份,
                                                        DATEPART(DAY, t1.上报时间) 日期,
						                            t1.工单编号,
						                            t2.业务性质
					                            FROM
						                            {2} t1
					                            LEFT JOIN [户表报装申请] t2 ON t1.工单编号 = t2.工单编号
					                            WHERE
						                            t1.上报时间 >= '{0}'
					                            AND t1.上报时间 < '{1}'
                                                   )t
				                            ) t3
			                            GROUP BY
				                            年份,
				                            月份,
				                            工单编号,
				                            业务性质
		                            ) t4
	                            GROUP BY
		                            年份,
		                            月份
                            ) x2 ON x1.月份 = x2.月份", time_from, time_to, tableName, DBTool.ToInt(dateForm));
                try
                {

                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                    // After the SQL shift, any December row whose year is not swTime is relabelled
                    // month 1, so it falls into the first statistics month.
                    foreach (DataRow dtmodel in dt.Rows)
                    {
                        if (dtmodel["年份"].ToString() != swTime && dtmodel["月份"].ToString() == "12")
                        {
                            dtmodel["月份"] = "1";
                        }
                    }
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new Exception("未查询到数据");
                    }
                    // Collects the distinct month numbers so that months with no reports get zero
                    // rows.
                    List<int> mintlist = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!mintlist.Contains(Convert.ToInt32(dr["月份"])))
                        {
                            mintlist.Add(Convert.ToInt32(dr["月份"]));
                        }
                    }
                    // Always emits twelve month rows. Values are assigned, not added, from
                    // matching rows, so if two result rows share a month (for example from
                    // different years), the last one read wins.
                    for (int i = 1; i <= 12; i++)
                    {
                        ProjectAccountSPSSModel paModdel = new ProjectAccountSPSSModel();
                        if (mintlist.Contains(i))
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (Convert.ToInt32(dt.Rows[j]["月份"]) == i)
                                {
                                    paModdel.月份 = i + "月";
                                    paModdel.单位户上报条数 = DBTool.ToInt(dt.Rows[j]["单位户上报条数"]);
                                    paModdel.散户上报条数 = DBTool.ToInt(dt.Rows[j]["散户上报条数"]);
                                    paModdel.上报条数_单月合计 = DBTool.ToInt(dt.Rows[j]["上报数合计"]);
                                    paModdel.单位户上报工单数 = DBTool.ToInt(dt.Rows[j]["单位户上报工单数"]);
                                    paModdel.散户上报工单数 = DBTool.ToInt(dt.Rows[j]["散户上报工单数"]);
                                    paModdel.上报工单数_单月合计 = DBTool.ToInt(dt.Rows[j]["工单数合计"]);
                                }
                            }

                        }
                        else
                        {
                            paModdel.月份 = i + "月";
                            paModdel.单位户上报条数 = 0;
                            paModdel.散户上报条数 = 0;
                            paModdel.上报条数_单月合计 = 0;
                            paModdel.单位户上报工单数 = 0;
                            paModdel.散户上报工单数 = 0;
                            paModdel.上报工单数_单月合计 = 0;
                        }
                        // All twelve rows carry the same "start 至 end" label built from the
                        // window.
                        paModdel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_to), "yyyy-MM-dd");
                        list.Add(paModdel);

                    }
                }
                catch (Exception ex)
                {
                    strErrMsg = ex.Message;
                    return list;
                }
                // The totals row fills only the _年度合计 fields plus the period label and leaves its
                // monthly fields and 月份 at their defaults; it is always the last element.
                var countModel = new ProjectAccountSPSSModel();
                for (int k = 0; k < list.Count; k++)
                {
                    countModel.单位户上报条数_年度合计 += list[k].单位户上报条数;
                    countModel.散户上报条数_年度合计 += list[k].散户上报条数;
                    countModel.上报数合计_年度合计 += list[k].上报条数_单月合计;
                    countModel.单位户上报工单数_年度合计 += list[k].单位户上报工单数;
                    countModel.散户上报工单数_年度合计 += list[k].散户上报工单数;
                    countModel.工单数合计_年度合计 += list[k].上报工单数_单月合计;
                }
                countModel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_to), "yyyy-MM-dd");
                list.Add(countModel);
                return list;
            }
        }

        /// <summary>
        /// 自定义日期项目业务核算
        /// </summary>
        public List<ProjectAccountSPSSModel> ZdyProjectAccountSPSS(string from, string to, string tableName, out string errMsg)
        {
            // Uses the same two-level count as the yearly query, records per month and distinct
            // work orders per month, but groups by calendar month only and takes reports between
            // from and to inclusive. The dates are escaped with SqlText and the table name is
            // bracketed with SqlName.
            string sql = "";
            errMsg = "";
            List<ProjectAccountSPSSModel> list = new List<ProjectAccountSPSSModel>();

            sql = string.Format(@"select x1.*,x2.单位户上报工单数,x2.散户上报工单数,x2.工单数合计 from (select 月份,sum(case 业务性质 when '单位用户' then 1 when '散户' then 0 else 0 end) 单位户上报条数,
                    sum(case 业务性质 when '散户' then 1 when '单位用户' then 0 else 0 end) 散户上报条数,sum(case 业务性质 when '单位用户' then 1 when '散户' then 1 else 0 end) 上报数合计 from (select DATEPART(MONTH,t1.上报时间) 月份,t1.工单编号,t2.业务性质
                      from  {2} t1 
                    left join [户表报装申请] t2
                    on t1.工单编号 = t2.工单编号  where  t1.上报时间 between '{0}' and '{1}' ) t3   group by 月份)x1
                    left join
                    (select 月份,sum(case 业务性质 when '单位用户' then 1 when '散户' then 0 else 0 end) 单位户上报工单数,
                    sum(case 业务性质 when '散户' then 1 when '单位用户' then 0 else 0 end) 散户上报工单数,sum(case 业务性质 when '散户' then 1 when '单位用户' then 1 else 0 end) 工单数合计 from (select 月份,工单编号,业务性质 from (select DATEPART(MONTH,t1.上报时间) 月份,t1.工单编号,t2.业务性质
                      from  {2} t1 
                    left join [户表报装申请] t2
                    on t1.工单编号 = t2.工单编号 where  t1.上报时间 between '{0}' and '{1}') t3   group by 月份,工单编号,业务性质) t4 group by 月份) x2
                    on x1.月份 = x2.月份", SqlText(from), SqlText(to), SqlName(tableName));
            try
            {
                // A null table makes the dt.Rows access throw; the catch turns that into errMsg
                // and returns the empty list.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                List<int> mintlist = new List<int>();
                foreach (DataRow dr in dt.Rows)
                {
                    if (!mintlist.Contains(Convert.ToInt32(dr["月份"])))
                    {
                        mintlist.Add(Convert.ToInt32(dr["月份"]));
                    }
                }
                // One model gathers every month's counts into its annual-total fields, so the
                // distinct-month loop affects only the order of addition and not the totals.
                var paModdel = new ProjectAccountSPSSModel();
                paModdel.日期 = DBTool.ToDateString(Convert.ToDateTime(from), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(to), "yyyy-MM-dd");
                for (int i = 0; i < mintlist.Count; i++)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (mintlist[i] == DBTool.ToInt(dt.Rows[j]["月份"]))
                        {
                            paModdel.单位户上报条数_年度合计 += DBTool.ToInt(dt.Rows[j]["单位户上报条数"]);
                            paModdel.散户上报条数_年度合计 += DBTool.ToInt(dt.Rows[j]["散户上报条数"]);
                            paModdel.上报数合计_年度合计 += DBTool.ToInt(dt.Rows[j]["上报数合计"]);
                            paModdel.单位户上报工单数_年度合计 += DBTool.ToInt(dt.Rows[j]["单位户上报工单数"]);
                            paModdel.散户上报工单数_年度合计 += DBTool.ToInt(dt.Rows[j]["散户上报工单数"]);
                            paModdel.工单数合计_年度合计 += DBTool.ToInt(dt.Rows[j]["工单数合计"]);
                        }
                    }
                }
                list.Add(paModdel);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return list;
            }
            return list;
        }

        /// <summary>
        /// 装表任务数查询
        /// </summary>
        public List<string> GetinstallWaterMeterTaskSpss(string swTime, string dateFrom, string dateTo, string flag, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<string> list = new List<string>();
            string sql = string.Empty;
            string strErr = string.Empty;
            // The dictionary value is turned into an integer here; a result of 0 falls back to day
            // 22.
            var dateForm = WorkFlowSupport.getDataDictValue("查询统计起始日").ToInt();
            if (dateForm == 0) dateForm = 22;
            var time_from = new DateTime();
            var time_to = new DateTime();
            // flag is read as a number: 0 gives a year window and 2 a month window. Every other
            // value, "1" included, uses the caller's dates, so no flag is rejected.
            if (flag.ToInt() == 0)
            {
                // The same arithmetic as the other methods, kept as DateTime values: day 22 with
                // swTime 2023 starts 2022-12-22 midnight and ends exactly one year later.
                time_from = dateForm > 15 ? Convert.ToDateTime(swTime + "-12-" + dateForm).AddYears(-1) : Convert.ToDateTime(swTime + "-01-" + dateForm);
                time_to = time_from.AddYears(1);
            }
            else if (flag.ToInt() == 2)
            {
                time_from = dateForm > 15 ? Convert.ToDateTime(swTime + "-" + dateForm).AddMonths(-1) : Convert.ToDateTime(swTime + "-" + dateForm);
                time_to = time_from.AddMonths(1);
            }
            else
            {
                // Custom dates are parsed directly. An end with no time part is moved to 23:59:59
                // of that day so the whole end day is included; an end that carries a time is kept
                // as given.
                time_from = Convert.ToDateTime(dateFrom);
                time_to = Convert.ToDateTime(dateTo);
                if (time_to.TimeOfDay == TimeSpan.Zero) time_to = time_to.AddDays(1).AddSeconds(-1);
            }
            // Lists meters whose install-notice submission time falls in the window, an inclusive
            // BETWEEN with the start at midnight and the end with its full time. The application
            // row is reached through the workflow table's 事件编号, not through 工单编号.
            sql = string.Format(@"select t1.档案编号,t2.施工队,t1.安装水表口径 水表口径,t1.用户名称,t1.用户地址,t1.用户移动电话 联系电话,t1.用水性质,t2.申报业务类型 ,t1.装表通知提交时间 操作时间 from [户表报装用户水表表] t1
                          left join dbo.工单流程状态表 t3 on t1.工单编号=t3.工单编号  
                          left  join [户表报装申请] t2 on t2.事件编号=t3.事件编号
	                      where t1.装表通知提交时间 between  '{0}'  and  '{1}'  ", time_from.ToDateString("yyyy-MM-dd"), time_to.ToString("yyyy-MM-dd HH:mm:ss"));
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                // No rows throws into the catch, which returns the empty list with the "no data"
                // message.
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到数据");
                }
                // The result has the same three-string layout as GetInstallWaterMeterSPSS: JSON,
                // start date, end date.
                string result = dt.ToJson();
                list.Add(result);
                list.Add(time_from.ToDateString("yyyy-MM-dd"));
                list.Add(time_to.ToDateString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return list;
            }
            return list;
        }

        /// <summary>
        /// 查询装表完成量
        /// </summary>
        public List<string> GetinstallWaterMeterCompleteSpss(string swTime, string dateFrom, string dateTo, string flag, string timeType, string bizType, string workTeam, string swMan, string userWaterType, string sortKey, string order, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<string> list = new List<string>();
            string sql = string.Empty;
            string strErr = string.Empty;
            string time_from, time_to;
            string dateForm = WorkFlowSupport.getDataDictValue("查询统计起始日");
            if (string.IsNullOrWhiteSpace(dateForm))
            {
                dateForm = "22";
            }
            // flag "1" pads the caller's dates to the start and end of their days, so both whole
            // days are included. "0" and "2" build year and month windows as above, and any other
            // flag returns null.
            if (flag == "1")
            {
                time_from = dateFrom.Trim() + " 00:00:00";
                time_to = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")
            {
                time_from = DBTool.ToInt(dateForm) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-12-" + dateForm).AddYears(-1), "yyy-MM-dd") : swTime + "-01-" + dateForm;
                time_to = DBTool.ToDateString(Convert.ToDateTime(time_from).AddYears(1));
            }
            else if (flag == "2")
            {
                time_from = DBTool.ToInt(dateForm) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + dateForm).AddMonths(-1), "yyy-MM-dd") : swTime + "-" + dateForm;
                time_to = DBTool.ToDateString(Convert.ToDateTime(time_from).AddMonths(1));
            }
            else
            {
                strStatusCode = "1004";
                strErrMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            // timeType names the meter-table date column that the window filters on; SqlName
            // brackets it, so it must match a column name exactly. The window bounds are
            // quote-escaped.
            sql = string.Format(@" select 档案编号,安装水表口径 水表口径,用户名称,用户地址,用户移动电话 联系电话,表身号,装表负责人 装表人员,t2.施工队,装表日期 装表时间,t2.申报业务类型,装表提交时间,装表审核提交时间  from [户表报装用户水表表] t1
              left join [户表报装申请] t2
              on t1.工单编号 = t2.工单编号
             where t1.{0} between '{1}' and '{2}'", SqlName(timeType), SqlText(time_from), SqlText(time_to));
            // Optional filters are added only for non-blank values: an exact team, an installer
            // matched by substring with LIKE, and an exact water-use type. Only quotes are
            // escaped, so % or _ in swMan still act as LIKE wildcards.
            if (!string.IsNullOrWhiteSpace(workTeam))
            {
                sql += string.Format(" and t2.施工队='{0}'", SqlText(workTeam));
            }
            if (!string.IsNullOrWhiteSpace(swMan))
            {
                sql += string.Format(" and t1.装表负责人 like '%{0}%'", SqlText(swMan));
            }
            if (!string.IsNullOrWhiteSpace(userWaterType))
            {
                sql += string.Format(" and t1.用水性质 ='{0}' ", SqlText(userWaterType));
            }
            // Whatever column timeType filters on, only meters that already have an install date
            // are listed.
            sql += " and t1.装表日期 is not NULL";
            // Sorting is applied only when both sortKey and order are given. order "1" sorts
            // ascending and any other value descending. Sort keys other than 档案编号 add 档案编号 as a
            // second key, so rows with equal values keep a fixed order.
            if (!string.IsNullOrWhiteSpace(order) && !string.IsNullOrWhiteSpace(sortKey))
            {
                if (sortKey != "档案编号")
                {
                    if (order == "1")
                    {
                        sql += string.Format("  order by t1.{0},t1.档案编号 ", SqlName(sortKey));
                    }
                    else
                    {
                        sql += string.Format("  order by t1.{0} desc,t1.档案编号 ", SqlName(sortKey));
                    }
                }
                else
                {
                    if (order == "1")
                    {
                        sql += string.Format("  order by t1.{0} ", SqlName(sortKey));
                    }
                    else
                    {
                        sql += string.Format("  order by t1.{0} desc ", SqlName(sortKey));
                    }
                }
            }
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("未查询到数据");
                }
                // The window bounds are parsed again and returned as yyyy-MM-dd after the JSON, in
                // the same three-element layout.
                string result = dt.ToJson();
                list.Add(result);
                list.Add(Convert.ToDateTime(time_from).ToDateString("yyyy-MM-dd"));
                list.Add(Convert.ToDateTime(time_to).ToDateString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return list;
            }
            return list;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one '...' literal in T-SQL, e.g.
        /// O'Neil becomes O''Neil. A null input returns null, which string.Format writes as empty
        /// text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in square brackets and doubles any ], so it is read as one delimited
        /// identifier: a]b becomes [a]]b]. A null or empty name is returned unchanged.
        /// </summary>
        private static string SqlName(string name)
        {
            return string.IsNullOrEmpty(name) ? name : "[" + name.Replace("]", "]]") + "]";
        }

    }
}
