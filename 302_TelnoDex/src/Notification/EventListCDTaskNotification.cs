/*
 * Counts the user's "设备养护维修" events in state 待处理 or 待审核, with the tag as system type. An error or
 * a negative count returns false and leaves tip.Count unchanged.
 */
using EngineNetComm;
using Robot;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 安保部门-处置隐患-消息通知
    /// </summary>
    public class EventListCDTaskNotification : INewTaskNotification
    {

        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region 计算数量
            string strErr;
            string strSql = EventMethod.GetEventBoxSqlNotify(userID.ToString(),
                  tag,
                  "设备养护维修",
                  "待处理,待审核",
                  "",
                  "", "", "", "", "", "", "");

            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out strErr);
            if (!string.IsNullOrWhiteSpace(strErr) || ret < 0)
            {
                return false;
            }
            tip.Count = ret;
            return true;
            #endregion
        }
    }
}
