/*
 * Counts the user's in-progress "建设工地管理" work orders in the "建设工地管理流程" flow, with the trimmed tag
 * as system type. An error or a negative count returns false and leaves tip.Count unchanged.
 */
using EngineNetComm;
using Robot;
using System;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 第三方施工工单监管表
    /// </summary>
    public class ReceivedCaseconstructionNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strErr = "";
            string strSql = EventMethod.GetDoingBoxSqlByNodeName2(userID.ToString(), tag.Trim(), "建设工地管理", "",
                                      "", "建设工地管理流程", "", "", "", "");
            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out strErr);
            if (!string.IsNullOrWhiteSpace(strErr) || ret < 0) return false;
            tip.Count = ret;
            return true;
        }
    }
}
