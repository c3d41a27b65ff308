/*
 * Supplies the Oracle side of IDefaultOperation through System.Data.OracleClient: connections,
 * commands, adapters and typed parameters. It also returns SQL fragments in Oracle dialect (nvl,
 * sysdate, rownum paging, instr, || concatenation) that callers splice into query text.
 * DatabaseHelper creates it for the "ORACLE" type and builds all of its connection work from these
 * factory methods. Each method returns a new object or string and keeps no state.
 */
using System;
using System.Data.Common;
using System.Data.OracleClient;

namespace DatabaseDAL
{
    /// <summary>
    /// Has no access modifier, so it is internal to this assembly; other code reaches it through
    /// IDefaultOperation, for example via DatabaseHelper.Oper.
    /// </summary>
    class OracleOperation:IDefaultOperation
    {
        /// <summary>
        /// 获取该数据库的默认dataadapter
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>该连接数据库的默认dataadapter</returns>
        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new OracleDataAdapter(sql, connString);
        }
        /// <summary>
        /// 获取Oracle数据库默认连接
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns>Oracle数据库的默认连接</returns>
        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }
        /// <summary>
        ///  获取Oracle数据库默认sql命令
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="conn">数据库连接</param>
        /// <returns>Oracle数据库默认sql命令</returns>
        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // The as-cast yields null when conn is not an OracleConnection, which leaves the
            // command with no connection attached.
            return new OracleCommand(sql, conn as OracleConnection);
        }
        /// <summary>
        /// 根据命令对象获取Oracle数据库默认dataadapter
        /// </summary>
        /// <param name="command">OracleCommand命令对象</param>
        /// <returns>OracleDataAdapter数据适配器</returns>
        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }
        /// <summary>
        /// 获取Oracle数据库char类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <param name="size">参数长度</param>
        /// <returns>Oracle数据库char类型反参数</returns>
        public DbParameter GetStringDbParameter(string name, int size)
        {
            // size sets the parameter's maximum length, which an output parameter needs to hold
            // its returned value.
            return new OracleParameter(name, OracleType.VarChar, size);
        }
        /// <summary>
        /// 获取Oracle数据库int类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>Oracle数据库int类型的sql反参数</returns>
        public DbParameter GetIntDbParameter(string name)
        {
            return new OracleParameter(name,OracleType.Int32);
        }
        /// <summary>
        /// 获取Oracle数据库image类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>Oracle数据库image类型的sql反参数</returns>
        public DbParameter GetImageDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Blob);
        }
        /// <summary>
        /// 获取Oracle数据库datetime类型的sql反参数
        /// </summary>
        /// <param name="name">反参数名称</param>
        /// <returns>Oracle数据库datetime类型的sql反参数</returns>
        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.DateTime);
        }

        public string ConvertDate(DateTime time)
        {
            // The .NET pattern and the Oracle mask must describe the same layout: .NET HH
            // (24-hour) pairs with hh24, .NET mm (minutes) pairs with mi, and Oracle mm means
            // month, like .NET MM.
            return "To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
        }
        public string GetDbSystemDate()
        {
            return "sysdate";
        }

        public string GetDbParameter(string arg)
        {
            // Oracle bind variables take a colon prefix, e.g. "id" becomes ":id".
            return ":" + arg;
        }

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
        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string strSql = "";
            // Pages by rownum over the sorted query, so the ORDER BY picks which rows form the
            // page. KeyField is not used.
            strSql = "select * from temp";
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                strSql += " order by " + OrderField;
                if (IsDesc)
                {
                    strSql += " desc";
                }
            }
            // With InNum 10 and NotInNum 20 the inner filter is "rownum <= 30" and the outer one
            // "rn > 20", giving rows 21 through 30; InNum 0 drops the rownum cap and returns every
            // row after the 20th.
            strSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + strSql + ") t" + (InNum > 0 ? " where rownum <= " + (InNum + NotInNum) : "") + ") where rn > " + NotInNum;
            return strSql;
        }
        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string strSql = "";
            strSql = "select * from temp";
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                strSql += " order by " + OrderField;
                if (IsDesc)
                {
                    strSql += " desc";
                }
            }
            // StartNum is inclusive and EndNum exclusive: StartNum 11 and EndNum 21 yield rows 11
            // through 20 of the sorted result.
            strSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + strSql + ") t where rownum < " + EndNum + ") where rn >= " + StartNum;
            return strSql;
        }

        public string IsNull(string Field, string Value)
        {
            return "nvl(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // Double quotes keep the alias exactly as written, case included, where an unquoted
            // alias would be folded to upper case.
            return Field + " \"" + Alias + "\"";
        }

        public string ConvertToNumber(string Field)
        {
            return "to_number(" + Field + ")";
        }
        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // Truncates Field to Length decimal places, e.g. Length 2 turns 3.456 into 3.45;
            // NumberLength does not appear in the output.
            return "trunc(" + Field + "," + Length + ")";
        }

        public string Len(string Field)
        {
            return "length(" + Field + ")";
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // Oracle's instr takes the string to search first and the text to find second, so Src
            // and Des trade places here; StartIndex counts from 1.
            return "instr(" + Src + "," + Des + "," + StartIndex + ")";
        }

        /// <summary>
        /// 获取查询表是否存在的SQL语句
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <returns>语句</returns>
        public string GetExistTableSql(string TableName)
        {
            // user_tables lists only the connected user's tables and stores unquoted names in
            // upper case; the comparison is exact, so TableName must be given in that stored case.
            return "select count(table_name) from user_tables where table_name='" + EscapeLiteral(TableName) + "'";
        }
        /// <summary>
        /// 获取查询表中的列是否存在的SQL语句
        /// </summary>
        /// <param name="TableName">表名称</param>
        /// <param name="ColumnName">列名称</param>
        /// <returns>SQL 语句</returns>
        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            return "select count(column_name) from user_tab_columns where table_name='" + EscapeLiteral(TableName) + "' and column_name='" + EscapeLiteral(ColumnName) + "'";
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside the quoted literal, e.g. a'b becomes
        /// a''b; null stays null and concatenates as an empty string.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string SubStr(string SrcStr, string StartIndex, string Length)
        {
            return "substr(" + SrcStr + "," + StartIndex + "," + Length + ")";
        }

        public string JoinStrOper()
        {
            // Oracle concatenates strings with ||, so callers joining fields use this instead of
            // writing an operator themselves.
            return "||";
        }
    }
}
