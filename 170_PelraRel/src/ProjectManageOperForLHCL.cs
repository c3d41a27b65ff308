/*
 * Builds SQL text for work-order overview queries, runs paged queries and maps the rows to
 * ProjectItem objects, and records case favorites and valve switch reports. Each query builder
 * reads 工单事件配置表, unions the main table of every configured event into one row set, and joins that
 * set with the workflow tables so that each case carries its latest step. It then wraps the result
 * as mainTable and appends optional filters. The paged method takes the LHCL-style builder's
 * string, adds flow and node filters, counts and pages the rows, and fills the items with
 * summaries, flow route, overtime state and read time. All user text that goes into quoted
 * literals passes through EscapeSqlText first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityWorkFlow;
using MelveTec.WorkFlowModel;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using CitySupport;
using MySql.Data.MySqlClient;
using MelveTec.WorkFlowDotNet;
using CityServer.LogManager;
using Newtonsoft.Json;


namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 获得流转中的案件和举报事件情况(查询数据库用此函数)
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="isFav">关注状态</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="meterNo">表身号</param>
        /// <param name="isDone">是否结束</param>
        /// <returns></returns>
        public string GetCaseOverviewBoxSqlForLHCLProject(string userID = "", string isFav = "", string businessType = "",
            string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string fileCode = "", string meterNo = "", string isDone = "")
        {
            string sqlEx = "";
            // The always-true 1=1 lets the optional business-type condition be appended with a
            // plain " and ".
            string sql = "select * from 工单事件配置表 where 1=1";           
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list such as "A,B" becomes in ('A','B'), and each item is escaped on its
                // own.
                sql += string.Format(" and 业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }
            // Each returned row describes one event kind: its name, main table, summary field list
            // and display configuration.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // With no matching event configuration there is nothing to union, so the caller gets
            // an empty string instead of SQL.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return "";
            }

            // maxIndex is the longest summary-field list over all events, and every branch of the
            // union gets exactly that many 摘要 columns. For example, lists "a,b,c" and "x" give 3,
            // so the second branch selects cast(x) as 摘要0 followed by two '' columns. An empty
            // list still splits into one empty item, so maxIndex is at least 1 whenever rows
            // exist.
            int maxIndex = 0;
            foreach (DataRow row in dataTable.Rows)
            {
                int tempLen = row["摘要字段"].ToString().Split(new char[] { ',' }).Length;
                maxIndex = Math.Max(tempLen, maxIndex);
            }

            // These shared columns must be identical, in name and order, in every union branch,
            // because union all matches columns by position.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            // Collects the main tables that lack 是否删除. That column is selected in every branch and
            // filtered at the end, so it has to exist before the query runs.
            List<string> notExsitsIsDelTables = new List<string>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                string[] summaryFields = row["摘要字段"].ToString().Split(new char[] { ',' });
                for (int j = 0; j < maxIndex; j++)
                {
                    // A missing or blank summary slot is padded with an empty literal so that this
                    // branch keeps the same column count as the widest one.
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }
                    //兼容混合事件库模式
                    sql += ", cast(" + summaryFields[j] + " as varchar(500)) as 摘要" + j;
                }
                // The check runs once per configured event row. Two events that share a main table
                // can therefore add that table to the list twice.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref sqlEx))
                {
                    notExsitsIsDelTables.Add(row["事件主表"].ToString());
                }
                // Each branch is limited to its own event name, because several events can live in
                // one main table.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                // The loop stops before adding a trailing "union all" after the last branch. Three
                // config rows give three selects joined by two unions.
                if (i + 1 >= dataTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            }

            //标记表存在性
            if (notExsitsIsDelTables.Count > 0)
            {
                //不存在是否删除字段，插入字段
                bool isSucceed = DatabaseHelper.Instance.InsertColumn(notExsitsIsDelTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref sqlEx);
            }

            #region 连表
            // The union becomes T. It is joined to the case state, to the newest LANDFLOWGLOB row
            // per case (Row_Number partitioned by 案件编号 with ID0 descending, keeping b=1), and to
            // flow, node, handler user, event, node and flow configuration. FLOW_CASEINFO rows
            // whose 历史标志 is 16 are left out. The 关注 column is '已关注' when the user has a row in
            // 工单用户关注表 for the case, and null otherwise.
            sql = string.Format(@"select T.*,
                    case when (select COUNT(*) from 工单用户关注表 fav where caseJoin.工单编号=fav.工单编号 and fav.用户ID='{1}') > 0 then '已关注' end as 关注,
                    eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                    ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	                landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	                node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                    nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
                    from ({0}) T
                    join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
                    join  
                    (SELECT
	                *
                    FROM
                    (SELECT
		                    *, Row_Number () OVER (
			                    partition BY landEx.案件编号
			                    ORDER BY
				                    landEx.ID0 DESC
		                    ) AS b
	                    FROM  LANDFLOWGLOB landEx
	                    ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
                    join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                    join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                    left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                    join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                    join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                    join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                    join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
                    where fcInfo.历史标志 <> 16", sql, EscapeSqlText(userID));
            #endregion

            // Wrapping the join as mainTable lets every later filter refer to plain column names.
            // Cases whose state is 注销 are always excluded.
            sql = string.Format("select * from ({0}) mainTable where 1=1 and 事件状态 <> '注销' ", sql);
            string itemFilterSql = "";
            string sonItemFilterSql = "";

            //深度搜索（立户&多户合并->户号和表号搜索）
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // Holds the case numbers found by the file-code deep search, as a comma list with
                // no leading or trailing comma.
                string parentSql = "";
                // Only the exact business type 立户信息错乱 searches its own event table by 错乱用户档案编号.
                // Every other value, including a comma list that contains it, goes through 返工事件
                // and the meter table.
                if (businessType == "立户信息错乱")
                {
                    parentSql = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select 工单编号 from dbo.立户信息错乱事件 
                                                where  错乱用户档案编号='{0}'
                                                ) T
                                                for xml path('')", EscapeSqlText(fileCode));
                }
                else
                {
                    // The for xml path('') query concatenates matching 工单编号 values into one string
                    // such as "N1,N2,", which is read back as a scalar.
                    parentSql = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.返工事件 t1,dbo.户表报装用户水表表 t2
                                                where t1.户表工程编号=t2.工单编号 and t2.档案编号='{0}'
                                                ) T
                                                for xml path('')", EscapeSqlText(fileCode));
                }
                // The outer commas are trimmed so the string can be split into clean items later.
                // No match yields an empty string.
                itemFilterSql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(parentSql)).Trim(new char[] { ',' });
            }
            // The favorite filter needs both a state and a user. Values of isFav other than 已关注
            // and 未关注 add nothing.
            if (!string.IsNullOrWhiteSpace(isFav) && !string.IsNullOrWhiteSpace(userID))
            {
                string favSql = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.工单用户关注表 t1
                                                where t1.用户ID='{0}'
                                                ) T
                                                for xml path('')", EscapeSqlText(userID));
                // Reads the user's favorite case numbers as a comma list, gathered with the same
                // for xml path pattern.
                string sonItemFilterSql2 = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(favSql)).Trim(new char[] { ',' });
                if (isFav == "已关注")
                {
                    // When the user has no favorites the list is empty and becomes in (''), so
                    // only cases with an empty 工单编号 could match.
                    sql += string.Format(" and 工单编号 in ({0}) ", string.Join(",", sonItemFilterSql2.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", a))));
                }
                else if (isFav == "未关注")
                {
                    // With no favorites this becomes not in (''), which keeps every case that has
                    // a non-empty number.
                    sql += string.Format(" and 工单编号 not in ({0}) ", string.Join(",", sonItemFilterSql2.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", a))));
                }
            }

            //深度搜索
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // sonItemFilterSql stays empty in this method, so the combined list equals the
                // file-code matches. Trim then removes the extra comma that Concat adds.
                string filterNo = string.Concat(itemFilterSql, ",", sonItemFilterSql);
                // No deep-search match produces in (''), which filters out the cases instead of
                // leaving the query unfiltered.
                sql += string.Format(" and 工单编号 in ({0}) ", string.Join(",", filterNo.Trim(new char[] { ',' }).Split(new char[] { ',' }).Select(a => string.Format("'{0}'", a))));
            }

            // The station is trimmed before comparison, so stray spaces typed around it do not
            // prevent a match.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlText(station.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Event states are a comma list and are matched as a set, the same way as business
                // types.
                sql += string.Format(" and 事件状态 in ({0}) ",
                string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }

            // Free-text search matches as a substring across case and event numbers, reporter,
            // department, flow and node names, and every summary column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlText(eventInfo.Trim());
                // The text is escaped once, before it is interpolated six times into like
                // patterns. Characters such as % and _ keep their pattern meaning.
                sql += $" and (事件编号 like '%{eventInfo}%' or 工单编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%' or 上报人部门 like '%{eventInfo}%' or 流程名称 like '%{eventInfo}%' or 节点名称 like '%{eventInfo}%'  ";

                string summaryFilter = "";
                // One like clause is added for each 摘要 column from 0 to maxIndex-1, and the group
                // is closed by the parenthesis added after the loop.
                for (int i = 0; i < maxIndex; i++)
                    summaryFilter += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += summaryFilter + ")";
            }

            // The date filter applies only when both ends are given. A single date is ignored.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                // A string that fails to parse leaves its value at DateTime.MinValue. A bad start
                // therefore drops the lower bound in effect, while a bad end becomes MinValue plus
                // one day.
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // Adding a day makes the end date inclusive: for a date-only dateTo, handling
                // times up to and including the next midnight pass the <= test.
                dtTo = dtTo.AddDays(1);
                // Both bounds are formatted with the current culture's default DateTime format,
                // and the database has to accept that text as a date.
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlText(operType));
            }

            if (!string.IsNullOrWhiteSpace(isDone))
            {
                sql += string.Format(" and 是否结束 = '{0}'", EscapeSqlText(isDone));
            }

            // Rows are soft-deleted through 是否删除 = 1. A null value, as in tables where the column
            // was just added, counts as not deleted.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 关注工单
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="oper">1:关注;2:取消关注</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public int FavoriteCase(string userID, string flowName, string caseNo, int oper, out string statusCode, out string errMsg)
        {
            // "0000" is the success code, and it is overwritten only on failure.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // oper 1 adds a favorite and oper 2 removes one.
            if (oper == 1)//关注
            {
                // The merge is keyed on user and case number, so favoriting the same case twice
                // updates the existing row instead of inserting a duplicate. The flow name is
                // refreshed on the match.
                sql = string.Format(@"merge into 工单用户关注表 t
                                    using 
                                    (
                                        select '{0}' as 用户ID,'{1}' as 流程名称,'{2}' as 工单编号
                                    ) s on s.用户ID = t.用户ID  and s.工单编号 = t.工单编号
                                    when matched then
                                        update set t.用户ID=s.用户ID,t.流程名称=s.流程名称,t.工单编号=s.工单编号
                                    when not matched then
                                        insert (用户ID,流程名称,工单编号) values (s.用户ID,s.流程名称,s.工单编号);", EscapeSqlText(userID), EscapeSqlText(flowName), EscapeSqlText(caseNo));
            }
            else if (oper == 2)//取消关注
            {
                // The removal matches user and case number only. The flow name is not part of the
                // condition.
                sql = string.Format(@"delete from 工单用户关注表 where 用户ID = '{0}'  and 工单编号 = '{1}'", EscapeSqlText(userID), EscapeSqlText(caseNo));
            }
            // The affected-row count decides success, and the database error text, if any, comes
            // back through errMsg.
            int res = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // Exactly one affected row is required. Removing a favorite that does not exist
            // affects 0 rows and is reported as failure 1001.
            if (errMsg != "" || res != 1)
            {
                statusCode = "1001";
                errMsg = "EX1001：工单关注失败," + errMsg;
            }
            return res;
        }

        /// <summary>
        /// 获得流转中的案件和举报事件情况(分页信息)
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页码:第几页</param>
        /// <param name="sortFields">排序条件</param>
        /// <param name="direction">方向</param>
        /// <param name="userID"></param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public List<ProjectItem> GetPartCaseOverviewBoxWithPagingForBH(int pageSize, int pageIndex,
            string sortFields, string direction, string userID, string isFav, string businessType,
            string operType, string station, string eventState, string eventInfo, string dateFrom,
            string dateTo, string flowNodeName, string flowName, string fileCode, string meterNo, string isDone, out int totalNum, out string statusCode, out string errMsg)
        {
            // The out values start at success and zero, so an early return still leaves them
            // defined.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> executingItems = new List<ProjectItem>();
            // This calls the string-returning overload with the same filters. Flow and node names
            // are then appended because that builder has no parameters for them.
            string sql = GetPartCaseOverviewBoxWithPagingForBH(userID, isFav, businessType, operType, station, eventState, eventInfo,
                dateFrom, dateTo, fileCode, meterNo, isDone);
            // The mainTable prefix refers to the outer alias that the builder wraps around the
            // joined query.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and mainTable.流程名称='{0}'", EscapeSqlText(flowName));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and mainTable.节点名称='{0}'", EscapeSqlText(flowNodeName));
            }

            // The count runs on the filtered but unpaged SQL, so totalNum is the full match count
            // and not the size of the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging happens only with a positive size, a positive page number and a sort field.
            // Otherwise every matching row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))//如果要分页，在此封装xx
            {
                // For pageSize 20 and pageIndex 3 the bounds are 41 and 61. Their exact meaning
                // depends on GetPagedQuerySql2.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // The descending order is chosen only for the exact lowercase string "desc". Any
                // other value sorts ascending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            // This call overwrites errMsg, so an error text from the count is replaced by whatever
            // this query reports.
            DataTable dtCaseStatus = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A query error sets status 1004. Rows are still mapped if a table came back together
            // with the error.
            if (dtCaseStatus == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
            }
            // Only a null table stops the method, and it then returns an empty list.
            if (dtCaseStatus == null)
                return executingItems;

            // Caches the summary field labels by event name, so that the lookup runs once per
            // distinct event in this result.
            Dictionary<string, List<string>> dicEvent_SummaryName = new Dictionary<string, List<string>>();
            for (int i = 0; i < dtCaseStatus.Rows.Count; i++)//遍历1
            {

                DataRow dr = dtCaseStatus.Rows[i];
                ProjectItem item = new ProjectItem();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                //流程库路由节点写入
                bool bfPath = false;
                // Fetches the case's route through the flow nodes and stores it as a comma-joined
                // string. The out flag is not used here.
                List<string> sListFirFlow = FlowConfigOper.FetchFlowMap(item.CaseNo, out bfPath);//获取一单到底路线
                item.FlowMap = string.Join(",", sListFirFlow.ToArray());
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.Area = DBTool.ToString(dr["工程区域"]);
                item.ProjectName = DBTool.ToString(dr["工程名称"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                // The next node is not resolved for overview rows and is always reported as "0".
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                List<string> summaryFieldNameList = new List<string>();

                // Rows of the same event share labels, so only the first one calls
                // GetSummaryFieldName.
                if (!dicEvent_SummaryName.ContainsKey(item.EventName))
                {
                    summaryFieldNameList = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dicEvent_SummaryName.Add(item.EventName, summaryFieldNameList);
                }
                else
                {
                    summaryFieldNameList = dicEvent_SummaryName[item.EventName];
                }
                // The first element of the lookup result is a comma list of labels. Label j pairs
                // with the column 摘要j from the query.
                string[] summaryFields = summaryFieldNameList[0].Split(new char[] { ',' });
                for (int j = 0; j < summaryFields.Length; j++)//遍历2
                {


                    // Reads summary column j of the current row. The label array must not be
                    // longer than the 摘要 columns produced by the builder.
                    string zhaiyao = dtCaseStatus.Rows[i]["摘要" + j].ToString();
                    // Blank summaries are skipped, so neither string gets an empty entry.
                    if (string.IsNullOrWhiteSpace(zhaiyao))
                        continue;
                    // Values are joined with " — ", for example "A — B — ". The trailing separator
                    // is removed after the loop.
                    item.Summary += dtCaseStatus.Rows[i]["摘要" + j].ToString() + " — ";//全角符号 —
                    // The detail text pairs each label with its value, as label：value followed by
                    // an &emsp; entity.
                    item.SummaryDetail += summaryFields[j] + "：" + dtCaseStatus.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Strips a final "&emsp;" (6 characters) left after the last label/value pair.
                // Nothing is stripped when no summaries were added.
                int index1 = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index1 >= 0)
                {
                    string sltr1 = item.SummaryDetail.Trim().Substring(index1);
                    if (sltr1.Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index1).Trim();
                    }
                }
                // The last dash is found in the trimmed text. When it is the final character it is
                // a leftover separator and is removed, so "A — B — " becomes "A — B".
                int index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    string sltr = item.Summary.Trim().Substring(index);
                    // A length of 1 means nothing follows the dash. A dash that appears inside a
                    // value leaves the text unchanged.
                    if (sltr.Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);
                // Element 0 is the overtime flag and element 1 is its descriptive text, for the
                // case at its current node.
                List<string> timeOutList = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = timeOutList[0];
                item.OverTimeInfo = timeOutList[1];
                // Read time is looked up for the same case and node, with an empty third argument.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);

                executingItems.Add(item);
            }
            return executingItems;
        }

        /// <summary>
        /// 获得部分装表审核工单的查询语句
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="isFav">关注状态</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="meterNo">表身号</param>
        /// <param name="isDone">是否结束</param>
        /// <returns></returns>
        public string GetPartCaseOverviewBoxWithPagingForBH(string userID = "", string isFav = "", string businessType = "",
            string operType = "", string station = "", string eventState = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string fileCode = "", string meterNo = "", string isDone = "")
        {
            string sqlEx = "";
            // Same pattern as the LHCL builder: the always-true condition lets the optional
            // business-type filter append directly.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Builds 'A','B', with a trailing comma, which TrimEnd removes before the text is
                // placed inside in (...).
                string[] businessTypes = businessType.Split(new char[] { ',' });
                string typeFilter = "";
                foreach (string type in businessTypes)
                    typeFilter += string.Format("'{0}',", EscapeSqlText(type));
                sql += string.Format(" and 业务类型 in ({0})", typeFilter.TrimEnd(new char[] { ',' }));
            }
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return "";
            }

            // As in the LHCL builder, every union branch is padded to the longest summary list, so
            // column counts line up across branches.
            int maxIndex = 0;
            foreach (DataRow row in dataTable.Rows)
            {
                int tempLen = row["摘要字段"].ToString().Split(new char[] { ',' }).Length;
                maxIndex = Math.Max(tempLen, maxIndex);
            }

            // This column list also includes 工程区域 and 工程名称, which the paged mapper reads into Area
            // and ProjectName. Every event main table here needs them.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            List<string> notExsitsIsDelTables = new List<string>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow row = dataTable.Rows[i];
                string[] summaryFields = row["摘要字段"].ToString().Split(new char[] { ',' });
                for (int j = 0; j < maxIndex; j++)
                {
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }
                    sql += ", cast(" + summaryFields[j] + " as varchar(500)) as 摘要" + j;
                }
                // Main tables without 是否删除 are collected so that the column can be added before
                // the final filter relies on it.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref sqlEx))
                {
                    notExsitsIsDelTables.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                if (i + 1 >= dataTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            }

            //不存在是否删除字段，插入字段
            if (notExsitsIsDelTables.Count > 0)
            {
                // Adds 是否删除 as an int column to each collected table before the query string is
                // returned.
                bool isSucceed = DatabaseHelper.Instance.InsertColumn(notExsitsIsDelTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref sqlEx);
            }

            #region 连表
            // The joins are the same as in the LHCL builder, giving the latest step per case,
            // excluding history flag 16, plus the configuration columns. There is no favorite
            // column in this version.
            sql = string.Format(@"select T.*,
                    eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                    ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	                landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	                node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                    nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
                    from ({0}) T
                    join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
                    join  
                    (SELECT
	                *
                    FROM
                    (SELECT
		                    *, Row_Number () OVER (
			                    partition BY landEx.案件编号
			                    ORDER BY
				                    landEx.ID0 DESC
		                    ) AS b
	                    FROM  LANDFLOWGLOB landEx
	                    ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
                    join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                    join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                    left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                    join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                    join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                    join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                    join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
                    where fcInfo.历史标志 <> 16", sql, userID);
            #endregion

            // mainTable is the alias that the paged caller uses for its flow and node filters.
            // Cancelled (注销) cases are always excluded.
            sql = string.Format("select * from ({0}) mainTable where 1=1 and 事件状态 <> '注销' ", sql);
            string fileFilterSql = "";
            string meterFilterSql = "";

            //深度搜索（档案编号和表身号搜索）
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // Finds audit cases by the file code of a linked user meter, joining through
                // 部分审核工单编号, and concatenates the numbers with for xml path.
                string fileSql = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.部分装表审核事件表 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.部分审核工单编号 and t2.档案编号='{0}'
                                                ) T
                                                for xml path('')", EscapeSqlText(fileCode));
                // The result is a comma list with the outer commas removed, or empty when nothing
                // matches.
                fileFilterSql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(fileSql)).Trim(new char[] { ',' });
            }
            if (!string.IsNullOrWhiteSpace(meterNo))
            {
                // Runs the same lookup by meter body number instead of file code.
                string meterSql = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.部分装表审核事件表 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.部分审核工单编号 and t2.表身号='{0}'
                                                ) T
                                                for xml path('')", EscapeSqlText(meterNo));
                meterFilterSql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(meterSql)).Trim(new char[] { ',' });
            }
            if (!string.IsNullOrWhiteSpace(fileCode) || !string.IsNullOrWhiteSpace(meterNo))
            {
                // The two lists are joined, so with both inputs a case can match either one. For
                // example, file matches "A,B" and meter match "C" give in ('A','B','C').
                string filterNo = string.Concat(fileFilterSql, ",", meterFilterSql);
                // When neither search finds anything, the list collapses to in (''), which
                // effectively removes the cases from the result.
                sql += string.Format(" and 工单编号 in ({0}) ", string.Join(",", filterNo.Trim(new char[] { ',' }).Split(new char[] { ',' }).Select(a => string.Format("'{0}'", a))));
            }

            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlText(station.Trim()));
            }
            // Event states arrive as a comma list and become an escaped in (...) set.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventStates = eventState.Split(new char[] { ',' });
                string stateFilter = "";
                foreach (string state in eventStates)
                    stateFilter += string.Format("'{0}',", EscapeSqlText(state));
                sql += string.Format(" and 事件状态 in ({0})", stateFilter.TrimEnd(new char[] { ',' }));
            }

            // Substring search over the fixed columns and each 摘要 column, with the same shape as
            // in the LHCL builder.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%' ", eventInfo);

                string summaryFilter = "";
                for (int i = 0; i < maxIndex; i++)
                    summaryFilter += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += summaryFilter + ")";
            }

            // Both dates are required. An unparsable value falls back to DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // One day is added so that handling times on the end date itself still pass the <=
                // bound.
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlText(operType));
            }

            if (!string.IsNullOrWhiteSpace(isDone))
            {
                sql += string.Format(" and 是否结束 = '{0}'", EscapeSqlText(isDone));
            }

            // Soft-deleted rows (是否删除 = 1) are dropped, and rows with null in the column are kept.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 上报阀门信息
        /// </summary>
        /// <param name="eventid">关阀事件ID</param>
        /// <param name="items">阀门集合</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public int AddValveOrderInfo(string eventid, List<ValveModel> items, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int res = 0;
            // A blank id fails at once with 1004, before any database access.
            if (string.IsNullOrWhiteSpace(eventid))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件ID不能为空";
                return 0;
            }
            // The caller passes the row id of the valve-closing event, but the valve rows are
            // keyed by its 事件编号, so that number is looked up first.
            string sql = string.Format(@"select 事件编号 from 关阀事件表 where id = '{0}'", EscapeSqlText(eventid));
            string eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            // A query error and an id that is not found share status 1004. The database text is
            // appended to the message.
            if (!string.IsNullOrEmpty(errMsg) || string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：关阀事件不存在或查询失败," + errMsg;
                return 0;
            }
            // Builds one insert statement per valve, each ending with a semicolon, and sends them
            // as one batch. Every insert stores the looked-up event code.
            foreach (ValveModel item in items)
            {
                // Each valve property is escaped separately before it is placed in its quoted
                // value.
                sql += string.Format(@"insert into 阀门开关信息表 (事件编号,GIS图层,阀门编号,设备规格,位置,坐标,开关状态) 
                    values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}');", EscapeSqlText(eventCode), EscapeSqlText(item.GIS图层), EscapeSqlText(item.编号), EscapeSqlText(item.设备规格), EscapeSqlText(item.位置), EscapeSqlText(item.坐标), EscapeSqlText(item.开关状态));
            }

            // The single ExecuteNonQuery call carries the whole batch, and its return value is
            // used as the success measure.
            res = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            // Fewer than one affected row counts as failure. Otherwise the method returns the
            // count from the database call.
            if (res < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004：阀门信息上报失败";
                return 0;
            }
            return res;
        }

        /// <summary>
        /// 上报单个阀门信息
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="item">阀门</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns></returns>
        public int AddOneValveInfo(string eventCode, ValveModel item, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank event code fails at once with 1004.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件编号不能为空";
                return 0;
            }
            int res = 0;

            // Checks whether this event already has a row for this valve number, to prevent double
            // reporting.
            string sql = string.Format(@"select * from 阀门开关信息表 where 事件编号 ='{0}' and 阀门编号= '{1}'", EscapeSqlText(eventCode), EscapeSqlText(item.编号));
            int count = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);            
            // An existing report returns 3004 without inserting.
            if (count > 0)
            {
                statusCode = "3004";
                errMsg = "EX3004：该阀门已经上报过，请重新选择！";
                return 0;
            }

            // Inserts the single valve row with every field escaped, using the same columns as the
            // batch method.
            sql = string.Format(@"insert into 阀门开关信息表 (事件编号,GIS图层,阀门编号,设备规格,位置,坐标,开关状态) 
                    values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}');", EscapeSqlText(eventCode), EscapeSqlText(item.GIS图层), EscapeSqlText(item.编号), EscapeSqlText(item.设备规格), EscapeSqlText(item.位置), EscapeSqlText(item.坐标), EscapeSqlText(item.开关状态));

            res = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if (res < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004：阀门信息上报失败";
                return 0;
            }
            return res;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlText(object value)
        {
            // Any object is accepted and converted to text. Both the query builders and the valve
            // methods pass every quoted value through here.
            string text = Convert.ToString(value);
            // Doubling each single quote keeps the value inside its literal, so a'b becomes a''b.
            return text == null ? "" : text.Replace("'", "''");
        }
    }
}
