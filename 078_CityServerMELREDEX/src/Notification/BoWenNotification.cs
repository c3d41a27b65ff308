/*
 * Counts, for a notification tip, the rows in the 波纹补偿器任务表 task table (or its _中压 variant) that
 * were finished today, have 是否存在 = '1' and are not marked 已读 = '1'. The 已读 column is created first
 * if it is missing.
 */
using System;
using System.Linq;
using CityServer.Lawer;

using Robot;
using CityServer.MELREDEX.Model;

namespace CityServer.MELREDEX.Notification
{
    public class BoWenNotification : INewTaskNotification
    {
        #region INewTaskNotification 成员

        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg = "";
            int num = 0;
            string type = "低压";
            string tableName = "波纹补偿器任务表";
            // A tag such as "type=中压" selects the _中压 table. Split('=')[1] takes the text after
            // the first '='. Any other value keeps the default table.
            if (tag.Contains("="))
            {
                type = tag.Split('=')[1];
            }
            if (type == "中压")
            {
                tableName += "_中压";
            }
            // Both bounds are compared with strict > and <, so a completion stamped exactly
            // 00:00:00 or 23:59:59 is not counted.
            string startTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
            string endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
            if (!DataBaseHelper.ExistColumn(tableName, "已读", out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { tableName }, new string[] { "已读" }, new string[] { "varchar(50)" }, out errMsg);
            }

            string sql = "select ID from " + tableName + " where 是否完成 = '1' and (已读 is NULL or 已读 <> '1') and 完成时间 > '" + startTime + "' and 完成时间 < '" + endTime + "' and 是否存在 = '1'";
            string errMsg2 = "";
            num = DataBaseHelper.GetRecordCount(sql, out errMsg2);//今日所有完成的波纹补偿器养护任务 
            bool returnStatus = true;
            tip.Count = num;
            return returnStatus;

        }

        #endregion
    }
}
