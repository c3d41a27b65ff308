/*
 * Counts a user's in-progress cases using the same tag parsing and defaults as
 * MobileCaseNotification. The count comes from EventMethod.GetDoingRecord with the same user,
 * system, flow, node and status filters, and it is written to tip.Count. The method always returns
 * true.
 */
using Robot;
using System.Collections.Generic;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public class MobileCaseNotificationV2 : INewTaskNotification
    {
        //tag可能要指定业务系统，流程类型名称
        public bool GetMyNotification(int userID, string tag, Robot.TipMessage tip)
        {
            string errMsg = "";
            int count = 0;
            string sysType = "业务系统";
            string flowName = "";
            string nodeName = "";
            string caseStatus = "";
            Dictionary<string, string> tagDict = DBTool.ResolveTagParams(tag);
            if (tagDict != null)
            {
                if (tagDict.ContainsKey("sysType"))
                {
                    tagDict.TryGetValue("sysType", out sysType);
                }
                if (tagDict.ContainsKey("flowName"))
                {
                    tagDict.TryGetValue("flowName", out flowName);
                }
                if (tagDict.ContainsKey("nodeName"))
                {
                    tagDict.TryGetValue("nodeName", out nodeName);
                }
                if (tagDict.ContainsKey("caseStatus"))
                {
                    tagDict.TryGetValue("caseStatus", out caseStatus);
                }
            }
            string sqlStr = EventMethod.GetDoingBoxSqlByNodeName(userID.ToString(), sysType, "", "", "", flowName, "", "", "", nodeName, "", caseStatus);
            // Whatever GetDoingRecord returns, even a negative value, goes into tip.Count. No
            // error is checked before the method returns true.
            tip.Count = EventMethod.GetDoingRecord(userID.ToString(), sysType, "", "", "", flowName, "", "", "", nodeName, caseStatus);
            return true;
        }
    }
}
