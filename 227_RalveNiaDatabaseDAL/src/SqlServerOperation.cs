/*
 * Implements the shared database-operation interface for SQL Server through System.Data.SqlClient.
 * Factory methods return Sql connection, command, adapter and parameter objects under their Db
 * base classes, and the string methods produce T-SQL fragments such as isnull, charindex and
 * TOP-based paging. The command and adapter overloads cast with as, so they expect SqlClient
 * objects.
 */
namespace RalveNia.DatabaseDAL
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    internal class SqlServerOperation : IDefaultOperation
    {
        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new SqlDataAdapter(sql, connString);
        }

        public DbConnection GetDefaultConnection(string connString)
        {
            return new SqlConnection(connString);
        }

        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            return new SqlCommand(sql, conn as SqlConnection);
        }

        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new SqlDataAdapter(command as SqlCommand);
        }

        public DbParameter GetStringDbParameter(string name, int size)
        {
            // Parameter names get the @ prefix here, which matches the placeholders that
            // GetDbParameter writes into SQL text.
            return new SqlParameter("@" + name, SqlDbType.VarChar, size);
        }

        public DbParameter GetIntDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.Int);
        }

        public DbParameter GetImageDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.Image);
        }

        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.DateTime);
        }

        public string ConvertSQLParameter(string sql)
        {
            return sql;
        }

        public string ConvertSQL(string sql)
        {
            return sql;
        }

        public string ConvertToDate(DateTime time)
        {
            // The date is emitted as a plain quoted string, which SQL Server converts to datetime
            // wherever the surrounding expression needs one.
            return ("'" + time.ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }

        public string GetDbSystemDate()
        {
            return "getdate()";
        }

        public string GetDbParameter(string arg)
        {
            return ("@" + arg);
        }

        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string orderBy = "";
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                orderBy = " order by " + OrderField;
                if (IsDesc)
                {
                    orderBy = orderBy + " desc";
                }
            }
            // Takes the first InNum rows of temp whose key is not among the first NotInNum keys in
            // the same order; for InNum 10 and NotInNum 20 this yields rows 21 to 30. KeyField
            // must be unique for the exclusion to skip exactly NotInNum rows. Without an
            // OrderField, both TOP clauses pick rows in no defined order.
            return ("with temp as (" + Sql + ") select top " + InNum + " * from temp where " + KeyField + " not IN ( select top " + NotInNum + " " + KeyField + " from temp " + orderBy + " ) " + orderBy);
        }

        public string IsNull(string Field, string Value)
        {
            return ("isnull(" + Field + "," + Value + ")");
        }

        public string FieldAs(string Field, string Alias)
        {
            // The alias is written bare, so it has to be a valid unquoted identifier.
            return (Field + " " + Alias);
        }

        public string ConvertToNumber(string Field)
        {
            return ("convert(float," + Field + ")");
        }

        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // Converting to decimal(NumberLength, Length) rounds to Length decimal places; for
            // example, decimal(10,2) turns 3.456 into 3.46.
            return ("convert(decimal(" + NumberLength + "," + Length + ")," + Field + ")");
        }

        public string Len(string Field)
        {
            return ("len(" + Field + ")");
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // charindex takes the string to find first, which is the reverse of the argument order
            // of Oracle's instr.
            return ("charindex(" + Des + "," + Src + "," + StartIndex + ")");
        }

        public string GetExistTableSql(string TableName)
        {
            return ("select count(name) from sysobjects where name = '" + EscapeLiteral(TableName) + "'");
        }

        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            // object_id yields null for an unknown table, so the count is then 0.
            return ("select count(name) from syscolumns where id = object_id('" + EscapeLiteral(TableName) + "') and name='" + EscapeLiteral(ColumnName) + "'");
        }

        private static string EscapeLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
    }
}
