/*
 * Counts the projects in the 采集中 state whose collector is this user, narrowed to the user's
 * stations when any are found, and stores the count in tip.Count. A false return means the query
 * failed, and tip is then left unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using Robot;
using TelnoDex;

namespace CityServer.GISProject.Notification
{
    public class GisGatherDoingNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            var strSql = string.Format(@"select COUNT(*) from [CIV_PATROL_ATT_PROJECT] where (是否删除=0 or 是否删除 is null) 
                 and 工程状态 = '采集中' and 采集人名称 = (SELECT 名称 FROM FLOW_USERS WHERE 用户ID = {0})", userID);
            //查询站点
            var stationResult = WorkFlowManageOper.GetStation(userID.ToString());
            // When no stations come back, no station filter is added and every matching project of
            // the collector is counted.
            if (stationResult.getMe != null && stationResult.getMe.Count > 0)
            {
                List<string> stationWhere = new List<string>();
                foreach (var station in stationResult.getMe)
                {
                    // Wrapping 处理站点 in commas makes a station match only whole list entries. For
                    // example, ",A,B," matches '%,B,%' but does not match '%,AB,%'.
                    stationWhere.Add(" ',' + 处理站点 + ',' like '%," + station + ",%' ");
                }
                if (stationWhere.Count > 0)
                {
                    strSql += " and (" + string.Join(" or ", stationWhere) + ")";
                }
            }

            string errMess;
            var result = DatabaseHelper.Instance.ExecuteScalar(strSql, out errMess);
            if (result == null || !string.IsNullOrWhiteSpace(errMess))
            {
                return false;
            }
            tip.Count = DBTool.ToInt(result);
            return true;
        }
    }
}
