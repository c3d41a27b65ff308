/*
 * Reports the user's repair tasks from MyRepairTask.GetRepairTask as a tip. The row count becomes
 * tip.Count and each row's 案件编号 value goes into UidList; the tag is not read.
 */
using Newtonsoft.Json;
using Robot;
using System.Data;

namespace VelroMex.Code.Module.Notification
{
    public class LeakTaskNotification : INewTaskNotification
    {
        /// <summary>
        /// 泄露快速反应
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            DataTable result = new MyRepairTask().GetRepairTask(userID);
            // Only a null table returns false. An empty table returns true with Count 0.
            if (result == null)
            {
                return false;
            }
            tip.Count = result.Rows.Count;
            for (int i = 0; i < tip.Count; i++)
            {
                tip.UidList.Add(result.Rows[i]["案件编号"].ToString());
            }
            return true;
        }
    }
}
