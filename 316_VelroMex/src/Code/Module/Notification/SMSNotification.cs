/*
 * Reports short messages the patroller has not yet fetched. MSG_ID values of PATROLSHORTMESSAGE
 * rows with ISGET = 0 for this user go into UidList, and the row count goes into tip.Count.
 */
using Robot;
using System.Data;
using System.Linq;

namespace VelroMex.Code.Module.Notification
{
    public class SMSNotification : INewTaskNotification
    {
        /// <summary>
        /// 未读定制短信、任务申请同意短信提醒
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string sql = @"select MSG_ID from PATROLSHORTMESSAGE where ISGET= 0 and PATROLERID= " + userID;
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);

            // Only a null table returns false. Zero unread messages returns true with Count 0.
            if (dt == null)
            {
                return false;
            }

            tip.Count = dt.Rows.Count;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string msgid = dt.Rows[i][0].ToString();
                tip.UidList.Add(msgid);
            }
            return true;
        }
    }
}
