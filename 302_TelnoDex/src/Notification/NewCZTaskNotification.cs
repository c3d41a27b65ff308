/*
 * Counts station-equipment scheduled tasks for a user through GetStationScheduleTasks. By default
 * the business name is "场站设备", the audit status is "已分派" and there is no time range. The menu
 * parameters "业务名称", "审核状态" and "任务时间" can change these. Any exception returns false.
 */
using EngineNetComm;
using Robot;
using System;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 场站作业-场站设备-检修任务
    /// 场站设备专用
    /// </summary>
    public class NewCZTaskNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                EquipmentMaintenance em = new EquipmentMaintenance();
                string errMsg, strWhere;
                int totalCount;
                // The user's name comes from FLOW_USERS and is passed as the second argument.
                string sUserName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(
                    "SELECT 名称 FROM FLOW_USERS WHERE 用户ID=" + userID));
                string bizName = "场站设备";
                string checkStatus = "已分派";
                string startTime = null, endTime = null;
                if (tip.MenuParamArr != null)
                {
                    foreach (string strarg in tip.MenuParamArr)
                    {
                        string[] pa = strarg.Split('=');
                        if (pa[0] == "业务名称")
                        {
                            bizName = pa[1];
                        }
                        else if (pa[0] == "审核状态")
                        {
                            checkStatus = pa[1];
                        }
                        else if (pa[0] == "任务时间")
                        {
                            string v = pa[1];
                            // Only "今天" sets a range; any other value leaves both ends null. For
                            // local date D the range runs from "D" to "D 23:59:59".
                            if (v == "今天")
                            {
                                string day = DateTime.Now.ToString("yyyy-MM-dd");
                                startTime = day;
                                endTime = day + " 23:59:59";
                            }
                        }
                        else ;
                    }
                }
                // Only totalCount is used; errMsg and the returned data are ignored.
                em.GetStationScheduleTasks(userID.ToString(), sUserName, null, 1, 1, "开始时间", "asc", bizName,
                    null, null, null, null, startTime, endTime, null, checkStatus, null, null, "", out totalCount, out errMsg, out strWhere);
                tip.Count = totalCount;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
