/*
 * Builds SQL Server query text for project reports and returns it as strings without running it.
 * SelectFrom turns a list of field aliases into a select from CIV_GCGL_PROJECT_MAIN with the
 * needed joins. It uses field and table metadata that is read from two library tables on first use
 * and then kept in static lists. Each Select* method wraps that inner query in an outer select
 * that renames and computes columns, then appends filters built by the And* helpers. Each Summary*
 * method passes its Select* result to WithSummary for a row count and column totals, and
 * WithPaging turns a query into one page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DatabaseDAL;
using System.Data;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 自来水 - 勘测设计费用查询
    /// </summary>
    public static class MeterProjectQuery
    {
        private const string 主流程名称 = "桂林户表新装";
        /// <summary>
        /// Both cache loaders lock on this value, so only one of them loads at a time and
        /// concurrent first calls do not read the tables twice.
        /// </summary>
        private const string 支持并发 = "支持并发";

        #region - 数据结构 -

        /// <summary>
        /// One row of the table library, telling how a table joins onto its main table or tables:
        /// either JoinString is used as the whole join text, or a join is built from JoinType,
        /// TableName, MainTable and the two field names.
        /// </summary>
        private struct ProjectExtendTableInfo
        {
            /// <summary>表名</summary>
            public string TableName;
            /// <summary>表义</summary>
            public string TableDesc;
            /// <summary>主表名称, 如存在多个主表, 用英文逗号 "," 分割开</summary>
            public string MainTable;
            /// <summary>主表连接方式</summary>
            public string JoinType;
            /// <summary>主表连接字段</summary>
            public string MainTableField;
            /// <summary>本表连接字段</summary>
            public string ExtendTableField;
            /// <summary>连接字符，如果不为空，则上面字段可不填写, 会直接使用该字符连接</summary>
            public string JoinString;

            /// <summary>
            /// True when the given table's name is one of the names in this table's comma-separated
            /// MainTable list, after spaces are removed; an empty MainTable gives false. For
            /// example, MainTable "A, B" and a table named "B" give true. SelectFrom uses this to
            /// join a table only after the tables it depends on.
            /// </summary>
            public bool IsDependWith(ProjectExtendTableInfo table)
            {
                if (!string.IsNullOrWhiteSpace(this.MainTable))
                {
                    foreach (string tableName in this.MainTable.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!string.IsNullOrWhiteSpace(tableName))
                        {
                            if ((table.TableName == tableName))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Display text for inspection, such as "T / M" when a main table is set.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrWhiteSpace(this.MainTable))
                {
                    return string.Format("{0} / {1}", this.TableName, this.MainTable);
                }
                return this.TableName;
            }
        }

        /// <summary>
        /// One row of the field library. It maps a report alias either to OwnerTables.FieldName or
        /// to a free-form expression in FieldHolder; OwnerTables also names the tables that must be
        /// joined for the field.
        /// </summary>
        private struct ProjectFieldInfo
        {
            /// <summary>字段别名</summary>
            public string AliasName;
            /// <summary>所属表名, 如存在多个主表, 用英文逗号 "," 分割开</summary>
            public string OwnerTables; 
            /// <summary>字段名称</summary>
            public string FieldName;
            /// <summary>不规则字段名称， 持有者，如：[CIV_GCGL_BUSI_CHANGE].[受理施工状态] as 状态 </summary>
            public string FieldHolder;
            /// <summary>备注</summary>
            public string Remark;
            /// <summary>额外的连接字符</summary>
            public string ExtraJoinString;

            /// <summary>
            /// Display text for inspection: the alias with its column, its expression, or the alias
            /// alone.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrWhiteSpace(this.FieldName))
                {
                    return string.Format("{0}, {1}.{2}", this.AliasName, this.OwnerTables, this.FieldName);
                }
                else if (!string.IsNullOrWhiteSpace(this.FieldHolder))
                {
                    return string.Format("{0}, {1}", this.AliasName, this.FieldHolder);
                }
                return this.AliasName;
            }
        }

        /// <summary>
        /// Table metadata cache; null until the first successful load, and not reset anywhere in
        /// this class, so later changes in the library table are not seen until the process
        /// restarts.
        /// </summary>
        private static List<ProjectExtendTableInfo> s_AllProjectExtendTableInfo = null;

        /// <summary>
        /// Returns a new array each call via ToArray, so callers cannot add to or remove from the
        /// cached list.
        /// </summary>
        private static ProjectExtendTableInfo[] GetAllProjectExtendTableInfo()
        {
            lock (支持并发)
            {
                if (s_AllProjectExtendTableInfo != null)
                {
                    return s_AllProjectExtendTableInfo.ToArray();
                }

                // Only rows with EXIST = 1 that have a non-empty join type or a non-empty join
                // string are read, since a table without either cannot be placed in a join.
                string sql = @"select [表名], [表义], [主表名称], [主表连接方式], [主表连接字段], [本表连接字段], [连接字符]
                      from [CIV_GCGL_SYSTEM_TABLE_LIB] where [EXIST] = 1 and (([主表连接方式] is not null and [主表连接方式] <> '') or ([连接字符] is not null and [连接字符] <> ''))";

                string error = "";
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out error);

                List<ProjectExtendTableInfo> map = new List<ProjectExtendTableInfo>();
                // ToString on a DBNull column gives "", so null metadata columns become empty
                // strings, which the IsNullOrWhiteSpace checks below treat as unset.
                foreach (DataRow r in dt.Rows)
                {
                    map.Add(new ProjectExtendTableInfo
                    {
                        TableName = r["表名"].ToString().Trim(),
                        TableDesc = r["表义"].ToString().Trim(),
                        MainTable = r["主表名称"].ToString().Trim(),
                        JoinType = r["主表连接方式"].ToString().Trim(),
                        MainTableField = r["主表连接字段"].ToString().Trim(),
                        ExtendTableField = r["本表连接字段"].ToString().Trim(),
                        JoinString = r["连接字符"].ToString().Trim(),
                    });
                }
                // The cache is assigned only after every row is read, so an exception during
                // loading leaves it null and the next call loads again.
                s_AllProjectExtendTableInfo = map;
                return s_AllProjectExtendTableInfo.ToArray();
            }
        }

        private static List<ProjectFieldInfo> s_AllProjectFieldInfo = null;

        /// <summary>
        /// Same caching pattern as the table loader, but every row with EXIST = 1 is read, whatever
        /// its columns hold.
        /// </summary>
        private static ProjectFieldInfo[] GetAllProjectFieldInfo()
        {
            lock (支持并发)
            {
                if (s_AllProjectFieldInfo != null)
                {
                    return s_AllProjectFieldInfo.ToArray();
                }
                
                string sql = "select [字段别名], [所属表名], [字段名称], [不规则字段名称], [额外的连接字符], [备注] from [CIV_GCGL_SYSTEM_FIELD_LIB] where [EXIST] = 1";


                string error = "";
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out error);

                List<ProjectFieldInfo> map = new List<ProjectFieldInfo>();
                foreach (DataRow r in dt.Rows)
                {
                    map.Add(new ProjectFieldInfo
                    {
                        AliasName = r["字段别名"].ToString().Trim(),
                        OwnerTables = r["所属表名"].ToString().Trim(),
                        FieldName = r["字段名称"].ToString().Trim(),
                        FieldHolder = r["不规则字段名称"].ToString().Trim(),
                        ExtraJoinString = r["额外的连接字符"].ToString().Trim(),
                        Remark = r["备注"].ToString().Trim(),
                    });
                }
                s_AllProjectFieldInfo = map;
                return s_AllProjectFieldInfo.ToArray();
            }
        }
        #endregion

        #region - 扩展 -

        /// <summary>
        /// 解析字符串里以 “,” 号分割的项，并将这些项以 and in 条件返回字符串，如果入参为空，返回空
        /// </summary>
        public static string AndInQuot(this string text, string fieldName)
        {
            // Null, empty or whitespace input adds no filter.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }

            // Each comma-separated item is quoted, and its single quotes are doubled. For example,
            // "a,b'c" with field X gives " and X in ('a','b''c')". Items are not trimmed, so "a,
            // b" matches ' b', and a trailing comma adds ''.
            return string.Format(" and {0} in ({1})",
                fieldName,
                text.Split(',').Select(a => ("'" + a.Replace("'", "''") + "'")).Aggregate((a, n) => a + "," + n)
                );
        }

        /// <summary>
        /// 通知截止日期范围格式一般为: 2014-10-10,2014-10-20,
        /// </summary>
        public static string AndDateRange(this string dateString, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(dateString))
            {
                return "";
            }

            string[] date = dateString.Split(',');
            string sql = "";
            if (date.Length < 1)
            {
                return "";
            }

            string fromDate = null;
            string toDate = null;
            // A single value is both the lower and the upper day. For example, "D" gives >= 'D'
            // and < the midnight after D, which is the whole day.
            if (date.Length < 2)
            {
                fromDate = date[0];
                toDate = date[0];
            }
            else
            {
                // Parts after the second are ignored, so a trailing comma does no harm. An empty
                // first or second part drops that bound: "D1," only sets a lower bound, and ",D2"
                // only sets an upper bound.
                fromDate = date[0];
                toDate = date[1];
            }
           
            if (!string.IsNullOrWhiteSpace(fromDate))
            {
                // The lower bound is inclusive and is written as the given text, trimmed and with
                // quotes doubled, not as a parsed date.
                sql += string.Format(" and {0} >= '{1}'", fieldName, fromDate.Trim().Replace("'", "''"));
            }

            DateTime to;
            // The upper bound is added only when the text parses as a date in the current culture;
            // if parsing fails, no upper bound is added and no error is raised.
            if (!string.IsNullOrWhiteSpace(toDate) && DateTime.TryParse(toDate.Trim(), out to))
            {
                // The bound is the next midnight, and it is exclusive so that times during the end
                // date are still included. Example: "…,2014-10-20" gives < 2014-10-21 00:00:00.
                // The DateTime is written in ISO form, whatever the culture.
                sql += string.Format(" and {0} < '{1}'", fieldName, (to + TimeSpan.FromDays(1)).ToString("yyyy-MM-ddTHH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture));
            }
            return sql;
        }


        /// <summary>
        /// 返回字段是指定的 非空 or 非 “” 的判断, 以 and 拼接返回, 并以空格开始.
        /// </summary>
        public static string AndNotNullOrEmpty(string fieldName)
        {
            // Keeps only rows whose field is neither null nor an empty string; the field name is
            // used twice.
            return string.Format(" and {0} is not null and {0} <> ''", fieldName);
        }

        /// <summary>
        /// Like AndNotNullOrEmpty, but only the null test is added.
        /// </summary>
        public static string AndNotNull(string fieldName)
        {
            return string.Format(" and {0} is not null", fieldName);
        }

        /// <summary>
        /// 返回可以以分页形式返回指定数据(提示, 以下内容全用sql-server去理解),
        /// 排序使用指定字段以 direction 方向排序.
        /// </summary>
        public static string WithPaging(this string strSql, int pageSize, int pageNum, string sortField, string direction)
        {
            // Page numbers start at 1. With pageSize 20 and pageNum 3, from is 41 and to is 61,
            // which is the first row of the next page; GetPagedQuerySql2 decides how these bounds
            // are applied.
            int from = pageSize * (pageNum - 1) + 1;
            int to = pageSize * pageNum + 1;
            // Only the exact lowercase text "desc" requests descending order; any other value,
            // including "DESC", is passed as ascending.
            strSql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strSql, sortField, from, to, direction == "desc");
            return strSql;
        }

        /// <summary>
        /// Each argument may hold several comma-separated column names. At least one argument is
        /// needed, because Aggregate throws on an empty sequence.
        /// </summary>
        public static string WithSummary(this string strSql, params string[] fields)
        {
            if (string.IsNullOrWhiteSpace(strSql))
            {
                return strSql;
            }
            // For example, ("A", "B, C") gives "select count(1) as 合计数量, sum(isnull(A, 0)) as A,
            // sum(isnull(B, 0)) as B, sum(isnull(C, 0)) as C from (query) t". Nulls count as 0,
            // and the count is the number of rows the wrapped query returns. The names must be the
            // outer aliases of the wrapped query.
            strSql = string.Format("select count(1) as 合计数量, {1} from ({0}) t",
                strSql,
                fields.Select(g => g.Split(',').Select(a => string.Format(" sum(isnull({0}, 0)) as {0}", a.Trim())).Aggregate((a, n) => a + "," + n)).Aggregate((a, n) => a + "," + n)
                );
            return strSql;
        }

        #endregion - 扩展 -

        /// <summary>
        /// Every request string is checked against the field library, and aliases with no library
        /// row are dropped without error. At least one argument is needed for the Aggregate call.
        /// </summary>
        public static string SelectFrom(params string[] requestFields)
        {
            ProjectExtendTableInfo[] allTables = GetAllProjectExtendTableInfo();

            ProjectFieldInfo[] allFields = GetAllProjectFieldInfo();
            // All arguments are joined with commas, then spaces and line breaks are removed and
            // empty items are dropped. For example, ("a, b", "c\r\n ,d") gives a, b, c, d, so a
            // stray comma or newline in a request list does no harm.
            string[] aliasNames = requestFields.Aggregate((a, n) => a + "," + n).Replace(" ", "").Replace("\r", "").Replace("\n", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Ordering by FieldName only sets the order of the select columns; naming an alias
            // twice in a request does not add its column twice.
            var matchedFields = allFields.Where(fields => aliasNames.Contains(fields.AliasName))
                    .OrderBy(fields => fields.FieldName);
            var select = new StringBuilder();
            var extraJoinStrings = new List<string>();
            // The FROM table is always in the set, so tables that name it as their main table can
            // be joined.
            var dependTables = new List<string>()
            {
                "[CIV_GCGL_PROJECT_MAIN]",
            };

            foreach (var field in matchedFields)
            {
                // A line break is added before every field, including skipped ones; the leading
                // comma and line breaks are trimmed off at the end.
                select.AppendLine();
                if (!string.IsNullOrWhiteSpace(field.FieldName))
                {
                    // OwnerTables is used as it stands as the column prefix, so for this form the
                    // row's OwnerTables text is the column qualifier.
                    select.AppendFormat(", {0}.{1} as {2}", field.OwnerTables, field.FieldName, field.AliasName);
                }
                else if (string.IsNullOrWhiteSpace(field.FieldHolder))
                {
                    // A row with neither a field name nor an expression adds no column, no tables
                    // and no extra join.
                    continue;
                }
                else
                {
                    select.AppendFormat(", {0} as {1}", field.FieldHolder, field.AliasName);
                }
                // Each owner table is added once, with spaces removed, so a field from table C
                // makes C part of the join.
                if (!string.IsNullOrWhiteSpace(field.OwnerTables))
                {
                    foreach (var table in field.OwnerTables.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!string.IsNullOrWhiteSpace(table))
                        {
                            if (!dependTables.Contains(table))
                            {
                                dependTables.Add(table);
                            }
                        }
                    }
                }
                // Extra join text is kept in field order, without removing duplicates, and
                // appended after all the table joins.
                if (!string.IsNullOrWhiteSpace(field.ExtraJoinString))
                {
                    extraJoinStrings.Add(field.ExtraJoinString);
                }
            }

            IEnumerable<ProjectExtendTableInfo> relatedTables;

            int currentCount;
            // Repeats until a pass adds no new name. If C's main table is B and B's main table is
            // A, the first pass adds B and the next adds A. The list only grows, and names come
            // from a finite library, so the loop ends; names with no library row, such as the FROM
            // table, add nothing.
            do
            {
                relatedTables = allTables.Where(tables => dependTables.Contains(tables.TableName));
                currentCount = dependTables.Count;
                foreach (var table in relatedTables)
                {
                    if (!string.IsNullOrWhiteSpace(table.MainTable))
                    {
                        foreach (var mainTable in table.MainTable.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!string.IsNullOrWhiteSpace(mainTable))
                            {
                                if (!dependTables.Contains(mainTable))
                                {
                                    dependTables.Add(mainTable);
                                }
                            }
                        }
                    }
                }
            } while (dependTables.Count != currentCount);

            // Names in the set that have no table library row produce no join text.
            relatedTables = allTables.Where(tables => dependTables.Contains(tables.TableName));


            var join = new StringBuilder();
            var list = relatedTables.ToList();
            // Sorting by name first makes name order decide among tables that have no dependency
            // between them.
            list.Sort((x, y) => string.Compare(x.TableName, y.TableName));
            var ordered = new List<ProjectExtendTableInfo>();
            while (list.Count > 0)
            {
                // Picks the first remaining table that does not depend on any other remaining
                // table. With B (main A) and A (main the FROM table) left, A is taken first and
                // then B, so each join comes after the tables it refers to.
                int index = list.FindIndex(t => !list.Any(o => o.TableName != t.TableName && t.IsDependWith(o)));
                // When every remaining table depends on another one, as in a cycle, the first in
                // name order is taken so the loop still ends.
                if (index < 0)
                {
                    index = 0;
                }
                ordered.Add(list[index]);
                list.RemoveAt(index);
            }
            list = ordered;
            // 按表名排，让相关性更强的数据排放更紧密
            foreach (var table in list)
            {
                join.AppendLine();
                // A join string takes precedence and is used as it stands.
                if (!string.IsNullOrWhiteSpace(table.JoinString))
                {
                    join.Append(table.JoinString);
                }
                else if (!string.IsNullOrWhiteSpace(table.JoinType))
                {
                    // For example, JoinType "left join", table T, main M, fields F1 and F2 give
                    // "left join T on M.F1 = T.F2".
                    join.AppendFormat("{0} {1} on {2}.{3} = {1}.{4}", table.JoinType, table.TableName, table.MainTable, table.MainTableField, table.ExtendTableField);
                }
            }
            foreach (var str in extraJoinStrings)
            {
                join.AppendLine();
                join.Append(str);
            }


            // TrimStart removes the first field's leading line break and comma, so the column list
            // does not start with a comma.
            return string.Format("select {0} from CIV_GCGL_PROJECT_MAIN {1}", select.ToString().TrimStart(new char[] { ',', '\r', '\n' }), join.ToString());
        }

        /// <summary>
        /// Builds the pay detail summary for one notification date range with all other filters
        /// empty, and returns the SQL text.
        /// </summary>
        public static string TestSelectFrom()
        {
            return SummaryPayDetail(null, null, "2014-10-20,2014-10-23", null, null, null, null, null, null);
        }

        public static string SelectPayDetail(
            string 分中心ID, string 站点ID, string 通知日期, string 付款日期, string 工程类型ID, 
            string 受理号, string 勘察设计人员ID, string 付费编号, string 付费状态01)
        {
            // The inner query also selects the center, station, nature and user columns, which are
            // not in the outer output but are needed by the filters below.
            string oriSql = SelectFrom("工程受理号, 勘察工程性质名, 工程名称",
                @"本单付款编号, 本单项目工程款, 本单勘查设计费, 本单管道建设工程款, 本单付款合计
                , 本单付款截止日期, 本单付款通知人姓名, 本单付款通知日期, 本单付款时间, 本单已付款, 勘查分中心号, 勘查站点号, 勘察工程性质号, 勘查人用户ID");
            // The WHERE clause applies to the derived table t, so filters use the inner names such
            // as 勘查分中心号, not the outer aliases; "where 1=1" lets every filter start with " and".
            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 勘察工程性质名 as 工程类型
                    , 工程名称 as 工程名称
                    , 本单付款编号 as 付费编号
                    , 本单项目工程款 as 项目工程款
                    , 本单勘查设计费 as 勘察设计费
                    , 本单管道建设工程款 as 管道建设工程款
                    , 本单付款截止日期 as 付费截止日期
                    , 本单付款通知人姓名 as 通知人
                    , 本单付款通知日期 as 通知日期
                    , 本单付款时间 as 付费日期
                    , case 本单已付款 when '1' then '已付费' else '未付费' end as 付费状态
                    , 本单付款合计 as 总金额
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 工程类型ID.AndInQuot("勘察工程性质号");
            strSql += 通知日期.AndDateRange("本单付款通知日期");
            strSql += 付款日期.AndDateRange("本单付款时间");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 勘察设计人员ID.AndInQuot("勘查人用户ID");
            strSql += 付费编号.AndInQuot("本单付款编号");
            // The paid flag is filtered by its stored values, while the output shows '已付费' only
            // for '1' and '未付费' for every other value, including null.
            strSql += 付费状态01.AndInQuot("本单已付款");
            // Rows without a payment number or a project number are always excluded, whatever
            // filters are given.
            strSql += AndNotNullOrEmpty("本单付款编号");
            strSql += AndNotNullOrEmpty("工程受理号");
            return strSql;
        }

        public static string SummaryPayDetail(
            string 分中心ID, string 站点ID, string 通知日期, string 付款日期, string 工程类型ID,
            string 受理号, string 勘察设计人员ID, string 付费编号, string 付费状态01)
        {
            // WithSummary wraps the whole filtered query, so the totals use the outer aliases and
            // cover exactly the rows the detail query returns.
            return SelectPayDetail(分中心ID, 站点ID, 通知日期, 付款日期, 工程类型ID, 受理号, 勘察设计人员ID, 付费编号, 付费状态01)
                .WithSummary("项目工程款", "勘察设计费, 管道建设工程款")
                ;
        }

        public static string SelectFee(
            string 分中心ID, string 站点ID, string 施工单位ID, string 预算日期, string 工程类型ID, string 受理号, string 勘察设计人员ID)
        {
            // The "\r\n" and spaces inside the request lists are removed by SelectFrom before
            // matching.
            string oriSql = SelectFrom("工程受理号, 勘察工程性质名, 工程名称,工程地址, 工程施工方名称, 预算工程款, 预算工程款批减, 预算应收工程款, 预算水损总价, 预算建议施工队\r\n                "
                , "预算建议工期, 预算建议付施工单位款, 预算人姓名, 预算日期, 勘查分中心号, 勘查站点号, 勘察工程性质号, 勘查人用户ID");

            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 勘察工程性质名 as 工程类型
                    , 工程名称 as 工程名称
                    , 工程地址 as 工程地址
                    , 工程施工方名称 as 工程施工方名称
                    , 预算工程款 as 预算工程款
                    , 预算工程款批减 as 工程款批减
                    , 预算应收工程款 as 应收工程款
                    , 预算水损总价 as 水损总价
                    , 预算建议施工队 as 建议施工单位
                    , 预算建议工期 as 建议工期
                    , 预算建议付施工单位款 as 建议付施工单位款
                    , 预算人姓名 as 预算人
                    , convert(varchar(10), 预算日期, 23) as 预算日期
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 施工单位ID.AndInQuot("工程施工方名称");
            strSql += 工程类型ID.AndInQuot("勘察工程性质号");
            strSql += 预算日期.AndDateRange("预算日期");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 勘察设计人员ID.AndInQuot("勘查人用户ID");
            // The non-empty test on the designer column is added only when a designer filter is
            // given, so with no filter, rows without a designer are kept.
            if (!string.IsNullOrWhiteSpace(勘察设计人员ID))
            {
                strSql += AndNotNullOrEmpty("勘查人用户ID");
            }
            strSql += AndNotNullOrEmpty("工程受理号");
            return strSql;
        }

        public static string SummaryFee(
            string 分中心ID, string 站点ID, string 施工单位ID, string 预算日期, string 工程类型ID, string 受理号, string 勘察设计人员ID)
        {
            // Totals cover the budget amount, reduction, receivable, water loss and suggested
            // payment columns of the filtered fee rows.
            return SelectFee(分中心ID, 站点ID, 施工单位ID, 预算日期, 工程类型ID, 受理号, 勘察设计人员ID)
                .WithSummary("预算工程款", "工程款批减", "应收工程款, 水损总价, 建议付施工单位款");
        }

        public static string SelectFinancial(
            string 分中心ID, string 站点ID, string 结算日期, string 工程类型ID, string 受理号, string 结算人姓名, string 施工单位名称, string 结算单编号)
        {
            string oriSql = SelectFrom("工程受理号, 勘察工程性质名, 工程名称,工程地址, 工程施工方名称,预算应收工程款, 结算实收合计, 验收施工单位报结算, 结算工程材料款, 结算工程水表款 \r\n                "
                , "结算水损总价, 结算工程管理费, 结算已付总金额, 结算其他扣款, 结算其他费用备注, 结算单编号, 结算金额, 结算人姓名, 结算日期, 勘查分中心号, 勘查站点号, 勘察工程性质号");
            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 勘察工程性质名 as 工程类型
                    , 工程名称 as 工程名称
                    , 工程地址 as 工程地址
                    , 工程施工方名称 as 施工单位
                    , 预算应收工程款 as 预算应收工程款
                    , 结算实收合计 as 实收用户工程总价
                    , 验收施工单位报结算 as 最终工程造价
                    , 结算工程材料款 as 实际工程材料款
                    , 结算工程水表款 as 实际工程水表款
                    , 结算水损总价 as 水损总价
                    , 结算工程管理费 as 管理费
                    , 结算已付总金额 as 已付总金额
                    , 结算其他扣款 as 其它扣款
                    , 结算其他费用备注 as 其他扣款备注
                    , 结算金额 as 结算金额
                    , 结算单编号 as 结算单编号
                    , (结算实收合计 - (结算工程材料款 + 结算工程水表款 + 结算水损总价 + 结算工程管理费 + 结算已付总金额 + 结算其他扣款 + 结算金额)) as 盈亏
                    , 结算人姓名 as 结算人
                    , convert(varchar(10), 结算日期, 23) as 结算日期
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 工程类型ID.AndInQuot("勘察工程性质号");
            strSql += 结算日期.AndDateRange("结算日期");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 结算人姓名.AndInQuot("结算人姓名");
            strSql += 施工单位名称.AndInQuot("工程施工方名称");
            strSql += 结算单编号.AndInQuot("结算单编号");
            return strSql;
        }

        public static string SummaryFinancial(
            string 分中心ID, string 站点ID, string 结算日期, string 工程类型ID, string 受理号, string 结算人姓名, string 施工单位名称, string 结算单编号)
        {
            // Every money column, profit included, is totalled over the filtered settlement rows.
            return SelectFinancial(分中心ID, 站点ID, 结算日期, 工程类型ID, 受理号, 结算人姓名, 施工单位名称, 结算单编号)
                .WithSummary("实收用户工程总价", "最终工程造价", "实际工程材料款", "实际工程水表款", "水损总价", "管理费", "已付总金额, 其它扣款, 结算金额, 盈亏");
        }

        public static string SelectWaterLose(
            string 分中心ID, string 站点ID, string 工程类型ID, string 受理号, string 结算人姓名, string 施工单位名称, string 受理日期)
        {
            string oriSql = SelectFrom("工程受理号, 勘察工程性质名, 工程名称,工程地址, 工程施工方名称, 结算损失水量, 结算水损单价, 结算水损总价\r\n                "
                , "结算人姓名, 结算日期, 勘查分中心号, 勘查站点号, 勘察工程性质号,受理时间");
            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 勘察工程性质名 as 工程类型
                    , 工程名称 as 工程名称
                    , 工程地址 as 工程地址
                    , 工程施工方名称 as 施工单位
                    , 结算损失水量 as 损失水量
                    , 结算水损单价 as 水损单价
                    , 结算水损总价 as 水损总价
                    , convert(varchar(10), 受理时间, 23) as 受理日期
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 工程类型ID.AndInQuot("勘察工程性质号");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 结算人姓名.AndInQuot("结算人姓名");
            strSql += 施工单位名称.AndInQuot("工程施工方名称");
            // Only rows with a recorded water loss quantity and a project number are kept.
            strSql += AndNotNullOrEmpty("结算损失水量");
            strSql += AndNotNullOrEmpty("工程受理号");
            strSql += 受理日期.AndDateRange("受理时间");
            return strSql;
        }

        public static string SummaryWaterLose(
            string 分中心ID, string 站点ID, string 工程类型ID, string 受理号, string 结算人姓名, string 施工单位名称, string 受理日期)
        {
            // Totals are the lost quantity and the loss amount of the filtered rows.
            return SelectWaterLose(分中心ID, 站点ID, 工程类型ID, 受理号, 结算人姓名, 施工单位名称, 受理日期)
                .WithSummary("损失水量", "水损总价");
        }

        public static string SelectDebts(
            string 分中心ID, string 站点ID, string 工程类型ID, string 受理号, string 工程状态, string 受理日期)
        {
            string oriSql = SelectFrom("工程ID, 工程受理号, 勘察工程性质名, 工程名称,工程地址, 受理客户名称, 受理客户联系人, 预算应收工程款, 结算实收合计\r\n                "
                , "工程状态, 工程挂起原因, 勘查分中心号, 勘查站点号, 勘察工程性质号 , 受理时间");
            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 工程ID as 工程ID
                    , 勘察工程性质名 as 工程类型
                    , 工程名称 as 工程名称
                    , 工程地址 as 工程地址
                    , 受理客户名称 as 客户名称
                    , 受理客户联系人 as 联系人
                    , 预算应收工程款 as 预算总金额
                    , 结算实收合计 as 收费总金额
                    , case when (预算应收工程款 - 结算实收合计) < 0 then 0 else (预算应收工程款 - 结算实收合计) end as 欠费总金额
                    , 工程状态 as 状态
                    , 工程挂起原因 as 挂起备注
                    , convert(varchar(10), 受理时间, 23) as 受理日期
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 工程类型ID.AndInQuot("勘察工程性质号");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 工程状态.AndInQuot("工程状态");
            // Only the null test is applied to the receivable column.
            strSql += AndNotNull("预算应收工程款");
            strSql += AndNotNullOrEmpty("工程受理号");
            strSql += 受理日期.AndDateRange("受理时间");
            return strSql;
        }

        public static string SummaryDebts(
            string 分中心ID, string 站点ID, string 工程类型ID, string 受理号, string 工程状态, string 受理日期)
        {
            // The summary adds the budget, received and debt columns, with null debts counted as
            // 0.
            return SelectDebts(分中心ID, 站点ID, 工程类型ID, 受理号, 工程状态, 受理日期)
                .WithSummary("预算总金额", "收费总金额", "欠费总金额");
        }

        public static string SelectMaintenanceMeterial(
            string 分中心ID, string 站点ID, string 领用日期, string 受理号, string 施工单位名称, string 材料名称, string 规格)
        {
            // The stray comma at the end of the first line leaves an empty item, which SelectFrom
            // drops.
            string oriSql = SelectFrom(@" 工程受理号, 工程名称, 工程施工方名称, 领用材料名称, 领用材料规格, 领用材料数量, 领用材料单位, 领用材料单价, 领用材料ID,
                , 领用材料时间, 勘查分中心号, 勘查站点号");
            string strSql = string.Format(@"
                select 领用材料ID as ID, 工程受理号 as 受理号
                    , 工程施工方名称 as 施工单位
                    , 领用材料名称 as 材料名称
                    , 领用材料规格 as 规格
                    , round(sum(convert(real, 领用材料数量)), 2) as 实际数量
                    , 领用材料单位 as 单位
                    , 领用材料单价 as 单价
                    , round(sum(convert(real, 领用材料数量) * 领用材料单价), 2) as 金额
                    , convert(varchar(10), 领用材料时间, 23) as 领用日期
                from ({0}) t where 1=1", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 领用日期.AndDateRange("领用材料时间");
            strSql += 施工单位名称.AndInQuot("工程施工方名称");
            strSql += 材料名称.AndInQuot("领用材料名称");
            strSql += 规格.AndInQuot("领用材料规格");
            strSql += AndNotNullOrEmpty("领用材料名称");
            strSql += AndNotNullOrEmpty("工程受理号");
            // The filters must be appended before this GROUP BY; anything appended after it would
            // land outside the WHERE clause. Rows with the same material ID and the same other
            // listed columns are merged into one line.
            strSql += " group by 领用材料ID, 工程受理号, 工程施工方名称, 领用材料名称, 领用材料规格, 领用材料单位, 领用材料单价, 领用材料时间";
            return strSql;
        }

        public static string SummaryMaintenanceMeterial(
            string 分中心ID, string 站点ID, string 领用日期, string 受理号, string 施工单位名称, string 材料名称, string 规格)
        {
            // Over this grouped query the count is the number of grouped lines, not issue records,
            // and the totals add up the per-line quantity and amount.
            return SelectMaintenanceMeterial(分中心ID, 站点ID, 领用日期, 受理号, 施工单位名称, 材料名称, 规格)
                .WithSummary("实际数量", "金额");
        }

        public static string SelectMaintenanceMeter(
            string 分中心ID, string 站点ID, string 领用日期, string 受理号, string 施工单位名称, string 水表类型, string 水表口径)
        {
            string oriSql = SelectFrom(@"工程受理号, 工程名称, 工程施工方名称, 领用水表名称, 领用水表规格, 领用水表数量, 领用水表单位, 领用水表单价
                , 领用水表时间, 勘查分中心号, 勘查站点号");
            string strSql = string.Format(@"
                select 工程受理号 as 受理号
                    , 工程施工方名称 as 施工单位
                    , 领用水表名称 as 水表类型
                    , 领用水表规格 as 水表口径
                    , round(sum(convert(real, 领用水表数量)), 2) as 实际数量
                    , 领用水表单位 as 单位
                    , 领用水表单价 as 单价
                    , round(sum(convert(real, 领用水表数量) * 领用水表单价), 2) as 金额
                    , convert(varchar(10), 领用水表时间, 23) as 领用日期
                from ({0}) t where (领用水表时间 is not null)", oriSql);
            strSql += 分中心ID.AndInQuot("勘查分中心号");
            strSql += 站点ID.AndInQuot("勘查站点号");
            strSql += 受理号.AndInQuot("工程受理号");
            strSql += 领用日期.AndDateRange("领用水表时间");
            strSql += 施工单位名称.AndInQuot("工程施工方名称");
            strSql += 水表类型.AndInQuot("领用水表名称");
            strSql += 水表口径.AndInQuot("领用水表规格");
            strSql += AndNotNullOrEmpty("领用水表名称");
            strSql += AndNotNullOrEmpty("工程受理号");
            // There is no ID column in the grouping, so issues with the same project, unit, meter
            // type, size, unit price and time are merged into one line.
            strSql += " group by 工程受理号, 工程施工方名称, 领用水表名称, 领用水表规格, 领用水表单位, 领用水表单价,领用水表时间";
            return strSql;
        }

        public static string SummaryMaintenanceMeter(
            string 分中心ID, string 站点ID, string 领用日期, string 受理号, string 施工单位名称, string 水表类型, string 水表口径)
        {
            // Totals add the merged quantities and amounts; the count is the number of grouped
            // lines.
            return SelectMaintenanceMeter(分中心ID, 站点ID, 领用日期, 受理号, 施工单位名称, 水表类型, 水表口径)
                .WithSummary("实际数量", "金额");
        }
    }
}
