using System;
using System.Data.Common;

namespace DatabaseDAL
{
    /// <summary>
    /// 数据库默认操作类接口
    /// </summary>
    public interface IDefaultOperation
    {
        /// <summary>
        /// 获取该数据库的默认dataadapter
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>该连接数据库的默认dataadapter</returns>
        DbDataAdapter GetDefaultDataAdapter(string sql, string connString);
        /// <summary>
        /// 获取默认数据库连接
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns>数据库默认连接</returns>
        DbConnection GetDefaultConnection(string connString);
        /// <summary>
        /// 获取数据库默认sql命令
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="conn">数据库连接</param>
        /// <returns>数据库默认sql命令</returns>
        DbCommand GetDefaultCommand(string sql, DbConnection conn);
        /// <summary>
        /// 根据命令对象获取数据库默认dataadapter
        /// </summary>
        /// <param name="command">命令对象</param>
        /// <returns>数据适配器</returns>
        DbDataAdapter GetDefaultDataAdapter(DbCommand command);
        /// <summary>
        /// 获取char类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <param name="size">参数长度</param>
        /// <returns>char类型反参数</returns>
        DbParameter GetStringDbParameter(string name, int size);
        /// <summary>
        /// 获取int类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>int类型的sql反参数</returns>
        DbParameter GetIntDbParameter(string name);
        /// <summary>
        /// 获取image类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>image类型的sql反参数</returns>
        DbParameter GetImageDbParameter(string name);
        /// <summary>
        /// 获取datetime类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>datetime类型的sql反参数</returns>
        DbParameter GetDatetimeDbParameter(string name);

        /// <summary>
        /// Returns a date literal in SQL text, for splicing into statements rather than binding as
        /// a parameter.
        /// </summary>
        string ConvertDate(DateTime time);
        /// <summary>
        /// Returns an expression the database evaluates, so the time comes from the database
        /// server's clock.
        /// </summary>
        string GetDbSystemDate();

        /// <summary>
        /// Adds the provider's bind prefix to a bare name; the result goes in SQL text, not in the
        /// DbParameter name.
        /// </summary>
        string GetDbParameter(string arg);

        /// <summary>
        /// 获取分页查询语句
        /// </summary>
        /// <param name="Sql">查询数据库的Sql语句</param>
        /// <param name="KeyField">主键名称</param>
        /// <param name="OrderField">排序字段，为空时不排序</param>
        /// <param name="InNum">数量，要求大于等于0，为0时表示不
        /// 限制</param>
        /// <param name="NotInNum">起始记录数量，要求大于等于0</param>
        /// <param name="IsDesc">是否为倒序</param>
        /// <returns>分页查询语句</returns>
        string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc);

        /// <summary>
        /// Unlike GetPagedQuerySql, this takes a start and end row rather than a count and an
        /// offset, and has no key field.
        /// </summary>
        string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc);

        string IsNull(string Field, string Value);

        /// <summary>
        /// Builds an alias expression in the dialect's quoting.
        /// </summary>
        string FieldAs(string Field, string Alias);

        string ConvertToNumber(string Field);
        /// <summary>
        /// NumberLength and Length are passed to the implementation, which may use either or both.
        /// </summary>
        string ConvertToNumber(string Field, int NumberLength, int Length);
        
        string Len(string Field);

        /// <summary>
        /// Des is the text searched for and Src the text searched in.
        /// </summary>
        string IndexOf(string Des, string Src, int StartIndex);

        /// <summary>
        /// 获取查询表是否存在的SQL语句
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <returns>语句</returns>
        string GetExistTableSql(string TableName);
        /// <summary>
        /// 获取查询表中的列是否存在的SQL语句
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <param name="ColumnName">列名称</param>
        /// <returns>SQL 语句</returns>
        string GetExistColumnSql(string TableName, string ColumnName);

        /// <summary>
        /// All three arguments are SQL fragments, inserted unquoted.
        /// </summary>
        string SubStr(string SrcStr, string StartIndex, string Length);

        /// <summary>
        /// Returns the dialect's string-join operator, for building SQL text.
        /// </summary>
        string JoinStrOper();
    }
}
