/*
 * Turns a QueryFilterCollection into one SQL WHERE clause over LANDFLOWGLOB and runs it either as
 * a paged, sorted list of ID0s or as a COUNT. Where walks the filters in order. It adds a fixed
 * condition for each state filter and a parameterised column test for the rest, appending every
 * argument to a shared list in the same order as its ? marks. Query and QueryTotalNum each rebuild
 * the clause from the same filters, so they agree. Only Query reads the paging and sorting
 * filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using ZalraVia.QuickDataBase;

namespace MelveTec.EgovInterface.DataProvider
{
    /// <summary>
    /// Finds the case steps (LANDFLOWGLOB rows) that a collection of query filters asks for and
    /// gives their ID0s, page by page, or their number. The step states read as the case boxes do:
    /// new = current with 移交方向 &gt; 100000, doing = current with 移交方向 &lt; 100000, done =
    /// 历史标志 = 1 or 现状标志 = 0, absolutely done = 历史标志 = 1. The case box's filters
    /// (CaseBoxDoing.ashx) read the cases that have a CASEBOX row (CASEBOX.CASENUMBER = 案件编号):
    /// new = a current step not yet handed on, doing = a current step handed on (both of a case not
    /// archived), done = the last step of an archived case; Sponsor = the CASEBOX row's sponsor;
    /// SingalCase keeps one step per case, the latest of those the other filters find.
    /// </summary>
    public class QueryStepData
    {
        /// <summary>
        /// Columns for the filters that compare a value. A filter that reaches Where's default
        /// branch without an entry here makes Where throw.
        /// </summary>
        private static readonly Dictionary<QueryFilterEnum, string> s_columns = new Dictionary<QueryFilterEnum, string>
        {
            { QueryFilterEnum.ID0, "ID0" }, { QueryFilterEnum.CaseNo, "案件编号" }, { QueryFilterEnum.CaseName, "案件名称" },
            { QueryFilterEnum.FlowID, "流程ID" }, { QueryFilterEnum.ActiveID, "活动ID" }, { QueryFilterEnum.TransactorID, "承办人ID" },
            { QueryFilterEnum.MainTransactorID, "主承办人" }, { QueryFilterEnum.TransactOpinion, "承办意见" }, { QueryFilterEnum.StepStatus, "案件状态" },
            { QueryFilterEnum.HandOverFlag, "移交方向" }, { QueryFilterEnum.AcceptDate, "承办时间" }, { QueryFilterEnum.DelayTime, "延迟时间" },
            { QueryFilterEnum.SequenceNO, "流水号" }, { QueryFilterEnum.Remark, "备注" }, { QueryFilterEnum.Prestep, "PRESTEP" },
            { QueryFilterEnum.GroupBindID, "分组ID" }, { QueryFilterEnum.DoneDate, "办结时间" }, { QueryFilterEnum.SpareTime, "时限" },
        };

        private readonly QueryFilterCollection m_filters;
        private readonly IDataBaseHandler m_handler;

        public QueryStepData(QueryFilterCollection filters)
        {
            // A null collection becomes an empty one, so Where returns the match-all clause
            // instead of failing.
            m_filters = filters ?? new QueryFilterCollection();
            m_handler = SysObjects.CreateDbHandler();
        }

        /// <summary>The ID0s of the matching steps, the page the filters ask for (all when no page size is given).</summary>
        public string[] Query()
        {
            List<object> values = new List<object>();
            string where = Where(values);
            // PageSize wins, then QueryWithLimitedNum, then 0, which means no paging. A missing or
            // non-numeric value falls through, so PageSize "x" with QueryWithLimitedNum "20" gives
            // a page size of 20.
            int pageSize = Number(QueryFilterEnum.PageSize, Number(QueryFilterEnum.QueryWithLimitedNum, 0));
            int pageIndex = Number(QueryFilterEnum.PageIndex, 0);
            string order = "ID0";
            QueryFilter orderFilter = Find(QueryFilterEnum.OrderField);
            // The sort column goes into the SQL text, so it is accepted only if it holds letters,
            // digits and underscores. 承办时间 passes, while "承办时间 DESC" fails and leaves the order on
            // ID0.
            if (orderFilter != null && IsColumnName(orderFilter.QueryData)) order = orderFilter.QueryData;
            QueryFilter ascFilter = Find(QueryFilterEnum.SortAscending);
            bool desc = ascFilter == null || !string.Equals(ascFilter.QueryData, "true", StringComparison.OrdinalIgnoreCase);

            // The sort column is selected as well so that the paged SQL can order by it. For ID0
            // it is aliased ORDER_KEY, so the row does not carry two columns of the same name.
            ParameterizedSQL sql = m_handler.DbAdapter.AdaptSQLAnonymousParams("SELECT ID0, " + (order == "ID0" ? "ID0 AS ORDER_KEY" : order) + " FROM LANDFLOWGLOB WHERE " + where, values.ToArray());
            string text;
            // With paging, the generator wraps the statement, keyed on ID0 and sorted by the
            // selected column; without it, the whole result is sorted and returned.
            if (pageSize > 0)
                text = m_handler.DbAdapter.GetSQLGenerator().CreatePagedSQL(sql.SQL, pageIndex, pageSize, "ID0", order == "ID0" ? "ORDER_KEY" : order, desc).SQL;
            else
                text = sql.SQL + " ORDER BY " + order + (desc ? " DESC" : " ASC");
            DataSet ds = m_handler.ExecuteQuery(text, sql.Parameters);
            List<string> ids = new List<string>();
            foreach (DataRow row in ds.Tables[0].Rows)
                ids.Add(Convert.ToString(row["ID0"], CultureInfo.InvariantCulture));
            return ids.ToArray();
        }

        /// <summary>How many steps match, whatever the page.</summary>
        public int QueryTotalNum()
        {
            List<object> values = new List<object>();
            // Uses the same Where as Query. Page and sort filters add nothing to that clause, so
            // the count covers every page.
            ParameterizedSQL sql = m_handler.DbAdapter.AdaptSQLAnonymousParams("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE " + Where(values), values.ToArray());
            return Convert.ToInt32(m_handler.ExecuteScalar(sql.SQL, sql.Parameters));
        }

        private QueryFilter Find(QueryFilterEnum e)
        {
            foreach (QueryFilter f in m_filters)
                if (f.FilterEnum == e) return f;
            return null;
        }

        private int Number(QueryFilterEnum e, int fallback)
        {
            QueryFilter f = Find(e);
            int n;
            return f != null && int.TryParse(f.QueryData, out n) ? n : fallback;
        }

        private static bool IsColumnName(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
                if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
            return true;
        }

        private string Where(List<object> values)
        {
            List<string> parts = new List<string>();
            bool singalCase = false;
            // Conditions are joined with AND in filter order. Parameters bind by position, so each
            // value must be added to values at the moment its ? text is added.
            foreach (QueryFilter f in m_filters)
            {
                switch (f.FilterEnum)
                {
                    // Only sets a flag. The grouping is applied after all conditions are built, so
                    // it wraps their combined clause.
                    case QueryFilterEnum.SingalCase: singalCase = true; break;
                    case QueryFilterEnum.DoingCase: parts.Add("现状标志 = 1 AND 移交方向 < 100000 AND " + NotArchived + " AND " + InCaseBox); break;
                    case QueryFilterEnum.CaseBoxNewFlag: parts.Add("现状标志 = 1 AND 移交方向 > 100000 AND " + NotArchived + " AND " + InCaseBox); break;
                    // For each case number, keeps the history step with the greatest ID0, and only
                    // for cases that have a CASEBOX row.
                    case QueryFilterEnum.CaseBoxDoneFlag: parts.Add("ID0 IN (SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE 历史标志 = 1 GROUP BY 案件编号) AND " + InCaseBox); break;
                    // The one fixed condition that takes a parameter; the sponsor value is added
                    // right after its text.
                    case QueryFilterEnum.Sponsor: parts.Add("案件编号 IN (SELECT CASENUMBER FROM CASEBOX WHERE BOXSPONSOR = ?)"); values.Add(f.QueryData); break;
                    case QueryFilterEnum.NewStep: parts.Add("现状标志 = 1 AND 移交方向 > 100000"); break;
                    case QueryFilterEnum.WFAbleToTackle: parts.Add("现状标志 = 1 AND " + NotArchived); break;
                    case QueryFilterEnum.DoingStep:
                    case QueryFilterEnum.GeneralDoingStep: parts.Add("现状标志 = 1 AND 移交方向 < 100000"); break;
                    case QueryFilterEnum.DoneStep:
                    case QueryFilterEnum.GeneralDoneStep: parts.Add("(历史标志 = 1 OR 现状标志 = 0)"); break;
                    case QueryFilterEnum.AbsoluteDoneStep: parts.Add("历史标志 = 1"); break;
                    case QueryFilterEnum.Supervised: parts.Add("督办ID > 0"); break;
                    case QueryFilterEnum.HasHandOverAthourity: parts.Add("(会办标志 IS NULL OR 会办标志 = 0)"); break;
                    case QueryFilterEnum.ExcludeBinded: parts.Add("(分组ID IS NULL OR 分组ID = 0)"); break;
                    case QueryFilterEnum.QueryWithNoChild: parts.Add("(母流程入口ID0 IS NULL OR 母流程入口ID0 = 0)"); break;
                    case QueryFilterEnum.FilterByNoDealTs: parts.Add("现状标志 = 1 AND (历史标志 IS NULL OR 历史标志 = 0)"); break;
                    // Adds no condition; Query reads it only as the page-size fallback.
                    case QueryFilterEnum.QueryWithLimitedNum: break;
                    case QueryFilterEnum.CustomeQueryCondition: parts.Add("(" + f.CustomQueryCondition + ")"); break;
                    case QueryFilterEnum.PageSize:
                    case QueryFilterEnum.PageIndex:
                    case QueryFilterEnum.OrderField:
                    case QueryFilterEnum.Order:
                    case QueryFilterEnum.SortAscending: break;
                    default:
                        string column;
                        // A filter with neither a fixed condition nor a column mapping stops the
                        // query instead of being silently ignored.
                        if (!s_columns.TryGetValue(f.FilterEnum, out column))
                            throw new ArgumentException("the step query cannot filter on " + f.FilterEnum);
                        parts.Add(Condition(column, f, values));
                        break;
                }
            }
            // With no conditions, the clause becomes 1 = 1, so the SQL after WHERE stays valid.
            string where = parts.Count == 0 ? "1 = 1" : string.Join(" AND ", parts.ToArray());
            // SingalCase keeps the largest ID0 per case among the matching rows. For example, if
            // case A has matching steps 5 and 9, only 9 is returned. The wrapper only adds text
            // around the clause, so the parameter order is unchanged.
            return singalCase ? "ID0 IN (SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE " + where + " GROUP BY 案件编号)" : where;
        }

        private const string InCaseBox = "案件编号 IN (SELECT CASENUMBER FROM CASEBOX)";
        // An archived case keeps its last step current (现状标志 = 1) with 历史标志 = 1.
        private const string NotArchived = "(历史标志 IS NULL OR 历史标志 = 0)";

        private static string Condition(string column, QueryFilter f, List<object> values)
        {
            // ArrayDate takes precedence over QueryData whenever it is set, even when Operate is
            // not In.
            if (f.ArrayDate != null || f.Operate == QueryOperate.In)
            {
                List<string> marks = new List<string>();
                // QueryData "a, b" yields two parameters, "a" and "b". A null QueryData splits
                // into one empty value, which gives column IN (?).
                if (f.ArrayDate != null)
                    foreach (object o in f.ArrayDate) { marks.Add("?"); values.Add(o); }
                else
                    foreach (string s in (f.QueryData ?? "").Split(',')) { marks.Add("?"); values.Add(s.Trim()); }
                // An empty ArrayDate yields 1 = 0, so the filter matches nothing instead of
                // producing an invalid IN ().
                return marks.Count == 0 ? "1 = 0" : column + " IN (" + string.Join(", ", marks.ToArray()) + ")";
            }
            string op;
            object value = f.QueryData;
            switch (f.Operate)
            {
                case QueryOperate.Less: op = "<"; break;
                case QueryOperate.LessAndEqual: op = "<="; break;
                case QueryOperate.Great: op = ">"; break;
                case QueryOperate.GreatAndEqual: op = ">="; break;
                case QueryOperate.Like: op = "LIKE"; break;
                // Inline surrounds the value with % for a contains match, while Like passes
                // QueryData with whatever wildcards it already holds.
                case QueryOperate.Inline: op = "LIKE"; value = "%" + f.QueryData + "%"; break;
                default: op = "="; break;
            }
            values.Add(value);
            return column + " " + op + " ?";
        }
    }
}
