/*
 * Serves the hidden-danger event box: it builds SQL against the event main tables configured in
 * 工单事件配置表, runs it through DatabaseHelper.Instance, and maps the DataTable rows into EventItem,
 * HiddenArrive, HiddenMessage, ValveModel and similar result objects. Instance methods report
 * their outcome through paired out statusCode and errMsg values. Static methods serve periodic
 * jobs and mobile calls: syncing external tables, creating reform events, queueing reminder
 * messages and answering GIS checks. Every caller-supplied value placed inside quotes goes through
 * EscapeSql, and sort expressions pass IsSortFieldList before being appended to SQL. Apart from
 * the database, the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityWorkFlow.Module;
using System.Data;
using CityServer.LogManager;

namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// 隐患处理箱实现类
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 获取隐患处理箱里的事件列表(办理中)
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(desc|asc)</param>
        /// <param name="totalNum">输出参数,返回总条数</param>
        /// <returns></returns>
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventType, string eventName, string eventInfo, string reportDateFrom, string reportDateTo, string updateDateFrom, string updateDateTo, string finishDateFrom, string finishDateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // C# requires every out parameter to be assigned on every return path, so they are set
            // up front; the early null returns below depend on it.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<EventItem> items = new List<EventItem>();

            // The base query holds every filter. The count and the paged query below both wrap
            // this same text, so totalNum and the page always agree on which rows match.
            string sql = EventMethod.GetEventBoxSql(userID, eventState, eventType, eventName, eventInfo,reportDateFrom, reportDateTo, updateDateFrom, updateDateTo, finishDateFrom, finishDateTo);

            // The count is taken on the unpaged query, so totalNum is the size of the whole
            // filtered set and not of the page that is returned.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql,out errMsg);

            DataTable dt;
            // Paging needs a positive page size, a positive page number and a non-blank sort list.
            // If any is missing, the whole filtered set is returned in database order and
            // direction is ignored.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The sort text is later put verbatim into the paged SQL, so each item must name a
                // real column of this query before it is used.
                if (!IsSortFieldList(sql, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:排序字段不存在";
                    return null;
                }
                // The row window comes from the page numbers, e.g. pageSize 20 and pageNum 3 give
                // from = 41 and to = 61.
                int from = pageSize * (pageNum - 1) + 1;
                int to = pageSize * (pageNum) + 1;

                // 先按是否置顶排序
                sortFields = "isnull(是否置顶,0) desc," + sortFields;

                // Only the exact lowercase string "desc" sets the descending flag. "DESC", "asc",
                // null or anything else pass false. The pinned-first prefix added above goes to
                // GetPagedQuerySql2 as part of the sort text.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, from, to, direction == "desc");
            }

            // Runs either the paged SQL or, when paging was skipped, the raw filtered query.
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql,ref errMsg);
            // A null table and any non-empty message are both treated as failure. The database
            // message is replaced by a generic one and no partial list is returned.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // Each row becomes one EventItem. DataRow's string indexer throws ArgumentException
            // for a column the query lacks, so every name read here must be produced by
            // GetEventBoxSql.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.EventType = dt.Rows[i]["事件类型"].ToString();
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
                // Trim(',') removes commas only at the ends, e.g. ",a,b," becomes "a,b"; inner
                // separators stay.
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(','); ;
                item.UpdateTime = dt.Rows[i]["更新时间"].ToDateString();
                item.ReportTime = dt.Rows[i]["上报时间"].ToDateString();
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // A coordinate is kept only if it splits into exactly two parts. "120.5,30.1"
                // stays, while an empty value (which splits into one part) or "1,2,3" becomes "".
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }

                // The first element of the returned array holds the comma-separated summary labels
                // for this business type and event. Label j is paired with result column 摘要j, so
                // there must be no more labels than 摘要n columns in the query, or the indexer
                // throws.
                var fields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                var fArray = fields[0].Split(',');
                for (int j = 0; j < fArray.Length; j++)
                {
                    // Summary collects the bare values with commas. SummaryDetail collects
                    // "label：value" pairs separated by the HTML entity "&emsp;". Both start as
                    // null, and C# concatenation treats null as an empty string.
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += fArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                // Trim(',') also removes leading commas, so empty leading values vanish, e.g.
                // values "", "x" give ",x," and then "x".
                item.Summary = item.Summary.Trim(',');
                // "&emsp;" is six characters long, so the last '&' is removed only when it starts
                // a trailing "&emsp;", e.g. "A：1&emsp;B：2&emsp;" becomes "A：1&emsp;B：2". A value
                // ending in some other '&' text is left alone.
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                item.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                //获取关联事件
                item.RelateParentEvent = DBTool.ToString(GetParentEvent(item.EventCode, item.EventName));

                items.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return items;
        }

        /// <summary>
        /// 获取隐患处理箱里的事件列表(办理中)
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(desc|asc)</param>
        /// <param name="totalNum">输出参数,返回总条数</param>
        /// <returns></returns>
        public List<EventItem> GetEventBoxWithPagingByMap(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string businessType, string eventState, string eventType, string eventName, string eventInfo, string reportDateFrom, string reportDateTo, string updateDateFrom, string updateDateTo, string finishDateFrom, string finishDateTo,string station,string hiddenTroubleLevel,string constructStatus,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as GetEventBoxWithPaging; this version adds station, hidden-trouble level
            // and construction-status filters and reads two more columns.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<EventItem> items = new List<EventItem>();
            // The map variant of the base query takes the three extra filters; the count and
            // paging below wrap this text just as in the list method.
            string sql = EventMethod.GetEventBoxSqlByMap(userID, eventState, eventType, eventName, eventInfo, reportDateFrom, reportDateTo, updateDateFrom, updateDateTo, finishDateFrom, finishDateTo, station, hiddenTroubleLevel, constructStatus);
            // Counts the unpaged filtered set so the map can show the full total next to one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            DataTable dt;
            // Paging again needs page size, page number and sort list together; otherwise every
            // matching row is returned unordered.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sql, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:排序字段不存在";
                    return null;
                }
                // Same window arithmetic as the list method, e.g. pageSize 50 and pageNum 1 give
                // from = 1 and to = 51.
                int from = pageSize * (pageNum - 1) + 1;
                int to = pageSize * (pageNum) + 1;

                // 先按是否置顶排序
                sortFields = "isnull(是否置顶,0) desc," + sortFields;

                // Pinned events are again sorted ahead of the caller's fields. Only the exact
                // string "desc" turns on the descending flag.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, from, to, direction == "desc");
            }

            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Same failure rule as the list method: a null table or a non-empty message returns
            // null with a generic message.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.EventType = dt.Rows[i]["事件类型"].ToString();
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
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(','); ;
                item.UpdateTime = dt.Rows[i]["更新时间"].ToDateString();
                item.ReportTime = dt.Rows[i]["上报时间"].ToDateString();
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // These two columns exist only in the map query; reading them from the plain
                // event-box query would throw.
                item.hiddenTroubleLevel =Convert.ToString(dt.Rows[i]["隐患级别"]);
                item.constructStatus = Convert.ToString(dt.Rows[i]["是否施工"]);
                // The map needs exactly one "x,y" pair; any other shape is cleared so the client
                // draws no point.
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }

                // Summary labels are looked up per row from its own business type and event name.
                // The labels must not outnumber the 摘要n columns in the map query.
                var fields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                var fArray = fields[0].Split(',');
                for (int j = 0; j < fArray.Length; j++)
                {
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += fArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                item.Summary = item.Summary.Trim(',');
                // Removes one trailing "&emsp;" separator as in the list method. Only a
                // six-character tail beginning with '&' is removed.
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                item.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                //获取关联事件
                item.RelateParentEvent = DBTool.ToString(GetParentEvent(item.EventCode, item.EventName));

                items.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return items;
        }


        /// <summary>
        /// 获取单点定位的事件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetSinglePointLocate(string userID,string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The query above picks the config rows (t3) that the user may start: active flows
            // (流程状态 = 1), start nodes (节点类型 = 1) reachable through the user's role purview, 是否发起 0
            // or 2, 是否上报 1, and only the event named 隐患事件.
            List<EventItem> items = new List<EventItem>();
            //业务类型，除了事件上报的其他的都不持动态摘要
            //获取有上报权限的事件列表
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}' and t3.事件名称 = '隐患事件'
                                            ", EscapeSql(userID));

            // Here a missing configuration throws instead of returning a status code, so callers
            // must catch it.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count < 1)
            {
                throw new Exception("获取不到事件表结构");
            }
            //获取所有的事件表
            int fieldNum = 0;
            // fieldNum is the largest summary-field count over all configs. Every UNION ALL branch
            // must have the same number of columns. With configs "a,b" and "c,d,e", fieldNum is 3
            // and the first branch pads 摘要2. An empty config still counts as 1, because "".Split
            // gives one element.
            foreach (DataRow row in dt.Rows)
            {
                fieldNum = Math.Max(row["摘要字段"].ToString().Split(',').Length, fieldNum);
            }
            // The fixed column list must stay identical, in order, to the one repeated after
            // "union all" below, or the union fails.
            sql = @"select 事件名称,事件编号,事件类型,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            List<string> tableNames = new List<string>();
            List<string> tableNames2 = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] fieldNames = row["摘要字段"].ToString().Split(',');

                //添加摘要
                for (int j = 0; j < fieldNum; j++)
                {
                    // Missing or blank positions are filled with an empty literal aliased 摘要j, so
                    // each branch produces 摘要0 to 摘要(fieldNum-1).
                    if (fieldNames.Length <= j || fieldNames[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }
                    // Configured field names go in as raw column expressions. They are cast to
                    // varchar(500) so columns of different types from different tables can share
                    // one union column.
                    sql += ", cast(" + fieldNames[j] + " as varchar(500)) as 摘要" + j;
                }


                //保证所有的业务表都有相同的字段
                string errMsg2 = "";
                // Path and area columns are selected when the table has them and padded with ''
                // otherwise, which keeps the branches aligned.
                string[] addedFiles = new string[] { "路径位置", "区域位置" };
                foreach (var item in addedFiles)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), item, ref errMsg2))
                    {
                        sql += ("," + item);
                    }
                    else
                    {
                        sql += ",''" + " as " + item;
                    }
                }

                // Every branch selects 是否删除, so tables lacking it are collected and get the column
                // after the loop. That must happen before the final query runs.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableNames2.Add(row["事件主表"].ToString());
                }

                // Each branch is limited to its own event name, because several configured events
                // may share one main table.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'"; ;

                // Stopping on the last config row keeps a dangling "union all" out of the SQL.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件类型,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }
            if (tableNames2.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(tableNames2.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // The station filter keeps rows whose 处理站点 occurs inside the user's station text, e.g.
            // "S1,S2" keeps rows for S1 and for S2. An empty 处理站点 gives '%%' and matches every
            // user. Under SQL Server's default null concatenation, a null 处理站点 makes the LIKE null
            // and drops the row.
            string stationCode = FlowMethod.GetUserStationByUserID(userID);
            // DISTINCT removes duplicate rows, and the join on 工单事件配置表 keeps only events still
            // present in the configuration.
            sql = string.Format(@"select distinct T.* from ({0}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1 and '{1}' like '%'+T.处理站点+'%'", sql, stationCode);
            //如果有编号，则加上模糊查询条件
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // The code filter is a substring match, so "001" also matches longer codes
                // containing it.
                sql += string.Format(" and T.事件编号 like '%{0}%'", EscapeSql(eventCode));
            }
            // Rows with a null deletion flag count as live; only the value 1 hides a row.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";

            // A null table or a non-empty message returns null. The schema changes above have
            // already been applied either way.
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取事件信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            // Unlike the box lists, these items carry no ID, state, update fields or parent count;
            // only what is needed to place the event on a map.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventType = dt.Rows[i]["事件类型"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.ReportTime = dt.Rows[i]["上报时间"].ToDateString();
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }

                // The summary labels always come from business type "事件上报" here, not from a
                // per-row business type, because this query selects no 业务类型 column.
                var fields = EventMethod.GetSummaryFieldName("事件上报", item.EventName);
                var fArray = fields[0].Split(',');
                for (int j = 0; j < fArray.Length; j++)
                {
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += fArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                item.Summary = item.Summary.Trim(',');
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }

                items.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return items;
        }

        /// <summary>
        /// 获取关联的父事件数量
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public int GetParentEvent(string eventCode, string eventName)
        {
            // Counts the link rows in which this event is the child, matched by name and code
            // together. A count above 0 means the event has at least one parent.
            string sql = string.Format("select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'", EscapeSql(eventName), EscapeSql(eventCode));
            object obj = DatabaseHelper.Instance.ExecuteScalar(sql);
            int number = 0;
            // A result that does not parse leaves number at 0.
            int.TryParse(obj.ToString(), out number);
            return number;
        }

        /// <summary>
        /// 获取事件的状态统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventStateNum(string userID, string businessType, string eventState, string eventType, string eventName, string eventInfo, string reportDateFrom, string reportDateTo, string updateDateFrom, string updateDateTo, string finishDateFrom, string finishDateTo, out string statusCode, out string errMsg)
        {
            // Same filters as the event box, so the counts describe exactly the rows that the
            // paged list would show.
            statusCode = "0000";
            errMsg = "";
            // Reuses the event-box query so the state counts and the list stay consistent.
            string sql = EventMethod.GetEventBoxSql(userID, eventState, eventType, eventName, eventInfo, reportDateFrom, reportDateTo, updateDateFrom, updateDateTo, finishDateFrom, finishDateTo);
            // An empty query is reported as missing station or role configuration, before anything
            // is sent to the database.
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "SQ1005";
                errMsg = "请检查运维站点或角色是否配置！";
                return null;
            }

            // Groups the filtered set by state. count(事件状态) skips rows whose state is null.
            sql = string.Format("select 事件状态,count(事件状态) 数量 from ({0}) T group by 事件状态", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取隐患处理箱事件状态失败，" + errMsg;
                return null;
            }
            List<EventItemState> items = new List<EventItemState>();

            // Seeding the three states with 0 means the result always has exactly these three
            // entries, even when a state has no rows. Any other state value in the data is counted
            // by the database but dropped from the result.
            Dictionary<string, int> stateDict = new Dictionary<string, int>();
            stateDict.Add("待处理", 0);
            stateDict.Add("处理中", 0);
            stateDict.Add("已处理", 0);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemState item = new EventItemState();
                item.Status = dt.Rows[i]["事件状态"].ToString();
                // Overwrites the seeded zero only for the three known states, e.g. a database row
                // ("处理中", 7) sets that entry to 7.
                item.Num = Convert.ToInt32(dt.Rows[i]["数量"]);
                if (stateDict.ContainsKey(item.Status))
                {
                    stateDict[item.Status] = item.Num;
                }
            }
            foreach (var eachState in stateDict)
            {
                EventItemState item = new EventItemState();
                item.Status = eachState.Key;
                item.Num = eachState.Value;

                items.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return items;
        }

        #region 导出Excel

        /// <summary>
        /// 导出隐患处理箱列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="updateDateFrom"></param>
        /// <param name="updateDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportEventBoxInfo(string sortFields, string direction, string userID, string businessType, string eventState, string eventType, string eventName, string eventInfo, string reportDateFrom, string reportDateTo, string updateDateFrom, string updateDateTo, string finishDateFrom, string finishDateTo, out string statusCode, out string errMsg)
        {
            // Builds the same kind of multi-table union as GetSinglePointLocate, but for every
            // reportable event the user may start, then turns the rows into an Excel export.
            statusCode = "0000";
            errMsg = "";

            //业务类型，除了事件上报的其他的都不持动态摘要
            //获取有上报权限的事件列表
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}'
                                            ", EscapeSql(userID));
            //如果事件类型不为空，则加上事件类型约束
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // When an event name is given, only that event's configuration is unioned, which
                // also reduces fieldNum to that event's summary count.
                sql += string.Format(" and t3.事件名称 = '{0}'", EscapeSql(eventName));
            }

            // With no matching configuration, the result is an empty string while statusCode stays
            // "0000".
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count < 1)
            {
                return "";
            }
            //获取所有的事件表
            int fieldNum = 0;
            foreach (DataRow row in dt.Rows)
            {
                //为了获取最多的摘要字段
                fieldNum = Math.Max(row["摘要字段"].ToString().Split(',').Length, fieldNum);
            }

            // The aliases 上报人 and 办理情况 become the export's column headers, and the keyword filter
            // below refers to T.上报人. Renaming them means changing the branch list below and that
            // filter too.
            sql = @"select 事件名称,事件编号,事件状态,事件类型,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            List<string> tableNames = new List<string>();
            List<string> tableNames2 = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string[] fieldNames = row["摘要字段"].ToString().Split(',');

                //添加摘要
                for (int j = 0; j < fieldNum; j++)
                {
                    if (fieldNames.Length <= j || fieldNames[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }
                    sql += ", cast(" + fieldNames[j] + " as varchar(500)) as 摘要" + j;
                }

                // Tables without 是否删除 get the column after the loop, because every branch selects
                // it.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableNames2.Add(row["事件主表"].ToString());
                }

                // Each branch reads only its own event name from its main table.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'"; ;
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                // Must match the opening column list, including the aliases, or the UNION ALL
                // fails.
                sql += " union all select 事件名称,事件编号,事件状态,事件类型,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            }
            if (tableNames2.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(tableNames2.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // The station text filters rows by 处理站点 with the same substring rule as the map query.
            string stationCode = FlowMethod.GetUserStationByUserID(userID);
            // tableNew builds one text per event listing its active handlers: for each flow it
            // gives "flow name： handler handler ； ". It uses FOR XML PATH('') twice, once over
            // handlers and once over flows, taking only cases whose 是否结束 is not 1. The left join
            // keeps events with no active case, whose 处理人信息 is null. 业务类型 comes from the
            // configuration for the summary merge.
            sql = string.Format(@"select 
                T.*,tableNew.承办人信息 as 处理人信息,工单事件配置表.业务类型 
                from ({0}) T join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                 left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{1}' like '%'+T.处理站点+'%'", sql, stationCode);


            //如果状态不为空，则加上状态约束
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // A comma list of states becomes an IN list, e.g. "待处理,处理中" gives "'待处理','处理中'".
                string[] states = eventState.Split(',');
                string inStr = "";
                foreach (string state in states)
                {
                    inStr += string.Format("'{0}',", EscapeSql(state));
                }
                inStr.TrimEnd(',');
                sql += string.Format(" and T.事件状态 in ({0})", inStr.TrimEnd(','));
            }

            //如果关键字不为空，则加上模糊查询条件
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword matches code and summaries as substrings but reporter and department
                // exactly. The single {0} placeholder is filled everywhere by one string.Format
                // call.
                eventInfo = eventInfo.Trim();
                string eventSql = " and (T.事件编号 like '%{0}%' or T.上报人 = '{0}' or T.上报人部门 = '{0}'";
                // Adds one LIKE per summary column, so the keyword is searched across every padded
                // 摘要 column.
                for (int i = 0; i < fieldNum; i++)
                {
                    eventSql += " or 摘要" + i + " like '%{0}%'";
                }
                eventSql += ")";
                sql += string.Format(eventSql, EscapeSql(eventInfo));
            }
            //如果类型不为空，则加上类型约束
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // The comma-separated types are each quoted and escaped, then joined into an IN
                // list.
                sql += string.Format(" and T.事件类型 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //如果日期不为空，则加上时间约束
            if (!string.IsNullOrEmpty(reportDateFrom) && !string.IsNullOrEmpty(reportDateTo))
            {
                // The filter needs both bounds. A value that does not parse becomes
                // DateTime.MinValue, because TryParse sets default on failure. The end is moved
                // one day forward and compared with <, so the whole end day is included.
                // ToString() uses the current culture's format, which the database must be able to
                // read.
                DateTime timeFrom = new DateTime();
                DateTime timeTo = new DateTime();
                DateTime.TryParse(reportDateFrom, out timeFrom);
                DateTime.TryParse(reportDateTo, out timeTo);
                timeTo = timeTo.AddDays(1);
                sql += string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", timeFrom.ToString(), timeTo.ToString());
            }
            // Same inclusive-day rule as the report dates, applied to the update time.
            if (!string.IsNullOrEmpty(updateDateFrom) && !string.IsNullOrEmpty(updateDateTo))
            {
                DateTime timeFrom = new DateTime();
                DateTime timeTo = new DateTime();
                DateTime.TryParse(updateDateFrom, out timeFrom);
                DateTime.TryParse(updateDateTo, out timeTo);
                timeTo = timeTo.AddDays(1);
                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", timeFrom.ToString(), timeTo.ToString());
            }
            // There is no separate finish time, so a finish range means 已处理 together with an
            // update time inside the range.
            if (!string.IsNullOrEmpty(finishDateFrom) && !string.IsNullOrEmpty(finishDateTo))
            {
                DateTime timeFrom = new DateTime();
                DateTime timeTo = new DateTime();
                DateTime.TryParse(finishDateFrom, out timeFrom);
                DateTime.TryParse(finishDateTo, out timeTo);
                timeTo = timeTo.AddDays(1);
                sql += string.Format(" and T.事件状态='已处理' and T.更新时间 > '{0}' and T.更新时间 < '{1}'", timeFrom.ToString(), timeTo.ToString());
            }

            // Soft-deleted rows are dropped; a null deletion flag counts as live.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";

            // Any direction other than the exact string "desc" becomes "asc".
            if (direction != "desc")
            {
                direction = "asc";
            }
            // Sorting is optional here. A sort list that fails the check ends the export with an
            // empty result and code 1004.
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sql, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:排序字段不存在";
                    return "";
                }
                // The direction applies after the whole list, so it affects the last sort item,
                // unless that item already names its own direction.
                sql += " order by " + sortFields + " " + direction;
            }

            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            //合并摘要字段
            table.Columns.Add("事件摘要", typeof(string));
            foreach (DataRow row in table.Rows)
            {
                // 业务类型 from the configuration join selects the summary labels, and only as many
                // 摘要j columns are merged as there are labels.
                var fields = EventMethod.GetSummaryFieldName(row["业务类型"].ToString(), row["事件名称"].ToString());
                var fArray = fields[0].Split(',');
                for (int j = 0; j < fArray.Length; j++)
                {
                    // Builds "v0,v1,...," row by row; the Trim below removes the comma at either
                    // end.
                    row["事件摘要"] = row["事件摘要"] + row["摘要" + j].ToString() + ",";
                }
                row["事件摘要"] = row["事件摘要"].ToString().Trim(',');
            }
            // After merging, the raw 摘要j columns and the helper columns 处理站点 and 业务类型 are removed,
            // so the export keeps only the display columns.
            for (int i = 0; i < fieldNum; i++)
            {
                table.Columns.Remove("摘要" + i);
            }
            table.Columns.Remove("处理站点");
            table.Columns.Remove("业务类型");

            // The exporter sets the final statusCode and errMsg and returns its result string.
            return ExportOper.Export2Excel(table, "隐患处理箱列表", out statusCode, out errMsg, (List<string>)null);
        }

        #endregion


        /// <summary>
        /// 编辑事件状态
        /// </summary>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventStatus">状态</param>
        /// <param name="opinion">更新状态</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditEventState(string eventMainTable,string eventCode, string eventStatus, string opinion, out string statusCode, out string errMsg)
        {
            // Looks up the event, runs an optional pre-hook, updates state, remark and time, runs
            // an optional post-hook and, on 已处理, moves a linked parent event to 待审核.
            statusCode = "0000";
            errMsg = "";

            // The table name is placed into SQL as an identifier, so a non-blank name must appear
            // as a configured main table. A blank name skips this check and is rejected further
            // down.
            if (!string.IsNullOrWhiteSpace(eventMainTable) && !IsEventMainTable(eventMainTable))
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
                return 0;
            }

            //查询是否有该状态
            string sql = string.Format("select 事件名称 from {0} where 事件编号 = '{1}'", eventMainTable, EscapeSql(eventCode));
            string eventType = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (eventType == "")
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
                return 0;
            }

            //允许前置接口
            string interfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventType);
            // When the event name has a hook document, the pre-hook may veto the change. A false
            // result returns 0 with the hook's own status and message, and nothing is updated.
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                if (!Interface.BeforeEditEventState(interfaceDoc,eventMainTable, eventCode, eventStatus, out statusCode, out errMsg))
                {
                    return 0;
                }
            }

            // One timestamp string in "yyyy-MM-dd HH:mm:ss" form is written as 更新时间.
            string sd = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int num = 0;
            
            // Only the exact empty string is rejected here; a whitespace-only code goes on to the
            // update.
            if (eventCode == "")
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
                return num;
            }
            if (string.IsNullOrWhiteSpace(eventMainTable))
            {
                statusCode = "2001";
                errMsg = "EX2001:事件主表为空，请配置";
                return num;
            }
            // Placeholders: {0} table, {1} state, {2} remark, {3} time, {4} code. Marking an event
            // 已处理 also sets 是否置顶 to 0, so the event drops out of the pinned-first ordering of the
            // box lists.
            string update = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间='{3}' where 事件编号 = '{4}'";
            if (eventStatus == "已处理")
            {
                update = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间='{3}', 是否置顶=0 where 事件编号 = '{4}'";
            }
            update = string.Format(update, eventMainTable, EscapeSql(eventStatus), EscapeSql(opinion),sd,EscapeSql(eventCode));
            // num is the number of affected rows; 0 means no row had this code and leads to code
            // 1003.
            num = DatabaseHelper.Instance.ExecuteNonQuery(update, ref errMsg);
            if (num > 0)
            {
                //允许后置接口
                interfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventType);
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
                    Interface.AfterEditEventState(interfaceDoc, eventMainTable, eventCode, eventStatus, opinion, out statusCode, out errMsg);
                }

                //处理关联事件的状态
                try
                {
                    // Only 已处理 moves parents. Any exception in this block is caught and ignored,
                    // so the update above still counts as success.
                    if (eventStatus == "已处理")
                    {
                        //获取父事件
                        sql = string.Format("select * from 工单事件关联表 where 子事件主表 = '{0}' and 子事件编号 = '{1}'", EscapeSql(eventMainTable), EscapeSql(eventCode));
                        DataTable parentEvents = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (parentEvents != null && parentEvents.Rows.Count > 0)
                        {
                            // Only the first link row is used. The parent becomes 待审核 with a
                            // remark naming this event with "上报" removed, e.g. an event named
                            // "检漏上报" gives "关联的检漏事件已处理".
                            sql = string.Format("update {0} set 事件状态 = '待审核', 更新时间 = '{1}', 更新状态='关联的{2}事件已处理' where 事件编号 = '{3}'", new object[]
                            {
                                parentEvents.Rows[0]["父事件主表"].ToString(),
                                DateTime.Now.ToString(),
                                eventType.Replace("上报",""),
                                parentEvents.Rows[0]["父事件编号"].ToString()
                            });
                            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                        }

                    }
                }catch(Exception)
                {

                }

                // Success means the main update changed at least one row, whatever the hooks or
                // the parent update did.
                statusCode = "0000";
                errMsg = "";
                return num;
            }
            else
            {
                statusCode = "1003";
                errMsg = "EX1003:数据库操作失败，请联系DBA";
                return num;
            }
        }

        /// <summary>
        /// 获取事件类型列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetEventBoxType(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            string configSql = "";
            // The main table is found from the 隐患事件 configuration, and its distinct 事件类型 values
            // make the list.
            configSql = "select distinct 事件主表 from 工单事件配置表 where 事件名称 = '隐患事件'";
            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(configSql, ref errMsg);
            if (dtConfig == null || errMsg != "")
            {
                // A query error throws instead of returning a code. When no configuration row
                // exists, Rows[0] throws IndexOutOfRangeException.
                throw new Exception(errMsg);
            }
            string table = DBTool.ToString(dtConfig.Rows[0]["事件主表"]);
            // The configured name is put into the SQL as the table to read.
            sql = string.Format("select distinct 事件类型 from {0}", table);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> eventTypes = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string eventType = dt.Rows[i]["事件类型"].ToString();
                // DISTINCT already removes duplicates; blank and whitespace-only types are skipped
                // here.
                if (string.IsNullOrWhiteSpace(eventType))
                {
                    continue;
                }
                eventTypes.Add(eventType);
            }

            return eventTypes;
        }



        //======================================跟踪监测反馈模块===========================================

        /// <summary>
        /// 获取隐患事件的到位反馈信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HiddenArrive> GetHiddenDangerArriveInfo(string id, string eventCode, out string statusCode, out string errMsg)
        {
            // On every path statusCode and errMsg stay empty; callers tell no data from a failure
            // only by the null result.
            statusCode = "";
            errMsg = "";

            // Arrival records reach their event through the work-order state table. The user joins
            // pull in the group name of each type-1 group the arriving user belongs to.
            string sql = string.Format(@"
                        select distinct 绍兴隐患到位表.*,绍兴隐患事件表.隐患位置 ,FLOW_GROUPS.名称 as 机构名称 
                        from 绍兴隐患到位表
                        join 工单流程状态表 on 绍兴隐患到位表.工单编号 = 工单流程状态表.工单编号 
                        join 绍兴隐患事件表 on 绍兴隐患事件表.事件编号 = 工单流程状态表.事件编号
                        join FLOW_USERS on 绍兴隐患到位表.UserID = FLOW_USERS.用户ID
                        join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                        join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID and FLOW_GROUPS.类型 = 1
                        where 1=1");
            // Both filters are optional; with neither, every arrival record is returned.
            if (!string.IsNullOrEmpty(id))
            {
                sql += string.Format(" and 绍兴隐患到位表.ID = '{0}'", EscapeSql(id));
            }
            if (!string.IsNullOrEmpty(eventCode))
            {
                sql += string.Format(" and 工单流程状态表.事件编号 = '{0}'", EscapeSql(eventCode));
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Zero rows and a failed query both return null, with no status set.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }


            List<HiddenArrive> list = new List<HiddenArrive>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                HiddenArrive arrive = new HiddenArrive();
                // Every value is read through DBTool.ToString, so the fields are all text,
                // including times and coordinates.
                arrive.ID = DBTool.ToString(row["ID"]);
                arrive.caseCode = DBTool.ToString(row["工单编号"]);
                arrive.position = DBTool.ToString(row["坐标位置"]);
                arrive.address = DBTool.ToString(row["隐患位置"]);
                arrive.area = DBTool.ToString(row["区域位置"]);
                arrive.userID = DBTool.ToString(row["UserID"]);
                arrive.userName = DBTool.ToString(row["到位人"]);
                arrive.arriveTime = DBTool.ToString(row["到位时间"]);
                arrive.arrivePos = DBTool.ToString(row["到位坐标"]);
                arrive.group = DBTool.ToString(row["机构名称"]);
                arrive.arriveStatus = DBTool.ToString(row["到位状态"]);
                list.Add(arrive);
            }

            return list;
        }


        /// <summary>
        /// 获取隐患事件的处置意见信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HiddenMessage> GetHiddenMessageInfo(string id, string eventCode, out string statusCode, out string errMsg)
        {
            // Returns the disposal opinions for an event or for one opinion ID; statusCode stays
            // empty on every path.
            statusCode = "";
            errMsg = "";

            // Only the opinion table's columns are selected. The left joins to users, roles and
            // groups can multiply rows, and DISTINCT folds those copies back into one.
            string sql = string.Format(@"
                        select distinct 绍兴隐患处置意见表.* from 绍兴隐患处置意见表
                        join 绍兴隐患事件表 on 绍兴隐患事件表.事件编号 = 绍兴隐患处置意见表.事件编号
                        left join FLOW_USERS on 绍兴隐患处置意见表.发送人名称 = FLOW_USERS.名称
                        left join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                        left join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID and FLOW_GROUPS.类型 = 1
                        where 1=1");
            // With neither ID nor code given, all opinions joined to an existing event are
            // returned.
            if (!string.IsNullOrEmpty(id))
            {
                sql += string.Format(" and 绍兴隐患处置意见表.ID = '{0}'", EscapeSql(id));
            }
            if (!string.IsNullOrEmpty(eventCode))
            {
                sql += string.Format(" and 绍兴隐患处置意见表.事件编号 = '{0}'", EscapeSql(eventCode));
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Null stands for both no data and a failed query.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }


            List<HiddenMessage> list = new List<HiddenMessage>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                HiddenMessage message = new HiddenMessage();
                message.ID = DBTool.ToString(row["ID"]);
                message.EventCode = DBTool.ToString(row["事件编号"]);
                message.Opinion = DBTool.ToString(row["处置意见"]);
                message.Reporter = DBTool.ToString(row["发送人名称"]);
                message.ReportTime = DBTool.ToString(row["发送时间"]);
                message.Receiver = DBTool.ToString(row["接收人"]);
                message.SendWay = DBTool.ToString(row["发送方式"]);
                list.Add(message);
            }

            return list;
        }


        /// <summary>
        /// 获取隐患事件-处置意见和反馈信息列表
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HiddenMessageFeedback> GetHiddenMessageandFeedbackInfo(string eventCode, out string statusCode, out string errMsg)
        {
            // Gives one time-ordered timeline of opinions and on-site feedback for one event.
            statusCode = "";
            errMsg = "";

            // Both sources go into the generic columns t1 to t7, and t7 tags each row '处置意见' or
            // '反馈'. The meaning depends on the tag: t2 is the opinion or the arrival flag, t3 the
            // sender or the description, t6 the send method or the photo. UNION removes identical
            // rows. Soft-deleted feedback is excluded, and sorting is by time t4.
            string sql = string.Format(@"select * from 
                                (select 事件编号 as t1, 处置意见 as t2,发送人名称 as t3, 发送时间 as t4, 接收人 as t5, 发送方式 as t6, '处置意见' as t7 from 绍兴隐患处置意见表  where 事件编号 ='{0}' 
                                union 
                                select 绍兴隐患反馈表.工单编号 as t1, 绍兴隐患反馈表.是否到位 as t2, 绍兴隐患反馈表.现场描述 as t3, 绍兴隐患反馈表.上报时间 as t4, 绍兴隐患反馈表.上报人 as t5, 绍兴隐患反馈表.现场照片 as t6, '反馈' as t7
                                from 绍兴隐患反馈表 join 工单流程状态表 on 绍兴隐患反馈表.工单编号 = 工单流程状态表.工单编号
                                join 绍兴隐患事件表 on 工单流程状态表.事件编号 = 绍兴隐患事件表.事件编号
                                where (绍兴隐患反馈表.是否删除 <> 1 or 绍兴隐患反馈表.是否删除 is null) and 绍兴隐患事件表.事件编号 ='{0}') T order by t4", EscapeSql(eventCode));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }


            List<HiddenMessageFeedback> list = new List<HiddenMessageFeedback>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                HiddenMessageFeedback message = new HiddenMessageFeedback();
                message.t1 = DBTool.ToString(row["t1"]);
                message.t2 = DBTool.ToString(row["t2"]);
                message.t3 = DBTool.ToString(row["t3"]);
                message.t4 = DBTool.ToString(row["t4"]);
                message.t5 = DBTool.ToString(row["t5"]);
                // Only t6 is trimmed, which removes padding from the send-method or photo text.
                message.t6 = DBTool.ToString(row["t6"]).Trim();
                message.t7 = DBTool.ToString(row["t7"]);
                list.Add(message);
            }

            return list;
        }


        #region 手机软件
        /// <summary>
        /// 更新隐患点的到位状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="arriveStatus"></param>
        /// <returns></returns>
        public static bool UpdateArriveStatus(string id, string arriveStatus)
        {
            // Always returns true; the database message is discarded, so callers cannot tell
            // whether a row was changed.
            string errMsg = "";
            string sql = string.Format("update 绍兴隐患到位表 set 到位状态='{0}' where ID = '{1}'", EscapeSql(arriveStatus), EscapeSql(id));
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            return true;
        }

        /// <summary>
        /// 重置未处理事件的到位和反馈状态
        /// </summary>
        /// <returns></returns>
        public static bool UpdateArriveFeedState()
        {
            string errMsg = "";
            // Resets the arrival and feedback flags of every event not yet 已处理. Finished events
            // keep their flags.
            string sql = string.Format(@"update 绍兴隐患事件表 set 是否已到位 = '0',是否已反馈 = '0'
            from 绍兴隐患事件表 where 事件状态 != '已处理'");
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            return true;
        }

        /// <summary>
        /// 将隐患跟踪检测系统的数据同步到接口平台
        /// </summary>
        /// <returns></returns>
        public static bool SyncHiddenDangerEvent()
        {
            // Pulls key points and their detail records into the event and feedback tables, links
            // feedback to events, assigns codes, converts coordinates and starts flows for new
            // open events. The steps must run in this order.
            string errMsg = "";
            string errMsg2 = "";
            // MERGE keyed on ID0 = source ID. Matched events are overwritten and new ones
            // inserted; source rows that vanish are not deleted. State comes from 有效 (1 gives 处理中,
            // otherwise 已处理), update time from Lastime with AddTime as fallback, and handling
            // station from '站点_' plus 综合管理 of the mapped person.
            string sql = @"merge into 绍兴隐患事件表 t1
                using 
                (
	                select *,
	                CASE WHEN 有效=1 THEN '处理中' ELSE '已处理' END 事件状态,  
	                CASE WHEN (Lastime='' or Lastime is null) THEN AddTime ELSE Lastime END 更新时间,
                    '站点_'+绍兴隐患RTX账户人员对照表.综合管理 as 处理站点,  
                    绍兴隐患RTX账户人员对照表.管理员 as 上报人名称,  
                    绍兴隐患RTX账户人员对照表.综合管理 as 上报人部门,  
                    '隐患点' as 事件类型 
	                from 隐患管网关键点
	                left join 绍兴隐患RTX账户人员对照表 on 隐患管网关键点.UNO = 绍兴隐患RTX账户人员对照表.[1001]
                    where isdel = 0
                )t2 on t1.ID0 = t2.ID
                when matched then
                update set 
                t1.事发地址=t2.关键点名称, t1.施工单位=t2.施工单位, t1.施工方联系人=t2.联系人, t1.施工周期=t2.施工周期
                , t1.影响管径=t2.影响管段及口径, t1.与管道距离=t2.与管道距离, t1.存在问题=t2.存在问题, t1.采取措施=t2.采取措施
                , t1.是否盯防=t2.是否盯防, t1.备注=t2.备注, t1.事件状态=t2.事件状态, t1.上报时间=t2.Addtime
                , t1.更新时间=t2.更新时间, t1.ID0 = t2.ID, t1.坐标位置=t2.坐标, t1.处理站点 = t2.处理站点
                , t1.上报人名称 = t2.上报人名称, t1.上报人部门 = t2.上报人部门, t1.事件类型 = t2.事件类型
                when not matched then
                insert 
                (事发地址,施工单位,施工方联系人,施工周期,影响管径,与管道距离
                ,存在问题,采取措施,是否盯防,备注,事件状态,上报时间,更新时间,ID0,坐标位置,处理站点,上报人名称,上报人部门,事件类型)
                values 
                (t2.关键点名称,t2.施工单位,t2.联系人,t2.施工周期,t2.影响管段及口径,与管道距离
                ,t2.存在问题,t2.采取措施,t2.是否盯防,t2.备注,t2.事件状态,t2.Addtime,t2.更新时间,t2.ID,t2.坐标,t2.处理站点,t2.上报人名称,t2.上报人部门,t2.事件类型);";

            // Every sync overwrites 坐标位置 with the source's raw value, and the loops below convert
            // it again.
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

            // Same MERGE pattern for detail records into the feedback table, keyed on ID0. Every
            // synced record is marked '已到位' and reporter data comes from the same person table.
            sql = @"merge into 绍兴隐患反馈表 t1
                using 
                (
	                select 隐患管网关键点_明细.*,
                    绍兴隐患RTX账户人员对照表.管理员 as 上报人名称,  
                    绍兴隐患RTX账户人员对照表.综合管理 as 上报人部门  
	                from 隐患管网关键点_明细 
                    left join 绍兴隐患RTX账户人员对照表 on 隐患管网关键点_明细.UNO = 绍兴隐患RTX账户人员对照表.[1001]
                    where isdel = 0
                )t2 on t1.ID0 = t2.ID
                when matched then
                update set 
                t1.现场描述=t2.[CONTENT], t1.备注=t2.ADDER, t1.上报时间=t2.ADDTIME
                , t1.坐标位置=t2.ZB, t1.ID0 = t2.ID, t1.是否到位 = '已到位', t1.上报人 = t2.上报人名称, t1.上报人部门 = t2.上报人部门
                when not matched then
                insert 
                (现场描述,备注,上报时间,坐标位置,ID0,是否到位,上报人,上报人部门)
                values 
                (t2.[CONTENT],t2.ADDER,t2.ADDTIME,t2.ZB,t2.ID,'已到位', t2.上报人名称, t2.上报人部门);";

            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

            // Feedback is linked to events by exact equality of the coordinate text. It must run
            // before the conversion loops below, while both tables still hold the raw coordinates
            // just written by the MERGEs.
            sql = @"update 绍兴隐患反馈表 set 事件编号=绍兴隐患事件表.事件编号
            from 绍兴隐患反馈表,绍兴隐患事件表
            where 绍兴隐患反馈表.坐标位置 = 绍兴隐患事件表.坐标位置";
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);



            //坐标转换
            sql = @"select * from 绍兴隐患事件表 where ID0>0";
            // Only rows that came from the sync (ID0 > 0) are processed.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // PatrolInterface starts the reporting flow for events that have none yet.
            var interfaceDoc = new PatrolInterface();

            var service = new Peldavia.MapGISCitySvr.CoorTrans.CoorTransREST();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = dt.Rows[i]["ID"].ToString();

                //生成事件编号
                string eventCode = DBTool.ToString(dt.Rows[i]["事件编号"]);
                // An existing code is kept; a missing one is built as "YH", the last two digits of
                // the current year and the ID padded to seven digits, e.g. ID 42 gives "YH" + yy +
                // "0000042".
                if (string.IsNullOrWhiteSpace(eventCode))
                {
                    eventCode = "YH" + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", DBTool.ToInt(dt.Rows[i]["ID"]));
                }

                // Every synced row gets its code and the fixed event name 隐患事件 written back, which
                // other queries filter on.
                string sql2 = string.Format("update 绍兴隐患事件表 set 事件编号='{0}',事件名称='{1}' where ID={2}", eventCode, "隐患事件", id);
                DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref errMsg);

                string xy = dt.Rows[i]["坐标位置"].ToString();
                if (!string.IsNullOrEmpty(xy))
                {
                    string[] xys = xy.Split(',');
                    if (xys.Length > 1)
                    {
                        // The event table passes the two parts to BLToXY in swapped order and
                        // stores "y1,x1". The feedback loop below passes them unswapped and stores
                        // "x1,y1".
                        var coor = service.BLToXY(xys[1], xys[0]);
                        sql2 = string.Format("update 绍兴隐患事件表 set 坐标位置='{1}'  where ID={0}", id, coor.y1.ToString() + "," + coor.x1.ToString());
                        DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref errMsg);
                    }

                }
                // Open events with no work-order state row start their flow through
                // AfterEventReport. Once the flow has created a state row, the event is not
                // reported again on later runs.
                if (dt.Rows[i]["事件状态"].ToString() != "已处理")
                {
                    //接口平台提交隐患上报
                    sql2 = string.Format("select * from 工单流程状态表 where 事件编号 = '{0}'", eventCode);
                    if (DatabaseHelper.Instance.GetRecordCount(sql2, out errMsg2) < 1)
                    {
                        string spErrMsg = "";
                        interfaceDoc.AfterEventReport("绍兴隐患事件", "绍兴隐患事件表", eventCode, out spErrMsg, out errMsg2);
                    }
                }

            }

            // Feedback coordinates are converted from the raw MERGE values in the same way, but in
            // "x,y" order.
            sql = @"select * from 绍兴隐患反馈表 where ID0>0";
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = dt.Rows[i]["ID"].ToString();
                string xy = dt.Rows[i]["坐标位置"].ToString();
                if (!string.IsNullOrEmpty(xy))
                {
                    string[] xys = xy.Split(',');
                    if (xys.Length > 1)
                    {
                        var coor = service.BLToXY(xys[0], xys[1]);
                        string sql2 = string.Format("update 绍兴隐患反馈表 set 坐标位置='{1}'  where ID={0}", id, coor.x1.ToString() + "," + coor.y1.ToString());
                        DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref errMsg);
                    }

                }
            }

            // Always returns true; errors of the individual statements are not reported.
            return true;
        }




        /// <summary>
        /// 检查是否完成整改
        /// </summary>
        /// <returns></returns>
        public static bool AutoCreateReformEvent()
        {
            //巡检计划完成后，自动补充上报整改事件上去。
            string errMsg = "";
            // Selects unprocessed patrol tasks with points that have feedback but no IsDeal mark,
            // plus the feedback table configured for each point's layer. The inner join on
            // point.LayerName drops tasks without such a point.
            string sql = string.Format(@"select task.Code, task.Name, point.*,config.反馈表名 from CIV_PATROL_TASK task
                left join CIV_PATROL_TASK_POINT point on task.ID = point.TaskID and point.IsFeedback=1 and (point.IsDeal = '' or point.IsDeal is null)
                join 工单设备反馈配置表 config on point.LayerName = config.图层名称
                where (task.IsDeal = '' or task.IsDeal is null)");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            //存储部门对应的值
            Dictionary<int, string> stationDict = new Dictionary<int, string>();
            // There must be exactly one 整改事件 configuration. If it is missing the job throws before
            // any point is touched, and only the first row is used.
            string query = string.Format("select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "整改事件");
            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
            //配置好后，只有一条，因此这里直接取出
            if (dtConfig == null || dtConfig.Rows.Count == 0)
            {
                throw new Exception("未查询到相应的事件");
            }
            string bizCode = dtConfig.Rows[0]["业务编码"].ToString();
            string eventName = dtConfig.Rows[0]["事件名称"].ToString();
            string eventTable = dtConfig.Rows[0]["事件主表"].ToString();
            // Each point is handled in its own try block. Any exception is swallowed, and a point
            // left without IsDeal is picked up again on the next run.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    DataRow dr = dt.Rows[i];
                    string code = DBTool.ToString(dr["Code"]);
                    string name = DBTool.ToString(dr["Name"]);
                    string pointID = DBTool.ToString(dr["ID"]);
                    string position = DBTool.ToString(dr["Position"]);
                    string layerName = DBTool.ToString(dr["LayerName"]);
                    string gisLayer = DBTool.ToString(dr["GisLayer"]);
                    string gisID = DBTool.ToString(dr["FieldValue"]);
                    int isFeedback = DBTool.ToInt(dr["IsFeedback"]);
                    int feedbackMan = DBTool.ToInt(dr["FeedbackMan"]);
                    int feedbackID = DBTool.ToInt(dr["FeedbackID"]);
                    string tableName = DBTool.ToString(dr["反馈表名"]);
                    //获取整个数据
                    sql = string.Format("select * from {0} where ID = '{1}'", tableName, feedbackID);
                    DataTable dtFeedback = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

                    //从反馈结果中取出需要保存的字段
                    string layerEvent = "";
                    string picture = "";
                    bool needReform = false;
                    // Scans the columns by name: 拍照 gives the picture, 异常项 the anomaly, and 需整改
                    // equal to "是" sets needReform. The scan stops at the first row that needs
                    // reform, so picture and anomaly come from that row.
                    for (int j = 0; j < dtFeedback.Rows.Count; j++)
                    {
                        for (int k = 0; k < dtFeedback.Columns.Count; k++)
                        {
                            string value = DBTool.ToString(dtFeedback.Rows[j][k]);
                            if (dtFeedback.Columns[k].ToString() == "拍照")
                            {
                                picture = value;
                            }
                            if (dtFeedback.Columns[k].ToString() == "异常项")
                            {
                                layerEvent = value;
                            }
                            if (dtFeedback.Columns[k].ToString() == "需整改" && value == "是")
                            {
                                needReform = true;
                            }
                        }
                        if (needReform)
                        {
                            break;
                        }
                    }
                    //如果没有这个项或者不是需要整改的
                    if (!needReform)
                    {
                        // Points that need no reform, including feedback without a 需整改 column, are
                        // marked handled and get no event.
                        string sqlUpdate = string.Format("update CIV_PATROL_TASK_POINT set IsDeal = '1' where ID = '{0}'", pointID);
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate, ref errMsg);
                        continue;
                    }
                    //将部门ID转为部门名称
                    string stationName = "";
                    // Station names are cached per feedback user for this run. An empty result is
                    // cached too, so a user without a station is looked up only once.
                    if (stationDict.ContainsKey(feedbackMan))
                    {
                        stationName = stationDict[feedbackMan];
                    }
                    else
                    {
                        var result = WorkFlowManageOper.GetStation(feedbackMan.ToString());
                        if (result.getMe.Count < 1)
                        {
                            stationName = "";
                        }
                        else
                        {
                            stationName = result.getMe[0];
                        }
                        stationDict.Add(feedbackMan, stationName);
                    }
                    // A point without a station gets no event and no IsDeal mark, so it is retried
                    // on later runs.
                    if (string.IsNullOrEmpty(stationName))
                    {
                        continue;
                    }
                    // The reform event carries the patrol task, the GIS layer and ID, the
                    // coordinates, the picture, the anomaly and the station, and is filed under
                    // the feedback user's ID.
                    var eventInfo = new EventInfoPostParam();
                    eventInfo.DataParam = new FlowInfoPostParam();
                    eventInfo.TableName = eventTable;
                    eventInfo.EventName = eventName;
                    eventInfo.DataParam.caseInfo.UserID = feedbackMan;
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("巡检计划编号", code));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("巡检计划名称", name));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("GIS图层", gisLayer));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("GIS编号", gisID));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("坐标位置", position));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("现场图片", picture));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("巡检异常项", layerEvent));
                    eventInfo.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", stationName));
                    eventInfo.BizCode = bizCode;
                    int sendNum = 0;
                    string eventCode = "";
                    int result3 = 0;
                    try
                    {
                        // A save exception is logged with the task code and GIS ID; result3 then
                        // stays 0.
                        result3 = TelnoDex.EventMethod.SaveEventData(eventInfo, out sendNum, out eventCode, out errMsg);
                    }
                    catch (Exception e)
                    {
                        Logger.Append(System.DateTime.Now, "AutoCreateReformEvent", "CitySvr_Biz_VELRONIA.dll", 1.0, "err", "保存整改事件失败巡检计划编号:" + code + "，GIS编号:" + gisID + ",errMsg:" + e.Message, DBTool.GetClientIP());
                    }
                    // Checks whether a reform event for this task code, GIS ID and task name
                    // already exists.
                    int number = DatabaseHelper.Instance.GetRecordCount("select ID from " + eventTable + " where 巡检计划编号 = '" + EscapeSql(code) + "' and GIS编号 = '" + EscapeSql(gisID) + "' and 巡检计划名称 = '" + EscapeSql(name) + "'", out errMsg);

                    sql = string.Format("update CIV_PATROL_TASK_POINT set IsDeal = '1' where ID = '{0}'", pointID);
                    // When such an event exists, the point is marked handled even if the save
                    // above failed. This stops a point whose event was already written from
                    // creating a second event.
                    if (number > 0)
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                    }
                    // A failed save ends this point through the swallowed exception. A successful
                    // save marks the point below, running the same update again when it was
                    // already applied above.
                    if (result3 < 1)
                    {
                        throw new Exception("数据插入失败,可能是字段不符");
                    }
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }catch(Exception)
                {

                }
                    
                
            }

            //将点位已全部处理的巡检计划置为已处理
            string update2 = string.Format(@"
                update CIV_PATROL_TASK set IsDeal = 1
                from CIV_PATROL_TASK task
                join 
                (
                 select TaskID,SUM(CASE WHEN (IsDeal = 0 or IsDeal = '' or IsDeal is null) THEN 1 ELSE 0 END) Nums from CIV_PATROL_TASK_POINT
                 group by TaskID
                ) point on task.ID = point.TaskID
                where Nums < 1 ");
            // A task becomes handled once none of its points has an IsDeal value of 0, empty or
            // null. Tasks with no points at all are missing from the grouped subquery and stay
            // open.
            DatabaseHelper.Instance.ExecuteNonQuery(update2, ref errMsg);
            return true;
        }

        /// <summary>
        /// 发送整改预提醒消息
        /// </summary>
        /// <returns></returns>
        public static bool AutoSendRtxAndMessage()
        {
            //获取RTX发送模板
            string template =WorkFlowSupport.getDataDictValue("RTX短信模板");
            //先查询出还有3天到整改时间的事件
            string errMsg = "";
            // Picks reform cases at the 现场整改 node whose deadline is less than 72 hours away
            // (overdue ones too, since the hour difference is then negative) and that have not
            // been messaged. The phone comes through left joins and may be null.
            string sql = @"select datediff(hh,GETDATE(),caseInfo.整改处理时限) ,caseinfo.*, users.工号,phone.PHONE_NUMBER as 电话号码 from 绍兴整改工单表 caseInfo 
                                join 工单流程状态表 caseState on caseInfo.工单编号 = caseState.工单编号
                                join FLOWDOINGCASE doing on caseState.工单编号 = doing.案件编号
                                join FLOWNODE node on doing.活动ID = node.活动ID and node.节点名称 = '现场整改'
                                join FLOW_USERS users on doing.承办人ID = users.用户ID
                                left join PATROLMAN patrolMan on users.用户ID = patrolMan.USERID
                                left join PATROL_PHONE phone on patrolMan.PHONE_ID = phone.PHONE_ID 
                                where datediff(hh,GETDATE(),caseInfo.整改处理时限)<72 and caseInfo.整改处理时限 is not null and caseInfo.整改处理时限 != '' 
                                and (caseInfo.发送信息 = '' or caseInfo.发送信息 is null or caseInfo.发送信息 = 0)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string caseID = DBTool.ToString(dt.Rows[i]["工单编号"]);
                string no = DBTool.ToString(dt.Rows[i]["工号"]);
                string phone = DBTool.ToString(dt.Rows[i]["电话号码"]);
                // The template is filled with the case number as {0}. A template that uses a
                // higher index makes string.Format throw FormatException.
                string msg = string.Format(template, caseID);
                //插入短信或RTX发送表
                //0 - 待发送
                string sql2 = string.Format("insert into RTXINFO (RTXNO,RTXMSG,STATE,ADDTIME) values('{0}','{1}','{2}','{3}')", no, msg, 0, DateTime.Now.ToString());
                // Queues an RTX message with STATE 0, the pending value according to the comment
                // above.
                int number = DatabaseHelper.Instance.ExecuteNonQuery(sql2);
                //0 - 待发送 
                string sql3 = string.Format("insert into SMSendWS (DestTermID,MsgContent,MsgLen,Sended,AddTime,FromID) values('{0}','{1}','{2}','{3}','{4}','{5}')", phone, msg, msg.Length, 0, DateTime.Now.ToString(), 0);
                // Queues an SMS with the message length and Sended 0 in the SMS table.
                int number2 = DatabaseHelper.Instance.ExecuteNonQuery(sql3);
                // Only when both inserts succeed is the case flagged as messaged. Otherwise it is
                // selected again next run, and the insert that did succeed is repeated.
                if (number > 0 && number2 > 0)
                {
                    //1 - 已发送
                    string sql4 = string.Format("update 绍兴整改工单表 set 发送信息 = '1' where 工单编号 = '{0}'", caseID);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql4);
                }
                else
                {
                    continue;
                }
            }
            // Always returns true, whatever happened to the individual inserts.
            return true;
        }

        #endregion


        #region  维修GIS
        
        /// <summary>
        /// 判断事件所属图层是否必须进行GIS校验
        /// </summary>
        /// <param name="eventid"></param>
        /// <returns></returns>
        public static ResultData<bool> IsValidate(string eventid)
        {
            // The answer starts as false, and every early return keeps that value.
            ResultData<bool> retn = new ResultData<bool>();
            retn.DataList.Add(false);
            retn.Success();
            if (String.IsNullOrWhiteSpace(eventid))
            {
                return retn;
            }
            string sql = "SELECT TABLENAME FROM PATROL_EVENTINFO WHERE ID='{0}'";
            sql = string.Format(sql, EscapeSql(eventid));
            // The event's layer comes from PATROL_EVENTINFO; an unknown event or a blank layer
            // means no check is required.
            string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (String.IsNullOrWhiteSpace(tableName))
            {
                return retn;
            }
            // The dictionary value is a comma-separated list of layers that must be checked.
            string mustJudge = WorkFlowSupport.getDataDictValue("GISMustValidate");

            if (String.IsNullOrWhiteSpace(mustJudge))
            {
                return retn;
            }

            // Exact, case-sensitive element match with no trimming: "A,B" contains "B", but "A, B"
            // does not.
            if (mustJudge.Split(',').Contains(tableName))
            {
                retn.DataList.Clear();
                retn.DataList.Add(true);
                return retn;
            }

            return retn;
        }

        /// <summary>
        /// 获取事件关联的GIS图层和编号
        /// </summary>
        /// <param name="eventid"></param>
        /// <returns></returns>
        public static ResultData<RepairGis> GetRepairGis(string eventid)
        {
            // Errors are returned inside the result through retn.Exception, not thrown to the
            // caller.
            string err = string.Empty;
            ResultData<RepairGis> retn = new ResultData<RepairGis>();
            retn.Success();
            try
            {
                if (String.IsNullOrWhiteSpace(eventid))
                {
                    err = "eventid不能为空";
                    throw new Exception(err);
                }
                string sql = "SELECT PIPEID0, TABLENAME FROM PATROL_EVENTINFO WHERE ID='{0}'";
                sql = string.Format(sql, EscapeSql(eventid));
                // A null table means the query failed, and the helper's message is rethrown.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                if (dt == null)
                {
                    throw new Exception(err);
                }
                // Exactly one row is required; zero rows, and more than one row, are both reported
                // as a missing task.
                if (dt.Rows.Count != 1)
                {
                    err = "该任务不存在";
                    throw new Exception(err);
                }
                DataRow row = dt.Rows[0];
                RepairGis rg = new RepairGis();
                // The layer name and GIS number are returned as text for the repair client.
                rg.layerName = DBTool.ToString(row["TABLENAME"]);
                rg.gisNO = DBTool.ToString(row["PIPEID0"]);
                retn.DataList.Add(rg);
                return retn;
            }
            catch (Exception ex)
            {
                retn.Exception(ex);
                return retn;
            }
        }
        #endregion

        #region 开关阀
        /// <summary>
        /// 获取开关阀指令信息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ValveModel> GetValveOrderInfo(string eventCode,string info, out string statusCode, out string errMsg)
        {
            // Returns all valve instructions of one event, optionally filtered by keyword, in
            // execution order.
            statusCode = "0000";
            errMsg = "";
            // A blank event code returns null with code 1004 before any query runs.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件编号不能为空";
                return null;
            }
            string sql = string.Format("select * from dbo.开关阀指令执行记录表 where 事件编号 = '{0}' ", EscapeSql(eventCode));
            if (!string.IsNullOrWhiteSpace(info)) {
                // The keyword matches position or completion text as a substring.
                sql += string.Format(" and (位置 like '%{0}%' or 完成情况 like '%{0}%')",EscapeSql(info));
            }
            // The operation order sets the sequence in which the instructions are carried out.
            sql += " order by 操作顺序 asc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql,ref errMsg);
            // No rows and a failed query both return null, and statusCode stays "0000".
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            List<ValveModel> list = new List<ValveModel>();
            ValveModel model;
            foreach (DataRow row in dt.Rows) {
                model = new ValveModel();
                // This mapping leaves 开关状态 unset, unlike the paged version below.
                model.ID = DBTool.ToInt(row["ID"]);
                model.事件编号 = DBTool.ToString(row["事件编号"]);
                model.GIS图层 = DBTool.ToString(row["GIS图层"]);
                model.GIS编号 = DBTool.ToString(row["GIS编号"]);
                model.阀门编号 = DBTool.ToString(row["阀门编号"]);
                model.规格 = DBTool.ToString(row["规格"]);
                model.位置 = DBTool.ToString(row["位置"]);
                model.图片 = DBTool.ToString(row["图片"]);
                model.X = DBTool.ToString(row["X"]);
                model.Y = DBTool.ToString(row["Y"]);
                model.完成情况 = DBTool.ToString(row["完成情况"]);
                model.备注 = DBTool.ToString(row["备注"]);
                model.指令内容 = DBTool.ToString(row["指令内容"]);
                model.操作时间 = DBTool.ToDateString(row["操作时间"]);
                model.操作顺序 = DBTool.ToInt(row["操作顺序"]);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 获取开关阀指令信息（分页）
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageNum">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向(desc|asc)</param>
        /// <param name="eventCode"></param>
        /// <param name="info"></param>
        /// <param name="totalNum">输出参数,返回总条数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ValveModel> GetValveOrderInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string eventCode, string info,string dateFrom,string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // Unlike GetValveOrderInfo, the event code is optional here, so all instructions can
            // be listed.
            string sql = string.Format("select * from dbo.开关阀指令执行记录表 where 1=1 ");
            //如果编号不为空，则加上编号约束
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                sql += string.Format(" and 事件编号 = '{0}'", EscapeSql(eventCode));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The keyword is trimmed and also matched against the valve number.
                sql += string.Format(" and (位置 like '%{0}%' or 完成情况 like '%{0}%' or 阀门编号 like '%{0}%')",EscapeSql(info.Trim()));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime timeFrom = new DateTime();
                DateTime timeTo = new DateTime();
                // Both bounds are required. An unparsable date becomes DateTime.MinValue, and the
                // end moves one day forward so the whole end day is included.
                DateTime.TryParse(dateFrom, out timeFrom);
                DateTime.TryParse(dateTo, out timeTo);
                timeTo = timeTo.AddDays(1);
                sql += string.Format(" and 操作时间 > '{0}' and 操作时间 < '{1}'", timeFrom.ToString(), timeTo.ToString());
            }
            // The total is taken before paging so the caller can compute the page count.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            //返回分页数据
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The sort text is checked against the columns of the query before it is placed
                // into SQL.
                if (!IsSortFieldList(sql, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:排序字段不存在";
                    return null;
                }
                // Same window arithmetic as the event box, e.g. pageSize 10 and pageNum 2 give
                // from = 11 and to = 21. No pinned-first prefix is added here.
                int from = pageSize * (pageNum - 1) + 1;
                int to = pageSize * (pageNum) + 1;
                // Only the exact "desc" turns on the descending flag.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, from, to, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // On failure statusCode becomes 1004 and the helper's own errMsg is left unchanged.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }
            List<ValveModel> list = new List<ValveModel>();
            ValveModel model;
            foreach (DataRow row in dt.Rows)
            {
                model = new ValveModel();
                model.ID = DBTool.ToInt(row["ID"]);
                model.事件编号 = DBTool.ToString(row["事件编号"]);
                model.GIS图层 = DBTool.ToString(row["GIS图层"]);
                model.GIS编号 = DBTool.ToString(row["GIS编号"]);
                model.阀门编号 = DBTool.ToString(row["阀门编号"]);
                model.规格 = DBTool.ToString(row["规格"]);
                model.位置 = DBTool.ToString(row["位置"]);
                model.图片 = DBTool.ToString(row["图片"]);
                model.X = DBTool.ToString(row["X"]);
                model.Y = DBTool.ToString(row["Y"]);
                model.完成情况 = DBTool.ToString(row["完成情况"]);
                model.备注 = DBTool.ToString(row["备注"]);
                model.指令内容 = DBTool.ToString(row["指令内容"]);
                model.开关状态 = DBTool.ToString(row["开关状态"]);
                model.操作时间 = DBTool.ToDateString(row["操作时间"]);
                model.操作顺序 = DBTool.ToInt(row["操作顺序"]);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 添加开关阀指令信息
        /// </summary>
        /// <param name="eventid">开关阀指令事件ID</param>
        /// <param name="items">指令列表</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int AddValveOrderInfo(string eventid, List<ValveModel> items, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int sendNum = 0;
            // A blank ID returns 0 with code 1004 before any query runs.
            if (string.IsNullOrWhiteSpace(eventid))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件ID不能为空";
                return 0;
            }

            // The instructions are filed under the event code taken from the valve event row, not
            // under the ID passed in.
            string sql = string.Format("select 事件编号 from 开关阀指令事件表 where id = '{0}'", EscapeSql(eventid));
            string eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
            // An unknown ID returns 0 while statusCode is still "0000", so callers must check the
            // count.
            if (string.IsNullOrWhiteSpace(eventCode)) {
                return 0;
            }

            sql = "";
            // All inserts are joined into one batch separated by semicolons and sent in a single
            // call. Each instruction's operation order is written as a number without quotes.
            foreach (var each in items)
            {
                sql += string.Format(@"insert into 开关阀指令执行记录表 (事件编号,GIS图层,阀门编号,GIS编号,规格,位置,X,Y,开关状态,指令内容,操作顺序) 
                    values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}');"
                    , EscapeSql(eventCode)
                    , EscapeSql(each.GIS图层)
                    , EscapeSql(each.阀门编号)
                    , EscapeSql(each.GIS编号)
                    , EscapeSql(each.规格)
                    , EscapeSql(each.位置)
                    , EscapeSql(each.X)
                    , EscapeSql(each.Y)
                    ,EscapeSql(each.开关状态)
                    ,EscapeSql(each.指令内容)
                    ,each.操作顺序);
            }
            // The affected-row count of the whole batch is checked; below 1 means nothing was
            // stored.
            sendNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if (sendNum<1) {
                statusCode = "1004";
                errMsg = "EX1004：阀门指令信息上报失败";
                return 0;
            }
            return sendNum;
        }
        #endregion

        #region 同步事件
        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="eventCode">事件编号，为空时同步所有未同步的事件</param>
        /// <returns></returns>
        public static string SyncData2OldSys(string eventCode)
        {
            // Only the leak-detection event table is synced.
            string eventMainTable = "绍兴检漏事件表";
            List<string> eventCodes = new List<string>();
            // A given code syncs just that event. Otherwise every event with no JIANLOUDETAIL row
            // matching its report time and coordinates is taken, oldest first.
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                eventCodes.Add(eventCode);
            }
            string startTime = "";
            if (eventCodes.Count == 0)
            {
                string sqlt = @"select T1.事件编号,T1.上报时间 from 绍兴检漏事件表 T1
                                left join [JIANLOUDETAIL] T2 on  T1.上报时间 = T2.[登记时间] and T1.坐标位置 = T2.[坐标]
                                where T2.EVENT_ID is null order by T1.上报时间 asc ";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlt);
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (string.IsNullOrWhiteSpace(startTime))
                        {
                            // The earliest report time among the pending events limits the cleanup
                            // query below.
                            startTime = DBTool.ToString(row["上报时间"]);
                        }
                        //获取单一编号
                        string oneEventCode = DBTool.ToString(row["事件编号"]);
                        eventCodes.Add(oneEventCode);
                    }
                }
            }
            string sds = "";
            // Only codes starting with "JL" are synced; other codes are skipped.
            foreach (var item in eventCodes)
            {
                //目前只有检漏可以同步
                if (item.StartsWith("JL"))
                {
                    // Each bool result is appended as text, so the return value is a run like
                    // "TrueFalse", one entry per synced code.
                    sds += SyncJLEvent(eventMainTable, item);
                }
            }

            //同步过后，避免出现两次感知事件，如果原层有重复的，则删除
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // Runs only in the sync-all mode. It deletes 检漏上报 entries from EVENTINFO reported
                // since startTime whose EVENT_ID has no JIANLOUDETAIL row, so an event reported
                // without its detail row does not appear twice after a later sync.
                string sql = @" select [EVENT_ID] from [EVENTINFO] where [EVENT_SOURCE]='检漏上报' and [REPORT_TIME]>='{0}'
                                      except
                                     select[EVENT_ID] from[JIANLOUDETAIL] ";
                sql = string.Format(sql, startTime);
                string sql2 = @"delete EVENTINFO where EVENT_ID in ({0})";
                sql2 = string.Format(sql2, sql);
                DatabaseHelper.Instance.ExecuteNonQuery(sql2);
            }
            return sds;
        }

        /// <summary>
        /// 同步检漏事件
        /// </summary>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public static bool SyncJLEvent(string eventMainTable, string eventCode)
        {
            // Reports one leak event to the mobile service, then writes the matching JIANLOUDETAIL
            // row that marks it as synced.
            string sql = "";
            string errMsg = "";
            sql = "SELECT * FROM " + eventMainTable + " WHERE 事件编号='" + EscapeSql(eventCode) + "'";
            // Rows[0] throws when the code has no row; the method expects an existing event.
            var row = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg).Rows[0];
            //组装成检漏信息
            Peldavia_MapGISCitySvr_Mobile.EventDetail ed = new Peldavia_MapGISCitySvr_Mobile.EventDetail();
            ed.roadname = Convert.ToString(row["管线位置"]);
            ed.eventcontent = "";
            ed.position = Convert.ToString(row["坐标位置"]);
            ed.pipeID0 = Convert.ToString(row["GIS编号"]);
            ed.tableName = Convert.ToString(row["GIS图层"]);
            // Picture names are resolved under the buffer directory's upload folder and zipped
            // into one byte array, which is sent as the first picture set.
            string jpPicPath = Convert.ToString(row["现场图片"]);
            if (!string.IsNullOrEmpty(jpPicPath))
            {
                List<string> pics = new List<string>();
                string[] picNames = jpPicPath.Split(',');
                foreach (var item in picNames)
                {
                    string path = EnvironmentTool.BufFilePath+"\\OutFiles\\UpLoadFiles\\" + item;
                    pics.Add(path);
                }
                byte[] picBytes = ZipOper.ZipFiles(pics);
                ed.firstPics = new byte[][] { picBytes };
            }
            else
            {
                ed.firstPics = null;
            }
            //获取人员ID
            sql = "SELECT 用户ID FROM FLOW_USERS WHERE 名称='" + EscapeSql(Convert.ToString(row["上报人名称"])) + "'";
            // The reporter's user ID is found by display name; a name with no match fails in
            // Convert.ToInt32 or yields 0, depending on what ExecuteScalar returns.
            int smartClientUserID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            Peldavia_MapGISCitySvr_Mobile.MobileREST m = new Peldavia_MapGISCitySvr_Mobile.MobileREST();
            int eventID = -1;
            // The report carries the original report time and the source '检漏上报', the same text the
            // cleanup in SyncData2OldSys filters on.
            string s = m._ReportEvent(smartClientUserID, 0, "0", ed, "",
                Convert.ToString(row["上报时间"]), "检漏上报");
            // The service must return a numeric event ID. Anything else returns false before the
            // detail row is written.
            if (string.IsNullOrEmpty(s) || !int.TryParse(s, out eventID))
            {
                return false;
            }
            // The detail row stores the report time and coordinates that SyncData2OldSys matches
            // on, plus the new EVENT_ID. After this insert, the event no longer counts as pending.
            sql = "insert into JIANLOUDETAIL(漏点类型,初判级别,漏点大小,漏点管径,材质,漏点地面,管线位置,坐标,登记时间,event_id) values  ("+
                "'"+EscapeSql(Convert.ToString(row["漏点类型"]))+"',"+
                "'"+EscapeSql(Convert.ToString(row["初判级别"]))+ "'," +
                "'" + EscapeSql(Convert.ToString(row["漏点大小"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["漏点管径"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["材质"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["漏点地面"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["管线位置"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["坐标位置"])) + "'," +
                "'" + EscapeSql(Convert.ToString(row["上报时间"])) + "'," +
                "" + eventID + ")";
            
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref errMsg);
            return num > 0 ? true : false;
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal, e.g.
            // "O'Neil" becomes "O''Neil". Null stays null, and string.Format renders it as empty
            // text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断表名是否为工单事件配置表中配置的事件主表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static bool IsEventMainTable(string tableName)
        {
            // A table name counts as valid only when at least one configuration row names it as an
            // event main table.
            string sql = string.Format("select count(*) from 工单事件配置表 where 事件主表 = '{0}'", EscapeSql(tableName));
            object obj = DatabaseHelper.Instance.ExecuteScalar(sql);
            int number = 0;
            int.TryParse(Convert.ToString(obj), out number);
            // A result that does not parse counts as 0, which is treated as not configured.
            return number > 0;
        }

        /// <summary>
        /// 判断排序字段是否都是查询结果中的列
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        private static bool IsSortFieldList(string sql, string sortFields)
        {
            string errMsg = "";
            // "top 0" runs the query for its column schema only. A query that fails yields null,
            // which rejects the sort.
            DataTable schema = DatabaseHelper.Instance.ExecuteDataTable(string.Format("select top 0 * from ({0}) T", sql), ref errMsg);
            if (schema == null)
            {
                return false;
            }
            // Each comma item must be "name" or "name asc|desc", e.g. "T.[上报时间] desc, 事件编号" checks
            // 上报时间 and 事件编号.
            foreach (string field in sortFields.Split(','))
            {
                string[] parts = field.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Empty items, such as the one left by a trailing comma, and items with extra
                // words are rejected.
                if (parts.Length == 0 || parts.Length > 2)
                {
                    return false;
                }
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                string name = parts[0];
                // A leading "T." alias is removed, because the callers' SQL wraps the query as T.
                if (name.StartsWith("T.", StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Substring(2);
                }
                // One pair of surrounding brackets is removed so "[name]" is checked as name; "[]"
                // alone is left as it is.
                if (name.StartsWith("[") && name.EndsWith("]") && name.Length > 2)
                {
                    name = name.Substring(1, name.Length - 2);
                }
                // Names that contain brackets, parentheses, semicolons, quotes, dashes, slashes or
                // asterisks are rejected, as are names that are not columns of the query. This
                // rules out expressions and leaves only plain column names.
                if (name.IndexOfAny(new char[] { '[', ']', '(', ')', ';', '\'', '-', '/', '*' }) >= 0 || !schema.Columns.Contains(name))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
