/*
 * Reads a value from the SYSDATADICTIONARY table. The node with the given name is looked up under
 * the first node whose name matches the parent name, and its NODEVALUE is returned as a string. An
 * empty string is returned when no row matches or the query reports an error. Two wrappers fix the
 * parent name to the general and mobile configuration groups.
 */
using System;
using System.Data;

namespace CityServer.Lawer
{
    public class DataBaseUtil
    {
        public  static string GetCommonDataDictValue(string dictName)
        {
            return GetDataDictValue(dictName, "通用配置");
        }

        public  static string GetMobileDataDictValue(string dictName)
        {
            return GetDataDictValue(dictName, "手持参数配置");
        }

        public static string GetDataDictValue(string dictName, string parentDictName)
        {
            string sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                                WHERE NODENAME = '{0}' 
                                AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{1}')";

            string errMsg;
            // Quotes in both names are doubled before formatting. A null name is formatted as
            // empty text and matches only an empty NODENAME.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(sql, EscapeSqlValue(dictName), EscapeSqlValue(parentDictName)), out errMsg);
            if (dt == null || dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                return string.Empty;
            }

            return DBTool.ToString(dt.Rows[0]["NODEVALUE"]);
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside the '...' literal: a'b becomes
            // a''b.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
