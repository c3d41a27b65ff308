/*
 * Supplies Oracle versions of the ADO.NET objects and SQL fragments that DatabaseHelper asks
 * IDefaultOperation for, using System.Data.OracleClient, so the same helper calls work against
 * Oracle as against SQL Server. The factory methods return Oracle connections, commands, adapters
 * and typed parameters. The string methods return SQL text for callers to splice into queries:
 * date literals, the system date, placeholders, paging wrappers, null replacement, casts, length,
 * search, substring and concatenation. Methods that take a DbConnection or DbCommand cast it with
 * 'as', so a non-Oracle argument reaches the constructor as null.
 */
using System;
using System.Data.Common;
using System.Data.OracleClient;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    /// <summary>
    /// ORACLE
    /// </summary>
    class OracleOperation : IDefaultOperation
    {
        /// <summary>
        /// 获取默认连接查询的DataAdapter
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>DataAdapter</returns>
        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            // The adapter keeps the connection string and opens its own connection during Fill,
            // which is how ExecuteDataSet and ExecuteDataTable run without a separate connection.
            return new OracleDataAdapter(sql, connString);
        }

        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns>DbConnection</returns>
        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }

        /// <summary>
        /// 获取命令Command
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="conn">连接kk</param>
        /// <returns>DbCommand</returns>
        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // A conn that is not an OracleConnection becomes null through the cast, which leaves
            // the command without a connection.
            return new OracleCommand(sql, conn as OracleConnection);
        }

        /// <summary>
        /// 得到适配器
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>DbDataAdapter</returns>
        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            // A command that is not an OracleCommand yields an adapter with no select command.
            return new OracleDataAdapter(command as OracleCommand);
        }

        /// <summary>
        /// 得到参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="size">参数大小</param>
        /// <returns></returns>
        public DbParameter GetStringDbParameter(string name, int size)
        {
            // The name is used without a prefix, while the SQL Server version prepends "@"; size
            // sets the VarChar length.
            return new OracleParameter(name, OracleType.VarChar, size);
        }

        /// <summary>
        /// 获取DbParameter整形类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetIntDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Int32);
        }

        /// <summary>
        /// 获取DbParameter Image类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetImageDbParameter(string name)
        {
            // Binary image values map to Oracle Blob, the counterpart of the SQL Server Image
            // parameter.
            return new OracleParameter(name, OracleType.Blob);
        }

        /// <summary>
        /// 获取DbParameter Datetime类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.DateTime);
        }

        /// <summary>
        /// 转换为数据库支持的日期格式
        /// </summary>
        /// <param name="arg">格式化后的日期</param>
        /// <returns></returns>
        public string ConvertDate(DateTime time)
        {
            // The C# HH and Oracle hh24 patterns both mean a 24-hour clock, so 2:05 PM is written
            // as 14:05:00 and read back the same. The result is SQL text, not a bound parameter.
            return "To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
        }


        /// <summary>
        /// 返回数据库系统变量
        /// </summary>
        /// <param name="arg">格式化后的日期</param>
        /// <returns></returns>
        public string GetDbSystemDate()
        {
            // Returns the keyword as text, so the database, not this process, supplies the current
            // time when the query runs.
            return "sysdate";
        }

        /// <summary>
        /// 返回参数
        /// </summary>
        /// <param name="arg">参数名</param>
        /// <returns></returns>
        public string GetDbParameter(string arg)
        { 
            // Produces the placeholder used inside SQL text; for example, "id" becomes ":id" to
            // bind a parameter named id.
            return ":" + arg;
        }

        /// <summary>
        /// 返回分页查询语句
        /// </summary>
        /// <param name="Sql">原始的Sql</param>
        /// <param name="KeyField">数据表主键</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="InNum">单条查询数</param>
        /// <param name="NotInNum">查询偏移数</param>
        /// <param name="IsDesc">是否逆序</param>
        /// <returns></returns>
        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {

            string fullSql = "";


            //拼接生成全部sql语句，从子语句中找到rownum在偏移数和偏移数加单条查询数之间的记录
            fullSql = "select * from temp";

            //如果给定了排序字段,则进行排序
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                // Without OrderField, rows are numbered in whatever order the query returns them.
                fullSql += " order by " + OrderField;
                if (IsDesc)
                    fullSql += " desc";
            }

            // The sort sits in the innermost query because rownum is assigned before an ORDER BY
            // at the same level is applied. With InNum 10 and NotInNum 20, the middle query keeps
            // rownum up to 30 and the outer filter rn > 20 returns rows 21 to 30. With NotInNum 0,
            // the first InNum rows come back.
            fullSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + fullSql + ") t where rownum <= " + (InNum + NotInNum) + ") where rn > " + NotInNum;
            //返回Sql
            return fullSql;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string fullSql = "";


            //拼接生成全部sql语句，从子语句中找到rownum在startnum和endnum之间的记录
            fullSql = "select * from temp";

            //如果给定了排序字段,则进行排序
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                fullSql += " order by " + OrderField;
                if (IsDesc)
                    fullSql += " desc";
            }

            // StartNum is inclusive and EndNum exclusive: StartNum 1 and EndNum 11 return rows 1
            // to 10. The upper bound goes on rownum inside and the lower bound on rn outside,
            // because rownum is assigned only to rows that pass its own filter.
            fullSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + fullSql + ") t where rownum < " + EndNum + ") where rn >= " + StartNum;
            //返回Sql
            return fullSql;
        }


        /// <summary>
        /// IsNull处理
        /// </summary>
        /// <param name="Field"></param>
        /// <returns></returns>
        public string IsNull(string Field, string Value)
        {
            // Both arguments are SQL text, so a string replacement must carry its own quotes:
            // IsNull("name", "'none'") gives nvl(name,'none').
            return "nvl(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // The alias is double-quoted so Oracle keeps its case instead of folding it to upper
            // case.
            return Field + " \"" + Alias + "\"";
        }
        public string ConvertToNumber(string Field)
        {
            return "to_number(" + Field + ")";
        }

        public string ConvertToNumber(string Field,int NumberLength, int Length)
        {
            // Truncates to Length decimal places, so a Field holding 3.14159 with Length 2 gives
            // 3.14.
            return "trunc(" + Field + "," + Length + ")";
        }

        public string Len(string Field)
        {
            return "length(" + Field + ")";
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // Oracle's instr takes the searched string first, so Src and Des swap places to keep
            // the meaning of the SQL Server charindex version: Des is what is sought, Src is where
            // it is sought.
            return "instr(" + Src + "," + Des + "," + StartIndex + ")";
        }

        /// <summary>
        /// 获取判断表是否存在sql语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <returns>Sql语句</returns>
        public string GetExistTableSql(string TableName)
        {
            // user_tables lists only the current user's tables, and the comparison is exact. A
            // table created with an unquoted name must therefore be passed in upper case.
            return "select count(table_name) from user_tables where table_name='" + EscapeLiteral(TableName) + "'";
        }


        /// <summary>
        /// 获取判断列是否存在的sql语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="ColumnName">列名</param>
        /// <returns>Sql语句</returns>
        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            // Same rule as the table check: both names are compared exactly against the dictionary
            // entries of the current user's schema.
            return "select count(column_name) from user_tab_columns where table_name='" + EscapeLiteral(TableName) + "' and column_name='" + EscapeLiteral(ColumnName) + "'";
        }

        /// <summary>
        /// 转义字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeLiteral(string value)
        {
            // Doubling each single quote keeps the value inside the SQL literal, so a'b becomes
            // a''b.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 返回截取的字符
        /// </summary>
        /// <param name="SrcStr">SrcStr表示被提取的源字符串</param>
        /// <param name="StartIndex">整型，表示从被截字符串的起始位置，SqlServer下第一个字符位置为1，ORACLE下为0。</param>
        /// <param name="Length">可选，整型，表示从被截字符串起始位置截取字符长度。</param>
        /// <returns></returns>
        public string SubStr(string SrcStr, string StartIndex, string Length)
        {
            // SrcStr, StartIndex and Length are inserted as SQL text, so each may be a column, a
            // number or an expression.
            return "substr(" + SrcStr + "," + StartIndex + "," + Length + ")";
        }

        /// <summary>
        /// Sql中字符串连接符
        /// </summary>
        /// <returns></returns>
        public string JoinStrOper()
        {
            // Oracle joins strings with ||, where the SQL Server version uses +; callers place the
            // returned operator between the operands.
            return "||";
        }
    }
}
