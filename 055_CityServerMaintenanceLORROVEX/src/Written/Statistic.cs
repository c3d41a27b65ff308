// Written from its caller (055's StatisticOper; the rest of the class is 165's, lib/RalveNia.DAL.SoldeNex/Statistic.cs): the paging, the count and the totals row of the
// project statistics' queries, in the namespace the caller names.
using System;
using System.Data;
using CityServer.Lawer;

namespace RalveNia.DAL.SoldeNex
{
    public partial class Statistic
    {
        /// <summary>
        /// 查询的记录数
        /// </summary>
        public int getSumFromSql(string sql)
        {
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from (" + sql + ") T"));
        }

        /// <summary>
        /// 查询的一页：按sortFields、direction排序的第pageIndex页（从1起）
        /// </summary>
        public string paging1(string sql, int pageIndex, int pageSize, string sortFields, string direction)
        {
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1) pageSize = int.MaxValue / 2;
            string order = string.IsNullOrWhiteSpace(sortFields) ? "(select 0)" : sortFields;
            string dir = "desc".Equals((direction ?? "").Trim(), StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            return string.Format(@"select * from (select ROW_NUMBER() OVER (ORDER BY {3} {4}) as 序号, * from ({0}) it) as ot
                where ot.序号 between {1} and {2} order by ot.序号", sql, (long)pageSize * (pageIndex - 1) + 1, (long)pageSize * pageIndex, order, dir);
        }

        /// <summary>
        /// 合计行：查询全部记录的各数值列之和，第一列（文字时）为“合计”
        /// </summary>
        public DataRow AddSumByTargetFieldsViaSql(string name, string sql)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt == null) dt = new DataTable();
            DataRow sum = dt.NewRow();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                DataColumn col = dt.Columns[i];
                decimal total = 0;
                bool numeric = false;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal v;
                    if (dr[col] != DBNull.Value && !(dr[col] is string) && !(dr[col] is DateTime) && decimal.TryParse(Convert.ToString(dr[col]), out v))
                    {
                        total += v;
                        numeric = true;
                    }
                }
                if (numeric)
                {
                    sum[col] = Convert.ChangeType(total, col.DataType);
                }
            }
            if (dt.Columns.Count > 0 && dt.Columns[0].DataType == typeof(string))
            {
                sum[0] = "合计";
            }
            // Added to its table: the caller imports it into the page's rows (DataTable.ImportRow leaves a detached row out).
            dt.Rows.Add(sum);
            return sum;
        }
    }
}
