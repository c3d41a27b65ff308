/*
 * Counts reminders by running the SQL text in tag with the user ID substituted for {0}, then reads
 * the first result table the same way ProcedureNotification does. Any exception, including a
 * malformed format string, makes GetMyNotification return false.
 */
using System;
using System.Data;
using Robot;

namespace AldeLia
{
    /// <summary>
    /// SQL查询获取通知数
    /// </summary>
    public class SQLNotification : INewTaskNotification
    {
        /// <summary>
        /// 从数据库中获取消息提示数量信息
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="tag">SQL语句</param>
        /// <param name="tip">菜单信息</param>
        /// <returns>返回提醒菜单信息</returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string err = "";
            try
            {
                // For example, tag "select count(*) from T where uid = {0}" with user 5 runs "...
                // uid = 5". Literal braces must be doubled, or Format throws.
                string sql = string.Format(tag, userID);
                DataSet ds = DatabaseHelper.Instance.ExecuteDataSet(sql, ref err);
                return buildFromTable(tip, err, ds);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same rules as ProcedureNotification: several rows give Count equal to the
        /// row count with first-column values in UidList, and one row gives its first cell as
        /// Count.
        /// </summary>
        protected bool buildFromTable(TipMessage tip, string err, DataSet ds)
        {
            if ((string.IsNullOrEmpty(err) == false || ds == null) ||
                ds.Tables.Count == 0)
                return false;

            DataTable dt = ds.Tables[0];
            if (dt == null || dt.Rows.Count == 0)
                return false;

            if (dt.Rows.Count > 1)
            {
                //多行情况下，记录下来每一行的主键ID
                tip.Count = dt.Rows.Count;
                foreach (DataRow item in dt.Rows)
                    tip.UidList.Add(System.Convert.ToString(item[0]));
            }
            else
            {
                tip.Count = System.Convert.ToInt32(dt.Rows[0][0]);
            }
 
            return true;
        }
    }
}
