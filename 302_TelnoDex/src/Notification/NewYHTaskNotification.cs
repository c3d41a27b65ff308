/*
 * Counts "已分派" maintenance tasks for a user through YangHuTaskList.FetchYHTaskList. The business
 * name comes from the tag's "业务名称" key, or from tip.Desc when that key is missing or blank. Any
 * exception returns false.
 */
using CityWorkFlow.Module;
using EngineNetComm;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 设备养护-养护任务
    /// </summary>
    public class NewYHTaskNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                string sBizName = "";
                //tag = [xmlHttp: TelnoDex.EquipmentMaintenance.GetStationScheduleTasks,业务名称=场站设备]
                if (tag.Contains("="))
                {
                    var dic = DBTool.ResolveTagParams(tag);
                    if (dic != null && dic.Count > 0)
                    {
                        dic.TryGetValue("业务名称", out sBizName);
                    }
                }
                // A tag without "=" also lands here, since sBizName is still empty.
                if (string.IsNullOrWhiteSpace(sBizName))
                {
                    sBizName = tip.Desc;
                }
                var em = new EquipmentMaintenance();
                // The badge uses data.Total, the total reported by the fetch.
                var data = YangHuTaskList.FetchYHTaskList(sBizName, userID, null, null, "已分派", 1, -1, null, null, "");
                tip.Count = data.Total;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
