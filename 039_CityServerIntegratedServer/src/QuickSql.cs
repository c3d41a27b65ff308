/*
 * Builds SQL where-clause fragments as strings, mostly through extension methods on the value
 * being filtered. Each fragment begins with " and ", so it can only follow an existing condition
 * and fragments can be concatenated. A null or whitespace value yields an empty fragment in every
 * value method except Equal, so optional filters simply drop out. Values pass through Escape,
 * while field names are inserted verbatim. WithSummary wraps a finished query to add a row count
 * and per-column sums.
 */
using System;
using System.Globalization;
using System.Linq;

namespace CityServer.IntegratedServer
{
    public static class QuickSql
    {
        /// <summary>
        /// Doubling each single quote keeps the value inside its quoted literal, so a'b becomes
        /// a''b. A null value stays null, which string.Format renders as an empty string.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static string And(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
                return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
        }

        /// <summary>
        /// There is no empty-value guard here. Text that parses as an invariant-culture float goes
        /// in unquoted, so "3.5" gives " and f = 3.5". Anything else is quoted; null included,
        /// which becomes " and f = ''".
        /// </summary>
        public static string Equal(this string text, string fieldName)
        {
            double number;
            if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return string.Format(" and {0} = {1}", fieldName, text);
            else
                return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
        }

        public static string FullLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
                return string.Format(" and ({0} like '%{1}%' or {0} like '%{1}' or {0} like '{1}%')", fieldName, Escape(text));
        }

        public static string Like(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
                return string.Format(" and {0} like '%{1}%'", fieldName, Escape(text));
        }

        public static string LeftLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
                return string.Format(" and {0} like '%{1}'", fieldName, Escape(text));
        }

        public static string RightLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
                return string.Format(" and {0} like '{1}%'", fieldName, Escape(text));
        }

        public static string AndMoreThan(this string text, string fieldName, bool isEqual = false)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else if (isEqual)
                return string.Format(" and {0} >= '{1}'", fieldName, Escape(text));
            else
                return string.Format(" and {0} > '{1}'", fieldName, Escape(text));
        }

        public static string AndLessThan(this string text, string fieldName, bool isEqual = false)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else if (isEqual)
                return string.Format(" and {0} <= '{1}'", fieldName, Escape(text));
            else
                return string.Format(" and {0} < '{1}'", fieldName, Escape(text));
        }

        /// <summary>
        /// Splits on commas without trimming. "a,b" gives " and f in ('a','b')", while "a, b" keeps
        /// the space as ' b'. A value with no comma becomes a plain equality on the whole text.
        /// </summary>
        public static string AndInQuot(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            else
            {
                var texts = text.Split(',');
                if (texts.Length < 1)
                    return "";
                else if (texts.Length < 2)
                    return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
                else
                    return string.Format(" and {0} in ({1})", fieldName, text.Split(',').Select(a => "'" + Escape(a) + "'").Aggregate((a, n) => a + "," + n));
            }
        }

        /// <summary>
        /// Takes "start,end", or a single value used as both bounds. The start is trimmed and
        /// escaped but never parsed. The end must parse as a DateTime in the current culture, and
        /// one day is added so the exclusive bound still covers the whole end day: an end at
        /// midnight becomes the next midnight. An end that fails to parse adds no upper bound, and
        /// ",end" yields only the upper bound.
        /// </summary>
        public static string AndDateRange(this string dateString, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(dateString))
                return "";
            else
            {
                var ss = dateString.Split(',');
                var strSql = "";
                if (ss.Length < 1)
                    return "";
                else
                {
                    string totime = null;
                    string endtime = null;
                    if (ss.Length < 2)
                    {
                        totime = ss[0];
                        endtime = ss[0];
                    }
                    else
                    {
                        totime = ss[0];
                        endtime = ss[1];
                    }
                    if (!string.IsNullOrWhiteSpace(totime))
                        strSql += string.Format(" and {0} >= '{1}'", fieldName, Escape(totime.Trim()));
                    if (!string.IsNullOrWhiteSpace(endtime))
                    {
                        DateTime r;
                        if (DateTime.TryParse(endtime.Trim(), out r))
                            strSql += string.Format(" and {0} < '{1}'", fieldName, (r + TimeSpan.FromDays(1)).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
                    }
                    return strSql;
                }
            }
        }

        public static string AndNotNullOrEmpty(string fieldName)
        {
            return string.Format(" and {0} is not null and {0} <> ''", fieldName);
        }

        public static string AndNotNull(string fieldName)
        {
            return string.Format(" and {0} is not null", fieldName);
        }

        /// <summary>
        /// Wraps strSql as a derived table named t. Each fields entry may itself list
        /// comma-separated columns, so ("a,b", "c") produces count(1) plus sum(isnull(a, 0)) as a,
        /// and likewise for b and c, with nulls counted as zero. Passing no fields makes Aggregate
        /// throw InvalidOperationException, while a blank strSql is returned unchanged.
        /// </summary>
        public static string WithSummary(this string strSql, params string[] fields)
        {
            if (string.IsNullOrWhiteSpace(strSql))
                return strSql;
            else
            {
                strSql = string.Format("select count(1) as 合计数量, {1} from ({0}) t",
                    strSql,
                    fields.Select(g => g.Split(',').Select(a => string.Format(" sum(isnull({0}, 0)) as {0}", a.Trim())).Aggregate((a, n) => a + "," + n)).Aggregate((a, n) => a + "," + n));
                return strSql;
            }
        }
    }

}
