/*
 * Builds SQL text for case listings by joining each configured event main table into one UNION ALL
 * query and wrapping it with workflow joins and filters, and looks up the activities a case is
 * currently in. Both SQL builders first read 工单事件配置表 and size the summary columns 摘要0..N-1 by the
 * longest 摘要字段 list, so every union branch has the same shape. Before returning the text, they may
 * add a 是否删除 int column to event tables that lack it. When IsMultEventCommonTable() is true, each
 * branch is narrowed by 事件名称. GetDoingNodeNames runs its query directly and groups the rows per
 * case.
 */
using System.Linq;
using System.Data;
using System;
using System.Data.Odbc;
using Peldavia_MapGIS_Location_Server;
using GisSearch;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using MapCommon;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using CityMobileManage.MobileCache;
using ZALMEVO;

/// <summary>
/// EventMethod 的摘要说明
/// </summary>
namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 是否多事件一张表方式
        /// </summary>
        public static MultEventCommonTable multEventCommonTable = null;

        // 是否启用办理Hash表查询
        private static bool useDoneHashLink = "1" == CityWorkFlow.Module.WorkFlowSupport.getDataDictValue( "办理日志HASH查询" );


        /// <summary>
        /// Holder for a single flag; the static multEventCommonTable field that would hold an
        /// instance starts as null.
        /// </summary>
        public class MultEventCommonTable
        {
            public bool b_MultEventCommonTable = false;
        }


        /// <summary>
        /// 获取个人办理历史事件sql语句
        /// </summary>
        public static string GetEventDealHistorySql(string userID, string dateFrom, string dateTo)
        {
            // Receives the table name from ExistColumn and is handed by ref to InsertColumn; it
            // does not appear in the returned SQL.
            string tableName = "";

            // The user ID string goes through DBTool.ToInt before both lookups; the name and
            // department then become equality filters on the history operator.
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            string department = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(userID));
            // Either lookup coming back blank ends the method with an empty string, so callers
            // must treat "" as no query.
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(department))
            {
                return "";
            }


            // Only event types flagged 是否上报 = 1 contribute a branch to the union.
            string sqlUnion = string.Format("select * from dbo.工单事件配置表 where 是否上报 =1");
            DataTable dtEventConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlUnion);
            int maxColCount = 0;
            foreach (DataRow dr in dtEventConfig.Rows)
            {
                // An empty 摘要字段 still splits into one element, so every config counts at least one
                // column; configs with "a,b" and "c,d,e" give maxColCount 3.
                int colCount = dr["摘要字段"].ToString().Split(',').Length;
                maxColCount = Math.Max(colCount, maxColCount);
            }
            sqlUnion = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除";
            List<string> lstNoDeleteFlagTable = new List<string>();
            for (int i = 0; i < dtEventConfig.Rows.Count; i++)
            {
                DataRow drEvent = dtEventConfig.Rows[i];
                string[] arrSummaryFiled = drEvent["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxColCount; j++)
                {
                    // Short lists are padded with '' literals so each union branch has exactly
                    // maxColCount summary columns: with "a,b" and maxColCount 3 this yields a as
                    // 摘要0, b as 摘要1 and '' as 摘要2.
                    if (arrSummaryFiled.Length <= j || arrSummaryFiled[j] == "")
                    {
                        sqlUnion += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Casting every summary field to varchar(500) gives each 摘要j column one
                        // type across branches whose source columns may differ in type.
                        sqlUnion += ", cast(" + arrSummaryFiled[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // 找出那些不存在是否删除字段的 事件主表
                if (!DatabaseHelper.Instance.ExistColumn(drEvent["事件主表"].ToString(), "是否删除", out tableName))
                    lstNoDeleteFlagTable.Add(drEvent["事件主表"].ToString());

                // Each branch selects the fixed column list from its configured main table, so
                // every such table must carry all of these columns; this is why a missing 是否删除 is
                // added below.
                sqlUnion += " from " + drEvent["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    sqlUnion += " where 事件名称 = '" + drEvent["事件名称"].ToString() + "'";
                }
                // The next branch head is appended only while another config row follows, so the
                // text never ends with a dangling union all.
                if (i + 1 < dtEventConfig.Rows.Count)
                {
                    sqlUnion += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除";
                }
                else
                {
                    break;
                }
            }

            // 为不存在是否删除字段的 事件主表 增加是否删除字段
            bool re = lstNoDeleteFlagTable.Count > 0 ?
                DatabaseHelper.Instance.InsertColumn(lstNoDeleteFlagTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref tableName) : true;


            // The union becomes derived table T. The config join supplies 业务类型, 字段集 and 事件主表, the
            // flow-state and history joins reach the operator columns used by the user filters,
            // and events marked 无效 are dropped.
            sqlUnion = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.字段集,eventConfig.事件主表 from ({0}) T 
                                    left join dbo.工单事件配置表 eventConfig on eventConfig.事件名称 = T.事件名称
                                    left join dbo.工单流程状态表 flowState on flowState.事件编号 = T.事件编号
                                    left join dbo.工单历史操作记录表 operHis on operHis.工单编号 = flowState.工单编号
                                    where T.事件状态 <> '无效' ", sqlUnion);

            // Single quotes are doubled so the name stays inside its SQL string literal.
            if (!string.IsNullOrWhiteSpace(userName))
                sqlUnion += string.Format(" and operHis.操作人名称 = '{0}'", userName.Replace("'", "''"));

            if (!string.IsNullOrWhiteSpace(department))
                sqlUnion += string.Format(" and operHis.操作人部门 = '{0}'", department.Replace("'", "''"));

            // The range applies only when both ends are given, and a string TryParse cannot read
            // leaves DateTime.MinValue. The end moves forward one day, so an end day D becomes
            // midnight of D+1 and <= keeps all of day D, while > excludes the exact start instant.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromDate = new DateTime(), toDate = new DateTime();
                DateTime.TryParse(dateFrom, out fromDate);
                DateTime.TryParse(dateTo, out toDate);
                toDate = toDate.AddDays(1);
                // Dates are written with DateTime.ToString(), so the text follows the current
                // culture's date format.
                sqlUnion += string.Format(" and T.上报时间 > '{0}' and T.上报时间 <= '{1}'", fromDate.ToString(), toDate.ToString());
            }

            // 加是否删除过滤条件
            sqlUnion += " and (T.是否删除 is null or T.是否删除 <> 1)";

            return sqlUnion;
        }



        /// <summary>
        /// 得到工单百事箱 sql
        /// </summary>
        /// <param name="dateFrom">沉淀时间</param>
        /// <param name="dateFromReport">上报时间</param>
        public static string GetCaseDepositBoxSql(string businessType = "", string station = "", string projectState = "", string depositMan = ""
            , string eventInfo = "", string dateFrom = "", string dateTo = "", string eventName = "", string dateFromReport = "", string dateToReport = ""
            , string sysType = "")
        {
            // Serves as the out/ref target for the column check and insert, as in the history
            // builder.
            string tableName = "";

            string sqlUnion = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list of business types becomes a quoted IN list, e.g. A,B gives in
                // ('A','B').
                var arrBizType = businessType.Split(',');
                string lstBizType = "";
                foreach (var bizType in arrBizType)
                    lstBizType += string.Format("'{0}',", bizType.Replace("'", "''"));
                sqlUnion += string.Format(" and 业务类型 in ({0})", lstBizType.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // sysType matches only when 事件权限 holds it with a comma on each side, e.g. ,2,3,
                // matches 3, but a value without the leading comma does not.
                sqlUnion += @" and 事件权限 like '%,"+ sysType.Replace("'", "''") + @",%'";
            }
            DataTable dtEventConfig = DatabaseHelper.Instance.ExecuteDataTable(sqlUnion);
            // No matching config rows yields an empty string instead of SQL.
            if (dtEventConfig == null || dtEventConfig.Rows.Count == 0) return "";
            int maxColCount = 0;
            foreach (DataRow dr in dtEventConfig.Rows)
            {
                // maxColCount is taken over all fetched configs, including those that eventName
                // later skips, so the keyword search below names only columns that each branch
                // defines.
                int colCount = dr["摘要字段"].ToString().Split(',').Length;
                maxColCount = Math.Max(colCount, maxColCount);
            }

            sqlUnion = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> lstNoDeleteFlagTable = new List<string>();
            for (int i = 0; i < dtEventConfig.Rows.Count; i++)
            {
                DataRow drEvent = dtEventConfig.Rows[i];
                // With eventName set, every other event type is skipped.
                if (!string.IsNullOrWhiteSpace(eventName) && eventName != drEvent["事件名称"].ToString())
                {
                    continue;
                }

                string[] arrSummaryFiled = drEvent["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxColCount; j++)
                {
                    if (arrSummaryFiled.Length <= j || arrSummaryFiled[j] == "")
                    {
                        sqlUnion += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sqlUnion += ", cast(" + arrSummaryFiled[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // 找出那些不存在是否删除字段的 事件主表
                if (!DatabaseHelper.Instance.ExistColumn(drEvent["事件主表"].ToString(), "是否删除", out tableName))
                    lstNoDeleteFlagTable.Add(drEvent["事件主表"].ToString());

                sqlUnion += " from " + drEvent["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    sqlUnion += " where 事件名称 = '" + drEvent["事件名称"].ToString() + "'";
                }
                // With eventName set, the loop breaks after the first matching row, leaving a
                // single branch; without it, branches continue to the last config row.
                if (i + 1 < dtEventConfig.Rows.Count && string.IsNullOrWhiteSpace(eventName))
                {
                    sqlUnion += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }

            // 为不存在是否删除字段的 事件主表 增加是否删除字段
            bool re = lstNoDeleteFlagTable.Count > 0 ?
                DatabaseHelper.Instance.InsertColumn(lstNoDeleteFlagTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref tableName) : true;

            // T is matched to its case in 工单流程状态表 by both 事件编号 and 事件名称. landNow keeps only the
            // newest LANDFLOWGLOB row per 案件编号 (Row_Number over ID0 descending, b = 1), giving the
            // current activity and undertaker. Inner joins drop events without a case, flow, node
            // or config match. FLOW_DEPOIST rows with 沉淀状态 = 1 supply 沉淀时间, 沉淀意见 and 沉淀人, and
            // depot takes the latest 沉淀状态 = 0 record as 最后沉淀时间. 状态 checks 是否结束 = 1 first, then
            // 历史标志 1 and 16, and otherwise gives 进行中.
            sqlUnion = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0,landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人
            ,landNow.承办时间,landNow.承办意见,landNow.移交方向,caseInfo.流程名称,node.节点ID,node.节点名称
            ,node.节点类型,caseJoin.工单编号,caseJoin.开始时间,caseJoin.结束时间,caseJoin.是否结束
            ,nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            ,depot.最后沉淀时间
            ,FLOW_DEPOIST.沉淀时间
		    ,FLOW_DEPOIST.沉淀意见
		    ,FLOW_USERS.名称 as 沉淀人
            ,case when caseJoin.是否结束 = 1 then '已完成'
			    when FLOW_CASEINFO.历史标志 = 1 then '注销'
			    when FLOW_CASEINFO.历史标志 = 16 then '挂起'
			    else '进行中' end as 状态
            from ({0}) T
            inner join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				landEx.*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM LANDFLOWGLOB landEx
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            left join FLOW_CASEINFO on caseJoin.工单编号 = FLOW_CASEINFO.案件编号
            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = landNow.ID0 and FLOW_DEPOIST.沉淀状态 = 1
            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
            left join (select 案件记录,沉淀时间 as 最后沉淀时间 from FLOW_DEPOIST where FLOW_DEPOIST.沉淀ID in (select MAX(沉淀ID) from FLOW_DEPOIST where 沉淀状态=0 group by 案件记录)) depot on landNow.ID0 = depot.案件记录"
            , sqlUnion);

            // 重组子查询，方便后面设置过滤条件
            sqlUnion = string.Format(@"select * from ({0}) mainTable where 1=1 ", sqlUnion);
            // Filters run against the wrapper so computed aliases such as 状态 and 沉淀人 can be
            // referenced; the inner select could not use them in its own where.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlUnion += string.Format(" and 处理站点 = '{0}'", station.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                // projectState must be one of the 状态 texts produced above: 已完成, 注销, 挂起 or 进行中.
                sqlUnion += string.Format(" and 状态 = '{0}'", projectState.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(depositMan))
            {
                sqlUnion += string.Format(" and 沉淀人 = '{0}'", depositMan.Replace("'", "''"));
            }
            // 按事件编号或工单编号模糊搜索
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                // One trimmed, quote-escaped keyword is matched as a substring across case,
                // reporter, flow and node columns. The loop below extends the same or group over
                // every 摘要j before the closing parenthesis.
                sqlUnion += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'"
                    , eventInfo);
                string strSummary = "";
                // With maxColCount 3, this adds or 摘要0 like ..., or 摘要1 like ... and or 摘要2 like
                // ....
                for (int j = 0; j < maxColCount; j++)
                    strSummary += string.Format(@" or 摘要" + j + @" like '%{0}%'", eventInfo);
                sqlUnion += strSummary + ")";
            }

            //沉淀日期筛选
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // This window filters on 沉淀时间, taken from the record with 沉淀状态 = 1, not on 最后沉淀时间.
                // The end day is widened by one day, as in the report range.
                DateTime fromDate = new DateTime(), toDate = new DateTime();
                DateTime.TryParse(dateFrom, out fromDate);
                DateTime.TryParse(dateTo, out toDate);
                toDate = toDate.AddDays(1);
                sqlUnion += string.Format(" and 沉淀时间 > '{0}' and 沉淀时间 <= '{1}'", fromDate.ToString(), toDate.ToString());
            }

            //上报日期筛选
            if (!string.IsNullOrEmpty(dateFromReport) && !string.IsNullOrEmpty(dateToReport))
            {
                // Like the parked-date filter, the report-date end is moved forward one day so that
                // the whole chosen end day is included.
                DateTime fromDate = new DateTime(), toDate = new DateTime();
                DateTime.TryParse(dateFromReport, out fromDate);
                DateTime.TryParse(dateToReport, out toDate);
                toDate = toDate.AddDays(1);
                sqlUnion += string.Format(" and 上报时间 > '{0}' and 上报时间 <= '{1}'", fromDate.ToString(), toDate.ToString());
            }

            // Null counts as not deleted, so rows from tables that have just gained the column
            // still show.
            sqlUnion += " and (是否删除 is null or 是否删除 <> 1)";

            return sqlUnion;
        }

        /// <summary>
        /// 获取工单当前办理的环节名称
        /// </summary>
        /// <param name="caseList">工单编号列表</param>
        /// <returns>工单编号,集合(环节名称)</returns>
        public static Dictionary<string, List<string>> GetDoingNodeNames(List<string> caseList)
        {
            Dictionary<string, List<string>> retVal = new Dictionary<string, List<string>>();
            // Each case number is quoted with its single quotes doubled, and a null entry becomes
            // ''.
            string caseStr = string.Join(",", caseList.Select(s => { return string.Format("'{0}'", (s ?? "").Replace("'", "''")); }));
            // distinct removes repeated case/activity pairs, so each activity is listed once per
            // case.
            string sql = "select distinct 案件编号, [活动名称] from [FLOWDOINGCASE] where [案件编号] in (" + caseStr + ")";
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A null table gives an empty dictionary; cases with no doing rows are simply absent
            // from the result.
            if (dt == null) return retVal;

            foreach (DataRow dr in dt.Rows)
            {
                string caseNo = DBTool.ToString(dr["案件编号"]);
                string activeName = DBTool.ToString(dr["活动名称"]);
                // Rows are grouped per case; a case handled in two parallel activities at once
                // ends with two names in its list.
                if (retVal.ContainsKey(caseNo))
                {
                    retVal[caseNo].Add(activeName);
                }
                else
                {
                    retVal.Add(caseNo, new List<string>() { activeName });
                }
            }
            return retVal;
        }
    }
}
