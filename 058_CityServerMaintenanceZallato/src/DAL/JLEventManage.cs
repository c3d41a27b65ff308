/*
 * Builds and runs SQL Server queries that list leak-detection events for an inbox view, and
 * fetches the feedback records tied to one event. Each paging method first gets two SQL strings: a
 * data query, which may be paged and joined with current handlers, and an unpaged main query used
 * only for the total count. It runs both and turns every row into an EventItemInfo. For each event
 * it adds summary text, a parent-event count and a per-node flow log, each from further queries.
 * The main-query builders read the event configuration first and emit one UNION ALL branch per
 * configured event, so their column list follows the configuration, and they may add a 是否删除 column
 * to tables as a side effect. IsMultEventCommonTable caches one configuration answer in a static
 * field for the life of the process.
 */
using Newtonsoft.Json;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Lawer;
using CityServer.Maintenance.Zallato.DAL;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>检漏事件管理类
    /// 
    /// </summary>
    public class JLEventManage
    {
        /// <summary>
        /// 是否工单公用一个事件表
        /// </summary>
        public static EventMethod.MultEventCommonTable multEventCommonTable;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil. A null value is returned as null, and the callers' string
            // concatenation and string.Format then write it as empty text.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将排序字段列表中的每个字段名用方括号包裹
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            // Splits the list on commas and each entry on dots, strips brackets already present,
            // doubles any closing bracket left inside a name and brackets every part, so "a.b, c"
            // becomes "[a].[b],[c]". Each entry must be a bare column name: "上报时间 desc" would
            // become the single identifier "[上报时间 desc]", so the sort direction has to be passed
            // separately. A null list throws.
            return string.Join(",", sortFields.Split(',').Select(f => string.Join(".",
                f.Trim().Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"))));
        }

        /// <summary> 获取事件列表
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType"></param>
        /// <param name="timeType"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemInfo> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction
            , string userID, string businessType, string eventState, string eventName
            , string eventInfo,string station, string reportDepart, string reporter, string dateFrom, string dateTo
            , string area, string sysType, string timeType, out int totalNum, out string statusCode, out string errMsg)
        {
            // Starts as success. Every failure path below returns null with code 1004, while a
            // query that simply matches no events still returns an empty list with 0000.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItemInfo> events = new List<EventItemInfo>();

            string querySql = "";
            // Paging needs a positive page size, a positive page number and a non-blank sort list;
            // otherwise the unpaged query is built with an empty sort and zero bounds. Example:
            // pageSize 20 and pageNum 3 give bounds 41 and 61.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int pageFromIndex = pageSize * (pageNum - 1) + 1;
                int pageToIndex = pageSize * pageNum + 1;
                querySql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, timeType, dateFrom, dateTo, "", area
                    , sortFields, pageFromIndex, pageToIndex, direction,station); 
            }
            else
            {
                querySql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, timeType, dateFrom, dateTo, "", area
                    , "", 0, 0, "", station);
            }
            // The count query comes from EventMethod.GetEventBoxSqlMain, not from the same-named
            // method in this class. It uses the same filters but no station filter and no paging.
            // An empty result is read as the user having no event configuration to dispatch.
            string SQLMain = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, dateFrom, dateTo, "", area, timeType);
            if (string.IsNullOrWhiteSpace(SQLMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            // Counts all matching rows across every page, so totalNum can be larger than the
            // number of rows this call returns.
            totalNum = DatabaseHelper.Instance.GetRecordCount(SQLMain, out errMsg);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            // Any non-empty error text fails the whole call, even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemInfo evt = new EventItemInfo();
                // Every column read below must exist in the data query's result; a missing column
                // makes the DataRow indexer throw instead of giving an empty value.
                evt.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                evt.EventName = dt.Rows[i]["事件名称"].ToString();
                evt.EventCode = dt.Rows[i]["事件编号"].ToString();
                evt.EventState = dt.Rows[i]["事件状态"].ToString();
                evt.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                evt.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                evt.ReportStation = dt.Rows[i]["上报站点"].ToString();
                evt.DealStation = dt.Rows[i]["处理站点"].ToString();
                evt.DealInfo = dt.Rows[i]["承办人信息"].ToString();

                evt.BizCode = dt.Rows[i]["业务编码"].ToString();
                evt.BusinessType = dt.Rows[i]["业务类型"].ToString();
                evt.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                evt.FieldGroup = dt.Rows[i]["字段集"].ToString();
                evt.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                evt.IsCreate = dt.Rows[i]["是否发起"].ToString();
                evt.IsReport = dt.Rows[i]["是否上报"].ToString();

                // Commas are trimmed from both ends of the update state, so ",x,y," becomes "x,y".
                evt.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                evt.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                evt.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                evt.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                evt.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                evt.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // Coordinates are kept only when they split into exactly two comma-separated
                // parts. "1,2" stays, while "1,2,3" or a value without a comma is cleared to an
                // empty string.
                if (evt.XY.Split(',').Length != 2)
                {
                    evt.XY = "";
                }
                // The first string from GetSummaryFieldName is split into display names, and name
                // j is paired with query column 摘要j, so the order of names must match the order in
                // which the query built its 摘要 columns. Split never returns an empty array, so at
                // least 摘要0 is always read.
                string[] summaryFields = EventMethod.GetSummaryFieldName(evt.BusinessType, evt.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryFields.Length; j++)
                {
                    // Summary collects the raw values followed by commas. SummaryDetail collects
                    // "name：value" pairs, each followed by the six-character entity &emsp;.
                    evt.Summary += dt.Rows[i]["摘要" + j] + ",";
                    evt.SummaryDetail += summaryFields[j] + "：" + dt.Rows[i]["摘要" + j] + "&emsp;";
                }
                evt.Summary = evt.Summary.Trim(',');
                // Removes only the final separator. For "A：x&emsp;B：y&emsp;" the last '&' starts a
                // six-character tail, so the text is cut there and becomes "A：x&emsp;B：y". The
                // length check keeps a value whose own '&' happens to come last.
                int index = evt.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && evt.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    evt.SummaryDetail = evt.SummaryDetail.Remove(index).Trim();
                }// 最后的&emsp;需要去掉

                evt.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                evt.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                evt.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);

                // RelateParentEvent holds the count as text: "0" when no link row names this event
                // as a child, "2" when two do.
                evt.RelateParentEvent = DBTool.ToString(GetParentEvent(evt.EventCode, evt.EventName));



                // The CTE gathers the history rows of every work order of this event whose 是否结束 is
                // not '2'. It adds the handler's name, the names of the handler's groups with 类型
                // 1, and the node name. The outer select keeps, for each node name, the row with
                // the highest ID0 and orders the result by ID0, so each node shows its latest
                // handling. A handler in several such groups gives several rows with the same ID0,
                // and all of them pass the MAX filter.
                string sql = @" with temp as (select A.ID0,A.办结时间,A.移交方向,B.名称 as 承办人,groups.名称 as 承办人部门,C.节点名称 from LANDFLOWGLOB A 
                         join flow_users B on A.承办人ID = B.用户ID
                         join FLOW_USER_ROLE roles on roles.用户ID=B.用户ID
                         join FLOW_GROUPS groups on groups.机构ID=roles.机构ID and 类型=1
                         join FLOWNODE C on A.活动ID = C.活动ID 
                          where A.案件编号 in 
                         ( select 工单编号  FROM [工单流程状态表]  
                         where 事件编号 = '" + EscapeSql(evt.EventCode) + @"' and 是否结束!='2'))                 
                select * from temp where temp.ID0 in (select MAX(temp.ID0) from temp group by temp.节点名称) order by temp.ID0 asc ";
                DataTable dtFlow = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
                string log = "";
                var index1 = 0;
                // Each row becomes one "node,handler,department,finish time,transfer direction;"
                // entry, and an empty finish time is written as 进行中. Example: rows for 接单 and 检漏执行
                // give "接单,p1,d1,进行中,-1;检漏执行,p2,d2,进行中,1;".
                for (int j = 0; j < dtFlow.Rows.Count; j++)
                {
                    var node = DBTool.ToString(dtFlow.Rows[j]["节点名称"]);
                    var person = DBTool.ToString(dtFlow.Rows[j]["承办人"]);
                    var personPart = DBTool.ToString(dtFlow.Rows[j]["承办人部门"]);
                    var time = DBTool.ToString(dtFlow.Rows[j]["办结时间"]) == "" ? "进行中" : DBTool.ToString(dtFlow.Rows[j]["办结时间"]);
                    var flowDirection = DBTool.ToString(dtFlow.Rows[j]["移交方向"]);
                    log = log + node + "," + person + "," + personPart + "," + time + "," + flowDirection + ";";

                    // The flag is set when any 接单 node is still in progress with transfer
                    // direction -1. Once set, it is never cleared for this event.
                    if (flowDirection == "-1" && node == "接单" && time == "进行中")
                    {
                        index1 = 1;
                    }
                }
                var dataa = new List<string>();
                // With the flag set, every entry whose node is 检漏执行 is dropped. For the example
                // above, the split yields the 接单 entry, the 检漏执行 entry and a trailing empty
                // string. The empty string passes the check, and Trim(';') after the join removes
                // the separator it leaves, so flowLog is "接单,p1,d1,进行中,-1".
                if (index1 == 1)
                {
                    string[] logStrArr = log.Split(';');
                    for (int j = 0; j < logStrArr.Length; j++)
                    {
                        if (logStrArr[j].Split(',')[0] != "检漏执行")
                        {
                            dataa.Add(logStrArr[j]);
                        }
                    }
                    evt.flowLog = string.Join(";", dataa).Trim(';');
                }
                else
                {
                    // Without the flag the log is kept whole, minus its last ';'. An event with no
                    // history rows gets an empty flowLog.
                    evt.flowLog = log.Trim(';');
                }

                events.Add(evt);
            }
            // Restated so that a successful return always carries 0000 and an empty message.
            statusCode = "0000";
            errMsg = "";
            return events;
        }

        /// <summary>
        /// 判断该事件是否有关联的父事件
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public int GetParentEvent(string eventCode,string eventName)
        {
            // Counts link rows that name this event as a child by both name and code, with both
            // values quote-escaped inside the literals.
            string sql = string.Format(@"select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'", EscapeSql(eventName), EscapeSql(eventCode));
            object dt = DatabaseHelper.Instance.ExecuteScalar(sql);
            int count = 0;
            // A scalar that does not parse as an integer leaves count at 0, so such a value yields
            // 0 instead of an exception.
            int.TryParse(dt.ToString(), out count);
            return count;
        }
        /// <summary>  拼接主表主体部分的查询语句
        /// 
        /// </summary>
        public static string GetEventBoxSqlMain(string userID
            , string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = ""
            , string eventInfo = "", string reportDepart = "", string reporter = ""
            , string dateFrom = "", string dateTo = "", string excludeStates = "", string area = ""
            , string timeType = "")
        {
            // 获取全权调度部门下发起的状态
            string sql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 ";
            // The first query finds event configurations (t3) that may be raised and reported and
            // that belong to an active flow (流程状态 = 1) whose node of type 1 carries role purview.
            // With a user id, the join keeps purview rows whose 机构ID is one of that user's
            // organisations or equals 1, so purview on organisation 1 passes for every user.
            // Without a user id, no user restriction applies.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += " join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID='" + EscapeSql(userID) + "') or purview.机构ID=1) ";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list such as "a,b" becomes t3.业务类型 in ('a','b').
                sql = string.Concat(sql, " and t3.业务类型 in (", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))), ") ");
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude events whose 事件权限 contains ",工程管理". Any other value,
                // 工程管理 included, keeps only events whose 事件权限 contains the comma-prefixed value.
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            var dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No visible configuration yields an empty string, which the paging methods report as
            // missing permission (1004).
            if (dt1.Rows.Count < 1)
            {
                return "";
            }

            // Every UNION ALL branch must expose the same columns, so all branches pad their
            // summary columns to the largest count found. Example: summaries "A,B" and "C" give 2,
            // and the second branch outputs C as 摘要0 and '' as 摘要1. A blank 摘要字段 still splits into
            // one entry, so the count is at least 1.
            int maxSummaryFieldCount = 0;
            foreach (DataRow row in dt1.Rows)
            {
                //取所有事件中最多的摘要字段数
                maxSummaryFieldCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummaryFieldCount);
            }

            // {0} is filled per branch with the 路径位置, 区域位置 and 工单号 columns, or with empty
            // placeholders for the ones a table lacks.
            string sqlTmp = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";//事件上报 状态
            List<string> deleteField = new List<string>();
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow row = dt1.Rows[i];
                string[] arrField = row["摘要字段"].ToString().Split(',');
                // Matches the configured fields of the event's main table against
                // information_schema.columns to learn each summary field's DATA_TYPE. A field
                // missing from either the table or the field configuration is absent from dt2.
                sql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                if (arrField.Length > 0)
                {
                    sql += string.Format(" and 字段名 in ({0})", string.Join(",", arrField.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql);
                for (int j = 0; j < maxSummaryFieldCount; j++)
                {
                    bool success = false;
                    // Positions beyond this event's list, blank names and names without a dt2
                    // match all become ''. datetime and date values are converted with style 20,
                    // the yyyy-mm-dd hh:mi:ss form, and other types plainly to varchar(500). Every
                    // 摘要 column is therefore text and can be matched with LIKE in the keyword
                    // filter below.
                    if (arrField.Length <= j || string.Equals(arrField[j], ""))
                    {
                        sqlTmp += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dt2.Rows.Count; k++)
                        {
                            if (dt2.Rows[k]["字段名"].ToString().Equals(arrField[j]))
                            {
                                if (dt2.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dt2.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sqlTmp += ", convert(varchar(500)," + arrField[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sqlTmp += ", convert(varchar(500)," + arrField[j] + ") as 摘要" + j;
                                }
                                success = true;
                                break;
                            }
                        }
                        if (!success)
                        {
                            sqlTmp += ",'' as 摘要" + j;
                        }
                    }
                }
                string error = "";
                string columnType = "";
                string otherFields = "";
                // Probes the main table for each optional column. Present columns are selected by
                // name and absent ones as '' with the same alias, so every branch keeps the same
                // column count and names.
                foreach (var column in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), column, out error))
                    {
                        otherFields = otherFields + "," + column;
                    }
                    else
                    {
                        otherFields = otherFields + ",'' as " + column;
                    }
                }
                // string.Format runs over the whole accumulated text. Earlier branches already had
                // their {0} replaced, so only the newest branch's placeholder is filled, and this
                // must happen before the next branch with a fresh {0} is appended.
                sqlTmp = string.Format(sqlTmp, otherFields);
                // Tables lacking 是否删除 are collected, and the column is added after the loop,
                // because every branch selects 是否删除 and the final filter tests it.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out columnType))
                {
                    deleteField.Add(row["事件主表"].ToString());
                }
                // Each branch reads only its own event's rows, since several events can share one
                // main table.
                sqlTmp += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                // The area filter applies only to events that list 所属区域 among their summary
                // fields. The value 空 selects rows whose area is null or has zero length.
                if (!string.IsNullOrEmpty(area) && arrField.Contains("所属区域"))
                {
                    if (area == "空")
                    {
                        sqlTmp += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    }
                    else
                    {
                        sqlTmp += " AND 所属区域='" + EscapeSql(area) + "'";
                    }
                }
                // Stops after the last configuration so no dangling "union all" is left.
                if (i + 1 >= dt1.Rows.Count)
                {
                    break;
                }
                sqlTmp += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }
            // Adds an int 是否删除 column to every collected table, so building this query can change
            // table schemas.
            if (deleteField.Count > 0)
            {
                string columnName = "";
                DatabaseHelper.Instance.InsertColumn(deleteField.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref columnName);
            }

            string relationOfOtherEvent = "'' as 关联事件,'' as 关联字段集";
            // dt1 holds t3.*, so its columns mirror 工单事件配置表. The relation columns are selected
            // only when that table has 关联事件; otherwise empty placeholders keep both column names
            // present for the row readers.
            if (dt1.Columns.Contains("关联事件"))
            {
                relationOfOtherEvent = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the union as T and joins the configuration again by event name, attaching
            // business code, type, main table, field sets and flags to each row.
            sqlTmp = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + relationOfOtherEvent + @" 
                from (" + sqlTmp + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";

            if (!string.IsNullOrWhiteSpace(userID))
            {
                // The user's stations arrive as a comma string, and each becomes a LIKE on T.处理站点
                // joined with OR. For example ",s1,s2," gives (T.处理站点 like '%s1%' or T.处理站点 like
                // '%s2%'). A user with no station gets 1=0 and sees no events.
                string[] stations = FlowMethod.GetUserStationByUserID(userID).TrimStart(',').TrimEnd(',').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> likeStations = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    likeStations.Add(" T.处理站点" + string.Format(" like '%{0}%' ", stations[i]));
                }
                if (likeStations.Count == 0)
                {
                    likeStations.Add(" 1=0 ");
                }
                sqlTmp += "and (" + string.Join("or", likeStations) + ")";
            }
            // Like businessType, a comma list of states becomes an IN list of quote-escaped
            // literals.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlTmp += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // The trimmed keyword is matched as a substring of the event code, reporter name,
            // reporter department and every 摘要 column. Date summaries are matched in their
            // style-20 text form.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string filter = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                for (int i = 0; i < maxSummaryFieldCount; i++)
                {
                    filter = filter + " or 摘要" + i + " like '%{0}%'";
                }
                filter += ")";
                sqlTmp += string.Format(filter, EscapeSql(eventInfo));
            }
            // Event names form an IN list; reporter department and reporter name further down are
            // exact matches.
            if (!string.IsNullOrEmpty(eventName))
            {
                sqlTmp += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sqlTmp += string.Format(" and T.上报人部门 = '{0}'", EscapeSql(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlTmp += string.Format(" and T.上报人名称 = '{0}'", EscapeSql(reporter));
            }
            // States to exclude become a NOT IN list; both paging methods pass an empty value
            // here.
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                sqlTmp += string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // Both bounds are required, and one alone applies no date filter. An unparsable
            // dateFrom leaves DateTime's default value, so the lower bound admits everything. Only
            // the exact value 上报时间 filters on report time; any other timeType, including an empty
            // one, filters on 更新时间. Both bounds are inclusive and written with DateTime.ToString.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime to = (DateTime)ToolMethod.GetRightDateTo(dateTo);
                if (timeType == "上报时间")
                {
                    sqlTmp += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", from.ToString(), to.ToString());
                }
                else
                {
                    sqlTmp += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", from.ToString(), to.ToString());
                }
            }
            // Rows flagged 1 are hidden. A null flag counts as not deleted, which also covers a
            // column that was just added.
            sqlTmp += " and (T.是否删除 is null or T.是否删除 <> 1)";

            // 删除标记
            return sqlTmp;
        }


        /// <summary>获取检漏反馈表单
        ///  
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="projectNo">项目编号</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="type">类型：DisplayField(列表)/SearchField(编辑)/UpdateField(反馈执行)</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetJLFeedbackTableList(string bizName, string caseNo, string projectNo, string eventCode, string type, out string statusCode, out string errMsg, bool onlyEmptyEvent = false)
        {
            // Returns null with 2001 when the business name or event code is blank, the field set
            // or feedback table is not configured, or the final query fails. It returns 2002 when
            // the event has no related events. An empty list with 0000 means there was nothing to
            // show.
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }
            var result = new List<string>();

            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "2001";
                errMsg = "EX2001：事件编号不能为空,请检查";
                return null;
            }

            #region 设备检漏维修工单表、设备巡检工单表、设备保养工单表


            // 1.得到字段集
            string sqlCfg = string.Format("select TOP 1 [{0}] from 设备养护反馈配置表 where 业务名称 = '{1}'", (type ?? "").Replace("]", "]]"), EscapeSql(bizName));
            // The column read from 设备养护反馈配置表 is the one named by type, bracketed with ']' doubled,
            // so a null type asks for the empty name []. Commas are trimmed from both ends of the
            // field set.
            string fields = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlCfg)).Trim(',');
            if (string.IsNullOrWhiteSpace(fields))
            {
                statusCode = "2001";
                errMsg = "EX2001：未查询到[" + bizName + "]展示列表字段集，请用工具重新配置";
                return null;
            }

            // 2.查询反馈表
            sqlCfg = string.Format("select TOP 1 设备反馈表 from 设备养护反馈配置表 where 业务名称 = '{0}'", EscapeSql(bizName));// 设备检漏工单表名 
            // The same configuration table, filtered by the same business name, gives the feedback
            // table name.
            var feedbackTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlCfg));
            if (string.IsNullOrWhiteSpace(feedbackTableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：未能查询到对应的反馈信息表，请检查";
                return null;
            }
            //添加是否删除字段            
            if (!DatabaseHelper.Instance.ExistColumn(feedbackTableName, "是否删除", out errMsg))
            {
                // The column is added here because the final query filters on T1.是否删除. This call
                // and the ExistColumn checks write into errMsg, but only the checks after the
                // related-event and final queries read it.
                string[] feedbackTabs = new string[1];
                feedbackTabs[0] = feedbackTableName;
                string[] columns = new string[1];
                columns[0] = "是否删除";
                string[] columnTypes = new string[1];
                columnTypes[0] = "int";
                DatabaseHelper.Instance.InsertColumn(feedbackTabs, columns, columnTypes, ref errMsg);
            }

            // 3.查询[设备养护反馈配置表]表中对应要显示的字段
            string sql = @"select  [字段名] ,[别名] from [工单表字段配置表]
                                 where [表名]='" + feedbackTableName + @"'";
            // Alias rows configured for the feedback table. When there are none, an empty list is
            // returned with status 0000.
            DataTable dtAlias = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtAlias == null || dtAlias.Rows.Count == 0)
            {
                return result;
            }

            if (string.IsNullOrWhiteSpace(fields)) // for patrol
            {
                List<string> displayField = new List<string>();
                foreach (DataRow row in dtAlias.Rows)
                {
                    displayField.Add(DBTool.ToString(row["字段名"]));
                }
                fields = string.Join(",", displayField);
            }
            if (string.IsNullOrWhiteSpace(fields))
            {
                return result;
            }
            // Each field becomes "field as [alias]" when exactly one alias row matches, and stays
            // bare otherwise; duplicates are dropped. Example: "ID,F1" with alias A1 for F1 gives
            // "ID,F1 as [A1]", then "T1.ID,T1.F1 as [A1]" after the prefix.
            List<string> arrFields = fields.Split(',').ToList();
            List<string> derviedFields = new List<string>();//别名
            foreach (string field in arrFields)
            {
                DataRow[] aliasrows = dtAlias.Select("字段名='" + field + "'");
                if (aliasrows != null && aliasrows.Length == 1)
                {
                    string alias = DBTool.ToString(aliasrows[0]["别名"]);
                    var appendField = field + " as [" + alias + "]";
                    if (!derviedFields.Contains(appendField))
                    {
                        derviedFields.Add(appendField);
                    }
                }
                else
                {
                    if (!derviedFields.Contains(field))
                    {
                        derviedFields.Add(field);
                    }
                }
            }
            List<string> derviedFields2 = new List<string>();
            foreach (var item in derviedFields)
            {
                derviedFields2.Add("T1." + item);
            }


            fields = string.Join(",", derviedFields2);

            // For 检漏维修工单表, the work-order state is taken from 工单流程状态表.活动名称 through a left join on
            // 工单编号, as 工单状态. Rows without a state row keep a null state.
            if (feedbackTableName == "检漏维修工单表")
            {
                // 如果有id,给主表的id补上 T1
                if ((","+fields+",").Contains(",ID,"))
                {
                    // T1.ID is put in front unless the field list already holds an entry equal to
                    // ID.
                    sql = string.Format("select {0},a.活动名称 as 工单状态 from {1} T1", fields, feedbackTableName);
                }
                else {
                    sql = string.Format("select T1.ID,{0},a.活动名称 as 工单状态 from {1} T1", fields, feedbackTableName);
                }
                
                sql += " left join 工单流程状态表 as a on  a.工单编号 = T1.工单编号 ";
            }
            else
            {
                if ((","+fields+",").Contains(",ID,"))
                {
                    sql = string.Format("select {0} from {1} T1", fields, feedbackTableName);
                }
                else
                {
                    sql = string.Format("select T1.ID,{0} from {1} T1", fields, feedbackTableName);
                }
                
            }

            sql += " where 1=1 ";
            // Newest first: sorted descending by 上报时间 if the table has it, else by 整改时间, else by
            // ID.
            string sortline = "T1.ID";
            if (DatabaseHelper.Instance.ExistColumn(feedbackTableName, "上报时间", out errMsg))
            {
                sortline = "T1.上报时间";
            }
            else if (DatabaseHelper.Instance.ExistColumn(feedbackTableName, "整改时间", out errMsg))
            {
                sortline = "T1.整改时间";
            }

            // Hides feedback rows flagged as deleted, treating null as not deleted.
            sql += " and (T1.是否删除 <>1 or T1.是否删除 is null)";//过滤已被删除的数





            // The related events are the ones linked, through 工单事件工单关联表.任务编号, to this event's work
            // orders in 工单流程状态表. Their codes form the IN list that filters feedback rows by 事件编号.
            string sqlRelateEvent = "select b.事件编号 from 工单流程状态表 as a left join 工单事件工单关联表 as b on a.工单编号 = b.任务编号 where a.事件编号 = '" + EscapeSql(eventCode) + "'";
            DataTable dtRelate = DatabaseHelper.Instance.ExecuteDataTable(sqlRelateEvent, out errMsg);
            if (dtRelate == null || dtRelate.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2002";
                errMsg = "EX2002:关联编号不存在，请检查流程" + errMsg;
                return null;
            }
            // Example: codes E1 and E2 give " and 事件编号 in ( 'E1','E2' )", with the trailing comma
            // trimmed before the bracket closes.
            sql += " and 事件编号 in ( ";
            foreach (DataRow row in dtRelate.Rows)
            {
                sql += "'" + DBTool.ToString(row["事件编号"]) + "',";
            }
            sql = sql.TrimEnd(',');
            sql += " )";

            sql += string.Format(" order by {0} desc", sortline);
            var dtRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);//检漏维修工单
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            // The table is turned into JSON by Robot.ConvertToJson. The text "]" is treated as no
            // rows and leaves the list empty; otherwise the list carries this one JSON string.
            var feedback = Robot.ConvertToJson.ToJson(dtRes);

            if (feedback == "]")
            {
                feedback = "";
            }
            else 
            {
                result.Add(feedback);
            }
            #endregion

            return result;
        }
        /// <summary>工单事件SQL语句拼接
        /// 
        /// </summary>
        /// <param name="userID">用户ID Int</param>
        /// <param name="sysType">业务系统0/巡检系统1/工程项目管理系统2</param>
        /// <param name="timeType">起止时间类型：上报时间(默认)/更新时间</param>
        /// <returns></returns>
        public static string GetEventBoxSqlOfWJ(string userID, string sysType = "业务系统", string businessType = ""
            , string eventState = "", string eventName = ""
            , string eventInfo = "", string reportDepart = "", string reporter = ""
            , string timeType = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = ""
            , string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string station = "")
        {
            // The main query is filtered by station substring, optionally paged, and then joined
            // with the names of current handlers.
            string sql = GetEventBoxSqlMainOfWJ(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, excludeStates, area, timeType);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + " and T.处理站点 like '%" + EscapeSql(station) + "%'";
            }
            // Paging puts stuck events first: sortFields "上报时间" becomes "isnull(是否置顶,0)
            // desc,[上报时间]". GetPagedQuerySql2 gets a descending flag only for the exact value
            // "desc".
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = "isnull(是否置顶,0) desc," + QuoteSortFields(sortFields);
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            // The handler subquery uses FOR XML PATH('') to concatenate text. For each event and
            // flow name, it joins with spaces the 承办人 of open work orders (是否结束 = 0) found in
            // FLOWDOINGCASE. It then joins an event's per-flow parts as "流程名称： 承办人； ", so flows F1
            // with u1 and u2 and F2 with u3 give "F1： u1 u2； F2： u3； ". Events without open
            // handlers get null, and the value is returned twice, the second time as 处理人信息.
            sql = string.Format("select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号 ", sql, @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ");
            // The ordering is applied again on the outer select, since rows of a joined subquery
            // carry no guaranteed order. The direction word attaches to the last sort field only,
            // as in "isnull(是否置顶,0) desc,[上报时间] desc". Here it is matched case-insensitively after
            // trimming, and anything other than desc gives asc.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sql += " order by " + sortFields + " " + (string.Equals((direction ?? "").Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc");
            }
            return sql;
        }


        /// <summary> 拼接主表主体部分的查询语句
        /// 
        /// </summary>
        public static string GetEventBoxSqlMainOfWJ(string userID
            , string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = ""
            , string eventInfo = "", string reportDepart = "", string reporter = ""
            , string dateFrom = "", string dateTo = "", string excludeStates = "", string area = ""
            , string timeType = "")
        {
            // 获取全权调度部门下发起的状态
            string sql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 ";
            // Same configuration lookup and the same user, business-type and system filters as
            // GetEventBoxSqlMain. This builder differs in the per-branch event-name filter and in
            // the joined 工单编号 further down.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += " join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID='" + EscapeSql(userID) + "') or purview.机构ID=1) ";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = string.Concat(sql, " and t3.业务类型 in (", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))), ") ");
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            var dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // An empty configuration result gives an empty string, which GetEventBoxWithPagingOfWJ
            // reports as missing permission.
            if (dt1.Rows.Count < 1)
            {
                return "";
            }

            // Same padding rule: every branch emits 摘要0 up to one less than the largest summary
            // count found in any configuration.
            int maxSummaryFieldCount = 0;
            foreach (DataRow row in dt1.Rows)
            {
                //取所有事件中最多的摘要字段数
                maxSummaryFieldCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummaryFieldCount);
            }

            string sqlTmp = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";//事件上报 状态
            List<string> deleteField = new List<string>();
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow row = dt1.Rows[i];
                string[] arrField = row["摘要字段"].ToString().Split(',');
                sql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                if (arrField.Length > 0)
                {
                    sql += string.Format(" and 字段名 in ({0})", string.Join(",", arrField.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Same per-position choice as above: '' for missing or unmatched fields, style-20
                // text for date types, varchar(500) for the rest.
                for (int j = 0; j < maxSummaryFieldCount; j++)
                {
                    bool success = false;
                    if (arrField.Length <= j || string.Equals(arrField[j], ""))
                    {
                        sqlTmp += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dt2.Rows.Count; k++)
                        {
                            if (dt2.Rows[k]["字段名"].ToString().Equals(arrField[j]))
                            {
                                if (dt2.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dt2.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sqlTmp += ", convert(varchar(500)," + arrField[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sqlTmp += ", convert(varchar(500)," + arrField[j] + ") as 摘要" + j;
                                }
                                success = true;
                                break;
                            }
                        }
                        if (!success)
                        {
                            sqlTmp += ",'' as 摘要" + j;
                        }
                    }
                }
                string error = "";
                string columnType = "";
                string otherFields = "";
                foreach (var column in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), column, out error))
                    {
                        otherFields = otherFields + "," + column;
                    }
                    else
                    {
                        otherFields = otherFields + ",'' as " + column;
                    }
                }
                // Fills only the newest branch's {0}, before the next branch and its placeholder
                // are appended.
                sqlTmp = string.Format(sqlTmp, otherFields);
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out columnType))
                {
                    deleteField.Add(row["事件主表"].ToString());
                }
                // Each branch starts with where 1=1 so later conditions can all be appended with
                // and.
                sqlTmp += " from " + row["事件主表"].ToString() + " where 1=1 ";//where 1=1
                // The event-name filter is added only when some main table serves more than one
                // event. When no table does, a branch reads its whole main table.
                if (IsMultEventCommonTable())
                {
                    sqlTmp += " and 事件名称 = '" + row["事件名称"].ToString() + "'";
                }
                if (!string.IsNullOrEmpty(area) && arrField.Contains("所属区域"))
                {
                    if (area == "空")
                    {
                        sqlTmp += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    }
                    else
                    {
                        sqlTmp += " AND 所属区域='" + EscapeSql(area) + "'";
                    }
                }
                // Stops after the last configuration so no dangling "union all" is left.
                if (i + 1 >= dt1.Rows.Count)
                {
                    break;
                }
                sqlTmp += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }
            // Adds an int 是否删除 column to every collected table before the query that selects it is
            // run.
            if (deleteField.Count > 0)
            {
                string columnName = "";
                DatabaseHelper.Instance.InsertColumn(deleteField.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref columnName);
            }

            string relationOfOtherEvent = "'' as 关联事件,'' as 关联字段集";
            if (dt1.Columns.Contains("关联事件"))
            {
                relationOfOtherEvent = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Besides the configuration columns, this wrapper left joins 工单流程状态表 on 事件编号 to expose
            // 工单编号. An event with several work-order rows appears once per row, and an event with
            // none keeps a null 工单编号.
            sqlTmp = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + relationOfOtherEvent + @",工单流程状态表.工单编号 
                from (" + sqlTmp + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称 left join 工单流程状态表 on T.事件编号=工单流程状态表.事件编号               
                where 1=1 ";

            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Same station rule as above: one LIKE per station joined with OR, and 1=0 for a
                // user without stations.
                string[] stations = FlowMethod.GetUserStationByUserID(userID).TrimStart(',').TrimEnd(',').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> likeStations = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    likeStations.Add(" T.处理站点" + string.Format(" like '%{0}%' ", stations[i]));
                }
                if (likeStations.Count == 0)
                {
                    likeStations.Add(" 1=0 ");
                }
                sqlTmp += "and (" + string.Join("or", likeStations) + ")";
            }
            // States, names, department, reporter and exclusions are filtered exactly as in
            // GetEventBoxSqlMain.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlTmp += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // The keyword search here also covers 工单编号 from the joined work-order table, besides
            // code, reporter, department and every 摘要 column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string filter = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%' or 工单流程状态表.工单编号 like '%{0}%' ";
                for (int i = 0; i < maxSummaryFieldCount; i++)
                {
                    filter = filter + " or 摘要" + i + " like '%{0}%'";
                }
                filter += ")";
                sqlTmp += string.Format(filter, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sqlTmp += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sqlTmp += string.Format(" and T.上报人部门 = '{0}'", EscapeSql(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlTmp += string.Format(" and T.上报人名称 = '{0}'", EscapeSql(reporter));
            }
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                sqlTmp += string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // Both bounds are needed. An unparsable dateFrom falls back to the default DateTime,
            // and only the exact timeType 上报时间 filters on report time.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime to = (DateTime)ToolMethod.GetRightDateTo(dateTo);
                if (timeType == "上报时间")
                {
                    sqlTmp += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", from.ToString(), to.ToString());
                }
                else
                {
                    sqlTmp += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", from.ToString(), to.ToString());
                }
            }
            // Rows flagged 1 are hidden, and a null flag counts as not deleted.
            sqlTmp += " and (T.是否删除 is null or T.是否删除 <> 1)";

            // 删除标记
            return sqlTmp;
        }

        /// <summary>
        /// 是否多个事件拥有相同的事件主表
        /// </summary>
        /// <returns></returns>
        public static bool IsMultEventCommonTable()
        {
            // Fills the static multEventCommonTable on the first call and returns the cached
            // answer afterwards, so changes made later to 工单事件配置表 in the same process are not
            // seen. The answer is true when at least one 事件主表 value is listed for more than one
            // 事件名称.
            if (multEventCommonTable == null)
            {
                multEventCommonTable = new EventMethod.MultEventCommonTable();
                string sqlIsMultEventCommonTable = @"select count(*) from 
                            (select [事件主表],count([事件名称]) eventcount from [工单事件配置表] group by [事件主表])t 
                           where t.eventcount>1";
                multEventCommonTable.b_MultEventCommonTable = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlIsMultEventCommonTable)) > 0;
                return multEventCommonTable.b_MultEventCommonTable;
            }
            else
            {
                return multEventCommonTable.b_MultEventCommonTable;
            }
        }

        #region 获取流程列表
        /// <summary> 获取事件列表（未预警）
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="area"></param>
        /// <param name="sysType"></param>
        /// <param name="timeType"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemInfo> GetEventBoxWithPagingOfWJ(int pageSize, int pageNum, string sortFields, string direction
            , string userID, string businessType, string eventState, string eventName
            , string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo
            , string area, string sysType, string timeType, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as GetEventBoxWithPaging, but the data query and the count query both come
            // from this class's WJ builders, so the handler join, station filter and paging are
            // those of GetEventBoxSqlOfWJ.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItemInfo> events = new List<EventItemInfo>();

            string querySql = "";
            // Bounds follow the same formula. Example: pageSize 10 and pageNum 1 give 1 and 11.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int pageFromIndex = pageSize * (pageNum - 1) + 1;
                int pageToIndex = pageSize * pageNum + 1;
                querySql = GetEventBoxSqlOfWJ(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, timeType, dateFrom, dateTo, "", area
                    , sortFields, pageFromIndex, pageToIndex, direction, station);
            }
            else
            {
                querySql = GetEventBoxSqlOfWJ(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, timeType, dateFrom, dateTo, "", area
                    , "", 0, 0, "", station);
            }
            string SQLMain = GetEventBoxSqlMainOfWJ(userID, sysType, businessType, eventState, eventName, eventInfo
                    , reportDepart, reporter, dateFrom, dateTo, "", area, timeType);
            // An empty main query means no visible event configuration and is reported as missing
            // permission.
            if (string.IsNullOrWhiteSpace(SQLMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            // 事件数量
            totalNum = DatabaseHelper.Instance.GetRecordCount(SQLMain, out errMsg);

            // 事件详细信息
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            // Any non-empty error text after the data query fails the call, even when a table came
            // back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemInfo evt = new EventItemInfo();
                evt.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                evt.EventName = dt.Rows[i]["事件名称"].ToString();
                evt.EventCode = dt.Rows[i]["事件编号"].ToString();
                evt.EventState = dt.Rows[i]["事件状态"].ToString();
                evt.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                evt.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                evt.ReportStation = dt.Rows[i]["上报站点"].ToString();
                evt.DealStation = dt.Rows[i]["处理站点"].ToString();
                // Events without open handlers carry a null 承办人信息 from the left join, and
                // DBNull.ToString turns it into an empty string.
                evt.DealInfo = dt.Rows[i]["承办人信息"].ToString();

                evt.BizCode = dt.Rows[i]["业务编码"].ToString();
                evt.BusinessType = dt.Rows[i]["业务类型"].ToString();
                evt.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                evt.FieldGroup = dt.Rows[i]["字段集"].ToString();
                evt.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                evt.IsCreate = dt.Rows[i]["是否发起"].ToString();
                evt.IsReport = dt.Rows[i]["是否上报"].ToString();

                evt.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                evt.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                evt.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                evt.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                evt.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                evt.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // Coordinates are kept only when they split into exactly two comma-separated
                // parts.
                if (evt.XY.Split(',').Length != 2)
                {
                    evt.XY = "";
                }
                // Display name j pairs with query column 摘要j, and each pair is followed by &emsp;
                // in SummaryDetail.
                string[] summaryFields = EventMethod.GetSummaryFieldName(evt.BusinessType, evt.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryFields.Length; j++)
                {
                    evt.Summary += dt.Rows[i]["摘要" + j] + ",";
                    evt.SummaryDetail += summaryFields[j] + "：" + dt.Rows[i]["摘要" + j] + "&emsp;";
                }
                evt.Summary = evt.Summary.Trim(',');
                // Removes the trailing six-character &emsp; separator, as in
                // GetEventBoxWithPaging.
                int index = evt.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && evt.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    evt.SummaryDetail = evt.SummaryDetail.Remove(index).Trim();
                }// 最后的&emsp;需要去掉

                evt.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                evt.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                evt.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);

                // 是否含上级事件
                evt.RelateParentEvent = DBTool.ToString(GetParentEvent(evt.EventCode, evt.EventName));



                // Same history query: the latest row per node name across this event's work orders
                // whose 是否结束 is not '2', ordered by ID0.
                string sql = @" with temp as (select A.ID0,A.办结时间,A.移交方向,B.名称 as 承办人,groups.名称 as 承办人部门,C.节点名称 from LANDFLOWGLOB A 
                         join flow_users B on A.承办人ID = B.用户ID
                         join FLOW_USER_ROLE roles on roles.用户ID=B.用户ID
                         join FLOW_GROUPS groups on groups.机构ID=roles.机构ID and 类型=1
                         join FLOWNODE C on A.活动ID = C.活动ID 
                          where A.案件编号 in 
                         ( select 工单编号  FROM [工单流程状态表]  
                         where 事件编号 = '" + EscapeSql(evt.EventCode) + @"' and 是否结束!='2'))                 
                select * from temp where temp.ID0 in (select MAX(temp.ID0) from temp group by temp.节点名称) order by temp.ID0 asc ";
                DataTable dtFlow = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
                string log = "";
                var index1 = 0;
                for (int j = 0; j < dtFlow.Rows.Count; j++)
                {
                    var node = DBTool.ToString(dtFlow.Rows[j]["节点名称"]);
                    var person = DBTool.ToString(dtFlow.Rows[j]["承办人"]);
                    var personPart = DBTool.ToString(dtFlow.Rows[j]["承办人部门"]);
                    var time = DBTool.ToString(dtFlow.Rows[j]["办结时间"]) == "" ? "进行中" : DBTool.ToString(dtFlow.Rows[j]["办结时间"]);
                    var flowDirection = DBTool.ToString(dtFlow.Rows[j]["移交方向"]);
                    log = log + node + "," + person + "," + personPart + "," + time + "," + flowDirection + ";";

                    // An in-progress 接单 node with transfer direction -1 sets the flag for the rest
                    // of this event.
                    if (flowDirection == "-1" && node == "接单" && time == "进行中")
                    {
                        index1 = 1;
                    }
                }
                var dataa = new List<string>();
                // With the flag set, 检漏执行 entries are removed and the trailing empty entry's
                // separator is trimmed after the join.
                if (index1 == 1)
                {
                    string[] logStrArr = log.Split(';');
                    for (int j = 0; j < logStrArr.Length; j++)
                    {
                        if (logStrArr[j].Split(',')[0] != "检漏执行")
                        {
                            dataa.Add(logStrArr[j]);
                        }
                    }
                    evt.flowLog = string.Join(";", dataa).Trim(';');
                }
                else
                {
                    evt.flowLog = log.Trim(';');
                }

                events.Add(evt);
            }
            // A successful return always carries 0000 and an empty message, even when no rows
            // matched.
            statusCode = "0000";
            errMsg = "";
            return events;
        }
        #endregion
    }
}
