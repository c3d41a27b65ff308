/*
 * Declares the provider-specific operations that DatabaseHelper delegates to: building
 * connections, commands, adapters and typed parameters, and producing SQL text where dialects
 * differ, such as paging, null handling, conversions, date literals and existence checks.
 */
using System;
using System.Data.Common;
namespace RalveNia.DatabaseDAL
{
    /// <summary>
    /// 功能：IDefaultOperation。
    /// </summary>
    public interface IDefaultOperation
    {
        #region 数据库通用操作

        /// <summary>
        /// DatabaseHelper uses this overload when it has only raw SQL. The command overload below
        /// wraps a command that already carries parameters.
        /// </summary>
        DbDataAdapter GetDefaultDataAdapter(string sql, string connString);
        DbConnection GetDefaultConnection(string connString);
        DbCommand GetDefaultCommand(string sql, DbConnection conn);
        DbDataAdapter GetDefaultDataAdapter(DbCommand command);

        #endregion

        #region 数据库访问相关

        DbParameter GetStringDbParameter(string name, int size);
        DbParameter GetIntDbParameter(string name);
        DbParameter GetImageDbParameter(string name);
        DbParameter GetDatetimeDbParameter(string name);
        string ConvertToDate(DateTime time);
        string GetDbSystemDate();
        string GetDbParameter(string arg);

        #endregion

        #region 对数据库Sql语法处理,不同数据库之间的实现差别

        string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc);

        string IsNull(string Field, string Value);
        string FieldAs(string Field, string Alias);
        string ConvertToNumber(string Field);
        string ConvertToNumber(string Field, int NumberLength, int Length);
        string Len(string Field);
        string IndexOf(string Des, string Src, int StartIndex);

        /// <summary>
        /// The SQL must yield a scalar count, because ExistTable and ExistColumn treat any value
        /// above zero as present.
        /// </summary>
        string GetExistTableSql(string TableName);
        string GetExistColumnSql(string TableName, string ColumnName);

        #endregion
    }
}
