/*
 * Supplies the SQL Server form of the IDefaultOperation operations: System.Data.SqlClient
 * connections, commands, adapters and '@'-prefixed typed parameters. It also returns SQL text
 * pieces such as quoted date literals, TOP and ROW_NUMBER paging, isnull, charindex and the +
 * operator. ConvertSQL and ConvertSQLParameter return their input unchanged, and no method keeps
 * state.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace CityServer.Lawer.Database
{
    class SqlServerOperation : IDefaultOperation
    {
        public DbDataAdapter GetDefaultDataAdapter(string sql, String connString)
        {
            return new SqlDataAdapter(sql, connString);
        }
        public DbConnection GetDefaultConnection(String connString)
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
            // These typed factories always prepend '@', so they expect the bare name: "id" gives
            // "@id", while a name already starting with '@' gets a second one.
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
        public DbParameter GetTextDbParameter(string name)
        {
            return new SqlParameter("@" + name, SqlDbType.Text);
        }

        public string GetDbParameter()
        {
            return "@";
        }
        public string GetDbParameter(string name)
        {
            // Adds '@' only when it is missing, so "id" and "@id" both give "@id"; the value
            // overload below relies on this.
            return (name.StartsWith("@") ? "" : "@") + name;
        }
        public DbParameter GetDbParameter(string name, object value)
        {
            // A null value is sent as DBNull.Value.
            return new SqlParameter(GetDbParameter(name), value == null ? DBNull.Value : value);
        }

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
            // Returns a quoted literal in yyyy-MM-dd HH:mm:ss form, with no conversion function
            // around it.
            return "'" + time.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }
        public string GetDbSystemDate()
        {
            return "getdate()";
        }
        public string GetPagedQuerySql(string Sql, string KeyField, string OrderField, int InNum, int NotInNum, bool IsDesc)
        {
            string result = "";
            string orderStr = "";
            if (!String.IsNullOrWhiteSpace(OrderField))
            {
                orderStr = " order by " + OrderField;
                if (IsDesc)
                {
                    result += " desc";
                }
            }



            // IsDesc flips compareStr, maxmin and descStr together, so the skip test and the final
            // order run in the same direction.
            string compareStr = IsDesc ? "<" : ">";
            string maxmin = IsDesc ? "min" : "max";
            string descStr = IsDesc ? "desc" : "";
            // The first page is a plain TOP InNum query. Later pages skip NotInNum rows by
            // comparing against the max (or min when descending) of the first NotInNum values of
            // OrderField. Rows that tie on OrderField at the page edge can be skipped, because the
            // comparison is strict. OrderField must not be empty on either path.
            if (NotInNum <= 0)
            {
                result = "with temp as (" + Sql + ") select top " + InNum + " * from temp order by " + OrderField + " " + descStr;
            }
            else
            {
                // With ids 1 to 100 ascending, NotInNum 20 and InNum 10, the inner select top 20
                // gives a max of 20, so the page holds ids 21 to 30.
                result = "with temp as (" + Sql + ") select top " + InNum + " * from temp where " + OrderField + " " + compareStr +
                    " ( select " + maxmin + "(" + OrderField + ") from ( select top " + NotInNum + " " + OrderField +
                    " from temp order by " + OrderField + " " + descStr + " ) t ) order by " + OrderField + " " + descStr;

            }
            return result;
        }

        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string result = "";
            string descStr = "";
            if (IsDesc)
            {
                descStr = " desc ";
            }
            // row_number starts at 1, and rows are kept while t.r >= StartNum and t.r < EndNum:
            // StartNum 1 and EndNum 11 give rows 1 to 10. The added column r comes first in each
            // result row.
            result = @"select * from (select row_number() over ( order by " + OrderField + descStr + " ) r,* from (" + Sql + @") t) t where t.r >= " + StartNum + " and t.r < " + EndNum + "";
            return result;
        }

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
                // Each field gets a leading comma and, when IsDesc is set, DESC. For example "a,b"
                // becomes ",a DESC,b DESC", and the Trim below removes the outer commas.
                tempOrder += "," + orders[i] + " " + desc;
            }
            retSql += "select * from (select row_number() over(order by " + tempOrder.Trim(new char[] { ',' }) + ")r,* from (" + Sql + ")t)t" +
                " where t.r>=" + StartNum + " and t.r< " + EndNum + "";
            return retSql;
        }

        public string IsNull(string Field, string Value)
        {
            return "isnull(" + Field + "," + Value + ")";
        }

        public string FieldAs(string Field, string Alias)
        {
            // The alias is appended unquoted after a space, as in "name n".
            return Field + " " + Alias;
        }
        public string ConvertToNumber(string Field)
        {
            return "convert(float," + Field + ")";
        }
        public string ConvertToNumber(string Field, int NumberLength, int Length)
        {
            // NumberLength is the precision and Length the scale: 10 and 2 give decimal(10,2),
            // which holds values up to 99999999.99.
            return "convert(decimal(" + NumberLength + "," + Length + ")," + Field + ")";
        }
        public string Len(string Field)
        {
            return "len(" + Field + ")";
        }
        public string IndexOf(string Des, string Src, int StartIndex)
        {
            // charindex takes the searched-for string first, so the arguments keep their parameter
            // order.
            return "charindex(" + Des + "," + Src + "," + StartIndex + ")";
        }

        public string GetExistTableSql(string TableName)
        {
            return "select count(name) from sysobjects where name = '" + (TableName ?? "").Replace("'", "''") + "'";
        }
        public string GetExistColumnSql(string TableName, string ColumnName)
        {
            // object_id resolves the table name, and syscolumns is filtered by that id; single
            // quotes in both names are doubled.
            return "select count(name) from syscolumns where id = object_id('" + (TableName ?? "").Replace("'", "''") + "') and name='" + (ColumnName ?? "").Replace("'", "''") + "'";
        }
        public string SubStr(string SrcStr, string StartIndex, string Length)
        {
            return "Substring(" + SrcStr + "," + StartIndex + "," + Length + ")";
        }
        public string JoinStrOper()
        {
            // T-SQL joins strings with +.
            return "+";
        }
    }
}
