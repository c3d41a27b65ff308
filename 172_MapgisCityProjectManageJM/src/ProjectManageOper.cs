/*
 * Builds and runs SQL for two work-order lists: a "doing box" of current steps assigned to one
 * handler, and an "overview box" that shows the latest step of every case. Each SQL builder first
 * reads matching rows from 工单事件配置表. For each config row it emits a select over that event's main
 * table, with summary columns 摘要0..N-1 padded to a common count, and glues these together with
 * UNION ALL. It then wraps the union in joins against the flow tables and appends filters built
 * from comma-separated arguments, with values quoted through EscapeSql. Building the SQL can also
 * add missing columns to tables. The list methods count the rows, page them through DatabaseHelper
 * using QuoteSortFields, and map each row into a ProCaseItem, adding summary text, overtime and
 * read-time data through further calls.
 */
using MelveTec.WorkFlowModel.Entity;
using MelveTec.EgovInterface;
using TelnoDex;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Web;
using System.Reflection;
using MelveTec.WorkFlowModel;

namespace MapgisCity_ProjectManage_JM
{
    /// <summary>
    /// The class declares no fields, so an instance carries no state between calls, and the SQL
    /// builders are static.
    /// </summary>
    public class ProjectManageOper
    {
        #region 在办箱查询
        /// <summary>
        /// Forwards to GetCurrentUserDoingBox with the arguments reordered: nodeName moves to the
        /// front and sysType goes into the trailing optional slot. A change to either signature
        /// must keep this mapping in step.
        /// </summary>
        public List<ProCaseItem> StardEventDoingBoxForJM(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, out int totalNum, out string statusCode, out string errMsg)
        {
            List<ProCaseItem> result = GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isReaded, out totalNum, out statusCode, out errMsg,sysType);
            return result;
        }
        /// <summary>
        /// Builds a user's pending work orders. totalNum is counted from the row query, optional
        /// read/unread filter included. Each row gets next node, summary, overtime and read time.
        /// </summary>
        public List<ProCaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            // The out parameters get defaults first because C# requires them to be assigned before
            // any return. GetSummaryCount then overwrites statusCode and errMsg through its own
            // out parameters.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProCaseItem> lstResult = new List<ProCaseItem>();
            // The call can set statusCode and errMsg, and later code reads errMsg.
            EventMethod.GetSummaryCount(businessType, out statusCode, out errMsg, flowName);
            //非活动名称查询多个与单个分开查，使多个查询查询出来的结果总数从工单编号去重改为活动名称去重
            string strSQL = GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName);
            // If no config matches, strSQL is "" and an empty list is returned.
            if (string.IsNullOrEmpty(strSQL))
            {
                return lstResult;
            }
            // Any non-empty isReaded adds the history join. Only "1" keeps cases this user has a
            // direction-0 history row for at the current node, and only "0" keeps cases without
            // one. Any other value joins but filters nothing.
            if (!string.IsNullOrEmpty(isReaded))
            {
                string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // The GROUP BY leaves at most one H row per case and node, so the LEFT JOIN cannot
                // multiply doing-box rows. The user name is looked up from the numeric ID because
                // the history table matches on 操作人名称.
                strSQL = "SELECT T.* FROM (" + strSQL + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + EscapeSql(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                {
                    strSQL = strSQL + " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    strSQL = strSQL + " WHERE H.工单编号 IS NULL";
                }
            }
            // DISTINCT drops duplicate rows coming from the joins. 时限记录 counts the 工单时限记录表 rows
            // for each case, and the row loop uses it to skip the overtime lookup when the count
            // is 0.
            strSQL = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", strSQL);
            // totalNum is counted on the unpaged query, so it is the full match count even though
            // the page returned below may be shorter.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(strSQL, ref errMsg);
            // Paging needs all three conditions. With pageSize 0, pageIndex 0 or a blank
            // sortFields, every matching row is fetched.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20, pageIndex 3 gives beginIndex 41 and endIndex 61, and both
                // are passed as they stand to GetPagedQuerySql2.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // Only a direction of exactly "desc" (lower case) requests descending order. Sort
                // names are bracket-quoted, so a direction written inside sortFields would become
                // part of a column name.
                strSQL = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, QuoteSortFields(sortFields), beginIndex, endIndex, direction == "desc");
            }
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(strSQL, ref errMsg);
            // On a failed query this returns null, not an empty list. Callers must check
            // statusCode "1004" or null before using the result.
            if (data == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // Caches summary field labels by event name, so GetSummaryFieldName runs once for each
            // distinct event name per call.
            Dictionary<string, List<string>> dictTemp = new Dictionary<string, List<string>>();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow dr = data.Rows[i];
                ProCaseItem newItem = new ProCaseItem();
                newItem.CaseNo = DBTool.ToString(dr["案件编号"]);
                newItem.EventCode = DBTool.ToString(dr["事件编号"]);
                newItem.EventName = DBTool.ToString(dr["事件名称"]);
                newItem.EventState = DBTool.ToString(dr["事件状态"]);
                newItem.Station = DBTool.ToString(dr["处理站点"]);
                newItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                newItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                newItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                newItem.StepID = DBTool.ToString(dr["ID0"]);
                newItem.FlowName = DBTool.ToString(dr["流程名称"]);
                newItem.FlowID = DBTool.ToString(dr["流程ID"]);
                newItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                newItem.XY = DBTool.ToString(dr["坐标位置"]);
                newItem.工程名称 = DBTool.ToString(dr["工程名称"]);
                newItem.工程地点 = DBTool.ToString(dr["工程地点"]);
                newItem.工程类型 = DBTool.ToString(dr["工程类型"]);

                newItem.NextNodeID = "0";
                // 活动ID must be numeric text, because Convert.ToInt64 throws FormatException on
                // anything else. The first returned node becomes NextNodeID, and a null result
                // falls back to "0".
                MwFlowNode[] nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(newItem.ActiveID));//获取下一步的位置
                newItem.NextNodeID = (nextNodes != null) ? nextNodes[0].ID.ToString() : "0";//获取下一步的位置

                newItem.ActiveName = DBTool.ToString(dr["活动名称"]);
                newItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                //创建时间显示当前节点的办理时间
                newItem.CreateTime = DBTool.ToDateString(dr["承办时间"]);
                newItem.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                newItem.Direction = DBTool.ToString(dr["移交方向"]);
                newItem.Opinion = DBTool.ToString(dr["承办意见"]);
                newItem.BusinessType = DBTool.ToString(dr["业务类型"]);
                // Looks up the node type once per row from the flow name and activity name. It is
                // not cached like the summary labels.
                newItem.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(newItem.FlowName, newItem.ActiveName));

                //通过事件名称获取摘要配置
                List<string> summaryNames = new List<string>();
                // The cache key is the event name alone, so the business type of the first row
                // seen with that name decides the labels for every later row with the same name.
                if (!dictTemp.ContainsKey(newItem.EventName))
                {
                    summaryNames = EventMethod.GetSummaryFieldName(newItem.BusinessType,newItem.EventName, "");
                    dictTemp.Add(newItem.EventName, summaryNames);
                }
                else
                {
                    summaryNames = dictTemp[newItem.EventName];
                }

                // Label j pairs with column 摘要j. The builders emit those columns in the same order
                // as the comma-separated 摘要字段 expressions.
                string[] strFields = summaryNames[0].Split(new char[] { ',' });
                //字段对应摘要值
                for (int j = 0; j < strFields.Length; j++)
                {
                    // Blank summary values are skipped, so neither Summary nor SummaryDetail gets
                    // an entry for them.
                    if (!string.IsNullOrWhiteSpace(data.Rows[i]["摘要" + j].ToString()))
                    {
                        newItem.Summary += data.Rows[i]["摘要" + j].ToString() + " — ";
                        newItem.SummaryDetail += strFields[j] + "：" + data.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }

                //去掉空格
                int index1 = newItem.SummaryDetail.Trim().LastIndexOf('&');
                // "&emsp;" has six characters, so a trailing one is cut. Example:
                // "A：1&emsp;B：2&emsp;" becomes "A：1&emsp;B：2".
                if (index1 >= 0)
                {
                    if (newItem.SummaryDetail.Trim().Substring(index1).Length == 6)
                    {
                        newItem.SummaryDetail = newItem.SummaryDetail.Remove(index1).Trim();
                    }
                }
                //去掉结尾的符号“—”
                index1 = newItem.Summary.Trim().LastIndexOf('—');
                // Removes the final dash that follows the last value. Example: "1 — 2 — " trims to
                // "1 — 2 —", the last '—' is the final character and is cut, and the final Trim
                // leaves "1 — 2".
                if (index1 >= 0)
                {
                    if (newItem.Summary.Trim().Substring(index1).Length == 1)
                    {
                        newItem.Summary = newItem.Summary.Remove(index1).Trim();
                    }
                }
                //带出办理页面
                newItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                newItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                newItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                newItem.OperType = DBTool.ToString(dr["操作类型"]);
                // The overtime query only runs for cases that have rows in 工单时限记录表. Otherwise
                // IsOverTime and OverTimeInfo keep their defaults.
                if(DBTool.ToInt(dr["时限记录"]) > 0)
                {
                    List<string> result = EventMethod.OverTimeQuery(newItem.CaseNo, newItem.ActiveName);
                    newItem.IsOverTime = result[0];
                    newItem.OverTimeInfo = result[1];
                }
                newItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                newItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                newItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                newItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                newItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                newItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                newItem.IsReport = DBTool.ToString(dr["是否上报"]);
                newItem.InterfaceConfig = DBTool.ToString(dr["接口配置"]);//增加接口配置的传输标志
                // A new EventManageOper is created for each row, and the read time is looked up
                // for this user at this case and node.
                TelnoDex.EventManageOper EMOper = new TelnoDex.EventManageOper();
                newItem.ReadCaseTime = EMOper.GetReadCaseTime(newItem.CaseNo, newItem.ActiveName, userID);
                lstResult.Add(newItem);
            }
            return lstResult;
        }
        /// <summary>
        /// Appends a 活动名称 IN filter to the GetDoingBoxSql text. That text ends inside its outer
        /// WHERE, so the appended "and" joins that condition.
        /// </summary>
        public static string GetDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "",
            string eventState = "", string flowName = "工程信息管理", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "")
        {
            string sql = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo);
            // The "" check matters: GetDoingBoxSql returns "" when no config matches, and
            // appending a filter to "" would produce text that is not a query.
            if (!string.IsNullOrWhiteSpace(nodeName) && sql != "")
            {
                // Values are split on commas without trimming. "a, b" therefore matches 'a' and '
                // b' with its leading space, and each value has its quotes doubled.
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a=>string.Format("'{0}'",EscapeSql(a)))));
            }
            return sql;
        }
        /// <summary>
        /// Builds the doing-box SQL. It reads event configs, unions the event main tables, joins
        /// the current and previous flow steps, and then filters by state, flow, text, date,
        /// handler and system type. It returns "" if no config row matches.
        /// </summary>
        public static string GetDoingBoxSql(string userID, string sysType = "业务系统", string businessType = "", string operType = "",
            string eventState = "", string flowName = "工程信息管理", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // Passed by ref into every DatabaseHelper schema call. Its contents are never read in
            // this method.
            string eventPhoneColumns = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            // With a flow name, only events linked to those flows through 工单事件流程配置表 are kept.
            // Without one, every config row stays a candidate.
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 "
                                , string.Join(",", flowName.Split(',').Select(a=>string.Format("'{0}'",EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" keeps configs whose 事件权限 lacks ",工程管理", and "工程管理" requires it. Any other
                // sysType adds no filter. The leading comma means the permission has to follow a
                // comma in the stored list.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'",sysType);
                        break;
                    default:
                        break;
                }
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No matching config means there is no table to union, so "" is returned and the
            // callers treat that as an empty result.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            int fieldCount = 0;
            foreach (DataRow row in dt.Rows)
            {
                // fieldCount is the largest number of summary expressions in any config. An empty
                // 摘要字段 still splits into one element, so fieldCount is at least 1 whenever rows
                // exist.
                fieldCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, fieldCount);
            }
            // This column list and the one repeated after each UNION ALL must stay identical in
            // order and count, or the union fails.
            sql = "select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,工程名称,工程地点,工程类型";
            var tablesToAddColoumn = new List<string>(); ;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] summaryFields = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < fieldCount; j++)
                {
                    // Pads each branch to fieldCount columns. Example: configs with "x,y,z" and
                    // "p" give fieldCount 3, and the second branch emits cast(p) as 摘要0, '' as
                    // 摘要1, '' as 摘要2.
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Each summary expression is inserted as SQL. Case-sensitive occurrences
                        // of "datename" are rewritten to "DATE_", and the result is cast to
                        // varchar(500) so every branch has the same type.
                        sql += ", cast(" + Regex.Replace(summaryFields[j], "datename", "DATE_") + " as varchar(500)) as 摘要" + j;
                    }
                }
                // Tables that lack 是否删除 are collected here, because the select list and the final
                // filter both read that column.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref eventPhoneColumns))
                {
                    tablesToAddColoumn.Add(row["事件主表"].ToString());
                }
                // One main table can hold several event kinds, so each branch keeps only the rows
                // of its own config's 事件名称.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                // Breaks on the last row so no dangling "union all" is appended after the final
                // branch.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,工程名称,工程地点,工程类型";
                }
            }

            // Adds the EventSupport field set to the collected tables before the query runs.
            // Building this SQL string can therefore change the schema.
            if (tablesToAddColoumn.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(tablesToAddColoumn.ToArray(), EventSupport.WFJbxxField, EventSupport.WFJbxxFieldType, ref eventPhoneColumns);
            }

            // Adds 工单是否反馈 when it is missing, because the outer select below reads
            // caseJoin.工单是否反馈.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", ref eventPhoneColumns))
            {
                //增加一个字段来表示该工单是否被反馈过；
                string addFieldSql = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(addFieldSql,ref eventPhoneColumns);
            }

            // doing gives the current step. landNow links to that step by ID0, and landPre,
            // reached through PRESTEP, supplies the previous step's 承办意见. The LEFT JOIN keeps
            // steps that have no predecessor. Rows with an empty 事件编号 are excluded.
            sql = string.Format(@"SELECT caseJoin.工单是否反馈, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.前承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID, landPre.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo
            , LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE landNow.ID0 = doing.ID0 AND doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' "
            , sql);
            // The join is wrapped so the filters below can refer to its output columns by bare
            // name.
            sql = string.Format("select * from ({0}) mainTable where 1=1",sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // One search term is matched against the fixed text columns and every summary column
            // 摘要0..fieldCount-1, joined with OR inside one bracket.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%' or 工程类型 like '%{0}%'",
                    eventInfo);
                string summaryStr = "";
                for (int j = 0; j < fieldCount; j++)
                {
                    summaryStr += string.Format(" or 摘要" + j + " like '%{0}%'",
                    eventInfo);
                }
                sql += summaryStr + ")";
            }
            // Both ends are required. dateTo is moved to the next midnight, so a date-only dateTo
            // includes that whole day. A value that fails TryParse becomes DateTime.MinValue, and
            // the dates are formatted with the current culture.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtf = new DateTime();
                DateTime dtt = new DateTime();
                DateTime.TryParse(dateFrom, out dtf);
                DateTime.TryParse(dateTo, out dtt);
                dtt = dtt.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtf.ToString(), dtt.ToString());
            }
            // The handler filter is added only when DBTool.ToInt gives a nonzero ID. A blank or
            // zero userID lists all handlers.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }
            // A null 是否删除 counts as not deleted, so rows in tables that just received the column
            // stay visible.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // These inner joins drop any case whose flow or node has no row in 工单流程节点配置表 or
            // 工单流程配置表.
            sql = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            // The system-type rule is applied a second time, now on the 事件权限 column of the joined
            // result.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统")
                {
                    sql += " and T.事件权限 not like '%,工程管理%'";
                }
                else if (sysType == "工程管理")
                {
                    sql += " and T.事件权限 like '%,工程管理%'";
                }
            }
            return sql;
        }
        /// <summary>
        /// Same as GetDoingBoxSqlByNodeName but built on GetDoingBoxSql2, and the node filter is
        /// appended without checking for empty text.
        /// </summary>
        public static string GetDoingBoxSqlByNodeName2(string userID, string sysType, string businessType = "", string operType = "",
            string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "")
        {
            string sql = GetDoingBoxSql2(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            return sql;
        }
        /// <summary>
        /// A variant of GetDoingBoxSql. It has no 事件ID or 前承办人/承办意见 columns and does not join
        /// LANDFLOWGLOB. It defaults the state to 处理中, and it can split steps by transfer direction
        /// through isHandback.
        /// </summary>
        public static string GetDoingBoxSql2(string userID, string sysType = "业务系统", string businessType = "", 
            string operType = "", string eventState = "", string flowName = "", string eventInfo = "", 
            string dateFrom = "", string dateTo = "", string isHandback = "")
        {
            string eventPhoneColumns = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(@"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({0}) where 1=1 "
                    , string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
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
                        break;
                }
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            int fieldCount = 0;
            foreach (DataRow row in dt.Rows)
            {
                fieldCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, fieldCount);
            }
            // Unlike GetDoingBoxSql, there is no "ID as 事件ID" column here, so the branch column
            // lists differ between the two builders.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,工程名称,工程地点,工程类型";
            var tablesToAddColoumn = new List<string>(); ;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] summaryFields = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < fieldCount; j++)
                {
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql += ", cast(" + Regex.Replace(summaryFields[j],"datename","DATE_") + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!Robot.DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref eventPhoneColumns))
                {
                    tablesToAddColoumn.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,工程名称,工程地点,工程类型";
                }
            }
            if (tablesToAddColoumn.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(tablesToAddColoumn.ToArray(), EventSupport.WFJbxxField, EventSupport.WFJbxxFieldType, ref eventPhoneColumns);
            }

            // Only the current doing step is joined. Rows from this builder carry no 承办意见 or 前承办人
            // and no 工单是否反馈.
            sql = string.Format(@"SELECT eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo WHERE doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' "
                , sql);
            sql = string.Format("select * from ({0}) mainTable where 1=1", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%' or 工程类型 like '%{0}%'",
                    eventInfo);
                string summaryStr = "";
                for (int j = 0; j < fieldCount; j++)
                {
                    summaryStr += string.Format(" or 摘要" + j + " like '%{0}%'",
                    eventInfo);
                }
                sql += summaryStr + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtf = new DateTime();
                DateTime dtt = new DateTime();
                DateTime.TryParse(dateFrom, out dtf);
                DateTime.TryParse(dateTo, out dtt);
                dtt = dtt.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtf.ToString(), dtt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }
            // With no eventState given, only rows in state 处理中 remain. With one given, the IN list
            // is the same as the filter added above.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            else
            {
                sql += string.Format(" and 事件状态 = '处理中' ");
            }
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // A value DBTool.ToInt turns negative keeps steps with 移交方向 below 0. Any other
            // non-blank value keeps 移交方向 at 0 or above.
            if (!string.IsNullOrWhiteSpace(isHandback))
            {
                if (DBTool.ToInt(isHandback) < 0)
                {
                    sql +=" and 移交方向<0";
                }
                else
                {
                    sql +=" and 移交方向>=0";
                }
            }
            // These joins use the same inner-join rule as GetDoingBoxSql, so a node or flow
            // without a config row is dropped.
            sql = string.Format(@"select  T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            //解决stardEventDoingBoxForJM查询路由接口中无操作类型字段
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            return sql;
        }
        #endregion

        #region 概览箱查询

        /// <summary>
        /// Lists cases at their latest step across all handlers. It uses the same count, paging,
        /// summary and error steps as the doing box, but fills CaseNo from 工单编号 and ActiveName from
        /// 节点名称.
        /// </summary>
        public List<ProCaseItem> GetCaseOverviewBoxWithPagingForJM(int pageSize, int pageIndex, string sortFields, string direction, string sysType, 
            string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
            string flowName, string flowNodeName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProCaseItem> lstResult = new List<ProCaseItem>();
            // Returns "" when no event config matches, and the empty list is returned just below.
            string strSQL = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName);
            if (string.IsNullOrEmpty(strSQL))
            {
                return lstResult;
            }
            // If no config matches, strSQL is "" and an empty list is returned above.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(strSQL, ref errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSQL = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, QuoteSortFields(sortFields), beginIndex, endIndex,direction == "desc");
            }
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(strSQL, ref errMsg);
            if (data == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            Dictionary<string, List<string>> dictTemp = new Dictionary<string, List<string>>();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                DataRow dr = data.Rows[i];
                ProCaseItem newItem = new ProCaseItem();
                newItem.CaseNo = DBTool.ToString(dr["工单编号"]);
                newItem.EventCode = DBTool.ToString(dr["事件编号"]);
                newItem.EventName = DBTool.ToString(dr["事件名称"]);

                newItem.工程名称 = DBTool.ToString(dr["工程名称"]);
                newItem.工程地点 = DBTool.ToString(dr["工程地点"]);
                newItem.工程类型 = DBTool.ToString(dr["工程类型"]);
                newItem.IsOver = DBTool.ToString(dr["是否结束"]);

                newItem.EventState = DBTool.ToString(dr["事件状态"]);
                newItem.Station = DBTool.ToString(dr["处理站点"]);

                newItem.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                newItem.ReporterName = DBTool.ToString(dr["上报人名称"]);
                newItem.ReporterDepart = DBTool.ToString(dr["上报人部门"]);

                newItem.XY = DBTool.ToString(dr["坐标位置"]);
                newItem.StepID = DBTool.ToString(dr["ID0"]);
                newItem.FlowName = DBTool.ToString(dr["流程名称"]);
                newItem.FlowID = DBTool.ToString(dr["流程ID"]);
                newItem.ActiveID = DBTool.ToString(dr["活动ID"]);
                
                // No next-node lookup is done for overview rows, so NextNodeID is always "0".
                newItem.NextNodeID = "0";

                newItem.ActiveName = DBTool.ToString(dr["节点名称"]);
                newItem.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                // UnderTakeMan is the user name from the FLOW_USERS left join. It can be empty
                // when no user matches the step's handler ID.
                newItem.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                newItem.Direction = DBTool.ToString(dr["移交方向"]);
                newItem.Opinion = DBTool.ToString(dr["承办意见"]);
                newItem.BusinessType = DBTool.ToString(dr["业务类型"]);

                //通过事件名称获取摘要配置
                List<string> summaryNames = new List<string>();
                if (!dictTemp.ContainsKey(newItem.EventName))
                {
                    summaryNames = EventMethod.GetSummaryFieldName(newItem.BusinessType,newItem.EventName, "");
                    dictTemp.Add(newItem.EventName, summaryNames);
                }
                else
                {
                    summaryNames = dictTemp[newItem.EventName];
                }

                string[] strFields = summaryNames[0].Split(new char[] { ',' });
                //字段对应摘要值
                for (int j = 0; j < strFields.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(data.Rows[i]["摘要" + j].ToString()))
                    {
                        newItem.Summary += data.Rows[i]["摘要" + j].ToString() + " — ";
                        newItem.SummaryDetail += strFields[j] + "：" + data.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }

                //去掉空格
                int index1 = newItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index1 >= 0)
                {
                    if (newItem.SummaryDetail.Trim().Substring(index1).Length == 6)
                    {
                        newItem.SummaryDetail = newItem.SummaryDetail.Remove(index1).Trim();
                    }
                }
                //去掉结尾的符号“—”
                index1 = newItem.Summary.Trim().LastIndexOf('—');
                if (index1 >= 0)
                {
                    if (newItem.Summary.Trim().Substring(index1).Length == 1)
                    {
                        newItem.Summary = newItem.Summary.Remove(index1).Trim();
                    }
                }
                //带出办理页面
                newItem.DoingPage = DBTool.ToString(dr["办理页面"]);
                newItem.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                newItem.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                newItem.OperType = DBTool.ToString(dr["操作类型"]);

                // The overtime lookup runs for every row here, because this query has no 时限记录
                // count to gate it.
                List<string> result = EventMethod.OverTimeQuery(newItem.CaseNo, newItem.ActiveName);
                newItem.IsOverTime = result[0];
                newItem.OverTimeInfo = result[1];
                // The read time is requested with an empty user ID, since the overview is not tied
                // to one handler.
                newItem.ReadCaseTime = new TelnoDex.EventManageOper().GetReadCaseTime(newItem.CaseNo, newItem.ActiveName, "");
                newItem.BusinessCode = DBTool.ToString(dr["业务编码"]);
                newItem.EventMainTable = DBTool.ToString(dr["事件主表"]);
                newItem.FieldGroup = DBTool.ToString(dr["字段集"]);
                newItem.SummaryField = DBTool.ToString(dr["摘要字段"]);
                newItem.EventPurview = DBTool.ToString(dr["事件权限"]);
                newItem.IsCreate = DBTool.ToString(dr["是否发起"]);
                newItem.IsReport = DBTool.ToString(dr["是否上报"]);
                lstResult.Add(newItem);
            }
            return lstResult;
        }
        /// <summary>
        /// Builds the overview SQL. It filters event configs by business type, event name and
        /// system type, unions the main tables, and joins the latest LANDFLOWGLOB step of each case
        /// with its node, user and config tables. It then applies the list filters and returns ""
        /// if no config matches.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
            string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",string flowName = "",string flowNodeName = "")
        {
            string eventPhoneColumns = "";
            // No flow join happens at this stage. flowName is applied only as a final filter on
            // 流程名称.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'",sysType);
                        break;
                    default:
                        break;
                }
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            int fieldCount = 0;
            foreach (DataRow row in dt.Rows)
            {
                fieldCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, fieldCount);
            }
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,工程名称,工程地点,工程类型";
            var tablesToAddColoumn = new List<string>(); ;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] summaryFields = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < fieldCount; j++)
                {
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Unlike the doing-box builders, the summary expression is used as it
                        // stands, with no "datename" rewrite.
                        sql += ", cast(" + summaryFields[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!Robot.DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref eventPhoneColumns))
                {
                    tablesToAddColoumn.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,工程名称,工程地点,工程类型";
                }
            }
            if (tablesToAddColoumn.Count > 0)
            {
                // Only the 是否删除 int column is added here, not the EventSupport field set used by
                // the doing-box builders.
                Robot.DatabaseHelper.Instance.InsertColumn(tablesToAddColoumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref eventPhoneColumns);
            }
            // landNow picks one step per case. Rows qualify when 已办事件 is set with 历史标志 1, or is
            // null with 历史标志 0, and ROW_NUMBER keeps the highest ID0. Example: qualifying steps
            // 10, 11 and 12 leave 12.
            sql = string.Format(@"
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
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            // The join is wrapped so the filters below can use its output column names such as
            // 处理站点 and 节点名称.
            sql = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            sql +=@" where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station takes a comma list. Each value is quoted on its own and none is trimmed.
                sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 工程名称 like '%{0}%' or 工程地点 like '%{0}%' or 工程类型 like '%{0}%'",
                    eventInfo);
                string summaryStr = "";
                for (int j = 0; j < fieldCount; j++)
                {
                    summaryStr += string.Format(" or 摘要" + j + " like '%{0}%'",
                    eventInfo);
                }
                sql += summaryStr + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtf = new DateTime();
                DateTime dtt = new DateTime();
                DateTime.TryParse(dateFrom, out dtf);
                DateTime.TryParse(dateTo, out dtt);
                dtt = dtt.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtf.ToString(), dtt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql +=string.Format(" and 流程名称 in ({0})",string.Join(",",flowName.Split(',').Select(a=>string.Format("'{0}'",EscapeSql(a)))));
            }
            // flowName accepts a comma list, but flowNodeName is compared as one exact value.
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", EscapeSql(flowNodeName));
            }
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value stays inside its '...' literal. For example, a'b
        /// becomes a''b. null stays null, and string.Format renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims each name, drops empty entries, removes one existing pair of
        /// brackets with its "]]" escape, and re-wraps each name in brackets with ']' doubled.
        /// Example: " 上报时间, [a]]b] ," gives "[上报时间],[a]]b]".
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            return string.Join(",", sortFields.Split(',')
                .Select(f => f.Trim())
                .Where(f => f.Length > 0)
                .Select(f =>
                {
                    // Unwrapping first keeps an already bracketed name from being wrapped twice.
                    // "[x]" stays "[x]" and does not become "[[x]]]".
                    if (f.Length > 1 && f.StartsWith("[") && f.EndsWith("]"))
                    {
                        f = f.Substring(1, f.Length - 2).Replace("]]", "]");
                    }
                    return "[" + f.Replace("]", "]]") + "]";
                }));
        }
    }
}
