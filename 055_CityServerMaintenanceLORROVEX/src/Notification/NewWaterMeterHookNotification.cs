//using Consts;
using DatabaseDAL;
using Robot;
using CityServer.Lawer;

namespace CityServer.Maintenance.LORROVEX.Notification
{
    /// <summary>
    /// Counts the distinct construction-stage work orders whose current assignee list contains the
    /// user's name. Commas are added around both the name and the list, so name AB matches
    /// ",AB,CD," but not ",ABC,".
    /// </summary>
    public class NewWaterMeterHookNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的消息通知提醒
        /// </summary>
        /// <param name="userID"> 用户ID </param>
        /// <param name="tag"> 标记，无需理会，框架内部使用 </param>
        /// <param name="tip"> 返回结果 </param>
        /// <returns> 返回能否获取该类消息通知 </returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            //先取得与当前用户有关的、新到达的任务数量
            string sql = $@"SELECT COUNT(*) FROM (
                    SELECT distinct a.ID, a.受理号, a.工单编号, a.工程名称, a.工程地址, a.工程区域, a.建议性质, b.申请号 AS 事件表_申请号, b.联系人, b.联系电话 
                    FROM 户表报装工单表 a 
                        LEFT JOIN 户表报装事件表 b ON a.工单编号 = b.工单编号
                        LEFT JOIN FLOWDOINGCASE f ON f.案件编号 = a.工单编号
                    WHERE f.活动名称 = '施工' AND CHARINDEX(',' + (SELECT 名称 FROM FLOW_USERS WHERE 用户ID = {userID}) + ',', ',' + 当前挂接人 + ',') > 0
                ) AS Result";
            string error = "";

            // The query runs as a single scalar; any failure text comes back through error.
            object obj = Robot.DatabaseHelper.Instance.ExecuteScalar(sql, out error);

            // Returning false leaves tip.Count untouched when no value came back or the query
            // failed.
            if (obj == null || !string.IsNullOrWhiteSpace(error)) return false;
            tip.Count = DBTool.ToInt(obj);
            return true;
        }
    }
}
