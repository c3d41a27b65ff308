/*
 * Doubles single quotes so a value fits inside a quoted SQL literal, for example a'b becomes a''b.
 * Null becomes an empty string.
 */
namespace MapgisCity_PatrolRepair_ZS
{
    internal static class SqlHelper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Escape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
