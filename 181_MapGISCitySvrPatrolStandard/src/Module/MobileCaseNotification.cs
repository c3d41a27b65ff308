/*
 * Reports how many cases are waiting in a user's in-progress box. Optional filters are read from
 * the tag parameters to build the box query, and its record count is written into tip.Count. On a
 * query error or a negative count it returns false and leaves tip unchanged.
 */
using Robot;
using System.Collections.Generic;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public class MobileCaseNotification : INewTaskNotification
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
            // When the tag yields no dictionary, the defaults hold: system type "业务系统" and empty
            // flow, node and status filters.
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
            // The empty strings are filters this notification does not set; only user, system
            // type, flow name, node name and case status are passed.
            string sqlStr = EventMethod.GetDoingBoxSqlByNodeName(userID.ToString(), sysType, "", "", "", flowName, "", "", "", nodeName, "", caseStatus);
            count = DatabaseHelper.Instance.GetRecordCount(sqlStr, ref errMsg);

            // Any error text or a negative count is treated as failure.
            if (!string.IsNullOrWhiteSpace(errMsg) || count < 0)
            {
                return false;
            }
            tip.Count = count;
            return true;
        }
    }
}
