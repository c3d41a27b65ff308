/*
 * Defines the provider contract that DatabaseHelper uses to stay independent of the database:
 * factory methods for connections, commands, adapters and typed parameters, plus methods that
 * return SQL fragments in each dialect. Fragment methods only build text and never touch the
 * database; their output is spliced into larger statements run elsewhere. GetExistTableSql and
 * GetExistColumnSql must return a query whose single scalar is a count, because DatabaseHelper
 * treats any value above zero as found.
 */
using System;
using System.Data.Common;

namespace RalveNia.DAL.DBUtility
{
    public interface IDefaultOperation
    {
        DbDataAdapter GetDefaultDataAdapter(string sql, string connString);
        DbConnection GetDefaultConnection(string connString);
        DbCommand GetDefaultCommand(string sql, DbConnection conn);
        DbDataAdapter GetDefaultDataAdapter(DbCommand command);
        /// <summary>
        /// Implementations differ on naming: the SQL Server one prefixes name with '@', while the
        /// Oracle one uses it unchanged.
        /// </summary>
        DbParameter GetStringDbParameter(string name, int size);
        DbParameter GetIntDbParameter(string name);
        DbParameter GetImageDbParameter(string name);
        DbParameter GetDatetimeDbParameter(string name);

        string ConvertDate(DateTime time);
        string GetDbSystemDate();
        string GetDbParameter(string arg);
        /// <summary>
        /// InNum is the page size and NotInNum the number of rows to skip. GetPagedQuerySql2
        /// instead takes a 1-based half-open range, with StartNum included and EndNum excluded.
        /// </summary>
        string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc);
        string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc);
        /// <summary>
        /// 同nvl,判断Field是否为空，为空返回Value
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        string IsNull(string Field, string Value);
        /// <summary>
        /// 字段给别名
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Alias"></param>
        /// <returns></returns>
        string FieldAs(string Field, string Alias);
        /// <summary>
        /// 转化数据库中字符串字段到数值型。
        /// </summary>
        /// <param name="Field"></param>
        /// <returns></returns>
        string ConvertToNumber(string Field);
        string ConvertToNumber(string Field, int NumberLength, int Length);
        string Len(string Field);
        /// <summary>
        /// Des is the text searched for and Src the text searched in; StartIndex is 1-based in both
        /// dialects.
        /// </summary>
        string IndexOf(string Des, string Src, int StartIndex);
        /// <summary>
        /// 查找表
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        string GetExistTableSql(string TableName);
        /// <summary>
        /// 查找列
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        string GetExistColumnSql(string TableName, string ColumnName);
    }
}
