/*
 * Builds and runs the paged work-order overview query for the REST service and turns each result
 * row into a CaseModel. GetCaseOverviewBoxWithPaging asks GetCaseOverviewBoxSqlV2 for one SQL
 * statement, counts its rows, and wraps it for paging with sort columns quoted by QuoteSortFields.
 * It then executes the statement and enriches each row with summary text, overtime, delay and
 * read-time data. The SQL builder first reads the event configuration table to learn which event
 * main tables to union, and may add a 是否删除 column to tables that lack it. EscapeSql doubles single
 * quotes in the filter values spliced into the SQL text.
 */
using System;
using Robot;
using CityServer.Lawer;
using System.Linq;
using System.Data;
using System.Threading;
using System.Collections.Generic;
using CityServer.PELDELIO.Model;

namespace CityServer.PELDELIO
{
    /// <summary>
    /// 护线事件业务管理
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 查询事件工单分页
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseModel> GetCaseOverviewBoxWithPaging( int pageSize
            , int pageIndex
            , string sortFields
            , string direction
            , string sysType
            , string eventType
            , string businessType
            , string operType
            , string station
            , string eventState
            , string eventInfo
            , string dateFrom
            , string dateTo
            , string flowName
            , string flowNodeName
            , string caseState,string userId
            , string reporDateFrom
            , string reporDateTo
            , out int totalNum
            , out string statusCode
            , out string errMsg)
        {
            // Defaults describe a successful empty result; only a failed data query changes
            // statusCode, to "1004".
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseModel> result = new List<CaseModel>();

            //获取事件查询sql
            string eventSql = GetCaseOverviewBoxSqlV2(
            sysType,//业务系统类型
            eventType,//事件类型
            businessType,//业务类型
            operType,//操作类型
            station,//处理站点
            eventState,//事件状态
            eventInfo,//事件信息
            dateFrom,//开始时间
            dateTo,//结束时间
            flowName,// 流程名称
            flowNodeName,// 流程节点名称
            caseState,// 工单当前状态
            userId,// 用户id
            reporDateFrom, //上报开始时间
            reporDateTo // 上报结束时间
            );
            // When no configured event matches the filters, the method returns here with totalNum
            // 0 and statusCode still "0000".
            if (string.IsNullOrEmpty(eventSql))
            {
                return result;
            }
            // Counts rows of the unpaged query, so totalNum reflects every matching order, not
            // just the returned page; an empty SQL string from the builder returns an empty list above.
            totalNum = DatabaseHelper.Instance.GetRecordCount(eventSql, ref errMsg);
            //分页查询
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Bounds are computed from the one-based page number, for example pageSize 20 and
                // pageIndex 3 give startIdx 41 and endIdx 61. Paging applies only when size, index
                // and sort fields are all given; otherwise every matching row is returned. Only
                // the exact lowercase "desc" selects descending order.
                int startIdx = pageSize * (pageIndex - 1) + 1;
                int endIdx = pageSize * pageIndex + 1;
                eventSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(eventSql, QuoteSortFields(sortFields), startIdx, endIdx, direction == "desc");
            }
            // 执行查询
            DataTable resultDt = DatabaseHelper.Instance.ExecuteDataTable(eventSql, ref errMsg);
            // errMsg is the same variable passed by ref to the count call above, so text left
            // there also takes this failure branch.
            if(resultDt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                // Returns null rather than an empty list, and totalNum keeps the count already
                // computed.
                return null;
            }
            // Delay records for every case number in the page are fetched in one batch call. Each
            // row then picks out its own records by caseNo.
            List<TelnoDex.DelayInfo> applyDelay = TelnoDex.EventMethod
                .ApplyDelayQuery(resultDt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());

