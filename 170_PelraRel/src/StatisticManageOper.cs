/*
 * Builds SQL Server reporting queries over the 户表报装 tables and turns the result rows into model
 * lists for start and settlement counts, acceptance counts, survey-design records and per-case
 * workflow items. Each public method reads the 查询统计起始日 dictionary value to shift period
 * boundaries. It then either uses an explicit date range or derives monthly or yearly windows from
 * it, concatenates SQL text with quote-doubled parameters, and runs it through
 * DatabaseHelper.Instance.ExecuteDataTable. Outcomes are reported through the statusCode and
 * errMsg out parameters. The paged case query also counts its result, checks sort fields with
 * IsResultColumn before paging, and enriches each row through FlowConfigOper and EventMethod.
 */
using CityServer.LogManager;
using CityWorkFlow.Module;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Flow;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using TelnoDex;

namespace PelraRel
{
    /// <summary>
    /// 统计分析操作类
    /// </summary>
    public partial class StatisticManageOper
    {
        /// <summary>
        /// 获取开工统计分析
        /// </summary>
        /// <param name="year">按年统计时的统计年份</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<StartWorkModel> GetStartWorkList(string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Stays "0000" unless a parse failure (4001) or a query failure or empty result (1004)
            // overwrites it below.
            statusCode = "0000";
            errMsg = "";
            List<StartWorkModel> list = new List<StartWorkModel>();
            string sql = "";
            // The configured start day decides where each statistics month begins; a value that
            // converts to 0 falls back to 22.
            int startTime = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (startTime == 0)
            {
                startTime = 22;
            }
            // Both range dates present gives one row for that range; otherwise the year parameter
            // drives twelve monthly rows.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                try
                {
                    // The day after dateTo is used as an exclusive upper bound, e.g. dateTo
                    // 2023-03-31 gives "< 2023-04-01", so the whole last day counts. An unparsable
                    // dateTo lands in the catch and returns null with 4001.
                    DateTime dt = Convert.ToDateTime(dateTo).AddDays(1);
                    // Two single-row aggregates: projects started in the range with their budget
                    // sum, and projects charged in the range with their cost sum. Both carry the
                    // same 时间 label, so the outer where pairs them into exactly one row. Both
                    // exclude 注销 cases and count only 单位用户. Quotes in the dates are doubled before
                    // being placed in the literals.
                    sql = string.Format(@"select T1.时间,T1.开工项目数目,T1.工程预算费用,T2.工程结算项目数,T2.工程结算费用 from 
                        (select '{0}至{1}' 时间,COUNT(*) 开工项目数目,SUM(Convert(float, t1.预算总价)) 工程预算费用 
                        from dbo.户表报装申请 t1
                        left join dbo.户表报装工程信息表 t2 on t1.工单编号 = t2.工单编号
                        where t1.业务性质 = '单位用户' and t2.实际开工时间 >= '{0}' and t2.实际开工时间 < '{2}' and t1.事件状态 <> '注销') T1,
                        (select '{0}至{1}' 时间, COUNT(*) 工程结算项目数,SUM(t1.工程造价) 工程结算费用 from dbo.户表报装申请 t1
                        left join dbo.户表报装结算表 t2 on t1.工单编号 = t2.工单编号
                        where t1.业务性质 = '单位用户' and t2.收费时间 >= '{0}' and t2.收费时间 < '{2}' and t1.事件状态 <> '注销') T2
                        where T1.时间 = T2.时间", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"), DBTool.ToDateString(dt, "yyyy-MM-dd"));
                }
                catch (Exception)
                {
                    statusCode = "4001";
                    errMsg = "EX" + statusCode + "：统计分析参数存在不正确";
                    return null;
                }
            }
            else
            {
                for (int m = 1; m <= 12; m++)
                {
                    // With a start day above 15 the month window opens in the previous month. E.g.
                    // year 2023, m 3, day 22 gives 2023-02-22 to 2023-03-22; day 10 gives
                    // 2023-03-10 to 2023-04-10.
                    DateTime dtFrom = startTime > 15 ? Convert.ToDateTime(year + "-" + m + "-" + startTime).AddMonths(-1) : Convert.ToDateTime(year + "-" + m + "-" + startTime);
                    DateTime dtTo = dtFrom.AddMonths(1);
                    //每个月区间
                    if (m == 1)
                    {
                        // Month 1 starts the statement and later months append with union all, so
                        // the result has one row per month labelled "1月" to "12月".
                        sql = string.Format(@"select T1.时间,T1.开工项目数目,T1.工程预算费用,T2.工程结算项目数,T2.工程结算费用 from 
                            (select '{0}' 时间,COUNT(*) 开工项目数目,SUM(Convert(float, t1.预算总价)) 工程预算费用 
                            from dbo.户表报装申请 t1
                            left join dbo.户表报装工程信息表 t2 on t1.工单编号 = t2.工单编号
                            where t1.业务性质 = '单位用户' and t2.实际开工时间 >= '{1}' and t2.实际开工时间 < '{2}' and t1.事件状态 <> '注销') T1,
                            (select '{0}' 时间, COUNT(*) 工程结算项目数,SUM(t1.工程造价) 工程结算费用 
                            from dbo.户表报装申请 t1
                            left join dbo.户表报装结算表 t2 on t1.工单编号 = t2.工单编号
                            where t1.业务性质 = '单位用户' and t2.收费时间 >= '{1}' and t2.收费时间 < '{2}' and t1.事件状态 <> '注销') T2
                            where T1.时间 = T2.时间", m + "月", DBTool.ToDateString(dtFrom, "yyyy-MM-dd"), DBTool.ToDateString(dtTo, "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql += string.Format(@" union all 
                            select T1.时间,T1.开工项目数目,T1.工程预算费用,T2.工程结算项目数,T2.工程结算费用 from 
                            (select '{0}' 时间,COUNT(*) 开工项目数目,SUM(Convert(float, t1.预算总价)) 工程预算费用 
                            from dbo.户表报装申请 t1
                            left join dbo.户表报装工程信息表 t2 on t1.工单编号 = t2.工单编号
                            where t1.业务性质 = '单位用户' and t2.实际开工时间 >= '{1}' and t2.实际开工时间 < '{2}' and t1.事件状态 <> '注销') T1,
                            (select '{0}' 时间, COUNT(*) 工程结算项目数,SUM(t1.工程造价) 工程结算费用 
                            from dbo.户表报装申请 t1
                            left join dbo.户表报装结算表 t2 on t1.工单编号 = t2.工单编号
                            where t1.业务性质 = '单位用户' and t2.收费时间 >= '{1}' and t2.收费时间 < '{2}' and t1.事件状态 <> '注销') T2
                            where T1.时间 = T2.时间", m + "月", DBTool.ToDateString(dtFrom, "yyyy-MM-dd"), DBTool.ToDateString(dtTo, "yyyy-MM-dd"));
                    }
                }
            }

            // The out parameter replaces errMsg. A null table, zero rows or any error text all
            // produce 1004 and a null list, not an empty list.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            // Every column is copied as a string, so numeric sums reach the model as text.
            foreach (DataRow dr in dataTable.Rows)
            {
                StartWorkModel model = new StartWorkModel();
                model.时间 = DBTool.ToString(dr["时间"]);
                model.开工项目数目 = DBTool.ToString(dr["开工项目数目"]);
                model.工程预算费用 = DBTool.ToString(dr["工程预算费用"]);
                model.工程结算项目数 = DBTool.ToString(dr["工程结算项目数"]);
                model.工程结算费用 = DBTool.ToString(dr["工程结算费用"]);
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// 获取竣工统计分析
        /// </summary>
        /// <param name="year">按年统计时的统计年份</param>
        /// <param name="dateFrom">起始日期，用于搜索</param>
        /// <param name="dateTo">终止日期，用于搜索</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FinishWorkModel> GetFinishWorkList(string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Same status, start-day and range/month structure as GetStartWorkList, counting only
            // acceptance records whose state is 合格.
            statusCode = "0000";
            errMsg = "";
            List<FinishWorkModel> list = new List<FinishWorkModel>();
            string sql = "";
            int startTime = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (startTime == 0)
            {
                startTime = 22;
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                try
                {
                    DateTime dt = Convert.ToDateTime(dateTo).AddDays(1);
                    // The upper bound is exclusive and set to the day after dateTo, so acceptance
                    // times during the whole of dateTo are counted.
                    sql = string.Format(@"select '{0}至{1}' as 时间,COUNT(*) 验收工程数目 from dbo.户表报装验收表
                            where 验收时间 >= '{0}' and 验收时间 < '{2}' and 验收状态 = '合格'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"), DBTool.ToDateString(dt, "yyyy-MM-dd"));
                }
                catch (Exception)
                {
                    statusCode = "4001";
                    errMsg = "EX" + statusCode + "：统计分析参数存在不正确";
                    return null;
                }
            }
            else
            {
                // Month windows follow the same start-day shift as in GetStartWorkList, e.g. day
                // 22 makes "2月" run from 01-22 to 02-22.
                for (int m = 1; m <= 12; m++)
                {
                    DateTime dtFrom = startTime > 15 ? Convert.ToDateTime(year + "-" + m + "-" + startTime).AddMonths(-1) : Convert.ToDateTime(year + "-" + m + "-" + startTime);
                    DateTime dtTo = dtFrom.AddMonths(1);
                    if (m == 1)
                    {
                        // In month mode the window is matched with between, which includes both
                        // boundary dates.
                        sql = string.Format(@"select '{0}' as 时间,COUNT(*) 验收工程数目 from dbo.户表报装验收表
                            where 验收时间 between '{1}' and '{2}' and 验收状态 = '合格'", m + "月", DBTool.ToDateString(dtFrom, "yyyy-MM-dd"), DBTool.ToDateString(dtTo, "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql += string.Format(@" union all 
                            select '{0}' as 时间,COUNT(*) 验收工程数目 from dbo.户表报装验收表
                            where 验收时间 between '{1}' and '{2}' and 验收状态 = '合格'", m + "月", DBTool.ToDateString(dtFrom, "yyyy-MM-dd"), DBTool.ToDateString(dtTo, "yyyy-MM-dd"));
                    }

                }
            }
            // COUNT(*) yields a row per period even when nothing matches, so the null return
            // mainly follows a query error.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                FinishWorkModel model = new FinishWorkModel();
                model.时间 = DBTool.ToString(dr["时间"]);
                model.验收工程数目 = DBTool.ToString(dr["验收工程数目"]);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 获取勘察设计统计分析
        /// </summary>
        /// <param name="date">具体日期，包含年和月，格式为yyyy-MM，当flag为0时只包含年，格式为yyyy，当flag为1时传的值为空因为是按年和月搜索</param>
        /// <param name="dateFrom">起始日期，用于搜索</param>
        /// <param name="dateTo">终止日期，用于搜索</param>
        /// <param name="flag">0：按年搜索，1：按年月搜索，2：按月搜索</param>
        /// <param name="isDesign">有设计：有设计图编号，无设计：无设计图编号</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<SurveyDesignModel> GetSurveyDesignList(string date, string dateFrom, string dateTo, int flag, string isDesign,
            out string statusCode, out string errMsg)
        {
            // Returns project-level rows joined from the application and survey-design tables,
            // filtered by design time and by whether a design drawing number exists.
            statusCode = "0000";
            errMsg = "";
            List<SurveyDesignModel> list = new List<SurveyDesignModel>();
            // The {0} and {1} placeholders are left open here and filled only after the design
            // filter is appended and the time window is chosen.
            string sql = @"select t1.工单编号 工程编号,t2.设计图编号,t2.建设工程名称,t2.建设单位,t2.设计人,t2.设计时间,
                            t1.工程预算造价,t1.勘察设计费,t1.用水押金,t1.消防预付款,t1.工程造价 工程结算
                            from dbo.户表报装申请 t1,dbo.户表报装勘察设计表 t2
                            where t1.工单编号 = t2.工单编号 and t2.设计时间 between '{0}' and '{1}' and t1.事件状态 <> '注销'  ";
            // Only the exact value "有" selects rows with a real drawing number (not null, not
            // empty, not '0'); any other value selects the opposite set.
            if (isDesign == "有")
            {
                sql += " and t2.设计图编号 is not null and t2.设计图编号 !='' and t2.设计图编号 !='0'";
            }
            else
            {
                sql += " and (t2.设计图编号 is null or t2.设计图编号 ='' or t2.设计图编号 ='0')";
            }
            int startTime = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (startTime == 0) startTime = 22;
            DateTime dtF = new DateTime();
            DateTime dtT = new DateTime();
            // Here flag 0 is a whole year, 2 is a single month given as yyyy-MM, and any other
            // value uses dateFrom and dateTo directly.
            if (flag == 0)
            {
                //按年搜索
                //1月～12月，截止月的起始时间～终止月的截止时间
                dtF = startTime > 15 ? Convert.ToDateTime(date + "-12-" + startTime).AddYears(-1) : Convert.ToDateTime(date + "-01-" + startTime);
                dtT = dtF.AddYears(1);
            }
            else if (flag == 2)
            {
                //按月搜索
                //截止月本月起始时间（上月截止时间）～截止月本月截止时间（下月起始时间）
                dtF = startTime > 15 ? Convert.ToDateTime(date + "-" + startTime).AddMonths(-1) : Convert.ToDateTime(date + "-" + startTime);
                dtT = dtF.AddMonths(1);
            }
            else
            {
                //按年月段
                dtF = Convert.ToDateTime(dateFrom);
                dtT = Convert.ToDateTime(dateTo);

            }
            // Formatting happens last; the appended filters contain no braces, so they pass
            // through string.Format unchanged.
            sql = string.Format(sql, DBTool.ToDateString(dtF, "yyyy-MM-dd"), DBTool.ToDateString(dtT));
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                SurveyDesignModel model = new SurveyDesignModel();
                model.工程编号 = DBTool.ToString(dr["工程编号"]);
                model.设计图编号 = DBTool.ToString(dr["设计图编号"]);
                model.建设工程名称 = DBTool.ToString(dr["建设工程名称"]);
                model.建设单位 = DBTool.ToString(dr["建设单位"]);
                model.设计人 = DBTool.ToString(dr["设计人"]);
                // Design time is reduced to its date part; the other values are copied as strings.
                model.设计时间 = DBTool.ToDateString(dr["设计时间"], "yyyy-MM-dd");
                model.工程预算造价 = DBTool.ToString(dr["工程预算造价"]);
                model.勘察设计费 = DBTool.ToString(dr["勘察设计费"]);
                model.用水押金 = DBTool.ToString(dr["用水押金"]);
                model.消防预付款 = DBTool.ToString(dr["消防预付款"]);
                model.工程结算 = DBTool.ToString(dr["工程结算"]);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 按事件类型获取所有业务流水,历史方法
        /// </summary>
        /// <param name="pageSize">单页记录条数</param>
        /// <param name="pageIndex">索引页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="timeType">时间字段（办理时间./办结时间）</param>
        /// <param name="totalNum">返回的总记录数</param>
        /// <param name="statusCode">状态</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>处理件列表</returns>
        public List<ProjectItem> GetDepartDealCaseBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string timeType, string dateFrom, string dateTo, string date, string flowName, string flowNodeName,
            int flag, out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns one page of 户表报装 cases whose latest workflow step falls in the chosen time
            // window, along with the unpaged total.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> caseBoxList = new List<ProjectItem>();

            int startTime = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (startTime == 0) startTime = 22;
            DateTime dtF = new DateTime();
            DateTime dtT = new DateTime();
            // The flag mapping differs from GetSurveyDesignList: here 1 is the explicit range and
            // any value other than 0 or 1 is a single month.
            if (flag == 0)
            {
                //按年搜索
                //1月～12月，截止月的起始时间～终止月的截止时间
                dtF = startTime > 15 ? Convert.ToDateTime(date + "-12-" + startTime).AddYears(-1) : Convert.ToDateTime(date + "-01-" + startTime);
                dtT = dtF.AddYears(1);
            }
            else if (flag == 1)
            {
                //按年月段搜索
                dtF = Convert.ToDateTime(dateFrom);
                dtT = Convert.ToDateTime(dateTo);
            }
            else
            {
                //按月搜索
                //截止月本月起始时间（上月截止时间）～截止月本月截止时间（下月起始时间）
                dtF = startTime > 15 ? Convert.ToDateTime(date + "-" + startTime).AddMonths(-1) : Convert.ToDateTime(date + "-" + startTime);
                dtT = dtF.AddMonths(1);
            }

            ProjectManageOper op = new ProjectManageOper();
            // Base case SQL for the 户表报装 business with every other filter left empty; flowName
            // narrows it further on the mainTable alias.
            string sql1 = op.GetCaseOverviewBoxSqlForProject("", "", "户表报装", "", "", "", "", "", "", "", "", "", "", "");
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql1 += string.Format(" and mainTable.流程名称='{0}'", flowName.Replace("'", "''"));
            }

            // Closing brackets are doubled so the time column name stays inside the [ ] quoting
            // used below.
            string timeField = (timeType ?? "").Replace("]", "]]");
            string sql2 = "";
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                //节点名称不为空时，取节点处理时间
                string nodeName = flowNodeName.Replace("'", "''");
                // ROW_NUMBER per 案件编号 ordered by ID0 descending keeps only the highest-ID0 step of
                // each case (rid = 1). With a node name, only steps of that node's activity are
                // ranked first. The window bounds are interpolated as DateTime text.
                sql2 = $@"select t1.案件编号,t1.承办时间 cbtime,t1.办结时间 bjtime from (
                                select ROW_NUMBER() over (PARTITION BY 案件编号 order by ID0 desc) rid,*
                                from dbo.LANDFLOWGLOB t1 where 活动ID = (select 活动ID from dbo.FLOWNODE where 流程ID = 22 and 节点名称 = '{nodeName}')) t1
                                left join dbo.FLOWNODE t2 on t1.流程ID = t2.流程ID and t1.活动ID = t2.活动ID
                                where t1.rid = 1 and t1.[{timeField}] between '{dtF}' and '{dtT}'";
            }
            else
            {
                sql2 = $@"select t1.案件编号,t1.承办时间 cbtime,t1.办结时间 bjtime from (
                                select ROW_NUMBER() over (PARTITION BY 案件编号 order by ID0 desc) rid,*
                                from dbo.LANDFLOWGLOB t1) t1
                                left join dbo.FLOWNODE t2 on t1.流程ID = t2.流程ID and t1.活动ID = t2.活动ID
                                where t1.rid = 1 and t1.[{timeField}] between '{dtF}' and '{dtT}'";
            }
            // Cases are paired with their latest step on 工单编号 = 案件编号, with distinct removing
            // duplicate combinations.
            string sql = $@"select distinct t1.*,t2.* from ({sql1}) t1,({sql2}) t2 where t1.工单编号 =  t2.案件编号";
            // The total is counted on the unpaged query, so it reflects all matches, not the page
            // size.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //只查询指定记录数条，查询第pageIndex索引页的PageSize条数据
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Sort fields are checked against the actual result columns before they are placed
                // into the paging SQL; a mismatch returns an empty list with 4001.
                if (!IsResultColumn(sql, sortFields))
                {
                    statusCode = "4001";
                    errMsg = "EX" + statusCode + "：排序字段不正确";
                    return caseBoxList;
                }
                // Example: pageSize 10, pageIndex 3 gives startindex 21 and endindex 31.
                int startindex = (pageSize * (pageIndex - 1)) + 1;
                int endindex = (pageSize * pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startindex, endindex, direction == "desc");
            }
            // Without valid page, index and sort arguments the full unpaged result is read.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                if (dt == null)
                {
                    return caseBoxList;
                }
            }
            // Caches summary field names per event name so GetSummaryFieldName is called once per
            // distinct event.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectItem caseItem = new ProjectItem();

                caseItem.CaseNo = DBTool.ToString(row["工单编号"]);
                //事件编号
                caseItem.EventCode = DBTool.ToString(row["事件编号"]);
                //事件名称
                caseItem.EventName = DBTool.ToString(row["事件名称"]);
                //获取流程图
                bool isNeedStop = false;
                // The flow map is the case's step list joined with commas.
                List<string> stepList = FlowConfigOper.FetchFlowMap(caseItem.CaseNo, out isNeedStop);
                caseItem.FlowMap = string.Join(",", stepList.ToArray());

                caseItem.EventState = DBTool.ToString(row["事件状态"]);
                //处理站点
                caseItem.Station = DBTool.ToString(row["处理站点"]);

                caseItem.ReportTime = DBTool.ToDateString(row["上报时间"]);

                caseItem.ReporterName = DBTool.ToString(row["上报人名称"]);

                caseItem.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                //事件的坐标
                caseItem.XY = DBTool.ToString(row["坐标位置"]);
                //事件的范围
                caseItem.Area = DBTool.ToString(row["工程区域"]);

                //工程名称
                caseItem.ProjectName = DBTool.ToString(row["工程名称"]);
                //该业务流水步骤的ID
                caseItem.StepID = DBTool.ToString(row["ID0"]);
                //该业务流水所属的流程名称
                caseItem.FlowName = DBTool.ToString(row["流程名称"]);
                //该业务流水所属的流程编号
                caseItem.FlowID = DBTool.ToString(row["流程ID"]);
                //该业务流水步骤的活动ID
                caseItem.ActiveID = DBTool.ToString(row["活动ID"]);
                //该业务流水步骤是否结束
                caseItem.IsOver = DBTool.ToString(row["是否结束"]);
                // Always "0" in this listing.
                caseItem.NextNodeID = "0";
                //该业务流水步骤的名称
                caseItem.ActiveName = DBTool.ToString(row["节点名称"]);
                //承办时间
                caseItem.UnderTakeTime = DBTool.ToDateString(row["cbtime"]);
                //办结时间
                caseItem.FinishTime = DBTool.ToDateString(row["bjtime"]);
                //该业务流水步骤主办人
                caseItem.UnderTakeMan = DBTool.ToString(row["承办人"]);
                //该业务流水步骤的移交方向
                caseItem.Direction = DBTool.ToString(row["移交方向"]);
                //该业务流水步骤的承办意见
                caseItem.Opinion = DBTool.ToString(row["承办意见"]);
                //业务类型
                caseItem.BusinessType = DBTool.ToString(row["业务类型"]);

                List<string> fieldName = new List<string>();
                if (!dic.ContainsKey(caseItem.EventName))
                {
                    fieldName = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName, "");
                    dic.Add(caseItem.EventName, fieldName);
                }
                else
                {
                    fieldName = dic[caseItem.EventName];
                }
                // The first list entry is a comma-separated list of field names; the j-th name
                // labels result column 摘要j, and blank values are skipped.
                string[] arrFieldName = fieldName[0].Split(',');
                for (int j = 0; j < arrFieldName.Length; j++)
                {
                    string value = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        continue;
                    }
                    caseItem.Summary += dt.Rows[i]["摘要" + j] + " — ";
                    caseItem.SummaryDetail += arrFieldName[j] + "：" + dt.Rows[i]["摘要" + j] + "&emsp;";
                }
                // Removes the trailing "&emsp;" (6 characters) added after the last summary part.
                int pos = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    if (caseItem.SummaryDetail.Trim().Substring(pos).Length == 6)
                    {
                        caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(pos).Trim();
                    }
                }
                // Each summary part ends with " — ", so after trimming a final '—' is the last
                // character and gets cut off.
                pos = caseItem.Summary.Trim().LastIndexOf('—');
                if (pos >= 0)
                {
                    if (caseItem.Summary.Trim().Substring(pos).Length == 1)
                    {
                        caseItem.Summary = caseItem.Summary.Remove(pos).Trim();
                    }
                }
                caseItem.DoingPage = DBTool.ToString(row["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseItem.OperType = DBTool.ToString(row["操作类型"]);

                // The overtime query returns the overtime flag first and its description second.
                List<string> overTime = EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                caseItem.IsOverTime = overTime[0];
                caseItem.OverTimeInfo = overTime[1];
                caseItem.BusinessCode = DBTool.ToString(row["业务编码"]);

                caseItem.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(row["字段集"]);
                caseItem.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(row["事件权限"]);
                caseItem.IsCreate = DBTool.ToString(row["是否发起"]);
                caseItem.IsReport = DBTool.ToString(row["是否上报"]);
                caseBoxList.Add(caseItem);
            }

            return caseBoxList;
        }

        /// <summary>
        /// 判断排序字段是否均为查询结果中的列
        /// </summary>
        private static bool IsResultColumn(string sql, string sortFields)
        {
            string err;
            // Wrapping the query in "select top 0" returns only the column schema, without rows.
            DataTable schema = DatabaseHelper.Instance.ExecuteDataTable("select top 0 * from (" + sql + ") q", out err);
            if (schema == null || !string.IsNullOrEmpty(err))
            {
                return false;
            }
            // Each comma-separated sort entry is trimmed, and one surrounding pair of [ ] is
            // removed. An empty entry, such as one after a trailing comma, or any name not among
            // the result columns, rejects the whole list.
            foreach (string field in sortFields.Split(','))
            {
                string name = field.Trim();
                if (name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
                {
                    name = name.Substring(1, name.Length - 2);
                }
                if (name.Length == 0 || !schema.Columns.Contains(name))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
