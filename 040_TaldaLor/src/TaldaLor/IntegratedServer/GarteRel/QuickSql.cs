using System;
using System.Globalization;
using System.Linq;

namespace CityServer.IntegratedServer.GarteRel
{
    /// <summary>
    /// 快速拆接SQL
    /// </summary>
    public static class QuickSql
    {
        /// <summary>
        /// 转义单引号
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string Escape(string text)
        {
            // Doubling each single quote keeps the value inside its SQL string literal, so O'Neil
            // becomes O''Neil. A null input is passed through as null.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// 追加and [fieldName]=[text]语句，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string And(this string text, string fieldName)
        {
            // An empty or whitespace-only value adds no condition at all, so an unset filter
            // leaves the query unchanged instead of matching rows equal to ''.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加and [fieldName]=[text]语句（数值不加引号，其他值按字符串转义并加引号）
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string Equal(this string text, string fieldName)
        {
            decimal number;
            // A null or any text that parses as an invariant-culture decimal, such as 12, -3.5 or
            // 1e3, is written unquoted. A null therefore renders as "= " with nothing after it.
            if (text == null || decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return string.Format(" and {0} = {1}", fieldName, text);
            }
            // Anything that does not parse as a number is quoted and escaped the same way And does
            // it.
            return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加 and [fieldName] like '%[test]%'|'%[text]'|'[text]%'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string FullLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            // The first pattern '%x%' already matches everything the other two match, so the
            // result equals Like. The three branches only lengthen the condition.
            return string.Format(" and ({0} like '%{1}%' or {0} like '%{1}' or {0} like '{1}%')", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加 and [fieldName] like '%[test]%'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string Like(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            // Only quotes are escaped. A % or _ inside the value still acts as a LIKE wildcard.
            return string.Format(" and {0} like '%{1}%'", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加 and [fieldName] like '%[test]'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string LeftLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            // This matches values ending in the text, for example 'abc' matches 'xxabc'.
            return string.Format(" and {0} like '%{1}'", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加 and [fieldName] like '[test]%'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string RightLike(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            // This matches values starting with the text, for example 'abc' matches 'abcxx'.
            return string.Format(" and {0} like '{1}%'", fieldName, Escape(text));
        }

        /// <summary>
        /// 追加 and [fieldName] > '[text]'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <param name="isEqual">为true时为：and [fieldName] >= '[text]'</param>
        /// <returns></returns>
        public static string AndMoreThan(this string text, string fieldName, bool isEqual = false)
        {
            // The comparison is always against a quoted literal, so a number passed here is
            // compared as text or implicitly converted by the database.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            if (isEqual)
            {
                return string.Format(" and {0} >= '{1}'", fieldName, Escape(text));
            }
            else
            {
                return string.Format(" and {0} > '{1}'", fieldName, Escape(text));
            }
        }

        /// <summary>
        /// 追加 and [fieldName] &lt; '[text]'，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <param name="isEqual">为true时为：and [fieldName] &lt;= '[text]'</param>
        /// <returns></returns>
        public static string AndLessThan(this string text, string fieldName, bool isEqual = false)
        {
            // This mirrors AndMoreThan, with the same quoting and the same empty-input rule.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            if (isEqual)
            {
                return string.Format(" and {0} <= '{1}'", fieldName, Escape(text));
            }
            else
            {
                return string.Format(" and {0} < '{1}'", fieldName, Escape(text));
            }
        }

        /// <summary>
        /// 追加 and [fieldName] in ('[test]')，当text不为空时，否则返回""
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string AndInQuot(this string text, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            // Split always returns at least one element, so the Length < 1 branch below never
            // returns.
            var enumerable = text.Split(',');
            if (enumerable.Length < 1)
            {
                return "";
            }
            // A single value with no comma becomes a plain equality instead of an IN list.
            if (enumerable.Length < 2)
            {
                return string.Format(" and {0} = '{1}'", fieldName, Escape(text));
            }
            // Each item is escaped and quoted separately but not trimmed, so "a, b" yields 'a','
            // b' and the space becomes part of the second value.
            return string.Format(" and {0} in ({1})",
                fieldName,
                text.Split(',').Select(a => "'" + Escape(a) + "'")
                    .Aggregate((a, n) => a + "," + n));
        }

        /// <summary>
        /// 追加 and [fieldName] &lt; '[test]' and [fieldName] >= '[text]'，当text不为空时，否则返回""
        /// 例如: 
        /// "2018/3/4,2018/3/4"
        /// "2018/3/4,"
        /// </summary>
        /// <param name="dateString"></param>
        /// <param name="fieldName"></param>
        public static string AndDateRange(this string dateString, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(dateString))
            {
                return "";
            }
            // The format is "start,end". A single value with no comma is used as both start and
            // end, so it selects that one whole day.
            var enumerable = dateString.Split(',');
            var result = "";
            if (enumerable.Length < 1)
            {
                return "";
            }
            string headString = null;
            string tailString = null;
            if (enumerable.Length < 2)
            {
                headString = enumerable[0];
                tailString = enumerable[0];
            }
            else
            {
                headString = enumerable[0];
                tailString = enumerable[1];
            }
            if (!string.IsNullOrWhiteSpace(headString))
            {
                // The lower bound is inclusive and is written as the trimmed text, without
                // checking that it is a date.
                result += string.Format(" and {0} >= '{1}'", fieldName, Escape(headString.Trim()));
            }
            DateTime tailTime;
            // An upper bound that does not parse as a date is dropped, leaving only the lower
            // bound. For example "2018/3/4,abc" gives only >= '2018/3/4'.
            if (!string.IsNullOrWhiteSpace(tailString) && DateTime.TryParse(tailString.Trim(), out tailTime))
            {
                // The end date is pushed forward one day and compared exclusively, so the whole
                // end day is included. For example "2018/3/4,2018/3/5" gives >= '2018/3/4' and <
                // 2018/3/6 00:00. The DateTime is formatted in the server's current culture.
                result += string.Format(" and {0} < '{1}'", fieldName, tailTime + TimeSpan.FromDays(1));
            }
            return result;
        }

        /// <summary>
        /// 追加 and [fieldName] is not null and [fieldName] &lt;&gt; ''
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string AndNotNullOrEmpty(string fieldName)
        {
            // This is not an extension method, so call it as QuickSql.AndNotNullOrEmpty(field).
            return string.Format(" and {0} is not null and {0} <> ''", fieldName);
        }

        /// <summary>
        /// 追加 and [fieldName] is not null
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string AndNotNull(string fieldName)
        {
            return string.Format(" and {0} is not null", fieldName);
        }

        /// <summary>
        /// 返回带有总计数的查询语句
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="fields">同行字段用','相连</param>
        /// <returns></returns>
        public static string WithSummary(this string strSql, params string[] fields)
        {
            // A null or blank query is returned unchanged, with no wrapping.
            if (string.IsNullOrWhiteSpace(strSql))
            {
                return strSql;
            }
            // This wraps the query as subquery t and returns one row: the row count plus a
            // null-safe sum per field. Each fields entry may hold several comma-joined names. For
            // example ("a,b","c") gives sum(isnull(a, 0)) as a, sum(isnull(b, 0)) as b,
            // sum(isnull(c, 0)) as c. An empty fields array throws in Aggregate.
            strSql = string.Format("select count(1) as 合计数量, {1} from ({0}) t", strSql,
                fields.Select(
                    g => g.Split(',').Select(a => string.Format(" sum(isnull({0}, 0)) as {0}", a.Trim())).Aggregate((a, n) => a + "," + n))
                    .Aggregate((a, n) => a + "," + n)
                );
            return strSql;
        }
    }
}
