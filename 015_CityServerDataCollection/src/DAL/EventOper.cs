/*
 * Reads events and work orders that have been moved to year-suffixed archive tables. Each public
 * method first turns a year, given directly or taken from a time, into archive table names through
 * Archived. Archived returns an empty string for the current year or a later one, or when the copy
 * does not exist, and each method then stops with a status code. The overview and its export share
 * OverviewSql, which unions one select per configured event type over that year's archived main
 * tables. The case, flow-table and flow-map queries start from the row that ArchivedFlowState
 * finds in the archived state table. On success they return statusCode "0000" with an empty
 * errMsg; otherwise null or an empty value with an EX-coded message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CityServer.DataCollection.Model;
using TelnoDex;

namespace CityServer.DataCollection.DAL
{
    /// <summary>
    /// 归档事件的查询。CaseFlowDataCollection 把一年中办完（或删除）的事件、其工单的表、工单流程状态表、工单历史操作记录表、
    /// FLOW_CASEINFO 和 LANDFLOWGLOB 的记录移入表名后加年份的归档表（如 工单流程状态表2020）；这里按年份读这些表，
    /// 做 TelnoDex.EventManageOper 在当前表上做的事（事件概览、案件详情、元数据、流转日志、流程表、办理环节、流程图、导出）。
    /// </summary>
    public class EventOper
    {
        /// <summary>事件主表的公共栏位（归档表是事件主表的复制）</summary>
        private static readonly string[] EventColumns = { "ID", "事件名称", "事件编号", "事件状态", "上报人名称", "上报人部门", "上报时间", "更新时间", "上报站点", "处理站点", "更新状态", "坐标位置", "是否删除" };

        #region 归档表
        /// <summary>
        /// 表在某历史年份的归档表名；年份不是历史年份或该表没有该年的归档表时为空
        /// </summary>
        private static string Archived(string table, string year)
        {
            int y;
            // The year must parse and fall between 1900 and the year before DateTime.Now.Year,
            // because only past years are moved to archives; a blank table name is also rejected.
            if (string.IsNullOrWhiteSpace(table) || !int.TryParse(year, out y) || y < 1900 || y >= DateTime.Now.Year)
            {
                return "";
            }
            // Example: table LANDFLOWGLOB with year '2019' gives LANDFLOWGLOB2019, which is
            // returned only if DataBaseHelper.ExistTable finds it; otherwise the result is an
            // empty string.
            string name = table + y;
            return DataBaseHelper.ExistTable(name) ? name : "";
        }

        /// <summary>
        /// 时间所在的年份，不是时间时为空
        /// </summary>
        private static string YearOf(string time)
        {
            DateTime t;
            // Any text DateTime.TryParse accepts works, so '2019-06-30 08:00' gives '2019'. An
            // empty or unparsable time gives an empty string, which Archived then rejects.
            return DateTime.TryParse(time, out t) ? t.Year.ToString() : "";
        }

        /// <summary>
        /// 事件所在的归档年份：归档的工单流程状态表中有该事件或工单的年份，没有时为空
        /// </summary>
        private static DataRow ArchivedFlowState(string year, string eventCode, string caseNo)
        {
            string state = Archived("工单流程状态表", year);
            // At least one of eventCode and caseNo is required. With neither, the query below
            // would return the newest row of any event.
            if (state == "" || (string.IsNullOrWhiteSpace(eventCode) && string.IsNullOrWhiteSpace(caseNo)))
            {
                return null;
            }
            // The left join to the live 工单事件配置表 adds the event type's main table, summary fields
            // and 事件权限 to the archived state. The state row is kept even when its type is no
            // longer configured.
            string sql = "select top 1 s.*, c.事件主表, c.业务类型, c.业务编码, c.字段集, c.摘要字段, c.事件权限, c.是否发起, c.是否上报 from " + state +
                " s left join 工单事件配置表 c on c.事件名称 = s.事件名称 where 1=1";
            List<DbPara> paras = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                sql += " and s.事件编号 = @eventCode";
                paras.Add(DbPara.New("eventCode", eventCode));
            }
            // When both codes are given, both conditions must match.
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += " and s.工单编号 = @caseNo";
                paras.Add(DbPara.New("caseNo", caseNo));
            }
            // Several rows can match, for example one event with several work orders; the one with
            // the latest 开始时间 is returned.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by s.开始时间 desc", paras.ToArray());
            return dt == null || dt.Rows.Count == 0 ? null : dt.Rows[0];
        }
        #endregion

        #region 事件概览
        /// <summary>
        /// 某年归档的事件：所配置的事件类型（工单事件配置表，按业务类型、事件名称、系统类型筛选）的归档事件主表中的事件，
        /// 带事件类型的配置和摘要（摘要0..n），按事件状态、站点、简介、上报部门、上报人、上报时间筛选；没有归档表时为空
        /// </summary>
        private static string OverviewSql(string year, string userID, string sysType, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, List<DbPara> paras, out int summaryCount)
        {
            // summaryCount stays 0 when the configuration query yields no type.
            summaryCount = 0;
            // The type query runs with the parameters collected so far. paras goes on collecting
            // every later parameter as well, so the caller must run the returned SQL with this
            // same list.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + InList("bt", businessType, paras) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += " and 事件名称 in (" + InList("en", eventName, paras) + ")";
            }
            // Both of these system names select types whose 事件权限 lacks ',工程管理'. Any other system
            // name must appear as ',name' inside 事件权限.
            if (sysType == "业务系统" || sysType == "巡检系统")
            {
                sql += " and 事件权限 not like '%,工程管理%'";
            }
            else if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql += " and 事件权限 like @sysType";
                paras.Add(DbPara.New("sysType", "%," + sysType + "%"));
            }
            DataTable types = DataBaseHelper.ExecuteDataTable(sql, paras.ToArray());
            // A failed configuration query returns an empty string, which callers report as no
            // archived events for the year.
            if (types == null)
            {
                return "";
            }
            // Every union branch needs the same column count, so the widest summary list sets the
            // count: types with 'a,b' and 'c,d,e' give 3. An empty 摘要字段 still splits into one
            // item, so any configured type makes the count at least 1.
            foreach (DataRow type in types.Rows)
            {
                summaryCount = Math.Max(summaryCount, DBTool.ToString(type["摘要字段"]).Split(',').Length);
            }
            List<string> selects = new List<string>();
            for (int i = 0; i < types.Rows.Count; i++)
            {
                DataRow type = types.Rows[i];
                string table = Archived(DBTool.ToString(type["事件主表"]), year);
                // A type with no archived main table for the year is skipped rather than treated
                // as an error.
                if (table == "")
                {
                    continue;
                }
                string err;
                // Column names are compared case-insensitively. A failed column lookup gives an
                // empty set, and every common column then becomes null.
                HashSet<string> columns = new HashSet<string>(DataBaseHelper.GetTableColumnNames(table, out err) ?? new HashSet<string>(), StringComparer.OrdinalIgnoreCase);
                // A common column missing from this archived table is selected as null under the
                // same name, so the branches line up in the union.
                string select = "select " + string.Join(",", EventColumns.Select(c => columns.Contains(c) ? c : "null as " + c));
                string[] summary = DBTool.ToString(type["摘要字段"]).Split(',');
                for (int j = 0; j < summaryCount; j++)
                {
                    // Slot j takes the j-th configured field, converted to varchar(500), when the
                    // table has it; otherwise it is ''. In the example above, the two-field type
                    // gets '' as 摘要2.
                    select += j < summary.Length && summary[j] != "" && columns.Contains(summary[j]) ? ",convert(varchar(500)," + summary[j] + ") as 摘要" + j : ",'' as 摘要" + j;
                }
                // Each branch binds its own @type{i} to the event name, since several types can
                // share one archived main table.
                paras.Add(DbPara.New("type" + i, DBTool.ToString(type["事件名称"])));
                selects.Add(select + " from " + table + " where 事件名称 = @type" + i);
            }
            if (selects.Count == 0)
            {
                return "";
            }
            // The union is joined back to the configuration by 事件名称 to add the type's settings to
            // every row. Rows with 是否删除 = 1 are dropped, and null counts as not deleted.
            sql = "select T.*, c.业务编码, c.业务类型, c.事件主表, c.字段集, c.摘要字段, c.是否发起, c.是否上报 from (" + string.Join(" union all ", selects) +
                ") T join 工单事件配置表 c on T.事件名称 = c.事件名称 where (T.是否删除 is null or T.是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> stations = station.Split(',').ToList();
                if (sameStation == "1" && !string.IsNullOrWhiteSpace(userID))
                {
                    // With sameStation '1' and a user, the station list passed in is replaced by
                    // the user's stations from WorkFlowManageOper.GetStation.
                    stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                }
                List<string> likes = new List<string>();
                for (int i = 0; i < stations.Count; i++)
                {
                    paras.Add(DbPara.New("st" + i, stations[i]));
                    paras.Add(DbPara.New("stl" + i, "%," + stations[i] + ",%"));
                    // A station matches when 处理站点 equals it, or when either station column
                    // contains ',name,'. For example, 'A' matches 上报站点 ',A,B,'.
                    likes.Add("T.处理站点 = @st" + i + " or T.处理站点 like @stl" + i + " or T.上报站点 like @stl" + i);
                }
                // An empty station list makes the filter 1=0, so nothing is returned rather than
                // everything.
                sql += likes.Count == 0 ? " and 1=0" : " and (" + string.Join(" or ", likes) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += " and T.事件状态 in (" + InList("es", eventState, paras) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is trimmed and searched as a substring in the event code, reporter,
                // department and every summary slot.
                paras.Add(DbPara.New("info", "%" + eventInfo.Trim() + "%"));
                sql += " and (T.事件编号 like @info or T.上报人名称 like @info or T.上报人部门 like @info";
                for (int j = 0; j < summaryCount; j++)
                {
                    sql += " or T.摘要" + j + " like @info";
                }
                sql += ")";
            }
            if (!string.IsNullOrWhiteSpace(reportDepart))
            {
                sql += " and T.上报人部门 in (" + InList("rd", reportDepart, paras) + ")";
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                sql += " and T.上报人名称 in (" + InList("rp", reporter, paras) + ")";
            }
            DateTime from, to;
            // The date range applies only when both ends parse, and both bounds are inclusive; if
            // either end is missing, the whole date filter is dropped.
            if (DateTime.TryParse(dateFrom, out from) && DateTime.TryParse(dateTo, out to))
            {
                sql += " and T.上报时间 >= @dateFrom and T.上报时间 <= @dateTo";
                paras.Add(DbPara.New("dateFrom", from));
                paras.Add(DbPara.New("dateTo", to));
            }
            return sql;
        }

        /// <summary>
        /// 逗号分隔的值作为参数列表 @name0,@name1...
        /// </summary>
        private static string InList(string name, string values, List<DbPara> paras)
        {
            // Each item becomes its own parameter: prefix 'es' with 'x,y' adds @es0='x' and
            // @es1='y' and returns '@es0,@es1'. Items are not trimmed, so callers use a distinct
            // prefix for each filter to keep the names unique in one list.
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                paras.Add(DbPara.New(name + i, items[i]));
            }
            return string.Join(",", items.Select((v, i) => "@" + name + i));
        }

        /// <summary>
        /// 排序栏位（field1,asc/field2,desc 或 field1,field2）中的栏位都是概览的栏位时，返回 order by 的栏位，否则为空
        /// </summary>
        private static string OrderFields(string sortFields, int summaryCount)
        {
            // A blank sort gives no ordering.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return "";
            }
            // The allowed names are the common columns, the three configuration columns and 摘要0 up
            // to 摘要{summaryCount-1}. The names are put into the SQL text, so anything else rejects
            // the whole sort.
            List<string> known = EventColumns.Concat(new[] { "业务编码", "业务类型", "事件主表" }).Concat(Enumerable.Range(0, summaryCount).Select(j => "摘要" + j)).ToList();
            List<string> fields = new List<string>();
            // Parts are split on '/' and then on ','. 'asc' or 'desc' attaches to the field just
            // before it: '上报时间,desc/事件编号' gives '上报时间 desc,事件编号'.
            foreach (string part in sortFields.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] items = part.Split(',');
                foreach (string item in items)
                {
                    string field = item.Trim();
                    if (field.Equals("asc", StringComparison.OrdinalIgnoreCase) || field.Equals("desc", StringComparison.OrdinalIgnoreCase))
                    {
                        fields[fields.Count - 1] += " " + field.ToLower();
                        continue;
                    }
                    if (!known.Contains(field))
                    {
                        // One unknown field makes the whole result empty, and callers then skip
                        // ordering.
                        return "";
                    }
                    fields.Add(field);
                }
            }
            return string.Join(",", fields);
        }

        /// <summary>
        /// 归档事件概览（分页）：上报起始时间所在年份的归档事件
        /// </summary>
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            out int totalRcdNum, out string statusCode, out string errMsg)
        {
            totalRcdNum = 0;
            // The archive year comes from dateFrom alone, so a range that runs into a later year
            // still reads only dateFrom's year.
            string year = YearOf(dateFrom);
            if (year == "")
            {
                statusCode = "1001";
                errMsg = "EX1001：请给出上报起始时间（归档年份）";
                return null;
            }
            List<DbPara> paras = new List<DbPara>();
            int summaryCount;
            string sql = OverviewSql(year, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, paras, out summaryCount);
            if (sql == "")
            {
                statusCode = "1003";
                errMsg = "EX1003：" + year + "年没有归档的事件";
                return null;
            }
            // The total is counted over the full filtered query before paging, using the same
            // parameters.
            totalRcdNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from (" + sql + ") C", paras.ToArray()));
            string order = OrderFields(sortFields, summaryCount);
            // Paging needs a valid order; without one the whole result is returned unpaged. For
            // pageSize 20 and pageIndex 3, the bounds passed are 41 and 61, and direction 'desc'
            // is passed as a flag.
            if (pageSize > 0 && pageIndex > 0 && order != "")
            {
                sql = DataBaseHelper.GetPagedQuerySql2(sql, order, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras.ToArray());
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "EX1004：获取归档事件列表失败";
                return null;
            }
            // Looked up once. Each row then counts its event code in the archived state table to
            // set IsRelatedCase to 1 or 0, which is one query per row.
            string state = Archived("工单流程状态表", year);
            List<EventItem> list = new List<EventItem>();
            foreach (DataRow row in dt.Rows)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(row["ID"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.IsRelatedCase = state == "" ? 0 : (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from " + state + " where 事件编号 = @code", DbPara.New("code", item.EventCode))) > 0 ? 1 : 0);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                // Leading and trailing commas are stripped from the station, update-state and
                // coordinate strings, so ',B,' becomes 'B'.
                item.ReportStation = DBTool.ToString(row["上报站点"]).Trim(',');
                item.DealStation = DBTool.ToString(row["处理站点"]);
                item.BizCode = DBTool.ToString(row["业务编码"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.UpdateState = DBTool.ToString(row["更新状态"]).Trim(',');
                item.XY = DBTool.ToString(row["坐标位置"]).Trim(',');
                // Coordinates are kept when they contain 'rings' or split into exactly two parts,
                // such as '120.1,30.2'; anything else becomes empty.
                if (!item.XY.Contains("rings") && item.XY.Split(',').Length != 2) item.XY = "";
                item.UpdateTime = DBTool.ToDateString(row["更新时间"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                string[] names = item.SummaryField.Split(',');
                // Summary joins the non-empty slots with commas. SummaryDetail pairs each
                // configured field name with its slot as 'name：value', joined by &emsp;, and skips
                // names beyond summaryCount.
                item.Summary = string.Join(",", Enumerable.Range(0, summaryCount).Select(j => DBTool.ToString(row["摘要" + j])).Where(v => v != ""));
                item.SummaryDetail = string.Join("&emsp;", names.Select((n, j) => j < summaryCount ? n + "：" + DBTool.ToString(row["摘要" + j]) : "").Where(v => v != ""));
                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// 导出某年的归档事件概览，返回服务器上 excel 的地址
        /// </summary>
        public string ExportEventOverviewInfo(string year, string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState,
            string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            // Unlike the paged overview, the year is an explicit argument here, and dateFrom and
            // dateTo act only as filters.
            if (!IsHistoryYear(year))
            {
                statusCode = "1001";
                errMsg = "EX1001：请给出归档的年份";
                return "";
            }
            List<DbPara> paras = new List<DbPara>();
            int summaryCount;
            string sql = OverviewSql(year, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, paras, out summaryCount);
            if (sql == "")
            {
                statusCode = "1003";
                errMsg = "EX1003：" + year + "年没有归档的事件";
                return "";
            }
            string order = OrderFields(sortFields, summaryCount);
            // No paging: every matching row is exported. direction 'desc' puts desc after the
            // order list, and any other value puts asc.
            DataTable rows = DataBaseHelper.ExecuteDataTable("select * from (" + sql + ") temp" + (order == "" ? "" : " order by " + order + (direction == "desc" ? " desc" : " asc")), paras.ToArray());
            if (rows == null)
            {
                statusCode = "1004";
                errMsg = "EX1004：获取归档事件列表失败";
                return "";
            }
            DataTable dt = new DataTable();
            // The sheet's 序号 column is filled with the event ID, and 事件摘要 with the comma-joined
            // non-empty summary slots.
            string[] columns = { "序号", "事件类型", "事件编号", "上报站点", "处理站点", "事件状态", "上报人", "上报人部门", "上报时间", "更新时间", "办理情况", "坐标位置", "事件摘要" };
            foreach (string column in columns)
            {
                dt.Columns.Add(column);
            }
            foreach (DataRow row in rows.Rows)
            {
                dt.Rows.Add(DBTool.ToString(row["ID"]), DBTool.ToString(row["事件名称"]), DBTool.ToString(row["事件编号"]), DBTool.ToString(row["上报站点"]).Trim(','),
                    DBTool.ToString(row["处理站点"]), DBTool.ToString(row["事件状态"]), DBTool.ToString(row["上报人名称"]), DBTool.ToString(row["上报人部门"]),
                    DBTool.ToDateString(row["上报时间"]), DBTool.ToDateString(row["更新时间"]), DBTool.ToString(row["更新状态"]).Trim(','), DBTool.ToString(row["坐标位置"]).Trim(','),
                    string.Join(",", Enumerable.Range(0, summaryCount).Select(j => DBTool.ToString(row["摘要" + j])).Where(v => v != "")));
            }
            // Export2Excel sets statusCode and errMsg itself, and the sheet title has the year
            // appended.
            return Robot.ExportOper.Export2Excel(dt, "事件总览列表" + year, out statusCode, out errMsg);
        }

        private static bool IsHistoryYear(string year)
        {
            int y;
            // This is the same year range that Archived accepts: 1900 up to the year before the
            // current one.
            return int.TryParse(year, out y) && y >= 1900 && y < DateTime.Now.Year;
        }
        #endregion

        #region 案件
        /// <summary>
        /// 某年归档的案件详情：工单流程状态表中该事件或工单的案件，其事件的归档记录和最后办理的环节（归档的 LANDFLOWGLOB）
        /// </summary>
        public List<CaseItem> GetCurCaseDetailInfo(string sysType, string eventCode, string caseNo, string year, out string statusCode, out string errMsg)
        {
            // A year with no archive or two blank codes gives null here, reported as no archived
            // work order for that year.
            DataRow state = ArchivedFlowState(year, eventCode, caseNo);
            if (state == null)
            {
                statusCode = "1004";
                errMsg = "EX1004：没有查询到" + year + "年归档的工单信息";
                return null;
            }
            string permission = DBTool.ToString(state["事件权限"]);
            // This applies OverviewSql's system rule to the type's 事件权限: 业务系统 and 巡检系统 reject
            // types containing ',工程管理', and any other non-blank name must appear as ',name'.
            if (!string.IsNullOrWhiteSpace(sysType) && ((sysType == "业务系统" || sysType == "巡检系统") ? permission.Contains(",工程管理") : !permission.Contains("," + sysType)))
            {
                statusCode = "1004";
                errMsg = "EX1004：该工单不属于" + sysType;
                return null;
            }
            CaseItem item = new CaseItem();
            item.CaseNo = DBTool.ToString(state["工单编号"]);
            item.EventCode = DBTool.ToString(state["事件编号"]);
            item.EventName = DBTool.ToString(state["事件名称"]);
            item.FlowName = DBTool.ToString(state["流程名称"]);
            item.IsOver = DBTool.ToString(state["是否结束"]);
            item.BusinessType = DBTool.ToString(state["业务类型"]);
            // Event fields come from that year's archived main table. If the table or the row is
            // missing, they stay unset and the rest of the item is still returned.
            string eventTable = Archived(DBTool.ToString(state["事件主表"]), year);
            DataTable events = eventTable == "" ? null : DataBaseHelper.ExecuteDataTable("select * from " + eventTable + " where 事件编号 = @code", DbPara.New("code", item.EventCode));
            if (events != null && events.Rows.Count > 0)
            {
                DataRow ev = events.Rows[0];
                item.EventState = DBTool.ToString(ev["事件状态"]);
                item.Station = DBTool.ToString(ev["处理站点"]);
                item.ReportTime = DBTool.ToDateString(ev["上报时间"]);
                item.ReporterName = DBTool.ToString(ev["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(ev["上报人部门"]);
                item.XY = DBTool.ToString(ev["坐标位置"]);
                // Only configured summary fields that exist as columns are read. Summary skips
                // empty values and joins with ' — ', while SummaryDetail keeps every field.
                string[] names = DBTool.ToString(state["摘要字段"]).Split(',').Where(n => n != "" && events.Columns.Contains(n)).ToArray();
                item.Summary = string.Join(" — ", names.Select(n => DBTool.ToString(ev[n])).Where(v => v != ""));
                item.SummaryDetail = string.Join("&emsp;", names.Select(n => n + "：" + DBTool.ToString(ev[n])));
            }
            string land = Archived("LANDFLOWGLOB", year);
            // Steps are read in ID0 order, so the last row is the latest handling. FlowMap lists
            // the distinct node names in first-seen order.
            DataTable steps = land == "" ? null : DataBaseHelper.ExecuteDataTable("select l.ID0, l.流程ID, l.活动ID, l.承办人ID, l.承办时间, l.办结时间, l.移交方向, l.承办意见, n.节点名称, n.节点类型, u.名称 as 承办人 from " + land +
                " l left join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = l.承办人ID where l.案件编号 = @caseNo order by l.ID0", DbPara.New("caseNo", item.CaseNo));
            if (steps != null && steps.Rows.Count > 0)
            {
                DataRow last = steps.Rows[steps.Rows.Count - 1];
                item.FlowMap = string.Join(",", steps.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["节点名称"])).Where(n => n != "").Distinct());
                item.StepID = DBTool.ToString(last["ID0"]);
                item.FlowID = DBTool.ToString(last["流程ID"]);
                item.ActiveID = DBTool.ToString(last["活动ID"]);
                item.ActiveName = DBTool.ToString(last["节点名称"]);
                item.NodeType = DBTool.ToString(last["节点类型"]);
                item.UnderTakeTime = DBTool.ToDateString(last["承办时间"]);
                item.FinishTime = DBTool.ToDateString(last["办结时间"]);
                item.UnderTakeManID = DBTool.ToString(last["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(last["承办人"]);
                item.Direction = DBTool.ToString(last["移交方向"]);
                item.Opinion = DBTool.ToString(last["承办意见"]);
            }
            item.BusinessCode = DBTool.ToString(state["业务编码"]);
            item.EventMainTable = DBTool.ToString(state["事件主表"]);
            item.FieldGroup = DBTool.ToString(state["字段集"]);
            item.SummaryField = DBTool.ToString(state["摘要字段"]);
            item.EventPurview = permission;
            item.IsCreate = DBTool.ToString(state["是否发起"]);
            item.IsReport = DBTool.ToString(state["是否上报"]);
            statusCode = "0000";
            errMsg = "";
            // On success the result is always a single-item list.
            return new List<CaseItem> { item };
        }

        /// <summary>
        /// 归档事件的元数据：事件主表的字段配置（显示字段集）和归档记录的值；归档的事件不再办理，没有可发起的流程。
        /// 年份是事件的上报时间所在年份
        /// </summary>
        public List<DealFlowInfo> GetEventMetaData(EventItem item, string userID, out string statusCode, out string errMsg)
        {
            if (item == null || string.IsNullOrWhiteSpace(item.EventCode) || string.IsNullOrWhiteSpace(item.EventName))
            {
                statusCode = "2001";
                errMsg = "EX2001：事件名称和事件编号不能为空";
                return null;
            }
            DataTable config = DataBaseHelper.ExecuteDataTable("select * from 工单事件配置表 where 事件名称 = @name", DbPara.New("name", item.EventName));
            if (config == null || config.Rows.Count == 0)
            {
                statusCode = "2001";
                errMsg = "EX2001：业务对应的事件主表需要配置";
                return null;
            }
            // The item's own EventMainTable is used first; the configured main table is used only
            // when it is blank.
            string mainTable = string.IsNullOrWhiteSpace(item.EventMainTable) ? DBTool.ToString(config.Rows[0]["事件主表"]) : item.EventMainTable;
            // The year comes from item.ReportTime. An unparsable time finds no table and gives
            // status 2002.
            string table = Archived(mainTable, YearOf(item.ReportTime));
            if (table == "")
            {
                statusCode = "2002";
                errMsg = "EX2002：事件上报时间所在年份没有归档的事件";
                return null;
            }
            // 显示字段集 is used whenever the configuration has that column, even if it is empty;
            // otherwise the item's FieldGroup is used.
            string fieldGroup = config.Columns.Contains("显示字段集") ? DBTool.ToString(config.Rows[0]["显示字段集"]) : item.FieldGroup;
            DealFlowInfo info = new DealFlowInfo();
            info.WebDealView = config.Columns.Contains("前端处理视图") ? DBTool.ToString(config.Rows[0]["前端处理视图"]) : "";
            info.ShowCss = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 表格样式 from 工单表配置表 where 表名 = @table", DbPara.New("table", mainTable)));
            // Field groups come from the live table's schema, so the layout matches current
            // events; only the values come from the archive.
            info.EventInfo.Groups = ToolMethod.GetSchemaGroupByFieldSchema(ToolMethod.GetFieldSchemaByTableName(mainTable, fieldGroup));
            info.EventInfo.Values = ArchivedValues(mainTable, table, fieldGroup, item.EventCode, "事件");
            statusCode = "0000";
            errMsg = "";
            return new List<DealFlowInfo> { info };
        }

        /// <summary>
        /// 表（字段配置所在的表名）的字段在归档表中该事件或工单的值
        /// </summary>
        private static List<TableValue> ArchivedValues(string table, string archivedTable, string fieldGroup, string code, string codeType)
        {
            // The schema is looked up under the live table name. An empty schema returns an empty
            // list without querying values.
            List<FieldSchema> fields = ToolMethod.GetFieldSchemaByTableName(table, fieldGroup);
            if (fields.Count == 0)
            {
                return new List<TableValue>();
            }
            // Each field is repointed at the archived table, so GetFieldValuesByFieldSchemas reads
            // the archived record for the code.
            fields.ForEach(f => f.TableName = archivedTable);
            return ToolMethod.GetKeyValMatchTVList(fields, ToolMethod.GetFieldValuesByFieldSchemas(fields, code, codeType));
        }

        /// <summary>
        /// 某年归档事件的流转日志：事件的各工单的流程、发起人及其部门、开始时间、最后移交时间、是否结束和意见
        /// </summary>
        public List<EventFlowItem> GetEventFlowLog(string eventCode, string year, out string statusCode, out string errMsg)
        {
            // The state and LANDFLOWGLOB copies are required. The history copy is optional, and
            // without it 更新时间 is null.
            string state = Archived("工单流程状态表", year), land = Archived("LANDFLOWGLOB", year), history = Archived("工单历史操作记录表", year);
            if (state == "" || land == "")
            {
                statusCode = "2001";
                errMsg = "EX2001：" + year + "年没有归档的工单";
                return null;
            }
            // 更新时间 is the newest history entry, by highest ID, of that work order with a non-zero
            // 移交方向.
            string sql = "select t1.事件编号,t1.工单编号,flow.流程名称,land.承办人ID,land.承办意见,t1.开始时间,t1.是否结束," +
                (history == "" ? "null" : "(select top 1 操作时间 from " + history + " t2 where t1.工单编号=t2.工单编号 and t2.移交方向 <> 0 order by ID desc)") + " 更新时间 " +
                "from " + state + " t1 join " + land + " land on t1.工单编号=land.案件编号 join FLOWNODE node on node.活动ID=land.活动ID join FLOWCTRLTBL flow on flow.流程ID=node.流程ID " +
                "where t1.事件编号 = @eventCode and node.节点类型 = 1 and land.流水号 = 0 order by 更新时间 desc";
            // A null event code is sent as '', so it matches nothing rather than failing.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DbPara.New("eventCode", eventCode ?? ""));
            if (dt == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：该事件编号没有查询到对应流程操作历史";
                return null;
            }
            List<EventFlowItem> list = new List<EventFlowItem>();
            foreach (DataRow dr in dt.Rows)
            {
                EventFlowItem item = new EventFlowItem();
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.CreateManID = DBTool.ToString(dr["承办人ID"]);
                // Name and department are looked up separately for each row from the handler ID.
                item.CreateName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(dr["承办人ID"]));
                item.CreateDepart = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(dr["承办人ID"]));
                item.CreateTime = DBTool.ToDateString(dr["开始时间"]);
                item.UpdateTime = DBTool.ToDateString(dr["更新时间"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// 归档工单的流程表：事件的上报表和工单办理过的各环节的表，字段配置和归档记录的值，都只可查看。
        /// 年份是流程里程碑时间（上报时间）所在年份
        /// </summary>
        public List<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, string reportTime, out string statusCode, out string errMsg)
        {
            // The year comes from reportTime. flowName and caseNo are required, and the archived
            // state row must exist.
            string year = YearOf(reportTime);
            DataRow state = ArchivedFlowState(year, eventCode, caseNo);
            if (string.IsNullOrWhiteSpace(flowName) || string.IsNullOrWhiteSpace(caseNo) || state == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：参数无效或" + year + "年没有归档该工单";
                return null;
            }
            FlowTableInfo info = new FlowTableInfo();
            string mainTable = DBTool.ToString(state["事件主表"]);
            DataTable tableConfig = DataBaseHelper.ExecuteDataTable("select * from 工单表配置表 where 表名 = @table", DbPara.New("table", mainTable));
            DataRow eventConfig = DataBaseHelper.ExecuteDataTable("select * from 工单事件配置表 where 事件名称 = @name", DbPara.New("name", DBTool.ToString(state["事件名称"]))).Rows[0];
            string eventGroup = eventConfig.Table.Columns.Contains("显示字段集") ? DBTool.ToString(eventConfig["显示字段集"]) : DBTool.ToString(eventConfig["字段集"]);
            // The first entry is always the read-only event report step on the event's main table.
            // Later steps are added after it, which is why the grouping below skips one.
            FlowInfoConfig eventStep = new FlowInfoConfig { FlowName = flowName, NodeName = "事件上报", OperType = "上报", TableName = mainTable, FieldGroup = eventGroup, NodeType = 1, ViewState = "scan" };
            if (tableConfig != null && tableConfig.Rows.Count > 0)
            {
                eventStep.TableAlias = DBTool.ToString(tableConfig.Rows[0]["别名"]);
            }
            info.FlowInfoConfig.Add(eventStep);
            info.TableMetaDatas.Add(TableMeta(mainTable, Archived(mainTable, year), eventGroup, eventCode, "事件", eventStep.TableAlias));
            string land = Archived("LANDFLOWGLOB", year);
            // Only nodes this case actually passed through in the archived LANDFLOWGLOB are shown;
            // without that copy, no step tables are added.
            DataTable done = land == "" ? null : DataBaseHelper.ExecuteDataTable("select distinct n.节点名称 from " + land + " l join FLOWNODE n on n.活动ID = l.活动ID where l.案件编号 = @caseNo", DbPara.New("caseNo", caseNo));
            List<string> nodes = done == null ? new List<string>() : done.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["节点名称"])).ToList();
            DataTable configs = DataBaseHelper.ExecuteDataTable(@"select nodeConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板, tableConfig.表格样式
                from 工单流程节点配置表 nodeConfig left join 工单表配置表 tableConfig on nodeConfig.表名 = tableConfig.表名 where nodeConfig.流程名称 = @flowName", DbPara.New("flowName", flowName));
            foreach (DataRow row in configs == null ? new DataRow[0] : configs.Rows.Cast<DataRow>().Where(r => nodes.Contains(DBTool.ToString(r["节点名称"]))).ToArray())
            {
                // Each step is built from its node configuration row, and ViewState is then forced
                // to 'scan'.
                FlowInfoConfig step = FlowConfigOper.GetFlowInfoConfig(row, false);
                step.ViewState = "scan";
                info.FlowInfoConfig.Add(step);
            }
            // Steps that share a table are merged into one TableMetaData, read by case number. Its
            // field group is the comma-joined groups of those steps, with outer commas trimmed and
            // empty groups dropped.
            foreach (IGrouping<string, FlowInfoConfig> table in info.FlowInfoConfig.Skip(1).Where(s => !string.IsNullOrWhiteSpace(s.TableName)).GroupBy(s => s.TableName))
            {
                string fields = string.Join(",", table.Select(s => s.FieldGroup.Trim(',')).Where(g => g != ""));
                info.TableMetaDatas.Add(TableMeta(table.Key, Archived(table.Key, year), fields, caseNo, "工单", table.First().TableAlias));
            }
            statusCode = "0000";
            errMsg = "";
            return new List<FlowTableInfo> { info };
        }

        private static TableMetaData TableMeta(string table, string archivedTable, string fieldGroup, string code, string codeType, string alias)
        {
            // Every field is marked ReadOnly = 1. When no archived copy exists, the groups still
            // describe the form but the values list is empty.
            List<FieldSchema> schema = ToolMethod.GetFieldSchemaByTableName(table, fieldGroup);
            schema.ForEach(f => f.ReadOnly = 1);
            TableMetaData meta = new TableMetaData { TableName = table, TableAlias = alias ?? "" };
            meta.FlowNodeMeta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(schema);
            meta.FlowNodeMeta.Values = archivedTable == "" ? new List<TableValue>() : ArchivedValues(table, archivedTable, fieldGroup, code, codeType);
            return meta;
        }

        /// <summary>
        /// 某年归档案件的办理环节（归档的 LANDFLOWGLOB），按顺序，每个环节的步骤名称、承办人及其部门、时间、意见和移交方向
        /// </summary>
        public DataTable WFFetchCaseProcedureTBNew(string caseNo, string year)
        {
            // A missing copy or a failed query gives an empty DataTable, never null.
            string land = Archived("LANDFLOWGLOB", year);
            if (land == "")
            {
                return new DataTable();
            }
            // 承办部门 is the handler's first group of 类型 1, taking the smallest 机构ID.
            const string dept = "(select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = l.承办人ID and g.类型 = 1 order by g.机构ID)";
            // Rows are in ID0 order, and every row is labelled '已办'.
            return DataBaseHelper.ExecuteDataTable("select l.ID0, l.案件编号, l.案件名称, n.节点名称 as 步骤名称, l.移交方向, u.名称 as 承办人, " + dept + " as 承办部门, " +
                "l.承办时间, l.办结时间 as 办完时间, l.承办意见, '已办' as 办理状态 from " + land + " l left join FLOWNODE n on n.活动ID = l.活动ID " +
                "left join FLOW_USERS u on u.用户ID = l.承办人ID where l.案件编号 = @caseNo order by l.ID0", DbPara.New("caseNo", caseNo ?? "")) ?? new DataTable();
        }

        /// <summary>
        /// 某年归档案件的流程图：事件上报（事件不由流程发起时）和办理过的各环节（每个环节最后一次办理），
        /// 每个环节由其前一步（PRESTEP）所在的环节连来；归档的案件已办完，没有在办和未办的环节
        /// </summary>
        public List<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string year, string caseNo, string userId, string isAll, out string statusCode, out string errMsg)
        {
            string land = Archived("LANDFLOWGLOB", year), history = Archived("工单历史操作记录表", year);
            // The state row is looked up by case number only.
            DataRow state = ArchivedFlowState(year, "", caseNo);
            if (land == "" || state == null)
            {
                statusCode = "4001";
                errMsg = "EX4001：" + year + "年没有归档该工单";
                return null;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable("select l.ID0, l.PRESTEP, l.承办人ID, l.承办意见, l.办结时间, n.节点ID, n.节点名称, n.节点类型, n.序号, u.名称, p.节点ID as 前节点ID, p.节点名称 as 前节点名称 from " + land +
                " l join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = l.承办人ID left join " + land + " pl on pl.ID0 = l.PRESTEP left join FLOWNODE p on p.活动ID = pl.活动ID " +
                "where l.案件编号 = @caseNo order by l.ID0", DbPara.New("caseNo", caseNo));
            // The history is ordered newest first, so the first row for a node name is its latest
            // operation. Without a history copy it is an empty table.
            DataTable his = history == "" ? new DataTable() : DataBaseHelper.ExecuteDataTable("select t.*, u.用户ID from " + history + " t left join FLOW_USERS u on t.操作人名称 = u.名称 " +
                "where t.工单编号 = @caseNo and t.移交方向 <> 0 order by t.操作时间 desc", DbPara.New("caseNo", caseNo));
            if (dt == null || his == null)
            {
                statusCode = "4001";
                errMsg = "EX4001：无法查询到流程的办理数据";
                return null;
            }
            // 每个环节最后一次办理，按环节的序号
            List<DataRow> steps = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToInt(r["节点ID"])).Select(g => g.Last()).OrderBy(r => DBTool.ToInt(r["序号"])).ToList();
            List<Node> nodes = new List<Node>();
            // Each node is placed 60 to the right of and 80 below the previous one: the first at
            // (160,280), the next at (220,360).
            int x = 100, y = 200;
            // A report node is drawn first only when the type is not flow-initiated (是否发起 0) and
            // the archived event row is found.
            if (DBTool.ToInt(state["是否发起"]) == 0)
            {
                string eventTable = Archived(DBTool.ToString(state["事件主表"]), year);
                DataTable report = eventTable == "" ? null : DataBaseHelper.ExecuteDataTable("select 上报人名称, 上报时间 from " + eventTable + " where 事件编号 = @code", DbPara.New("code", DBTool.ToString(state["事件编号"])));
                if (report != null && report.Rows.Count > 0)
                {
                    Node node = new Node { nodeName = "事件上报", nodeType = 1, nodeState = "DONE", x = x += 60, y = y += 80, img = "Images\\flowgraph\\User1.png" };
                    node.undertakeMan = DBTool.ToString(report.Rows[0]["上报人名称"]);
                    node.finishTime = DBTool.ToDateString(report.Rows[0]["上报时间"]);
                    node.underMan.Add(new UnderMan { manName = node.undertakeMan });
                    nodes.Add(node);
                }
            }
            foreach (DataRow row in steps)
            {
                Node node = new Node { nodeID = DBTool.ToInt(row["节点ID"]), nodeName = DBTool.ToString(row["节点名称"]), remark = DBTool.ToString(row["承办意见"]), nodeState = "DONE", x = x += 60, y = y += 80 };
                // Only the first node in the list gets nodeType 1, so when a report node exists
                // every flow step gets 0.
                node.nodeType = nodes.Count == 0 ? 1 : 0;
                node.img = DBTool.ToInt(row["节点类型"]) == 1 ? "Images\\flowgraph\\User1.png" : "Images\\flowgraph\\User2.png";
                node.undertakeMan = DBTool.ToString(row["名称"]);
                node.finishTime = DBTool.ToDateString(row["办结时间"]);
                node.preNodeID = DBTool.ToInt(row["前节点ID"]);
                node.preFlowNode = DBTool.ToString(row["前节点名称"]);
                UnderMan man = new UnderMan { manID = DBTool.ToInt(row["承办人ID"]), manName = node.undertakeMan };
                // The node is matched by name to the newest history entry; nodes without one keep
                // only the handler from LANDFLOWGLOB.
                DataRow last = his.Rows.Cast<DataRow>().FirstOrDefault(h => DBTool.ToString(h["节点名称"]) == node.nodeName);
                if (last != null)
                {
                    man.userID = DBTool.ToString(last["用户ID"]);
                    man.userName = node.userNameMan = DBTool.ToString(last["操作人名称"]);
                    man.userDept = DBTool.ToString(last["操作人部门"]);
                    man.userTime = node.userTimeMan = DBTool.ToString(last["操作时间"]);
                }
                node.underMan.Add(man);
                nodes.Add(node);
            }
            FlowMapData map = new FlowMapData { nodes = nodes };
            // Each node after the first links from the latest earlier node whose nodeID equals its
            // preNodeID. When there is none, or preNodeID is 0, it links from the node just before
            // it, and the route's remark is the source node's remark.
            for (int i = 1; i < nodes.Count; i++)
            {
                Node pre = nodes.Take(i).LastOrDefault(n => n.nodeID == nodes[i].preNodeID && nodes[i].preNodeID != 0) ?? nodes[i - 1];
                map.routes.Add(new Route { start = pre.nodeID, end = nodes[i].nodeID, remark = pre.remark, type = 1 });
            }
            statusCode = "0000";
            errMsg = "";
            return new List<FlowMapData> { map };
        }
        #endregion

        /// <summary>
        /// 事件绑定的工单类型：事件的各流程（工单事件流程配置表），事件名称为空时为所有事件的
        /// </summary>
        public List<EventTypeList> GetEventBoxType(string eventName, out string statusCode, out string errMsg)
        {
            // This reads the live configuration, not an archive, and lists all pairs when
            // eventName is blank.
            string sql = "select 事件名称, 流程名称 from 工单事件流程配置表 where 1=1";
            List<DbPara> paras = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // Outer commas are trimmed before splitting, so ',a,b,' gives two parameters, not
                // four.
                sql += " and 事件名称 in (" + InList("en", eventName.Trim(','), paras) + ")";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by 事件名称, 流程名称", paras.ToArray());
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "EX1004：获取事件的工单类型失败";
                return null;
            }
            statusCode = "0000";
            errMsg = "";
            // The pairs come back sorted by event name and then by flow name.
            return dt.Rows.Cast<DataRow>().Select(r => new EventTypeList { eventName = DBTool.ToString(r["事件名称"]), flowName = DBTool.ToString(r["流程名称"]) }).ToList();
        }
    }
}
