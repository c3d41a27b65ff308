/*
 * Reads and soft-deletes workflow events held in a SQL database, turning query rows into EventItem
 * objects for paged lists and history views. The two event-box methods build a page query and a
 * separate count query through EventMethod and run both through DatabaseHelper.Instance. They then
 * map each row, assemble summary text from the columns 摘要0, 摘要1 and so on, and ask GetParentEvent
 * whether the event is a child. The history method resolves the reporter from the user id and uses
 * OptimizeInSql to find which events already have a flow-state record. DeleteEventData and
 * MultiDeleteSameTypeEvents remove workflow cases, history rows and flow-state rows and mark event
 * rows invalid, and DeleteEventData also runs interface hooks before and after the delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using CityWorkFlow.DAO;
using System.Web.Script.Serialization;

namespace TelnoDex
{
    /// <summary>
    /// 事件管理操作类
    /// </summary>
    public partial class EventManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal, so O'Neil
            // becomes O''Neil. A null value comes back as null, and string concatenation then
            // renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one page of events for the user's event box. It returns null with status 1004
        /// when the user has no dispatch permission or the page query fails. totalNum carries the
        /// match count across all pages. Paging applies only when pageSize and pageNum are both
        /// positive and sortFields is not blank; otherwise the whole result is fetched.
        /// </summary>
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType,
            string timeType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> list = new List<EventItem>();
            string sql = "";
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //使用分页
                int start = pageSize * (pageNum - 1) + 1;
                // For pageSize 20 and pageNum 3, start is 41 and end is 61. Whether end is
                // inclusive is decided inside GetEventBoxSql, which receives both bounds.
                int end = pageSize * pageNum + 1;
                sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                    reporter, timeType, dateFrom, dateTo, "", area, sortFields, start, end, direction, station);

            }
            else
            {
                // Empty sort fields with zero bounds ask GetEventBoxSql for the unpaged form of
                // the query.
                sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                    reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);

            }

            // The count query is built separately from the page query and does not take station,
            // so the station filter is appended to it by hand below.
            string countSql = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo, "", area, timeType);
            if (!string.IsNullOrWhiteSpace(station) && !string.IsNullOrWhiteSpace(countSql))
            {
                // Matches either a stored value equal to the station or the station inside a
                // comma-separated list such as ",A,B,". The list pattern only hits when the stored
                // list has a comma on both sides of the name.
                countSql = countSql + " and (T.处理站点='" + EscapeSqlValue(station) + "' or T.处理站点 like '%," + EscapeSqlValue(station) + ",%')";
            }
            // An empty count query from GetEventBoxSqlMain is read as lack of permission, so no
            // data query is run.
            if (string.IsNullOrWhiteSpace(countSql))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }
            // errMsg from the count is overwritten by the next call, so only a failure of the page
            // query reaches the error check.
            totalNum = DatabaseHelper.Instance.GetRecordCount(countSql, out errMsg);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();

                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                // Strips leading and trailing commas, so ",a,b," reads "a,b".
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                //路径位置与多边形
                item.GeoPath = dt.Rows[i]["路径位置"].ToString();
                item.GeoArea = dt.Rows[i]["区域位置"].ToString();
                // Coordinates are kept only when they split into exactly two parts, as in
                // "120.1,30.2". Anything else, including an empty value, becomes an empty string.
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                // GetSummaryFieldName returns the summary field names as a comma list in its first
                // element, and the j-th name labels result column 摘要j. The query must therefore
                // return as many summary columns as there are names. For names "X,Y" with values
                // "a" and "b", Summary becomes "a,b" and SummaryDetail becomes
                // "X：a&emsp;Y：b&emsp;".
                List<string> fields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                string[] fieldNames = fields[0].Split(',');
                for (int j = 0; j < fieldNames.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + fieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Removes the separator comma left after the last value by the loop.
                item.Summary = item.Summary.Trim(',');
                // Drops the trailing "&emsp;" separator, so "A：1&emsp;B：2&emsp;" becomes
                // "A：1&emsp;B：2". The length check of 6 matches exactly that entity.
                int lastIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIndex >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(lastIndex).Length == 6) item.SummaryDetail = item.SummaryDetail.Remove(lastIndex).Trim();
                }
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                item.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);

                // Runs one extra count query per row. A nonzero count means the event appears as a
                // child in the event relation table, and that number is stored as text.
                item.RelateParentEvent = DBTool.ToString(GetParentEvent(item.EventCode, item.EventName));

                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// Follows the same flow as GetEventBoxWithPaging but builds both queries with the NoFlow
        /// variants of EventMethod. The 承办人信息 column is not read here, so DealInfo stays unset.
        /// </summary>
        public List<EventItem> GetEventBoxWithPagingNoFlow(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo,
            string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType,
            string timeType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> list = new List<EventItem>();
            string sql = "";
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //使用分页
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                sql = EventMethod.GetEventBoxSqlNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                    reporter, timeType, dateFrom, dateTo, "", area, sortFields, start, end, direction, station);
            }
            else
            {
                sql = EventMethod.GetEventBoxSqlNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                    reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);
            }

            // The NoFlow count builder takes station itself, so no filter is appended by hand
            // afterwards.
            string countSql = EventMethod.GetEventBoxSqlMainNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo, "", area, timeType, station);
            if (string.IsNullOrWhiteSpace(countSql))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(countSql, out errMsg);
            // The page is mapped exactly as in the flow variant, with the same status codes on
            // failure.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();

                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                //路径位置与多边形
                item.GeoPath = dt.Rows[i]["路径位置"].ToString();
                item.GeoArea = dt.Rows[i]["区域位置"].ToString();
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                // Builds the same summary pair as the flow variant, labelling column 摘要j with the
                // j-th configured field name.
                List<string> fields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                string[] fieldNames = fields[0].Split(',');
                for (int j = 0; j < fieldNames.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + fieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                int lastIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIndex >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(lastIndex).Length == 6) item.SummaryDetail = item.SummaryDetail.Remove(lastIndex).Trim();
                }
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                item.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);

                // Costs one relation-table count per row, as in the flow variant.
                item.RelateParentEvent = DBTool.ToString(GetParentEvent(item.EventCode, item.EventName));

                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// 判断该事件，是否有父事件
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="eventName">事件名称</param>
        /// <returns></returns>
        public int GetParentEvent(string eventCode, string eventName)
        {
            // Counts relation rows in which this event is the child. Both name and code are
            // escaped before they are placed in the quoted literals.
            string sql = string.Format("select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'",
                EscapeSqlValue(eventName), EscapeSqlValue(eventCode));
            object o = DatabaseHelper.Instance.ExecuteScalar(sql);
            int num = 0;
            // If the scalar text cannot be parsed, num stays 0, and the event reads as having no
            // parent.
            int.TryParse(o.ToString(), out num);
            return num;
        }

        /// <summary>
        /// 优化InSQL语句
        /// </summary>
        /// <param name="values"></param>
        public List<string> OptimizeInSql(List<string> values)
        {
            if (values == null || values.Count == 0) return null;
            //创建临时表
            string sql = @"CREATE TABLE #tempTable (
                            value varchar(50)
                          );";

            string sql2 = @"INSERT INTO #tempTable (value)
                         VALUES";
            List<string> values2 = new List<string>();
            foreach (string s in values)
            {
                values2.Add("('" + EscapeSqlValue(s) + "')");
            }
            // With codes "a" and "b" the statement ends in VALUES('a'),('b'); which is a single
            // multi-row insert.
            sql2 = sql2 + string.Join(",", values2) + ";";

            //查询临时表中，查询出的事件编号
            string sql3 = @"SELECT t1.事件编号
                            FROM 工单流程状态表 t1
                           JOIN #tempTable tt ON t1.事件编号 = tt.value;";
            string sql4 = "drop table #tempTable;";
            DataSet dataSet = new DataSet();
            using (System.Data.SqlClient.SqlConnection dataConnection = new System.Data.SqlClient.SqlConnection(CityServer.Lawer.ConnectionStringManager.WorkflowConnectionString))
            {
                // The adapter opens and closes the connection itself during Fill, and the using
                // block disposes the connection afterwards.
                System.Data.SqlClient.SqlDataAdapter sqlDa = new System.Data.SqlClient.SqlDataAdapter(sql + sql2 + sql3 + sql4, dataConnection);
                sqlDa.Fill(dataSet);
            }

            if (dataSet.Tables.Count > 0)
            {
                // A code appears once per matching flow-state row, so duplicates in that table
                // become duplicates in the returned list.
                List<string> eventcodes = new List<string>();
                DataTable dataTable = dataSet.Tables[0];
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    eventcodes.Add(DBTool.ToString(dataRow["事件编号"]));
                }
                return eventcodes;
            }
            return null;
        }

        /// <summary>
        /// Returns event history for the calling user, optionally paged, or null with status 1004
        /// when the query fails. The reporter filter is replaced by the name looked up from userID
        /// and the department filter is cleared, so the caller's values for both are ignored.
        /// Paging wraps the finished query with GetPagedQuerySql2. No count is run, so totalNum
        /// stays 0.
        /// </summary>
        public List<EventItem> GetEventHistoryWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            reporter = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));//发现上报员现在还是传入用户名，那么石油天然气那里需要传入用户名称，而不是用户id，那边可能不太熟悉，所以这里进行了处理
            reportDepart = "";
            List<EventItem> list = new List<EventItem>();
            string sql = EventMethod.GetEventHistorySql("", businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                 dateFrom, dateTo);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //使用分页
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                // Only the exact string "desc" selects descending order. Any other direction,
                // including "DESC", sorts ascending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // errMsg is returned as ExecuteDataTable set it, without the EX1004 prefix used in the
            // event box.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }
            // Caches summary field names by "businessType-eventName", so GetSummaryFieldName runs
            // once per distinct pair on the page.
            Dictionary<string, List<string>> dirdatafield = new Dictionary<string, List<string>>();
            // eventcodes stays null when no lookup is needed. It is read only for rows whose
            // creation flag is "0", and such a row would have triggered the lookup.
            List<string> eventcodes = null;
            if (dt.Rows.Count > 0)
            {
                List<string> cachelists = new List<string>();
                // The flow-state lookup runs only if at least one row has 是否发起 equal to "0". The
                // lookup is then given every code on the page, not only those rows.
                bool needOptim = false;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    cachelists.Add(dt.Rows[i]["事件编号"].ToString());
                    if (dt.Rows[i]["是否发起"].ToString() == "0")
                    {
                        needOptim = true;
                    }
                }
                if (needOptim)
                {
                    //需要检索是否绑定了案件
                    eventcodes = OptimizeInSql(cachelists);
                }
                
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();

                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.IsCreate = DBTool.ToString(dt.Rows[i]["是否发起"]);
                // Events already created always count as related to a case. The others are checked
                // against the codes that OptimizeInSql found in the flow-state table.
                if (item.IsCreate == "0")
                    item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode, eventcodes);
                else
                    item.IsRelatedCase = 1;

                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                List<string> fields = null;
                string key = item.BusinessType + "-" + item.EventName;
                if (dirdatafield.ContainsKey(key))
                {
                    fields = dirdatafield[key];
                }
                else
                {
                    fields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName,"");
                    dirdatafield[key] = fields;
                }
                // A null or empty field list leaves Summary and SummaryDetail unset. Unlike the
                // event box, this method keeps the trailing "&emsp;" in SummaryDetail and does not
                // fill GeoPath, GeoArea, related events, the stick flag or the parent count.
                if (fields != null && fields.Count > 0)
                {
                    string[] fieldNames = fields[0].Split(',');
                    for (int j = 0; j < fieldNames.Length; j++)
                    {
                        item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                        item.SummaryDetail = item.SummaryDetail + fieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                    item.Summary = item.Summary.Trim(',');
                }
                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// 判断是否允许删除该事件
        /// </summary>
        /// <remarks>
        /// 单位无人机快报，传照片生成的事件，不允许删除
        /// </remarks>
        /// <param name="eventCode"></param>
        /// <param name="eventMainTable"></param>
        /// <returns></returns>
        public bool IsAbleDeleteEventData(string eventCode, string eventMainTable)
        {
            // Only CIV_PATROL_ATT_REPORT is restricted, matched case-insensitively through
            // ToUpper. There an event may be deleted only while IsUpdate, read through
            // DBTool.ToInt, equals 0. Every other table returns true without a query.
            if (eventMainTable.ToUpper().Equals("CIV_PATROL_ATT_REPORT"))
            {
                string sqlcheck = "select [IsUpdate] from " + eventMainTable + " where [事件编号]='" + EscapeSqlValue(eventCode) + "'";
                return DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlcheck)) == 0;
            }
            return true;
        }

        /// <summary>
        /// Deletes one or more events from the same main table, given as a comma-separated code
        /// list. Returns 1 on success, or 0 with a status code. In order, it runs the before hooks,
        /// deletes the linked workflow cases and their history rows, marks the event rows invalid,
        /// deletes the flow-state rows, optionally removes attachment files, and then runs the
        /// after hooks.
        /// </summary>
        public int DeleteEventData(string eventCode, string eventMainTable, string isCreate, int userID, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            int rt = 0;
            // "A,B" yields two codes. Each is escaped in place, so later string building can quote
            // them directly.
            string[] eventCodes = eventCode.Split(',');
            for (int i = 0; i < eventCodes.Length; i++)
            {
                eventCodes[i] = EscapeSqlValue(eventCodes[i]);
            }
            //***先检索 事件编号对应的 案件类型
            string sqlcasefind = " select [事件名称] from [工单事件配置表] where [事件主表]='" + EscapeSqlValue(eventMainTable) + "'";
            string eventName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlcasefind));
            string interfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventName);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // The hooks receive the raw, unescaped codes. The first hook that returns false
                // stops the delete before anything has changed, and statusCode and errMsg keep
                // what that hook set.
                foreach (var code in eventCode.Split(','))
                {
                    bool bret = Interface.BeforeDeleteEventData(interfaceDoc, code, eventName, eventMainTable, out statusCode, out errMsg);
                    if (!bret)
                    {
                        return 0;
                    }
                }
            }
            // For codes A and B the select reads "where 事件编号 = 'A' or 事件编号 = 'B'", and the delete
            // statement in sql2 gets the same OR chain.
            string sql = string.Format("select * from dbo.工单流程状态表 where 事件编号 = '{0}'", eventCodes[0]);
            string sql2 = "delete from 工单流程状态表 where 事件编号 = '" + eventCodes[0] + "'";
            if (eventCodes.Length > 1)
            {
                for (int i = 1; i < eventCodes.Length; i++)
                {
                    sql = sql + " or 事件编号 = '" + eventCodes[i] + "'";
                    sql2 = sql2 + " or 事件编号 = '" + eventCodes[i] + "'";
                }
            }
            // The rows read here stay in dt and are reused in the attachment cleanup below, after
            // sql2 has removed them from the table.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            List<string> wfcodes = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["工单编号"])))
                    {
                        wfcodes.Add(DBTool.ToString(row["工单编号"]));
                    }
                }
                foreach (string wfcode in wfcodes)
                {
                    WorkFlowSupport.WFDeleteOneCase(wfcode);
                }
                //2014-09-13 删除事件相关的流程 历史操作表信息，以免影响到事件对应的工单历史业务操作的显示
                sql = "delete from 工单历史操作记录表 where 1=1";
                // Builds an IN list such as 'W1','W2'. The statement runs only when at least one
                // case code exists, because an empty IN list is not valid SQL.
                sql += string.Format(" and 工单编号 in ({0}) ", string.Join(",", wfcodes.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                if (wfcodes.Count > 0) rt = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            //事件数据如果删除，是删除事件 + 流程中的工单
            sql = string.Format("update {0} set 事件状态 = '无效',是否删除 = 1 where 事件编号 = '{1}'", QuoteSqlIdentifier(eventMainTable), eventCodes[0]);
            if (eventCodes.Length > 1)
            {
                for (int i = 1; i < eventCodes.Length; i++)
                {
                    sql = sql + " or 事件编号 = '" + eventCodes[i] + "'";
                }
            }
            // rt is overwritten here, so the history delete count above has no effect on the
            // result.
            rt = DatabaseHelper.Instance.ExecuteNonQuery(sql,out errMsg);
            string detailLog = "事件编号【" + eventCode + "】，被用户删除！";
            // The failure check runs only when a user id is given. With userID 0 or less, a failed
            // update still goes on to the flow-state delete and logs success.
            if (userID > 0)
            {
                MelveTec.Security.MemberUser user = WorkFlowSupport.GetUserInfoByUserID(userID);
                detailLog = "事件编号【" + eventCode + "】，被用户【" + user.UserName + "-" + user.UserLoginName + "】删除！";
                if (rt < 1 || errMsg != "")
                {
                    statusCode = "1002";
                    errMsg = "EX1002：事件不存在，删除失败，请联系DBA";
                    CityServer.LogManager.Logger.Append(DateTime.Now,"事件删除", "DeleteEventData", 1, "删除失败", detailLog,DBTool.GetClientIP());
                    return 0;
                }
            }
            // Flow-state rows are deleted only after the event update, and the outcome of this
            // statement does not change the return value.
            rt=DatabaseHelper.Instance.ExecuteNonQuery(sql2, out errMsg);
            CityServer.LogManager.Logger.Append(DateTime.Now,"事件删除", "DeleteEventData", 1, "删除成功", detailLog,DBTool.GetClientIP());
            // Attachment files are removed only when the data dictionary entry "删除事件关联附件" equals
            // "1".
            if (WorkFlowSupport.getDataDictValue("删除事件关联附件") == "1")
            {
                //删除事件附件
                sql = "select 字段名 from 工单表字段配置表 where 表名 = '" + EscapeSqlValue(eventMainTable) + @"' 
and 形态 in ('附件', '可预览附件','图片', '可预览图片','录音', '视频')";

                // The listed forms select the attachment, image, audio and video fields configured
                // for the main table. Each non-empty value is treated as a file path and passed to
                // FileCenter.DeleteFile with a leading slash.
                DataTable fieldTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                List<string> fieldNames = new List<string>();
                foreach (DataRow row in fieldTable.Rows)
                {
                    fieldNames.Add(DBTool.ToString(row["字段名"]));
                }
                if (fieldNames.Count > 0)
                {
                    sql = "select 事件编号," + string.Join(",", fieldNames.ToArray()) + " from " + QuoteSqlIdentifier(eventMainTable) + " where 事件编号 = '" + eventCodes[0] + "'";
                    if (eventCodes.Length > 1)
                    {
                        for (int i = 1; i < eventCodes.Length; i++)
                        {
                            sql = sql + " or 事件编号 = '" + eventCodes[i] + "'";
                        }
                    }
                    DataTable tableCon = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    foreach (DataRow row in tableCon.Rows)
                    {
                        foreach (string name in fieldNames)
                        {

                            if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row[name])))
                            {
                                // A failed file delete is logged and skipped, so the remaining
                                // files and the method's return value are unaffected.
                                try
                                {
                                    CityServer.FileDownload.FileCenter.DeleteFile("/" + CityServer.Lawer.DBTool.ToString(row[name]));
                                }
                                catch (Exception ex)
                                {
                                    CityServer.LogManager.Logger.Append(DateTime.Now,"事件附件删除", "DeleteEventData", 1, "删除失败", "事件编号：" + CityServer.Lawer.DBTool.ToString(row["事件编号"]) + "，失败原因：" + ex.Message,DBTool.GetClientIP());
                                }
                            }
                        }
                    }
                }

                // For each flow-state row read before the delete, looks up every node table of its
                // flow. It then deletes the attachment files stored on that case's rows, using
                // each table's configured attachment fields.
                foreach (DataRow wfrow in dt.Rows)
                {
                    sql = "select 表名 from 工单流程节点配置表 where 流程名称 = '" + EscapeSqlValue(DBTool.ToString(wfrow["流程名称"])) + "'";
                    DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    foreach (DataRow row in table.Rows)
                    {
                        sql = "select * from " + DBTool.ToString(row["表名"]) + " where 工单编号 = '" + EscapeSqlValue(DBTool.ToString(wfrow["工单编号"])) + "'";
                        DataTable fieldCon = DatabaseHelper.Instance.ExecuteDataTable(sql);
                        sql = "select 字段名 from 工单表字段配置表 where 表名 = '" + EscapeSqlValue(DBTool.ToString(row["表名"])) + @"' 
and 形态 in ('附件', '可预览附件','图片', '可预览图片','录音', '视频')";
                        DataTable fieldName = DatabaseHelper.Instance.ExecuteDataTable(sql);
                        if (fieldCon.Rows.Count > 0 && fieldName.Rows.Count > 0)
                        {
                            foreach (DataRow fieldConRow in fieldCon.Rows)
                            {
                                foreach (DataRow fieldNameRow in fieldName.Rows)
                                {
                                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(fieldConRow[DBTool.ToString(fieldNameRow["字段名"])])))
                                    {
                                        try
                                        {
                                            CityServer.FileDownload.FileCenter.DeleteFile("/" + DBTool.ToString(fieldConRow[DBTool.ToString(fieldNameRow["字段名"])]));
                                        }
                                        catch (Exception ex)
                                        {
                                            CityServer.LogManager.Logger.Append(DateTime.Now,"工单附件删除", "DeleteEventData", 1, "删除失败", "工单编号：" + DBTool.ToString(fieldConRow["工单编号"]) + "，失败原因：" + ex.Message,DBTool.GetClientIP());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //***后检索 事件编号对应的 案件类型
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // The after hooks run for every code, and their results are not checked.
                foreach (var code in eventCode.Split(','))
                {
                    Interface.AfterDeleteEventData(interfaceDoc, code, eventName, eventMainTable);
                }
            }
            return 1;
        }

        /// <summary>
        /// 删除同类型事件
        /// </summary>
        /// <remarks>
        /// 调用前注意：初始对象数据的填充完整性
        /// </remarks>
        /// <param name="list"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> MultiDeleteSameTypeEvents(List<EventItem> list, out string statusCode, out string errMsg)
        {
            // Soft-deletes a batch of events that share one main table, which is taken from the
            // first item. Every path returns an empty list, so the outcome is reported only
            // through statusCode and errMsg. Each item must carry EventCode, and the first must
            // carry EventMainTable. Unlike DeleteEventData, this runs no interface hooks, removes
            // no attachments and writes no log entry.
            statusCode = "0000";
            errMsg = "";
            int rt = 0;
            string sql = "";
            List<string> rtList = new List<string>();
            if (list == null || list.Count == 0)
            {
                statusCode = "11001";
                errMsg = "事件参数有误";
                return rtList;
            }
            string eventCodes = "";
            foreach(EventItem item in list)
            {
                // For codes A and B this builds ",'A','B'", and the trim leaves "'A','B'" for the
                // IN clauses.
                eventCodes += string.Format(",'{0}'", EscapeSqlValue(item.EventCode));
            }
            eventCodes = eventCodes.Trim(',');
            //***检索相关联的流程
            sql = string.Format("select * from dbo.工单流程状态表 where 事件编号 in ({0})", eventCodes);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            List<string> wfcodes = new List<string>();
            if (dt == null || errMsg != "")
            {
                // A failed flow-state read is reported as missing workflow configuration, with
                // status 4001.
                statusCode = "4001";
                errMsg = "缺少工单事件流程表的配置，请联系管理员";
                return rtList;
            }
            foreach (DataRow row in dt.Rows)
            {
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["工单编号"])))
                {
                    wfcodes.Add(DBTool.ToString(row["工单编号"]));
                }
            }
            //***流程删除+工单垃圾箱
            foreach (string wfcode in wfcodes)
            {
                WorkFlowSupport.WFDeleteOneCase(wfcode);
            }
            if (wfcodes.Count > 0)
            {
                //***更新相关联的工单记录
                sql = "delete from 工单历史操作记录表 where 1=1";
                sql += string.Format(" and 工单编号 in ({0}) ", string.Join(",", wfcodes.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));

                rt = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                // errMsg still holds the value from the flow-state read here. A history delete
                // that affects no rows returns status 1001 and leaves the events and flow-state
                // rows untouched, although the cases above are already deleted.
                if (rt < 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "删除事件相关流程 历史操作表信息失败";
                    return rtList;
                }
            }
            string eventMainTable = list[0].EventMainTable;
            //事件数据如果删除，是删除事件 + 流程中的工单
            sql = string.Format("update {0} set 事件状态 = '无效',是否删除 = 1,更新时间=getDate() where 事件编号 in ({1})", QuoteSqlIdentifier(eventMainTable), eventCodes);
            rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (rt < 1 || errMsg != "")
            {
                statusCode = "1002";
                errMsg = "EX1002：事件不存在，删除失败，请联系DBA";
                return rtList;
            }
            sql = string.Format("delete from 工单流程状态表 where 事件编号 in ({0})", eventCodes);
            // The flow-state delete result is not checked, so statusCode stays 0000 once the event
            // update has affected at least one row.
            rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            return rtList;
        }
    }
}
