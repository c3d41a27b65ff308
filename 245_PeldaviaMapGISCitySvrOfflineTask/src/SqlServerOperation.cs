using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    /// <summary>
    /// SQLSERVER
    /// </summary>
    class SqlServerOperation : IDefaultOperation
    {
        /// <summary>
        /// 获取默认连接查询的DataAdapter
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="connString">连接字符串</param>
        /// <returns>DataAdapter</returns>
        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new SqlDataAdapter(sql, connString);
        }

        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <returns>DbConnection</returns>
        public DbConnection GetDefaultConnection(string connString)
        {
            return new SqlConnection(connString);
        }

        /// <summary>
        /// 获取命令Command
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="conn">连接kk</param>
        /// <returns>DbCommand</returns>
        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // conn must come from GetDefaultConnection here; any other connection type becomes
            // null through the cast.
            return new SqlCommand(sql, conn as SqlConnection);
        }

        /// <summary>
        /// 得到适配器
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>DbDataAdapter</returns>
        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new SqlDataAdapter(command as SqlCommand);
        }


        /// <summary>
        /// 得到参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="size">参数大小</param>
        /// <returns></returns>
        public DbParameter GetStringDbParameter(string name, int size)
        {
            // The "@" prefix is added here, so callers pass the bare name, the same one given to
            // GetDbParameter.
            return new SqlParameter("@" + name, SqlDbType.VarChar, size);
        }


        /// <summary>
        /// 获取DbParameter整形类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetIntDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.Int);
        }

        /// <summary>
        /// 获取DbParameter Image类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetImageDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.Image);
        }


        /// <summary>
        /// 获取DbParameter Datetime类型参数
        /// </summary>
        /// <param name="name">参数名</param>
        /// <returns>DbParameter</returns>
        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.DateTime);
        }

        /// <summary>
        /// 转换为数据库支持的参数语句
        /// </summary>
        /// <param name="arg">格式化后的参数语句</param>
        /// <returns></returns>
        public string ConvertSQLParameter(string sql)
        {
            return sql;
        }

        /// <summary>
        /// 转换为数据库支持的sql语句
        /// </summary>
        /// <param name="arg">格式化后的参数语句</param>
        /// <returns></returns>
        public string ConvertSQL(string sql)
        {
            return sql;
        }


        /// <summary>
        /// 转换为数据库支持的日期格式
        /// </summary>
        /// <param name="arg">格式化后的日期</param>
        /// <returns></returns>
        public string ConvertDate(DateTime time)
        {
            // No conversion function is used; SQL Server parses the quoted text as a date. ':'
            // follows the current culture's time separator.
            return "'" + time.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        /// <summary>
        /// 返回数据库系统变量
        /// </summary>
        /// <param name="arg">格式化后的日期</param>
        /// <returns></returns>
        public string GetDbSystemDate()
        {
            return "getdate()";
        }

        /// <summary>
        /// 返回参数
        /// </summary>
        /// <param name="arg">参数名</param>
        /// <returns></returns>
        public string GetDbParameter(string arg)
        { 
            return "@" + arg;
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

            // Descending pages look below the cutoff, ascending pages above it.
            string orderSign = IsDesc? "<" : ">";
            string minMax = IsDesc ? "min" : "max";
            string desc = IsDesc ? "desc" : "";

            //拼接生成全部sql语句，跳过前NotInNum条记录后取InNum条记录
            if (NotInNum <= 0)
            {
                // OrderField must not be empty, since both branches put it into order by.
                fullSql = "with temp as (" + Sql + ") select top " + InNum + " * from temp order by " + OrderField + " " + desc;
            }
            else
            {
                // The cutoff is the max (min when descending) of OrderField over the first
                // NotInNum rows, and the page is the top InNum rows past that cutoff.
                // OrderField must be a single sortable expression, since it goes into max/min and
                // a comparison.
                fullSql = "with temp as (" + Sql + ") " +
                    "select top " + InNum + " * from temp " +
                    "where " + OrderField + " " + orderSign + " (" +
                    " select " + minMax + "("+ OrderField +") from (" +
                    " select top " + NotInNum + " " + OrderField + " from temp order by " + OrderField + " " + desc +
                    " ) t ) " +
                    "order by " + OrderField + " " + desc;
            }

            //返回Sql
            return fullSql;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string fullSql = "";

            string strDesc = "";
            if (IsDesc)
            {
                strDesc = " desc ";
            }

            // row_number starts at 1, StartNum is inclusive and EndNum exclusive, so StartNum 11
            // and EndNum 21 give rows 11 to 20. The result gains a column r, so Sql must not have
            // its own column named r.
            fullSql = "select * from " +
                "(select row_number() over ( order by " + (string.IsNullOrWhiteSpace(OrderField) ? "(select null)" : OrderField) + strDesc + " ) r,* " +
                "from (" + Sql + ") t) t " +
                "where t.r >= " + StartNum +
                " and t.r < " + EndNum;

            //返回Sql
            return fullSql;
        }


        public string IsNull(string Field, string Value)
        {
            // Value is inserted as SQL text, so string defaults must carry their own quotes.
            return "isnull(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // The alias is unquoted, so it must be a plain identifier.
            return Field + " " + Alias;
        }

        public string ConvertToNumber(string Field)
        {
            return "convert(float," + Field + ")";
        }

        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // decimal(NumberLength, Length) sets precision and scale, e.g. 10 and 2 allow up to 8
            // digits before the point and 2 after.
            return "convert(decimal(" + NumberLength + "," + Length + ")," + Field + ")";
        }

        public string Len(string Field)
        {
            // len ignores trailing spaces, so len('ab  ') is 2.
            return "len(" + Field + ")";
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // charindex takes the sought text first, the same order as this method's parameters.
            return "charindex(" + Des + "," + Src + "," + StartIndex + ")";
        }

        /// <summary>
        /// 获取判断表是否存在sql语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <returns>Sql语句</returns>
        public string GetExistTableSql(string TableName)
        {
            // sysobjects lists every object type, so a view or procedure with this name also
            // counts.
            return "select count(name) from sysobjects where name = '" + EscapeLiteral(TableName) + "'";
        }


        /// <summary>
        /// 获取判断列是否存在的sql语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="ColumnName">列名</param>
        /// <returns>Sql语句</returns>
        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            return "select count(name) from syscolumns where id = object_id('" + EscapeLiteral(TableName) + "') and name='" + EscapeLiteral(ColumnName) + "'";
        }

        /// <summary>
        /// 转义字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeLiteral(string value)
        {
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
            return "Substring(" + SrcStr + "," + StartIndex + "," + Length + ")";
        }

        /// <summary>
        /// Sql中字符串连接符
        /// </summary>
        /// <returns></returns>
        public string JoinStrOper()
        {
            // With +, a null operand makes the whole result null under default settings.
            return "+";
        }
    }
}
