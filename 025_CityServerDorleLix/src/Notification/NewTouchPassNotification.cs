/*
 * Counts the touch-pass tasks of the current user for the notification tip. The user ID is turned
 * into the user's display name through FLOW_USERS, and that name is passed to EventManageOper_GH.
 * The tag chooses the list: valve, regulator, or the general list for any other tag. Only the
 * list's size is written into tip.Count.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;

namespace CityServer.DorleLix.Notification
{
    /// <summary>
    /// 碰通提示信息
    /// </summary>
    public class NewTouchPassNotification:INewTaskNotification
    {
        /// <summary>
        /// 获取碰通提示信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tag"></param>
        /// <param name="tip"></param>
        /// <returns></returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg;
            string userSql = "SELECT 名称 FROM FLOW_USERS WHERE 用户ID = " + userID;
            string errCode;
            object nameObj = DatabaseHelper.Instance.ExecuteScalar(userSql, out errCode);
            // A lookup error or an unknown user ID returns false and leaves tip unchanged.
            if (!string.IsNullOrWhiteSpace(errCode) || nameObj == null)
                return false;
            string name = DBTool.ToString(nameObj);
            CityServer.DorleLix.DAL.EventManage.EventManageOper_GH eventOper = new DAL.EventManage.EventManageOper_GH();
            List<TouchPassEventItem> eventList = new List<TouchPassEventItem>();
            // Each list call passes the same empty string, false and true arguments; only the
            // method differs by tag.
            if ("碰通阀门".Equals(tag))//碰通阀门
            {
                eventList = eventOper.GetTouchPassValveTaskList(name, "", false, out errMsg, out errCode, true);
            }
            else if("碰通调压器".Equals(tag))//碰通调压器
            {
                eventList = eventOper.GetTouchPassTYQTaskList(name, "", false, out errMsg, out errCode, true);
            }
            else
            {
                eventList = eventOper.GetTouchPassTaskList(name, "", false, out errMsg, out errCode, true);
            }
            // If the list call reports an error code, the method returns false and does not set
            // tip.Count.
            if (!string.IsNullOrWhiteSpace(errCode))
                return false;
            // Only the number of tasks is exposed. The task items themselves are not kept.
            tip.Count = eventList.Count;
            return true;
        }
    }
}
