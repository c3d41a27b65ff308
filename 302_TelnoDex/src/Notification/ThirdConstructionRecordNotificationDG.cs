/*
 * Counts today's third-party construction supervision reports whose event is not deleted and whose
 * handling station exactly equals one of the user's stations. Events with no handling station are
 * not counted. The window runs from the current date up to, but not including, the next date. An
 * error or a negative count returns false.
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
    public class ThirdConstructionRecordNotificationDG : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strErr;
            string yesterday = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
            string today = DBTool.ToDateString(DateTime.Now.AddDays(1), "yyyy-MM-dd");
            // The select list has no effect on the result, because GetRecordCount only counts the
            // rows.
            string strSql = $@"select t1.*,
                            t3.事件编号,
                            t3.施工点名称,
                            t3.施工地点,
                            t2.流程名称,
                            t2.事件名称,
                            t3.事件状态,
                            t3.告知函是否签订 告知函,
                            t3.保护协议是否签订 保护协议,
                            t3.保护方案,
                            t3.是否人工开挖确认管位,
                            t3.是否使用仪器探测确认管位
                            from dbo.第三方施工监管表 t1
                            left join dbo.工单流程状态表 t2 on t1.工单编号 = t2.工单编号
                            left join dbo.第三方施工事件表 t3 on t2.事件编号 = t3.事件编号 
                            where (t3.是否删除=0 or t3.是否删除 is null) and t1.上报时间 >= '{yesterday}' and t1.上报时间 < '{today}'";
            List<string> list = WorkFlowManageOper.GetStation(userID.ToString(), "", "").getMe;
            // Each station is quoted, with its single quotes doubled. For example, stations A and
            // B' give "in ('A','B''')".
            strSql += $" and t3.处理站点 in ({string.Join(",", list.Select(a => $"'{a?.Replace("'", "''")}'"))}) ";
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
