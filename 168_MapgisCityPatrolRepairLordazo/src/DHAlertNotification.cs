/*
 * Reports recent alarm records to the task notifier: one SQL Server query finds rows in state 2
 * from the last 15 minutes, maps them to user IDs through the staff number, and writes the count
 * and the IDs into the TipMessage.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;
using Robot.DataDefinition;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.LawDcl;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// 任务消息推送
    /// </summary>
    public class DHAlertNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的任务信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="tag"></param>
        /// <param name="tip"></param>
        /// <returns></returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                //四氢噻吩浓度报警：查询15分钟内的报警记录
                string sql = @"SELECT T1.ID,T2.[用户ID] FROM CIV_MONITOR_DH T1
                               left join FLOW_USERS T2 ON  T1.UserName=T2.[工号]
                               WHERE T1.ALERMSTATE=2 AND DATEDIFF(MI,T1.OPERTIME,GETDATE())<15";
                // DATEDIFF(MI, ...) counts minute boundaries crossed, so a record stamped 12:00:59
                // still matches at 12:14:00 (difference 14) but not at 12:15:00.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null)
                {
                    return false;
                }

                int num = dt.Rows.Count;
                tip.Count = num;

                // If CallBackMsg comes in as "A" and the user IDs are 3 and 7, it becomes "A|3,7";
                // if there are no rows, Count is 0 and the message still gains a trailing "|".
                List<int> ids = new List<int>();
                foreach (DataRow r in dt.Rows)
                {
                    ids.Add(DBTool.ToInt(r["用户ID"]));
                }
                 
                //CallBackMsg:原内容|id1,id2,id3...
                tip.CallBackMsg = tip.CallBackMsg + "|" + string.Join(",", ids);
                return true;
            }
            catch
            {
                // An exception inside the loop can arrive after Count has already been set.
                return false;
            }
        }
    }
}
