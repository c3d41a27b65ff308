/*
 * Runs statistics queries over pipeline-project workflow data and returns the rows as model lists,
 * JSON or an Excel export. The three list methods follow one path. A base SELECT joins each
 * case-flow row to its project, bid section, latest workflow record and status. An outer SELECT
 * keeps only completed cases of the '桂林管道审批申请' flow, and optional filters are appended with their
 * values passed through SqlEscape. The total is counted before optional paging, and each row is
 * then copied into a model object. The photo method builds a per-reporter summary table and fills
 * its counts from a detail table through GetUserPhotoUploadDataHelper.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// Holds no fields. Every method builds its own SQL and reads results through the static
    /// database instances, so the methods can be called in any order and independently of each
    /// other.
    /// </summary>
    public class QueryStatistic
    {
        /// <summary>
        /// 按项目进度拨款统计
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNo">项目编号</param>
        /// <param name="applyStartDate">申请开始时间</param>
        /// <param name="applyEndDate">申请结束时间</param>
        /// <param name="type">拨款类型</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">第pageIndex呀</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式【默认为正序（asc）；降序（desc）】</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">输出执行结果状态码</param>
        /// <param name="errMsg">输出执行结果消息</param>
        /// <returns></returns>
        public List<ProjectProgressPayment> GetProjectProgressPaymentList(string projectName, string projectNo, string applyStartDate, string applyEndDate, string type, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // statusCode stays "0000" unless the data query fails (EX31001) or a row cannot be
            // converted (EX31002).
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectProgressPayment> list = new List<ProjectProgressPayment>();
            // Base query: one row per case-flow record and payment row. LANDFLOWGLOB is joined
            // only on its highest ID0 per 案件编号, so each case carries its latest workflow step.
            // BIDSECTIONID falls back to -1 and 标段数 to 0 when there is no bid section. 状态 checks
            // FinishFlag = 1 first, then 历史标志 1 or 16, and otherwise gives '进行中'. A case with
            // several rows in CIV_GLGD_PIPELINEPRO_APPLY_PAYMENT appears once per payment row.
            string sqlStr = @"select LANDFLOWGLOB.案件编号
                                , LANDFLOWGLOB.ID0
                                , FLOWCTRLTBL.流程名称
                                , FLOWNODE.节点名称 as 活动名称
                                , FLOWNODE.节点ID
                                , case when FLOW_CASEINFO.办结时间 is not null then FLOW_CASEINFO.办结时间 else LANDFLOWGLOB.承办时间 end as 承办时间
                                , LANDFLOWGLOB.活动ID
                                , LANDFLOWGLOB.流程ID
                                , LANDFLOWGLOB.承办人ID
                                , FLOW_CASEINFO.开始时间 as 开始时间
                                , FLOW_CASEINFO.办结时间 as 完成时间
                                , apply.类型,apply.本期申请拨款,apply.实付金额,apply.申请日期
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNAME
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNO
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTTYPE
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTADDRESS
					            , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTAREA 
								, case when CIV_GLGD_PIPELINEPRO_BIDSECTION.ID is null then -1 else CIV_GLGD_PIPELINEPRO_BIDSECTION.ID end as BIDSECTIONID
								, CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDSECTIONNAME 
					            , CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDCASENO
                                , case when FLOWNODE.节点类型 = 2 then 1 else 0 end as 历史标志
                                , FLOW_DEPOIST.沉淀时间
                                , FLOW_DEPOIST.沉淀意见
                                , FLOW_USERS.名称 as 沉淀人
                                , case when CIV_GLGD_PIPELINEPRO_CASEFLOW.FinishFlag = 1 then '已完成'
					                   when FLOW_CASEINFO.历史标志 = 1 then '注销'
					                   when FLOW_CASEINFO.历史标志 = 16 then '挂起'
					                   else '进行中' end as 状态
                                , CIV_GLGD_PIPELINEPRO_CASEFLOW.TABLENAME
                                , case when BidSection.BidNum is not null then BidSection.BidNum
                                       else 0 end as 标段数
                            from CIV_GLGD_PIPELINEPRO_CASEFLOW left join CIV_GLGD_PIPELINEPRO_MAIN on CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID								
							    left join CIV_GLGD_PIPELINEPRO_BIDSECTION on  CIV_GLGD_PIPELINEPRO_CASEFLOW.BIDSECTIONID=CIV_GLGD_PIPELINEPRO_BIDSECTION.ID 
								    and CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_BIDSECTION.PROJECTID 
					            left join LANDFLOWGLOB on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = LANDFLOWGLOB.案件编号
						            and LANDFLOWGLOB.ID0 in (select MAX(ID0) from LANDFLOWGLOB group by LANDFLOWGLOB.案件编号)
					            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = LANDFLOWGLOB.ID0 and FLOW_DEPOIST.沉淀状态 = 1
					            left join FLOW_CASEINFO on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = FLOW_CASEINFO.案件编号
					            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
					            left join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
						             and FLOWCTRLTBL.流程状态 = 1
					            left join FLOWNODE on LANDFLOWGLOB.活动ID = FLOWNODE.活动ID
                                left join 
                                (
	                                select COUNT(*) as BidNum, ProjectID 
	                                from CIV_GLGD_PIPELINEPRO_BIDSECTION
	                                group by  ProjectID
                                ) BidSection on BidSection.ProjectID = CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                left join dbo.CIV_GLGD_PIPELINEPRO_APPLY_PAYMENT apply on apply.案件编号 = FLOW_CASEINFO.案件编号";
            // Wrapping the base query lets every filter below refer to its aliases, such as 状态,
            // 流程名称 and 申请日期. Case-flows without a LANDFLOWGLOB match have a null 案件编号 and are
            // dropped. 流程名称 is null unless the flow's 流程状态 is 1, so those rows fail the flow
            // filter too. Only the three payment tables pass the TableName test.
            sqlStr = string.Format(@"select * from ({0}) t where 案件编号 is not null and 状态 = '已完成' and 流程名称 in ('桂林管道审批申请') and TableName in ('材料款支付表','施工款支付表','监理款支付表')", sqlStr);
            // Each filter is appended as " and ...", which depends on the where clause above
            // already being open; an appended filter that does not start with " and " would break
            // the statement.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // SqlEscape doubles quotes only, so % and _ typed into projectName still act as
                // LIKE wildcards; for example "A_1" also matches "AB1".
                sqlStr += string.Format(" and PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                // The project number uses the same substring match as the name, so a short number
                // matches every longer number that contains it.
                sqlStr += string.Format(" and PROJECTNO like '%{0}%'", SqlEscape(projectNo));
            }
            // The start bound is exclusive and the end bound inclusive. With both set, a 申请日期
            // equal to applyStartDate is left out, while one equal to applyEndDate is kept.
            if (!string.IsNullOrWhiteSpace(applyStartDate))
            {
                sqlStr += string.Format(" and 申请日期 > '{0}'", SqlEscape(applyStartDate));
            }
            if (!string.IsNullOrWhiteSpace(applyEndDate))
            {
                sqlStr += string.Format(" and 申请日期 <= '{0}'", SqlEscape(applyEndDate));
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                // type must equal the payment row's 类型 exactly; there is no partial match here.
                sqlStr += string.Format(" and 类型 = '{0}'", SqlEscape(type));
            }
            // The count runs on the filtered but unpaged query, so totalNum is the number of all
            // matching rows, not of this page. The errMsg it sets is replaced by the data query's
            // own errMsg below, and only that later value is checked.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlStr, out errMsg);
            // Paging needs all three of pageIndex, pageSize and sortFields. If any of them is
            // missing, zero or negative, every matching row comes back in whatever order the
            // database returns. Only the exact string "desc" gives descending order; any other
            // value, including "DESC", sorts ascending.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: pageSize 10 and pageIndex 3 give beginIndex 21 and endIndex 31.
                // Both numbers go to GetPagedQuerySql2, whose result replaces sqlStr, so the
                // statement run below is the paged one.
                int beginIndex = pageSize * (pageIndex - 1) + 1;//第beginIndex条记录开始
                int endIndex = pageSize * pageIndex + 1;//第到endIndex结束
                sqlStr = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sqlStr, sortFields, beginIndex, endIndex, direction == "desc");


            }
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlStr, out errMsg);
            // A null table or any non-empty errMsg returns the still-empty list with EX31001. The
            // database message is replaced by a fixed text.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return list;
            }
            // Columns are read by the aliases chosen in the SQL above, so renaming an alias there
            // requires changing the matching line here. DBNull values become empty strings through
            // ToString.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row is converted inside its own try. A failing row is skipped while
                    // later rows are still added, and statusCode then stays EX31002 even though
                    // the list holds the other rows.
                    try
                    {
                        DataRow dr = dt.Rows[i];
                        ProjectProgressPayment item = new ProjectProgressPayment();
                        item.ProjectName = dr["PROJECTNAME"].ToString();//	String 工程名称
                        item.ProjectAddr = dr["PROJECTADDRESS"].ToString();
                        item.ProjectNO = dr["PROJECTNO"].ToString();//	String 工程编号
                        // BIDSECTIONID arrives as -1 from the SQL when the case has no bid
                        // section, so callers receive the text "-1" rather than an empty string.
                        item.BidSectionID = dr["BIDSECTIONID"].ToString();//	String 工程标段ID，无标段时，返回-1
                        item.BidSectionName = dr["BIDSECTIONNAME"].ToString();//	String 工程标段名称
                        item.ProjectType = dr["PROJECTTYPE"].ToString();//	String 项目类型
                        item.ProjectGeometry = dr["PROJECTAREA"].ToString();//	String 要素几何要素（面）
                        item.CaseNO = dr["案件编号"].ToString();//	String 案件编号
                        item.StepID = dr["ID0"].ToString();//String 工程环节ID
                        item.ProjectID = dr["PROJECTID"].ToString();//String 工程ID
                        item.ActiveName = dr["活动名称"].ToString();//String 工程环节名称
                        item.ActiveID = dr["活动ID"].ToString();//	String 活动ID
                        item.CaseState = dr["状态"].ToString(); //	String 案件状态，办理中 已完成 注销 挂起（注销和挂起的属于中断的项目）
                        item.FlowName = dr["流程名称"].ToString(); //	String 流程名称
                        item.FlowID = dr["流程ID"].ToString(); //	String 流程ID
                        item.TableName = dr["TableName"].ToString();
                        item.Opinion = dr["沉淀意见"].ToString();
                        // A null 开始时间 is DBNull, which Convert.ToDateTime cannot cast. It falls
                        // into the catch and becomes an empty string. Any other value that cannot
                        // be converted keeps its raw text.
                        try
                        {
                            item.AcceptTime = Convert.ToDateTime(dr["开始时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.AcceptTime = dr["开始时间"].ToString();//	String 承办时间
                        }
                        try
                        {
                            item.FinishTime = Convert.ToDateTime(dr["完成时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.FinishTime = dr["完成时间"].ToString();//	String 办理完成时间（办结时间）
                        }

                        try
                        {
                            // 申请日期 is cut to the date alone, unlike the two times above, which
                            // keep hours, minutes and seconds.
                            item.ApplyDate = Convert.ToDateTime(dr["申请日期"]).ToString("yyyy-MM-dd");
                        }
                        catch (Exception)
                        {
                            item.ApplyDate = dr["申请日期"].ToString();
                        }
                        // ProjectType, read from PROJECTTYPE above, is overwritten whenever
                        // TableName is non-empty. The outer filter only keeps the three payment
                        // tables, so every item returned here carries one of those names as its
                        // ProjectType.
                        if (!string.IsNullOrEmpty(item.TableName))
                        {
                            item.ProjectType = item.TableName;
                        }

                        // The payment type and both amounts are passed on as the text that
                        // DataRow.ToString produces; no arithmetic is done on them.
                        item.ProgressPaymentType = dr["类型"].ToString();
                        item.ProgressPaymentMoney = dr["本期申请拨款"].ToString();
                        item.PaymentSum = dr["实付金额"].ToString();
                        list.Add(item);

                    }
                    catch
                    {
                        statusCode = "EX31002";
                        errMsg = "执行数据转换失败";

                    }

                }
            }

            // An empty list with statusCode "0000" means nothing matched. Callers must check
            // statusCode to tell that apart from a failure.
            return list;
        }

        /// <summary>
        /// 按项目进度注水损数据统计
        /// </summary>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNo">项目编号</param>
        /// <param name="applyType">申请类型【空值为全部，管道冲洗/停水审批申请】</param>
        /// <param name="applyYear">申请年份</param>
        /// <param name="applyMonth">申请月份</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">第pageIndex呀</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式【默认为正序（asc）；降序（desc）】</param>
        /// <param name="waterSum">总冲洗量</param>
        /// <param name="waterPriceSum">总水价</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">输出执行结果状态码</param>
        /// <param name="errMsg">输出执行结果消息</param>
        /// <returns></returns>
        public List<ProjectWaterUsage> GetProjectWaterUsageList(string projectName, string projectNo, string applyType, string applyYear, string applyMonth, int pageSize, int pageIndex, string sortFields, string direction, out float waterSum, out float waterPriceSum, out int totalNum, out string statusCode, out string errMsg)
        {
            // waterSum and waterPriceSum keep 0 when the totals query fails or when its sums are
            // NULL.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            waterSum = 0;
            waterPriceSum = 0;
            List<ProjectWaterUsage> list = new List<ProjectWaterUsage>();
            // Two branches share one column list so that UNION can stack them. The first reads
            // stop-water applications from CIV_GLGD_PIPELINEPRO_APPLY_STOP for 停水审批表 rows. The
            // second reads flushing applications from CIV_GLGD_PIPELINEPRO_APPLY_WASH for 管道冲洗表
            // rows. Each branch tags its rows with a literal ApplyType and maps its own end-date
            // column to 申请日期. UNION also drops rows that are identical in every column. Columns
            // must stay in the same order in both branches.
            string sqlStr = @"(select LANDFLOWGLOB.案件编号
                                , LANDFLOWGLOB.ID0
                                , FLOWCTRLTBL.流程名称
                                , FLOWNODE.节点名称 as 活动名称
                                , FLOWNODE.节点ID
                                , case when FLOW_CASEINFO.办结时间 is not null then FLOW_CASEINFO.办结时间 else LANDFLOWGLOB.承办时间 end as 承办时间
                                , LANDFLOWGLOB.活动ID
                                , LANDFLOWGLOB.流程ID
                                , LANDFLOWGLOB.承办人ID
                                , FLOW_CASEINFO.开始时间 as 开始时间
                                , FLOW_CASEINFO.办结时间 as 完成时间
                                , apply.影响范围,apply.水损单价,apply.水损总量,apply.水损总价,apply.申请停水结束日期 申请日期,apply.操作人,apply.操作时间,apply.备注
                                , '停水审批申请' ApplyType
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNAME
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNO
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTTYPE
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTADDRESS
					            , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTAREA 
								, case when CIV_GLGD_PIPELINEPRO_BIDSECTION.ID is null then -1 else CIV_GLGD_PIPELINEPRO_BIDSECTION.ID end as BIDSECTIONID
								, CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDSECTIONNAME 
					            , CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDCASENO
                                , case when FLOWNODE.节点类型 = 2 then 1 else 0 end as 历史标志
                                , FLOW_DEPOIST.沉淀时间
                                , FLOW_DEPOIST.沉淀意见
                                , FLOW_USERS.名称 as 沉淀人
                                , case when CIV_GLGD_PIPELINEPRO_CASEFLOW.FinishFlag = 1 then '已完成'
					                   when FLOW_CASEINFO.历史标志 = 1 then '注销'
					                   when FLOW_CASEINFO.历史标志 = 16 then '挂起'
					                   else '进行中' end as 状态
                                , CIV_GLGD_PIPELINEPRO_CASEFLOW.TABLENAME
                                , case when BidSection.BidNum is not null then BidSection.BidNum
                                       else 0 end as 标段数
                            from CIV_GLGD_PIPELINEPRO_CASEFLOW left join CIV_GLGD_PIPELINEPRO_MAIN on CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID								
							    left join CIV_GLGD_PIPELINEPRO_BIDSECTION on  CIV_GLGD_PIPELINEPRO_CASEFLOW.BIDSECTIONID=CIV_GLGD_PIPELINEPRO_BIDSECTION.ID 
								    and CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_BIDSECTION.PROJECTID 
					            left join LANDFLOWGLOB on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = LANDFLOWGLOB.案件编号
						            and LANDFLOWGLOB.ID0 in (select MAX(ID0) from LANDFLOWGLOB group by LANDFLOWGLOB.案件编号)
					            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = LANDFLOWGLOB.ID0 and FLOW_DEPOIST.沉淀状态 = 1
					            left join FLOW_CASEINFO on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = FLOW_CASEINFO.案件编号
					            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
					            left join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
						             and FLOWCTRLTBL.流程状态 = 1
					            left join FLOWNODE on LANDFLOWGLOB.活动ID = FLOWNODE.活动ID
                                left join 
                                (
	                                select COUNT(*) as BidNum, ProjectID 
	                                from CIV_GLGD_PIPELINEPRO_BIDSECTION
	                                group by  ProjectID
                                ) BidSection on BidSection.ProjectID = CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                left join dbo.CIV_GLGD_PIPELINEPRO_APPLY_STOP apply on apply.案件编号 = FLOW_CASEINFO.案件编号
                                where TableName = '停水审批表')
                                union
                                (select LANDFLOWGLOB.案件编号
                                , LANDFLOWGLOB.ID0
                                , FLOWCTRLTBL.流程名称
                                , FLOWNODE.节点名称 as 活动名称
                                , FLOWNODE.节点ID
                                , case when FLOW_CASEINFO.办结时间 is not null then FLOW_CASEINFO.办结时间 else LANDFLOWGLOB.承办时间 end as 承办时间
                                , LANDFLOWGLOB.活动ID
                                , LANDFLOWGLOB.流程ID
                                , LANDFLOWGLOB.承办人ID
                                , FLOW_CASEINFO.开始时间 as 开始时间
                                , FLOW_CASEINFO.办结时间 as 完成时间
                                , apply.影响范围,apply.水损单价,apply.水损总量,apply.水损总价,apply.申请冲洗结束日期 申请日期,apply.操作人,apply.操作时间,apply.备注
                                , '管道冲洗申请' ApplyType
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNAME
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNO
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTTYPE
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTADDRESS
					            , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTAREA 
								, case when CIV_GLGD_PIPELINEPRO_BIDSECTION.ID is null then -1 else CIV_GLGD_PIPELINEPRO_BIDSECTION.ID end as BIDSECTIONID
								, CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDSECTIONNAME 
					            , CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDCASENO
                                , case when FLOWNODE.节点类型 = 2 then 1 else 0 end as 历史标志
                                , FLOW_DEPOIST.沉淀时间
                                , FLOW_DEPOIST.沉淀意见
                                , FLOW_USERS.名称 as 沉淀人
                                , case when CIV_GLGD_PIPELINEPRO_CASEFLOW.FinishFlag = 1 then '已完成'
					                   when FLOW_CASEINFO.历史标志 = 1 then '注销'
					                   when FLOW_CASEINFO.历史标志 = 16 then '挂起'
					                   else '进行中' end as 状态
                                , CIV_GLGD_PIPELINEPRO_CASEFLOW.TABLENAME
                                , case when BidSection.BidNum is not null then BidSection.BidNum
                                       else 0 end as 标段数
                            from CIV_GLGD_PIPELINEPRO_CASEFLOW left join CIV_GLGD_PIPELINEPRO_MAIN on CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID								
							    left join CIV_GLGD_PIPELINEPRO_BIDSECTION on  CIV_GLGD_PIPELINEPRO_CASEFLOW.BIDSECTIONID=CIV_GLGD_PIPELINEPRO_BIDSECTION.ID 
								    and CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_BIDSECTION.PROJECTID 
					            left join LANDFLOWGLOB on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = LANDFLOWGLOB.案件编号
						            and LANDFLOWGLOB.ID0 in (select MAX(ID0) from LANDFLOWGLOB group by LANDFLOWGLOB.案件编号)
					            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = LANDFLOWGLOB.ID0 and FLOW_DEPOIST.沉淀状态 = 1
					            left join FLOW_CASEINFO on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = FLOW_CASEINFO.案件编号
					            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
					            left join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
						             and FLOWCTRLTBL.流程状态 = 1
					            left join FLOWNODE on LANDFLOWGLOB.活动ID = FLOWNODE.活动ID
                                left join 
                                (
	                                select COUNT(*) as BidNum, ProjectID 
	                                from CIV_GLGD_PIPELINEPRO_BIDSECTION
	                                group by  ProjectID
                                ) BidSection on BidSection.ProjectID = CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                left join dbo.CIV_GLGD_PIPELINEPRO_APPLY_WASH apply on apply.案件编号 = FLOW_CASEINFO.案件编号
                                where TableName = '管道冲洗表')";
            // This applies the same completed-case and flow filter as the payment query. The table
            // restriction already sits inside each branch, so no TableName test is needed here.
            sqlStr = string.Format(@"select * from ({0}) t where 案件编号 is not null and 状态 = '已完成' and 流程名称 in ('桂林管道审批申请')", sqlStr);
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sqlStr += string.Format(" and PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sqlStr += string.Format(" and PROJECTNO like '%{0}%'", SqlEscape(projectNo));
            }
            // applyType must equal one of the branch literals, '停水审批申请' or '管道冲洗申请'. Any other
            // value matches nothing, and an empty value keeps both kinds.
            if (!string.IsNullOrWhiteSpace(applyType))
            {
                sqlStr += string.Format(" and APPLYTYPE = '{0}'", SqlEscape(applyType));
            }
            // Months are counted from the 20th. applyMonth "3" keeps rows whose 操作时间 lies after
            // applyYear-3-20 and before applyYear-4-20, with both ends excluded. applyMonth is
            // parsed as an integer, so "03" and "3" give the same range. applyYear is read only
            // when applyMonth is set.
            if (!string.IsNullOrWhiteSpace(applyMonth))
            {
                // December is handled separately because month + 1 would give 13. Its range runs
                // from applyYear-12-20 to the 1-20 of the year after, where that year is
                // int.Parse(applyYear) + 1. The check compares the exact string "12", so "012"
                // goes to the other branch.
                if (applyMonth == "12")
                {
                    sqlStr += string.Format(" and 操作时间 > '{0}' and 操作时间 < '{1}'", SqlEscape(applyYear) + "-12-20", (int.Parse(applyYear) + 1) + "-1-20");
                }
                else
                {
                    sqlStr += string.Format(" and 操作时间 > '{0}' and 操作时间 < '{1}'", SqlEscape(applyYear) + "-" + (int.Parse(applyMonth)) + "-20", SqlEscape(applyYear) + "-" + (int.Parse(applyMonth) + 1) + "-20");
                }

            }

            // The count is taken before paging, so totalNum covers every matching row.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlStr, out errMsg);

            // The sums wrap the same filtered, unpaged query, so waterSum and waterPriceSum cover
            // every matching row, not only the current page. An aggregate without GROUP BY always
            // returns exactly one row, which is why Rows[0] is read below without a row check.
            DataTable totalData = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(string.Format("select SUM(水损总量) WaterSum,SUM(水损总价) WaterPriceSum from ({0}) T", sqlStr), out errMsg);
            if (totalData == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return list;
            }
            else
            {
                // With no matching rows the sums are NULL and ToString gives an empty string.
                // TryParse then fails and sets the out value to 0.
                float.TryParse(totalData.Rows[0]["WaterSum"].ToString(), out waterSum);
                float.TryParse(totalData.Rows[0]["WaterPriceSum"].ToString(), out waterPriceSum);
            }

            // Paging only changes the list query below; the count and the totals above were
            // already taken from the unpaged statement.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;//第beginIndex条记录开始
                int endIndex = pageSize * pageIndex + 1;//第到endIndex结束
                sqlStr = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sqlStr, sortFields, beginIndex, endIndex, direction == "desc");


            }


            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlStr, out errMsg);
            // The totals succeeded if execution got here; a failure at this point still returns an
            // empty list, but waterSum and waterPriceSum keep the totals already read.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return list;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        DataRow dr = dt.Rows[i];
                        ProjectWaterUsage item = new ProjectWaterUsage();
                        item.ProjectName = dr["PROJECTNAME"].ToString();//	String 工程名称
                        item.ProjectAddr = dr["PROJECTADDRESS"].ToString();
                        item.ProjectNO = dr["PROJECTNO"].ToString();//	String 工程编号
                        item.BidSectionID = dr["BIDSECTIONID"].ToString();//	String 工程标段ID，无标段时，返回-1
                        item.BidSectionName = dr["BIDSECTIONNAME"].ToString();//	String 工程标段名称
                        item.ProjectType = dr["PROJECTTYPE"].ToString();//	String 项目类型
                        item.ProjectGeometry = dr["PROJECTAREA"].ToString();//	String 要素几何要素（面）
                        item.CaseNO = dr["案件编号"].ToString();//	String 案件编号
                        item.StepID = dr["ID0"].ToString();//String 工程环节ID
                        item.ProjectID = dr["PROJECTID"].ToString();//String 工程ID
                        item.ActiveName = dr["活动名称"].ToString();//String 工程环节名称
                        item.ActiveID = dr["活动ID"].ToString();//	String 活动ID
                        item.CaseState = dr["状态"].ToString(); //	String 案件状态，办理中 已完成 注销 挂起（注销和挂起的属于中断的项目）
                        item.FlowName = dr["流程名称"].ToString(); //	String 流程名称
                        item.FlowID = dr["流程ID"].ToString(); //	String 流程ID
                        item.TableName = dr["TableName"].ToString();
                        item.Opinion = dr["沉淀意见"].ToString();
                        try
                        {
                            item.AcceptTime = Convert.ToDateTime(dr["开始时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.AcceptTime = dr["开始时间"].ToString();//	String 承办时间
                        }
                        try
                        {
                            item.FinishTime = Convert.ToDateTime(dr["完成时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.FinishTime = dr["完成时间"].ToString();//	String 办理完成时间（办结时间）
                        }

                        // TableName here is always '停水审批表' or '管道冲洗表' because each branch filters
                        // on it. ProjectType therefore always becomes one of these two names.
                        if (!string.IsNullOrEmpty(item.TableName))
                        {
                            item.ProjectType = item.TableName;
                        }

                        item.ApplyType = dr["ApplyType"].ToString();//管道冲洗/停水申请
                        try
                        {
                            // StopWaterEndDate holds the end date of either kind of application,
                            // since both branches alias their own end-date column to 申请日期.
                            item.StopWaterEndDate = Convert.ToDateTime(dr["申请日期"]).ToString("yyyy-MM-dd");
                        }
                        catch (Exception)
                        {
                            item.StopWaterEndDate = dr["申请日期"].ToString();//	申请结束日期
                        }
                        // The water-loss fields stay as text. The only numeric totals are the ones
                        // read from the SUM query above.
                        item.AffectedArea = dr["影响范围"].ToString();//	影响范围
                        item.WasteWaterPrice = dr["水损单价"].ToString();//	单价
                        item.WasteWaterNum = dr["水损总量"].ToString();//	总量
                        item.WasteWaterSum = dr["水损总价"].ToString();//	总价
                        item.Operator = dr["操作人"].ToString();//	操作人
                        // 操作时间 is copied raw, without the formatting used for the other times,
                        // although it is the column the month filter compares.
                        item.OperateTime = dr["操作时间"].ToString();//	操作时间
                        item.Remark = dr["备注"].ToString();//	备注

                        list.Add(item);

                    }
                    catch
                    {
                        statusCode = "EX31002";
                        errMsg = "执行数据转换失败";

                    }

                }
            }

            return list;
        }

        /// <summary>
        /// 按项目进度验收记录统计
        /// </summary>
        /// <param name="UserID">用户ID【验收时必传】</param>
        /// <param name="formApprovalType">表单类型【验收时必传】</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNo">项目编号</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">第pageIndex呀</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式【默认为正序（asc）；降序（desc）】</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">输出执行结果状态码</param>
        /// <param name="errMsg">输出执行结果消息</param>
        /// <returns></returns>
        public List<ProjectVerifiedForm> GetVerifiedFormList(string UserID, string formApprovalType, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectVerifiedForm> list = new List<ProjectVerifiedForm>();
            // This is the same base join as the payment query but without any application table,
            // so each row describes a case and its latest step only.
            string sqlStr = @"select LANDFLOWGLOB.案件编号
                                , LANDFLOWGLOB.ID0
                                , FLOWCTRLTBL.流程名称
                                , FLOWNODE.节点名称 as 活动名称
                                , FLOWNODE.节点ID
                                , case when FLOW_CASEINFO.办结时间 is not null then FLOW_CASEINFO.办结时间 else LANDFLOWGLOB.承办时间 end as 承办时间
                                , LANDFLOWGLOB.活动ID
                                , LANDFLOWGLOB.流程ID
                                , LANDFLOWGLOB.承办人ID
                                , FLOW_CASEINFO.开始时间 as 开始时间
                                , FLOW_CASEINFO.办结时间 as 完成时间
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNAME
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTNO
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTTYPE
                                , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTADDRESS
					            , CIV_GLGD_PIPELINEPRO_MAIN.PROJECTAREA 
								, case when CIV_GLGD_PIPELINEPRO_BIDSECTION.ID is null then -1 else CIV_GLGD_PIPELINEPRO_BIDSECTION.ID end as BIDSECTIONID
								, CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDSECTIONNAME 
					            , CIV_GLGD_PIPELINEPRO_BIDSECTION.BIDCASENO
                                , case when FLOWNODE.节点类型 = 2 then 1 else 0 end as 历史标志
                                , FLOW_DEPOIST.沉淀时间
                                , FLOW_DEPOIST.沉淀意见
                                , FLOW_USERS.名称 as 沉淀人
                                , case when CIV_GLGD_PIPELINEPRO_CASEFLOW.FinishFlag = 1 then '已完成'
					                   when FLOW_CASEINFO.历史标志 = 1 then '注销'
					                   when FLOW_CASEINFO.历史标志 = 16 then '挂起'
					                   else '进行中' end as 状态
                                , CIV_GLGD_PIPELINEPRO_CASEFLOW.TABLENAME
                                , case when BidSection.BidNum is not null then BidSection.BidNum
                                       else 0 end as 标段数
                            from CIV_GLGD_PIPELINEPRO_CASEFLOW left join CIV_GLGD_PIPELINEPRO_MAIN on CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID								
							    left join CIV_GLGD_PIPELINEPRO_BIDSECTION on  CIV_GLGD_PIPELINEPRO_CASEFLOW.BIDSECTIONID=CIV_GLGD_PIPELINEPRO_BIDSECTION.ID 
								    and CIV_GLGD_PIPELINEPRO_CASEFLOW.ProjectID=CIV_GLGD_PIPELINEPRO_BIDSECTION.PROJECTID 
					            left join LANDFLOWGLOB on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = LANDFLOWGLOB.案件编号
						            and LANDFLOWGLOB.ID0 in (select MAX(ID0) from LANDFLOWGLOB group by LANDFLOWGLOB.案件编号)
					            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = LANDFLOWGLOB.ID0 and FLOW_DEPOIST.沉淀状态 = 1
					            left join FLOW_CASEINFO on CIV_GLGD_PIPELINEPRO_CASEFLOW.CASENO = FLOW_CASEINFO.案件编号
					            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
					            left join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
						             and FLOWCTRLTBL.流程状态 = 1
					            left join FLOWNODE on LANDFLOWGLOB.活动ID = FLOWNODE.活动ID
                                left join 
                                (
	                                select COUNT(*) as BidNum, ProjectID 
	                                from CIV_GLGD_PIPELINEPRO_BIDSECTION
	                                group by  ProjectID
                                ) BidSection on BidSection.ProjectID = CIV_GLGD_PIPELINEPRO_MAIN.PROJECTID";
            // The outer wrapper and flow filter match the two queries above, so the same cases are
            // eligible before the form-specific filters below.
            sqlStr = string.Format(@"select * from ({0}) t where 案件编号 is not null and 状态 = '已完成' and 流程名称 in ('桂林管道审批申请')", sqlStr);
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sqlStr += string.Format(" and PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sqlStr += string.Format(" and PROJECTNO like '%{0}%'", SqlEscape(projectNo));
            }
            if (!string.IsNullOrWhiteSpace(formApprovalType))
            {
                // formApprovalType must equal the case-flow TABLENAME exactly. When it is empty,
                // forms from every table are returned.
                sqlStr += string.Format(" and TABLENAME = '{0}'", SqlEscape(formApprovalType));
            }
            // A project that already has bid sections loses its rows whose latest step is '标段划分';
            // projects with 标段数 0 keep them. A null 活动名称 makes the inner test unknown, and NOT of
            // unknown is unknown, so such rows are dropped when 标段数 > 0 and kept when it is 0.
            sqlStr += @" and not (标段数 > 0 and 活动名称 = '标段划分')";
            // The count includes the bid-section exclusion because the condition was appended
            // before this call.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlStr, out errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;//第beginIndex条记录开始
                int endIndex = pageSize * pageIndex + 1;//第到endIndex结束
                // The paging rules are the same as in the payment query: all three inputs must be
                // set, and only "desc" gives descending order.
                sqlStr = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sqlStr, sortFields, beginIndex, endIndex, direction == "desc");


            }
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlStr, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return list;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        DataRow dr = dt.Rows[i];
                        ProjectVerifiedForm item = new ProjectVerifiedForm();
                        item.ProjectName = dr["PROJECTNAME"].ToString();//	String 工程名称
                        item.ProjectAddr = dr["PROJECTADDRESS"].ToString();
                        item.ProjectNO = dr["PROJECTNO"].ToString();//	String 工程编号
                        item.BidSectionID = dr["BIDSECTIONID"].ToString();//	String 工程标段ID，无标段时，返回-1
                        item.BidSectionName = dr["BIDSECTIONNAME"].ToString();//	String 工程标段名称
                        item.ProjectType = dr["PROJECTTYPE"].ToString();//	String 项目类型
                        item.ProjectGeometry = dr["PROJECTAREA"].ToString();//	String 要素几何要素（面）
                        item.CaseNO = dr["案件编号"].ToString();//	String 案件编号
                        item.StepID = dr["ID0"].ToString();//String 工程环节ID
                        item.ProjectID = dr["PROJECTID"].ToString();//String 工程ID
                        item.ActiveName = dr["活动名称"].ToString();//String 工程环节名称
                        item.ActiveID = dr["活动ID"].ToString();//	String 活动ID
                        item.CaseState = dr["状态"].ToString(); //	String 案件状态，办理中 已完成 注销 挂起（注销和挂起的属于中断的项目）
                        item.FlowName = dr["流程名称"].ToString(); //	String 流程名称
                        item.FlowID = dr["流程ID"].ToString(); //	String 流程ID
                        item.TableName = dr["TableName"].ToString();
                        item.Opinion = dr["沉淀意见"].ToString();
                        try
                        {
                            item.AcceptTime = Convert.ToDateTime(dr["开始时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.AcceptTime = dr["开始时间"].ToString();//	String 承办时间
                        }
                        try
                        {
                            item.FinishTime = Convert.ToDateTime(dr["完成时间"]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch (Exception)
                        {
                            item.FinishTime = dr["完成时间"].ToString();//	String 办理完成时间（办结时间）
                        }

                        // ProjectType is replaced by the form's table name whenever one exists, so
                        // a caller filtering by formApprovalType sees that same name on every
                        // item.
                        if (!string.IsNullOrEmpty(item.TableName))
                        {
                            item.ProjectType = item.TableName;
                        }

                        list.Add(item);

                    }
                    catch (Exception ex)
                    {
                        statusCode = "EX31002";
                        // Unlike the two lists above, this path appends the exception message so
                        // the caller sees the cause. The row is still skipped, and later rows are
                        // still added.
                        errMsg = "执行数据转换失败:" + ex.Message;

                    }

                }
            }




            return list;
        }

        /// <summary>
        /// 人员照片上报统计
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="fromDate">起始时间</param>
        /// <param name="toDate">结束时间</param>
        /// <param name="statusCode">输出执行结果状态码</param>
        /// <param name="errMsg">输出执行结果消息</param>
        /// <returns></returns>
        public string GetUserPhotoUploadData(string userID, string fromDate, string toDate, string departName, string userName, string isExport, string xlsName,string isQueryAll, out string statusCode, out string errMsg)
        {
            // statusCode stays empty on every path except the Excel export, which sets it through
            // its out parameter.
            statusCode = "";
            errMsg = "";
            string resultSql = "";
            string sqlStr = "";
            // Summary query: one row per reporter and department from each report table, counting
            // only reports that have photos (len(PHOTO) > 0). The {0} and {1} slots put the date
            // filter inside each subquery, so the date range decides which reporters are listed.
            // The four empty columns are placeholders that are filled in C# later. userinfo links
            // users to groups of 类型 1, so a reporter in several such groups gets one row per
            // department. This text goes through string.Format, so any literal brace added to it
            // must be doubled.
            string sqlCount = @"
                    select * from (
                    SELECT	                    
	                    userinfo.部门,
                        feedback.REPORTER as 人员, 
                        '' as 质量监管,
                        '' as 安全监管,
						'' as 施工上报,
                        '' as 照片数                        
                    FROM
	                    ( select * from CIV_GLGD_PIPELINEPRO_EVENT_INFO where 1=1 {0} ) feedback
                    LEFT JOIN (
	                    SELECT DISTINCT
		                    users.用户ID,
		                    groups.名称 AS 部门,
		                    users.名称
	                    FROM
		                    FLOW_GROUPS groups,
		                    FLOW_USER_ROLE roles,
		                    FLOW_USERS users
	                    WHERE
		                    groups.机构ID = roles.机构ID
	                    AND groups.类型 = 1
	                    AND users.用户ID = roles.用户ID
                    ) userinfo ON feedback.REPORTERID = userinfo.用户ID
                    WHERE
	                    len(feedback.PHOTO) > 0
	                    group by feedback.REPORTER, userinfo.部门

                UNION
	                 SELECT	                    
	                    userinfo.部门,
                        feedback.REPORTER as 人员, 
                        '' as 质量监管,
                        '' as 安全监管,
						'' as 施工上报,
                        '' as 照片数                        
                    FROM
	                    ( select * from CIV_GLGD_PIPELINEPRO_STATE_INFO where 1=1 {1} )  feedback
                    LEFT JOIN (
	                    SELECT DISTINCT
		                    users.用户ID,
		                    groups.名称 AS 部门,
		                    users.名称
	                    FROM
		                    FLOW_GROUPS groups,
		                    FLOW_USER_ROLE roles,
		                    FLOW_USERS users
	                    WHERE
		                    groups.机构ID = roles.机构ID
	                    AND groups.类型 = 1
	                    AND users.用户ID = roles.用户ID
                    ) userinfo ON feedback.REPORTERID = userinfo.用户ID
                    WHERE
	                    len(feedback.PHOTO) > 0
	                    group by feedback.REPORTER, userinfo.部门
                    ) t where 1=1 ";
            // Detail query: one row per report that has photos. EVENT_INFO rows keep their own
            // TYPE, while STATE_INFO rows get '施工上报'. UNION takes its column names from the first
            // branch, so the helper reads the column as TYPE. 拍照数量 counts the commas plus one:
            // PHOTO "a.jpg,b.jpg,c.jpg" loses two characters when its commas are removed, giving
            // 3.
            sqlStr = @"
                    select * from
                    (
                SELECT DISTINCT
	                    feedback.ID,
	                    feedback.TYPE,
	                    feedback.REPORTTIME,
	                    feedback.REPORTER,
	                    userinfo.部门,
	                    feedback.PHOTO,
	                    (
		                    LEN(feedback.PHOTO) - LEN(
			                    REPLACE(feedback.PHOTO, ',', '')
		                    )
	                    ) + 1 AS 拍照数量
                    FROM
	                    CIV_GLGD_PIPELINEPRO_EVENT_INFO feedback
                    LEFT JOIN (
	                    SELECT DISTINCT
		                    users.用户ID,
		                    groups.名称 AS 部门,
		                    users.名称
	                    FROM
		                    FLOW_GROUPS groups,
		                    FLOW_USER_ROLE roles,
		                    FLOW_USERS users
	                    WHERE
		                    groups.机构ID = roles.机构ID
	                    AND groups.类型 = 1
	                    AND users.用户ID = roles.用户ID
                    ) userinfo ON feedback.REPORTERID = userinfo.用户ID
                    WHERE
	                    len(feedback.PHOTO) > 0
                UNION
                SELECT DISTINCT
	                    feedback.ID,
	                    '施工上报' as type,
	                    feedback.REPORTTIME,
	                    feedback.REPORTER,
	                    userinfo.部门,
	                    feedback.PHOTO,
	                    (
		                    LEN(feedback.PHOTO) - LEN(
			                    REPLACE(feedback.PHOTO, ',', '')
		                    )
	                    ) + 1 AS 拍照数量
                    FROM
	                    CIV_GLGD_PIPELINEPRO_STATE_INFO feedback
                    LEFT JOIN (
	                    SELECT DISTINCT
		                    users.用户ID,
		                    groups.名称 AS 部门,
		                    users.名称
	                    FROM
		                    FLOW_GROUPS groups,
		                    FLOW_USER_ROLE roles,
		                    FLOW_USERS users
	                    WHERE
		                    groups.机构ID = roles.机构ID
	                    AND groups.类型 = 1
	                    AND users.用户ID = roles.用户ID
                    ) userinfo ON feedback.REPORTERID = userinfo.用户ID
                    WHERE
	                    len(feedback.PHOTO) > 0                    
                    ) T where 1=1";
            // The date range applies only when both ends are given. Adding one day to toDate makes
            // the whole last day count: toDate D keeps REPORTTIME up to and including midnight
            // after D. The same fragment goes onto the detail query and into both slots of the
            // summary query, so the two tables cover the same reports.
            if (!string.IsNullOrEmpty(fromDate) && !string.IsNullOrEmpty(toDate))
            {
                string date = string.Format(" and REPORTTIME between '{0}' and dateadd(day, 1, '{1}') ", SqlEscape(fromDate), SqlEscape(toDate));
                sqlStr += date;
                resultSql = string.Format(sqlCount, date, date);
            }
            else
            {
                resultSql = string.Format(sqlCount, "", "");
            }
            // An empty value and "全部" both mean no filter. The department filter uses 部门 in both
            // queries, while the person filter uses REPORTER on the detail query and its alias 人员
            // on the summary.
            if (!string.IsNullOrEmpty(departName)&&departName!="全部")
            {
                sqlStr += string.Format(" and 部门 = '{0}' ", SqlEscape(departName));
                resultSql += string.Format(" and 部门 = '{0}' ", SqlEscape(departName));
            }
            if (!string.IsNullOrEmpty(userName) && userName != "全部")
            {
                sqlStr += string.Format(" and REPORTER = '{0}' ", SqlEscape(userName));
                resultSql += string.Format(" and 人员 = '{0}' ", SqlEscape(userName));
            }

            // Both tables here come from Robot.DatabaseHelper.Instance, unlike the list methods,
            // which use DatabaseDAL.DatabaseHelper.PatrolDBInstance.
            DataTable dtCount = Robot.DatabaseHelper.Instance.ExecuteDataTable(resultSql);
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
             
            // The unfiltered summary is built and run on every call, with no date, department or
            // person limit. It is returned only when isQueryAll is non-empty.
            string allSql = string.Format(sqlCount, "", "");//统计全部下载需要
            string strResultSQL= Robot.ConvertToJson.ToJson(Robot.DatabaseHelper.Instance.ExecuteDataTable(allSql));

            // Any non-empty isQueryAll returns that JSON at once. Its 质量监管, 安全监管, 施工上报 and 照片数
            // columns are still the empty placeholders, because the counting loop below never runs
            // for it.
            if (!string.IsNullOrEmpty(isQueryAll))
            {
                return strResultSQL;
            }

            try
            {
                // Counts are written back into the rows of dtCount. The placeholder columns are
                // text because the SQL selects '' for them, which is why the helper returns
                // strings.
                if (dtCount != null && dtCount.Rows.Count > 0)
                {
                    foreach (DataRow item in dtCount.Rows)
                    {
                        var baseDeptName = item["部门"].ToString();
                        var baseUserName = item["人员"].ToString();
                        var type1 = "质量监管";
                        var type2 = "安全监管";
                        var type3 = "施工上报";
                        // The three type calls count the person's detail rows per type. The fourth
                        // call passes an empty type and a non-empty photoCount, so it sums 拍照数量
                        // over all types. For example, two 质量监管 reports with 3 and 1 photos plus
                        // one 施工上报 report with 2 photos give 2, 0, 1 and 6.
                        item[type1] = GetUserPhotoUploadDataHelper(dt, baseDeptName, baseUserName, type1, "");
                        item[type2] = GetUserPhotoUploadDataHelper(dt, baseDeptName, baseUserName, type2, "");
                        item[type3] = GetUserPhotoUploadDataHelper(dt, baseDeptName, baseUserName, type3, "");

                        item["照片数"] = GetUserPhotoUploadDataHelper(dt, baseDeptName, baseUserName, "", "照片数");
                        
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure keeps the counts written so far and only records the message; the
                // export or JSON below still runs. On the export path, errMsg is then replaced by
                // Export2Excel's own out value.
                errMsg = ex.Message.ToString();
            }
            // The export needs both isExport and xlsName to be non-empty. Its return value and
            // statusCode come from CitySupport.ExportOper.Export2Excel.
            if (!string.IsNullOrEmpty(isExport) && !string.IsNullOrEmpty(xlsName))
            {
                return CitySupport.ExportOper.Export2Excel(dtCount, xlsName, out statusCode, out errMsg);
            }
            else
            {
                // Without export, the filled summary table is returned as JSON, and statusCode
                // stays empty.
                return Robot.ConvertToJson.ToJson(dtCount);
            }
        }

        /// <summary>
        /// Counts the rows of countDt whose 部门 and REPORTER equal the given values and, when type
        /// is non-empty, whose TYPE equals type. With a non-empty photoCount it returns the sum of
        /// 拍照数量 over those rows instead of their number. The result is text, and "0" when nothing
        /// matches.
        /// </summary>
        public string GetUserPhotoUploadDataHelper(DataTable countDt, string baseDeptName, string baseUserName,string type,string photoCount)
        {
            string countStr = "0";
            try
            {
                // The condition is deferred. It is evaluated once by ToArray below and again by
                // the Select when summing.
                var dtObj = System.Data.DataTableExtensions.AsEnumerable(countDt).Where(t => t.Field<string>("部门") == baseDeptName && t.Field<string>("REPORTER") == baseUserName && (!string.IsNullOrEmpty(type) ? t.Field<string>("TYPE") == type : true)); ;

                countStr = dtObj.ToArray().Count().ToString();

                if (!string.IsNullOrEmpty(photoCount))
                {
                    // The sum replaces the row count computed just above, so the count is only
                    // returned when photoCount is empty.
                    countStr = dtObj.Select(a => a.Field<int>("拍照数量")).Sum().ToString();
                }

            }
            catch (Exception)
            {
            }

            // If the lookup throws, countStr keeps its last value: "0", or the row count when only
            // the sum failed.
            return countStr;
        }

        /// <summary>
        /// Doubles every single quote so that a value stays inside the '...' literal it is placed
        /// in; for example, ab'c becomes ab''c. Null is passed back as null, which string.Format
        /// and + then turn into an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }


    }
}
