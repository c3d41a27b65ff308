/*
 * Extension helpers that build fragments of a SQL WHERE clause, or wrap a whole query, by string
 * formatting. Each filter method returns either "" or a piece starting with " and ", so results
 * can be appended one after another to a query that already has a WHERE condition. Values are
 * written as single-quoted literals with embedded quotes doubled. Field names are inserted exactly
 * as passed. No method keeps state.
 */
using System;
using System.Linq;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 通用类扩展，实现sql语句快速拼接
    /// </summary>
    public static class QuickSql
    {
        /// <summary>
        /// 通用等于拼接
        /// </summary>
        /// <param name="text">value</param>
        /// <param name="fieldName">prop</param>
        /// <returns>相等 sql</returns>
        public static string And( this string text, string fieldName )
        {
            // A null, empty or all-space value adds no condition, which lets optional filters be
            // chained without checks.
            if ( string.IsNullOrWhiteSpace( text ) )
            {
                return "";
            }
            else
            {
                // Quotes are doubled so the value stays one literal: "it's".And("name") gives "
                // and name = 'it''s'". Numbers are also emitted quoted, leaving the type
                // conversion to the database.
                return string.Format( " and {0} = '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
        }

        /// <summary>
        /// 通用大于拼接
        /// </summary>
        /// <param name="text">value</param>
        /// <param name="fieldName">prop</param>
        /// <param name="isEqual">是否等于</param>
        /// <returns>大于 sql</returns>
        public static string AndMoreThan( this string text, string fieldName, bool isEqual = false )
        {
            if ( string.IsNullOrWhiteSpace( text ) )
            {
                return "";
            }
            else if ( isEqual )
            {
                // isEqual picks >= over the default >. The comparison is against a quoted literal,
                // so for text columns it is a string comparison.
                return string.Format( " and {0} >= '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
            else
            {
                return string.Format( " and {0} > '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
        }

        /// <summary>
        /// 通用小于拼接
        /// </summary>
        /// <param name="text">value</param>
        /// <param name="fieldName">prop</param>
        /// <param name="isEqual">是否等于</param>
        /// <returns>小于sql</returns>
        public static string AndLessThan( this string text, string fieldName, bool isEqual = false )
        {
            if ( string.IsNullOrWhiteSpace( text ) )
            {
                return "";
            }
            else if ( isEqual )
            {
                // isEqual picks <= over the default <, mirroring AndMoreThan.
                return string.Format( " and {0} <= '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
            else
            {
                return string.Format( " and {0} < '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
        }

        /// <summary>
        /// 通用序列拼接
        /// </summary>
        /// <param name="text">值</param>
        /// <param name="fieldName">序列元素名称</param>
        /// <returns>序列sql</returns>
        public static string AndInQuot( this string text, string fieldName )
        {
            if ( string.IsNullOrWhiteSpace( text ) )
            {
                return "";
            }

            string[] arry = text.Split( new[] { ',' } );

            if ( arry.Length < 1 )
            {
                return "";
            }
            else if ( arry.Length < 2 )
            {
                // A single value without a comma becomes a plain equality, the same result as And.
                return string.Format( " and {0} = '{1}'", fieldName, text.Replace( "'", "''" ) );
            }
            else
            {
                // Several values become an IN list, each piece quoted and escaped: "a,b" gives "
                // and f in ('a','b')". Pieces are not trimmed, so "a, b" matches ' b' with its
                // space, and "a,,b" includes an empty ''.
                return string.Format( " and {0} in ({1})", fieldName, text.Split( new[] { ',' } ).Select( a => "'" + a.Replace( "'", "''" ) + "'" ).Aggregate( ( a, n ) => a + "," + n ) );
            }
        }

        /// <summary>
        /// 通用日期时间范围拼接
        /// </summary>
        /// <param name="dateString">value</param>
        /// <param name="fieldName">prop</param>
        /// <returns>日期时间sql</returns>
        public static string AndDateRange( this string dateString, string fieldName )
        {
            if ( string.IsNullOrWhiteSpace( dateString ) )
            {
                return "";
            }

            // The value is read as "min" or "min,max"; any pieces beyond the second are ignored.
            string[] arry = dateString.Split( new[] { ',' } );
            string appendSql = "";

            if ( arry.Length < 1 )
            {
                return "";
            }

            string minDateString = null;
            string maxDateString = null;

            // A single date fills both bounds, so the range covers that one whole day.
            if ( arry.Length < 2 )
            {
                minDateString = arry[ 0 ];
                maxDateString = arry[ 0 ];
            }
            else
            {
                minDateString = arry[ 0 ];
                maxDateString = arry[ 1 ];
            }

            // The lower bound is inclusive and is written as given, trimmed and quote-escaped,
            // without being parsed. An empty first piece, as in ",max", skips it.
            if ( !string.IsNullOrWhiteSpace( minDateString ) )
            {
                appendSql += string.Format( " and {0} >= '{1}'", fieldName, minDateString.Trim().Replace( "'", "''" ) );
            }

            DateTime maxDate;

            // The upper bound is added only if the second piece parses as a DateTime. Text that
            // fails TryParse drops the upper limit without raising an error.
            if ( !string.IsNullOrWhiteSpace( maxDateString ) && DateTime.TryParse( maxDateString.Trim(), out maxDate ) )
            {
                // Adding one day and comparing with < makes the max date include all its times: a
                // plain date D becomes < D+1 at midnight. The DateTime uses its default ToString,
                // so the literal's layout follows the current culture. If max carries a time, the
                // day is added to that time.
                appendSql += string.Format( " and {0} < '{1}'", fieldName, maxDate + TimeSpan.FromDays( 1 ) );
            }

            return appendSql;
        }

        /// <summary>
        /// 通用非空或非空串
        /// </summary>
        /// <param name="fieldName">prop</param>
        /// <returns>非空或非空串sql</returns>
        public static string AndNotNullOrEmpty( string fieldName )
        {
            // Not an extension method. The column name is used twice, so both NULL and empty text
            // are excluded.
            return string.Format( @" and {0} is not null and {0} <> ''", fieldName );
        }

        /// <summary>
        /// 通用非空
        /// </summary>
        /// <param name="fieldName">prop</param>
        /// <returns>非空sql</returns>
        public static string AndNotNull( string fieldName )
        {
            // Excludes only NULL; an empty string still passes, unlike AndNotNullOrEmpty.
            return string.Format( @" and {0} is not null", fieldName );
        }

        /// <summary>
        /// 通用累加拼接
        /// </summary>
        /// <param name="strSql">value</param>
        /// <param name="fields">fields</param>
        /// <returns>累加sql</returns>
        public static string WithSummary( this string strSql, params string[] fields )
        {
            // A blank query (null, empty or only spaces) is returned unchanged rather than
            // wrapped.
            if ( string.IsNullOrWhiteSpace( strSql ) )
            {
                return strSql;
            }

            // Wraps the query as derived table t and returns one row: a count of its rows, then
            // sum(isnull(name, 0)) for every field name, aliased back to that name. A fields entry
            // may hold comma-separated names, which are trimmed: "a, b" and "c" give sums for a, b
            // and c in that order. At least one field is needed, because Aggregate on an empty
            // sequence throws InvalidOperationException. isnull is the SQL Server form.
            strSql = string.Format( "select count(1) as 合计数量, {1} from ({0}) t", strSql,
                fields.Select( g => g.Split( new[] { ',' } ).Select( a => string.Format( " sum(isnull({0}, 0)) as {0}", a.Trim() ) ).Aggregate( ( a, n ) => a + "," + n ) ).Aggregate( ( a, n ) => a + "," + n ) );

            return strSql;
        }
    }
}
