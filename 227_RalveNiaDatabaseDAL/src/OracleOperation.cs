/*
 * Implements the shared database-operation interface for Oracle through System.Data.OracleClient.
 * Factory methods return Oracle connection, command, adapter and parameter objects typed as their
 * Db base classes, and the string methods produce Oracle SQL fragments for callers to splice into
 * queries. The command and adapter overloads cast their arguments with as, so they expect Oracle
 * objects.
 */
namespace RalveNia.DatabaseDAL
{
    using System;
    using System.Data.Common;
    using System.Data.OracleClient;

    internal class OracleOperation : IDefaultOperation
    {
        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new OracleDataAdapter(sql, connString);
        }

        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }

        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            return new OracleCommand(sql, conn as OracleConnection);
        }

        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }

        public DbParameter GetStringDbParameter(string name, int size)
        {
            // Oracle parameter names get no prefix here; the colon used in SQL text comes from
            // GetDbParameter.
            return new OracleParameter(name, OracleType.VarChar, size);
        }

        public DbParameter GetIntDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Int32);
        }

        public DbParameter GetImageDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Blob);
        }

        public DbParameter GetDatetimeDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.DateTime);
        }

        public string ConvertToDate(DateTime time)
        {
            // The .NET format and the Oracle mask describe the same layout, so to_date reads the
            // text back exactly, with hh24 matching the 24-hour HH.
            return ("To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')");
        }

        public string GetDbSystemDate()
        {
            return "sysdate";
        }

        public string GetDbParameter(string arg)
        {
            return (":" + arg);
        }

        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string orderBy = "";
            orderBy = "select * from temp";
            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                orderBy = orderBy + " order by " + OrderField;
                if (IsDesc)
                {
                    orderBy = orderBy + " desc";
                }
            }
            // Rows are numbered after sorting, cut at InNum + NotInNum, and then the first
            // NotInNum are dropped; for InNum 10 and NotInNum 20 this keeps rows 21 to 30.
            orderBy = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + orderBy + ") t where rownum <= " + (InNum + NotInNum) + ") where rn > " + NotInNum;
            return orderBy;
        }

        public string IsNull(string Field, string Value)
        {
            return ("nvl(" + Field + "," + Value + ")");
        }

        public string FieldAs(string Field, string Alias)
        {
            // Double quotes keep the alias's case, which Oracle would otherwise fold to upper
            // case.
            return (Field + " \"" + Alias + "\"");
        }

        public string ConvertToNumber(string Field)
        {
            return ("to_number(" + Field + ")");
        }

        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // trunc cuts Field to Length decimal places without rounding.
            return ("trunc(" + Field + "," + Length + ")");
        }

        public string Len(string Field)
        {
            return ("length(" + Field + ")");
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // instr takes the searched string first, so Src and Des swap places relative to the
            // parameter order.
            return ("instr(" + Src + "," + Des + "," + StartIndex + ")");
        }

        public string GetExistTableSql(string TableName)
        {
            // Unquoted Oracle names are stored in upper case, so TableName must be passed in that
            // case to be counted.
            return ("select count(table_name) from user_tables where table_name='" + EscapeLiteral(TableName) + "'");
        }

        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            return ("select count(column_name) from user_tab_columns where table_name='" + EscapeLiteral(TableName) + "' and column_name='" + EscapeLiteral(ColumnName) + "'");
        }

        private static string EscapeLiteral(string value)
        {
            // Doubling single quotes keeps the value inside its SQL literal; null is treated as an
            // empty name.
            return (value ?? "").Replace("'", "''");
        }
    }
}
