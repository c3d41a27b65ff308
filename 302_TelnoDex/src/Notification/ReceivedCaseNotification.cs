/*
 * Counts the user's work orders in state "未接单" from the SQL built by GetReceivedCaseBoxSql2, with
 * the tag as its first argument. An error or a negative count returns false and leaves tip.Count
 * unchanged.
 */
using EngineNetComm;
using Robot;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 工单-已接单工单-消息通知
    /// </summary>
    public class ReceivedCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region 计算数量
            string strErr;
            string strSql = EventMethod.GetReceivedCaseBoxSql2(tag, "",
                      userID.ToString(), "未接单", "", "", "");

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
