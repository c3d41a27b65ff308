/*
 * Lists, adds and soft-deletes rows of 工单改造情况表. GetTransformate first counts the filtered rows and
 * then fetches a page or all of them. TransformateInset and DeleteTransformate return a Status
 * whose statusCode is set to "1000" on failure. Values are bound through Para, which stores blank
 * strings as NULL. Deleting only sets ISDELETE to 1, and the list query skips those rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using CityServer.Lawer;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// The transfer projects (TransList) that GetTransformate lists, TransformInset adds and DeleteTransformate
    /// removes: the rows of 工单改造情况表, whose columns are the members' names in capitals (OneMap's
    /// GetTransformAnalysis sums PROTYPES, PRODUCENAME, PEOPLENUM, MONEY over the rows whose ISDELETE is not 1).
    /// </summary>
    public static class TransformOper
    {
        /// <summary>
        /// Columns serves both the select list and the insert's column list. The insert's VALUES
        /// placeholders are written out by hand in the same order, so adding a column means editing
        /// both places.
        /// </summary>
        const string Columns = "NAME, PRODUCENAME, TIME, CONSTRUCTION, SUPERVISION, CHANGEDETAIL, PROTYPES, PROSTATUS, PEOPLENUM, MONEY, PNG, AREAPOLYGON";

        public static List<TransList> GetTransformate(int pageSize, int pageIndex, string sortFields, string direction, string name, string startDate, string endDate,
            string changeDetail, string protypes, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            List<TransList> list = new List<TransList>();
            List<SqlParameter> paras = new List<SqlParameter>();
            // Rows are hidden only when ISDELETE is 1. Null counts as not deleted.
            string sql = "select ID, " + Columns + " from 工单改造情况表 where (ISDELETE is null or ISDELETE <> 1)";
            if (!string.IsNullOrWhiteSpace(name))
            {
                sql += " and NAME like @name";
                // name and changeDetail are trimmed substring matches. protypes is compared
                // exactly and is not trimmed.
                paras.Add(new SqlParameter("@name", "%" + name.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(startDate))
            {
                sql += " and TIME >= @startDate";
                paras.Add(new SqlParameter("@startDate", startDate));
            }
            if (!string.IsNullOrWhiteSpace(endDate))
            {
                sql += " and TIME <= @endDate";
                paras.Add(new SqlParameter("@endDate", endDate));
            }
            if (!string.IsNullOrWhiteSpace(changeDetail))
            {
                sql += " and CHANGEDETAIL like @changeDetail";
                paras.Add(new SqlParameter("@changeDetail", "%" + changeDetail.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(protypes))
            {
                sql += " and PROTYPES = @protypes";
                paras.Add(new SqlParameter("@protypes", protypes));
            }
            // totalNum counts every filtered match before paging.
            totalNum = DataBaseHelper.GetRecordCount(sql, paras.ToArray(), out errMsg);
            // Any name made only of letters and underscores is taken, so "PROSTATUS" sorts by that
            // column. "MONEY desc" contains a space, fails the pattern and falls back to ID. A
            // name that is not a column passes the pattern, and the fetch then returns an empty
            // list with "1004".
            string order = !string.IsNullOrWhiteSpace(sortFields) && Regex.IsMatch(sortFields.Trim(), @"^[A-Za-z_]+$") ? sortFields.Trim() : "ID";
            if (pageSize > 0 && pageIndex > 0)
            {
                // For pageSize 10 and pageIndex 1, the bounds passed are 1 and 11.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, order, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            else
            {
                sql += " order by " + order + (direction == "desc" ? " desc" : " asc");
            }
            // The parameters are cloned because the count command already holds the originals, and
            // a SqlParameter can sit in only one collection.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras.ConvertAll(p => ((System.ICloneable)p).Clone() as SqlParameter).ToArray(), out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Every column is read as a string, including TIME and MONEY. The member names
                // differ from the column names in case.
                list.Add(new TransList
                {
                    ID = DBTool.ToString(dr["ID"]), name = DBTool.ToString(dr["NAME"]), produceName = DBTool.ToString(dr["PRODUCENAME"]), time = DBTool.ToString(dr["TIME"]),
                    construction = DBTool.ToString(dr["CONSTRUCTION"]), supervision = DBTool.ToString(dr["SUPERVISION"]), changeDetail = DBTool.ToString(dr["CHANGEDETAIL"]),
                    protypes = DBTool.ToString(dr["PROTYPES"]), proStatus = DBTool.ToString(dr["PROSTATUS"]), peopleNum = DBTool.ToString(dr["PEOPLENUM"]),
                    money = DBTool.ToString(dr["MONEY"]), png = DBTool.ToString(dr["PNG"]), AreaPolygon = DBTool.ToString(dr["AREAPOLYGON"])
                });
            }
            return list;
        }

        public static Status TransformateInset(TransList item)
        {
            Status status = new Status();
            // A null item or a blank name is rejected with "1000" before the database is touched.
            if (item == null || string.IsNullOrWhiteSpace(item.name))
            {
                status.statusCode = "1000";
                status.errMsg = "工程名称不能为空";
                return status;
            }
            string err;
            // The parameter order follows Columns. ISDELETE is written as 0, so a new row shows up
            // in GetTransformate straight away.
            int n = DataBaseHelper.ExecuteNonQuery("insert into 工单改造情况表 (" + Columns + ", ISDELETE) values (@name, @produceName, @time, @construction, @supervision, " +
                "@changeDetail, @protypes, @proStatus, @peopleNum, @money, @png, @areaPolygon, 0)", new[] {
                    Para("@name", item.name), Para("@produceName", item.produceName), Para("@time", item.time), Para("@construction", item.construction),
                    Para("@supervision", item.supervision), Para("@changeDetail", item.changeDetail), Para("@protypes", item.protypes), Para("@proStatus", item.proStatus),
                    Para("@peopleNum", item.peopleNum), Para("@money", item.money), Para("@png", item.png), Para("@areaPolygon", item.AreaPolygon) }, out err);
            // When no row was inserted, the helper's error text is appended to the message.
            if (n < 1)
            {
                status.statusCode = "1000";
                status.errMsg = "添加改造记录失败" + err;
            }
            return status;
        }

        public static Status DeleteTransformate(string id)
        {
            Status status = new Status();
            string err;
            // The update does not test ISDELETE, so deleting a row that is already deleted still
            // affects one row and succeeds. A null or empty id becomes NULL, which matches no row
            // and yields "1000".
            if (DataBaseHelper.ExecuteNonQuery("update 工单改造情况表 set ISDELETE = 1 where ID = @id", new[] { Para("@id", id) }, out err) < 1)
            {
                status.statusCode = "1000";
                status.errMsg = "未找到该改造记录" + err;
            }
            return status;
        }

        /// <summary>
        /// Null and "" become DBNull, so blank members are stored as NULL. Whitespace-only strings
        /// are kept as they are.
        /// </summary>
        static SqlParameter Para(string name, string value)
        {
            return new SqlParameter(name, string.IsNullOrEmpty(value) ? (object)System.DBNull.Value : value);
        }
    }
}
