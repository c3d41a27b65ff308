/*
 * Reads and writes the 附属设施 budget data through SQL text built here and run by
 * DatabaseHelper.Instance. It lists finished 工单 records, packages chosen ones under a budget case,
 * stamps that case with an audit code, and builds the list queries, ledgers and Excel exports that
 * read the packaged data. State is shared only through the database. TakePakagewithRecords sets
 * 是否打包 and 预算工单编号, which moves records out of FetchAttachmentList and into GetAttachmentListInfo,
 * GetAttachmentPakageListInfo, GetBudgetCoverInfo and the ledger exports. Caller values reach the
 * SQL through SqlText, SqlNumber or the IsSortField check. Ledger exports map rows with
 * GetAttachmentAccountListByDt and then append GetAttachmentAccountTotal as the last entry.
 */
using CitySupport;
using MySql.Data.MySqlClient;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.Util;
using NPOI.XSSF.UserModel;
using Robot;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Metadata;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments and the database, and an
    /// instance carries nothing between calls.
    /// </summary>
    public class AttachmentOper
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside its SQL string literal, so O'Neil
            // becomes O''Neil. A null input returns null, and string.Format writes that as an
            // empty string, so an absent value ends up compared against ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值条件：非数值时返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            // TryParse with NumberStyles.Float and the invariant culture accepts surrounding
            // spaces, a sign, a dot decimal and an exponent. So " 200 " is emitted as 200 after
            // Trim, and 1.5e2 passes through as written. Anything else, including null or 1,5
            // (thousands separators are not allowed), becomes the keyword NULL. A test such as
            // 设施口径 = NULL is never true in SQL, so the filter then matches no rows and the
            // statement still parses.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? value.Trim() : "NULL";
        }

        /// <summary>
        /// 排序字段：仅允许由字段名、点号和逗号组成
        /// </summary>
        private static bool IsSortField(string value)
        {
            // Accepts only letters and digits (char.IsLetterOrDigit also counts Chinese
            // characters), underscore, dot and comma. So t.更新时间,工单编号 passes, while 更新时间 desc fails
            // because of its space. Null, empty or blank text is rejected, and callers then either
            // use a default column or skip ordering.
            return !string.IsNullOrWhiteSpace(value) && value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ',');
        }

        /// <summary>
        /// 获取进度已完成的所有附属设施列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> FetchAttachmentList(string sortFields, string direction, string deviceType, string content,string pipeSize,string department, string dateFrom, string dateTo, string trainSet, out string statusCode, out string errMsg)
        {
            // Status stays 0000 unless the main query fails. Mapping errors on single rows are
            // reported only through errMsg, not through the status.
            statusCode = "0000";
            errMsg = "";
            List<AttachmentInfo> aList = new List<AttachmentInfo>();
            // The three-way join keeps only records whose flow state is finished (是否结束 = 1 and a
            // 结束时间 is present) and whose 附属设施工单表 row is not packaged, meaning 是否打包 is null or not
            // 1. TakePakagewithRecords sets 是否打包 to 1, which drops those records from this list.
            // The leading 1=1 lets every later filter start with " and".
            string sql = @"select t2.工单编号,t2.设施口径 ,t2.情况说明,t1.设施故障地址,t1.设施类别,t1.维护内容,t1.派工时间 from 工单流程状态表  t 
                                              join 附属设施事件表 t1  on t.事件编号 = t1.事件编号 
                                              join 附属设施工单表 t2  on t.工单编号 = t2.工单编号
                                              where 1=1 and (t2.是否打包 !=1 or t2.是否打包 is null) and t.是否结束 =1 and t.结束时间 is not null ";

            if (!string.IsNullOrWhiteSpace(trainSet))
            {
                // Matches 上报人名称 values that end with the given text in parentheses, so trainSet X
                // matches any name ending in (X).
                sql += string.Format(" and t1.上报人名称 like '%({0})'", SqlText(trainSet));
            }
            if (!string.IsNullOrEmpty(deviceType))
            {
                sql += string.Format(" and t1.设施类别 = '{0}'", SqlText(deviceType));
                // A content filter is applied only together with a device type, because the same
                // content label stands for different sets of stored 维护内容 values depending on the
                // type.
                if (!string.IsNullOrEmpty(content))
                {
                    string contentStr = "";
                    // Expands one selectable label into the stored values it covers. Under 阀门, 维修
                    // also takes 拆除 rows, while 新装 and 更换 map to themselves. Under 井室, 整治 covers
                    // four values, and under 消防栓, 维护 covers five. The values are literals quoted
                    // right here, so they go into the IN list without SqlText.
                    if (deviceType.Equals("阀门"))
                    {
                        switch (content)
                        {
                            case "维修":
                                contentStr = "'维修','拆除'";
                                break;
                            case "新装":
                                contentStr = "'新装'";
                                break;
                            case "更换":
                                contentStr = "'更换'";
                                break;
                        }
                    }
                    if (deviceType.Equals("井室") && content.Equals("整治"))
                    {
                        contentStr = "'清理','换成套井盖框','整治','井室掩埋'";
                    }
                    if (deviceType.Equals("消防栓") && content.Equals("维护"))
                    {
                        contentStr = "'整治','新装','更换','加护栏','拆除'";
                    }
                    sql += string.Format(" and t1.维护内容 in ({0})", contentStr);
                }
            }
            if (!string.IsNullOrEmpty(department))
            {
                sql += string.Format(" and t1.处理站点 = '{0}'", SqlText(department));
            }
            if (!string.IsNullOrEmpty(pipeSize))
            {
                // Two fixed bucket labels become range tests against 300. Any other text is taken
                // as one exact size through SqlNumber, so 150 gives 设施口径 = 150 and a non-number
                // gives = NULL, which matches nothing.
                if (pipeSize == "大于等于300")
                {
                    sql += string.Format(" and t2.设施口径 >= {0}", 300);
                }
                else if (pipeSize == "小于300")
                {
                    sql += string.Format(" and t2.设施口径 < {0}", 300);
                }
                else
                {
                    sql += string.Format(" and t2.设施口径 = {0}", SqlNumber(pipeSize));
                }
            }
            // The window applies only when both ends are given; a single end is ignored. Adding
            // one day to dateTo turns it into the next day's midnight as an exclusive bound, so
            // every record ending at any time on the dateTo day is kept. Text that TryParse cannot
            // read leaves the value at DateTime's default.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // DateTime.ToString() formats with the current culture, so the literal's shape
                // follows the server's culture settings and the database has to accept that form.
                sql += string.Format(" and 结束时间 >= '{0}' and 结束时间 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            // Sort text that fails IsSortField is replaced by 更新时间, and a missing direction
            // becomes desc, so the default list is newest-updated first.
            if (!IsSortField(sortFields))
            {
                sortFields = "更新时间";
            }
            if (string.IsNullOrEmpty(direction))
            {
                direction = "desc";
            }
            if (!string.IsNullOrEmpty(sortFields))
            {
                // Only the first comma-separated column gets the t. prefix, so a sort text of a,b
                // produces order by t.a,b.
                sql += " order by t." + sortFields;
                // The direction is appended only when it is asc or desc in any letter case; any
                // other text leaves the database's default ascending order.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text from the helper ends the method with status 1006 and
            // an empty list, before any row is mapped.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            // Each row is mapped inside its own try block. A row that throws adds its exception
            // message to errMsg and is skipped, and the other rows are still returned, so a
            // partial list can come back with a non-empty errMsg.
            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    AttachmentInfo entity = new AttachmentInfo();
                    entity.工单编号 = dr["工单编号"].ToString();
                    entity.设施故障地址 = dr["设施故障地址"].ToString();
                    entity.设施类别 = dr["设施类别"].ToString();
                    entity.维护内容 = dr["维护内容"].ToString();
                    entity.设施口径 = dr["设施口径"].ToString();
                    // A null 派工时间 becomes an empty string; otherwise DBTool.ToDateString renders
                    // it with a 24-hour year-month-day time pattern.
                    entity.派工时间 = dr["派工时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.情况说明 = dr["情况说明"].ToString();
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }

        /// <summary>
        /// Packages the records listed in info.idArray under the budget case linked to
        /// info.eventId, then stamps that case with an audit code. It returns 1 only when both the
        /// package transaction and CreateProNameAndNo succeed, and returns 0 with status 1001
        /// otherwise. The package updates run in their own transaction before the audit step, so a
        /// failure in the audit step does not undo them.
        /// </summary>
        public int TakePakagewithRecords(AttachmentPakageInfo info, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string caseNo = "";
            string id = info.eventId;//预算事件id
            string deviceType = info.deviceType;//类型选择
            string content = info.content;//维护内容选择
            string idArray = info.idArray;//工单编号，逗号分隔
            // An empty event id is rejected with status 1001 before any query runs.
            if (!string.IsNullOrEmpty(id))
            {
                sql = string.Format(" select 工单编号 from 附属设施施工预算事件表 where ID = '{0}'", SqlText(id));
            }
            else
            {
                statusCode = "1001";
                errMsg = "EX1001：事件编号为空";
                return 0;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The loop leaves caseNo holding the 工单编号 of the last returned row. If several rows
            // share the ID, the last one wins; with a single row, it is that row's budget case
            // number.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                caseNo = dt.Rows[i]["工单编号"].ToString();
            }
            ArrayList sqlList = new ArrayList();
            // idArray is split on commas, and each piece is escaped and quoted, so A1,A2 becomes
            // 'A1','A2' for the IN list.
            string idstr = string.Join(",", idArray.Split(',').Select(a => string.Format("'{0}'", SqlText(a))));
            string item = string.Format(@"{0}",
                                                string.Format(" 工单编号 in ({0}) ", idstr));
            // One statement sets both links. 预算工单编号 ties each chosen record to the budget case,
            // and 是否打包 = 1 is the flag that the packaged-list queries filter on and that
            // FetchAttachmentList excludes.
            string sql1 = string.Format(@"update 附属设施工单表 set 预算工单编号 = '{0}',是否打包 =1 where {1}", SqlText(caseNo), item);
            sqlList.Add(sql1);
            // The budget event row is found by the 工单编号 in the first looked-up row, and it
            // receives the chosen device type and content. CreateProNameAndNo later counts budget
            // events by that same 设施类别.
            sqlList.Add(string.Format("update 附属设施施工预算事件表 set 设施类别 = '{0}',维护内容 = '{1}' where 工单编号 = '{2}'", SqlText(deviceType), SqlText(content), SqlText(dt.Rows[0][0].ToString())));
            // Both updates go to ExecuteTransation as one list, and its boolean result alone
            // decides success here.
            bool flag = DatabaseHelper.Instance.ExecuteTransation(sqlList);
            if (!flag)
            {
                statusCode = "1001";
                errMsg = "EX1001：更新表字段失败，打包信息失败";
                return 0;
            }
            else
            {
                // Any non-empty errMsg from the audit step counts as failure even when that step
                // returns 1, and the detailed text is then replaced with a fixed message.
                if (CreateProNameAndNo(deviceType, content, id, caseNo, out errMsg) != 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：生成工程名称或生成审计编号失败";
                    return 0;
                }
            }
            return 1;
        }
        /// <summary>
        /// Builds the audit code SJ-&lt;prefix&gt;-&lt;today as yyyyMMdd&gt;&lt;count&gt; and
        /// writes it to both the budget event row (matched by ID) and the budget case row (matched
        /// by 工单编号) in one transaction. The count is the number of 附属设施施工预算事件表 rows of the same
        /// 设施类别 whose 上报时间 falls today, padded to four digits. With 消防栓 and seven such rows, the
        /// code is SJ-XW- followed by today's digits and 0007. No project name is written here.
        /// </summary>
        public int CreateProNameAndNo(string deviceType,string content,string eventId,string caseNo,out string errMsg)
        {
            string sql = "";
            DateTime datetimenow = DateTime.Now;
            DateTime dateTimeNext = datetimenow.AddDays(1);

            string firstCode = "";
            // Each of the three listed device types gets its own prefix. Any other type leaves the
            // prefix empty, which gives SJ--<date><count>.
            switch (deviceType)
            {
                case "消防栓":
                    firstCode = "XW";
                    break;
                case "井室":
                    firstCode = "JZ";
                    break;
                case "阀门":
                    firstCode = "ZHW";
                    break;
                default:
                    break;
            }
            // The day window runs from today's midnight up to, but not including, tomorrow's
            // midnight. Both ends come from the same DateTime.Now read, so they are always
            // consecutive days.
            sql = string.Format(@" select count(*)No from 附属设施施工预算事件表 
                                       where 1=1 and 设施类别 ='{0}' and 上报时间 >='{1}' and 上报时间 <'{2}'",
                                       SqlText(deviceType), datetimenow.ToString("yyyy-MM-dd"), dateTimeNext.ToString("yyyy-MM-dd"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The {0:0000} format pads to at least four digits: 7 gives 0007, while 12345 stays
            // 12345.
            string proNo = string.Format("{0:0000}", DBTool.ToInt(dt.Rows[0][0]));
            string auditCode = "SJ" + "-" + firstCode + "-" + DateTime.Now.ToString("yyyyMMdd") + proNo;

            ArrayList sqlList = new ArrayList();
            // auditCode is built only from fixed letters, date digits and a number, so it is
            // written without SqlText. The event id is still escaped.
            sql = string.Format("update 附属设施施工预算事件表 set 审计编号 = '{0}' where 1=1 and ID = '{1}'", auditCode, SqlText(eventId));
            sqlList.Add(sql);
            sqlList.Add(string.Format("update 附属设施施工预算工单表 set 审计编号 = '{0}' where 1=1 and 工单编号 = '{1}'", auditCode, SqlText(caseNo)));
            bool flag = DatabaseHelper.Instance.ExecuteTransation(sqlList);
            if (!flag)
            {
                // On failure errMsg is overwritten with a fixed message. On success it keeps
                // whatever the count query reported, and TakePakagewithRecords treats non-empty
                // text as failure.
                errMsg = "EX1001：生成审计编号失败";
                return 0;
            }
            return 1;
        }
        /// <summary>
        /// 获取视图
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="caseState"></param>
        /// <param name="taskInfo"></param>
        /// <param name="businessType"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public string GetAttachmentListSql(string dateFrom, string dateTo, string caseState, string taskInfo, string businessType = "事件上报", string eventType = "附属预算")
        {
            // Returns SQL text for the caller to run. Along the way it reads the configuration
            // table and may add a 是否删除 column to event tables as a side effect. ST7Col is only
            // passed by ref to ExistColumn and InsertColumn and is not otherwise read here.
            string ST7Col = "";


            // Loads the configuration rows for the given business types and event names. Both
            // parameters are comma-separated lists, so 事件上报,X becomes in ('事件上报','X'). An empty or
            // failed lookup returns an empty string instead of SQL.
            string sql1 = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql1 += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql1 += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
            if (dt1 == null || dt1.Rows.Count == 0)
            {
                return "";
            }

            // n is the largest number of comma-separated entries in any row's 摘要字段. Every branch
            // of the union then emits the same columns 摘要0 to 摘要(n-1), because UNION ALL needs
            // matching column counts.
            int n = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                n = Math.Max(dr["摘要字段"].ToString().Split(',').Length, n);
            }
            sql1 = @"select 事件名称,审计编号,工程名称,建设单位,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> tableList = new List<string>();
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow dr = dt1.Rows[i];
                string[] abc = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < n; j++)
                {
                    // Short lists and blank entries are padded with '' columns. If one row lists
                    // a,b,c and another lists x, n is 3, and the second branch emits cast(x as
                    // varchar(500)) as 摘要0, '' as 摘要1 and '' as 摘要2.
                    if (abc.Length <= j || abc[j] == "")
                    {
                        sql1 += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Each entry is a column expression taken from configuration. Casting it
                        // to varchar(500) gives each 摘要 column one text type across branches that
                        // read different tables.
                        sql1 += ", cast(" + abc[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // Tables without a 是否删除 column are collected and altered after the loop, because
                // every branch selects 是否删除 and the outer filter tests it.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref ST7Col))
                {
                    tableList.Add(dr["事件主表"].ToString());
                }

                // Each branch reads the table named in 事件主表 and keeps only that table's rows for
                // the configured 事件名称.
                sql1 += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // Breaking on the last row avoids a trailing union all; every earlier row appends
                // the next branch's select list.
                if (i + 1 >= dt1.Rows.Count)
                {
                    break;
                }
                sql1 += " union all select 事件名称,审计编号,工程名称,建设单位,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (tableList.Count > 0)
            {
                // InsertColumn adds 是否删除 as int to each collected table, so the column exists by
                // the time the caller runs the returned SQL.
                DatabaseHelper.Instance.InsertColumn(tableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref ST7Col);
            }
            // The union T is joined to the flow state table on both 事件编号 and 事件名称, then to the
            // budget case table through the state row's 工单编号, so only events that have a budget
            // case appear. 活动名称 is exposed as 节点名称.
            sql1 = string.Format(@"
            select T.*,caseTable.ID,caseTable.工单编号,caseTable.报审造价,caseTable.编制人,
            caseTable.编制日期,caseTable.编制单位,
	        caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.活动名称 as 节点名称
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 附属设施施工预算工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号", sql1);

            // Wrapping the whole query as mainTable lets the filters below use the alias 节点名称 and
            // the union's columns directly. SQL does not allow a select-list alias in the WHERE
            // clause of the same level.
            sql1 = string.Format("select mainTable.* from ({0}) mainTable ", sql1);
            sql1 += " where 1=1 ";
            // Uses the same rule as FetchAttachmentList: both ends are required and the upper
            // bound is the next day's midnight, exclusive. Here the window applies to 上报时间.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql1 += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql1 += string.Format(" and 节点名称='{0}'", SqlText(caseState));
            }
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // taskInfo is trimmed and then matched as a substring of either 审计编号 or 工程名称.
                sql1 += string.Format(" and (审计编号 like '%{0}%' or 工程名称 like '%{0}%')", SqlText(taskInfo.Trim()));
            }
            // Rows never flagged (null) count as present, so only 是否删除 = 1 hides a row.
            sql1 += " and (是否删除 is null or 是否删除 <> 1)";
            return sql1;
        }

        public List<AttachmentBudgetInfo> GetBudgetAttachmentListInfoWithPage(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseState, string taskInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AttachmentBudgetInfo> aList = new List<AttachmentBudgetInfo>();
            string sql = GetAttachmentListSql(dateFrom, dateTo, caseState, taskInfo);
            // totalNum is counted on the full filtered SQL before paging, so it reports all
            // matches while the returned list may hold only one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging needs a positive page size, a positive page index and some sort text;
            // otherwise the whole result is loaded. The row bounds are 1-based: pageSize 20 and
            // pageIndex 3 give minValue 41 and maxValue 61, which are handed to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minValue = pageSize * (pageIndex - 1) + 1;
                int maxValue = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields = "工单编号", minValue, maxValue, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed count leaves its error in errMsg only until this call overwrites it, so
            // only the page query's outcome decides the status.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    AttachmentBudgetInfo entity = new AttachmentBudgetInfo();
                    // ID is parsed from its string form by DBTool.ToInt. The other fields, dates
                    // included, are copied as raw strings with no formatting.
                    entity.ID = DBTool.ToInt(dr["ID"].ToString());
                    entity.工单编号 = dr["工单编号"].ToString();
                    entity.审计编号 = dr["审计编号"].ToString();
                    entity.工程名称 = dr["工程名称"].ToString();
                    entity.建设单位 = dr["建设单位"].ToString();
                    entity.节点名称 = dr["节点名称"].ToString();
                    entity.报审造价 = dr["报审造价"].ToString();
                    entity.编制人 = dr["编制人"].ToString();
                    entity.编制日期 = dr["编制日期"].ToString();
                    entity.编制单位 = dr["编制单位"].ToString();
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }







        /// <summary>
        /// 获取已打包且流程结束的附属设施列表
        /// </summary>
        /// <returns></returns>
        public List<AttachmentInfo> GetAttachmentListInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AttachmentInfo> aList = new List<AttachmentInfo>();
            // Uses the same joins and finished-flow test as FetchAttachmentList, but requires 是否打包
            // = 1 and also returns t2.ID. Without a caseNo, every packaged and finished record is
            // returned across all cases.
            string sql = @"select t2.ID,t2.工单编号,t2.设施口径 ,t2.情况说明,t1.设施故障地址,t1.设施类别,t1.维护内容,t1.派工时间 from 工单流程状态表  t 
                                              join 附属设施事件表 t1  on t.事件编号 = t1.事件编号 
                                              join 附属设施工单表 t2  on t.工单编号 = t2.工单编号
                                              where 1=1 and t2.是否打包 =1  and t.是否结束 =1 and t.结束时间 is not null ";
            if (!string.IsNullOrEmpty(caseNo))
            {
                // Filtering on 预算工单编号 returns the records that TakePakagewithRecords tied to this
                // budget case.
                sql += string.Format(" and t2.预算工单编号 = '{0}'", SqlText(caseNo));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    AttachmentInfo entity = new AttachmentInfo();
                    entity.ID = DBTool.ToInt(dr["ID"].ToString());
                    entity.工单编号 = dr["工单编号"].ToString();
                    entity.设施故障地址 = dr["设施故障地址"].ToString();
                    entity.设施类别 = dr["设施类别"].ToString();
                    entity.维护内容 = dr["维护内容"].ToString();
                    entity.设施口径 = dr["设施口径"].ToString();
                    entity.派工时间 = dr["派工时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.情况说明 = dr["情况说明"].ToString();
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }
        /// <summary>
        /// 导出预算书封面
        /// </summary>
        /// <returns></returns>
        public List<string> ExportCoverInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> filelist = new List<string>();
            // The cover uses only the first row from GetBudgetCoverInfo. An empty result or any
            // error text stops the method before any folder or file is created.
            List<AttachmentBudgetInfo> list = GetBudgetCoverInfo(caseNo, out errMsg);
            if (list.Count < 1 || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return filelist;
            }
            string directory = "";
            // Each export gets its own GUID-named folder, so separate exports do not share the
            // file name 预算书封面.xls.
            string guid = Guid.NewGuid().ToString();
            string directoryoldname = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
            // The absolute folder sits two directory levels above the application's base
            // directory. The method returns the matching relative path (oldDir), which starts with
            // a backslash, for the caller to resolve.
            directory = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + directoryoldname;
            if (!Directory.Exists(directory))
            {
                // CreateDirectory also creates any missing parent folders along the path, such as
                // ExportExcel on a first run.
                Directory.CreateDirectory(directory);
            }
            string dir = directory + "\\预算书封面.xls";
            string oldDir = directoryoldname + "\\预算书封面.xls";
            try
            {
                // HSSFWorkbook produces the binary .xls format, which matches the file extension.
                // The summary objects only set author, company and creation-time metadata on the
                // file.
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = System.DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                HSSFSheet sheet1 = hssfworkbook.CreateSheet("Sheet1") as HSSFSheet;


                //目标单元格样式
                HSSFCellStyle aimStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont aimfont = hssfworkbook.CreateFont() as HSSFFont;
                aimfont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                aimfont.FontName = "宋体";
                aimfont.FontHeightInPoints = (short)12;
                aimStyle.Alignment = HorizontalAlignment.Center;
                aimStyle.VerticalAlignment = VerticalAlignment.Center;
                aimStyle.WrapText = true;
                aimStyle.SetFont(aimfont);
                aimStyle.BorderBottom = aimStyle.BorderLeft = aimStyle.BorderRight = aimStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                HSSFCellStyle aim2Style = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                aim2Style.CloneStyleFrom(aimStyle);
                aim2Style.Alignment = HorizontalAlignment.Left;

                HSSFCellStyle aim3Style = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                aim3Style.CloneStyleFrom(aimStyle);
                aim3Style.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                aim3Style.FillPattern = FillPattern.LeastDots;
                aim3Style.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;

                HSSFCellStyle aim4Style = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                aim4Style.CloneStyleFrom(aim3Style);
                aim4Style.BorderBottom = aim4Style.BorderLeft = aim4Style.BorderRight = aim4Style.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //输入项单元格样式
                HSSFCellStyle textStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont textfont = hssfworkbook.CreateFont() as HSSFFont;
                textfont.FontName = "宋体";
                textfont.FontHeightInPoints = (short)10;
                textStyle.BorderBottom = textStyle.BorderLeft = textStyle.BorderRight = textStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                textStyle.WrapText = true;
                textStyle.Alignment = HorizontalAlignment.Center;
                textStyle.VerticalAlignment = VerticalAlignment.Center;
                textStyle.SetFont(textfont);

                HSSFCellStyle text2Style = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                text2Style.CloneStyleFrom(textStyle);
                text2Style.BorderBottom = text2Style.BorderLeft = text2Style.BorderRight = text2Style.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //表布局
                int i = 0;
                sheet1.CreateRow(i).CreateCell(0).CellStyle = text2Style;
                sheet1.GetRow(i).GetCell(0).SetCellValue("");
                CellRangeAddress range0 = new CellRangeAddress(0, 16, 0, 0);
                sheet1.AddMergedRegion(range0);
                // SetEnclosedBorderOfRegion draws a thin black outline around the whole merged
                // block rather than relying on the borders of its first cell's style.
                sheet1.SetEnclosedBorderOfRegion(range0, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheet1.GetRow(i).CreateCell(1).CellStyle = text2Style;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                CellRangeAddress rangeN10 = new CellRangeAddress(0, 0, 1, 9);
                sheet1.AddMergedRegion(rangeN10);
                sheet1.SetEnclosedBorderOfRegion(rangeN10, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("养护工程预算书");
                CellRangeAddress range11 = new CellRangeAddress(i, i, 1, 9);
                sheet1.AddMergedRegion(range11);
                sheet1.SetEnclosedBorderOfRegion(range11, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                // Rows 2 to 4 of columns 1 to 5 form one blank block beside the audit-code area,
                // which occupies columns 6 to 9.
                CellRangeAddress range12 = new CellRangeAddress(i, i + 2, 1, 5);
                sheet1.AddMergedRegion(range12);
                sheet1.SetEnclosedBorderOfRegion(range12, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheet1.GetRow(i).CreateCell(2).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue("");
                CellRangeAddress range13c = new CellRangeAddress(i, i, 6, 9);
                sheet1.AddMergedRegion(range13c);
                sheet1.SetEnclosedBorderOfRegion(range13c, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(6).CellStyle = aimStyle;
                // The audit-code label sits in column 6, and its value from list[0] is merged
                // across columns 7 to 9 on the same row.
                sheet1.GetRow(i).GetCell(6).SetCellValue("审计编号");

                sheet1.GetRow(i).CreateCell(7).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(7).SetCellValue(list[0].审计编号);
                CellRangeAddress range7c = new CellRangeAddress(i, i, 7, 9);
                sheet1.AddMergedRegion(range7c);
                sheet1.SetEnclosedBorderOfRegion(range7c, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue("");
                CellRangeAddress range13ac = new CellRangeAddress(i, i, 6, 9);
                sheet1.AddMergedRegion(range13ac);
                sheet1.SetEnclosedBorderOfRegion(range13ac, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                // Each labelled row puts the label in column 1 and merges the value across columns
                // 2 to 9.
                sheet1.GetRow(i).GetCell(1).SetCellValue("建设单位");

                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].建设单位);
                CellRangeAddress range13 = new CellRangeAddress(i, i, 2, 9);
                sheet1.AddMergedRegion(range13);
                sheet1.SetEnclosedBorderOfRegion(range13, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                CellRangeAddress range14cc = new CellRangeAddress(i, i, 1, 9);
                sheet1.AddMergedRegion(range14cc);
                sheet1.SetEnclosedBorderOfRegion(range14cc, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);


                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("工程名称");

                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].工程名称);
                CellRangeAddress range15cc = new CellRangeAddress(i, i, 2, 9);
                sheet1.AddMergedRegion(range15cc);
                sheet1.SetEnclosedBorderOfRegion(range15cc, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                CellRangeAddress range16cc = new CellRangeAddress(i, i, 1, 9);
                sheet1.AddMergedRegion(range16cc);
                sheet1.SetEnclosedBorderOfRegion(range16cc, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("施工单位");
                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].施工单位);
                CellRangeAddress range17cc = new CellRangeAddress(i, i, 2, 9);
                sheet1.AddMergedRegion(range17cc);
                sheet1.SetEnclosedBorderOfRegion(range17cc, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                CellRangeAddress range18 = new CellRangeAddress(i, i, 1, 9);
                sheet1.AddMergedRegion(range18);
                sheet1.SetEnclosedBorderOfRegion(range18, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                // Row 11 is split into three parts: the cost in columns 2 to 5, the 工程数量 label in
                // 6 to 8, and the count in 9. The count comes from GetBudgetCoverInfo, which
                // counts the packaged records.
                sheet1.GetRow(i).GetCell(1).SetCellValue("工程造价");
                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].报审造价);
                CellRangeAddress range19 = new CellRangeAddress(i, i, 2, 5);
                sheet1.AddMergedRegion(range19);
                sheet1.SetEnclosedBorderOfRegion(range19, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheet1.GetRow(i).CreateCell(6).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(6).SetCellValue("工程数量");
                CellRangeAddress range19a = new CellRangeAddress(i, i, 6, 8);
                sheet1.AddMergedRegion(range19a);
                sheet1.SetEnclosedBorderOfRegion(range19a, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheet1.GetRow(i).CreateCell(9).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(9).SetCellValue(list[0].工程数量);
                CellRangeAddress range19b = new CellRangeAddress(i, i, 9, 9);
                sheet1.AddMergedRegion(range19b);
                sheet1.SetEnclosedBorderOfRegion(range19b, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                // This blank block spans rows 12 and 13, which is why i is advanced twice before
                // the 编制人 row.
                CellRangeAddress range20c = new CellRangeAddress(i, i + 1, 1, 9);
                sheet1.AddMergedRegion(range20c);
                sheet1.SetEnclosedBorderOfRegion(range20c, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);


                i += 1;
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("编制人");

                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].编制人);
                // The 编制人 row is split three ways: the preparer in columns 2 to 4, the date label
                // in 5 to 6, and the date in 7 to 9.
                CellRangeAddress range20 = new CellRangeAddress(i, i, 2, 4);
                sheet1.AddMergedRegion(range20);
                sheet1.SetEnclosedBorderOfRegion(range20, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheet1.GetRow(i).CreateCell(5).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(5).SetCellValue("编制日期");
                CellRangeAddress range21c = new CellRangeAddress(i, i, 5, 6);
                sheet1.AddMergedRegion(range21c);
                sheet1.SetEnclosedBorderOfRegion(range21c, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheet1.GetRow(i).CreateCell(7).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(7).SetCellValue(list[0].编制日期);
                CellRangeAddress range21 = new CellRangeAddress(i, i, 7, 9);
                sheet1.AddMergedRegion(range21);
                sheet1.SetEnclosedBorderOfRegion(range21, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("");
                CellRangeAddress range22 = new CellRangeAddress(i, i, 1, 9);
                sheet1.AddMergedRegion(range22);
                sheet1.SetEnclosedBorderOfRegion(range22, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                i += 1;
                sheet1.CreateRow(i).CreateCell(1).CellStyle = aimStyle;
                sheet1.GetRow(i).GetCell(1).SetCellValue("编制单位");

                sheet1.GetRow(i).CreateCell(2).CellStyle = textStyle;
                sheet1.GetRow(i).GetCell(2).SetCellValue(list[0].编制单位);
                CellRangeAddress range23 = new CellRangeAddress(i, i, 2, 9);
                sheet1.AddMergedRegion(range23);
                sheet1.SetEnclosedBorderOfRegion(range23, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                // The workbook is written to the absolute path, while filelist receives only the
                // relative path.
                FileStream file = new FileStream(dir, FileMode.Create);
                hssfworkbook.Write(file);
                file.Close();

                filelist.Add(oldDir);

            }
            catch (Exception ex)
            {
                // Any exception while building or saving the workbook sets status 13002 and the
                // exception text, and the method returns an empty list. The folder created above
                // stays on disk.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return filelist;
        }

        /// <summary>
        /// 获取预算书封面信息
        /// </summary>
        /// <returns></returns>
        public List<AttachmentBudgetInfo> GetBudgetCoverInfo(string caseNo, out string errMsg)
        {
            List<AttachmentBudgetInfo> aList = new List<AttachmentBudgetInfo>();
            // The inner query counts the 附属设施工单表 rows packaged under caseNo and exposes that count
            // as 工程数量. Joining on t.工单编号 ties the count to the one budget case row, and the budget
            // event table supplies 审计编号 and 工程名称. A case with no packaged records yields no row at
            // all, because the count subquery then has nothing to join.
            string sql = string.Format(@"select t2.工单编号,t2.审计编号,t2.工程名称,t.建设单位,t.施工单位,t.报审造价,t.编制人,t.编制日期,t.编制单位,t1.工程数量 
                            from 附属设施施工预算工单表 t
                            join (select 预算工单编号,COUNT(预算工单编号)工程数量 from 附属设施工单表
                                  where 预算工单编号 is not null and 预算工单编号 = '{0}'
                                  group by 预算工单编号)t1 on t.工单编号= t1.预算工单编号
                            join 附属设施施工预算事件表 t2 on t.工单编号= t2.工单编号", SqlText(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                // The hint about packaging is appended after any database error text.
                // ExportCoverInfo treats any text in errMsg as failure.
                errMsg = errMsg + "请确认预算书是否打包成功！";
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                AttachmentBudgetInfo entity = new AttachmentBudgetInfo();
                entity.工单编号 = dr["工单编号"].ToString();
                entity.审计编号 = dr["审计编号"].ToString();
                entity.工程名称 = dr["工程名称"].ToString();
                entity.建设单位 = dr["建设单位"].ToString();
                entity.施工单位 = dr["施工单位"].ToString();
                entity.报审造价 = dr["报审造价"].ToString();
                entity.工程数量 = dr["工程数量"].ToString();
                entity.编制人 = dr["编制人"].ToString();
                entity.编制日期 = dr["编制日期"].ToString();
                entity.编制单位 = dr["编制单位"].ToString();
                aList.Add(entity);
            }

            return aList;
        }
        /// <summary>
        /// 导出预算书打包工单的台账明细
        /// </summary>
        /// <returns></returns>
        public List<AttachmentAccountDetail> ExportAttachmentAccountList(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AttachmentAccountDetail> alist = new List<AttachmentAccountDetail>();
            AttachmentAccountDetail AttachmentAccountDetail = new AttachmentAccountDetail();
            // Selects every column of the packaged 附属设施工单表 rows for caseNo, plus the flow's 结束时间,
            // and keeps only finished flows. GetAttachmentAccountListByDt reads many of these
            // columns by name.
            string sql = string.Format(@"select t.*,t1.结束时间 
                                        from (select * from 附属设施工单表 where 预算工单编号 ='{0}'and 是否打包 =1 )t
                                        join 工单流程状态表 t1 on t.工单编号 = t1.工单编号 
                                        where 1=1 and t1.是否结束 =1 and t1.结束时间 is not null", SqlText(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return alist;
            }
            // The detail rows are mapped and numbered first, and then their sums are appended as
            // one extra last entry. The list therefore holds the row count plus one, and a case
            // with no rows still returns the single total entry.
            alist = GetAttachmentAccountListByDt(dt, out errMsg);
            // errMsg is overwritten by each helper call, and both helpers set it to an empty
            // string.
            AttachmentAccountDetail = GetAttachmentAccountTotal(alist, out errMsg);
            alist.Add(AttachmentAccountDetail);
            return alist;

        }
        /// <summary>
        /// 由数据表生成台账明细列表
        /// </summary>
        /// <returns></returns>
        public List<AttachmentAccountDetail> GetAttachmentAccountListByDt(DataTable dt, out string errMsg)
        {
            // Expects every row to carry the full 附属设施工单表 column set plus 结束时间. DataRow throws
            // when a named column is absent, and there is no catch here, so one missing column
            // ends the whole call.
            errMsg = "";
            List<AttachmentAccountDetail> alist = new List<AttachmentAccountDetail>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                AttachmentAccountDetail entity = new AttachmentAccountDetail();
                // 序号 is 1-based by position in the table, so the query's row order decides the
                // numbering.
                entity.序号 = (i + 1).ToString();
                entity.工单编号 = dr["工单编号"].ToString();
                entity.故障地址 = dr["故障地址"].ToString();
                entity.故障区域 = DBTool.ToString(dr["故障区域"]);
                entity.设施类别 = dr["设施类别"].ToString();
                entity.维护内容 = dr["维护内容"].ToString();
                entity.派工时间 = dr["派工时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                entity.情况说明 = dr["情况说明"].ToString();
                entity.材料安装明细 = dr["材料安装明细"].ToString();
                entity.日期 = dr["结束时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["结束时间"], "yyyy-MM-dd HH:mm:ss");
                // A blank length or width counts as 0, and the area is their product rounded to
                // two decimals: 2.4 by 1.5 gives 3.6.
                entity.路面刨掘长 = dr["路面刨掘长"].ToString() == "" ? 0 : DBTool.ToDouble(dr["路面刨掘长"]);
                entity.路面刨掘宽 = dr["路面刨掘宽"].ToString() == "" ? 0 : DBTool.ToDouble(dr["路面刨掘宽"]);
                entity.路面刨掘面积 = Math.Round((entity.路面刨掘长 * entity.路面刨掘宽), 2);
                entity.设施口径 = DBTool.ToInt(dr["设施口径"].ToString());
                entity.路面切割周长 = DBTool.ToDouble(dr["路面切割周长"].ToString());
                // Each 方式 column decides which numbered field receives the one volume value: 人工
                // fills field 1 and 机械 fills field 2. Any other mode, or an empty one, leaves both
                // fields at their default.
                if (dr["柏油方式"].ToString().Equals("人工"))
                {
                    entity.柏油体积1 = DBTool.ToDouble(dr["柏油体积"].ToString());
                }
                if (dr["柏油方式"].ToString().Equals("机械"))
                {
                    entity.柏油体积2 = DBTool.ToDouble(dr["柏油体积"].ToString());
                }
                if (dr["混凝土方式"].ToString().Equals("人工"))
                {
                    entity.混凝土体积1 = DBTool.ToDouble(dr["混凝土体积"].ToString());
                }
                if (dr["混凝土方式"].ToString().Equals("机械"))
                {
                    entity.混凝土体积2 = DBTool.ToDouble(dr["混凝土体积"].ToString());
                }
                if (dr["花砖方式"].ToString().Equals("人工"))
                {
                    entity.花砖体积1 = DBTool.ToDouble(dr["花砖体积"].ToString());
                }
                if (dr["花砖方式"].ToString().Equals("机械"))
                {
                    entity.花砖体积2 = DBTool.ToDouble(dr["花砖体积"].ToString());
                }

                // 垫层 volume is spread over six fields by mode and type. 人工 puts 水稳, 灰土 and 其他 into
                // fields 1, 3 and 5, and 机械 puts them into 2, 4 and 6. An unlisted type leaves all
                // six at their default.
                if (dr["垫层方式"].ToString().Equals("人工"))
                {
                    switch (dr["垫层类型"].ToString())
                    {
                        case "水稳":
                            entity.垫层体积1 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                        case "灰土":
                            entity.垫层体积3 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                        case "其他":
                            entity.垫层体积5 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                    }
                }
                if (dr["垫层方式"].ToString().Equals("机械"))
                {
                    switch (dr["垫层类型"].ToString())
                    {
                        case "水稳":
                            entity.垫层体积2 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                        case "灰土":
                            entity.垫层体积4 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                        case "其他":
                            entity.垫层体积6 = DBTool.ToDouble(dr["垫层体积"].ToString());
                            break;
                    }
                }

                // 素土 volume uses nine fields. 人工 maps 二类土, 三类土 and 四类土 to 1, 3 and 5. 机械 maps
                // 一、二类土, 三类土 and 四类土 to 2, 4 and 6. 人机 maps 二类土, 三类土 and 四类土 to 7, 8 and 9. Under
                // 机械, the first label has to be 一、二类土 to match.
                if (dr["素土方式"].ToString().Equals("人工"))
                {
                    switch (dr["素土类型"].ToString())
                    {
                        case "二类土":
                            entity.素土体积1 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "三类土":
                            entity.素土体积3 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "四类土":
                            entity.素土体积5 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                    }
                }
                if (dr["素土方式"].ToString().Equals("机械"))
                {
                    switch (dr["素土类型"].ToString())
                    {
                        case "一、二类土":
                            entity.素土体积2 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "三类土":
                            entity.素土体积4 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "四类土":
                            entity.素土体积6 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                    }
                }
                if (dr["素土方式"].ToString().Equals("人机"))
                {
                    switch (dr["素土类型"].ToString())
                    {
                        case "二类土":
                            entity.素土体积7 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "三类土":
                            entity.素土体积8 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                        case "四类土":
                            entity.素土体积9 = DBTool.ToDouble(dr["素土体积"].ToString());
                            break;
                    }
                }
                // 稀泥 adds a third mode, so 人机 fills 稀泥体积3 besides the 人工 and 机械 fields.
                if (dr["稀泥方式"].ToString().Equals("人工"))
                {
                    entity.稀泥体积1 = DBTool.ToDouble(dr["稀泥体积"].ToString());
                }
                if (dr["稀泥方式"].ToString().Equals("机械"))
                {
                    entity.稀泥体积2 = DBTool.ToDouble(dr["稀泥体积"].ToString());
                }
                if (dr["稀泥方式"].ToString().Equals("人机"))
                {
                    entity.稀泥体积3 = DBTool.ToDouble(dr["稀泥体积"].ToString());
                }
                // For each structure group, the demolition (拆) volume is split by mode into fields
                // 1 and 2. The build (砌) volume always goes into field 3, whatever the mode.
                if (dr["混凝土支墩拆方式"].ToString().Equals("人工"))
                {
                    entity.混凝土支墩体积1 = DBTool.ToDouble(dr["混凝土支墩拆体积"].ToString());
                }
                if (dr["混凝土支墩拆方式"].ToString().Equals("机械"))
                {
                    entity.混凝土支墩体积2 = DBTool.ToDouble(dr["混凝土支墩拆体积"].ToString());
                }
                entity.混凝土支墩体积3 = DBTool.ToDouble(dr["混凝土支墩砌体积"].ToString());
                if (dr["其它构筑物拆方式"].ToString().Equals("人工"))
                {
                    entity.其他构筑物体积1 = DBTool.ToDouble(dr["其它构筑物拆体积"].ToString());
                }
                if (dr["其它构筑物拆方式"].ToString().Equals("机械"))
                {
                    entity.其他构筑物体积2 = DBTool.ToDouble(dr["其它构筑物拆体积"].ToString());
                }
                entity.其他构筑物体积3 = DBTool.ToDouble(dr["其它构筑物砌体积"].ToString());
                if (dr["砖砌构筑物拆方式"].ToString().Equals("人工"))
                {
                    entity.砖砌构筑物体积1 = DBTool.ToDouble(dr["砖砌构筑物拆体积"].ToString());
                }
                if (dr["砖砌构筑物拆方式"].ToString().Equals("机械"))
                {
                    entity.砖砌构筑物体积2 = DBTool.ToDouble(dr["砖砌构筑物拆体积"].ToString());
                }
                entity.砖砌构筑物体积3 = DBTool.ToDouble(dr["砖砌构筑物砌体积"].ToString());
                // For 人孔井 and 表井, the 拆 value is split by mode into 1 and 2, while the 砌 value has
                // a single field.
                if (dr["人孔井拆方式"].ToString().Equals("人工"))
                {
                    entity.人孔井拆值1 = DBTool.ToDouble(dr["人孔井拆值"].ToString());
                }
                if (dr["人孔井拆方式"].ToString().Equals("机械"))
                {
                    entity.人孔井拆值2 = DBTool.ToDouble(dr["人孔井拆值"].ToString());
                }
                entity.人孔井砌值 = DBTool.ToDouble(dr["人孔井砌值"].ToString());
                if (dr["表井拆方式"].ToString().Equals("人工"))
                {
                    entity.表井拆值1 = DBTool.ToDouble(dr["表井拆值"].ToString());
                }
                if (dr["表井拆方式"].ToString().Equals("机械"))
                {
                    entity.表井拆值2 = DBTool.ToDouble(dr["表井拆值"].ToString());
                }
                entity.表井砌值 = DBTool.ToDouble(dr["表井砌值"].ToString());
                // These lines copy source columns one to one into differently named fields, for
                // example 余土外运距离 into 余土外运公里数 and the per-capacity generator, pump and crane
                // columns into numbered fields.
                entity.余土外运公里数 = DBTool.ToDouble(dr["余土外运距离"].ToString());
                entity.余土外运体积 = DBTool.ToDouble(dr["余土外运立方数"].ToString());
                entity.发电机1 = DBTool.ToDouble(dr["发电机10KW消耗电量"].ToString());
                entity.发电机2 = DBTool.ToDouble(dr["发电机30KW消耗电量"].ToString());
                entity.发电机3 = DBTool.ToDouble(dr["发电机50KW消耗电量"].ToString());
                entity.发电机4 = DBTool.ToDouble(dr["发电机其它消耗电量"].ToString());
                entity.抽水1 = DBTool.ToDouble(dr["抽水汽油机消耗"].ToString());
                entity.抽水2 = DBTool.ToDouble(dr["抽水二寸泵消耗"].ToString());
                entity.抽水3 = DBTool.ToDouble(dr["抽水三寸泵运行消耗"].ToString());
                entity.抽水4 = DBTool.ToDouble(dr["抽水四寸泵消耗"].ToString());
                entity.抽水5 = DBTool.ToDouble(dr["抽水其它消耗"].ToString());
                entity.井室类型 = dr["井室类型"].ToString();
                entity.清理井室体积 = DBTool.ToDouble(dr["清理井室体积"].ToString());
                entity.松填原土体积 = DBTool.ToDouble(dr["松填原土体积"].ToString());
                entity.夯填原土体积 = DBTool.ToDouble(dr["夯填原土体积"].ToString());
                entity.回填石硝体积 = DBTool.ToDouble(dr["回填石硝体积"].ToString());
                entity.回填灰土体积 = DBTool.ToDouble(dr["回填灰土体积"].ToString());
                entity.回填水稳体积 = DBTool.ToDouble(dr["回填水稳体积"].ToString());
                entity.恢复水泥路面面积 = DBTool.ToDouble(dr["恢复水泥路面面积"].ToString());
                // Depth columns stay as strings while areas are parsed to numbers.
                // GetAttachmentAccountTotal therefore sums the areas and never the depths.
                entity.恢复水泥路面深 = dr["恢复水泥路面深"].ToString();
                entity.恢复柏油路面面积 = DBTool.ToDouble(dr["恢复柏油路面面积"].ToString());
                entity.恢复柏油路面深 = dr["恢复柏油路面深"].ToString();
                entity.恢复花砖路面面积 = DBTool.ToDouble(dr["恢复花砖路面面积"].ToString());
                entity.恢复花砖路面深 = dr["恢复花砖路面深"].ToString();
                entity.恢复垫层面积 = DBTool.ToDouble(dr["恢复垫层面积"].ToString());
                entity.恢复垫层深 = dr["恢复垫层深"].ToString();
                entity.恢复水稳面积 = DBTool.ToDouble(dr["恢复水稳面积"].ToString());
                entity.恢复水稳深 = dr["恢复水稳深"].ToString();
                entity.恢复商混路面面积 = DBTool.ToDouble(dr["恢复商混路面面积"].ToString());
                entity.恢复商混路面深 = dr["恢复商混路面深"].ToString();

                // 沟槽支撑面积 goes into one of four fields chosen by support type. Any other type
                // leaves all four at their default.
                switch (dr["沟槽支撑类型"].ToString())
                {
                    case "原木":
                        entity.沟槽支撑面积1 = DBTool.ToDouble(dr["沟槽支撑面积"].ToString());
                        break;
                    case "竹排":
                        entity.沟槽支撑面积2 = DBTool.ToDouble(dr["沟槽支撑面积"].ToString());
                        break;
                    case "钢板桩":
                        entity.沟槽支撑面积3 = DBTool.ToDouble(dr["沟槽支撑面积"].ToString());
                        break;
                    case "其他":
                        entity.沟槽支撑面积4 = DBTool.ToDouble(dr["沟槽支撑面积"].ToString());
                        break;
                }
                entity.沟槽深度 = DBTool.ToDouble(dr["沟槽深度"].ToString());
                entity.自吊车1 = DBTool.ToDouble(dr["自吊车5吨小时"].ToString());
                entity.自吊车2 = DBTool.ToDouble(dr["自吊车8吨小时"].ToString());
                entity.自吊车3 = DBTool.ToDouble(dr["自吊车10吨小时"].ToString());
                entity.吊车1 = DBTool.ToDouble(dr["吊车8吨运行时间"].ToString());
                entity.吊车2 = DBTool.ToDouble(dr["吊车12吨运行时间"].ToString());
                entity.吊车3 = DBTool.ToDouble(dr["吊车16吨运行时间"].ToString());
                entity.吊车4 = DBTool.ToDouble(dr["吊车25吨运行时间"].ToString());
                entity.吊车5 = DBTool.ToDouble(dr["吊车32吨运行时间"].ToString());
                entity.吊车6 = DBTool.ToDouble(dr["吊车50吨运行时间"].ToString());
                entity.装载机1 = DBTool.ToDouble(dr["装载机1立方米时间"].ToString());
                entity.装载机2 = DBTool.ToDouble(dr["装载机15立方米时间"].ToString());
                entity.装载机3 = DBTool.ToDouble(dr["装载机3立方米时间"].ToString());
                entity.挖掘机1 = DBTool.ToDouble(dr["挖掘车06立方米运行时间"].ToString());
                entity.挖掘机2 = DBTool.ToDouble(dr["挖掘车10立方米运行时间"].ToString());
                entity.自卸汽车1 = DBTool.ToDouble(dr["自卸汽车6吨运行时间"].ToString());
                entity.自卸汽车2 = DBTool.ToDouble(dr["自卸汽车8吨运行时间"].ToString());
                entity.自卸汽车3 = DBTool.ToDouble(dr["自卸汽车10吨运行时间"].ToString());
                entity.自卸汽车4 = DBTool.ToDouble(dr["自卸汽车12吨运行时间"].ToString());
                entity.自卸汽车5 = DBTool.ToDouble(dr["自卸汽车15吨运行时间"].ToString());
                entity.汽车 = DBTool.ToDouble(dr["汽车25吨数量"].ToString());
                entity.漏水量 = DBTool.ToDouble(dr["漏水量"].ToString());
                entity.现场施工人 = dr["现场施工人员"].ToString();
                entity.安全负责人 = dr["安全负责人"].ToString();
                entity.甲方审核人 = dr["甲方审核人"].ToString();
                entity.甲方负责人 = dr["甲方负责人"].ToString();
                entity.详情 = DBTool.ToString(dr["详情"]);
                entity.其他 = DBTool.ToString(dr["其他"]);
                entity.备注 = dr["填写工作单备注"].ToString();
                // The raw 表井 columns are stored again, next to the mode-split 表井拆值1 and 表井拆值2.
                // This keeps the unsplit value along with its length, width and depth.
                entity.表井拆方式 = DBTool.ToString(dr["表井拆方式"]);
                entity.表井拆宽 = DBTool.ToDouble(dr["表井拆宽"].ToString());
                entity.表井拆深 = DBTool.ToDouble(dr["表井拆深"].ToString());
                entity.表井拆长 = DBTool.ToDouble(dr["表井拆长"].ToString());
                entity.表井拆值 = DBTool.ToDouble(dr["表井拆值"].ToString());
                entity.表井砌占位符 = DBTool.ToString(dr["表井砌占位符"]);
                entity.表井砌长 = DBTool.ToDouble(dr["表井砌长"].ToString());
                entity.表井砌宽 = DBTool.ToDouble(dr["表井砌宽"].ToString());
                entity.表井砌深 = DBTool.ToDouble(dr["表井砌深"].ToString());
                entity.表井砌值 = DBTool.ToDouble(dr["表井砌值"].ToString());
                alist.Add(entity);
            }
            return alist;
        }
        /// <summary>
        /// 计算台账明细合计
        /// </summary>
        /// <returns></returns>
        public AttachmentAccountDetail GetAttachmentAccountTotal(List<AttachmentAccountDetail> list, out string errMsg)
        {
            // Sums the numeric fields of every row into a fresh entity labelled 总计 in 工单编号. String
            // fields such as addresses, modes and depths stay unset, and so does 序号.
            errMsg = "";
            AttachmentAccountDetail entity = new AttachmentAccountDetail();
            for (int i = 0; i < list.Count; i++)
            {
                AttachmentAccountDetail dr = list[i];
                // The label is assigned inside the loop, so with an empty list even 总计 is missing
                // and every field keeps the value a new AttachmentAccountDetail starts with.
                entity.工单编号 = "总计";
                entity.路面刨掘长 += dr.路面刨掘长;
                entity.路面刨掘宽 += dr.路面刨掘宽;
                entity.路面刨掘面积 += dr.路面刨掘面积;
                // 设施口径 is summed like the quantities, so the total row holds the sum of all sizes
                // rather than a single size.
                entity.设施口径 += dr.设施口径;
                entity.路面切割周长 += dr.路面切割周长;
                entity.柏油体积1 += dr.柏油体积1;
                entity.柏油体积2 += dr.柏油体积2;
                entity.混凝土体积1 += dr.混凝土体积1;
                entity.混凝土体积2 += dr.混凝土体积2;
                entity.花砖体积1 += dr.花砖体积1;
                entity.花砖体积2 += dr.花砖体积2;
                entity.垫层体积1 += dr.垫层体积1;
                entity.垫层体积2 += dr.垫层体积2;
                entity.垫层体积3 += dr.垫层体积3;
                entity.垫层体积4 += dr.垫层体积4;
                entity.垫层体积5 += dr.垫层体积5;
                entity.垫层体积6 += dr.垫层体积6;
                entity.素土体积1 += dr.素土体积1;
                entity.素土体积2 += dr.素土体积2;
                entity.素土体积3 += dr.素土体积3;
                entity.素土体积4 += dr.素土体积4;
                entity.素土体积5 += dr.素土体积5;
                entity.素土体积6 += dr.素土体积6;
                entity.稀泥体积1 += dr.稀泥体积1;
                entity.稀泥体积2 += dr.稀泥体积2;
                entity.混凝土支墩体积1 += dr.混凝土支墩体积1;
                entity.混凝土支墩体积2 += dr.混凝土支墩体积2;
                entity.混凝土支墩体积3 += dr.混凝土支墩体积3;
                entity.其他构筑物体积1 += dr.其他构筑物体积1;
                entity.其他构筑物体积2 += dr.其他构筑物体积2;
                entity.其他构筑物体积3 += dr.其他构筑物体积3;
                entity.砖砌构筑物体积1 += dr.砖砌构筑物体积1;
                entity.砖砌构筑物体积2 += dr.砖砌构筑物体积2;
                entity.砖砌构筑物体积3 += dr.砖砌构筑物体积3;
                entity.人孔井拆值1 += dr.人孔井拆值1;
                entity.人孔井拆值2 += dr.人孔井拆值2;
                entity.人孔井砌值 += dr.人孔井砌值;
                entity.表井拆值1 += dr.表井拆值1;
                entity.表井拆值2 += dr.表井拆值2;
                entity.表井砌值 += dr.表井砌值;
                entity.余土外运公里数 += dr.余土外运公里数;
                entity.余土外运体积 += dr.余土外运体积;
                entity.发电机1 += dr.发电机1;
                entity.发电机2 += dr.发电机2;
                entity.发电机3 += dr.发电机3;
                entity.发电机4 += dr.发电机4;
                entity.抽水1 += dr.抽水1;
                entity.抽水2 += dr.抽水2;
                entity.抽水3 += dr.抽水3;
                entity.抽水4 += dr.抽水4;
                entity.清理井室体积 += dr.清理井室体积;
                entity.松填原土体积 += dr.松填原土体积;
                entity.夯填原土体积 += dr.夯填原土体积;
                entity.回填石硝体积 += dr.回填石硝体积;
                entity.回填灰土体积 += dr.回填灰土体积;
                entity.回填水稳体积 += dr.回填水稳体积;
                entity.恢复水泥路面面积 += dr.恢复水泥路面面积;
                entity.恢复花砖路面面积 += dr.恢复花砖路面面积;
                entity.恢复垫层面积 += dr.恢复垫层面积;
                entity.恢复水稳面积 += dr.恢复水稳面积;
                entity.恢复商混路面面积 += dr.恢复商混路面面积;
                entity.沟槽支撑面积1 += dr.沟槽支撑面积1;
                entity.沟槽支撑面积2 += dr.沟槽支撑面积2;
                entity.沟槽支撑面积3 += dr.沟槽支撑面积3;
                entity.沟槽支撑面积4 += dr.沟槽支撑面积4;
                entity.沟槽深度 += dr.沟槽深度;
                entity.自吊车1 += dr.自吊车1;
                entity.自吊车2 += dr.自吊车2;
                entity.自吊车3 += dr.自吊车3;
                entity.吊车1 += dr.吊车1;
                entity.吊车2 += dr.吊车2;
                entity.吊车3 += dr.吊车3;
                entity.吊车4 += dr.吊车4;
                entity.吊车5 += dr.吊车5;
                entity.吊车6 += dr.吊车6;
                entity.装载机1 += dr.装载机1;
                entity.装载机2 += dr.装载机2;
                entity.装载机3 += dr.装载机3;
                entity.挖掘机1 += dr.挖掘机1;
                entity.挖掘机2 += dr.挖掘机2;
                entity.自卸汽车1 += dr.自卸汽车1;
                entity.自卸汽车2 += dr.自卸汽车2;
                entity.自卸汽车3 += dr.自卸汽车3;
                entity.自卸汽车4 += dr.自卸汽车4;
                entity.自卸汽车5 += dr.自卸汽车5;
                entity.汽车 += dr.汽车;
                entity.漏水量 += dr.漏水量;
                entity.表井拆宽 += dr.表井拆宽;
                entity.表井拆深 += dr.表井拆深;
                entity.表井拆长 += dr.表井拆长;
                entity.表井拆值 += dr.表井拆值;
                entity.表井砌长 += dr.表井砌长;
                entity.表井砌宽 += dr.表井砌宽;
                entity.表井砌深 += dr.表井砌深;
                entity.表井砌值 += dr.表井砌值;
                entity.恢复柏油路面面积 += dr.恢复柏油路面面积;

            }
            return entity;
        }

        /// <summary>
        /// 获取材料表查询sql
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="firm"></param>
        /// <param name="dealStation"></param>
        /// <param name="maintenanceContent"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <returns></returns>
        public string GetAttachmentMaterialCondition(string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm, string dealStation, string maintenanceContent, string pipeSizeMin, string pipeSizeMax)
        {
            // Returns a string of " and" clauses to append after a WHERE. The clauses use the
            // aliases t1 and t2, so the caller's query must give those aliases to the event table
            // and the case table. Unqualified names such as 材料名称 and 结束时间 must also resolve in
            // that query.
            string strCondition = "";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // These are whole-day, inclusive bounds: dateFrom starts at 00:00:00 and dateTo
                // ends at 23:59:59. Each end applies on its own, unlike the list queries, which
                // need both ends and use the next day's midnight as an exclusive bound. The date
                // text is used as given, so it must already be in a form the database reads.
                dateFrom = dateFrom + " 00:00:00";
                strCondition += string.Format(" and 结束时间 >='{0}'", SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                dateTo = dateTo + " 23:59:59";
                strCondition += string.Format(" and 结束时间<='{0}'", SqlText(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(type))
            {
                strCondition += string.Format(" and 材料名称='{0}'", SqlText(type));
            }
            if (!string.IsNullOrWhiteSpace(texture))
            {
                strCondition += string.Format(" and 材质 ='{0}'", SqlText(texture));
            }
            if (!string.IsNullOrWhiteSpace(spec))
            {
                strCondition += string.Format(" and 规格= '{0}'", SqlText(spec));
            }
            if (!string.IsNullOrWhiteSpace(num))
            {
                // num goes through SqlNumber, so a non-numeric quantity matches no rows.
                strCondition += string.Format(" and 数量= {0}", SqlNumber(num));
            }
            if (!string.IsNullOrWhiteSpace(supplyMode))
            {
                strCondition += string.Format(" and 供货方式= '{0}'", SqlText(supplyMode));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SqlText(eventInfo.Trim());
                // eventInfo is trimmed and escaped once, then used twice. It matches part of a
                // record's 工单编号, or part of the 审计编号 of the budget case that the record is
                // packaged under.
                strCondition = strCondition + " and (t1.工单编号 like '%" + eventInfo + "%' or t2.预算工单编号 in (select 工单编号 from 附属设施施工预算工单表 where 审计编号 like '%" + eventInfo + "%'))";
            }
            if (!string.IsNullOrWhiteSpace(firm))
            {
                strCondition += string.Format(" and 厂商= '{0}'", SqlText(firm));
            }
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                strCondition += string.Format(" and t1.处理站点= '{0}'", SqlText(dealStation));
            }
            if (!string.IsNullOrWhiteSpace(maintenanceContent))
            {
                strCondition += string.Format(" and t1.维护内容= '{0}'", SqlText(maintenanceContent));
            }
            if (!string.IsNullOrWhiteSpace(pipeSizeMin))
            {
                // Minimum and maximum sizes are separate inclusive bounds, and either one may be
                // given alone.
                strCondition += string.Format(" and t2.设施口径>= {0} ", SqlNumber(pipeSizeMin));
            }
            if (!string.IsNullOrWhiteSpace(pipeSizeMax))
            {
                strCondition += string.Format(" and t2.设施口径<= {0} ", SqlNumber(pipeSizeMax));
            }
            return strCondition;
        }

        /// <summary>
        /// 获取材料信息列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="firm"></param>
        /// <param name="dealStation"></param>
        /// <param name="maintenanceContent"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaterialInfo> FetchAttachmentUsedMaterials(int pageSize, int pageIndex, string sortFields, string direction, string flowName, string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm, string dealStation, string maintenanceContent, string pipeSizeMin, string pipeSizeMax, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string caseTable = "";
            string eventTable = "";
            string sql = "";
            List<MaterialInfo> aList = new List<MaterialInfo>();
            caseTable = "附属设施工单表";
            eventTable = "附属设施事件表";
            // {0} and {1} are placeholders for the event table and the case table names.
            // string.Format runs before the condition string is appended, so braces in user filter
            // values never reach the Format call.
            sql = @"select m.*,t.结束时间,t1.处理站点,t1.维护内容,t2.设施口径 from 工单流程状态表 t 
                         join {0} t1 on t.事件编号 = t1.事件编号
                         join {1} t2 on t.工单编号 = t2.工单编号
                         join 工单材料使用表 m  on t2.工单编号 = m.工单编号 
                         where 1=1 and t.是否结束 = 1 and t.结束时间 is not null";

            // This clause limits rows to flows named 附属设施处理流程. It is added before the Format call
            // because it contains no braces.
            sql += " and t.流程名称 = '附属设施处理流程'";
            sql = string.Format(sql, eventTable, caseTable);
            sql += GetAttachmentMaterialCondition(dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, firm, dealStation, maintenanceContent, pipeSizeMin, pipeSizeMax);
            // totalNum counts all filtered material rows before paging is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging here requires sort text that passes IsSortField and uses it as given. The
            // bounds follow the same 1-based arithmetic as the budget lists, so pageSize 10 and
            // pageIndex 1 give 1 and 11.
            if (pageSize > 0 && pageIndex > 0 && IsSortField(sortFields))
            {
                int minValue = pageSize * (pageIndex - 1) + 1;
                int maxValue = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minValue, maxValue, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    MaterialInfo entity = new MaterialInfo();
                    entity.CaseNo = dr["工单编号"].ToString();
                    entity.MType = Convert.ToString(dr["材料类型"]);
                    entity.No = Convert.ToString(dr["材料编号"]);
                    entity.Name = Convert.ToString(dr["材料名称"]);
                    entity.Texture = Convert.ToString(dr["材质"]);
                    entity.Specifications = Convert.ToString(dr["规格"]);
                    entity.Unit = Convert.ToString(dr["单位"]);
                    entity.Price = DBTool.ToDouble(dr["价格"]);
                    entity.Firm = Convert.ToString(dr["厂商"]);
                    entity.Num = DBTool.ToDouble(dr["数量"]);
                    entity.SupplyMode = Convert.ToString(dr["供货方式"]);
                    entity.PassTime = dr["结束时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["结束时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.TotalPrice = DBTool.ToDouble(dr["总价"]);
                    entity.dealStation = DBTool.ToString(dr["处理站点"]);
                    entity.maintenanceContent = DBTool.ToString(dr["维护内容"]);
                    entity.pipeSize = DBTool.ToString(dr["设施口径"]);
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }

        /// <summary>
        /// 导出材料信息列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="type"></param>
        /// <param name="texture"></param>
        /// <param name="spec"></param>
        /// <param name="num"></param>
        /// <param name="supplyMode"></param>
        /// <param name="eventInfo"></param>
        /// <param name="firm"></param>
        /// <param name="dealStation"></param>
        /// <param name="maintenanceContent"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportAttachmentMaterialsInfo(string sortFields, string direction, string dateFrom, string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string firm, string dealStation, string maintenanceContent, string pipeSizeMin, string pipeSizeMax, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string caseTable = "";
            string eventTable = "";
            string sql = "";
            // The select list renames 结束时间 to 签证通过时间 and 价格 to 单价, so the DataTable handed to
            // Export2Excel carries those column names.
            sql = "select m.工单编号,m.材料名称,t1.处理站点,m.材质,m.规格,m.数量,m.单位,t2.设施口径,m.供货方式,t1.维护内容,t.结束时间 签证通过时间,m.价格 单价,总价,厂商";
            List<string> fileLisit = new List<string>();
            caseTable = "附属设施工单表";
            eventTable = "附属设施事件表";
            sql += @" from 工单流程状态表 t 
                         join {0} t1 on t.事件编号 = t1.事件编号
                         join {1} t2 on t.工单编号 = t2.工单编号
                         join 工单材料使用表 m  on t2.工单编号 = m.工单编号 
                         where 1=1 and t.是否结束 = 1 and t.结束时间 is not null";

            sql += " and t.流程名称 = '附属设施处理流程'";
            sql = string.Format(sql, eventTable, caseTable);
            sql += GetAttachmentMaterialCondition(dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, firm, dealStation, maintenanceContent, pipeSizeMin, pipeSizeMax);
            // There is no paging here: every matching row is loaded and exported. Rows are ordered
            // only when the sort text passes IsSortField.
            if (IsSortField(sortFields))
            {
                sql += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return fileLisit;
            }

            // Export2Excel sets statusCode and errMsg itself, replacing the 0000 set above. Its
            // returned file name is added to the list whatever status it reports.
            string oldFileName = CitySupport.ExportOper.Export2Excel(dt, "维修材料统计信息", out statusCode, out errMsg);
            fileLisit.Add(oldFileName);
            return fileLisit;
        }

        /// <summary>
        /// 获取打包后的附属设施列表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetAttachmentPakageListInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AttachmentInfo> aList = new List<AttachmentInfo>();
            // Matches GetAttachmentListInfo except that it drops the finished-flow conditions.
            // Packaged records still in progress are listed too, as long as they have a flow state
            // row to join.
            string sql = @"select t2.ID,t2.工单编号,t2.设施口径 ,t2.情况说明,t1.设施故障地址,t1.设施类别,t1.维护内容,t1.派工时间 from 工单流程状态表  t 
                                              join 附属设施事件表 t1  on t.事件编号 = t1.事件编号 
                                              join 附属设施工单表 t2  on t.工单编号 = t2.工单编号
                                              where 1=1 and t2.是否打包 =1 ";
            if (!string.IsNullOrEmpty(caseNo))
            {
                sql += string.Format(" and t2.预算工单编号 = '{0}'", SqlText(caseNo));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    AttachmentInfo entity = new AttachmentInfo();
                    entity.ID = DBTool.ToInt(dr["ID"].ToString());
                    entity.工单编号 = dr["工单编号"].ToString();
                    entity.设施故障地址 = dr["设施故障地址"].ToString();
                    entity.设施类别 = dr["设施类别"].ToString();
                    entity.维护内容 = dr["维护内容"].ToString();
                    entity.设施口径 = dr["设施口径"].ToString();
                    entity.派工时间 = dr["派工时间"] == DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                    entity.情况说明 = dr["情况说明"].ToString();
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }

        /// <summary>
        /// 查询视图
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="deviceType"></param>
        /// <param name="content"></param>
        /// <param name="caseState"></param>
        /// <param name="businessType"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public string QueryAttachmentListSql(string dateFrom, string dateTo, string deviceType, string content, string caseState, string department, string eventInfo, string businessType = "事件上报", string eventType = "附属预算")
        {

            // Builds the same union-and-join SQL as GetAttachmentListSql. Every branch also
            // selects 設施类别 and 维护内容 so they can be filtered, and the budget case table also
            // supplies 初审值 and 终审值. Each configured event table therefore needs those two columns.
            string ST7Col = "";

            string sql1 = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql1 += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql1 += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
            if (dt1 == null || dt1.Rows.Count == 0)
            {
                return "";
            }

            int n = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                n = Math.Max(dr["摘要字段"].ToString().Split(',').Length, n);
            }
            // This select list names 16 columns. The union all text further down must repeat it
            // exactly, or the branches no longer line up.
            sql1 = @"select 事件名称,审计编号,工程名称,建设单位,设施类别,维护内容,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> tableList = new List<string>();
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow dr = dt1.Rows[i];
                string[] abc = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < n; j++)
                {
                    // Uses the same padding as GetAttachmentListSql: missing or blank summary
                    // entries become '' columns, so every branch has n summary columns.
                    if (abc.Length <= j || abc[j] == "")
                    {
                        sql1 += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql1 += ", cast(" + abc[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                // A table without 是否删除 is recorded here and altered after the loop, before the
                // caller runs the SQL.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref ST7Col))
                {
                    tableList.Add(dr["事件主表"].ToString());
                }

                sql1 += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                if (i + 1 >= dt1.Rows.Count)
                {
                    break;
                }
                sql1 += " union all select 事件名称,审计编号,工程名称,建设单位,设施类别,维护内容,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (tableList.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(tableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref ST7Col);
            }
            sql1 = string.Format(@"
            select T.*,caseTable.ID,caseTable.工单编号,caseTable.报审造价,caseTable.初审值,caseTable.终审值,caseTable.编制人,
            caseTable.编制日期,caseTable.编制单位,
	        caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.活动名称 as 节点名称
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 附属设施施工预算工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号", sql1);

            sql1 = string.Format("select mainTable.* from ({0}) mainTable ", sql1);
            sql1 += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql1 += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                // The department, type and content filters compare exact values. Unlike
                // FetchAttachmentList, there is no expansion of content labels here.
                sql1 += string.Format(" and 处理站点 = '{0}' ", SqlText(department));
            }
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                sql1 += string.Format(" and 设施类别='{0}'", SqlText(deviceType));
            }
            if (!string.IsNullOrWhiteSpace(content))
            {
                sql1 += string.Format(" and 维护内容='{0}'", SqlText(content));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql1 += string.Format(" and 节点名称='{0}'", SqlText(caseState));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql1 += string.Format(" and (审计编号 like '%{0}%' or 工程名称 like '%{0}%')", SqlText(eventInfo.Trim()));
            }
            // Only rows flagged 是否删除 = 1 are hidden; null counts as present.
            sql1 += " and (是否删除 is null or 是否删除 <> 1)";
            return sql1;
        }

        public List<AttachmentBudgetInfo> QueryBudgetAttachmentListInfoWithPage(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string deviceType, string content, string caseState, string department, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AttachmentBudgetInfo> aList = new List<AttachmentBudgetInfo>();
            string sql = QueryAttachmentListSql(dateFrom, dateTo, deviceType, content, caseState, department, eventInfo);
            // totalNum covers the full filtered result, while the list below may hold only one
            // page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging uses the same 1-based bounds as GetBudgetAttachmentListInfoWithPage: pageSize
            // 20 and pageIndex 2 give 21 and 41.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minValue = pageSize * (pageIndex - 1) + 1;
                int maxValue = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields = "工单编号", minValue, maxValue, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return aList;
            }

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    AttachmentBudgetInfo entity = new AttachmentBudgetInfo();
                    // Maps the same fields as GetBudgetAttachmentListInfoWithPage, plus 初审值 and
                    // 终审值, all copied as raw strings except ID.
                    entity.ID = DBTool.ToInt(dr["ID"].ToString());
                    entity.工单编号 = dr["工单编号"].ToString();
                    entity.审计编号 = dr["审计编号"].ToString();
                    entity.工程名称 = dr["工程名称"].ToString();
                    entity.建设单位 = dr["建设单位"].ToString();
                    entity.节点名称 = dr["节点名称"].ToString();
                    entity.报审造价 = dr["报审造价"].ToString();
                    entity.初审值 = dr["初审值"].ToString();
                    entity.终审值 = dr["终审值"].ToString();
                    entity.编制人 = dr["编制人"].ToString();
                    entity.编制日期 = dr["编制日期"].ToString();
                    entity.编制单位 = dr["编制单位"].ToString();
                    aList.Add(entity);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return aList;
        }

        internal List<AttachmentAccountDetail> ExportAttachmentAccountListV2(string reportDep, string sskj, string wxlb, string eventInfo, string pgdateFrom, string pgdateTo,string qzdateFrom,string qzdateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AttachmentAccountDetail> alist = new List<AttachmentAccountDetail>();
            AttachmentAccountDetail AttachmentAccountDetail = new AttachmentAccountDetail();
            // The SQL comes from SubDeviceManageOper.GetCaseOverviewBoxSql_subDevice, with the
            // business area, the flow 附属设施处理流程 and the activity 签证 fixed. The caller's department,
            // dispatch and visa date ranges, eventInfo, sskj and wxlb are passed positionally
            // among literals. Its result must contain every column GetAttachmentAccountListByDt
            // reads.
            string sql = SubDeviceManageOper.GetCaseOverviewBoxSql_subDevice("业务系统", "附属设施维护", "", "", "", "", eventInfo, "", "", "附属设施处理流程", "签证", "", "", reportDep, "", pgdateFrom, pgdateTo, "", "", qzdateFrom, qzdateTo, "", "", "1", sskj, wxlb, "");
                // Ordering by 工单编号 descending decides the 序号 numbering, so the highest 工单编号 gets
                // 1.
                sql+= " order by 工单编号 desc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return alist;
            }
            // As in ExportAttachmentAccountList, the total entry is appended last, so the list
            // length is the row count plus one.
            alist = GetAttachmentAccountListByDt(dt, out errMsg);
            AttachmentAccountDetail = GetAttachmentAccountTotal(alist, out errMsg);
            alist.Add(AttachmentAccountDetail);
            return alist;
        }
    }

}
