/*
 * Implements the provider contract for SQL Server through System.Data.SqlClient. It returns
 * SqlConnection, SqlCommand, SqlDataAdapter and '@'-named SqlParameter objects behind the Db base
 * types, plus T-SQL fragments such as isnull, convert, charindex and TOP or row_number paging.
 * DatabaseHelper creates it when the configured type is SQLSERVER.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;

namespace RalveNia.DAL.DBUtility
{
    class SqlServerOperation:IDefaultOperation
    {
        #region IDefaultOperation 成员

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
            // The as cast gives the command a null connection when the argument isn't a
            // SqlConnection.
            return new SqlCommand(sql, conn as SqlConnection);
        }

        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new SqlDataAdapter(command as SqlCommand);
        }

        public DbParameter GetStringDbParameter(string name, int size)
        {
            // '@' is prepended here, so callers pass bare names such as "Id" and use
            // GetDbParameter("Id") in the SQL text to get the matching @Id.
            return new SqlParameter("@"+name, SqlDbType.VarChar, size);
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

        #endregion

        /// <summary>
        /// These two return their input unchanged and aren't part of IDefaultOperation, so they can
        /// only be reached through a SqlServerOperation reference.
        /// </summary>
        public string ConvertSQLParameter(string sql)
        {
            return sql;
        }

        public string ConvertSQL(string sql)
        {
            return sql;
        }

        public string ConvertDate(DateTime time)
        {
            // Produces a quoted literal in a fixed year-first layout, keeping the time to whole
            // seconds.
            return "'" + time.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        public string GetDbSystemDate()
        {
            return "getdate()";
        }

        public string GetDbParameter(string arg)
        {
            return "@" +  arg;
        }

        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string newSql = "";

            string OrderClause = "";
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                OrderClause = " order by " + OrderField;

                if (IsDesc)
                {
                    OrderClause += " desc";
                }
            }

            // Selects the TOP InNum rows whose key isn't among the first NotInNum keys; InNum 10
            // and NotInNum 20 give rows 21 to 30. The same order clause sorts both lists. Without
            // OrderField, the order of both TOPs isn't defined, so pages can overlap.
            newSql = "with temp as (" + Sql + ") select top " + InNum + " * from temp where "
                     + KeyField + " not IN ( select top " + NotInNum + " " + KeyField + " from temp " + OrderClause + " ) " + OrderClause;

            return newSql;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string newSql = "";
            string newDesc = "";

            if (IsDesc)
            {
                newDesc = " desc ";
            }
            // row_number starts at 1 and the range is half-open: StartNum 11 and EndNum 21 give
            // rows 11 to 20. (select null) lets row_number run without a real ordering column. The
            // outer filter relies on the column being named r, so the wrapped query must not
            // return its own r column.
            newSql = "select * from (select row_number() over ( order by " + (string.IsNullOrWhiteSpace(OrderField) ? "(select null)" : OrderField) + newDesc + " ) r,* from (" + Sql
                 + ") t) t where t.r >= " + StartNum + " and t.r < " + EndNum;
            return newSql;
        }

        public string IsNull(string Field, string Value)
        {
            return "isnull(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // No AS keyword and no quoting are added, so an alias containing spaces needs brackets
            // from the caller.
            return Field + " " + Alias;
        }

        public string ConvertToNumber(string Field)
        {
            return "convert(float,"+Field+")";
        }

        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // NumberLength is the total number of digits and Length the number after the point;
            // for example, 10 and 2 give convert(decimal(10,2),Field).
            return "convert(decimal("+ NumberLength + "," + Length + ")," + Field +")";
        }

        public string Len(string Field)
        {
            return "len(" + Field + ")";
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            return "charindex(" + Des + "," + Src + "," + StartIndex + ")";
        }

        public string GetExistTableSql(string TableName)
        {
            // sysobjects lists every object type, so a view or procedure with that name also
            // counts as existing.
            return "select count(name) from sysobjects where name = '" + (TableName ?? "").Replace("'", "''") + "'";
        }

        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            // object_id resolves the table name in the current database, and the column name is
            // compared under that database's collation.
            return "select count(name) from syscolumns where id = object_id('" + (TableName ?? "").Replace("'", "''") + "') and name='" + (ColumnName ?? "").Replace("'", "''") + "'";
        }
    }
}
