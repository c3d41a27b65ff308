/*
 * Counts the current user's open cases across fourteen workflows for a tip badge.
 * ProjectManageOper.GetCurrentUserDoingBox receives the user ID as text, page 1 of up to 10000
 * rows sorted by ID0 descending, and all the flow names in one comma-separated string. Its out
 * total goes into tip.Count.
 */
using System.Collections.Generic;
using CityWorkFlow;
using CitySupport;
using CityServer.LogManager;
using Robot;

namespace PelraRel
{
    public class overTimeCaseByXJNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip) 
        {
            //  /workshop/Operate_Query.aspx 供排水--办理过程查询--催办工程,转办工程
            #region 39009 【供排水】【办理过程】我的消息查询（催办工程,转办工程）
            string mstrReturn, mstrDesc;
            int  total = 0, pageCount = 0;

            ProjectManageOper manwayOper = new ProjectManageOper();
            List<TelnoDex.CaseItem> caseItems = manwayOper.GetCurrentUserDoingBox("", userID.ToString(), 10000, 1, "ID0", "desc"
                , "", "", "", "", "关阀处理流程,供水管道维修流程,阀门维修流程,水质问题处理流程,水压问题处理流程,一般设备维修流程,爆管处理流程,定位流程,第三方施工巡视流程,违章用户处理流程,移表工作,原水管道维修流程,原水事件处理流程,水厂设备关停处理流程", "", ""
                , "", "", "", "1", out total, out mstrDesc, out mstrReturn);

            // A non-blank error string makes the method return false and leaves tip unchanged.
            if (!string.IsNullOrWhiteSpace(mstrReturn) || pageCount < 0)
            {
                return false;
            }
            tip.Count = total;
            return true;
            #endregion
        }
        
    }
}
