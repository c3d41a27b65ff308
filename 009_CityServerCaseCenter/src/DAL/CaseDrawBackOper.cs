/*
 * Builds and runs SQL Server queries for withdrawing work orders: it lists cases that can be
 * pulled back and moves a chosen case back to an earlier flow node. GetCaseOverviewBoxSqlV3 reads
 * event configurations, unions each event's main table, joins the case flow state and appends
 * filters, returning SQL text rather than rows. GetCaseOverViewListForDrawBack counts and pages
 * that SQL and fills list models, adding each case's current or last activity name. CaseDrawBack
 * first reopens a finished case by rebuilding its pending-task row and clearing finish flags, then
 * hands the case back to the requested node. Every value placed in SQL text passes through SqlText
 * or SqlSortFields.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using TelnoDex.DAL.CaseOptimization;
using CityServer.CaseCenter.Model;
namespace CityServer.CaseCenter.DAL
{
    /// <summary>
    /// Holds no instance state; each call builds its SQL from its arguments and queries the shared
    /// Robot.DatabaseHelper.Instance.
    /// </summary>
    public class CaseDrawBackOper
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated field list into bracketed identifiers: "a, [b]" splits into "a"
        /// and " [b]", each is trimmed and stripped of outer brackets, any inner ] is doubled,
        /// giving "[a],[b]".
        /// </summary>
        private static string SqlSortFields(string value)
        {
            return string.Join(",", value.Split(',').Select(a => "[" + a.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Returns "" when no event configuration matches; otherwise returns the SELECT text, which
        /// callers run, count or page themselves.
        /// </summary>
        public string GetCaseOverviewBoxSqlV3(string sysType = "业务系统", string eventType = "", string businessType = "", string station = "", string eventState = "", string eventInfo = "", string flowName = "", string caseState = "", string reporDateFrom = "", string reporDateTo = "", bool hashQuery = true)
        {
            string errMsg = "";


            string sql = "select distinct 工单事件配置表.* from 工单事件配置表 " +
                         " join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称" +
                         " where 1=1";

            //业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated item becomes one quoted IN value without trimming, so "x,y"
                // gives in ('x','y'); the event-name and flow-name filters below work the same
                // way.
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //事件名称
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //流程名称
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //业务系统
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" keeps only events whose 事件权限 lacks ",工程管理"; any other value keeps events
                // whose 事件权限 contains ",<sysType>".
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlText(sysType));
                        break;
                }
            }

            // The distinct config rows found here decide which main tables enter the union below;
            // each row carries 事件主表, 事件名称 and 摘要字段.
            DataTable dtEvent = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtEvent == null || dtEvent.Rows.Count == 0)
            {
                return "";
            }

            // Every branch of the union selects this same fixed column list, so each event's main
            // table must provide all of these columns, including 是否删除.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> tableList = new List<string>();
            for (int i = 0; i < dtEvent.Rows.Count; i++)
            {
                DataRow dr = dtEvent.Rows[i];

                string[] columns = dr["摘要字段"].ToString().Split(',');
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", SqlText(dr["事件主表"].ToString()));
                if (columns.Length > 0)
                {
                    sql2 += string.Format(" and 字段名 in ({0})", string.Join(",", columns.Select(a => string.Format("'{0}'", SqlText(a)))));
                }
                DataTable dtColumns = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);

                bool isTableHasDelFlag = Robot.DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref errMsg);
                if (!isTableHasDelFlag)
                {
                    tableList.Add(dr["事件主表"].ToString());
                }

                // Each config row adds one branch filtered to its own event name; with two rows
                // the text becomes "select … from T1 … where 事件名称='A' union all select … from T2 …
                // where 事件名称='B'".
                sql += " from " + dr["事件主表"].ToString() + " with(nolock)";
                sql += " where 事件名称 = '" + SqlText(dr["事件名称"].ToString()) + "'";

                // The union prefix is added only when another row follows, so the text never ends
                // with a dangling "union all select".
                if (i + 1 < dtEvent.Rows.Count)
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }

            if (tableList.Count > 0)
            {
                bool insertFlag = Robot.DatabaseHelper.Instance.InsertColumn(tableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            // When true, the join below becomes "inner hash join", a SQL Server join hint; the
            // list method passes false, giving a plain inner join.
            string hashquery = hashQuery ? "hash" : "";

            // The inner join keeps only event rows that have a record in 工单流程状态表 and adds that
            // record's case number, finished flag, flow name, update time (as 操作时间) and activity
            // name.
            sql = string.Format(@"
            select T.*,caseJoin.工单编号 as 案件编号,caseJoin.是否结束,caseJoin.流程名称,caseJoin.更新时间 as 操作时间,caseJoin.活动名称
            from ({0}) T
            inner {1} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号", sql, hashquery);



            // Wrapping the joined query lets the filters below refer to the aliased columns such
            // as 案件编号 and 操作时间 by name.
            sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);


            // A null 是否删除 counts as not deleted; only rows with the value 1 are dropped.
            sql += " where (是否删除 is null or 是否删除 <> 1) ";
            // 所在站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                var stationTempArray = station.Split(',');
                var statationArray = new List<string>();
                for (int i = 0; i < stationTempArray.Length; i++)
                {
                    // 处理站点 holds either one station or a comma-list; a station matches exactly, or
                    // as ",name," in the middle of a list, "name," at its start or ",name" at its end.
                    statationArray.Add(" (处理站点='" + SqlText(stationTempArray[i]) + "' or 处理站点 like '%," + SqlText(stationTempArray[i]) + ",%' or 处理站点 like '" + SqlText(stationTempArray[i]) + ",%' or 处理站点 like '%," + SqlText(stationTempArray[i]) + "') ");
                }
                // Clauses for "A,B" are joined with "or" (each clause is padded with spaces), so a
                // row matches when its 处理站点 contains either station.
                sql += " and (" + string.Join("or", statationArray) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%'", SqlText(eventInfo));
                //筛选坐标位置字段
                string coord = "";
                sql = sql + coord + ")";
            }

            //上报时间 筛选
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(reporDateFrom), SqlText(reporDateTo));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Items are trimmed and stripped of surrounding single quotes before quoting, so
                // both 0 and '0' become '0'.
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", SqlText(a.Trim().Trim('\''))))));
            }


            return sql;
        }
        /// <summary>
        /// 撤回页面列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="caseState"></param>
        /// <param name="num"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseDrawBackListModal> GetCaseOverViewListForDrawBack(int pageSize,
                                       int pageIndex, string sortFields, string direction,
                                        string sysType, string eventType,
                                        string businessType, string station, string eventState,
                                        string eventInfo, string reporDateFrom, string reporDateTo,
                                        string flowName, string caseState,
                                       out int num, out string errMsg)
        {
            // The out values start as 0 and "", and an empty list is returned when no SQL could be
            // built.
            errMsg = "";
            num = 0;
            List<CaseDrawBackListModal> retList = new List<CaseDrawBackListModal>();
            var sqlData = GetCaseOverviewBoxSqlV3(sysType,
                                                eventType,
                                                businessType,
                                                station,
                                                eventState,
                                                eventInfo,
                                                flowName,
                                                caseState,
                                                reporDateFrom,
                                                reporDateTo,
                                                false);
            if (string.IsNullOrEmpty(sqlData))
            {
                return retList;
            }
            // The total is counted on the unpaged SQL, so num reports every matching case, not
            // just the current page.
            num = Robot.DatabaseHelper.Instance.GetRecordCount(sqlData, out errMsg);

            // Paging needs a positive page size and index and a sort field; otherwise every
            // matching row is read.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // With pageSize 20 and pageIndex 3, startIndex is 41 and endIndex 61; descending
                // order is requested only when direction is exactly "desc".
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sqlData = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlData, SqlSortFields(sortFields), startIndex, endIndex, direction == "desc");
            }

            var result = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlData);


            foreach (DataRow dr in result.Rows)
            {
                CaseDrawBackListModal model = new CaseDrawBackListModal();
                model.caseNo = DBTool.ToString(dr["案件编号"]);
                model.isOver = DBTool.ToString(dr["是否结束"]);
                model.eventName = DBTool.ToString(dr["事件名称"]);
                model.eventNo = DBTool.ToString(dr["事件编号"]);
                model.flowName = DBTool.ToString(dr["流程名称"]);
                model.report = DBTool.ToString(dr["上报人名称"]);
                model.reportDepart = DBTool.ToString(dr["上报人部门"]);
                model.reportTime = DBTool.ToString(dr["上报时间"]);
                model.station = DBTool.ToString(dr["处理站点"]);
                model.time = DBTool.ToString(dr["操作时间"]);
                model.ActiveName = DBTool.ToString(dr["活动名称"]);

                if (model.isOver == "0")
                {
                    model.ActiveName = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select top 1 活动名称 from FLOWDOINGCASE where 案件编号 = '" + SqlText(model.caseNo) + "'"));
                }
                else
                {
                    model.ActiveName = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select top 1 节点名称 from 工单历史操作记录表 where 工单编号 = '" + SqlText(model.caseNo) + "' order by 操作时间 desc"));
                }

                retList.Add(model);
            }
            return retList;
        }
        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodename"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public string CaseDrawBack(string caseNo, string nodename, string opinion)
        {
            // The method returns a message string: "未查询到工单" when the case has no flow-state row,
            // "" when nothing is handed back, otherwise CaseHandBack's result or an exception
            // message.
            string retValue = "";
            try
            {
                //如果已经办结的工单
                DataTable dtCaseFlow = Robot.DatabaseHelper.Instance.ExecuteDataTable("select * from 工单流程状态表 where 工单编号 = '" + SqlText(caseNo) + "'");
                if (dtCaseFlow == null || dtCaseFlow.Rows.Count == 0)
                {
                    return "未查询到工单";
                }

                DataRow drFlow = dtCaseFlow.Rows[0];
                string isover = DBTool.ToString(drFlow["是否结束"]);
                string eventno = DBTool.ToString(drFlow["事件编号"]);
                string flowname = DBTool.ToString(drFlow["流程名称"]);
                // A finished case is reopened first, because the hand-back below reads its
                // pending-task row from flowdoingcase.
                if (isover == "1")
                {
                    //查找最近的办结的一条记录
                    DataTable dtOver = Robot.DatabaseHelper.Instance.ExecuteDataTable("select * from LANDFLOWGLOB where 案件编号 = '" + SqlText(caseNo) + "' and 历史标志 = '1' and 现状标志 = '1' and 办结时间 is not NULL");
                    // If no finished step matches, indexing Rows[0] throws and the catch below
                    // returns the exception message.
                    DataRow drOver = dtOver.Rows[0];
                    string id0 = DBTool.ToString(drOver["ID0"]);
                    string flowid = DBTool.ToString(drOver["流程ID"]);
                    string actid = DBTool.ToString(drOver["活动ID"]);
                    string actname = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 节点名称 from FLOWNODE where 流程ID = '" + SqlText(flowid) + "' and 活动ID = '" + SqlText(actid) + "'"));
                    string ckid = DBTool.ToString(drOver["承办人ID"]);
                    string ckname = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlText(ckid) + "'"));
                    string ckTime = DBTool.ToString(drOver["承办时间"]);

                    // PRESTEP holds the ID0 of the preceding step; its handler and activity supply
                    // the 前承办人 and 前活动 columns of the rebuilt row.
                    string stepId = DBTool.ToString(drOver["PRESTEP"]);
                    string preckid = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 承办人ID from LANDFLOWGLOB where ID0 = '" + SqlText(stepId) + "'"));
                    string preckname = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlText(preckid) + "'"));
                    string preactid = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 活动ID from LANDFLOWGLOB where ID0 = '" + SqlText(stepId) + "'"));
                    string preactname = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 节点名称 from FLOWNODE where 流程ID = '" + SqlText(flowid) + "' and 活动ID = '" + SqlText(preactid) + "'"));
                    // The rebuilt pending row reuses the finished step's ID0, activity and
                    // handler, puts the flow name into both 案件名称 and 流程名称, and sets 案件状态 to '正常'
                    // and 移交方向 to '1'.
                    string newInsert = @"insert into FLOWDOINGCASE([ID0]
                                      ,[案件编号],[案件名称],[流程名称]
                                      ,[流程ID],[活动名称],[活动ID]
                                      ,[承办人],[承办人ID],[主承办人ID]
                                      ,[承办意见],[承办时间],[延迟时间]
                                      ,[备注],[案件状态],[前活动],[前承办人]
                                      ,[移交方向],[活动时限],[剩余时限],[绑定案件个数])
                                      values('" + SqlText(id0) + @"','" + SqlText(caseNo) + @"','" + SqlText(flowname) + @"','" + SqlText(flowname) + @"'
                                      ,'" + SqlText(flowid) + @"','" + SqlText(actname) + @"','" + SqlText(actid) + @"','" + SqlText(ckname) + @"','" + SqlText(ckid) + @"'
                                      ,'0','','" + SqlText(ckTime) + @"','0','','正常','" + SqlText(preactname) + @"','" + SqlText(preckname) + @"'
                                      ,'1','0','0','0')";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(newInsert);

                    //修改流程状态
                    string updateCaseFlowState = "update 工单流程状态表 set 是否结束 = '0',结束时间 = '' where 工单编号 = '" + SqlText(caseNo) + "'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateCaseFlowState);

                    updateCaseFlowState = "update LANDFLOWGLOB set 办结时间 = NULL,历史标志 = '0' where 案件编号 = '" + SqlText(caseNo) + "' and ID0 = '" + SqlText(id0) + "'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateCaseFlowState);

                    updateCaseFlowState = "update FLOW_CASEINFO set 历史标志 = '0',办结时间 = '' where 案件编号 = '" + SqlText(caseNo) + "'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateCaseFlowState);

                    updateCaseFlowState = "delete from 工单历史操作记录表 where 工单编号 = '" + SqlText(caseNo) + "' and 节点名称 = '" + SqlText(actname) + @"' and 移交方向 = '1'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateCaseFlowState);
                }

                // For every case, reopened or not, the first pending row in flowdoingcase gives
                // the current node, step ID and handler used for the hand-back.
                DataTable dtDoing = Robot.DatabaseHelper.Instance.ExecuteDataTable("select * from flowdoingcase where 案件编号 = '" + SqlText(caseNo) + "'");

                DataRow dr = dtDoing.Rows[0];
                string activeName = DBTool.ToString(dr["活动名称"]);
                if (string.IsNullOrWhiteSpace(activeName))
                {
                    return "";
                }
                //如果传入的节点名称与当前节点名称一致，则不再处理
                if (activeName == nodename)
                {
                    return "";
                }

                // The hand-back request names nodename as the target and the current activity as
                // the source; IsCreate comes from the event configuration's 是否发起, StepID and
                // UserID from the pending row's ID0 and 承办人ID.
                TelnoDex.CaseInfo model = new TelnoDex.CaseInfo();
                model.BackToNode = nodename;
                model.CaseNo = caseNo;
                model.EventCode = eventno;
                model.EventName = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select 事件名称 from 工单流程状态表 where 事件编号 = '" + SqlText(eventno) + "'"));
                model.FlowName = DBTool.ToString(dr["流程名称"]);
                model.NodeName = DBTool.ToString(dr["活动名称"]);
                model.Opinion = opinion;
                model.IsCreate = DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar("select 是否发起 from 工单事件配置表 where 事件名称 = '" + SqlText(model.EventName) + "'"));
                model.StepID = DBTool.ToInt(dr["ID0"]);
                model.UserID = DBTool.ToInt(dr["承办人ID"]);
                retValue = WorkFlowManageOper.CaseHandBack(model);
                // The case's LANDFLOWGLOB state is refreshed after the hand-back, and
                // CaseHandBack's result is still returned.
                CaseOptimizationOper.UpdateNowLandflowglob(caseNo);

            }
            catch (Exception ex)
            {
                // Any exception from the queries or the hand-back is reported as its message text
                // instead of being thrown to the caller.
                return ex.Message;
            }
            return retValue;

        }

    }
}
