/*
 * Moves a dispatch notice through the workflow engine: it creates a notice case, reads the next
 * step's recipients, and hands a case to a chosen activity and person. After the handover
 * succeeds, the second case number is written onto the first in CIV_GD_CASELIST.
 */
using System;
using System.Linq;
using Robot;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using System.Data.Common;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowDotNet.Entity;
using BelteRen;
using Peldavia.MapGISCitySvr.SOLDANIAEmergency;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// 调度通知
    /// </summary>
    public class DispatchNotice
    {
        private string noticeFlowName = "调度通知";
        /// <summary>
        /// 创建通知案件
        /// </summary>
        public string CreateNoticeCase(string userID)
        {
            string noticeCaseFlowName = noticeFlowName;
            // A data-dictionary entry, when one exists, overrides the default flow name held in
            // the field.
            DataDict nodeF = WorkFlowSupport.getNodeFromDataDic("通知流程", "调度通知");
            if (nodeF != null)
            {
                noticeCaseFlowName = nodeF.NODEVALUE;
            }
            int flowId = WorkFlowSupport.GetFlowIDByName(noticeCaseFlowName);
            MwCaseStep caseStap = WorkFlowSupport.CreateNewCase(Convert.ToInt32(userID), "通知案件", flowId, "");
            if (caseStap != null)
            {
                return caseStap.CaseNo;
            }
            // An empty string tells the caller that no case was created.
            return "";
        }
        /// <summary>
        /// 获取需要通知人的列表
        /// </summary>
        public TreeNodeSerializable GetNoticeUserList(string userID, string caseNo)
        {
            string strSql = string.Format("select ID0 from FLOWDOINGCASE where 承办人ID={0} and 案件编号='{1}'", SqlId(userID), SqlText(caseNo));
            long id = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar(strSql));//当前案件在FLOWDOINGCASE表主键
            HandoverDirection direction = HandoverDirection.NEXT;//选择向下个流程的接收者进行传递 
            return WorkFlowSupport.GetStepHandoverToUsers(id, direction, false, "", -1);
        }

        /// <summary>
        /// 通知案件，完成事件通知
        /// </summary>
        public Rnt NoticeCase(string userID, string userTrueName, string caseNo,string caseNo2, string nextActiveID, string undertakeman)
        {
            Rnt rt = new Rnt();
            try
            {
                long id = -1;//当前案件在FLOWDOINGCASE表主键

                // The row is looked up by caseNo2, not caseNo, so the handover acts on the second
                // case's pending row for this user.
                string sql = string.Format("select ID0 from FLOWDOINGCASE where 案件编号='{0}' and 承办人ID={1}", SqlText(caseNo2), SqlId(userID));
                id = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar(sql));

                string rst = WorkFlowSupport.CaseHandOver2(userID, userTrueName, id, nextActiveID, undertakeman, 1, "事件通知");
                // An empty result from the handover means success, and only then is the case list
                // updated. If no row is updated, the notice still counts as failed.
                if (rst == "")
                {
                    sql = string.Format("update CIV_GD_CASELIST set CASENO2='{0}' where CASENO='{1}'", SqlText(caseNo2), SqlText(caseNo));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql) > 0)
                    {
                        rt.IsSuccess = true;
                        rt.Msg = "通知成功";
                    }
                    else
                    {
                        rt.IsSuccess = false;
                        rt.Msg = "通知失败";
                    }
                }
                else
                {
                    rt.IsSuccess = false;
                    rt.Msg = "通知选择人员失败";
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a scalar that Convert.ToInt64 cannot parse, become a failed
                // result that carries the exception's message.
                rt.IsSuccess = false;
                rt.Msg = ex.Message;
            }
            return rt;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, a'b
        /// becomes a''b. Null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns an ID into a number that can be placed straight into SQL. Null or unparsable input
        /// yields 0, so "12x" gives 0 and the query matches ID 0 instead of failing.
        /// </summary>
        private static long SqlId(string value)
        {
            long id;
            long.TryParse(value, out id);
            return id;
        }
    }
}
