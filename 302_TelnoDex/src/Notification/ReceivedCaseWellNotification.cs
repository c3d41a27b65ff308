/*
 * Counts the user's in-progress "设备养护维修" work orders in the "下井管理流程" flow, with the trimmed tag as
 * system type. An error or a negative count returns false and leaves tip.Count unchanged.
 */
using EngineNetComm;
using Robot;
using System;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 工单-已接单工单-消息通知
    /// </summary>
    public class ReceivedCaseWellNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strErr = "";
            string strSql = EventMethod.GetDoingBoxSqlByNodeName2(userID.ToString(), tag.Trim(), "设备养护维修", "",
                                      "", "下井管理流程", "", "", "", "");
            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out strErr);
            if (!string.IsNullOrWhiteSpace(strErr) || ret < 0) return false;
            tip.Count = ret;
            return true;
        }
    }
}
