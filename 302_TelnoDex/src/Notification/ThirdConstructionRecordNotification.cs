/*
 * Counts today's third-party construction supervision reports whose event is not deleted. An event
 * counts if its handling station is empty or contains one of the user's stations as a substring.
 * An error or a negative count returns false.
 */
using EngineNetComm;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 第三方施工工单监管表
    /// </summary>
    public class ThirdConstructionRecordNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strErr;
            // The window starts at the current date and ends, exclusive, at the next date. For
            // example, a run at any hour of day D counts reports from D 00:00 up to D+1 00:00.
            string yesterday = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
            string today = DBTool.ToDateString(DateTime.Now.AddDays(1), "yyyy-MM-dd");
            string strSql = $@"select t3.事件编号,t2.流程名称,t3.施工点名称,t3.施工地点,t1.施工进度,t1.施工动态,t1.上报人,t1.上报时间 from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号
                            where (t3.是否删除=0 or t3.是否删除 is null) and t1.上报时间 >= '{yesterday}' and t1.上报时间 < '{today}'";
            List<string> list = WorkFlowManageOper.GetStation(userID.ToString(), "", "").getMe;
            List<string> where = new List<string>();
            where.Add(" (t3.处理站点 is null or t3.处理站点='') ");
            foreach (var item in list)
            {
                where.Add(" t3.处理站点 like '%" + item?.Replace("'", "''") + "%'");
            }
            // The conditions are joined with "or" and wrapped in parentheses, so they are ANDed as
            // one group with the date and deletion filters.
            strSql = strSql + "and (" + string.Join(" or ", where) + ")";
            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out strErr);
            if (!string.IsNullOrWhiteSpace(strErr) || ret < 0)
            {
                return false;
            }
            tip.Count = ret;
            return true;
        }
    }
}
