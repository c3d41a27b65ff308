/*
 * Starts a workflow case for a work order and links the two. It creates a case in flow 4, finds
 * the case's current step row, hands the case to the given undertaker, then stores the new case
 * number on the order's task points. It also lists an order's flow history through a stored
 * procedure.
 */
using System;
using Robot;

namespace CitySvr_Biz_MiveLor.Module
{
    class Flow
    {
        public static int CreatCaseAndHandOverAndUpdateGDMain(int GDID,int uid,string dispactMeto,string undertakeman) {
            //创建案件
            MapgisCity_WorkFlow.Code.Common.WorkFlowREST wfr = new MapgisCity_WorkFlow.Code.Common.WorkFlowREST();
            MapgisCity_WorkFlow.Code.Entity.CaseInfo ci = new MapgisCity_WorkFlow.Code.Entity.CaseInfo();
            ci.userID = uid + "";
            ci.flowID = 4;
            ci.option = "值班员创建案件";
            string caseNo = wfr.CreateCase(ci);
            string err = "";
            if(!string.IsNullOrEmpty(err)){
                return -1;
            }
            // An empty case number means no case was created; stop with -1 before any lookup or
            // hand-over.
            if(string.IsNullOrEmpty(caseNo)){
                return -1;
            }
            // The hand-over needs the step id (ID0) of the just-created case, so this lookup must
            // follow CreateCase.
            ci.stepID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号='" + caseNo + "'"));
            ci.undertakeman = undertakeman;
            ci.option = dispactMeto;
            err += wfr.CaseHandOver2(ci);

            // A non-empty string from CaseHandOver2 means the hand-over failed; the order is then
            // left without a case number.
            if (!string.IsNullOrEmpty(err))
            {
                return -1;
            }
            //提交案件后 首先更新工单的案件编号
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery("update [CIV_GD_TaskPoint] set [CaseNO]='"+caseNo+"' where GDID="+GDID,ref err);
        }
        /// <summary>
        /// 获取某一个工单的所有流程情况
        /// </summary>
        /// <param name="GDID"></param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchSomeGDFlows(int GDID)
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            dbp1.Value = GDID;
            return Util.Utils.GetByProc("GD_PRO_FetchSomeGDFlows",dbp1);
        }
    }
}
