/*
 * Builds and runs the SQL behind the in-progress and overview work-order boxes. GetGHDoingBoxSql
 * reads the event configuration and stitches one select per configured event table into a union
 * all, padding summary columns to a common width. It wraps that union in joins to the workflow,
 * node, favourite and configuration tables, adding missing columns and creating the favourites
 * table along the way. GetPTCaseOverviewBoxWithPaging takes SQL from GetPTCaseOverviewBoxSqlV2,
 * counts it and optionally pages it, then maps each row to a CaseItemTyqAndFm. Per item it
 * composes summaries and calls the overdue, delay and GetReadCaseTime lookups.
 */
using System;
using System.Data;
using CityServer.DorleLix.EntityCS;
using TelnoDex;
using System.Linq;
using System.Collections.Generic;
using CityWorkFlow.Module;
using CityServer.DorleLix.Api.ApiModel;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.DorleLix.DAL.EventManage
{
    partial class EventManageOper_GH
    {
        /// <summary>
        /// 获取在办工单查询语句
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="isFav">是否关注</param>
        /// <returns></returns>
        public static string GetGHDoingBoxSql(string userID, string sysType = "业务系统", string businessType = "", string operType = "",
            string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string isFav = "")
        {
            // errMsg is passed to every schema check and schema change below, but its contents are
            // never inspected in this method.
            string errMsg = "";

            //获取工单事件配置信息
            string sqlForEventConfig = "select * from 工单事件配置表 where 1=1";
            // When flowName is a comma list, config rows are limited to events linked to any of
            // those flows through 工单事件流程配置表. Each name is passed through EscapeSql and quoted, so
            // "A,B" becomes in ('A','B'). The where 1=1 lets every later condition start with and.
            if (!string.IsNullOrEmpty(flowName))
            {
                sqlForEventConfig = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // The 是否计入在办 filter is added only when the column exists, so databases without it keep
            // every config row; rows with null there count as included.
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "是否计入在办", ref errMsg))
            {
                sqlForEventConfig += " and (工单事件配置表.是否计入在办 =1 or 工单事件配置表.是否计入在办 is null) ";
            }
            // businessType uses the same comma-list-to-in(...) pattern as flowName.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlForEventConfig += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // sysType is matched against the comma-prefixed 事件权限 text. The default 业务系统 keeps
                // events whose permissions do not contain ',工程管理'; any other value requires
                // ',value' to appear. The same rule is applied again to T.事件权限 in the final query.
                switch (sysType)
                {
                    case "业务系统":
                        sqlForEventConfig += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlForEventConfig += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sqlForEventConfig += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            // Each config row returned here drives one branch of the union built below.
            DataTable eventConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlForEventConfig);

            //获取摘要字段的最大数量
            int maxSummaryCount = 0;
            // Splitting an empty 摘要字段 still yields one element, so each row counts as at least one
            // field. For example, rows 'A,B,C' and 'D' give maxSummaryCount 3.
            foreach (DataRow row in eventConfig.Rows)
            {
                maxSummaryCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummaryCount);
            }

            //各工单表无“是否删除”字段的权宜之计
            List<string> tableNames = new List<string>();

            //sqlForEventView会根据所选择的事件类型查找对应的工单的摘要字段并查表使用
            string sqlForEventView = "select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            // With no matching event types there is nothing to union, so callers get an empty
            // string instead of SQL.
            if (eventConfig.Rows.Count == 0)
            {
                return "";
            }

            // Each config row adds a select from its 事件主表. Every branch must list columns in the
            // same order: 11 base columns, then 摘要0 to 摘要(max-1), then the five extra fields.
            // Otherwise the union all would not line up.
            for (int i = 0; i < eventConfig.Rows.Count; i++)
            {
                DataRow dr = eventConfig.Rows[i];
                string[] summaryField = dr["摘要字段"].ToString().Split(',');

                //获取对应工单表中摘要字段的类型
                string sql4Type = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"]);
                if (summaryField.Length > 0)
                {
                    sql4Type += string.Format(" and 字段名 in ({0})", string.Join(",", summaryField.Select(a => $"'{a}'")));
                }
                // type holds this table's configured fields that also exist in
                // information_schema.columns, together with their DATA_TYPE, which decides how
                // each summary column is converted.
                DataTable type = DatabaseHelper.Instance.ExecuteDataTable(sql4Type);

                //调整摘要字段
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    //是否存在摘要字段
                    bool isExist = false;
                    // Positions beyond this row's list, and blank names, become empty-string
                    // columns. With the earlier example, the 'D' row emits D as 摘要0 plus '' as 摘要1
                    // and 摘要2.
                    if (summaryField.Length <= j || summaryField[j] == "")
                    {
                        //补充空摘要字段用以下查询可视化端接收
                        sqlForEventView += ",'' as 摘要" + j;
                        continue;
                    }

                    //摘要字段转换
                    for (int k = 0; k < type.Rows.Count; k++)
                    {
                        // A summary field becomes a real column only when it appears in type. The
                        // first matching row wins; if none matches, isExist stays false and an
                        // empty column is substituted.
                        if (type.Rows[k]["字段名"].ToString().Equals(summaryField[j]))
                        {
                            // datetime and date values use convert style 20 (yyyy-mm-dd hh:mi:ss);
                            // everything else is converted to varchar(500), so each 摘要N column is
                            // text in every branch.
                            if (type.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || type.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sqlForEventView += ", convert(varchar(500)," + summaryField[j] + ",20) as 摘要" + j;
                            }
                            else
                            {
                                sqlForEventView += ", convert(varchar(500)," + summaryField[j] + ") as 摘要" + j;
                            }
                            isExist = true;
                            break;
                        }
                    }

                    //该类型事件（如设备更新）没有该摘要字段
                    if (!isExist)
                    {
                        //补充空摘要字段用以下查询可视化端接收
                        sqlForEventView += ",'' as 摘要" + j;
                    }
                }

                //调整“路径位置”、“区域位置”、“是否已到位”字段
                string errorMsg = "";
                // Optional columns are selected directly when present in the table. Missing 是否
                // flags become '-1' and other missing ones become empty strings, which keeps the
                // column count fixed across branches.
                string[] extraFields = { "路径位置", "区域位置", "是否已到位", "是否已反馈", "客服工单编号" };
                foreach(string item in extraFields)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), item, ref errorMsg))
                    {
                        sqlForEventView += "," + item;
                    }
                    else if (item.StartsWith("是否"))
                    {
                        sqlForEventView += ",'-1' as " + item;
                    }
                    else
                    {
                        sqlForEventView += ",'' as " + item;
                    }
                }

                // Tables without 是否删除 are collected here and altered only after the loop. This
                // branch still selects 是否删除, so the SQL relies on that column being added before
                // it runs.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableNames.Add(dr["事件主表"].ToString());
                }

                string eventName = DBTool.ToString(dr["事件名称"]);
                string tableName = DBTool.ToString(dr["事件主表"]);
                // Each branch is restricted to its own event name and excludes 无效 events.
                // CIV_PATROL_ATT_REPORT additionally drops rows whose IsUpdate is 2.
                sqlForEventView += " from " + tableName + " where 事件名称 = '" + eventName + "' and 事件状态 <> '无效'";
                if (tableName == "CIV_PATROL_ATT_REPORT")
                {
                    sqlForEventView += " and [IsUpdate]<>2 ";
                }

                // Breaking after the last row keeps a trailing union all off the end; three config
                // rows produce two union all clauses.
                if (i + 1 >= eventConfig.Rows.Count)
                {
                    break;
                }
                sqlForEventView += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }

            if (tableNames.Count > 0)
            {
                // Adds an int 是否删除 column to every collected table in one call, so later runs find
                // it present.
                DatabaseHelper.Instance.InsertColumn(tableNames.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            //构造目录视图
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", ref errMsg))
            {
                // The outer query selects caseJoin.工单是否反馈, so that column is added to 工单流程状态表 when
                // it is missing.
                string sql = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            }

            // The union becomes evet. It is matched to 工单流程状态表 on both 事件编号 and 事件名称, to its
            // config row by event name, and to FLOWDOINGCASE through 工单编号 = 案件编号. The node and
            // flow-control tables supply 节点类型 and 流程名称. distinct collapses exact duplicate rows,
            // and events with an empty 事件编号 are dropped.
            sqlForEventView = string.Format(@"SELECT distinct caseJoin.工单是否反馈, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID,doing.活动名称,doing.活动ID,doing.承办人,doing.前承办人
            ,doing.承办人ID,doing.承办时间,doing.移交方向,node.节点类型,node.节点ID,doing.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            ,FLOWDOINGCASE doing
            ,FLOWNODE node, FLOWCTRLTBL caseInfo
            --,LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE 
            --landNow.ID0 = doing.ID0 AND 
            doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sqlForEventView);
            // The date range on 承办时间 applies only when both ends are given. If dateFrom does not
            // parse, TryParse leaves from at DateTime.MinValue. Both bounds are written into the
            // SQL as text via DateTime.ToString.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime to = new DateTime();
                to = ToolMethod.GetRightDateTo(dateTo);

                sqlForEventView += string.Format(" and doing.承办时间 >= '{0}' and doing.承办时间 <= '{1}'", from.ToString(), to.ToString());
            }

            //关注功能
            if (!DatabaseHelper.Instance.ExistTable("工单用户关注表", ref errMsg))
            {//创建工单用户关注表
                // The favourites table is created on first use so the left join below always has a
                // target table.
                string sqlfav = @"
                    SET ANSI_NULLS ON
                    SET QUOTED_IDENTIFIER ON
                    SET ANSI_PADDING ON
                    CREATE TABLE[dbo].[工单用户关注表]
                            (
                    [ID][bigint] IDENTITY(1,1) NOT NULL,
                    [用户ID] [int] NULL,
                    [流程名称] [varchar] (200) NULL,
                    [工单编号] [varchar] (200) NULL,
                     CONSTRAINT[PK_工单用户关注表] PRIMARY KEY CLUSTERED
                    (
                    [ID] ASC
                    )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                    ) ON[PRIMARY]
                    SET ANSI_PADDING OFF";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlfav);
            }
            // 关注 is 1 when a favourite row matches both the case number and this step's handler
            // ID, otherwise 0. The left join keeps cases that have no favourite.
            sqlForEventView = string.Format(@"select mainTable.*,
					(case when fav.工单编号 is null then 0 else 1 end) as 关注 from ({0}) mainTable left join 工单用户关注表 fav on mainTable.案件编号 = fav.工单编号 and mainTable.承办人ID = fav.用户ID where 1 =1", sqlForEventView);

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is a comma list of exact 事件状态 values, each escaped and quoted.
                sqlForEventView += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sqlForEventView += string.Format(" and mainTable.流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }

            // eventInfo is trimmed and escaped once, then matched as a substring against the
            // identifiers, reporter, flow and activity names. All of these are OR-ed inside one
            // parenthesised group so the group combines with the other and conditions.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sqlForEventView += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or mainTable.流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string sql = "";
                // Extends the OR group to every padded summary column. With maxSummaryCount 2 this
                // adds "or 摘要0 like ... or 摘要1 like ..." before the closing parenthesis.
                for (int i = 0; i < maxSummaryCount; i++)
                {
                    sql += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sqlForEventView += sql + ")";
            }

            // The handler filter applies only when DBTool.ToInt gives a nonzero value for userID,
            // and that integer, not the raw text, is written into the SQL.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sqlForEventView += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlForEventView += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }
            else
            {
                // Without eventState, 无效 events are also excluded explicitly at this outer level.
                sqlForEventView += string.Format(" and 事件状态 <> '无效' ");//默认情况下不查询无效的事件
            }

            //“是否删除”字段为1时表示已删除
            sqlForEventView += " and (是否删除 is null or 是否删除 <> 1)";

            // The final wrap joins each row to its node configuration by flow name plus activity
            // name, and to its flow configuration. This adds 操作类型 and the page and interface
            // settings. Because these are inner joins, rows whose node or flow has no
            // configuration entry drop out.
            sqlForEventView = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sqlForEventView);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sqlForEventView += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            if (!string.IsNullOrWhiteSpace(isFav))
            {
                // isFav filters on the computed 关注 value, so '1' keeps favourited cases and '0'
                // keeps the rest.
                sqlForEventView += string.Format(" and 关注 = '{0}'", EscapeSql(isFav));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统")
                {
                    sqlForEventView += " and T.事件权限 not like '%,工程管理%'";
                }
                else if (sysType == "工程管理")
                {
                    sqlForEventView += " and T.事件权限 like '%,工程管理%'";
                }
                else
                {
                    sqlForEventView += string.Format(" and T.事件权限 like '%,{0}%'", EscapeSql(sysType));
                }
            }

            // The caller receives SQL only; nothing here executes the final query, although the
            // schema changes above have already been applied.
            return sqlForEventView;
        }

        /// <summary>
        /// 通过工单编号和环节名称获取该环节承办人阅读时间（取最近的一次该节点获取时间）
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">环节名称</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo,string nodeName="",string userID="")
        {
            // When userID is given, the name returned by WorkFlowSupport.GetUserNameByID narrows
            // history rows to that operator. A blank userID or blank name leaves the operator
            // unfiltered.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            // Only history rows with 移交方向 = 0 for this case and node are read, and top 1 yields a
            // single 操作时间. With the default nodeName "", only rows whose 节点名称 is empty match.
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", EscapeSql(userName));
            }
            object readCaseTimeObj = DatabaseHelper.Instance.ExecuteScalar(sql);
            // A null scalar becomes an empty string; any other value is formatted by
            // DBTool.ToDateString.
            if (readCaseTimeObj == null)
            {
                return "";
            }
            return DBTool.ToDateString(readCaseTimeObj);
        }



        /// <summary>
        /// 获取案件信息(pagesize和pageindex不为0表示分页查询，否则不分页)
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
        /// <param name="state"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemTyqAndFm> GetPTCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom,
            string dateTo, string flowName, string flowNodeName, string caseState, string state, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            // The defaults report success: statusCode 0000, totalNum 0 and an empty errMsg.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemTyqAndFm> caseItems = new List<CaseItemTyqAndFm>();

            string sql = GetPTCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, state, eventInfo, dateFrom, dateTo,
                                                flowName, flowNodeName, caseState, userId);
            // An empty SQL string yields an empty list, not null, with totalNum left at 0.
            if (string.IsNullOrEmpty(sql))
            {
                return caseItems;
            }

            // totalNum counts the whole unpaged result, so it is taken before the SQL is wrapped
            // for paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging needs a positive pageSize, a positive pageIndex and non-blank sortFields;
            // otherwise every row is returned. For pageSize 20 and pageIndex 3 the counters are 41
            // and 61. Order is descending only when direction is exactly "desc".
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromCounter = pageSize * (pageIndex - 1) + 1;
                int endCounter = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromCounter, endCounter, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text returns null with statusCode 1004 and a prefixed
            // errMsg, unlike the empty list returned when there is no SQL.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            //用于查询工单是否超期
            List<DelayInfo> listOfParams = TelnoDex.EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            Dictionary<string, List<string>> mapForSummaryFieldName = new Dictionary<string, List<string>>();//缓存字段名称信息以减少查库（暂时对excel导出有效）

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemTyqAndFm item = new CaseItemTyqAndFm();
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
                // For the 调压器开通 flow, SFKTTYQ takes 整改调压器状态 and falls back to 开通调压器状态 when that is
                // empty.
                if(item.FlowName== "调压器开通")
                {
                    item.SFKTTYQ=DBTool.ToString(dr["整改调压器状态"]);
                    if (string.IsNullOrEmpty(item.SFKTTYQ))
                    {
                        item.SFKTTYQ = DBTool.ToString(dr["开通调压器状态"]);
                    }
                       
                }
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.state = DBTool.ToString(dr["状态"]);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // IsFav is read from the 关注 column only when userId is given.
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }

                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);

                //仅用于excel导出任务
                if (!mapForSummaryFieldName.ContainsKey(item.EventName))
                {
                    // The first row of each event name loads its summary field names into the
                    // cache. For the three listed flows the lookup uses a fixed event name instead
                    // of the row's; for example, 配合开关阀门 looks up 配合开关阀门上报.
                    if (item.FlowName == "调压器开通" || item.FlowName == "配合开关调压器" || item.FlowName == "配合开关阀门")
                    {
                        string eventNameString = "";
                        switch (item.FlowName)
                        {
                            case "调压器开通":
                                eventNameString = "新调压器开通上报";
                                break;
                            case "配合开关调压器":
                                eventNameString = "配合开关调压器上报";
                                break;
                            case "配合开关阀门":
                                eventNameString = "配合开关阀门上报";
                                break;
                            default:
                                eventNameString = item.EventName;
                                break;
                        }

                        mapForSummaryFieldName.Add(item.EventName, TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, eventNameString));
                    }
                    else
                    {
                        mapForSummaryFieldName.Add(item.EventName, TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName));
                    }
                }
                // Only the first element of the cached list is used. It is a comma list whose
                // position j lines up with the 摘要j column.
                string[] summaryFieldNames = mapForSummaryFieldName[item.EventName][0].Split(',');

                for (int j = 0; j < summaryFieldNames.Length; j++)
                {
                    // For the three listed flows, values come from columns named after the summary
                    // fields and are appended even when blank. For other flows the padded 摘要j
                    // column is used and blank values are skipped. Each field adds "value — " to
                    // Summary and "name：value&emsp;" to SummaryDetail.
                    if (item.FlowName == "调压器开通" || item.FlowName == "配合开关调压器" || item.FlowName == "配合开关阀门")
                    {
                        item.Summary += dt.Rows[i][summaryFieldNames[j]].ToString() + " — ";
                        item.SummaryDetail += summaryFieldNames[j] + "：" + dt.Rows[i][summaryFieldNames[j]].ToString() + "&emsp;";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                        {
                            item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                            item.SummaryDetail += summaryFieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                        }
                    }
                }

                // Removes the trailing "&emsp;" separator. That entity is exactly 6 characters
                // long, which is what the length check tests.
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }

                // Strips the trailing dash. For example, "X — Y — " trims to "X — Y —"; the last
                // '—' leaves a one-character tail, and removing from there and trimming gives "X —
                // Y".
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && item.Summary.Trim().Substring(index).Length == 1)
                {
                    item.Summary = item.Summary.Remove(index).Trim();
                }
          
                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);

                //超期判断
                List<string> overTimeInfoList = TelnoDex.EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                item.IsOverTime = overTimeInfoList[0];
                item.OverTimeInfo = overTimeInfoList[1];

                //是否延期判断
                item.delayInfo = listOfParams.Where(d => d.caseNo == item.CaseNo).ToList();
                // IsApplyDelay is "1" when any delay record matches this case number, otherwise
                // "0".
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // The read time is looked up per item with no user, so any operator's history row
                // for this node can match.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo,item.ActiveName);
                item.BusinessCode= DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                caseItems.Add(item);
            }
            return caseItems;
        }

    }
}
