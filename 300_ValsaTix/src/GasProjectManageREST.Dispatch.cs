/*
 * Supports first and second dispatch: running the first dispatch outside the flow, reading saved
 * dispatch data for projects and cases, counting supervision projects, and reporting a case's
 * construction company type. Calls go to DispManageOper or CaseManageOper and copy their out
 * statusCode and errMsg into the envelope. The company-type lookup is the exception and returns a
 * bare string.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;


namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 第一次派遣

        /// <summary>
        /// FirstDispatchOutFlowPlus performs the dispatch, and its integer result becomes the
        /// single getMe element.
        /// </summary>
        public Results<int> WalkingOutFlowFirstDispatch(FirstDispatchInfo fdi)
        {
            string statusCode = "";
            string errMsg = "";
            Results<int> result = new Results<int>();
            DispManageOper dmo = new DispManageOper();
            int returnValue = dmo.FirstDispatchOutFlowPlus(fdi, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;
        }
        public Results<FirstDispatchInfo> GetProjectDispatchInfo(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<FirstDispatchInfo> result = new Results<FirstDispatchInfo>();
            DispManageOper dmo = new DispManageOper();
            // Saved first-dispatch info for the project; the returned list replaces getMe.
            result.getMe = dmo.GainSaveDispInfo(projectID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }

        #endregion


        #region 施工单位第二次派遣

        /// <summary>
        /// Saved construction unit dispatch for a case number, read through CaseManageOper rather
        /// than DispManageOper.
        /// </summary>
        public Results<ConstructionDispatch> GetConstructionDispatchInfos(string CaseNO)
        {
            string statusCode = "";
            string errMsg = "";
            Results<ConstructionDispatch> result = new Results<ConstructionDispatch>();
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetConsDispSaveInfo(CaseNO, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Saved supervision dispatch for a case number, also through CaseManageOper.
        /// </summary>
        public Results<SupervisionDispatch> GetSupervisionDispatchInfos(string CaseNO)
        {
            string statusCode = "";
            string errMsg = "";
            Results<SupervisionDispatch> result = new Results<SupervisionDispatch>();
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetSupervisionSaveInfo(CaseNO, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

        #region 回显二次派遣待选人员

        /// <summary>
        /// Combined dispatch info for a project. One object is added to getMe, so the list holds
        /// one element even if that object is null.
        /// </summary>
        public Results<FirstDispatchInfo> GetProjectTotalDispatchInfo(string projectID)
        {
            string statusCode = "";
            string errMsg = "";
            Results<FirstDispatchInfo> result = new Results<FirstDispatchInfo>();
            DispManageOper cmo = new DispManageOper();
            FirstDispatchInfo dispInfo = cmo.GetProjectTotalDispatchInformation(projectID, out statusCode, out errMsg);
            result.getMe.Add(dispInfo);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

        #region 监理项目统计数量接口

        /// <summary>
        /// Supervision project counts filtered by case number, user role and project status.
        /// </summary>
        public Results<SupervisionCountInfo> GetUserSupervisionProjectCount(string caseNO, string userRole, string projectStatus)
        {
            string statusCode = "";
            string errMsg = "";
            Results<SupervisionCountInfo> result = new Results<SupervisionCountInfo>();
            DispManageOper dmo = new DispManageOper();
            result.getMe = dmo.GetUserReadySupervisionProjectCount(caseNO, userRole, projectStatus, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;

        }

        #endregion


        /// <summary>
        /// Returns the operation's string directly; the empty initial value is always overwritten.
        /// </summary>
        public string GetCaseCompanyType(string caseNO)
        {
            string returnValue = "";
            DispManageOper dmo = new DispManageOper();
            returnValue = dmo.GetConstructionCompanyType(caseNO);
            return returnValue;

        }
    }
}
