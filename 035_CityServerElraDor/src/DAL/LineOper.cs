/*
 * Reads and writes route-planning records in one database table through DataBaseHelper, building
 * each SQL statement as a string with user values passed through Escape. SaveData inserts a new
 * record in the pending state. GetDataList assembles a filtered query, counts all matches, then
 * optionally wraps it for one page. AppendPath loads one record, merges an incoming path into its
 * new-path column and marks it executed. Rows become LineData only through ParseToLineData, and
 * failures are reported through status code and message strings instead of exceptions.
 */
using CityServer.ElraDor.Model;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.ElraDor.DAL
{
    class LineOper
    {
        /// <summary>
        /// 保存线路规划数据
        /// </summary>
        /// <param name="data">数据</param>
        public static Status SaveData(LineData data)
        {
            // Starts as success; only the check after the insert switches it to 1001.
            Status status = new Status
            {
                statusCode = "0000",
                errMsg = ""
            };
            string errMsg = "";

            // Every text value is escaped before it goes inside a quoted SQL literal; a null stays
            // null and is interpolated as an empty string.
            var name = Escape(data.name);
            var creater = Escape(data.creater);
            var createId = Escape(data.createId);
            var executor = Escape(data.executor);
            var executorId = Escape(data.executorId);
            var path = Escape(data.path);
            // Creation time comes from the server's local clock, not from the request.
            var time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int result = DataBaseHelper.ExecuteNonQuery(
                $"insert into 线路规划记录表(名称,路径,状态,创建人,创建人ID,创建时间,执行人,执行人ID) values('{name}','{path}','待执行','{creater}','{createId}','{time}','{executor}','{executorId}')"
                , out errMsg);

            // A failure is either no row inserted or any error text from the helper, so an error
            // message counts as failure even if a row was written.
            if (result < 1 || errMsg != "")
            {
                status.statusCode = "1001";
                status.errMsg = "保存数据错误！" + errMsg;
            }

            return status;
        }

        /// <summary>
        /// 查询线路规划数据
        /// </summary>
        public static List<LineData> GetDataList(string status, string searchInfo, string time, int pageIndex, int pageSize, string sortFields, string isDesc, string dateFrom, string dateTo, string creater, string executor, out int nTotalNum, out string statusCode, out string errMsg)
        {
            nTotalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var res = new List<LineData>();
            // Soft-deleted rows are excluded, while a NULL deleted flag counts as not deleted; 1=1
            // lets every later filter start with and.
            string sql = $"select * from 线路规划记录表 where 1=1 and (是否删除 !=1 or 是否删除 is NULL)";
            if (!string.IsNullOrEmpty(searchInfo))
            {
                sql += $" and (名称 like '%{Escape(searchInfo.Trim())}%')";
            }

            if (!string.IsNullOrEmpty(status))
            {
                // Status accepts a comma-separated list: a,b becomes 状态 in ('a','b'), with each
                // item escaped but not trimmed.
                sql += $" and 状态 in ({string.Join(",", status.Split(',').Select(a => $"'{Escape(a)}'"))})";
            }

            if (!string.IsNullOrEmpty(time))
            {
                sql += $" and 创建时间 like '%{Escape(time.Trim())}%'";
            }

            // The date range is applied only when both ends are given; a single bound is ignored.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += $" and 创建时间 >='{Escape(dateFrom)}' and 创建时间 <='{Escape(dateTo)}'";
            }

            if (!string.IsNullOrEmpty(creater))
            {
                sql += $" and 创建人 like '%{Escape(creater)}%'";
            }

            if (!string.IsNullOrEmpty(executor))
            {
                sql += $" and 执行人 like '%{Escape(executor)}%'";
            }

            // The count runs on the filtered query before paging wraps it, so nTotalNum is the
            // total of all matches, not of one page.
            nTotalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            //pageSize为0时，不需要分页，返回所有数据
            if (pageIndex > 0 && pageSize > 0)
            {
                // For pageIndex 2 and pageSize 10 this gives nBegin 11 and nEnd 21; both are
                // passed to GetPagedQuerySql2 unchanged.
                int nBegin = pageSize * (pageIndex - 1) + 1;
                int nEnd = pageSize * pageIndex + 1;
                // A sort list is used only if every comma-separated name is made of letters,
                // digits or underscores; otherwise sorting falls back to ID.
                string strSortFields = (!string.IsNullOrWhiteSpace(sortFields) && IsColumnList(sortFields)) ? sortFields.Trim() : "ID";
                // Only the exact string 1 selects descending order.
                bool desc = string.Equals("1", isDesc);
                sql = DataBaseHelper.GetPagedQuerySql2(sql, strSortFields, nBegin, nEnd, desc);
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询错误！" + errMsg;
                // Errors return null rather than an empty list, while nTotalNum keeps the count
                // already read.
                return null;
            }

            foreach (var item in dt.Rows)
            {
                var data = ParseToLineData((DataRow)item);
                res.Add(data);
            }

            return res;
        }

        /// <summary>
        /// DataRow indexing throws for a missing column, so any query whose rows reach here must
        /// return all of these columns, as select * does.
        /// </summary>
        private static LineData ParseToLineData(DataRow dr)
        {
            var data = new LineData
            {
                id = DBTool.ToInt(dr["ID"]),
                name = DBTool.ToString(dr["名称"]),
                path = DBTool.ToString(dr["路径"]),
                newPath = DBTool.ToString(dr["新路径"]),
                creater = DBTool.ToString(dr["创建人"]),
                createTime = DBTool.ToDateString(dr["创建时间"]),
                executor = DBTool.ToString(dr["执行人"]),
                updateTime = DBTool.ToDateString(dr["勘察完成时间"]),
                status = DBTool.ToString(dr["状态"]),
                createId = DBTool.ToString(dr["创建人ID"]),
                executorId = DBTool.ToString(dr["执行人ID"])
            };
            return data;
        }

        /// <summary>
        /// 添加path
        /// </summary>
        public static LineData AppendPath(string path, string recordId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Whitespace-only arguments are rejected with 1001 before any database access; later
            // database problems use 1004.
            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(recordId))
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return default(LineData);
            }

            // recordId must parse to a positive int, which is then interpolated as a number and so
            // needs no escaping.
            if (!int.TryParse(recordId, out int id) || id < 1)
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return default(LineData);
            }

            var sql = $"SELECT * FROM 线路规划记录表 WHERE ID = {id}";
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A query error keeps the helper's message as errMsg.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return default(LineData);
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "未查询到相应的路线规划记录";
                return default(LineData);
            }

            var record = ParseToLineData(dt.Rows[0]);

            var newPath = record.newPath;
            if (string.IsNullOrWhiteSpace(newPath))
            {
                newPath = path;
            }
            else
            {
                // With no stored new path the incoming one is taken as is; otherwise every ]} is
                // removed from the stored value, and a comma plus the incoming path without its
                // first 10 characters is appended, which throws ArgumentOutOfRangeException if
                // path is shorter than 10 characters.
                newPath = newPath.Replace("]}", "") + "," + path.Remove(0, 10);
            }

            // The update also sets the state to executed, overwriting whatever state the record
            // had.
            var sql1 = $"UPDATE 线路规划记录表 SET 新路径 = '{Escape(newPath)}', 状态 = '已执行' WHERE ID = {id}";
            DataBaseHelper.ExecuteNonQuery(sql1, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return default(LineData);
            }

            // The returned record carries the merged path, but its status field still holds the
            // value read before the update.
            record.newPath = newPath;
            return record;
        }

        private static string Escape(string value)
        {
            // Doubling each single quote keeps the value inside its SQL string literal.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsColumnList(string fields)
        {
            return fields.Split(',').All(f =>
            {
                var n = f.Trim();
                // Empty names, as from a trailing comma, fail the check; char.IsLetterOrDigit also
                // accepts non-Latin letters such as Chinese column names.
                return n.Length > 0 && n.All(c => char.IsLetterOrDigit(c) || c == '_');
            });
        }
    }
}