            // Caches summary field names per event name for this call only, so rows of the same
            // event query them once. The key is the event name alone, so the first row with that
            // name decides which business type is used for the lookup.
            Dictionary<string, List<string>> eventDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < resultDt.Rows.Count; i++)
            {
                DataRow dr = resultDt.Rows[i];
                CaseModel item = new CaseModel();

                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.eventProblem = DBTool.ToString(dr["事件内容"]);
                item.eventPosition = DBTool.ToString(dr["事件位置描述"]);
                item.Repairman = DBTool.ToString(dr["处理人员"]);
                item.Consumables = DBTool.ToString(dr["耗材"]);

                // The 关注 column exists only when a userId was given, because the SQL builder adds
                // it only then.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }

                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);

                List<string> summaryFieldName = new List<string>();
                // 根据摘要字段构造摘要，摘要详情
                if (!eventDic.ContainsKey(item.EventName))
                {
                    // Element 0 of the returned list is taken below as the comma-separated display
                    // names of the summary fields.
                    summaryFieldName = TelnoDex.EventMethod
                        .GetSummaryFieldName(item.BusinessType,item.EventName);
                    eventDic.Add(item.EventName, summaryFieldName);
                }
                else
                {
                    summaryFieldName = eventDic[item.EventName];
                }
                // The j-th display name pairs with column 摘要j. The SQL builder emits 摘要0 up to
                // 摘要(maxLength−1) in every row.
                string[] summaryFieldNames = summaryFieldName[0].Split(',');// 摘要中文名称
                for (int j = 0; j < summaryFieldNames.Length; j++)
                {
                    // Blank summary values are skipped entirely, so they add neither a separator
                    // nor a detail entry.
                    if (!String.IsNullOrWhiteSpace(resultDt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += resultDt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFieldNames[j] + "：" + resultDt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // Drops the trailing "&emsp;" (six characters from the '&') left after the last
                // summary entry.
                int _index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (_index >= 0 && item.SummaryDetail.Trim().Substring(_index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(_index).Trim();
                }
                // Drops the trailing dash from the " — " separator. For example, values X and Y
                // give "X — Y — ", which becomes "X — Y", while SummaryDetail goes from
                // "名称：X&emsp;地址：Y&emsp;" to "名称：X&emsp;地址：Y".
                _index = item.Summary.Trim().LastIndexOf('—');
                if (_index >= 0 && item.Summary.Trim().Substring(_index).Length == 1)
                {
                    item.Summary = item.Summary.Remove(_index).Trim();
                }


                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);

                // 超时办理查询
                List<string> overTimeListQuery = TelnoDex.EventMethod
                    .OverTimeQuery(item.CaseNo, item.ActiveName);
                // Runs one overtime query per row and expects at least two entries back: the flag
                // at index 0 and the description at index 1.
                item.IsOverTime = overTimeListQuery[0];
                item.OverTimeInfo = overTimeListQuery[1];

                // IsApplyDelay becomes "1" when at least one delay record carries this row's case
                // number.
                item.delayInfo = applyDelay.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                // 获取阅读时间
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup= DBTool.ToString(dr["字段集"]);
                item.SummaryField= DBTool.ToString(dr["摘要字段"]);
                item.EventPurview= DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);

                result.Add(item);// 经过条件过滤到这里的全部符合条件的行，包含重复事件摘要一致行
            }

            return result;
        }

        /// <summary>
        /// 查询案件总览SQL
        /// </summary>
        /// <param name="sysType">子系统类型</param>
        /// <param name="eventType">事件名称</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param> 
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="caseState">工单当前状态</param>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public string GetCaseOverviewBoxSqlV2(
            string sysType = "业务系统",
            string eventType = "",
            string businessType = "",
            string operType = "",
            string station = "",
            string eventState = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string flowName = "",
            string flowNodeName = "",
            string caseState = "",
            string userId = "",
            string reporDateFrom = "",
            string reporDateTo = "")
        {
            // Receives any error text from the column-existence check and column insertion; it is
            // not returned to the caller.
            string errMsg = "";

            // 录入事件表名
            string sql = $@"select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += $" and 业务类型 in ({String.Join(",", businessType.Split(',').Select(a => $"'{EscapeSql(a)}'"))}) ";
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += $" and 事件名称 in ({String.Join(",", eventType.Split(',').Select(a => $"'{EscapeSql(a)}'"))}) ";
            }
            
            // 添加所属系统过滤，维养系统，业务系统，碳宽系统
            if (!string.IsNullOrWhiteSpace(sysType))
            {

                // An empty or whitespace sysType adds no system filter. "业务系统" excludes events
                // whose 事件权限 contains ",工程管理", and any other value requires ",<sysType>" to
                // appear, for example "维养系统" gives like '%,维养系统%'. The parameter default applies
                // only when the argument is omitted, not when null is passed.
                switch (sysType)
                {
                    case "业务系统": //业务系统
                        sql += $" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                    default:
                        sql += $" and 工单事件配置表.事件权限 like '%,{EscapeSql(sysType)}%'";
                        break;
                }
            }

            DataTable eventTableNameDt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // No matching configuration means there is nothing to union; the empty string tells
            // the caller to return an empty list.
            if (eventTableNameDt == null || eventTableNameDt.Rows.Count == 0)
            {
                return "";
            }

            // 获取一次所有事件的摘要字段最大长度
            int maxLength = 0;
            // maxLength is the longest summary-field list over all matched events, for example
            // lists "a,b" and "c,d,e" give 3. Every union branch must emit exactly this many
            // summary columns so the union all lines up.
            foreach (DataRow dr in eventTableNameDt.Rows)
            {
                maxLength = Math.Max(dr["摘要字段"].ToString().Split(',').Length, maxLength);
            }


            // 一级子事件表语句
            sql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            // Collects event main tables that lack a 是否删除 column; the column is added to them
            // after the loop.
            List<string> tableNameList = new List<string>();
            // 联合多个事件信息表
            for (int i = 0; i < eventTableNameDt.Rows.Count; i++)
            {
                DataRow dr = eventTableNameDt.Rows[i];
                string[] summaryFields = dr["摘要字段"].ToString().Split(',');

                // Joins the field configuration with information_schema.columns so that only
                // summary fields that are configured and also exist as real columns of this
                // event's main table come back, together with their DATA_TYPE.
                string querySql = $@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{dr["事件主表"]}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (summaryFields.Length != 0)
                {
                    querySql += $" and 字段名 in ({String.Join(",", summaryFields.Select(a => $"'{a}'"))})";
                }

                // One metadata query runs per configured event.
                DataTable columnsDt = DatabaseHelper.Instance.ExecuteDataTable(querySql);
                // 查询摘要前者为当前事件表具有的字段
                for (int j = 0; j < maxLength; j++)
                {
                    bool flag = false;

                    // A position past this event's own list, or an empty entry such as one left by
                    // a trailing comma, becomes an empty-string placeholder column.
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += $",'' as 摘要{j}";
                    }
                    else
                    {
                        for (int k = 0; k < columnsDt.Rows.Count; k++)
                        {
                            if (columnsDt.Rows[k]["字段名"].ToString().Equals(summaryFields[j]))
                            {
                                // date and datetime values are converted with SQL Server style 20,
                                // giving yyyy-mm-dd hh:mi:ss text. Other types are converted
                                // without a style, and both are cut to varchar(500).
                                if (columnsDt.Rows[k]["DATA_TYPE"].ToString().Equals("datetime")||
                                    columnsDt.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += $", convert(varchar(500),{summaryFields[j]},20) as 摘要{j}";
                                }
                                else
                                {
                                    sql += $", convert(varchar(500),{summaryFields[j]}) as 摘要{j}";
                                }
                                flag = true;
                                break;
                            }
                        }
                        // A configured summary field not found among the table's columns also gets
                        // an empty placeholder, which keeps the column count at maxLength.
                        if (!flag)
                        {
                            sql += $",'' as 摘要{j}";
                        }
                    }
                }

                // 为每张表添加删除标记，为 1 表示删除
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除",ref errMsg))
                {
                    // Each branch selects 是否删除, so the column must exist before the caller runs
                    // the statement; InsertColumn below adds it as int.
                    tableNameList.Add(dr["事件主表"].ToString());
                }

                // Filters each branch by event name, so a main table shared by several events
                // contributes only the rows of the configured event. The break skips the "union
                // all" after the last branch.
                sql += $" from {dr["事件主表"]} where 事件名称 = '{dr["事件名称"]}'";
                if (i + 1 >= eventTableNameDt.Rows.Count)
                {
                    break;
                }
                sql += @" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }

            // Adds the missing 是否删除 column to all collected tables in one call, as a side effect
            // of building the SQL.
            if (tableNameList.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(tableNameList.ToArray(), new string[] { "是否删除" }, new string[] { "int" },ref errMsg);
            }

            // Joins the unioned events to their work orders and to the current flow step. The
            // windowed subquery keeps, for each 案件编号, the LANDFLOWGLOB row with the highest ID0
            // among those passing the 历史标志/已办事件 conditions. The handler user is a left join, so a
            // step with no matching user still yields a row with a null 承办人. The "inner hash join"
            // hint asks SQL Server to use a hash join.
            sql = $@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0,
	        landNow.流程ID,
	        landNow.活动ID,
	        landNow.承办人ID,
	        users.名称 as 承办人,
	        landNow.承办时间,
	        landNow.承办意见,
	        landNow.移交方向,
	        caseInfo.流程名称,
	        node.节点ID,
	        node.节点名称,
	        node.节点类型,
	        caseJoin.工单编号,
	        caseJoin.开始时间,
	        caseJoin.结束时间,
	        caseJoin.是否结束,
            caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,
            flowConfig.办理页面,
            flowConfig.手持办理页面,
            flowConfig.关闭事件
            from ({sql}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
		        *,
		        Row_Number () OVER (
			        partition BY landEx.案件编号
			        ORDER BY
				        landEx.ID0 DESC
		        ) AS b
	        FROM 
		        LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 ) 
                or (历史标志=16 and 已办事件 is NULL) 
                --or (历史标志=1 and 已办事件 is NULL)
	        ) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            ";
            
            // Without a userId no 关注 column is produced. With one, a left join against the
            // user-follow table sets 关注 to 1 or 0 for each order.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = $"select mainTable.* from ({sql}) mainTable ";
            }
            else
            {
                // An order is flagged as followed only when the given user (userId) follows
                // it, not just any user.
                sql = $"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({sql}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{EscapeSql(userId)}') mainTable";
            }

            // "where 1=1" lets every filter below be appended uniformly as " and ...".
            sql += " where 1=1 ";

            // Stations are OR-ed substring matches. For example "A,B" gives ( 处理站点 like '%A%' or
            // 处理站点 like '%B%' ).
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stationFilter = station.Split(',');
                List<string> stationConditions = new List<string>();
                for (int i = 0; i < stationFilter.Length; i++)
                {
                    stationConditions.Add($" 处理站点 like '%{EscapeSql(stationFilter[i])}%' ");
                }
                sql += $" and ({String.Join("or", stationConditions)})";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += $" and 事件状态 in ({String.Join(",", eventState.Split(',').Select(a => $"'{EscapeSql(a)}'"))}) ";
            }

            // The trimmed, escaped keyword is matched as a substring against the numbers,
            // reporter, flow and node names, and every summary column. With maxLength 2 it adds "
            // or 摘要0 like '%x%' or 摘要1 like '%x%'".
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += $" and (事件编号 like '%{eventInfo}%' or 工单编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%'" +
                    $" or 上报人部门 like '%{eventInfo}%' or 流程名称 like '%{eventInfo}%' or 节点名称 like '%{eventInfo}%'";
                string summaryValue = "";
                for (int i = 0; i < maxLength; i++)
                {
                    // The interpolated string becomes a format such as " or 摘要0 like '%{0}%'", and
                    // String.Format then inserts the keyword.
                    summaryValue += String.Format($" or 摘要{i} like '%{{0}}%'", eventInfo);
                }
                sql += summaryValue + ")";
            }


            // Filters on handling time only when both bounds are given. A start date that fails to
            // parse leaves dtForm at DateTime.MinValue.
            if (!String.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtForm = new DateTime();
                DateTime.TryParse(dateFrom, out dtForm);
                // DateTime.ToString() below uses the current culture, so both bounds are written
                // with zh-CN formatting. The change stays on the calling thread after this method
                // returns.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                DateTime dtTo = TelnoDex.ToolMethod.GetRightDateTo(dateTo);
                sql += $" and 承办时间 >= '{ dtForm.ToString() }' and 承办时间 <= '{dtTo.ToString()}'";
            }

            //按上报时间过滤
            if (!String.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dtForm = new DateTime();
                DateTime.TryParse(reporDateFrom, out dtForm);
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                DateTime dtTo = TelnoDex.ToolMethod.GetRightDateTo(reporDateTo);
                sql += $" and 上报时间 >= '{ dtForm.ToString() }' and 上报时间 <= '{dtTo.ToString()}'";
            }
            

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += $@" and 操作类型='{EscapeSql(operType)}'";
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += $" and 流程名称 in ({String.Join(",", flowName.Split(',').Select(a => $"'{EscapeSql(a)}'"))})";
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += $" and 节点名称 in ({String.Join(",", flowNodeName.Split(',').Select(a => $"'{EscapeSql(a)}'"))})";
            }

            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Values in caseState are matched against the 是否结束 column.
                sql += $" and 是否结束 in ({String.Join(",", caseState.Split(',').Select(a => $"'{EscapeSql(a)}'"))})";
            }
             
            // Keeps rows whose 是否删除 is null, including those in columns just added, or any value
            // other than 1.
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            string infoSql = $@"select t.事件编号,t.事件内容,t.事件位置描述,t2.处理人员,t2.耗材 from 巡检维修养护事件表 t left join 工单流程状态表 t1 on t.事件编号 = t1.事件编号 left join 巡检维修养护工单表 t2 on t1.工单编号 = t2.工单编号";
            // Adds maintenance content, location, staff and consumables by event number. Each
            // matching info row yields one output row, and an event without info keeps one row
            // with nulls.
            sql = $"select caseinfo.*,info.事件内容,info.事件位置描述,info.处理人员,info.耗材 from ({sql}) caseinfo left join ({infoSql}) info on caseinfo.事件编号 = info.事件编号";

            return sql;
        }

        /// <summary>
        /// 获取阅读工单的时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">用户ID 兼容手机端工单多个阅读问题</param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";
            // When a user ID is given, it is converted with DBTool.ToInt and mapped to a user
            // name. The operator-name filter is added only if that name is non-empty.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            // Looks only at history records with 移交方向 = 0 for this case number and node name.
            string sql = $@"select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{EscapeSql(caseNo)}' and 节点名称 = '{EscapeSql(nodeName)}'";
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += $" and 操作人名称 = '{EscapeSql(userName)}'";
            }
            object recTime = DatabaseHelper.Instance.ExecuteScalar(sql);

            // No matching record gives an empty string instead of a date.
            if (recTime == null)
            {
                return "";
            }

            return DBTool.ToDateString(recTime);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value stays inside its SQL string literal, for
            // example "a'b" becomes "a''b". Null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的排序字段转为带方括号的列名
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <returns></returns>
        private static string QuoteSortFields(string sortFields)
        {
            // Splits on commas, trims each field and drops empty ones, strips one pair of
            // surrounding brackets, doubles any "]" and re-brackets the name. For example "name,
            // [id],a]b" gives "[name],[id],[a]]b]", and input with only commas gives "".
            return String.Join(",", sortFields.Split(',')
                .Select(f => f.Trim())
                .Where(f => f != "")
                .Select(f => f.Length > 1 && f.StartsWith("[") && f.EndsWith("]") ? f.Substring(1, f.Length - 2) : f)
                .Select(f => "[" + f.Replace("]", "]]") + "]"));
        }
    }
}
