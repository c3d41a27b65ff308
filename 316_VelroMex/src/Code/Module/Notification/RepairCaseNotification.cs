/*
 * Lists repair work orders that wait for the user to accept them. One SQL query joins the
 * work-order list with its feedback, the workflow's doing-case, node and control tables, and the
 * case-flow link table. Each returned CaseID becomes a tip entry; the tag is not read.
 */
using Newtonsoft.Json;
using Robot;
using System.Data;
using System.Linq;
using VelroMex.Code.Entity.TastList;

namespace VelroMex.Code.Module.Notification
{
    public class RepairCaseNotification : INewTaskNotification
    {
        /// <summary>
        /// 工作流待萝卜客户端提醒接口
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            //根据传入的参数，构造待接受维修工单的SQL
            string sql = string.Format(@"
                select main.工单编号,main.CaseID, feedBack.处理状态
                    from CIV_GD_WX_CASELIST main left join CIV_GD_WX_FEEDBACK feedBack on main.CaseID = feedBack.CaseID  
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , CIV_GD_WX_CASE_FLOW caseJoin
                where doing.活动ID = node.活动ID
                    and doing.活动名称 = '工单维修'
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
                    and main.EXIST = 1
                    and doing.承办人ID = {0}
                    and 处理状态 = '未接受'", userID);

            // A row is kept only when all of these hold: the active step is named 工单维修, the order
            // has EXIST = 1, the handler is this user, and the feedback status is 未接受. Because
            // that status is tested in WHERE, an order needs a matching feedback row to appear.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Zero rows and a null table both return false, so "nothing pending" and "no result"
            // look the same to the caller.
            if (dt != null && dt.Rows.Count > 0)
            {
                tip.Count = dt.Rows.Count;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    tip.UidList.Add(dt.Rows[i]["CaseID"].ToString());
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
