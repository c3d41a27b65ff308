/*
 * Runs configured SQL to fetch control default values or dropdown options. The [$uid$] token is
 * first replaced by the user ID with its quotes doubled. Both methods report a null table as an
 * exception carrying the database message, and they catch other errors through result.Exception.
 */
using Robot;
using CityServer.Lawer;
using System.Linq;
using System.Data;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    /// <summary>
    /// 控件默认值管理
    /// </summary>
    class DefaultValuesManage
    {
        /// <summary>
        /// 获取默认值
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static ResultData<string> GetDefaultValuesBySQL(string sql, string uid)
        {
            var result = new ResultData<string>();
            try
            {
                string message = "";
                if (sql.Contains("[$uid$]"))
                {
                    // A null uid becomes empty, so with uid 7 WHERE u='[$uid$]' becomes WHERE
                    // u='7'.
                    sql = sql.Replace("[$uid$]", (uid ?? string.Empty).Replace("'", "''"));
                }
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql,out message);
                if (dt != null)
                {
                    result.Success();
                    // Only the first column of each row is kept. Field<string> throws if that
                    // column is not a string type, and the catch reports that.
                    result.DataList = dt.AsEnumerable().Select(d => d.Field<string>(0)).ToList();
                    return result;
                }
                else
                {
                    result.Exception(new System.Exception(message));
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }
        /// <summary>
        /// 支持多个下拉选项框同时获取，值之间以|隔开
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static ResultData<string> GetDictValuesBySQL(string sql, string uid)
        {
            var result = new ResultData<string>();
            try
            {
                string message = "";
                if (sql.Contains("[$uid$]"))
                {
                    sql = sql.Replace("[$uid$]", (uid ?? string.Empty).Replace("'", "''"));
                }
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                if (dt != null)
                {
                    // Each column becomes one joined entry: columns A and B over rows
                    // (a1,b1),(a2,b2) give "a1|a2" and "b1|b2", one entry per dropdown.
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // The lambda reads i while the loop variable still holds the current
                        // column, because ToList runs before i changes.
                        result.DataList.Add(string.Join("|", dt.AsEnumerable().Select(d => d.Field<string>(i)).ToList()));
                    }
                    result.Success();
                    return result;
                }
                else
                    result.Exception(new System.Exception(message));
                return result;
            }
            catch (System.Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }
    }
}
