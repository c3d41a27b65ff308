/*
 * Asks CallCenterREST for the user's number of undone call-center cases and copies the first value
 * of the result into tip.Count. UidList is left untouched.
 */
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using VelroMex.Code.Common;
using VelroMex.Code.Entity.TastList;

namespace VelroMex.Code.Module.Notification
{
    public class SXCallCenterNotification : INewTaskNotification
    {
        /// <summary>
        /// 市县12319对接
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            ResultData<int> ret = new CallCenterREST().GetUndoingCaseNumByUserId(userID);
            // A null result or an empty list returns false. Entries after the first are ignored.
            if(ret == null || ret.DataList == null || ret.DataList.Count == 0)
                return false;
            else
            {
                tip.Count = ret.DataList[0];
                return true;
            }
        }
    }
}
