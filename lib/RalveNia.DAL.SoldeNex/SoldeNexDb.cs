using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using DatabaseDAL;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// What the data layer's classes written here share: the main database as 158's classes reach
    /// it (DatabaseHelper.PatrolDBInstance), values as parameters, and the pages of a query as 158
    /// cuts them (pageIndex from 1; no paging when the size or index is 0 or less).
    /// </summary>
    internal static class SoldeNexDb
    {
        public static DatabaseHelper Db
        {
            get { return DatabaseHelper.PatrolDBInstance; }
        }

        /// <summary>The parameter's name as the SQL writes it (@name).</summary>
        public static string N(string name)
        {
            return Db.Oper.GetDbParameter(name);
        }

        public static DbParameter P(string name, object value)
        {
            DbParameter p = value is int || value is long ? Db.Oper.GetIntDbParameter(name)
                : value is DateTime ? Db.Oper.GetDatetimeDbParameter(name)
                : Db.Oper.GetStringDbParameter(name, 4000);
            if (value is float || value is double || value is decimal)
                p.DbType = DbType.Double;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        /// <summary>The rows, or null when the query fails (its message in errMsg).</summary>
        public static DataTable Query(string sql, out string errMsg, params DbParameter[] ps)
        {
            DataSet ds = Db.ParameterExecuteDataSet(sql, ps, out errMsg);
            return ds == null || ds.Tables.Count == 0 || !string.IsNullOrEmpty(errMsg) ? null : ds.Tables[0];
        }

        public static DataTable Query(string sql, params DbParameter[] ps)
        {
            string errMsg;
            return Query(sql, out errMsg, ps);
        }

        /// <summary>The rows changed, -1 when the statement fails.</summary>
        public static int Execute(string sql, out string errMsg, params DbParameter[] ps)
        {
            return Db.ParameterExecuteNoQuery(sql, ps.ToList(), CommandType.Text, out errMsg);
        }

        public static int Execute(string sql, params DbParameter[] ps)
        {
            string errMsg;
            return Execute(sql, out errMsg, ps);
        }

        public static object Scalar(string sql, params DbParameter[] ps)
        {
            DataTable dt = Query(sql, ps);
            return dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] is DBNull ? null : dt.Rows[0][0];
        }

        /// <summary>
        /// One page of the query's rows (all of them when pageSize or pageIndex is 0 or less), ordered
        /// by sortField (a name of the query's columns, else defaultSort), and how many rows it has.
        /// </summary>
        public static DataTable Page(string sql, string sortField, string direction, string defaultSort, int pageSize, int pageIndex, out int total, out string errMsg, params DbParameter[] ps)
        {
            total = 0;
            DataTable count = Query("select count(*) from (" + sql + ") temp", out errMsg, ps);
            if (count == null)
                return null;
            total = Convert.ToInt32(count.Rows[0][0]);
            string order = Regex.IsMatch(sortField ?? "", @"^\w+$") ? sortField : defaultSort;
            bool desc = "desc".Equals((direction ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
            string paged = pageSize > 0 && pageIndex > 0
                ? Db.Oper.GetPagedQuerySql2(sql, order, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, desc)
                : "select * from (" + sql + ") t order by " + order + (desc ? " desc" : "");
            // A parameter belongs to the command it was used in: the page's query takes copies.
            return Query(paged, out errMsg, ps.Select(p => (DbParameter)((ICloneable)p).Clone()).ToArray());
        }

        /// <summary>"%value%" for a like condition.</summary>
        public static string Like(string value)
        {
            return "%" + value + "%";
        }

        public static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !(row[column] is DBNull) ? Convert.ToString(row[column]) : "";
        }

        public static int Int(DataRow row, string column)
        {
            int value;
            return int.TryParse(Text(row, column), out value) ? value : 0;
        }

        public static double Number(DataRow row, string column)
        {
            double value;
            return double.TryParse(Text(row, column), out value) ? value : 0;
        }

        /// <summary>A date column as yyyy-MM-dd HH:mm:ss, "" when it is empty.</summary>
        public static string Time(DataRow row, string column)
        {
            DateTime value;
            return DateTime.TryParse(Text(row, column), out value) ? value.ToString("yyyy-MM-dd HH:mm:ss") : "";
        }

        /// <summary>The numbers of a list separated by commas (the rest dropped).</summary>
        public static List<int> Ids(string ids)
        {
            int id;
            return (ids ?? "").Split(',').Where(s => int.TryParse(s.Trim(), out id)).Select(s => int.Parse(s.Trim())).ToList();
        }
    }
}
