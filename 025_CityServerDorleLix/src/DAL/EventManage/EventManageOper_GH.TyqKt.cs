/*
 * Builds SQL text for work-order overview and to-do lists, and turns to-do query results into case
 * items for the regulator-opening page. GetPTCaseOverviewBoxSqlV2 reads the event configuration
 * table and builds one SELECT per configured event main table, joined by UNION ALL. Every branch
 * shares the same set of positional summary columns. The union is then wrapped in joins to flow
 * state, current step, node and configuration tables, and filters from the arguments are appended.
 * GetTyqKtDoingBoxSqlByNodeName extends GetGHDoingBoxSql with a node filter and, for the
 * regulator-opening flow, a join to the regulator feedback table. GetTyqKtCurrentUserDoingBox runs
 * that SQL, counts, pages and maps rows to CaseItemTyqKt, while the remaining public overloads
 * only reorder arguments and forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.Lawer.Model;
using CityServer.Lawer.QueryPublicResource;
using CityServer.Lawer.GetLayAppInfoFromDataBase;
using CityServer.Lawer.AssistantOperation;
using System.Data;
using TelnoDex;
using CityWorkFlow.Module;
using CityWorkFlow;
using CityWorkFlow.Module.CasePublish;
using Peldavia.MapGISCitySvr.Lawer;

namespace CityServer.DorleLix.DAL.EventManage
{
    /// <summary>
    /// 事件管理类
    /// </summary>
    partial class EventManageOper_GH
    {
        /// <summary>
        /// 获取工单概览SQL(单条件查询)
        /// </summary>
        /// <returns>概览SQL</returns>
        public static string GetPTCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "",
             string state = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "")
        {
            //取得各表
            string errMsg = "";
            string SelectSql = "";
            // The 1=1 lets every later filter start with " and " whether or not an earlier filter
            // was added.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Comma-separated input becomes a quoted IN list, with each single quote doubled;
                // for example "A,B'C" gives in ('A','B''C').
                sql += string.Format(" and 业务类型 in ({0}) ",
                string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {                
                sql += string.Format(" and 事件名称 in ({0}) ",
                string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // sysType defaults to 业务系统, which keeps only events whose 事件权限 does not contain
            // ",工程管理"; any other value keeps only events whose 事件权限 contains a comma followed by
            // that value.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }

            // Each row is one event configuration and later becomes one branch of the UNION ALL.
            // With no rows there is nothing to union, so an empty string is returned and callers
            // must treat it as no query.
            DataTable configTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (configTable == null || configTable.Rows.Count == 0)
            {
                return "";
            }
            // maxZY is the largest count of comma-separated summary fields over all
            // configurations, so every union branch emits the same 摘要0..摘要(maxZY-1) columns, as
            // UNION ALL requires. Example: configurations with "a,b,c" and "d" give maxZY 3, and
            // the second branch pads 摘要1 and 摘要2 with ''. An empty 摘要字段 still splits into one
            // empty item, so maxZY is at least 1.
            int maxZY = 0;
            foreach (DataRow r in configTable.Rows)
            {
                maxZY = Math.Max(r["摘要字段"].ToString().Split(',').Length, maxZY);
            }

            // This fixed column list must match the one repeated after each UNION ALL, column for
            // column and in the same order.
            SelectSql = "select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> needAddColumn = new List<string>();
            for (int i = 0; i < configTable.Rows.Count; i++)
            {
                DataRow dr = configTable.Rows[i];
                // For this configuration, sql1 selects the field configuration rows of its main
                // table that are real columns in information_schema.columns, which gives each
                // summary field's DATA_TYPE.
                string[] zy = dr["摘要字段"].ToString().Split(',');
                //摘要字段
                string sql1 = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                // Split always returns at least one element, so this condition always holds; an
                // empty 摘要字段 yields in ('').
                if (zy.Length > 0)
                {
                    sql1 += string.Format(" and 字段名 in ({0})",
                    string.Join(",", zy.Select(a => string.Format("'{0}'", a))));
                }
                DataTable zyTable = DatabaseHelper.Instance.ExecuteDataTable(sql1);

                // Each summary slot j becomes a column 摘要j. It is '' when this configuration has
                // fewer fields than maxZY, when the name is empty, or when the name is not found
                // in zyTable; otherwise it is the field converted to varchar(500).
                for (int j = 0; j < maxZY; j++)
                {
                    bool isExist = false;
                    if (zy.Length <= j || zy[j] == "")
                    {
                        SelectSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        //遍历查询对应摘要列类型，修改SQL语句
                        for (int zy0 = 0; zy0 < zyTable.Rows.Count; zy0++)
                        {
                            if (zyTable.Rows[zy0]["字段名"].ToString().Equals(zy[j]))
                            {
                                // Date and datetime fields use SQL Server convert style 20, giving
                                // text like yyyy-mm-dd hh:mi:ss, so they read as plain text and
                                // can be matched with LIKE in the eventInfo filter.
                                if (zyTable.Rows[zy0]["DATA_TYPE"].ToString().Equals("datetime") || zyTable.Rows[zy0]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    SelectSql += ", convert(varchar(500)," + zy[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    SelectSql += ", convert(varchar(500)," + zy[j] + ") as 摘要" + j;
                                }
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist == false)
                        {
                            SelectSql += ",'' as 摘要" + j;
                        }
                    }
                }

                // Main tables lacking 是否删除 are collected here and given that column as int after
                // the loop. Every union branch selects 是否删除, so the column must exist before the
                // returned SQL runs.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    needAddColumn.Add(dr["事件主表"].ToString());
                }
                // Each branch is limited to its own 事件名称, because one main table may hold rows of
                // several events.
                SelectSql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // A UNION ALL with the shared leading columns is appended only between branches;
                // after the last branch the text ends and the loop stops.
                if (i + 1 < configTable.Rows.Count)
                {
                    SelectSql += " union all select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }

            if (needAddColumn.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(needAddColumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }


            // The union T is joined to flow state by event code and name, then to the current
            // step. The Row_Number subquery keeps, per 案件编号, the LANDFLOWGLOB row with the highest
            // ID0 among rows where 已办事件 is set with 历史标志 1 or unset with 历史标志 0. Inner joins drop
            // cases without a matching flow, node, event configuration, node configuration or flow
            // configuration; only the handler name is a left join, so 承办人 may be null.
            SelectSql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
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
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", SelectSql);

            //关注字段
            if (string.IsNullOrWhiteSpace(userId))
            {
                // Both branches alias the result mainTable so the filters below apply the same
                // way. With a userId, 关注 is 1 when that user has a row for the work order in
                // 工单用户关注表, and 0 otherwise.
                SelectSql = string.Format(@"select mainTable.* from ({0}) mainTable ", SelectSql);
            }
            else
            {
                SelectSql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", SelectSql, userId.Replace("'", "''"));
            }
            // The filters below apply to the wrapped result; list filters follow the same quoted
            // IN pattern used for businessType.
            SelectSql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                SelectSql += string.Format(" and 处理站点 in ({0}) ",
                string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                SelectSql += string.Format(" and 事件状态 in ({0}) ",
                string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and matched as a substring against the fixed text columns
                // and every 摘要k column. All of these are OR-ed inside one parenthesis, so together
                // they act as a single condition. Example: with maxZY 2 it adds " or 摘要0 like ...
                // or 摘要1 like ..." before the closing parenthesis.
                eventInfo = eventInfo.Trim().Replace("'", "''");
                SelectSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string zyText = "";
                for (int k = 0; k < maxZY; k++)
                {
                    zyText += string.Format(" or 摘要" + k + " like '%{0}%'", eventInfo);
                }
                SelectSql += zyText + ")";
            }
            // The 承办时间 range is added only when both ends are given. An unparsable dateFrom leaves
            // dtFrom at DateTime.MinValue. Both bounds are written with ToString after the current
            // thread culture is set to zh-CN.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                //确保时间格式
                DateTime dtFrom = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                System.Threading.Thread.CurrentThread.CurrentCulture =
                    System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dt1 = TelnoDex.ToolMethod.GetRightDateTo(dateTo);

                SelectSql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dt1.ToString());

            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                SelectSql += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                SelectSql += string.Format(" and 流程名称 in ({0})",
              string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                SelectSql += string.Format(" and 节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // caseState items are trimmed before quoting, so "0, 1" becomes in ('0','1').
                SelectSql += string.Format(" and 是否结束 in ({0})",
                string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", a.Trim().Replace("'", "''")))));
            }

            // Rows whose 是否删除 is null count as not deleted, so rows in tables that just received
            // the column stay visible.
            SelectSql += " and (是否删除 is null or 是否删除 <> 1)";
            // The final wrapper exposes 工单流程状态表.更新状态 as 状态 for the state filter. The trailing
            // space after where 1=1 lets the appended "and" parse.
            SelectSql = "select t.*,t1.更新状态 as 状态 from (" + SelectSql + ") t left join (select 更新状态,工单编号 from 工单流程状态表) t1 " +
                "on t.工单编号 = t1.工单编号 where 1=1 ";

            if (!string.IsNullOrEmpty(state))
            {
                SelectSql += "and t1.更新状态 = '" + state.Replace("'", "''") + "'";
            }

            // The flow-specific joins apply only when flowName is exactly that single name; a
            // comma list that contains it does not add them.
            if(!string.IsNullOrWhiteSpace(flowName) && flowName == "调压器开通")
            {
                SelectSql = @"select t.*,t1.是否开通调压器 as 整改调压器状态,t2.是否开通调压器 as 开通调压器状态,t2.调压器名称,t2.调压器型号 from (" + SelectSql + @") t 
                              left join 调压器整改工单事件表 t1 on t.工单编号 = t1.开通工单编号 
                              left join 新开通调压器碰通反馈表 t2 on t.事件编号 = t2.事件编号";
            }

            if (!string.IsNullOrWhiteSpace(flowName) && flowName == "配合开关调压器")
            {
                SelectSql = @"select t.*,t2.调压器编号,t2.配合施工工程名称 from (" + SelectSql + @") t 
                              left join 老调压器碰通反馈表 t2 on t.事件ID = t2.调压事件ID";
            }

            if (!string.IsNullOrWhiteSpace(flowName) && flowName == "配合开关阀门")
            {
                SelectSql = @"select t.*,t2.配合施工工程名称,t2.GIS编号 from (" + SelectSql + @") t 
                              left join 阀门碰通反馈表 t2 on t.事件ID = t2.阀门事件ID";
            }

            return SelectSql;
        }

        //调压器开通页面 用户当前待办列表
        public List<CaseItemTyqKt> GetTyqKtCurrentUserDoingBox(
            string userID,//用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string businessType,
            string operType,
            string eventState,
            string flowName,
            string nodeName,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string isReaded,
            string isFav,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // Forwards with nodeName moved first and sysType last, matching the overload below;
            // the two overloads differ in parameter order and types, not in count.
            return GetTyqKtCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex,
                sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom
                , dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 获取用户当前待办列表
        /// </summary>
        /// <param name="userID">用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="eventInfo">事件摘要</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="isReaded">是否是已读事件</param>
        /// <param name="isFav">是否是关注事件</param>
        /// <param name="totalNum">返回事件总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回JSON查询结果</returns>
        public List<CaseItemTyqKt> GetTyqKtCurrentUserDoingBox(
            string nodeName,
            string userID,//用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string businessType,
            string operType,
            string eventState,
            string flowName,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string isReaded,
            string isFav,
            out int totalNum,
            out string statusCode,
            out string errMsg, 
            string sysType = "")
        {
            // The defaults report success: status 0000, an empty error and a total of zero.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItemTyqKt> listCaseItem = new List<CaseItemTyqKt>();

            //拼接SQL
            string whereString = GetTyqKtDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isFav);
            // Empty SQL means no configuration matched, so an empty list is returned with status
            // 0000.
            if (string.IsNullOrEmpty(whereString))
            {
                return listCaseItem;
            }
            //主体SQL
            if (!string.IsNullOrEmpty(isReaded))
            {
                // A work order counts as read at its current node when the user's name appears in
                // 工单历史操作记录表 with 移交方向 0 for that order and node. Grouping keeps at most one
                // history match per row. isReaded "1" keeps read rows and "0" keeps unread rows;
                // any other non-empty value only adds the join.
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                whereString = @"SELECT T.* FROM (" + whereString + @") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + (userName ?? "").Replace("'", "''") + @"' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                {
                    whereString += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    whereString += " WHERE H.工单编号 IS NULL";
                }
            }

            //返回查询记录总数
            whereString = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", whereString);
            // The count runs on the distinct wrapped query before paging, so totalNum covers all
            // matching rows. 时限记录 counts the time-limit records of each work order and later
            // decides whether overtime data is fetched.
            totalNum = DatabaseHelper.Instance.GetRecordCount(whereString, out errMsg);

            //分页
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging applies only with a positive pageSize and pageIndex and a sort field.
                // Example: pageSize 20 and pageIndex 3 give min 41 and max 61. A direction of
                // "desc" sorts descending; any other value sorts ascending.
                int min = pageSize * (pageIndex - 1) + 1;
                int max = pageSize * pageIndex + 1;
                whereString = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(whereString, sortFields, min, max, direction == "desc" ? true : false);
            }

            //查询数据库
            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(whereString, out errMsg);


            // Failure returns null rather than an empty list, with status 1004 and the database
            // message prefixed.
            if (result == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            else
            {
                // Delay applications for every case number in the result are fetched in one call
                // and matched to each item by caseNo further down.
                List<DelayInfo> listDelay = EventMethod.ApplyDelayQuery((from c in result.AsEnumerable() select c.Field<string>("案件编号")).ToList());
                // Caches summary field lists by event name, so GetSummaryFieldName is called once
                // per distinct event in the result.
                Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();

                for (int i = 0; i < result.Rows.Count; i++)
                {
                    #region 添加数据
                    DataRow dr = result.Rows[i];

                    CaseItemTyqKt temCaseItem = new CaseItemTyqKt();
                    temCaseItem.CaseNo = DBTool.ToString(dr["案件编号"]);
                    temCaseItem.EventCode = DBTool.ToString(dr["事件编号"]);
                    temCaseItem.EventName = DBTool.ToString(dr["事件名称"]);
                    temCaseItem.EventState = DBTool.ToString(dr["事件状态"]);
                    temCaseItem.Station = DBTool.ToString(dr["处理站点"]);
                    temCaseItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    temCaseItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    temCaseItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    temCaseItem.StepID = DBTool.ToString(dr["ID0"]);
                    temCaseItem.FlowName = DBTool.ToString(dr["流程名称"]);
                    temCaseItem.FlowID = DBTool.ToString(dr["流程ID"]);
                    temCaseItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                    temCaseItem.XY = DBTool.ToString(dr["坐标位置"]);
                    // 路径位置, 区域位置 and the regulator columns are read by name, so the SQL must
                    // supply them. The regulator columns come from the join added for the 调压器开通
                    // flow.
                    temCaseItem.GeoPath = Convert.ToString(result.Rows[i]["路径位置"]);
                    temCaseItem.GeoArea = Convert.ToString(result.Rows[i]["区域位置"]);

                    temCaseItem.TYQMC = Convert.ToString(result.Rows[i]["调压器名称"]);
                    temCaseItem.TYQBH = Convert.ToString(result.Rows[i]["调压器编号"]);
                    temCaseItem.SGDW = Convert.ToString(result.Rows[i]["施工单位"]);
                    temCaseItem.KTDRQ = Convert.ToString(result.Rows[i]["开通单日期"]);
                    temCaseItem.KTZT = Convert.ToString(result.Rows[i]["是否开通调压器"]);
                    // An empty 是否已到位 counts as 0. A value of -1 leaves IsArrive unset, 1 maps to
                    // 1, and any other value maps to 0. 是否已反馈 follows the same rule for
                    // IsFeedback.
                    string isarrive = Convert.ToString(result.Rows[i]["是否已到位"]);

                    if(string.IsNullOrEmpty(isarrive))
                    {
                        isarrive = "0";
                    }

                    if (isarrive != "-1")
                    {
                        temCaseItem.IsArrive = isarrive == "1" ? 1 : 0;
                    }

                    string isfk = Convert.ToString(result.Rows[i]["是否已反馈"]);

                    if (string.IsNullOrEmpty(isfk))
                    {
                        isfk = "0";
                    }

                    if (isfk != "-1")
                    {
                        temCaseItem.IsFeedback = isfk == "1" ? 1 : 0;
                    }

                    // NextNodeID is the ID of the first active returned for the current activity,
                    // or "0" when the call returns null.
                    MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextNode = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(temCaseItem.ActiveID));
                    if (nextNode == null)
                        temCaseItem.NextNodeID = "0";
                    else
                        temCaseItem.NextNodeID = nextNode[0].ID.ToString();


                    temCaseItem.ActiveName = DBTool.ToString(dr["活动名称"]);
                    temCaseItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    temCaseItem.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                    temCaseItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                    temCaseItem.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                    temCaseItem.Direction = DBTool.ToString(dr["移交方向"]);
                    temCaseItem.Opinion = DBTool.ToString(dr["承办意见"]);
                    temCaseItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                    temCaseItem.IsFav = DBTool.ToInt(dr["关注"]);
                    // A positive 工单是否反馈 sets IsFeedback to 1, whatever 是否已反馈 produced above.
                    if(DBTool.ToInt(dr["工单是否反馈"]) > 0)
                    {
                        temCaseItem.IsFeedback = 1;
                    }
                    temCaseItem.NodeType = DBTool.ToString(TelnoDex.FlowMethod.GetFlowNodeType(temCaseItem.FlowName, temCaseItem.ActiveName));

                    #region 摘要字段
                    List<string> listZY = new List<string>();
                    if (dictionary.ContainsKey(temCaseItem.EventName) == false)
                    {
                        // For the 调压器开通 flow, the summary field list is taken from event 新调压器开通上报
                        // instead of the row's own event. It is still cached under the row's event
                        // name.
                        if(temCaseItem.FlowName == "调压器开通")
                        {
                            string eventname = "新调压器开通上报";
                            listZY = EventMethod.GetSummaryFieldName(temCaseItem.BusinessType, eventname, "");
                            dictionary.Add(temCaseItem.EventName, listZY);
                        }
                        else
                        {
                            listZY = EventMethod.GetSummaryFieldName(temCaseItem.BusinessType, temCaseItem.EventName, "");
                            dictionary.Add(temCaseItem.EventName, listZY);
                        }
                    }
                    else
                    {
                        listZY = dictionary[temCaseItem.EventName];
                    }

                    // Only the first entry of the list is used; it is split on commas into field
                    // names.
                    var strarr = listZY[0].Split(',');

                    for (int j = 0; j < strarr.Length; j++)
                    {
                        // For 调压器开通, each summary value is read from the column named by the
                        // field, including empty values. Other flows use the positional 摘要j column
                        // and skip empty values.
                        if (temCaseItem.FlowName == "调压器开通")
                        {
                            temCaseItem.Summary += result.Rows[i][strarr[j]].ToString() + " — ";
                            temCaseItem.SummaryDetail += strarr[j] + "：" + result.Rows[i][strarr[j]].ToString() + "&emsp;";
                            continue;
                        }

                        if (!string.IsNullOrWhiteSpace(result.Rows[i]["摘要" + j].ToString()))
                        {
                            temCaseItem.Summary += result.Rows[i]["摘要" + j].ToString() + " — ";
                            temCaseItem.SummaryDetail += strarr[j] + "：" + result.Rows[i]["摘要" + j].ToString() + "&emsp;";
                        }
                    }

                    #region 去掉摘要的后缀
                    // Trailing separators are removed here: SummaryDetail ends with the
                    // six-character "&emsp;", and Summary ends with " — ". Example: Summary "A — B
                    // — " trims to "A — B —", where the last "—" is the final character. Remove
                    // cuts it, and Trim then leaves "A — B".
                    int index = temCaseItem.SummaryDetail.Trim().LastIndexOf('&');
                    if (index >= 0 && temCaseItem.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        temCaseItem.SummaryDetail = temCaseItem.SummaryDetail.Remove(index).Trim();
                    }

                    index = temCaseItem.Summary.Trim().LastIndexOf('—');
                    if (index >= 0 && temCaseItem.Summary.Trim().Substring(index).Length == 1)
                    {
                        temCaseItem.Summary = temCaseItem.Summary.Remove(index).Trim();
                    }
                    #endregion
                    #endregion

                    temCaseItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                    temCaseItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    temCaseItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                    temCaseItem.OperType = DBTool.ToString(dr["操作类型"]);
                    // OverTimeQuery is called only for cases that have time-limit records. Its
                    // first four entries are read in order as the overtime flag, info, ID and
                    // seconds.
                    if (DBTool.ToInt(dr["时限记录"]) > 0)
                    {
                        List<string> listOverTimeInfo = EventMethod.OverTimeQuery(temCaseItem.CaseNo, temCaseItem.ActiveName);
                        temCaseItem.IsOverTime = listOverTimeInfo[0];
                        temCaseItem.OverTimeInfo = listOverTimeInfo[1];
                        temCaseItem.OverTimeID = listOverTimeInfo[2];
                        temCaseItem.OverTimeSec = listOverTimeInfo[3];
                    }
                    // IsApplyDelay is "1" when at least one delay record matches this case number.
                    temCaseItem.delayInfo = listDelay.Where(d => d.caseNo == temCaseItem.CaseNo).ToList();
                    temCaseItem.IsApplyDelay = temCaseItem.delayInfo.Count > 0 ? "1" : "0";
                    temCaseItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                    temCaseItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                    temCaseItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                    temCaseItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                    temCaseItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                    temCaseItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                    temCaseItem.IsReport = DBTool.ToString(dr["是否上报"]);
                    temCaseItem.InterfaceConfig = DBTool.ToString(dr["接口配置"]);
                    // ReadCaseTime is looked up once per row, using the case number, the current
                    // node name and userID.
                    temCaseItem.ReadCaseTime = GetReadCaseTime(temCaseItem.CaseNo, temCaseItem.ActiveName, userID);
                    temCaseItem.CaseNoExtend = DBTool.ToString(dr["客服工单编号"]);
                    listCaseItem.Add(temCaseItem);
                    #endregion
                }

                return listCaseItem;
            }
        }

        /// <summary>
        /// 调压器开通页面 获取所选属地对应的complexdoing表的sql语句
        /// </summary>
        /// <returns></returns>
        public static string GetTyqKtDoingBoxSqlByNodeName(
            string userID,//用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID
            string sysType = "",
            string businessType = "",
            string operType = "",
            string eventState = "",
            string flowName = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string nodeName = "",
            string isFav = "")
        {
            string SelectSql = "";
            // Starts from GetGHDoingBoxSql with the same filters; an empty result passes straight
            // back so callers can stop early.
            SelectSql = GetGHDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav);
            if (string.IsNullOrEmpty(SelectSql))
            {
                return SelectSql;
            }

            // The node filter is appended straight onto the returned text as an extra condition on
            // 活动名称, using the quoted IN list pattern.
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                SelectSql += string.Format(" and 活动名称 in ({0})",
                    string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // For the 调压器开通 flow, the query is wrapped and left-joined to 新开通调压器碰通反馈表 on 工单编号.
            // This adds the regulator columns that GetTyqKtCurrentUserDoingBox reads; cases
            // without feedback get nulls there.
            if(flowName == "调压器开通")
            {
                SelectSql = @"select t.*,t1.调压器名称,t1.调压器编号,t1.开通单日期,t1.施工单位,t1.是否开通调压器,t1.调压器型号 from (" + SelectSql + @") t left join (select 调压器名称,调压器编号,开通单日期,施工单位,是否开通调压器,工单编号,调压器型号 from 新开通调压器碰通反馈表) t1 on t.案件编号 = t1.工单编号";
            }
            return SelectSql;
        }

        /// <summary>
        /// 调压器整改页面 用户当前待办列表
        /// </summary>
        /// <param name="userID">用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="eventInfo">事件摘要</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="isReaded">是否是已读事件</param>
        /// <param name="isFav">是否是关注事件</param>
        /// <param name="totalNum">返回事件总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<CaseItemTyqZg> GetTyqZgCurrentUserDoingBox(
            string userID,//用户ID，为空则返回全部流程，流程获取待办逻辑不需要传userID
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string businessType,
            string operType,
            string eventState,
            string flowName,
            string nodeName,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string isReaded,
            string isFav,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // Forwards to the overload that takes nodeName first and sysType last, keeping every
            // other argument in place.
            return GetTyqZgCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex,
                sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom
                , dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }
    }
}
