/*
 * Builds SQL text for a leak-repair work-order system, runs it through DatabaseHelper.Instance,
 * and maps the rows into list, statistics and export models. The paged readers (approved repair
 * ledgers, the workflow case list, the user work box) first count the unpaged query with
 * GetRecordCount and then wrap it with GetPagedQuerySql2. The SQL builders inline filter values
 * after SqlText (quote doubling) or SqlNumber (invariant decimal or NULL), and check sort text
 * with IsSafeSortField. GetWaterLeakCaseListSql, GetWaterLeakCaseWorkListSql and GetDoingBoxSql
 * read 工单事件配置表 and union the configured event tables, and may alter the schema while doing so.
 * Export methods copy rows into a fresh DataTable, pass it to Robot.ExportOper.Export2Excel and
 * return the URL as a one-item list.
 */
using Robot;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.EgovInterface;
using TordaNia.Code.Model;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// 暗漏管理
    /// </summary>
    public class DarkLeakManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit between the quotes of a SQL string
            // literal, e.g. a'b becomes a''b. All other characters pass through unchanged. A null
            // input returns null, and string.Format then renders it as empty text, so a null
            // filter ends up as an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值型SQL参数，非数值时返回NULL
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(string value)
        {
            decimal number;
            // NumberStyles.Number allows leading and trailing white space, a sign, a decimal point
            // and thousands separators, but no exponent. So "12.5", " -3 " and "1,000" parse,
            // while "1e3", "abc", "" and null do not. InvariantCulture fixes '.' as the decimal
            // point and ',' as the group separator, whatever the server culture is.
            if (decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                // Writes the parsed value back out in invariant form. Group separators are dropped
                // and '.' is kept as the decimal point, e.g. "1,000.50" becomes "1000.50". The
                // text can then be placed directly in a SQL comparison with no quotes.
                return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // Any value that does not parse becomes the bare SQL keyword NULL. Under ANSI null
            // handling a comparison such as "管道口径 >= NULL" is never true, so a non-numeric bound
            // filters out every row and does not raise an error.
            return "NULL";
        }

        /// <summary>
        /// 排序字段是否只包含字段名
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsSafeSortField(string value)
        {
            // The whole string must be one or more word characters, dots, commas or white space.
            // .NET \w matches Unicode letters, so Chinese column names pass. "t.派工时间 desc, ID"
            // passes. Text containing quotes, parentheses, semicolons, hyphens or brackets fails.
            // Null fails too.
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[\w\.\,\s]+$");
        }

        /// <summary>
        /// 表名是否只包含（可带架构名的）标识符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsTableName(string value)
        {
            // Accepts one or more word-character runs joined by single dots, e.g. "暗漏维修事件表" or
            // "dbo.暗漏维修事件表". "a..b", ".a", "[dbo].x" and names with spaces are rejected. Null
            // returns false.
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, @"^\w+(\.\w+)*$");
        }

        /// <summary>
        /// 拼接暗漏分页查询条件
        /// </summary>
        /// <returns></returns>
        public string GetQuaryCondition(string year, string month, string dateFrom, string dateTo, string department, string subDepart,
            string pipeSizeMin, string pipeSizeMax, string maintenanceType, string team, string eventInfo, string faultType, string leakDepartment, string taskInfo)
        {
            // sName and faId only receive the errMsg and statusCode out values of
            // GetSubdepartments, and nothing reads them later. Every condition appended below
            // starts with " and ", so callers must append the result after a WHERE clause that
            // already has at least one condition, such as "where 1=1".
            string sName = "";
            string faId = "";
            string sql = "";

            #region 年月日查询
            // Year and month expand into a date range only when year is set and both explicit
            // bounds are empty. If either dateFrom or dateTo is given, year and month are ignored.
            // Example: year Y with no month gives the range Y-01-01 up to one year later. Year Y
            // with month M gives Y-M-01 up to one month later.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // The string from DBTool.ToDateString is parsed again by Convert.ToDateTime on
                    // the next line, so the two must agree on a date format that the current
                    // culture can read.
                    dateFrom = DBTool.ToDateString(year + "-" + "01" + "-" + "01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = DBTool.ToDateString(year + "-" + month + "-" + "01");
                    // The month is concatenated as given, so "3" and "03" both form a parseable
                    // date such as Y-3-01. A month outside 1–12 makes the parse throw.
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // An explicit dateTo is moved one day forward because the check further down uses
                // "<". Example: dateTo D becomes D+1, and "签证通过时间 < D+1" keeps records from any
                // time on day D. A dateFrom given without a dateTo is left as it is.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            #endregion

            #region 分公司、营业所
            // The department filter applies only when department is set. A non-empty subDepart
            // narrows it to exactly that one 签证人部门 name. Otherwise the filter expands to every
            // name that GetSubdepartments returns for the department.
            if (!string.IsNullOrWhiteSpace(department))
            {
                if (string.IsNullOrWhiteSpace(subDepart))
                {
                    // GetSubdepartments returns the names of all descendant groups of the
                    // department. If the department has none, it returns the department's own
                    // name, so a department with no children is still filtered by its own name.
                    List<string> subList = GetSubdepartments(department, out faId, out sName);
                    string userIDs = "";
                    for (int i = 0; i < subList.Count; i++)
                    {
                        userIDs += "'" + SqlText(subList[i]) + "'"
                            + ",";
                    }
                    // Each name is quoted and escaped, then followed by a comma. The final comma
                    // is trimmed off, e.g. [A, B] becomes "'A','B'", which fills the IN list.
                    userIDs = userIDs.TrimEnd(',');
                    sql += string.Format(" and t.签证人部门 in ({0}) ", userIDs);
                }
                else
                {
                    sql += string.Format(" and t.签证人部门 ='{0}'", SqlText(subDepart));
                }
            }
            #endregion

            #region 管道口径
            // The lower and upper bounds are independent, so either can be given alone. Each is
            // inlined through SqlNumber, so a non-numeric bound becomes NULL and matches nothing.
            if (!string.IsNullOrWhiteSpace(pipeSizeMin))
            {
                sql += string.Format(" and t.管道口径 >= {0}", SqlNumber(pipeSizeMin));
            }
            if (!string.IsNullOrWhiteSpace(pipeSizeMax))
            {
                sql += string.Format(" and t.管道口径 <= {0}", SqlNumber(pipeSizeMax));
            }
            #endregion

            #region 维修类别
            if (!string.IsNullOrWhiteSpace(maintenanceType))
            {
                sql += string.Format(" and t.维修类别 ='{0}' ", SqlText(maintenanceType));
            }
            #endregion

            #region 配属队伍
            if (!string.IsNullOrWhiteSpace(team))
            {
                sql += string.Format(" and t.配属队伍 ='{0}' ", SqlText(team));
            }
            #endregion

            #region 事件编号
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is trimmed and escaped once, and the same text fills both {0} slots. A
                // record matches when the work-order number or the leak address contains it as a
                // substring.
                sql += string.Format(" and (t.工单编号 like '%{0}%' or t.漏水地址 like '%{0}%')", SqlText(eventInfo.Trim()));
            }
            #endregion

            #region 签证通过时间
            // The range is inclusive at dateFrom and exclusive at dateTo. This relies on the
            // earlier step that moved dateTo one day forward, or computed it as the start of the
            // next year or month.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and t.签证通过时间 >='{0}'", SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t.签证通过时间 <'{0}'", SqlText(dateTo));
            }
            #endregion

            #region 故障类型
            // The conditions from here on use alias t2. Only queries that join 暗漏维修事件表 as t2 may
            // pass faultType, leakDepartment or taskInfo. The maintenance-ledger callers pass ""
            // for these three because their SQL has no t2 alias.
            if (!string.IsNullOrWhiteSpace(faultType))
            {
                sql += string.Format(" and t2.故障类别 ='{0}' ", SqlText(faultType));
            }
            #endregion

            #region 检漏单位
            if (!string.IsNullOrWhiteSpace(leakDepartment))
            {
                sql += string.Format(" and t2.检漏单位 ='{0}' ", SqlText(leakDepartment));
            }
            #endregion

            #region 定点编号
            if (!string.IsNullOrWhiteSpace(taskInfo))
            {
                // Unlike eventInfo, taskInfo is not trimmed, so leading or trailing spaces become
                // part of the LIKE pattern.
                sql += string.Format(" and (t2.定点编号 like '%{0}%' or t2.漏水地址 like '%{0}%')", SqlText(taskInfo));
            }
            #endregion

            // Returns an empty string when no filter is set, and the caller's base query then runs
            // unchanged.
            return sql;
        }

        /// <summary>
        /// 暗漏维修/附属设施工单_分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="faultType"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakDepartment"></param>
        /// <param name="taskInfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<leakDetectInfo> GetDarkLeakDetectionAccountList(int pageSize, int pageIndex, string sortFields, string direction, 
            string year, string month, string dateFrom, string dateTo, string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType,
            string leakDepartment, string taskInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // "0000" is the success status used throughout the class. totalNum keeps 0 unless the
            // count query runs.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<leakDetectInfo> Searchinfos = new List<leakDetectInfo>();//返回的list

            string sql = "";
            // Joins the work order (t) to its flow status (t1) and, through t1's 事件编号, to the
            // event (t2). It keeps only flows marked finished with an end time, records not
            // deleted (a NULL 是否删除 also counts as not deleted), and records with an approved
            // 甲方审核意见 and a 签证通过时间.
            sql += @"select t.ID,t.工单编号,t.接单时间,t.派工时间,t2.检漏单位,t.反馈时间,t.管材,t.管道口径,t.反馈结果,t.处理结果,t.维修类别,
                               t2.定点编号,t2.漏水区域,t2.漏水地址,t2.故障类别,t1.结束时间 ,t.漏水原因,t.漏水量
                        from 暗漏维修工单表 t  join 工单流程状态表 t1  on t.工单编号 = t1.工单编号
                        join 暗漏维修事件表 t2 on t1.事件编号 = t2.事件编号
                        where 1=1 and t1.是否结束 = 1 and t1.结束时间 is not null  and (t.是否删除 !=1 or t.是否删除 is null)  
                        and 甲方审核意见 = '通过' and 签证通过时间 is not null ";
            #region 拼接查询条件
            // Passes "" for department, subDepart, team and eventInfo, so those filters never
            // apply to this ledger. The t2-based filters are used here because this query joins
            // the event table as t2.
            sql += GetQuaryCondition(year, month, dateFrom, dateTo, "", "", pipeSizeMin, pipeSizeMax, maintenanceType, "", "", faultType, leakDepartment, taskInfo);
            #endregion
            #region 分页条件
            // The count runs on the filtered but unpaged SQL, so totalNum is the size of the whole
            // result, not of one page. Its errMsg is overwritten by the ExecuteDataTable call
            // below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging applies only when pageSize and pageIndex are positive and sortFields passes
            // the pattern check. Otherwise the full result is returned in database order. Example:
            // pageSize 20 and pageIndex 3 give start 41 and end 61. Descending order is used only
            // when direction is exactly "desc", compared case-sensitively.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortField(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            #endregion
            DataTable queryRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On a database error or a null table, the method sets status 1006 and returns null
            // instead of an empty list, so callers must check for null.
            if (queryRes == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }        
            foreach (DataRow dr in queryRes.Rows)
            {
                leakDetectInfo thisres = new leakDetectInfo();

                // DBNull.ToString() returns an empty string, so text columns that are NULL become
                // "". Time columns are checked for DBNull first so that missing times also become
                // "" instead of being formatted.
                thisres.ID = DBTool.ToInt(dr["ID"]);
                thisres.工单编号 = dr["工单编号"].ToString();
                thisres.检漏单位 = dr["检漏单位"].ToString();
                thisres.定点编号 = dr["定点编号"].ToString();
                thisres.接单时间 = dr["接单时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["接单时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.漏水区域 = dr["漏水区域"].ToString();
                thisres.漏水地址 = dr["漏水地址"].ToString();
                thisres.派工时间 = dr["派工时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.反馈时间 = dr["反馈时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.管材 = dr["管材"].ToString();
                thisres.管道口径 = dr["管道口径"].ToString();
                thisres.反馈结果 = dr["反馈结果"].ToString();
                thisres.处理结果 = dr["处理结果"].ToString();
                thisres.故障类别 = dr["故障类别"].ToString();
                thisres.维修类别 = dr["维修类别"].ToString();

                Searchinfos.Add(thisres);
            }
            return Searchinfos;
        }

        /// <summary>
        /// Runs the same approved-ledger query as GetDarkLeakDetectionAccountList with no paging
        /// and no count. It also selects 安全负责人 and 质保期 for the export.
        /// </summary>
        public List<leakDetectInfo> ExportDarkLeakDetectionAccountList(string sortFields, string direction,
            string year, string month, string dateFrom, string dateTo, string faultType, string pipeSizeMin, string pipeSizeMax, string maintenanceType,
            string leakDepartment, string taskInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<leakDetectInfo> Searchinfos = new List<leakDetectInfo>();//返回的list

            string sql = "";
            sql += @"select t.工单编号,t.接单时间,t.派工时间,t2.检漏单位,t.反馈时间,t.管材,t.管道口径,t.反馈结果,t.处理结果,t.维修类别,
                               t2.定点编号,t2.漏水区域,t2.漏水地址,t2.故障类别,t1.结束时间 ,t.漏水原因,t.漏水量,t.安全负责人,t.质保期
                        from 暗漏维修工单表 t  join 工单流程状态表 t1  on t.工单编号 = t1.工单编号
                        join 暗漏维修事件表 t2 on t1.事件编号 = t2.事件编号
                        where 1=1 and t1.是否结束 = 1 and t1.结束时间 is not null  and (t.是否删除 !=1 or t.是否删除 is null)  
                        and 甲方审核意见 = '通过' and 签证通过时间 is not null  ";
            #region 拼接查询条件
            sql += GetQuaryCondition(year, month, dateFrom, dateTo, "", "", pipeSizeMin, pipeSizeMax, maintenanceType, "", "", faultType, leakDepartment, taskInfo);
            #endregion
            #region 排序
            // Sorting is added directly as ORDER BY here, not through GetPagedQuerySql2. "t." is
            // prefixed to the text, so a single column name sorts by that work-order column, e.g.
            // "派工时间" gives "order by t.派工时间". With "a,b" only the first name gets the prefix.
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortField(sortFields))
            {
                sql += " order by t." + sortFields;
                // Only "asc" or "desc" in any letter case is appended. Any other direction text
                // leaves SQL's default ascending order.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            #endregion
            DataTable queryRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (queryRes == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }
            foreach (DataRow dr in queryRes.Rows)
            {
                leakDetectInfo thisres = new leakDetectInfo();

                thisres.工单编号 = dr["工单编号"].ToString();
                thisres.检漏单位 = dr["检漏单位"].ToString();
                thisres.定点编号 = dr["定点编号"].ToString();
                thisres.接单时间 = dr["接单时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["接单时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.漏水区域 = dr["漏水区域"].ToString();
                thisres.漏水地址 = dr["漏水地址"].ToString();
                thisres.派工时间 = dr["派工时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.反馈时间 = dr["反馈时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.管材 = dr["管材"].ToString();
                thisres.管道口径 = dr["管道口径"].ToString();
                thisres.反馈结果 = dr["反馈结果"].ToString();
                thisres.处理结果 = dr["处理结果"].ToString();
                thisres.漏水原因 = dr["漏水原因"].ToString();
                thisres.故障类别 = dr["故障类别"].ToString();
                thisres.维修类别 = dr["维修类别"].ToString();
                thisres.漏水量 = dr["漏水量"].ToString();
                thisres.安全负责人 = dr["安全负责人"].ToString();
                // The 质保期 column is copied into the 是否超出保质期 property as raw text, with no
                // comparison.
                thisres.是否超出保质期 = dr["质保期"].ToString();

                Searchinfos.Add(thisres);
            }
            return Searchinfos;
        }

        /// <summary>
        /// 暗漏维修2年电子台账
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="eventInfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaintenanceAccountInfo> GetMaintenanceAccountList(int pageSize, int pageIndex, string sortFields, string direction, string year,
            string month, string dateFrom, string dateTo, string department, string subDepart, string pipeSizeMin, string pipeSizeMax, 
            string maintenanceType, string team, string eventInfo,out int totalNum, out string statusCode, out string errMsg)
        {
            // Same status conventions as the other paged readers: "0000" on success and 1006 with
            // a null return on a query failure.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<MaintenanceAccountInfo> Searchinfos = new List<MaintenanceAccountInfo>();//返回的list

            string sql = "";
            // Selects every work-order column plus the flow end time, with the flow status aliased
            // as s. It applies the same finished, not-deleted and approved filter as the detection
            // ledger but does not join the event table.
            sql += @"select t.*,s.结束时间 from 暗漏维修工单表 t  join 工单流程状态表 s  on t.工单编号 = s.工单编号
                       where 1=1 and s.是否结束 = 1 and s.结束时间 is not null  and (t.是否删除 !=1 or t.是否删除 is null)  
                       and 甲方审核意见 = '通过' and 签证通过时间 is not null ";
            #region 拼接查询条件
            // Passes department, subDepart, team and eventInfo, which GetQuaryCondition checks
            // against alias t. faultType, leakDepartment and taskInfo are passed as "" because
            // this query has no t2 alias.
            sql += GetQuaryCondition(year, month, dateFrom, dateTo, department, subDepart, pipeSizeMin, pipeSizeMax, maintenanceType, team, eventInfo, "", "", "");
            #endregion
            #region 排序条件
            // Counts the unpaged filtered result before paging, so totalNum covers all pages.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging uses the same rule and row arithmetic as the detection ledger: pageSize 10
            // and pageIndex 1 give start 1 and end 11.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortField(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            #endregion
            DataTable queryRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (queryRes == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }
            foreach (DataRow dr in queryRes.Rows)
            {
                MaintenanceAccountInfo thisres = new MaintenanceAccountInfo();

                // Only a subset of the selected t.* columns is mapped. Times that are DBNull
                // become "" and other values go through ToString.
                thisres.ID = DBTool.ToInt(dr["ID"]);
                thisres.工单编号 = dr["工单编号"].ToString();
                thisres.漏水地址 = dr["漏水地址"].ToString();
                thisres.派工时间 = dr["派工时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["派工时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.管材 = dr["管材"].ToString();
                thisres.报漏形式 = dr["报漏形式"].ToString();
                thisres.维修类别 = dr["维修类别"].ToString();
                thisres.漏水区域 = dr["漏水区域"].ToString();
                thisres.管道口径 = dr["管道口径"].ToString();
                thisres.反馈时间 = dr["反馈时间"] == System.DBNull.Value ? "" : DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                thisres.情况说明 = dr["情况说明"].ToString();

                Searchinfos.Add(thisres);
            }
            return Searchinfos;
        }

        /// <summary>
        /// Uses the same ledger query as GetMaintenanceAccountList, sorted but not paged. Row
        /// mapping and the totals row are left to PipelineManageOper.
        /// </summary>
        public List<MaintenanceAccountDetailInfo> ExportMaintenanceAccountList(string sortFields, string direction, 
            string year, string month, string dateFrom, string dateTo, string department, string subDepart, string pipeSizeMin, string pipeSizeMax,
            string maintenanceType, string team, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<MaintenanceAccountDetailInfo> info = new List<MaintenanceAccountDetailInfo>();
            // This placeholder is replaced by the result of GetPipelineAccountTotal when the query
            // succeeds.
            MaintenanceAccountDetailInfo sumInfo = new MaintenanceAccountDetailInfo(); 

            string sql = "";
            sql += @"select t.*,s.结束时间 from 暗漏维修工单表 t  join 工单流程状态表 s  on t.工单编号 = s.工单编号
                       where 1=1 and s.是否结束 = 1 and s.结束时间 is not null  and (t.是否删除 !=1 or t.是否删除 is null)  
                       and 甲方审核意见 = '通过' and 签证通过时间 is not null ";
            #region 拼接查询条件
            sql += GetQuaryCondition(year, month, dateFrom, dateTo, department, subDepart, pipeSizeMin, pipeSizeMax, maintenanceType, team, eventInfo, "", "", "");
            #endregion
            #region 排序条件
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortField(sortFields))
            {
                // sortFields is appended with no alias prefix, so the names must be unambiguous in
                // "t.*, s.结束时间".
                sql += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }
            #endregion
            DataTable queryRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Unlike the paged readers, this path returns the empty list on failure, not null,
            // with status 1006.
            if (queryRes == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return info;
            }
            else
            {
                // The raw DataTable and the label "暗漏维修" go to PipelineManageOper to build the
                // detail rows. A totals object computed from those rows is then appended, so
                // callers find it as the last element. The errMsg from the first call is
                // overwritten by the second call.
                PipelineManageOper db = new PipelineManageOper();
                info = db.GetPipelineAccountListByDt(queryRes, "暗漏维修", out errMsg);
                sumInfo = db.GetPipelineAccountTotal(info, out errMsg);
                info.Add(sumInfo);
            }
            return info;
        }

        /// <summary>
        /// 根据部门信息查询子部门
        /// </summary>
        /// <param name="department"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetSubdepartments(string department, out string statusCode, out string errMsg)
        {
            // Returns null with status 1004 both when department is empty and when either query
            // fails. An empty list means neither children nor the department itself were found.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            if (!string.IsNullOrEmpty(department))
            {
                // Matches type-1 groups whose 编码 starts with the parent's 编码 followed by '-', at
                // any depth. Example: parent 编码 01 matches 01-02 and 01-02-03 but not 01 itself or
                // 010. If no parent row exists, the subquery yields NULL, the pattern is NULL and
                // no rows match.
                sql = string.Format(@" select 名称 from FLOW_GROUPS 
                         where 编码 like +(select 编码 from FLOW_GROUPS where 类型 = 1 and 名称 ='{0}')+'-%' 
                         and 类型 =1", SqlText(department));
            }
            // This check comes after the SQL is formatted. That order does nothing harmful,
            // because the SQL is used only after this return.
            if (string.IsNullOrEmpty(department))
            {
                statusCode = "1004";
                errMsg = "部门不能为空！";
                return null;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                // Error text has the form "EX1004：" followed by the database message.
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            // When the department has no child groups, the department's own name is looked up, so
            // a group with no children filters by itself. If that row is missing too, the table is
            // empty and the method returns an empty list.
            if(dt.Rows.Count < 1)
            {
                sql = string.Format(@"select 名称 from FLOW_GROUPS where 类型 = 1 and 名称 ='{0}'", SqlText(department));
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    return null;
                }
            }
            List<string> collection = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = dt.Rows[i]["名称"].ToString();
                // Blank names are skipped so they never become '' entries in a caller's IN list.
                if (!string.IsNullOrWhiteSpace(id))
                {
                    collection.Add(id);
                }
            }
            return collection;
        }

        /// <summary>
        /// 分页查询工单列表
        /// </summary>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="reportDateFrom">上报时间</param>
        /// <param name="reportDateTo">上报时间</param>
        /// <param name="finishDateFrom">完成时间</param>
        /// <param name="finishDateTo">完成时间</param>
        /// <param name="visaDateFrom">签证通过时间</param>
        /// <param name="visaDateTo">签证通过时间</param>
        /// <param name="fillDateFrom">填单日期</param>
        /// <param name="fillDateTo">填单日期</param>
        /// <param name="caseStatus">工单状态</param>
        /// <param name="caseState">工单环节</param>
        /// <param name="leakUnit">检漏单位</param>
        /// <param name="maintenanceType">维修类别</param>
        /// <param name="leakageReason">漏水原因</param>
        /// <param name="pipeDiameterMin">管径范围-下限</param>
        /// <param name="pipeDiameterMax">管径范围-上限</param>
        /// <param name="material">管材</param>
        /// <param name="leakageArea">漏水区域</param>
        /// <param name="attachmentTeam">配属队伍</param>
        /// <param name="eventInfo">过滤条件</param>
        /// <param name="totalNum">总条数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<WaterLeakCaseOverviewInfo> GetWaterLeakCaseListWithPaging
            (
            int pageSize, int pageIndex, string sortFields, string direction, string reportDateFrom, string reportDateTo, 
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, 
            string fillDateTo, string caseStatus,string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason,
            string pipeDiameterMin, string pipeDiameterMax, string material, string leakageArea, string attachmentTeam, 
            string eventInfo,string isWork, out int totalNum, out string statusCode, out string errMsg
            )
        {
            // Returns null with status 1004 when the page query fails. totalNum counts the whole
            // filtered result.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<WaterLeakCaseOverviewInfo> CaseList = new List<WaterLeakCaseOverviewInfo>();//返回的list
            string sql = "";
            if (isWork == "1")
            {
                // Fixes the business type to 维修事件上报 and the event name to 暗漏维修上报, so only that
                // event's cases are listed.
                sql = GetWaterLeakCaseListSql(reportDateFrom, reportDateTo,
                    finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus,
                    caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin, pipeDiameterMax, material,
                    leakageArea, attachmentTeam, eventInfo, "维修事件上报", "暗漏维修上报");
            }
            else
            {
                sql = GetWaterLeakCaseListSql(reportDateFrom, reportDateTo,
                    finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus,
                    caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin, pipeDiameterMax, material,
                    leakageArea, attachmentTeam, eventInfo, "维修事件上报", "暗漏维修上报");
            }
            // Counts on the complete DISTINCT query from GetWaterLeakCaseListSql before the paging
            // wrapper is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Same paging rule as the ledgers: pageSize 15 and pageIndex 2 give start 16 and end
            // 31. Descending order only for exactly "desc".
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortField(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches summary field labels by event name for the duration of this call.
            // GetSummaryFieldName then runs once per distinct event name instead of once per row.
            Dictionary<string, List<string>> jsonSummaryDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                WaterLeakCaseOverviewInfo ce = new WaterLeakCaseOverviewInfo();
                ce.CaseNo = DBTool.ToString(dr["工单编号"]);
                ce.工单编号 = DBTool.ToString(dr["工单编号"]);
                ce.EventCode = DBTool.ToString(dr["事件编号"]);
                ce.EventName = DBTool.ToString(dr["事件名称"]);
                ce.EventState = DBTool.ToString(dr["事件状态"]);
                ce.Station = DBTool.ToString(dr["处理站点"]);
                ce.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                ce.ReporterName = DBTool.ToString(dr["上报人名称"]);
                ce.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                ce.XY = DBTool.ToString(dr["坐标位置"]);
                ce.StepID = DBTool.ToString(dr["ID0"]);
                ce.FlowName = DBTool.ToString(dr["流程名称"]);
                ce.FlowID = DBTool.ToString(dr["流程ID"]);
                ce.ActiveID = DBTool.ToString(dr["活动ID"]);
                // The next node is fixed to "0" in this list. The work box below asks FlowManage
                // for it instead.
                ce.NextNodeID = "0";
                ce.ActiveName = DBTool.ToString(dr["节点名称"]);
                ce.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                ce.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                ce.Direction = DBTool.ToString(dr["移交方向"]);
                ce.Opinion = DBTool.ToString(dr["承办意见"]);
                ce.BusinessType = DBTool.ToString(dr["业务类型"]);
                List<string> msfn = new List<string>();
                if (!jsonSummaryDic.ContainsKey(ce.EventName))
                {
                    msfn = TelnoDex.EventMethod.GetSummaryFieldName(ce.BusinessType, ce.EventName, "");
                    jsonSummaryDic.Add(ce.EventName, msfn);
                }
                else
                {
                    msfn = jsonSummaryDic[ce.EventName];
                }

                // Element 0 of the cached list holds the comma-separated labels. Label i pairs
                // with column 摘要i, which GetWaterLeakCaseListSql emits. Example: labels "A,B" with
                // 摘要0 "x" and 摘要1 "" give Summary "x — " and SummaryDetail "A：x&emsp;". Empty
                // values are skipped completely.
                string[] msfnArr = msfn[0].Split(',');
                for (int nowTableColumn = 0; nowTableColumn < msfnArr.Length; nowTableColumn++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + nowTableColumn].ToString()))
                    {
                        ce.Summary += dt.Rows[i]["摘要" + nowTableColumn].ToString() + " — ";
                        // Parts are joined with " — " for the short summary and with the HTML
                        // entity &emsp; for the labelled detail.
                        ce.SummaryDetail += msfnArr[nowTableColumn] + "：" + dt.Rows[i]["摘要" + nowTableColumn].ToString() + "&emsp;";
                    }
                }
                // "&emsp;" is 6 characters long, so the trailing separator is cut off. For
                // example, "A：1&emsp;B：2&emsp;" becomes "A：1&emsp;B：2".
                int lastA = ce.SummaryDetail.Trim().LastIndexOf('&');
                if (lastA >= 0 && ce.SummaryDetail.Trim().Substring(lastA).Length == 6)
                {
                    ce.SummaryDetail = ce.SummaryDetail.Remove(lastA).Trim();
                }
                // After Trim, a trailing " — " becomes a final '—'. The substring from that index
                // then has length 1, and the dash is removed. Example: "x — y — " becomes "x — y".
                // A dash followed by more text is left in place.
                lastA = ce.Summary.Trim().LastIndexOf('—');
                if (lastA >= 0 && ce.Summary.Trim().Substring(lastA).Length == 1)
                {
                    ce.Summary = ce.Summary.Remove(lastA).Trim();
                }
                ce.DoingPage = DBTool.ToString(dr["办理页面"]);
                ce.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                ce.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                ce.OperType = DBTool.ToString(dr["操作类型"]);
                // Runs one time-limit query per row. The returned list gives the overtime flag at
                // index 0 and the overtime text at index 1.
                List<string> timeOut = TelnoDex.EventMethod.OverTimeQuery(ce.CaseNo, ce.ActiveName);
                ce.IsOverTime = timeOut[0];
                ce.OverTimeInfo = timeOut[1];
                // No user ID is passed, so the read time comes from any operator's history record
                // at this node.
                ce.ReadCaseTime = GetReadCaseTime(ce.CaseNo, ce.ActiveName, "");
                ce.BusinessCode = DBTool.ToString(dr["业务编码"]);
                ce.EventMainTable = DBTool.ToString(dr["事件主表"]);
                ce.FieldGroup = DBTool.ToString(dr["字段集"]);
                ce.SummaryField = DBTool.ToString(dr["摘要字段"]);
                ce.EventPurview = DBTool.ToString(dr["事件权限"]);
                ce.IsCreate = DBTool.ToString(dr["是否发起"]);
                ce.IsReport = DBTool.ToString(dr["是否上报"]);
                // 工单状态 holds the current node name, the same value as ActiveName.
                ce.工单状态 = DBTool.ToString(dr["节点名称"]);
                ce.定点编号 = DBTool.ToString(dr["定点编号"]);
                ce.检漏单位 = DBTool.ToString(dr["检漏单位"]);
                ce.上报类型 = DBTool.ToString(dr["报漏形式"]);
                ce.漏水地址 = DBTool.ToString(dr["漏水地址"]);
                ce.情况说明 = DBTool.ToString(dr["情况说明"]);
                ce.上报时间 = DBTool.ToDateString(dr["上报时间"]);
                ce.结束时间 = DBTool.ToDateString(dr["结束时间"]);
                ce.现场回复说明 = DBTool.ToString(dr["现场回复说明"]);
                ce.管道口径 = DBTool.ToString(dr["管道口径"]);
                ce.漏水原因 = DBTool.ToString(dr["漏水原因"]);
                ce.管材 = DBTool.ToString(dr["管材"]);
                ce.处理结果 = DBTool.ToString(dr["处理结果"]);
                ce.填表日期 = DBTool.ToDateString(dr["填表日期"]);
                ce.签证通过时间 = DBTool.ToDateString(dr["签证通过时间"]);
                ce.维修类别 = DBTool.ToString(dr["维修类别"]);
                ce.漏水原因 = DBTool.ToString(dr["漏水原因"]);
                ce.漏水区域 = DBTool.ToString(dr["漏水区域"]);
                ce.配属队伍 = DBTool.ToString(dr["配属队伍"]);
                ce.漏水管段 = DBTool.ToString(dr["漏水管段"]);//增加列坐标位置
                CaseList.Add(ce);
            }
            return CaseList;
        }

        /// <summary>
        /// 返回工单查看时间
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Returns "" when no matching history row exists. Otherwise it returns the 操作时间 value
            // formatted by DBTool.ToDateString.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // The user ID is resolved to a user name through the workflow module. When userID
                // is blank, or the lookup returns a blank name, the operator condition is not
                // added.
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            // Only history rows with 移交方向 = 0 for this case and node count. "top 1" limits the
            // result to a single 操作时间 value.
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'"
                , SqlText(caseNo), SqlText(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", SqlText(userName));
            }
            object res = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (res == null)
            {
                return "";
            }
            return DBTool.ToDateString(res);
        }

        /// <summary>
        /// 暗漏维修/附属设施工单_分页查询暗漏工单列表Sql
        /// </summary>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="leakUnit"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <param name="businessType"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public string GetWaterLeakCaseListSql(string reportDateFrom, string reportDateTo,
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo, string caseStatus,
            string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material,
            string leakageArea, string attachmentTeam, string eventInfo, string businessType = "维修事件上报", string eventType = "暗漏维修上报")
        {
            string errMsg = "";
            // Both filters accept comma-separated lists. Example: businessType "a,b" becomes "业务类型
            // in ('a','b')". Each item is quoted and escaped separately.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            DataTable eventConfigList = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // With no matching configuration the method returns "", and no union or join SQL is
            // produced.
            if (eventConfigList == null || eventConfigList.Rows.Count == 0)
            {
                return "";
            }
            //找出最大的摘要字段数
            int lengthMaxSum = 0;
            // Every union branch must have the same number of 摘要 columns, so the widest
            // configuration sets the count. Example: configurations "f1,f2" and "f1" give 2.
            // "".Split(',') has length 1, so an empty 摘要字段 still counts as one column.
            foreach (DataRow item in eventConfigList.Rows)
            {
                lengthMaxSum = Math.Max(item["摘要字段"].ToString().Split(',').Length, lengthMaxSum);
            }
            //Union所有案件，规范化字段，不可用reportEvent
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,报漏形式";
            List<string> tableToAddDeleteColumn = new List<string>();
            for (int i = 0; i < eventConfigList.Rows.Count; i++)
            {
                DataRow item = eventConfigList.Rows[i];
                string[] configItemFieldArr = item["摘要字段"].ToString().Split(',');
                for (int j = 0; j < lengthMaxSum; j++)
                {
                    // A missing or empty field slot becomes a literal '' so the branch keeps its
                    // column count. For "f1" with a width of 2, this gives "cast(f1 as
                    // varchar(500)) as 摘要0, '' as 摘要1".
                    if (configItemFieldArr.Length <= j || configItemFieldArr[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Casting every summary field to varchar(500) gives the 摘要 columns of all
                        // branches the same type, as UNION ALL needs.
                        sql += ", cast(" + configItemFieldArr[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                // Collects tables that lack 是否删除, because the union selects that column from every
                // table.
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableToAddDeleteColumn.Add(item["事件主表"].ToString());
                }
                sql += " from " + item["事件主表"].ToString();
                // The loop stops before adding the next "union all", so no dangling keyword
                // follows the last table. With three configurations A, B and C the result is
                // "select … from A union all select … from B union all select … from C".
                if (i + 1 >= eventConfigList.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,报漏形式";
            }
            // Passes the collected tables to InsertColumn with column 是否删除 and type int. This
            // schema change happens while the SQL is being built, before the SQL runs.
            if (tableToAddDeleteColumn.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(tableToAddDeleteColumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }


            // This string becomes the outer WHERE body on the union alias T, so it has no leading
            // "and". A NULL 是否删除 counts as not deleted.
            string wheStatusNum = " (T.是否删除 is null or T.是否删除 <> 1)";
            // The report range applies only when both ends are given. A string that fails TryParse
            // leaves DateTime.MinValue. The end is moved one day forward for an exclusive bound,
            // e.g. from D to E keeps D ≤ 上报时间 < E+1. DateTime.ToString() uses the server's current
            // culture format.
            if (!string.IsNullOrWhiteSpace(reportDateFrom) && !string.IsNullOrWhiteSpace(reportDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(reportDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(reportDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                wheStatusNum += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            if (!string.IsNullOrWhiteSpace(reportType))
            {
                wheStatusNum += string.Format(" and T.报漏形式='{0}'", SqlText(reportType));
            }
            // wheNow is added to the ON clause of the caseJoin join and wheP to the ON clause of
            // the node join. Both are inner joins, so these conditions filter rows just as WHERE
            // conditions would.
            string wheNow = "", wheP = "";

            #region 竣工日期&在办状态查询条件设置
            // A completion-date range also requires 是否结束 = 1, so unfinished cases drop out
            // whenever this range is set.
            if (!string.IsNullOrWhiteSpace(finishDateFrom) && !string.IsNullOrWhiteSpace(finishDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(finishDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(finishDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                wheNow += string.Format(" and caseJoin.是否结束 = 1 and caseJoin.结束时间 >= '{0}' and caseJoin.结束时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            // Only "进行中" (not finished) and "已完成" (finished) are recognised. Any other caseStatus
            // value adds nothing.
            if (!string.IsNullOrWhiteSpace(caseStatus))
            {
                if (caseStatus.Equals("进行中"))
                {
                    wheNow += " and caseJoin.是否结束 != 1";
                }
                else if (caseStatus.Equals("已完成"))
                {
                    wheNow += " and caseJoin.是否结束 = 1";
                }
            }
            // "已结束" selects finished cases. Any other value is treated as a node name and requires
            // an unfinished case currently at that node.
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                if (caseState == "已结束")
                {
                    wheNow += " and caseJoin.是否结束 = 1";
                }
                else
                {
                    wheNow += " and caseJoin.是否结束 = 0 ";
                    wheP += " and node.节点名称='" + SqlText(caseState) + "'";
                }
            }
            #endregion

            #region 填表时间 签证时间 检漏单位 维修类型 漏水原因 管径 管材 漏水区域 配属队伍

            // wheAddOn is added to the ON clause of the inner join to 暗漏维修工单表, so it filters on
            // work-order columns.
            string wheAddOn = "";
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(fillDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(fillDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                wheAddOn += string.Format(" and caseTable.填表日期 >= '{0}' and caseTable.填表日期 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            if (!string.IsNullOrWhiteSpace(visaDateFrom) && !string.IsNullOrWhiteSpace(visaDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(visaDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(visaDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                wheAddOn += string.Format(" and caseTable.签证通过时间 >= '{0}' and caseTable.签证通过时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }

            //检漏单位
            if (!string.IsNullOrWhiteSpace(leakUnit))
            {
                wheAddOn += string.Format(" and caseTable.检漏单位 = '{0}'", SqlText(leakUnit));
            }

            //维修类型
            if (!string.IsNullOrWhiteSpace(maintenanceType))
            {
                wheAddOn += string.Format(" and caseTable.维修类别 = '{0}'", SqlText(maintenanceType));
            }

            //漏水原因
            if (!string.IsNullOrWhiteSpace(leakageReason))
            {
                wheAddOn += string.Format(" and caseTable.漏水原因 = '{0}'", SqlText(leakageReason));
            }

            //管径
            if (!string.IsNullOrWhiteSpace(pipeDiameterMin) && !string.IsNullOrWhiteSpace(pipeDiameterMax))
            {
                wheAddOn += string.Format(" and caseTable. 管道口径 >= {0} and caseTable.管道口径 <= {1}", SqlNumber(pipeDiameterMin), SqlNumber(pipeDiameterMax));
            }

            //管材
            if (!string.IsNullOrWhiteSpace(material))
            {
                wheAddOn += string.Format(" and caseTable.管材 = '{0}'", SqlText(material));
            }
            //漏水区域
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheAddOn += string.Format(" and caseTable.漏水区域 = '{0}'", SqlText(leakageArea));
            }

            //配属队伍
            if (!string.IsNullOrWhiteSpace(attachmentTeam))
            {
                wheAddOn += string.Format(" and caseTable.配属队伍 = '{0}'", SqlText(attachmentTeam));
            }

            //过滤条件
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is escaped but not trimmed. It matches as a substring in any of the
                // four columns.
                wheAddOn += string.Format(" and (caseTable.工单编号 like '%{0}%' or caseTable.定点编号 like '%{0}%' or caseTable.漏水地址 like '%{0}%' or caseTable.事件编号 like '%{0}%')", SqlText(eventInfo));
            }
            #endregion

            // Format slots: {0} is the event union, {1} the outer WHERE body, {2} extra caseJoin
            // conditions, {3} extra node conditions and {4} extra work-order conditions. caseJoin
            // is fixed to event 暗漏维修上报 and excludes 是否结束 = 2. The configuration tables are
            // left-joined, so missing configuration gives NULL columns instead of dropping the
            // case.
            sql = string.Format(@"
            select T.*,caseTable.工单编号,caseTable.定点编号,caseTable.检漏单位,caseTable.上报类型,caseTable.漏水地址,caseTable.情况说明,
            caseTable.现场回复说明,caseTable.管道口径,caseTable.管材,caseTable.处理结果,caseTable.填表日期,caseTable.签证通过时间,
            caseTable.维修类别,caseTable.漏水原因,caseTable.漏水量,caseTable.漏水区域,caseTable.配属队伍,caseTable.坐标位置 as 漏水管段,
            eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseJoin.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on caseJoin.事件名称='暗漏维修上报' and  T.事件编号 = caseJoin.事件编号 and caseJoin.是否结束 <> 2 {2}
            join 暗漏维修工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号 {4}
            join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号           
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID {3}
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            left join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            left join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            left join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称 
            where {1}", sql, wheStatusNum, wheNow, wheP, wheAddOn);
            // The DISTINCT wrapper removes duplicate rows from the joins. It also gives one outer
            // SELECT that the count, paging and export wrappers can enclose.
            sql = string.Format("select distinct mainTable.* from ({0}) mainTable ", sql);
            return sql;
        }

        /// <summary>
        /// 暗漏维修工作字字段，工作字列表基于工单
        /// </summary>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <param name="businessType"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public string GetWaterLeakCaseWorkListSql(string reportDateFrom, string reportDateTo,
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo, string caseStatus,
            string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material,
            string leakageArea, string attachmentTeam, string eventInfo, string businessType = "维修事件上报", string eventType = "暗漏维修上报")
        {
            // Builds the same event union as GetWaterLeakCaseListSql, except that each branch is
            // limited to its own 事件名称. The current step comes from LANDFLOWGLOB ranked per case.
            // All filters apply by column name on the outer DISTINCT result, not inside the joins.
            string errMsg = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Comma-separated lists give quoted IN lists, as in the case-list builder.
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            DataTable eventConfigList = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventConfigList == null || eventConfigList.Rows.Count == 0)
            {
                return "";
            }
            //找出最大的摘要字段数
            int lengthMaxSum = 0;
            foreach (DataRow item in eventConfigList.Rows)
            {
                // The 摘要 column count is the widest configuration, so every union branch has
                // matching columns.
                lengthMaxSum = Math.Max(item["摘要字段"].ToString().Split(',').Length, lengthMaxSum);
            }
            //Union所有案件，规范化字段，不可用reportEvent
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,报漏形式";
            List<string> tableToAddDeleteColumn = new List<string>();
            for (int i = 0; i < eventConfigList.Rows.Count; i++)
            {
                DataRow item = eventConfigList.Rows[i];
                string[] configItemFieldArr = item["摘要字段"].ToString().Split(',');
                for (int j = 0; j < lengthMaxSum; j++)
                {
                    if (configItemFieldArr.Length <= j || configItemFieldArr[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql += ", cast(" + configItemFieldArr[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableToAddDeleteColumn.Add(item["事件主表"].ToString());
                }
                // Each branch reads only rows whose 事件名称 equals that configuration's event name,
                // so tables shared by several events do not repeat rows under the wrong name.
                sql += " from " + item["事件主表"].ToString()  + " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                if (i + 1 >= eventConfigList.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,报漏形式";
            }
            if (tableToAddDeleteColumn.Count > 0)
            {
                // As in the case-list builder, tables without 是否删除 are passed to InsertColumn
                // before the SQL runs.
                DatabaseHelper.Instance.InsertColumn(tableToAddDeleteColumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            #region 竣工日期&在办状态查询条件设置
            // The inner Row_Number numbers LANDFLOWGLOB rows per 案件编号 by ID0 in descending order,
            // and b = 1 keeps the highest ID0 per case. Only rows of 案件名称 '暗漏维修流程' count, and only
            // when 已办事件 is set with 历史标志 1, or is NULL with 历史标志 0. The configuration joins here
            // are inner joins, so cases without configuration are dropped.
            sql = string.Format(@"
            select T.*,caseTable.工单编号,caseTable.定点编号,caseTable.检漏单位,caseTable.上报类型,caseTable.漏水地址,caseTable.情况说明,
            caseTable.现场回复说明,caseTable.管道口径,caseTable.管材,caseTable.处理结果,caseTable.填表日期,caseTable.签证通过时间,
            caseTable.维修类别,caseTable.漏水原因,caseTable.漏水量,caseTable.漏水区域,caseTable.配属队伍,caseTable.坐标位置 as 漏水管段,
            eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 and caseJoin.是否结束 <> 2
            join 暗漏维修工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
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
			FROM  LANDFLOWGLOB landEx where 案件名称 = '暗漏维修流程' and ((已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 ))
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            // DISTINCT runs before any filter, and the WHERE below filters the distinct rows
            // through the alias mainTable.
            sql = string.Format("select distinct mainTable.* from ({0}) mainTable ", sql);

            #endregion
            // "where 1=1" lets every optional condition below start with " and ".
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(reportDateFrom) && !string.IsNullOrWhiteSpace(reportDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(reportDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(reportDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                // Same range rule as the case list: both ends required, the end moved forward one
                // day and made exclusive, and values formatted with the current culture.
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            if (!string.IsNullOrWhiteSpace(finishDateFrom) && !string.IsNullOrWhiteSpace(finishDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(finishDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(finishDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                sql += string.Format(" and 结束时间 >= '{0}' and 结束时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(fillDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(fillDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                sql += string.Format(" and 填表日期 >= '{0}' and 填表日期 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }
            if (!string.IsNullOrWhiteSpace(visaDateFrom) && !string.IsNullOrWhiteSpace(visaDateTo))
            {
                DateTime tempD;
                DateTime.TryParse(visaDateFrom, out tempD);
                DateTime tempD1;
                DateTime.TryParse(visaDateTo, out tempD1);
                tempD1 = tempD1.AddDays(1);
                sql += string.Format(" and 签证通过时间 >= '{0}' and 签证通过时间 < '{1}' ", tempD.ToString(), tempD1.ToString());
            }

            #region 在办状态查询条件设置
            if (!string.IsNullOrWhiteSpace(caseStatus))
            {
                if (caseStatus.Equals("进行中"))
                {
                    sql += " and 是否结束 != 1";
                }
                else if (caseStatus.Equals("已完成"))//竣工日期
                {
                    sql += " and 是否结束 = 1";
                }
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Unlike the case-list builder, caseState is always a node-name match here. "已结束"
                // gets no special handling.
                sql += string.Format(" and 节点名称='{0}'", SqlText(caseState));
            }

            //检漏单位
            if (!string.IsNullOrWhiteSpace(leakUnit))
            {
                sql += string.Format(" and 检漏单位 = '{0}'", SqlText(leakUnit));
            }

            //上报类型
            if (!string.IsNullOrWhiteSpace(reportType))
            {
                sql += string.Format(" and 报漏形式='{0}'", SqlText(reportType));
            }


            //维修类型
            if (!string.IsNullOrWhiteSpace(maintenanceType))
            {
                sql += string.Format(" and 维修类别 = '{0}'", SqlText(maintenanceType));
            }

            //漏水原因
            if (!string.IsNullOrWhiteSpace(leakageReason))
            {
                sql += string.Format(" and 漏水原因 = '{0}'", SqlText(leakageReason));
            }

            //管径
            if (!string.IsNullOrWhiteSpace(pipeDiameterMin) && !string.IsNullOrWhiteSpace(pipeDiameterMax))
            {
                // Both bounds are required. Each goes through SqlNumber, so a non-numeric bound
                // becomes NULL and no rows match.
                sql += string.Format(" and 管道口径 >= {0} and 管道口径 <= {1}", SqlNumber(pipeDiameterMin), SqlNumber(pipeDiameterMax));
            }

            //管材
            if (!string.IsNullOrWhiteSpace(material))
            {
                sql += string.Format(" and 管材 = '{0}'", SqlText(material));
            }
            //漏水区域
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                sql += string.Format(" and 漏水区域 = '{0}'", SqlText(leakageArea));
            }

            //配属队伍
            if (!string.IsNullOrWhiteSpace(attachmentTeam))
            {
                sql += string.Format(" and 配属队伍 = '{0}'", SqlText(attachmentTeam));
            }

            //过滤条件
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (工单编号 like '%{0}%' or 定点编号 like '%{0}%' or 漏水地址 like '%{0}%' or 事件编号 like '%{0}%')", SqlText(eventInfo));
            }

            #endregion

            // The last condition drops deleted rows from the union, again treating a NULL 是否删除 as
            // not deleted.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 导出暗漏维修工单列表
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportWaterLeakCaseListInfo(string sortFields, string direction, string reportDateFrom, string reportDateTo,
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo, 
            string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin, 
            string pipeDiameterMax, string material,
            string leakageArea, string attachmentTeam, string eventInfo, out string statusCode, out string errMsg)
        {
            // statusCode and errMsg end up as set by Export2Excel, which overwrites any earlier
            // values.
            statusCode = "";
            errMsg = "";
            List<string> urls = new List<string>();
            // Uses the same case-list SQL as the paged list, fixed to 维修事件上报 and 暗漏维修上报.
            string sql = GetWaterLeakCaseListSql(reportDateFrom, reportDateTo,
                    finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus,
                    caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin, pipeDiameterMax, material,
                    leakageArea, attachmentTeam, eventInfo, "维修事件上报", "暗漏维修上报");

            // sortFields and direction are checked together, so direction must also consist of
            // word characters, e.g. "上报时间" with "desc". Sorting numbers rows with row_number()
            // into the extra column r. With no sort or direction, the DISTINCT query is used
            // unchanged.
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction) && IsSafeSortField(sortFields + " " + direction))
            {
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // The export table has its own column set. 序号 is a 1-based running number, and 工单状态 is
            // filled from the node name.
            DataTable tempDt = new DataTable();
            tempDt.Columns.Add("序号");
            tempDt.Columns.Add("工单编号");
            tempDt.Columns.Add("工单状态");
            tempDt.Columns.Add("定点编号");
            tempDt.Columns.Add("检漏单位");
            tempDt.Columns.Add("漏水地址");
            tempDt.Columns.Add("漏水区域");
            tempDt.Columns.Add("报漏形式");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow tempDr = tempDt.NewRow();
                tempDr["序号"] = (i + 1).ToString();
                tempDr["工单编号"] = dt.Rows[i]["工单编号"];
                tempDr["工单状态"] = dt.Rows[i]["节点名称"];
                tempDr["定点编号"] = dt.Rows[i]["定点编号"];
                tempDr["检漏单位"] = dt.Rows[i]["检漏单位"];
                tempDr["漏水地址"] = dt.Rows[i]["漏水地址"];
                tempDr["漏水区域"] = dt.Rows[i]["漏水区域"];
                tempDr["报漏形式"] = dt.Rows[i]["报漏形式"];
                tempDt.Rows.Add(tempDr);
            }
            // Export2Excel gets the table and a title, and its returned URL becomes the only list
            // item.
            string addUrl = Robot.ExportOper.Export2Excel(tempDt, "暗漏维修工单列表", out statusCode, out errMsg, null);
            urls.Add(addUrl);
            return urls;
        }

        /// <summary>
        /// 导出暗漏维修工作单字段，依托于工力列表方法
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="visaDateFrom"></param>
        /// <param name="visaDateTo"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportWaterLeakWorkSheetListInfo(string sortFields, string direction, string reportDateFrom, string reportDateTo,
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo,
            string caseStatus, string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin,
            string pipeDiameterMax, string material,
            string leakageArea, string attachmentTeam, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> urls = new List<string>();
            // Reuses the case-list SQL with the same fixed business type and event name, so this
            // export and the list apply the same filters.
            string sql = GetWaterLeakCaseListSql(reportDateFrom, reportDateTo,
                    finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus,
                    caseState, leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin, pipeDiameterMax, material,
                    leakageArea, attachmentTeam, eventInfo, "维修事件上报", "暗漏维修上报");

            // Same combined sort check and row_number wrapper as the case-list export.
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction) && IsSafeSortField(sortFields + " " + direction))
            {
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Has more columns than the list export. 完成时间, 填单时间, 签证时间 and 管径 are filled from 结束时间,
            // 填表日期, 签证通过时间 and 管道口径.
            DataTable tempDt = new DataTable();

            tempDt.Columns.Add("序号");
            tempDt.Columns.Add("工单编号");
            tempDt.Columns.Add("工单状态");
            tempDt.Columns.Add("定点编号");
            tempDt.Columns.Add("检漏单位");
            tempDt.Columns.Add("漏水地址");
            tempDt.Columns.Add("报漏形式");
            tempDt.Columns.Add("维修类别");
            tempDt.Columns.Add("漏水原因");
            tempDt.Columns.Add("上报时间");
            tempDt.Columns.Add("完成时间");
            tempDt.Columns.Add("填单时间");
            tempDt.Columns.Add("签证时间");
            tempDt.Columns.Add("管径");
            tempDt.Columns.Add("管材");
            tempDt.Columns.Add("上报区域");
            tempDt.Columns.Add("漏水区域");
            tempDt.Columns.Add("漏水量");
            tempDt.Columns.Add("配属队伍");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow tempDr = tempDt.NewRow();
                tempDr["序号"] = (i + 1).ToString();
                tempDr["工单编号"] = dt.Rows[i]["工单编号"];
                tempDr["工单状态"] = dt.Rows[i]["节点名称"];
                tempDr["定点编号"] = dt.Rows[i]["定点编号"];
                tempDr["检漏单位"] = dt.Rows[i]["检漏单位"];
                tempDr["漏水地址"] = dt.Rows[i]["漏水地址"];
                tempDr["报漏形式"] = dt.Rows[i]["报漏形式"];
                tempDr["维修类别"] = dt.Rows[i]["维修类别"];
                tempDr["漏水原因"] = dt.Rows[i]["漏水原因"];
                tempDr["上报时间"] = dt.Rows[i]["上报时间"];
                tempDr["完成时间"] = dt.Rows[i]["结束时间"];
                tempDr["填单时间"] = dt.Rows[i]["填表日期"];
                tempDr["签证时间"] = dt.Rows[i]["签证通过时间"];
                tempDr["管径"] = dt.Rows[i]["管道口径"];
                tempDr["管材"] = dt.Rows[i]["管材"];
                tempDr["漏水区域"] = dt.Rows[i]["漏水区域"];
                tempDr["漏水量"] = dt.Rows[i]["漏水量"];
                tempDr["配属队伍"] = dt.Rows[i]["配属队伍"];
                tempDt.Rows.Add(tempDr);
            }
            // The title given to Export2Excel separates this worksheet export from the case-list
            // export.
            string addUrl = Robot.ExportOper.Export2Excel(tempDt, "暗漏维修工作单列表", out statusCode, out errMsg, null);
            urls.Add(addUrl);
            return urls;
        }

        /// <summary>
        /// 获取工单列表各种状态的数量
        /// </summary>
        /// <param name="reportDateFrom"></param>
        /// <param name="reportDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="caseStatus"></param>
        /// <param name="caseState"></param>
        /// <param name="leakUnit"></param>
        /// <param name="reportType"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="leakageReason"></param>
        /// <param name="pipeDiameterMin"></param>
        /// <param name="pipeDiameterMax"></param>
        /// <param name="material"></param>
        /// <param name="leakageArea"></param>
        /// <param name="attachmentTeam"></param>
        /// <param name="eventInfo"></param>
        /// <param name="isWork"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TelnoDex.EventItemState> GetWaterLeakCaseListStateNum(string reportDateFrom, string reportDateTo,
            string finishDateFrom, string finishDateTo, string visaDateFrom, string visaDateTo, string fillDateFrom, string fillDateTo, string caseStatus,
            string caseState, string leakUnit, string reportType, string maintenanceType, string leakageReason, string pipeDiameterMin, string pipeDiameterMax, string material,
            string leakageArea, string attachmentTeam, string eventInfo, string isWork, out string statusCode, out string errMsg)
        {
            // Status 1004 with a null return when no state counts come back. Otherwise "0000".
            statusCode = "0000";
            errMsg = "";
            // caseState is passed as "" so the SQL keeps cases at every node, and each node can
            // then be counted separately.
            string sql = GetWaterLeakCaseListSql(reportDateFrom, reportDateTo,
                   finishDateFrom, finishDateTo, visaDateFrom, visaDateTo, fillDateFrom, fillDateTo, caseStatus,
                   "", leakUnit, reportType, maintenanceType, leakageReason, pipeDiameterMin, pipeDiameterMax, material,
                   leakageArea, attachmentTeam, eventInfo, "维修事件上报", "暗漏维修上报");
            List<TelnoDex.EventItemState> tempRes = GetStateNumBySql(sql, caseState);
            if (tempRes == null || tempRes.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return tempRes;
        }

        /// <summary>
        /// 返回各种活动节点事件
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="caseState"></param>
        /// <returns></returns>
        public static List<TelnoDex.EventItemState> GetStateNumBySql(string sql, string caseState = "")
        {
            // Loads the whole result into memory once and counts each state with DataTable.Select.
            // No further SQL runs per state.
            List<TelnoDex.EventItemState> eisL = new List<TelnoDex.EventItemState>();

            int eventNumSum = 0;
            // Twelve fixed states: eleven node names plus "已结束". Cases at any other node are not
            // counted in any state.
            string[] activeNameArr = new string[] { "事件审核", "派单", "接单", "接单鉴定", "维修回复", "协调回复", "维修现场回复", "回复", "审核", "填写工作单", "签证", "已结束" };
            Dictionary<string, int> eisDic = new Dictionary<string, int>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (string item in activeNameArr)
            {
                string whe = "";
                if ("已结束" == item)
                {
                    whe += " 是否结束=1";
                }
                else
                {
                    // Node states count only unfinished cases at that node, and "已结束" counts
                    // finished cases regardless of node. Example: rows (派单,0), (派单,0), (签证,1) give
                    // 派单 2, 签证 0, 已结束 1 and 全部 3.
                    whe = " 节点名称='" + item + "' and 是否结束=0";
                }
                int sum = dt.Select(whe).Length;
                // 全部 is the sum of the twelve listed states, not the total row count of the table.
                eventNumSum += sum;
                eisDic.Add(item, sum);
            }
            eisDic.Add("全部", eventNumSum);

            foreach (var item in eisDic)
            {
                TelnoDex.EventItemState eis = new TelnoDex.EventItemState();
                eis.Status = item.Key;
                eis.Num = item.Value;
                eisL.Add(eis);
            }
            return eisL;
        }

        /// <summary>
        /// 请求暗漏工单工作单明细信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetWaterLeakWorkSheetDetailInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> all = new List<string>();
            string sql = @" select t.* from 暗漏维修工单表 t
                              where 1=1 and (t.是否删除 is null or t.是否删除 <> 1) ";

            #region 拼接查询条件
            // An empty caseNo adds no filter, so every non-deleted work order is serialised.
            if (!string.IsNullOrEmpty(caseNo))
            {
                sql += string.Format(" and t.工单编号 = '{0}'", SqlText(caseNo));
            }
            #endregion
            DataTable queryRes = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure, the list holds a single "" and the status is 1006, instead of a null
            // return.
            if (queryRes == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                all.Add("");
                return all;
            }
            // A ToJson result of "]" is treated as no data, and the list stays empty. Otherwise
            // the JSON becomes the only item.
            string json = Robot.ConvertToJson.ToJson(queryRes);
            if (json == "]")
            {
                json = "";
            }
            else
            {
                all.Add(json);
            }
            return all;
        }

        /// <summary>
        /// Returns a one-element list whose object holds a row per leak-detection unit (检漏单位) plus
        /// column totals. Throws instead of setting a status on a database error.
        /// </summary>
        public List<EventOrderStatisticSumInfo> GetEventOrderStatisticReport(string dateFrom, string dateTo, string leakageArea, string leakageUnit, out string statusCode, out string errMsg)
        {
            List<EventOrderStatisticSumInfo> res = new List<EventOrderStatisticSumInfo>();

            statusCode = "0000";
            // Current-step base query for the node counts: events joined to flow state, the work
            // order and the latest LANDFLOWGLOB row per case, limited to non-deleted events with a
            // non-blank unit and unfinished flows. It is embedded as subquery T in each node
            // count.
            string sql = @" select a.上报时间,a.漏水地址,c.检漏单位,c.漏水区域,node.节点名称 from 暗漏维修事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                                join 暗漏维修工单表 c on b.工单编号 = c.工单编号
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
                                ) t21 where b=1) landNow on b.工单编号 = landNow.案件编号 
                                join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and b.流程名称 = caseInfo.流程名称
                                join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                                left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                                join 工单事件配置表 eventConfig on eventConfig.事件名称 =  b.事件名称
                                join 工单流程节点配置表 nodeConfig on  b.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                                join 工单流程配置表 flowConfig on  b.流程名称 = flowConfig.流程名称
                                where (a.是否删除 !=1 or a.是否删除 is null) and (c.检漏单位 is not null and c.检漏单位 != '') and 是否结束 !=1";
            // t1 lists the distinct non-blank units from the work orders. t2–t6 count events by
            // 事件状态 and t7–t15 count current cases by node. Each is a grouped subquery left-joined
            // on 检漏单位, and each repeats the same three optional filters.
            string wheLast = @"select t1.检漏单位, t2.事件总数, t3.无效数, t4.待处理, t5.处理中, t6.已关闭, t7.管网所派单, t8.接单鉴定, t9.维修回复, t10.协调回复,
                           t11.维修现场回复, t12.回复, t13.审核, t14.填写工作单, t15.签证 from 
                          (select distinct 检漏单位 from 暗漏维修工单表 where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '')) t1
                          left join (select 检漏单位,count(*) as 事件总数 from 暗漏维修事件表 where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '')";
            // Both dates are compared as given, inclusive at both ends, with no day added. A
            // date-only dateTo therefore ends at the start of that day.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                // Outer commas are trimmed before splitting, e.g. ",a,b," becomes "漏水地址 in
                // ('a','b')". This parameter is matched against 漏水地址.
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                // leakageUnit works the same way: a comma list becomes a quoted IN list on 检漏单位.
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //1
            wheLast += @" group by 检漏单位) t2 on t1.检漏单位 = t2.检漏单位 left join (select 检漏单位,count(*) as 无效数 from 暗漏维修事件表
                      where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '') and 事件状态 = '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //2
            wheLast += @" group by 检漏单位) t3 on t1.检漏单位 = t3.检漏单位 left join (select 检漏单位,count(*) as 待处理 from 暗漏维修事件表
                      where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '') and 事件状态 = '待处理'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //3
            wheLast += @" group by 检漏单位) t4 on t1.检漏单位 = t4.检漏单位 left join (select 检漏单位,count(*) as 处理中 from 暗漏维修事件表
                      where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '') and 事件状态 = '处理中'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //4
            wheLast += @" group by 检漏单位) t5 on t1.检漏单位 = t5.检漏单位 left join (select 检漏单位,count(*) as 已关闭 from 暗漏维修事件表
                      where (是否删除 !=1 or 是否删除 is null) and (检漏单位 is not null and 检漏单位 != '') and 事件状态 = '已处理'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //5
            wheLast += string.Format(@" group by 检漏单位) t6 on t1.检漏单位 = t6.检漏单位 left join (select 检漏单位,count(*) as 管网所派单 from ({0}) T 
                                    where 节点名称 = '派单'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //6
            wheLast += string.Format(@" group by 检漏单位) t7 on t1.检漏单位 = t7.检漏单位 left join (select 检漏单位,count(*) as 接单鉴定 from ({0}) T 
                                    where 节点名称 = '接单鉴定'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //7
            wheLast += string.Format(@" group by 检漏单位) t8 on t1.检漏单位 = t8.检漏单位 left join (select 检漏单位,count(*) as 维修回复 from ({0}) T 
                                    where 节点名称 = '维修回复'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //8
            wheLast += string.Format(@" group by 检漏单位) t9 on t1.检漏单位 = t9.检漏单位 left join (select 检漏单位,count(*) as 协调回复 from ({0}) T 
                                    where 节点名称 = '协调回复'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //9
            wheLast += string.Format(@" group by 检漏单位) t10 on t1.检漏单位 = t10.检漏单位 left join (select 检漏单位,count(*) as 维修现场回复 from ({0}) T 
                                    where 节点名称 = '维修现场回复'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //10
            wheLast += string.Format(@" group by 检漏单位) t11 on t1.检漏单位 = t11.检漏单位 left join (select 检漏单位,count(*) as 回复 from ({0}) T 
                                    where 节点名称 = '回复'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //11
            wheLast += string.Format(@" group by 检漏单位) t12 on t1.检漏单位 = t12.检漏单位 left join (select 检漏单位,count(*) as 审核 from ({0}) T 
                                    where 节点名称 = '审核'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //12
            wheLast += string.Format(@" group by 检漏单位) t13 on t1.检漏单位 = t13.检漏单位 left join (select 检漏单位,count(*) as 填写工作单 from ({0}) T 
                                    where 节点名称 = '填写工作单'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //13
            wheLast += string.Format(@" group by 检漏单位) t14 on t1.检漏单位 = t14.检漏单位 left join (select 检漏单位,count(*) as 签证 from ({0}) T 
                                    where 节点名称 = '签证'", sql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                wheLast += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                wheLast += string.Format(" and 漏水地址 in ({0})", string.Join(",", leakageArea.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(leakageUnit))
            {
                wheLast += string.Format(" and 检漏单位 in ({0})", string.Join(",", leakageUnit.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //14
            wheLast += @" group by 检漏单位) t15 on t1.检漏单位 = t15.检漏单位
                     where 事件总数 is not null or 无效数 is not null or 待处理 is not null or 处理中 is not null or 已关闭 is not null or 管网所派单 is not null 
                     or 接单鉴定 is not null or 维修回复 is not null or 协调回复 is not null or 维修现场回复 is not null or 回复 is not null or 审核 is not null
                     or 填写工作单 is not null or 签证 is not null";

            DataTable dt = new DataTable();
            dt = DatabaseHelper.Instance.ExecuteDataTable(wheLast, out errMsg);
            // A failed query raises a plain Exception, so statusCode stays "0000" only on success.
            if (dt == null || errMsg != "")
                throw new Exception();

            EventOrderStatisticSumInfo esoS = new EventOrderStatisticSumInfo();
            int eventTotalNumSum = 0, invalidUsefulNumSum = 0, pendingTreatmentSum = 0, dealWithNumSum = 0, closedNumSum = 0, managendDispatchedSum = 0,
                repairConfirmSum = 0, repairReplySum = 0, coordinateReplySum = 0, repairSiteReplySum = 0, replySum = 0, reviewSum = 0, completeWorkOrderSum = 0, visaSum = 0;

            // Adds each unit's counts into the running totals while building that unit's row, so
            // the totals always match the rows in the returned object.
            foreach (DataRow dr in dt.Rows)
            {
                EventOrderStatisticInfo eosInfo = new EventOrderStatisticInfo();
                eosInfo.leakageUnit = dr["检漏单位"].ToString();
                eosInfo.事件总数 = DBTool.ToInt(dr["事件总数"]);
                eosInfo.无效数 = DBTool.ToInt(dr["无效数"]);
                eosInfo.待处理 = DBTool.ToInt(dr["待处理"]);
                eosInfo.处理中 = DBTool.ToInt(dr["处理中"]);
                eosInfo.已关闭 = DBTool.ToInt(dr["已关闭"]);
                eosInfo.管网所派单 = DBTool.ToInt(dr["管网所派单"]);
                eosInfo.接单鉴定 = DBTool.ToInt(dr["接单鉴定"]);
                eosInfo.维修回复 = DBTool.ToInt(dr["维修回复"]);
                eosInfo.协调回复 = DBTool.ToInt(dr["协调回复"]);
                eosInfo.维修现场回复 = DBTool.ToInt(dr["维修现场回复"]);
                eosInfo.回复 = DBTool.ToInt(dr["回复"]);
                eosInfo.审核 = DBTool.ToInt(dr["审核"]);
                eosInfo.填写工作单 = DBTool.ToInt(dr["填写工作单"]);
                eosInfo.签证 = DBTool.ToInt(dr["签证"]);
                eventTotalNumSum = eventTotalNumSum + eosInfo.事件总数;
                invalidUsefulNumSum = invalidUsefulNumSum + eosInfo.无效数;
                pendingTreatmentSum = pendingTreatmentSum + eosInfo.待处理;
                dealWithNumSum = dealWithNumSum + eosInfo.处理中;
                closedNumSum = closedNumSum + eosInfo.已关闭;
                managendDispatchedSum = managendDispatchedSum + eosInfo.管网所派单;
                repairConfirmSum = repairConfirmSum + eosInfo.接单鉴定;
                repairReplySum = repairReplySum + eosInfo.维修回复;
                coordinateReplySum = coordinateReplySum + eosInfo.协调回复;
                repairSiteReplySum = repairSiteReplySum + eosInfo.维修现场回复;
                replySum = replySum + eosInfo.回复;
                reviewSum = reviewSum + eosInfo.审核;
                completeWorkOrderSum = completeWorkOrderSum + eosInfo.填写工作单;
                visaSum = visaSum + eosInfo.签证;
                esoS.info.Add(eosInfo);
            }

            esoS.事件总数合计 = eventTotalNumSum;
            esoS.无效数合计 = invalidUsefulNumSum;
            esoS.待处理合计 = pendingTreatmentSum;
            esoS.处理中合计 = dealWithNumSum;
            esoS.已关闭合计 = closedNumSum;
            esoS.管网所派单合计 = managendDispatchedSum;
            esoS.接单鉴定合计 = repairConfirmSum;
            esoS.维修回复合计 = repairReplySum;
            esoS.协调回复合计 = coordinateReplySum;
            esoS.维修现场回复合计 = repairSiteReplySum;
            esoS.回复合计 = replySum;
            esoS.审核合计 = reviewSum;
            esoS.填写工作单合计 = completeWorkOrderSum;
            esoS.签证合计 = visaSum;

            // The list always holds exactly one summary object when the method returns normally.
            res.Add(esoS);
            return res;
        }

        public List<string> GetEventOrderStatisticReportExportUrl(string dateFrom, string dateTo, string leakageArea, string leakageUnit, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> urls = new List<string>();
            // The report either returns a one-element list or throws, so reading index 0 below
            // depends on that contract.
            List<EventOrderStatisticSumInfo> EventOrderStatisticReport = this.GetEventOrderStatisticReport(dateFrom, dateTo, leakageArea, leakageUnit, out statusCode, out errMsg);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("检漏单位");
            dt.Columns.Add("事件总数");
            dt.Columns.Add("无效数");
            dt.Columns.Add("待处理");
            dt.Columns.Add("处理中");
            dt.Columns.Add("已关闭");
            dt.Columns.Add("管网所派单");
            dt.Columns.Add("接单鉴定");
            dt.Columns.Add("维修回复");
            dt.Columns.Add("协调回复");
            dt.Columns.Add("维修现场回复");
            dt.Columns.Add("回复");
            dt.Columns.Add("审核");
            dt.Columns.Add("填写工作单");
            dt.Columns.Add("签证");

            // Builds one export row per unit with a 1-based 序号, in the order of the report.
            for (int i = 0; i < EventOrderStatisticReport[0].info.Count; i++)
            {
                DataRow tempDr = dt.NewRow();
                tempDr["序号"] = (i + 1).ToString();
                tempDr["检漏单位"] = EventOrderStatisticReport[0].info[i].leakageUnit;
                tempDr["事件总数"] = EventOrderStatisticReport[0].info[i].事件总数;
                tempDr["无效数"] = EventOrderStatisticReport[0].info[i].无效数;
                tempDr["待处理"] = EventOrderStatisticReport[0].info[i].待处理;
                tempDr["处理中"] = EventOrderStatisticReport[0].info[i].处理中;
                tempDr["已关闭"] = EventOrderStatisticReport[0].info[i].已关闭;
                tempDr["管网所派单"] = EventOrderStatisticReport[0].info[i].管网所派单;
                tempDr["接单鉴定"] = EventOrderStatisticReport[0].info[i].接单鉴定;
                tempDr["维修回复"] = EventOrderStatisticReport[0].info[i].维修回复;
                tempDr["协调回复"] = EventOrderStatisticReport[0].info[i].协调回复;
                tempDr["维修现场回复"] = EventOrderStatisticReport[0].info[i].维修现场回复;
                tempDr["回复"] = EventOrderStatisticReport[0].info[i].回复;
                tempDr["审核"] = EventOrderStatisticReport[0].info[i].审核;
                tempDr["填写工作单"] = EventOrderStatisticReport[0].info[i].填写工作单;
                tempDr["签证"] = EventOrderStatisticReport[0].info[i].签证;
                dt.Rows.Add(tempDr);
            }
            // A final row with an empty 序号 and unit "合计" carries the column totals.
            DataRow tempDr1 = dt.NewRow();
            tempDr1["序号"] = "";
            tempDr1["检漏单位"] = "合计";
            tempDr1["事件总数"] = EventOrderStatisticReport[0].事件总数合计;
            tempDr1["无效数"] = EventOrderStatisticReport[0].无效数合计;
            tempDr1["待处理"] = EventOrderStatisticReport[0].待处理合计;
            tempDr1["处理中"] = EventOrderStatisticReport[0].处理中合计;
            tempDr1["已关闭"] = EventOrderStatisticReport[0].已关闭合计;
            tempDr1["管网所派单"] = EventOrderStatisticReport[0].管网所派单合计;
            tempDr1["接单鉴定"] = EventOrderStatisticReport[0].接单鉴定合计;
            tempDr1["维修回复"] = EventOrderStatisticReport[0].维修回复合计;
            tempDr1["协调回复"] = EventOrderStatisticReport[0].协调回复合计;
            tempDr1["维修现场回复"] = EventOrderStatisticReport[0].维修现场回复合计;
            tempDr1["回复"] = EventOrderStatisticReport[0].回复合计;
            tempDr1["审核"] = EventOrderStatisticReport[0].审核合计;
            tempDr1["填写工作单"] = EventOrderStatisticReport[0].填写工作单合计;
            tempDr1["签证"] = EventOrderStatisticReport[0].签证合计;
            dt.Rows.Add(tempDr1);

            // statusCode and errMsg become whatever Export2Excel reports.
            string addUrl = Robot.ExportOper.Export2Excel(dt, "事件工单过程统计报表", out statusCode, out errMsg, null);
            urls.Add(addUrl);
            return urls;
        }

        public List<WaterLeakCaseOverviewInfo> GetEventOrderStatisticDatailInfo(string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit, out string statusCode, out string errMsg)
        {
            List<WaterLeakCaseOverviewInfo> res = new List<WaterLeakCaseOverviewInfo>();

            statusCode = "0000";
            errMsg = "";
            string type = "", eventType = "", unit = "";
            // param must have at least three comma-separated parts in the order type, node and
            // unit. Example: "待处理,,X" gives type 待处理, no node filter and unit X.
            if (!string.IsNullOrWhiteSpace(param))
            {
                type = param.Split(',')[0];
                eventType = param.Split(',')[1];
                unit = param.Split(',')[2];//分别取值
            }
            // Same joins as the report's base query but without the unfinished-flow filter. It is
            // wrapped as T so the filters below can use plain column names.
            string sql = @"select * from (select a.事件编号,a.事件状态,c.工单编号,node.节点名称,c.定点编号,c.检漏单位,c.漏水区域,c.漏水地址,c.情况说明,a.上报时间 from 暗漏维修事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号
                            join 暗漏维修工单表 c on b.工单编号 = c.工单编号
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
                            ) t21 where b=1) landNow on b.工单编号 = landNow.案件编号 
                            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and b.流程名称 = caseInfo.流程名称
                            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                            join 工单事件配置表 eventConfig on eventConfig.事件名称 =  b.事件名称
                            join 工单流程节点配置表 nodeConfig on  b.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                            join 工单流程配置表 flowConfig on  b.流程名称 = flowConfig.流程名称
                            where (a.是否删除 !=1 or a.是否删除 is null) and (c.检漏单位 is not null and c.检漏单位 != '')) T where 1=1 ";
            if (!string.IsNullOrWhiteSpace(type))
            {
                // "总数" adds no status filter. "无效", "待处理" and "处理中" filter by that 事件状态. Any other
                // type maps to '已处理', which matches how the report's 已关闭 column is defined.
                if (type == "总数")
                {
                    sql += " ";
                }
                else if (type == "无效" || type == "待处理" || type == "处理中")
                {
                    sql += " and 事件状态 = '" + type + "'";
                }
                else
                {
                    sql += " and 事件状态 = '已处理'";//总数 不用管特殊情况 已关闭 特殊处理
                }
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // "管网所派单" maps to node '派单', matching the report column with that name. Any other
                // value is treated as a literal node name.
                if (eventType == "管网所派单")
                {
                    sql += " and 节点名称 = '派单'";
                }
                else
                {
                    sql += " and 节点名称 = '" + SqlText(eventType) + "'";
                }
            }
            // The unit filter always applies. An empty unit gives '' and finds nothing, because
            // the base query excludes blank units.
            sql += " and 检漏单位 = '" + SqlText(unit) + "'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Same inclusive date comparison as the report, with the values used as given.
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                // A single leakageArea value is compared with 漏水区域 here, while the report matches
                // a list against 漏水地址.
                sql += " and 漏水区域 = '" + SqlText(leakageArea) + "'";
            }
            DataTable dt = new DataTable();
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception(errMsg);

            foreach (DataRow dr in dt.Rows)
            {
                WaterLeakCaseOverviewInfo caseInfo = new WaterLeakCaseOverviewInfo();
                caseInfo.EventCode = DBTool.ToString(dr["事件编号"]);
                caseInfo.工单编号 = DBTool.ToString(dr["工单编号"]);
                caseInfo.工单状态 = DBTool.ToString(dr["节点名称"]);
                caseInfo.定点编号 = DBTool.ToString(dr["定点编号"]);
                caseInfo.检漏单位 = DBTool.ToString(dr["检漏单位"]);
                caseInfo.漏水地址 = DBTool.ToString(dr["漏水地址"]);
                caseInfo.情况说明 = DBTool.ToString(dr["情况说明"]);
                caseInfo.上报时间 = DBTool.ToDateString(dr["上报时间"]);
                res.Add(caseInfo);
            }
            return res;
        }

        public List<string> GetEventOrderStatisticDatailInfoExportUrl(string param, string dateFrom, string dateTo, string leakageArea, string leakageUnit, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> urls = new List<string>();
            // Any exception from the detail query propagates to the caller, and then no export is
            // produced.
            List<WaterLeakCaseOverviewInfo> EventOrderStatisticReport = this.GetEventOrderStatisticDatailInfo(param, dateFrom, dateTo, leakageArea, leakageUnit, out statusCode, out errMsg);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("事件编号");
            dt.Columns.Add("工单编号");
            dt.Columns.Add("工单状态");
            dt.Columns.Add("定点编号");
            dt.Columns.Add("检漏单位");
            dt.Columns.Add("漏水地址");
            dt.Columns.Add("情况说明");
            dt.Columns.Add("上报时间");
            // One row per detail item, with a 1-based 序号 and the report time already formatted by
            // DBTool.ToDateString.
            for (int i = 0; i < EventOrderStatisticReport.Count; i++)
            {
                DataRow tempDr = dt.NewRow();
                tempDr["序号"] = (i + 1).ToString();
                tempDr["事件编号"] = EventOrderStatisticReport[i].EventCode;
                tempDr["工单编号"] = EventOrderStatisticReport[i].工单编号;
                tempDr["工单状态"] = EventOrderStatisticReport[i].工单状态;
                tempDr["定点编号"] = EventOrderStatisticReport[i].定点编号;
                tempDr["检漏单位"] = EventOrderStatisticReport[i].检漏单位;
                tempDr["漏水地址"] = EventOrderStatisticReport[i].漏水地址;
                tempDr["情况说明"] = EventOrderStatisticReport[i].情况说明;
                tempDr["上报时间"] = EventOrderStatisticReport[i].上报时间;
                dt.Rows.Add(tempDr);
            }
            string addUrl = Robot.ExportOper.Export2Excel(dt, "事件工单过程统计报表详情", out statusCode, out errMsg, null);
            urls.Add(addUrl);
            return urls;
        }

        /// <summary>
        /// 暗漏维修当前用户工作盒
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1"></param>
        /// <param name="dateTo1"></param>
        /// <param name="isReaded"></param>
        /// <param name="isHandback"></param>
        /// <param name="facilityType"></param>
        /// <param name="trainSet"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItem_JN> GetDarkLeakCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
            string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo,
            string dateFrom1, string dateTo1, string isReaded, string isHandback, string facilityType, string trainSet, out int totalNum, out string statusCode, out string errMsg)
        {
            // Forwards to GetCurrentUserDoingBox with nodeName moved to the front and sysType
            // passed last.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, flowName, eventInfo,
                dateFrom, dateTo, dateFrom1, dateTo1, isReaded, isHandback, facilityType, trainSet, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 根据取出当前用户工作盒
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1"></param>
        /// <param name="dateTo1"></param>
        /// <param name="isReaded"></param>
        /// <param name="isHandback"></param>
        /// <param name="facilityType"></param>
        /// <param name="trainSet"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public List<CaseItem_JN> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string dateFrom1, 
            string dateTo1, string isReaded, string isHandback, string facilityType, string trainSet, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            // Returns an empty list when no event configuration matches, null with status 1004
            // when the page query fails, and the mapped cases otherwise.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem_JN> CaseList = new List<CaseItem_JN>();//返回的list

            // An empty string means GetDoingBoxSql found no event configuration, so the method
            // returns an empty list without querying.
            string sql = GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, dateFrom1, dateTo1, nodeName, isHandback, 
                facilityType, trainSet);
            if (string.IsNullOrEmpty(sql))
            {
                return CaseList;
            }

            //是否已读处理
            if (!string.IsNullOrEmpty(isReaded))
            {
                //取日志表里的工单编号&节点名称&操作人名称
                string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // Left-joins this user's history records with 移交方向 0, grouped by case and node.
                // "1" keeps cases already opened at the current node, and "0" keeps unopened ones.
                // Any other non-empty value joins but filters nothing.
                sql = "SELECT T.* FROM (" + sql
                    + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + SqlText(userName)
                    + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                    sql += " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0")
                    sql += " WHERE H.工单编号 IS NULL";
            }

            // 时限记录 counts the case's time-limit records so overtime is queried only when some
            // exist. For 附属设施处理流程, 处理结果 is also pulled from 附属设施工单表 with a scalar subquery.
            if (flowName.Equals("附属设施处理流程"))
            {
                sql = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 ,(select work.处理结果 from 附属设施工单表 work where work.工单编号=T1.案件编号) as 处理结果 from ({0}) T1", sql);
            }
            else
            {
                sql = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);
            }
            //处理条数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            //处理分页
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortField(sortFields))
            {
                // Paging rule as elsewhere: pageSize 10 and pageIndex 4 give start 31 and end 41.
                // totalNum was counted before this wrapper.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            Dictionary<string, List<string>> jsonSummaryDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItem_JN ce = new CaseItem_JN();
                if (flowName.Equals("附属设施处理流程"))
                {
                    ce.DealResult = DBTool.ToString(dr["处理结果"]);
                }
                ce.CaseNo = DBTool.ToString(dr["案件编号"]);
                ce.EventCode = DBTool.ToString(dr["事件编号"]);
                ce.EventName = DBTool.ToString(dr["事件名称"]);
                ce.EventState = DBTool.ToString(dr["事件状态"]);
                ce.Station = DBTool.ToString(dr["处理站点"]);
                ce.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                ce.ReporterName = DBTool.ToString(dr["上报人名称"]);
                ce.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                ce.StepID = DBTool.ToString(dr["ID0"]);
                ce.FlowName = DBTool.ToString(dr["流程名称"]);
                ce.FlowID = DBTool.ToString(dr["流程ID"]);
                ce.ActiveID = DBTool.ToString(dr["活动ID"]);
                ce.XY = DBTool.ToString(dr["坐标位置"]);
                // These columns always exist because GetDoingBoxSql emits either the table's own
                // column or a placeholder.
                ce.GeoPath = System.Convert.ToString(dt.Rows[i]["路径位置"]);
                ce.GeoArea = System.Convert.ToString(dt.Rows[i]["区域位置"]);
                // "-1" is the placeholder GetDoingBoxSql emits when the event table has no such
                // column, and then IsArrive is not set. NULL or empty counts as "0". Only "1"
                // gives 1 and any other value gives 0.
                string isArrive = System.Convert.ToString(dt.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(isArrive))
                {
                    isArrive = "0";
                }
                if (isArrive != "-1")
                {
                    ce.IsArrive = isArrive == "1" ? 1 : 0;
                }
                string isFeekback = System.Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeekback))
                {
                    isFeekback = "0";
                }
                if (isFeekback != "-1")
                {
                    ce.IsFeedback = isFeekback == "1" ? 1 : 0;
                }
                // Takes the first next node from FlowManage for the current activity. A null
                // result gives "0".
                MwFlowNode[] nextNodes = FlowManage.GetNextActives(System.Convert.ToInt64(ce.ActiveID));
                ce.NextNodeID = nextNodes == null ? "0" : nextNodes[0].ID.ToString();
                ce.ActiveName = DBTool.ToString(dr["活动名称"]);
                ce.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                ce.UnderTakeManID = DBTool.ToString(dr["承办人ID"]);
                ce.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                ce.PreUnderTakeMan = DBTool.ToString(dr["前承办人"]);
                ce.Direction = DBTool.ToString(dr["移交方向"]);
                ce.Opinion = DBTool.ToString(dr["承办意见"]);
                ce.BusinessType = DBTool.ToString(dr["业务类型"]);
                // A positive 工单是否反馈 on the flow status sets IsFeedback to 1 even when the event
                // table's own 是否已反馈 gave 0.
                if (DBTool.ToInt(dr["工单是否反馈"]) > 0)
                {
                    ce.IsFeedback = 1;
                }
                ce.NodeType = DBTool.ToString(TelnoDex.FlowMethod.GetFlowNodeType(ce.FlowName, ce.ActiveName));
                List<string> msfn = new List<string>();
                if (!jsonSummaryDic.ContainsKey(ce.EventName))
                {
                    msfn = TelnoDex.EventMethod.GetSummaryFieldName(ce.BusinessType, ce.EventName, "");
                    jsonSummaryDic.Add(ce.EventName, msfn);
                }
                else
                {
                    msfn = jsonSummaryDic[ce.EventName];
                }

                // Same summary pairing as the case list. Label j pairs with column 摘要j, and empty
                // values are skipped.
                string[] msfnArr = msfn[0].Split(',');
                for (int j = 0; j < msfnArr.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        ce.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        ce.SummaryDetail += msfnArr[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // The trailing "&emsp;" and " — " separators are trimmed the same way as in the
                // case list.
                int lastA = ce.SummaryDetail.Trim().LastIndexOf('&');
                if (lastA >= 0 && ce.SummaryDetail.Trim().Substring(lastA).Length == 6)
                {
                    ce.SummaryDetail = ce.SummaryDetail.Remove(lastA).Trim();
                }
                lastA = ce.Summary.Trim().LastIndexOf('—');
                if (lastA >= 0 && ce.Summary.Trim().Substring(lastA).Length == 1)
                {
                    ce.Summary = ce.Summary.Remove(lastA).Trim();
                }
                ce.DoingPage = DBTool.ToString(dr["办理页面"]);
                ce.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                ce.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                ce.OperType = DBTool.ToString(dr["操作类型"]);
                //考核时限查询工单超期状态
                if (DBTool.ToInt(dr["时限记录"]) > 0)
                {
                    List<string> timeOut = TelnoDex.EventMethod.OverTimeQuery(ce.CaseNo, ce.ActiveName);
                    ce.IsOverTime = timeOut[0];
                    ce.OverTimeInfo = timeOut[1];
                }
                ce.BusinessCode = DBTool.ToString(dr["业务编码"]);
                ce.EventMainTable = DBTool.ToString(dr["事件主表"]);
                ce.FieldGroup = DBTool.ToString(dr["字段集"]);
                ce.SummaryField = DBTool.ToString(dr["摘要字段"]);
                ce.EventPurview = DBTool.ToString(dr["事件权限"]);
                ce.IsCreate = DBTool.ToString(dr["是否发起"]);
                ce.IsReport = DBTool.ToString(dr["是否上报"]);
                ce.InterfaceConfig = DBTool.ToString(dr["接口配置"]);//返回接口名
                // Passing userID limits the read time to this user's own history records at the
                // current node.
                ce.ReadCaseTime = GetReadCaseTime(ce.CaseNo, ce.ActiveName, userID);
                CaseList.Add(ce);
            }
            return CaseList;
        }

        /// <summary>
        /// 通过节点名称返回工作盒的sql
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1"></param>
        /// <param name="dateTo1"></param>
        /// <param name="nodeName"></param>
        /// <param name="isHandback"></param>
        /// <param name="facilityType"></param>
        /// <param name="trainSet"></param>
        /// <returns></returns>
        public static string GetDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "",
            string eventInfo = "", string dateFrom = "", string dateTo = "", string dateFrom1 = "", string dateTo1 = "", string nodeName = "", string isHandback = "",
            string facilityType = "", string trainSet = "")
        {
            // GetDoingBoxSql ends in a WHERE clause, so the node filter attaches with "and".
            // Example: nodeName "派单,接单" gives "and 活动名称 in ('派单','接单')".
            string sql = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, dateFrom1, dateTo1, isHandback, facilityType, trainSet);
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            //部分节点+团队情况下查询条件处理
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                // Each node name is quoted and escaped separately.
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            return sql;
        }

        public static string GetDoingBoxSql(string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "",
            string eventInfo = "", string dateFrom = "", string dateTo = "", string dateFrom1 = "", string dateTo1 = "", string isHandback = "",
            string facilityType = "", string trainSet = "")
        {
            string errMsg = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                // With flowName set, event configurations are limited to those linked to the
                // listed flows through 工单事件流程配置表. Columns are then named with their table to avoid
                // ambiguity.
                sql = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));

            }
            //事件名称走工单事件流程配置表，流程名称走工单事件配置表
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes permissions that contain ",工程管理". Any other value requires
                // ",value" to appear in 事件权限. The default is "业务系统", but GetCurrentUserDoingBox
                // passes "" unless told otherwise, and "" adds no permission filter.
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
            DataTable eventConfigList = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventConfigList.Rows.Count == 0)
            {
                return "";
            }
            //找出最大的摘要字段数
            int lengthMaxSum = 0;
            // As in the case-list builders, the widest 摘要字段 list sets how many 摘要 columns every
            // union branch emits.
            foreach (DataRow item in eventConfigList.Rows)
            {
                lengthMaxSum = Math.Max(item["摘要字段"].ToString().Split(',').Length, lengthMaxSum);
            }
            //Union所有案件，规范化字段，不可用reportEvent
            sql = "select ID as 事件ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            // For 附属设施处理流程 every branch also selects 设施类别 and 派工时间, so all of that flow's event
            // tables must have them.
            if (flowName.Equals("附属设施处理流程"))
            {
                sql += ",设施类别";
                sql += ",派工时间";
            }
            List<string> tableToAddDeleteColumn = new List<string>();
            for (int i = 0; i < eventConfigList.Rows.Count; i++)
            {
                DataRow item = eventConfigList.Rows[i];
                string[] configItemFieldArr = item["摘要字段"].ToString().Split(',');
                // Reads this table's configured fields joined with information_schema.columns to
                // get each field's DATA_TYPE. A field is found only if it is both configured in
                // 工单表字段配置表 and present in the table.
                string sqlItem = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", item["事件主表"].ToString());
                //改变查表方式，由循环查询变为集合查询
                if (configItemFieldArr.Length != 0)
                {
                    sqlItem += string.Format(" and 字段名 in ({0})", string.Join(",", configItemFieldArr.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sqlItem);
                // For each slot: a missing or empty name gives ''. A date or datetime field uses
                // convert style 20 (yyyy-mm-dd hh:mi:ss). Any other field is converted as plain
                // text, and a field not found gives ''. Example: "上报时间,漏水地址" with width 3 gives
                // 摘要0 as style-20 text, 摘要1 as plain text and 摘要2 as ''.
                for (int j = 0; j < lengthMaxSum; j++)
                {
                    bool ifEquals = false;
                    if (configItemFieldArr.Length <= j || configItemFieldArr[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dtTemp.Rows.Count; k++)
                        {
                            if (dtTemp.Rows[k]["字段名"].ToString().Equals(configItemFieldArr[j]))
                            {
                                if (dtTemp.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtTemp.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + configItemFieldArr[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + configItemFieldArr[j] + ") as 摘要" + j;
                                }
                                ifEquals = true;
                                break;
                            }
                        }
                        if (!ifEquals)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }
                string whe = "";
                // Each of these five columns comes from the table when present. Otherwise a
                // placeholder is used: '-1' for names starting with 是否, so readers can tell a
                // missing column from 0, and '' for the rest.
                string[] filedName = new string[] { "路径位置", "区域位置", "是否已到位", "是否已反馈", "客服工单编号" };
                foreach (var colName in filedName)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(item["事件主表"]), colName, ref whe))
                    {
                        sql += "," + colName;
                    }
                    else if (colName.StartsWith("是否"))
                    {
                        sql += ",'-1' as " + colName;
                    }
                    else
                    {
                        sql += ",'' as " + colName;
                    }
                }
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    tableToAddDeleteColumn.Add(item["事件主表"].ToString());
                }
                // Each branch takes only its configuration's event name and excludes events in
                // state '无效'.
                sql += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "' and 事件状态 <> '无效'";
                // Stops before the last "union all", so the union is closed after the final table.
                if (i + 1 >= eventConfigList.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
                if (flowName.Equals("附属设施处理流程"))
                {
                    sql += ",设施类别";
                    sql += ",派工时间";
                }
            }
            if (tableToAddDeleteColumn.Count > 0)
            {
                // Tables missing 是否删除 get it as an int column before the SQL runs, because every
                // branch selects it.
                DatabaseHelper.Instance.InsertColumn(tableToAddDeleteColumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // Adds 工单是否反馈 as a nullable int to 工单流程状态表 when absent, because the query below
            // selects caseJoin.工单是否反馈.
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", ref errMsg))
            {
                string alsql = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(alsql, ref errMsg);
            }

            // Joins flow status to the event union on 事件编号 and 事件名称, and joins FLOWDOINGCASE,
            // FLOWNODE and FLOWCTRLTBL through WHERE conditions. Lines beginning with -- inside
            // this verbatim literal are SQL comments, so its line breaks must stay or the rest of
            // the WHERE clause would be commented out.
            sql = string.Format(@"SELECT distinct caseJoin.工单是否反馈, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报,evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID,doing.活动名称,doing.活动ID,doing.承办人,doing.前承办人
            ,doing.承办人ID,doing.承办时间,doing.移交方向,node.节点类型,node.节点ID,doing.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            ,FLOWDOINGCASE doing
            ,FLOWNODE node, FLOWCTRLTBL caseInfo
            --,LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE 
            --landNow.ID0 = doing.ID0 AND 
            doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql);
            //办理时间筛选条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime startTime;
                DateTime endTime;
                DateTime.TryParse(dateFrom, out startTime);
                DateTime.TryParse(dateTo, out endTime);
                endTime = endTime.AddDays(1);
                sql += string.Format(" and doing.承办时间 > '{0}' and doing.承办时间 <= '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(isHandback))
            {
                sql += string.Format(" and doing.移交方向='{0}'", SqlText(isHandback));
            }
            // The facility type and dispatch-time filters apply only for 附属设施处理流程, because only
            // then does the union have 设施类别 and 派工时间.
            if (flowName.Equals("附属设施处理流程"))
            {
                if (!string.IsNullOrWhiteSpace(facilityType))
                {
                    sql += string.Format(" and evet.设施类别='{0}'", SqlText(facilityType));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom1) && !string.IsNullOrWhiteSpace(dateTo1))
                {
                    DateTime startTime;
                    DateTime endTime;
                    DateTime.TryParse(dateFrom1, out startTime);
                    DateTime.TryParse(dateTo1, out endTime);
                    endTime = endTime.AddDays(1);
                    sql += string.Format(" and evet.派工时间 > '{0}' and evet.派工时间 <= '{1}'", startTime.ToString("yyyy-MM-dd HH:mm:ss"), endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            //设置关注
            if (!DatabaseHelper.Instance.ExistTable("工单用户关注表", ref errMsg))
            {
                string sqlScript = @"
                    SET ANSI_NULLS ON
                    SET QUOTED_IDENTIFIER ON
                    SET ANSI_PADDING ON
                    CREATE TABLE[dbo].[工单用户关注表]
                            (
                    [ID][bigint] IDENTITY(1,1) NOT NULL,
                    [用户ID] [int] NULL,
                    [流程名称] [varchar] (200) NULL,
                    [工单编号] [varchar] (200) NULL,
                     CONSTRAINT[PK_工单用户关注表] PRIMARY KEY CLUSTERED
                    (
                    [ID] ASC
                    )WITH(PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON[PRIMARY]
                    ) ON[PRIMARY]
                    SET ANSI_PADDING OFF";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlScript);
            }
            // 关注 is 1 when a row matches both the case number and the current handler's user ID,
            // and 0 otherwise.
            sql = string.Format(@"select mainTable.*,
					(case when fav.工单编号 is null then 0 else 1 end) as 关注 from ({0}) mainTable left join 工单用户关注表 fav on mainTable.案件编号 = fav.工单编号 and mainTable.承办人ID = fav.用户ID where 1 =1", sql);

            //条件2：事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //条件3：流程
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and mainTable.流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            //条件4：模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed, escaped text is matched against the listed columns and every 摘要
                // column. With a width of 2 it adds "or 摘要0 like … or 摘要1 like …". The final ")"
                // closes the group opened before the case-number test.
                eventInfo = SqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or mainTable.流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string aboutSum = "";
                for (int j = 0; j < lengthMaxSum; j++)
                {
                    aboutSum += string.Format(" or 摘要" + j + " like '%{0}%'", eventInfo);
                }
                sql += aboutSum + ")";
            }
            //条件5：专班
            if (!string.IsNullOrWhiteSpace(trainSet))
            {
                // Matches reporters whose name ends with the set name in parentheses, e.g.
                // trainSet X matches "…(X)".
                sql += string.Format(" and 上报人名称 like '%({0})'", SqlText(trainSet));
            }
            //条件6：承办人ID
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                // The user ID is inlined as a parsed integer. A value that parses to 0 adds no
                // handler filter.
                sql += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // When no event state is given, events in state '无效' are excluded. Otherwise only
                // the listed states are kept.
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            else
            {
                sql += " and 事件状态 <> '无效' ";
            }
            //不展示删除数据
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            // Inner-joins node and flow configuration to add 操作类型 and the handling-page columns.
            // Cases whose flow and node have no configuration rows are dropped.
            sql = string.Format("select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2\r\n                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", SqlText(operType));
            }

            // The permission filter from the configuration query is repeated on the final rows
            // through T.事件权限.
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
                else
                {
                    sql += string.Format(" and T.事件权限 like '%,{0}%'", SqlText(sysType));
                }
            }
            return sql;
        }

        /// <summary>
        /// 暗漏维修事件登记
        /// </summary>
        /// <param name="reporterName"></param>
        /// <param name="param"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string PostDarkLeakEventData(string reporterName, TelnoDex.EventInfoPostParam param, out string statusCode, out string errMsg)
        {
            // Returns the new event's 定点编号 on success. Every failure returns "" with status 1001
            // (bad input or unknown user) or 1004 (creation or lookup failed).
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(reporterName) || param == null)
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return "";
            }
            // param.TableName is inlined into SQL further down, so it must be a plain, optionally
            // dotted identifier.
            if (!IsTableName(param.TableName))
            {
                statusCode = "1001";
                errMsg = "表名无效：" + param.TableName;
                return "";
            }
            // reporterName is matched against 工号, and the matching 用户ID becomes the case's user.
            string reporterNameSql = string.Format("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = '{0}'", SqlText(reporterName));
            object userIDobj = DatabaseHelper.Instance.ExecuteScalar(reporterNameSql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || userIDobj == null)
            {
                statusCode = "1001";
                errMsg = "未查询到用户：" + reporterName;
                return "";
            }
            int userID = int.Parse(userIDobj.ToString());

            param.DataParam.caseInfo.UserID = userID;
            // PostEventData reports through statusCode, which the code reads as the new record's
            // ID. errMsg reports failure.
            new TelnoDex.FlowConfigOper().PostEventData(param, out statusCode, out errMsg);

            string reportID = "";
            // The assignment inside the condition copies statusCode into reportID. Creation counts
            // as failed when errMsg is non-empty or no ID came back.
            if (!string.IsNullOrWhiteSpace(errMsg) || string.IsNullOrWhiteSpace(reportID = statusCode))
            {
                statusCode = "1004";
                errMsg = "创建事件失败：" + errMsg;
                return "";
            }
            // The ID goes through SqlNumber. A non-numeric ID becomes NULL, "ID = NULL" matches no
            // row, and the null result ends in status 1004.
            string reportEventUseAddress = string.Format("SELECT 定点编号 FROM {0} WHERE ID = {1}", param.TableName, SqlNumber(reportID));
            object reportEventUseAddressobj = DatabaseHelper.Instance.ExecuteScalar(reportEventUseAddress, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || reportEventUseAddressobj == null)
            {
                statusCode = "1004";
                errMsg = "查询定点编号失败：" + errMsg;
                return "";
            }

            // The status is reset to "0000" here because statusCode was holding the record ID.
            statusCode = "0000";
            return DBTool.ToString(reportEventUseAddressobj);
        }
    }
}
