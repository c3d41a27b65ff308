/*
 * Implements the provider contract for Oracle through System.Data.OracleClient. Its factory
 * methods return OracleConnection, OracleCommand, OracleDataAdapter and OracleParameter objects
 * typed as their Db base classes, and its text methods return Oracle SQL such as nvl, to_date and
 * rownum-based paging. DatabaseHelper creates it when the configured type is ORACLE.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Data.OracleClient;

namespace RalveNia.DAL.DBUtility
{
    class OracleOperation : IDefaultOperation
    {
        #region IDefaultOperation 成员

        public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
        {
            return new System.Data.OracleClient.OracleDataAdapter(sql, connString);
        }

        public DbConnection GetDefaultConnection(string connString)
        {
            return new OracleConnection(connString);
        }

        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // The as cast gives the command a null connection when a non-Oracle connection is
            // passed, so commands must pair with connections from this class.
            return new OracleCommand(sql, conn as OracleConnection);
        }

        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }

        public DbParameter GetStringDbParameter(string name, int size)
        {
            // The name is used as given, with no ':' prefix, unlike the SQL Server class, which
            // prepends '@'.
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

        public string ConvertDate(DateTime time)
        {
            // Both the formatted text and the to_date mask use the same 24-hour, year-first
            // layout, so the value is read the same way whatever the session's date settings are.
            return "To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
        }

        public string GetDbSystemDate()
        {
            return "sysdate";
        }

        public string GetDbParameter(string arg)
        {
            return ":" + arg;
        }

        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string newSql = "";

            newSql = "select * from temp";

            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                newSql += " order by " + OrderField;
                if (IsDesc)
                {
                    newSql += " desc";
                }
            }
            // rownum is assigned before the outer filter runs, so the range is cut in two steps.
            // InNum 10 and NotInNum 20 keep rownum <= 30 inside, then rn > 20 outside, giving rows
            // 21 to 30; rownum paging needs no key column.
            newSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + newSql + ") t where rownum <= " + (InNum+NotInNum) + ") where rn > " + NotInNum;
            return newSql;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string newSql = "";

            newSql = "select * from temp";

            if (!string.IsNullOrWhiteSpace(OrderField))
            {
                newSql += " order by " + OrderField;
                if (IsDesc)
                {
                    newSql += " desc";
                }
            }
            // StartNum 11 and EndNum 21 keep rownum < 21 inside and rn >= 11 outside, giving rows
            // 11 to 20.
            newSql = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + newSql + ") t where rownum < " + EndNum + ") where rn >= " + StartNum;
            return newSql;
        }

        public string IsNull(string Field, string Value)
        {
            return "nvl(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // The alias is double-quoted, so Oracle keeps its exact case.
            return Field + " \"" + Alias + "\"";
        }

        public string ConvertToNumber(string Field)
        {
            return "to_number(" + Field + ")";
        }

        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // Truncates Field to Length decimal places; for example, Length 2 turns 3.149 into
            // 3.14.
            return "trunc(" + Field + "," + Length + ")";
        }

        public string Len(string Field)
        {
            return "length(" + Field + ")";
        }

        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // instr takes the searched text first, so Src and Des trade places compared with the
            // SQL Server charindex form.
            return "instr(" + Src + "," + Des + "," + StartIndex + ")";
        }

        public string GetExistTableSql(string TableName)
        {
            // user_tables covers only the current user's tables, and unquoted names are stored
            // upper-case, so TableName must match that stored case. Apostrophes are doubled before
            // the name is spliced in.
            return "select count(table_name) from user_tables where table_name='" + (TableName ?? "").Replace("'", "''") + "'";
        }

        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            // Same rule as the table check, applied to user_tab_columns; both names must match
            // their stored case.
            return "select count(column_name) from user_tab_columns where table_name='" + (TableName ?? "").Replace("'", "''") 
                   + "' and column_name='" + (ColumnName ?? "").Replace("'", "''") + "'";
        }
        #endregion
    }
}
