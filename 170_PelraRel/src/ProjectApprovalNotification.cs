/*
 * Counts approval projects for one user's tip. It reads the user's 名称 from FLOW_USERS by ID and
 * passes that name to ProjectApproval.GetLaunchNoHandlerEvent, requesting page 1 of up to 10000
 * rows sorted by ID descending. The returned count is copied into tip.Count.
 */
using Robot;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PelraRel
{
    public class ProjectApprovalNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region mWFmis_projectApproval.Raiting【报表管理】_业务审批管理_流程中的工程(申请人未处理)
                string mstrReturn, desc;
            int countNum = 0;

            ProjectApproval manwayOper = new ProjectApproval();

            string sqlStr = string.Format("select 名称 from FLOW_USERS where 用户ID={0}", userID);
            // Rows[0] is read without a check, so a userID with no FLOW_USERS row throws instead
            // of returning false.
            DataTable userTb = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);

          
            List<ProjectApprovalModel> projectApprovalModels = manwayOper.GetLaunchNoHandlerEvent(10000, 1, "ID", "desc"
                 ,"",""
               ,userTb.Rows[0]["名称"].ToString(), ""
                                             , "", "", out countNum,out desc, out mstrReturn);

            // A non-blank error string returns false and leaves tip.Count as it was.
            if (!string.IsNullOrWhiteSpace(mstrReturn))
            {
                return false;
            }
            tip.Count = countNum;
            
            #endregion mWFmis_projectApproval.Raiting【报表管理】_业务审批管理_流程中的工程(申请人未处理)

            return true;
        }

        
    }
}
