/*
 * Handles project pauses: a paged list of pause projects, saving and updating a ProjectStop
 * record, creating its flow, and fetching the latest pause record for a case. Every call goes
 * through a fresh StopManageOper and copies its out status code and error text into the envelope.
 */
using System.ServiceModel.Activation;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        #region 暂停管理

        /// <summary>
        /// taskName narrows the list alongside the usual filters.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondStopProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<StartProjectInfo> result = new Results<StartProjectInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            // Unparsable paging text becomes 0.
            int.TryParse(pageSize, out intPageSize);
            StopManageOper cmo = new StopManageOper();
            result.getMe = cmo.GetAllSecondStopProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Saves a pause record, and the integer result is wrapped.
        /// </summary>
        public Results<int> InsertPrjStop(string userID, ProjectStop pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StopManageOper vmo = new StopManageOper();
            int returnValue = vmo.InsertPrjStop(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the pause flow, and its string result is wrapped.
        /// </summary>
        public Results<string> CreatePrjStopFlow(string userID, ProjectStop pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            StopManageOper vmo = new StopManageOper();
            string returnValue = vmo.CreatePrjStopFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a pause record with the same shape as insert.
        /// </summary>
        public Results<int> UpdatePrjStop(string userID, ProjectStop pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StopManageOper vmo = new StopManageOper();
            int returnValue = vmo.UpdatePrjStop(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// userID is accepted, but the lookup uses caseNO and projectID only.
        /// </summary>
        public Results<ProjectStop> GetLatestPrjStopInfo(string userID, string caseNO, string projectID)
        {
            Results<ProjectStop> result = new Results<ProjectStop>();
            string outCode = "";
            string outInfo = "";
            StopManageOper smo = new StopManageOper();
            // The operation's list replaces getMe.
            result.getMe = smo.GetLatestPrjStopInfo(caseNO, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        #endregion
}

}
