/*
 * Builds the SQL text for the 接单箱 list of open work orders, and turns a grouped count over such
 * SQL into status buckets. GetReceivedCaseBoxSql and GetReceivedCaseBoxSql2 first read the enabled
 * flows that have a 接单 node. They then read the event configurations, filtered by permission, flow
 * and event name, and build a union over each event's main table. That union is wrapped in a query
 * over the latest 接单 record per case, and station, state, keyword and date filters are appended.
 * Both builders may add a 是否删除 column to event tables that lack it, so they change the schema
 * before returning. The GetStateNum methods wrap any such SQL in a GROUP BY and return fixed
 * buckets plus a 全部 total.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.LogManager;

namespace TelnoDex
{
    /// <summary>
    /// 工单事件相关方法
    /// </summary>
    public partial class EventMethod
    {
        /// <summary>
        /// Returns SQL text for the receiving box, or "" when no enabled flow has a 接单 node or no
        /// event configuration matches. It runs two queries to gather configuration, and may add a
        /// column to event tables as it goes. The returned SQL itself is not executed here. Empty
        /// or whitespace arguments turn off their filters; sysType defaults to 业务系统, which hides
        /// events with the 工程管理 permission. dateFrom and dateTo only take effect when both are
        /// given.
        /// </summary>
        public static string GetReceivedCaseBoxSql(string sysType = "业务系统", string eventName="", string userId="", string receivedState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            string strSql = "";

            // `distinct` collapses duplicate config rows when an event is linked to several flows.
            // `where 1=1` lets every later filter be appended as " and ...".
            string selectEventConfigStr =
                    @"select distinct t2.* from
                              dbo.工单事件流程配置表 t1
                              join dbo.工单事件配置表 t2 on t1.事件名称=t2.事件名称
                              where 1=1 ";
            // Each entry of 事件权限 is matched with a leading comma, so the value is expected to hold
            // entries like ",工程管理". Whitespace or empty sysType adds no permission condition at
            // all.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        // 业务系统 is the complement of 工程管理: any event whose permission text contains
                        // ",工程管理" is excluded. All other events pass, whatever their other
                        // entries.
                        selectEventConfigStr += " and t2.事件权限 not like '%,工程管理%'";
                        break; ;
                    case "工程管理":
                        // The literal case value has no quotes, so it is inserted without
                        // escaping. The resulting condition is the same one the default branch
                        // would produce.
                        selectEventConfigStr += string.Format(" and t2.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        selectEventConfigStr += string.Format(" and t2.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }

            // 获取所有已启用的流程
            string flowCtrlTableStr = @"select t1.*,t2.流程名称 from dbo.FLOWNODE t1 
                              join dbo.FLOWCTRLTBL t2 on t1.流程ID = t2.流程ID
                              where 节点名称 = '接单' and t2.流程状态 = 1";
            // Runs at once against the database, not as part of the returned SQL. Its rows give
            // the names of enabled flows (流程状态 = 1) that contain a 接单 node.
            DataTable flowCtrlTable = DatabaseHelper.Instance.ExecuteDataTable(flowCtrlTableStr);
            if (flowCtrlTable == null || flowCtrlTable.Rows.Count < 1)
            {
                // An empty string rather than SQL. GetReceivedStateNumBySql treats an empty sql as
                // "no data" and returns zero counts.
                return "";
            }
            List<string> flows = new List<string>();
            foreach (DataRow flowCtrlRow in flowCtrlTable.Rows)
            {
                flows.Add(DBTool.ToString(flowCtrlRow["流程名称"]));
            }

            // With flows named A and B, this appends " and t1.流程名称 in ('A','B') ", so only events
            // tied to an enabled flow with a 接单 node are kept.
            selectEventConfigStr += string.Format(" and t1.流程名称 in ({0}) ", string.Join(",", flows.Select(a => string.Format("'{0}'", a))));

            // The station list for userId is read before the event query. It is applied only at
            // the end, as a filter on 处理站点, and an empty list means no station filter.
            List<string> stationIDList = WorkFlowManageOper.GetStation(userId,"","").getMe;
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                selectEventConfigStr += string.Format(" and t2.事件名称 = '{0}'", eventName.Replace("'", "''"));
            }

            // Executed immediately. Each resulting row describes one event: its main table (事件主表)
            // and its comma-separated summary columns (摘要字段).
            DataTable eventConfigTable = DatabaseHelper.Instance.ExecuteDataTable(selectEventConfigStr);
            if (eventConfigTable == null || eventConfigTable.Rows.Count == 0)
            {
                return "";
            }

            //查询该阶段内所有流程
            int maxLength = 0;
            // Every branch of the coming union must return the same number of columns, so the
            // widest summary list fixes how many 摘要 columns all branches emit. For example,
            // configs "a,b,c" and "x" give maxLength 3. An empty 摘要字段 still splits into one
            // element, so maxLength is at least 1 once any row exists.
            foreach (DataRow row in eventConfigTable.Rows)
            {
                int len = row["摘要字段"].ToString().Split(',')
                           .Length;
                maxLength = Math.Max(len, maxLength);
            }
            // These base columns, 是否删除 included, are read from every event main table, so each
            // such table must have all of them.
            string aloneEventSql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            //补充是否删除字段
            List<string> allEventNoDelTables = new List<string>();
            for (int i = 0; i < eventConfigTable.Rows.Count; i++)
            {
                DataRow row = eventConfigTable.Rows[i];
                string[] strArr = row["摘要字段"].ToString().Split(',');
                // Pads each branch to maxLength summary columns. With maxLength 3 and 摘要字段 "x",
                // the branch gets ", cast(x as varchar(500)) as 摘要0,'' as 摘要1,'' as 摘要2". Empty
                // entries, as in "a,,c", also become ''.
                for (int j = 0; j < maxLength; j++)
                {
                    if (strArr.Length <= j || strArr[j] == "") 
                    {
                        //对于没有摘要字段的，补充空值
                        aloneEventSql += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        // The cast gives every summary column one text type, so the union can
                        // combine columns that have different types in different tables.
                        aloneEventSql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", strArr[j], j);
                    }
                }
                // Any table without 是否删除 is remembered, because the select list above already
                // names that column in every branch. The out value written to strSql is discarded,
                // since strSql is reassigned before it is used.
                if (DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out strSql) == false)
                {
                    allEventNoDelTables.Add(row["事件主表"].ToString());
                }
                aloneEventSql += " from " + row["事件主表"].ToString();
                // When this returns true, each branch keeps only the rows of its own event name. A
                // main table listed by several configurations then contributes each event's rows
                // once, under the matching branch.
                if (IsMultEventCommonTable())
                {
                    aloneEventSql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }
                // Stops before the last row, so the text never ends with a dangling "union all".
                // Each later branch begins with the union clause appended below.
                if (i + 1 >= eventConfigTable.Rows.Count) { break; }
                aloneEventSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            // Must run before the returned SQL is executed. Otherwise a branch selecting 是否删除 from
            // a table without it fails the whole query. Tables are altered even if the caller
            // never runs the SQL.
            if (allEventNoDelTables.Count > 0)
            {
                //向所有没有<是否删除>字段的表添加该字段
                bool result = DatabaseHelper.Instance.InsertColumn(allEventNoDelTables.ToArray(), new string[1] { "是否删除" }, new string[1] { "int" }, ref strSql);
            }

            //联接工单事件配置表
            strSql = string.Format(@"
                                    select landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,landNow.接单状态,operList.操作时间 as 阅单时间,
	                                    landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	                                    node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束
                                        ,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*
                                    from
                                  (
                                    SELECT
	                                    *
                                    FROM
	                                    (
		                                    SELECT
			                                    *, Row_Number () OVER (
				                                    partition BY t3.案件编号
				                                    ORDER BY
					                                    t3.ID0 DESC
			                                    ) AS a
		                                    FROM
			                                    (
				                                    SELECT
                                                    t1.ID0,
										                t1.案件编号,
										                t2.节点名称,
										                t1.现状标志,
										                t1.流程ID,
										                t1.活动ID,
										                t1.承办时间,
										                t1.承办意见,
										                t1.移交方向,
										                t1.承办人ID,
					                                    CASE
					                                    WHEN t1.现状标志 = 0 THEN
						                                    '已接单'
					                                    ELSE
						                                    '未接单'
					                                    END AS 接单状态
					                                    FROM
						                                    dbo.LANDFLOWGLOB t1
					                                    LEFT JOIN dbo.FLOWNODE t2 ON t1.流程ID = t2.流程ID
					                                    AND t1.活动ID = t2.活动ID
					                                    WHERE
						                                    t2.节点名称 = '接单'
			                                    ) t3
	                                    ) t4
                                    WHERE
	                                    a = 1                                 
                                    ) landNow
                                 join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID
                                 join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                                 join 工单流程状态表 caseJoin on caseJoin.工单编号 = landNow.案件编号 and caseJoin.流程名称 = caseInfo.流程名称
                                 join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                                 join ({0}) evet on evet.事件编号 = caseJoin.事件编号 and evet.事件名称 = caseJoin.事件名称 and caseJoin.是否结束 = 0
                                 join FLOW_USERS users on users.用户ID = landNow.承办人ID
                                 left join 工单历史操作记录表 operList on operList.移交方向 = 0 and operList.工单编号 = landNow.案件编号 and operList.节点名称 = node.节点名称
                                 ", aloneEventSql);
            // The query built above works like this. landNow ranks each case's LANDFLOWGLOB rows
            // at a 接单 node by ID0 descending and keeps the top one (a = 1). 现状标志 0 is labelled 已接单
            // and anything else 未接单. It is joined to flow, node, unfinished case state (是否结束 = 0),
            // event config, the event union and the handler name, and left-joined to history
            // records with 移交方向 0 to get 阅单时间. Wrapping it as mainTable lets the filters below use
            // the aliases 接单状态 and 承办人 directly.
            strSql = string.Format("select * from ({0}) mainTable where 1=1 ", strSql);

            // Keeps only events whose handling station belongs to the user. With stations S1 and
            // S2 this adds " and 处理站点 in ('S1','S2') ".
            if (stationIDList.Count > 0)
            {
                //接单箱只显示当前站点的接单事件
                strSql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", stationIDList.Select(a => string.Format("'{0}'", a))));
            }
            // Only the two labels produced by the CASE above, 已接单 and 未接单, can match here.
            if (!string.IsNullOrWhiteSpace(receivedState))
            {
                strSql += string.Format(" and 接单状态 = '{0}'", receivedState.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))//组合查询条件
            {
                // Trimmed and quote-doubled once here, then reused in every LIKE pattern below.
                eventInfo = eventInfo.Trim().Replace("'", "''");
                // Opens a parenthesised OR group so the keyword alternatives do not break the
                // surrounding AND chain. The group is closed at the end of the summary conditions.
                strSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%' or 承办人 like '%{0}%' ", eventInfo);
                string aloneCondition = "";
                for (int i = 0; i < maxLength; i++)
                {
                    // Adds one alternative per padded summary column. With maxLength 2 and keyword
                    // k, the group ends " or 摘要0 like '%k%' or 摘要1 like '%k%')".
                    aloneCondition += string.Format(" or 摘要{0} like '%{1}%'", i, eventInfo);
                }
                strSql += aloneCondition + ")";
            }
            // Both bounds are needed. A value TryParse cannot read leaves DateTime.MinValue.
            // Adding a day to dateTo makes a plain date cover that whole day, while the strict >
            // on dateFrom excludes rows exactly at its start.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo)) //封装时间条件
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                strSql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", from.ToString(), to.ToString());
            }

            // Null must count as not deleted, because a freshly added 是否删除 column is null in
            // existing rows.
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            // The comma joins behave as inner joins, so rows whose flow or node has no entry in
            // the two configuration tables are dropped. Those that remain gain 操作类型, the handling
            // pages and 关闭事件.
            strSql = string.Format("select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2" +
                                    " where T.流程名称 = t1.流程名称 and T.节点名称 = t1.节点名称 and T.流程名称 = t2.流程名称", strSql);
            // The caller executes this text. Its columns include the base event columns, 摘要0 up to
            // 摘要{maxLength-1}, and the workflow columns selected above.
            return strSql;
        }

        //老版查询接单箱
        public static string GetReceivedCaseBoxSql2(string sysType = "业务系统", string eventName = "", string userId = "", string receivedState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // Follows exactly the same steps and side effects as GetReceivedCaseBoxSql, with one
            // difference: its joined query has no left join to 工单历史操作记录表. Its result therefore has
            // no 阅单时间 column, and history records never change the row count.
            string strSql = "";

            string selectEventConfigStr =
                    @"select distinct t2.* from
                              dbo.工单事件流程配置表 t1
                              join dbo.工单事件配置表 t2 on t1.事件名称=t2.事件名称
                              where 1=1 ";
            // Same permission rule: 业务系统 excludes ",工程管理" events, and any other non-blank value
            // requires ",{sysType}" in 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        selectEventConfigStr += " and t2.事件权限 not like '%,工程管理%'";
                        break; ;
                    case "工程管理":
                        selectEventConfigStr += string.Format(" and t2.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        selectEventConfigStr += string.Format(" and t2.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            // 获取所有已启用的流程
            string flowCtrlTableStr = @"select t1.*,t2.流程名称 from dbo.FLOWNODE t1 
                              join dbo.FLOWCTRLTBL t2 on t1.流程ID = t2.流程ID
                              where 节点名称 = '接单' and t2.流程状态 = 1";
            DataTable flowCtrlTable = DatabaseHelper.Instance.ExecuteDataTable(flowCtrlTableStr);
            if (flowCtrlTable == null || flowCtrlTable.Rows.Count < 1)
            {
                // An empty result here means there is no SQL to run, and callers are expected to
                // check for "" before using it.
                return "";
            }
            List<string> flows = new List<string>();
            foreach (DataRow flowCtrlRow in flowCtrlTable.Rows)
            {
                flows.Add(DBTool.ToString(flowCtrlRow["流程名称"]));
            }

            selectEventConfigStr += string.Format(" and t1.流程名称 in ({0}) ", string.Join(",", flows.Select(a => string.Format("'{0}'", a))));

            List<string> stationIDList = WorkFlowManageOper.GetStation(userId, "", "").getMe;
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                selectEventConfigStr += string.Format(" and t2.事件名称 = '{0}'", eventName.Replace("'", "''"));
            }

            DataTable eventConfigTable = DatabaseHelper.Instance.ExecuteDataTable(selectEventConfigStr);
            if (eventConfigTable == null || eventConfigTable.Rows.Count == 0)
            {
                return "";
            }
            // Fixes the summary column count shared by every union branch, as in the method above.
            int maxLength = 0;
            foreach (DataRow row in eventConfigTable.Rows)
            {
                int len = row["摘要字段"].ToString().Split(',')
                           .Length;
                maxLength = Math.Max(len, maxLength);
            }

            //查询该阶段内所有流程
            string aloneEventSql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            //补充是否删除字段
            List<string> allEventNoDelTables = new List<string>();
            for (int i = 0; i < eventConfigTable.Rows.Count; i++)
            {
                DataRow row = eventConfigTable.Rows[i];
                string[] strArr = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxLength; j++)
                {
                    if (strArr.Length <= j || strArr[j] == "")
                    {
                        //对于没有摘要字段的，补充空值
                        aloneEventSql += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        aloneEventSql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", strArr[j], j);
                    }
                }
                // Collects main tables that lack 是否删除, so they can be altered before the union is
                // run.
                if (DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out strSql) == false)
                {
                    allEventNoDelTables.Add(row["事件主表"].ToString());
                }
                aloneEventSql += " from " + row["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    aloneEventSql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }
                // Prevents a trailing "union all" after the last configuration row.
                if (i + 1 >= eventConfigTable.Rows.Count) { break; }
                aloneEventSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            // Alters every collected table in one call, adding 是否删除 as int.
            if (allEventNoDelTables.Count > 0)
            {
                //向所有没有<是否删除>字段的表添加该字段
                bool result = DatabaseHelper.Instance.InsertColumn(allEventNoDelTables.ToArray(), new string[1] { "是否删除" }, new string[1] { "int" }, ref strSql);
            }

            //联接工单事件配置表
            strSql = string.Format(@"
                                    select landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,landNow.接单状态,
	                                    landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	                                    node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束
                                        ,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*
                                    from
                                  (
                                    SELECT
	                                    *
                                    FROM
	                                    (
		                                    SELECT
			                                    *, Row_Number () OVER (
				                                    partition BY t3.案件编号
				                                    ORDER BY
					                                    t3.ID0 DESC
			                                    ) AS a
		                                    FROM
			                                    (
				                                    SELECT
                                                    t1.ID0,
										                t1.案件编号,
										                t2.节点名称,
										                t1.现状标志,
										                t1.流程ID,
										                t1.活动ID,
										                t1.承办时间,
										                t1.承办意见,
										                t1.移交方向,
										                t1.承办人ID,
					                                    CASE
					                                    WHEN t1.现状标志 = 0 THEN
						                                    '已接单'
					                                    ELSE
						                                    '未接单'
					                                    END AS 接单状态
					                                    FROM
						                                    dbo.LANDFLOWGLOB t1
					                                    LEFT JOIN dbo.FLOWNODE t2 ON t1.流程ID = t2.流程ID
					                                    AND t1.活动ID = t2.活动ID
					                                    WHERE
						                                    t2.节点名称 = '接单'
			                                    ) t3
	                                    ) t4
                                    WHERE
	                                    a = 1                                 
                                    ) landNow
                                 join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID
                                 join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                                 join 工单流程状态表 caseJoin on caseJoin.工单编号 = landNow.案件编号 and caseJoin.流程名称 = caseInfo.流程名称
                                 join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                                 join ({0}) evet on evet.事件编号 = caseJoin.事件编号 and evet.事件名称 = caseJoin.事件名称 and caseJoin.是否结束 = 0
                                 join FLOW_USERS users on users.用户ID = landNow.承办人ID
                                 ", aloneEventSql);

            // Wrapping lets the filters below refer to 接单状态, 承办人 and the 摘要 aliases as plain
            // columns.
            strSql = string.Format("select * from ({0}) mainTable where 1=1 ", strSql);

            if (stationIDList.Count > 0)
            {
                //接单箱只显示当前站点的接单事件
                strSql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", stationIDList.Select(a => string.Format("'{0}'", a))));
            }
            if (!string.IsNullOrWhiteSpace(receivedState))
            {
                strSql += string.Format(" and 接单状态 = '{0}'", receivedState.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))//组合查询条件
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                strSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%' or 承办人 like '%{0}%'", eventInfo);

                string aloneCondition = "";
                for (int i = 0; i < maxLength; i++)
                {
                    aloneCondition += string.Format(" or 摘要{0} like '%{1}%'", i, eventInfo);
                }
                strSql += aloneCondition + ")";
            }
            // Same date handling: dateTo plus one day makes the end date inclusive, and an
            // unparsable value becomes DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo)) //封装时间条件
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                strSql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", from.ToString(), to.ToString());
            }
            // Null is treated as not deleted, so rows in newly altered tables still appear.
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            strSql = string.Format("select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2 where T.流程名称 = t1.流程名称 and T.节点名称 = t1.节点名称 and T.流程名称 = t2.流程名称", strSql);
            return strSql;
        }

        #region 事件按状态分类数量

        /// <summary>
        /// 获得各状态数量统计的sql
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="eventState"></param>
        /// <returns></returns>
        public static List<EventItemState> GetStateNumBySql(string sql, string eventState = "")
        {
            // Groups the caller's SQL by 事件状态 and returns one entry per status. The fixed buckets
            // are pre-seeded with zero so they are present even when no row has that status. Any
            // status outside them is added as an extra bucket. 全部 holds the sum over the statuses
            // listed in the comma-separated eventState, or over all statuses when eventState is
            // empty. With 待处理 3, 已处理 5 and eventState "待处理", the result is 全部 3, 待处理 3, 已处理 5.
            List<EventItemState> itemStateList = new List<EventItemState>();

            string strSql = string.Format("select 事件状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            strSql += " group by 事件状态";

            int totle = 0;

            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("全部", 0);
            dict.Add("待处理", 0);
            dict.Add("待审核", 0);
            dict.Add("处理中", 0);
            dict.Add("已处理", 0);
            dict.Add("无效", 0);
            dict.Add("结案关闭", 0);
            dict.Add("直接关闭", 0);

            // When sql is empty, no query runs and every seeded bucket stays at zero.
            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState itemState = new EventItemState();
                    itemState.Status = dt.Rows[i]["事件状态"].ToString();
                    // Rows with a blank status, including database nulls, are left out of both the
                    // buckets and the total.
                    if (string.IsNullOrWhiteSpace(itemState.Status))
                    {
                        continue;
                    }
                    itemState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    // Split gives exact items, so "待处理,已处理" counts those two statuses only. A
                    // partial text such as "待" matches nothing.
                    if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(itemState.Status))
                    {
                        totle += itemState.Num;
                    }
                    if (dict.ContainsKey(itemState.Status))
                    {
                        dict[itemState.Status] = itemState.Num;
                    }
                    else
                    {
                        dict.Add(itemState.Status, itemState.Num);
                    }
                }

                // Set after the loop, so 全部 always equals the computed total, even if a data row
                // happened to carry the status text 全部.
                dict["全部"] = totle;
            }

            foreach (KeyValuePair<string, int> pair in dict)
            {
                EventItemState itemState = new EventItemState();
                itemState.Status = pair.Key;
                itemState.Num = pair.Value;
                itemStateList.Add(itemState);
            }

            return itemStateList;
        }

        public static List<EventItemState> GetStateNumBySql2(string sql, string eventState = "")
        {
            // Works like GetStateNumBySql, but groups by 事件状态2 and aliases it as 事件状态, so the
            // row-reading code keeps one column name. It seeds fewer buckets and does not skip
            // blank statuses: null or empty values are collected under an empty-string key.
            List<EventItemState> itemStateList = new List<EventItemState>();

            string strSql = string.Format("select 事件状态2 as 事件状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            strSql += " group by 事件状态2";

            int totle = 0;

            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("全部", 0);
            dict.Add("待处理", 0);
            dict.Add("待审核", 0);
            dict.Add("处理中", 0);
            dict.Add("已处理", 0);
            dict.Add("无效", 0);

            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState itemState = new EventItemState();
                    itemState.Status = dt.Rows[i]["事件状态"].ToString();
                    itemState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    // The total follows the same eventState rule: an empty filter counts every
                    // status, including the blank one.
                    if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(itemState.Status))
                    {
                        totle += itemState.Num;
                    }
                    if (dict.ContainsKey(itemState.Status))
                    {
                        dict[itemState.Status] = itemState.Num;
                    }
                    else
                    {
                        dict.Add(itemState.Status, itemState.Num);
                    }
                }

                dict["全部"] = totle;
            }

            foreach (KeyValuePair<string, int> pair in dict)
            {
                EventItemState itemState = new EventItemState();
                itemState.Status = pair.Key;
                itemState.Num = pair.Value;
                itemStateList.Add(itemState);
            }

            return itemStateList;
        }

        public static List<EventItemState> GetStateNumBySql3(string sql, string eventState = "")
        {
            // Same counting as GetStateNumBySql over 事件状态, but it seeds only the 全部, 未关闭, 已关闭 and
            // 无效 buckets. It does not skip blank statuses, so those are collected under an
            // empty-string key.
            List<EventItemState> itemStateList = new List<EventItemState>();

            string strSql = string.Format("select 事件状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            strSql += " group by 事件状态";

            int totle = 0;

            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("全部", 0);
            dict.Add("未关闭", 0);
            dict.Add("已关闭", 0);
            dict.Add("无效", 0);

            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState itemState = new EventItemState();
                    itemState.Status = dt.Rows[i]["事件状态"].ToString();
                    itemState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(itemState.Status))
                    {
                        totle += itemState.Num;
                    }
                    if (dict.ContainsKey(itemState.Status))
                    {
                        dict[itemState.Status] = itemState.Num;
                    }
                    else
                    {
                        dict.Add(itemState.Status, itemState.Num);
                    }
                }

                // 全部 is overwritten with the filtered total once all rows have been read.
                dict["全部"] = totle;
            }

            foreach (KeyValuePair<string, int> pair in dict)
            {
                EventItemState itemState = new EventItemState();
                itemState.Status = pair.Key;
                itemState.Num = pair.Value;
                itemStateList.Add(itemState);
            }

            return itemStateList;
        }

        /// <summary>
        /// 获得接单箱接单状态数量统计的sql
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="eventState"></param>
        /// <returns></returns>
        public static List<EventItemState> GetReceivedStateNumBySql(string sql, string eventState = "")
        {
            // Counts rows of the receiving box SQL by 接单状态. For SQL from the builders above, that
            // column only holds 已接单 or 未接单 from the CASE expression, so the result is the three
            // seeded buckets. An empty sql, which the builders return when nothing matches, yields
            // all three at zero.
            List<EventItemState> itemStateList = new List<EventItemState>();

            string strSql = string.Format("select 接单状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            strSql += " group by 接单状态";

            int totle = 0;

            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("全部", 0);
            dict.Add("未接单", 0);
            dict.Add("已接单", 0);

            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState itemState = new EventItemState();
                    itemState.Status = dt.Rows[i]["接单状态"].ToString();
                    itemState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    // With eventState "未接单", 全部 counts only unreceived rows, while both state
                    // buckets still show their own counts.
                    if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(itemState.Status))
                    {
                        totle += itemState.Num;
                    }
                    if (dict.ContainsKey(itemState.Status))
                    {
                        dict[itemState.Status] = itemState.Num;
                    }
                    else
                    {
                        dict.Add(itemState.Status, itemState.Num);
                    }
                }

                // The total replaces the seeded zero only when a query actually ran.
                dict["全部"] = totle;
            }

            foreach (KeyValuePair<string, int> pair in dict)
            {
                EventItemState itemState = new EventItemState();
                itemState.Status = pair.Key;
                itemState.Num = pair.Value;
                itemStateList.Add(itemState);
            }

            return itemStateList;
        }

        #endregion
    }
}
