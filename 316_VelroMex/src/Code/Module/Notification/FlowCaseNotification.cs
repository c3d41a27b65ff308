/*
 * Builds a tip of the user's in-progress flow cases. The tag is parsed as an integer and passed
 * with the user ID to FlowCaseManager.GetDoingCase, and each returned case's ID0 becomes one entry
 * in UidList.
 */
using Robot;
using CityServer.Lawer;
using VelroMex.Code.Entity.FlowCase;

namespace VelroMex.Code.Module.Notification
{
    public class FlowCaseNotification : INewTaskNotification
    {
        /// <summary>
        /// 待萝卜客户端提醒
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            ResultData<DoingCase> ret = new FlowCaseManager().GetDoingCase(userID, int.Parse(tag));
            if (ret == null || ret.DataList == null)
            {
                return false;
            }
            else
            {
                tip.Count = ret.DataList.Count;
                // tip.Count is set first and bounds the loop, so it equals the list length. A
                // non-integer tag throws from int.Parse before any lookup.
                for (int i = 0; i < tip.Count; i++)
                {
                    var uid = ret.DataList[i].ID0.ToString();
                    tip.UidList.Add(uid);
                }
                return true;
            }
        }
    }
}
