/*
 * Collects the user's unread plans from MyPlanList.GetPlan. Only items whose IsRead is the string
 * "0" add their TaskID to UidList.
 */
using Robot;
using VelroMex.Code.Entity.MyPlan;

namespace VelroMex.Code.Module.Notification
{
    public class MyPlanNotification : INewTaskNotification
    {
        /// <summary>
        /// 我的任务的接单提醒
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            var myplan = new VelroMex.Code.Module.MyPlanList().GetPlan(userID);

            // A null result, a null list or an empty list returns false instead of a zero count.
            if (myplan == null || myplan.DataList == null || myplan.DataList.Count == 0)
            {
                return false;
            }

            foreach (var item in myplan.DataList)
            {
                if (item.IsRead == "0")
                {
                    tip.UidList.Add(item.TaskID);
                }
            }

            // Count is taken from UidList after the loop, so it also includes any ids the list
            // already held before this call.
            tip.Count = tip.UidList.Count;

            return true;
        }
    }
}
