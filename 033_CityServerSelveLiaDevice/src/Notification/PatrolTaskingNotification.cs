/*
 * Sets a badge count for the user. It counts task rows that are not deleted, are in status 已分派,
 * whose time window contains the current moment, and whose 执行人 text contains the user's name.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using Robot;
using System;
using System.Linq;

namespace CityServer.SelveLia.Device.Notification
{
    public class PatrolTaskingNotification : INewTaskNotification
    {
        public  bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            int count = 0;
            string userName = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select top 1 名称 from Flow_users where 用户ID = '{0}'", userID)));
            // The LIKE '%name%' match is by substring, so a name contained in another user's name
            // also counts.
            count = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(ID) from [dbo].[设备管理_养护任务表] T where 1=1 and (T.是否删除!=1 or T.是否删除 is NULL) and  执行人 like  '%" + (userName ?? "").Replace("'", "''") + "%' "+
                          "and 任务状态 like '已分派' and 任务结束时间 > getdate() and 任务开始时间 < getdate()"));
            // Always reports that the notification applies; only the count changes.
            bool hasOwn = true;
            tip.Count = count;
            return hasOwn;
        }
    }
}
