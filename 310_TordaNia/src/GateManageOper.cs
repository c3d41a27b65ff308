/*
 * Builds SQL text for gate-operation work orders in a SQL Server database and turns the result
 * rows into list objects or Excel files. Each group follows the same path: a builder
 * (GateQuaryCondition, GetGateCaseListSql or GetGateOperationRecordSql) produces the filtered
 * query, a list method counts it and pages it through DatabaseHelper, and an export method runs it
 * unpaged and copies chosen columns into a new DataTable for ExportOper.Export2Excel. Caller
 * values are written into the SQL text after small static helpers double single quotes, normalise
 * numbers or pattern-check sort clauses. Results travel back through statusCode and errMsg out
 * parameters, and no instance state is kept between calls.
 */
using CityServer.LogManager;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using TelnoDex;
using VelmeTec;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// 闸门管理接口
    /// </summary>
    public class GateManageOper
    {

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal: O'Neil
            // becomes O''Neil, which SQL Server reads back as one quote. Null is returned
            // unchanged, and string.Format then writes it as an empty string.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值条件，非数值时返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            // Parses with the invariant culture and NumberStyles.Number, which allows surrounding
            // spaces, a sign, thousands separators and a decimal point: " 1,200.5" becomes
            // "1200.5". The result is written into the SQL unquoted.
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // A value that does not parse, such as "abc", becomes the keyword NULL; a comparison
            // like 口径 >= NULL is never true, so that condition matches no row.
            return "NULL";
        }

        /// <summary>
        /// 排序字段只允许字段名
        /// </summary>
        private static bool IsSafeSortFields(string sortFields)
        {
            // Accepts only word characters (in .NET these include Chinese letters and digits),
            // whitespace, commas, dots and square brackets. "t.[派工时间] desc, ID" passes, while any
            // text holding a quote, parenthesis or semicolon fails. Null and "" fail as well,
            // since the pattern needs at least one character.
            return sortFields != null && Regex.IsMatch(sortFields, @"^[\w\s,\.\[\]]+$");
        }

        /// <summary>
        /// 排序方向只允许asc或desc
        /// </summary>
        private static bool IsSafeDirection(string direction)
        {
            // The value is trimmed before matching and case is ignored, so " DESC " passes; the
            // export methods still concatenate the untrimmed direction into their SQL.
            return direction != null && Regex.IsMatch(direction.Trim(), "^(asc|desc)$", RegexOptions.IgnoreCase);
        }

        #region 闸门运行统计报表


        /// <summary>  
        /// 组合查询条件 
        /// </summary>
        /// <returns></returns> 
        public string GateQuaryCondition(string year, string month, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string dateFrom2, string dateTo2, string infoSource, string operationType, string operationReason, string gateSizeMin, string gateSizeMax, string department, string gateType, string faultType, string eventInfo)
        {
            // Collects " and ..." fragments with no leading where; they are meant to be appended
            // after a where clause that already exists, and all-blank input returns "".
            string queryCondition = "";

            if (!string.IsNullOrWhiteSpace(dateFrom1))
            {
                // 派工时间 bounds from dateFrom1/dateTo1 are both inclusive and written as quoted text
                // exactly as given, without the one-day shift that dateTo receives further down.
                queryCondition += string.Format(" and 派工时间 >='{0}'", SqlEscape(dateFrom1));
            }
            if (!string.IsNullOrWhiteSpace(dateTo1))
            {
                queryCondition += string.Format(" and 派工时间<='{0}'", SqlEscape(dateTo1));
            }

            if (!string.IsNullOrWhiteSpace(dateFrom2))
            {
                // dateFrom2/dateTo2 filter 审核时间 with inclusive bounds; they are added
                // independently of the dateFrom/dateTo pair below, which also targets 审核时间, so
                // every bound that is given applies at once.
                queryCondition += string.Format(" and 审核时间 >='{0}'", SqlEscape(dateFrom2));
            }
            if (!string.IsNullOrWhiteSpace(dateTo2))
            {
                queryCondition += string.Format(" and 审核时间<='{0}'", SqlEscape(dateTo2));
            }
            // year is used only when neither dateFrom nor dateTo is given, and then replaces both
            // with a half-open range closed by the "<" below. Year Y alone gives Y-01-01 up to the
            // first day of Y+1; Y with month 3 gives the first day of month 3 up to the first day
            // of month 4.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {//year,month
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = DBTool.ToDateString(year + "-01-01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // The month text is concatenated as given; the end is derived by parsing the
                    // start back with Convert.ToDateTime and adding one month, so month 12 rolls
                    // over into January of the next year.
                    dateFrom = DBTool.ToDateString(year + "-" + month + "-01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // An explicit end date is moved forward one day because the matching condition
                // uses "<": an end of day D becomes D+1, so rows from any time on day D are kept.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Each end of this 审核时间 range is appended when it is set, whichever branch above ran.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                queryCondition += string.Format(" and 审核时间 >='{0}'", SqlEscape(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                queryCondition += string.Format(" and 审核时间<'{0}'", SqlEscape(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(infoSource))
            {
                queryCondition += string.Format(" and 信息来源= '{0}'", SqlEscape(infoSource));
            }
            if (!string.IsNullOrWhiteSpace(operationType))
            {
                // 操作类别 is qualified with t., tying it to 闸门操作工单表; the other filter columns are
                // unqualified, and SQL Server accepts an unqualified name only when it belongs to
                // just one of the joined tables.
                queryCondition += string.Format(" and t.操作类别= '{0}'", SqlEscape(operationType));
            }
            if (!string.IsNullOrWhiteSpace(operationReason))
            {
                queryCondition += string.Format(" and 操作原因= '{0}'", SqlEscape(operationReason));
            }
            if (!string.IsNullOrWhiteSpace(gateSizeMin))
            {
                // Diameter bounds go through SqlNumber rather than SqlEscape and are written
                // unquoted, so 口径 is compared as a number; both bounds are inclusive.
                queryCondition += string.Format(" and 口径 >= {0} ", SqlNumber(gateSizeMin));
            }
            if (!string.IsNullOrWhiteSpace(gateSizeMax))
            {
                queryCondition += string.Format("and 口径 <= {0}", SqlNumber(gateSizeMax));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                queryCondition += string.Format(" and 责任部门= '{0}'", SqlEscape(department));
            }
            if (!string.IsNullOrWhiteSpace(gateType))
            {
                queryCondition += string.Format(" and 闸门类型 = '{0}' ", SqlEscape(gateType));
            }
            if (!string.IsNullOrWhiteSpace(faultType))
            {
                queryCondition += string.Format("and 故障类别 = '{0}'", SqlEscape(faultType));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is the only value trimmed before use. It is matched as a substring of
                // the work-order number, operator or reported address, so "12" finds every order
                // whose number contains 12; % or _ typed by the user keep their LIKE meaning.
                eventInfo = eventInfo.Trim();
                queryCondition += string.Format(" and (t.工单编号 like '%{0}%' or 操作人员 like '%{0}%' or 反映地址 like '%{0}%')", SqlEscape(eventInfo));
            }
            return queryCondition;
        }

        /// <summary>
        /// 获取 闸门运行统计表列表
        /// </summary>
        /// <param name="pageSize">每页大小，0表示不分页</param>
        /// <param name="pageIndex">当前页索引 从1开始</param>
        /// <param name="sortFields">排序字段 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <param name="totalNum"> 符合条件的总记录数</param>
        /// <returns></returns>
        public List<GateInfo> GetGateOperationAccountList(
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string year,
            string month,
            string dateFrom,
            string dateTo,
            string dateFrom1,
            string dateTo1,
            string dateFrom2,
            string dateTo2,
            string infoSource,
            string operationType,
            string operationReason,
            string gateSizeMin,
            string gateSizeMax,
            string department,
            string gateType,
            string faultType,
            string eventInfo,
            out int totalNum,
            out string statusCode,
            out string errMsg
            )
        {
            // "0000" is the success code; it changes to "1006" only when the data query returns
            // null or reports an error, so failures while mapping single rows leave it at "0000".
            statusCode = "0000";
            errMsg = "";
            List<GateInfo> ls_GateInfo = new List<GateInfo>();

            //搜索SQL语句

            string sqlSelectPreStr = @"select distinct t.ID,t.工单编号,原始单编号,信息来源,派工时间,反映地址,t.操作类别,操作人员, 操作原因,t.备注 操作内容,操作时间
                              from 闸门操作工单表 t 
                              join 闸门操作内容表 d  on t.工单编号 =d.工单编号
                              join 工单流程状态表 s  on t.工单编号 = s.工单编号
                              where (t.是否删除 !=1 or t.是否删除 is null) and s.是否结束 = 1 and s.结束时间 is not null ";
            // The fixed part keeps only orders not flagged deleted (是否删除 null or not 1), whose
            // flow has ended with an end time and whose review passed; distinct folds the repeats
            // that arise when one order joins several rows of 闸门操作内容表.
            sqlSelectPreStr += " and 审核意见 = '通过' and 审核时间 is not null";
            // The optional filters follow the fixed where clause, which is why GateQuaryCondition
            // emits fragments starting with "and".
            sqlSelectPreStr += GateQuaryCondition(year, month, dateFrom, dateTo, dateFrom1, dateTo1, dateFrom2, dateTo2, infoSource, operationType, operationReason, gateSizeMin, gateSizeMax, department, gateType, faultType, eventInfo);
            //获取满足条件的总记录数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlSelectPreStr, out errMsg);
            // The count above runs on the full filtered query, so totalNum covers all matches;
            // sqlSelectStr stays that full query unless the paging test below passes, in which
            // case every matching row is returned.
            string sqlSelectStr = sqlSelectPreStr;
            //获取当前页数据
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                // Rows are numbered from 1: pageSize 20 and pageIndex 3 give startRow 41 and
                // endRow 61, and the pair goes to GetPagedQuerySql2 as is. Paging needs a positive
                // size and index and a sortFields value that passes IsSafeSortFields.
                int startRow = pageSize * (pageIndex - 1) + 1; //起始行，行号从1开始
                int endRow = pageSize * pageIndex + 1; //结束行
                // Only the exact lowercase string "desc" selects descending order; "DESC" or "
                // desc" sort ascending.
                sqlSelectStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlSelectPreStr, sortFields, startRow, endRow, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSelectStr, out errMsg);
            // On failure this method returns the empty list with status "1006" rather than null,
            // so callers can iterate the result either way.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return ls_GateInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Each row is mapped inside its own try, so a bad value drops only that row from
                // the list and appends its exception message to errMsg while statusCode stays
                // "0000".
                try
                {
                    GateInfo gateInfo = new GateInfo();
                    // ID appears only in this query's select list; the export query below does not
                    // select it.
                    gateInfo.ID = DBTool.ToInt(row["ID"]);
                    gateInfo.工单编号 = row["工单编号"].ToString();
                    gateInfo.原始单编号 = row["原始单编号"].ToString();
                    gateInfo.信息来源 = row["信息来源"].ToString();
                    gateInfo.派工时间 = DBTool.ToDateString(row["派工时间"]);
                    gateInfo.反映地址 = row["反映地址"].ToString();
                    gateInfo.操作类别 = row["操作类别"].ToString();
                    gateInfo.操作人员 = row["操作人员"].ToString();
                    gateInfo.操作原因 = row["操作原因"].ToString();
                    gateInfo.操作内容 = row["操作内容"].ToString();
                    // A null 操作时间 becomes "" here before reaching DBTool.ToDateString; 派工时间 above
                    // is passed without that check.
                    gateInfo.操作时间 = row["操作时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["操作时间"]);
                    ls_GateInfo.Add(gateInfo);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }

            return ls_GateInfo;
        }
        /// <summary>
        /// 获取 闸门运行统计表列表 导出全部查询
        /// </summary>
        /// <param name="sortFields">排序字段 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <returns></returns>
        public List<GateInfo> ExportGateOperationAccountList(
             string sortFields,
            string direction,
            string year,
            string month,
            string dateFrom,
            string dateTo,
            string dateFrom1,
            string dateTo1,
            string dateFrom2,
            string dateTo2,
            string infoSource,
            string operationType,
            string operationReason,
            string gateSizeMin,
            string gateSizeMax,
            string department,
            string gateType,
            string faultType,
            string eventInfo,
            out string statusCode,
            out string errMsg
            )
        {
            // Runs the same fixed query and filters as GetGateOperationAccountList but neither
            // counts nor pages, returning every matching row; sortFields and direction are
            // accepted but do not reach the SQL.
            statusCode = "0000";
            errMsg = "";
            List<GateInfo> ls_GateInfo = new List<GateInfo>();

            //搜索SQL语句
            string sqlSelectPreStr = @"select distinct t.工单编号,原始单编号,信息来源,派工时间,反映地址,t.操作类别,操作人员, 操作原因,t.备注 操作内容,操作时间
                              from 闸门操作工单表 t 
                              join 闸门操作内容表 d  on t.工单编号 =d.工单编号
                              join 工单流程状态表 s  on t.工单编号 = s.工单编号
                              where (t.是否删除 !=1 or t.是否删除 is null) and s.是否结束 = 1 and s.结束时间 is not null ";
            sqlSelectPreStr += " and 审核意见 = '通过' and 审核时间 is not null";
            sqlSelectPreStr += GateQuaryCondition(year, month, dateFrom, dateTo, dateFrom1, dateTo1, dateFrom2, dateTo2, infoSource, operationType, operationReason, gateSizeMin, gateSizeMax, department, gateType, faultType, eventInfo);


            // The statement runs once, unpaged, so the result size depends only on the filters.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSelectPreStr, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return ls_GateInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    // ID stays unset because the select list omits it, and both times use the
                    // explicit "yyyy-MM-dd HH:mm:ss" format instead of the single-argument
                    // DBTool.ToDateString used by the paged list.
                    GateInfo gateInfo = new GateInfo();
                    gateInfo.工单编号 = row["工单编号"].ToString();
                    gateInfo.原始单编号 = row["原始单编号"].ToString();
                    gateInfo.信息来源 = row["信息来源"].ToString();
                    gateInfo.派工时间 = DBTool.ToDateString(row["派工时间"], "yyyy-MM-dd HH:mm:ss");
                    gateInfo.反映地址 = row["反映地址"].ToString();
                    gateInfo.操作类别 = row["操作类别"].ToString();
                    gateInfo.操作人员 = row["操作人员"].ToString();
                    gateInfo.操作原因 = row["操作原因"].ToString();
                    gateInfo.操作内容 = row["操作内容"].ToString();
                    gateInfo.操作时间 = row["操作时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["操作时间"], "yyyy-MM-dd HH:mm:ss");
                    ls_GateInfo.Add(gateInfo);
                }
                catch (Exception ex)
                {
                    errMsg = errMsg + ex.Message;
                }
            }
            return ls_GateInfo;
        }
        #endregion

        #region 有条件查询闸门操作综合列表

        /// <summary>
        /// 按条件查询 闸门操作综合列表 
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前页索引 从1开始</param>
        /// <param name="sortFields">排序字段 多字段以逗号分隔 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <param name="totalNum"> 符合条件的总记录数</param>
        /// <returns></returns>
        public List<GateCaseOverviewInfo> GetGateCaseListWithPaging(int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string fillDateFrom,
            string fillDateTo,
            string dispatchDateFrom,
            string dispatchDateTo,
            string checkDateFrom,
            string checkDateTo,
            string operateDateFrom,
            string operateDateTo,
            string caseStatus,
            string flowName,
            string caseState,
            string responsibleDepart,
            string faultType,
            string infoSource,
            string gateState,
            string gateType,
            string operateReason,
            string operateType,
            string gateDiameterMin,
            string gateDiameterMax,
            string eventInfo,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // totalNum starts at 0 so it has a value even if the count call below fails before
            // assigning it.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GateCaseOverviewInfo> caseOverList = new List<GateCaseOverviewInfo>();
            // The SQL comes from GetGateCaseListSql with the gate business type and the three gate
            // event names passed explicitly, the same values as its defaults.
            string sqlSelectPreStr = GetGateCaseListSql(fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo, checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus,flowName,caseState,responsibleDepart,faultType,infoSource,gateState,gateType,operateReason,operateType,gateDiameterMin,gateDiameterMax,eventInfo,"闸门事件上报", "闸门操作自派,闸门操作其他,闸门操作热线");
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlSelectPreStr, out errMsg);
            string sqlSelectStr = sqlSelectPreStr;
            // sortFields must be non-blank for paging to happen, but the order is always 工单编号; the
            // given sort fields never reach the SQL. The row arithmetic matches the account list:
            // pageSize 10, pageIndex 2 gives 11 and 21.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1; //起始行，行号从1开始
                int endRow = pageSize * pageIndex + 1; //结束行
                sqlSelectStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlSelectPreStr, "工单编号", startRow, endRow, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSelectStr, out errMsg);
            // Unlike the account list, failure here returns null with status "1004" and errMsg
            // prefixed by the query-failure text.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches the summary label list by event name, so EventMethod.GetSummaryFieldName runs
            // once per distinct event name on the page instead of once per row.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                GateCaseOverviewInfo GateCaseOver = new GateCaseOverviewInfo();
                GateCaseOver.CaseNo = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                GateCaseOver.工单编号 = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                GateCaseOver.EventCode = CityServer.Lawer.DBTool.ToString(row["事件编号"]); //统一事件编号
                GateCaseOver.EventName = CityServer.Lawer.DBTool.ToString(row["事件名称"]); //选填的事件名称
                GateCaseOver.EventState = CityServer.Lawer.DBTool.ToString(row["事件状态"]);
                GateCaseOver.Station = CityServer.Lawer.DBTool.ToString(row["处理站点"]);
                GateCaseOver.ReportTime = DBTool.ToDateString(row["上报时间"]);
                GateCaseOver.ReporterName = CityServer.Lawer.DBTool.ToString(row["上报人名称"]);
                GateCaseOver.ReporterDepart = CityServer.Lawer.DBTool.ToString(row["上报人部门"]);
                GateCaseOver.XY = CityServer.Lawer.DBTool.ToString(row["坐标位置"]);//坐标位置 点击定位的时候根据此位置坐标定位
                GateCaseOver.StepID = CityServer.Lawer.DBTool.ToString(row["ID0"]);
                GateCaseOver.FlowName = CityServer.Lawer.DBTool.ToString(row["流程名称"]);
                GateCaseOver.FlowID = CityServer.Lawer.DBTool.ToString(row["流程ID"]);
                GateCaseOver.ActiveID = CityServer.Lawer.DBTool.ToString(row["活动ID"]);
                GateCaseOver.NextNodeID = "0";  //这个字段跳转的时候用，现跳转的最新的活动
                GateCaseOver.ActiveName = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                GateCaseOver.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                GateCaseOver.UnderTakeMan = CityServer.Lawer.DBTool.ToString(row["承办人"]);
                GateCaseOver.Direction = CityServer.Lawer.DBTool.ToString(row["移交方向"]);
                GateCaseOver.Opinion = CityServer.Lawer.DBTool.ToString(row["承办意见"]);
                GateCaseOver.BusinessType = CityServer.Lawer.DBTool.ToString(row["业务类型"]);
                List<string> strList = new List<string>();
                if (!dic.ContainsKey(GateCaseOver.EventName))
                {
                    // The first element of the returned list is a comma-separated label string;
                    // its j-th label is paired with column 摘要j, which GetGateCaseListSql built
                    // from the j-th entry of that event's 摘要字段 setting.
                    strList = EventMethod.GetSummaryFieldName(GateCaseOver.BusinessType, GateCaseOver.EventName,"");
                    dic.Add(GateCaseOver.EventName, strList);
                }
                else
                {
                    strList = dic[GateCaseOver.EventName];
                }
                string[] sqlSelect = strList[0].Split(',');
                for (int j = 0; j < sqlSelect.Length; j++)
                {
                    // Only non-blank summary values are used, so labels and values stay paired by
                    // index j even when some values are skipped.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        // Values are joined with " — " and labels with "&emsp;". Blank summary
                        // values are left out of both strings.
                        GateCaseOver.Summary = GateCaseOver.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        GateCaseOver.SummaryDetail = GateCaseOver.SummaryDetail + sqlSelect[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // "&emsp;" is six characters long, so a tail of length 6 after the last '&' is the
                // trailing separator. Example: "口径：300&emsp;" becomes "口径：300".
                int index = GateCaseOver.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && GateCaseOver.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    GateCaseOver.SummaryDetail = GateCaseOver.SummaryDetail.Remove(index).Trim();
                }
                // The trailing " — " is removed the same way: after Trim the string ends with "—",
                // a tail of length 1. Example: "300 — 开 — " becomes "300 — 开".
                index = GateCaseOver.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && GateCaseOver.Summary.Trim().Substring(index).Length == 1)
                {
                    GateCaseOver.Summary = GateCaseOver.Summary.Remove(index).Trim();
                }
                GateCaseOver.DoingPage = CityServer.Lawer.DBTool.ToString(row["办理页面"]);
                GateCaseOver.MobileDoingPage = CityServer.Lawer.DBTool.ToString(row["手持办理页面"]);
                GateCaseOver.CloseEvent = CityServer.Lawer.DBTool.ToInt(row["关闭事件"]);
                GateCaseOver.OperType = CityServer.Lawer.DBTool.ToString(row["操作类型"]);

                // Each row triggers further database work: an over-time lookup whose first two
                // elements become IsOverTime and OverTimeInfo, and a GetReadCaseTime query for the
                // current node, so a page of N rows adds 2N such calls.
                List<string> ls = EventMethod.OverTimeQuery(GateCaseOver.CaseNo, GateCaseOver.ActiveName);
                GateCaseOver.IsOverTime = ls[0];
                GateCaseOver.OverTimeInfo = ls[1];
                GateCaseOver.ReadCaseTime = GetReadCaseTime(GateCaseOver.CaseNo, GateCaseOver.ActiveName);
                GateCaseOver.BusinessCode = CityServer.Lawer.DBTool.ToString(row["业务编码"]);
                GateCaseOver.EventMainTable = CityServer.Lawer.DBTool.ToString(row["事件主表"]);
                GateCaseOver.FieldGroup = CityServer.Lawer.DBTool.ToString(row["字段集"]);
                GateCaseOver.SummaryField = CityServer.Lawer.DBTool.ToString(row["摘要字段"]);
                GateCaseOver.EventPurview = CityServer.Lawer.DBTool.ToString(row["事件权限"]);
                GateCaseOver.IsCreate = CityServer.Lawer.DBTool.ToString(row["是否发起"]);
                GateCaseOver.IsReport = CityServer.Lawer.DBTool.ToString(row["是否上报"]);
                // 工单状态 is filled from the current node name, the same value already stored in
                // ActiveName.
                GateCaseOver.工单状态 = DBTool.ToString(row["节点名称"]);
                GateCaseOver.原始单编号 = DBTool.ToString(row["原始单编号"]);
                GateCaseOver.派工时间 = DBTool.ToDateString(row["派工时间"]);
                GateCaseOver.反映地址 = DBTool.ToString(row["反映地址"]);
                GateCaseOver.信息来源 = DBTool.ToString(row["信息来源"]);
                GateCaseOver.故障类别 = DBTool.ToString(row["故障类别"]);
                GateCaseOver.操作人员 = DBTool.ToString(row["操作人员"]);
                GateCaseOver.操作时间 = DBTool.ToDateString(row["操作时间"]);
                GateCaseOver.操作原因 = DBTool.ToString(row["操作原因"]);
                GateCaseOver.情况说明 = DBTool.ToString(row["情况说明"]);
                GateCaseOver.接单人 = DBTool.ToString(row["接单人"]);
                GateCaseOver.负责人 = DBTool.ToString(row["负责人"]);
                GateCaseOver.联系电话 = DBTool.ToString(row["联系电话"]);
                GateCaseOver.回复人员 = DBTool.ToString(row["回复人员"]);
                GateCaseOver.回复时间 = DBTool.ToDateString(row["回复时间"]);
                GateCaseOver.操作类别 = DBTool.ToString(row["操作类别"]);
                GateCaseOver.填单人 = DBTool.ToString(row["填单人"]);
                GateCaseOver.填单时间 = DBTool.ToDateString(row["填单时间"]);
                GateCaseOver.审核人 = DBTool.ToString(row["审核人"]);
                GateCaseOver.审核时间 = DBTool.ToDateString(row["审核时间"]);
                GateCaseOver.审核说明 = DBTool.ToString(row["审核说明"]);
                GateCaseOver.责任部门 = DBTool.ToString(row["责任部门"]);
                caseOverList.Add(GateCaseOver);
            }
            return caseOverList;
        }
        /// <summary>
        /// Returns the time of a history record for the order and node with 移交方向 0, optionally
        /// narrowed to one operator, or "" when no record exists. With nodeName left at its
        /// default, the filter is 节点名称 = '', so only records with an empty node name match.
        /// </summary>
        public string GetReadCaseTime(string caseNo,string nodeName="",string userID="")
        {
            string sql = "";
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // userID goes through DBTool.ToInt before the name lookup; a user name that comes
                // back blank adds no operator filter.
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'",SqlEscape(caseNo),SqlEscape(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'",SqlEscape(userName));
            }
            object obj = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (obj == null)
            {
                return "";
            }
            else
            {
                return DBTool.ToDateString(obj);
            }
        }

        /// <summary>
        /// Builds the case-list SQL in three layers: a union of per-event main tables (T), a join
        /// of T with the order, workflow state, current flow step, node and configuration tables,
        /// and an outer select over that join to which the optional filters are appended. Returns
        /// "" when no configuration row matches businessType and eventType.
        /// </summary>
        public string GetGateCaseListSql(string fillDateFrom,
        string fillDateTo,
        string dispatchDateFrom,
        string dispatchDateTo,
        string checkDateFrom,
        string checkDateTo,
        string operateDateFrom,
        string operateDateTo,
        string caseStatus,
        string flowName,
        string caseState,
        string responsibleDepart,
        string faultType,
        string infoSource,
        string gateState,
        string gateType,
        string operateReason,
        string operateType,
        string gateDiameterMin,
        string gateDiameterMax,
        string eventInfo,
        string businessType = "闸门事件上报",
        string eventType = "闸门操作自派,闸门操作其他,闸门操作热线")
        {
            string errMsg = "";
            string sqlSelectPreStr = "";

            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Both comma lists become quoted IN lists: "闸门操作自派,闸门操作其他" gives in
                // ('闸门操作自派','闸门操作其他'), and an empty item between commas becomes ''.
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select((a) => { return string.Format("'{0}'", SqlEscape(a)); })));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select((a) => { return string.Format("'{0}'", SqlEscape(a)); })));
            }
            // Only the configuration rows matching both lists take part; each row contributes one
            // branch to the union built below.
            DataTable evenDT = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (evenDT == null || evenDT.Rows.Count == 0)
            {
                return "";
            }
            // maxSummary is the largest number of comma-separated entries in any 摘要字段 setting. A
            // union needs the same columns in every branch, so each pads with '' up to that count:
            // settings "a,b,c" and "d" give 摘要0..摘要2 in both branches, the second being cast(d
            // ...), '' and ''.
            int maxSummary = 0;
            foreach (DataRow row in evenDT.Rows)
            {
                maxSummary = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            //查询
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> mainTables = new List<string>();//需要添加是否删除字段
            for (int i = 0; i < evenDT.Rows.Count; i++)
            {
                DataRow row = evenDT.Rows[i];
                string[] sqlSelect = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummary; j++)
                {
                    if (sqlSelect.Length <= j || sqlSelect[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Non-empty entries are used as raw column expressions and cast to
                        // varchar(500), so columns of different types line up across the union.
                        sql = sql + ", cast(" + sqlSelect[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                // Main tables without a 是否删除 column are collected and given an int 是否删除 column
                // below, before the SQL is returned; every branch names 是否删除 in its select list,
                // so the column has to exist when the query runs.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    mainTables.Add(row["事件主表"].ToString());
                }
                // Each branch reads one main table restricted to its own event name; after the
                // last row the loop breaks so no dangling union all is left, otherwise the next
                // branch's select is started.
                sql = sql + " from " + row["事件主表"] + " where 事件名称 = '" + row["事件名称"] + "'";
                if (i + 1 >= evenDT.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            // Columns are added in one call only when at least one table lacked them; errMsg from
            // these calls stays local to this method.
            if (mainTables.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(mainTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // T's rows are joined to their workflow state by event number and name, then to the
            // order, the current flow step, its flow and node, the handling user and the event,
            // node and flow configuration. The user join is left, so a missing user keeps the row
            // with 承办人 null; only states with 是否结束 0 or 1 remain.
            sql = string.Format(@"select T.*,caseTable.工单编号,caseTable.原始单编号,caseTable.派工时间,caseTable.反映地址,caseTable.信息来源,caseTable.故障类别,
            caseTable.操作人员,caseTable.操作时间,caseTable.操作原因,caseTable.情况说明,caseTable.接单人,caseTable.负责人,caseTable.联系电话,caseTable.回复人员,
            caseTable.回复时间,caseTable.操作类别,caseTable.填单人,caseTable.填单时间,caseTable.审核人,caseTable.审核时间,caseTable.审核说明,caseTable.责任部门,
            eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 闸门操作工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            where (caseJoin.是否结束=1 or caseJoin.是否结束=0) ", sql);

            // Wrapping the join as mainTable lets the filters below use its output column names
            // without prefixes, and "where 1=1" lets every filter start with "and".
            sqlSelectPreStr = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            sqlSelectPreStr += " where 1=1 ";

            // Each date pair filters only when both ends are given. An end of day D becomes D+1
            // under "<", so all of day D is kept. Text that DateTime.TryParse rejects leaves
            // DateTime.MinValue, and both bounds are written with DateTime.ToString in the current
            // culture's format.
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(fillDateFrom, out df);
                DateTime dt = new DateTime();
                DateTime.TryParse(fillDateTo, out dt);
                dt = dt.AddDays(1);
                sqlSelectPreStr += string.Format(" and 填单时间 >= '{0}' and 填单时间 < '{1}' ", df.ToString(), dt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(dispatchDateFrom) && !string.IsNullOrWhiteSpace(dispatchDateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(dispatchDateFrom, out df);
                DateTime dt = new DateTime();
                DateTime.TryParse(dispatchDateTo, out dt);
                dt = dt.AddDays(1);
                sqlSelectPreStr += string.Format(" and 派工时间 >= '{0}' and 派工时间 < '{1}' ", df.ToString(), dt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(checkDateFrom) && !string.IsNullOrWhiteSpace(checkDateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(checkDateFrom, out df);
                DateTime dt = new DateTime();
                DateTime.TryParse(checkDateTo, out dt);
                dt = dt.AddDays(1);
                sqlSelectPreStr += string.Format(" and 审核时间 >= '{0}' and 审核时间 < '{1}' ", df.ToString(), dt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operateDateFrom) && !string.IsNullOrWhiteSpace(operateDateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(operateDateFrom, out df);
                DateTime dt = new DateTime();
                DateTime.TryParse(operateDateTo, out dt);
                dt = dt.AddDays(1);
                sqlSelectPreStr += string.Format(" and 操作时间 >= '{0}' and 操作时间 < '{1}' ", df.ToString(), dt.ToString());
            }
            // Only the exact values "进行中" and "已完成" filter; any other non-blank caseStatus adds
            // nothing, keeping both open and finished orders.
            if (!string.IsNullOrWhiteSpace(caseStatus))
            {
                if (caseStatus.Equals("进行中"))
                {
                    sqlSelectPreStr += " and 是否结束 = 0 ";
                }
                else if (caseStatus.Equals("已完成"))
                {
                    sqlSelectPreStr += " and 是否结束 = 1 ";
                }
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // 流程名称 and 节点名称 are matched against the current flow and node of each order, as
                // produced by the join above.
                sqlSelectPreStr += string.Format(" and 流程名称 = '{0}'", SqlEscape(flowName));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sqlSelectPreStr += string.Format(" and 节点名称 = '{0}'", SqlEscape(caseState));
            }
            if (!string.IsNullOrWhiteSpace(responsibleDepart))
            {
                sqlSelectPreStr += string.Format(" and 责任部门 = '{0}'", SqlEscape(responsibleDepart));
            }
            if (!string.IsNullOrWhiteSpace(faultType))
            {
                sqlSelectPreStr += string.Format(" and 故障类别 = '{0}'", SqlEscape(faultType));
            }
            if (!string.IsNullOrWhiteSpace(infoSource))
            {
                sqlSelectPreStr += string.Format(" and 信息来源 = '{0}'", SqlEscape(infoSource));
            }
            if (!string.IsNullOrWhiteSpace(gateState))
            {
                sqlSelectPreStr += string.Format(" and 闸门状态 = '{0}'", SqlEscape(gateState));
            }
            if (!string.IsNullOrWhiteSpace(gateType))
            {
                sqlSelectPreStr += string.Format(" and 闸门类型 = '{0}'", SqlEscape(gateType));
            }
            if (!string.IsNullOrWhiteSpace(operateReason))
            {
                sqlSelectPreStr += string.Format(" and 操作原因 =  '{0}'", SqlEscape(operateReason));
            }
            if (!string.IsNullOrWhiteSpace(operateType))
            {
                sqlSelectPreStr += string.Format(" and 操作类别 = '{0}'", SqlEscape(operateType));
            }

            string selectStr = "";
            string sqlStr = "";
            // The diameter filter needs both bounds. It first collects matching 工单编号 values from
            // 闸门操作内容表 with FOR XML PATH(''), which concatenates them each followed by a comma:
            // orders A and B give "A,B,".
            if (!string.IsNullOrWhiteSpace(gateDiameterMin) && !string.IsNullOrWhiteSpace(gateDiameterMax))
            {
                sqlStr = string.Format(@"select (select 工单编号 +',' from
                                               (select distinct 工单编号 from dbo.闸门操作内容表 where 口径 >= {0} and 口径 <= {1}) T for xml path(''))", SqlNumber(gateDiameterMin), SqlNumber(gateDiameterMax));
                selectStr = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref errMsg));
            }
            // When no work order falls in the diameter range, the string is empty, the IN list
            // holds only '' and no order matches.
            if (!string.IsNullOrWhiteSpace(gateDiameterMin) && !string.IsNullOrWhiteSpace(gateDiameterMax))
            {
                // Splitting "A,B," yields A, B and an empty last item, so the condition becomes in
                // ('A','B','').
                sqlSelectPreStr += string.Format(" and 工单编号 in ({0}) ", string.Join(",", selectStr.Split(',').Select((a) => { return string.Format("'{0}'", SqlEscape(a)); })));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is not trimmed here; it is matched as a substring of the order
                // number, original number, reported address or operator.
                sqlSelectPreStr += string.Format(" and (工单编号 like '%{0}%' or 原始单编号 like '%{0}%' or 反映地址 like '%{0}%' or 操作人员 like '%{0}%')", SqlEscape(eventInfo));
            }
            // Rows flagged deleted in their event main table are dropped last; a null flag counts
            // as not deleted.
            sqlSelectPreStr += " and (是否删除 is null or 是否删除 <> 1)";
            return sqlSelectPreStr;
        }

        /// <summary>
        /// 导出列表查询
        /// </summary>
        /// <param name="sortFields">排序字段 多字段以逗号分隔 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <returns></returns>
        public List<string> ExportGateCaseListInfo(
        string sortFields,
        string direction,
        string fillDateFrom,
        string fillDateTo,
        string dispatchDateFrom,
        string dispatchDateTo,
        string checkDateFrom,
        string checkDateTo,
        string operateDateFrom,
        string operateDateTo,
        string caseStatus,
        string flowName,
        string caseState,
        string responsibleDepart,
        string faultType,
        string infoSource,
        string gateState,
        string gateType,
        string operateReason,
        string operateType,
        string gateDiameterMin,
        string gateDiameterMax,
        string eventInfo,
        out string statusCode,
        out string errMsg)
        {
            // statusCode starts as "" and is later set by Export2Excel, or to "1004" when the
            // query fails.
            statusCode = "";
            errMsg = "";
            List<string> filePath = new List<string>();
            string sql = GetGateCaseListSql(fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo, checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus, flowName, caseState, responsibleDepart, faultType, infoSource, gateState, gateType, operateReason, operateType, gateDiameterMin, gateDiameterMax, eventInfo, "闸门事件上报", "闸门操作自派,闸门操作其他,闸门操作热线");
            // The query is ordered only when sortFields and direction are both given and pass the
            // pattern checks; it is then wrapped with row_number() over that order, adding a
            // column r. Otherwise rows arrive in whatever order the database returns them.
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction) && IsSafeSortFields(sortFields) && IsSafeDirection(direction))
            {
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table counts as failure here, and the returned path list is then empty.
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return filePath;
            }
            // The export table is built in the column order shown; 工单状态 is taken from the node
            // name and 序号 counts from 1 in result order.
            DataTable expDt = new DataTable();
            expDt.Columns.Add("序号");
            expDt.Columns.Add("工单编号");
            expDt.Columns.Add("工单状态");
            expDt.Columns.Add("原始单编号");
            expDt.Columns.Add("派工时间");
            expDt.Columns.Add("反映地址");
            expDt.Columns.Add("信息来源");
            expDt.Columns.Add("故障类别");
            expDt.Columns.Add("操作人员");
            expDt.Columns.Add("操作时间");
            expDt.Columns.Add("操作原因");
            expDt.Columns.Add("情况说明");
            expDt.Columns.Add("接单人");
            expDt.Columns.Add("负责人");
            expDt.Columns.Add("联系电话");
            expDt.Columns.Add("回复人员");
            expDt.Columns.Add("回复时间");
            expDt.Columns.Add("操作类别");
            expDt.Columns.Add("填单人");
            expDt.Columns.Add("填单时间");
            expDt.Columns.Add("审核人");
            expDt.Columns.Add("审核时间");
            expDt.Columns.Add("审核说明");
            expDt.Columns.Add("责任部门");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = expDt.NewRow();
                dataRow["序号"] = (i + 1).ToString();
                dataRow["工单编号"] = dt.Rows[i]["工单编号"];
                dataRow["工单状态"] = dt.Rows[i]["节点名称"];
                dataRow["原始单编号"] = dt.Rows[i]["原始单编号"];
                dataRow["派工时间"] = dt.Rows[i]["派工时间"];
                dataRow["反映地址"] = dt.Rows[i]["反映地址"];
                dataRow["信息来源"] = dt.Rows[i]["信息来源"];
                dataRow["故障类别"] = dt.Rows[i]["故障类别"];
                dataRow["操作人员"] = dt.Rows[i]["操作人员"];
                dataRow["操作时间"] = dt.Rows[i]["操作时间"];
                dataRow["操作原因"] = dt.Rows[i]["操作原因"];
                dataRow["情况说明"] = dt.Rows[i]["情况说明"];
                dataRow["接单人"] = dt.Rows[i]["接单人"];
                dataRow["负责人"] = dt.Rows[i]["负责人"];
                dataRow["联系电话"] = dt.Rows[i]["联系电话"];
                dataRow["回复人员"] = dt.Rows[i]["回复人员"];
                dataRow["回复时间"] = dt.Rows[i]["回复时间"];
                dataRow["操作类别"] = dt.Rows[i]["操作类别"];
                dataRow["填单人"] = dt.Rows[i]["填单人"];
                dataRow["填单时间"] = dt.Rows[i]["填单时间"];
                dataRow["审核人"] = dt.Rows[i]["审核人"];
                dataRow["审核时间"] = dt.Rows[i]["审核时间"];
                dataRow["审核说明"] = dt.Rows[i]["审核说明"];
                dataRow["责任部门"] = dt.Rows[i]["责任部门"];
                expDt.Rows.Add(dataRow);
            }

            // Export2Excel sets statusCode and errMsg, replacing earlier values; whatever path it
            // returns is added as the single list entry.
            string path = ExportOper.Export2Excel(expDt, "闸门工单列表", out statusCode, out errMsg, null);
            filePath.Add(path);
            return filePath;
        }
        /// <summary>
        /// 导出工作单列表查询
        /// </summary>
        /// <param name="sortFields">排序字段 多字段以逗号分隔 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <returns></returns>
        public List<string> ExportGateWorkSheetListInfo(
        string sortFields,
        string direction,
        string fillDateFrom,
        string fillDateTo,
        string dispatchDateFrom,
        string dispatchDateTo,
        string checkDateFrom,
        string checkDateTo,
        string operateDateFrom,
        string operateDateTo,
        string caseStatus,
        string flowName,
        string caseState,
        string responsibleDepart,
        string faultType,
        string infoSource,
        string gateState,
        string gateType,
        string operateReason,
        string operateType,
        string gateDiameterMin,
        string gateDiameterMax,
        string eventInfo,
        out string statusCode,
        out string errMsg)
        {
            // Runs the same query and sort handling as ExportGateCaseListInfo; the sheet has the
            // same columns except 责任部门, under a different title.
            statusCode = "";
            errMsg = "";
            List<string> filePath = new List<string>();
            string sql = GetGateCaseListSql(fillDateFrom, fillDateTo, dispatchDateFrom, dispatchDateTo, checkDateFrom, checkDateTo, operateDateFrom, operateDateTo, caseStatus, flowName, caseState, responsibleDepart, faultType, infoSource, gateState, gateType, operateReason, operateType, gateDiameterMin, gateDiameterMax, eventInfo, "闸门事件上报", "闸门操作自派,闸门操作其他,闸门操作热线");
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction) && IsSafeSortFields(sortFields) && IsSafeDirection(direction))
            {
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return filePath;
            }
            DataTable expDt = new DataTable();
            expDt.Columns.Add("序号");
            expDt.Columns.Add("工单编号");
            expDt.Columns.Add("工单状态");
            expDt.Columns.Add("原始单编号");
            expDt.Columns.Add("派工时间");
            expDt.Columns.Add("反映地址");
            expDt.Columns.Add("信息来源");
            expDt.Columns.Add("故障类别");
            expDt.Columns.Add("操作人员");
            expDt.Columns.Add("操作时间");
            expDt.Columns.Add("操作原因");
            expDt.Columns.Add("情况说明");
            expDt.Columns.Add("接单人");
            expDt.Columns.Add("负责人");
            expDt.Columns.Add("联系电话");
            expDt.Columns.Add("回复人员");
            expDt.Columns.Add("回复时间");
            expDt.Columns.Add("操作类别");
            expDt.Columns.Add("填单人");
            expDt.Columns.Add("填单时间");
            expDt.Columns.Add("审核人");
            expDt.Columns.Add("审核时间");
            expDt.Columns.Add("审核说明");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = expDt.NewRow();
                dataRow["序号"] = (i + 1).ToString();
                dataRow["工单编号"] = dt.Rows[i]["工单编号"];
                dataRow["工单状态"] = dt.Rows[i]["节点名称"];
                dataRow["原始单编号"] = dt.Rows[i]["原始单编号"];
                dataRow["派工时间"] = dt.Rows[i]["派工时间"];
                dataRow["反映地址"] = dt.Rows[i]["反映地址"];
                dataRow["信息来源"] = dt.Rows[i]["信息来源"];
                dataRow["故障类别"] = dt.Rows[i]["故障类别"];
                dataRow["操作人员"] = dt.Rows[i]["操作人员"];
                dataRow["操作时间"] = dt.Rows[i]["操作时间"];
                dataRow["操作原因"] = dt.Rows[i]["操作原因"];
                dataRow["情况说明"] = dt.Rows[i]["情况说明"];
                dataRow["接单人"] = dt.Rows[i]["接单人"];
                dataRow["负责人"] = dt.Rows[i]["负责人"];
                dataRow["联系电话"] = dt.Rows[i]["联系电话"];
                dataRow["回复人员"] = dt.Rows[i]["回复人员"];
                dataRow["回复时间"] = dt.Rows[i]["回复时间"];
                dataRow["操作类别"] = dt.Rows[i]["操作类别"];
                dataRow["填单人"] = dt.Rows[i]["填单人"];
                dataRow["填单时间"] = dt.Rows[i]["填单时间"];
                dataRow["审核人"] = dt.Rows[i]["审核人"];
                dataRow["审核时间"] = dt.Rows[i]["审核时间"];
                dataRow["审核说明"] = dt.Rows[i]["审核说明"];
                expDt.Rows.Add(dataRow);
            }

            string path = ExportOper.Export2Excel(expDt, "闸门工作单列表", out statusCode, out errMsg, null);
            filePath.Add(path);
            return filePath;
        }

        #endregion

        #region 有条件查询闸门操作记录

        /// <summary>
        /// 按条件查询 闸门操作记录列表 
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前页索引 从1开始</param>
        /// <param name="sortFields">排序字段 多字段以逗号分隔 不能为空</param>
        /// <param name="direction">排序方向</param>
        /// <param name="statusCode">状态代码</param>
        /// <param name="errMsg">错误信息 如果有错误才有返回值 否则返回空串</param>
        /// <param name="totalNum"> 符合条件的总记录数</param>
        /// <returns></returns>
        public List<GateOperationRecord> GetGateOperationRecordWithPaging(int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string dateFrom,
            string dateTo,
            string gateType,
            string gateStatus,
            string gateDiameterMax,
            string gateDiameterMin,
            string operateReason,
            string operateType,
            string faultType,
            string eventInfo,
            string reportDepart,
            string isSynSuccess,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // totalNum is zeroed first so it is assigned on every path, including the early null
            // return.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GateOperationRecord> gateList = new List<GateOperationRecord>();
            // The record SQL is built with the default gate business type and event names, which
            // triggers the single-table branch inside GetGateOperationRecordSql.
            string sqlSelectPreStr = GetGateOperationRecordSql(dateFrom, dateTo, gateType, gateStatus, gateDiameterMax, gateDiameterMin, operateReason, operateType, faultType, eventInfo, reportDepart, isSynSuccess, "闸门事件上报", "闸门操作自派,闸门操作其他,闸门操作热线");

            //开启线程
            CaseThreadMethod cThreadMethod = new CaseThreadMethod();
            // The count and data SQL are stored on the CaseThreadMethod object before either
            // thread starts, since both threads read them from that object.
            cThreadMethod.sqlCount = sqlSelectPreStr;

            string sqlSelectStr = sqlSelectPreStr;
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1; //起始行，行号从1开始
                int endRow = pageSize * pageIndex + 1; //结束行
                // As in the case list, paging always orders by 工单编号 and only uses sortFields as a
                // non-blank switch.
                sqlSelectStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlSelectPreStr, "工单编号", startRow, endRow, (direction == "desc"));
            }
            cThreadMethod.sqlDt = sqlSelectStr;
            // The count and the page query run on two threads at once; Join on both waits until
            // each finishes, so count and dt are read only after both are done.
            Thread tCount = new Thread(new ParameterizedThreadStart(cThreadMethod.GetRecordCount));
            tCount.Start(cThreadMethod);
            Thread tDt = new Thread(new ParameterizedThreadStart(cThreadMethod.GetDataTable));
            tDt.Start(cThreadMethod);
            tCount.Join();
            tDt.Join();

            totalNum = cThreadMethod.count;
            DataTable dt = cThreadMethod.dt;
            // errMsg is not handed to the threads and is still "" here, so only a null dt leads to
            // the null return with "1004".
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Same per-event cache of summary labels as in the case list.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                GateOperationRecord gateOper = new GateOperationRecord();
                gateOper.CaseNo = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                gateOper.工单编号 = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                gateOper.EventCode = CityServer.Lawer.DBTool.ToString(row["事件编号"]); //统一事件编号
                gateOper.EventName = CityServer.Lawer.DBTool.ToString(row["事件名称"]); //选填的事件名称
                gateOper.EventState = CityServer.Lawer.DBTool.ToString(row["事件状态"]);
                gateOper.Station = CityServer.Lawer.DBTool.ToString(row["处理站点"]);
                gateOper.ReportTime = DBTool.ToDateString(row["上报时间"]);
                gateOper.ReporterName = CityServer.Lawer.DBTool.ToString(row["上报人名称"]);
                gateOper.ReporterDepart = CityServer.Lawer.DBTool.ToString(row["上报人部门"]);
                gateOper.XY = CityServer.Lawer.DBTool.ToString(row["坐标位置"]);//坐标位置 点击定位的时候根据此位置坐标定位
                gateOper.StepID = CityServer.Lawer.DBTool.ToString(row["ID0"]);
                gateOper.FlowName = CityServer.Lawer.DBTool.ToString(row["流程名称"]);
                gateOper.FlowID = CityServer.Lawer.DBTool.ToString(row["流程ID"]);
                gateOper.ActiveID = CityServer.Lawer.DBTool.ToString(row["活动ID"]);
                gateOper.NextNodeID = "0";  //这个字段跳转的时候用，现跳转的最新的活动
                gateOper.ActiveName = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                gateOper.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                gateOper.UnderTakeMan = CityServer.Lawer.DBTool.ToString(row["承办人"]);
                gateOper.Direction = CityServer.Lawer.DBTool.ToString(row["移交方向"]);
                gateOper.Opinion = CityServer.Lawer.DBTool.ToString(row["承办意见"]);
                gateOper.BusinessType = CityServer.Lawer.DBTool.ToString(row["业务类型"]);
                List<string> strList = new List<string>();
                if (!dic.ContainsKey(gateOper.EventName))
                {
                    strList = EventMethod.GetSummaryFieldName(gateOper.BusinessType, gateOper.EventName,"");
                    dic.Add(gateOper.EventName, strList);
                }
                else
                {
                    strList = dic[gateOper.EventName];
                }
                string[] sqlSelect = strList[0].Split(',');
                for (int j = 0; j < sqlSelect.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        gateOper.Summary = gateOper.Summary + dt.Rows[i]["摘要" + j].ToString() + " — ";
                        gateOper.SummaryDetail = gateOper.SummaryDetail + sqlSelect[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // The trailing "&emsp;" (six characters) and the trailing "—" are trimmed in the
                // same way as in the case list.
                int index = gateOper.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && gateOper.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    gateOper.SummaryDetail = gateOper.SummaryDetail.Remove(index).Trim();
                }
                index = gateOper.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && gateOper.Summary.Trim().Substring(index).Length == 1)
                {
                    gateOper.Summary = gateOper.Summary.Remove(index).Trim();
                }
                gateOper.DoingPage = CityServer.Lawer.DBTool.ToString(row["办理页面"]);
                gateOper.MobileDoingPage = CityServer.Lawer.DBTool.ToString(row["手持办理页面"]);
                gateOper.CloseEvent = CityServer.Lawer.DBTool.ToInt(row["关闭事件"]);
                gateOper.OperType = CityServer.Lawer.DBTool.ToString(row["操作类型"]);

                // Each row again adds an over-time lookup and a read-time query, 2N calls for N
                // rows.
                List<string> ls = EventMethod.OverTimeQuery(gateOper.CaseNo, gateOper.ActiveName);
                gateOper.IsOverTime = ls[0];
                gateOper.OverTimeInfo = ls[1];
                gateOper.ReadCaseTime = GetReadCaseTime(gateOper.CaseNo, gateOper.ActiveName);
                gateOper.BusinessCode = CityServer.Lawer.DBTool.ToString(row["业务编码"]);
                gateOper.EventMainTable = CityServer.Lawer.DBTool.ToString(row["事件主表"]);
                gateOper.FieldGroup = CityServer.Lawer.DBTool.ToString(row["字段集"]);
                gateOper.SummaryField = CityServer.Lawer.DBTool.ToString(row["摘要字段"]);
                gateOper.EventPurview = CityServer.Lawer.DBTool.ToString(row["事件权限"]);
                gateOper.IsCreate = CityServer.Lawer.DBTool.ToString(row["是否发起"]);
                gateOper.IsReport = CityServer.Lawer.DBTool.ToString(row["是否上报"]);
                gateOper.闸门编号 = CityServer.Lawer.DBTool.ToString(row["闸门编号"]);
                gateOper.口径 = CityServer.Lawer.DBTool.ToString(row["口径"]);
                gateOper.闸门类型 = CityServer.Lawer.DBTool.ToString(row["闸门类型"]);
                gateOper.闸门类别 = CityServer.Lawer.DBTool.ToString(row["闸门类别"]);
                gateOper.闸门状态 = CityServer.Lawer.DBTool.ToString(row["闸门状态"]);
                gateOper.闸门转数 = CityServer.Lawer.DBTool.ToString(row["闸门转数"]);
                // 操作转数 is read from the 本次操作转数 column of 闸门操作内容表.
                gateOper.操作转数 = CityServer.Lawer.DBTool.ToString(row["本次操作转数"]);
                gateOper.故障类别 = CityServer.Lawer.DBTool.ToString(row["故障类别"]);
                gateOper.操作类别 = CityServer.Lawer.DBTool.ToString(row["操作类别"]);
                gateOper.操作人员 = CityServer.Lawer.DBTool.ToString(row["操作人员"]);
                gateOper.操作原因 = CityServer.Lawer.DBTool.ToString(row["操作原因"]);
                gateOper.操作时间 = DBTool.ToDateString(row["操作时间"]);
                // Stored "是" shows as "成功" and "否" as "失败"; a blank value is copied as is, and any
                // other non-blank value leaves 是否同步成功 unset.
                if (!string.IsNullOrWhiteSpace(row["是否同步成功"].ToString()))
                {
                    if (row["是否同步成功"].ToString().Equals("是"))
                    {
                        gateOper.是否同步成功 = "成功";
                    }
                    if (row["是否同步成功"].ToString().Equals("否"))
                    {
                        gateOper.是否同步成功 = "失败";
                    }
                }
                else
                {
                    gateOper.是否同步成功 = row["是否同步成功"].ToString();
                }
                gateList.Add(gateOper);
            }
            return gateList;
        }
        /// <summary>
        /// Builds the operation-record SQL like GetGateCaseListSql, but joins 闸门操作内容表 so each gate
        /// content record gives one row, does not restrict 是否结束, and applies its own filters.
        /// Returns "" when no configuration row matches.
        /// </summary>
        public string GetGateOperationRecordSql(string dateFrom,
            string dateTo,
            string gateType,
            string gateStatus,
            string gateDiameterMax,
            string gateDiameterMin,
            string operateReason,
            string operateType,
            string faultType,
            string eventInfo,
            string reportDepart,
            string isSynSuccess,
            string businessType = "闸门事件上报",
            string eventType = "闸门操作自派,闸门操作其他,闸门操作热线"
            )
        {
            string errMsg = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select((a) => { return string.Format("'{0}'", SqlEscape(a)); })));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select((a) => { return string.Format("'{0}'", SqlEscape(a)); })));
            }
            DataTable evenDT = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (evenDT == null || evenDT.Rows.Count == 0)
            {
                return "";
            }
            // maxSummary pads every branch to the same 摘要 column count, as in the case-list
            // builder.
            int maxSummary = 0;
            foreach (DataRow row in evenDT.Rows)
            {
                maxSummary = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            //查询
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            // Tables lacking 是否删除 are collected for the column insert below, as in the case-list
            // builder.
            List<string> mainTables = new List<string>();//需要添加是否删除字段
            for (int i = 0; i < evenDT.Rows.Count; i++)
            {
                DataRow row = evenDT.Rows[i];
                string[] sqlSelect = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummary; j++)
                {
                    if (sqlSelect.Length <= j || sqlSelect[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + sqlSelect[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    mainTables.Add(row["事件主表"].ToString());
                }
                // With the default eventType string, the first configuration row's main table is
                // read whole, with no event-name condition, and the loop ends there, so no union
                // is built. Any other eventType value builds the per-event union as in the case
                // list.
                if (eventType == "闸门操作自派,闸门操作其他,闸门操作热线")
                {
                    sql += string.Format(" from {0}", row["事件主表"]);
                    break;
                }

                sql = sql + " from " + row["事件主表"] + " where 事件名称 = '" + row["事件名称"] + "'";
                if (i + 1 >= evenDT.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (mainTables.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(mainTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            // The inner join to 闸门操作内容表 drops orders without content rows and repeats an order
            // once per content row.
            sql = string.Format(@"
            select T.*,caseTable.工单编号,caseTable.故障类别,caseTable.操作类别,caseTable.操作人员,caseTable.操作原因,caseTable.操作时间,
            T1.闸门编号,T1.口径, T1.闸门类型,T1.闸门类别, T1.闸门状态,T1.闸门转数,T1.本次操作转数,T1.是否同步成功,
            eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 闸门操作工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            join 闸门操作内容表 T1 on caseTable.工单编号 = T1.工单编号
            join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            // The outer mainTable select lets the filters below use unprefixed output names, with
            // "where 1=1" as the anchor for "and".
            string sqlSelectPreStr = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            sqlSelectPreStr += " where 1=1 ";

            if (!string.IsNullOrWhiteSpace(reportDepart))
            {
                sqlSelectPreStr += string.Format(" and 上报人部门 = '{0}'", SqlEscape(reportDepart));
            }
            // Operation-time range: both ends are required, the end moves one day forward under
            // "<", and text that fails to parse becomes DateTime.MinValue, as in the case list.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(dateFrom, out df);
                DateTime dt = new DateTime();
                DateTime.TryParse(dateTo, out dt);
                dt = dt.AddDays(1);
                sqlSelectPreStr += string.Format(" and 操作时间 >= '{0}' and 操作时间 < '{1}' ", df.ToString(), dt.ToString());
            }
            if (!string.IsNullOrWhiteSpace(gateType))
            {
                sqlSelectPreStr += string.Format(" and 闸门类型 = '{0}'", SqlEscape(gateType));
            }
            if (!string.IsNullOrWhiteSpace(gateStatus))
            {
                sqlSelectPreStr += string.Format(" and 闸门状态 = '{0}'", SqlEscape(gateStatus));
            }
            if (!string.IsNullOrWhiteSpace(gateDiameterMin) && !string.IsNullOrWhiteSpace(gateDiameterMax))
            {
                // Here the diameter bounds are quoted text literals, not numbers, compared
                // directly with 口径 from the joined content rows.
                sqlSelectPreStr += string.Format(" and 口径 >= '{0}' and 口径 <= '{1}'", SqlEscape(gateDiameterMin), SqlEscape(gateDiameterMax));
            }
            if (!string.IsNullOrWhiteSpace(operateReason))
            {
                sqlSelectPreStr += string.Format(" and 操作原因 = '{0}'", SqlEscape(operateReason));
            }
            if (!string.IsNullOrWhiteSpace(operateType))
            {
                sqlSelectPreStr += string.Format(" and 操作类别 = '{0}'", SqlEscape(operateType));
            }
            if (!string.IsNullOrWhiteSpace(faultType))
            {
                sqlSelectPreStr += string.Format(" and 故障类别 = '{0}'", SqlEscape(faultType));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword matches substrings of 闸门编号 or 操作人员.
                sqlSelectPreStr += string.Format(" and (闸门编号 like '%{0}%' or 操作人员 like '%{0}%')", SqlEscape(eventInfo));
            }
            if (!string.IsNullOrWhiteSpace(isSynSuccess))
            {
                // isSynSuccess is compared with the stored value, so callers pass "是" or "否"
                // rather than the "成功"/"失败" labels shown in lists.
                sqlSelectPreStr += string.Format(" and 是否同步成功 = '{0}'", SqlEscape(isSynSuccess));
            }
            sqlSelectPreStr += " and (是否删除 is null or 是否删除 <> 1)";
            return sqlSelectPreStr;
        }

        /// <summary>
        /// Exports every matching operation record unpaged and unsorted to Excel, writing 工单编号 to
        /// the 工单号 column and 本次操作转数 to 操作转数.
        /// </summary>
        public List<string> ExportGateOperationRecord(
            string dateFrom,
            string dateTo,
            string gateType,
            string gateStatus,
            string gateDiameterMax,
            string gateDiameterMin,
            string operateReason,
            string operateType,
            string faultType,
            string eventInfo,
            string reportDepart,
            string isSynSuccess,
            out string statusCode,
            out string errMsg
            )
        {
            statusCode = "";
            errMsg = "";
            List<string> filePath = new List<string>();

            string sql = GetGateOperationRecordSql(dateFrom, dateTo, gateType, gateStatus, gateDiameterMax, gateDiameterMin, operateReason, operateType, faultType, eventInfo, reportDepart, isSynSuccess, "闸门事件上报", "闸门操作自派,闸门操作其他,闸门操作热线");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table counts as failure; the path list is then returned empty with
            // "1004".
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return filePath;
            }
            DataTable expDt = new DataTable();
            expDt.Columns.Add("序号");
            expDt.Columns.Add("工单号");
            expDt.Columns.Add("闸门编号");
            expDt.Columns.Add("口径");
            expDt.Columns.Add("闸门类型");
            expDt.Columns.Add("闸门类别");
            expDt.Columns.Add("闸门状态");
            expDt.Columns.Add("闸门转数");
            expDt.Columns.Add("操作转数");
            expDt.Columns.Add("故障类别");
            expDt.Columns.Add("操作类别");
            expDt.Columns.Add("操作人员");
            expDt.Columns.Add("操作原因");
            expDt.Columns.Add("操作时间");
            expDt.Columns.Add("是否同步成功");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dataRow = expDt.NewRow();
                dataRow["序号"] = (i + 1).ToString();
                dataRow["工单号"] = dt.Rows[i]["工单编号"];
                dataRow["闸门编号"] = dt.Rows[i]["闸门编号"];
                dataRow["口径"] = dt.Rows[i]["口径"];
                dataRow["闸门类型"] = dt.Rows[i]["闸门类型"];
                dataRow["闸门类别"] = dt.Rows[i]["闸门类别"];
                dataRow["闸门状态"] = dt.Rows[i]["闸门状态"];
                dataRow["闸门转数"] = dt.Rows[i]["闸门转数"];
                dataRow["操作转数"] = dt.Rows[i]["本次操作转数"];
                dataRow["故障类别"] = dt.Rows[i]["故障类别"];
                dataRow["操作类别"] = dt.Rows[i]["操作类别"];
                dataRow["操作人员"] = dt.Rows[i]["操作人员"];
                dataRow["操作原因"] = dt.Rows[i]["操作原因"];
                dataRow["操作时间"] = dt.Rows[i]["操作时间"];
                // Uses the same mapping as the paged list: "是" becomes "成功", "否" becomes "失败",
                // blank is copied, and any other value leaves the cell empty.
                if (!string.IsNullOrWhiteSpace(dt.Rows[i]["是否同步成功"].ToString()))
                {
                    if (dt.Rows[i]["是否同步成功"].ToString().Equals("是"))
                    {
                        dataRow["是否同步成功"] = "成功";
                    }
                    if (dt.Rows[i]["是否同步成功"].ToString().Equals("否"))
                    {
                        dataRow["是否同步成功"] = "失败";
                    }
                }
                else
                {
                    dataRow["是否同步成功"] = dt.Rows[i]["是否同步成功"];
                }
                expDt.Rows.Add(dataRow);
            }
            // Export2Excel sets statusCode and errMsg; the list holds whatever single path it
            // returns.
            string path = ExportOper.Export2Excel(expDt, "闸门操作记录列表", out statusCode, out errMsg, null);
            filePath.Add(path);
            return filePath;
        }


        #endregion
    }
}
