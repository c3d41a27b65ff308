/*
 * Handles non-destructive testing records: flow lists for a project, inserting and updating NDT
 * data, reading the report for a case, and starting the NDT flow. Flow lists come from
 * CaseManageOper and the rest from NDTOper. Every method copies the out status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 提交无损检测记录
        /// <summary>
        /// All NDT flows of one project, unpaged.
        /// </summary>
        public Results<ProjectInspectFlowInfo> QueryProjectNDTFlows(string projectID)
        {
            Results<ProjectInspectFlowInfo> result = new Results<ProjectInspectFlowInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.QueryProjectNDTFlows(projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// The same flow list, narrowed by launcher and launch date range.
        /// </summary>
        public Results<ProjectInspectFlowInfo> QueryProjectNDTFlows2(string projectID, string launchManID, string launchDateFrom, string launchDateTo)
        {
            Results<ProjectInspectFlowInfo> result = new Results<ProjectInspectFlowInfo>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.QueryProjectNDTFlows2(projectID, launchManID, launchDateFrom, launchDateTo, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Insert takes an NDTExInfo but returns weld records, which replace getMe.
        /// </summary>
        public Results<NDTWeldInfo> InsertNDTInfo(string userID, NDTExInfo pb)
        {
            Results<NDTWeldInfo> result = new Results<NDTWeldInfo>();
            string outCode = "";
            string outInfo = "";
            NDTOper ndtOper = new NDTOper();
            result.getMe = ndtOper.InsertNDTInfo(userID, pb, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Update returns the weld records in the same way as insert.
        /// </summary>
        public Results<NDTWeldInfo> UpdateNDTInfo(string userID, NDTExInfo pb)
        {
            Results<NDTWeldInfo> result = new Results<NDTWeldInfo>();
            string outCode = "";
            string outInfo = "";
            NDTOper ndtOper = new NDTOper();
            result.getMe = ndtOper.UpdateNDTInfo(userID, pb, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Report data for a case, as a list of extended NDT records.
        /// </summary>
        public Results<NDTExInfo> GetReportNDTInfo(string caseNO)
        {
            Results<NDTExInfo> result = new Results<NDTExInfo>();
            string outCode = "";
            string outInfo = "";
            NDTOper ndtOper = new NDTOper();
            result.getMe = ndtOper.GetReportNDTInfo(caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Starts the flow from an NDTInfo, not the extended type, and wraps the string result.
        /// </summary>
        public Results<string> StartNDTFlow(string userID, NDTInfo pb)
        {
            Results<string> result = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            NDTOper dmo = new NDTOper();
            string returnValue = dmo.StartNDTFlow(userID, pb, out statusCode, out errMsg);
            result.getMe.Add(returnValue);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #endregion
}
}
