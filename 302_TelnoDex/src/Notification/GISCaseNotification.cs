/*
 * Sums the Num of every state entry that GetGISInfoListNum returns for the user's GIS gathering
 * work orders. It returns true without checking strErr or errorcode.
 */
using EngineNetComm;
using Robot;
using System.Collections.Generic;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 采集员-GIS采集工单统计
    /// </summary>
    public class GISCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strErr = "";
            string errorcode = "0000";
            GisGatherOper myGisGatherOper = new GisGatherOper();

            //全部GIS工单
            List<EventItemState> eventStateAll = new List<EventItemState>();
            eventStateAll = myGisGatherOper.GetGISInfoListNum("", "", 
                "", "", "", userID.ToString(), "", out strErr, out errorcode);

            // The sum is added to tip.Count rather than assigned. For example, entries 2 and 3 add
            // 5 to whatever tip.Count already held.
            foreach (EventItemState item in eventStateAll)
                tip.Count += item.Num;
            return true;
        }
    }
}
