/*
 * Builds SQL text for pipe-maintenance ledgers and for the done, doing and deposit work-flow
 * boxes, runs it through DatabaseHelper, and maps each DataRow into list items, export rows or an
 * Excel download. Each public list method follows the same path: a matching ...Sql builder
 * concatenates a query from optional filters, the caller counts it, optionally wraps it for paging
 * or ordering, then executes it and converts the rows. Status comes back through out parameters:
 * "0000" on success, and codes such as "1004" or "1006" when the query fails. Several builders add
 * missing columns to event tables while composing the query, so building a query can change the
 * schema.
 */
using CityWorkFlow.Module;
using CityWorkFlow.Module.BLL;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using TelnoDex;
using TordaNia.Code.Model;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// Holds no fields, so every method builds its queries from its own arguments alone and the
    /// methods can be called in any order. The rules that tie them together live in the SQL each
    /// builder returns, which the paging and export methods then wrap or extend.
    /// </summary>
    public class PipelineManageOper
    {
        #region 管道维修台账
        /// <summary>
        /// 获取管道台账查询条件
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1">签证日期</param>
        /// <param name="dateTo1"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="leakageArea"></param>
        /// <param name="dateFromTD">填单时间</param>
        /// <param name="dateToTD"></param>
        /// <param name="dateFromPG">派工时间</param>
        /// <param name="dateToPG"></param>
        public string GetMaintenanceCondition(string year, string month, string dateFrom, string dateTo, string dateFrom1, string dateTo1,
            string department, string subDepart, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo)
        {
            // flag and orgName exist to receive the out values of GetSubdepartments. The method
            // returns strWhere, a run of clauses that each begin with ' and ', so it must be
            // appended after a query that already has a complete WHERE condition, as
            // GetPipelineAccountListSql does. When every filter is blank it returns an empty
            // string.
            string flag = "";
            string strWhere = "";
            string orgName = "";

            //签证时间
            strWhere += string.IsNullOrWhiteSpace(dateFrom1) ? "" : $@" and t.签证时间 >= '{dateFrom1}'";
            // The 签证时间 bounds are added only when each value has text, so either end can be given
            // alone. Both are inclusive and are not widened by a day, unlike the 结束时间 range below.
            // The 填单时间 and 派工时间 pairs that follow behave the same way.
            strWhere += string.IsNullOrWhiteSpace(dateTo1) ? "" : $@" and t.签证时间 <= '{dateTo1}'";

            //填单时间
            strWhere += string.IsNullOrWhiteSpace(dateFromTD) ? "" : $@" and t.填单时间 >= '{dateFromTD}'";
            strWhere += string.IsNullOrWhiteSpace(dateToTD) ? "" : $@" and t.填单时间 <= '{dateToTD}'";

            //派工时间
            strWhere += string.IsNullOrWhiteSpace(dateFromPG) ? "" : $@" and t.派工时间 >= '{dateFromPG}'";
            strWhere += string.IsNullOrWhiteSpace(dateToPG) ? "" : $@" and t.派工时间 <= '{dateToPG}'";


            //时间处理
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // The year/month shortcut applies only when neither explicit 结束时间 bound is given.
                // If dateFrom or dateTo has text, year and month are ignored.
                if (string.IsNullOrWhiteSpace(month))
                {
                    // Whole year: for year Y the range runs from Y-01-01 to one year later.
                    // Because the upper bound is later compared with '<', the first day of year
                    // Y+1 is excluded.
                    dateFrom = DBTool.ToDateString(year + "-01-01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // Single month: month is inserted as typed, so both '3' and '03' form a date
                    // that can be parsed. AddMonths(1) rolls month 12 into January of the next
                    // year, which gives a half-open month range for the '<' test below.
                    dateFrom = DBTool.ToDateString(year + "-" + month + "-01");
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // An explicit dateTo is pushed one day forward because the 结束时间 test below uses
                // '<'. A dateTo of day D therefore keeps every record finished at any time on D.
                // This runs only when the year shortcut did not, and dateFrom is left as it is.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }

            //处结日期
            strWhere += string.IsNullOrWhiteSpace(dateFrom) ? "" : $@" and s.结束时间>='{dateFrom}'";
            // 结束时间 is the finish time from 工单流程状态表 (alias s). The range is half-open, >= dateFrom
            // and < dateTo, which matches the bounds adjusted above.
            strWhere += string.IsNullOrWhiteSpace(dateTo) ? "" : $@" and s.结束时间<'{dateTo}'";

            // Area restriction: with only department, the allowed 漏水区域 values come from the
            // department's sub-departments. With subDepart, one exact area is required and
            // department itself adds no clause.
            if (!string.IsNullOrWhiteSpace(department))
            {
                //管道维修
                if (string.IsNullOrWhiteSpace(subDepart))
                {
                    DarkLeakManageOper d = new DarkLeakManageOper();
                    //所属部门、上级部门
                    List<string> list = d.GetSubdepartments(department, out orgName, out flag);
                    //1：多人负责，可查看所属部门人员的案件。   0：负责人，只查看自己的案件
                    if (WorkFlowSupport.getDataDictValue("漏水区域多人负责") != "1")
                    {
                        // The list is enforced only when the data-dictionary entry 漏水区域多人负责 is not
                        // "1". When it is "1", a department without subDepart adds no area clause
                        // at all. The loop quotes and joins the names, so a list {A, B} becomes
                        // 'A','B' inside in (...).
                        string depname = "";
                        for (int i = 0; i < list.Count; i++)
                        {
                            depname = depname + "'" + list[i] + "'";
                            depname += ",";
                        }
                        // TrimEnd removes the comma the loop leaves after the last name.
                        depname = depname.TrimEnd(',');
                        strWhere += $@" and t.漏水区域 in ({depname}) ";
                    }
                }
                else
                {

                    // Esc doubles any single quote, so the area name stays inside its literal.
                    strWhere += $@" and t.漏水区域 ='{Esc(subDepart)}'";
                }
            }
            // Category and team are exact text matches.
            strWhere += string.IsNullOrWhiteSpace(maintenanceType) ? "" : $@" and t.维修类别= '{Esc(maintenanceType)}'";
            strWhere += string.IsNullOrWhiteSpace(team) ? "" : $@" and t.配属队伍= '{Esc(team)}'";
            strWhere += string.IsNullOrWhiteSpace(pipeSizeMin) ? "" : $@" and t.管道口径 >= {DBTool.ToDouble(pipeSizeMin)} ";
            strWhere += string.IsNullOrWhiteSpace(pipeSizeMax) ? "" : $@" and t.管道口径 <= {DBTool.ToDouble(pipeSizeMax)}";

            //热线工单号、漏水地址、工单编号、事件编号
            strWhere += string.IsNullOrWhiteSpace(eventInfo) ? "" : $@" and (t.热线工单号 like '%{Esc(eventInfo.Trim())}%' or t.漏水地址 like '%{Esc(eventInfo.Trim())}%' or t.工单编号 like '%{Esc(eventInfo.Trim())}%' or s.事件编号 like '%{Esc(eventInfo.Trim())}%') ";

            // Clause order does not matter to SQL. Callers rely only on every clause beginning
            // with ' and '.
            return strWhere;
        }

        /// <summary>
        /// 获取管道台账查询条件
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1">签证日期</param>
        /// <param name="dateTo1"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="leakageArea"></param>
        /// <param name="dateFromTD">填单时间</param>
        /// <param name="dateToTD"></param>
        /// <param name="dateFromPG">派工时间</param>
        /// <param name="dateToPG"></param>
        public string GetPipelineAccountListSql(string year, string month, string dateFrom, string dateTo, string finishDateF, string finishDateT, 
            string department, string subDepart, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo)
        {
            //签证通过的工单
            var sql = @"select t.*,s.结束时间 from 管道维修工单表  t join [管道维修事件表] e on t.工单编号=e.工单编号 join 工单流程状态表 s  on t.工单编号 = s.工单编号 where (e.是否删除 !=1 or e.是否删除 is null) and s.是否结束 = 1 and s.结束时间 is not null "
                        + @" and 签证意见 = '通过' and 签证时间 is not null"
                        + GetMaintenanceCondition(year, month, dateFrom, dateTo, finishDateF, finishDateT, department, subDepart, maintenanceType, team, pipeSizeMin, pipeSizeMax, leakageArea, dateFromTD, dateToTD, dateFromPG, dateToPG, eventInfo);
            // The base query keeps only work orders whose event row is not marked deleted (a NULL
            // 是否删除 counts as kept), whose flow state is finished with a 结束时间, and whose 签证意见 is
            // '通过' with a 签证时间. finishDateF and finishDateT fill GetMaintenanceCondition's
            // dateFrom1/dateTo1 slots, so they bound 签证时间, while dateFrom/dateTo bound 结束时间. No
            // ORDER BY is added; callers add paging or sorting.
            return sql;
        }

        /// <summary>
        /// 获取管道台账数据
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1">签证日期</param>
        /// <param name="dateTo1"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="leakageArea"></param>
        /// <param name="dateFromTD">填单时间</param>
        /// <param name="dateToTD"></param>
        /// <param name="dateFromPG">派工时间</param>
        /// <param name="dateToPG"></param>
        /// <returns></returns>
        public List<MaintenanceAccountInfo> GetPipelineAccountList(int pageSize, int pageIndex, string sortFields, string direction, string year, string month, string dateFrom, string dateTo, string finishDateF, string finishDateT, 
            string department, string subDepart, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs start as success. errMsg is then replaced by the out value of each
            // database call, so on a clean run it ends as whatever ExecuteDataTable reports, not
            // the initial text.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "获取管道台账成功！";

            List<MaintenanceAccountInfo> list = new List<MaintenanceAccountInfo>();
            // The same SQL feeds both the count and the data query, so totalNum covers every
            // matching row while the list holds one page.
            string sql = GetPipelineAccountListSql(year, month, dateFrom, dateTo, finishDateF, finishDateT, department, subDepart, maintenanceType, team, pipeSizeMin, pipeSizeMax, leakageArea, dateFromTD, dateToTD, dateFromPG, dateToPG, eventInfo);

            //总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            //分页
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging happens only when pageSize, pageIndex and sortFields are all set;
                // otherwise every row comes back. Example: pageSize 20 and pageIndex 3 give
                // startIndex 41 and endIndex 61, which GetPagedQuerySql2 uses to build the paged
                // query. Descending order is chosen only when direction is exactly "desc" in lower
                // case.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }


            // The error test needs errMsg to be empty after this call. Any message
            // ExecuteDataTable returns counts as a failure, even when a table came back.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                // A failure returns the empty list, not null, with status 1006.
                statusCode = "1006";
                errMsg = "查询数据库失败" + errMsg;
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Each row is mapped inside its own try. A row that throws is skipped, errMsg
                // keeps the text of the last exception, statusCode stays 0000, and later rows
                // continue.
                try
                {
                    MaintenanceAccountInfo item = new MaintenanceAccountInfo();
                    item.ID = DBTool.ToInt(row["ID"]);
                    item.工单编号 = row["工单编号"].ToString();
                    item.热线工单号 = row["热线工单号"].ToString();
                    item.漏水地址 = row["漏水地址"].ToString();
                    item.派工时间 = DBTool.ToDateString(row["派工时间"], "yyyy-MM-dd HH:mm:ss");
                    item.管材 = row["管材"].ToString();
                    item.报漏形式 = row["报漏形式"].ToString();
                    item.维修类别 = row["维修类别"].ToString();
                    item.漏水区域 = row["漏水区域"].ToString();
                    item.管道口径 = row["管道口径"].ToString();
                    // A DBNull 反馈时间 becomes an empty string. Otherwise the value is formatted with
                    // seconds, in the same way as 派工时间.
                    item.反馈时间 = row["反馈时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["反馈时间"], "yyyy-MM-dd HH:mm:ss");
                    item.情况说明 = row["情况说明"].ToString();

                    list.Add(item);
                }
                catch (Exception ex)
                {
                    errMsg = "查询失败，发生异常：" + ex.Message;
                }
            }

            return list;
        }

        /// <summary>
        /// 管道台账列表导出
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom1">签证日期</param>
        /// <param name="dateTo1"></param>
        /// <param name="department"></param>
        /// <param name="subDepart"></param>
        /// <param name="maintenanceType"></param>
        /// <param name="team"></param>
        /// <param name="pipeSizeMin"></param>
        /// <param name="pipeSizeMax"></param>
        /// <param name="leakageArea"></param>
        /// <param name="dateFromTD">填单时间</param>
        /// <param name="dateToTD"></param>
        /// <param name="dateFromPG">派工时间</param>
        /// <param name="dateToPG"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaintenanceAccountDetailInfo> ExportPipelineAccountList(string sortFields, string direction, string year, string month, string dateFrom, string dateTo, string finishDateF, string finishDateT, 
            string department, string subDepart, string maintenanceType, string team, string pipeSizeMin, string pipeSizeMax, string leakageArea, string dateFromTD, string dateToTD, string dateFromPG, string dateToPG,string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "导出成功！";

            //初始化返回的实体类
            List<MaintenanceAccountDetailInfo> lst = new List<MaintenanceAccountDetailInfo>();
            // total is built by GetPipelineAccountTotal from the detail rows and added as the last
            // element. On success the list is therefore never empty: even when nothing matches, it
            // holds the 总计 row.
            MaintenanceAccountDetailInfo total = new MaintenanceAccountDetailInfo();

            string sql = GetPipelineAccountListSql(year, month, dateFrom, dateTo, finishDateF, finishDateT, department, subDepart, maintenanceType, team, pipeSizeMin, pipeSizeMax, leakageArea, dateFromTD, dateToTD, dateFromPG, dateToPG, eventInfo);

            //排序
            if (!string.IsNullOrEmpty(sortFields))
            {
                // The sort field is wrapped in brackets with any ']' doubled, so it is read as a
                // single column name of 管道维修工单表 (alias t). For example, sortFields 派工时间 gives '
                // order by t.[派工时间]'. direction is appended only when it equals asc or desc
                // ignoring case; otherwise SQL's default ascending order applies.
                sql = sql + " order by t.[" + sortFields.Replace("]", "]]") + "]";
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc") 
                {
                    sql = sql + " " + direction;
                }
            }

            // Nothing limits the export to a page: it reads every matching row, in the requested
            // order when one was given.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = "查询数据库失败" + errMsg;
                return lst;
            }

            // The event name '管道维修' makes GetPipelineAccountListByDt take 拆表测压内容 from its own
            // column. Both helpers reset errMsg to empty, so the success text set at the start
            // does not survive.
            lst = GetPipelineAccountListByDt(dt, "管道维修", out errMsg);
            total = GetPipelineAccountTotal(lst, out errMsg);

            lst.Add(total);

            return lst;
        }

        /// <summary>
        /// 导出管道台账
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="eventName"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaintenanceAccountDetailInfo> GetPipelineAccountListByDt(DataTable dt, string eventName, out string errMsg)
        {
            // Turns each row into one export line and spreads volumes into numbered slots by work
            // method: for most materials suffix 1 is 人工, 2 is 机械 and 3 is 人机. A method that
            // matches none of these leaves the slots unset. The table must hold every column read
            // below except 签证通过时间 and 热线工单号, which have fallbacks; a missing column makes the
            // DataRow indexer throw and the method fails.
            errMsg = "";
            List<MaintenanceAccountDetailInfo> lst = new List<MaintenanceAccountDetailInfo>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                MaintenanceAccountDetailInfo item = new MaintenanceAccountDetailInfo();
                // 序号 counts from 1 in table order, so it follows whatever ORDER BY the caller put
                // on the query.
                item.序号 = (i + 1).ToString();
                // 日期 uses 签证通过时间 when the table has that column, and otherwise 结束时间, which
                // GetPipelineAccountListSql selects. A DBNull date becomes an empty string, shown
                // as a date only without time.
                if (dt.Columns.Contains("签证通过时间"))
                {
                    item.日期 = row["签证通过时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["签证通过时间"], "yyyy-MM-dd");
                }
                if (!dt.Columns.Contains("签证通过时间"))
                {
                    item.日期 = row["结束时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["结束时间"], "yyyy-MM-dd");
                }

                // When the table has no 热线工单号 column, the 工单编号 value fills that slot instead.
                if (dt.Columns.Contains("热线工单号"))
                {
                    item.热线工单号 = row["热线工单号"].ToString();
                }
                else
                {
                    item.热线工单号 = row["工单编号"].ToString();
                }
                item.漏水地址 = row["漏水地址"].ToString();
                item.路面性质 = row["路面性质"].ToString();
                // Blank lengths and widths become 0 before multiplying. The area is rounded to two
                // decimals per row: 2.5 × 1.3 gives 3.25, and 2.33 × 1.11 = 2.5863 becomes 2.59.
                item.路面刨掘长 = row["路面刨掘长"].ToString() == "" ? 0 : DBTool.ToDouble(row["路面刨掘长"]);
                item.路面刨掘宽 = row["路面刨掘宽"].ToString() == "" ? 0 : DBTool.ToDouble(row["路面刨掘宽"]);
                item.路面刨掘面积 = Math.Round(item.路面刨掘长 * item.路面刨掘宽, 2);
                item.路面刨掘深 = DBTool.ToDouble(row["路面刨掘深"].ToString());
                item.覆土深度 = DBTool.ToDouble(row["覆土深度"].ToString());

                item.漏水原因 = row["漏水原因"].ToString();
                item.处理结果 = row["处理结果"].ToString();
                item.维修类别 = row["维修类别"].ToString();
                item.情况说明 = row["情况说明"].ToString();
                item.派工时间 = row["派工时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["派工时间"], "yyyy-MM-dd HH:mm:ss");
                item.管材 = row["管材"].ToString();
                // 管道口径 is stored as an integer through DBTool.ToInt. The 三类土 rule below compares
                // it with 300.
                item.管道口径 = DBTool.ToInt(row["管道口径"].ToString());
                item.报漏形式 = row["报漏形式"].ToString();
                item.维修材料 = row["材料安装明细"].ToString();
                item.路面切割周长 = DBTool.ToDouble(row["路面切割周长"].ToString());
                // 管道体积 comes from the 管道体积值 column. It is later subtracted from 三类土 volumes when
                // the pipe is wider than 300.
                item.管道体积 = DBTool.ToDouble(row["管道体积值"].ToString());
                //柏油工料
                if (row["柏油方式"].ToString().Equals("人工"))
                {
                    // 柏油体积 goes into slot 1, 2 or 3 for 柏油方式 人工, 机械 or 人机. Matching is exact text,
                    // so any other value, a blank included, leaves all three slots unset.
                    item.柏油体积1 = DBTool.ToDouble(row["柏油体积"].ToString());
                }
                if (row["柏油方式"].ToString().Equals("机械"))
                {
                    item.柏油体积2 = DBTool.ToDouble(row["柏油体积"].ToString());
                }
                if (row["柏油方式"].ToString().Equals("人机"))
                {
                    item.柏油体积3 = DBTool.ToDouble(row["柏油体积"].ToString());
                }
                // For any other event name this slot is filled from the 其他 column, the same source
                // that fills 其他 at the end.
                if (eventName == "管道维修")
                {
                    item.拆表测压内容 = row["拆表测压内容"].ToString();
                }
                else
                {
                    item.拆表测压内容 = row["其他"].ToString();
                }
                //混凝土方式
                if (row["混凝土方式"].ToString().Equals("人工"))
                {
                    // 混凝土体积 follows the same 1/2/3 slot rule by 混凝土方式.
                    item.混凝土体积1 = DBTool.ToDouble(row["混凝土体积"].ToString());
                }
                if (row["混凝土方式"].ToString().Equals("机械"))
                {
                    item.混凝土体积2 = DBTool.ToDouble(row["混凝土体积"].ToString());
                }
                if (row["混凝土方式"].ToString().Equals("人机"))
                {
                    item.混凝土体积3 = DBTool.ToDouble(row["混凝土体积"].ToString());
                }

                //花砖方式
                if (row["花砖方式"].ToString().Equals("人工"))
                {
                    // 花砖 has slots for 人工 and 机械 only. Any other 花砖方式, 人机 included, leaves both
                    // slots unset.
                    item.花砖体积1 = DBTool.ToDouble(row["花砖体积"].ToString());
                }
                if (row["花砖方式"].ToString().Equals("机械"))
                {
                    item.花砖体积2 = DBTool.ToDouble(row["花砖体积"].ToString());
                }

                //垫层方式/垫层类型
                if (row["垫层方式"].ToString().Equals("人工"))
                {

                    // 垫层 slots pair method with type: 人工 puts 水稳, 灰土 and 其他 into 1, 3 and 5; 机械
                    // uses 2, 4 and 6; 人机 uses 7, 8 and 9. A type outside these three leaves every
                    // 垫层 slot unset.
                    switch (row["垫层类型"].ToString())
                    {
                        case "水稳":
                            item.垫层体积1 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "灰土":
                            item.垫层体积3 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "其他":
                            item.垫层体积5 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                    }
                }
                if (row["垫层方式"].ToString().Equals("机械"))
                {

                    switch (row["垫层类型"].ToString())
                    {
                        case "水稳":
                            item.垫层体积2 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "灰土":
                            item.垫层体积4 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "其他":
                            item.垫层体积6 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                    }
                }
                if (row["垫层方式"].ToString().Equals("人机"))
                {
                    switch (row["垫层类型"].ToString())
                    {
                        case "水稳":
                            item.垫层体积7 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "灰土":
                            item.垫层体积8 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                        case "其他":
                            item.垫层体积9 = DBTool.ToDouble(row["垫层体积"].ToString());
                            break;
                    }
                }

                //素土方式
                if (row["素土方式"].ToString().Equals("人工"))
                {
                    //素土类型
                    switch (row["素土类型"].ToString())
                    {
                        // Under 人工, 素土 types 一、二类土, 三类土 and 四类土 map to slots 1, 3 and 5. 机械 below
                        // uses 2, 4 and 6.
                        case "一、二类土":
                            item.素土体积1 = DBTool.ToDouble(row["素土体积"].ToString());
                            break;
                        case "三类土":
                            // For a pipe wider than 300, 三类土 has the pipe volume taken out, with
                            // zero as the floor. Example: 素土体积 5.0 with 管道体积 1.2 and 管道口径 400
                            // gives 3.8; 素土体积 1.0 with the same pipe gives 0; 口径 exactly 300 keeps
                            // the full 5.0. Inside this case the type test always holds, so only
                            // the diameter decides.
                            string sutuType = row["素土类型"].ToString();
                            Double sutTuResult = 0;
                            if (sutuType.Equals("三类土") && item.管道口径 > 300)
                            {
                                if (DBTool.ToDouble(row["素土体积"].ToString()) > item.管道体积)
                                {
                                    sutTuResult = DBTool.ToDouble(row["素土体积"].ToString()) - item.管道体积;
                                }
                                if (DBTool.ToDouble(row["素土体积"].ToString()) <= item.管道体积)
                                {
                                    sutTuResult = 0;
                                }

                            }
                            else
                            {
                                sutTuResult = DBTool.ToDouble(row["素土体积"].ToString());
                            }

                            item.素土体积3 = sutTuResult;

                            break;
                        case "四类土":
                            item.素土体积5 = DBTool.ToDouble(row["素土体积"].ToString());
                            break;
                    }
                }
                if (row["素土方式"].ToString().Equals("机械"))
                {
                    switch (row["素土类型"].ToString())
                    {
                        case "一、二类土":
                            item.素土体积2 = DBTool.ToDouble(row["素土体积"].ToString());
                            break;
                        case "三类土":
                            // Same deduction as the 人工 branch; the result goes into slot 4.
                            string sutuType = row["素土类型"].ToString();
                            Double sutTuResult = 0;
                            if (sutuType.Equals("三类土") && item.管道口径 > 300)
                            {
                                if (DBTool.ToDouble(row["素土体积"].ToString()) > item.管道体积)
                                {
                                    sutTuResult = DBTool.ToDouble(row["素土体积"].ToString()) - item.管道体积;
                                }
                                if (DBTool.ToDouble(row["素土体积"].ToString()) <= item.管道体积)
                                {
                                    sutTuResult = 0;
                                }

                            }
                            else
                            {
                                sutTuResult = DBTool.ToDouble(row["素土体积"].ToString());
                            }

                            item.素土体积4 = sutTuResult;

                            break;
                        case "四类土":
                            item.素土体积6 = DBTool.ToDouble(row["素土体积"].ToString());
                            break;
                    }
                }
                if (row["素土方式"].ToString().Equals("人机"))
                {

                    // For 人机 the deduction is worked out before the type is checked, but only 三类土
                    // is stored, in slot 7. A 人机 row of 一、二类土 or 四类土 leaves every 素土 slot unset.
                    string sutuType = row["素土类型"].ToString();
                    Double sutTuResult = 0;
                    if (sutuType.Equals("三类土") && item.管道口径 > 300)
                    {
                        if (DBTool.ToDouble(row["素土体积"].ToString()) > item.管道体积)
                        {
                            sutTuResult = DBTool.ToDouble(row["素土体积"].ToString()) - item.管道体积;
                        }
                        if (DBTool.ToDouble(row["素土体积"].ToString()) <= item.管道体积)
                        {
                            sutTuResult = 0;
                        }

                    }
                    else
                    {
                        sutTuResult = DBTool.ToDouble(row["素土体积"].ToString());
                    }


                    switch (sutuType)
                    {
                        case "三类土":
                            item.素土体积7 = sutTuResult;
                            break;

                    }
                }

                //稀泥
                if (row["稀泥方式"].ToString().Equals("人工"))
                {
                    // 稀泥体积 uses the usual slots 1, 2 and 3 by 稀泥方式.
                    item.稀泥体积1 = DBTool.ToDouble(row["稀泥体积"].ToString());
                }
                if (row["稀泥方式"].ToString().Equals("机械"))
                {
                    item.稀泥体积2 = DBTool.ToDouble(row["稀泥体积"].ToString());
                }
                if (row["稀泥方式"].ToString().Equals("人机"))
                {
                    item.稀泥体积3 = DBTool.ToDouble(row["稀泥体积"].ToString());
                }

                //混凝土支墩拆
                if (row["混凝土支墩拆方式"].ToString().Equals("人工"))
                {
                    // For 混凝土支墩, demolition uses slot 1 for 人工, 2 for 机械 and 4 for 人机. Slot 3
                    // always holds the 砌 volume read below, whatever the method. 其它构筑物 and 砖砌构筑物
                    // use the same numbering.
                    item.混凝土支墩体积1 = DBTool.ToDouble(row["混凝土支墩拆体积"].ToString());
                }
                if (row["混凝土支墩拆方式"].ToString().Equals("机械"))
                {
                    item.混凝土支墩体积2 = DBTool.ToDouble(row["混凝土支墩拆体积"].ToString());
                }
                if (row["混凝土支墩拆方式"].ToString().Equals("人机"))
                {
                    item.混凝土支墩体积4 = DBTool.ToDouble(row["混凝土支墩拆体积"].ToString());
                }
                item.混凝土支墩体积3 = DBTool.ToDouble(row["混凝土支墩砌体积"].ToString());

                //其它构筑物拆
                if (row["其它构筑物拆方式"].ToString().Equals("人工"))
                {
                    item.其他构筑物体积1 = DBTool.ToDouble(row["其它构筑物拆体积"].ToString());
                }
                if (row["其它构筑物拆方式"].ToString().Equals("机械"))
                {
                    item.其他构筑物体积2 = DBTool.ToDouble(row["其它构筑物拆体积"].ToString());
                }
                if (row["其它构筑物拆方式"].ToString().Equals("人机"))
                {
                    item.其他构筑物体积4 = DBTool.ToDouble(row["其它构筑物拆体积"].ToString());
                }
                item.其他构筑物体积3 = DBTool.ToDouble(row["其它构筑物砌体积"].ToString());

                //砖砌构筑物拆
                if (row["砖砌构筑物拆方式"].ToString().Equals("人工"))
                {
                    item.砖砌构筑物体积1 = DBTool.ToDouble(row["砖砌构筑物拆体积"].ToString());
                }
                if (row["砖砌构筑物拆方式"].ToString().Equals("机械"))
                {
                    item.砖砌构筑物体积2 = DBTool.ToDouble(row["砖砌构筑物拆体积"].ToString());
                }
                if (row["砖砌构筑物拆方式"].ToString().Equals("人机"))
                {
                    item.砖砌构筑物体积4 = DBTool.ToDouble(row["砖砌构筑物拆体积"].ToString());
                }
                item.砖砌构筑物体积3 = DBTool.ToDouble(row["砖砌构筑物砌体积"].ToString());


                //人孔井拆
                if (row["人孔井拆方式"].ToString().Equals("人工"))
                {
                    // 人孔井 and then 表井 each keep three 拆 slots by method, plus one 砌 value read
                    // whatever the method.
                    item.人孔井拆值1 = DBTool.ToDouble(row["人孔井拆值"].ToString());
                }
                if (row["人孔井拆方式"].ToString().Equals("机械"))
                {
                    item.人孔井拆值2 = DBTool.ToDouble(row["人孔井拆值"].ToString());
                }
                if (row["人孔井拆方式"].ToString().Equals("人机"))
                {
                    item.人孔井拆值3 = DBTool.ToDouble(row["人孔井拆值"].ToString());
                }
                item.人孔井砌值 = DBTool.ToDouble(row["人孔井砌值"].ToString());

                //表井拆
                if (row["表井拆方式"].ToString().Equals("人工"))
                {
                    item.表井拆值1 = DBTool.ToDouble(row["表井拆值"].ToString());
                }
                if (row["表井拆方式"].ToString().Equals("机械"))
                {
                    item.表井拆值2 = DBTool.ToDouble(row["表井拆值"].ToString());
                }
                if (row["表井拆方式"].ToString().Equals("人机"))
                {
                    item.表井拆值3 = DBTool.ToDouble(row["表井拆值"].ToString());
                }
                item.表井砌值 = DBTool.ToDouble(row["表井砌值"].ToString());

                // Only digits and dots of 余土外运距离 are kept, which drops a unit suffix: '8.5km'
                // becomes '8.5' and is then read as 8.5.
                string kilo = DBTool.ToString(row["余土外运距离"]);
                string yutu = "";
                for (int m = 0; m < kilo.Length; m++)
                {
                    if ((kilo[m] >= '0' && kilo[m] <= '9') || kilo[m].ToString() == ".")
                    {
                        yutu += kilo[m].ToString();
                    }
                }
                item.余土外运公里数 = DBTool.ToDouble(yutu);

                item.余土外运体积 = DBTool.ToDouble(row["余土外运体积"].ToString());


                item.发电机1 = DBTool.ToDouble(row["发电机10KW消耗"].ToString());
                item.发电机2 = DBTool.ToDouble(row["发电机30KW消耗"].ToString());
                item.发电机3 = DBTool.ToDouble(row["发电机50KW消耗"].ToString());
                item.发电机4 = DBTool.ToDouble(row["发电机其它消耗"].ToString());

                item.抽水1 = DBTool.ToDouble(row["抽水汽油机消耗"].ToString());
                item.抽水2 = DBTool.ToDouble(row["抽水二寸泵消耗"].ToString());
                item.抽水3 = DBTool.ToDouble(row["抽水三寸泵消耗"].ToString());
                item.抽水4 = DBTool.ToDouble(row["抽水四寸泵消耗"].ToString());
                item.抽水5 = DBTool.ToDouble(row["抽水其它消耗"].ToString());

                item.松填原土体积 = DBTool.ToDouble(row["松填原土体积"].ToString());
                item.夯填原土体积 = DBTool.ToDouble(row["夯填原土体积"].ToString());

                item.回填石硝体积 = DBTool.ToDouble(row["回填石硝体积"].ToString());
                item.回填灰土体积 = DBTool.ToDouble(row["回填灰土体积"].ToString());
                item.回填水稳体积 = DBTool.ToDouble(row["回填水稳体积"].ToString());

                //恢复水泥路面 
                if (row["恢复路面类型"].ToString().Equals("恢复水泥路面"))
                {
                    // For 恢复水泥路面, the stored 恢复路面面积 is placed by the exact text of 恢复路面深: 0.1,
                    // 0.15, 0.2, 0.25, 0.3, 0.4 and 其他 fill slots 1 to 7. Text such as '0.10' or
                    // '0.35' matches no case and leaves every slot unset.
                    double l = DBTool.ToDouble(row["恢复路面长"].ToString());
                    double w = DBTool.ToDouble(row["恢复路面宽"].ToString());
                    double s = DBTool.ToDouble(row["恢复路面面积"].ToString());

                    switch (row["恢复路面深"].ToString())
                    {
                        case "0.1":
                            item.恢复水泥路面1 = s;
                            break;
                        case "0.15":
                            item.恢复水泥路面2 = s;
                            break;
                        case "0.2":
                            item.恢复水泥路面3 = s;
                            break;
                        case "0.25":
                            item.恢复水泥路面4 = s;
                            break;
                        case "0.3":
                            item.恢复水泥路面5 = s;
                            break;
                        case "0.4":
                            item.恢复水泥路面6 = s;
                            break;
                        case "其他":
                            item.恢复水泥路面7 = s;
                            break;
                    }
                }

                //恢复商混路面 
                if (row["恢复路面类型"].ToString().Equals("恢复商混路面"))
                {
                    // 商混 uses the same depth-to-slot table as 水泥, slots 1 to 7, and also takes
                    // 恢复路面面积 as the value.
                    double l = DBTool.ToDouble(row["恢复路面长"].ToString());
                    double w = DBTool.ToDouble(row["恢复路面宽"].ToString());
                    double s = DBTool.ToDouble(row["恢复路面面积"].ToString());

                    switch (row["恢复路面深"].ToString())
                    {
                        case "0.1":
                            item.恢复商混路面1 = s;
                            break;
                        case "0.15":
                            item.恢复商混路面2 = s;
                            break;
                        case "0.2":
                            item.恢复商混路面3 = s;
                            break;
                        case "0.25":
                            item.恢复商混路面4 = s;
                            break;
                        case "0.3":
                            item.恢复商混路面5 = s;
                            break;
                        case "0.4":
                            item.恢复商混路面6 = s;
                            break;
                        case "其他":
                            item.恢复商混路面7 = s;
                            break;
                    }
                }

                //恢复花砖路面 
                if (row["恢复路面类型"].ToString().Equals("恢复花砖路面"))
                {
                    // 花砖 and 柏油 restoration run from depth 0.05 to 0.25: 0.05, 0.1, 0.15, 0.2,
                    // 0.25 and 其他 fill slots 1 to 6. A depth of 0.3 or 0.4 matches nothing here.
                    double l = DBTool.ToDouble(row["恢复路面长"].ToString());
                    double w = DBTool.ToDouble(row["恢复路面宽"].ToString());
                    double s = DBTool.ToDouble(row["恢复路面面积"].ToString());

                    switch (row["恢复路面深"].ToString())
                    {
                        case "0.05":
                            item.恢复花砖路面1 = s;
                            break;
                        case "0.1":
                            item.恢复花砖路面2 = s;
                            break;
                        case "0.15":
                            item.恢复花砖路面3 = s;
                            break;
                        case "0.2":
                            item.恢复花砖路面4 = s;
                            break;
                        case "0.25":
                            item.恢复花砖路面5 = s;
                            break;
                        case "其他":
                            item.恢复花砖路面6 = s;
                            break;
                    }
                }

                //恢复柏油路面 
                if (row["恢复路面类型"].ToString().Equals("恢复柏油路面"))
                {
                    // 柏油 restoration uses the same six-slot depth table as 花砖.
                    double l = DBTool.ToDouble(row["恢复路面长"].ToString());
                    double w = DBTool.ToDouble(row["恢复路面宽"].ToString());
                    double s = DBTool.ToDouble(row["恢复路面面积"].ToString());

                    switch (row["恢复路面深"].ToString())
                    {
                        case "0.05":
                            item.恢复柏油路面1 = s;
                            break;
                        case "0.1":
                            item.恢复柏油路面2 = s;
                            break;
                        case "0.15":
                            item.恢复柏油路面3 = s;
                            break;
                        case "0.2":
                            item.恢复柏油路面4 = s;
                            break;
                        case "0.25":
                            item.恢复柏油路面5 = s;
                            break;
                        case "其他":
                            item.恢复柏油路面6 = s;
                            break;
                    }
                }

                //沟槽支护
                switch (row["沟槽支撑类型"].ToString())
                {
                    // 沟槽支撑面积 goes to slot 1 for 原木, 2 for 竹排, 3 for 钢板桩 and 4 for 其他. Any other
                    // type leaves all four slots unset.
                    case "原木":
                        item.沟槽支撑面积1 = DBTool.ToDouble(row["沟槽支撑面积"].ToString());
                        break;
                    case "竹排":
                        item.沟槽支撑面积2 = DBTool.ToDouble(row["沟槽支撑面积"].ToString());
                        break;
                    case "钢板桩":
                        item.沟槽支撑面积3 = DBTool.ToDouble(row["沟槽支撑面积"].ToString());
                        break;
                    case "其他":
                        item.沟槽支撑面积4 = DBTool.ToDouble(row["沟槽支撑面积"].ToString());
                        break;
                }

                // The remaining fields are copied straight across with no method split. 现场施工人
                // reads the 现场施工 column.
                item.漏水量 = DBTool.ToDouble(row["漏水量"].ToString());
                item.现场施工人 = row["现场施工"].ToString();
                item.安全负责人 = row["安全负责人"].ToString();
                item.甲方审核人 = row["甲方审核人"].ToString();
                item.甲方负责人 = row["甲方负责人"].ToString();
                item.其他 = row["其他"].ToString();

                lst.Add(item);
            }

            return lst;
        }

        /// <summary>
        /// 导出底部的总计
        /// </summary>
        public MaintenanceAccountDetailInfo GetPipelineAccountTotal(List<MaintenanceAccountDetailInfo> list, out string errMsg)
        {
            // Sums every numeric slot across the list and rounds each sum to two decimals only
            // after the loop, so rounding errors do not build up row by row. Example: three rows
            // of 0.333 add to 0.999, which shows as 1.0. The result is returned as a separate
            // item, and the caller appends it.
            errMsg = "";
            MaintenanceAccountDetailInfo total = new MaintenanceAccountDetailInfo();
            for (int i = 0; i < list.Count; i++)
            {
                MaintenanceAccountDetailInfo item = list[i];
                total.漏水地址 = "总计";
                total.路面刨掘长 += item.路面刨掘长;
                total.路面刨掘宽 += item.路面刨掘宽;
                total.路面刨掘面积 += item.路面刨掘面积;
                total.路面刨掘深 += item.路面刨掘深;
                total.覆土深度 += item.覆土深度;
                total.管道口径 += item.管道口径;
                total.路面切割周长 += item.路面切割周长;

                total.柏油体积1 += item.柏油体积1;
                total.柏油体积2 += item.柏油体积2;
                total.柏油体积3 += item.柏油体积3;

                total.混凝土体积1 += item.混凝土体积1;
                total.混凝土体积2 += item.混凝土体积2;
                total.混凝土体积3 += item.混凝土体积3;

                total.花砖体积1 += item.花砖体积1;
                total.花砖体积2 += item.花砖体积2;

                total.垫层体积1 += item.垫层体积1;
                total.垫层体积2 += item.垫层体积2;
                total.垫层体积3 += item.垫层体积3;
                total.垫层体积4 += item.垫层体积4;
                total.垫层体积5 += item.垫层体积5;
                total.垫层体积6 += item.垫层体积6;
                total.垫层体积7 += item.垫层体积7;
                total.垫层体积8 += item.垫层体积8;
                total.垫层体积9 += item.垫层体积9;

                total.素土体积1 += item.素土体积1;
                total.素土体积2 += item.素土体积2;
                total.素土体积3 += item.素土体积3;
                total.素土体积4 += item.素土体积4;
                total.素土体积5 += item.素土体积5;
                total.素土体积6 += item.素土体积6;
                total.素土体积7 += item.素土体积7;

                total.稀泥体积1 += item.稀泥体积1;
                total.稀泥体积2 += item.稀泥体积2;
                total.稀泥体积3 += item.稀泥体积3;
                total.管道体积 += item.管道体积;

                total.混凝土支墩体积1 += item.混凝土支墩体积1;
                total.混凝土支墩体积2 += item.混凝土支墩体积2;
                total.混凝土支墩体积4 += item.混凝土支墩体积4;
                total.混凝土支墩体积3 += item.混凝土支墩体积3;

                total.其他构筑物体积1 += item.其他构筑物体积1;
                total.其他构筑物体积2 += item.其他构筑物体积2;
                total.其他构筑物体积4 += item.其他构筑物体积4;
                total.其他构筑物体积3 += item.其他构筑物体积3;

                total.砖砌构筑物体积1 += item.砖砌构筑物体积1;
                total.砖砌构筑物体积2 += item.砖砌构筑物体积2;
                total.砖砌构筑物体积3 += item.砖砌构筑物体积3;
                total.砖砌构筑物体积4 += item.砖砌构筑物体积4;

                total.人孔井拆值1 += item.人孔井拆值1;
                total.人孔井拆值2 += item.人孔井拆值2;
                total.人孔井拆值3 += item.人孔井拆值3;
                total.人孔井砌值 += item.人孔井砌值;

                total.表井拆值1 += item.表井拆值1;
                total.表井拆值2 += item.表井拆值2;
                total.表井拆值3 += item.表井拆值3;
                total.表井砌值 += item.表井砌值;

                total.余土外运公里数 += item.余土外运公里数;
                total.余土外运体积 += item.余土外运体积;

                total.发电机1 += item.发电机1;
                total.发电机2 += item.发电机2;
                total.发电机3 += item.发电机3;
                total.发电机4 += item.发电机4;
                total.抽水1 += item.抽水1;
                total.抽水2 += item.抽水2;
                total.抽水3 += item.抽水3;
                total.抽水4 += item.抽水4;

                total.松填原土体积 += item.松填原土体积;
                total.夯填原土体积 += item.夯填原土体积;

                total.回填石硝体积 += item.回填石硝体积;
                total.回填灰土体积 += item.回填灰土体积;
                total.回填水稳体积 += item.回填水稳体积;

                total.恢复水泥路面1 += item.恢复水泥路面1;
                total.恢复水泥路面2 += item.恢复水泥路面2;
                total.恢复水泥路面3 += item.恢复水泥路面3;
                total.恢复水泥路面4 += item.恢复水泥路面4;
                total.恢复水泥路面5 += item.恢复水泥路面5;
                total.恢复水泥路面6 += item.恢复水泥路面6;
                total.恢复水泥路面7 += item.恢复水泥路面7;

                total.恢复商混路面1 += item.恢复商混路面1;
                total.恢复商混路面2 += item.恢复商混路面2;
                total.恢复商混路面3 += item.恢复商混路面3;
                total.恢复商混路面4 += item.恢复商混路面4;
                total.恢复商混路面5 += item.恢复商混路面5;
                total.恢复商混路面6 += item.恢复商混路面6;
                total.恢复商混路面7 += item.恢复商混路面7;

                total.恢复花砖路面1 += item.恢复花砖路面1;
                total.恢复花砖路面2 += item.恢复花砖路面2;
                total.恢复花砖路面3 += item.恢复花砖路面3;
                total.恢复花砖路面4 += item.恢复花砖路面4;
                total.恢复花砖路面5 += item.恢复花砖路面5;
                total.恢复花砖路面6 += item.恢复花砖路面6;

                total.沟槽支撑面积1 += item.沟槽支撑面积1;
                total.沟槽支撑面积2 += item.沟槽支撑面积2;
                total.沟槽支撑面积3 += item.沟槽支撑面积3;
                total.沟槽支撑面积4 += item.沟槽支撑面积4;

                total.恢复柏油路面1 += item.恢复柏油路面1;
                total.恢复柏油路面2 += item.恢复柏油路面2;
                total.恢复柏油路面3 += item.恢复柏油路面3;
                total.恢复柏油路面4 += item.恢复柏油路面4;
                total.恢复柏油路面5 += item.恢复柏油路面5;
                total.恢复柏油路面6 += item.恢复柏油路面6;

                total.漏水量 += item.漏水量;
            }


            // Set again here so the row is labelled even when the list was empty and the loop
            // never ran.
            total.漏水地址 = "总计";
            total.路面刨掘长 = Math.Round(total.路面刨掘长, 2);
            total.路面刨掘宽 = Math.Round(total.路面刨掘宽, 2);
            total.路面刨掘面积 = Math.Round(total.路面刨掘面积, 2);
            total.路面刨掘深 = Math.Round(total.路面刨掘深, 2);
            total.覆土深度 = Math.Round(total.覆土深度, 2);
            // 管道口径 is an integer sum of diameters, so it gets no rounding.
            total.管道口径 = total.管道口径;
            total.路面切割周长 = Math.Round(total.路面切割周长, 2);

            total.柏油体积1 = Math.Round(total.柏油体积1, 2);
            total.柏油体积2 = Math.Round(total.柏油体积2, 2);
            total.柏油体积3 = Math.Round(total.柏油体积3, 2);

            total.混凝土体积1 = Math.Round(total.混凝土体积1, 2);
            total.混凝土体积2 = Math.Round(total.混凝土体积2, 2);
            total.混凝土体积3 = Math.Round(total.混凝土体积3, 2);

            total.花砖体积1 = Math.Round(total.花砖体积1, 2);
            total.花砖体积2 = Math.Round(total.花砖体积2, 2);

            total.垫层体积1 = Math.Round(total.垫层体积1, 2);
            total.垫层体积2 = Math.Round(total.垫层体积2, 2);
            total.垫层体积3 = Math.Round(total.垫层体积3, 2);
            total.垫层体积4 = Math.Round(total.垫层体积4, 2);
            total.垫层体积5 = Math.Round(total.垫层体积5, 2);
            total.垫层体积6 = Math.Round(total.垫层体积6, 2);
            total.垫层体积7 = Math.Round(total.垫层体积7, 2);
            total.垫层体积8 = Math.Round(total.垫层体积8, 2);
            total.垫层体积9 = Math.Round(total.垫层体积9, 2);

            total.素土体积1 = Math.Round(total.素土体积1, 2);
            total.素土体积2 = Math.Round(total.素土体积2, 2);
            total.素土体积3 = Math.Round(total.素土体积3, 2);
            total.素土体积4 = Math.Round(total.素土体积4, 2);
            total.素土体积5 = Math.Round(total.素土体积5, 2);
            total.素土体积6 = Math.Round(total.素土体积6, 2);
            total.素土体积7 = Math.Round(total.素土体积7, 2);

            total.稀泥体积1 = Math.Round(total.稀泥体积1, 2);
            total.稀泥体积2 = Math.Round(total.稀泥体积2, 2);
            total.稀泥体积3 = Math.Round(total.稀泥体积3, 2);
            total.管道体积 = Math.Round(total.管道体积, 2);

            total.混凝土支墩体积1 = Math.Round(total.混凝土支墩体积1, 2);
            total.混凝土支墩体积2 = Math.Round(total.混凝土支墩体积2, 2);
            total.混凝土支墩体积4 = Math.Round(total.混凝土支墩体积4, 2);
            total.混凝土支墩体积3 = Math.Round(total.混凝土支墩体积3, 2);

            total.其他构筑物体积1 = Math.Round(total.其他构筑物体积1, 2);
            total.其他构筑物体积2 = Math.Round(total.其他构筑物体积2, 2);
            total.其他构筑物体积4 = Math.Round(total.其他构筑物体积4, 2);
            total.其他构筑物体积3 = Math.Round(total.其他构筑物体积3, 2);

            total.砖砌构筑物体积1 = Math.Round(total.砖砌构筑物体积1, 2);
            total.砖砌构筑物体积2 = Math.Round(total.砖砌构筑物体积2, 2);
            total.砖砌构筑物体积3 = Math.Round(total.砖砌构筑物体积3, 2);
            total.砖砌构筑物体积4 = Math.Round(total.砖砌构筑物体积4, 2);


            total.人孔井拆值1 = Math.Round(total.人孔井拆值1, 2);
            total.人孔井拆值2 = Math.Round(total.人孔井拆值2, 2);
            total.人孔井拆值3 = Math.Round(total.人孔井拆值3, 2);
            total.人孔井砌值 = Math.Round(total.人孔井砌值, 2);

            total.表井拆值1 = Math.Round(total.表井拆值1, 2);
            total.表井拆值2 = Math.Round(total.表井拆值2, 2);
            total.表井拆值3 = Math.Round(total.表井拆值3, 2);
            total.表井砌值 = Math.Round(total.表井砌值, 2);

            total.余土外运公里数 = Math.Round(total.余土外运公里数, 2);
            total.余土外运体积 = Math.Round(total.余土外运体积, 2);

            total.发电机1 = Math.Round(total.发电机1, 2);
            total.发电机2 = Math.Round(total.发电机2, 2);
            total.发电机3 = Math.Round(total.发电机3, 2);
            total.发电机4 = Math.Round(total.发电机4, 2);

            total.抽水1 = Math.Round(total.抽水1, 2);
            total.抽水2 = Math.Round(total.抽水2, 2);
            total.抽水3 = Math.Round(total.抽水3, 2);
            total.抽水4 = Math.Round(total.抽水4, 2);

            total.松填原土体积 = Math.Round(total.松填原土体积, 2);
            total.夯填原土体积 = Math.Round(total.夯填原土体积, 2);

            total.回填石硝体积 = Math.Round(total.回填石硝体积, 2);
            total.回填灰土体积 = Math.Round(total.回填灰土体积, 2);
            total.回填水稳体积 = Math.Round(total.回填水稳体积, 2);

            total.恢复水泥路面1 = Math.Round(total.恢复水泥路面1, 2);
            total.恢复水泥路面2 = Math.Round(total.恢复水泥路面2, 2);
            total.恢复水泥路面3 = Math.Round(total.恢复水泥路面3, 2);
            total.恢复水泥路面4 = Math.Round(total.恢复水泥路面4, 2);
            total.恢复水泥路面5 = Math.Round(total.恢复水泥路面5, 2);
            total.恢复水泥路面6 = Math.Round(total.恢复水泥路面6, 2);
            total.恢复水泥路面7 = Math.Round(total.恢复水泥路面7, 2);

            total.恢复商混路面1 = Math.Round(total.恢复商混路面1, 2);
            total.恢复商混路面2 = Math.Round(total.恢复商混路面2, 2);
            total.恢复商混路面3 = Math.Round(total.恢复商混路面3, 2);
            total.恢复商混路面4 = Math.Round(total.恢复商混路面4, 2);
            total.恢复商混路面5 = Math.Round(total.恢复商混路面5, 2);
            total.恢复商混路面6 = Math.Round(total.恢复商混路面6, 2);
            total.恢复商混路面7 = Math.Round(total.恢复商混路面7, 2);

            total.恢复花砖路面1 = Math.Round(total.恢复花砖路面1, 2);
            total.恢复花砖路面2 = Math.Round(total.恢复花砖路面2, 2);
            total.恢复花砖路面3 = Math.Round(total.恢复花砖路面3, 2);
            total.恢复花砖路面4 = Math.Round(total.恢复花砖路面4, 2);
            total.恢复花砖路面5 = Math.Round(total.恢复花砖路面5, 2);
            total.恢复花砖路面6 = Math.Round(total.恢复花砖路面6, 2);

            total.恢复柏油路面1 = Math.Round(total.恢复柏油路面1, 2);
            total.恢复柏油路面2 = Math.Round(total.恢复柏油路面2, 2);
            total.恢复柏油路面3 = Math.Round(total.恢复柏油路面3, 2);
            total.恢复柏油路面4 = Math.Round(total.恢复柏油路面4, 2);
            total.恢复柏油路面5 = Math.Round(total.恢复柏油路面5, 2);
            total.恢复柏油路面6 = Math.Round(total.恢复柏油路面6, 2);

            total.沟槽支撑面积1 = Math.Round(total.沟槽支撑面积1, 2);
            total.沟槽支撑面积2 = Math.Round(total.沟槽支撑面积2, 2);
            total.沟槽支撑面积3 = Math.Round(total.沟槽支撑面积3, 2);
            total.沟槽支撑面积4 = Math.Round(total.沟槽支撑面积4, 2);

            total.漏水量 = Math.Round(total.漏水量, 2);
            return total;
        }
        #endregion

        #region 维修上报 -- 管道
        /// <summary>
        ///  查询管道维修上报台账(分页)
        /// </summary>
        public List<PipeMaintenanceCaseOverviewInfo> GetPipeMaintenanceCaseListWithPaging(
            int pageSize, int pageIndex, string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
            string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax,
            string department, string maintainType, string reportWay, string leakageArea, string leakageReason, string attachmentTeam, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // statusCode stays 0000 unless no data table comes back. Nothing below writes errMsg
            // before the check, so the failure test rests on dt alone.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PipeMaintenanceCaseOverviewInfo> list = new List<PipeMaintenanceCaseOverviewInfo>();
            // The event scope is fixed to business type 维修事件上报 and event 管道维修上报, whatever the
            // caller's other filters are.
            string sql = GetPipeMaintenanceCaseListSql(dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo, fillDateFrom, fillDateTo, 
                visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay, leakageArea, leakageReason, attachmentTeam, eventInfo, 
                "维修事件上报", "管道维修上报");

            // CaseThreadMethod carries both queries and their results: sqlCount is the unpaged
            // text, sqlDt is the possibly paged one, and its count and dt fields are read after
            // the threads finish.
            var threadMethod = new CaseThreadMethod();
            threadMethod.sqlCount = sql;

            //分页排序
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // Paging still needs the caller to pass some sortFields, but that value is
                // replaced, so pages are always ordered by 工单编号 in the requested direction.
                sortFields = "工单编号";//自定义需要排序的字段
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            threadMethod.sqlDt = sql;

            //线程
            var threadCount = new Thread(threadMethod.GetRecordCount);
            // The count and data queries run at the same time on two threads that share one
            // CaseThreadMethod instance. Both Joins must return before count and dt are read.
            threadCount.Start(threadMethod);
            var threadSql = new Thread(threadMethod.GetDataTable);
            threadSql.Start(threadMethod);
            //等待线程完成
            threadCount.Join();
            threadSql.Join();

            totalNum = threadMethod.count;
            var dt = threadMethod.dt;

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                // A failure returns null, not an empty list, with status 1004.
                return null;
            }

            Dictionary<string, List<string>> fieldDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                PipeMaintenanceCaseOverviewInfo item = new PipeMaintenanceCaseOverviewInfo();

                // CaseNo and 工单编号 both hold the work-order number. The row's fields come partly
                // from the event union, partly from 管道维修工单表 and partly from the flow tables joined
                // in GetPipeMaintenanceCaseListSql.
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.工单编号 = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);

                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);

                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // NextNodeID is fixed at "0"; this list makes no lookup of the next node.
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                item.责任单位 = DBTool.ToString(row["责任单位"]);
                item.求助内容 = DBTool.ToString(row["求助内容"]);
                item.回单信息 = DBTool.ToString(row["回单信息"]);
                item.完成时间 = DBTool.ToDateString(row["完成时间"]);

                item.热线工单号 = DBTool.ToString(row["热线工单号"]);
                // 工单状态 shows the current node name (节点名称), not 事件状态. 部门 repeats 上报人部门.
                item.工单状态 = DBTool.ToString(row["节点名称"]);
                item.漏水地址 = DBTool.ToString(row["漏水地址"]);
                item.派工时间 = DBTool.ToDateString(row["派工时间"]);
                item.反馈时间 = DBTool.ToDateString(row["反馈时间"]);
                item.填单时间 = DBTool.ToDateString(row["填单时间"]);
                item.签证时间 = DBTool.ToDateString(row["签证时间"]);
                item.管材 = DBTool.ToString(row["管材"]);
                item.管径 = DBTool.ToString(row["管道口径"]);
                item.报漏形式 = DBTool.ToString(row["报漏形式"]);
                item.漏水原因 = DBTool.ToString(row["漏水原因"]);
                item.反馈人员 = DBTool.ToString(row["反馈人员"]);
                item.维修类别 = DBTool.ToString(row["维修类别"]);
                item.情况说明 = DBTool.ToString(row["情况说明"]);
                item.用户意见 = DBTool.ToString(row["用户意见"]);
                item.处结时间 = DBTool.ToDateString(row["处结时间"]);
                item.部门 = DBTool.ToString(row["上报人部门"]);
                item.漏水区域 = DBTool.ToString(row["漏水区域"]);

                item.配属队伍 = DBTool.ToString(row["配属队伍"]);
                item.漏水量 = DBTool.ToString(row["漏水量"]);
                item.故障类别 = DBTool.ToString(row["故障类别"]);
                // 漏水管段 carries the 坐标位置 value under the alias set in the SQL builder.
                item.漏水管段 = DBTool.ToString(row["漏水管段"]);

                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 管道维修上报台账列表sql
        /// </summary>
        public string GetPipeMaintenanceCaseListSql(string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
            string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax,
            string department, string maintainType, string reportWay, string leakageArea, string leakageReason, string attachmentTeam, string eventInfo, string businessType = "维修事件上报", string eventType = "管道维修上报")
        {
            // 查询列表变量定义
            var flag = "";
            string sqlTotal = "";

            //1、获取事件
            string sql = @"select * from 工单事件配置表 where 1=1";
            // Both event filters default to the pipe-maintenance report. A blank value drops that
            // filter and widens the union to every matching configuration.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(@" and 业务类型 = '{0}'", businessType);
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(@" and 事件名称 = '{0}'", eventType);
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            //无对应事件
            if (dt == null || dt.Rows.Count == 0)
            {
                // When no configuration matches, an empty string is returned instead of SQL, and
                // callers receive it as the query text.
                return "";
            }

            // One SELECT per configured event is joined with 'union all'. Each branch reads the
            // table named in 事件主表 and keeps only rows of its own 事件名称: with two configuration rows
            // the text reads select … from table1 where 事件名称 = 'name1' union all select … from
            // table2 where 事件名称 = 'name2'. Every main table must have all the listed columns.
            sqlTotal = @"select distinct 事件名称,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,是否删除,责任单位,求助内容,回单信息,完成时间";
            List<string> lstTableName = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow item = dt.Rows[i];

                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref flag))
                {
                    lstTableName.Add(item["事件主表"].ToString());
                }

                sqlTotal += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";

                // The break on the last row stops a dangling ' union all select' from being added
                // after the final branch.
                if (i + 1 >= dt.Rows.Count)//最后一行
                {
                    break;
                }
                sqlTotal += " union all select distinct 事件名称,事件编号,事件状态,上报人名称,上报时间,更新时间,上报站点,处理站点,更新状态,是否删除,责任单位,求助内容,回单信息,完成时间";
            }

            // The union becomes T and is joined to 工单流程状态表 on both 事件编号 and 事件名称, then to 管道维修工单表.
            // These inner joins drop events that have no flow state or no pipe work order. The
            // remaining joins are left joins, so a case with no CIV_NOW_LANDFLOWGLOB row or no
            // configured node still appears, with empty flow fields.
            sqlTotal = string.Format(@"
            select T.*,caseTable.工单编号,caseTable.热线工单号,caseTable.漏水地址,caseTable.派工时间,caseTable.反馈时间,caseTable.填单时间,caseTable.签证时间,
            caseTable.管材,caseTable.管道口径,caseTable.报漏形式,caseTable.漏水原因,caseTable.反馈人员,caseTable.维修类别,caseTable.情况说明,caseTable.用户意见,
            caseTable.处结时间,caseTable.上报人部门,caseTable.漏水区域,caseTable.配属队伍,caseTable.漏水量,caseTable.坐标位置,caseTable.坐标位置 as 漏水管段,caseTable.故障类别,
            eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join 管道维修工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            left join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            left join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            left join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            left join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            left join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlTotal
           );

            // select distinct removes duplicate rows that several matches in the left joins can
            // produce. 'where 1=1' lets every later filter begin with ' and '.
            sqlTotal = string.Format("select distinct mainTable.* from ({0}) mainTable ", sqlTotal);
            sqlTotal += " where 1=1 ";

            // Each date range applies only when both ends are given. The end day is moved forward
            // by one and compared with '<', so a range ending on day D includes all of D. Both
            // bounds are written as yyyy-MM-dd HH:mm:ss.
            if (!string.IsNullOrWhiteSpace(dispatchDateFrom) && !string.IsNullOrWhiteSpace(dispatchDateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dispatchDateFrom, out dtFrom);
                DateTime.TryParse(dispatchDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sqlTotal += string.Format(" and 派工时间 >= '{0}' and 派工时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(feedbackDateFrom) && !string.IsNullOrWhiteSpace(feedbackDateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(feedbackDateFrom, out dtFrom);
                DateTime.TryParse(feedbackDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sqlTotal += string.Format(" and 反馈时间 >= '{0}' and 反馈时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(fillDateFrom, out dtFrom);
                DateTime.TryParse(fillDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sqlTotal += string.Format(" and 填单时间 >= '{0}' and 填单时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(visaDateFrom) && !string.IsNullOrWhiteSpace(visaDateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(visaDateFrom, out dtFrom);
                DateTime.TryParse(visaDateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sqlTotal += string.Format(" and 签证时间 >= '{0}' and 签证时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }



            // 反馈人员 must match exactly.
            if (!string.IsNullOrWhiteSpace(feedbackMan))
            {
                sqlTotal += " and 反馈人员 = '" + Esc(feedbackMan) + "'";
            }


            if (!string.IsNullOrWhiteSpace(caseStatus))
            {
                // 进行中 selects 是否结束 != 1 and 已完成 selects 是否结束 = 1; any other status adds nothing.
                // Under SQL comparison rules a NULL 是否结束 passes neither test.
                if (caseStatus.Equals("进行中"))
                {
                    sqlTotal += " and 是否结束 !=1 ";
                }
                else if (caseStatus.Equals("已完成"))
                {
                    sqlTotal += " and 是否结束 = 1 ";
                }
            }
            if (!string.IsNullOrWhiteSpace(orderState))
            {
                // orderState is matched against 节点名称, the current node, which the list also shows
                // as 工单状态.
                sqlTotal += string.Format(" and 节点名称='{0}'", Esc(orderState));
            }

            if (!string.IsNullOrWhiteSpace(tubeStock))
            {
                sqlTotal += string.Format(" and 管材='{0}'", Esc(tubeStock));
            }

            if (!string.IsNullOrWhiteSpace(pipeDiameterMin) && !string.IsNullOrWhiteSpace(pipeDiameterMax))
            {
                // The diameter range applies only when both ends are given. The values go into the
                // text unchanged, and both bounds are inclusive.
                sqlTotal += string.Format(" and 管道口径 >= {0} and 管道口径 <= {1}", pipeDiameterMin, pipeDiameterMax);
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                sqlTotal += string.Format(" and 上报人部门 = '{0}'", Esc(department));
            }
            if (!string.IsNullOrWhiteSpace(maintainType))
            {
                sqlTotal += string.Format(" and 维修类别 = '{0}'", Esc(maintainType));
            }
            if (!string.IsNullOrWhiteSpace(reportWay))
            {
                sqlTotal += string.Format(" and 报漏形式 = '{0}'", Esc(reportWay));
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                sqlTotal += string.Format(" and 漏水区域 = '{0}'", Esc(leakageArea));
            }
            if (!string.IsNullOrWhiteSpace(leakageReason))
            {
                sqlTotal += string.Format(" and 漏水原因 = '{0}'", Esc(leakageReason));
            }
            if (!string.IsNullOrWhiteSpace(attachmentTeam))
            {
                sqlTotal += string.Format(" and 配属队伍 = '{0}'", Esc(attachmentTeam));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed keyword is searched inside 热线工单号, 漏水地址 and 故障类别.
                sqlTotal += string.Format(" and (热线工单号 like '%{0}%' or 漏水地址 like '%{0}%' or 故障类别 like '%{0}%')", Esc(eventInfo.Trim()));
            }
            //21 删除状态
            sqlTotal += " and (是否删除 is null or 是否删除 <> 1)";

            // The deletion filter is always added last. Rows with 是否删除 = 1 never appear, while
            // NULL counts as not deleted.
            return sqlTotal;
        }

        /// <summary>
        /// 管道维修工单列表导出
        /// </summary>
        public List<string> ExportPipeMaintenanceCaseListInfo(string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
            string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax,
            string department, string maintainType, string reportWay, string leakageArea, string leakageReason, string attachmentTeam, string eventInfo, out string statusCode, out string errMsg)
        {
            // Exports the same rows as the paged list, without paging.
            statusCode = "";
            errMsg = "";
            List<string> urlList = new List<string>();
            string sql = GetPipeMaintenanceCaseListSql(dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo, fillDateFrom, fillDateTo, visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay, leakageArea, leakageReason, attachmentTeam, eventInfo, "维修事件上报", "管道维修上报");
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction))
            {
                // With both sortFields and direction, the query is wrapped so that row_number over
                // the requested order is added as column r. Both strings go into the SQL as given.
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //导出逻辑
            DataTable resultTable = new DataTable();
            // resultTable sets the Excel layout: the order columns are added here is their order
            // in the file. 序号 counts from 1 in row order, and 工单状态 is filled from 节点名称.
            resultTable.Columns.Add(new DataColumn("序号"));
            resultTable.Columns.Add(new DataColumn("热线工单号"));
            resultTable.Columns.Add(new DataColumn("工单状态"));
            resultTable.Columns.Add(new DataColumn("漏水地址"));
            resultTable.Columns.Add(new DataColumn("派工时间"));
            resultTable.Columns.Add(new DataColumn("责任单位"));
            resultTable.Columns.Add(new DataColumn("故障类别"));
            resultTable.Columns.Add(new DataColumn("求助内容"));
            resultTable.Columns.Add(new DataColumn("回单信息"));
            resultTable.Columns.Add(new DataColumn("完成时间"));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = resultTable.NewRow();
                dr["序号"] = (i + 1).ToString();
                dr["热线工单号"] = dt.Rows[i]["热线工单号"];
                dr["工单状态"] = dt.Rows[i]["节点名称"];
                dr["漏水地址"] = dt.Rows[i]["漏水地址"];
                dr["派工时间"] = dt.Rows[i]["派工时间"];
                dr["责任单位"] = dt.Rows[i]["责任单位"];
                dr["故障类别"] = dt.Rows[i]["故障类别"];
                dr["求助内容"] = dt.Rows[i]["求助内容"];
                dr["回单信息"] = dt.Rows[i]["回单信息"];
                dr["完成时间"] = dt.Rows[i]["完成时间"];
                resultTable.Rows.Add(dr);
            }
            // Export2Excel reports through statusCode and errMsg, replacing the empty values set
            // at the start. The list always carries exactly one entry: the string Export2Excel
            // returns.
            string downloadUrl = ExportOper.Export2Excel(resultTable, "管道维修工单列表", out statusCode, out errMsg);
            urlList.Add(downloadUrl);
            return urlList;
        }

        /// <summary>
        /// 管道维修工作单列表导出
        /// </summary>
        public List<string> ExportPipeMaintenanceWorkSheetListInfo(string sortFields, string direction, string dispatchDateFrom, string dispatchDateTo, string feedbackDateFrom, string feedbackDateTo, string recoveryDateFrom, string recoveryDateTo,
    string fillDateFrom, string fillDateTo, string visaDateFrom, string visaDateTo, string feedbackMan, string caseStatus, string orderState, string tubeStock, string pipeDiameterMin, string pipeDiameterMax,
    string department, string maintainType, string reportWay, string leakageArea, string leakageReason, string attachmentTeam, string eventInfo, out string statusCode, out string errMsg)
        {
            // Runs the same query as ExportPipeMaintenanceCaseListInfo; only the exported columns
            // differ. It adds 填单时间, 签证时间, 管材, 管道口径, 报漏形式, 漏水原因, 维修类别 and 漏水区域, and leaves out
            // 责任单位, 求助内容, 回单信息 and 完成时间.
            statusCode = "";
            errMsg = "";
            List<string> urlList = new List<string>();
            string sql = GetPipeMaintenanceCaseListSql(dispatchDateFrom, dispatchDateTo, feedbackDateFrom, feedbackDateTo, recoveryDateFrom, recoveryDateTo, fillDateFrom, fillDateTo, visaDateFrom, visaDateTo, feedbackMan, caseStatus, orderState, tubeStock, pipeDiameterMin, pipeDiameterMax, department, maintainType, reportWay, leakageArea, leakageReason, attachmentTeam, eventInfo, "维修事件上报", "管道维修上报");
            if (!string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction))
            {
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" + sql + ") t)t";
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //导出逻辑
            DataTable resultTable = new DataTable();
            resultTable.Columns.Add(new DataColumn("序号"));
            resultTable.Columns.Add(new DataColumn("工单状态"));
            resultTable.Columns.Add(new DataColumn("热线工单号"));
            resultTable.Columns.Add(new DataColumn("漏水地址"));
            resultTable.Columns.Add(new DataColumn("派工时间"));
            resultTable.Columns.Add(new DataColumn("填单时间"));
            resultTable.Columns.Add(new DataColumn("签证时间"));
            resultTable.Columns.Add(new DataColumn("管材"));
            resultTable.Columns.Add(new DataColumn("管道口径"));
            resultTable.Columns.Add(new DataColumn("报漏形式"));
            resultTable.Columns.Add(new DataColumn("漏水原因"));
            resultTable.Columns.Add(new DataColumn("维修类别"));
            resultTable.Columns.Add(new DataColumn("漏水区域"));
            resultTable.Columns.Add(new DataColumn("故障类别"));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = resultTable.NewRow();
                dr["序号"] = (i + 1).ToString();
                dr["工单状态"] = dt.Rows[i]["节点名称"];
                dr["热线工单号"] = dt.Rows[i]["热线工单号"];
                dr["漏水地址"] = dt.Rows[i]["漏水地址"];
                dr["派工时间"] = dt.Rows[i]["派工时间"];
                dr["填单时间"] = dt.Rows[i]["填单时间"];
                dr["签证时间"] = dt.Rows[i]["签证时间"];
                dr["管材"] = dt.Rows[i]["管材"];
                dr["管道口径"] = dt.Rows[i]["管道口径"];
                dr["报漏形式"] = dt.Rows[i]["报漏形式"];
                dr["漏水原因"] = dt.Rows[i]["漏水原因"];
                dr["维修类别"] = dt.Rows[i]["维修类别"];
                dr["漏水区域"] = dt.Rows[i]["漏水区域"];
                dr["故障类别"] = dt.Rows[i]["故障类别"];
                resultTable.Rows.Add(dr);
            }
            string downloadUrl = ExportOper.Export2Excel(resultTable, "管道维修工作单列表", out statusCode, out errMsg);
            urlList.Add(downloadUrl);
            return urlList;
        }

        /// <summary>
        /// 查询--管道维修上报工作单详细信息
        /// </summary>
        public List<string> GetWorkSheetDetailInfo(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resultList = new List<string>();
            string sql = @" select t.* from 管道维修工单表 t
                              where 1=1 and (t.是否删除 is null or t.是否删除 <> 1) ";

            // Deleted work orders are excluded. A blank caseNo adds no case filter, so every
            // remaining row of 管道维修工单表 is serialized.
            if (!string.IsNullOrEmpty(caseNo))
            {
                sql += string.Format(" and t.工单编号 = '{0}'", Esc(caseNo));
            }


            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);



            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = "查询数据库失败" + errMsg;
                // On failure the list holds a single empty string rather than being empty.
                resultList.Add("");
                return resultList;
            }
            string result = dt.ToJson();
            // A result of exactly ']' is treated as no data and leaves the list empty; otherwise
            // the JSON text is the only element. Callers therefore get zero elements for no data,
            // one empty string for a database failure, and one JSON string on success.
            if (result == "]")
            {
                result = "";
            }
            else
            {
                resultList.Add(result);
            }


            return resultList;
        }
        #endregion

        #region 已办箱
        /// <summary>
        /// 已办箱列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        public List<CaseItem_JN> GetCurrentUserDoneBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType,
             string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo, string caseStatus, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem_JN> lst = new List<CaseItem_JN>();

            string sqlCount = GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, caseStatus);
            // GetDoneBoxSql returns an empty string when the user has no matching event
            // configuration. In that case the empty list comes back with status 0000 before any
            // count runs.
            if (string.IsNullOrEmpty(sqlCount))
            {
                return lst;
            }

            // 查询-已办箱列表(用户)-总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlCount, out errMsg);
            //3.分页排序
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same paging window as elsewhere: pageSize 10 and pageIndex 1 give startIndex 1
                // and endIndex 11.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sqlCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, startIndex, endIndex, direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCount, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                // Unlike the pipeline ledger, this failure returns null.
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            // Any exception while mapping rows, the summary trimming included, abandons the whole
            // page: the method returns null with status 1004.
            try
            {
                Dictionary<string, List<string>> fieldDic = new Dictionary<string, List<string>>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    CaseItem_JN item = new CaseItem_JN();

                    item.CaseNo = DBTool.ToString(row["案件编号"]);
                    item.EventCode = DBTool.ToString(row["事件编号"]);
                    item.EventState = DBTool.ToString(row["事件状态"]);
                    item.EventName = DBTool.ToString(row["事件名称"]);

                    item.Station = DBTool.ToString(row["处理站点"]);
                    item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                    item.ReporterName = DBTool.ToString(row["上报人名称"]);
                    item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                    item.XY = DBTool.ToString(row["坐标位置"]);

                    item.StepID = DBTool.ToString(row["ID0"]);
                    item.LeakingArea = DBTool.ToString(row["漏水区域"]);//维修区域
                    item.RepairType = DBTool.ToString(row["维修类别"]);//维修类别
                    item.FlowName = DBTool.ToString(row["流程名称"]);
                    item.LeakingAddress = DBTool.ToString(row["漏水地址"]);
                    item.FlowID = DBTool.ToString(row["流程ID"]);
                    item.ActiveID = DBTool.ToString(row["活动ID"]);

                    item.ActiveName = DBTool.ToString(row["节点名称"]);
                    item.IsOver = DBTool.ToString(row["是否结束"]);
                    if (string.IsNullOrEmpty(item.ActiveName) && item.IsOver != "1")
                    {
                        item.ActiveName = DBTool.ToString(row["节点名称"]);
                    }
                    item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                    item.Direction = DBTool.ToString(row["移交方向"]);
                    item.BusinessType = DBTool.ToString(row["业务类型"]);
                    item.FinishTime = DBTool.ToDateString(row["办结时间"]);

                    // For NextStepID, each case's newest current, non-history LANDFLOWGLOB row is
                    // taken by ID0 (现状标志 = 1 and 历史标志 <> 1). It is returned only if its PRESTEP is
                    // this row's step and its 已办事件 is still empty, meaning the step after the
                    // user's finished step is still open. This runs one extra query per row.
                    string sql = string.Format(@"SELECT ID0 FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) 
                                        FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 )) t WHERE rid = 1 and PRESTEP={0} and 案件编号='{1}' and isnull(已办事件, '') = ''", item.StepID, item.CaseNo);
                    string nextStepID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    item.NextStepID = nextStepID;
                    // UndertakeNodes is looked up through FlowMethod by case number and the
                    // current user.
                    item.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(item.CaseNo, userID);


                    //摘要:步骤1-6,各个地方调用时的摘要不相同，点击已办箱回单时，查询每个摘要代表的字段信息
                    List<string> lstSummaryField = new List<string>();
                    // fieldDic caches summary field names by event name. GetSummaryFieldName
                    // therefore runs once per distinct event on the page, not once per row.
                    if (!fieldDic.ContainsKey(item.EventName))
                    {
                        lstSummaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                        fieldDic.Add(item.EventName, lstSummaryField);
                    }
                    else
                    {
                        lstSummaryField = fieldDic[item.EventName];
                    }
                    // The first entry of the cached list is a comma-separated list of names.
                    // Position num pairs field name num with query column 摘要num. Blank values are
                    // skipped; the others are appended as 'value — ' to Summary and
                    // 'name：value&emsp;' to SummaryDetail.
                    var fields = lstSummaryField[0].Split(',');
                    for (int num = 0; num < fields.Length; num++)
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + num].ToString()))
                        {
                            item.Summary += dt.Rows[i]["摘要" + num].ToString() + " — ";
                            item.SummaryDetail += fields[num] + "：" + dt.Rows[i]["摘要" + num].ToString() + "&emsp;";
                        }
                    }
                    //处理摘要最后的"&emsp;"
                    int indexSummaryDetail = item.SummaryDetail.Trim().LastIndexOf('&');
                    // Removes the trailing separator. '&emsp;' is six characters long, so the cut
                    // happens only when the last '&' begins exactly that tail, not when an
                    // ampersand sits inside a value.
                    if (indexSummaryDetail >= 0 && item.SummaryDetail.Trim().Substring(indexSummaryDetail).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(indexSummaryDetail).Trim();
                    }
                    //处理摘要最后的" — "
                    int indexSummary = item.Summary.Trim().LastIndexOf('—');
                    // Same idea for ' — '. For values v0 and v1, Summary is 'v0 — v1 — '; the last
                    // '—' of the trimmed text is its final character, so Remove and Trim leave 'v0
                    // — v1'.
                    if (indexSummary >= 0 && item.Summary.Trim().Substring(indexSummary).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(indexSummary).Trim();
                    }

                    item.DoingPage = DBTool.ToString(row["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                    item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                    item.BusinessCode = DBTool.ToString(row["业务编码"]);
                    item.EventMainTable = DBTool.ToString(row["事件主表"]);
                    item.FieldGroup = DBTool.ToString(row["字段集"]);
                    item.SummaryField = DBTool.ToString(row["摘要字段"]);
                    item.EventPurview = DBTool.ToString(row["事件权限"]);
                    item.IsCreate = DBTool.ToString(row["是否发起"]);
                    item.IsReport = DBTool.ToString(row["是否上报"]);
                    
                    lst.Add(item);
                }
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            return lst;
        }


        /// <summary>
        /// 已办箱列表sql
        /// </summary>
        /// <param name="userID">用户ID</param>
        public static string GetDoneBoxSql(string userID, string sysType, string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string caseStatus = "")
        {
            // Builds one user's done-box query in three layers. First come the event
            // configurations reachable through flows the user has handled; then a union of their
            // main tables with padded summary columns; then an outer join to the user's newest
            // finished step per case. Returns an empty string when no configuration qualifies.
            // Building the query may add an int 是否删除 column to event tables that lack one.
            var flag = "";

            //获取管辖事件
            string sql = @"select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {0}
                join 
                (
	                select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '" + Esc(userID) + @"') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";

            if (!string.IsNullOrEmpty(flowName))
            {
                // The template holds a {0} slot inside the join condition, so string.Format must
                // run in both branches. With flowName 'a,b' the slot becomes and t2.流程名称 in
                // ('a','b'); with none it is removed.
                sql = string.Format(sql, " and t2.流程名称 in (" + string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })) + ")");
            }
            else
            {
                sql = string.Format(sql, "");
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType and eventType accept comma-separated lists, each turned into a
                // quoted in-list: 'x,y' becomes in ('x','y').
                sql += string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // sysType 业务系统 excludes events whose 事件权限 contains ',工程管理'. Any other non-blank
                // value requires a comma followed by that value, so permission lists are expected
                // to have each entry preceded by a comma.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t1.事件权限 not like '%,工程管理%'";
                        break;
                    default:
                        sql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return "";
            }

            // maxLength is the longest summary field list across the events. Every union branch
            // must output the same number of columns, so each one emits 摘要0 through
            // 摘要(maxLength-1). Splitting an empty list still gives one element, so maxLength is at
            // least 1. Example: lists 'f1,f2,f3' and 'g1' give 3, and the second branch pads 摘要1
            // and 摘要2 with ''.
            int maxLength = 0;
            foreach (DataRow row in dt.Rows)
            {
                maxLength = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxLength);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,漏水地址,上报站点,处理站点,更新状态,坐标位置,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow item = dt.Rows[i];
                string[] summaryField = item["摘要字段"].ToString().Split(',');

                //关联工单表字段配置表，查询工单摘要字段
                string sqlSummaryField = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", item["事件主表"].ToString()
                                        );

                // The metadata query joins 工单表字段配置表 to information_schema.columns to learn each
                // summary field's DATA_TYPE in this event's main table. Split always returns at
                // least one element, so the in-list is always added.
                if (summaryField.Length > 0)
                {
                    sqlSummaryField += string.Format(" and 字段名 in ({0})", string.Join(",", summaryField.Select((a) => { return string.Format("'{0}'", a); })));
                }
                var dtColumns = DatabaseHelper.Instance.ExecuteDataTable(sqlSummaryField);

                for (int k = 0; k < maxLength; k++)
                {
                    bool flagValue = false;
                    // Missing positions and empty names become '' columns, keeping the branch's
                    // column count.
                    if (summaryField.Length <= k || summaryField[k] == "")
                    {
                        sql += ",'' as 摘要" + k;
                    }
                    else
                    {
                        for (int kk = 0; kk < dtColumns.Rows.Count; kk++)
                        {
                            if (dtColumns.Rows[kk]["字段名"].ToString().Equals(summaryField[k]))
                            {

                                // date and datetime fields use CONVERT style 20, which gives
                                // 'yyyy-mm-dd hh:mi:ss' text; other types are converted plainly to
                                // varchar(500). A configured field that is not found in the
                                // metadata is emitted as '', so the column count still matches.
                                if (dtColumns.Rows[kk]["DATA_TYPE"].ToString().Equals("datetime") || dtColumns.Rows[kk]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryField[k] + ",20) as 摘要" + k;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryField[k] + ") as 摘要" + k;
                                }
                                flagValue = true;
                                break;
                            }
                        }
                        if (!flagValue)
                        {
                            sql += ",'' as 摘要" + k;
                        }
                    }
                }
                // The union selects 是否删除 from every table, so a table without that column gets an
                // int column added at once. This schema change happens while the SQL is being
                // built, before the query runs.
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref flag))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { item["事件主表"].ToString() }, new string[] { "是否删除" }, new string[] { "int" }, ref flag);
                }

                sql += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                //21 删除状态
                sql += " and (是否删除 is null or 是否删除 <> 1)";
                if (i + 1 >= dt.Rows.Count)//最后一行
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,漏水地址,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }

            // The pipe work order is joined on 工单编号 = T.摘要1, the second summary column. 漏水区域 and
            // 维修类别 are therefore filled only for events whose second configured summary field
            // holds the work-order number; for the others they are NULL.
            sql = @"select T.* ,T1.漏水区域,T1.维修类别 from(" + sql + @")T 
                    left join 管道维修工单表 T1 on T1.工单编号 = T.摘要1";

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // With a date range, the 办结时间 test is also placed inside the latest-step subquery,
                // so rid = 1 picks each case's newest finished step inside the range, not its
                // newest overall. The bounds use DateTime.ToString(), the current culture's
                // format, with > start and <= end plus one day.
                string sqltime = string.Format(" and 办结时间 > '{0}' and 办结时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
                sql = string.Format(@"
                select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                from ({0}) T 
                JOIN [工单流程状态表] caseJoin on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = T.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {2} AND 已办事件 IS NOT NULL {1}) t WHERE rid = 1 ) doneStep 
                on caseJoin.[工单编号] = doneStep.案件编号 AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 ) AND doneStep.承办人ID = {2} 
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                LEFT JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                 where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0) ", sql, sqltime, DBTool.ToInt(userID));
            }
            else
            {
                // doneStep keeps, for each 案件编号, the user's newest LANDFLOWGLOB row that is no
                // longer the live current step (现状标志 <> 1 or 历史标志 <> 0) and has 已办事件 set. userID
                // goes into the query through DBTool.ToInt. Only cases with 是否结束 0 or 1 and a
                // non-empty 事件编号 remain.
                sql = string.Format(@"
                select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                from ({0}) T 
                JOIN [工单流程状态表] caseJoin on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = T.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {2} AND 已办事件 IS NOT NULL ) t WHERE rid = 1 ) doneStep 
                on caseJoin.[工单编号] = doneStep.案件编号 AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 ) AND doneStep.承办人ID = {2} 
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                LEFT JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                 where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0) ", sql, "", DBTool.ToInt(userID));
            }

            //8、查询条件
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));

            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                // flowNodeName is a single exact node name, unlike the comma lists accepted for
                // flowName.
                sql += string.Format(" and flowNode.节点名称 = '{0}'", flowNodeName);
            }

            // Wrapping the query in select distinct lets the filters below use the output column
            // names directly.
            sql = string.Format("select distinct * from ({0}) mainTable where 1=1 ", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState 'a,b' becomes 事件状态 in ('a','b'). The trailing comma is removed inside
                // the concatenation on the next line.
                string[] state = eventState.Split(',');
                string sqlState = "";
                foreach (string item in state)
                {
                    sqlState += string.Format("'{0}',", item);
                }
                sqlState.TrimEnd(',');
                sql += " and 事件状态 in (" + sqlState.TrimEnd(',') + ")";

            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The keyword is trimmed of spaces and of '-' at either end. It is searched in the
                // identity and reporter columns, in 维修类别 and 漏水区域, and in every padded 摘要 column
                // up to maxLength.
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 维修类别 like '%{0}%' or 漏水区域 like '%{0}%'", eventInfo.Trim('-').Trim());
                string sqlTemp = "";
                for (int i = 0; i < maxLength; i++)
                {
                    sqlTemp += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo.Trim('-').Trim());
                }
                sql += sqlTemp + ")";
            }
            //办结时间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and 办结时间 > '{0}' and 办结时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //案件状态
            if (!string.IsNullOrWhiteSpace(caseStatus))
            {
                if (caseStatus.Equals("进行中"))
                {
                    sql += " and 是否结束 != 1";
                }
                else if (caseStatus.Equals("已完成"))
                {
                    // The case-status filter has the same meaning as in the pipe-maintenance list:
                    // 进行中 is 是否结束 != 1, 已完成 is = 1, and other values add nothing.
                    sql += " and 是否结束 = 1";
                }
            }
            return sql;
        }


        /// <summary>
        /// 已办箱导出
        /// </summary>
        /// <param name="userID">用户ID</param>
        public string ExportDoneBox(string sortFields, string direction, string userID, string sysType
            , string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo, string caseStatus, out string statusCode, out string errMsg)
        {
            // Uses the done-box query without paging.
            statusCode = "0000";
            errMsg = "";
            string sql = GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, caseStatus);
            //3.排序
            if (!string.IsNullOrEmpty(sql) && !string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction))
            {
                // With both sortFields and direction, row_number over that order is added as
                // column r; both strings go into the SQL as given.
                sql = "select * from (select row_number() over(order by " + sortFields + " " + direction + ") r,*from(" +
                      sql + ") t)t";
            }

            // An empty query (no qualifying events) becomes an empty DataTable, so an Excel file
            // with only headers is still produced.
            var dt = string.IsNullOrEmpty(sql) ? new DataTable() : DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return "";
            }

            DataTable resultTable = new DataTable();
            // 序号 is typed Int32 and the other columns String. Each row's values come from a
            // CaseItem built for it, and 摘要 receives the joined summary text.
            resultTable.Columns.Add(new DataColumn("序号", Type.GetType("System.Int32")));
            resultTable.Columns.Add(new DataColumn("事件编号", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("工单编号", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("流程名称", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("经办环节", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("办结时间", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("上报人", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("上报部门", Type.GetType("System.String")));
            resultTable.Columns.Add(new DataColumn("摘要", Type.GetType("System.String")));
            Dictionary<string, List<string>> fieldDic = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(row["案件编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);

                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.Direction = DBTool.ToString(row["移交方向"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.FinishTime = DBTool.ToDateString(row["办结时间"]);
                item.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(item.EventCode, userID);

                //摘要:步骤1-6,各个地方调用时的摘要不相同，点击已办箱回单时，查询每个摘要代表的字段信息
                List<string> lstSummaryField = new List<string>();
                // Summary field names are cached per event name, as in the done-box list.
                if (!fieldDic.ContainsKey(item.EventName))
                {
                    lstSummaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    fieldDic.Add(item.EventName, lstSummaryField);
                }
                else
                {
                    lstSummaryField = fieldDic[item.EventName];
                }
                var fields = lstSummaryField[0].Split(',');
                for (int num = 0; num < fields.Length; num++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + num].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + num].ToString() + " — ";
                        item.SummaryDetail += fields[num] + "：" + dt.Rows[i]["摘要" + num].ToString() + "&emsp;";
                    }
                }

                DataRow dr = resultTable.NewRow();
                dr["序号"] = i + 1;
                dr["事件编号"] = item.EventCode;
                dr["工单编号"] = item.CaseNo;
                dr["流程名称"] = item.FlowName;
                dr["经办环节"] = item.UndertakeNodes;
                dr["办结时间"] = item.FinishTime;
                dr["上报人"] = item.ReporterName;
                dr["上报部门"] = item.ReporterDepart;
                dr["摘要"] = item.Summary;

                resultTable.Rows.Add(dr);
            }
            // statusCode and errMsg are reset before Export2Excel, whose out values become the
            // final status. The method returns the string Export2Excel gives back.
            statusCode = "0000";
            errMsg = "";
            return ExportOper.Export2Excel(resultTable, "已办箱", out statusCode, out errMsg);
        }
        #endregion

        #region 在办箱
        /// <summary>
        /// 查询当前用户在办列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        public List<PipeCaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType
            , string businessType, string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isHandback
            , out int totalNum, out string statusCode, out string errMsg)
        {
            // Forwards every argument unchanged to the main overload, which takes nodeName first
            // and sysType as its optional last parameter.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isReaded, isHandback, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 查询当前用户在办列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        public List<PipeCaseItem> GetCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isHandback, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PipeCaseItem> lst = new List<PipeCaseItem>();

            string sql = GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isHandback);

            // isReaded adds a left join to this user's 移交方向 = 0 history records, grouped by 工单编号
            // and 节点名称. '1' keeps rows the user has such a record for at the current node, '0'
            // keeps rows without one, and any other non-blank value joins without filtering. The
            // user name comes from WorkFlowSupport.GetUserNameByID.
            if (!string.IsNullOrEmpty(isReaded))
            {
                string strUserName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                sql = "SELECT T.* FROM (" + sql +") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + strUserName + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                if (isReaded == "1")
                {
                    sql += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    sql += " WHERE H.工单编号 IS NULL";
                }
            }
            // 查询总条数SQL
            string totalSql = GetDoingBoxCountSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isHandback);

            // The total comes from GetDoingBoxCountSqlByNodeName, a separate count over
            // FLOWDOINGCASE within the flow 管道维修流程 that applies the node, date, hand-back and
            // keyword filters. isReaded, sysType, businessType, operType, eventState and flowName
            // are not part of it.
            totalNum = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(totalSql, ref errMsg));

            // A total below 1 returns the empty list at once and skips the data query.
            if (totalNum < 1)
            {
                return lst;
            }
            //3.分页排序
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // Paging uses the same window arithmetic as the other lists: pageSize 15 and
                // pageIndex 2 give startIndex 16 and endIndex 31.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            Dictionary<string, List<string>> fieldDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                PipeCaseItem item = new PipeCaseItem();

                item.CaseNo = DBTool.ToString(row["案件编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.热线工单号 = DBTool.ToString(row["热线工单号"]);
                item.漏水地址 = DBTool.ToString(row["漏水地址"]);
                item.派工时间 = DBTool.ToString(row["派工时间"]);
                
                item.故障类别 = DBTool.ToString(row["故障类别"]);
                item.回单信息 = DBTool.ToString(row["回单信息"]);
                item.完成时间 = DBTool.ToString(row["完成时间"]);
                item.求助内容 = DBTool.ToString(row["求助内容"]);
                item.责任单位 = DBTool.ToString(row["责任单位"]);
                
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);


                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // 是否已到位 and 是否已反馈 come from GetDoingBoxSql. A blank value counts as '0'; '-1'
                // marks a main table without that column and leaves the item's flag unset; '1'
                // gives 1 and anything else gives 0.
                var isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
                if (string.IsNullOrEmpty(isArrive))
                {
                    isArrive = "0";
                }
                if (isArrive != "-1")
                {
                    item.IsArrive = isArrive == "1" ? 1 : 0;
                }
                var isFeedback = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeedback))
                {
                    isFeedback = "0";
                }
                if (isFeedback != "-1")
                {
                    item.IsFeedback = isFeedback == "1" ? 1 : 0;
                }
                // The next node is the first entry FlowManage.GetNextActives returns for the
                // current activity, or "0" when that call returns null. ActiveID must hold a
                // number for Convert.ToInt64.
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] nextActives = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                item.NextNodeID = nextActives == null ? "0" : nextActives[0].ID.ToString();
                item.ActiveName = DBTool.ToString(row["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.PreUnderTakeMan = DBTool.ToString(row["前承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);

                // A positive 工单是否反馈 on the flow state overrides the table's own 是否已反馈 and sets
                // IsFeedback to 1.
                if (DBTool.ToInt(row["工单是否反馈"]) > 0)
                {
                    item.IsFeedback = 1;
                }

                // Node type, summary names, overtime state and read time are looked up for each
                // row, so every listed case costs several more queries. The page size bounds that
                // cost.
                item.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));

                //摘要:步骤1-6,各个地方调用时的摘要不相同，点击在办箱回单时，查询每个摘要代表的字段信息
                List<string> lstSummaryField = new List<string>();
                if (!fieldDic.ContainsKey(item.EventName))
                {
                    lstSummaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    fieldDic.Add(item.EventName, lstSummaryField);
                }
                else
                {
                    lstSummaryField = fieldDic[item.EventName];
                }
                var fields = lstSummaryField[0].Split(',');
                for (int num = 0; num < fields.Length; num++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + num].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + num].ToString() + " — ";
                        item.SummaryDetail += fields[num] + "：" + dt.Rows[i]["摘要" + num].ToString() + "&emsp;";
                    }
                }
                // The same tail trimming as in the done box: a final '&emsp;' is cut from
                // SummaryDetail and a final '—' from Summary.
                int indexSummaryDetail = item.SummaryDetail.Trim().LastIndexOf('&');
                if (indexSummaryDetail >= 0 && item.SummaryDetail.Trim().Substring(indexSummaryDetail).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(indexSummaryDetail).Trim();
                }
                //处理摘要最后的" — "
                int indexSummary = item.Summary.Trim().LastIndexOf('—');
                if (indexSummary >= 0 && item.Summary.Trim().Substring(indexSummary).Length == 1)
                {
                    item.Summary = item.Summary.Remove(indexSummary).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                List<string> overTime = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTime[0];
                item.OverTimeInfo = overTime[1];
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.InterfaceConfig = dt.Rows[i]["接口配置"].ToString();

                // A new EventManageOper is created for each row only to fetch the read time for
                // this case, node and user.
                var eventManageOper = new EventManageOper();                
                item.ReadCaseTime = eventManageOper.GetReadCaseTime(item.CaseNo, item.ActiveName, userID); 
                
                lst.Add(item);
            }
            return lst;
        }
        
        /// <summary>
        /// 在办箱--自定义节点
        /// </summary>
        public string GetDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isHandback = "")
        {
            // Appends a node filter to the finished doing-box query. This works because
            // GetDoingBoxSql ends in a WHERE clause, optionally followed by the operType
            // condition. nodeName 'a,b' becomes 活动名称 in ('a','b').
            string sql = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isHandback);
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            return sql;
        }

        /// <summary>
        /// 在办箱-总条数SQL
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
        /// <param name="nodeName"></param>
        /// <param name="isHandback"></param>
        /// <returns></returns>
        public string GetDoingBoxCountSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isHandback = "")
        {
            // Counts open items for userID in FLOWDOINGCASE whose case belongs to 管道维修事件表 with a
            // non-empty 事件编号, within the fixed flow 管道维修流程. It excludes 无效 events and rows marked
            // deleted. userID is placed in the text unquoted, so it must be numeric.
            string sqlCount = "select count(0) from FLOWDOINGCASE doing\r\n             join [工单流程状态表] caseJoin on doing.案件编号 = caseJoin.工单编号\r\n             join 管道维修事件表 t1 on t1.[事件编号] = caseJoin.[事件编号] and t1.事件编号 != ''\r\n             where doing.承办人ID = " + userID + " and doing.流程名称 = '管道维修流程'\r\n             and t1.事件状态 < > '无效' and (是否删除 is null or 是否删除< > 1)";
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sqlCount += string.Format(" and doing.活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            // The 承办时间 range needs both ends: > start and <= end plus one day, written in the
            // current culture's default DateTime format.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sqlCount += string.Format(" and doing.承办时间 > '{0}' and doing.承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(isHandback))
            {
                // An isHandback that DBTool.ToInt reads as negative, such as '-1', counts only
                // rows with a negative 移交方向. Any other non-blank value counts rows with 移交方向 >= 0.
                if (DBTool.ToInt(isHandback) < 0)
                {
                    sqlCount += " and doing.移交方向<0";
                }
                else
                {
                    sqlCount += " and doing.移交方向>=0";
                }
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The trimmed keyword is searched in 工单编号, 漏水地址, 故障类别 and 热线工单号 of 管道维修事件表.
                sqlCount += string.Format(" and ( t1.工单编号 like '%{0}%'  or t1.漏水地址 like '%{0}%' or t1.故障类别 like '%{0}%' or t1.热线工单号 like '%{0}%') ", eventInfo);
            }
            return sqlCount;
        }

        /// <summary>
        /// 在办箱sql
        /// </summary>
        /// <param name="userID">用户ID</param>
        public string GetDoingBoxSql(string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string isHandback = "")
        {
            // Builds the doing-box query in the same layered way as GetDoneBoxSql. First, event
            // configurations are filtered by flow, business type and sysType. Next comes a union
            // over their main tables with padded summary columns and optional location columns.
            // Last come joins to FLOWDOINGCASE, FLOWNODE and the flow configuration tables.
            // Building it may add 是否删除 to event tables and 工单是否反馈 to 工单流程状态表.
            var flag = "";

            //1、获取事件
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                // With flowName, only configurations linked to those flows through 工单事件流程配置表 are
                // kept; 'a,b' becomes in ('a','b').
                sql = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Only 业务系统 and 工程管理 change the permission filter here. Any other sysType adds
                // nothing, whereas GetDoneBoxSql treats every other value as a required
                // permission.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            var eventConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            int maxLength = 0;
            foreach (DataRow row in eventConfig.Rows)
            {
                // maxLength is the widest summary list among the selected events, so every union
                // branch pads to that many 摘要 columns.
                maxLength = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxLength);
            }
            //按事件名称查询 -- 事件附加字段
            sql = "select 热线工单号,漏水地址,派工时间,故障类别,回单信息,完成时间,求助内容,责任单位,ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            List<string> lstTableName = new List<string>();
            for (int i = 0; i < eventConfig.Rows.Count; i++)
            {
                DataRow item = eventConfig.Rows[i];
                string[] summaryField = item["摘要字段"].ToString().Split(',');

                //关联工单表字段配置表、information_schema.columns，查询工单摘要字段及其数据类型
                string sqlSummaryField = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", item["事件主表"].ToString()
                                        );

                if (summaryField.Length > 0)
                {
                    sqlSummaryField += string.Format(" and 字段名 in ({0})", string.Join(",", summaryField.Select((a) => { return string.Format("'{0}'", a); })));
                }
                // Summary columns are built per position exactly as in GetDoneBoxSql: date types
                // use style 20, other types plain varchar(500), and missing fields ''.
                var dtColumns = DatabaseHelper.Instance.ExecuteDataTable(sqlSummaryField);

                for (int k = 0; k < maxLength; k++)
                {
                    //拼接宽查询表，每行都包含满额摘要字段
                    bool flagValue = false;//找到对应的摘要字段时置为true
                    if (summaryField.Length <= k || summaryField[k] == "")
                    {
                        sql += ",'' as 摘要" + k;
                    }
                    else
                    {
                        for (int kk = 0; kk < dtColumns.Rows.Count; kk++)
                        {
                            if (dtColumns.Rows[kk]["字段名"].ToString().Equals(summaryField[k]))
                            {
                                //增加数据类型判断
                                if (dtColumns.Rows[kk]["DATA_TYPE"].ToString().Equals("datetime") || dtColumns.Rows[kk]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryField[k] + ",20) as 摘要" + k;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryField[k] + ") as 摘要" + k;
                                }
                                flagValue = true;
                                break;
                            }
                        }
                        if (!flagValue)
                        {
                            sql += ",'' as 摘要" + k;
                        }
                    }
                }
                string position = "";
                // These four optional columns keep the union aligned. A table that has the column
                // contributes it; a missing 是否 column becomes '-1' and a missing location column
                // ''. GetCurrentUserDoingBox reads '-1' as "no such flag".
                foreach (var columnName in new string[] { "路径位置", "区域位置", "是否已到位", "是否已反馈" }) // 路径位置、区域位置、是否已到位、是否已反馈
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(item["事件主表"]), columnName, ref position))
                    {
                        sql += "," + columnName;
                    }
                    else if (columnName.StartsWith("是否"))
                    {
                        sql += ",'-1' as " + columnName;
                    }
                    else
                    {
                        sql += ",'' as " + columnName;
                    }
                }
                //21 必需有删除状态
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref flag))
                {
                    // Tables without 是否删除 are collected here and altered together after the loop.
                    lstTableName.Add(item["事件主表"].ToString());
                }

                // Each branch skips 无效 events already at the table level, before the outer state
                // filter.
                sql += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "' and 事件状态 <> '无效'";
                if (i + 1 >= eventConfig.Rows.Count)//最后一行
                {
                    break;
                }
                sql += " union all select 热线工单号,漏水地址,派工时间,故障类别,回单信息,完成时间,求助内容,责任单位,ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }
            // The collected tables receive an int 是否删除 column, and 工单流程状态表 gets 工单是否反馈 if it is
            // missing. Both happen before the query text is returned, because the query selects
            // those columns.
            if (lstTableName.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(lstTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref flag);
            }
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", ref flag))
            {
                string sqlIsReportSql = @"alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlIsReportSql, ref flag);
            }

            //关联工单流程状态表、在办案件、流程节点
            sql = string.Format(@"SELECT distinct caseJoin.工单是否反馈, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号
            ,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.前承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID, doing.承办意见,doing.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] 
            JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            JOIN  FLOWDOINGCASE doing on caseJoin.工单编号 = doing.案件编号
            JOIN FLOWNODE node on doing.活动ID = node.活动ID
            WHERE (evet.是否删除 is null or evet.是否删除 <> 1) ", sql);

            // The inner query joins flow state, the event union, configuration, FLOWDOINGCASE and
            // FLOWNODE with inner joins; flow state meets the union on 事件编号 alone. Only events
            // with an open doing item remain. Wrapping it as mainTable lets the filters below use
            // plain column names.
            sql = string.Format(@"select * from ({0}) mainTable where 1=1", sql);

            //8、查询条件
            //流程名称
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));

            }
            //承办时间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // The 承办时间 range needs both ends: > start and <= end plus one day.
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //工单编号/漏水地址/故障类别/热线工单号
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The trimmed keyword is searched in 案件编号, 漏水地址, 故障类别 and 热线工单号.
                sql += string.Format(" and ( 案件编号 like '%{0}%'  or 漏水地址 like '%{0}%' or 故障类别 like '%{0}%' or 热线工单号 like '%{0}%') ", eventInfo);
            }

            if (!string.IsNullOrWhiteSpace(userID)
                 && DBTool.ToInt(userID) != 0)
            {
                // A userID that is blank or converts to 0 lists every handler's items. Otherwise
                // only rows whose 承办人ID equals it are kept.
                sql += string.Format(" and 承办人ID={0}", userID);
            }

            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            else
            {
                // Without eventState, only 无效 events are excluded.
                sql += string.Format(" and 事件状态 <> '无效' ", "");
            }
            //移交方向
            if (!string.IsNullOrWhiteSpace(isHandback))
            {
                if (DBTool.ToInt(isHandback) < 0)
                {
                    // A negative isHandback keeps rows with 移交方向 < 0; any other value keeps the
                    // rest, the same rule as the count query.
                    sql += " and 移交方向<0";
                }
                else
                {
                    sql += " and 移交方向>=0";
                }
            }
            // The final join to 工单流程节点配置表 and 工单流程配置表 matches on 流程名称 and node name as an inner
            // join, so a doing item whose flow or node is not configured is dropped. It adds 操作类型
            // and the page and interface settings that GetCurrentUserDoingBox reads for each row.
            sql = string.Format(@"select distinct T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", operType);
            }
            return sql;
        }

        /// <summary>
        /// 查询当前用户在办列表 -- 自定义节点
        /// </summary>
        /// <param name="userID">用户ID</param>
        public static string GetDoingBoxSqlByNodeName2(string userID, string sysType, string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isHandback = "")
        {
            // Static counterpart of GetDoingBoxSqlByNodeName built on GetDoingBoxSql2; it appends
            // the 活动名称 list the same way.
            string sql = GetDoingBoxSql2(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isHandback);
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            return sql;
        }

        /// <summary>
        /// 在办箱sql
        /// </summary>
        /// <param name="userID">用户ID</param>
        public static string GetDoingBoxSql2(string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string isHandback = "")
        {
            // Variant of GetDoingBoxSql without the hot-line columns, the metadata lookup or the
            // location columns. Summary fields are CAST to varchar(500) whatever their type,
            // events are matched on both 事件编号 and 事件名称, FLOWCTRLTBL supplies 流程名称, and without
            // eventState only '处理中' events are kept.
            var flag = "";

            //1、获取事件
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(@"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            //2、按系统类型筛选事件权限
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
                }
            }
            var eventConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            int maxLength = 0;
            foreach (DataRow row in eventConfig.Rows)
            {
                maxLength = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxLength);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            List<string> lstTableName = new List<string>();
            for (int i = 0; i < eventConfig.Rows.Count; i++)
            {
                DataRow item = eventConfig.Rows[i];
                string[] summaryField = item["摘要字段"].ToString().Split(',');

                for (int k = 0; k < maxLength; k++)
                {
                    if (summaryField.Length <= k || summaryField[k] == "")
                    {
                        sql += ",'' as 摘要" + k;
                    }
                    else
                    {
                        // CAST uses the database's default conversion, so date fields are not
                        // forced into style 20 as they are in GetDoingBoxSql.
                        sql += ", cast(" + summaryField[k] + " as varchar(500)) as 摘要" + k;
                    }
                }
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref flag))
                {
                    lstTableName.Add(item["事件主表"].ToString());
                }

                sql += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                if (i + 1 >= eventConfig.Rows.Count)//最后一行
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }
            // Tables without 是否删除 get the int column before the query is returned, since every
            // branch selects it.
            if (lstTableName.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(lstTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref flag);
            }
            //3、编辑sqlTotal，需要查询的字段
            sql = string.Format(@"SELECT eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,doing.ID0,doing.案件编号,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo WHERE doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql);

            //4、外层查询条件
            sql = string.Format(@"select * from ({0}) mainTable where 1=1", sql);
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            //流程名称
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            //工单编号/事件编号
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The keyword is matched against the identity, reporter, flow and node columns and
                // against every padded 摘要 column.
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 活动名称 like '%{0}%'", eventInfo);
                string sqlTemp = "";
                for (int i = 0; i < maxLength; i++)
                {
                    sqlTemp += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sql += sqlTemp + ")";
            }
            //承办时间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            //用户ID搜索
            if (!string.IsNullOrWhiteSpace(userID)
                 && DBTool.ToInt(userID) != 0)
            {
                // A blank or zero userID lists every handler's items, as in GetDoingBoxSql.
                sql += string.Format(" and 承办人ID={0}", userID);
            }

            //状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }
            else
            {
                // Without eventState the default filter here is 事件状态 = '处理中', narrower than the
                // '<> 无效' of GetDoingBoxSql.
                sql += string.Format(" and 事件状态 = '处理中' ", "");
            }
            // 21 删除状态
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            //移交方向
            if (!string.IsNullOrWhiteSpace(isHandback))
            {
                if (DBTool.ToInt(isHandback) < 0)
                {
                    sql += " and 移交方向<0";
                }
                else
                {
                    sql += " and 移交方向>=0";
                }
            }
            sql = string.Format(@"select  T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", operType);
            }
            return sql;
        }

        #endregion

        #region 沉淀箱
        /// <summary>
        /// 获取沉淀箱列表(分页)
        /// </summary>
        public List<ProjectItem> GetCaseDepositBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo,
            string fileCode, string meterNo, out int totalNum, out string statusCode, out string errMsg
            )
        {
            // Returns an empty list with status 0000 when no event configuration matches. A
            // database failure also returns an empty list, with status 1004.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> lst = new List<ProjectItem>();

            string sql = GetCaseDepositBoxSql(businessType, station, projectState, depositMan, eventInfo, dateFrom, dateTo, fileCode, meterNo);
            if (string.IsNullOrEmpty(sql))
            {
                return lst;
            }

            // 查询-沉淀箱列表(用户)-总数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            //3.分页排序
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging window as elsewhere: pageSize 50 and pageIndex 2 give startIndex 51 and
                // endIndex 101.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //查询数据库异常
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return lst;
            }

            Dictionary<string, List<string>> fieldDic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectItem item = new ProjectItem();

                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);

                bool isOver = false;
                // FetchFlowMap is called once for each row; its flags are joined with commas into
                // FlowMap.
                var flags = FlowConfigOper.FetchFlowMap(item.CaseNo, out isOver);
                item.FlowMap = string.Join(",", flags.ToArray());
                item.EventState = DBTool.ToString(row["事件状态"]);

                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);

                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);

                //摘要:步骤1-6,各个地方调用时的摘要不相同，点击沉淀箱回单时，查询每个摘要代表的字段信息
                List<string> lstSummaryField = new List<string>();
                if (!fieldDic.ContainsKey(item.EventName))
                {
                    lstSummaryField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    fieldDic.Add(item.EventName, lstSummaryField);
                }
                else
                {
                    lstSummaryField = fieldDic[item.EventName];
                }
                // Summary text is assembled and trimmed the same way as in the done and doing
                // boxes.
                var fields = lstSummaryField[0].Split(',');
                for (int num = 0; num < fields.Length; num++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + num].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + num].ToString() + " — ";
                        item.SummaryDetail += fields[num] + "：" + dt.Rows[i]["摘要" + num].ToString() + "&emsp;";
                    }
                }
                int indexSummaryDetail = item.SummaryDetail.Trim().LastIndexOf('&');
                if (indexSummaryDetail >= 0 && item.SummaryDetail.Trim().Substring(indexSummaryDetail).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(indexSummaryDetail).Trim();
                }
                //处理摘要最后的" — "
                int indexSummary = item.Summary.Trim().LastIndexOf('—');
                if (indexSummary >= 0 && item.Summary.Trim().Substring(indexSummary).Length == 1)
                {
                    item.Summary = item.Summary.Remove(indexSummary).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                List<string> overTime = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overTime[0];
                item.OverTimeInfo = overTime[1];
                // ReadCaseTime is fetched with an empty userID, so a record by any operator at the
                // current node counts.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                // The deposit fields come from the FLOW_DEPOIST join in GetCaseDepositBoxSql; 状态
                // is the derived state, not 事件状态.
                item.DepositMan = DBTool.ToString(row["沉淀人"]);
                item.DepositTime = DBTool.ToDateString(row["沉淀时间"]);
                item.DepositOpinion = DBTool.ToString(row["沉淀意见"]);
                item.DepositState = DBTool.ToString(row["状态"]);

                lst.Add(item);
            }
            return lst;
        }

        /// <summary>
        /// 获取沉淀箱列表SQL
        /// </summary>
        /// <param name="businessType">业务类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="projectState">状态（进行中、注销、挂起、已完成）</param>
        /// <param name="depositMan">沉淀人</param>
        /// <param name="eventInfo">模糊查询条件（事件编号、工单编号、上报人、流程、节点、摘要）</param>
        /// <param name="dateFrom">沉淀起日</param>
        /// <param name="dateTo">沉淀止日</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="meterNo">表身号</param>
        /// <returns></returns>
        public string GetCaseDepositBoxSql(string businessType = "", string station = "", string projectState = "", string depositMan = "", string eventInfo = "",
            string dateFrom = "", string dateTo = "", string fileCode = "", string meterNo = ""
            )
        {
            // Unlike the other box builders, this one does not filter by user. Every case of the
            // selected business types appears, with its newest flow step, its current deposit
            // details and a derived 状态. It returns an empty string when no configuration matches.
            var flag = "";
            #region 1.获取事件
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] types = businessType.Split(',');
                string businessTypes = "";
                foreach (string item in types)
                {
                    businessTypes += string.Format("'{0}',", item);
                }
                businessTypes.TrimEnd(',');
                // businessType 'a,b' becomes 业务类型 in ('a','b').
                sql += string.Format(" and 业务类型 in ({0})", businessTypes.TrimEnd(','));
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            int maxLength = 0;
            foreach (DataRow row in dt.Rows)
            {
                maxLength = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxLength);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> lstTableName = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow item = dt.Rows[i];
                string[] summaryField = item["摘要字段"].ToString().Split(',');

                for (int k = 0; k < maxLength; k++)
                {
                    if (summaryField.Length <= k || summaryField[k] == "")
                    {
                        sql += ",'' as 摘要" + k;
                    }
                    else
                    {
                        // Summary columns are CAST to varchar(500) and padded with '' up to
                        // maxLength, so the union branches stay aligned.
                        sql += ", cast(" + summaryField[k] + " as varchar(500)) as 摘要" + k;
                    }
                }
                //21 必需有删除状态
                if (!DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", ref flag))
                {
                    lstTableName.Add(item["事件主表"].ToString());
                }

                sql += " from " + item["事件主表"].ToString() + " where 事件名称 = '" + item["事件名称"].ToString() + "'";

                if (i + 1 >= dt.Rows.Count)//最后一行
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }

            if (lstTableName.Count > 0)
            {
                // Tables without 是否删除 get the int column before the query is returned.
                DatabaseHelper.Instance.InsertColumn(lstTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref flag);
            }

            // landNow is each case's newest LANDFLOWGLOB row by ID0, with no 现状标志 or 历史标志
            // condition. 状态 is decided in order: a finished case is 已完成 even when 历史标志 is 1 or 16;
            // otherwise 1 gives 注销, 16 gives 挂起, and anything else 进行中. FLOW_DEPOIST rows with
            // 沉淀状态 = 1 on the newest step supply 沉淀时间, 沉淀意见 and 沉淀人. 最后沉淀时间 is the time of that
            // step's highest 沉淀ID with 沉淀状态 = 0.
            sql = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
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
            left join (select 案件记录,沉淀时间 as 最后沉淀时间 from FLOW_DEPOIST where FLOW_DEPOIST.沉淀ID in (select MAX(沉淀ID) from FLOW_DEPOIST where 沉淀状态=0 group by 案件记录)) depot on landNow.ID0 = depot.案件记录", sql);

            //从动态拼接的结果查询数据，并通过WHERE、AND确定筛选条件
            sql = string.Format(@"select * from ({0}) mainTable where 1=1 ", sql);

            //按档案编号、表身号查询工单编号
            string fileCodes = "";
            string meterNos = "";
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // FOR XML PATH('') folds the matching 工单编号 values into one string such as
                // 'C1,C2,', which is trimmed to 'C1,C2'.
                string fileGasContextInfo = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.档案编号='{0}'
                                                ) T
                                                for xml path('')", fileCode);
                fileCodes = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(fileGasContextInfo)).Trim(',');
            }
            if (!string.IsNullOrWhiteSpace(meterNo))
            {
                string meterGasContextInfo = string.Format(@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.表身号='{0}'
                                                ) T
                                                for xml path('')", meterNo);
                meterNos = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(meterGasContextInfo)).Trim(',');
            }
            // Archive and meter lookups are merged into one list, so a case found by either one is
            // kept. Example: fileCodes 'C1' and meterNos '' give 'C1,', which trims to ('C1').
            // When both find nothing the list is (''), which matches only a blank 工单编号.
            if (!string.IsNullOrWhiteSpace(fileCode) || !string.IsNullOrWhiteSpace(meterNo))
            {
                string findConditionCase = fileCodes + "," + meterNos;
                sql += string.Format(@" and 工单编号 in ({0}) ", string.Join(",", findConditionCase.Trim(',').Split(',').Select((a) => { return string.Format("'{0}'", a); })));
            }

            //station
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and T.处理站点 = '{0}'", station);
            }

            //projectState
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                // projectState is compared with the derived 状态: 进行中, 注销, 挂起 or 已完成.
                sql += string.Format(" and 状态 = '{0}'", projectState);
            }

            //depositMan
            if (!string.IsNullOrWhiteSpace(depositMan))
            {
                // depositMan is compared with the depositor's user name from FLOW_USERS, not with
                // a user ID.
                sql += string.Format(" and 沉淀人 = '{0}'", depositMan);
            }

            //eventInfo
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The trimmed keyword is searched in the identity, reporter, flow and node columns
                // and in every padded 摘要 column.
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string sqlTemp = "";
                for (int i = 0; i < maxLength; i++)
                {
                    sqlTemp += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sql += sqlTemp + ")";
            }

            //dateFrom
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime dtTo;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // The 沉淀时间 range needs both ends: > start and <= end plus one day.
                sql += string.Format(" and 沉淀时间 > '{0}' and 沉淀时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            //event删除状态
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            #endregion
            return sql;
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 根据工单编码和节点名称查找阅件时间
        /// </summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Reads a 移交方向 = 0 operation time from 工单历史操作记录表 for the case and node. A userID
            // narrows it to that user's name, while a blank userID accepts any operator. When no
            // row comes back the result is an empty string; otherwise DBTool.ToDateString formats
            // the value.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", caseNo, nodeName);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", userName);
            }
            var lastOperateTime = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (lastOperateTime == null)
            {
                return "";
            }
            return DBTool.ToDateString(lastOperateTime);
        }

        /// <summary>
        /// 获取任务养护人列表
        /// </summary>
        /// <param name="userID">用户id，通过userID查出所属站点</param>
        /// <param name="status">审核状态-空、已通过、未通过、待审核</param>
        /// <param name="taskTableName">养护台账-表名称-养护任务台账</param>
        /// <param name="station">站点，可能没有带过来</param>
        public List<string> GetTaskCureMan(string userID, string status,string taskTableName, string station, out string statusCode, out string errMsg)
        {
            // Collects the distinct names in 任务养护人 across the task ledger table named by
            // taskTableName. A blank userID returns at once with status 1001, and a failed query
            // gives status 1002 with an empty list.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return result;
            }
            // When the table has a 是否存在 column, only rows with 是否存在 = 1 count; a table without it
            // is read in full. The errMsg this check writes is replaced by the query's errMsg
            // later.
            var flag = DatabaseHelper.Instance.ExistColumn(taskTableName, "是否存在", ref errMsg);
            string sql = string.Format("SELECT * FROM {0} where 1=1 and 任务养护人 is not null and 任务养护人 != ''",taskTableName);
            if (flag)
            {
                sql += " and 是否存在 = 1";
            }
            //通过userID获取站点
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Unless the data-dictionary entry 养护台账忽略站点 is "1", rows are limited to the user's
                // stations. These are the user's level-1 groups whose name contains '站点_' ([_]
                // makes the underscore literal in LIKE), each matched by substring against 所属站点,
                // plus rows whose 所属站点 is empty or NULL.
                string igno = WorkFlowSupport.getDataDictValue("养护台账忽略站点");
                if ("1" != igno)
                {
                    List<string> conditions = new List<string>();
                    string sqlStation = @"select
	                            groups.名称
                           from
	                            flow_users users,
	                            flow_user_role roles,
	                            flow_groups groups
                           where
	                            users.用户id = roles.用户id
                           and roles.机构id = groups.机构id
                           and groups.级别 = 1
                           and users.用户id = '" + userID + "'"
                        + "\r\n and groups.名称 like '%站点[_]%'" // 带下划线的站点
                        ;
                    var dtAreaStation = DatabaseHelper.Instance.ExecuteDataTable(sqlStation);
                    foreach (DataRow row in dtAreaStation.Rows)
                    {
                        conditions.Add("所属站点 like '%" + DBTool.ToString(row["名称"]) + "%'");
                    }
                    conditions.Add("所属站点 = ''");
                    conditions.Add("所属站点 is null");
                    sql += " and (" + string.Join(" or ", conditions.ToArray()) + ")";
                }
            }

            if (!string.IsNullOrWhiteSpace(status))
            {
                // status goes inside in ( ) exactly as given, so the caller supplies quoted
                // values, for example '已通过','待审核'.
                sql += string.Format(" and 审核状态 in ( {0} ) ",status);
            }

            // station narrows the result to one exact 所属站点 on top of the user's station list.
            if (!string.IsNullOrWhiteSpace(station))
            {
                //所属站点
                sql += string.Format(" and 所属站点='{0}' ",station);
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = string.Format("查询列表数据失败：{0}！", errMsg);
                return result;
            }
            // A 任务养护人 cell may hold several comma-separated names. All of them are flattened,
            // de-duplicated and sorted by the whole string, so 'A,B' and 'B,C' give A, B, C.
            foreach (DataRow row in dt.Rows)
            {
                var unit = row["任务养护人"].ToString();
                if (!string.IsNullOrEmpty(unit))
                {
                    result.AddRange(unit.Split(',').ToList<string>());
                }
            }
            result = result.Distinct().ToList<string>();
            result = result.OrderBy(a => a.Substring(0)).ToList<string>();
            return result;
        }

        /// <summary>
        /// 单引号转义
        /// </summary>
        private static string Esc(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal: a'b
            // becomes a''b. null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
