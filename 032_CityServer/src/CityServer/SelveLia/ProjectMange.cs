/*
 * Serves chart statistics and a paged project list for two kinds of work: household meter
 * installation orders (the methods before the region) and pipeline projects with their cases (the
 * methods inside it). Every method builds one SQL string, adds inclusive date bounds with single
 * quotes doubled, runs it through DataBaseHelper.ExecuteDataTable on ProjectOpr.connString and
 * maps each DataRow to an item. The first five methods report failure through out parameters:
 * statusCode becomes "1002" and an empty Results is returned. The region's methods write status
 * into result.say instead, and the paged list uses "1008". GetProjectStatusStatistics and
 * GetProjectCaseData share the case subquery from getProjectFlowSql.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;

namespace CityServer.SelveLia
{
    /// <summary>
    /// Has no fields, so each method builds and runs its own query and the methods can be called in
    /// any order.
    /// </summary>
    public class ProjectMange
	{
        /// <summary>
        /// 工程图表统计：按工程统计
        /// </summary>
        /// <param name="startDate">统计开始时间</param>
        /// <param name="endDate">统计结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回信息</param>
        public Results<EngineeringStatisticsItem> GetEngineeringStatistics(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            Results<EngineeringStatisticsItem> result = new Results<EngineeringStatisticsItem>();
            errMsg = string.Empty;
            // "0000" is the success code and stays unless the query reports an error.
            statusCode = "0000";
            string timeWhere = "";
            // A null or empty bound adds nothing, so with both empty every date counts; each bound
            // is inclusive, and a single quote in the input is doubled so it stays inside the
            // literal.
            if (!string.IsNullOrEmpty(startDate))
            {
                timeWhere += " and 上报时间 >= '" + startDate.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                timeWhere += " and 上报时间 <= '" + endDate.Replace("'", "''") + "'";
            }
            // The type 0 rows count live event rows joined to each of the two order tables, where
            // 是否删除 NULL or anything but 1 counts as live. The type 1 rows group distinct orders by
            // 是否结束: 1 and 2 both give 已完成, and a value outside 0–4 gives a NULL status that forms
            // its own group. timeWhere is added to all three subqueries, so every count uses the
            // same window.
            var dt = DataBaseHelper.ExecuteDataTable(@"select *,0 type from(
	                            select count(*)count,'户表报装流程' name from [户表报装工单表] t1,[户表报装事件表] t2 where t1.工单编号 = t2.工单编号 and (t2.是否删除 is NULL or t2.是否删除 != 1) " + timeWhere + @"
	                            union all
	                            select count(*)count,'户表简易流程' name from [户表简易流程工单表] t1,[户表报装事件表] t2 where t1.工单编号 = t2.工单编号 and (t2.是否删除 is NULL or t2.是否删除 != 1) " + timeWhere + @"	                            
                            )t
                            union all
                            select count(*)count, status name, 1 type
                            from (
	                            select 
		                            case 是否结束 
			                            when 0 then '进行中' 
			                            when 1 then '已完成' 
			                            when 2 then '已完成' 
			                            when 3 then '挂起'
			                            when 4 then '注销'
		                            end status
	                            from 
		                            工单流程状态表 t1,
		                            (
			                            select distinct 工单编号,是否删除 from [户表报装事件表] t1 
                                            where (exists(select 0 from [户表报装工单表] t2 where t1.工单编号 = t2.工单编号)
				                            or exists(select 0 from [户表简易流程工单表] t2 where t1.工单编号 = t2.工单编号)) " + timeWhere + @"
		                            )t2 
	                            where t1.流程名称 in('户表报装','户表简易流程') and t1.工单编号 = t2.工单编号 and (t2.是否删除 is NULL or t2.是否删除 != 1)
                            )t 
                            group by status", ProjectOpr.connString, out errMsg);

            // On error the empty result goes back and errMsg keeps the message from the query.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode ="1002";
                return result; 
            }

            // type comes from the integer literal 0 or 1 and becomes "0" or "1"; a NULL status
            // name becomes an empty string through DBNull.ToString.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                result.getMe.Add(new EngineeringStatisticsItem()
                {
                    name = dr["name"].ToString(),
                    count = Convert.ToInt32(dr["count"]),
                    type = dr["type"].ToString()
                });
            }

            return result;
        }

        /// <summary>
        /// 工程统计图表：收费情况
        /// </summary>
        /// <param name="startDate">统计开始时间</param>
        /// <param name="endDate">统计结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回信息</param>
        public Results<ChargeItem> GetChargeInfo(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            Results<ChargeItem> result = new Results<ChargeItem>();
            errMsg = string.Empty;
            statusCode = "0000";
            string timeWhere = "";
            if (!string.IsNullOrEmpty(startDate))
            {
                // 操作时间 is text, so tab characters (char(9)) are stripped and trailing spaces
                // trimmed before convert(datetime); a value that still cannot convert raises a
                // conversion error.
                timeWhere += " and convert(datetime,rtrim(replace(t2.[操作时间],char(9),''))) >= '" + startDate.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                timeWhere += " and convert(datetime,rtrim(replace(t2.[操作时间],char(9),''))) <= '" + endDate.Replace("'", "''") + "'";
            }
            // Only history rows of the 施工 node in the 户表报装 flow with 移交方向 = 1 are joined. The
            // amounts are summed per 分中心 with NULL counted as 0, and 签订合同工程款 is cast to FLOAT
            // first, so it must hold numeric text.
            var dt = DataBaseHelper.ExecuteDataTable(@"SELECT t1.[分中心]      
                                ,SUM(ISNULL(CONVERT(FLOAT,[签订合同工程款]),0)) 应收     
                                ,SUM(ISNULL([已收总金额],0))已收
                                ,SUM(ISNULL([未收总金额],0))未收
                                ,SUM(ISNULL([剩余总金额],0))剩余      
                            FROM [户表报装工单表]t1,[工单历史操作记录表] t2
                            where t2.流程名称 = '户表报装' and t2.节点名称 = '施工' and 移交方向 = 1 and t1.工单编号 = t2.工单编号 " + timeWhere + @"
                            GROUP BY t1.分中心", ProjectOpr.connString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1002";
                return result;
            }

            // The sums are passed on as strings in the default number format of ToString.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                result.getMe.Add(new ChargeItem()
                {
                    areaName = dr["分中心"].ToString(),
                    shouldCharge = dr["应收"].ToString(),
                    changed = dr["已收"].ToString(),
                    unCharge = dr["未收"].ToString(),
                    surplus = dr["剩余"].ToString()
                });
            }

            return result;
        }

        /// <summary>
        /// 工程统计图表：流程情况
        /// </summary>
        /// <param name="startDate">统计开始时间</param>
        /// <param name="endDate">统计结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回信息</param>
        public Results<OverdueItem> GetOverdueInfo(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            Results<OverdueItem> result = new Results<OverdueItem>();
            errMsg = string.Empty;
            statusCode = "0000";
            string timeWhere = "";
            if (!string.IsNullOrEmpty(startDate))
            {
                timeWhere += " and 上报时间 >= '" + startDate.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                timeWhere += " and 上报时间 <= '" + endDate.Replace("'", "''") + "'";
            }
            // t1 counts flow-state rows of the 户表报装 flow per 分中心. t2 and t3 count time-limit
            // records whose rule exists, split by whether 预计完成时间 is earlier than the finish time.
            // An unfinished record is measured against GETDATE(), so it becomes overdue once its
            // deadline passes. The left joins keep every 分中心 from t1, and isnull turns a missing
            // count into 0. A 分中心 with no flow rows is not listed even when it has time-limit
            // records.
            var dt = DataBaseHelper.ExecuteDataTable(@"select t1.分中心,isnull(t1.流程数,0)流程数,isnull(t2.超期数,0)超期数,isnull(t3.及时数,0)及时数
                            from(
	                            select t3.[分中心],count(0) 流程数 from 工单流程状态表 t1,户表报装事件表 t2,[户表报装工单表] t3 where t1.事件编号 = t2.事件编号 and t2.工单编号 = t3.工单编号 and 流程名称 = '户表报装' " + timeWhere + @" group by t3.分中心 
                            )t1
                            left join (
	                            select t3.[分中心],count(0) 超期数 from 工单时限记录表 t1,工单时限规则配置表 t2,[户表报装工单表] t3 where t1.规则ID = t2.ID and t1.工单编号 =  t3.工单编号 and t1.预计完成时间 < ISNULL(t1.实际完成时间,GETDATE()) " + timeWhere + @" group by t3.分中心
                            )t2 on t1.分中心 = t2.分中心
                            left join(
	                            select  t3.[分中心],count(0) 及时数 from 工单时限记录表 t1,工单时限规则配置表 t2 ,[户表报装工单表] t3 where t1.规则ID = t2.ID and t1.工单编号 =  t3.工单编号 and t1.预计完成时间 >= ISNULL(t1.实际完成时间,GETDATE()) " + timeWhere + @" group by t3.分中心
                            )t3 on t1.分中心 = t3.分中心",
                          ProjectOpr.connString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1002";
                return result;
            }

            // timelimitCount adds the two counts: 3 overdue and 7 timely give 10. A record with a
            // NULL 预计完成时间 fails both comparisons and is in neither count.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                result.getMe.Add(new OverdueItem()
                {
                    areaName = dr["分中心"].ToString(),
                    flowCount = Convert.ToInt32(dr["流程数"]),
                    overdueCount = Convert.ToInt32(dr["超期数"]),
                    timelyCount = Convert.ToInt32(dr["及时数"]),
                    timelimitCount = Convert.ToInt32(dr["超期数"]) + Convert.ToInt32(dr["及时数"])
                });
            }

            return result;
        }

        /// <summary>
        /// 工程统计图表：发票项目进度
        /// </summary>
        /// <param name="startDate">统计开始时间</param>
        /// <param name="endDate">统计结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回信息</param>
        public Results<Invoice> GetInvoice(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            Results<Invoice> result = new Results<Invoice>();
            errMsg = string.Empty;
            statusCode = "0000";
            // Each half aggregates without GROUP BY, so exactly two rows always come back, one per
            // status. A status with no invoices gives a NULL sum.
            var dt = DataBaseHelper.ExecuteDataTable(@" select sum(isnull(发票金额,0)) sum,'未付款' name  from 户表_工程发票记录表 WHERE [状态]='未付款'
                            union all
                            select sum(isnull(发票金额,0)) sum,'已付款' name from 户表_工程发票记录表 WHERE [状态]='已付款'",
                          ProjectOpr.connString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1002";
                return result;
            }

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                result.getMe.Add(new Invoice()
                {
                    name = DBTool.ToString(dr["name"]),
                    value = DBTool.ToInt(dr["sum"])
                });
            }

            return result;
        }

        /// <summary>
        /// 工程统计图表：
        /// </summary>
        /// <param name="startDate">统计开始时间</param>
        /// <param name="endDate">统计结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">返回信息</param>
        public Results<EngineeringStatisticsItem> GetOptimizingBusinessData(string startDate, string endDate, out string statusCode, out string errMsg)
        {
            Results<EngineeringStatisticsItem> result = new Results<EngineeringStatisticsItem>();
            errMsg = string.Empty;
            statusCode = "0000";
            string timeWhere = "";
            if (!string.IsNullOrEmpty(startDate))
            {
                timeWhere += " and 上报时间 >= '" + startDate.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                timeWhere += " and 上报时间 <= '" + endDate.Replace("'", "''") + "'";
            }
            // Counts events whose 建议性质 is 优化营商 per 分中心; the sum column holds that count.
            var dt = DataBaseHelper.ExecuteDataTable(@"select 分中心 name,count(0) sum 
                            from 户表报装事件表 
                            where 建议性质 = '优化营商'
                            " + timeWhere + @"
                            group by 分中心", ProjectOpr.connString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1002";
                return result;
            }

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // Only name and count are filled, and type stays at its default.
                result.getMe.Add(new EngineeringStatisticsItem()
                {
                    name = DBTool.ToString(dr["name"]),
                    count = DBTool.ToInt(dr["sum"])
                });
            }

            return result;
        }
        #region 管线数据服务接口新增
        /// <summary>
        /// 统计各类工程数量(按工程分类)
        /// </summary>
        public Results<EngineeringStatisticsItem> GetProjectTypeStatistics(string startTime, string endTime)
		{
			var result = new Results<EngineeringStatisticsItem>();
			string error = "";
			string statusCode = "0000";
			// getTimeSql gives inclusive bounds on the unqualified column APPROVALTIME, so that
			// name must resolve to exactly one joined table.
			string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
			// COUNT(1) counts joined case rows rather than distinct projects, so a project with
			// two cases in the listed flows adds 2 to its type. A project counts as live when
			// EXIST is 1 or NULL.
			var dt = DataBaseHelper.ExecuteDataTable(@"SELECT PROJECTTYPE AS type, COUNT(1) AS count
                                FROM [CIV_GLGD_PIPELINEPRO_MAIN] t
	                                JOIN [CIV_GLGD_PIPELINEPRO_CASEFLOW] t1 ON t.PROJECTID = t1.ProjectID
	                                JOIN [FLOW_CASEINFO] t2 ON t1.CASENO = t2.案件编号
	                                JOIN [FLOWCTRLTBL] t3 ON t2.流程ID = t3.流程ID
                                WHERE (EXIST = 1
		                                OR EXIST IS NULL) " + timeWhere + @"
	                                AND t3.流程名称 IN ('桂林管道内审工程', '桂林管道外审工程')
                                GROUP BY PROJECTTYPE", ProjectOpr.connString, out error);

			// error was passed as out, so it now holds the query's message, and this method
			// reports it through result.say rather than through out parameters.
			if (!string.IsNullOrEmpty(error))
			{
				result.say.statusCode = "1002";
				result.say.errMsg = error;

				return result;
			}
			foreach (System.Data.DataRow dr in dt.Rows)
			{
				result.getMe.Add(new EngineeringStatisticsItem()
				{
					count = Convert.ToInt32(dr["count"]),
					type = dr["type"].ToString()
				});
			}

			// On success say carries "0000" and the empty error string.
			result.say.statusCode = statusCode;
			result.say.errMsg = error;

			return result;
		}

        /// <summary>
        /// 统计管道内外审数量
        /// </summary>
        public Results<EngineeringStatisticsItem> GetProjectCaseTypeStatistics(string startTime, string endTime)
		{
			var result = new Results<EngineeringStatisticsItem>();
			string error = "";
			string statusCode = "0000";
			string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
			// Works like GetProjectTypeStatistics but has no FLOWCTRLTBL join, so cases of every
			// flow are counted, not only the two flows named there.
			var dt = DataBaseHelper.ExecuteDataTable(@"SELECT PROJECTTYPE AS type, COUNT(1) AS count
                            FROM [CIV_GLGD_PIPELINEPRO_MAIN] t1
	                            JOIN [CIV_GLGD_PIPELINEPRO_CASEFLOW] t2 ON t1.ProjectID = t2.ProjectID
	                            JOIN [FLOW_CASEINFO] t3 ON t2.CASENO = t3.案件编号
                            WHERE (t1.EXIST = 1
	                            OR t1.EXIST IS NULL) " + timeWhere + @"
                            GROUP BY PROJECTTYPE", ProjectOpr.connString, out error);

			if (!string.IsNullOrEmpty(error))
			{
				result.say.statusCode = "1002";
				result.say.errMsg = error;

				return result;
			}

			foreach (System.Data.DataRow dr in dt.Rows)
			{
				result.getMe.Add(new EngineeringStatisticsItem()
				{
					count = Convert.ToInt32(dr["count"]),
					type = dr["type"].ToString()
				});
			}

			result.say.statusCode = statusCode;
			result.say.errMsg = error;

			return result;
		}

        /// <summary>
        /// 按工程统计工程数量(按状态)
        /// </summary>
        public Results<EngineeringStatisticsItem> GetProjectStatusStatistics(string startTime, string endTime)
		{
			var result = new Results<EngineeringStatisticsItem>();
			string error = "";
			string statusCode = "0000";
			string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
			string projectSql = getProjectFlowSql();

			// FinishFlag = 1 wins over 历史标志; then 1 means 注销, 16 means 挂起, and anything else means
			// 进行中. Grouping is by FinishFlag and 历史标志 rather than by the label, so one label can
			// appear in several rows. For example, 历史标志 0 and 2 each give a 进行中 row, and the rows
			// must be added to get that status's total.
			var dt = DataBaseHelper.ExecuteDataTable(@"SELECT CASE 
		                            WHEN FinishFlag = 1 THEN '已完成'
		                            WHEN 历史标志 = 1 THEN '注销'
		                            WHEN 历史标志 = 16 THEN '挂起'
		                            ELSE '进行中'
	                            END AS status, COUNT(1) AS count
                            FROM [CIV_GLGD_PIPELINEPRO_MAIN] t1
	                            JOIN (" + projectSql + @") t2 ON t1.PROJECTID = t2.ProjectID
                            WHERE (t1.EXIST = 1
	                            OR t1.EXIST IS NULL) " + timeWhere + @"
                            GROUP BY FinishFlag, 历史标志", ProjectOpr.connString, out error);
			if (!string.IsNullOrEmpty(error))
			{
				result.say.statusCode = "1002";
				result.say.errMsg = error;

				return result;
			}
			foreach (System.Data.DataRow dr in dt.Rows)
			{
				// The status label goes into type, and name stays unset.
				result.getMe.Add(new EngineeringStatisticsItem()
				{
					count = Convert.ToInt32(dr["count"]),
					type = dr["status"].ToString()
				});
			}

			result.say.statusCode = statusCode;
			result.say.errMsg = error;

			return result;
		}

        /// <summary>
        /// 统计监管雷达和App的上报统计
        /// </summary>
        public Results<ProjectStatisticData> GetProjectReportStatistics(string startTime, string endTime)
		{
			var result = new Results<ProjectStatisticData>();
			var resultList = new List<ProjectStatisticData>();
			string error = "";
			string statusCode = "0000";
			string timeWhere = ProjectOpr.getTimeSql("REPORTTIME", startTime, endTime);
			// t1 counts supervision events (type 质量监管 or 安全监管) per month and t2 counts all
			// construction state rows per month, with the same REPORTTIME bounds on both. The FULL
			// JOIN keeps months found on one side only: the missing count becomes 0, and year and
			// month fall back to t2 because len(NULL) is NULL and the CASE goes to ELSE. A month
			// with 4 supervision reports and none from construction gives 监管上报 4 and 施工上报 0.
			var dt = DataBaseHelper.ExecuteDataTable(@"SELECT ISNULL(t1.监管上报, 0) AS 监管上报
	                            , ISNULL(t2.施工上报, 0) AS 施工上报
	                            , CASE 
		                            WHEN len(t1.year) > 0 THEN t1.year
		                            ELSE t2.year
	                            END AS year
	                            , CASE 
		                            WHEN len(t1.month) > 0 THEN t1.month
		                            ELSE t2.month
	                            END AS month
                            FROM (
	                            SELECT COUNT(1) AS 监管上报, YEAR(REPORTTIME) AS year
		                            , MONTH(REPORTTIME) AS month
	                            FROM [CIV_GLGD_PIPELINEPRO_EVENT_INFO]
	                            WHERE (EXIST = 1
			                            OR EXIST IS NULL)
		                            AND type IN ('质量监管', '安全监管') " + timeWhere + @"
	                            GROUP BY YEAR(REPORTTIME), MONTH(REPORTTIME)
                            ) t1
	                            FULL JOIN (
		                            SELECT COUNT(*) AS 施工上报, YEAR(REPORTTIME) AS year
			                            , MONTH(REPORTTIME) AS month
		                            FROM [CIV_GLGD_PIPELINEPRO_STATE_INFO]
		                            WHERE (EXIST = 1
			                            OR EXIST IS NULL) " + timeWhere + @"
		                            GROUP BY YEAR(REPORTTIME), MONTH(REPORTTIME)
	                            ) t2
	                            ON t1.year = t2.year
		                            AND t1.month = t2.month
                            ORDER BY year, month", ProjectOpr.connString, out error);
			if (!string.IsNullOrEmpty(error))
			{
				result.say.statusCode = "1002";
				result.say.errMsg = error;

				return result;
			}

			// year and month arrive as numbers and are kept as strings.
			foreach (System.Data.DataRow dr in dt.Rows)
			{
				resultList.Add(new ProjectStatisticData()
				{
					year = dr["year"].ToString(),
					month = dr["month"].ToString(),
					施工上报 = Convert.ToInt32(dr["施工上报"]),
					监管上报 = Convert.ToInt32(dr["监管上报"])
				});
			}
			result.getMe = resultList;
			result.say.statusCode = statusCode;
			result.say.errMsg = error;

			return result;
		}

        /// <summary>
        /// 统计每个工程下案件数量
        /// </summary>
        public Results<ProjectCaseData> GetCaseCountByProject(string startTime, string endTime)
        {
            var result = new Results<ProjectCaseData>();
            var resultList = new List<ProjectCaseData>();
            string error = "";
            string statusCode = "0000";
            string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
            // The inner union adds a 已完成 row for every case flow with FinishFlag = 1, and also one
            // row per case flow joined to FLOW_CASEINFO, labelled by 历史标志 (1 注销, 16 挂起, else 进行中).
            // SUM(CASE …) turns these labels into four columns per ProjectID, limited to live
            // projects in the time window. A project whose labels are 已完成, 进行中 and 进行中 returns 1,
            // 0, 0 and 2.
            var dt = DataBaseHelper.ExecuteDataTable(@"SELECT t1.ProjectID, SUM(CASE 
		                        WHEN state = '已完成' THEN 1
		                        ELSE 0
	                        END) AS '已完成', SUM(CASE 
		                        WHEN state = '注销' THEN 1
		                        ELSE 0
	                        END) AS '注销'
	                        , SUM(CASE 
		                        WHEN state = '挂起' THEN 1
		                        ELSE 0
	                        END) AS '挂起', SUM(CASE 
		                        WHEN state = '进行中' THEN 1
		                        ELSE 0
	                        END) AS '进行中'
                        FROM (
	                        SELECT ProjectID, '已完成' AS state
	                        FROM [CIV_GLGD_PIPELINEPRO_CASEFLOW]
	                        WHERE FinishFlag = 1
	                        UNION ALL
	                        SELECT ProjectID
		                        , CASE 
			                        WHEN 历史标志 = 1 THEN '注销'
			                        WHEN 历史标志 = 16 THEN '挂起'
			                        ELSE '进行中'
		                        END AS state
	                        FROM [FLOW_CASEINFO]
		                        JOIN [CIV_GLGD_PIPELINEPRO_CASEFLOW] ON 案件编号 = CaseNO
                        ) t1
	                        JOIN [CIV_GLGD_PIPELINEPRO_MAIN] t2 ON t1.ProjectID = t2.PROJECTID
                        WHERE (t2.EXIST = 1
	                        OR t2.EXIST IS NULL) " + timeWhere + @"
                        GROUP BY t1.ProjectID
                        ORDER BY t1.ProjectID", ProjectOpr.connString, out error);

            if (!string.IsNullOrEmpty(error))
            {
                result.say.statusCode = "1002";
                result.say.errMsg = error;

                return result;
            }
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                resultList.Add(new ProjectCaseData()
                {
                    projectId = dr["ProjectID"].ToString(),
                    已完成 = Convert.ToInt32(dr["已完成"]),
                    注销 = Convert.ToInt32(dr["注销"]),
                    挂起 = Convert.ToInt32(dr["挂起"]),
                    进行中 = Convert.ToInt32(dr["进行中"])
                });
            }

            result.getMe = resultList;
            result.say.statusCode = statusCode;
            result.say.errMsg = error;

            return result;
        }

        /// <summary>
        /// 查询工程的区域信息
        /// </summary>
        public Results<ProjectData> GetProjectArea(string startTime, string endTime)
        {
            var result = new Results<ProjectData>();
            var resultList = new List<ProjectData>();
            string error = "";
            string statusCode = "0000";
            string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
            // The inner join leaves out projects that have no GEOM row, and the rows are ordered
            // by project type.
            var dt = DataBaseHelper.ExecuteDataTable(@"SELECT t1.Geometry, t2.PROJECTNAME, t2.PROJECTID, t2.PROJECTTYPE
                            FROM [CIV_GLGD_PIPELINEPRO_GEOM] t1
	                            JOIN [CIV_GLGD_PIPELINEPRO_MAIN] t2 ON t1.ID = t2.PROJECTID
                            WHERE (t2.EXIST = 1
	                            OR t2.EXIST IS NULL) " + timeWhere + " order by t2.PROJECTTYPE", ProjectOpr.connString, out error);

            if (!string.IsNullOrEmpty(error))
            {
                result.say.statusCode = "1002";
                result.say.errMsg = error;

                return result;
            }

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // Geometry is passed on as the text ToString gives for the stored value.
                resultList.Add(new ProjectData()
                {
                    projectId = dr["PROJECTID"].ToString(),
                    projectName = dr["PROJECTNAME"].ToString(),
                    projectType = dr["PROJECTTYPE"].ToString(),
                    geometry = dr["Geometry"].ToString()
                });
            }

            result.getMe = resultList;
            result.say.statusCode = statusCode;
            result.say.errMsg = error;

            return result;
        }

        /// <summary>
        /// Lists project cases that match the filters, optionally paged. totalNum is the count of
        /// all matches before paging, and statusCode and errMsg report failure.
        /// </summary>
        public List<ProjectCaseInfo> GetProjectCaseData(string projectAbstract, string projectStatus, string projectType,
             int pageSize, int pageIndex, string sortFields, string direction, string activeName, string startTime, string endTime, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var resultList = new List<ProjectCaseInfo>();
            // Each optional filter adds another " and" clause to the same string that ends the
            // WHERE.
            string timeWhere = ProjectOpr.getTimeSql("APPROVALTIME", startTime, endTime);
            if (!string.IsNullOrWhiteSpace(projectAbstract))
            {
                // The keyword is matched as a substring of either the name or the number; quotes
                // are doubled, but % and _ still act as LIKE wildcards.
                timeWhere += string.Format(" and (PROJECTNAME like '%{0}%' or PROJECTNO like '%{0}%')", projectAbstract.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(projectStatus))
            {
                // status is the computed label of the derived table T, so only 已完成, 注销, 挂起 or 进行中
                // match.
                timeWhere += string.Format(" and status = '{0}'", projectStatus.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                timeWhere += string.Format(" and PROJECTTYPE = '{0}'", projectType.Replace("'", "''"));
            }
            string projectSql = getProjectFlowSql();
            // T pairs each project with its cases from getProjectFlowSql. The left join keeps
            // projects without geometry, with a NULL Geometry. The filters sit on the outer query,
            // so they can use T's status alias.
            var strSql = @"SELECT T.*,T2.Geometry FROM 
                            (SELECT t1.*, t2.CaseNO mCaseNO, t2.CaseName, t2.BidName,t2.CreateTime, t2.EndTime
                            , CASE 
		                            WHEN FinishFlag = 1 THEN '已完成'
		                            WHEN 历史标志 = 1 THEN '注销'
		                            WHEN 历史标志 = 16 THEN '挂起'
		                            ELSE '进行中'
	                            END AS status
                            FROM [CIV_GLGD_PIPELINEPRO_MAIN] t1
                               JOIN (" + projectSql + @") t2 ON t1.PROJECTID = t2.ProjectID) T 
                               Left JOIN [CIV_GLGD_PIPELINEPRO_GEOM] T2 ON T.PROJECTID = T2.ID
                            WHERE (T.EXIST = 1
                                OR T.EXIST IS NULL) " + timeWhere;
            // The count runs on the unpaged SQL, so totalNum covers every matching row.
            totalNum = DataBaseHelper.GetRecordCount(strSql, ProjectOpr.connString, out errMsg);

            // Paging applies only when both values are positive; otherwise every matching row is
            // returned.
            if (pageSize > 0 && pageIndex > 0)
            {
                // With pageSize 10 and pageIndex 3, firstIndex is 21 and lastIndex is 31.
                int firstIndex = pageSize * (pageIndex - 1) + 1;
                int lastIndex = pageSize * pageIndex + 1;
                // Only the exact lowercase "desc" requests descending order.
                strSql = DataBaseHelper.GetPagedQuerySql2(strSql, sortFields, firstIndex, lastIndex, direction == "desc");
            }
            var dt = DataBaseHelper.ExecuteDataTable(strSql, ProjectOpr.connString, out errMsg);

            // The driver's message is replaced by a fixed text and code "1008", and the empty list
            // goes back while totalNum keeps the count already read.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return resultList;
            }

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                resultList.Add(new ProjectCaseInfo()
                {
                    projectId = DBTool.ToString(dr["PROJECTID"]),
                    projectName = DBTool.ToString(dr["PROJECTNAME"]),
                    projectNO = DBTool.ToString(dr["PROJECTNO"]),
                    projectType = DBTool.ToString(dr["PROJECTTYPE"]),
                    projectAddress = DBTool.ToString(dr["PROJECTADDRESS"]),
                    projectGeom = DBTool.ToString(dr["Geometry"]),
                    caseNO = DBTool.ToString(dr["mCaseNO"]),
                    caseName = DBTool.ToString(dr["CaseName"]),
                    caseStatus = DBTool.ToString(dr["status"]),
                    bidName = DBTool.ToString(dr["BidName"]),
                    createTime = DBTool.ToString(dr["CreateTime"]),
                    endTime = DBTool.ToString(dr["EndTime"]),
                    approvalTime = DBTool.ToString(dr["APPROVALTIME"])
                });
            }

            return resultList;
        }        

        /// <summary>
        /// Gives one row per project case with the same seven columns in both branches, as UNION
        /// ALL requires. Projects without bid sections take their cases directly, limited to flows
        /// with 流程状态 = 1 and the two listed names, and get an empty BidName. Projects with bid
        /// sections get one row per section through BIDCASENO, with the section name as BidName and
        /// no flow filter, so three sections give three rows.
        /// </summary>
        private string getProjectFlowSql()
        {
            return @"SELECT c1.ProjectID, c1.CaseNO, c1.FinishFlag,c1.CreateTime,c1.EndTime,c2.案件名称 CaseName, c2.历史标志,'' BidName
                                FROM [CIV_GLGD_PIPELINEPRO_CASEFLOW] c1
	                                JOIN [FLOW_CASEINFO] c2 ON c1.CaseNO = c2.案件编号
	                                JOIN [FLOWCTRLTBL] c3 ON c2.流程ID = c3.流程ID
                                WHERE c3.流程状态 = 1
	                                AND c3.流程名称 IN ('桂林管道内审工程', '桂林管道外审工程')
	                                AND c1.ProjectID NOT IN (
		                                SELECT PROJECTID
		                                FROM [CIV_GLGD_PIPELINEPRO_BIDSECTION]
	                                )
                                UNION ALL
                                SELECT c2.ProjectID, c2.CaseNO, c2.FinishFlag,c2.CreateTime,c2.EndTime,c3.案件名称 CaseName, c3.历史标志,c1.BIDSECTIONNAME BidName
                                FROM [CIV_GLGD_PIPELINEPRO_BIDSECTION] c1
	                                JOIN [CIV_GLGD_PIPELINEPRO_CASEFLOW] c2 ON c1.BIDCASENO = c2.CaseNO
	                                JOIN [FLOW_CASEINFO] c3 ON c2.CaseNO = c3.案件编号";
        }
		#endregion
	}
}
