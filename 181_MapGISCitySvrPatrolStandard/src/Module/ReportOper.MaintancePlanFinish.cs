/*
 * Builds two per-station maintenance reports for pressure regulators and valves and exports each
 * one to a spreadsheet. Each report method reads the device ledger table name and the task table
 * name from 设备养护配置表. It formats them, with the escaped dates, into grouped count subqueries and
 * left-joins those onto the station group list in one SQL statement. The returned rows become
 * per-station detail entries, and running integer sums give the totals and the total rates. Each
 * ...FromUrl method flattens that single summary into a DataTable with a trailing 合计 row for
 * ExportOper.Export2Excel, and each ...ExportUrl method wraps the returned string and status in a
 * ResultsEx.
 */
using Robot;
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using Peldavia.UGDB;
using Peldavia.CityWKFlow;
using Peldavia.CityWKFlow.WorkFlowBiz;
using MapGISCitySvr_Patrol_Standard.WebService;
using Peldavia.Comm.Model;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 设备维护计划完成统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.EquipmentMaintancePlanFinishSumInfo> GetEquipmentMaintancePlanFinishReport(string dateFrom, string dateTo)
        {
            // On a normal return, getMe holds exactly one summary item, added at the end; the
            // export method reads it as getMe[0].
            ResultsEx<Entity.EquipmentMaintancePlanFinishSumInfo> result = new ResultsEx<Entity.EquipmentMaintancePlanFinishSumInfo>();
            string errmsg = "";
            // Doubling single quotes makes a quote in the date text part of the quoted SQL literal
            // instead of ending it. A null date stays null, and string.Format inserts it as an
            // empty string, so the comparison becomes one against ''.
            dateFrom = dateFrom == null ? null : dateFrom.Replace("'", "''");
            dateTo = dateTo == null ? null : dateTo.Replace("'", "''");
            // 1.调压器保养
            // 1.1获取调压器台账表与调压器计划表
            string getDataSql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '调压器养护'";
            // Only the first row of this configuration lookup is read. Its two columns name the
            // tables that the following SQL uses, and they are formatted straight into the
            // statement text.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(getDataSql, out errmsg);
            // An empty lookup is handled like a query failure; errmsg can then be empty, so the
            // exception may carry no message.
            if (dt == null || errmsg != "" || dt.Rows.Count == 0)
            {
                throw new Exception(errmsg);
            }
            // A task counts as in range when it overlaps the dates: its 结束时间 is not before
            // dateFrom and its 开始时间 is not after dateTo. For example, a task running from day 1 to
            // day 31 is counted for a range from day 15 to day 45.
            string yqqTaskTable = dt.Rows[0]["设备任务表"].ToString();
            // In the queries below, task rows join the ledger through 计划ID = ledger ID and are
            // grouped by the task table's 所属站点. Plan counts take statuses 待分派, 已分派, 已完成 and 退单.
            // Finish counts need 是否完成 = 1 and status 已完成 or 待确认. Both require 是否存在 = 1.
            string yqqDeviceTable = dt.Rows[0]["设备台账表"].ToString();

            // 1.2后台临时处理方式：在日期范围内的保养计划总数
            string yqqPresentYearGetSumSql = string.Format(
                                                 @"select {0}.所属站点 ,count(*) as 调压器保养计划数 from {0} join {1} on {0}.计划ID = {1}.ID where 
                                                 结束时间 >= '{2}' and 开始时间 <= '{3}' and 审核状态 in ('待分派','已分派','已完成','退单') and 是否存在=1 group by {0}.所属站点"
                                                 , yqqTaskTable, yqqDeviceTable, dateFrom, dateTo);

            // 1.3本年度在日期范围内的保养完成数
            string yqqPresentYearGetFinishSql = string.Format(
                                                    @"select {0}.所属站点 ,count(*) as 调压器保养完成数 from {0} join {1} on {0}.计划ID = {1}.ID where 是否完成 = 1
                                                 and 结束时间 >= '{2}' and 开始时间 <= '{3}' and 审核状态 in ('已完成','待确认') and 是否存在=1 group by {0}.所属站点"
                                                    , yqqTaskTable, yqqDeviceTable, dateFrom, dateTo);
            
            // 2.阀门保养
            // 2.1获取阀门台账表与阀门上一次保养结果表
            string get1DataSql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '阀门养护'";
            // The valve section repeats the regulator steps against the tables configured for 阀门养护
            // and yields the same two count shapes under valve column names.
            System.Data.DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(get1DataSql, out errmsg);
            if (dt1 == null || errmsg != "" || dt1.Rows.Count == 0)
            {
                throw new Exception(errmsg);
            }
            string fmTaskTable = dt1.Rows[0]["设备任务表"].ToString();
            string fmDeviceTable = dt1.Rows[0]["设备台账表"].ToString();

            // 2.2后台临时处理方式：在日期范围内的保养计划总数
            string fmPresentYearGetSumSql = string.Format(
                                                 @"select {0}.所属站点 ,count(*) as 阀门保养计划数 from {0} join {1} on {0}.计划ID = {1}.ID where 
                                                 结束时间 >= '{2}' and 开始时间 <= '{3}' and 审核状态 in ('待分派','已分派','已完成','退单') and 是否存在=1 group by {0}.所属站点"
                                                 , fmTaskTable, fmDeviceTable, dateFrom, dateTo);

            // 2.3本年度在日期范围内的保养完成数
            string fmPresentYearGetFinishSql = string.Format(
                                                    @"select {0}.所属站点 ,count(*) as 阀门保养完成数 from {0} join {1} on {0}.计划ID = {1}.ID where 是否完成 = 1
                                                 and 结束时间 >= '{2}' and 开始时间 <= '{3}' and 审核状态 in ('已完成','待确认') and 是否存在=1 group by {0}.所属站点"
                                                    , fmTaskTable, fmDeviceTable, dateFrom, dateTo);

            // 获取站点表，调压器保养数据，阀门保养数据
            string getSql = @"select t0.名称 as 站点,t1.调压器保养计划数, t2.调压器保养完成数, t3.阀门保养计划数, t4.阀门保养完成数 
                           from (select distinct groups.名称 from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                           where groups.类型 = 2 and groups.名称 like '站点[_]%' ) t0 left join 
                           ({0}) t1 on t0.名称 = t1.所属站点 left join
                           ({1}) t2 on t0.名称 = t2.所属站点 left join
                           ({2}) t3 on t0.名称 = t3.所属站点 left join
                           ({3}) t4 on t0.名称 = t4.所属站点 
                           where 调压器保养计划数 is not null or 调压器保养完成数 is not null or 阀门保养计划数 is not null or 阀门保养完成数 is not null";
            // The four subqueries fill {0} to {3} in the order t1 to t4, so this argument order
            // must match the joins. The station list t0 holds the distinct names of type-2 groups
            // that have rows in FLOW_USER_ROLE and whose names start with 站点 and a literal
            // underscore, which [_] matches in the LIKE pattern. The left joins keep every such
            // station, and the final where drops stations whose four counts are all null.
            getSql = string.Format(getSql, yqqPresentYearGetSumSql, yqqPresentYearGetFinishSql, fmPresentYearGetSumSql, fmPresentYearGetFinishSql);
            // Counts whose 所属站点 matches no name in the station list appear nowhere in the result,
            // not even in the totals.
            System.Data.DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(getSql, out errmsg);
            // An empty result is not an error here: no stations gives an empty detail list and
            // zero totals.
            if (dt2 == null  || errmsg != "")
            {
                throw new Exception(errmsg);
            }

            // 2.4返回结果
            Entity.EquipmentMaintancePlanFinishSumInfo item = new Entity.EquipmentMaintancePlanFinishSumInfo();
            // Running totals of the raw counts; the total rates are derived from these sums rather
            // than averaged from station rates.
            int sumYqp = 0;
            int sumYqf = 0;
            int sumFmp = 0;
            int sumFmf = 0;
            foreach (System.Data.DataRow row in dt2.Rows)
            {
                Entity.EquipmentMaintancePlanFinishInfo itemDetail = new Entity.EquipmentMaintancePlanFinishInfo();
                itemDetail.Station = row["站点"].ToString();
                // A count that a station lacks comes back as a null column from the left join and
                // goes through DBTool.ToInt like any other value.
                itemDetail.调压器保养计划数 = DBTool.ToInt(row["调压器保养计划数"]);
                itemDetail.调压器保养完成数 = DBTool.ToInt(row["调压器保养完成数"]);
                // A zero plan count gives "0%" without dividing, even if the station has
                // completions.
                if (itemDetail.调压器保养计划数 == 0)
                {
                    itemDetail.调压器保养计划完成率 = "0%";
                }
                else
                {
                    // Completed over planned, as a percentage rounded to two decimals: 3 done of 7
                    // planned gives 42.857…, shown as "42.86%". The value is not capped, so more
                    // completions than plans shows above 100%.
                    itemDetail.调压器保养计划完成率 = Convert.ToString(Math.Round((Convert.ToDouble(itemDetail.调压器保养完成数) / Convert.ToDouble(itemDetail.调压器保养计划数)) * 100, 2)) + "%";
                }
                // Valve counts get the same null conversion and zero-plan rule as the regulator
                // counts above.
                itemDetail.阀门保养计划数 = DBTool.ToInt(row["阀门保养计划数"]);
                itemDetail.阀门保养完成数 = DBTool.ToInt(row["阀门保养完成数"]);
                if (itemDetail.阀门保养计划数 == 0)
                {
                    itemDetail.阀门保养计划完成率 = "0%";
                }
                else
                {
                    itemDetail.阀门保养计划完成率 = Convert.ToString(Math.Round((Convert.ToDouble(itemDetail.阀门保养完成数) / Convert.ToDouble(itemDetail.阀门保养计划数)) * 100, 2)) + "%";
                }
                // Totals add the same converted integers that were stored on the detail entry, so
                // the total row equals the sums of the detail columns.
                sumYqf += itemDetail.调压器保养完成数;
                sumYqp += itemDetail.调压器保养计划数;
                sumFmf += itemDetail.阀门保养完成数;
                sumFmp += itemDetail.阀门保养计划数;
                item.info.Add(itemDetail);
            }
            // The total rate is recomputed from summed counts. Stations at 1 of 2 and 9 of 10 give
            // 10 of 12, shown as "83.33%", not 70%, the mean of the two station rates.
            item.调压器保养完成合计 = sumYqf;
            item.调压器保养计划合计 = sumYqp;
            if (sumYqp == 0)
            {
                item.调压器计划合计完成率 = "0%";
            }
            else
            {
                item.调压器计划合计完成率 = Convert.ToString(Math.Round((Convert.ToDouble(sumYqf) / Convert.ToDouble(sumYqp)) * 100, 2)) + "%";
            }
            item.阀门保养完成合计 = sumFmf;
            item.阀门保养计划合计 = sumFmp; 
            // The valve total rate uses the same zero guard and the same recomputation from sums.
            if(sumFmp == 0)
            {
                item.阀门保养计划合计完成率 = "0%";
            }
            else
            {
                item.阀门保养计划合计完成率 = Convert.ToString(Math.Round((Convert.ToDouble(sumFmf) / Convert.ToDouble(sumFmp)) * 100, 2)) + "%";
            }
            // The one summary item carries both the detail list and the totals.
            result.getMe.Add(item);

            return result;
        }

        /// <summary>
        /// 标准化接口--设备维护计划完成统计报表 -- 获取下载连接
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetEquipmentMaintancePlanFinishReportExportUrl(string dateFrom, string dateTo)
        {
            // Wraps the export in the standard result shape; statusCode and errMsg come from the
            // export step.
            ResultsEx<string> result = new ResultsEx<string>();

            string statusCode = "";
            string errmsg = "";
            // Exceptions thrown by the report query are not caught here and reach the caller.
            string updateUrl = GetEquipmentMaintancePlanFinishReportFromUrl(dateFrom, dateTo, out statusCode, out errmsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errmsg;
            // getMe holds the single string that the export returned, whatever statusCode says.
            result.getMe.Add(updateUrl);
            return result;
        }

        /// <summary>
        /// 获取设备维护计划完成统计报表  导出文件
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string GetEquipmentMaintancePlanFinishReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // 查询设备维护计划完成统计报表记录
            statusCode = "0000";
            // "0000" and "" are only starting values; Export2Excel's out parameters overwrite both
            // before this method returns.
            errMsg = "";
            // A query failure throws from here, so no file is produced and the status values above
            // are never seen.
            ResultsEx<Entity.EquipmentMaintancePlanFinishSumInfo> findResult = GetEquipmentMaintancePlanFinishReport(dateFrom, dateTo);

            // 将查询记录添加到导出数据集
            System.Data.DataTable exportDt = new System.Data.DataTable();
            // Columns added by name only are string-typed, so the integer counts assigned below
            // are stored as text.
            exportDt.Columns.Add("序号");
            exportDt.Columns.Add("公司");
            exportDt.Columns.Add("调压器保养计划");
            exportDt.Columns.Add("调压器保养完成");
            exportDt.Columns.Add("调压器计划完成率");
            exportDt.Columns.Add("阀门保养计划");
            exportDt.Columns.Add("阀门保养完成");
            exportDt.Columns.Add("阀门保养计划完成率");
            // getMe[0] is the single summary from the report method. Rows keep its station order
            // and are numbered from 1, and the 公司 column carries the station name.
            for (int i = 0; i < findResult.getMe[0].info.Count; i++)
            {
                System.Data.DataRow row = exportDt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["公司"] = findResult.getMe[0].info[i].Station;
                row["调压器保养计划"] = findResult.getMe[0].info[i].调压器保养计划数;
                row["调压器保养完成"] = findResult.getMe[0].info[i].调压器保养完成数;
                row["调压器计划完成率"] = findResult.getMe[0].info[i].调压器保养计划完成率;
                row["阀门保养计划"] = findResult.getMe[0].info[i].阀门保养计划数;
                row["阀门保养完成"] = findResult.getMe[0].info[i].阀门保养完成数;
                row["阀门保养计划完成率"] = findResult.getMe[0].info[i].阀门保养计划完成率;

                exportDt.Rows.Add(row);
            }
            // The total row comes last, with a blank serial number and the label 合计, and holds the
            // summed counts and recomputed rates.
            System.Data.DataRow row2 = exportDt.NewRow();
            row2["序号"] = "";
            row2["公司"] = "合计";
            row2["调压器保养计划"] = findResult.getMe[0].调压器保养计划合计;
            row2["调压器保养完成"] = findResult.getMe[0].调压器保养完成合计;
            row2["调压器计划完成率"] = findResult.getMe[0].调压器计划合计完成率;
            row2["阀门保养计划"] = findResult.getMe[0].阀门保养计划合计;
            row2["阀门保养完成"] = findResult.getMe[0].阀门保养完成合计;
            row2["阀门保养计划完成率"] = findResult.getMe[0].阀门保养计划合计完成率;
            exportDt.Rows.Add(row2);
            // The table and the report title go to Export2Excel; its returned string is this
            // method's result, and it sets statusCode and errMsg.
            return ExportOper.Export2Excel(exportDt, "设备维护计划完成统计报表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 设备维护年度计划完成统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.EquipmentMaintanceYearPlanFinishSumInfo> GetEquipmentMaintanceYearPlanFinishReport(string dateFrom, string dateTo)
        {
            // Per station, this report gives unit counts from the ledgers, annual planned
            // maintenance times derived from them, and completions in range. All detail and total
            // values are stored as strings.
            ResultsEx<Entity.EquipmentMaintanceYearPlanFinishSumInfo> result = new ResultsEx<Entity.EquipmentMaintanceYearPlanFinishSumInfo>();
            string errmsg = "";
            // Same quote escaping as the monthly report. The ledger queries below use only dateTo;
            // dateFrom appears only in the completion queries.
            dateFrom = dateFrom == null ? null : dateFrom.Replace("'", "''");
            dateTo = dateTo == null ? null : dateTo.Replace("'", "''");

            // 1.调压器汇总信息
            // 1.1获取调压器台账表与调压器保养任务表
            string getDataSql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '调压器养护'";
            // Only null and the error text are checked here; Rows[0] below requires the lookup to
            // return at least one row.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(getDataSql, out errmsg);
            if (dt == null || errmsg != "")
            {
                throw new Exception(errmsg);
            }
            // All regulator ledger counts share a base filter: non-empty 所属站点, 投运时间 not after
            // dateTo or missing, and both 计划养护开始时间 and 计划养护结束时间 present. The first query counts
            // every such unit per station as 调压器台账.
            string yqqDeviceTable = dt.Rows[0]["设备台账表"].ToString();
            string yqqTaskTable = dt.Rows[0]["设备任务表"].ToString();

            // 1.2本年度在日期范围内的调压器台账和年度计划保养台次
            string yqqPresentYearGetPlanSql = string.Format(
                                                    @"select 所属站点 ,count(*) as 调压器台账 from {0} where 所属站点 != '' and
                                                 (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '')
                                                  and (计划养护结束时间 is not null and 计划养护结束时间 != '') 
                                                  group by 所属站点", yqqDeviceTable, dateTo);
            // The next five queries each add conditions to that base, so each count they give for
            // a station is at most its 调压器台账. They count 工商户 units with status 启用, 民用户 units of
            // type 楼栋式 or 区域式 with status 启用, and units without 用气类别, split by 养护周期 into 一年一次 and
            // 一年两次.
            string yqqPresentYearGetPlanSql2 = string.Format(
                                                    @"select 所属站点,count(*) as 工商户数目 from {0} where 所属站点 != '' and 用气类别 = '工商户' and 状态='启用' and
                                                  (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '')
                                                  and (计划养护结束时间 is not null and 计划养护结束时间 != '')
                                                  group by 所属站点", yqqDeviceTable, dateTo);
            string yqqPresentYearGetPlanSql3 = string.Format(
                                                    @"select 所属站点,count(*) as 楼栋式民用户数目 from {0} where 所属站点 != '' and 用气类别 = '民用户' and 状态='启用' and 调压器类型='楼栋式' and
                                                  (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '') 
                                                   and (计划养护结束时间 is not null and 计划养护结束时间 != '')
                                                  group by 所属站点", yqqDeviceTable, dateTo);
            string yqqPresentYearGetPlanSql4 = string.Format(
                                                    @"select 所属站点,count(*) as 区域式民用户数目 from {0} where 所属站点 != '' and 用气类别 = '民用户' and 状态='启用' and 调压器类型='区域式' and
                                                  (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '')
                                                  and (计划养护结束时间 is not null and 计划养护结束时间 != '')
                                                  group by 所属站点", yqqDeviceTable, dateTo);
            string yqqPresentYearGetPlanSql5 = string.Format(
                                                    @"select 所属站点, count(*) as 一年一次 from {0} where 所属站点 != '' and (用气类别 is null or 用气类别 = '') and 养护周期 = '一年一次' 
                                                and (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '')
                                                 and (计划养护结束时间 is not null and 计划养护结束时间 != '') 
                                                group by 所属站点", yqqDeviceTable, dateTo);
            string yqqPresentYearGetPlanSql6 = string.Format(
                                                    @"select 所属站点, count(*) as 一年两次 from {0} where 所属站点 != '' and (用气类别 is null or 用气类别 = '') and 养护周期 = '一年两次' 
                                                and (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '')
                                                and (计划养护结束时间 is not null and 计划养护结束时间 != '')  
                                                group by 所属站点", yqqDeviceTable, dateTo);

            // 1.3本年度在日期范围内的调压器已完成的保养台次
            string yqqPresentYearGetFinishSql = string.Format(
                                                    @"select 所属站点 ,count(*) as 调压器保养完成数 from {0} where 是否完成 = 1 and 计划类型='常规'
                                                 and 开始时间 >= '{1}' and 开始时间 <= '{2}' group by 所属站点", yqqTaskTable, dateFrom, dateTo);

            // 2.阀门汇总信息
            // 2.1获取阀门台账表与阀门保养任务表
            string get1DataSql = "select 设备台账表,设备任务表 from 设备养护配置表 where 业务名称 = '阀门养护'";
            // The regulator completion count formatted above takes task rows with 是否完成 = 1 and
            // 计划类型 常规 whose 开始时间 lies between dateFrom and dateTo. It groups them by the task
            // table's own 所属站点, without joining the ledger.
            System.Data.DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(get1DataSql, out errmsg);
            if (dt1 == null || errmsg != "")
            {
                throw new Exception(errmsg);
            }
            // The valve ledger count uses the same base filter as 调压器台账, and valve completions
            // follow the regulator completion rule on the valve task table.
            string fmDeviceTable = dt1.Rows[0]["设备台账表"].ToString();
            string fmTaskTable = dt1.Rows[0]["设备任务表"].ToString();

            // 2.2本年度在日期范围内的阀门台账和年度计划保养台次
            string fmPresentYearGetPlanSql = string.Format(
                                                    @"select 所属站点 ,count(*) as 阀门台账 from {0} where 所属站点 != '' and
                                                 (投运时间 <= '{1}' or (投运时间 is null or 投运时间 = '')) and (计划养护开始时间 is not null and 计划养护开始时间 != '') 
                                                  and (计划养护结束时间 is not null and 计划养护结束时间 != '')
                                                 group by 所属站点", fmDeviceTable, dateTo);

            // 2.3本年度在日期范围内的阀门已完成的保养台次
            string fmPresentYearGetFinishSql = string.Format(
                                                    @"select 所属站点 ,count(*) as 阀门保养完成数 from {0} where 是否完成 = 1 and 计划类型='常规'
                                                 and 开始时间 >= '{1}' and 开始时间 <= '{2}' group by 所属站点", fmTaskTable, dateFrom, dateTo);

            // 获取站点表，调压器保养数据，阀门保养数据
            string getSql = @"select t0.名称 as 站点,t1.调压器台账, t2.工商户数目, t3.楼栋式民用户数目, t4.区域式民用户数目, t5.一年一次, t6.一年两次, t7.调压器保养完成数, t8.阀门台账, t9.阀门保养完成数 
                           from (select distinct groups.名称 from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                           where groups.类型 = 2 and groups.名称 like '站点[_]%' ) t0 left join 
                           ({0}) t1 on t0.名称 = t1.所属站点 left join
                           ({1}) t2 on t0.名称 = t2.所属站点 left join
                           ({2}) t3 on t0.名称 = t3.所属站点 left join
                           ({3}) t4 on t0.名称 = t4.所属站点 left join
                           ({4}) t5 on t0.名称 = t5.所属站点 left join
                           ({5}) t6 on t0.名称 = t6.所属站点 left join
                           ({6}) t7 on t0.名称 = t7.所属站点 left join
                           ({7}) t8 on t0.名称 = t8.所属站点 left join
                           ({8}) t9 on t0.名称 = t9.所属站点
                           where 调压器台账 is not null or 调压器保养完成数 is not null or 阀门台账 is not null or 阀门保养完成数 is not null";
            // The nine subqueries fill {0} to {8} in the order t1 to t9, so this argument order
            // must match the joins. The station list is the same as in the monthly report. The
            // where clause keeps a station if any of 调压器台账, 调压器保养完成数, 阀门台账 or 阀门保养完成数 is present.
            // The other regulator counts are subsets of 调压器台账, so a station they cover is already
            // kept.
            getSql = string.Format(getSql, yqqPresentYearGetPlanSql, yqqPresentYearGetPlanSql2, yqqPresentYearGetPlanSql3, yqqPresentYearGetPlanSql4, 
                                    yqqPresentYearGetPlanSql5, yqqPresentYearGetPlanSql6, yqqPresentYearGetFinishSql, fmPresentYearGetPlanSql, fmPresentYearGetFinishSql);
            System.Data.DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(getSql, out errmsg);
            if (dt2 == null || errmsg != "")
            {
                throw new Exception(errmsg);
            }

            // 2.4返回结果
            Entity.EquipmentMaintanceYearPlanFinishSumInfo item = new Entity.EquipmentMaintanceYearPlanFinishSumInfo();
            // Integer totals are rebuilt below by parsing each detail's string fields back.
            int sumYqtz = 0;
            int sumYqgp = 0;
            int sumYqwc = 0;
            int sumFmtz = 0;
            int sumFmgp = 0;
            int sumFmwc = 0;
            foreach (System.Data.DataRow row in dt2.Rows)
            {
                Entity.EquipmentMaintanceYearPlanFinishInfo itemDetail = new Entity.EquipmentMaintanceYearPlanFinishInfo();
                itemDetail.Station = row["站点"].ToString();

                // Each count is stored as the decimal text of the integer that DBTool.ToInt
                // returns.
                itemDetail.调压器台数 =  DBTool.ToInt(row["调压器台账"]).ToString();
                // Annual planned times = (工商户 + 区域式 + 一年两次) × 2 + 楼栋式 + 一年一次. With 3, 1, 2, 4 and
                // 5, that is (3 + 1 + 2) × 2 + 4 + 5 = 21. Units in 调压器台账 that fall in none of the
                // five subsets add nothing.
                itemDetail.调压器年度计划保养台次 = (DBTool.ToInt(row["工商户数目"]) + DBTool.ToInt(row["区域式民用户数目"]) + DBTool.ToInt(row["一年两次"])) * 2 + DBTool.ToInt(row["楼栋式民用户数目"]) + DBTool.ToInt(row["一年一次"])+"";
                itemDetail.调压器实际完成保养台次 =  DBTool.ToInt(row["调压器保养完成数"]).ToString();
                // The zero test compares text, which works because an integer zero renders as "0".
                if (itemDetail.调压器年度计划保养台次 == "0")
                {
                    itemDetail.调压器完成率 = "0%";
                }
                else
                {
                    // The stored strings are parsed back for the ratio: 14 done of 21 planned
                    // gives 66.666…, shown as "66.67%".
                    itemDetail.调压器完成率 = Convert.ToString(Math.Round(Convert.ToDouble(itemDetail.调压器实际完成保养台次) / Convert.ToDouble(itemDetail.调压器年度计划保养台次) * 100, 2)) + "%";
                }

                itemDetail.阀门台数 =  DBTool.ToInt(row["阀门台账"]).ToString();
                // Valves are planned once per year each, so the planned times equal the valve
                // count.
                itemDetail.阀门年度计划保养台次 = itemDetail.阀门台数;
                itemDetail.阀门实际完成保养台次 =  DBTool.ToInt(row["阀门保养完成数"]).ToString();
                if (itemDetail.阀门年度计划保养台次 == "0")
                {
                    itemDetail.阀门完成率 = "0%";
                }
                else
                {
                    itemDetail.阀门完成率 = Convert.ToString(Math.Round(DBTool.ToDouble(itemDetail.阀门实际完成保养台次) / DBTool.ToDouble(itemDetail.阀门年度计划保养台次) * 100, 2)) + "%";
                }
                // Totals re-parse the strings just stored, so they match the detail columns
                // exactly.
                sumYqtz += DBTool.ToInt(itemDetail.调压器台数);
                sumYqgp += DBTool.ToInt(itemDetail.调压器年度计划保养台次);
                sumYqwc += DBTool.ToInt(itemDetail.调压器实际完成保养台次);
                sumFmtz += DBTool.ToInt(itemDetail.阀门台数);
                sumFmgp += DBTool.ToInt(itemDetail.阀门年度计划保养台次);
                sumFmwc += DBTool.ToInt(itemDetail.阀门实际完成保养台次);
                item.info.Add(itemDetail);
            }
            item.调压器台数合计 = sumYqtz.ToString();
            item.调压器年度计划保养台次合计 = sumYqgp.ToString();
            item.调压器实际完成保养台次合计 = sumYqwc.ToString();
            // The total regulator rate is summed completions over summed planned times, with the
            // same zero guard, not a mean of station rates.
            if (sumYqgp == 0)
            {
                item.调压器合计完成率 = "0%";
            }
            else
            {
                item.调压器合计完成率 = Convert.ToString(Math.Round((DBTool.ToDouble(sumYqwc) / DBTool.ToDouble(sumYqgp)) * 100, 2)) + "%";
            }
            item.阀门台数合计 = sumFmtz.ToString();
            item.阀门年度计划保养台次合计 = sumFmgp.ToString();
            item.阀门实际完成保养台次合计 = sumFmwc.ToString();
            // The valve total rate follows the same rule, with summed valve counts as the
            // denominator.
            if (sumFmgp == 0)
            {
                item.阀门合计完成率 = "0%";
            }
            else
            {
                item.阀门合计完成率 = Convert.ToString(Math.Round((DBTool.ToDouble(sumFmwc) / DBTool.ToDouble(sumFmgp)) * 100, 2)) + "%";
            }
            // As in the monthly report, the single summary item is the only entry in getMe.
            result.getMe.Add(item);

            return result;
        }
        /// <summary>
        /// 标准化接口--设备维护年度计划完成统计报表 -- 获取下载连接
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetEquipmentMaintanceYearPlanFinishReportExportUrl(string dateFrom, string dateTo)
        {
            // Same wrapping as the monthly export: the status comes from the export step, and the
            // returned string is the only entry.
            ResultsEx<string> result = new ResultsEx<string>();

            string statusCode = "";
            string errmsg = "";
            // Exceptions from the annual query propagate from this call uncaught.
            string updateUrl = GetEquipmentMaintanceYearPlanFinishReportFromUrl(dateFrom, dateTo, out statusCode, out errmsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errmsg;
            result.getMe.Add(updateUrl);
            return result;
        }

        /// <summary>
        /// 获取设备维护年度计划完成统计报表  导出文件
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static string GetEquipmentMaintanceYearPlanFinishReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // 查询设备维护年度计划完成统计报表记录
            statusCode = "0000";
            // Starting values only; Export2Excel overwrites both through its out parameters.
            errMsg = "";
            ResultsEx<Entity.EquipmentMaintanceYearPlanFinishSumInfo> findResult = GetEquipmentMaintanceYearPlanFinishReport(dateFrom, dateTo);

            // 将查询记录添加到导出数据集
            System.Data.DataTable exportDt = new System.Data.DataTable();
            // Ten string columns whose order sets the sheet layout; the values copied in are
            // already text.
            exportDt.Columns.Add("序号");
            exportDt.Columns.Add("公司");
            exportDt.Columns.Add("调压器台数");
            exportDt.Columns.Add("调压器年度计划保养台次");
            exportDt.Columns.Add("调压器实际完成保养台次");
            exportDt.Columns.Add("调压器完成率");
            exportDt.Columns.Add("阀门台数");
            exportDt.Columns.Add("阀门年度计划保养台次");
            exportDt.Columns.Add("阀门实际完成保养台次");
            exportDt.Columns.Add("阀门完成率");
            // Rows follow the report's station order and are numbered from 1, with 公司 holding the
            // station name.
            for (int i = 0; i < findResult.getMe[0].info.Count; i++)
            {
                System.Data.DataRow row = exportDt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["公司"] = findResult.getMe[0].info[i].Station;
                row["调压器台数"] = findResult.getMe[0].info[i].调压器台数;
                row["调压器年度计划保养台次"] = findResult.getMe[0].info[i].调压器年度计划保养台次;
                row["调压器实际完成保养台次"] = findResult.getMe[0].info[i].调压器实际完成保养台次;
                row["调压器完成率"] = findResult.getMe[0].info[i].调压器完成率;
                row["阀门台数"] = findResult.getMe[0].info[i].阀门台数;
                row["阀门年度计划保养台次"] = findResult.getMe[0].info[i].阀门年度计划保养台次;
                row["阀门实际完成保养台次"] = findResult.getMe[0].info[i].阀门实际完成保养台次;
                row["阀门完成率"] = findResult.getMe[0].info[i].阀门完成率;

                exportDt.Rows.Add(row);
            }
            // The closing 合计 row has a blank serial number and the string totals and recomputed
            // total rates.
            System.Data.DataRow row2 = exportDt.NewRow();
            row2["序号"] = "";
            row2["公司"] = "合计";
            row2["调压器台数"] = findResult.getMe[0].调压器台数合计;
            row2["调压器年度计划保养台次"] = findResult.getMe[0].调压器年度计划保养台次合计;
            row2["调压器实际完成保养台次"] = findResult.getMe[0].调压器实际完成保养台次合计;
            row2["调压器完成率"] = findResult.getMe[0].调压器合计完成率;
            row2["阀门台数"] = findResult.getMe[0].阀门台数合计;
            row2["阀门年度计划保养台次"] = findResult.getMe[0].阀门年度计划保养台次合计;
            row2["阀门实际完成保养台次"] = findResult.getMe[0].阀门实际完成保养台次合计;
            row2["阀门完成率"] = findResult.getMe[0].阀门合计完成率;
            exportDt.Rows.Add(row2);
            // The table goes to Export2Excel with the annual report title; its return value and
            // status become this method's results.
            return ExportOper.Export2Excel(exportDt, "设备维护年度计划完成统计报表", out statusCode, out errMsg, null);
        }
    }
}
