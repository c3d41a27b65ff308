/*
 * Reports the total of vehicle-equipment scheduled tasks with status "已分派" for a user, taken from
 * GetStationScheduleTasks. A blank tag defaults the business name to "车用设备". Any exception returns
 * false.
 */
using EngineNetComm;
using Robot;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 设备养护-车用设备-养护任务
    /// 车用设备专用
    /// </summary>
    public class NewCYTaskNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                EquipmentMaintenance em = new EquipmentMaintenance();
                if (string.IsNullOrWhiteSpace(tag))
                {
                    tag = "车用设备";
                }
                string errMsg, strWhere;
                int totalCount;
                string username = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(userID);
                // Only the totalCount out value is used. The returned list and errMsg are ignored.
                em.GetStationScheduleTasks(userID.ToString(), username, null, 1, 1, "开始时间", "asc", tag, null, null, null, null, null, null,
                    null, "已分派", null, null, "", out totalCount, out errMsg, out strWhere);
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
