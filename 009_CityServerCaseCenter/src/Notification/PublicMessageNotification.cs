/*
 * Counts public messages for the user's unit in the current calendar month and writes the count
 * into tip. It first looks up the name of the unit with the lowest INDEXORDER among the user's
 * groups of type 1. It then builds month-start and month-end strings and asks HomePageOper for the
 * count. A failed query, an empty or blank name, or an error from the count returns false and
 * leaves tip untouched.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Linq;
using CityServer.CaseCenter.DAL;
namespace CityServer.CaseCenter.Notification
{
    /// <summary>
    /// 公众留言通知
    /// </summary>
    public class PublicMessageNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的待办提醒
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="tag">标记</param>
        /// <param name="tip">提醒信息</param>
        /// <returns>是否获取成功</returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            //1、获取所属单位名称
            string sql = string.Format("select TOP 1 t2.名称 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where " +
                                       "t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID={0} order by t2.INDEXORDER asc", userID);
            string errMsg;
            System.Data.DataTable dtdepart = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A null table, no row or any error message ends the call with false before a name is
            // read.
            if (dtdepart == null || dtdepart.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                return false;
            }
            string departName = DBTool.ToString(dtdepart.Rows[0]["名称"]);

            if (string.IsNullOrWhiteSpace(departName))
            {
                return false;
            }
            //2、获取本月1日到月底时间
            DateTime now = DateTime.Now;
            DateTime dtStart = new DateTime(now.Year, now.Month, 1);
            // Adding one month to day 1 and then subtracting one day gives the month's last day,
            // e.g. day 30 in a 30-day month. The strings then run from 00:00:00 of day 1 to
            // 23:59:59 of that last day.
            DateTime dtEnd = dtStart.AddMonths(1).AddDays(-1);
            string btime = dtStart.ToString("yyyy-MM-dd 00:00:00");
            string etime = dtEnd.ToString("yyyy-MM-dd 23:59:59");
            HomePageOper oper = new HomePageOper();
            int count = oper.GetPublicMessageCountByDepartment(departName, btime, etime, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return false;
            }
            tip.Count = count;
            return true;
        }
    }
}
