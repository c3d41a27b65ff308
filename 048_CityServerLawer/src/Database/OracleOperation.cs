/*
 * Supplies the Oracle form of the IDefaultOperation operations. It creates
 * System.Data.OracleClient connections, commands, adapters and typed parameters. It also returns
 * SQL text pieces such as the ':' parameter prefix, to_date literals, ROWNUM paging wrapped around
 * a WITH clause, nvl, instr and the || operator. The methods keep no state, and callers splice the
 * returned strings into their own SQL.
 */
using System;
using System.Linq;
using System.Data.OracleClient;
using System.Data.Common;

namespace CityServer.Lawer.Database
{
    class OracleOperation : IDefaultOperation
    {
        public DbDataAdapter GetDefaultDataAdapter(string sql, String connString)
        {
            return new OracleDataAdapter(sql, connString);
        }
        public DbConnection GetDefaultConnection(String connString)
        {
            return new OracleConnection(connString);
        }
        public DbCommand GetDefaultCommand(string sql, DbConnection conn)
        {
            // The as cast passes null on when the connection is not an OracleConnection.
            return new OracleCommand(sql, conn as OracleConnection);
        }



        public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
        {
            return new OracleDataAdapter(command as OracleCommand);
        }


        public DbParameter GetStringDbParameter(string name, int size)
        {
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
        public DbParameter GetTextDbParameter(string name)
        {
            return new OracleParameter(name, OracleType.Clob);
        }

        /// <summary>
        /// Bare parameter prefix for SQL text; Oracle placeholders take the form :name.
        /// </summary>
        public string GetDbParameter()
        {
            return ":";
        }
        public string GetDbParameter(string name)
        {
            name = name.StartsWith("@") ? name.TrimStart(new char[] { '@' }) : name;
            return (name.StartsWith(":") ? "" : ":") + name;
        }
        public DbParameter GetDbParameter(string name, object value)
        {
            name = name.StartsWith("@") ? name.TrimStart(new char[] { '@' }) : name;
            return new OracleParameter(name, value == null ? DBNull.Value : value);
        }


        public string ConvertDate(DateTime time)
        {
            // The .NET pattern HH (24-hour) matches hh24 in the Oracle mask, so 2:05 PM is written
            // and read as 14:05:00.
            return "To_date('" + time.ToString("yyyy-MM-dd HH:mm:ss") + "', 'yyyy-mm-dd hh24:mi:ss')";
        }
        public string GetDbSystemDate()
        {
            return "sysdate";
        }
        /// <summary>
        /// 不支持多字段排序
        /// </summary>
        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string result = "";

            // KeyField is not used. The sort runs in an inner query, so ROWNUM numbers the rows
            // in sorted order.
            result = "select * from temp";
            if (!String.IsNullOrWhiteSpace(OrderField))
            {
                result += " order by " + OrderField;
                if (IsDesc)
                {
                    result += " desc";
                }
            }
            // InNum is the page size and NotInNum is the number of rows to skip. With NotInNum 20
            // and InNum 10, the middle query keeps rownum 1 to 30 and the outer query keeps rn 21
            // to 30. The bound on rn sits in an outer query because a ROWNUM > n condition at the
            // same level matches no row.
            result = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + result + ") t where rownum <= " + (InNum + NotInNum) + ") where rn > " + NotInNum;
            return result;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string result = "";
            result = "select * from temp";
            if (!String.IsNullOrWhiteSpace(OrderField))
            {
                result += " order by " + OrderField;
                if (IsDesc)
                {
                    result += " desc";
                }
            }
            // StartNum is inclusive and EndNum exclusive, counting from 1: StartNum 11 and EndNum
            // 21 return rows 11 to 20.
            result = "with temp as ( " + Sql + " ) select * from (select t.*, rownum rn from (" + result + ") t where rownum < " + EndNum + ") where rn >= " + StartNum;
            return result;
        }

        /// <summary>
        /// EndNum and StartNum bound the rows after the ORDER BY list built below is applied.
        /// </summary>
        public string GetPageQuerySqlByMoreOrderField(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string[] orders = OrderField.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string retSql = "";
            string desc = "";
            string tempOrder = "";
            if (IsDesc)
            {
                desc = "DESC";
            }
            for (int i = 0; i < orders.Length; i++)
            {
                // IsDesc applies to every field: "a,b" with IsDesc gives "order by a DESC,b DESC".
                // The trailing comma is trimmed below, and an empty list produces no order by at
                // all.
                tempOrder += orders[i] + " " + desc + ",";
            }
            // Commas at either end of Sql are trimmed before it goes into the WITH clause.
            retSql += "with temp as ( " + Sql.Trim(new char[] { ',' }) + " ) " +
               "select * from (select t.*, rownum rn from (select * from temp" + (tempOrder.Length == 0 ? "" : " order by " + tempOrder.TrimEnd(',')) + ") t where rownum < " + EndNum + ") where rn >= " + StartNum + "";
            return retSql;
        }



        public string IsNull(string Field, string Value)
        {
            return "nvl(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // A double-quoted alias keeps its exact case in Oracle, so later references must use
            // the same case.
            return Field + " \"" + Alias + "\"";
        }
        public string ConvertToNumber(string Field)
        {
            return "to_number(" + Field + ")";
        }
        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // Cuts Field to Length decimal places without rounding: 3.146 with Length 2 gives
            // 3.14.
            return "trunc(" + Field + "," + Length + ")";
        }
        public string Len(string Field)
        {
            return "length(" + Field + ")";
        }
        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // instr takes the searched string first, so Src and Des swap places relative to the
            // parameter order.
            return "instr(" + Src + "," + Des + "," + StartIndex + ")";
        }

        public string GetExistTableSql(string TableName)
        {
            // Single quotes in the name are doubled, and a null name becomes empty. The match
            // against user_tables is exact, so the case must equal the stored name.
            return "select count(table_name) from user_tables where table_name='" + (TableName ?? "").Replace("'", "''") + "'";
        }
        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            return "select count(column_name) from user_tab_columns where table_name='"
                + (TableName ?? "").Replace("'", "''") + "' and column_name='" + (ColumnName ?? "").Replace("'", "''") + "'";
        }
        public string SubStr(string SrcStr, string StartIndex, string Length)
        {
            return "substr(" + SrcStr + "," + StartIndex + "," + Length + ")";
        }
        public string JoinStrOper()
        {
            return "||";
        }
    }
}
