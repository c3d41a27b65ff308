/*
 * Builds, without running it, the SQL text for two list queries that join event records with
 * workflow steps: one for the steps a given user has handled, and one for every case at its
 * current step. Each builder first runs a configuration query to find which event main tables and
 * 摘要字段 apply. It then glues one SELECT per table into a UNION ALL whose digest columns 摘要0..摘要N-1
 * line up. It wraps that union in joins to LANDFLOWGLOB, FLOWNODE and the 工单 configuration tables,
 * and finally appends filters on the outer result, reusing the digest count for the text search.
 * As a side effect the builders may add an int 是否删除 column to event tables that lack one, and they
 * return an empty string when no configuration row matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.DAL.CaseOptimization;

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 获取已办箱子数据的SQL语句
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="eventState">事件状态 多选 如:0,1,2,3</param>
        /// <param name="eventInfo">事件搜索信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        public static string GetDoneBoxSql(string userID, string sysType, string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // Receives the error text from ExistColumn/InsertColumn; it is never read or returned,
            // so a failed column check or insert does not stop the SQL from being built.
            string strErrMsg = "";

            // Every string filter that is later pasted into SQL text goes through EscapeSqlLiteral
            // first; dateFrom and dateTo are not, because only their parsed DateTime values reach
            // the SQL.
            userID = EscapeSqlLiteral(userID);
            sysType = EscapeSqlLiteral(sysType);
            eventType = EscapeSqlLiteral(eventType);
            businessType = EscapeSqlLiteral(businessType);
            flowName = EscapeSqlLiteral(flowName);
            flowNodeName = EscapeSqlLiteral(flowNodeName);
            eventState = EscapeSqlLiteral(eventState);
            eventInfo = EscapeSqlLiteral(eventInfo);

            // The doubled braces survive interpolation as a literal {0}, which string.Format below
            // fills with the optional flow filter on t2, so the join is limited to flows in which
            // userID appears as 承办人ID in LANDFLOWGLOB.
            string sql = $@"select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {{0}}
                join 
                (
	                select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '{userID}') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";
            // A comma list such as "A,B" becomes t2.流程名称 in ('A','B').
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(sql, $" and t2.流程名称 in (" + String.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))) + ")");
            }
            else
            {
                // The empty Format call must still run so the {0} placeholder is removed from the
                // text.
                sql = string.Format(sql, $"");
            }

            // businessType and eventType use the same comma-list to quoted IN-list expansion,
            // narrowing which configuration rows, and so which main tables, enter the union.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select(delegate (string a)
                {
                    return string.Format("'{0}'", a);
                })));
            }

            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select(delegate (string a)
                {
                    return string.Format("'{0}'", a);
                })));
            }

            // "业务系统" excludes rows whose 事件权限 contains ",工程管理"; any other value, including "工程管理",
            // keeps only rows whose 事件权限 contains "," followed by that value.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t1.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }


            // This configuration query runs now, while the method is building its text; each row
            // returned describes one event main table and becomes one branch of the union.
            DataTable dtE = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // With no matching configuration row there is nothing to union, so the caller gets an
            // empty string instead of SQL.
            if (dtE == null || dtE.Rows == null || dtE.Rows.Count < 1)
            {
                return "";
            }

            // columnCount is the largest number of comma-separated entries in any 摘要字段, e.g.
            // "a,b,c" and "d" give 3. Every union branch must emit that many digest columns, and
            // the search clause later ORs over the same count. An empty 摘要字段 still splits into one
            // element, so columnCount is at least 1.
            int columnCount = 0;
            foreach (DataRow dr in dtE.Rows)
            {
                int digestLength = dr["摘要字段"].ToString().Split(',').Length;
                columnCount = Math.Max(digestLength, columnCount);
            }

            // The twelve fixed columns open the first branch; each later branch repeats the same
            // list after "union all" so that all branches have matching columns.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            List<string> lstEventTables = new List<string>();
            for (int i = 0; i < dtE.Rows.Count; i++)
            {

                DataRow row = dtE.Rows[i];
                // The digest columns come from this row's own 摘要字段, taken in order, so position j
                // here becomes the output column 摘要j.
                string[] tableDigestFields = row["摘要字段"].ToString().Split(',');


                // 获取表的数据类型
                string fieldSql = $@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{row["事件主表"]}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (tableDigestFields.Length != 0)
                {
                    fieldSql += $@" and 字段名 in ({ string.Join(",", tableDigestFields.Select(a => string.Format("'{0}'", a)))})";
                }

                // fieldDt pairs the configured fields of this main table with
                // information_schema.columns, giving each digest field's DATA_TYPE so that dates
                // can be formatted differently.
                DataTable fieldDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(fieldSql);

                // Continuing the example: a table whose 摘要字段 is "d" emits d as 摘要0 and '' as 摘要1
                // and 摘要2, keeping its branch the same width as the three-field table.
                for (int j = 0; j < columnCount; j++)
                {
                    bool hadField = false;
                    // 事件所属表摘要字段少于其它表的，补字段
                    if (tableDigestFields.Length <= j || tableDigestFields[j] == "")
                    {
                        // A blank column is emitted when this table has fewer digest fields than
                        // columnCount or when the entry is empty, e.g. "a,,c" leaves 摘要1 blank.
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Only a field found both in the field configuration and as a real column
                        // of the table is selected; the inner loop stops at the first row whose
                        // 字段名 matches.
                        if (fieldDt != null)
                        {
                            for (int ifield = 0; ifield < fieldDt.Rows.Count; ifield++)
                            {
                                if ((fieldDt.Rows[ifield]["字段名"].ToString().Equals(tableDigestFields[j])))
                                {
                                    // 日期类型字段按统一格式输出
                                    if (fieldDt.Rows[ifield]["DATA_TYPE"].ToString().Equals("datetime") || fieldDt.Rows[ifield]["DATA_TYPE"].ToString().Equals("date"))
                                    {
                                        // Style 20 renders date and datetime values as yyyy-mm-dd
                                        // hh:mi:ss, so every digest is varchar text that both
                                        // lines up across branches and can be searched with LIKE.
                                        sql += ", convert(varchar(500)," + tableDigestFields[j] + ",20) as 摘要" + j;
                                    }
                                    else
                                    {
                                        sql += ", convert(varchar(500)," + tableDigestFields[j] + ") as 摘要" + j;
                                    }
                                    hadField = true;
                                    break;
                                }

                            }
                        }
                        // A configured digest field that has no matching row in fieldDt still
                        // takes up its position, filled with an empty string, so the branch keeps
                        // the same column count.
                        if (!hadField)
                        {
                            // 所属表存在摘要字段的，但是删改，导致对应摘要字段不存在
                            sql += ",'' as 摘要" + j;
                        }

                    }


                }
                // Every branch selects and filters on 是否删除, so the column is added to this main
                // table straight away when ExistColumn reports it missing.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out strErrMsg))
                {
                    bool isOk = Robot.DatabaseHelper.Instance.InsertColumn(new[] { row["事件主表"].ToString() }, new string[] { "是否删除" }, new string[] { "int" }, ref strErrMsg);
                }
                // Rows flagged 是否删除 = 1 are left out; rows where the flag is null or any other
                // value are kept.
                sql += " from " + row["事件主表"] + " where (是否删除 is null or 是否删除 <> 1) ";

                // When IsMultEventCommonTable() is true, the branch keeps only rows whose 事件名称
                // equals this configuration row's, so one table named by several configuration
                // rows does not repeat the same records under each event.
                if (IsMultEventCommonTable())
                {
                    sql += " and 事件名称 = '" + row["事件名称"].ToString() + "'";
                }

                // Breaking on the last row stops a dangling "union all" from being appended after
                // the final branch.
                if (i + 1 >= dtE.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";


            }

            // These bounds are placed inside doneStep, before ROW_NUMBER ranks the steps, so the
            // step kept for each case is the latest one whose 办结时间 falls in the range. An
            // unparsable dateFrom leaves fromTime at DateTime.MinValue.
            string dateCondition = "";
            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime toTime = ToolMethod.GetRightDateTo(dateTo);
                dateCondition = $" and 办结时间 >= '{fromTime.ToString()}' and 办结时间 <= '{toTime.ToString()}'";
            }

            // doneStep keeps, for each 案件编号, only the step with the highest ID0 among this user's
            // steps with 已办事件 set; a case handled in steps 10 and 25 yields step 25. The union is
            // joined through 工单流程状态表 on both 事件编号 and 事件名称, and a HASH hint goes on the FLOWNODE
            // join when useDoneHashLink is true.
            sql = $@"
                select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                FROM (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = '{userID}' AND 已办事件 IS NOT NULL {dateCondition}) t WHERE rid = 1 ) doneStep 
               -- LEFT HASH JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 AND 办结时间 is null )) t WHERE rid = 1) nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.案件编号 = doneStep.案件编号
                LEFT {(useDoneHashLink ? " HASH " : "")} JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                JOIN [工单流程状态表] caseJoin on caseJoin.[工单编号] = doneStep.案件编号
                JOIN ({sql}) T on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = T.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0 or caseJoin.是否结束=2) ";
            // The flow filter is applied again on the outer query through flowCtrl, in addition to
            // the configuration-side filter on t2 above.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(delegate (string a)
                {
                    return string.Format("'{0}'", a);
                })));
            }

            // Unlike the other list filters, flowNodeName is matched as one exact node name rather
            // than split on commas.
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and flowNode.节点名称 = '{0}'", flowNodeName);
            }

            // Wrapping the query as mainTable lets the remaining filters use output column names
            // such as 事件状态, 办结时间 and 摘要N directly.
            sql = string.Format(@"select * from ({0}) mainTable where 1=1 ", sql);
            // eventState "0,1" becomes "'0','1'," in the loop, and the trailing comma is trimmed
            // where it goes into the IN list.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventsStates = eventState.Split(',');
                string eventStateStr = "";
                foreach (string one in eventsStates)
                    eventStateStr += String.Format("'{0}',", one);
                eventStateStr.TrimEnd(',');
                sql += string.Format(" and 事件状态 in ({0})", eventStateStr.TrimEnd(','));
            }

            // Surrounding spaces and hyphens are stripped from the search text, which is then
            // matched as a substring against the record, case and reporter columns.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'", eventInfo.Trim('-').Trim());
                string digestQuery = "";
                // The search covers every digest column produced by the union: with columnCount 2
                // it appends "or 摘要0 like '%x%' or 摘要1 like '%x%'" and then closes the parenthesis
                // opened above.
                for (int i = 0; i < columnCount; i++)
                    digestQuery += string.Format(@" or 摘要" + i + @" like '%{0}%'", eventInfo.Trim('-').Trim());
                sql += digestQuery + ")";
            }

            // 添加时间查询
            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // The outer filter uses the same 办结时间 bounds as dateCondition, this time on the
                // selected step's columns.
                DateTime fromTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime toTime = ToolMethod.GetRightDateTo(dateTo);
                sql += $" and 办结时间 >= '{fromTime.ToString()}' and 办结时间 <= '{toTime.ToString()}'";
            }

            // The returned text has only been built, not run; its sole database effects so far are
            // the configuration queries and any added 是否删除 columns.
            return sql;
        }

        /// <summary>
        /// 获取案件一览箱子数据的SQL语句
        /// </summary>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">受理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件搜索信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="caseState">工单状态</param>
        /// <param name="userId">用户id</param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <returns></returns>
        public static string GetSingleCaseOverviewBoxSql(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "")
        {
            // Delegates to GetCaseOverviewBoxSqlV3 with hashQuery false, so the join to 工单流程状态表 is
            // built without a hash hint.
            return GetCaseOverviewBoxSqlV3(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, false);
        }

        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "")
        {
            // Takes the same parameters as GetSingleCaseOverviewBoxSql and makes the same call to
            // GetCaseOverviewBoxSqlV3 with hashQuery false.
            return GetCaseOverviewBoxSqlV3(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, false);
        }

        /// <summary>
        /// Builds the case overview SQL: the same union of configured event tables as the done-box
        /// builder, but joined to each case's current step instead of one user's handled steps. It
        /// also accepts station, operation type, case state and a second date range for 上报时间. When
        /// hashQuery is true it adds a hash hint on the 工单流程状态表 join.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV3(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reporDateFrom = "", string reporDateTo = "", bool hashQuery = true)
        {
            string strErrMsg = "";

            // userId is not escaped here; it is passed through EscapeSqlLiteral only where it is
            // inserted into the favourites join.
            sysType = EscapeSqlLiteral(sysType);
            eventType = EscapeSqlLiteral(eventType);
            businessType = EscapeSqlLiteral(businessType);
            operType = EscapeSqlLiteral(operType);
            station = EscapeSqlLiteral(station);
            eventState = EscapeSqlLiteral(eventState);
            eventInfo = EscapeSqlLiteral(eventInfo);
            flowName = EscapeSqlLiteral(flowName);
            flowNodeName = EscapeSqlLiteral(flowNodeName);
            caseState = EscapeSqlLiteral(caseState);

            // Unlike the done-box query, configuration rows are not limited to flows the user has
            // handled; only the business type, event type, flow and system filters narrow them.
            string sql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(@" and 工单事件配置表.业务类型 in ({0}) ", String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }

            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(@" and 工单事件配置表.事件名称 in ({0}) ", String.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a))));

            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(@" and 工单事件流程配置表.[流程名称] in ({0}) ", String.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }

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
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }


            // Unlike the done-box builder, this check does not test dtE.Rows for null.
            DataTable dtE = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtE == null || dtE.Rows.Count == 0)
            {
                return "";
            }

            // The same widest-digest count as in the done-box builder; it sizes every union branch
            // and the 摘要 part of the search clause below.
            int columnCount = 0;
            foreach (DataRow dr in dtE.Rows)
            {
                int digestLength = dr["摘要字段"].ToString().Split(',').Length;
                columnCount = Math.Max(digestLength, columnCount);
            }

            // Each branch has twelve fixed columns followed by columnCount digest columns built
            // exactly as in the done-box builder, so all UNION ALL branches line up.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            List<string> lstEventTables = new List<string>();
            for (int i = 0; i < dtE.Rows.Count; i++)
            {

                DataRow row = dtE.Rows[i];
                string[] tableDigestFields = row["摘要字段"].ToString().Split(',');

                // 获取表的数据类型
                string fieldSql = $@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{row["事件主表"]}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (tableDigestFields.Length != 0)
                {
                    fieldSql += $@" and 字段名 in ({ string.Join(",", tableDigestFields.Select(a => string.Format("'{0}'", a)))})";
                }

                DataTable fieldDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(fieldSql);

                // A missing or blank digest position becomes '' as 摘要j; dates use style 20 and
                // other types are cast to varchar(500).
                for (int j = 0; j < columnCount; j++)
                {
                    bool hadField = false;
                    // 事件所属表摘要字段少于其它表的，补字段
                    if (tableDigestFields.Length <= j || tableDigestFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        if (fieldDt != null)
                        {
                            for (int ifield = 0; ifield < fieldDt.Rows.Count; ifield++)
                            {
                                if ((fieldDt.Rows[ifield]["字段名"].ToString().Equals(tableDigestFields[j])))
                                {
                                    // 修复办件列表中时间格式改变问题
                                    if (fieldDt.Rows[ifield]["DATA_TYPE"].ToString().Equals("datetime") || fieldDt.Rows[ifield]["DATA_TYPE"].ToString().Equals("date"))
                                    {
                                        sql += ", convert(varchar(500)," + tableDigestFields[j] + ",20) as 摘要" + j;
                                    }
                                    else
                                    {
                                        sql += ", convert(varchar(500)," + tableDigestFields[j] + ") as 摘要" + j;
                                    }
                                    hadField = true;
                                    break;
                                }

                            }
                        }
                        if (!hadField)
                        {
                            // 所属表存在摘要字段的，但是删改，导致对应摘要字段不存在
                            sql += ",'' as 摘要" + j;
                        }

                    }


                }
                // Tables lacking 是否删除 are only collected here and altered together after the loop,
                // before the text is returned to be run.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out strErrMsg))
                {
                    lstEventTables.Add(row["事件主表"].ToString());
                }
                // No deletion filter is put on each branch here; 是否删除 is filtered once on the
                // outer query instead.
                sql += " from " + row["事件主表"] + " with(nolock)";

                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }



                // Same rule as in the done-box loop: "union all" is appended only between
                // branches, never after the last one.
                if (i + 1 >= dtE.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            }

            // All collected tables get an int 是否删除 column in one InsertColumn call, because the
            // outer filter reads that column from every branch.
            if (lstEventTables.Count > 0)
            {
                // 针对没有是否删除字段的表，插入是否删除字段
                bool isOk = Robot.DatabaseHelper.Instance.InsertColumn(lstEventTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref strErrMsg);
            }


            #region 添加同步名称
            // sEvent picks each case's row with the highest ID0 among LANDFLOWGLOB rows that are
            // handled history (历史标志 1 with 已办事件) or not yet handled (历史标志 0 or 16 with no 已办事件),
            // giving the case's current step.
            string sEvent = @"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号

                                        ORDER BY

                                            landEx.ID0 DESC
                                    ) AS b

                                FROM  LANDFLOWGLOB landEx
                                where (历史标志 = 1 and 已办事件 IS NOT NULL)
                                      or (历史标志 = 0 and 已办事件 IS NULL)
                                      or (历史标志 = 16 and 已办事件 is NULL)
                                ) t21 where b = 1) ";
            // When CaseOptimizationOper.IsAllowed is true, the ranking subquery is replaced by the
            // object CIV_NOW_LANDFLOWGLOB, and the switch is logged with the client IP.
            if (CaseOptimizationOper.IsAllowed == true)
            {
                sEvent = "CIV_NOW_LANDFLOWGLOB";
                CityServer.LogManager.Logger.Append(DateTime.Now, "CIV_NOW_LANDFLOWGLOB", "TelnoDex", 1, "", "查询速率优化", DBTool.GetClientIP());

            }
            string hashJoinHint = hashQuery == true ? "hash" : "";
            // Inner joins drop any case whose current step, flow, node, node configuration or flow
            // configuration has no matching row; FLOW_USERS alone is left-joined, so an unknown
            // handler leaves 承办人 null instead of removing the case.
            sql = $@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({sql}) T
            inner {hashJoinHint} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号
            join {sEvent} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称";
            #endregion 添加同步名称

            // Without a user the query is only wrapped as mainTable; with one, a left join to
            // 工单用户关注表 adds 关注 = 1 for cases that user follows and 0 otherwise.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, EscapeSqlLiteral(userId));
            }

            // This opens the outer WHERE clause that every later filter extends with " and"; it
            // also keeps only rows where 是否删除 is null or not 1.
            sql += " where (是否删除 is null or 是否删除 <> 1) ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stations = station.Split(',');
                List<string> strs = new List<string> { };
                for (int i = 0; i < stations.Length; i++)
                {
                    // Each station is matched as one entry of the comma list in 处理站点: the whole
                    // value, in the middle, at the start or at the end. Station "A" matches "A",
                    // "X,A,Y", "A,Y" and "X,A", but not "AB".
                    strs.Add(" (处理站点='" + stations[i] + "' or 处理站点 like '%," + stations[i] + ",%' or 处理站点 like '" + stations[i] + ",%' or 处理站点 like '%," + stations[i] + "') ");
                }
                sql += " and (" + string.Join("or", strs) + ")";
            }

            // Event states are split on commas and quoted, so "0,1" becomes 事件状态 in ('0','1').
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(@" and 事件状态 in ({0}) ", String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }

            // Here the search text is only trimmed of spaces, and it also matches 工单编号, 流程名称 and
            // 节点名称 along with every 摘要 column up to columnCount.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string digestQuery = "";
                for (int i = 0; i < columnCount; i++)
                    digestQuery += string.Format(@" or 摘要" + i + @" like '%{0}%'", eventInfo);
                sql += digestQuery + ")";
            }

            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                // Setting the thread culture to zh-CN fixes how fromTime and toTime are written by
                // ToString below; the setting stays on the current thread after this method
                // returns.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime toTime = ToolMethod.GetRightDateTo(dateTo);
                sql += $" and 承办时间 >= '{fromTime.ToString()}' and 承办时间 <= '{toTime.ToString()}'";
            }
            // The second range filters on 上报时间, the report time, while dateFrom and dateTo above
            // filter on 承办时间; each range is applied only when both of its ends are given.
            if (!String.IsNullOrEmpty(reporDateFrom) && !String.IsNullOrEmpty(reporDateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime.TryParse(reporDateFrom, out fromTime);
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime toTime = ToolMethod.GetRightDateTo(reporDateTo);
                sql += $" and 上报时间 >= '{fromTime.ToString()}' and 上报时间 <= '{toTime.ToString()}'";
            }

            // operType is compared as one exact value of 操作类型, taken from the node configuration
            // table.
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += $@" and 操作类型='{operType}'";
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(@" and 流程名称 in ({0})", String.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a))));
            }

            // Unlike the done-box builder, flowNodeName here accepts a comma list that becomes an
            // IN filter on 节点名称.
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(@" and 节点名称 in ({0})", String.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", a))));
            }

            // Each case state value is trimmed and quoted, so "0, 1" becomes 是否结束 in ('0','1').
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(@" and 是否结束 in ({0})", String.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", a.Trim()))));
            }


            // As with the done-box builder, the text is returned without being run; callers must
            // run it themselves.
            return sql;
        }
    }
}
