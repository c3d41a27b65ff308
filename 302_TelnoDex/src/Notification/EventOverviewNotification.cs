/*
 * Produces an event overview count for a user's badge. Menu parameters set the system type, the
 * report-station filter, the level and the event name. With level "me", the stations returned by
 * WorkFlowManageOper.GetStation limit the query. GetStateNumBySql evaluates the SQL from
 * GetEventOverviewSql, and the first entry's Num becomes the count. Any exception returns false,
 * and that includes an empty result list.
 */
using EngineNetComm;
using Robot;
using System;
using System.Linq;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 事件数量总览
    /// </summary>
    public class EventOverviewNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                //获取配置
                string xTag = null, sPstation = null, sLevel = null, sEventName = null;
                // Unknown keys are ignored, and the tag argument is not read at all.
                if (tip.MenuParamArr != null)
                {
                    foreach (var eventArgs in tip.MenuParamArr)
                    {
                        var kv = eventArgs.Split('=');
                        switch (kv[0])
                        {
                            case "sysType":
                                xTag = kv[1];
                                break;
                            case "上报站点筛选":
                                sPstation = kv[1];
                                break;
                            case "level":
                                sLevel = kv[1];
                                break;
                            case "事件名称":
                                sEventName = kv[1];
                                break;
                        }
                    }
                }
                string sStation = null;
                if ("me".Equals(sLevel))
                {
                    var results = WorkFlowManageOper.GetStation(userID.ToString(), "0", xTag);
                    // Stations are applied only when the lookup succeeds with no error message and
                    // returns at least one station; otherwise sStation stays null.
                    if (results != null && string.IsNullOrEmpty(results.say.errMsg) && results.getMe.Count > 0)
                    {
                        sStation = string.Join(",", results.getMe);
                    }
                }
                // Any value other than "1", including a missing one, becomes "0".
                if (!"1".Equals(sPstation))
                {
                    sPstation = "0";
                }
                //按任务类型统计数量
                string sSQL = EventMethod.GetEventOverviewSql(userID.ToString(), xTag, sStation, null, null, sEventName, null, null, null, null, null,
                    sPstation, "", 0, 0, "");
                var lstResult = EventMethod.GetStateNumBySql(sSQL, null);
                tip.Count = lstResult[0].Num;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
